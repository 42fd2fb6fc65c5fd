using System.Collections.Generic;

/// <summary>
/// A rune as the battle screens show it: a rune the player owns (RuneDO) or a rune a unit carries
/// (UnitRuneDO).
/// </summary>
public interface IRuneDO
{
    string UUID { get; }
    string DefinitionId { get; }
    string BuffType { get; }
    int BuffValue { get; }
    string BuffValueFormatted { get; }
    string Icon { get; }
    string BuffTypeIcon { get; }
    IEnumerable<string> TopIcons { get; }
}
