/*
 * Holds a battle unit's current and starting stats and compares them. It reports health as a
 * percentage and reports power or initiative as buffed, debuffed or normal.
 */
using UnityEngine;

public class UnitStats : MonoBehaviour {
    public enum Initiative {
        Slow = 0,
        Medium = 1,
        Fast = 2,
        UltraFast = 3
    }

    public enum BuffState {
        Normal,
        Buffed,
        Debuffed
    }

    public string uuid;
    [HideInInspector]
    public string UnitName = "TEST NAME";
    /// <summary>
    /// The -1 defaults mark values that are not set yet; PercentageHealth returns 0 while
    /// StartHealth is still at or below zero.
    /// </summary>
    public float Power = -1.0f;
    public float Health = -1.0f;
    public int Team = 0;

    [HideInInspector]
    public Initiative Init = Initiative.Medium;

    [HideInInspector]
    public float StartHealth = -1.0f;

    [HideInInspector]
    public float StartPower;

    [HideInInspector]
    public int StartInitiative;

    [HideInInspector]
    public int CurrentInitiative;

    [HideInInspector]
    public UnitFactionDO Faction;

    [HideInInspector]
    public bool IsGiant;

    [HideInInspector]
    public float FactionFormationBonus = 0.0f;

    [HideInInspector]
    public bool Dead = false;

    [HideInInspector]
    public GameObject StunnedVFX;

    [HideInInspector]
    public GameObject CursePowerVFX;

    [HideInInspector]
    public GameObject CurseHealthVFX;

    [HideInInspector]
    public GameObject InitVFX;

    [HideInInspector]
    public GameObject PowerVFX;

    public float PercentageHealth {
        get {
            if (StartHealth <= 0.0f) {
                return 0.0f;
            }
            // The ratio is clamped to 0..1 before scaling, so Health 30 of StartHealth 40 gives
            // 75, overhealing to 50 gives 100 and negative health gives 0.
            return Mathf.Max(0.0f, Mathf.Min(1.0f, Health / StartHealth)) * 100.0f;
        }
    }

    /// <summary>
    /// Compares against the starting value with exact float equality, so any difference at all
    /// counts as a buff or debuff.
    /// </summary>
    public BuffState GetPowerStatus() {
        if (Power < StartPower) {
            return BuffState.Debuffed;
        }
        if (Power > StartPower) {
            return BuffState.Buffed;
        }
        return BuffState.Normal;
    }

    public BuffState GetInitStatus() {
        if (CurrentInitiative < StartInitiative) {
            return BuffState.Debuffed;
        }
        if (CurrentInitiative > StartInitiative) {
            return BuffState.Buffed;
        }
        return BuffState.Normal;
    }
}
