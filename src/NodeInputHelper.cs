/*
 * Turns horizontal drags, mouse-wheel steps and scroll-bar positions into camera movement along
 * world z, kept within bounds taken from the current map's node positions. Update runs each frame
 * with the current input position, or null when nothing is held. The first non-null call starts a
 * swipe, later ones move the camera from the rest position, and the first null call ends it as a
 * node tap or as a swipe that drifts or hits an edge. SetContext and OnMapChanged must come before
 * Update, since the bounds and node data come from the context.
 */
using UnityEngine;

/// <summary>
/// The helper reports edges, scroll-bar position and node releases through this context and reads
/// the current map nodes from it.
/// </summary>
public interface INodeInputHelperContext
{
    //****** CALLBACKS *******
    void OnUpdateHorizontalScroller(float position);
    void OnHandleNodeReleased(IQuestMapNodeDO node);


    //****** MAP CHANGING *******
    void OnReachedLeftEdgeOfMap();
    void OnReachedRightEdgeOfMap();
    void OnNotOnEdgeOfMap();
    bool CanChangeMaps(PanningDirection panningDirection);
    /// <summary>
    /// Direction is +1 for a LEFT pan and -1 for a RIGHT pan, as passed by CheckNodeBounds.
    /// </summary>
    void ChangeCurrentMap(int direction, PanningDirection panningDirection);


    //****** DATA *******
    IQuestMapDO CurrentMap { get; }
    MapNodes CurrentMapNodes { get; }
}

public class NodeInputHelper : INodeInputHelper
{
    /// <summary>
    /// Serves three purposes: the drift duration in smoothed frame time, the lerp factor for swipe
    /// velocity, and the divisor for the value passed to the edge-return tween.
    /// </summary>
    private const float CAMERA_DRIFT_MAX_TIME = 0.5f;
    /// <summary>
    /// Compared with the distance between the swipe's start and last input positions, in input
    /// units.
    /// </summary>
    private const float TAP_VERSUS_SWIPE_DISTANCE_THRESHOLD = 20f;
    private const float EDGE_OF_MAP_VISIBLE_AREA = 0f;
    /// <summary>
    /// World units added beyond the outermost nodes on each side.
    /// </summary>
    private const float END_OF_SWIPING_BUFFER_ZONE = 3f;
    /// <summary>
    /// Fraction of the screen width that one wheel step counts as a drag.
    /// </summary>
    private const float MOUSE_WHEEL_SCROLL_SPEED = 0.07f;

    private bool _2d;
    private bool _wasSwiping;
    /// <summary>
    /// True while the camera is clamped to either bound; CheckNodeBounds does nothing unless it is
    /// set.
    /// </summary>
    private bool _swipeHitEdge;

    private bool _swipeCameraIsDrifting;
    private bool _scrollCamera;

    private float _swipeMinZ;
    private float _swipeMaxZ;

    /// <summary>
    /// Signed z step added each frame while drifting; it is positive for LEFT pans.
    /// </summary>
    private float _swipeCameraVelocity;
    private float _swipeCameraDriftTime;

    /// <summary>
    /// Swipe moves are measured from this position. It is set at swipe end, during drift and by
    /// edge clamping.
    /// </summary>
    private Vector3 _cameraSwipeRestPos;
    private Vector3 _swipeStartPos = Vector3.zero;
    private Vector3 _swipeLastPos = Vector3.zero;
    private Vector3 _scrollNewPos = Vector3.zero;
    private PanningDirection _swipeLastPanningDirection;

    /// <summary>
    /// Set by OnNodeWasTapped and cleared when a swipe ends, so a tap only counts within the same
    /// press.
    /// </summary>
    private MapNodeDO _tappedNode;

    private INodeInputHelperContext _context;

    [Inject]
    private MessageManager _messageManager;

    [Inject]
    private GlobalTopUiView _topView;

    public void SetContext(INodeInputHelperContext context)
    {
        _context = context;
    }
    
    public void OnNodeWasTapped(NodeInputHandler node)
    {
        _tappedNode = node.Domain as MapNodeDO;
    }

