/*
 * Converts guild data between server protocol messages and client-side objects, answers questions
 * about the local player's guild standing, and turns guild chat messages into display objects.
 * Static converters map proto enums and messages to local ones and build outgoing create and
 * settings requests; unknown enum values are logged and replaced by a default. Instance methods
 * read the player's guild from the injected domain and find the player by Id in that guild's
 * Members or PendingRequests lists. A snapshot of guild Id, rank and name is saved to local prefs
 * so a later call can compare it with the refreshed guild and report what changed. Chat conversion
 * localizes text and picks colors and titles from the sender's rank or the event's key.
 */
using System.Collections.Generic;
using UnityEngine;
using Protos;

public class GuildHelper : ILoggable
{
    /// <summary>
    /// Localization keys for guild status and rank names, returned by the GetLocKeyFor methods and
    /// also localized directly when building chat titles.
    /// </summary>
    public static readonly string GUILD_STATUS_OPEN_STRING = "GUILD_STATUS_OPEN";
    public static readonly string GUILD_STATUS_APPLICATION_ONLY_STRING = "GUILD_STATUS_APPLICATION_ONLY";
    public static readonly string GUILD_STATUS_CLOSED_STRING = "GUILD_STATUS_CLOSED";
    public static readonly string GUILD_RANK_LEADER_STRING = "GUILD_RANK_LEADER";
    public static readonly string GUILD_RANK_OFFICER_STRING = "GUILD_RANK_OFFICER";
    public static readonly string GUILD_RANK_MEMBER_STRING = "GUILD_RANK_MEMBER";

    /// <summary>
    /// Local-prefs keys for the snapshot written by PersistGuildEventState and read back by
    /// GetPendingGuildEvent and GetFormerGuildName.
    /// </summary>
    private const string LAST_GUILD_ID_KEY = "LAST_GUILD_ID";
    private const string LAST_GUILD_NAME_KEY = "LAST_GUILD_NAME";
    private const string LAST_GUILD_RANK_KEY = "LAST_GUILD_RANK";

    [Inject]
    private LocalizationManager _localizationManager;
    [Inject]
    private Domain _domain;
    [Inject]
    private LocalPrefs _localPrefs;

    /// <summary>
    /// Localization keys of guild event messages; GetColorForGuildEvent matches an event's raw text
    /// key against these to pick its color.
    /// </summary>
    private const string GUILD_CHAT_EVENT_GUILD_CREATION_STRING = "GUILD_CHAT_EVENT_GUILD_CREATION_MESSAGE";
    private const string GUILD_CHAT_EVENT_PLAYER_APPLICATION_STRING = "GUILD_CHAT_EVENT_PLAYER_APPLICATION_MESSAGE";
    private const string GUILD_CHAT_EVENT_PROMOTION_STRING = "GUILD_CHAT_EVENT_PROMOTION_MESSAGE";
    private const string GUILD_CHAT_EVENT_DEMOTION_STRING = "GUILD_CHAT_EVENT_DEMOTION_MESSAGE";
    private const string GUILD_CHAT_EVENT_GUILD_LEADER_AUTODEMOTION_STRING = "GUILD_CHAT_EVENT_GUILD_LEADER_AUTODEMOTION_MESSAGE";
    private const string GUILD_CHAT_EVENT_KICK_STRING = "GUILD_CHAT_EVENT_KICK_MESSAGE";
    private const string GUILD_CHAT_EVENT_APPLICATION_REJECTED_STRING = "GUILD_CHAT_EVENT_APPLICATION_REJECTED_MESSAGE";
    private const string GUILD_CHAT_EVENT_MEMBER_LEFT_STRING = "GUILD_CHAT_EVENT_MEMBER_LEFT_MESSAGE";
    private const string GUILD_CHAT_EVENT_APPLICATION_ACCEPTED_STRING = "GUILD_CHAT_EVENT_APPLICATION_ACCEPTED_MESSAGE";
    private const string GUILD_CHAT_EVENT_MEMBER_JOINED_STRING = "GUILD_CHAT_EVENT_MEMBER_JOINED_MESSAGE";
    private const string GUILD_CHAT_EVENT_GUILD_STATUS_CHANGED_STRING = "GUILD_CHAT_EVENT_GUILD_STATUS_CHANGED_MESSAGE";
    private const string GUILD_CHAT_EVENT_GUILD_EMBLEM_CHANGED_STRING = "GUILD_CHAT_EVENT_GUILD_EMBLEM_CHANGED_MESSAGE";
    private const string GUILD_CHAT_EVENT_GUILD_MINIMUM_LEVEL_CHANGED_STRING = "GUILD_CHAT_EVENT_GUILD_MINIMUM_LEVEL_CHANGED_MESSAGE";
    private const string GUILD_CHAT_EVENT_GUILD_LANGUAGE_CHANGED_STRING = "GUILD_CHAT_EVENT_GUILD_LANGUAGE_CHANGED_MESSAGE";
    private const string GUILD_CHAT_EVENT_GUILD_DESCRIPTION_CHANGED_STRING = "GUILD_CHAT_EVENT_GUILD_DESCRIPTION_CHANGED_MESSAGE";
    private const string GUILD_CHAT_EVENT_GUILD_MOTD_CHANGED_STRING = "GUILD_CHAT_EVENT_GUILD_MOTD_CHANGED_MESSAGE";
    private const string GUILD_CHAT_EVENT_SETTINGS_CHANGED_STRING = "GUILD_CHAT_EVENT_SETTINGS_CHANGED_MESSAGE";
    private const string GUILD_CHAT_EVENT_APPLICATION_WITHDRAWN_STRING = "GUILD_CHAT_EVENT_APPLICATION_WITHDRAWN_MESSAGE";

