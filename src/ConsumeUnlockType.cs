/// <summary>
/// What a consume progression step unlocks.
/// </summary>
public enum ConsumeUnlockType
{
    NONE,
    CRIT,
    FORTIFY_SLOT,
    PROMOTION
}
