using System;

/// <summary>
/// A store purchase path: the real store (StorePurchaseHelper) or the mock one used by the FTUE
/// (MockStorePurchaseHelper). StoreManager.GetStoreInstance picks one.
/// </summary>
public interface IStorePurchaseHelper
{
	void Reset();
	void Purchase(string itemId, PurchaseLocationEnum purchaseLocation);
	void Purchase(StoreManager.FtuePackType type);
	void SetHelperCallback(Action callback);
	void ClearHelperCallback();
}
