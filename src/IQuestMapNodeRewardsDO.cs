using System.Collections.Generic;

/// <summary>
/// The reward preview of a quest map node (see QuestMapNodeRewardsDO).
/// </summary>
public interface IQuestMapNodeRewardsDO
{
    int XpGain { get; }
    IEnumerable<string> UnitRarityPreviews { get; }
    int NumberOfUnitRarityPreviews { get; }
    IEnumerable<string> RuneRarityPreviews { get; }
    int NumberOfRuneRarityPreviews { get; }
    int FindCurrencyRewardsOfType(CurrencyEnum type);
}
