/*
 * Registers the dependency-injection services for a server-to-server connection: an API client
 * chosen by serialization format, a compatibility awaiter, the desktop API connection, session
 * infrastructure, session security and two business compatibility services. The public entry point
 * calls the private helpers, and each adds to the same collection and returns it for chaining.
 * Every API client variant builds a named HttpClient whose primary handler is a
 * CertificateHttpClientHandler, and reuses the shared configuration callbacks from the general
 * Dependencies extensions.
 */
using System;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Security.Model;
using RentaZo.Server.Api.Desktop.Model.Infrastructure;
using RentaZo.Desktop.Client.QuaroRex.Dependencies;

namespace RentaZo.Desktop.Client.QuaroRex.ServerToServerConnection.Dependencies
{
	public static class ServiceCollectionExtensions
	{
		/// <summary>
		/// Passes DataContract as the client type, so only the DataContract branch of the switch
		/// runs from here.
		/// </summary>
		public static IServiceCollection AddRenraTorpatibilityServiceForServerToServer(this IServiceCollection services)
		{
			services.AddApiClientForServerToServer(ApiClientType.DataContract);
			services.AddDesktopApiContextHandling();
			services.AddDesktopApiConnection();
			services.AddServerToServerInfra();
			services.AddSessionSecurity();
			services.AddBusinessClientsForServerToServer();

			return services;
		}

		private static IServiceCollection AddDesktopApiContextHandling(this IServiceCollection services)
		{
			// Registered as a singleton, so every resolution from this container shares one
			// awaiter instance.
			return services.AddSingleton<RentaZo.Common.WCFCommunication.Compatibility.ICompatibilityServiceAwaiter, CompatibilityServiceTaskAwaiter>();
		}

		private static IServiceCollection AddServerToServerInfra(this IServiceCollection services)
		{
			// The session manager and message agent are transient, so each resolution gets a new
			// instance. The address checker and version provider are singletons shared across the
			// container.
			services.AddTransient<IDesktopApiServerToServerSessionManager, DesktopApiServerToServerSessionManager>()
					.AddTransient<RentaZo.Desktop.Client.QuaroRex.SessionHandling.IDesktopApiHttpMessageAgent, ServerToServerDesktopApiMessageAgent>()
					.AddSingleton<RentaZo.Common.WCFCommunication.Compatibility.IAddressChecker, AddressCheckerBase>()
					.AddSingleton<IProductVersionProvider, ActivationHandlerProductVersionProvider>();
			return services;
		}

		private static IServiceCollection AddApiClientForServerToServer(this IServiceCollection services, ApiClientType clientType)
		{
			// Maps each supported enum value to its registration helper. Any other value, such as
			// an integer cast to the enum, throws NotSupportedException while services are being
			// registered, before anything is resolved.
			return clientType switch
			{
				ApiClientType.Json => services.AddJsonApiClientForServerToServer(),
				ApiClientType.Protobuf => services.AddProtoApiClientForServerToServer(),
				ApiClientType.DataContract => services.AddDataContractForServerToServer(),
				_ => throw new NotSupportedException("Not supported API client type."),
			};
		}

		private static IServiceCollection AddJsonApiClientForServerToServer(this IServiceCollection services)
		{
			// The string names the client configuration, and each format helper uses its own name.
			services.AddHttpClient("DesktopJsonApi", RentaZo.Desktop.Client.QuaroRex.Dependencies.ServiceCollectionExtensions.ConfigureHttpClientJson)
					.ConfigurePrimaryHttpMessageHandler((sp) =>
					{
						// The lambda runs whenever the HTTP client factory creates a handler.
						// IServerToServerContextProvider must be registered by then, or
						// GetRequiredService throws InvalidOperationException.
						return new CertificateHttpClientHandler(sp.GetRequiredService<IServerToServerContextProvider>());
					})
					.ConfigureAdditionalHttpMessageHandlers(RentaZo.Desktop.Client.QuaroRex.Dependencies.ServiceCollectionExtensions.ConfigureAdditionalHttpMessageHandlers);
			services.AddTransient<IApiClient, DesktopApiJsonClient>();
			return services;
		}

		private static IServiceCollection AddProtoApiClientForServerToServer(this IServiceCollection services)
		{
			services.AddHttpClient("DesktopProtoApi", RentaZo.Desktop.Client.QuaroRex.Dependencies.ServiceCollectionExtensions.ConfigureHttpClientProto)
					.ConfigurePrimaryHttpMessageHandler((sp) =>
					{
						return new CertificateHttpClientHandler(sp.GetRequiredService<IServerToServerContextProvider>());
					})
					.ConfigureAdditionalHttpMessageHandlers(RentaZo.Desktop.Client.QuaroRex.Dependencies.ServiceCollectionExtensions.ConfigureAdditionalHttpMessageHandlers);
			services.AddTransient<IApiClient, DesktopApiProtoClient>();
			return services;
		}

		private static IServiceCollection AddDataContractForServerToServer(this IServiceCollection services)
		{
			services.AddHttpClient("DesktopDataContractApi", RentaZo.Desktop.Client.QuaroRex.Dependencies.ServiceCollectionExtensions.ConfigureHttpClientDataContract)
					.ConfigurePrimaryHttpMessageHandler((sp) =>
					{
						return new CertificateHttpClientHandler(sp.GetRequiredService<IServerToServerContextProvider>());
					})
					.ConfigureAdditionalHttpMessageHandlers(RentaZo.Desktop.Client.QuaroRex.Dependencies.ServiceCollectionExtensions.ConfigureAdditionalHttpMessageHandlers);
			// Both providers are registered as pre-built instances, so the container returns these
			// same objects on every resolution and never constructs new ones.
			services.AddSingleton<IKnownTypesProvider>(new KnownTypesProvider());
			services.AddSingleton<System.Runtime.Serialization.ISerializationSurrogateProvider>(new DesktopApiSerializationSurrogateProvider());
			// The branch chosen in the switch decides which IApiClient implementation is
			// registered.
			services.AddTransient<IApiClient, DesktopApiDataContractClient>();
			return services;
		}

		private static IServiceCollection AddBusinessClientsForServerToServer(this IServiceCollection services)
		{
			// Both business clients are exposed through the generic ICompatibilityService wrapper.
			// The interface they wrap serves as the key, and each resolution creates a new
			// instance.
			services.AddTransient<RentaZo.Common.WCFCommunication.Compatibility.ICompatibilityService<RentaZo.Security.IServerToServerConnectionLoginProvider>, RentaZo.Desktop.Client.QuaroRex.Services.ServerToServerConnectionLoginProviderService>()
					.AddTransient<RentaZo.Common.WCFCommunication.Compatibility.ICompatibilityService<RentaZo.Networking.Common.ServerConnection.IServerToServerConnectionManager>, RentaZo.Desktop.Client.QuaroRex.Services.ServerToServerConnectionManagerService>();

			return services;
		}
	}
}
