/*
 * Builds the client side of the guild calls. Each static method writes its typed request to a
 * MemoryStream through a new GameSerializer, copies the bytes out, and wraps them in a
 * TaskBase-derived task together with the service name from nameof(GuildRpc), a literal method
 * name and the caller's ServiceActions. Each task class pairs with one reply type, except
 * GetGuildSearchResponseTask, which serves both search methods. A task turns the base class's
 * ResultBytes into a typed object on the first read of Result and keeps it. The overridden
 * Success, Failure and Completion hooks each raise a typed event that passes the task itself.
 */
using Protos;
using System.IO;

/// <summary>
/// Static entry points for guild calls. Every method serializes the request with a fresh
/// GameSerializer, sends it under the service name "GuildRpc" with its own method name, and returns
/// an unstarted-listener task the caller subscribes to.
/// </summary>
public sealed class GuildRpc
{
  /// <summary>
  /// The method name string sent is a literal and must match the server; renaming this C# method
  /// alone does not change what is called.
  /// </summary>
  public static GuildRpc.CreateGuildResponseTask CreateGuild(CreateGuildRequest request, ServiceActions serviceActions)
  {
    // ToArray copies just the written length of the stream, so the payload has no trailing unused
    // buffer bytes.
    MemoryStream memoryStream = new MemoryStream();
    // A new serializer is made for every call, so no serializer instance is shared between calls
    // or between the static methods.
    GameSerializer gameSerializer = new GameSerializer();
    // The request is written as given: nothing here checks it for null or fills in fields, so any
    // such check is left to GameSerializer.
    gameSerializer.Serialize(memoryStream, request);
    // The copy is taken before Close, since a closed stream can no longer be read.
    byte[] serializedPayload = memoryStream.ToArray();
    // Closing the stream does not affect the array taken just before, which stays usable and is
    // what the task keeps.
    memoryStream.Close();
    // nameof(GuildRpc) becomes the fixed string "GuildRpc" at compile time, so renaming the class
    // changes the service name sent, while renaming this C# method leaves the sent method name
    // unchanged.
    return new GuildRpc.CreateGuildResponseTask(nameof (GuildRpc), "CreateGuild", serializedPayload, serviceActions);
  }

  /// <summary>
  /// Follows the same serialize, copy, close and wrap steps as CreateGuild; only the request type,
  /// the task type and the method literal differ.
  /// </summary>
  public static GuildRpc.GuildInfoResponseTask GetGuildInfo(GuildInfoRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    // The task type fixes which reply type Result will decode, so if the server's reply for
    // "GetGuildInfo" changes type, this task class must change with it.
    return new GuildRpc.GuildInfoResponseTask(nameof (GuildRpc), "GetGuildInfo", serializedPayload, serviceActions);
  }

  /// <summary>
  /// Settings changes get their own task type, so ChangeSettings listeners get a
  /// ChangeSettingsResponse and never a GuildInfoResponse.
  /// </summary>
  public static GuildRpc.ChangeSettingsResponseTask ChangeSettings(ChangeSettingsRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    return new GuildRpc.ChangeSettingsResponseTask(nameof (GuildRpc), "ChangeSettings", serializedPayload, serviceActions);
  }

  public static GuildRpc.GuildMessagesResponseTask UpdateGuildMessages(GuildMessagesRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    // The C# name and the sent string are both "UpdateGuildMessages", but the request and reply
    // types are named GuildMessages, so searching by type name alone will not find this method's
    // wire name.
    return new GuildRpc.GuildMessagesResponseTask(nameof (GuildRpc), "UpdateGuildMessages", serializedPayload, serviceActions);
  }

  /// <summary>
  /// Shares GetGuildSearchResponseTask with GetRecommendedGuilds; only the method name string tells
  /// the two calls apart, so a listener cannot tell from the task type which search ran.
  /// </summary>
  public static GuildRpc.GetGuildSearchResponseTask GetGuildByName(GetGuildByNameRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    // Because GetRecommendedGuilds builds the same task type, changing the reply type decoded here
    // changes it for both searches.
    return new GuildRpc.GetGuildSearchResponseTask(nameof (GuildRpc), "GetGuildByName", serializedPayload, serviceActions);
  }

