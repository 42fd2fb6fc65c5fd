/*
 * Client-side stubs for a remote service named "PlayerRpc". Each static method encodes its request
 * message with GameSerializer into a byte array. It then wraps that array in a task object, along
 * with the service name, a literal method name string and the caller's ServiceActions. Each task
 * type is a sealed TaskBase subclass tied to one response message type. The overridden Success,
 * Failure and Completion hooks are protected and never called in this code, so TaskBase drives
 * them; each hook raises the matching typed event and passes the task itself. Result decodes the
 * raw ResultBytes from TaskBase into the response type on first read and returns that same object
 * on later reads.
 */
using System;
using System.IO;

using UnityEngine;

using ProtoBuf;

using Protos;

/// <summary>
/// Holds only nested task types and static factory methods, with no instance state. Every factory
/// passes the same service name "PlayerRpc" to the task it builds.
/// </summary>
public sealed class PlayerRpc {
  /// <summary>
  /// Task returned by SubmitHelpRequest; its Result is read as a HelpResponse. Every nested task
  /// type below has these same members and logic, with only the response type changed.
  /// </summary>
  public sealed class HelpResponseTask : TaskBase {
    /// <summary>
    /// Decoded response. It stays null until Result is first read, and also after a first read
    /// whose decode threw.
    /// </summary>
    HelpResponse result;
    /// <summary>
    /// Set on the first read of Result, so the bytes are decoded at most once. Once it is true,
    /// result is returned as is, even if it is still null.
    /// </summary>
    bool cached;
    /// <summary>
    /// Adds nothing of its own. The service name, method name, encoded request and ServiceActions
    /// all go to TaskBase unchanged.
    /// </summary>
    public HelpResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    /// <summary>
    /// The three events are raised from Success, Failure and Completion respectively, each with
    /// this task as the argument. One handler method can therefore serve many tasks and read Result
    /// from its parameter.
    /// </summary>
    public event Action<HelpResponseTask> Succeeded;
    public event Action<HelpResponseTask> Failed;
    public event Action<HelpResponseTask> Completed;
    /// <summary>
    /// Lazily turns ResultBytes into a HelpResponse. If ResultBytes is null on the first read, the
    /// MemoryStream constructor throws ArgumentNullException.
    /// </summary>
    public HelpResponse Result{
      get {
        if(!cached){
          // Set before decoding, so an exception from the stream or the serializer reaches only
          // this first caller. Every later read returns the null result without another attempt.
          cached = true;
          // A MemoryStream built over an existing array reads that array directly instead of
          // copying it.
          MemoryStream ms = new MemoryStream(ResultBytes);
          // A fresh GameSerializer is made for each decode; no serializer instance is stored on
          // the task.
          GameSerializer serializer = new GameSerializer();
          result = (HelpResponse) serializer.Deserialize(ms, null, typeof(HelpResponse));
          // Closing a MemoryStream frees no unmanaged resource, and the decoded object stays
          // usable afterwards.
          ms.Close();
        }
        return result;
      }
    }
    /// <summary>
    /// Does nothing when there are no subscribers. Otherwise subscribers run in the order they were
    /// added, on whatever thread calls this; an exception from one skips the rest and propagates to
    /// the caller.
    /// </summary>
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    /// <summary>
    /// Same null check as Success. A Failed handler may still read Result, which decodes whatever
    /// ResultBytes holds at that moment.
    /// </summary>
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    /// <summary>
    /// Raises Completed the same way. When this runs relative to Success or Failure is decided by
    /// the caller of these hooks, not here.
    /// </summary>
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Shared by two factories, GetPlayer and Reset. Only the method name string the task carries
  /// tells those calls apart, since the response type and events are identical.
  /// </summary>
  public sealed class PlayerResponseTask : TaskBase {
    PlayerResponse result;
    bool cached;
    public PlayerResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<PlayerResponseTask> Succeeded;
    public event Action<PlayerResponseTask> Failed;
    public event Action<PlayerResponseTask> Completed;
    /// <summary>
    /// Yields a PlayerResponse whether the task came from GetPlayer or from Reset; the decode does
    /// not look at the method name.
    /// </summary>
    public PlayerResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (PlayerResponse) serializer.Deserialize(ms, null, typeof(PlayerResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built only by GetGameEvent. Handlers must be attached before the outcome is reported, because
  /// a C# event calls only the handlers subscribed at the moment it is raised.
  /// </summary>
  public sealed class GameEventResponseTask : TaskBase {
    GameEventResponse result;
    bool cached;
    public GameEventResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<GameEventResponseTask> Succeeded;
    public event Action<GameEventResponseTask> Failed;
    public event Action<GameEventResponseTask> Completed;
    public GameEventResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (GameEventResponse) serializer.Deserialize(ms, null, typeof(GameEventResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by ClaimGameEventReward. Result is decoded once, so handlers attached to both Succeeded
  /// and Completed receive the same ClaimGameEventRewardResponse object.
  /// </summary>
  public sealed class ClaimGameEventRewardResponseTask : TaskBase {
    ClaimGameEventRewardResponse result;
    bool cached;
    public ClaimGameEventRewardResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<ClaimGameEventRewardResponseTask> Succeeded;
    public event Action<ClaimGameEventRewardResponseTask> Failed;
    public event Action<ClaimGameEventRewardResponseTask> Completed;
    public ClaimGameEventRewardResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (ClaimGameEventRewardResponse) serializer.Deserialize(ms, null, typeof(ClaimGameEventRewardResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by ClaimGuildEventReward. Its Result getter casts what Deserialize returns.
  /// </summary>
  public sealed class ClaimGuildEventRewardResponseTask : TaskBase {
    ClaimGuildEventRewardResponse result;
    bool cached;
    public ClaimGuildEventRewardResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<ClaimGuildEventRewardResponseTask> Succeeded;
    public event Action<ClaimGuildEventRewardResponseTask> Failed;
    public event Action<ClaimGuildEventRewardResponseTask> Completed;
    public ClaimGuildEventRewardResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          // The cast throws InvalidCastException if the serializer returns some other type. A null
          // return passes the cast and is cached as null.
          result = (ClaimGuildEventRewardResponse) serializer.Deserialize(ms, null, typeof(ClaimGuildEventRewardResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by ClaimProvingGroundsReward. Each instance keeps its own cache, so two tasks built from
  /// equal requests decode their bytes separately.
  /// </summary>
  public sealed class ClaimProvingGroundsRewardResponseTask : TaskBase {
    ClaimProvingGroundsRewardResponse result;
    bool cached;
    public ClaimProvingGroundsRewardResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<ClaimProvingGroundsRewardResponseTask> Succeeded;
    public event Action<ClaimProvingGroundsRewardResponseTask> Failed;
    public event Action<ClaimProvingGroundsRewardResponseTask> Completed;
    public ClaimProvingGroundsRewardResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (ClaimProvingGroundsRewardResponse) serializer.Deserialize(ms, null, typeof(ClaimProvingGroundsRewardResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by UpdateFtueState. Once read, the decoded UpdateFtueStateResponse is held by the task
  /// for as long as the task is referenced.
  /// </summary>
  public sealed class UpdateFtueStateResponseTask : TaskBase {
    UpdateFtueStateResponse result;
    bool cached;
    public UpdateFtueStateResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<UpdateFtueStateResponseTask> Succeeded;
    public event Action<UpdateFtueStateResponseTask> Failed;
    public event Action<UpdateFtueStateResponseTask> Completed;
    public UpdateFtueStateResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (UpdateFtueStateResponse) serializer.Deserialize(ms, null, typeof(UpdateFtueStateResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by UpdatePlayer. The factory name differs from the type and message names, and only the
  /// string "UpdatePlayer" reaches TaskBase.
  /// </summary>
  public sealed class PlayerUpdateResponseTask : TaskBase {
    PlayerUpdateResponse result;
    bool cached;
    public PlayerUpdateResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<PlayerUpdateResponseTask> Succeeded;
    public event Action<PlayerUpdateResponseTask> Failed;
    public event Action<PlayerUpdateResponseTask> Completed;
    public PlayerUpdateResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (PlayerUpdateResponse) serializer.Deserialize(ms, null, typeof(PlayerUpdateResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by ClaimAchievement, whose input is a ClaimAchievementRequest while the decoded output
  /// is an AchievementResponse.
  /// </summary>
  public sealed class AchievementResponseTask : TaskBase {
    AchievementResponse result;
    bool cached;
    public AchievementResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<AchievementResponseTask> Succeeded;
    public event Action<AchievementResponseTask> Failed;
    public event Action<AchievementResponseTask> Completed;
    public AchievementResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (AchievementResponse) serializer.Deserialize(ms, null, typeof(AchievementResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by SetEarlyFeatureAccess. A handler that only needs to know the call finished can skip
  /// Result, in which case the bytes are never decoded.
  /// </summary>
  public sealed class SetEarlyFeatureAccessResponseTask : TaskBase {
    SetEarlyFeatureAccessResponse result;
    bool cached;
    public SetEarlyFeatureAccessResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<SetEarlyFeatureAccessResponseTask> Succeeded;
    public event Action<SetEarlyFeatureAccessResponseTask> Failed;
    public event Action<SetEarlyFeatureAccessResponseTask> Completed;
    public SetEarlyFeatureAccessResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (SetEarlyFeatureAccessResponse) serializer.Deserialize(ms, null, typeof(SetEarlyFeatureAccessResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by SetAllowPushNotifications. Like every task type here, it adds no timeout or retry of
  /// its own.
  /// </summary>
  public sealed class SetAllowPushNotificationsResponseTask : TaskBase {
    SetAllowPushNotificationsResponse result;
    bool cached;
    public SetAllowPushNotificationsResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<SetAllowPushNotificationsResponseTask> Succeeded;
    public event Action<SetAllowPushNotificationsResponseTask> Failed;
    public event Action<SetAllowPushNotificationsResponseTask> Completed;
    public SetAllowPushNotificationsResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (SetAllowPushNotificationsResponse) serializer.Deserialize(ms, null, typeof(SetAllowPushNotificationsResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by ResetPurchaseCounter and separate from the Reset factory, which returns a
  /// PlayerResponseTask instead.
  /// </summary>
  public sealed class ResetPurchaseCounterResponseTask : TaskBase {
    ResetPurchaseCounterResponse result;
    bool cached;
    public ResetPurchaseCounterResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<ResetPurchaseCounterResponseTask> Succeeded;
    public event Action<ResetPurchaseCounterResponseTask> Failed;
    public event Action<ResetPurchaseCounterResponseTask> Completed;
    public ResetPurchaseCounterResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (ResetPurchaseCounterResponse) serializer.Deserialize(ms, null, typeof(ResetPurchaseCounterResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by the matching static factory further down. Result is decoded into the response type
  /// with the same name stem on first read.
  /// </summary>
  public sealed class FlushSwrveCacheResponseTask : TaskBase {
    FlushSwrveCacheResponse result;
    bool cached;
    public FlushSwrveCacheResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<FlushSwrveCacheResponseTask> Succeeded;
    public event Action<FlushSwrveCacheResponseTask> Failed;
    public event Action<FlushSwrveCacheResponseTask> Completed;
    public FlushSwrveCacheResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (FlushSwrveCacheResponse) serializer.Deserialize(ms, null, typeof(FlushSwrveCacheResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by UnlockFullCodex. Events carry only the task, so a Failed handler gets no error value
  /// from the event itself.
  /// </summary>
  public sealed class UnlockFullCodexResponseTask : TaskBase {
    UnlockFullCodexResponse result;
    bool cached;
    public UnlockFullCodexResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<UnlockFullCodexResponseTask> Succeeded;
    public event Action<UnlockFullCodexResponseTask> Failed;
    public event Action<UnlockFullCodexResponseTask> Completed;
    public UnlockFullCodexResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (UnlockFullCodexResponse) serializer.Deserialize(ms, null, typeof(UnlockFullCodexResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by Ping. The task does not measure round-trip time; it only decodes PingResponse and
  /// raises the three events.
  /// </summary>
  public sealed class PingResponseTask : TaskBase {
    PingResponse result;
    bool cached;
    public PingResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<PingResponseTask> Succeeded;
    public event Action<PingResponseTask> Failed;
    public event Action<PingResponseTask> Completed;
    public PingResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (PingResponse) serializer.Deserialize(ms, null, typeof(PingResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by InterstitialMessage. An empty ResultBytes array still goes to the deserializer, and
  /// whatever it returns for zero bytes becomes Result.
  /// </summary>
  public sealed class InterstitialMessageResponseTask : TaskBase {
    InterstitialMessageResponse result;
    bool cached;
    public InterstitialMessageResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<InterstitialMessageResponseTask> Succeeded;
    public event Action<InterstitialMessageResponseTask> Failed;
    public event Action<InterstitialMessageResponseTask> Completed;
    public InterstitialMessageResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (InterstitialMessageResponse) serializer.Deserialize(ms, null, typeof(InterstitialMessageResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by PlayerLevelUp. Result can be read from any of the three handlers: the first read
  /// decodes, and later reads reuse the same PlayerLevelUpResponse.
  /// </summary>
  public sealed class PlayerLevelUpResponseTask : TaskBase {
    PlayerLevelUpResponse result;
    bool cached;
    public PlayerLevelUpResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<PlayerLevelUpResponseTask> Succeeded;
    public event Action<PlayerLevelUpResponseTask> Failed;
    public event Action<PlayerLevelUpResponseTask> Completed;
    public PlayerLevelUpResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (PlayerLevelUpResponse) serializer.Deserialize(ms, null, typeof(PlayerLevelUpResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by Claim. This call is distinct from ClaimGameEventReward, ClaimGuildEventReward,
  /// ClaimProvingGroundsReward and ClaimAchievement, each of which has its own task type.
  /// </summary>
  public sealed class ClaimResponseTask : TaskBase {
    ClaimResponse result;
    bool cached;
    public ClaimResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<ClaimResponseTask> Succeeded;
    public event Action<ClaimResponseTask> Failed;
    public event Action<ClaimResponseTask> Completed;
    public ClaimResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (ClaimResponse) serializer.Deserialize(ms, null, typeof(ClaimResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by UnlockNexusEvent. Result returns the same cached reference each time, so changes one
  /// handler makes to it are visible to later readers.
  /// </summary>
  public sealed class UnlockNexusEventResponseTask : TaskBase {
    UnlockNexusEventResponse result;
    bool cached;
    public UnlockNexusEventResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<UnlockNexusEventResponseTask> Succeeded;
    public event Action<UnlockNexusEventResponseTask> Failed;
    public event Action<UnlockNexusEventResponseTask> Completed;
    public UnlockNexusEventResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (UnlockNexusEventResponse) serializer.Deserialize(ms, null, typeof(UnlockNexusEventResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by GetKeysCheat. Nothing in this type limits who may create it, since the factory is
  /// public like all the others.
  /// </summary>
  public sealed class GetKeysCheatResponseTask : TaskBase {
    GetKeysCheatResponse result;
    bool cached;
    public GetKeysCheatResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<GetKeysCheatResponseTask> Succeeded;
    public event Action<GetKeysCheatResponseTask> Failed;
    public event Action<GetKeysCheatResponseTask> Completed;
    public GetKeysCheatResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (GetKeysCheatResponse) serializer.Deserialize(ms, null, typeof(GetKeysCheatResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Built by GetVouchersCheat, the last task type. Its members match HelpResponseTask apart from
  /// the response type.
  /// </summary>
  public sealed class GetVouchersCheatResponseTask : TaskBase {
    GetVouchersCheatResponse result;
    bool cached;
    public GetVouchersCheatResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions){
    }
    public event Action<GetVouchersCheatResponseTask> Succeeded;
    public event Action<GetVouchersCheatResponseTask> Failed;
    public event Action<GetVouchersCheatResponseTask> Completed;
    public GetVouchersCheatResponse Result{
      get {
        if(!cached){
          cached = true;
          MemoryStream ms = new MemoryStream(ResultBytes);
          GameSerializer serializer = new GameSerializer();
          result = (GetVouchersCheatResponse) serializer.Deserialize(ms, null, typeof(GetVouchersCheatResponse));
          ms.Close();
        }
        return result;
      }
    }
    protected override void Success(){
      if(Succeeded != null){
        Succeeded(this);
      }
    }
    protected override void Failure(){
      if(Failed != null){
        Failed(this);
      }
    }
    protected override void Completion(){
      if(Completed != null){
        Completed(this);
      }
    }
  }
  /// <summary>
  /// Encodes the request and returns a task carrying the "SubmitHelpRequest" method string. Nothing
  /// is sent here; the returned task is the only output. Every factory below follows these exact
  /// steps.
  /// </summary>
  public static HelpResponseTask SubmitHelpRequest(HelpRequest request, ServiceActions serviceActions){
    // A growable stream, so an encoded request of any size fits.
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    // A null request is handed straight to the serializer; this method makes no check of its own.
    serializer.Serialize(stream, request);
    // ToArray copies exactly the bytes written rather than the stream's larger internal buffer. It
    // is called before Close.
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    // The method string is a literal, so renaming this C# method does not change what the task
    // carries.
    return new HelpResponseTask("PlayerRpc", "SubmitHelpRequest", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a PlayerRequest and pairs it with "GetPlayer". The task type is PlayerResponseTask,
  /// which Reset also returns.
  /// </summary>
  public static PlayerResponseTask GetPlayer(PlayerRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new PlayerResponseTask("PlayerRpc", "GetPlayer", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a GameEventRequest for "GetGameEvent". The caller subscribes to the returned task's
  /// events to get the GameEventResponse.
  /// </summary>
  public static GameEventResponseTask GetGameEvent(GameEventRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new GameEventResponseTask("PlayerRpc", "GetGameEvent", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a ClaimGameEventRewardRequest and tags it "ClaimGameEventReward". The ServiceActions
  /// argument is passed through untouched.
  /// </summary>
  public static ClaimGameEventRewardResponseTask ClaimGameEventReward(ClaimGameEventRewardRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new ClaimGameEventRewardResponseTask("PlayerRpc", "ClaimGameEventReward", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a ClaimGuildEventRewardRequest for "ClaimGuildEventReward". Each call makes its own
  /// stream, serializer and byte array, so concurrent calls share nothing here.
  /// </summary>
  public static ClaimGuildEventRewardResponseTask ClaimGuildEventReward(ClaimGuildEventRewardRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new ClaimGuildEventRewardResponseTask("PlayerRpc", "ClaimGuildEventReward", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a ClaimProvingGroundsRewardRequest for "ClaimProvingGroundsReward". The payload array
  /// belongs to the new task from here on.
  /// </summary>
  public static ClaimProvingGroundsRewardResponseTask ClaimProvingGroundsReward(ClaimProvingGroundsRewardRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new ClaimProvingGroundsRewardResponseTask("PlayerRpc", "ClaimProvingGroundsReward", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Takes the same PlayerRequest type as GetPlayer but tags the payload "Reset". Only this string
  /// separates the two calls on the task.
  /// </summary>
  public static PlayerResponseTask Reset(PlayerRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new PlayerResponseTask("PlayerRpc", "Reset", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes an UpdateFtueStateRequest under "UpdateFtueState". Encoding runs synchronously on the
  /// caller's thread before the task exists.
  /// </summary>
  public static UpdateFtueStateResponseTask UpdateFtueState(UpdateFtueStateRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new UpdateFtueStateResponseTask("PlayerRpc", "UpdateFtueState", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a PlayerUpdateRequest and names the method "UpdatePlayer", not "PlayerUpdate". The
  /// string follows the factory name rather than the message name.
  /// </summary>
  public static PlayerUpdateResponseTask UpdatePlayer(PlayerUpdateRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new PlayerUpdateResponseTask("PlayerRpc", "UpdatePlayer", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a ClaimAchievementRequest for "ClaimAchievement". An exception from the serializer
  /// propagates out, and no task is created.
  /// </summary>
  public static AchievementResponseTask ClaimAchievement(ClaimAchievementRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new AchievementResponseTask("PlayerRpc", "ClaimAchievement", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a SetEarlyFeatureAccessRequest for "SetEarlyFeatureAccess". The returned task is new
  /// on every call; nothing is cached or reused between calls.
  /// </summary>
  public static SetEarlyFeatureAccessResponseTask SetEarlyFeatureAccess(SetEarlyFeatureAccessRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new SetEarlyFeatureAccessResponseTask("PlayerRpc", "SetEarlyFeatureAccess", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a SetAllowPushNotificationsRequest for "SetAllowPushNotifications". The same service
  /// name goes with it as for every other factory.
  /// </summary>
  public static SetAllowPushNotificationsResponseTask SetAllowPushNotifications(SetAllowPushNotificationsRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new SetAllowPushNotificationsResponseTask("PlayerRpc", "SetAllowPushNotifications", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a ResetPurchaseCounterRequest for "ResetPurchaseCounter". It returns a dedicated task
  /// type, unlike Reset.
  /// </summary>
  public static ResetPurchaseCounterResponseTask ResetPurchaseCounter(ResetPurchaseCounterRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new ResetPurchaseCounterResponseTask("PlayerRpc", "ResetPurchaseCounter", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes its request and tags it with a method string equal to this factory's name, as every
  /// factory here does.
  /// </summary>
  public static FlushSwrveCacheResponseTask FlushSwrveCache(FlushSwrveCacheRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new FlushSwrveCacheResponseTask("PlayerRpc", "FlushSwrveCache", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes an UnlockFullCodexRequest for "UnlockFullCodex". The request object itself is not
  /// kept, only its encoded bytes.
  /// </summary>
  public static UnlockFullCodexResponseTask UnlockFullCodex(UnlockFullCodexRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new UnlockFullCodexResponseTask("PlayerRpc", "UnlockFullCodex", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a PingRequest for "Ping". Even an empty request yields a byte array, possibly of
  /// length zero, which is passed on as is.
  /// </summary>
  public static PingResponseTask Ping(PingRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new PingResponseTask("PlayerRpc", "Ping", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes an InterstitialMessageRequest for "InterstitialMessage". Here the factory, method
  /// string and message types share one stem.
  /// </summary>
  public static InterstitialMessageResponseTask InterstitialMessage(InterstitialMessageRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new InterstitialMessageResponseTask("PlayerRpc", "InterstitialMessage", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a PlayerLevelUpRequest for "PlayerLevelUp". Changes made to the request after this
  /// call do not affect the payload, which was already copied out.
  /// </summary>
  public static PlayerLevelUpResponseTask PlayerLevelUp(PlayerLevelUpRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new PlayerLevelUpResponseTask("PlayerRpc", "PlayerLevelUp", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a ClaimRequest under the plain method string "Claim".
  /// </summary>
  public static ClaimResponseTask Claim(ClaimRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new ClaimResponseTask("PlayerRpc", "Claim", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes an UnlockNexusEventRequest for "UnlockNexusEvent". Stream closing is not in a finally
  /// block, but an unclosed MemoryStream holds only managed memory.
  /// </summary>
  public static UnlockNexusEventResponseTask UnlockNexusEvent(UnlockNexusEventRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new UnlockNexusEventResponseTask("PlayerRpc", "UnlockNexusEvent", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a GetKeysCheatRequest for "GetKeysCheat". It is built exactly like the other
  /// factories, with no extra condition on calling it.
  /// </summary>
  public static GetKeysCheatResponseTask GetKeysCheat(GetKeysCheatRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new GetKeysCheatResponseTask("PlayerRpc", "GetKeysCheat", serializedPayload, serviceActions);
  }
  /// <summary>
  /// Encodes a GetVouchersCheatRequest for "GetVouchersCheat". This is the last factory, and its
  /// steps match SubmitHelpRequest apart from the types and method string.
  /// </summary>
  public static GetVouchersCheatResponseTask GetVouchersCheat(GetVouchersCheatRequest request, ServiceActions serviceActions){
    MemoryStream stream = new MemoryStream();
    GameSerializer serializer = new GameSerializer();
    serializer.Serialize(stream, request);
    byte[] serializedPayload = stream.ToArray();
    stream.Close();
    return new GetVouchersCheatResponseTask("PlayerRpc", "GetVouchersCheat", serializedPayload, serviceActions);
  }
}
