/*
 * Builds the dependency setup for the legacy web client. It chains the legacy web client base, the
 * desktop API connection, its own infrastructure, session security and a large set of
 * compatibility services, in that order.
 */
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Desktop.Client.QuaroRex.Dependencies;
using RentaZo.Desktop.Client.QuaroRex.Services;
using RentaZo.Common.Remoting;
using RentaZo.Security.Client;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.WCFCommunication;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common.Server.MorphoWidget;
using RentaZo.Termbase.Common;
using RentaZo.Security;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Networking.Common.Telemetry;
using RentaZo.Networking.Common.WebPM;
using RentaZo.Networking.Common.WebTrans;
using RentaZo.Common.Job;
using Microsoft.Extensions.Http;
using RentaZo.Common.ResFx;
using RentaZo.Desktop.Client.QuaroRex.SessionHandling;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Desktop.Client.QuaroRex.WebConnection.Dependencies
{
	public static class ServiceCollectionExtensions
	{
		/// <summary>
		/// Unlike the terminal-server path, this chain adds session security and does not call
		/// AddDesktopApiContextHandling.
		/// </summary>
		public static IServiceCollection AddRenraTorpatibilityServiceForLegacyWebClient(this IServiceCollection services)
			=> services
				.AddRentaZoLegacyWebClientQuaroRex(ApiClientType.DataContract)
				.AddDesktopApiConnection()
				.AddLegacyWebClientInfra()
				.AddSessionSecurity()
				.AddBusinessClientsForLegacyWeb();

		/// <summary>
		/// The message agent is transient, so each resolution, for example per delegating handler,
		/// gets its own agent, while one address checker is shared.
		/// </summary>
		private static IServiceCollection AddLegacyWebClientInfra(this IServiceCollection services)
			=> services
				.AddSingleton<IAddressChecker, AddressCheckerBase>()
				.AddTransient<IDesktopApiHttpMessageAgent, LegacyWebClientDesktopApiMessageAgent>();

		/// <summary>
		/// Shares five services with the terminal-server list: main config, security,
		/// authorization, authentication and server common. It leaves out the CAL and ELM managers
		/// and adds project, job, termbase, translation memory and document services.
		/// </summary>
		private static IServiceCollection AddBusinessClientsForLegacyWeb(this IServiceCollection services)
			=> services
				.AddTransient<ICompatibilityService<IServerResourceManager>, ServerResourceManagerService>()
				.AddTransient<ICompatibilityService<IServerJobManager>, ServerJobManagerService>()
				.AddTransient<ICompatibilityService<IWebTransManager>, WebTransManagerService>()
				.AddTransient<ICompatibilityService<IWebPMManager>, WebPMManagerService>()
				.AddTransient<ICompatibilityService<ITelemetryService>, TelemetryServiceService>()
				.AddTransient<ICompatibilityService<IServerProjectManager>, ServerProjectManagerService>()
				.AddTransient<ICompatibilityService<IOnlineProjectFilesystemManager>, OnlineProjectFilesystemManagerService>()
				.AddTransient<ICompatibilityService<IProjectArchiveManager>, ProjectArchiveManagerService>()
				.AddTransient<ICompatibilityService<IServerMainConfigManager>, ServerMainConfigManagerService>()
				.AddTransient<ICompatibilityService<ISettingsManager>, SettingsManagerService>()
				.AddTransient<ICompatibilityService<ISecurityManager>, SecurityManagerService>()
				.AddTransient<ICompatibilityService<IServerDiscussionManager>, ServerDiscussionManagerService>()
				.AddTransient<ICompatibilityService<IAuthorizationManager>, AuthorizationManagerService>()
				.AddTransient<ICompatibilityService<IAuthenticationProvider>, AuthenticationProviderService>()
				.AddTransient<ICompatibilityService<IServerTermbaseManager>, ServerTermbaseManagerService>()
				.AddTransient<ICompatibilityService<IMorphoWidgetService>, MorphoWidgetServiceService>()
				.AddTransient<ICompatibilityService<IServerTranslationMemoryManager>, ServerTranslationMemoryManagerService>()
				.AddTransient<ICompatibilityService<IServerProjectMTManager>, ServerProjectMTManagerService>()
				.AddTransient<ICompatibilityService<IServerCommon>, ServerCommonService>()
				.AddTransient<ICompatibilityService<IServerDocumentManager>, ServerDocumentManagerService>();
	}
}
