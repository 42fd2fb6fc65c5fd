using System.Collections.Generic;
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
/// Reads the device's buttons and the touch screen (or the mouse). A touch that goes down on an
/// object of the 3D scene presses it (HandlePress). Each frame a touch is turned
/// into gestures for the shown views that listen for them and take input: a touch that moves
/// more than DRAG_START_DISTANCE pixels from where it went down is a drag (start, a move for
/// each frame it moves, end), else its release is a tap. Positions are screen pixels, y up; a
/// move gives where the drag went down and where it is now (the views measure a drag's length
/// from its start, as the game states that read the touches themselves do).
/// </summary>
public class InputController : MonoBehaviour
{
    private const float DRAG_START_DISTANCE = 10f;

    private bool _isDown;
    private bool _isDragging;
    private Vector3 _startPosition;
    private Vector3 _lastPosition;

    /// <summary>
    /// True in the frame the back button (Escape) went down.
    /// </summary>
    public bool BackPressed()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }

    void Update()
    {
        bool touching = Input.touchCount > 0;
        Touch touch = touching ? Input.GetTouch(0) : default(Touch);
        bool cancelled = touching && touch.phase == TouchPhase.Canceled;
        bool down = touching ? touch.phase != TouchPhase.Ended && !cancelled : Input.GetMouseButton(0);
        Vector3 position = touching ? (Vector3)touch.position : Input.mousePosition;

        if (down && !_isDown)
        {
            _isDown = true;
            _isDragging = false;
            _startPosition = _lastPosition = position;
            // A press on an object of the 3D scene (a unit, a map node) goes to its HandlePress.
            RaycastHit hit;
            if (Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit))
            {
                hit.collider.SendMessage("HandlePress", SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
        if (!_isDown)
        {
            return;
        }

        List<IGestureInputListener> listeners = Listeners();
        if (down)
        {
            if (!_isDragging && Vector3.Distance(_startPosition, position) > DRAG_START_DISTANCE)
            {
                _isDragging = true;
                listeners.ForEach(l => l.OnDragStartCallback(_startPosition));
            }
            if (_isDragging && position != _lastPosition)
            {
                listeners.ForEach(l => l.OnDragCallback(_startPosition, position));
                _lastPosition = position;
            }
            return;
        }

        _isDown = false;
        if (cancelled)
        {
            listeners.ForEach(l => l.OnDragCancelCallback());
        }
        else if (_isDragging)
        {
            listeners.ForEach(l => l.OnDragEndCallback(position));
        }
        else
        {
            listeners.ForEach(l => l.OnTapCallback(position));
        }
    }

    // The shown views that listen for gestures and take input now (the focus view and those the
    // UI controller lets take input with it).
    private List<IGestureInputListener> Listeners()
    {
        List<IGestureInputListener> listeners = new List<IGestureInputListener>();
        if (!UIController.IsInitialized)
        {
            return listeners;
        }
        foreach (IView view in UIController.Instance.Views(ViewType.Any, true))
        {
            IGestureInputListener listener = view as IGestureInputListener;
            if (listener != null && listener.ListenForGestureInput && view.Active && view.InputEnabled)
            {
                listeners.Add(listener);
            }
        }
        return listeners;
    }
}