    public void OnMapChanged()
    {
        CalculateSwipeBounds();
    }

    /// <summary>
    /// Needs at least one node. Example: nodes at z 2, 10 and 6 give bounds -1 and 13.
    /// </summary>
    private void CalculateSwipeBounds()
    {
        // find the closest and farthest Node and then build the swipe bounds off of that
        _swipeMaxZ = _swipeMinZ = _context.CurrentMapNodes.Nodes[0].transform.position.z;
        foreach (GameObject node in _context.CurrentMapNodes.Nodes)
        {
            float z = node.transform.position.z;
            if (z < _swipeMinZ)
            {
                _swipeMinZ = z;
            }
            else if (z > _swipeMaxZ)
            {
                _swipeMaxZ = z;
            }
        }
        _swipeMinZ -= END_OF_SWIPING_BUFFER_ZONE;
        _swipeMaxZ += END_OF_SWIPING_BUFFER_ZONE;
    }

    public void SetFinalCameraPosition(Vector3 cameraPosition)
    {
        _cameraSwipeRestPos = cameraPosition;
    }

    public Vector3 GetFinalCameraPosition()
    {
        return _cameraSwipeRestPos;
    }

    //compare the z distance but round to the nearest int
    public bool IsNearFinalCameraPosition(Camera camera)
    {
        // Example: z values 4.4 and 3.6 both round to 4, so this returns true.
        return Mathf.RoundToInt(camera.transform.position.z) == Mathf.RoundToInt(_cameraSwipeRestPos.z);
    }

    public void OnScrollUpdate()
    {
        // A pending ScrollMap position is applied only between swipes, and only once.
        if (_scrollCamera && !_wasSwiping)
        {
            _scrollCamera = false;
            if (_scrollNewPos.z < _swipeMinZ)
            {
                _scrollNewPos.z = _swipeMinZ;
            }
            else if (_scrollNewPos.z > _swipeMaxZ)
            {
                _scrollNewPos.z = _swipeMaxZ;
            }

            // After clamping, a position equal to a bound counts as being on that edge.
            if (_scrollNewPos.z <= _swipeMinZ)
            {
                _context.OnReachedLeftEdgeOfMap();
            }
            else if (_scrollNewPos.z >= _swipeMaxZ)
            {
                _context.OnReachedRightEdgeOfMap();
            }
            else
            {
                _context.OnNotOnEdgeOfMap();
            }

            Camera.main.transform.position = _scrollNewPos;
            Camera.main.transform.rotation = _context.CurrentMapNodes.MapCamera.transform.rotation;
        }
    }

