/*
 * Holds the rune definitions keyed by definition id, the table that RuneDO.DefinitionId looks up.
 */
using System.Collections.Generic;



public class RuneDefinitionsDO : DomainObject
{
    private Dictionary<string, RuneDefinitionDO> _RuneDefinitions = new Dictionary<string, RuneDefinitionDO>();

    public RuneDefinitionsDO()
    {
    }

    public Dictionary<string, RuneDefinitionDO> RuneDefinitions
    {
        get
        {
            return _RuneDefinitions;
        }
        // Replacing the dictionary calls Change(), but edits made to the live dictionary the
        // getter returns do not.
        set
        {
            _RuneDefinitions = value;
            Change();
        }
    }

    /// <summary>
    /// Returns null for an unknown id; a null id throws ArgumentNullException.
    /// </summary>
    public RuneDefinitionDO FindRuneDefinition(string id)
    {
        RuneDefinitionDO r = null;
        RuneDefinitions.TryGetValue(id, out r);
        return r;
    }
}
