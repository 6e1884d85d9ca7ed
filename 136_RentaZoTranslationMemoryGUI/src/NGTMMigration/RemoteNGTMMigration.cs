/*
 * Migrates a TM hosted on a server, where the server carries out the work. DoJob checks the user's
 * permission and the TM's schema state and availability, and ends early on each failed check,
 * setting the JobInfo flags without throwing. When the checks pass, it asks the server to start
 * the migration, marks the TM as in use, and waits for the server job. The TM is marked as no
 * longer in use whether the wait succeeds or fails.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common.Remoting;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.NGTMMigration;
using RentaZo.Security;
using RentaZo.Controls.Security;
using SecurityHelper = RentaZo.Controls.Security.SecurityHelper;

namespace RentaZo.TranslationMemory.GUI.NGTMMigration
{
	public class RemoteNGTMMigration : NGTMMigrationBase<IGuiContextProgressForm>
	{
		public RemoteNGTMMigration(TMGlobalInfo info) : base(info)
		{
		}

		/// <summary>
		/// Only UnAuthorizedAccessException is caught; it is logged and marked as an expected
		/// failure and returns false, while other exceptions propagate to the caller.
		/// </summary>
		private bool ensurePermission()
		{
			try
			{
				SecurityHelper.AssertGlobalRightOrAdminRole(info.Url, info.Guid, TranslationMemoryPCR.Permissions.Translate);
				return true;
			}
			catch(UnAuthorizedAccessException e)
			{
				var errorMsg = RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMMigration.Failed.NoPermission") 
							   + " " + e.Message;
				JobInfo.LogError(errorMsg);
				JobInfo.HasExpectedError = true;
				JobInfo.IsFinishedsuccessfully = false;
				return false;
			}
		}

		public override void DoJob()
		{
			//the default MaxProgress is 100: we won't count a progress for it, so we need therefore a special Gui
			JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.MaxGlobalProgress = 3;
			JobInfo.CurrentGlobalProgress = 0;

			if (!ensurePermission())
			{
				return;
			}

			// An already upgraded TM is logged as finished with both the expected-error and
			// success flags set, which callers that test HasExpectedError first count as not
			// migrated.
			if(this.info.DBSchemaState == DBSchemaState.Upgraded)
			{
				JobInfo.LogInfo(CommonProgressTexts.MigrationFinished);
				JobInfo.HasExpectedError = true;
				JobInfo.IsFinishedsuccessfully = true;
				return;
			}
			// Incompatible and unsupported schemas end the job as an expected failure.
			if ((info.DBSchemaState == DBSchemaState.NotCompatible || info.DBSchemaState == DBSchemaState.UnSupported))
			{
				JobInfo.LogError(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMMigration.Failed.Incompatible"));
				JobInfo.HasExpectedError = true;
				JobInfo.IsFinishedsuccessfully = false;
				return;
			}
			if (!info.IsIntact || !info.IsAvailable())
			{
				JobInfo.LogError(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMMigration.Failed"));
				JobInfo.HasExpectedError = true;
				JobInfo.IsFinishedsuccessfully = false;
				return;
			}
			//at this point the lifecycle of migration belongs to the (remote) server

			IServerTranslationMemoryManager remotingObject = RemotingObjectFactory.GetServerTranslationMemoryManager(info.Url, RemotingGuiBehavior.MessageBoxes);

			// The returned job ID is how the client attaches to the server's job on the next
			// steps.
			var jobId = remotingObject.BeginNGTMMigration(info.Guid);

			// The TM is marked as in use before waiting, and the finally block clears the mark
			// even when the wait throws.
			HeavyResourceUsageStatus.Instance.ReportResourceUse(info.Guid, true);

			try
			{
				ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, info.Url, jobId, false, true);
			}
			catch (Exception e)
			{
				var message = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMMigration");
				// A failure while waiting is rethrown with a localized message, and the original
				// exception is kept as the inner exception.
				var exc = new RentazoAppException(message, e);

				throw exc;
			}
			finally
			{
				HeavyResourceUsageStatus.Instance.ReportResourceUse(info.Guid, false);
			}

			// Runs only after the wait succeeds, resetting the current bar and moving the global
			// progress forward one step.
			JobInfo.CurrentProgress = 0;
			jobInfo.CurrentGlobalProgress++;
		}
	}
}
