/*
 * Stands in for the store purchase flow. A purchase from the store tabs view records the current
 * category in the domain's pack transition info. Then, in Consume2 mode, it creates units locally
 * from config ids instead of buying anything, puts them in the domain's pack contents, signals the
 * FTUE manager that the purchase succeeded and enters the pack opening screen. Any other mode logs
 * an error and does nothing else. Instance is resolved lazily from the injector, and Reset drops
 * the cached one.
 */
using System;
using System.Collections.Generic;
using Protos;
using UnityEngine;

public class MockStorePurchaseHelper : IStorePurchaseHelper, ILoggable
{
	#region vars
	public enum MockStoreMode { None = 0, Consume2 }
	[Inject]
	private Domain _domain;
	private static MockStorePurchaseHelper _instance;
	private List<UnitDO> _addedUnits = new List<UnitDO>();
	#endregion

	#region properties
	public MockStoreMode StoreMode { get; set; }
	public static MockStorePurchaseHelper Instance
	{
		get
		{
			return _instance ?? (_instance = Injector.Instance.Get<MockStorePurchaseHelper>());
		}
	}
	#endregion

	#region IStorePurchaseHelper implementation
	public void Reset()
	{
		_instance = null;
	}

	public void Purchase(string itemId, PurchaseLocationEnum purchaseLocation)
	{
		if (purchaseLocation == PurchaseLocationEnum.StoreTabsPopupView)
		{
			StoreTabsPopupView storeView = UIC.GetView<StoreTabsPopupView>();
			if (storeView != null)
			{
				_domain.PackOpenTransitionInfo.Add("OpenTabKey", storeView.CurrentStoreCategory);
			}
		}

		// Cleared on every call, so the pack holds only the units made by this purchase.
		_addedUnits.Clear();
		switch (StoreMode)
		{
			case MockStoreMode.Consume2:
			{
				// A config id of zero or less means no unit of that kind: it is warned about and
				// skipped, so the pack may end up with one unit or none.
				if (Config.Instance.GetConsumeFtueParentUnitId() > 0)
				{
					_addedUnits.Add(UnitUtil.AddLocalUnit(Config.Instance.GetConsumeFtueParentUnitId()));
				}
				else
				{
				    this.LogWarning("GetConsumeFtueParentUnitId was invalid.  Not creating parent unit.");
				}

				if (Config.Instance.GetConsumeFtueChildUnitId() > 0)
				{
					_addedUnits.Add(UnitUtil.AddLocalUnit(Config.Instance.GetConsumeFtueChildUnitId()));
				}
				else
				{
				    this.LogWarning("GetConsumeFtueChildUnitId was invalid.  Not creating child unit.");
				}

				AddUnitsToPackContents();

				FTUEManager.Instance.HandleStateEventForFtue(FtueScriptEvents.UnitPurchaseSucceeded);
				ContinueToPackOpeningScreen();
				break;
			}

			default:
			{
				this.LogError("Unsupported StoreMode used: " + StoreMode);
				break;
			}
		}
	}

	/// <summary>
	/// The pack type is ignored. The call runs the string overload with a placeholder id and no
	/// location, so the result depends on StoreMode alone.
	/// </summary>
	public void Purchase(StoreManager.FtuePackType type)
	{
		Purchase("not used", PurchaseLocationEnum.None);
	}

	public void SetHelperCallback(Action callback)
	{
		
	}
	public void ClearHelperCallback()
	{
		
	}
	#endregion

	#region private methods
	private void ContinueToPackOpeningScreen()
	{
		StateController.Instance.EnterState<PackOpeningScreenState>();
	}

	private void AddUnitsToPackContents()
	{
		// Runes, gear and tome count are emptied as well, so the pack shows only the units just
		// added.
		_domain.PackContents.Units.Clear();
		_domain.PackContents.Runes.Clear();
		_domain.PackContents.Gear.Clear();
		_domain.PackContents.TomeCount = 0;

		foreach (UnitDO unit in _addedUnits)
		{
			_domain.PackContents.Units.Add(unit);
		}
	}
	#endregion
}
