/*
 * WCF contract for browsing and fetching files in server project filesystems, with most calls
 * naming the filesystem by a ProjectFilesystemId and entries by FilesystemEntryId. Single-folder
 * listing, deletion, byte reads and the list of filesystems answer directly in the reply.
 * Recursive listing, zipping, search and folder size only start work and return a Guid, so their
 * results are not part of that reply.
 */
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
    /// <summary>
    /// Shares the service namespace with the other RentaZo contracts.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://bridarix.com/rentazo/v1")]
    [System.ServiceModel.ServiceKnownTypeAttribute("GetKnownTypes", typeof(RentaZo.Common.KnownTypeProvider<IOnlineProjectFilesystemManager>))]
    public interface IOnlineProjectFilesystemManager
    {
        
        /// <summary>
        /// Returns one folder's contents in the reply, shaped by the options; the recursive variant
        /// below takes the same arguments but returns only a Guid.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        FileSystemContents ListProjectFilesystemFolder(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ListProjectFilesystemOptions listRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginListProjectFilesystemRecursive(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ListProjectFilesystemOptions listRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        void TryDeleteFromProjectFilesystem(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId[] filesFolders);
        
        /// <summary>
        /// Reads the part of a file at offset, sized by amount, and reports the whole file size
        /// through fileSize, which WCF carries back in the reply, so a caller can step offset until
        /// it reaches fileSize; for example, a 5000-byte file read with amount 2000 needs offsets
        /// 0, 2000 and 4000.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        byte[] GetProjectFilesystemFileBytes(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId fileId, long offset, int amount, out long fileSize);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginProjectFilesystemZipContents(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId[] filesFolders);
        
        /// <summary>
        /// Unlike the call above, covers several filesystems in one request, each array element
        /// describing content to zip.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginProjectFilesystemsZipContents(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemZipContent[] contentToZip);

        [System.ServiceModel.OperationContractAttribute()]
        RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemsList ListProjectFilesystems();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginSearchProjectFilesystem(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.SearchOptions options);
        
        /// <summary>
        /// Folder size is started as background work and returns a Guid, unlike the direct folder
        /// listing.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        System.Guid BeginGetProjectFilesystemFolderSize(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.ProjectFilesystemId filesystemid, RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.FilesystemEntryId folder);
    }
}
