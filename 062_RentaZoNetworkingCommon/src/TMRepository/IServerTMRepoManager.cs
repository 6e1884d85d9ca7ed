/*
 * WCF contract to a TM repository server covering a connection check and version, integration
 * settings, and lookups of users, languages, query templates, their attributes and classification
 * values, and runnable queries. Every call returns its answer directly rather than a Guid.
 */
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.TMRepository
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://bridarix.com/rentazo/v1")]
    public interface IServerTMRepoManager
    {
        
        /// <summary>
        /// Returns nothing, so success is simply the call completing without a fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void PingRepoServer();
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Activator.Common.RentaZoVersion GetRepoVersion();
        
        [System.ServiceModel.OperationContractAttribute()]
        string GetRepositorySsid();
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.TMRepository.TMRepositoryIntegrationSettings GetConfiguration();
        
        [System.ServiceModel.OperationContractAttribute()]
        string GetRepoWebsiteBaseAddress();
        
        /// <summary>
        /// Takes the same settings type that GetConfiguration returns, so a read-modify-write round
        /// trip is possible.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void SetConfiguration(RentaZo.Networking.Common.TMRepository.TMRepositoryIntegrationSettings newTMRepoIntSettings);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.TMRepository.RepoUser[] ListUsersWithMatchingNames(string[] userNames);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.TMRepository.RepoLang[] ListLanguages();
        
        [System.ServiceModel.OperationContractAttribute()]
        string[] ListQueryTemplates();
        
        /// <summary>
        /// Takes a template name, such as one returned by ListQueryTemplates.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.TMRepository.TMQueryAttribute[] ListQueryTemplateAttributes(string templateName);
        
        /// <summary>
        /// Looks up by integer id, unlike the name-based template calls.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.TMRepository.TMQueryClassificationValue[] ListClassificationsOfAttribute(int id);
        
        /// <summary>
        /// Filters queries by a source and target language code pair.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.TMRepository.RepoQuery[] ListExecutableQueries(string sourceLangCode, string targetLangCode);
        
        [System.ServiceModel.OperationContractAttribute()]
        bool IsQueryNameAvailable(string queryNameToTry);

        /// <summary>
        /// Takes an attribute id and a text fragment, returning the same value type as
        /// ListClassificationsOfAttribute.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.TMRepository.TMQueryClassificationValue[] GetClassificationBasedOnPartialText(int attributeID, string part);
    }
}
