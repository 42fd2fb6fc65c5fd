/// <summary>
/// The screen a store purchase was started from (kept with the item being purchased).
/// </summary>
public enum PurchaseLocationEnum
{
    None,
    StoreTabsPopupView,
    PackOpeningScreenView,
    FeaturedPackInterstitial,
    NewPackReveal,
    BuyRevivePopupView,
    GearRevealPopupView,
    RuneRevealPopupView
}
