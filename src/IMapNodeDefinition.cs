using UnityEngine;

/// <summary>
/// How a node of a quest map is drawn (MapNodeDefinition).
/// </summary>
public interface IMapNodeDefinition
{
    bool IsGrindNode { get; }
    bool IsOnEvent { get; }
    long EventEndTime { get; }
    Vector3? Position { get; }
    string Prefab { get; }
}
