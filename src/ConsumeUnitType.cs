/// <summary>
/// The role of a unit in a consume (the unit fed to another, the unit fed, or neither).
/// </summary>
public enum ConsumeUnitType
{
    Normal,
    Parent,
    Child
}
