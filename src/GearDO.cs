/// <summary>
/// A piece of gear the player owns; its display values are read through its definition, looked up
/// in the domain's gear definitions.
/// </summary>
public class GearDO : DomainObject
{
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private string _DefinitionId; public string DefinitionId { get { return _DefinitionId; } set { _DefinitionId = value; Change(); } }

    /// <summary>
    /// Null while DefinitionId names no known definition.
    /// </summary>
    public GearDefinitionDO GearDefintion
    {
        get { return (_domain ?? Injector.Instance.Get<Domain>()).GearDefinitions.GetGearDefinition(_DefinitionId); }
    }

    public RarityEnum Rarity
    {
        get { return GearDefintion.Rarity; }
    }

    public string Icon
    {
        get { return GearDefintion.Icon; }
    }
}
