/*
 * Decodes a server game changer into a type and a list of values, then tests whether a unit
 * matches. Matches chooses the rule by type, comparing the unit's faction, giant flag, groups,
 * specialties, initiative, id or ability target against the values. Types without a rule never
 * match.
 */
using System;
using Protos;

public class GameChangerDO : DomainObject
{
    GameEventDO.GameChangerTypes _type;
    string[] _values;

    public GameChangerDO(GameChanger gameChanger)
    {
        // The split does not trim, so "A, B" yields " B", which will not equal "B". An empty Value
        // yields a single empty string.
        _values = gameChanger.Value.Split(',');
        _type = (GameEventDO.GameChangerTypes)gameChanger.Type;
    }

    public GameEventDO.GameChangerTypes Type
    {
        get {return _type;}
    }

    public string[] Values
    {
        get {return _values;}
    }

    public bool Matches(UnitDO unit)
    {
        switch(_type)
        {
            case GameEventDO.GameChangerTypes.FACTION:
                foreach(string faction in _values)
                {
                    UnitFaction uf = EnumUtil.Parse<UnitFaction>(faction);
                    // Matches if any listed faction is among the unit's factions.
                    if(unit.UnitDef.Faction.AsList().Contains(uf))
                        return true;
                }
                return false;

            case GameEventDO.GameChangerTypes.GIANT:
                // The values are ignored for this type.
                return unit.UnitDef.Giant;  

            case GameEventDO.GameChangerTypes.GROUP:
                foreach(string s in unit.UnitDef.Groups)
                {
                    if(Array.IndexOf(_values, s) != -1)
                        return true;
                }
                return false;               

            case GameEventDO.GameChangerTypes.INITIATIVE:
                // Compares text, so a value must equal the ToString output exactly; for example,
                // UNIT_ID needs "42" to match id 42.
                return Array.IndexOf(_values, unit.UnitDef.Initiative.ToString()) != -1;

            case GameEventDO.GameChangerTypes.UNIT_ID:
                return Array.IndexOf(_values, unit.UnitDef.Id.ToString()) != -1;

            case GameEventDO.GameChangerTypes.UNIT_TARGET:
                return Array.IndexOf(_values, unit.UnitDef.AbilityUnitTarget.ToString()) != -1;

            case GameEventDO.GameChangerTypes.SPECIALTY:
                foreach (string s in unit.UnitDef.Specialties)
                {
                    if (Array.IndexOf(_values, s) != -1)
                        return true;
                }
                return false;   

            default:
                // Any type without a case here never matches.
                return false;
        }
    }
}
