/// <summary>
/// Refills the player's stamina (PvP battles) from the server's stamina full time.
/// </summary>
public class StaminaUpdater : RegenUpdater
{
    public static StaminaUpdater Instance
    {
        get { return Injector.Instance.Get<StaminaUpdater>(); }
    }

    protected override int Max { get { return _domain.Player.StaminaMax; } }

    protected override int RegenRate { get { return _domain.Player.StaminaRegenRate; } }

    protected override int Value
    {
        get { return _domain.Player.Stamina; }
        set { _domain.Player.Stamina = value; }
    }
}
