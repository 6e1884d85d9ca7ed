/*
 * Job wrapper that runs LTTrackingProjectSynchronizer for one project and passes the job's JobInfo
 * as its progress context. Step messages, step progress and failure text therefore go to the job
 * log instead of MailBox.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Project.POVReports;
using RentaZo.Project.TabDocuments;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	internal class LTTrackingProjectSynchronizationJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		// ========================================================================

		private ProjectDocument projectDocument;

		// ========================================================================

		public LTTrackingProjectSynchronizationJob(ProjectDocument projectDocument)
		{
			// The null check happens here so the job fails when it is built, not when it runs.
			if (projectDocument == null) throw new ArgumentNullException("projectDocument cannot be null.");

			this.projectDocument = projectDocument;
		}

		// ========================================================================

		public override void DoJob()
		{
			// A project that has lost its link is skipped quietly; constructing the synchronizer
			// would throw in that case.
			if (projectDocument.ProjectInfo.LTConnectedProjectInfo == null) return;

			JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Project.Synchronization.JobInfo.SynchronizingProject"));
			// The job counts as one global step; the synchronizer sets its own three-step local
			// progress inside it.
			JobInfo.MaxGlobalProgress = 1;

			var projectSynchronizer = new LTTrackingProjectSynchronizer(projectDocument) { ProgressContext = JobInfo };
			projectSynchronizer.Synchronize();

			// Reached even when the sync fails, because the synchronizer catches its own
			// exceptions.
			JobInfo.CurrentGlobalProgress++;
		}
	}
}
