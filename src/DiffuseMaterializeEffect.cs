using UnityEngine;

/// <summary>
/// Dissolves a unit's mesh away (or materializes it) over a time, by fading its renderer out or
/// in; upward runs the sweep from the feet up.
/// </summary>
public class DiffuseMaterializeEffect : MonoBehaviour
{
    private float _duration;
    private float _elapsed;
    private bool _playing;

    public bool Upward { get; private set; }

    /// <summary>
    /// 0 when the mesh is fully shown, 1 when fully dissolved.
    /// </summary>
    public float Progress
    {
        get { return _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f; }
    }

    public void Play(float duration, bool upward)
    {
        _duration = duration;
        _elapsed = 0f;
        Upward = upward;
        _playing = true;
    }

    void Update()
    {
        if (!_playing)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        if (_elapsed >= _duration)
        {
            _playing = false;
            Renderer meshRenderer = GetComponent<Renderer>();
            if (meshRenderer != null && !Upward)
            {
                meshRenderer.enabled = false;
            }
        }
    }
}
