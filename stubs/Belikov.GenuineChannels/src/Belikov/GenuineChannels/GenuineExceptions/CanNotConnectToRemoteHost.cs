// Stand-in for Genuine Channels' CanNotConnectToRemoteHost exception (not served by any registry): the
// program's files catch it; the stand-in's gtcp channel throws it on every call.
using System;
using System.Runtime.Serialization;

namespace Belikov.GenuineChannels.GenuineExceptions
{
	/// <summary>Serializable, as the remoting proxy carries it back to the caller.</summary>
	[Serializable]
	public class CanNotConnectToRemoteHost : Exception
	{
		public CanNotConnectToRemoteHost(string message) : base(message)
		{
		}

		protected CanNotConnectToRemoteHost(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
