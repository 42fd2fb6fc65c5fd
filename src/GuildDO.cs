/*
 * Holds one guild's data in properties whose setters store the value and then call Change every
 * time, with no check that the value differs. Members and PendingRequests start as empty lists, so
 * they are not null unless set to null. Adding to either list in place goes through no setter and
 * so calls no Change.
 */
using System.Collections.Generic;

/// <summary>
/// A guild as the server describes it (GuildHelper.GuildDataToGuildDO fills it). PendingRequests
/// starts as an empty list, because the conversion adds to it without creating it.
/// </summary>
public class GuildDO : DomainObject
{
    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private string _Name; public string Name { get { return _Name; } set { _Name = value; Change(); } }
    private string _Description; public string Description { get { return _Description; } set { _Description = value; Change(); } }
    private string _MessageOfTheDay; public string MessageOfTheDay { get { return _MessageOfTheDay; } set { _MessageOfTheDay = value; Change(); } }
    /// <summary>
    /// Defaults to 0, an index that GuildIconListDO holds no path for, so GetIconAtIndex(0) gives
    /// the path of emblem 1.
    /// </summary>
    private int _Icon; public int Icon { get { return _Icon; } set { _Icon = value; Change(); } }
    /// <summary>
    /// Defaults to OPEN, the first GuildStatus value, until it is set.
    /// </summary>
    private GuildStatus _Status; public GuildStatus Status { get { return _Status; } set { _Status = value; Change(); } }
    private long _CreationDate; public long CreationDate { get { return _CreationDate; } set { _CreationDate = value; Change(); } }
    private LanguageType _Language; public LanguageType Language { get { return _Language; } set { _Language = value; Change(); } }
    private int _MinimumPlayerLevel; public int MinimumPlayerLevel { get { return _MinimumPlayerLevel; } set { _MinimumPlayerLevel = value; Change(); } }
    private List<GuildMemberDO> _Members = new List<GuildMemberDO>(); public List<GuildMemberDO> Members { get { return _Members; } set { _Members = value; Change(); } }
    private List<GuildPendingJoinRequestDO> _PendingRequests = new List<GuildPendingJoinRequestDO>(); public List<GuildPendingJoinRequestDO> PendingRequests { get { return _PendingRequests; } set { _PendingRequests = value; Change(); } }
}
