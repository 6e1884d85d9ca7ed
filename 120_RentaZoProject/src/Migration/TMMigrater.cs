using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;

namespace RentaZo.Project.Migration
{
	/// <summary>
	/// The TM stage of the Migrator (in no part; written from Migrator's calls): lists the local
	/// translation memories older than the current version, backs up their folders and upgrades
	/// them through the TM engine's migration (LocalTMMigration), one log entry a TM.
	/// </summary>
	public class TMMigrater
	{
		private readonly IMigraterContext context;
		private readonly List<TMGlobalInfo> infos = new List<TMGlobalInfo>();

		public TMMigrater(IMigraterContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Folder the TM folders are copied into before conversion; null means no backup.
		/// </summary>
		public string BackupFolderPath { get; set; }

		public void AddTM(List<TMGlobalInfo> tminfos)
		{
			infos.AddRange(tminfos);
		}

		public int GetInfoCount()
		{
			return infos.Count;
		}

		/// <summary>
		/// Local, non-offline TMs below the current version need converting; size is the sum of
		/// their folders (for the free space check of the migration form).
		/// </summary>
		public static bool CorrectVersionsForApplication(out List<TMGlobalInfo> tminfos, out ulong size)
		{
			tminfos = new List<TMGlobalInfo>();
			size = 0;
			foreach (TMGlobalInfo info in TMFunctions.Registry.GetLocalInfos())
			{
				if (info.Version < TMVersions.CurrentVersion)
				{
					tminfos.Add(info);
					size += TMMigrater.GetDirectorySize(info.Directory);
				}
			}
			return tminfos.Count > 0;
		}

		public void Backup()
		{
			BackupFolders(context, BackupFolderPath, infos.ConvertAll(i => i.Directory));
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
				TMGlobalInfo info = infos[i];
				MigraterLogEntry entry = new MigraterLogEntry(info);
				log.Add(entry);
				if (entry.MigResult != MigraterLogEntry.MigrationResult.none)
				{
					// offline, remote, current or newer: left as it is
					continue;
				}
				context.WriteStatus(String.Format(RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.LabelTextFormatTM"), info.Name));
				try
				{
					bool done = LocalTMMigration.Convert(new TMInfo(info), max => context.SetMaxProgress(max), p => context.SetCurrentProgressWithoutGlobal(p));
					entry.MigResult = done ? MigraterLogEntry.MigrationResult.Success : MigraterLogEntry.MigrationResult.Failed;
					if (done)
					{
						info.Version = TMVersions.CurrentVersion;
						if (projectInfo != null)
						{
							foreach (TMProjectInfo tmpi in projectInfo.TMProjectInfos)
							{
								if (tmpi.GlobalInfo.Guid == info.Guid)
								{
									tmpi.GlobalInfo.Version = info.Version;
								}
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

		/// <summary>
		/// Copies each resource folder under backupFolderPath (the folder's own name kept), one
		/// progress step a folder; no backup folder means no backup.
		/// </summary>
		internal static void BackupFolders(IMigraterContext context, string backupFolderPath, List<string> folders)
		{
			if (String.IsNullOrEmpty(backupFolderPath) || folders.Count == 0)
			{
				return;
			}
			context.SetMaxProgress(folders.Count);
			foreach (string folder in folders)
			{
				if (context.Cancelled)
				{
					return;
				}
				if (Directory.Exists(folder))
				{
					copyDirectory(folder, Path.Combine(backupFolderPath, Path.GetFileName(folder.TrimEnd('\\', '/'))));
				}
				context.StepCurrentProgress();
			}
		}

		/// <summary>
		/// Bytes of all files under path; a missing folder counts 0.
		/// </summary>
		internal static ulong GetDirectorySize(string path)
		{
			if (String.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				return 0;
			}
			ulong size = 0;
			foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
			{
				size += (ulong)new FileInfo(file).Length;
			}
			return size;
		}

		private static void copyDirectory(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
			{
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
			}
			foreach (string dir in Directory.GetDirectories(from))
			{
				copyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
			}
		}
	}
}
