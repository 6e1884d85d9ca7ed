using System;
using System.IO;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi;

/// <summary>
/// Maintenance-mode legacy session on top of the V2 <see cref="RentaZo.NGTB.IMaintenanceSession"/>:
/// health check, backup and restore through a backup folder, and truncation.
/// </summary>
internal sealed class MaintenanceSessionAdapter : global::RentaZo.Termbase.Common.IMaintenanceSession
{
    private readonly ITermBase _tb;
    private readonly global::RentaZo.NGTB.IMaintenanceSession _maintenance;
    private bool _disposed;

    public MaintenanceSessionAdapter(ITermBase tb)
    {
        _tb = tb;
        _maintenance = tb.MaintenanceSession();
    }

    public TBHealthStatus Health => (TBHealthStatus)(int)_maintenance.CheckHealth();

    /// <summary>The V2 store keeps no repair statistics; the entry counts are those of the term base.</summary>
    public TBRepairStatistics RepairStatistics => new TBRepairStatistics
    {
        NumEntriesExpected = _tb.EntryCount,
        NumEntriesTotal = _tb.EntryCount,
        NumEntriesIntact = _tb.EntryCount,
    };

    public ulong TBSize => (ulong)_tb.SizeOnDisk;

    public bool CheckForPreviousBackup(string backupDir) =>
        Directory.Exists(backupDir) && Directory.GetFileSystemEntries(backupDir).Length > 0;

    public void BackupFiles(string backupDir) => _maintenance.Backup(backupDir);

    public void RebuildFromBackup(string backupDir) => _maintenance.Restore(backupDir);

    public void DeleteBackupFiles(string backupDir)
    {
        if (Directory.Exists(backupDir)) Directory.Delete(backupDir, true);
    }

    public void Truncate() => _maintenance.Truncate();

    public bool TryDispose()
    {
        if (!_disposed)
        {
            _disposed = true;
            _maintenance.Dispose();
        }
        return true;
    }

    public bool TryDisposeDirect() => TryDispose();
    public void Touch() { }
    public DateTime LastAccessed => DateTime.UtcNow;
}
