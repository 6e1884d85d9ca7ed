using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;

namespace RentaZo.Project.Migration
{
	/// <summary>
	/// The termbase stage of the Migrator (in no part; written from Migrator's calls): lists the
	/// local termbases older than the current version, backs up their folders and upgrades them
	/// through TBOperationsHelper.Convert, one log entry a termbase.
	/// </summary>
	public class TBMigrater
	{
		private readonly IMigraterContext context;
		private readonly List<TBGlobalInfo> infos = new List<TBGlobalInfo>();

		public TBMigrater(IMigraterContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Folder the termbase folders are copied into before conversion; null means no backup.
		/// </summary>
		public string BackupFolderPath { get; set; }

		public void AddTB(List<TBGlobalInfo> tbinfos)
		{
			infos.AddRange(tbinfos);
		}

		public int GetInfoCount()
		{
			return infos.Count;
		}

		public static bool CorrectVersionsForApplication(out List<TBGlobalInfo> tbinfos, out ulong size)
		{
			tbinfos = new List<TBGlobalInfo>();
			size = 0;
			foreach (TBGlobalInfo info in TBFunctions.Registry.GetLocalInfos())
			{
				if (info.Version < TBGlobalInfo.CurrentVersion)
				{
					tbinfos.Add(info);
					size += TMMigrater.GetDirectorySize(info.Directory);
				}
			}
			return tbinfos.Count > 0;
		}

		public void Backup()
		{
			TMMigrater.BackupFolders(context, BackupFolderPath, infos.ConvertAll(i => i.Directory));
		}

		public List<MigraterLogEntry> Convert(ref ProjectInfo projectInfo)
		{
			List<MigraterLogEntry> log = new List<MigraterLogEntry>();
			for (int i = 0; i < infos.Count; i++)
			{
				if (context.Cancelled)
				{
					break;
				}
				TBGlobalInfo info = infos[i];
				MigraterLogEntry entry = new MigraterLogEntry(info);
				log.Add(entry);
				if (entry.MigResult != MigraterLogEntry.MigrationResult.none)
				{
					continue;
				}
				context.WriteStatus(String.Format(RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.LabelTextFormatTB"), info.Name));
				try
				{
					TBOperationsHelper.Convert(info, max => context.SetMaxProgress(max), () => context.StepCurrentProgressWithoutGlobal());
					entry.MigResult = MigraterLogEntry.MigrationResult.Success;
					info.Version = TBGlobalInfo.CurrentVersion;
					if (projectInfo != null)
					{
						foreach (TBProjectInfo tbpi in projectInfo.TBProjectInfos)
						{
							if (tbpi.GlobalInfo.Guid == info.Guid)
							{
								tbpi.GlobalInfo.Version = info.Version;
							}
						}
					}
				}
				catch (Exception ex)
				{
					entry.MigResult = MigraterLogEntry.MigrationResult.Failed;
					entry.MigrationException = ex;
					context.WriteError(info.Name + ": " + ex.Message);
				}
				context.StepGlobalProgressInsideCurrent100Range(((i + 1) * 100) / infos.Count);
			}
			return log;
		}
	}
}
