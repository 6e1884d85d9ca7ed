using System;
using System.Collections.Generic;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;

namespace RentaZo.Project.Legacy
{
	// Written from the calls of the older Migrater (src/Migrater.cs, a partial class whose
	// other half is in no part): asyncConvertStart runs convert in the background and reads success and cancelled after.
	// Each TM and TB it was given gets one of its log entries; those its entry leaves at none (older local ones) are
	// converted through the built engines' converters, as the newer Migration.TMMigrater/TBMigrater do.
	public partial class Migrater
	{
		private void convert()
		{
			List<MigraterLogEntry> log = new List<MigraterLogEntry>();
			foreach (TMGlobalInfo tm in tminfos)
			{
				if (cancelled) return;
				convertOne(log, new MigraterLogEntry(tm), tm.Name, "Migration.ProgressForm.LabelTextFormatTM",
					() => LocalTMMigration.Convert(new TMInfo(tm), max => setMaxProgress(max), p => setProgress(p)),
					() =>
					{
						tm.Version = TMVersions.CurrentVersion;
						if (projectInfo != null)
							foreach (TMProjectInfo tmpi in projectInfo.TMProjectInfos)
								if (tmpi.GlobalInfo.Guid == tm.Guid) tmpi.GlobalInfo.Version = tm.Version;
					});
			}
			foreach (TBGlobalInfo tb in tbinfos)
			{
				if (cancelled) return;
				convertOne(log, new MigraterLogEntry(tb), tb.Name, "Migration.ProgressForm.LabelTextFormatTB",
					() => { TBOperationsHelper.Convert(tb, max => setMaxProgress(max), () => stepProgress()); return true; },
					() =>
					{
						tb.Version = TBGlobalInfo.CurrentVersion;
						if (projectInfo != null)
							foreach (TBProjectInfo tbpi in projectInfo.TBProjectInfos)
								if (tbpi.GlobalInfo.Guid == tb.Guid) tbpi.GlobalInfo.Version = tb.Version;
					});
			}
			writeStatus(" ");
			// As the newer Migrater: the log on the desktop for the application's migration only (no project).
			if (log.Count > 0 && projectInfo == null)
				createLog(log);
		}

		// One resource: logged; converted only when its entry is left at none (an older local one).
		private void convertOne(List<MigraterLogEntry> log, MigraterLogEntry entry, string name, string statusKey, Func<bool> job, Action done)
		{
			log.Add(entry);
			if (entry.migres != MigraterLogEntry.MigrationResult.none) return;
			writeStatus(String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), statusKey), name));
			try
			{
				bool ok = job();
				entry.migres = ok ? MigraterLogEntry.MigrationResult.Success : MigraterLogEntry.MigrationResult.Failed;
				if (ok) done();
			}
			catch (Exception ex)
			{
				entry.migres = MigraterLogEntry.MigrationResult.Failed;
				writeError(name + ": " + ex.Message);
			}
		}
	}

	// Written from the older Migrater's project check: the older project record's alignment list, which the
	// current one no longer carries (ProjectDocument keeps AlignmentInfos in memory): none queued.
	internal static class LegacyProjectRecord
	{
		public static AlignmentInfoCollection AlignmentInfos(ProjectInfo projectInfo)
		{
			return new AlignmentInfoCollection();
		}
	}
}

namespace RentaZo.Project
{
	// Written from the older Migrater's project check: the current document record carries no format version,
	// so it is taken as the current one and the older check queues no document (the newer Migration.Migrater converts
	// none either).
	public partial class ProjectTranslationDocumentInfo
	{
		internal int Version => 0;
		internal static int CurrentVersion => 0;
	}
}
