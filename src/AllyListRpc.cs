/*
 * Builds the requests for the ally-list server methods and wraps each reply in a typed task. Each
 * static method writes its request with GameSerializer into a byte array and hands it, with the
 * service name and its own method name, to a task object; nothing is sent here. When TaskBase
 * calls a task's Success, Failure or Completion override, the task raises the matching event and
 * passes itself. The handler then reads Result, which decodes ResultBytes on the first read.
 * GetAllyList and GrantRandomAllies share AllyListResponseTask, and the four ally-change calls
 * share AllyChangeResponseTask; the last three calls each have a task type of their own.
 */
using System;
using System.IO;
using Protos;

/// <summary>
/// Groups the ally calls. Each static method encodes its request and returns an unsent task bound to the service name "AllyListRpc" and the method name.
/// </summary>
public sealed class AllyListRpc
{
	/// <summary>
	/// Loads the ally list.
	/// </summary>
	public static AllyListRpc.AllyListResponseTask GetAllyList(AllyListRequest request, ServiceActions serviceActions)
	{
		// The request is written into a growable in-memory stream. ToArray copies out just the
		// bytes written, so the payload array is still usable after the stream is closed two lines
		// later.
		MemoryStream memoryStream = new MemoryStream();
		// A new GameSerializer is made for each call, so no serializer state is shared between
		// requests or with the decoders in the task types.
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// The returned task holds only the encoded request and the two names, and nothing is sent
		// at this point. The method name string is what ties the task to GetAllyList rather than
		// to the other call that uses the same task type.
		return new AllyListRpc.AllyListResponseTask("AllyListRpc", "GetAllyList", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Debug: adds random allies; the reply is the ally list.
	/// </summary>
	public static AllyListRpc.AllyListResponseTask GrantRandomAllies(AllyListRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// This takes the same request type and returns the same task type as GetAllyList, so the
		// reply to a debug grant is read as an ally list. Only the method name string differs.
		return new AllyListRpc.AllyListResponseTask("AllyListRpc", "GrantRandomAllies", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Accepts an ally request.
	/// </summary>
	public static AllyListRpc.AllyChangeResponseTask ApproveAlly(AllyChangeRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// ApproveAlly, RequestAlly, RequestAllyByAllyCode and RemoveAlly all send an
		// AllyChangeRequest and return an AllyChangeResponseTask. Inside the task, only the method
		// name string tells the four apart.
		return new AllyListRpc.AllyChangeResponseTask("AllyListRpc", "ApproveAlly", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Asks a player to become an ally.
	/// </summary>
	public static AllyListRpc.AllyChangeResponseTask RequestAlly(AllyChangeRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AllyListRpc.AllyChangeResponseTask("AllyListRpc", "RequestAlly", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Asks the player with the ally code in AllyId to become an ally.
	/// </summary>
	public static AllyListRpc.AllyChangeResponseTask RequestAllyByAllyCode(AllyChangeRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AllyListRpc.AllyChangeResponseTask("AllyListRpc", "RequestAllyByAllyCode", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Removes an ally or rejects an ally request.
	/// </summary>
	public static AllyListRpc.AllyChangeResponseTask RemoveAlly(AllyChangeRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AllyListRpc.AllyChangeResponseTask("AllyListRpc", "RemoveAlly", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Claims the reward for entering an ally code.
	/// </summary>
	public static AllyListRpc.ClaimAllyCodeIncentiveResponseTask ClaimAllyCodeIncentive(ClaimAllyCodeIncentiveRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// Unlike the ally-change calls, the reward claim has a request type and a reply type of
		// its own.
		return new AllyListRpc.ClaimAllyCodeIncentiveResponseTask("AllyListRpc", "ClaimAllyCodeIncentive", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Makes allies of the player's Facebook friends.
	/// </summary>
	public static AllyListRpc.FinalizeFacebookAlliancesResponseTask FinalizeFacebookAlliances(FinalizeFacebookAlliancesRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AllyListRpc.FinalizeFacebookAlliancesResponseTask("AllyListRpc", "FinalizeFacebookAlliances", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Reports an invitation shared through a channel.
	/// </summary>
	public static AllyListRpc.ShareIncentiveResponseTask DoShareIncentive(ShareIncentiveRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AllyListRpc.ShareIncentiveResponseTask("AllyListRpc", "DoShareIncentive", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Task for a AllyListResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class AllyListResponseTask : TaskBase
	{
		/// <summary>
		/// This stays null until Result is first read, and nothing else assigns it.
		/// </summary>
		private Protos.AllyListResponse result;
		/// <summary>
		/// This is set on the first read of Result, so every later read returns the same decoded
		/// object instead of decoding ResultBytes again.
		/// </summary>
		private bool cached = false;

		public Protos.AllyListResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				this.cached = true;
				// ResultBytes holds the reply body kept by TaskBase. A MemoryStream built over an
				// existing array reads that array in place and does not copy it.
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				// Passing null as the existing value makes the serializer create a new
				// AllyListResponse. The cast names the same type as the type argument.
				this.result = (Protos.AllyListResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.AllyListResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		/// <summary>
		/// Handlers get the task itself, so they read the decoded reply through Result. One task
		/// serves one call, and every handler on that task sees the same Result object.
		/// </summary>
		public event Action<AllyListRpc.AllyListResponseTask> Succeeded;

		public event Action<AllyListRpc.AllyListResponseTask> Failed;

		public event Action<AllyListRpc.AllyListResponseTask> Completed;

		public AllyListResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		/// <summary>
		/// TaskBase calls this override. When no handler is subscribed, it does nothing.
		/// </summary>
		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				this.Succeeded(this);
			}
		}

		protected override void Failure()
		{
			if (this.Failed != null)
			{
				this.Failed(this);
			}
		}

		protected override void Completion()
		{
			if (this.Completed != null)
			{
				this.Completed(this);
			}
		}
	}

	/// <summary>
	/// Task for a AllyChangeResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class AllyChangeResponseTask : TaskBase
	{
		/// <summary>
		/// This works as in AllyListResponseTask: the field stays null until the first read of
		/// Result, and the flag below stops a second decode.
		/// </summary>
		private Protos.AllyChangeResponse result;
		private bool cached = false;

		public Protos.AllyChangeResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				this.cached = true;
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				// The reply of each of the four change calls is decoded as the same
				// AllyChangeResponse type, whichever method name the task was built with.
				this.result = (Protos.AllyChangeResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.AllyChangeResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AllyListRpc.AllyChangeResponseTask> Succeeded;

		public event Action<AllyListRpc.AllyChangeResponseTask> Failed;

		public event Action<AllyListRpc.AllyChangeResponseTask> Completed;

		public AllyChangeResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				this.Succeeded(this);
			}
		}

		protected override void Failure()
		{
			if (this.Failed != null)
			{
				this.Failed(this);
			}
		}

		protected override void Completion()
		{
			if (this.Completed != null)
			{
				this.Completed(this);
			}
		}
	}

	/// <summary>
	/// Task for a ClaimAllyCodeIncentiveResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class ClaimAllyCodeIncentiveResponseTask : TaskBase
	{
		/// <summary>
		/// This is null until the first read of Result, and it holds the decoded reward-claim reply
		/// from then on.
		/// </summary>
		private Protos.ClaimAllyCodeIncentiveResponse result;
		private bool cached = false;

		public Protos.ClaimAllyCodeIncentiveResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				this.cached = true;
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				// The decode step is the same as in the other task types; only the response type
				// given to the serializer differs.
				this.result = (Protos.ClaimAllyCodeIncentiveResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.ClaimAllyCodeIncentiveResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AllyListRpc.ClaimAllyCodeIncentiveResponseTask> Succeeded;

		public event Action<AllyListRpc.ClaimAllyCodeIncentiveResponseTask> Failed;

		public event Action<AllyListRpc.ClaimAllyCodeIncentiveResponseTask> Completed;

		public ClaimAllyCodeIncentiveResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				this.Succeeded(this);
			}
		}

		protected override void Failure()
		{
			if (this.Failed != null)
			{
				this.Failed(this);
			}
		}

		protected override void Completion()
		{
			if (this.Completed != null)
			{
				this.Completed(this);
			}
		}
	}

	/// <summary>
	/// Task for a FinalizeFacebookAlliancesResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class FinalizeFacebookAlliancesResponseTask : TaskBase
	{
		/// <summary>
		/// This field and the flag below give the same decode-once behaviour as in the other four
		/// task types.
		/// </summary>
		private Protos.FinalizeFacebookAlliancesResponse result;
		private bool cached = false;

		public Protos.FinalizeFacebookAlliancesResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				this.cached = true;
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				this.result = (Protos.FinalizeFacebookAlliancesResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.FinalizeFacebookAlliancesResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask> Succeeded;

		public event Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask> Failed;

		public event Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask> Completed;

		public FinalizeFacebookAlliancesResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				this.Succeeded(this);
			}
		}

		protected override void Failure()
		{
			if (this.Failed != null)
			{
				this.Failed(this);
			}
		}

		protected override void Completion()
		{
			if (this.Completed != null)
			{
				this.Completed(this);
			}
		}
	}

	/// <summary>
	/// Task for a ShareIncentiveResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class ShareIncentiveResponseTask : TaskBase
	{
		/// <summary>
		/// This is null until Result is first read, and it holds the decoded reply to
		/// DoShareIncentive from then on.
		/// </summary>
		private Protos.ShareIncentiveResponse result;
		private bool cached = false;

		public Protos.ShareIncentiveResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				this.cached = true;
				// The bytes are read in place, and the stream is closed after decoding. Since the
				// cached flag prevents a second decode, the stream is never reopened.
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				this.result = (Protos.ShareIncentiveResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.ShareIncentiveResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		/// <summary>
		/// Handlers receive this task and read Result for the reply. The event is only raised when
		/// TaskBase calls Success.
		/// </summary>
		public event Action<AllyListRpc.ShareIncentiveResponseTask> Succeeded;

		public event Action<AllyListRpc.ShareIncentiveResponseTask> Failed;

		public event Action<AllyListRpc.ShareIncentiveResponseTask> Completed;

		public ShareIncentiveResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				this.Succeeded(this);
			}
		}

		protected override void Failure()
		{
			if (this.Failed != null)
			{
				this.Failed(this);
			}
		}

		/// <summary>
		/// Completed is a third hook beside Succeeded and Failed, and when it fires is set by the
		/// caller of this override in TaskBase. As with the other events, it does nothing when no
		/// handler is attached.
		/// </summary>
		protected override void Completion()
		{
			if (this.Completed != null)
			{
				this.Completed(this);
			}
		}
	}
}
