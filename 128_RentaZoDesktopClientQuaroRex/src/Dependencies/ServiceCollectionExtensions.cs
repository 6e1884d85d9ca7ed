/*
 * Registers the desktop client's services in a Microsoft.Extensions.DependencyInjection container.
 * These are the HTTP-based API client in one of three serialization formats, the session-security
 * and connection services around it, and the compatibility services for the server contracts. The
 * gateway entry point registers every compatibility service under the non-generic
 * ICompatibilityService, while the desktop entry point builds the whole stack with the
 * DataContract client and registers each compatibility service under ICompatibilityService of its
 * contract interface. Each API client is a named IHttpClientFactory client: its base address comes
 * from DesktopApiConfig, its primary handler carries the certificate callback, and its extra
 * handlers are all registered DesktopApiDelegatingHandler services. The methods only add
 * registrations, apart from the protobuf model setup and a few instances created up front.
 */
using RentaZo.Common.Activation;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Desktop.Client.QuaroRex.Services;
using RentaZo.Desktop.Client.QuaroRex.SessionHandling;
using RentaZo.HttpApiClient;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Licensing.Common;
using RentaZo.Muse.Common.Server;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.AsiaOnlineMT;
using RentaZo.Networking.Common.CAL;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.Forum;
using RentaZo.Networking.Common.Greetings;
using RentaZo.Networking.Common.InCountryReview;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerConfig.ResourceAuditLog;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Networking.Common.Sso;
using RentaZo.Networking.Common.Telemetry;
using RentaZo.Networking.Common.TMRepository;
using RentaZo.Networking.Common.WebPM;
using RentaZo.Networking.Common.WebTrans;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.Server.Api.Desktop.Model;
using RentaZo.Server.Api.Desktop.Model.Infrastructure;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.MorphoWidget;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Desktop.Client.QuaroRex.Dependencies
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds several implementations against the same non-generic ICompatibilityService, so a
        /// consumer that resolves IEnumerable&lt;ICompatibilityService&gt; gets all of them in
        /// registration order, while a single resolution returns only the last one added.
        /// </summary>
        public static IServiceCollection AddRenraTorpatibilityServiceForGateway(this IServiceCollection services)
        {
            // Registered by type, so the container picks the HelloGatewayService constructor
            // itself, unlike the desktop path, which builds it through a factory with an extra
            // argument.
            services.AddTransient<ICompatibilityService, HelloGatewayService>();
            services.AddTransient<ICompatibilityService, ServerDocumentManagerService>();
            return services
                .GENERATED_RenraTorpatibilityServiceForGateway();
        }

        /// <summary>
        /// The chained steps only add descriptors, so their order matters only where the same
        /// service type is registered twice; the API client format is fixed to DataContract here.
        /// </summary>
        public static IServiceCollection AddRenraTorpatibilityServiceForDesktop(this IServiceCollection services)
        {
            services
                .AddRentaZoDesktopClientQuaroRex(ApiClientType.DataContract)
                .AddDesktopApiConnection()
                .AddDesktopClientInfra()
                .AddBusinessClients()
                .AddDesktopApiContextHandling();

            return services;
        }

        internal static IServiceCollection AddDesktopApiContextHandling(this IServiceCollection services)
        {
            // One awaiter instance is shared by every compatibility service that asks for it,
            // including the HelloGatewayService built in AddBusinessClients.
            services.AddSingleton<ICompatibilityServiceAwaiter, CompatibilityServiceThreadUiScopeAwaiter>();

            return services;
        }

        /// <summary>
        /// Prepares the API client for <see cref="AuthenticationProviderService"/> when wanted
        /// </summary>
        public static IServiceCollection AddRentaZoDesktopClientQuaroRex(this IServiceCollection services, ApiClientType clientType)
        {
            // TimeProvider is registered so GetCertificateValidator can read the current time
            // through the container; when several TimeProvider registrations exist, a single
            // resolution takes the last one.
            services.AddSingleton(TimeProvider.System);
            // Throws NotSupportedException during registration for an ApiClientType value outside
            // Json, Protobuf and DataContract.
            services.AddApiClient(clientType);
            // Session security supplies the DesktopApiDelegatingHandler that
            // ConfigureAdditionalHttpMessageHandlers places into the HTTP pipeline, so the API
            // client expects this step to run as well.
            services.AddSessionSecurity();

            return services;
        }

        /// <summary>
        /// Prepares the API client for the legacy util application
        /// </summary>
        public static IServiceCollection AddRentaZoLegacyWebClientQuaroRex(this IServiceCollection services, ApiClientType clientType)
        {
            // Same client setup as AddRentaZoDesktopClientQuaroRex but without AddSessionSecurity,
            // so no DesktopApiDelegatingHandler is registered and the extra handler list stays
            // empty unless one is added elsewhere.
            services.AddSingleton(TimeProvider.System);
            return services.AddApiClient(clientType);
        }

        internal static IServiceCollection AddDesktopApiConnection(this IServiceCollection services)
        {
            services.AddSingleton<ServerDesktopApiDiscoverer>(); // The implementation instance will be hold in singleton
            // The two interface registrations forward to the concrete singleton, so
            // IServerDesktopApiDiscoverer and IServerAnonymCapabilityCache resolve to one shared
            // instance and any state it caches is seen through both.
            services.AddSingleton<IServerDesktopApiDiscoverer>(sp => sp.GetRequiredService<ServerDesktopApiDiscoverer>());
            services.AddSingleton<IServerAnonymCapabilityCache>(sp => sp.GetRequiredService<ServerDesktopApiDiscoverer>());
            services.AddSingleton<IDesktopApiConnector, DesktopApiConnector>();

            return services;
        }

        internal static IServiceCollection AddSessionSecurity(this IServiceCollection services)
        {
            // Keyed registrations are not returned by a plain IAnonymCallsCache resolution; each
            // is reached only through its AnonymCallsCacheStrategy key, for example
            // GetRequiredKeyedService with AnonymCallsCacheStrategy.Fixed.
            services.AddKeyedSingleton<IAnonymCallsCache, FixedAnonymCallsCache>(AnonymCallsCacheStrategy.Fixed);
            services.AddKeyedSingleton<IAnonymCallsCache, DiscoveryBasedAnonymCallsCache>(AnonymCallsCacheStrategy.DiscoveryBased);
            services.AddKeyedSingleton<IAnonymCallsCache, AttributeBasedAnonymCallsCache>(AnonymCallsCacheStrategy.AttributeBased);
            services.AddSingleton<IAnonymCallsCacheSelector, AnonymCallsCacheSelector>();
            services.AddTransient<IMethodAuthProvider, MethodAuthProvider>();
            // Transient because IHttpClientFactory builds a new handler pipeline per handler
            // lifetime, and a DelegatingHandler instance cannot be chained into a second pipeline
            // once its inner handler is set.
            services.AddTransient<DesktopApiDelegatingHandler, DesktopApiClientDelegatingHandler>();

            return services;
        }

        /// <summary>
        /// Configures the http client like the base address and the accepted content type
        /// </summary>
        internal static void ConfigureHttpClientJson(IServiceProvider provider, HttpClient httpClient)
        {
            // Sets the base address first; the Accept header below is independent of it.
            ConfigureHttpClient(provider, httpClient);

            // Clearing first leaves exactly one Accept value, so the server sees a single media
            // type and answers in the format this client deserializes.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
        }

        /// <summary>
        /// Configures the http client like the base address and the accepted content type
        /// </summary>
        internal static void ConfigureHttpClientProto(IServiceProvider provider, HttpClient httpClient)
        {
            ConfigureHttpClient(provider, httpClient);

            // Protobuf variant: same base address handling, only the accepted media type differs.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Add("Accept", "application/x-protobuf");
        }

        /// <summary>
        /// Configures the http client like the base address and the accepted content type
        /// </summary>
        internal static void ConfigureHttpClientDataContract(IServiceProvider provider, HttpClient httpClient)
        {
            ConfigureHttpClient(provider, httpClient);

            // DataContract variant: the XML media type matches the DataContract serializer used by
            // DesktopApiDataContractClient.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Add("Accept", "application/xml");
        }

        /// <summary>
        /// Runs each time the factory builds a pipeline, resolving all registered
        /// DesktopApiDelegatingHandler services; handlers earlier in the list sit further from the
        /// network, and with none registered the list stays empty and requests go straight to the
        /// primary handler.
        /// </summary>
        internal static void ConfigureAdditionalHttpMessageHandlers(IList<DelegatingHandler> list, IServiceProvider provider)
        {
            foreach (var handler in provider.GetRequiredService<IEnumerable<DesktopApiDelegatingHandler>>())
            {
                list.Add(handler);
            }
        }

        internal static IServiceCollection AddDesktopClientInfra(this IServiceCollection services)
        {
            services.AddSingleton<IAddressChecker, ClientAddressChecker>();
            services.AddTransient<IDesktopApiClientSessionManager, DesktopApiClientSessionManager>();
            services.AddTransient<IDesktopApiHttpMessageAgent, ClientDesktopApiMessageAgent>();
            services.AddSingleton<IProductVersionProvider, ActivationHandlerProductVersionProvider>();
            return services;
        }

        /// <summary>
        /// Registers each compatibility service under the generic interface of its contract, so a
        /// consumer resolves exactly the implementation for the contract it needs instead of a
        /// list.
        /// </summary>
        private static IServiceCollection AddBusinessClients(this IServiceCollection services)
        {
            services
                // Common services
                .AddTransient<ICompatibilityService<IHelloGatewayWcf>>(sp => new HelloGatewayService(
                    sp.GetRequiredService<ILogger<HelloGatewayService>>(),
                    sp.GetRequiredService<IApiClient>(),
                    sp.GetRequiredService<ICompatibilityServiceAwaiter>(),
                    true
                    ))
                .AddTransient<ICompatibilityService<IServerDocumentManager>, ServerDocumentManagerService>()

                // Generation specific services instances
                .GENERATED_RenraTorpatibilityServiceForDesktop();

            return services;
        }

        /// <summary>
        /// Each branch registers a differently named HTTP client and a different IApiClient
        /// implementation; calling this more than once with different types leaves the last
        /// IApiClient as the one a single resolution returns.
        /// </summary>
        private static IServiceCollection AddApiClient(this IServiceCollection services, ApiClientType clientType) => clientType switch
        {
            ApiClientType.Json => services.AddJsonApiClient(),
            ApiClientType.Protobuf => services.AddProtoApiClient(),
            ApiClientType.DataContract => services.AddDataContractClient(),

            _ => throw new NotSupportedException("Not supported API client type.")
        };

        private static IServiceCollection AddJsonApiClient(this IServiceCollection services)
        {
            // The name keys the configuration to the client created through IHttpClientFactory
            // under that name; ConfigureHttpClientJson runs for each client created, and
            // GetCertificateValidator runs each time a new primary handler is built.
            services.AddHttpClient("DesktopJsonApi", ConfigureHttpClientJson)
                .ConfigurePrimaryHttpMessageHandler(GetCertificateValidator)
                .ConfigureAdditionalHttpMessageHandlers(ConfigureAdditionalHttpMessageHandlers);

            // Transient, so each consumer gets a fresh DesktopApiJsonClient.
            services.AddTransient<IApiClient, DesktopApiJsonClient>();
            return services;
        }

        private static IServiceCollection AddProtoApiClient(this IServiceCollection services)
        {
            // Same pipeline shape as the JSON client, with the protobuf Accept header.
            services.AddHttpClient("DesktopProtoApi", ConfigureHttpClientProto)
                .ConfigurePrimaryHttpMessageHandler(GetCertificateValidator)
                .ConfigureAdditionalHttpMessageHandlers(ConfigureAdditionalHttpMessageHandlers);

            services.AddTransient<IApiClient, DesktopApiProtoClient>();
            // Runs at registration time and changes the process-wide default protobuf model, so it
            // takes effect each time AddProtoApiClient is called, whether or not the provider is
            // ever built.
            ProtoBufExtensions.RegisterRuntimeModels(ProtoBuf.Meta.RuntimeTypeModel.Default);
            return services;
        }

        private static IServiceCollection AddDataContractClient(this IServiceCollection services)
        {
            // Same pipeline shape as the JSON client, with the XML Accept header.
            services.AddHttpClient("DesktopDataContractApi", ConfigureHttpClientDataContract)
                .ConfigurePrimaryHttpMessageHandler(GetCertificateValidator)
                .ConfigureAdditionalHttpMessageHandlers(ConfigureAdditionalHttpMessageHandlers);

            // Both providers are created up front and handed to the container as ready instances,
            // so every consumer shares them and the container disposes of neither.
            services.AddSingleton<IKnownTypesProvider>(new KnownTypesProvider());
            services.AddSingleton<ISerializationSurrogateProvider>(new DesktopApiSerializationSurrogateProvider());
            services.AddTransient<IApiClient, DesktopApiDataContractClient>();
            return services;
        }

        /// <summary>
        /// DesktopApiConfig is optional here: GetService returns null when it is not registered,
        /// the base address then stays unset, and relative request URIs fail when sent.
        /// </summary>
        private static void ConfigureHttpClient(IServiceProvider provider, HttpClient httpClient)
        {
            var config = provider.GetService<DesktopApiConfig>();

            if (config != null)
            {
                // Read when each client is created, so a registration that yields a different
                // DesktopApiConfig on a later resolution changes the base address of clients
                // created afterwards.
                httpClient.BaseAddress = config.BaseAddressUri;
            }
        }

        /// <summary>
        /// Dependencies are resolved once per handler build; GetRequiredService throws if
        /// IApiClientConnectionConfiguration or TimeProvider is missing, so those registrations are
        /// needed before the first request.
        /// </summary>
        private static HttpMessageHandler GetCertificateValidator(IServiceProvider provider)
        {
            var config = provider.GetRequiredService<IApiClientConnectionConfiguration>();
            var timeProvider = provider.GetRequiredService<TimeProvider>();

            var validator = new HttpClientHandler();
            validator.ServerCertificateCustomValidationCallback =
                (_, certificate, _, errors) =>
                {
                    // The flag is read on each TLS handshake rather than when the handler is
                    // built, so the callback follows whatever value the configuration object holds
                    // at that moment.
                    if (config.AcceptOnlyTrustedCertForApiClient)
                    {
                        // Accepts only a certificate with no policy errors at all; for example, a
                        // name mismatch sets RemoteCertificateNameMismatch and the connection is
                        // refused.
                        return errors == SslPolicyErrors.None;
                    }

                    var now = timeProvider.GetLocalNow();
                    return certificate.NotBefore < now && certificate.NotAfter >= now;

                };

            return validator;
        }

        #region GENERATED_CODE

        /// <summary>
        /// Every implementation is added against the same non-generic ICompatibilityService, so the
        /// gateway sees them only as one enumerable set, alongside the two added in
        /// AddRenraTorpatibilityServiceForGateway.
        /// </summary>
        private static IServiceCollection GENERATED_RenraTorpatibilityServiceForGateway(this IServiceCollection services) => services
            .AddTransient<ICompatibilityService, ServerTranslationMemoryDirectEditManagerService>()
            .AddTransient<ICompatibilityService, ServerTranslationMemoryManagerService>()
            .AddTransient<ICompatibilityService, MorphoWidgetServiceService>()
            .AddTransient<ICompatibilityService, ServerTermbaseManagerService>()
            .AddTransient<ICompatibilityService, ServerTermbaseImportManagerService>()
            .AddTransient<ICompatibilityService, ServerTermbaseExportManagerService>()
            .AddTransient<ICompatibilityService, ServerTermbaseDirectEditManagerService>()
            .AddTransient<ICompatibilityService, AuthenticationProviderService>()
            .AddTransient<ICompatibilityService, AuthorizationManagerService>()
            .AddTransient<ICompatibilityService, ServerCorpusManagerService>()
            .AddTransient<ICompatibilityService, ServerAsiaOnlineManagerService>()
            .AddTransient<ICompatibilityService, RentaZoServerCALManagerService>()
            .AddTransient<ICompatibilityService, CustomerPortalConfigManagerService>()
            .AddTransient<ICompatibilityService, ServerDiscussionManagerService>()
            .AddTransient<ICompatibilityService, ELMServerService>()
            .AddTransient<ICompatibilityService, ForumServerService>()
            .AddTransient<ICompatibilityService, SecurityManagerService>()
            .AddTransient<ICompatibilityService, IcrConfigProviderService>()
            .AddTransient<ICompatibilityService, ServerConfigResourceAuditLogManagerService>()
            .AddTransient<ICompatibilityService, SettingsManagerService>()
            .AddTransient<ICompatibilityService, ServerMainConfigManagerService>()
            .AddTransient<ICompatibilityService, ProjectArchiveManagerService>()
            .AddTransient<ICompatibilityService, OnlineProjectFilesystemManagerService>()
            .AddTransient<ICompatibilityService, ServerProjectMTManagerService>()
            .AddTransient<ICompatibilityService, ServerProjectManagerService>()
            .AddTransient<ICompatibilityService, SsoManagerService>()
            .AddTransient<ICompatibilityService, TelemetryServiceService>()
            .AddTransient<ICompatibilityService, ServerTMRepoManagerService>()
            .AddTransient<ICompatibilityService, WebPMManagerService>()
            .AddTransient<ICompatibilityService, WebTransManagerService>()
            .AddTransient<ICompatibilityService, ServerWorkUnitManagerService>()
            .AddTransient<ICompatibilityService, ServerMuseManagerService>()
            .AddTransient<ICompatibilityService, ServerCALManagerService>()
            .AddTransient<ICompatibilityService, ServerCommonService>()
            .AddTransient<ICompatibilityService, ServerJobManagerService>()
            .AddTransient<ICompatibilityService, ServerResourceManagerService>();

        /// <summary>
        /// Each implementation is bound to the generic interface of its contract, so every contract
        /// maps to one implementation; some contracts are written with full namespaces in the type
        /// arguments.
        /// </summary>
        private static IServiceCollection GENERATED_RenraTorpatibilityServiceForDesktop(this IServiceCollection services) => services
            .AddTransient<ICompatibilityService<RentaZo.TranslationMemory.Common.IServerTranslationMemoryDirectEditManager>, ServerTranslationMemoryDirectEditManagerService>()
            .AddTransient<ICompatibilityService<RentaZo.TranslationMemory.Common.IServerTranslationMemoryManager>, ServerTranslationMemoryManagerService>()
            .AddTransient<ICompatibilityService<IMorphoWidgetService>, MorphoWidgetServiceService>()
            .AddTransient<ICompatibilityService<IServerTermbaseManager>, ServerTermbaseManagerService>()
            .AddTransient<ICompatibilityService<IServerTermbaseImportManager>, ServerTermbaseImportManagerService>()
            .AddTransient<ICompatibilityService<IServerTermbaseExportManager>, ServerTermbaseExportManagerService>()
            .AddTransient<ICompatibilityService<IServerTermbaseDirectEditManager>, ServerTermbaseDirectEditManagerService>()
            .AddTransient<ICompatibilityService<IAuthenticationProvider>, AuthenticationProviderService>()
            .AddTransient<ICompatibilityService<IAuthorizationManager>, AuthorizationManagerService>()
            .AddTransient<ICompatibilityService<IServerCorpusManager>, ServerCorpusManagerService>()
            .AddTransient<ICompatibilityService<IServerAsiaOnlineManager>, ServerAsiaOnlineManagerService>()
            .AddTransient<ICompatibilityService<IRentaZoServerCALManager>, RentaZoServerCALManagerService>()
            .AddTransient<ICompatibilityService<ICustomerPortalConfigManager>, CustomerPortalConfigManagerService>()
            .AddTransient<ICompatibilityService<IServerDiscussionManager>, ServerDiscussionManagerService>()
            .AddTransient<ICompatibilityService<IELMServer>, ELMServerService>()
            .AddTransient<ICompatibilityService<IForumServer>, ForumServerService>()
            .AddTransient<ICompatibilityService<ISecurityManager>, SecurityManagerService>()
            .AddTransient<ICompatibilityService<IIcrConfigProvider>, IcrConfigProviderService>()
            .AddTransient<ICompatibilityService<IServerConfigResourceAuditLogManager>, ServerConfigResourceAuditLogManagerService>()
            .AddTransient<ICompatibilityService<ISettingsManager>, SettingsManagerService>()
            .AddTransient<ICompatibilityService<IServerMainConfigManager>, ServerMainConfigManagerService>()
            .AddTransient<ICompatibilityService<IProjectArchiveManager>, ProjectArchiveManagerService>()
            .AddTransient<ICompatibilityService<IOnlineProjectFilesystemManager>, OnlineProjectFilesystemManagerService>()
            .AddTransient<ICompatibilityService<IServerProjectMTManager>, ServerProjectMTManagerService>()
            .AddTransient<ICompatibilityService<IServerProjectManager>, ServerProjectManagerService>()
            .AddTransient<ICompatibilityService<ISsoManager>, SsoManagerService>()
            .AddTransient<ICompatibilityService<ITelemetryService>, TelemetryServiceService>()
            .AddTransient<ICompatibilityService<IServerTMRepoManager>, ServerTMRepoManagerService>()
            .AddTransient<ICompatibilityService<IWebPMManager>, WebPMManagerService>()
            .AddTransient<ICompatibilityService<IWebTransManager>, WebTransManagerService>()
            .AddTransient<ICompatibilityService<IServerWorkUnitManager>, ServerWorkUnitManagerService>()
            .AddTransient<ICompatibilityService<IServerMuseManager>, ServerMuseManagerService>()
            .AddTransient<ICompatibilityService<IServerCALManager>, ServerCALManagerService>()
            .AddTransient<ICompatibilityService<RentaZo.Common.WCFCommunication.IServerCommon>, ServerCommonService>()
            .AddTransient<ICompatibilityService<RentaZo.Common.Job.IServerJobManager>, ServerJobManagerService>()
            .AddTransient<ICompatibilityService<RentaZo.Common.ResFx.IServerResourceManager>, ServerResourceManagerService>();

        #endregion
    }
}
