/*
 * Serializes a Burstly request into bytes with GameSerializer and wraps them in a task addressed
 * to service "BurstlyRpc", method "TrackBurstlyEvent". The task turns its response bytes into a
 * BurstlyResponse on the first read of Result. It exposes Succeeded, Failed and Completed events,
 * which its overrides of the TaskBase hooks raise.
 */
using Protos;
using ProtoBuf;
using System.IO;

public sealed class BurstlyRpc
{
	public static BurstlyResponseTask TrackBurstlyEvent(BurstlyRequest request)
	{
		MemoryStream stream = new MemoryStream();
		GameSerializer ser = new GameSerializer();
		ser.Serialize(stream, request);
		byte[] result = stream.ToArray();
		stream.Close();
		return new BurstlyResponseTask("BurstlyRpc", "TrackBurstlyEvent", result);
	}

	public sealed class BurstlyResponseTask : TaskBase
	{
		private BurstlyResponse result;
		private bool cached = false;

		public event System.Action<BurstlyResponseTask> Succeeded;
		public event System.Action<BurstlyResponseTask> Failed;
		public event System.Action<BurstlyResponseTask> Completed;

		public BurstlyResponse Result 
		{ 
			get 
			{
				// Deserialized from ResultBytes on the first access only; later reads return the
				// stored object.
				if (!cached)
				{
					cached = true;
					MemoryStream stream = new MemoryStream(this.ResultBytes);
	                GameSerializer ser = new GameSerializer();
	                result = (BurstlyResponse)ser.Deserialize(stream, null, typeof(BurstlyResponse));
	                stream.Close();
				}
				return this.result; 
			}
		}

		public BurstlyResponseTask(string serviceName, string methodName, byte[] serializedPayload) 
			: base(serviceName, methodName, serializedPayload) { }

		protected override void Success()
		{
			// Raises only when a handler is attached; Failure and Completion follow the same
			// pattern.
			if (Succeeded == null)
				return;

			Succeeded(this);
		}

		protected override void Failure()
		{
			if (Failed == null)
				return;

			Failed(this);
		}

		protected override void Completion()
		{
			if (Completed == null)
				return;

			Completed(this);
		}
	}
}
