/*
 * Client-side stubs for a "StoreRpc" service: each static method serializes a request object with
 * GameSerializer and wraps the bytes, the service name and a method name in a new task object.
 * Each nested task type extends TaskBase and exposes a typed Result, decoded lazily from the base
 * class's ResultBytes on first read. Each task also turns TaskBase's Success, Failure and
 * Completion hooks into public events carrying the task itself. When those hooks run, and how
 * ResultBytes gets filled, is decided by TaskBase. These types do not send anything themselves.
 */
using System;
using System.IO;

/// <summary>
/// Holds no state; callers use the static methods, and the nested task types pair each remote
/// method with the protobuf response type it decodes into.
/// </summary>
public sealed class StoreRpc
{
	/// <summary>
	/// Task whose reply decodes to Protos.StoreResponse; GetStore creates it. The other nested task
	/// types repeat this exact pattern with a different response type.
	/// </summary>
	public sealed class StoreResponseTask : TaskBase
	{
		/// <summary>
		/// Decoded reply, filled on the first read of Result and reused after that.
		/// </summary>
		private Protos.StoreResponse result;

		/// <summary>
		/// Set to true before decoding starts, so it records that decoding was tried, not that it
		/// succeeded.
		/// </summary>
		private bool cached;

		/// <summary>
		/// Callers subscribe to these after getting the task from a StoreRpc method; each handler
		/// receives this task and can read Result from it.
		/// </summary>
		public event Action<StoreResponseTask> Succeeded;

		public event Action<StoreResponseTask> Failed;

		public event Action<StoreResponseTask> Completed;

		/// <summary>
		/// Decodes lazily, so a reply that is never read is never deserialized. Once decoded, every
		/// later read returns the same object.
		/// </summary>
		public Protos.StoreResponse Result
		{
			get
			{
				if (!cached)
				{
					// Because the flag is set first, an exception from the MemoryStream
					// constructor (for example, when ResultBytes is null) or from Deserialize
					// leaves result null. Every later read then returns null instead of retrying.
					cached = true;
					// The stream wraps the ResultBytes array; decoding reads the whole array from
					// position 0.
					MemoryStream memoryStream = new MemoryStream(base.ResultBytes);
					GameSerializer gameSerializer = new GameSerializer();
					// The null second argument and the Type argument are passed straight to
					// GameSerializer, which returns object, hence the cast.
					result = (Protos.StoreResponse)gameSerializer.Deserialize(memoryStream, null, typeof(Protos.StoreResponse));
					// Close is skipped if Deserialize throws; this does not matter for a
					// MemoryStream over a byte array.
					memoryStream.Close();
				}
				return result;
			}
		}

		/// <summary>
		/// Passes all four arguments unchanged to TaskBase and adds no logic of its own.
		/// </summary>
		public StoreResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions)
			: base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		/// <summary>
		/// Null-conditional invoke: with no subscribers this does nothing, and it does not throw.
		/// </summary>
		protected override void Success()
		{
			this.Succeeded?.Invoke(this);
		}

		protected override void Failure()
		{
			// Raises Failed with this task; TaskBase decides whether Completion follows it.
			this.Failed?.Invoke(this);
		}

