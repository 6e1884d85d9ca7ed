using System;

namespace RentaZo
{
	/// <summary>
	/// Thrown when waiting for a lock (or for a resource another thread is loading) timed out.
	/// </summary>
	[Serializable]
	public class LockWaitTimeoutException : Exception
	{
		public LockWaitTimeoutException()
		{
		}

		protected LockWaitTimeoutException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
