using UnityEngine;

/// <summary>
/// The map's light: while following, it keeps its offset to the main camera as the camera pans.
/// </summary>
public class CameraFollowingLight : MonoBehaviour
{
    private bool _following;
    private Vector3 _offset;

    public void FollowCamera(bool follow)
    {
        _following = follow && Camera.main != null;
        if (_following)
        {
            _offset = transform.position - Camera.main.transform.position;
        }
    }

    void LateUpdate()
    {
        if (_following && Camera.main != null)
        {
            transform.position = Camera.main.transform.position + _offset;
        }
    }
}
