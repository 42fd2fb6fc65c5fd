using UnityEngine;

/// <summary>
/// Refills a player value (energy, stamina) over time. The server says when the value will be
/// full (its "full time"); from then back, one point is missing for every regen period, so the
/// value the player has now is worked out each frame from the time left until full.
/// </summary>
public abstract class RegenUpdater : MonoBehaviour
{
    [Inject]
    protected Domain _domain;

    // Time.time at which the value is full again.
    private float _fullAt;

    protected abstract int Max { get; }

    /// <summary>
    /// Seconds one point takes to come back.
    /// </summary>
    protected abstract int RegenRate { get; }

    protected abstract int Value { get; set; }

    /// <summary>
    /// Takes the server's clock and the server time at which the value is full, and updates the
    /// value at once.
    /// </summary>
    public void ServerUpdatedValue(long currentServerTime, long fullTime)
    {
        _fullAt = Time.time + System.Math.Max(0L, fullTime - currentServerTime);
        Refresh();
    }

    public float SecondsUntilFull()
    {
        return Mathf.Max(0f, _fullAt - Time.time);
    }

    /// <summary>
    /// Seconds until the next point comes back; 0 when the value is full.
    /// </summary>
    public float SecondsUntilNextRefill()
    {
        float untilFull = SecondsUntilFull();
        if (untilFull <= 0f || RegenRate <= 0)
        {
            return 0f;
        }
        float part = untilFull % RegenRate;
        return part > 0f ? part : RegenRate;
    }

    void Update()
    {
        Refresh();
    }

    private void Refresh()
    {
        if (_domain == null || _domain.Player == null)
        {
            return;
        }
        int missing = RegenRate > 0 ? Mathf.CeilToInt(SecondsUntilFull() / RegenRate) : 0;
        int value = Mathf.Max(0, Max - missing);
        if (Value != value)
        {
            Value = value;
        }
    }
}
