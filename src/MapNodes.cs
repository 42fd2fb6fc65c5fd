using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The controller on a map prefab: its node markers in step order, the camera placement it is seen
/// from, the markers the transition art hangs on and the art of the map's about page. One node at a time can be selected.
/// </summary>
public class MapNodes : MonoBehaviour
{
    public string MapId;
    public bool Is2D;
    public Camera MapCamera;
    public List<GameObject> Nodes = new List<GameObject>();
    public GameObject[] MapTransitionObjectLocationMarkers;
    public Texture2D MapDetailsQuoteTexture;
    public Texture2D MapDetailsThumbnailTexture;

    private GameObject _selectedNode;

    public GameObject SelectedNode
    {
        get { return _selectedNode; }
    }

    /// <summary>
    /// Null clears the selection.
    /// </summary>
    public void SelectNode(GameObject node)
    {
        _selectedNode = node;
    }

    /// <summary>
    /// Keeps a camera position within the span of the nodes along the map (z).
    /// </summary>
    public Vector3 ClampPosition(Vector3 position)
    {
        if (Nodes.Count == 0)
        {
            return position;
        }
        float minZ = Nodes[0].transform.position.z;
        float maxZ = minZ;
        foreach (GameObject node in Nodes)
        {
            minZ = Mathf.Min(minZ, node.transform.position.z);
            maxZ = Mathf.Max(maxZ, node.transform.position.z);
        }
        position.z = Mathf.Clamp(position.z, minZ, maxZ);
        return position;
    }
}
