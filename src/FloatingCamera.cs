using UnityEngine;

/// <summary>
/// Lets the camera drift gently up and down around where it is when floating starts.
/// </summary>
public class FloatingCamera : MonoBehaviour
{
    private const float FLOAT_HEIGHT = 0.05f;
    private const float FLOAT_PERIOD = 4f;

    private bool _floating;
    private Vector3 _origin;
    private float _time;

    public void StartFloating()
    {
        _origin = transform.position;
        _time = 0f;
        _floating = true;
    }

    public void StopFloating()
    {
        if (_floating)
        {
            transform.position = _origin;
        }
        _floating = false;
    }

    void Update()
    {
        if (_floating)
        {
            _time += Time.deltaTime;
            transform.position = _origin + Vector3.up * (FLOAT_HEIGHT * Mathf.Sin(_time * 2f * Mathf.PI / FLOAT_PERIOD));
        }
    }
}
