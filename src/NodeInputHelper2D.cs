using UnityEngine;

/// <summary>
/// The input helper of a flat (2D) map: a drag pans the camera sideways between the first and the
/// last node, and a release close to where a tapped node was pressed selects that node.
/// </summary>
public class NodeInputHelper2D : INodeInputHelper
{
    private const float TAP_VERSUS_SWIPE_DISTANCE_THRESHOLD = 20f;

    private INodeInputHelperContext _context;
    private IQuestMapNodeDO _tappedNode;
    private bool _wasSwiping;
    private float _swipeMinX;
    private float _swipeMaxX;
    private Vector3 _swipeStartPos;
    private Vector3 _swipeLastPos;
    private Vector3 _cameraSwipeRestPos;

    public void SetContext(INodeInputHelperContext context)
    {
        _context = context;
    }

    public void OnNodeWasTapped(NodeInputHandler node)
    {
        _tappedNode = node.Domain;
    }

    public void OnMapChanged()
    {
        _swipeMinX = _swipeMaxX = _context.CurrentMapNodes.Nodes[0].transform.position.x;
        foreach (GameObject node in _context.CurrentMapNodes.Nodes)
        {
            _swipeMinX = Mathf.Min(_swipeMinX, node.transform.position.x);
            _swipeMaxX = Mathf.Max(_swipeMaxX, node.transform.position.x);
        }
    }

    public void SetFinalCameraPosition(Vector3 cameraPosition)
    {
        _cameraSwipeRestPos = cameraPosition;
    }

    public bool IsNearFinalCameraPosition(Camera camera)
    {
        return Mathf.RoundToInt(camera.transform.position.x) == Mathf.RoundToInt(_cameraSwipeRestPos.x);
    }

    /// <summary>
    /// A null input means no touch this frame (a release when a drag was going on).
    /// </summary>
    public void Update(Vector3? inputPos)
    {
        if (inputPos != null && _wasSwiping)
        {
            _swipeLastPos = inputPos.Value;
            Vector3 newCameraPos = _cameraSwipeRestPos;
            newCameraPos.x = Mathf.Clamp(newCameraPos.x + ((_swipeStartPos.x - inputPos.Value.x) / Screen.width) * 10, _swipeMinX, _swipeMaxX);
            Camera.main.transform.position = newCameraPos;
        }
        else if (inputPos != null)
        {
            _swipeStartPos = _swipeLastPos = inputPos.Value;
            iTweeniGUI.Stop(Camera.main.gameObject);
            _wasSwiping = true;
        }
        else if (_wasSwiping)
        {
            _wasSwiping = false;
            _cameraSwipeRestPos = Camera.main.transform.position;
            if (_tappedNode != null && Vector3.Distance(_swipeStartPos, _swipeLastPos) <= TAP_VERSUS_SWIPE_DISTANCE_THRESHOLD)
            {
                _context.OnHandleNodeReleased(_tappedNode);
            }
            _tappedNode = null;
        }
    }
}
