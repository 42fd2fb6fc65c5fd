/*
 * Builds client-side calls for two leaderboard methods on the "LeaderboardRpc" service. Both
 * methods take a LeaderboardRequest, serialize it with GameSerializer into a byte payload and
 * return the same LeaderboardResponseTask type. They therefore differ only in the method-name
 * string passed to TaskBase. The task parses ResultBytes into a LeaderboardResponse on the first
 * read of Result, and it raises Succeeded, Failed or Completed, with itself as the argument, from
 * the matching TaskBase hook.
 */
using Protos;
using System.IO;

public sealed class LeaderboardRpc
{
  public static LeaderboardRpc.LeaderboardResponseTask getLeaderboard(LeaderboardRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    return new LeaderboardRpc.LeaderboardResponseTask(nameof (LeaderboardRpc), "getLeaderboard", serializedPayload, serviceActions);
  }

  /// <summary>
  /// Uses the same request and task types as getLeaderboard; the string "getGuildLeaderboard" is
  /// the only thing that tells the two calls apart.
  /// </summary>
  public static LeaderboardRpc.LeaderboardResponseTask getGuildLeaderboard(LeaderboardRequest request, ServiceActions serviceActions)
  {
    MemoryStream memoryStream = new MemoryStream();
    GameSerializer gameSerializer = new GameSerializer();
    gameSerializer.Serialize(memoryStream, request);
    byte[] serializedPayload = memoryStream.ToArray();
    memoryStream.Close();
    return new LeaderboardRpc.LeaderboardResponseTask(nameof (LeaderboardRpc), "getGuildLeaderboard", serializedPayload, serviceActions);
  }

  public sealed class LeaderboardResponseTask : TaskBase
  {
    private LeaderboardResponse result;
    private bool cached;

    public LeaderboardResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
    {
    }

    public LeaderboardResponse Result
    {
      get
      {
        if (!this.cached)
        {
          // Set before parsing, so the bytes are decoded at most once and later reads return the
          // stored response.
          this.cached = true;
          MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
          GameSerializer gameSerializer = new GameSerializer();
          this.result = (LeaderboardResponse) gameSerializer.Deserialize(memoryStream, null, typeof (LeaderboardResponse));
          memoryStream.Close();
        }
        return this.result;
      }
    }

    public event System.Action<LeaderboardRpc.LeaderboardResponseTask> Succeeded;

    protected override void Success()
    {
      // With no subscribers the event is null, and the hook does nothing.
      if (this.Succeeded == null)
        return;
      this.Succeeded(this);
    }

    public event System.Action<LeaderboardRpc.LeaderboardResponseTask> Failed;

    protected override void Failure()
    {
      if (this.Failed == null)
        return;
      this.Failed(this);
    }

    public event System.Action<LeaderboardRpc.LeaderboardResponseTask> Completed;

    protected override void Completion()
    {
      if (this.Completed == null)
        return;
      this.Completed(this);
    }
  }
}
