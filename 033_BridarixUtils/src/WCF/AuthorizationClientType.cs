using System;

namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// The kinds of client a service method may serve without a login; values combine as flags.
	/// </summary>
	[Flags]
	public enum AuthorizationClientType
	{
		UnauthorizedClients = 1,
		Login = 2,
		MiroNexClient = 4,
		All = UnauthorizedClients | Login | MiroNexClient
	}
}