    /// <summary>
    /// Formatting keys that take one argument, the shortened count, used by AbbreviateNumber.
    /// </summary>
    private const string NUMBER_FORMAT_MILLIONS_STRING = "NUMBER_FORMAT_MILLIONS";
    private const string NUMBER_FORMAT_THOUSANDS_STRING = "NUMBER_FORMAT_THOUSANDS";

    /// <summary>
    /// Result of comparing the persisted guild snapshot with the current guild; NONE when there is
    /// nothing to report.
    /// </summary>
    public enum PendingGuildEvent
    {
        NONE,
        APPLICATION_ACCEPTED,
        APPLICATION_DENIED,
        KICKED,
        PROMOTED,
        PROMOTED_TO_LEADER,
        DEMOTED
    }

    /// <summary>
    /// Chat colors: Yellow and White tint player messages by rank, the rest tint event messages.
    /// </summary>
    public readonly Color Orange = new Color(1.0f, 0.65f, 0.0f);
    public readonly Color Yellow = Color.yellow;
    public readonly Color White = Color.white;
    public readonly Color Red = Color.red;
    public readonly Color Green = Color.green;
    public readonly Color Gold = new Color(1.0f, 0.84f, 0.0f);
    public readonly Color Blue = new Color(0.0f, 0.54f, 1.0f);

    /// <summary>
    /// Maps a status to its localization key; an unknown value is logged and yields an empty key
    /// rather than throwing.
    /// </summary>
    public static string GetLocKeyForGuildStatus(GuildStatus guildStatus)
    {
        switch(guildStatus)
        {
            case GuildStatus.OPEN:
                return GUILD_STATUS_OPEN_STRING;
            case GuildStatus.APPLICATION_ONLY:
                return GUILD_STATUS_APPLICATION_ONLY_STRING;
            case GuildStatus.CLOSED:
                return GUILD_STATUS_CLOSED_STRING;
            default:
                Log.Error("Invalid GuildStatus: " + guildStatus);
                return string.Empty;
        }
    }

    /// <summary>
    /// Any rank outside the three listed, NOT_MEMBER included, reaches the default branch, logs an
    /// error and returns an empty string.
    /// </summary>
    public static string GetLocKeyForGuildRank(GuildRank guildRank)
    {
        switch(guildRank)
        {
            case GuildRank.LEADER:
                return GUILD_RANK_LEADER_STRING;
            case GuildRank.OFFICER:
                return GUILD_RANK_OFFICER_STRING;
            case GuildRank.MEMBER:
                return GUILD_RANK_MEMBER_STRING;
            default:
                Log.Error("Invalid GuildRank: " + guildRank);
                return string.Empty;
        }
    }

