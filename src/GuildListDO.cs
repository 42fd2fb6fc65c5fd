using System.Collections.Generic;

/// <summary>
/// The guilds the guild finder shows: the recommended ones (cached for a time set by the config)
/// and the results of the last search by name.
/// </summary>
public class GuildListDO : DomainObject
{
    private List<GuildDO> _RecommendedGuilds = new List<GuildDO>(); public List<GuildDO> RecommendedGuilds { get { return _RecommendedGuilds; } set { _RecommendedGuilds = value; Change(); } }
    private List<GuildDO> _GuildSearchResults = new List<GuildDO>(); public List<GuildDO> GuildSearchResults { get { return _GuildSearchResults; } set { _GuildSearchResults = value; Change(); } }
    private CacheTimestamp _CacheTimestamp = new CacheTimestamp(); public CacheTimestamp CacheTimestamp { get { return _CacheTimestamp; } set { _CacheTimestamp = value; Change(); } }
}
