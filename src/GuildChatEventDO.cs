using UnityEngine;

/// <summary>
/// A guild event shown in the chat (already localized by GuildHelper). Time is a server time in
/// milliseconds.
/// </summary>
public class GuildChatEventDO : DomainObject
{
    private string _Title; public string Title { get { return _Title; } set { _Title = value; Change(); } }
    private string _Text; public string Text { get { return _Text; } set { _Text = value; Change(); } }
    private long _Time; public long Time { get { return _Time; } set { _Time = value; Change(); } }
    private Color _TextColor; public Color TextColor { get { return _TextColor; } set { _TextColor = value; Change(); } }
}
