// Stand-in for Genuine Channels' SecuritySessionServices (not served by any registry): only the member
// the program's files call, and the thread's current context that SecurityContextKeeper sets.
using System;
using System.Threading;

namespace Belikov.GenuineChannels.Security
{
	public static class SecuritySessionServices
	{
		/// <summary>The context calls go out under when no other is set.</summary>
		public static readonly SecuritySessionParameters DefaultContext =
			new SecuritySessionParameters("DefaultContext", SecuritySessionAttributes.None, Timeout.InfiniteTimeSpan);

		/// <summary>The context set for the calls of this thread; null for the default.</summary>
		[ThreadStatic]
		internal static SecuritySessionParameters Current;
	}
}