    /// <summary>
    /// Builds the client-side guild from server data, converting status, language and rank enums
    /// and passing each member and pending request through the helpers below.
    /// </summary>
    public static GuildDO GuildDataToGuildDO(Protos.GuildData guildData)
    {
        GuildDO guildDO = new GuildDO();

        guildDO.Name = guildData.Name;
        guildDO.Description = guildData.Description;
        guildDO.Icon = guildData.Icon;
        guildDO.MessageOfTheDay = guildData.MessageOfTheDay;
        guildDO.Status = GuildStatusProtoToGuildStatus(guildData.Status);
        guildDO.CreationDate = guildData.CreationDate;
        guildDO.Id = guildData.Id;
        guildDO.Language = LanguageUtil.ConvertLanguageStringToEnum(guildData.Language);
        guildDO.MinimumPlayerLevel = guildData.RequiredPlayerLevel;

        guildDO.Members = new List<GuildMemberDO>();

        foreach(Protos.GuildMember guildMember in guildData.Members)
        {
            guildDO.Members.Add(GuildMemberToGuildMemberDO(guildMember));
        }

        foreach(Protos.GuildPendingJoinRequest guildRequest in guildData.PendingRequests)
        {
            guildDO.PendingRequests.Add(GuildPendingRequestToGuildPendingRequestDO(guildRequest));
        }

        return guildDO;
    }

    public static GuildMemberDO GuildMemberToGuildMemberDO(Protos.GuildMember guildMember)
    {
        GuildMemberDO guildMemberDO = new GuildMemberDO();

        guildMemberDO.Name = guildMember.Name;
        guildMemberDO.Id = guildMember.Id;
        guildMemberDO.JoinDate = guildMember.JoinDate;
        guildMemberDO.LastLoginDate = guildMember.LastLoginDate;
        guildMemberDO.PlayerLevel = guildMember.PlayerLevel;
        guildMemberDO.Rank = GuildRankProtoToGuildRank(guildMember.Rank);

        return guildMemberDO;
    }

    public static GuildPendingJoinRequestDO GuildPendingRequestToGuildPendingRequestDO(Protos.GuildPendingJoinRequest guildRequest)
    {
        GuildPendingJoinRequestDO guildPendingJoinRequestDO = new GuildPendingJoinRequestDO();

        guildPendingJoinRequestDO.Name = guildRequest.Name;
        guildPendingJoinRequestDO.Id = guildRequest.Id;
        guildPendingJoinRequestDO.PlayerLevel = guildRequest.PlayerLevel;
        guildPendingJoinRequestDO.RequestDate = guildRequest.RequestDate;
        guildPendingJoinRequestDO.ApplicationText = guildRequest.ApplicationText;

        return guildPendingJoinRequestDO;
    }

    /// <summary>
    /// Language is sent as the string form of the LanguageType, and the local status becomes its
    /// proto value; an unknown status is sent as open after an error is logged.
    /// </summary>
    public static Protos.CreateGuildRequest Build_CreateGuildRequest(string name, string description, string messgeOfTheDay, LanguageType language, int emblemIndex, int minimumLevel, GuildStatus status)
    {
        Protos.CreateGuildRequest createGuildRequest = new Protos.CreateGuildRequest();

        createGuildRequest.Description = description;
        createGuildRequest.Icon = emblemIndex;
        createGuildRequest.Language = LanguageUtil.ConvertLanguageTypeToString(language);
        createGuildRequest.MessageOfTheDay = messgeOfTheDay;
        createGuildRequest.Name = name;
        createGuildRequest.RequiredLevel = minimumLevel;
        createGuildRequest.Status = GuildStatusToProto(status);

        return createGuildRequest;
    }

