/*
 * Keeps the list of voucher definitions and finds entries by inventory id or by name with a linear
 * scan.
 */
using System.Collections.Generic;

public class PackVoucherDefinitionsDO : DomainObject
{
	private List<PackVoucherDefinitionDO> _PackVoucherDefinitions = new List<PackVoucherDefinitionDO>();

	public PackVoucherDefinitionsDO()
	{
	}

	public List<PackVoucherDefinitionDO> PackVoucherDefinitions
	{
		get
		{
			return _PackVoucherDefinitions;
		}
		set
		{
			_PackVoucherDefinitions = value;
			Change();
		}
	}

	/// <summary>
	/// Both lookups return the first match in list order, or null, so an id or name that appears
	/// twice resolves to the earlier entry.
	/// </summary>
	public PackVoucherDefinitionDO GetVoucherDefinition(int inventoryId)
	{
		return PackVoucherDefinitions.Find(x => { return x.InventoryId == inventoryId; });
	}

	public PackVoucherDefinitionDO GetVoucherDefinition(string inventoryName)
	{
		return PackVoucherDefinitions.Find(x => { return x.InventoryName == inventoryName; });
	}

	/// <summary>
	/// Gives the same answer as checking GetVoucherDefinition(id) for non-null.
	/// </summary>
	public bool IsVoucherDefinition(int inventoryId)
	{
		return (PackVoucherDefinitions.Find(x => { return x.InventoryId == inventoryId; }) != null);
	}
}
