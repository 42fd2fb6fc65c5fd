/// <summary>
/// The stat a fortify slot raises; cast from the slot definition's target attribute.
/// </summary>
public enum FortifySlotType
{
    Health,
    Power
}
