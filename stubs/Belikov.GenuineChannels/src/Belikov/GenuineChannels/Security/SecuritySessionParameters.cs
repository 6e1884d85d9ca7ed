// Stand-in for Genuine Channels' SecuritySessionParameters (not served by any registry): only the members
// the program's files call.
using System;

namespace Belikov.GenuineChannels.Security
{
	/// <summary>The security context that calls go out under, with their timeout.</summary>
	public class SecuritySessionParameters
	{
		public SecuritySessionParameters(string name, SecuritySessionAttributes attributes, TimeSpan timeout)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
