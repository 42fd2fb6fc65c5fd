using System.Collections.Generic;

/// <summary>
/// The awards waiting in the player's inbox. Claiming takes all of their units to the pack opening
/// and empties the inbox.
/// </summary>
public class InboxMessagesDO : DomainObject
{
    List<InboxMessageDO> _inboxMessages = new List<InboxMessageDO>();

    public List<InboxMessageDO> InboxMessages
    {
        get { return _inboxMessages; }
    }

    public List<UnitDO> AggregateClaimableUnitsInInbox()
    {
        List<UnitDO> units = new List<UnitDO>();
        foreach (InboxMessageDO message in _inboxMessages)
        {
            units.AddRange(message.Units);
        }
        return units;
    }

    public void ClearInboxMessages()
    {
        _inboxMessages.Clear();
        Change();
    }
}
