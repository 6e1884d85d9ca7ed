// The members of the maintenance session wrapper that the part lacks (written from its callers) on the C# engine of TBEngine.
using System;
using RentaZo.Termbase.Common;

namespace RentaZo.TBEngineWrapper
{
    public partial class MaintenanceSession
    {
        private unsafe IMaintenanceSession Engine => (IMaintenanceSession)TBEngine.Get(m_MaintenanceSessionImpl);

        private unsafe void dispose()
        {
            TBEngine.Release(m_MaintenanceSessionImpl);
            m_MaintenanceSessionImpl = null;
        }

        public TBHealthStatus Health => Engine.Health;
        public TBRepairStatistics RepairStatistics => Engine.RepairStatistics;
        public ulong TBSize => Engine.TBSize;
        public bool CheckForPreviousBackup(string backupDir) => Engine.CheckForPreviousBackup(backupDir);
        public void BackupFiles(string backupDir) => Engine.BackupFiles(backupDir);
        public void RebuildFromBackup(string backupDir) => Engine.RebuildFromBackup(backupDir);
        public void DeleteBackupFiles(string backupDir) => Engine.DeleteBackupFiles(backupDir);
        public void Truncate() => Engine.Truncate();
    }
}
