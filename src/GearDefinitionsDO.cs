using System.Collections.Generic;

/// <summary>
/// Every gear definition of the game data, by id.
/// </summary>
public class GearDefinitionsDO : DomainObject
{
    private Dictionary<string, GearDefinitionDO> _GearDefinitions = new Dictionary<string, GearDefinitionDO>();
    public Dictionary<string, GearDefinitionDO> GearDefinitions { get { return _GearDefinitions; } set { _GearDefinitions = value; Change(); } }

    /// <summary>
    /// Null for an unknown or null id.
    /// </summary>
    public GearDefinitionDO GetGearDefinition(string id)
    {
        GearDefinitionDO gearDefinition = null;
        if (id != null)
        {
            _GearDefinitions.TryGetValue(id, out gearDefinition);
        }
        return gearDefinition;
    }
}
