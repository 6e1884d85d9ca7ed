using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;
using Bridarix.Utils;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// Repairs a termbase on this computer (held by no part; written from its caller, ClientTermbaseManager.RepairTB,
	/// whose server branch starts the server's repair job instead). The steps are the ones IMaintenanceSession
	/// describes (the phases of 032's TBRepairPhase): the termbase's files are backed up, and the termbase is
	/// rebuilt from the backup, which is deleted after a successful rebuild. A backup left by an earlier repair that
	/// stopped is rebuilt from again rather than overwritten by the damaged state.
	/// </summary>
	internal class TBRepairController : JobWithProgressFormBaseOld
	{
		private readonly TBGlobalInfo tbInfo;

		private TBRepairController(Form owner, TBGlobalInfo tbInfo)
			: base(owner, null)
		{
			this.tbInfo = tbInfo;
			JobInfo.Description = tbInfo.Name;
			JobInfo.MaxGlobalProgress = 2;
		}

		/// <summary>Repairs the local termbase under a progress form.</summary>
		public static void Repair(IWin32Window owner, TBGlobalInfo tbInfo)
		{
			// The owner is the termbase list (a control): the progress form belongs to its window.
			new TBRepairController(owner as Form ?? (owner as Control)?.FindForm(), tbInfo).ExecuteWithProgressForm();
		}

		/// <summary>The backup folder of a termbase, the same for every repair of it, so a stopped repair is found again.</summary>
		private static string getBackupDir(Guid tbGuid)
		{
			return Path.Combine(Path.GetTempPath(), "TBRepair", tbGuid.ToString());
		}

		public override void DoJob()
		{
			string backupDir = getBackupDir(tbInfo.Guid);
			ITermBase termBase = TBFunctions.GetTB(tbInfo.Guid);
			IMaintenanceSession session = termBase.GetMaintenanceSession();
			try
			{
				if (!session.CheckForPreviousBackup(backupDir))
					session.BackupFiles(backupDir);
				JobInfo.CurrentGlobalProgress++;

				session.RebuildFromBackup(backupDir);
				JobInfo.CurrentGlobalProgress++;

				session.DeleteBackupFiles(backupDir);
			}
			finally
			{
				session.TryDispose();
			}
			// The list shows the repaired state (intact flag and entry count) read again from the engine.
			ProjectTBManager.Instance.UpdateIsIntactPropertiesOfLocalResources();
		}
	}
}
