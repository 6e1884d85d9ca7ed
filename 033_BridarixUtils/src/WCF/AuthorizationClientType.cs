using System;

namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// The kinds of client a service method may serve without a login; values combine as flags.
	/// </summary>
	[Flags]
	public enum AuthorizationClientType
	{
		/// <summary>Includes the desktop client: it gets its CAL before login (IServerCALManager).</summary>
		UnauthorizedClients = 1 | rentaZo,
		Login = 2,
		MiroNexClient = 4,
		All = UnauthorizedClients | Login | MiroNexClient,
		RentaZoApplicationUI = 8,
		MiroNexService = 16,
		UiLessClient = 32,
		/// <summary>Any client may call the method without a session (IServerCommon.Ping): every client's flag is set.</summary>
		AnonymMethodFlag = Any,
		/// <summary>The method is part of the login itself, so it runs before a session exists (IServerCommon.GetServerLoginInfo, which every client's login calls): every client's flag is set.</summary>
		LoginMethodFlag = Any,
		/// <summary>The desktop client, the program's UI (IAuthenticationProvider marks its login methods RentaZoApplicationUI); its anonymous set also depends on the deployment mode (MethodAuthHelper.GetAnonymMethodsForMqClient).</summary>
		rentaZo = RentaZoApplicationUI,
		/// <summary>The same client: the inspector inserters send MqClient (and DravolioWebClient) where MethodAuthHelper expects rentaZo.</summary>
		MqClient = rentaZo,
		DravolioWebClient = rentaZo,
		Web = 512,
		MQBenchmark = 1024,
		Server2ServerConnection = 2048,
		/// <summary>The same client: the server-to-server login provider marks its methods ServerClient for the Server2ServerConnection policy.</summary>
		ServerClient = Server2ServerConnection,
		QuaroRexToServer = 4096,
		WebServer = 8192,
		/// <summary>The client portal's web client (014's older WcfClientHelper.InitForCP, RentaZo.Security.Client.WCF.Legacy): a value of its own.</summary>
		CP = 16384,
		/// <summary>Every client type.</summary>
		Any = ~0
	}
}