    /// <summary>
    /// Unlike creation, this takes the language already as a string and passes it through
    /// unconverted, and it sets no name.
    /// </summary>
    public static Protos.ChangeSettingsRequest Build_ChangeSettingsRequest(string description, string messgeOfTheDay, string language, int emblemIndex, int minimumLevel, GuildStatus status)
    {
        Protos.ChangeSettingsRequest changeSettingsRequest = new Protos.ChangeSettingsRequest();

        changeSettingsRequest.Description = description;
        changeSettingsRequest.Icon = emblemIndex;
        changeSettingsRequest.Language = language;
        changeSettingsRequest.MessageOfTheDay = messgeOfTheDay;
        changeSettingsRequest.RequiredLevel = minimumLevel;
        changeSettingsRequest.Status = GuildStatusToProto(status);

        return changeSettingsRequest;
    }

    /// <summary>
    /// An unknown incoming rank falls back to MEMBER after logging, so a malformed rank never
    /// yields an officer or leader.
    /// </summary>
    public static GuildRank GuildRankProtoToGuildRank(Protos.GuildRank guildRank)
    {
        switch(guildRank)
        {
            case Protos.GuildRank.GR_LEADER:
                return GuildRank.LEADER;
            case Protos.GuildRank.GR_OFFICER:
                return GuildRank.OFFICER;
            case Protos.GuildRank.GR_MEMBER:
                return GuildRank.MEMBER;
            default:
                Log.Error("Invalid GuildRank: " + guildRank);
                return GuildRank.MEMBER;
        }
    }

    public static Protos.GuildRank GuildRankToProto(GuildRank guildRank)
    {
        switch(guildRank)
        {
            case GuildRank.LEADER:
                return Protos.GuildRank.GR_LEADER;
            case GuildRank.OFFICER:
                return Protos.GuildRank.GR_OFFICER;
            case GuildRank.MEMBER:
                return Protos.GuildRank.GR_MEMBER;
            default:
                Log.Error("Invalid GuildRank: " + guildRank);
                return Protos.GuildRank.GR_MEMBER;
        }
    }

    /// <summary>
    /// An unknown incoming status falls back to OPEN after logging.
    /// </summary>
    public static GuildStatus GuildStatusProtoToGuildStatus(Protos.GuildStatus guildStatus)
    {
        switch(guildStatus)
        {
            case Protos.GuildStatus.GS_CLOSED:
                return GuildStatus.CLOSED;
            case Protos.GuildStatus.GS_APPLICATION_ONLY:
                return GuildStatus.APPLICATION_ONLY;
            case Protos.GuildStatus.GS_OPEN:
                return GuildStatus.OPEN;
            default:
                Log.Error("Invalid Proto.GuildStatus: " + guildStatus);
                return GuildStatus.OPEN;
        }
    }

    public static Protos.GuildStatus GuildStatusToProto(GuildStatus guildStatus)
    {
        switch(guildStatus)
        {
            case GuildStatus.CLOSED:
                return Protos.GuildStatus.GS_CLOSED;
            case GuildStatus.APPLICATION_ONLY:
                return Protos.GuildStatus.GS_APPLICATION_ONLY;
            case GuildStatus.OPEN:
                return Protos.GuildStatus.GS_OPEN;
            default:
                Log.Error("Invalid GuildStatus: " + guildStatus);
                return Protos.GuildStatus.GS_OPEN;
        }
    }

    /// <summary>
    /// Converts by numeric value, so each local code must carry the same number as its proto
    /// counterpart; a number with no local name passes through as an unnamed enum value without
    /// error.
    /// </summary>
    public static GuildResponseCode GuildResponseProtoToEnum(Protos.GuildResponseCode guildResponseCode)
    {
        int code = (int) guildResponseCode;
        return (GuildResponseCode) code;
    }

