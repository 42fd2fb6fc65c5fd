/*
 * Builds a map scene in two asynchronous stages. CreateMap asks the resource cache for the map
 * prefab, one prefab per node and two transit objects. LoadedPrimaryResourcesHandler then matches
 * the map's node markers to the definition's node count, either loading extra markers or dropping
 * surplus ones. ContinueMapCreation places the map at a scene marker, attaches transit art and
 * node objects to their markers, and hands the MapNodes component to the caller's callback. The
 * loaded collections, the map object and the light stay in fields until Release hands them back,
 * so Release belongs between one CreateMap and the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapNodesFactory : ILoggable
{
    /// <summary>
    /// Prefix put before the map and node prefab names that come from a definition; the node-marker
    /// and transit names already include it.
    /// </summary>
    private static readonly string MAP_PREFAB_PREFIX = "map.";
    private static readonly string MAP_NODE_MARKER_PREFAB = "map.node_marker_pre";
    private static readonly string MAP_TRANSIT_PREFAB = "map.map_transit_pre";
    private static readonly string NEXUS_MAP_TRANSIT_PREFAB = "map.nexus_map_transit_pre";
    /// <summary>
    /// Each map requests its transit prefab this many times. AddTransitionArt indexes these copies
    /// by location marker, so a map may have at most this many transit location markers.
    /// </summary>
    private static readonly int NUM_MAP_TRANSIT_OBJECTS_TO_LOAD = 2;
    private static readonly string MAP_MARKER_GAMEOBJECT_NAME = "PVEMapMarker";
    private static readonly string MAP_LIGHT_GAMEOBJECT_NAME = "PVEMapLight";

    [Inject]
    private ResourceCache _resourceCache;

    /// <summary>
    /// Holds the map, node and transit handles from CreateMap's request; every later step reads
    /// objects out of it by name.
    /// </summary>
    private ResourceCollection _mapResources;
    /// <summary>
    /// Only set when the map prefab has fewer node markers than the definition has nodes.
    /// </summary>
    private ResourceCollection _additionalNodeMarkerResources;

    /* Map GameObject and Light */
    private GameObject _currentMap;
    /// <summary>
    /// Set to follow the camera while a map is shown; Release switches following off.
    /// </summary>
    private CameraFollowingLight _mapLight;

    public MapNodesFactory()
    {
    }

    public void CreateMap(IMapDefinition mapDefinition, Action<MapNodes> completedCreationCallback)
    {
        // The map prefab comes first. Each node adds its own entry even when its prefab name
        // repeats, so a name used by three nodes yields three handles, which PopulateMapNodes
        // takes in order.
        List<string> resourcesToLoad = new List<string>() { MAP_PREFAB_PREFIX + mapDefinition.Prefab };
        for (int i = 0; i < mapDefinition.NodeCount; i++)
        {
            resourcesToLoad.Add(MAP_PREFAB_PREFIX + mapDefinition.GetNodeAtIndex(i).Prefab);
        }
        // Example: a nexus map requests the nexus transit prefab twice and no ordinary transit
        // prefab.
        for (int i = 0; i < NUM_MAP_TRANSIT_OBJECTS_TO_LOAD; i++)
        {
            if (mapDefinition.IsNexus)
            {
                resourcesToLoad.Add(NEXUS_MAP_TRANSIT_PREFAB);
            }
            else
            {
                resourcesToLoad.Add(MAP_TRANSIT_PREFAB);
            }
        }

        // The payload is null. On success the collection is stored before the handler runs,
        // because every later step reads _mapResources.
        _resourceCache.GetResources(resourcesToLoad, delegate (ResourceCollection resourceCollection, List<object> payload)
        {
            _mapResources = resourceCollection;
            LoadedPrimaryResourcesHandler(mapDefinition, completedCreationCallback);
        }, null, MapResourcesFailed);
    }

    // A map that cannot load shows the service-failed message and goes home.
    private void MapResourcesFailed(ResourceError resError, List<object> payload)
    {
        Debug.LogError("Could not load map assets! " + resError);
        MessageManager.Instance.ShowServiceFailedMessageAndReturnHome();
    }

    /// <summary>
    /// Only the two resource collections are released back; the map reference is dropped and the
    /// light stops following the camera.
    /// </summary>
    public void Release()
    {
        if (_currentMap != null)
        {
            _currentMap = null;
        }
        if (_mapLight != null)
        {
            _mapLight.FollowCamera(false);
            _mapLight = null;
        }
        if (_mapResources != null) 
        {
            _mapResources.ReleaseAll();
            _mapResources = null;
        }
        if (_additionalNodeMarkerResources != null)
        {
            _additionalNodeMarkerResources.ReleaseAll();
            _additionalNodeMarkerResources = null;
        }
    }

    private void LoadedPrimaryResourcesHandler(IMapDefinition mapDefinition, Action<MapNodes> completedCreationCallback)
    {
        // The map object is the first handle loaded under the map's prefixed prefab name. The
        // first MapNodes in its hierarchy, inactive children included, becomes the controller.
        _currentMap = (GameObject)_mapResources.GetFirst(MAP_PREFAB_PREFIX + mapDefinition.Prefab).Get();
        MapNodes currentMapController = _currentMap.GetComponentsInChildren<MapNodes>(true)[0];
        // Example: a definition with 7 nodes on a prefab with 5 markers gives 2, so two markers
        // are loaded; a prefab with 9 markers gives -2, and its last two markers are removed.
        int nodeDifference = mapDefinition.NodeCount - currentMapController.Nodes.Count;

        // Load any necessary additional node markers
        if (nodeDifference > 0)
        {
            List<string> resourcesToLoad = new List<string>();
            for (int i = 0; i < nodeDifference; i++)
            {
                resourcesToLoad.Add(MAP_NODE_MARKER_PREFAB);
            }

            // Creation continues only after the extra markers are attached, so PopulateMapNodes
            // can index Nodes up to NodeCount - 1.
            _resourceCache.GetResources(resourcesToLoad, delegate (ResourceCollection resourceCollection, List<object> payload)
            {
                _additionalNodeMarkerResources = resourceCollection;
                ConfigureDynamicNodeMarkers(currentMapController);
                ContinueMapCreation(mapDefinition, currentMapController, completedCreationCallback);
            }, null, MapResourcesFailed);
        }
        else
        {
            // Remove any backup nodes
            for (int i = nodeDifference; i < 0; i++)
            {
                // Removing from the end keeps the first NodeCount markers, which line up with node
                // indices 0 onward.
                currentMapController.Nodes.RemoveAt(currentMapController.Nodes.Count - 1);
            }

            ContinueMapCreation(mapDefinition, currentMapController, completedCreationCallback);
        }
    }

    private void ConfigureDynamicNodeMarkers(MapNodes currentMapController)
    {
        // New markers go under a child named NodeMarkers when one exists, and directly under the
        // map otherwise.
        Transform parent = _currentMap.transform.Find("NodeMarkers");
        if (parent == null)
        {
            parent = _currentMap.transform;
        }
        int currentNodeNumber = currentMapController.Nodes.Count + 1;  // Plus one because steps are 1 indexed
        List<ResourceHandle> additionalNodeMarkerResources = _additionalNodeMarkerResources.Get(MAP_NODE_MARKER_PREFAB);
        for (int i = 0; i < additionalNodeMarkerResources.Count; i++)
        {
            GameObject newNodeMarker = (GameObject)additionalNodeMarkerResources[i].Get();
            newNodeMarker.transform.parent = parent;
            // Example: with 5 existing markers and 2 loaded, the new ones are named step6 and
            // step7 and appended as Nodes[5] and Nodes[6].
            newNodeMarker.name = string.Format("step{0}", currentNodeNumber + i);
            currentMapController.Nodes.Add(newNodeMarker);
        }
    }

    private void ContinueMapCreation(IMapDefinition mapDefinition, MapNodes currentMapController, Action<MapNodes> completedCreationCallback)
    {
        // Order matters: the map is positioned and activated first, then transit art and nodes are
        // parented to its markers, and only then is the controller passed to the callback.
        ConfigureGameObjects(currentMapController);
        AddTransitionArt(currentMapController, mapDefinition);
        PopulateMapNodes(currentMapController, mapDefinition);
        completedCreationCallback(currentMapController);
    }

    private void ConfigureGameObjects(MapNodes currentMapController)
    {
        // Needs scene objects named PVEMapMarker and PVEMapLight; the map takes the marker's world
        // position and rotation.
        GameObject mapMarker = GameObject.Find(MAP_MARKER_GAMEOBJECT_NAME);
        currentMapController.transform.position = mapMarker.transform.position;
        currentMapController.transform.rotation = mapMarker.transform.rotation;
        _currentMap.SetActive(true);

        _mapLight = GameObject.Find(MAP_LIGHT_GAMEOBJECT_NAME).GetComponent<CameraFollowingLight>();
        _mapLight.FollowCamera(true);
    }

    private void AddTransitionArt(MapNodes currentMapController, IMapDefinition mapDefinition)
    {
        // Each transit object is parented to its location marker with zero local offset and
        // identity rotation, so it sits exactly on the marker.
        for (int i = 0; i < currentMapController.MapTransitionObjectLocationMarkers.Length; i++)
        {
            GameObject transitionGameObject;
            if (mapDefinition.IsNexus)
            {
                transitionGameObject = (GameObject)_mapResources[NEXUS_MAP_TRANSIT_PREFAB][i].Get();
                // On nexus maps the first copy turns on its second effect controller and the
                // second copy its first, so each nexus transit object needs at least two
                // EffectController children.
                EffectController[] effectControllers = transitionGameObject.GetComponentsInChildren<EffectController>(true);
                if (i == 0)
                {
                    effectControllers[1].ToggleEffect(true);
                }
                if (i == 1)
                {
                    effectControllers[0].ToggleEffect(true);
                }
            }
            else
            {
                transitionGameObject = (GameObject)_mapResources[MAP_TRANSIT_PREFAB][i].Get();
            }
            transitionGameObject.transform.parent = currentMapController.MapTransitionObjectLocationMarkers[i].transform;
            transitionGameObject.transform.localPosition = Vector3.zero;
            transitionGameObject.transform.localRotation = Quaternion.identity;
            transitionGameObject.SetActive(true);
        }
    }

    private void PopulateMapNodes(MapNodes currentMapController, IMapDefinition mapDefinition)
    {
        Dictionary<string, int> resourceNameToCount = new Dictionary<string, int>();
        for (int currentNodeIndex = 0; currentNodeIndex < mapDefinition.NodeCount; currentNodeIndex++)
        {
            IMapNodeDefinition nodeDefinition = mapDefinition.GetNodeAtIndex(currentNodeIndex);
            // Without a position in the definition, the marker keeps its place from the prefab;
            // its rotation is reset either way.
            if (nodeDefinition.Position != null)
            {
                currentMapController.Nodes[currentNodeIndex].transform.localPosition = (Vector3)nodeDefinition.Position;
            }
            currentMapController.Nodes[currentNodeIndex].transform.localRotation = Quaternion.identity;
            // resourceNameToCount remembers the last handle index used for each prefab name.
            // Example: node prefabs A, B, A take handles A[0], B[0], A[1].
            int resourceNameIndex = 0;
            string newNodePrefabName = MAP_PREFAB_PREFIX + nodeDefinition.Prefab;
            if (resourceNameToCount.ContainsKey(newNodePrefabName))
            {
                resourceNameIndex = resourceNameToCount[newNodePrefabName] = resourceNameToCount[newNodePrefabName] + 1;
            }
            else
            {
                resourceNameToCount.Add(newNodePrefabName, 0);
            }
            GameObject newNodeGameObject = (GameObject)_mapResources[newNodePrefabName][resourceNameIndex].Get();
            newNodeGameObject.transform.parent = currentMapController.Nodes[currentNodeIndex].transform;
            // The node object ends up at the marker's origin with unit scale.
            ResetNodeScale(newNodeGameObject);
            PVENodeEventFX[] nodeEventFXControllers = newNodeGameObject.GetComponentsInChildren<PVENodeEventFX>(true);
            // Only the first PVENodeEventFX found is driven. It is shown with the event end time
            // only for event nodes on non-nexus maps, and hidden otherwise.
            if (nodeEventFXControllers.Length > 0)
            {
                PVENodeEventFX nodeEventFeedback = nodeEventFXControllers[0];
                if (nodeDefinition.IsOnEvent && !mapDefinition.IsNexus)
                {
                    nodeEventFeedback.EndTime = nodeDefinition.EventEndTime;
                    nodeEventFeedback.gameObject.SetActive(true);
                }
                else
                {
                    nodeEventFeedback.gameObject.SetActive(false);
                }
            }
            newNodeGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns a reused node object to a neutral state: unit scale, zero local position, tweens and
    /// controller coroutines stopped, and each event effect reset. A null object is logged and left
    /// alone.
    /// </summary>
    private void ResetNodeScale(GameObject newNodeGameObject)
    {
        if (newNodeGameObject == null)
        {
            this.LogError("Unable to reset node scale for mapNode", newNodeGameObject);
            return;
        }
        newNodeGameObject.transform.localScale = Vector3.one;
        newNodeGameObject.transform.localPosition = Vector3.zero;
        //new code assumes nodes have no active iTweens 
        //we need to manually close them any way since the parent is getting set and reset to one
        iTweeniGUI.Stop(newNodeGameObject);

        PVENodeController controller = newNodeGameObject.GetComponent<PVENodeController>();
        if (controller != null)
        {
            controller.StopAllCoroutines();
        }

        PVENodeEventFX[] eventFX = newNodeGameObject.GetComponentsInChildren<PVENodeEventFX>(true);
        foreach (PVENodeEventFX fx in eventFX)
        {
            fx.Reset();
        }
    }
}
