/// <summary>
/// Builds tasks for four remote match-making calls. Each static factory serializes a
/// MatchMakingRequest with GameSerializer into a byte array and passes it to a new
/// MatchMakingResponseTask, along with the fixed service name "MatchMakingRpc" and its own method
/// name. The task hands those values and the ServiceActions to TaskBase. Its Success, Failure and
/// Completion overrides raise the matching events. Result decodes ResultBytes into a
/// MatchMakingResponse once and returns that stored object on later reads.
/// </summary>
public sealed class MatchMakingRpc {
  public sealed class MatchMakingResponseTask : TaskBase {
    public event System.Action<MatchMakingResponseTask> Succeeded;
    public event System.Action<MatchMakingResponseTask> Failed;
    public event System.Action<MatchMakingResponseTask> Completed;

    private Protos.MatchMakingResponse result;
    /// <summary>
    /// Set before decoding, so if Deserialize throws, later reads skip decoding and return null.
    /// </summary>
    private bool cached;

    public MatchMakingResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }

    public Protos.MatchMakingResponse Result {
      get {
        if (!cached) {
          cached = true;
          // ResultBytes is read only on the first access to Result, so later changes to it never
          // reach the stored result.
          var stream = new System.IO.MemoryStream(ResultBytes);
          var serializer = new GameSerializer();
          result = (Protos.MatchMakingResponse)serializer.Deserialize(stream, null, typeof (Protos.MatchMakingResponse));
          stream.Close();
        }
        return result;
      }
    }

    protected override void Success() {
      // The null check skips raising the event when nothing is subscribed.
      if (Succeeded != null) {
        Succeeded(this);
      }
    }

    protected override void Failure() {
      if (Failed != null) {
        Failed(this);
      }
    }
    
    protected override void Completion() {
      if (Completed != null) {
        Completed(this);
      }
    }
  }

  public MatchMakingRpc() {
  }

  
  public static MatchMakingResponseTask checkBattleStats(Protos.MatchMakingRequest request, ServiceActions serviceActions) {
    var stream = new System.IO.MemoryStream();
    var serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    // ToArray copies only the bytes written, so the payload's length is the serialized size rather
    // than the buffer's capacity.
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    // The four factories differ only in this method-name string.
    return new MatchMakingResponseTask("MatchMakingRpc", "checkBattleStats", serializedPayload, serviceActions);
  }

  public static MatchMakingResponseTask findPlayer(Protos.MatchMakingRequest request, ServiceActions serviceActions) {
    var stream = new System.IO.MemoryStream();
    var serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new MatchMakingResponseTask("MatchMakingRpc", "findPlayer", serializedPayload, serviceActions);
  }

  public static MatchMakingResponseTask getPlayer(Protos.MatchMakingRequest request, ServiceActions serviceActions) {
    var stream = new System.IO.MemoryStream();
    var serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new MatchMakingResponseTask("MatchMakingRpc", "getPlayer", serializedPayload, serviceActions);
  }

  public static MatchMakingResponseTask initiateRevenge(Protos.MatchMakingRequest request, ServiceActions serviceActions) {
    var stream = new System.IO.MemoryStream();
    var serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new MatchMakingResponseTask("MatchMakingRpc", "initiateRevenge", serializedPayload, serviceActions);
  }
}
