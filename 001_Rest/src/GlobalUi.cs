using System;

/// <summary>
/// The UI that stays up across screens: the top bar (currencies, home button).
/// </summary>
public class GlobalUi : ILoggable
{
    private readonly GlobalTopUi _top = new GlobalTopUi();

    public static GlobalUi Instance
    {
        get { return Injector.Instance.Get<GlobalUi>(); }
    }

    public GlobalTopUi Top
    {
        get { return _top; }
    }

    public void Startup(Action ready)
    {
        _top.Startup(ready);
    }

    public void Shutdown()
    {
        _top.Shutdown();
    }
}
