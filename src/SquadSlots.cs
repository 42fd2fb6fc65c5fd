/// <summary>
/// The places of a squad's units in the account-conflict layout: the four grid cells take the
/// indexes x + y*2 (0 to 3), and the leader (the squad's giant unit) the fifth.
/// </summary>
public enum SquadSlots
{
    LeaderSlot = 4
}
