// Stand-in for Genuine Channels' ClientDidNotReconnectWithinTimeOut exception (not served by any registry): the program's
// files only catch it.
using System;

namespace Belikov.GenuineChannels.GenuineExceptions
{
	public class ClientDidNotReconnectWithinTimeOut : Exception
	{
	}
}
