/*
 * Wraps a list of key definitions and finds entries by inventory ID or by name with a linear
 * search. Each lookup returns the first match, or null when there is none.
 */
using System.Collections.Generic;

public class NexusKeyDefinitionsDO : DomainObject
{
    List<NexusKeyDefinitionDO> _NexusKeyDefinitions = new List<NexusKeyDefinitionDO>();

    public NexusKeyDefinitionsDO()
    {

    }

    public List<NexusKeyDefinitionDO> NexusKeyDefinitions 
    {
        get { return _NexusKeyDefinitions; }
        set
        {
            // Replacing the whole list calls Change(), but adding to or removing from the returned
            // list does not.
            _NexusKeyDefinitions = value;
            Change();
        }
    }

    public NexusKeyDefinitionDO GetKeyDefinition(int inventoryId)
    {
        return NexusKeyDefinitions.Find(x => x.InventoryId == inventoryId);
    }

    public NexusKeyDefinitionDO GetKeyDefinition(string inventoryName)
    {
        return NexusKeyDefinitions.Find(x => x.InventoryName == inventoryName);
    }

    public bool IsKeyDefinition(int inventoryId)
    {
        return NexusKeyDefinitions.Find(x => x.InventoryId == inventoryId) != null;
    }
}