    /// <summary>
    /// The player's Guild may be a guild they only applied to, so membership is decided by finding
    /// the player's Id in Members rather than by Guild being set.
    /// </summary>
    public bool IsPlayerAGuildMember()
    {
        GuildDO guildDO = _domain.Player.Guild;
        if(null != guildDO)
        {
            GuildMemberDO guildMemberDO = guildDO.Members.Find(
                delegate(GuildMemberDO guildMember)
            {
                return guildMember.Id == _domain.Player.Id;
            }
            );

            if(null != guildMemberDO)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the player's Id is among the pending requests of their current guild; false when
    /// they have no guild.
    /// </summary>
    public bool IsPlayerAGuildApplicant()
    {
        GuildDO guildDO = _domain.Player.Guild;
        return IsPlayerAnApplicantToThisGuild(guildDO);
    }

    /// <summary>
    /// Matches the local player's Id against the given guild's pending requests, so any guild
    /// object can be checked, not only the player's own.
    /// </summary>
    public bool IsPlayerAnApplicantToThisGuild(GuildDO guildDO)
    {
        if(null != guildDO)
        {
            GuildPendingJoinRequestDO guildPendingJoinRequestDO = guildDO.PendingRequests.Find(
                delegate(GuildPendingJoinRequestDO guildApplicant)
            {
                return guildApplicant.Id == _domain.Player.Id;
            }
            );

            if(null != guildPendingJoinRequestDO)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the player's own pending request, or null when there is no guild or the player is
    /// not among its applicants.
    /// </summary>
    public GuildPendingJoinRequestDO GetGuildApplication()
    {
        GuildDO  guildDO = _domain.Player.Guild;

        if(null != guildDO)
        {
            GuildPendingJoinRequestDO guildPendingJoinRequestDO = guildDO.PendingRequests.Find(
                delegate(GuildPendingJoinRequestDO guildApplicant)
                {
                    return guildApplicant.Id == _domain.Player.Id;
                }
            );

            return guildPendingJoinRequestDO;
        }

        return null;
    }

    /// <summary>
    /// NOT_MEMBER covers both having no guild and being only an applicant, since applicants appear
    /// in PendingRequests but not in Members.
    /// </summary>
    public GuildRank GetGuildRank()
    {
        GuildDO guildDO = _domain.Player.Guild;
        if(null != guildDO)
        {
            GuildMemberDO guildMemberDO = guildDO.Members.Find(
                delegate(GuildMemberDO guildMember)
            {
                return guildMember.Id == _domain.Player.Id;
            }
            );

            if(null != guildMemberDO)
            {
                return guildMemberDO.Rank;
            }
        }
        return GuildRank.NOT_MEMBER;
    }

    /// <summary>
    /// Saves the snapshot that GetPendingGuildEvent compares against; an applicant is stored with
    /// the guild's Id and name but rank NOT_MEMBER, which is how that comparison tells an
    /// application from membership. Persisting before reading the pending event replaces the
    /// earlier state the comparison needs.
    /// </summary>
    public void PersistGuildEventState()
    {
        // Store player guild state
        if(null != _domain.Player.Guild)
        {
            _localPrefs.SetString(LAST_GUILD_ID_KEY, _domain.Player.Guild.Id, true);
            _localPrefs.SetEnum<GuildRank>(LAST_GUILD_RANK_KEY, GetGuildRank(), true);
            _localPrefs.SetString(LAST_GUILD_NAME_KEY, _domain.Player.Guild.Name, true);
        }
        else
        {
            // With no guild the Id is cleared too, so a later read sees neither a membership nor
            // an application.
            _localPrefs.SetString(LAST_GUILD_ID_KEY, string.Empty, true);
            _localPrefs.SetEnum<GuildRank>(LAST_GUILD_RANK_KEY, GuildRank.NOT_MEMBER, true);
            _localPrefs.SetString(LAST_GUILD_NAME_KEY, string.Empty, true);
        }
    }

    /// <summary>
    /// Compares the snapshot with the current domain state. Example: stored OFFICER and current
    /// LEADER gives PROMOTED_TO_LEADER; stored OFFICER and current MEMBER gives DEMOTED.
    /// </summary>
    public PendingGuildEvent GetPendingGuildEvent()
    {
        string lastGuildId = _localPrefs.GetString(LAST_GUILD_ID_KEY, string.Empty);
        GuildRank lastGuildRank = _localPrefs.GetEnum<GuildRank>(LAST_GUILD_RANK_KEY, GuildRank.NOT_MEMBER);

        // A stored NOT_MEMBER rank with a guild Id means the player had applied: losing the guild
        // reads as denial, becoming a member as acceptance, and a still-pending application falls
        // through to NONE because the rank test below fails.
        if(lastGuildRank == GuildRank.NOT_MEMBER && !string.IsNullOrEmpty(lastGuildId))
        {
            if(!string.IsNullOrEmpty(lastGuildId) && null == _domain.Player.Guild)
            {
                return PendingGuildEvent.APPLICATION_DENIED;
            }
            else if(GetGuildRank() != GuildRank.NOT_MEMBER)
            {
                return PendingGuildEvent.APPLICATION_ACCEPTED;
            }
        }

        // The player was a member; having no guild at all now is reported as KICKED.
        if(lastGuildRank != GuildRank.NOT_MEMBER)
        {
            if(null == _domain.Player.Guild)
            {
                return PendingGuildEvent.KICKED;
            }
            else if(GetGuildRank() < lastGuildRank)
            {
                // Rank changes are read from GuildRank's numeric order, a higher value being a
                // higher rank with LEADER at the top; an unchanged rank returns NONE.
                return PendingGuildEvent.DEMOTED;
            }
            else if(GetGuildRank() > lastGuildRank)
            {
                // A rise to LEADER is reported separately from other promotions.
                if(GetGuildRank() == GuildRank.LEADER)
                {
                    return PendingGuildEvent.PROMOTED_TO_LEADER;
                }
                else
                {
                    return PendingGuildEvent.PROMOTED;
                }
            }
        }

        return PendingGuildEvent.NONE;
    }

    /// <summary>
    /// Name from the last snapshot, still available after the domain no longer holds the guild.
    /// </summary>
    public string GetFormerGuildName()
    {
        return _localPrefs.GetString(LAST_GUILD_NAME_KEY, string.Empty);
    }

    /// <summary>
    /// Only exact multiples are shortened, and both checks are strict. Examples: 2000000 gives the
    /// millions key with 2; 5000 the thousands key with 5; 1500000 gives "1500000", since the else
    /// branch skips the thousands check; 1000 gives "1000"; 1000000 gives the thousands key with
    /// 1000.
    /// </summary>
    public string AbbreviateNumber(int value)
    {
        if(value > 1000000)
        {
            if(value % 1000000 == 0)
            {
                return _localizationManager.LocalizeAndFormat(NUMBER_FORMAT_MILLIONS_STRING, new object[]{value / 1000000});
            }
        }
        else if(value > 1000)
        {
            if(value % 1000 == 0)
            {
                return _localizationManager.LocalizeAndFormat(NUMBER_FORMAT_THOUSANDS_STRING, new object[]{value / 1000});
            }
        }

        return value.ToString();
    }

    /// <summary>
    /// Adds a localized rank only for leaders and officers, as in "Name (12)(Officer)"; others get
    /// "Name (12) ". If the rank key localizes to an empty string, the plain form is used.
    /// </summary>
    private string ConstructTitleString(GuildChatPlayerMessageDO guildChatPlayerMessageDO)
    {
        string rank = string.Empty;
        if(guildChatPlayerMessageDO.PlayerRank == GuildRank.LEADER)
        {
            rank = _localizationManager.Localize(GUILD_RANK_LEADER_STRING);
        }
        else if(guildChatPlayerMessageDO.PlayerRank == GuildRank.OFFICER)
        {
            rank = _localizationManager.Localize(GUILD_RANK_OFFICER_STRING);
        }

        if(rank != string.Empty)
        {
            return string.Format("{0} ({1})({2})", guildChatPlayerMessageDO.Name, guildChatPlayerMessageDO.PlayerLevel, rank);
        }
        else
            return string.Format("{0} ({1}) ", guildChatPlayerMessageDO.Name, guildChatPlayerMessageDO.PlayerLevel);
    }

    public GuildChatPlayerMessageDO GuildPlayerChatToDO(Protos.GuildPlayerChat guildPlayerChat)
    {
        GuildChatPlayerMessageDO guildChatPlayerMessageDO = new GuildChatPlayerMessageDO();
        guildChatPlayerMessageDO.Text = guildPlayerChat.Text;
        guildChatPlayerMessageDO.Time = guildPlayerChat.Time;
        guildChatPlayerMessageDO.Name = guildPlayerChat.PlayerName;
        guildChatPlayerMessageDO.PlayerLevel = guildPlayerChat.PlayerLevel;
        guildChatPlayerMessageDO.PlayerRank = GuildRankProtoToGuildRank(guildPlayerChat.PlayerRank);
        // Leaders' messages are yellow, everyone else's white.
        guildChatPlayerMessageDO.DerivedTextColor = guildChatPlayerMessageDO.PlayerRank == GuildRank.LEADER ? Yellow : White;
        // Runs last because the title reads the Name, PlayerLevel and PlayerRank set above.
        guildChatPlayerMessageDO.DerivedTitle = ConstructTitleString(guildChatPlayerMessageDO);

        return guildChatPlayerMessageDO;
    }

    /// <summary>
    /// Builds a display event from a server message whose Title and Text are localization keys.
    /// </summary>
    public GuildChatEventDO GuildEventMessageToDO(Protos.GuildEventMessage guildEventMessage)
    {
        GuildChatEventDO guildChatEventDO = new GuildChatEventDO();
        guildChatEventDO.Title = _localizationManager.Localize(guildEventMessage.Title);
        guildChatEventDO.Time = guildEventMessage.Time;
        // The color is chosen from the raw Text key before localization, because
        // GetColorForGuildEvent matches keys, not translated text.
        guildChatEventDO.TextColor = GetColorForGuildEvent(guildEventMessage.Text);

        if(guildEventMessage.Params.Count > 0)
        {
            string[] textArgs = new string[guildEventMessage.Params.Count];
            for(int i = 0; i < guildEventMessage.Params.Count; ++i)
            {
                // Each parameter is flagged as either a localization key, translated here, or
                // literal text used as is; all of them then fill the Text key's format
                // placeholders in order.
                if(guildEventMessage.Params[i].LocKey)
                {
                    textArgs[i] = _localizationManager.Localize(guildEventMessage.Params[i].Text);
                }
                else
                {
                    textArgs[i] = guildEventMessage.Params[i].Text;
                }
            }

            guildChatEventDO.Text = _localizationManager.LocalizeAndFormat(guildEventMessage.Text, textArgs);
        }
        else
        {
            guildChatEventDO.Text = _localizationManager.Localize(guildEventMessage.Text);
        }

        return guildChatEventDO;
    }

    /// <summary>
    /// Gold marks creation, Green joins, applications and promotions, Red losses and rejections,
    /// Blue settings changes; any key not listed falls back to white.
    /// </summary>
    private Color GetColorForGuildEvent(string locKey)
    {
            switch(locKey)
            {
                case GUILD_CHAT_EVENT_GUILD_CREATION_STRING: return Gold;

                case GUILD_CHAT_EVENT_PLAYER_APPLICATION_STRING: return Green;
                case GUILD_CHAT_EVENT_PROMOTION_STRING: return Green;
                case GUILD_CHAT_EVENT_DEMOTION_STRING: return Red;
                case GUILD_CHAT_EVENT_GUILD_LEADER_AUTODEMOTION_STRING: return Red;
                case GUILD_CHAT_EVENT_KICK_STRING: return Red;
                case GUILD_CHAT_EVENT_APPLICATION_REJECTED_STRING: return Red;

                case GUILD_CHAT_EVENT_MEMBER_LEFT_STRING: return Red;
                case GUILD_CHAT_EVENT_APPLICATION_ACCEPTED_STRING: return Green;
                case GUILD_CHAT_EVENT_MEMBER_JOINED_STRING: return Green;

                case GUILD_CHAT_EVENT_GUILD_STATUS_CHANGED_STRING: return Blue;
                case GUILD_CHAT_EVENT_GUILD_EMBLEM_CHANGED_STRING: return Blue;
                case GUILD_CHAT_EVENT_GUILD_MINIMUM_LEVEL_CHANGED_STRING: return Blue;
                case GUILD_CHAT_EVENT_GUILD_LANGUAGE_CHANGED_STRING: return Blue;
                case GUILD_CHAT_EVENT_GUILD_DESCRIPTION_CHANGED_STRING: return Blue;
                case GUILD_CHAT_EVENT_GUILD_MOTD_CHANGED_STRING: return Blue;
                case GUILD_CHAT_EVENT_SETTINGS_CHANGED_STRING: return Blue;

                case GUILD_CHAT_EVENT_APPLICATION_WITHDRAWN_STRING: return Red;

                default: return White;
            }
    }
}
