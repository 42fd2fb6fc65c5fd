/*
 * Passes received Nexus map events to the domain's collection, along with map definitions and
 * device info.
 */
using Protos;
using System.Collections.Generic;

public class GetNexusMapHelper
{
    [Inject]
    private Domain _domain;

    public void UpdateDomain(IEnumerable<NexusMapEvent> events)
    {
        _domain.NexusMapEventCollection.Populate(events, _domain.NexusMapDefinitionCollection, _domain.DeviceInfo);
    }
}