    public void Update(Vector3? inputPos)
    {
        //mouse scroll
        bool panningBasedonScroll = inputPos != null;
        // With nothing held, a wheel step is replayed as a synthetic swipe. Update(Vector3.zero)
        // starts it at the origin and Update(inputPos) drags it. Because this call came in with
        // null input, the release branch below ends the swipe in the same frame.
        if (!_wasSwiping && !panningBasedonScroll)
        {
            Event e = iGUI.iGUIElement.e;
            if (e.type == EventType.ScrollWheel)
            {
                //find the percentage of the scroll window and scroll you ball against it
                int direction = e.delta.y > 0 ? -1 : 1;
                // Example: a wheel delta.y above zero gives x = -0.07 * Screen.width, a drag of 70
                // on a 1000-wide screen, which is past the tap threshold and so counts as a swipe.
                inputPos = new Vector3(direction * Screen.width * MOUSE_WHEEL_SCROLL_SPEED, 0, 0);
                Update(Vector3.zero);
                Update(inputPos);
            }
        }


        if (panningBasedonScroll && _wasSwiping)
        {
            // Positive when the input has moved left of where the swipe began.
            float diff = _swipeStartPos.x - inputPos.Value.x;

            // A zero drag keeps the swipe going without moving the camera.
            if (diff == 0)
            {
                _swipeLastPos = inputPos.Value;
            }
            else
            {
                Vector3 currentCameraPos = Camera.main.transform.position;
                Vector3 newCameraPos = _cameraSwipeRestPos;
                // The camera moves along the map camera's right axis by ten world units per full
                // screen width. Example: a 250 drag on a 1000-wide screen moves it 2.5 units from
                // the rest position.
                newCameraPos += _context.CurrentMapNodes.MapCamera.transform.right * ((diff / Screen.width) * 10);

                PanningDirection panningDirection = GetPanningDirectionFromDistance(_swipeStartPos, inputPos.Value);
                float directionMultiplier = diff >= 0 ? 1 : -1; // whether the scroll is from left to right, or the other way
                // Velocity is the distance from the camera's current position to the new one,
                // signed by drag direction, so it equals this frame's step.
                float swipeVelocity = directionMultiplier * Vector3.Distance(currentCameraPos, newCameraPos);
                if (newCameraPos.z < _swipeMinZ)
                {
                    newCameraPos.z = _swipeMinZ;
                    _swipeHitEdge = true;
                }
                else if (newCameraPos.z > _swipeMaxZ)
                {
                    newCameraPos.z = _swipeMaxZ;
                    _swipeHitEdge = true;
                }
                else
                {
                    _swipeHitEdge = false;
                }

                if (newCameraPos.z <= _swipeMinZ)
                {
                    _context.OnReachedLeftEdgeOfMap();
                }
                else if (newCameraPos.z >= _swipeMaxZ)
                {
                    _context.OnReachedRightEdgeOfMap();
                }
                else
                {
                    _context.OnNotOnEdgeOfMap();
                }
                Camera.main.transform.position = newCameraPos;
                Camera.main.transform.rotation = _context.CurrentMapNodes.MapCamera.transform.rotation;
                // Normalised scroll-bar position. Example: bounds -1 and 13 with camera z 6 give
                // 0.5.
                _context.OnUpdateHorizontalScroller((Camera.main.transform.position.z - _swipeMinZ) / (_swipeMaxZ - _swipeMinZ));


                // A change of pan direction zeroes the old velocity; the result then blends
                // halfway toward this frame's step.
                _swipeCameraVelocity = Mathf.Lerp(panningDirection == _swipeLastPanningDirection ? _swipeCameraVelocity : 0, swipeVelocity, CAMERA_DRIFT_MAX_TIME);
                _swipeLastPanningDirection = panningDirection;
                _swipeLastPos = inputPos != null ? inputPos.Value : Vector3.zero;
            }
        }
        else if (panningBasedonScroll)
        {
            // At swipe start, any tween or drift on the camera is stopped so the drag alone
            // controls it.
            _swipeStartPos = _swipeLastPos = inputPos != null ? inputPos.Value : Vector3.zero;
            _swipeCameraVelocity = 0f;
            iTweeniGUI.Stop(Camera.main.gameObject);
            _swipeCameraIsDrifting = false;
            _wasSwiping = true;
        }
        else if (_wasSwiping)
        {
            _wasSwiping = false;
            _cameraSwipeRestPos = Camera.main.transform.position;

            float swipeDistance = Vector3.Distance(_swipeStartPos, _swipeLastPos);
            // Only a short movement with a tapped node counts as a node release; a longer swipe
            // drops the tap.
            if (_tappedNode != null && swipeDistance <= TAP_VERSUS_SWIPE_DISTANCE_THRESHOLD)
            {
                _context.OnHandleNodeReleased(_tappedNode);
            }
            else if (swipeDistance != 0)
            {
                _swipeLastPanningDirection = GetPanningDirectionFromDistance(_swipeStartPos, _swipeLastPos);

                // A release at an edge tries a map change or a return tween and skips drift; away
                // from an edge the camera drifts.
                bool swipeCameraHitEdge = CheckNodeBounds(_swipeLastPanningDirection, true);
                if (!swipeCameraHitEdge)
                {
                    _swipeCameraIsDrifting = true;
                    _swipeCameraDriftTime = 0;
                }
            }
            _tappedNode = null;
            _swipeHitEdge = false;
        }

        //camera drifting
        if (_swipeCameraIsDrifting)
        {
            // Drift adds velocity to world z each frame for up to CAMERA_DRIFT_MAX_TIME. Velocity
            // eases toward zero with a lerp factor that grows with elapsed time.
            if (_swipeCameraDriftTime <= CAMERA_DRIFT_MAX_TIME)
            {
                _cameraSwipeRestPos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + _swipeCameraVelocity);
                Camera.main.transform.position = _cameraSwipeRestPos;
                _context.OnUpdateHorizontalScroller((Camera.main.transform.position.z - _swipeMinZ ) / (_swipeMaxZ - _swipeMinZ ));
                _swipeHitEdge = _cameraSwipeRestPos.z >= _swipeMaxZ || _cameraSwipeRestPos.z <= _swipeMinZ;
                _swipeCameraVelocity = Mathf.Lerp(_swipeCameraVelocity, 0, _swipeCameraDriftTime);
                _swipeCameraDriftTime += Time.smoothDeltaTime;
                // Map changes are not allowed during drift; an edge hit here can only return the
                // camera inside the map.
                CheckNodeBounds(_swipeLastPanningDirection, false);
            }
            else
            {
                _swipeCameraIsDrifting = false;
                _swipeCameraDriftTime = 0;
            }
        }
    }

    //position value is between 0f and 1f
    public void ScrollMap(float position)
    {
        _scrollNewPos = Camera.main.transform.position;
        // Maps 0 to 1 linearly onto the bounds. Example: 0.25 with bounds -1 and 13 gives z 2.5;
        // clamping waits for OnScrollUpdate.
        _scrollNewPos.z = (position * (_swipeMaxZ - _swipeMinZ)) + _swipeMinZ;
        _scrollCamera = true;
    }

    //returns whether the camera hit the edge of the map or not
    private bool CheckNodeBounds(PanningDirection panningDirection, bool changeMapsAfterCrossingThreshold)
    {
        // Returns true whenever the edge flag is set, even if no branch below acts.
        if (!_swipeHitEdge)
        {
            return false;
        }

        if (changeMapsAfterCrossingThreshold && _context.CanChangeMaps(panningDirection))
        {
            _context.ChangeCurrentMap(panningDirection == PanningDirection.LEFT ? 1 : -1, panningDirection);
        }
        else if (panningDirection == PanningDirection.LEFT && _swipeCameraVelocity > 0)
        {
            // Drift is stopped and the camera is tweened to the position ClampPosition gives only
            // when velocity still points in the pan direction.
            Vector3 endPos = _context.CurrentMapNodes.ClampPosition(_cameraSwipeRestPos);
            float distanceToEdge = Vector3.Distance(_cameraSwipeRestPos, endPos);

            _swipeCameraIsDrifting = false;
            _cameraSwipeRestPos = endPos;

            iTweeniGUI.Stop(Camera.main.gameObject);
            iTweeniGUI.MoveTo(Camera.main.gameObject, _cameraSwipeRestPos, distanceToEdge / CAMERA_DRIFT_MAX_TIME);
        }
        else if (panningDirection == PanningDirection.RIGHT && _swipeCameraVelocity < 0)
        {
            Vector3 endPos = _context.CurrentMapNodes.ClampPosition(_cameraSwipeRestPos);
            float distanceToEdge = Vector3.Distance(_cameraSwipeRestPos, endPos);

            _swipeCameraIsDrifting = false;
            _cameraSwipeRestPos = endPos;

            iTweeniGUI.Stop(Camera.main.gameObject);
            iTweeniGUI.MoveTo(Camera.main.gameObject, _cameraSwipeRestPos, distanceToEdge / CAMERA_DRIFT_MAX_TIME);
        }
        return true;
    }

    private PanningDirection GetPanningDirectionFromDistance(Vector3 startInputPos, Vector3 currentInputPos)
    {
        // Equal x values count as LEFT.
        return startInputPos.x >= currentInputPos.x ? PanningDirection.LEFT : PanningDirection.RIGHT;
    }
}
