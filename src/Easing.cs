/// <summary>
/// Eases a value from a start to an end over a duration: each Ease call advances the time by the
/// given step and returns the value there (quadratic ease-out unless another curve is given).
/// </summary>
public class Easing
{
    /// <summary>
    /// Maps a time fraction (0 to 1) to a progress fraction (0 to 1).
    /// </summary>
    public delegate float EasingFunction(float fraction);

    /// <summary>
    /// Told after each step: the start, the end, the current value and the caller's data.
    /// </summary>
    public delegate void EasingProgressCallback(float start, float end, float current, object data);

    private readonly float _duration;
    private readonly float _start;
    private readonly float _end;
    private readonly EasingFunction _function;
    private readonly EasingProgressCallback _progressCallback;
    private readonly object _data;
    private float _elapsed;

    public Easing(float duration, float start, float end, EasingFunction function = null, EasingProgressCallback progressCallback = null, object data = null)
    {
        _duration = duration;
        _start = start;
        _end = end;
        _function = function ?? QuadraticEase;
        _progressCallback = progressCallback;
        _data = data;
    }

    /// <summary>
    /// Quadratic ease-out: fast at first, slowing to a stop at 1.
    /// </summary>
    public static float QuadraticEase(float fraction)
    {
        return fraction * (2f - fraction);
    }

    public float Ease(float deltaTime)
    {
        _elapsed += deltaTime;
        float fraction = _duration > 0f ? UnityEngine.Mathf.Clamp01(_elapsed / _duration) : 1f;
        float current = _start + (_end - _start) * _function(fraction);
        if (_progressCallback != null)
        {
            _progressCallback(_start, _end, current, _data);
        }
        return current;
    }

    public bool Finished()
    {
        return _elapsed >= _duration;
    }
}
