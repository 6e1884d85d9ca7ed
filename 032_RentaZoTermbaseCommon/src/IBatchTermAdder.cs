/*
 * Declares a disposable contract for adding, reading and updating termbase entries and for running
 * file-based offline and synchronization exchanges. Global info, custom metadata and metadata
 * definitions are exposed as read-only properties, each paired with an Update method.
 */
using System;

namespace RentaZo.Termbase.Common
{
    public interface IBatchTermAdder : IDisposable
    {        
        /// <summary>
        /// These three properties have no setters, so replacing their values goes through
        /// UpdateCustomMetas, UpdateInfo and UpdateMetaDefinitions.
        /// </summary>
        TBMetaData            CustomMetas      { get; }
        TBGlobalInfo          Info             { get; }        
        TBMetaDefinitionData  MetaDefinitions  { get; }

        void AddEntry(TBEntry entry);
        TBEntry GetEntry(int entryId, string user, bool loadImage);
        /// <summary>
        /// The Cancel methods take no arguments, so whatever they stop has to be state held by the
        /// implementation.
        /// </summary>
        void CancelCommit();
        void CancelGetOfflineConstructData();
        void CancelGetSynchroUploadData();
        void CancelProcessOfflineConstructData();
        void CancelProcessSynchroDownloadData();
        void CancelSynchronizeMaster();
        void Commit();
        void ConvertToQTerm();
        void GetOfflineConstructData(string fileName, string userName, int userRights);
        void GetSynchroUploadData(string fileName);
        bool IsOfflineCopyDirty();
        void ProcessOfflineConstructData(string fileName);
        int  ProcessSynchroDownloadData(string fileName);
        void ReleaseOfflineCopy(Guid offlineGuid);
        void SetEntry(TBEntry entry);
        void SynchroFinished(Guid offlineGuid, int transactionId);
        void SynchronizeMaster(string fileNameUploaded, string fileNameToDownload, Guid offlineGuid, string userName, int userRights);
        void UpdateCustomMetas(TBMetaData value);
        void UpdateEntry(TBEntry entry);
        void UpdateInfo(TBGlobalInfo value);
        void UpdateMetaDefinitions(TBMetaDefinitionData value);
    }
}
