// Stand-in for Genuine Channels' SecurityContextKeeper (not served by any registry): only the members
// the program's files call.
using System;

namespace Belikov.GenuineChannels.Security
{
	/// <summary>Sets the thread's security context until disposed, then restores the one before.</summary>
	public class SecurityContextKeeper : IDisposable
	{
		private readonly SecuritySessionParameters previous;

		public SecurityContextKeeper(SecuritySessionParameters parameters)
		{
			previous = SecuritySessionServices.Current;
			SecuritySessionServices.Current = parameters;
		}

		public void Dispose()
		{
			SecuritySessionServices.Current = previous;
		}
	}
}
