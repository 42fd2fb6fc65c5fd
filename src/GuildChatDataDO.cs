using System.Collections.Generic;

/// <summary>
/// The guild chat as polled from the server (UpdateGuildMessagesService). The fields change
/// quietly; listeners hear only of polls that brought unread messages, through NewMessages.
/// Timestamps are server times in milliseconds.
/// </summary>
public class GuildChatDataDO : DomainObject
{
    List<GuildChatPlayerMessageDO> _playerMessages = new List<GuildChatPlayerMessageDO>();
    List<GuildChatEventDO> _guildEvents = new List<GuildChatEventDO>();

    public List<GuildChatPlayerMessageDO> PlayerMessages
    {
        get { return _playerMessages; }
    }

    public List<GuildChatEventDO> GuildEvents
    {
        get { return _guildEvents; }
    }

    public long LastMessageTimestamp { get; set; }
    public long LastReadMessageTimestamp { get; set; }
    public int UnreadMessages { get; set; }
    public int MessagesReceivedLastPoll { get; set; }

    public void NewMessages()
    {
        Change();
    }
}
