/// <summary>
/// What a unit's ability targets, as its description names it; a UNIT_TARGET game changer matches
/// units by this name.
/// </summary>
public enum AbilityUnitTargetEnum
{
}
