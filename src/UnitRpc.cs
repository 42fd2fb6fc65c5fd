/*
 * Each static method turns its protobuf request into a byte array with a fresh GameSerializer. It
 * then hands the bytes, the service name and a method string to the constructor of a typed task
 * derived from TaskBase. The nested task types differ only in their reply message. Result decodes
 * ResultBytes on its first read and keeps the object, and the Success, Failure and Completion
 * overrides forward to the Succeeded, Failed and Completed events. Several methods share one task
 * type, so the method string, not the C# name or the task type, is what tells their calls apart.
 */
using System;
using System.IO;
using Protos;

/// <summary>
/// Groups the unit, squad, rune and gear calls. Each static method encodes its request and returns an unsent task bound to the service name "UnitRpc" and the method name.
/// </summary>
public sealed class UnitRpc
{
	/// <summary>
	/// Puts runes into a unit's rune slots.
	/// </summary>
	public static UnitRpc.ApplyRunesResponseTask ApplyRunes(ApplyRunesRequest request, ServiceActions serviceActions)
	{
		// The stream starts empty and grows as the serializer writes. ToArray copies every byte
		// written regardless of the stream position, so no rewind is needed between writing and
		// copying.
		MemoryStream memoryStream = new MemoryStream();
		// GameSerializer serves as the protobuf-net TypeModel. Each call makes its own instance,
		// separate from the one the task later uses to decode the reply.
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		// Serialize writes the whole request in protobuf wire format. If it throws, the exception
		// leaves this method before any task is constructed, so no task with a partial payload is
		// returned.
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		// Close runs after ToArray, and the copied array does not depend on the stream, so it
		// stays valid.
		memoryStream.Close();
		// Only this string tells the task which call it stands for. Renaming the C# method changes
		// nothing in the payload or the task, while editing the string changes the call without
		// any compile error.
		return new UnitRpc.ApplyRunesResponseTask("UnitRpc", "ApplyRunes", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Equips a piece of gear on a unit.
	/// </summary>
	public static UnitRpc.AssignGearResponseTask AssignGear(AssignGearRequest request, ServiceActions serviceActions)
	{
		// These are the same four encoding steps as ApplyRunes, here with an AssignGearRequest as
		// the message.
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// Result on the returned task will decode the reply bytes as an AssignGearResponse.
		return new UnitRpc.AssignGearResponseTask("UnitRpc", "AssignGear", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Sells a piece of gear.
	/// </summary>
	public static UnitRpc.SellGearResponseTask SellGear(SellGearRequest request, ServiceActions serviceActions)
	{
		// SellGearRequest goes through the same stream, serializer and copy sequence. The array's
		// length equals the number of bytes the serializer wrote.
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// SellGear has its own task type, so its handlers receive a SellGearResponseTask.
		return new UnitRpc.SellGearResponseTask("UnitRpc", "SellGear", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Feeds units to a target unit.
	/// </summary>
	public static UnitRpc.ConsumeUnitsResponseTask ConsumeUnits(ConsumeUnitsRequest request, ServiceActions serviceActions)
	{
		// A new stream per call keeps the payloads of separate calls apart, even when several are
		// built one after another.
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// The task's Result decodes the reply as a ConsumeUnitsResponse.
		return new UnitRpc.ConsumeUnitsResponseTask("UnitRpc", "ConsumeUnits", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Crafts runes.
	/// </summary>
	public static UnitRpc.CraftRunesResponseTask CraftRunes(CraftRunesRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// CraftRunes returns a CraftRunesResponseTask, whose events carry that task type.
		return new UnitRpc.CraftRunesResponseTask("UnitRpc", "CraftRunes", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Evolves a unit.
	/// </summary>
	public static UnitRpc.EvoUpgradeUnitResponseTask EvoUpgradeUnit(EvoUpgradeUnitRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// EvoUpgradeUnit pairs its method string with its own EvoUpgradeUnitResponseTask.
		return new UnitRpc.EvoUpgradeUnitResponseTask("UnitRpc", "EvoUpgradeUnit", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Fortifies a unit with other units.
	/// </summary>
	public static UnitRpc.FortifyUnitResponseTask Fortify(FortifyUnitRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// Here the method string is "Fortify", while the request, reply and task types are named
		// FortifyUnit. Only the string is handed to the task, so editing it renames the call.
		return new UnitRpc.FortifyUnitResponseTask("UnitRpc", "Fortify", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Removes a fortification (index -1: all of them).
	/// </summary>
	public static UnitRpc.RemoveFortifyResponseTask RemoveFortify(RemoveFortifyRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// The request is encoded exactly as given, including its index value. This method reads no
		// field of it, so no value is checked or changed here.
		return new UnitRpc.RemoveFortifyResponseTask("UnitRpc", "RemoveFortify", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Trains a unit with seed units.
	/// </summary>
	public static UnitRpc.TrainUnitResponseTask TrainUnit(TrainUnitRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// TrainUnit's task decodes its reply as a TrainUnitResponse.
		return new UnitRpc.TrainUnitResponseTask("UnitRpc", "TrainUnit", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Promotes a unit with a seed unit.
	/// </summary>
	public static UnitRpc.PromoteUnitResponseTask PromoteUnit(PromoteUnitRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// PromoteUnit gets its own PromoteUnitResponseTask, typed to PromoteUnitResponse.
		return new UnitRpc.PromoteUnitResponseTask("UnitRpc", "PromoteUnit", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Saves a squad's formation.
	/// </summary>
	public static UnitRpc.UpdateSquadResponseTask UpdateSquad(UpdateSquadRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// UpdateSquad encodes the request as is and returns a task whose reply type is
		// UpdateSquadResponse.
		return new UnitRpc.UpdateSquadResponseTask("UnitRpc", "UpdateSquad", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Debug: raises the level of the squad's units; the reply is the roster.
	/// </summary>
	public static UnitRpc.GetRosterResponseTask IncreaseSquadLevel(IncreaseSquadLevelRequest request, ServiceActions serviceActions)
	{
		// IncreaseSquadLevelRequest is used by this method alone; every other request type here
		// belongs to its own call or is shared by a pair.
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// The task is GetRosterResponseTask, the same type GetRoster returns. Result therefore
		// decodes a GetRosterResponse, and one roster handler can be attached to either task.
		return new UnitRpc.GetRosterResponseTask("UnitRpc", "IncreaseSquadLevel", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Loads the roster.
	/// </summary>
	public static UnitRpc.GetRosterResponseTask GetRoster(GetRosterRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// Three methods return GetRosterResponseTask: GetRoster, IncreaseSquadLevel and
		// GrantAllUnits. Only their method strings differ.
		return new UnitRpc.GetRosterResponseTask("UnitRpc", "GetRoster", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Debug: grants the units listed in UnitDefList; the reply is the roster.
	/// </summary>
	public static UnitRpc.GetRosterResponseTask GrantAllUnits(GetRosterRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// GrantAllUnits takes a GetRosterRequest just like GetRoster. For equal requests the two
		// payloads are byte-identical, and only the method string tells the calls apart.
		return new UnitRpc.GetRosterResponseTask("UnitRpc", "GrantAllUnits", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Loads the runes.
	/// </summary>
	public static UnitRpc.GetRunesResponseTask GetRunes(GetRunesRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// GetRunes and GrantAllRunes share both the request type and the GetRunesResponseTask
		// type.
		return new UnitRpc.GetRunesResponseTask("UnitRpc", "GetRunes", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Debug: grants every rune; the reply is the rune list.
	/// </summary>
	public static UnitRpc.GetRunesResponseTask GrantAllRunes(GetRunesRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// As with GrantAllUnits, the method string is the only difference from GetRunes.
		return new UnitRpc.GetRunesResponseTask("UnitRpc", "GrantAllRunes", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Task for a ApplyRunesResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class ApplyRunesResponseTask : TaskBase
	{
		/// <summary>
		/// This stays null until Result is first read. After that it holds the decoded reply for
		/// every later read.
		/// </summary>
		private Protos.ApplyRunesResponse result;
		/// <summary>
		/// This marks that decoding has run. The flag, not a null test on result, decides whether
		/// Result decodes again, so decoding happens only once even if it yields null.
		/// </summary>
		private bool cached = false;

		public Protos.ApplyRunesResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				this.cached = true;
				// ResultBytes is held by TaskBase. The stream wraps that array and reads it from
				// its start as one message.
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				// Passing null as the value makes protobuf-net create a new ApplyRunesResponse
				// rather than merge into an existing object. The cast matches the type argument
				// given to Deserialize.
				this.result = (Protos.ApplyRunesResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.ApplyRunesResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		/// <summary>
		/// Succeeded, Failed and Completed are plain events. A handler attached after its hook has
		/// run is not called for that reply, because nothing here records or replays past raises.
		/// </summary>
		public event Action<UnitRpc.ApplyRunesResponseTask> Succeeded;

		public event Action<UnitRpc.ApplyRunesResponseTask> Failed;

		public event Action<UnitRpc.ApplyRunesResponseTask> Completed;

		/// <summary>
		/// All four arguments go to TaskBase unchanged. This type adds only the decode cache and
		/// the three events.
		/// </summary>
		public ApplyRunesResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		/// <summary>
		/// Raising an event with no handlers would throw NullReferenceException, so each hook first
		/// checks its event for null.
		/// </summary>
		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				// The task passes itself, so a handler reaches the decoded reply through Result.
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
		/// Completed is raised from its own hook. When TaskBase calls it, relative to Success and
		/// Failure, is decided in TaskBase.
		/// </summary>
		protected override void Completion()
		{
			if (this.Completed != null)
			{
				this.Completed(this);
			}
		}
	}

	/// <summary>
	/// Task for a AssignGearResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class AssignGearResponseTask : TaskBase
	{
		private Protos.AssignGearResponse result;
		private bool cached = false;

		/// <summary>
		/// Every handler that reads Result gets the same AssignGearResponse instance. A change one
		/// handler makes to it is therefore seen by handlers that read it later.
		/// </summary>
		public Protos.AssignGearResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				// From here on, no read of Result touches ResultBytes again.
				this.cached = true;
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				// This decodes into a fresh AssignGearResponse, the same way as in
				// ApplyRunesResponseTask.
				this.result = (Protos.AssignGearResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.AssignGearResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.AssignGearResponseTask> Succeeded;

		public event Action<UnitRpc.AssignGearResponseTask> Failed;

		public event Action<UnitRpc.AssignGearResponseTask> Completed;

		public AssignGearResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		/// <summary>
		/// A null Succeeded means no handler was attached, and the hook then does nothing.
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
	/// Task for a SellGearResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class SellGearResponseTask : TaskBase
	{
		private Protos.SellGearResponse result;
		private bool cached = false;

		public Protos.SellGearResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				this.cached = true;
				// A new stream and serializer are made for this one decode. Neither is kept after
				// the first read.
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				this.result = (Protos.SellGearResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.SellGearResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		/// <summary>
		/// Handlers receive the SellGearResponseTask itself, already typed, so no cast is needed to
		/// reach Result.
		/// </summary>
		public event Action<UnitRpc.SellGearResponseTask> Succeeded;

		public event Action<UnitRpc.SellGearResponseTask> Failed;

		public event Action<UnitRpc.SellGearResponseTask> Completed;

		public SellGearResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				this.Succeeded(this);
			}
		}

		/// <summary>
		/// Failure does not read Result. Any handler on Failed decides for itself whether to decode
		/// the reply.
		/// </summary>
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
	/// Task for a RemoveFortifyResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class RemoveFortifyResponseTask : TaskBase
	{
		private Protos.RemoveFortifyResponse result;
		private bool cached = false;

		/// <summary>
		/// When several handlers read Result, the bytes are decoded only on the first read.
		/// </summary>
		public Protos.RemoveFortifyResponse Result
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
				// The reply is decoded as a RemoveFortifyResponse.
				this.result = (Protos.RemoveFortifyResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.RemoveFortifyResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.RemoveFortifyResponseTask> Succeeded;

		public event Action<UnitRpc.RemoveFortifyResponseTask> Failed;

		public event Action<UnitRpc.RemoveFortifyResponseTask> Completed;

		public RemoveFortifyResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
		/// Completion raises Completed with this task, as the other hooks do with theirs.
		/// </summary>
		protected override void Completion()
		{
			if (this.Completed != null)
			{
				this.Completed(this);
			}
		}
	}

	/// <summary>
	/// Task for a ConsumeUnitsResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class ConsumeUnitsResponseTask : TaskBase
	{
		private Protos.ConsumeUnitsResponse result;
		private bool cached = false;

		public Protos.ConsumeUnitsResponse Result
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
				// This is the same decode sequence, with ConsumeUnitsResponse as the target type.
				this.result = (Protos.ConsumeUnitsResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.ConsumeUnitsResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.ConsumeUnitsResponseTask> Succeeded;

		public event Action<UnitRpc.ConsumeUnitsResponseTask> Failed;

		public event Action<UnitRpc.ConsumeUnitsResponseTask> Completed;

		public ConsumeUnitsResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				this.Succeeded(this);
			}
		}

		/// <summary>
		/// Failed receives the same task object that Succeeded handlers would receive.
		/// </summary>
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
	/// Task for a CraftRunesResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class CraftRunesResponseTask : TaskBase
	{
		private Protos.CraftRunesResponse result;
		private bool cached = false;

		/// <summary>
		/// Decoding waits until a handler or caller reads Result. A task whose Result is never read
		/// never decodes its bytes.
		/// </summary>
		public Protos.CraftRunesResponse Result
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
				this.result = (Protos.CraftRunesResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.CraftRunesResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.CraftRunesResponseTask> Succeeded;

		public event Action<UnitRpc.CraftRunesResponseTask> Failed;

		public event Action<UnitRpc.CraftRunesResponseTask> Completed;

		public CraftRunesResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				// The handler gets this CraftRunesResponseTask and can read the crafted result
				// through Result.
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
	/// Task for a EvoUpgradeUnitResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class EvoUpgradeUnitResponseTask : TaskBase
	{
		private Protos.EvoUpgradeUnitResponse result;
		private bool cached = false;

		public Protos.EvoUpgradeUnitResponse Result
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
				// The reply is decoded as an EvoUpgradeUnitResponse; the type argument and the
				// cast must name the same message.
				this.result = (Protos.EvoUpgradeUnitResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.EvoUpgradeUnitResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.EvoUpgradeUnitResponseTask> Succeeded;

		public event Action<UnitRpc.EvoUpgradeUnitResponseTask> Failed;

		public event Action<UnitRpc.EvoUpgradeUnitResponseTask> Completed;

		public EvoUpgradeUnitResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				// Only the Succeeded handlers run here; Failed and Completed have their own hooks.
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
	/// Task for a FortifyUnitResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class FortifyUnitResponseTask : TaskBase
	{
		/// <summary>
		/// This task is the one Fortify returns, even though its call's method string is "Fortify"
		/// rather than FortifyUnit.
		/// </summary>
		private Protos.FortifyUnitResponse result;
		private bool cached = false;

		public Protos.FortifyUnitResponse Result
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
				// The reply is decoded as a FortifyUnitResponse.
				this.result = (Protos.FortifyUnitResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.FortifyUnitResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.FortifyUnitResponseTask> Succeeded;

		public event Action<UnitRpc.FortifyUnitResponseTask> Failed;

		public event Action<UnitRpc.FortifyUnitResponseTask> Completed;

		public FortifyUnitResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for a TrainUnitResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class TrainUnitResponseTask : TaskBase
	{
		private Protos.TrainUnitResponse result;
		private bool cached = false;

		/// <summary>
		/// Repeated reads of Result return the cached TrainUnitResponse without a second decode.
		/// </summary>
		public Protos.TrainUnitResponse Result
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
				this.result = (Protos.TrainUnitResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.TrainUnitResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.TrainUnitResponseTask> Succeeded;

		public event Action<UnitRpc.TrainUnitResponseTask> Failed;

		public event Action<UnitRpc.TrainUnitResponseTask> Completed;

		public TrainUnitResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for a PromoteUnitResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class PromoteUnitResponseTask : TaskBase
	{
		private Protos.PromoteUnitResponse result;
		private bool cached = false;

		public Protos.PromoteUnitResponse Result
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
				// The reply is decoded as a PromoteUnitResponse into a new object, since null is
				// passed as the value.
				this.result = (Protos.PromoteUnitResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.PromoteUnitResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.PromoteUnitResponseTask> Succeeded;

		public event Action<UnitRpc.PromoteUnitResponseTask> Failed;

		public event Action<UnitRpc.PromoteUnitResponseTask> Completed;

		public PromoteUnitResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				// Succeeded handlers receive this PromoteUnitResponseTask.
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
	/// Task for a UpdateSquadResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class UpdateSquadResponseTask : TaskBase
	{
		private Protos.UpdateSquadResponse result;
		private bool cached = false;

		/// <summary>
		/// Result yields the UpdateSquadResponse, decoded once and then shared by every reader.
		/// </summary>
		public Protos.UpdateSquadResponse Result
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
				this.result = (Protos.UpdateSquadResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.UpdateSquadResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.UpdateSquadResponseTask> Succeeded;

		public event Action<UnitRpc.UpdateSquadResponseTask> Failed;

		public event Action<UnitRpc.UpdateSquadResponseTask> Completed;

		public UpdateSquadResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				// If no handler is attached, a successful UpdateSquad reply raises nothing.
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
	/// Task for a GetRosterResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class GetRosterResponseTask : TaskBase
	{
		/// <summary>
		/// This type serves GetRoster, IncreaseSquadLevel and GrantAllUnits. A handler cannot tell
		/// from the type alone which of the three calls produced the reply.
		/// </summary>
		private Protos.GetRosterResponse result;
		private bool cached = false;

		public Protos.GetRosterResponse Result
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
				// Whichever of the three calls produced it, the reply is decoded as a
				// GetRosterResponse.
				this.result = (Protos.GetRosterResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.GetRosterResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		/// <summary>
		/// The same roster handler can be attached to the tasks of all three roster calls, since
		/// they share this event type.
		/// </summary>
		public event Action<UnitRpc.GetRosterResponseTask> Succeeded;

		public event Action<UnitRpc.GetRosterResponseTask> Failed;

		public event Action<UnitRpc.GetRosterResponseTask> Completed;

		public GetRosterResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for a GetRunesResponse reply. It decodes lazily and caches the result.
	/// </summary>
	public sealed class GetRunesResponseTask : TaskBase
	{
		/// <summary>
		/// This type serves both GetRunes and GrantAllRunes, so their replies decode alike.
		/// </summary>
		private Protos.GetRunesResponse result;
		private bool cached = false;

		public Protos.GetRunesResponse Result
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
				// The reply is decoded as a GetRunesResponse for both rune calls.
				this.result = (Protos.GetRunesResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.GetRunesResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<UnitRpc.GetRunesResponseTask> Succeeded;

		public event Action<UnitRpc.GetRunesResponseTask> Failed;

		public event Action<UnitRpc.GetRunesResponseTask> Completed;

		public GetRunesResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
		/// Each hook raises only its own event; none of them raises another or reads Result.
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
