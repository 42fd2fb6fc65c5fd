/// <summary>
/// An object that drops its session state when the game resets (see LifecycleController).
/// </summary>
public interface ILifecycleAware
{
    void Reset();
}
