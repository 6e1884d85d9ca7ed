/*
 * WCF service contract for project archives: listing, restoring and archiving only start work and
 * return a Guid, deletion returns nothing, and the archive-candidate query answers directly.
 */
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
    /// <summary>
    /// WCF calls the static GetKnownTypes method of the named provider type for extra types the
    /// serializer must accept.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://bridarix.com/rentazo/v1")]
    [System.ServiceModel.ServiceKnownTypeAttribute("GetKnownTypes", typeof(RentaZo.Common.KnownTypeProvider<RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.IOnlineProjectFilesystemManager>))]
    public interface IProjectArchiveManager
    {
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginListArchivesRecursive();
        
        /// <summary>
        /// No per-file outcome comes back, so the reply cannot show which names were removed.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void TryDeleteArchives(string[] fileNames);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginRestoreArchive(RentaZo.Networking.Common.ServerProject.ArchiveProject.RestoreProjectArchiveSettings settings);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginArchiveProject(RentaZo.Networking.Common.ServerProject.ArchiveProject.ArchiveProjectSettings settings);
        
        /// <summary>
        /// Takes a batch of project Guids and returns one result object for the whole array.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.ServerProject.ArchiveProject.ProjectsToBeArchivedInfo GetProjectsToBeArchivedInfo(System.Guid[] projects);
    }
}
