using UnityEngine;

/// <summary>
/// A view that takes drags and taps on the 3D scene.
/// </summary>
public interface IGestureInputListener
{
    bool ListenForGestureInput { get; }
    void OnDragStartCallback(Vector3 currentPosition);
    void OnDragCallback(Vector3 lastPosition, Vector3 currentPosition);
    void OnDragEndCallback(Vector3 currentPosition);
    void OnDragCancelCallback();
    void OnTapCallback(Vector3 currentPosition);
}

/// <summary>
/// Reads the device's buttons.
/// </summary>
public class InputController
{
    /// <summary>
    /// True in the frame the back button (Escape) went down.
    /// </summary>
    public bool BackPressed()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
}
