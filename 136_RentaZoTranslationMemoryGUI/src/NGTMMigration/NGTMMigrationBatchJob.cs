/*
 * Migrates a set of TMs in parallel, one subjob per TM, and then logs a summary. DoJob sets the
 * global maximum to the TM count and runs executeOneMigration for each TM through
 * ParallelForEachWithMemoryLimit. Each run adds a progress subtask, lets prepareMigrationJob pick
 * the concrete job, lets runMigration execute it and sort the TM into one of three result
 * dictionaries, and then advances the global progress by one. The dictionaries are concurrent
 * because the parallel runs write to them at the same time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common.Threading;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.NGTMMigration;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.TranslationMemory.GUI.NGTMMigration
{
	public class NGTMMigrationBatchJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
		where TGuiContext : IGuiContext
	{
		protected IEnumerable<INameGuidProvider> tms;
		/// <summary>
		/// Keyed by GUID, so the same TM listed twice shows up once, with the name written last.
		/// </summary>
		private ConcurrentDictionary<Guid, string> migrated = new ConcurrentDictionary<Guid, string>();
		private ConcurrentDictionary<Guid, string> notMigrated = new ConcurrentDictionary<Guid, string>();
		private ConcurrentDictionary<Guid, string> migratedWithWarning = new ConcurrentDictionary<Guid, string>();
		/// <summary>
		/// Guards the increment of CurrentGlobalProgress, which is a read-modify-write shared by
		/// the parallel runs.
		/// </summary>
		private readonly object globalProgressLock = new object();

		public NGTMMigrationBatchJob(IEnumerable<TMGlobalInfo> tms)
		{
			this.tms = tms;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMMigration.JobDescription.TM");
			JobInfo.JobTypeId = JobTypeIds.NGTMMigration;
		}

		protected IJob prepareMigrationJob(INameGuidProvider resourceInfo, ProgressForOneItem progressForOneItem)
		{
			IJob migratingJob = null;

			TMGlobalInfo info = resourceInfo as TMGlobalInfo;

			// The old-engine and language-terminal checks come before the location checks, so such
			// TMs get a FakeNGTMMigration with their message even when they are local, and if no
			// branch matches the method returns null.
			if (info.TMEngineType == TMEngineType.OldEngine) //non ngtm tm
			{
				string errorMsg = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMMigration.OldTMEngine");
				migratingJob = new FakeNGTMMigration(info, progressForOneItem, errorMsg);
			}
			else if (info.Type == ResourceType.LanguageTerminal) //language terminal can't be migrated yet
			{
				string errorMsg = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMMigration.LanguageTerminal");
				migratingJob = new FakeNGTMMigration(info, progressForOneItem, errorMsg);
			}
			else if (info.IsLocal())
			{
				migratingJob = new LocalNGTMMigration(info, progressForOneItem);
			}
			else if (info.IsRemote())
			{
				// The remote job is built without the per-item progress object.
				migratingJob = new RemoteNGTMMigration(info);
			}
			else if (!string.IsNullOrEmpty(info.MasterServerUrl))
			{
				string errorMsg = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMMigration.MasterServer");
				migratingJob = new FakeNGTMMigration(info, progressForOneItem, errorMsg);
			}
			return migratingJob;
		}

		protected bool runMigration(INameGuidProvider resource, ProgressForOneItem progressForFile)
		{
			IJob migrationJob = prepareMigrationJob(resource, progressForFile);

			try
			{
				// Blocks until the subjob has finished.
				ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, migrationJob, progressForFile);

				if(migrationJob.JobInfo.HasExpectedError || !migrationJob.JobInfo.IsFinishedsuccessfully)
				{
					notMigrated[resource.Guid] = resource.Name;
				}
				else if(migrationJob.JobInfo.HasWarning)
				{
					migratedWithWarning[resource.Guid] = resource.Name;
				}
				else if (migrationJob.JobInfo.IsFinishedsuccessfully)
				{
					migrated[resource.Guid] = resource.Name;
				}
				else
				{
					notMigrated[resource.Guid] = resource.Name;
				}

				return migrationJob.JobInfo.IsFinishedsuccessfully || migrationJob.JobInfo.HasWarning;
			}
			catch (Exception e)
			{
				// Any exception is recorded as a failed TM and logged, so one failing TM does not
				// stop the rest of the batch.
				notMigrated[resource.Guid] = resource.Name;
				progressForFile.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMMigration.Failed"));
				Bridarix.Utils.Log.WriteError($"Failed to migrate one of selected TMs ({resource.Name})", e);
				return false;
			}
		}

	    #region overrides 

		/// <summary>
		/// Fills the subtask's bars to their maximum, and a maximum of 0 becomes 10000 first so the
		/// finished bar is full and not 0 of 0.
		/// </summary>
		private void ensureProgressForFileFinished(ProgressForOneItem progressForFile)
		{
			if(progressForFile.MaxGlobalProgress == 0)
			{
				progressForFile.MaxGlobalProgress = 10000;
			}
			if(progressForFile.MaxProgress == 0)
			{
				progressForFile.maxProgress = 10000;
			}

			progressForFile.CurrentGlobalProgress = progressForFile.MaxGlobalProgress;
			progressForFile.CurrentProgress = progressForFile.MaxProgress;
		}

		private void executeOneMigration(INameGuidProvider resource)
		{
			var progressForFile = new ProgressForOneItem(JobInfo, $"{resource.Name}: ");
			JobInfo.Subtasks.AddNewSubtask(progressForFile);

			runMigration(resource, progressForFile);
			ensureProgressForFileFinished(progressForFile);
			lock (globalProgressLock)
			{
				// Each TM adds 1, so with 5 TMs the global bar ends at 5 of 5.
				JobInfo.CurrentGlobalProgress++;
			}
		}

		private void logSummaryHelper(StringBuilder sb, ConcurrentDictionary<Guid, string> TMs, string title)
		{
			// An empty category is left out of the summary, and each entry is written as "  - name
			// (guid)".
			if(TMs.Count > 0)
			{
				sb.AppendLine($"{title} ({TMs.Count}):");
				foreach(var kv in TMs)
				{
					sb.AppendLine($"  - {kv.Value} ({kv.Key})");
				}

			}
		}

		private void logSummary()
		{
			var sb = new StringBuilder();
			sb.AppendLine();
			logSummaryHelper(sb, migrated, RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMMigration.Summary.Migrated"));
			logSummaryHelper(sb, migratedWithWarning, RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMMigration.Summary.MigrationWithWarning"));
			logSummaryHelper(sb, notMigrated, RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMMigration.Summary.NotMigrated"));

			// The summary is logged after ParallelForEachWithMemoryLimit returns, in the order
			// migrated, with warning, not migrated.
			JobInfo.LogInfo(sb.ToString());
		}
		
		public override void DoJob()
		{
			JobInfo.MaxGlobalProgress = tms.Count();

			tms.ParallelForEachWithMemoryLimit(executeOneMigration);
			logSummary();
		}
		#endregion
	}
}
