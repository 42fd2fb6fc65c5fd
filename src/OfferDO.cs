/// <summary>
/// Describes a price for a product through its currency type and subtype, amount and cost key, and
/// each setter calls Change(). Reading CurrencyType may resolve the stored type through the
/// domain's voucher or key definitions.
/// </summary>
public class OfferDO : DomainObject
{
	private int _CurrencyType;
	private int _CurrencySubType;
	private int _Price;
	private int _ProductId;
	private string _CostKey;

	public OfferDO()
	{
	}

	public int CurrencyType
	{
		get
		{
			// The domain is fetched from the injector on the first read, because the constructor
			// does not set it.
			if(_domain == null)
			{
				_domain = Injector.Instance.Get<Domain>();
			}

			// Type 27 looks up the subtype as a pack voucher and type 26 looks it up as a nexus
			// key, and either returns that definition's InventoryId. If the lookup finds nothing,
			// or the type is any other value, the stored type comes back unchanged.
			if(_CurrencyType == 27)
			{
				PackVoucherDefinitionDO voucher = _domain.PackVoucherDefinitions.GetVoucherDefinition(_CurrencySubType);
				if(voucher != null)
				{
					return voucher.InventoryId;
				}
			}
			else if(_CurrencyType == 26)
			{
				NexusKeyDefinitionDO key = _domain.NexusKeyDefinitions.GetKeyDefinition(_CurrencySubType);
				if(key != null)
				{
					return key.InventoryId;
				}
			}

			return _CurrencyType;
		}
		set
		{
			_CurrencyType = value;
			Change();
		}
	}

	public int CurrencySubType
	{
		get
		{
			return _CurrencySubType;
		}
		set
		{
			_CurrencySubType = value;
			Change();
		}
	}

	public int Price
	{
		get
		{
			return _Price;
		}
		set
		{
			_Price = value;
			Change();
		}
	}

	public int ProductId
	{
		get
		{
			return _ProductId;
		}
		set
		{
			_ProductId = value;
			Change();
		}
	}

	public string CostKey
	{
		get
		{
			return _CostKey;
		}
		set
		{
			_CostKey = value;
			Change();
		}
	}
}
