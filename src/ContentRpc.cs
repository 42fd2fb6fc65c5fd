/*
 * Wraps the single metadata call: GetMetadata encodes a MetadataRequest and returns a
 * MetadataResponseTask tagged "ContentRpc" and "GetMetadata". That task's Result decodes
 * MetadataResponse from ResultBytes once and caches it.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.IO;
using Protos;

public sealed class ContentRpc
{
	public static ContentRpc.MetadataResponseTask GetMetadata(Protos.MetadataRequest request, ServiceActions serviceActions)
	{
		MemoryStream memoryStream = new MemoryStream();
		ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
		runtimeTypeModel.Serialize(memoryStream, request);
		byte[] serializedPayload = memoryStream.ToArray();
		memoryStream.Close();
		// The payload is a copy taken at call time, so the request can be reused or changed
		// afterwards without affecting this task.
		return new ContentRpc.MetadataResponseTask("ContentRpc", "GetMetadata", serializedPayload, serviceActions);
	}

	public sealed class MetadataResponseTask : TaskBase
	{
		private Protos.MetadataResponse result;
		private bool cached = false;

		public Protos.MetadataResponse Result
		{
			get
			{
				if (this.cached)
				{
					return this.result;
				}
				// Set before decoding, so if the decode throws, later reads return null instead of
				// retrying.
				this.cached = true;
				MemoryStream memoryStream = new MemoryStream(this.ResultBytes);
				ProtoBuf.Meta.TypeModel runtimeTypeModel = new GameSerializer();
				this.result = (Protos.MetadataResponse)runtimeTypeModel.Deserialize(memoryStream, null, typeof(Protos.MetadataResponse));
				memoryStream.Close();
				return this.result;
			}
		}

		public event Action<ContentRpc.MetadataResponseTask> Succeeded;

		public event Action<ContentRpc.MetadataResponseTask> Failed;

		public event Action<ContentRpc.MetadataResponseTask> Completed;

		public MetadataResponseTask(string serviceName, string methodName, byte[] serializedPayload, ServiceActions serviceActions) : base(serviceName, methodName, serializedPayload, serviceActions)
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
		/// Raises Completed with this task; with no subscribers nothing happens.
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
