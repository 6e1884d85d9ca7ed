/*
 * Adapts a locally stored ProjectDocument to the IQuotingModel contract, reading emptiness and
 * LT-connection state from its ProjectInfo. Closing goes through the application singleton.
 * Deletion is a two-stage sequence: archive the registered project, then run a delete job on the
 * resulting archived entry. Quoting hands the document to a local prepare-quote controller
 * parented to the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ManageProjects;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Project.LogicAndData.RecycleBin;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
	internal class LocalQuotingModel : IQuotingModel
	{
		private ProjectDocument projectDocument;

		#region IQuotingModel Members

		public bool IsEmpty
		{
			// Empty means no translation infos at all, whether the list is null or has zero
			// entries.
			get { return (projectDocument.ProjectInfo.TranslationInfos == null || projectDocument.ProjectInfo.TranslationInfos.Count <= 0); }
		}

		public bool IsLTConnected
		{
			get { return projectDocument.ProjectInfo.LTConnectedProjectInfo != null; }
		}

		public Guid LTProjectGuid
		{
			get 
            {
				// Without LT connection info the getter returns the default Guid instead of
				// dereferencing null.
				if (projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
                {
					return new Guid();
				}
				
				return projectDocument.ProjectInfo.LTConnectedProjectInfo.ProjectId; 
			}
		}

		public LTConnectedProjectOrigin Origin
		{
			get
			{
				if (projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
				{
					// Projects with no LT link report the RentaZo origin.
					return LTConnectedProjectOrigin.RentaZo;
				}

				return projectDocument.ProjectInfo.LTConnectedProjectInfo.Origin;
			}
		}

		public ProjectDocumentBase ProjectDocument
		{
			get { return this.projectDocument; }
		}

		public LocalQuotingModel(ProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;
		}

		public void CloseProject()
		{
			RentaZoApp.Instance.CloseCurrentlyOpenProjectAndShowDashboard();
		}

		public void DeleteProject()
		{
			Guid? projectGuid = this.projectDocument.ProjectGuid;

			// Nothing is deleted for a document without a project Guid or with the empty Guid.
			if (projectGuid == null || object.Equals(projectGuid, Guid.Empty))
			{
				return;
			}

			ProjectAdminInfoBlock projectAdmin = null;

			try
			{
                // Single throws unless exactly one registry entry has this ID, so the catch turns
                // zero or duplicate matches into a silent return.
                projectAdmin = ProjectRegisty.projectList.Single(p => object.Equals(p.CoreInfo.ID, projectGuid));
			}
			catch { return; }

			if (projectAdmin == null)
			{
				return;
			}

			List<ProjectAdminInfoBlock> displayedRecords = new List<ProjectAdminInfoBlock>();
			displayedRecords.Add(projectAdmin);

			// Archiving must come first, because the delete job is fed from the archive list and
			// the lookup below only finds the project once Archive has added it there.
			ArchiveProjectController.Archive(displayedRecords, ThreadParentFormHelper.ApplicationMainForm, false);
			ArchivedProjectItem item = null;
			try
			{
				// If the archived entry is not found exactly once, the method returns with the
				// project archived but not deleted.
				item = ArchiveProjectController.Instance.ArchivedProjects.Single(a => object.Equals(a.ProjectInfo.CoreInfo.ID, projectGuid));
			}
			catch { return; }

			if (item == null)
				return;

			List<ArchivedProjectItem> items = new List<ArchivedProjectItem>();
			items.Add(item);
			DeleteProjectsJob job = new DeleteProjectsJob(items, projectAdmin.CoreInfo.ServerURL);

			// Runs the delete job behind a progress form and blocks until that form closes.
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextProgressForm>(job, ThreadParentFormHelper.ApplicationMainForm?.AsForm());
		}

		public void PrepareQuote()
		{
			// The controller is bound to this document, and the overload below differs only in
			// passing a report along.
			LTLocalPrepareQuoteController lTPrepareQuoteController = new LTLocalPrepareQuoteController(projectDocument);

			lTPrepareQuoteController.UploadQuote(ThreadParentFormHelper.ApplicationMainForm?.AsForm());
		}

        public void PrepareQuote(ReportInfo reportInfo)
        {
            LTLocalPrepareQuoteController lTPrepareQuoteController = new LTLocalPrepareQuoteController(projectDocument);

            lTPrepareQuoteController.UploadQuote(reportInfo, ThreadParentFormHelper.ApplicationMainForm?.AsForm());
        }

		#endregion

	}
}
