/*
 * Copies node fields out of a proto node into read-only properties, turning the optional proto
 * position into a nullable Vector3 and using the client placeholder prefab from Config when the
 * node's prefab is null or empty.
 */
using Protos;
using UnityEngine;

public class MapNodeDefinition : IMapNodeDefinition
{
    public MapNodeDefinition(Node node)
    {
        IsGrindNode = node.Grind;
        IsOnEvent = node.OnEvent;
        EventEndTime = node.EventEndTime;
        Position = node.Position == null? (Vector3?) null : new Vector3(node.Position.X, node.Position.Y, node.Position.Z);
        Prefab = string.IsNullOrEmpty(node.Prefab) ? Config.Instance.GetClientPlaceholderMapNodePrefab() : node.Prefab;
    }

    public bool IsGrindNode { get; private set; }
    public bool IsOnEvent { get; private set; }
    
    public long EventEndTime { get; private set; }
    public Vector3? Position { get; private set; }
    public string Prefab { get; private set; }
}
