using System;
using Bridarix.Utils;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Session for backup, restore, repair and size checks. Health and RepairStatistics report the
	/// termbase state for these operations.
	/// </summary>
	public interface IMaintenanceSession : ITryDisposable, ILifecycleManaged
	{
		TBHealthStatus Health { get; }

		TBRepairStatistics RepairStatistics { get; }

		/// <summary>
		/// Unsigned, so it can never be negative.
		/// </summary>
		ulong TBSize { get; }

		/// <summary>
		/// Check if a backup of the given termbase exists in the given folder.
		/// </summary>
		/// <param name="backupDir"></param>
		bool CheckForPreviousBackup(String backupDir);

		/// <summary>
		/// Backup the current state of the given termbase under the given folder.
		/// On failure, one might still try to rebuild the termbase.
		/// </summary>
		/// <param name="backupDir"></param>
		void BackupFiles(String backupDir);

		/// <summary>
		/// Rebuild the termbase from a previously made backup.
		/// Throws a specialized exception on error. 
		/// </summary>
		/// <param name="backupDir"></param>
		void RebuildFromBackup(String backupDir);

		/// <summary>
		/// Delete a previously made termbase backup.
		/// </summary>
		/// <param name="backupDir"></param>
		void DeleteBackupFiles(String backupDir);

		/// <summary>
		/// Delete everything in the database without asking what is there.
		/// </summary>
		void Truncate();
	}
}
