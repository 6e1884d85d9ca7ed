using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Controls
{
    /// <summary>
    /// The client's proxies to the server objects of a server URL, by the object's name (its contract's name without the "I"),
    /// through the security layer's remoting factory.
    /// </summary>
    public static class RemotingObjectFactory
    {
        private static readonly RentaZo.Security.Client.RemotingObjectFactory factory = new RentaZo.Security.Client.RemotingObjectFactory();

        private static T get<T>(string serverUrl, RemotingGuiBehavior guiBehavior)
        {
            return factory.GetRemoteObject<T>(serverUrl, typeof(T).Name.Substring(1), guiBehavior);
        }

        /// <summary>The server's greeting check, published as "Greetings" (128's HelloGatewayService), not under its contract's name (written from its caller, 120's app command handler).</summary>
        public static RentaZo.Networking.Common.Greetings.IHelloGatewayWcf GetGreetings(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => factory.GetRemoteObject<RentaZo.Networking.Common.Greetings.IHelloGatewayWcf>(serverUrl, "Greetings", guiBehavior);

        public static IAuthorizationManager GetAuthorizationManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => factory.GetAuthorizationManager(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.CAL.IRentaZoServerCALManager GetCALManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.CAL.IRentaZoServerCALManager>(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.ELMAdmin.IELMServer GetELMServer(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.ELMAdmin.IELMServer>(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.AsiaOnlineMT.IServerAsiaOnlineManager GetAsiaOnlineManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.AsiaOnlineMT.IServerAsiaOnlineManager>(serverUrl, guiBehavior);

        /// <summary>The server's work unit service (written from its caller, 160's AsiaOnlineConfigPage).</summary>
        public static RentaZo.Networking.Common.IServerWorkUnitManager GetWorkUnitManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.IServerWorkUnitManager>(serverUrl, guiBehavior);

        public static IServerProjectManager GetServerProjectManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerProjectManager>(serverUrl, guiBehavior);

        public static IServerDocumentManager GetServerDocumentManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerDocumentManager>(serverUrl, guiBehavior);

        public static IOnlineProjectFilesystemManager GetOnlineProjectFilesystemManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IOnlineProjectFilesystemManager>(serverUrl, guiBehavior);

        public static IServerLTManager GetServerLTManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerLTManager>(serverUrl, guiBehavior);

        /// <summary>The server's TM repository service (written from its caller, 136's AddTMToRepoClientJob).</summary>
        public static RentaZo.Networking.Common.TMRepository.IServerTMRepoManager GetServerTMRepoManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.TMRepository.IServerTMRepoManager>(serverUrl, guiBehavior);

        public static IServerTranslationMemoryManager GetServerTranslationMemoryManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerTranslationMemoryManager>(serverUrl, guiBehavior);

        public static IServerTranslationMemoryDirectEditManager GetServerTranslationMemoryManagerDE(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerTranslationMemoryDirectEditManager>(serverUrl, guiBehavior);

        public static IServerProjectMTManager GetServerMachineTranslationManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerProjectMTManager>(serverUrl, guiBehavior);

        public static IServerTermbaseManager GetServerTermbaseManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerTermbaseManager>(serverUrl, guiBehavior);

        public static IServerTermbaseImportManager GetServerTermbaseImportManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerTermbaseImportManager>(serverUrl, guiBehavior);

        public static IServerTermbaseExportManager GetServerTermbaseExportManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerTermbaseExportManager>(serverUrl, guiBehavior);

        public static RentaZo.Common.Job.IServerJobManager GetServerJobManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Common.Job.IServerJobManager>(serverUrl, guiBehavior);

        // The remoting factory (014) opens plain channels only: no callback channel is opened for the context yet.
        public static RentaZo.Common.Job.IServerJobManager GetServerJobManagerDuplex(string serverUrl, System.ServiceModel.InstanceContext callbackContext, RemotingGuiBehavior guiBehavior) => get<RentaZo.Common.Job.IServerJobManager>(serverUrl, guiBehavior);

        public static RentaZo.Common.ResFx.IServerResourceManager GetServerServerResourceManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Common.ResFx.IServerResourceManager>(serverUrl, guiBehavior);

        public static IServerTermbaseDirectEditManager GetServerTermbaseDirectEditManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<IServerTermbaseDirectEditManager>(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.Security.ISecurityManager GetSecurityManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.Security.ISecurityManager>(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.ServerConfig.IServerMainConfigManager GetServerMainConfigManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => factory.GetRemoteObject<RentaZo.Networking.Common.ServerConfig.IServerMainConfigManager>(serverUrl, RentaZo.Security.Client.RemotingObjectFactory.ServerConfigManagerServerObjectName, guiBehavior);

        public static RentaZo.Networking.Common.CustomerPortal.ICustomerPortalConfigManager GetCustomerPortalConfigManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.CustomerPortal.ICustomerPortalConfigManager>(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.Sso.ISsoManager GetSsoManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.Sso.ISsoManager>(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.ServerConfig.ResourceAuditLog.IServerConfigResourceAuditLogManager GetServerResourceAuditLogManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.ServerConfig.ResourceAuditLog.IServerConfigResourceAuditLogManager>(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.Discussion.IServerDiscussionManager GetDiscussionManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.Discussion.IServerDiscussionManager>(serverUrl, guiBehavior);

        public static RentaZo.Networking.Common.InCountryReview.IIcrConfigProvider GetIcrConfigProvider(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Networking.Common.InCountryReview.IIcrConfigProvider>(serverUrl, guiBehavior);

        public static RentaZo.Muse.Common.Server.IServerMuseManager GetServerMuseManager(string serverUrl, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default) => get<RentaZo.Muse.Common.Server.IServerMuseManager>(serverUrl, guiBehavior);
    }
}
