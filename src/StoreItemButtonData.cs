/// <summary>
/// Plain data holder for one store item: its ids, category, type, minimum space values, payment
/// currency and payment amount.
/// </summary>
internal class StoreItemButtonData
{
  public string itemID;
  public int minRosterSpace;
  public int minGearSpace;
  public int paymentCurrency;
  public int itemType;
  public string storeCategory;
  public string productID;
  public int paymentAmountInCents;
}
