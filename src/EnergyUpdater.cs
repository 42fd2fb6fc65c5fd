/// <summary>
/// Refills the player's energy (PvE battles) from the server's energy full time.
/// </summary>
public class EnergyUpdater : RegenUpdater
{
    public static EnergyUpdater Instance
    {
        get { return Injector.Instance.Get<EnergyUpdater>(); }
    }

    protected override int Max { get { return _domain.Player.EnergyMax; } }

    protected override int RegenRate { get { return _domain.Player.EnergyRegenRate; } }

    protected override int Value
    {
        get { return _domain.Player.Energy; }
        set { _domain.Player.Energy = value; }
    }
}
