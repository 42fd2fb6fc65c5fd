/*
 * Maps archetype ids to fortify table definitions that are built from server archetype data, and
 * looks them up by id or by the fixed "default" id. Populate must run first, and it replaces the
 * whole map each time.
 */
using System.Collections.Generic;
using Protos;

public class FortifyTableDefinitionCollectionDO : DomainObject, ILoggable
{
    const string DEFAULT_TABLE_ID = "default";

    readonly Dictionary<string, FortifyTableDefinitionDO> _fortifyTables = new Dictionary<string, FortifyTableDefinitionDO>();

    IProvider<FortifyTableDO> _fortifyTableProvider;

    public FortifyTableDefinitionCollectionDO()
    {
    }

    public void Populate(List<ArchetypeDef> archetypes, UnitDefinitionsDO unitDefs, FortifyBonusCalculatorDO fortifyCalculator)
    {
        // The map is cleared first, so archetypes missing from the new list disappear. If an id
        // appears twice, the later archetype wins.
        _fortifyTables.Clear();
        foreach (var archetype in archetypes)
        {
            _fortifyTables[archetype.Id] = new FortifyTableDefinitionDO(archetype, unitDefs, fortifyCalculator);
        }
    }

    public FortifyTableDefinitionDO FindTable(string uuid)
    {
        FortifyTableDefinitionDO fortifyTable = null;
        // An unknown id returns null. A null id makes Dictionary.TryGetValue throw
        // ArgumentNullException.
        _fortifyTables.TryGetValue(uuid, out fortifyTable);
        return fortifyTable;
    }

    public FortifyTableDefinitionDO FindDefaultTable()
    {
        return FindTable(DEFAULT_TABLE_ID);
    }

    public int MaxNUmberOfSlots
    {
        get
        {
            // Starting at -1 means an empty map returns -1 and logs an error instead of returning
            // 0.
            int maxNumSlots = -1;
            foreach (var table in _fortifyTables.Values)
            {
                if (maxNumSlots < table.NumberOfSlots)
                    maxNumSlots = table.NumberOfSlots;
            }
            if (maxNumSlots == -1)
                this.LogError("Not able to determine the max number of fortify slots");
            return maxNumSlots;
        }
    }
}
