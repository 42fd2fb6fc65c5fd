/*
 * Replaces the domain's PVE map list with maps built from a status response and records the
 * current map step. Each MapStatus becomes a MapStatusDO wrapping a MapDefinitionDO built from
 * unit and rune definitions.
 */
using Protos;
using System.Collections.Generic;
using UnityEngine;

public class GetPVEStatusHelper
{
	[Inject]
    private Domain _domain;
	
	public void UpdateDomain(PVEStatusRequest request, PVEStatusResponse response)
	{
		this.UpdateDomain(response.MapStatus, response.CurrentMapStep);
	}
	
	/// <summary>
	/// The list is cleared first so it holds exactly the given maps. It is then sorted by Step
	/// ascending, so steps 3, 1 and 2 end up as 1, 2, 3.
	/// </summary>
	public void UpdateDomain(List<MapStatus> mapStatuses, int currentMapStep)
	{
		_domain.PVEStatus.MapStatuses.Clear();
		
		_domain.PVEStatus.CurrentMapStep = currentMapStep;
		
		foreach(MapStatus mapStatus in mapStatuses)
		{
            MapDefinitionDO mapDefinitionDO = new MapDefinitionDO(mapStatus, _domain.UnitDefinitions, _domain.RuneDefinitions);

            MapStatusDO newMapStatus = new MapStatusDO(mapDefinitionDO)
            {
                CurrentNodeStep = mapStatus.CurrentStep,
                TotalSteps = mapStatus.TotalSteps,
                Completed = mapStatus.Completed,
                Step = mapStatus.Step,
                Id = mapStatus.Id
            };
					
            _domain.PVEStatus.MapStatuses.Add(newMapStatus);
		}

        _domain.PVEStatus.MapStatuses.Sort(SortMaps);
	}

    private int SortMaps(MapStatusDO a, MapStatusDO b)
    {
        return a.Step.CompareTo(b.Step);
    }
}
