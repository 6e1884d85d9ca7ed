// Stand-in for Genuine Channels' ServerDidNotReply exception (not served by any registry): the program's
// files only catch it.
using System;

namespace Belikov.GenuineChannels.GenuineExceptions
{
	public class ServerDidNotReply : Exception
	{
	}
}
