using System;
using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.Project.Migration
{
	/// <summary>
	/// The corpus stage of the Migrator (in no part; written from Migrator's calls): lists the
	/// local corpora below data version 3 and backs up their folders. Upgrading a corpus needs
	/// the corpus engine's migrater (018's LocalCorpusMigrator, left out: Corpus.CreateMigrater is
	/// in no part), so each corpus is logged as not available and kept as it is.
	/// </summary>
	public class CorpusMigrater
	{
		private const int CurrentDataVersion = 3;

		private readonly IMigraterContext context;
		private readonly List<CorpusInfo> infos = new List<CorpusInfo>();

		public CorpusMigrater(IMigraterContext context)
		{
			this.context = context;
		}

		public string BackupFolderPath { get; set; }

		public void AddCorpora(List<CorpusInfo> corpusinfos)
		{
			infos.AddRange(corpusinfos);
		}

		public int GetInfoCount()
		{
			return infos.Count;
		}

		public static bool CorrectVersionsForApplication(out List<CorpusInfo> corpusinfos, out ulong size)
		{
			corpusinfos = new List<CorpusInfo>();
			size = 0;
			foreach (CorpusInfo info in CorpusFunctions.GetLocalList())
			{
				if (info.DataVersion < CurrentDataVersion)
				{
					corpusinfos.Add(info);
					size += TMMigrater.GetDirectorySize(info.FullPath);
				}
			}
			return corpusinfos.Count > 0;
		}

		public void Backup()
		{
			TMMigrater.BackupFolders(context, BackupFolderPath, infos.ConvertAll(i => i.FullPath));
		}

		public List<MigraterLogEntry> Convert(ref ProjectInfo projectInfo)
		{
			List<MigraterLogEntry> log = new List<MigraterLogEntry>();
			foreach (CorpusInfo info in infos)
			{
				MigraterLogEntry entry = new MigraterLogEntry(info);
				entry.MigResult = MigraterLogEntry.MigrationResult.NotAvailable;
				log.Add(entry);
				context.WriteWarning(info.Name + ": " + MigraterLogEntry.GetLocalizedResult(entry.MigResult));
			}
			return log;
		}
	}
}
