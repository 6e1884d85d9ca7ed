/*
 * Adapts a ServerProjectDocument to the IQuotingModel contract, reading emptiness and
 * LT-connection state from its ServerProjectDetailedInfo. Deletion first archives the project
 * through the registry. It then queries the project's server for archived projects to rebuild an
 * ArchivedProjectItem, and finally runs a delete job for that item. Quoting delegates to a server
 * prepare-quote controller that receives the document on each call rather than at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ManageProjects;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Project.LogicAndData.RecycleBin;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common.Remoting;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
	internal class ServerQuotingModel : IQuotingModel
	{ 
		private ServerProjectDocument projectDocument;

		#region IQuotingModel Members

		public bool IsEmpty
		{
			// Empty here means the server project lists no documents, whether the list is null or
			// has zero entries.
			get { return (projectDocument.ServerProjectDetailedInfo.Documents == null || projectDocument.ServerProjectDetailedInfo.Documents.Count <= 0); }
		}

		public bool IsLTConnected
		{
			get { return projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo != null; }
		}

		public Guid LTProjectGuid
		{
			get { return projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo.ProjectId; }
		}

		public LTConnectedProjectOrigin Origin
		{
			get
			{
				if (projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo == null)
				{
					return LTConnectedProjectOrigin.RentaZo;
				}

				return projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo.Origin;
			}
		}

		public ProjectDocumentBase ProjectDocument
		{
			get { return this.projectDocument; }
		}

		public ServerQuotingModel(ServerProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;
		}

		public void CloseProject()
		{
			// Closes every opened online project, not only the one behind this model.
			ManageOnlineProjectManager.Instance.CloseAllOpenedOnlineProjects();
		}

		public void DeleteProject()
		{
			// The server URL is used both to query the server for archived projects and as the
			// archived item's path.
			string serverURL = projectDocument.ServerProjectDetailedInfo.ServerUrl;
			Guid? projectGuid = this.projectDocument.ServerProjectGuid;

			// A missing or empty server Guid leaves the project untouched.
			if (projectGuid == null || object.Equals(projectGuid, Guid.Empty))
			{
				return;
			}

			ProjectAdminInfoBlock projectAdmin = null;

			try
			{
				// Any failure to find exactly one registry entry with this ID ends the method
				// silently.
				projectAdmin = ProjectRegisty.projectList.Single(p => object.Equals(p.CoreInfo.ID, projectGuid));
			}
			catch { return; }

			if (projectAdmin == null)
			{
				return;
			}

			List<ProjectAdminInfoBlock> displayedRecords = new List<ProjectAdminInfoBlock>();
			displayedRecords.Add(projectAdmin);

			// The project is archived first so that the server listing below, which is restricted
			// to archived projects, can return it.
			ArchiveProjectController.Archive(displayedRecords, ThreadParentFormHelper.ApplicationMainForm, false);
			ArchivedProjectItem item = null;
			try
			{
				// The archived entry is rebuilt from the server's own listing rather than taken
				// from the archive controller, and the remote connection hides its GUI.
				IServerProjectManager sm = RemotingObjectFactory.GetServerProjectManager(serverURL, RemotingGuiBehavior.AlwaysHide);

				// The search requests archived projects only, using the current UI language plus
				// English and the user's progress-calculation and weighted-count settings.
				ServerProjectForListingInfo[] list = sm.ListProjectsWithSearch(new RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects.ListProjectsWithSearchRequest(
					null, null, new[] { RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.CurrentUILanguage, "en" }, (ushort)RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode,
					RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts, listOnlyArchivedProjects: true)).ServerProjectInfos;

				// Requires exactly one match that also has Archived status, and anything else
				// throws into the catch below.
				ServerProjectForListingInfo serverProjectInfo = list.Single(spi => object.Equals(spi.Guid, projectGuid) && spi.ClosedStatus == ServerProjectStatus.Archived);

				ProjectAdminInfoBlock projectAssociatedWithArchivedProject = new ProjectAdminInfoBlock(serverProjectInfo, serverURL);

				// The LT project Guid is copied from the open document, and if that document has
				// no LT connection info this throws and the method returns without deleting.
				projectAssociatedWithArchivedProject.LTInfo = new ProjectAdminInfoBlock.ProjectLTInfoBlock() { LTProjectGuid = projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo.ProjectId };

				item = new ArchivedProjectItem()
				{
					AbsolutePath = serverURL,
					Archived = serverProjectInfo.TimeClosed.GetValueOrDefault(),
					Created = serverProjectInfo.CreationTime,
					Name = serverProjectInfo.Name,
					SizeSegments = projectAssociatedWithArchivedProject.TotalNumberOfSegments,
					ProjectInfo = projectAssociatedWithArchivedProject
				};
			}
			catch { return; }

			if (item == null)
				return;

			List<ArchivedProjectItem> items = new List<ArchivedProjectItem>();
			items.Add(item);
			DeleteProjectsJob job = new DeleteProjectsJob(items, projectAdmin.CoreInfo.ServerURL);

			// Runs the delete job behind a progress form and waits until that form closes.
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextProgressForm>(job, ThreadParentFormHelper.ApplicationMainForm?.AsForm());
		}

		public void PrepareQuote()
		{
			LTServerPrepareQuoteController lTPrepareQuoteController = new LTServerPrepareQuoteController();

			// The document is supplied per call, and the overload below adds the report's ID
			// rather than the whole ReportInfo.
			lTPrepareQuoteController.UploadQuote(projectDocument, null);
		}

        public void PrepareQuote(ReportInfo reportInfo)
        {
            LTServerPrepareQuoteController lTPrepareQuoteController = new LTServerPrepareQuoteController();

            lTPrepareQuoteController.UploadQuote(projectDocument, reportInfo.ID,null);
        }

		#endregion
	}
}
