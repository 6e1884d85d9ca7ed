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
		All = UnauthorizedClients | Login | MiroNexClient,
		RentaZoApplicationUI = 8,
		MiroNexService = 16,
		UiLessClient = 32,
		/// <summary>Any client may call the method without a session.</summary>
		AnonymMethodFlag = 64,
		/// <summary>The method is part of the login itself, so it runs before a session exists.</summary>
		LoginMethodFlag = 128
	}
}
