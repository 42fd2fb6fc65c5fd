/*
 * Builds MapDefinitionDO objects from MapStatus or PveMap records and looks them up by map id.
 * Repeated Populate calls add entries or replace them by id and never clear the collection.
 */
using System.Collections.Generic;
using Protos;

public class MapDefinitionCollectionDO {
	private Dictionary<string, MapDefinitionDO> _mapDefinitions = new Dictionary<string, MapDefinitionDO>();
	
	public MapDefinitionCollectionDO() {
		
	}
	
	public void Populate(List<MapStatus> statuses, UnitDefinitionsDO unitDefs, RuneDefinitionsDO runeDefs) {
		foreach (MapStatus status in statuses) {
			_mapDefinitions[status.Id] = new MapDefinitionDO(status, unitDefs, runeDefs);
		}
	}
	
	public void Populate(List<PveMap> maps, UnitDefinitionsDO unitDefs, RuneDefinitionsDO runeDefs) {
		foreach (PveMap status in maps) {
			_mapDefinitions[status.Id] = new MapDefinitionDO(status, unitDefs, runeDefs);
		}
	}
	
	public MapDefinitionDO FindMapDefinition(string id) {
		MapDefinitionDO def = null;
		// An unknown id leaves def null, so the method returns null; a null id makes TryGetValue
		// throw ArgumentNullException.
		_mapDefinitions.TryGetValue(id, out def);
		return def;
	}
}
