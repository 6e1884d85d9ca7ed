/*
 * Builds the dependency setup for a terminal-server connection. It chains the data-contract client
 * base, the desktop API connection, desktop client infrastructure, a small set of business clients
 * and context handling, in that order.
 */
using RentaZo.Desktop.Client.QuaroRex.Dependencies;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Common.WCFCommunication;
using RentaZo.Security.Client;
using RentaZo.Security;
using RentaZo.Desktop.Client.QuaroRex.Services;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.Telemetry;
using RentaZo.Networking.Common.WebPM;
using RentaZo.Networking.Common.WebTrans;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common.Server.MorphoWidget;
using RentaZo.Termbase.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.CAL;

namespace RentaZo.Desktop.Client.QuaroRex.TerminalServerConnection.Dependencies
{
	public static class ServiceCollectionExtensions
	{
		/// <summary>
		/// Order matters where two steps register the same service type: resolving a single
		/// instance returns the last registration.
		/// </summary>
		public static IServiceCollection AddRenraTorpatibilityServiceForTerminalServer(this IServiceCollection services)
			=> services
				.AddRentaZoDesktopClientQuaroRex(ApiClientType.DataContract)
				.AddDesktopApiConnection()
				.AddDesktopClientInfra()
				.AddBusinessClients()
				.AddDesktopApiContextHandling();

		/// <summary>
		/// Transient wrappers yield a new instance per resolution, while the remoting object
		/// factory and server key provider are shared for the container's lifetime. These are the
		/// only business clients this path registers.
		/// </summary>
		private static IServiceCollection AddBusinessClients(this IServiceCollection services)
			=> services
				.AddTransient<ICompatibilityService<IServerMainConfigManager>, ServerMainConfigManagerService>()
				.AddTransient<ICompatibilityService<ISecurityManager>, SecurityManagerService>()
				.AddTransient<ICompatibilityService<IAuthorizationManager>, AuthorizationManagerService>()
				.AddTransient<ICompatibilityService<IAuthenticationProvider>, AuthenticationProviderService>()
				.AddTransient<ICompatibilityService<IServerCommon>, ServerCommonService>()
				.AddTransient<ICompatibilityService<IServerCALManager>, ServerCALManagerService>()
				.AddTransient<ICompatibilityService<IELMServer>, ELMServerService>()
				.AddTransient<ICompatibilityService<IRentaZoServerCALManager>, RentaZoServerCALManagerService>()
				.AddSingleton<IRemotingObjectFactory, RemotingObjectFactory>()
				.AddSingleton<IServerKeyProvider, RentaZo.Security.Client.WCF.WcfServerKeyProvider>();
	}
}