  /// <summary>
  /// Same reply type as GetGuildByName; the server distinguishes the calls by the method name
  /// "GetRecommendedGuilds".
  /// </summary>
  public static GuildRpc.GetGuildSearchResponseTask GetRecommendedGuilds(GetRecommendedGuildsRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    return new GuildRpc.GetGuildSearchResponseTask(nameof (GuildRpc), "GetRecommendedGuilds", serializedPayload, serviceActions);
  }

  /// <summary>
  /// A join request and its acceptance are separate calls, each with its own request and reply
  /// types.
  /// </summary>
  public static GuildRpc.JoinGuildResponseTask JoinGuild(JoinGuildRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    // No state is kept between JoinGuild and AcceptJoin in this class; any data the second call
    // needs travels only in the AcceptJoinRequest the caller builds.
    return new GuildRpc.JoinGuildResponseTask(nameof (GuildRpc), "JoinGuild", serializedPayload, serviceActions);
  }

  public static GuildRpc.AcceptJoinResponseTask AcceptJoin(AcceptJoinRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    return new GuildRpc.AcceptJoinResponseTask(nameof (GuildRpc), "AcceptJoin", serializedPayload, serviceActions);
  }

  public static GuildRpc.RemovePlayerResponseTask RemovePlayer(RemovePlayerRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    // RemovePlayer and LeaveGuild are separate wire methods with separate reply types; a leave is
    // never sent as "RemovePlayer".
    return new GuildRpc.RemovePlayerResponseTask(nameof (GuildRpc), "RemovePlayer", serializedPayload, serviceActions);
  }

  public static GuildRpc.LeaveGuildResponseTask LeaveGuild(LeaveGuildRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    return new GuildRpc.LeaveGuildResponseTask(nameof (GuildRpc), "LeaveGuild", serializedPayload, serviceActions);
  }

  public static GuildRpc.RankChangeResponseTask RankChange(RankChangeRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    // RankChange is the last of the entry points; like the others it returns at once with a task
    // the caller must subscribe to.
    return new GuildRpc.RankChangeResponseTask(nameof (GuildRpc), "RankChange", serializedPayload, serviceActions);
  }

  /// <summary>
  /// Pending CreateGuild call. Result decodes the raw reply once and caches it; Success, Failure
  /// and Completion each forward to an event only when a listener is attached.
  /// </summary>
  public sealed class CreateGuildResponseTask : TaskBase
  {
    /// <summary>
    /// Holds the decoded reply once Result has been read; it stays null before that and also when
    /// decoding threw.
    /// </summary>
    private CreateGuildResponse result;
    /// <summary>
    /// Becomes true as soon as Result starts decoding, finished or not, and nothing shown sets it
    /// back to false, so one task decodes at most once.
    /// </summary>
    private bool cached;

    /// <summary>
    /// The constructor adds no state of its own; all four arguments go straight to TaskBase.
    /// </summary>
    public CreateGuildResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// Because the first read is cached, reading Result before the reply bytes are in place fixes
    /// whatever ResultBytes held then, and later reads never see the real reply; read it only once
    /// the reply has arrived.
    /// </summary>
    public CreateGuildResponse Result
    {
      get
      {
        // Decoding is deferred to the first read so calls whose reply is never inspected skip the
        // protobuf work.
        if (!this.cached)
        {
          // The cached flag is set before decoding, so a reply that fails to decode is not retried
          // and later reads give null.
          this.cached = true;
          // new MemoryStream(byte[]) wraps the array without copying and throws
          // ArgumentNullException if ResultBytes is null; since cached is already true, later
          // reads then also return null.
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          // Like the request side, decoding uses its own new serializer.
          GameSerializer gameSerializer = new GameSerializer();
          // A null existing value makes protobuf-net create a new CreateGuildResponse; zero reply
          // bytes decode to an object with default fields, not null.
          this.result = (CreateGuildResponse) gameSerializer.Deserialize(memoryStream, null, typeof (CreateGuildResponse));
          // Close only releases the wrapper stream; the decoded object does not depend on it
          // afterwards.
          memoryStream.Close();
        }
        // Every read returns the same instance, so a caller that changes it changes it for every
        // later reader of this task.
        return this.result;
      }
    }

    /// <summary>
    /// Handlers receive the task rather than the reply and must read Result themselves; all of them
    /// share the one decoded object.
    /// </summary>
    public event System.Action<GuildRpc.CreateGuildResponseTask> Succeeded;

