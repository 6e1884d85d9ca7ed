/*
 * Migrates one translation memory to the new engine as a job with progress reporting. DoJob first
 * turns away memories whose schema is already current, incompatible, damaged or unavailable. It
 * then runs the engine's Migrate on a worker thread while the job thread polls progress every 500
 * ms by a shared ID, copying each value to JobInfo and to the optional per-item tracker. After the
 * worker ends, the schema state read back from the engine decides whether the job succeeded.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.OldEngine;
using RentaZo.TranslationMemory.NGTMMigration;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.GUI.NGTMMigration
{
	public class LocalNGTMMigration : NGTMMigrationBase<IGuiContextProgressForm>
	{
		/// <summary>
		/// Holds the last polled value on a 0 to 10000 scale; a negative value from the engine ends
		/// the polling loop.
		/// </summary>
		protected int progress;
		string progressID;
		NGTMEngine ngtmEngine;
		ProgressForOneItem progressForOneItem;

		public LocalNGTMMigration(TMGlobalInfo info, ProgressForOneItem progressForOneItem = null) : base(info)
		{
			ngtmEngine = TMEngineCollection.GetTMEngine(TMEngineType.NewGoogle) as NGTMEngine;
			progress = 0;
			this.progressForOneItem = progressForOneItem;
		}

		protected override void onGUIContextAttached()
		{
			GuiContext.MakeProgressFormHideable();
			base.onGUIContextAttached();
		}

		public override void DoJob()
		{
			try
			{
				string backupDescription = string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMMigration"), info.Name);
				JobInfo.StatusNewPhase(backupDescription);
				
				JobInfo.MaxGlobalProgress = 10000;
				JobInfo.MaxProgress = 10000;

				if (progressForOneItem != null)
				{
					progressForOneItem.MaxGlobalProgress = 10000;
					progressForOneItem.MaxProgress = 10000;
					progressForOneItem.CurrentGlobalProgress = 0;
					progressForOneItem.CurrentProgress = 0;
				}

				// A current schema needs no migration, so it is reported as completed and
				// successful.
				if (info.DBSchemaState == DBSchemaState.Current)
				{
					JobInfo.LogInfo(CommonProgressTexts.Completed);
					JobInfo.HasExpectedError = true; //by design, no need for feedback
					JobInfo.IsFinishedsuccessfully = true;
					return;
				}

				if(info.DBSchemaState == DBSchemaState.Outdated || info.DBSchemaState == DBSchemaState.Future)
				{
					JobInfo.LogError(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMMigration.Failed.Incompatible"));
					JobInfo.HasExpectedError = true; //by design, no need for feedback
                    JobInfo.IsFinishedsuccessfully = false;
					return;
				}

				if(!info.IsIntact || !info.IsAvailable())
				{
					JobInfo.LogError(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMMigration.Failed"));
					JobInfo.HasExpectedError = true; //by design, no need for feedback
                    JobInfo.IsFinishedsuccessfully = false;
					return;
				}

				JobInfo.LogInfo(CommonProgressTexts.Starting);

				// A fresh ID for each run ties the engine's progress queries to this migration.
				progressID = Guid.NewGuid().ToString();
				Thread t = new Thread(() =>
					{ 
						try {
							if (progressForOneItem != null) progressForOneItem.Started = true;
							bool success = ngtmEngine.Migrate(info.Name, progressID);
							// The memory is reopened only when Migrate reports success, and
							// Finished is set only when no exception was thrown.
							if (success) ngtmEngine.Open(info.Directory, false);
							if (progressForOneItem != null) progressForOneItem.Finished = true;
						}
						catch(Exception ex)
						{
							// Exceptions do not cross threads, so the worker stores them on
							// JobInfo and the job thread rethrows them after Join.
							JobInfo.Exception = ex;
						}
					} );//END of thread-func
				t.Start();

				while (progress >= 0)
				{
					Thread.Sleep(500);
					progress = ngtmEngine.GetProgress(progressID);
					// Clamped so the reported progress never exceeds the 10000 maximum set above.
					if (progress > 10000) progress = 10000;
					JobInfo.CurrentGlobalProgress = progress;
					JobInfo.CurrentProgress = progress;
					if (progressForOneItem != null)
					{
						progressForOneItem.CurrentGlobalProgress = progress;
						progressForOneItem.CurrentProgress = progress;
					}
				}
				t.Join();

				if (JobInfo.HadException) throw JobInfo.Exception;

				bool migratedSuccessfully = false;
				// Starts as Outdated so that a failed schema query counts as a failed migration,
				// not a success.
				DBSchemaState state = DBSchemaState.Outdated;
				try
				{
					state = ngtmEngine.GetDBSchemaState(info.Name);
				}
				catch(Exception ex)
				{
					if (JobInfo.Exception != null)
					{
						// Keeps both exceptions when one was already recorded.
						JobInfo.Exception = new AggregateException(ex, JobInfo.Exception);
					}
					else
					{
						JobInfo.Exception = ex;
					}
				}
				// Writes the state that was read back to info, even when the query failed and the
				// default is used.
				info.DBSchemaState = state;

				migratedSuccessfully = state == DBSchemaState.Current;
				if(!migratedSuccessfully)
				{
					JobInfo.LogError(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMMigration.Failed"));
					JobInfo.HasExpectedError = true;
					JobInfo.IsFinishedsuccessfully = false;
					return;
				}
				JobInfo.LogInfo(CommonProgressTexts.Completed);
				JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.NGTMMigrated", null)));
			}
			catch (Exception ex2)
			{
				// Every failure, including a rethrown worker exception, is logged as aborted and
				// wrapped in RentazoAppException.
				JobInfo.LogInfo(CommonProgressTexts.Aborted);
				String rentazoExceptionDescription = RentaZo.Common.RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMMigration");
				RentaZo.Common.Application.RentazoAppException aex = new RentaZo.Common.Application.RentazoAppException(rentazoExceptionDescription, ex2);
				throw aex;
			}
		}
	}
}
