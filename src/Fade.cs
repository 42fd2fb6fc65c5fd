using System;
using UnityEngine;

/// <summary>
/// What fades with a state: its screen only, the screen and the global top UI, or everything.
/// </summary>
public enum Fade
{
    Screen,
    ScreenAndTopUi,
    All
}

public enum FadeDirection
{
    NONE,
    UP,
    DOWN
}

/// <summary>
/// One opacity fade driven frame by frame. A fade-in enables the element when it starts; while it
/// fades the element ignores input. A fade that ends at 0 leaves it disabled, one that ends above
/// 0 leaves it enabled and taking input again.
/// </summary>
public class FadeOp
{
    public Action OnFinish;

    private float _from;
    private float _to;
    private float _duration;
    private float _elapsed;
    private Action<float> _opacitySetter;
    private Action<bool> _enabledSetter;
    private Action<bool> _ignoreClicksSetter;

    public bool Finished { get; private set; }

    public void Start(float from, float to, float duration, Action<float> opacitySetter, Action<bool> enabledSetter, Action<bool> ignoreClicksSetter = null)
    {
        _from = from;
        _to = to;
        _duration = duration;
        _elapsed = 0f;
        _opacitySetter = opacitySetter;
        _enabledSetter = enabledSetter;
        _ignoreClicksSetter = ignoreClicksSetter;
        Finished = false;

        // A fade-in shows the element from its start; a fade-out leaves it as it is until it ends.
        if (_to > _from)
        {
            _enabledSetter(true);
        }
        if (_ignoreClicksSetter != null)
        {
            _ignoreClicksSetter(true);
        }
        _opacitySetter(_from);

        if (_duration <= 0f)
        {
            FinishImmediately();
            return;
        }
        CoroutineCreator.Instance.StartCoroutine(Run());
    }

    private System.Collections.IEnumerator Run()
    {
        while (!Finished)
        {
            yield return null;
            if (Finished)
            {
                yield break;
            }
            _elapsed += Time.deltaTime;
            if (_elapsed >= _duration)
            {
                FinishImmediately();
                yield break;
            }
            _opacitySetter(Mathf.Lerp(_from, _to, _elapsed / _duration));
        }
    }

    public void FinishImmediately()
    {
        if (Finished)
        {
            return;
        }
        Finished = true;
        _opacitySetter(_to);
        _enabledSetter(_to > 0f);
        if (_ignoreClicksSetter != null)
        {
            _ignoreClicksSetter(false);
        }
        if (OnFinish != null)
        {
            OnFinish();
        }
    }
}
