/*
 * Exposes the TM repository manager contract to the desktop client by turning each contract call
 * into a synchronous POST to an HTTP route under one fixed prefix. Each method builds its path
 * from apiUrl plus a kebab-case form of its own name, passes that name as the last argument, and
 * returns whatever the typed post yields. Single arguments are posted as the body directly.
 * ListExecutableQueries and GetClassificationBasedOnPartialText first pack their two arguments
 * into a request object. The class has no fields of its own beyond the constant prefix, so any
 * state lives in the base class.
 */
using System;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Common.WCFCommunication.Compatibility;
using Box = Bridarix.Utils.WCF.Server.ContractWithAddress;
using RentaZo.Networking.Common.TMRepository;
using RentaZo.Activator.Common;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerTMRepoManagerService : CompatibilityServiceBase, IServerTMRepoManager, ICompatibilityService<IServerTMRepoManager>
    {
        /// <summary>
        /// Route prefix for every call in this class. Changing it moves all endpoints at once, so
        /// it has to match the server's routes for this contract.
        /// </summary>
        private const string apiUrl = "server-t-m-repo-manager";

        /// <summary>
        /// Passes null as the list of dependent compatibility services, whereas the
        /// server-to-server manager service passes its login provider in that position.
        /// </summary>
        public ServerTMRepoManagerService(ILogger<ServerTMRepoManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter)
        : base (logger, client, awaiter, null)
        {
        }

        /// <summary>
        /// Returns null, so no WCF contract-with-address is offered for this service, and calls
        /// reach the server only through the HTTP routes below.
        /// </summary>
        public override Box ContractWithAddress { get { return null; } }
        /// <summary>
        /// Anyone resolving ICompatibilityService&lt;IServerTMRepoManager&gt; gets this same object
        /// back as the contract implementation.
        /// </summary>
        public IServerTMRepoManager Service { get { return this; } }
        public override Type GetServiceContractType() { return typeof(IServerTMRepoManager); }

        public void PingRepoServer()
        {
            // Paths split the method name at every capital into lower-case words joined by
            // hyphens, so PingRepoServer becomes ping-repo-server. The string must match the
            // server route exactly.
            PostSync($"{apiUrl}/ping-repo-server", "PingRepoServer");
        }

        public RentaZo.Activator.Common.RentaZoVersion GetRepoVersion()
        {
            return PostSync<RentaZo.Activator.Common.RentaZoVersion>($"{apiUrl}/get-repo-version", "GetRepoVersion");
        }

        public string GetRepositorySsid()
        {
            return PostSync<string>($"{apiUrl}/get-repository-ssid", "GetRepositorySsid");
        }

        public RentaZo.Networking.Common.TMRepository.TMRepositoryIntegrationSettings GetConfiguration()
        {
            return PostSync<RentaZo.Networking.Common.TMRepository.TMRepositoryIntegrationSettings>($"{apiUrl}/get-configuration", "GetConfiguration");
        }

        public string GetRepoWebsiteBaseAddress()
        {
            return PostSync<string>($"{apiUrl}/get-repo-website-base-address", "GetRepoWebsiteBaseAddress");
        }

        public void SetConfiguration(RentaZo.Networking.Common.TMRepository.TMRepositoryIntegrationSettings newTMRepoIntSettings)
        {
            // The single-type PostSyncWith overload posts the settings as the body and reads no
            // result back.
            PostSyncWith<RentaZo.Networking.Common.TMRepository.TMRepositoryIntegrationSettings>($"{apiUrl}/set-configuration", newTMRepoIntSettings, "SetConfiguration");
        }

        public RentaZo.Networking.Common.TMRepository.RepoUser[] ListUsersWithMatchingNames(string[] userNames)
        {
            return PostSyncWith<string[], RentaZo.Networking.Common.TMRepository.RepoUser[]>($"{apiUrl}/list-users-with-matching-names", userNames, "ListUsersWithMatchingNames");
        }

        public RentaZo.Networking.Common.TMRepository.RepoLang[] ListLanguages()
        {
            return PostSync<RentaZo.Networking.Common.TMRepository.RepoLang[]>($"{apiUrl}/list-languages", "ListLanguages");
        }

        public string[] ListQueryTemplates()
        {
            return PostSync<string[]>($"{apiUrl}/list-query-templates", "ListQueryTemplates");
        }

        public RentaZo.Networking.Common.TMRepository.TMQueryAttribute[] ListQueryTemplateAttributes(string templateName)
        {
            return PostSyncWith<string, RentaZo.Networking.Common.TMRepository.TMQueryAttribute[]>($"{apiUrl}/list-query-template-attributes", templateName, "ListQueryTemplateAttributes");
        }

        public RentaZo.Networking.Common.TMRepository.TMQueryClassificationValue[] ListClassificationsOfAttribute(int id)
        {
            // The int id goes straight into the body with no wrapper, just as the string and
            // string-array arguments do in the calls above.
            return PostSyncWith<int, RentaZo.Networking.Common.TMRepository.TMQueryClassificationValue[]>($"{apiUrl}/list-classifications-of-attribute", id, "ListClassificationsOfAttribute");
        }

        public RentaZo.Networking.Common.TMRepository.RepoQuery[] ListExecutableQueries(string sourceLangCode, string targetLangCode)
        {
            // Both language codes are wrapped in one request object because each call posts a
            // single body.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.TMRepository.ListExecutableQueries_REQUEST, RentaZo.Networking.Common.TMRepository.RepoQuery[]>($"{apiUrl}/list-executable-queries", new RentaZo.Server.Api.Desktop.Model.Networking.Common.TMRepository.ListExecutableQueries_REQUEST(sourceLangCode, targetLangCode), "ListExecutableQueries");
        }

        public bool IsQueryNameAvailable(string queryNameToTry)
        {
            return PostSyncWith<string, bool>($"{apiUrl}/is-query-name-available", queryNameToTry, "IsQueryNameAvailable");
        }

        public RentaZo.Networking.Common.TMRepository.TMQueryClassificationValue[] GetClassificationBasedOnPartialText(int attributeID, string part)
        {
            // The attribute id and the partial text are wrapped together in the same way, and the
            // route keeps the full method name in kebab case.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.Networking.Common.TMRepository.GetClassificationBasedOnPartialText_REQUEST, RentaZo.Networking.Common.TMRepository.TMQueryClassificationValue[]>($"{apiUrl}/get-classification-based-on-partial-text", new RentaZo.Server.Api.Desktop.Model.Networking.Common.TMRepository.GetClassificationBasedOnPartialText_REQUEST(attributeID, part), "GetClassificationBasedOnPartialText");
        }
    }
}
