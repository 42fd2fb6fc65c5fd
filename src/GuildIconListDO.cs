using System.Collections.Generic;

/// <summary>
/// The guild emblems a guild can pick, by the index the server stores in a guild's Icon, with the
/// resource path of each emblem's texture. Index 0 is no emblem (the create screen asks for one).
/// </summary>
public class GuildIconListDO : DomainObject
{
    const int GUILD_ICON_COUNT = 16;
    const string GUILD_ICON_PATH = "tex.GuildIcon_";

    Dictionary<int, string> _guildIcons = new Dictionary<int, string>();

    public GuildIconListDO()
    {
        for (int i = 1; i <= GUILD_ICON_COUNT; i++)
        {
            _guildIcons.Add(i, GUILD_ICON_PATH + i);
        }
    }

    public Dictionary<int, string> GuildIcons
    {
        get { return _guildIcons; }
    }

    /// <summary>
    /// An index with no emblem gives the first one.
    /// </summary>
    public string GetIconAtIndex(int index)
    {
        string path;
        return _guildIcons.TryGetValue(index, out path) ? path : _guildIcons[1];
    }
}
