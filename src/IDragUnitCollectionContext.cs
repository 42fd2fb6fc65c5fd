/// <summary>
/// What a DragUnitCollection asks of the view that shows it: portrait elements from the view's
/// pool, and filling one with its unit's data.
/// </summary>
public interface IDragUnitCollectionContext
{
    void SetUnitPortraitData(UnitDragObject unit);
    UnitSmartElements GetUnitPortraitFromPool();
    void ReleasePortraitToPool(UnitSmartElements elements);
}
