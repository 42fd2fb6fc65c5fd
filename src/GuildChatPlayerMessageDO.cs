using UnityEngine;

/// <summary>
/// A chat line written by a guild member. The derived title and color are worked out by
/// GuildHelper when the line arrives. Time is a server time in milliseconds.
/// </summary>
public class GuildChatPlayerMessageDO : DomainObject
{
    private string _Text; public string Text { get { return _Text; } set { _Text = value; Change(); } }
    private long _Time; public long Time { get { return _Time; } set { _Time = value; Change(); } }
    private string _Name; public string Name { get { return _Name; } set { _Name = value; Change(); } }
    private int _PlayerLevel; public int PlayerLevel { get { return _PlayerLevel; } set { _PlayerLevel = value; Change(); } }
    private GuildRank _PlayerRank; public GuildRank PlayerRank { get { return _PlayerRank; } set { _PlayerRank = value; Change(); } }
    private Color _DerivedTextColor; public Color DerivedTextColor { get { return _DerivedTextColor; } set { _DerivedTextColor = value; Change(); } }
    private string _DerivedTitle; public string DerivedTitle { get { return _DerivedTitle; } set { _DerivedTitle = value; Change(); } }
}
