/*
 * WCF contract for project-management views: list projects by filter, get a problems overview, and
 * fetch one project's details, template values or heavy resources by its Guid.
 */
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils.WCF;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.WebPM
{
    /// <summary>
    /// Here the known-type provider is parameterised with this contract itself.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://bridarix.com/rentazo/v1")]
    [System.ServiceModel.ServiceKnownTypeAttribute("GetKnownTypes", typeof(RentaZo.Common.KnownTypeProvider<IWebPMManager>))]
    public interface IWebPMManager
    {
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebPM.ProjectInfo[] ListProjects(RentaZo.Networking.Common.ServerProject.ServerProjectListFilter filter);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebPM.ProblemsOverview GetProblemsOverview(RentaZo.Networking.Common.WebPM.ProblemsOverviewRequest req);
        
        /// <summary>
        /// Details, template values and heavy resources are three separate calls keyed by the same
        /// project Guid, so a caller fetches only the part it needs.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebPM.ProjectDetails GetProjectDetails(System.Guid projectGuid);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer GetProjectSpecificValuesForOverviewHtml(System.Guid projectGuid);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.WebPM.ProjectHeavyResources GetProjectHeavyResources(System.Guid projectGuid);
    }
}
