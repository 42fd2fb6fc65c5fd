/*
 * Builds client-side calls for three remote game methods. Each static method serializes its
 * request message with GameSerializer into a byte array. It then wraps that array in a typed task,
 * together with the service name "GameRpc", the remote method name and the caller's
 * ServiceActions. Each nested task derives from TaskBase, which supplies ResultBytes, and
 * overrides its Success, Failure and Completion hooks to raise matching events that pass the typed
 * task to subscribers. The Result property parses ResultBytes into the typed response on its first
 * read and keeps that object for later reads.
 */
using Protos;
using System.IO;

public sealed class GameRpc
{
  /// <summary>
  /// Serializes the request completely before the task is created, so the task carries only the
  /// finished payload; nothing in this method sends it, and serviceActions is handed to TaskBase
  /// unchanged.
  /// </summary>
  public static GameRpc.GameDataResponseTask GetGameData(GameDataRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    // ToArray copies the written bytes out, so the array stays usable after the stream is closed
    // on the next line.
    byte[] array = memoryStream.ToArray();
    memoryStream.Close();
    // nameof yields the literal "GameRpc", and the method string matches this C# method's name;
    // TaskBase receives both alongside the payload.
    return new GameRpc.GameDataResponseTask(nameof (GameRpc), "GetGameData", array, serviceActions);
  }

  public static GameRpc.LocalizationBundleResponseTask GetLocalizationBundle(LocalizationBundleRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] array = memoryStream.ToArray();
    memoryStream.Close();
    return new GameRpc.LocalizationBundleResponseTask(nameof (GameRpc), "GetLocalizationBundle", array, serviceActions);
  }

  public static GameRpc.ClientLogResponseTask LogClientMessage(ClientLogRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] array = memoryStream.ToArray();
    memoryStream.Close();
    return new GameRpc.ClientLogResponseTask(nameof (GameRpc), "LogClientMessage", array, serviceActions);
  }

  /// <summary>
  /// Typed task for GetGameData; its events pass this task itself, so handlers can read Result as a
  /// GameDataResponse without casting.
  /// </summary>
  public sealed class GameDataResponseTask : TaskBase
  {
    private GameDataResponse result;
    /// <summary>
    /// Becomes true on the first read of Result and stays true, so ResultBytes is deserialized at
    /// most once per task.
    /// </summary>
    private bool cached;

    public GameDataResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    public GameDataResponse Result
    {
      get
      {
        // On the first read, cached is false, so the bytes are parsed and stored; every later read
        // skips this block and returns the same GameDataResponse instance.
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          // Deserialize is given the target type and its return value is cast, so the stored field
          // is typed as GameDataResponse.
          this.result = (GameDataResponse) gameSerializer.Deserialize(memoryStream, null, typeof (GameDataResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GameRpc.GameDataResponseTask> Succeeded;

    protected override void Success()
    {
      // With no subscribers the event is null, so the hook returns without doing anything.
      if (this.Succeeded == null)
        return;
      this.Succeeded(this);
    }

    public event System.Action<GameRpc.GameDataResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GameRpc.GameDataResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Same pattern as GameDataResponseTask, but its Result is parsed as a LocalizationBundleResponse
  /// and its events carry this task type.
  /// </summary>
  public sealed class LocalizationBundleResponseTask : TaskBase
  {
    private LocalizationBundleResponse result;
    private bool cached;

    public LocalizationBundleResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    public LocalizationBundleResponse Result
    {
      get
      {
        // The first read parses ResultBytes; later reads return the stored
        // LocalizationBundleResponse.
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (LocalizationBundleResponse) gameSerializer.Deserialize(memoryStream, null, typeof (LocalizationBundleResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GameRpc.LocalizationBundleResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      this.Succeeded(this);
    }

    public event System.Action<GameRpc.LocalizationBundleResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GameRpc.LocalizationBundleResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }

  /// <summary>
  /// Same pattern again for LogClientMessage: its Result is parsed once as a ClientLogResponse, and
  /// its events carry this task type.
  /// </summary>
  public sealed class ClientLogResponseTask : TaskBase
  {
    private ClientLogResponse result;
    private bool cached;

    public ClientLogResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    public ClientLogResponse Result
    {
      get
      {
        if (!this.cached)
        {
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (ClientLogResponse) gameSerializer.Deserialize(memoryStream, null, typeof (ClientLogResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<GameRpc.ClientLogResponseTask> Succeeded;

    protected override void Success()
    {
      if (this.Succeeded == null)
        return;
      this.Succeeded(this);
    }

    public event System.Action<GameRpc.ClientLogResponseTask> Failed;

    protected override void Failure()
    {
      // No Failed subscribers leaves the event null, so nothing is raised.
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<GameRpc.ClientLogResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }
}