    protected override void Success()
    {
      // Skips raising when no listener is attached, since invoking a null delegate would throw.
      if (this.Succeeded == null)
        return;
      // Handlers run synchronously in subscription order; one that throws stops the rest of the
      // list and the exception leaves Success to its caller.
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.CreateGuildResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      // A Failed handler can still read Result, but what it decodes to depends on what ResultBytes
      // holds after a failure, and that read is cached like any other.
      this.Failed(this);
    }

    public event System.Action<GuildRpc.CreateGuildResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      // Completion has its own hook and event, so handlers on Completed are not run by Success or
      // Failure in this class.
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending GetGuildInfo call; same single-decode and typed-event rules as
  /// CreateGuildResponseTask.
  /// </summary>
  public sealed class GuildInfoResponseTask : TaskBase
  {
    /// <summary>
    /// Stays null until the first read of Result, like the field in CreateGuildResponseTask.
    /// </summary>
    private GuildInfoResponse result;
    private bool cached;

    public GuildInfoResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// The typeof passed to Deserialize and the cast must name the same type; changing one alone
    /// makes every read throw InvalidCastException or decode the wrong message.
    /// </summary>
    public GuildInfoResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (GuildInfoResponse) gameSerializer.Deserialize(memoryStream, null, typeof (GuildInfoResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.GuildInfoResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      // The same GuildInfoResponseTask instance is passed to every handler, so handlers may keep
      // it and read Result later without a new decode.
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.GuildInfoResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GuildRpc.GuildInfoResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending ChangeSettings call; same single-decode and typed-event rules as
  /// CreateGuildResponseTask.
  /// </summary>
  public sealed class ChangeSettingsResponseTask : TaskBase
  {
    /// <summary>
    /// Null until Result is read; there is no setter, so callers cannot supply a reply themselves.
    /// </summary>
    private ChangeSettingsResponse result;
    private bool cached;

    public ChangeSettingsResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    public ChangeSettingsResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          // The reply bytes are read from the start of the wrapped array, because a new
          // MemoryStream begins at position zero.
          this.result = (ChangeSettingsResponse) gameSerializer.Deserialize(memoryStream, null, typeof (ChangeSettingsResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.ChangeSettingsResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      // With several Succeeded handlers, the first one to read Result does the decode and the
      // others get the cached object.
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.ChangeSettingsResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GuildRpc.ChangeSettingsResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending UpdateGuildMessages call; the reply is decoded once and the same GuildMessagesResponse
  /// is handed to every reader.
  /// </summary>
  public sealed class GuildMessagesResponseTask : TaskBase
  {
    private GuildMessagesResponse result;
    private bool cached;

    public GuildMessagesResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// Handlers on different events of this task share one GuildMessagesResponse, so one that edits
    /// the message list changes what the others see.
    /// </summary>
    public GuildMessagesResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          // Decodes only the bytes held in ResultBytes; no earlier GuildMessagesResponse is merged
          // in, because null is passed as the existing value.
          this.result = (GuildMessagesResponse) gameSerializer.Deserialize(memoryStream, null, typeof (GuildMessagesResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.GuildMessagesResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      // Passing this rather than Result lets a handler skip the decode entirely when it only needs
      // to know that the call succeeded.
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.GuildMessagesResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GuildRpc.GuildMessagesResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending call for both guild searches. Since two methods return this type, a handler shared
  /// across them sees the same Result type for either.
  /// </summary>
  public sealed class GetGuildSearchResponseTask : TaskBase
  {
    private GetGuildSearchResponse result;
    private bool cached;

    public GetGuildSearchResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// Both searches decode into GetGuildSearchResponse, so a handler written for one also compiles
    /// and runs for the other.
    /// </summary>
    public GetGuildSearchResponse Result
    {
      get
      {
        // Decoded once per task; one task never decodes a reply twice, but separate search calls
        // each decode their own.
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          // Changing the reply type here changes it for both GetGuildByName and
          // GetRecommendedGuilds at once.
          this.result = (GetGuildSearchResponse) gameSerializer.Deserialize(memoryStream, null, typeof (GetGuildSearchResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.GetGuildSearchResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.GetGuildSearchResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      // A handler shared by both searches cannot tell from its argument type which search failed.
      this.Failed(this);
    }

    public event System.Action<GuildRpc.GetGuildSearchResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending JoinGuild call; same single-decode and typed-event rules as CreateGuildResponseTask.
  /// </summary>
  public sealed class JoinGuildResponseTask : TaskBase
  {
    private JoinGuildResponse result;
    private bool cached;

    public JoinGuildResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// JoinGuildResponse is decoded on first read, so a handler on Succeeded that never reads
    /// Result never decodes it.
    /// </summary>
    public JoinGuildResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (JoinGuildResponse) gameSerializer.Deserialize(memoryStream, null, typeof (JoinGuildResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.JoinGuildResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      // The handler gets the JoinGuildResponseTask, and any data needed for a later AcceptJoin
      // must be taken from its Result by the caller.
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.JoinGuildResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GuildRpc.JoinGuildResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending AcceptJoin call; same single-decode and typed-event rules as CreateGuildResponseTask.
  /// </summary>
  public sealed class AcceptJoinResponseTask : TaskBase
  {
    private AcceptJoinResponse result;
    private bool cached;

    public AcceptJoinResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// Same once-only decode; the first read wins, even when it happens inside a Failed or
    /// Completed handler.
    /// </summary>
    public AcceptJoinResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (AcceptJoinResponse) gameSerializer.Deserialize(memoryStream, null, typeof (AcceptJoinResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.AcceptJoinResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      // Raised with the task; an acceptance handler reads AcceptJoinResponse through Result.
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.AcceptJoinResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GuildRpc.AcceptJoinResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending RemovePlayer call; same single-decode and typed-event rules as
  /// CreateGuildResponseTask.
  /// </summary>
  public sealed class RemovePlayerResponseTask : TaskBase
  {
    private RemovePlayerResponse result;
    private bool cached;

    public RemovePlayerResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// Decodes RemovePlayerResponse once; later reads return the stored object or null if that
    /// first decode threw.
    /// </summary>
    public RemovePlayerResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (RemovePlayerResponse) gameSerializer.Deserialize(memoryStream, null, typeof (RemovePlayerResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.RemovePlayerResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.RemovePlayerResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      // Failed handlers run synchronously in subscription order, and an exception from one
      // propagates out of Failure.
      this.Failed(this);
    }

    public event System.Action<GuildRpc.RemovePlayerResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending LeaveGuild call; same single-decode and typed-event rules as CreateGuildResponseTask.
  /// </summary>
  public sealed class LeaveGuildResponseTask : TaskBase
  {
    private LeaveGuildResponse result;
    private bool cached;

    public LeaveGuildResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// LeaveGuildResponse is kept in this task only; once the task is dropped, the decoded reply
    /// goes with it.
    /// </summary>
    public LeaveGuildResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (LeaveGuildResponse) gameSerializer.Deserialize(memoryStream, null, typeof (LeaveGuildResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.LeaveGuildResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.LeaveGuildResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GuildRpc.LeaveGuildResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      // Completed handlers receive the task, so they can read Result for either outcome, subject
      // to the same one-time cache.
      this.Completed(this);
    }
  }

  /// <summary>
  /// Pending RankChange call; same single-decode and typed-event rules as CreateGuildResponseTask.
  /// </summary>
  public sealed class RankChangeResponseTask : TaskBase
  {
    private RankChangeResponse result;
    private bool cached;

    public RankChangeResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    /// <summary>
    /// Same single decode as the other tasks; the cast and the typeof both name RankChangeResponse
    /// and must stay the same type.
    /// </summary>
    public RankChangeResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (RankChangeResponse) gameSerializer.Deserialize(memoryStream, null, typeof (RankChangeResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GuildRpc.RankChangeResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      // When Succeeded has no handlers the reply is never decoded, because only a read of Result
      // triggers Deserialize.
      this.Succeeded(this);
    }

    public event System.Action<GuildRpc.RankChangeResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GuildRpc.RankChangeResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      // Like every hook here, this runs the handlers synchronously and returns only after the last
      // one finishes or one throws.
      this.Completed(this);
    }
  }
}
