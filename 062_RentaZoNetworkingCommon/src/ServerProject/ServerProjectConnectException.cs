using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// The server of a server project (or of a local copy) could not be reached; the cause is the
	/// inner exception. Callers tell this failure from others by its type (a local copy's delivery
	/// stops on it, while other sync errors let the delivery go on with the local data).
	/// </summary>
	[Serializable]
	public class ServerProjectConnectException : Exception
	{
		public ServerProjectConnectException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected ServerProjectConnectException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
