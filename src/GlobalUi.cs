using System;
using UnityEngine;

/// <summary>
/// The UI that stays up across screens: the top bar (currencies, home button) and the particle
/// effects that fly to it.
/// </summary>
public class GlobalUi : ILoggable
{
    [Inject]
    private IInjector _injector;

    private GlobalTopUiView _top;
    private readonly ParticleManager _particleManager = new ParticleManager();

    public static GlobalUi Instance
    {
        get { return Injector.Instance.Get<GlobalUi>(); }
    }

    /// <summary>
    /// The top bar. Before Startup it is a bar not loaded yet, whose settings apply once shown.
    /// </summary>
    public GlobalTopUiView Top
    {
        get
        {
            if (_top == null)
            {
                _top = new GlobalTopUiView();
                _injector.Inject(_top);
            }
            return _top;
        }
    }

    public ParticleManager ParticleManager
    {
        get { return _particleManager; }
    }

    /// <summary>
    /// Loads and shows the top bar; ready runs once it is shown.
    /// </summary>
    public void Startup(Action ready)
    {
        UIC.OnNewFocusViewEvent += OnNewFocusView;
        _top = UIC.ShowView<GlobalTopUiView>(null, true, (view, result) =>
        {
            if (ready != null)
            {
                ready();
            }
        });
    }

    /// <summary>
    /// Under a game state's screen (the older states, whose views the UI controller does not hold)
    /// no view is left with the focus once a popup over it goes, and the focus check takes input
    /// from every view; the bar then takes it back as it does when it is enabled over such a screen.
    /// </summary>
    private void OnNewFocusView(IView focusView)
    {
        if (focusView == null && _top != null && _top.Enabled && _top.Visible && StateController.Instance.ActiveState != null)
        {
            UIC.NewFocusViewCheck(_top);
        }
    }

    public void Shutdown()
    {
        UIC.OnNewFocusViewEvent -= OnNewFocusView;
        if (_top != null)
        {
            _top.Destroy();
            _top = null;
        }
    }
}

/// <summary>
/// The coins, gems and rewards that fly across the screen to the top bar when the player gets them.
/// They are drawn effects only; the amounts change through the domain.
/// </summary>
public class ParticleManager
{
    public void PlayCoinAnim(string effectName, Vector2 from, Vector2 to)
    {
    }

    public void PlayGemsAnim(string effectName, Vector2 from, Vector2 to)
    {
    }

    public void PlayRewardsBundle(Vector2 from, Vector2 to, RewardsBundle rewards)
    {
    }
}
