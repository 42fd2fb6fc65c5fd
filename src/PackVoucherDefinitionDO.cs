/// <summary>
/// Describes one pack voucher: its inventory name and id, small and large icons, and the
/// localisation keys for the insufficient-funds title and message, with every setter calling
/// Change().
/// </summary>
public class PackVoucherDefinitionDO : DomainObject
{
	private string _InventoryName;
	private int _InventoryId;
	private string _SmallIcon;
	private string _LargeIcon;
	private string _InsufficientFundsTitleLocKey;
	private string _InsufficientFundsMessageLocKey;

	public PackVoucherDefinitionDO()
	{
	}

	public string InventoryName
	{
		get
		{
			return _InventoryName;
		}
		set
		{
			_InventoryName = value;
			Change();
		}
	}

	/// <summary>
	/// PackVoucherDefinitionsDO matches on this id, and OfferDO returns it as the currency type for
	/// voucher offers.
	/// </summary>
	public int InventoryId
	{
		get
		{
			return _InventoryId;
		}
		set
		{
			_InventoryId = value;
			Change();
		}
	}

	public string SmallIcon
	{
		get
		{
			return _SmallIcon;
		}
		set
		{
			_SmallIcon = value;
			Change();
		}
	}

	public string LargeIcon
	{
		get
		{
			return _LargeIcon;
		}
		set
		{
			_LargeIcon = value;
			Change();
		}
	}

	public string InsufficientFundsTitleLocKey
	{
		get
		{
			return _InsufficientFundsTitleLocKey;
		}
		set
		{
			_InsufficientFundsTitleLocKey = value;
			Change();
		}
	}

	public string InsufficientFundsMessageLocKey
	{
		get
		{
			return _InsufficientFundsMessageLocKey;
		}
		set
		{
			_InsufficientFundsMessageLocKey = value;
			Change();
		}
	}
}
