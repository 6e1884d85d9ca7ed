/*
 * Runs a server-side pre-translation as a job. The constructor checks its inputs, turns the
 * optional document list into GUIDs and builds a controller for them, where null means the whole
 * project, then subscribes to the controller's progress and warning events. DoJob logs start and
 * finish around the controller's run and, if any warning was raised, sets a
 * PreTranslateMTLookupException on JobInfo without failing the job. Errors go to the server
 * exception handler and are rethrown, and in every outcome the handlers are detached and the
 * controller disposed.
 */
using System;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Common.Application;
using RentaZo.Common;
using RentaZo.Project;

namespace RentaZo.Networking.BLL.JobManagement
{
	public class ServerPretranslateJob : JobBase
	{
		ServerPretranslateController ctrl;
		ServerProjectDetailedInfo projectInfo;
		PretranslateOptions options;
		ServerProjectTranslationDocInfo[] documents;
		/// <summary>
		/// Set by any warning from the controller and never cleared, so one warning marks the whole
		/// run.
		/// </summary>
		bool signalMTLookupWarning;

		public ServerPretranslateJob(ServerProjectDetailedInfo projectInfo, ServerProjectTranslationDocInfo[] documents, PretranslateOptions pretranslateOptions)
		{
			if (projectInfo == null) throw new ArgumentNullException("projectInfo");
			if (pretranslateOptions == null) throw new ArgumentNullException("pretranslateOptions");
			// An empty array is rejected so it cannot be confused with null, which selects the
			// whole project.
			if (documents != null && documents.Length == 0) throw new ArgumentException("Zero documents specified for pre-translate. Either specify the documents, or use null to pre-translate whole project.");

			options = pretranslateOptions;
			this.projectInfo = projectInfo;
			this.documents = documents;
			Guid[] docGuids = null;
			if (documents != null)
			{
				docGuids = new Guid[documents.Length];
				for (int i=0; i<documents.Length; i++) docGuids[i] = documents[i].DocumentGuid;
			}
			ctrl = ServerPretranslateController.CreateForSelectedDocuments(options, this.projectInfo, docGuids);
			ctrl.ProgressChanged += new SimpleDelegate(ctrl_ProgressChanged);
			ctrl.LogWarning += new EventHandler(ctrl_LogWarning);
		}

		void ctrl_LogWarning(object sender, EventArgs e)
		{
			signalMTLookupWarning = true;
		}

		private void ctrl_ProgressChanged()
		{
			handleProgressChangedFromAsyncProcessingBase(ctrl);
		}

		public override void DoJob()
		{
			try
			{
				try
				{
					JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("ServerProject.PreTranslate.ProgressMessage"));
					JobInfo.LogInfo(JobInfo.CommonTexts.Start);
					ctrl.preTranslateForScope();
					JobInfo.LogInfo(JobInfo.CommonTexts.Finish);
					if (signalMTLookupWarning)
					{
						// Reached only when preTranslateForScope returns normally; if it throws,
						// the warning is not recorded.
						JobInfo.Exception = new PreTranslateMTLookupException();
					}
				}
				catch (Exception exc)
				{
					ServerExceptionHandler.Instance.Process(exc, ToString(), false, "");
					// A bare throw keeps the original stack trace and still marks the job as
					// failed after it has been reported.
					throw;
				}
			}
			finally
			{
				// A new delegate instance still unsubscribes, because delegate equality compares
				// the target and the method.
				ctrl.ProgressChanged -= new SimpleDelegate(ctrl_ProgressChanged);
				ctrl.LogWarning -= new EventHandler(ctrl_LogWarning);
				ctrl.Dispose();
			}
		}

		public override void Cancel()
		{
			base.Cancel();
			// The job's own cancel state is set first, then the running controller is told to
			// stop.
			ctrl.Cancel();
		}

		public override void UpdateResourceLastUsedTime()
		{
			if (ctrl != null) ctrl.UpdateResourceLastUsedTime();
		}
	}
}
