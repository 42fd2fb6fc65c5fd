using UnityEngine;

/// <summary>
/// Turns touches on a map into node taps and camera panning, reporting to its context.
/// </summary>
public interface INodeInputHelper
{
    void SetContext(INodeInputHelperContext context);
    void OnNodeWasTapped(NodeInputHandler node);
    void OnMapChanged();
    void SetFinalCameraPosition(Vector3 cameraPosition);
    bool IsNearFinalCameraPosition(Camera camera);
    void Update(Vector3? inputPos);
}
