/// <summary>
/// The status changes a battle action applies (DoBattleHelper maps them from
/// Protos.StatusAilments).
/// </summary>
public enum StatusAilments
{
    STUNNED,
    POISONED,
    BURNING,
    UNSTUNNED,
    UNPOISONED,
    UNBURNING
}
