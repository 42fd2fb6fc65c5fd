/*
 * Wraps each authentication call in a task object: a static method encodes its protobuf request
 * with a fresh GameSerializer, then passes the bytes, the service name "AuthRpc", a method-name
 * string and the caller's ServiceActions to a nested TaskBase subclass. Each nested task pairs one
 * response type with a lazily decoded Result property and three events, which its Success, Failure
 * and Completion overrides raise with the task itself. Code here only reads ResultBytes and never
 * sets it, so a handler should read Result only once the task holds its reply bytes, such as from
 * inside one of those events.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.IO;
using Protos;

/// <summary>
/// Has no instance members; every static method follows the same encode-then-wrap steps, and the
/// two strings handed to each task are written out literally, so renaming a C# method leaves the
/// string it passes unchanged.
/// </summary>
public sealed class AuthRpc
{
	/// <summary>
	/// Encodes the request and returns a new, separate task per call; the payload is fixed here, so
	/// changing the request object afterwards has no effect on the returned task.
	/// </summary>
	public static AuthRpc.AuthGoogleResponseTask DoAuthGoogle(AuthGoogleRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		// Each call builds its own serializer instance, so no TypeModel object is shared between
		// calls.
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		// ToArray returns a copy of exactly the bytes written, so the array is independent of the
		// stream and stays usable after the Close below.
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// The method-name string equals the C# method name here and in every other factory method
		// of this class; for example DoLogout pairs the string "DoLogout" with
		// AuthLogoutResponseTask.
		return new AuthRpc.AuthGoogleResponseTask("AuthRpc", "DoAuthGoogle", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Same steps as DoAuthGoogle, encoding an AuthGameCenterRequest and returning a task that
	/// decodes AuthGameCenterResponse.
	/// </summary>
	public static AuthRpc.AuthGameCenterResponseTask DoAuthGameCenter(AuthGameCenterRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AuthRpc.AuthGameCenterResponseTask("AuthRpc", "DoAuthGameCenter", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Same steps for AuthFacebookRequest; the resulting task decodes AuthFacebookResponse.
	/// </summary>
	public static AuthRpc.AuthFacebookResponseTask DoAuthFacebook(AuthFacebookRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AuthRpc.AuthFacebookResponseTask("AuthRpc", "DoAuthFacebook", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Same steps for AuthGuestRequest, returning a task typed for AuthGuestResponse.
	/// </summary>
	public static AuthRpc.AuthGuestResponseTask DoAuthGuest(AuthGuestRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AuthRpc.AuthGuestResponseTask("AuthRpc", "DoAuthGuest", serializedPayload, serviceActions);
	}

	/// <summary>
	/// The C# name DoLogout differs from the Auth-prefixed request and response types, but the
	/// string passed on is "DoLogout", matching the method.
	/// </summary>
	public static AuthRpc.AuthLogoutResponseTask DoLogout(AuthLogoutRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AuthRpc.AuthLogoutResponseTask("AuthRpc", "DoLogout", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Same steps for LinkFacebookRequest; the task decodes LinkFacebookResponse.
	/// </summary>
	public static AuthRpc.LinkFacebookResponseTask LinkFacebook(LinkFacebookRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AuthRpc.LinkFacebookResponseTask("AuthRpc", "LinkFacebook", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Same steps for ClaimFacebookLinkIncentiveRequest; its task decodes
	/// ClaimFacebookLinkIncentiveResponse.
	/// </summary>
	public static AuthRpc.ClaimFacebookLinkIncentiveResponseTask ClaimFacebookLinkIncentive(ClaimFacebookLinkIncentiveRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		return new AuthRpc.ClaimFacebookLinkIncentiveResponseTask("AuthRpc", "ClaimFacebookLinkIncentive", serializedPayload, serviceActions);
	}

	/// <summary>
	/// Task returned only by DoAuthGoogle; it decodes ResultBytes as AuthGoogleResponse on the
	/// first read of Result and hands itself to every event handler, so handlers reach the reply
	/// through Result.
	/// </summary>
	public sealed class AuthGoogleResponseTask : TaskBase
	{
		private Protos.AuthGoogleResponse result;
		/// <summary>
		/// Set at the start of the first Result read and never cleared, so ResultBytes is decoded
		/// at most once per task.
		/// </summary>
		private bool cached = false;

		/// <summary>
		/// The first read decodes and stores the reply; every later read returns that same object,
		/// so changes a caller makes to it are seen by all later readers. Because cached is set
		/// before decoding, a first read that throws leaves result null, and later reads return
		/// null instead of trying again. One such case is a null ResultBytes, which the
		/// MemoryStream constructor rejects.
		/// </summary>
		public Protos.AuthGoogleResponse Result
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
				// Passing null as the existing value asks the model for a new AuthGoogleResponse
				// instead of merging into an object; the type argument and the cast name the same
				// class.
				this.result = (Protos.AuthGoogleResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.AuthGoogleResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AuthRpc.AuthGoogleResponseTask> Succeeded;

		public event Action<AuthRpc.AuthGoogleResponseTask> Failed;

		/// <summary>
		/// Its handlers get the same task instance as the Succeeded or Failed handlers; the order
		/// in which the three overrides run is not set in this class.
		/// </summary>
		public event Action<AuthRpc.AuthGoogleResponseTask> Completed;

		public AuthGoogleResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
		{
		}

		/// <summary>
		/// Raises Succeeded with this task; with no subscribers it does nothing.
		/// </summary>
		protected override void Success()
		{
			if (this.Succeeded != null)
			{
				this.Succeeded(this);
			}
		}

		/// <summary>
		/// Raises Failed the same way; a Failed handler that reads Result still triggers decoding
		/// of whatever ResultBytes holds.
		/// </summary>
		protected override void Failure()
		{
			if (this.Failed != null)
			{
				this.Failed(this);
			}
		}

		/// <summary>
		/// Raises Completed; like the other two overrides it holds no state, so calling it twice
		/// raises the event twice.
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
	/// Same pattern as AuthGoogleResponseTask but decoding AuthGameCenterResponse; each task has
	/// its own cached flag and result, so decoded replies are never shared between tasks.
	/// </summary>
	public sealed class AuthGameCenterResponseTask : TaskBase
	{
		private Protos.AuthGameCenterResponse result;
		private bool cached = false;

		public Protos.AuthGameCenterResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				// Set before decoding, so a decode that throws is not retried on the next read.
				this.cached = true;
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				this.result = (Protos.AuthGameCenterResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.AuthGameCenterResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AuthRpc.AuthGameCenterResponseTask> Succeeded;

		public event Action<AuthRpc.AuthGameCenterResponseTask> Failed;

		public event Action<AuthRpc.AuthGameCenterResponseTask> Completed;

		public AuthGameCenterResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for DoAuthFacebook; decodes AuthFacebookResponse with the same one-time, cached Result.
	/// </summary>
	public sealed class AuthFacebookResponseTask : TaskBase
	{
		private Protos.AuthFacebookResponse result;
		private bool cached = false;

		public Protos.AuthFacebookResponse Result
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
				this.result = (Protos.AuthFacebookResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.AuthFacebookResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AuthRpc.AuthFacebookResponseTask> Succeeded;

		public event Action<AuthRpc.AuthFacebookResponseTask> Failed;

		public event Action<AuthRpc.AuthFacebookResponseTask> Completed;

		public AuthFacebookResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for DoAuthGuest; decodes AuthGuestResponse and raises events exactly as the other auth
	/// tasks do.
	/// </summary>
	public sealed class AuthGuestResponseTask : TaskBase
	{
		private Protos.AuthGuestResponse result;
		private bool cached = false;

		public Protos.AuthGuestResponse Result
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
				this.result = (Protos.AuthGuestResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.AuthGuestResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AuthRpc.AuthGuestResponseTask> Succeeded;

		public event Action<AuthRpc.AuthGuestResponseTask> Failed;

		public event Action<AuthRpc.AuthGuestResponseTask> Completed;

		public AuthGuestResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for DoLogout; its Result is an AuthLogoutResponse decoded on first read.
	/// </summary>
	public sealed class AuthLogoutResponseTask : TaskBase
	{
		private Protos.AuthLogoutResponse result;
		private bool cached = false;

		public Protos.AuthLogoutResponse Result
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
				this.result = (Protos.AuthLogoutResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.AuthLogoutResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AuthRpc.AuthLogoutResponseTask> Succeeded;

		public event Action<AuthRpc.AuthLogoutResponseTask> Failed;

		public event Action<AuthRpc.AuthLogoutResponseTask> Completed;

		public AuthLogoutResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for LinkFacebook; decodes LinkFacebookResponse once and caches it.
	/// </summary>
	public sealed class LinkFacebookResponseTask : TaskBase
	{
		private Protos.LinkFacebookResponse result;
		private bool cached = false;

		public Protos.LinkFacebookResponse Result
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
				this.result = (Protos.LinkFacebookResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.LinkFacebookResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AuthRpc.LinkFacebookResponseTask> Succeeded;

		public event Action<AuthRpc.LinkFacebookResponseTask> Failed;

		public event Action<AuthRpc.LinkFacebookResponseTask> Completed;

		public LinkFacebookResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
	/// Task for ClaimFacebookLinkIncentive; decodes ClaimFacebookLinkIncentiveResponse on the first
	/// Result read.
	/// </summary>
	public sealed class ClaimFacebookLinkIncentiveResponseTask : TaskBase
	{
		private Protos.ClaimFacebookLinkIncentiveResponse result;
		private bool cached = false;

		public Protos.ClaimFacebookLinkIncentiveResponse Result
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
				this.result = (Protos.ClaimFacebookLinkIncentiveResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.ClaimFacebookLinkIncentiveResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<AuthRpc.ClaimFacebookLinkIncentiveResponseTask> Succeeded;

		public event Action<AuthRpc.ClaimFacebookLinkIncentiveResponseTask> Failed;

		public event Action<AuthRpc.ClaimFacebookLinkIncentiveResponseTask> Completed;

		public ClaimFacebookLinkIncentiveResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
		/// As in every task here, Completed is raised only when a handler is attached; an
		/// unsubscribed task ignores the call.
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
