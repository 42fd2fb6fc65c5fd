/*
 * Wraps each battle-related call in a task object: a static method encodes its protobuf request
 * with a new GameSerializer and passes the bytes, the service name "BattleRpc", a method-name
 * string and the caller's ServiceActions to a nested TaskBase subclass. Each nested task decodes
 * its own response type from ResultBytes on the first read of Result, caches it, and raises
 * Succeeded, Failed or Completed with itself when the matching override runs. Three factory
 * methods share one request type and one task type, and differ only in the method-name string they
 * pass.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.IO;
using Protos;

/// <summary>
/// Static-only; no field is shared between calls, so factory methods can be called in any order and
/// any number of times, each giving a new task.
/// </summary>
public sealed class BattleRpc
{
	/// <summary>
	/// Encodes a PVESquadRequest and returns a PVESquadResponseTask tagged "GetSquadForNode"; the
	/// payload is fixed at this call, so later edits to the request do not reach the task.
	/// </summary>
	public static BattleRpc.PVESquadResponseTask GetSquadForNode(PVESquadRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		// A fresh serializer per call keeps calls independent of each other.
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		// ToArray copies the written bytes into a new array sized to the data, so closing the
		// stream afterwards does not affect the payload.
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BattleRpc.PVESquadResponseTask("BattleRpc", "GetSquadForNode", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Encodes a PVEStatusRequest; the returned task decodes PVEStatusResponse.
	/// </summary>
	public static BattleRpc.PVEStatusResponseTask GetPVEStatus(PVEStatusRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BattleRpc.PVEStatusResponseTask("BattleRpc", "GetPVEStatus", serializedPayload, serviceActions);
	}

	/// <summary>
	/// DoPVE, DoBattle and DoPVPEvent all take a BattleRequest and return a BattleResponseTask. For
	/// the same request they encode identical bytes, so the strings "DoPVE", "DoBattle" and
	/// "DoPVPEvent" are the only thing that tells the three calls apart.
	/// </summary>
	public static BattleRpc.BattleResponseTask DoPVE(BattleRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// Changing this string while keeping the request and task types changes which call is
		// named, without any compile-time error.
		return new BattleRpc.BattleResponseTask("BattleRpc", "DoPVE", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Same request and task types as DoPVE; only the "DoBattle" string differs.
	/// </summary>
	public static BattleRpc.BattleResponseTask DoBattle(BattleRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BattleRpc.BattleResponseTask("BattleRpc", "DoBattle", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Encodes a BattleHistoryRequest; the task decodes BattleHistoryResponse.
	/// </summary>
	public static BattleRpc.BattleHistoryResponseTask GetHistory(BattleHistoryRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BattleRpc.BattleHistoryResponseTask("BattleRpc", "GetHistory", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Encodes a BattleReplayRequest; the task decodes BattleReplayResponse.
	/// </summary>
	public static BattleRpc.BattleReplayResponseTask GetReplay(BattleReplayRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BattleRpc.BattleReplayResponseTask("BattleRpc", "GetReplay", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Third user of BattleRequest and BattleResponseTask, tagged "DoPVPEvent".
	/// </summary>
	public static BattleRpc.BattleResponseTask DoPVPEvent(BattleRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BattleRpc.BattleResponseTask("BattleRpc", "DoPVPEvent", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Encodes a ResetMapProgressRequest; the task decodes ResetMapProgressResponse.
	/// </summary>
	public static BattleRpc.ResetMapProgressResponseTask ResetMapProgress(ResetMapProgressRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BattleRpc.ResetMapProgressResponseTask("BattleRpc", "ResetMapProgress", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Encodes a PayToContinueRequest; the task decodes PayToContinueResponse.
	/// </summary>
	public static BattleRpc.PayToContinueResponseTask PayToContinue(PayToContinueRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BattleRpc.PayToContinueResponseTask("BattleRpc", "PayToContinue", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Task for GetSquadForNode; decodes ResultBytes as PVESquadResponse on the first read of
	/// Result and passes itself to each event handler.
	/// </summary>
	public sealed class PVESquadResponseTask : TaskBase
	{
		private Protos.PVESquadResponse result;
		/// <summary>
		/// False until the first Result read; once true it stays true, so ResultBytes is decoded at
		/// most once.
		/// </summary>
		private bool cached = false;

		/// <summary>
		/// Later reads return the stored object, so every reader shares one PVESquadResponse
		/// instance. Since cached flips before decoding, a first read that throws leaves result
		/// null for every later read.
		/// </summary>
		public Protos.PVESquadResponse Result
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
				// Null as the existing value makes the model create a new PVESquadResponse rather
				// than fill in an existing one.
				this.result = (Protos.PVESquadResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.PVESquadResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<BattleRpc.PVESquadResponseTask> Succeeded;

		public event Action<BattleRpc.PVESquadResponseTask> Failed;

		public event Action<BattleRpc.PVESquadResponseTask> Completed;

		public PVESquadResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		/// <summary>
		/// Raises Succeeded with this task, or does nothing when there are no subscribers.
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
	/// Task for GetPVEStatus; decodes PVEStatusResponse with the same once-only caching.
	/// </summary>
	public sealed class PVEStatusResponseTask : TaskBase
	{
		private Protos.PVEStatusResponse result;
		private bool cached = false;

		public Protos.PVEStatusResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				// Marking cached first means a decode failure is not retried on a later read.
				this.cached = true;
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				this.result = (Protos.PVEStatusResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.PVEStatusResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<BattleRpc.PVEStatusResponseTask> Succeeded;

		public event Action<BattleRpc.PVEStatusResponseTask> Failed;

		public event Action<BattleRpc.PVEStatusResponseTask> Completed;

		public PVEStatusResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Shared by DoPVE, DoBattle and DoPVPEvent. Neither its type nor any member shown here records
	/// which of the three created it, so a handler serving several of those calls needs to keep
	/// track of that itself.
	/// </summary>
	public sealed class BattleResponseTask : TaskBase
	{
		private Protos.BattleResponse result;
		private bool cached = false;

		public Protos.BattleResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				// Each BattleResponseTask has its own flag, so two battle calls never share a
				// decoded BattleResponse.
				this.cached = true;
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				this.result = (Protos.BattleResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.BattleResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<BattleRpc.BattleResponseTask> Succeeded;

		public event Action<BattleRpc.BattleResponseTask> Failed;

		public event Action<BattleRpc.BattleResponseTask> Completed;

		public BattleResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for GetHistory; decodes BattleHistoryResponse on the first Result read.
	/// </summary>
	public sealed class BattleHistoryResponseTask : TaskBase
	{
		private Protos.BattleHistoryResponse result;
		private bool cached = false;

		public Protos.BattleHistoryResponse Result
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
				this.result = (Protos.BattleHistoryResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.BattleHistoryResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<BattleRpc.BattleHistoryResponseTask> Succeeded;

		public event Action<BattleRpc.BattleHistoryResponseTask> Failed;

		public event Action<BattleRpc.BattleHistoryResponseTask> Completed;

		public BattleHistoryResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for GetReplay; decodes BattleReplayResponse on the first Result read.
	/// </summary>
	public sealed class BattleReplayResponseTask : TaskBase
	{
		private Protos.BattleReplayResponse result;
		private bool cached = false;

		public Protos.BattleReplayResponse Result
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
				this.result = (Protos.BattleReplayResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.BattleReplayResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<BattleRpc.BattleReplayResponseTask> Succeeded;

		public event Action<BattleRpc.BattleReplayResponseTask> Failed;

		public event Action<BattleRpc.BattleReplayResponseTask> Completed;

		public BattleReplayResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for ResetMapProgress; decodes ResetMapProgressResponse once and caches it.
	/// </summary>
	public sealed class ResetMapProgressResponseTask : TaskBase
	{
		private Protos.ResetMapProgressResponse result;
		private bool cached = false;

		public Protos.ResetMapProgressResponse Result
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
				this.result = (Protos.ResetMapProgressResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.ResetMapProgressResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<BattleRpc.ResetMapProgressResponseTask> Succeeded;

		public event Action<BattleRpc.ResetMapProgressResponseTask> Failed;

		public event Action<BattleRpc.ResetMapProgressResponseTask> Completed;

		public ResetMapProgressResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for PayToContinue; decodes PayToContinueResponse once and caches it.
	/// </summary>
	public sealed class PayToContinueResponseTask : TaskBase
	{
		private Protos.PayToContinueResponse result;
		private bool cached = false;

		public Protos.PayToContinueResponse Result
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
				this.result = (Protos.PayToContinueResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.PayToContinueResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<BattleRpc.PayToContinueResponseTask> Succeeded;

		public event Action<BattleRpc.PayToContinueResponseTask> Failed;

		public event Action<BattleRpc.PayToContinueResponseTask> Completed;

		public PayToContinueResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
			// Raises Failed with this task; Result stays readable from the handler and decodes
			// whatever ResultBytes holds at that point.
			if (this.Failed != null)
			{
				this.Failed(this);
			}
		}

		protected override void Completion()
		{
			// Raises Completed with this task; as in every task type here, the event is skipped
			// when nothing is subscribed.
			if (this.Completed != null)
			{
				this.Completed(this);
			}
		}
	}
}
