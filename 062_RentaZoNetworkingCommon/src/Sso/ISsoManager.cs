/*
 * WCF contract for single sign-on: reading and writing the config, probing the domain and machine
 * environment, listing directory groups and choosing which groups to synchronise. Forced
 * synchronisation is only started and returns a Guid.
 */
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using Bridarix.Utils.DirectoryServices;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.Sso
{
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://bridarix.com/rentazo/v1")]
    public interface ISsoManager
    {
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.Sso.SsoConfig GetSsoConfig();
        
        [System.ServiceModel.OperationContractAttribute()]
        void SetSsoConfig(RentaZo.Networking.Common.Sso.SsoConfig config);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.Sso.ServerSsoInfo GetServerSsoInfo();
        
        /// <summary>
        /// Domain calls and the SAM calls below are separate, so a caller can check IsSamAvailable
        /// before relying on ListSamGroups.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        Bridarix.Utils.DirectoryServices.DomainInfo[] ListAvailableDomains();
        
        [System.ServiceModel.OperationContractAttribute()]
        bool IsSamAvailable();
        
        [System.ServiceModel.OperationContractAttribute()]
        Bridarix.Utils.DirectoryServices.MachineInfo GetMachineInfo();
        
        [System.ServiceModel.OperationContractAttribute()]
        Bridarix.Utils.DirectoryServices.GroupInfo[] ListAdGroups(string domainName);
        
        [System.ServiceModel.OperationContractAttribute()]
        Bridarix.Utils.DirectoryServices.GroupInfo[] ListSamGroups();
        
        /// <summary>
        /// Sends the whole group array in one call; ListSsoSyncGroups returns the same type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void SetSsoSyncGroups(RentaZo.Networking.Common.Sso.SsoGroupInfo[] syncGroups);
        
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.Sso.SsoGroupInfo[] ListSsoSyncGroups();
        
        /// <summary>
        /// Returns only a Guid, so the synchronisation's outcome is not in the reply.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginForcedSynchronization();
    }
}