		protected override void Completion()
		{
			this.Completed?.Invoke(this);
		}
	}

	/// <summary>
	/// Task whose reply decodes to Protos.StoreTransactionResponse. Both BuyItem and MakeMeRich
	/// return this type, so a handler cannot tell them apart by type alone.
	/// </summary>
	public sealed class StoreTransactionResponseTask : TaskBase
	{
		private Protos.StoreTransactionResponse result;

		private bool cached;

		public event Action<StoreTransactionResponseTask> Succeeded;

		public event Action<StoreTransactionResponseTask> Failed;

		public event Action<StoreTransactionResponseTask> Completed;

		public Protos.StoreTransactionResponse Result
		{
			get
			{
				if (!cached)
				{
					// Same rule as the other tasks: if decoding fails, Result keeps returning null
					// on later reads.
					cached = true;
					MemoryStream memoryStream = new MemoryStream(base.ResultBytes);
					GameSerializer gameSerializer = new GameSerializer();
					result = (Protos.StoreTransactionResponse)gameSerializer.Deserialize(memoryStream, null, typeof(Protos.StoreTransactionResponse));
					memoryStream.Close();
				}
				return result;
			}
		}

		public StoreTransactionResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions)
			: base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			this.Succeeded?.Invoke(this);
		}

		protected override void Failure()
		{
			this.Failed?.Invoke(this);
		}

		protected override void Completion()
		{
			this.Completed?.Invoke(this);
		}
	}

	/// <summary>
	/// Task whose reply decodes to Protos.RefreshTransactionResponse. Both RefreshStamina and
	/// RefreshEnergy return it.
	/// </summary>
	public sealed class RefreshTransactionResponseTask : TaskBase
	{
		private Protos.RefreshTransactionResponse result;

		private bool cached;

		public event Action<RefreshTransactionResponseTask> Succeeded;

		public event Action<RefreshTransactionResponseTask> Failed;

		public event Action<RefreshTransactionResponseTask> Completed;

		public Protos.RefreshTransactionResponse Result
		{
			get
			{
				if (!cached)
				{
					cached = true;
					MemoryStream memoryStream = new MemoryStream(base.ResultBytes);
					GameSerializer gameSerializer = new GameSerializer();
					result = (Protos.RefreshTransactionResponse)gameSerializer.Deserialize(memoryStream, null, typeof(Protos.RefreshTransactionResponse));
					memoryStream.Close();
				}
				return result;
			}
		}

		public RefreshTransactionResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions)
			: base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			this.Succeeded?.Invoke(this);
		}

		protected override void Failure()
		{
			this.Failed?.Invoke(this);
		}

		protected override void Completion()
		{
			this.Completed?.Invoke(this);
		}
	}

	/// <summary>
	/// Task whose reply decodes to Protos.BuySquadSlotResponse, created only by BuySquadSlot.
	/// </summary>
	public sealed class BuySquadSlotResponseTask : TaskBase
	{
		private Protos.BuySquadSlotResponse result;

		private bool cached;

		public event Action<BuySquadSlotResponseTask> Succeeded;

		public event Action<BuySquadSlotResponseTask> Failed;

		public event Action<BuySquadSlotResponseTask> Completed;

		public Protos.BuySquadSlotResponse Result
		{
			get
			{
				if (!cached)
				{
					cached = true;
					MemoryStream memoryStream = new MemoryStream(base.ResultBytes);
					GameSerializer gameSerializer = new GameSerializer();
					result = (Protos.BuySquadSlotResponse)gameSerializer.Deserialize(memoryStream, null, typeof(Protos.BuySquadSlotResponse));
					memoryStream.Close();
				}
				return result;
			}
		}

		public BuySquadSlotResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions)
			: base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			this.Succeeded?.Invoke(this);
		}

		protected override void Failure()
		{
			this.Failed?.Invoke(this);
		}

		protected override void Completion()
		{
			this.Completed?.Invoke(this);
		}
	}

	/// <summary>
	/// Task whose reply decodes to Protos.ClaimDelayedPurchaseResponse, created only by
	/// ClaimDelayedPurchase.
	/// </summary>
	public sealed class ClaimDelayedPurchaseResponseTask : TaskBase
	{
		private Protos.ClaimDelayedPurchaseResponse result;

		private bool cached;

		public event Action<ClaimDelayedPurchaseResponseTask> Succeeded;

		public event Action<ClaimDelayedPurchaseResponseTask> Failed;

		public event Action<ClaimDelayedPurchaseResponseTask> Completed;

		public Protos.ClaimDelayedPurchaseResponse Result
		{
			get
			{
				if (!cached)
				{
					cached = true;
					MemoryStream memoryStream = new MemoryStream(base.ResultBytes);
					GameSerializer gameSerializer = new GameSerializer();
					result = (Protos.ClaimDelayedPurchaseResponse)gameSerializer.Deserialize(memoryStream, null, typeof(Protos.ClaimDelayedPurchaseResponse));
					memoryStream.Close();
				}
				return result;
			}
		}

		public ClaimDelayedPurchaseResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions)
			: base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			this.Succeeded?.Invoke(this);
		}

		protected override void Failure()
		{
			this.Failed?.Invoke(this);
		}

		protected override void Completion()
		{
			this.Completed?.Invoke(this);
		}
	}

	/// <summary>
	/// Task whose reply decodes to Protos.BuyPrestigeSlotResponse, created only by BuyPrestigeSlot.
	/// </summary>
	public sealed class BuyPrestigeSlotResponseTask : TaskBase
	{
		private Protos.BuyPrestigeSlotResponse result;

		private bool cached;

		public event Action<BuyPrestigeSlotResponseTask> Succeeded;

		public event Action<BuyPrestigeSlotResponseTask> Failed;

		public event Action<BuyPrestigeSlotResponseTask> Completed;

		public Protos.BuyPrestigeSlotResponse Result
		{
			get
			{
				if (!cached)
				{
					cached = true;
					MemoryStream memoryStream = new MemoryStream(base.ResultBytes);
					GameSerializer gameSerializer = new GameSerializer();
					result = (Protos.BuyPrestigeSlotResponse)gameSerializer.Deserialize(memoryStream, null, typeof(Protos.BuyPrestigeSlotResponse));
					memoryStream.Close();
				}
				return result;
			}
		}

		public BuyPrestigeSlotResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions)
			: base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			this.Succeeded?.Invoke(this);
		}

		protected override void Failure()
		{
			this.Failed?.Invoke(this);
		}

		protected override void Completion()
		{
			this.Completed?.Invoke(this);
		}
	}

	/// <summary>
	/// Task whose reply decodes to Protos.BuySquadPrestigeRuneResponse, created only by
	/// BuySquadPrestigeRune.
	/// </summary>
	public sealed class BuySquadPrestigeRuneResponseTask : TaskBase
	{
		private Protos.BuySquadPrestigeRuneResponse result;

		private bool cached;

		public event Action<BuySquadPrestigeRuneResponseTask> Succeeded;

		public event Action<BuySquadPrestigeRuneResponseTask> Failed;

		public event Action<BuySquadPrestigeRuneResponseTask> Completed;

		public Protos.BuySquadPrestigeRuneResponse Result
		{
			get
			{
				if (!cached)
				{
					cached = true;
					MemoryStream memoryStream = new MemoryStream(base.ResultBytes);
					GameSerializer gameSerializer = new GameSerializer();
					result = (Protos.BuySquadPrestigeRuneResponse)gameSerializer.Deserialize(memoryStream, null, typeof(Protos.BuySquadPrestigeRuneResponse));
					memoryStream.Close();
				}
				return result;
			}
		}

		public BuySquadPrestigeRuneResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions)
			: base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		protected override void Success()
		{
			this.Succeeded?.Invoke(this);
		}

		protected override void Failure()
		{
			this.Failed?.Invoke(this);
		}

		protected override void Completion()
		{
			this.Completed?.Invoke(this);
		}
	}

	/// <summary>
	/// Empty constructor; no method in this class needs an instance.
	/// </summary>
	public StoreRpc()
	{
	}

	/// <summary>
	/// Serializes the request right away, so any changes made to the request object after this call
	/// are not included in the payload.
	/// </summary>
	public static StoreResponseTask GetStore(Protos.StoreRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		// Writes the encoded request into an empty, growable MemoryStream.
		gameSerializer.Serialize(memoryStream, request);
		// ToArray copies exactly the bytes written so far, whatever the stream's current position,
		// into a new array owned by the task.
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// The service name "StoreRpc" and the method name string are passed to TaskBase as they
		// are; renaming either changes which remote method the task names.
		return new StoreResponseTask("StoreRpc", "GetStore", serializedPayload, serviceActions);
	}

	public static StoreTransactionResponseTask BuyItem(Protos.StoreTransactionRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		gameSerializer.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new StoreTransactionResponseTask("StoreRpc", "BuyItem", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Sends the same request type as RefreshEnergy and gets back the same task type; only the
	/// method name string "RefreshStamina" differs.
	/// </summary>
	public static RefreshTransactionResponseTask RefreshStamina(Protos.RefreshTransactionRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		gameSerializer.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new RefreshTransactionResponseTask("StoreRpc", "RefreshStamina", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Built exactly like RefreshStamina except for the method name "RefreshEnergy".
	/// </summary>
	public static RefreshTransactionResponseTask RefreshEnergy(Protos.RefreshTransactionRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		gameSerializer.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new RefreshTransactionResponseTask("StoreRpc", "RefreshEnergy", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Encodes a BuySquadSlotRequest and names the remote method "BuySquadSlot".
	/// </summary>
	public static BuySquadSlotResponseTask BuySquadSlot(Protos.BuySquadSlotRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		gameSerializer.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BuySquadSlotResponseTask("StoreRpc", "BuySquadSlot", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Takes the same StoreRequest type as GetStore but returns a StoreTransactionResponseTask, so
	/// its reply decodes as a transaction rather than a store listing.
	/// </summary>
	public static StoreTransactionResponseTask MakeMeRich(Protos.StoreRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		gameSerializer.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new StoreTransactionResponseTask("StoreRpc", "MakeMeRich", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Encodes a ClaimDelayedPurchaseRequest and returns a task whose Result is a
	/// ClaimDelayedPurchaseResponse.
	/// </summary>
	public static ClaimDelayedPurchaseResponseTask ClaimDelayedPurchase(Protos.ClaimDelayedPurchaseRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		gameSerializer.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new ClaimDelayedPurchaseResponseTask("StoreRpc", "ClaimDelayedPurchase", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Encodes a BuyPrestigeSlotRequest under the method name "BuyPrestigeSlot".
	/// </summary>
	public static BuyPrestigeSlotResponseTask BuyPrestigeSlot(Protos.BuyPrestigeSlotRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		gameSerializer.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BuyPrestigeSlotResponseTask("StoreRpc", "BuyPrestigeSlot", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Last factory; it follows the same serialize, copy, close and wrap steps as the others, using
	/// the method name "BuySquadPrestigeRune".
	/// </summary>
	public static BuySquadPrestigeRuneResponseTask BuySquadPrestigeRune(Protos.BuySquadPrestigeRuneRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		GameSerializer gameSerializer = new GameSerializer();
		gameSerializer.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new BuySquadPrestigeRuneResponseTask("StoreRpc", "BuySquadPrestigeRune", serializedPayload, serviceActions);
	}
}
