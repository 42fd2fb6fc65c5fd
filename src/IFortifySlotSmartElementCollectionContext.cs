/// <summary>
/// What a FortifySlotSmartElementCollection asks of the view that shows it: slot elements from
/// the view's pool, and taking them back.
/// </summary>
public interface IFortifySlotSmartElementCollectionContext
{
    FortifySlotSmartElements GetSmartElementFromPool();
    void ReleaseSmartElementToPool(FortifySlotSmartElements elements);
}
