/*
 * Implements IWebPMManager on the client by turning each interface method into one call to the
 * base PostSyncWith helper. Each call passes a route under the web-p-m-manager prefix, the request
 * value and the method's name taken from nameof. The class returns itself as the Service of
 * ICompatibilityService and reports IWebPMManager as its contract type.
 */
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.WebPM;
using Microsoft.Extensions.Logging;
using System;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class WebPMManagerService : CompatibilityServiceBase, IWebPMManager, ICompatibilityService<IWebPMManager>
    {
        /// <summary>
        /// This is the shared route prefix. Each endpoint appends a kebab-case form of its method
        /// name, so ListProjects posts to web-p-m-manager/list-projects.
        /// </summary>
        private const string apiUrl = "web-p-m-manager";

        public WebPMManagerService(ILogger<WebPMManagerService> logger
            , IApiClient client
            , ICompatibilityServiceAwaiter awaiter
            )
            : base(logger, client, awaiter)
        {
        }

        /// <summary>
        /// No contract address is given, while GetServiceContractType still names the interface.
        /// </summary>
        public override Bridarix.Utils.WCF.Server.ContractWithAddress ContractWithAddress => null;

        public IWebPMManager Service => this;

        public override Type GetServiceContractType() => typeof(IWebPMManager);

        public ProjectInfo[] ListProjects(ServerProjectListFilter filter)
            => PostSyncWith<ServerProjectListFilter, ProjectInfo[]>($"{apiUrl}/list-projects", filter, nameof(ListProjects));

        public ProblemsOverview GetProblemsOverview(ProblemsOverviewRequest req)
            => PostSyncWith<ProblemsOverviewRequest, ProblemsOverview>($"{apiUrl}/get-problems-overview", req, nameof(GetProblemsOverview));

        /// <summary>
        /// For this call and the two that follow, the bare project Guid is the whole request value,
        /// with no wrapper object.
        /// </summary>
        public ProjectDetails GetProjectDetails(Guid projectGuid)
            => PostSyncWith<Guid, ProjectDetails>($"{apiUrl}/get-project-details", projectGuid, nameof(GetProjectDetails));

        public RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer GetProjectSpecificValuesForOverviewHtml(Guid projectGuid)
            => PostSyncWith<Guid, RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer>($"{apiUrl}/get-project-specific-values-for-overview-html", projectGuid, nameof(GetProjectSpecificValuesForOverviewHtml));

        public ProjectHeavyResources GetProjectHeavyResources(Guid projectGuid)
            => PostSyncWith<Guid, ProjectHeavyResources>($"{apiUrl}/get-project-heavy-resources", projectGuid, nameof(GetProjectHeavyResources));            
    }
}
