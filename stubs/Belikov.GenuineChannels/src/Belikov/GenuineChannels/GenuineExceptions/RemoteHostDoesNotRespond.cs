// Stand-in for Genuine Channels' RemoteHostDoesNotRespond exception (not served by any registry): the program's
// files only catch it.
using System;

namespace Belikov.GenuineChannels.GenuineExceptions
{
	public class RemoteHostDoesNotRespond : Exception
	{
	}
}
