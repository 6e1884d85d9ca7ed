// The members of the build session wrapper that the part lacks (written from its callers) on the C# engine of TBEngine.
using System;
using Bridarix.Utils.Threading;
using RentaZo.Termbase.Common;

namespace RentaZo.TBEngineWrapper
{
    // 044's TBXExporter closes its sessions by a using block: disposing is the lifecycle's TryDispose.
    public partial class BuildSession : IDisposable
    {
        public void Dispose() => TryDispose();

        internal unsafe BuildSession(IBuildSession engine, ThreadGuard parentThreadGuard, TBSatelliteManager satellites)
        {
            m_BuildSessionImpl = TBEngine.New<TBEngine.cBuildSession>(engine);
            m_ThreadGuard = new ThreadGuard();
            m_ParentActivityScope = parentThreadGuard.GetActivityScope();
            m_Guid = Guid.NewGuid();
            // Registered as the first commit's MaintenanceSession is, so TryDispose through the lifecycle service disposes it.
            RentaZo.Common.ResFx.Heavy.GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, RentaZo.Common.ResFx.Heavy.ResourceOwnershipLevel.One,
                RentaZo.Common.ResFx.Heavy.ResourceDisposalConditions.ConditionForSessions, RentaZo.Common.ResFx.HeavyResourceTypes.TB);
            m_SatelliteManager = satellites;
        }

        private unsafe IBuildSession Engine => (IBuildSession)TBEngine.Get(m_BuildSessionImpl);

        private unsafe void dispose()
        {
            TBEngine.Release(m_BuildSessionImpl);
            m_BuildSessionImpl = null;
        }

        public TBGlobalInfo Info => Engine.Info;
        public TBMetaDefinitionData MetaDefinitions => Engine.MetaDefinitions;
        public TBMetaData CustomMetas => Engine.CustomMetas;
        public void AddEntry(TBEntry entry) { Engine.AddEntry(entry); m_EntryNum++; }
        public void UpdateEntry(TBEntry entry) => Engine.UpdateEntry(entry);
        public void SetEntry(TBEntry entry) => Engine.SetEntry(entry);
        public TBEntry GetEntry(int entryId, string user, bool loadImage) => Engine.GetEntry(entryId, user, loadImage);
        public void Commit() => Engine.Commit();
        public void CancelCommit() => Engine.CancelCommit();
        public void UpdateInfo(TBGlobalInfo value) => Engine.UpdateInfo(value);
        public void ConvertToQTerm() => Engine.ConvertToQTerm();
        public void UpdateMetaDefinitions(TBMetaDefinitionData value) => Engine.UpdateMetaDefinitions(value);
        public void UpdateCustomMetas(TBMetaData value) => Engine.UpdateCustomMetas(value);
        public void GetOfflineConstructData(string fileName, string userName, int userRights) => Engine.GetOfflineConstructData(fileName, userName, userRights);
        public void ProcessOfflineConstructData(string fileName) => Engine.ProcessOfflineConstructData(fileName);
        public void GetSynchroUploadData(string fileName) => Engine.GetSynchroUploadData(fileName);
        public void SynchronizeMaster(string fileNameUploaded, string fileNameToDownload, Guid offlineGuid, string userName, int userRights) =>
            Engine.SynchronizeMaster(fileNameUploaded, fileNameToDownload, offlineGuid, userName, userRights);
        public void SynchroFinished(Guid offlineGuid, int transactionId) => Engine.SynchroFinished(offlineGuid, transactionId);
        public void ReleaseOfflineCopy(Guid offlineGuid) => Engine.ReleaseOfflineCopy(offlineGuid);
        public int ProcessSynchroDownloadData(string fileName) => Engine.ProcessSynchroDownloadData(fileName);
        public bool IsOfflineCopyDirty() => Engine.IsOfflineCopyDirty();
    }
}
