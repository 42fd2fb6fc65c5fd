using System;
using System.Collections.Generic;

/// <summary>
/// The PvP battle environments of the game data (GameDataHelper fills them).
/// </summary>
public class BattleEnvironmentsDO : DomainObject
{
    static readonly Random _random = new Random();

    private List<BattleEnvironmentDO> _BattleEnvironments = new List<BattleEnvironmentDO>();
    public List<BattleEnvironmentDO> BattleEnvironments { get { return _BattleEnvironments; } set { _BattleEnvironments = value; Change(); } }

    /// <summary>
    /// Picks one of the environments the player's PvE progress has reached, each as often as its
    /// weight says. Null when there is none.
    /// </summary>
    public string GetRandomPvpEnvironment()
    {
        int pveStep = (_domain ?? Injector.Instance.Get<Domain>()).PVEStatus.CurrentMapStep;
        List<BattleEnvironmentDO> candidates = _BattleEnvironments.FindAll(env => env.MinPveStep <= pveStep && env.Weight > 0);
        int totalWeight = 0;
        foreach (BattleEnvironmentDO env in candidates)
        {
            totalWeight += env.Weight;
        }
        if (totalWeight == 0)
        {
            return null;
        }

        int pick = _random.Next(totalWeight);
        foreach (BattleEnvironmentDO env in candidates)
        {
            pick -= env.Weight;
            if (pick < 0)
            {
                return env.Name;
            }
        }
        return null;
    }
}
