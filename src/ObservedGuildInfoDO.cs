/// <summary>
/// Plain holder for another player's guild name, icon and event rank, filled from a protobuf
/// ObservedGuildInfo by CreateFromProto; unlike the other domain objects here, its setters do not
/// call Change().
/// </summary>
public class ObservedGuildInfoDO : DomainObject
{
	private string _GuildName;
	private int _GuildIcon;
	private int _GuildEventRank;

	public ObservedGuildInfoDO()
	{
	}

	public string GuildName
	{
		get
		{
			return _GuildName;
		}
		set
		{
			_GuildName = value;
		}
	}

	public int GuildIcon
	{
		get
		{
			return _GuildIcon;
		}
		set
		{
			_GuildIcon = value;
		}
	}

	public int GuildEventRank
	{
		get
		{
			return _GuildEventRank;
		}
		set
		{
			_GuildEventRank = value;
		}
	}

	/// <summary>
	/// Copies the three fields into a new object, and the proto passed in must not be null.
	/// </summary>
	public static ObservedGuildInfoDO CreateFromProto(Protos.ObservedGuildInfo proto)
	{
		ObservedGuildInfoDO result = new ObservedGuildInfoDO()
		{
			GuildName = proto.GuildName,
			GuildIcon = proto.GuildIcon,
			GuildEventRank = proto.GuildEventRank
		};

		return result;
	}
}
