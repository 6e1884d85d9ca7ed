/*
 * Looks up the server's alerts for one project and, when a document-ready-for-export alert exists,
 * opens the server project, gathers the documents that alert names and queues an export job for
 * them; otherwise it shows an information message. The alert lookup and the project opening run
 * inside a delayed progress form. The opened project is closed in a finally block on every path.
 * Execute is the entry point: it resolves the alert proxy from the dependency container and runs a
 * fresh controller instance.
 */
namespace RentaZo.Project
{
	using System;
	using System.Collections.Generic;
	using System.Linq;


	using Microsoft.Extensions.DependencyInjection;

	using RentaZo.Application;
	using RentaZo.Common;
	using RentaZo.Common.Job;
	using RentaZo.Common.Telemetry;
	using RentaZo.Controls;
	using RentaZo.Controls.Job;
	using RentaZo.Networking.Common.ServerProject;
	using RentaZo.Project.ServerProject;
	using RentaZo.Security;
	using RentaZo.Utils;
	using RentaZo.Utils.Gui;


	internal class DashboardServerExportController
	{
		private readonly string serverUrl;
		private readonly Guid projectGuid;
		private readonly System.Windows.Forms.Form ownerForm;
		private readonly IAlertDownloadProxy alertDownloadProxy;

		private DashboardServerExportController(string serverUrl, Guid projectGuid, System.Windows.Forms.Form ownerForm, IAlertDownloadProxy alertDownloadProxy)
		{
			this.serverUrl = serverUrl;
			this.projectGuid = projectGuid;
			this.ownerForm = ownerForm;
			this.alertDownloadProxy = alertDownloadProxy;
		}

		public static void Execute(string serverUrl, Guid projectGuid, System.Windows.Forms.Form ownerForm)
		{
			// GetRequiredService throws when no IAlertDownloadProxy is registered, so no export
			// starts without one.
			var alertDownloadProxy = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IAlertDownloadProxy>();
			new DashboardServerExportController(serverUrl, projectGuid, ownerForm, alertDownloadProxy).run();
		}

		private void run()
		{
			// Set only inside the progress callback; it stays null when no export alert is found,
			// and the finally block relies on that to skip closing.
			ServerProjectDocument projectDoc = null;
			var docs = new List<ServerProjectTranslationDocInfo2>();

			try
			{
				var dlg = new DelayedProgressForm(this.ownerForm, RentaZoResourceManager.Instance.GetString("DashboardServerExportController.Preparing"));
				dlg.Do(() =>
				{
					var alertCollection = this.alertDownloadProxy.GetAlertsForProject(this.serverUrl, this.projectGuid);
					if (alertCollection != null)
					{
						// get export alert
						var alert = alertCollection.SingleOrDefault(a => a.AlertType == AlertType.DocumentReadyForExport);
						if (alert != null)
						{
							// open project
							var spoi = new ServerProjectOpenInfo(this.projectGuid, this.serverUrl);
							projectDoc = (ServerProjectDocument)ClientApplication.Instance.WindowManager.OnOpenDocument(RentaZoDocTypeManager.DocTypeExtensionForServerProject, spoi);

							// get documents from project which should be exported
							foreach (var docGuid in ((DocumentReadyForExportDetails)alert.GetDetails()).Documents.Select(d => d.DocumentOrDivisionGuid))
							{
								// Each entry from the alert is looked up by its document or
								// division guid in the opened project's document set.
								docs.Add(projectDoc.ServerProjectDetailedInfo.Documents[docGuid]);
							}
						}
					}
				});

				// An empty list covers three cases that all get the same message: a null alert
				// collection, no export alert, or an alert naming no documents.
				if (docs.Count == 0)
				{
					// the documents have been removed
					var caption = RentaZoResourceManager.Instance.GetString("DashboardServerExportController.DocumentsHaveBeenRemoved.Caption");
					var message = RentaZoResourceManager.Instance.GetString("DashboardServerExportController.DocumentsHaveBeenRemoved.Message");
					System.Windows.Forms.MessageBox.Show(this.ownerForm, message, caption, System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Information);
				}
                else
                {
                    // prepare export specific to the dashboard
                    var expCtrl = new ServerExportController(projectDoc, docs.ToArray(),
                        projectDoc.CreateExportControllerOptions(null, null, true));
                    // The job is queued only when preparation with the stored export path
                    // succeeds; otherwise the method ends quietly.
                    if (expCtrl.PrepareNormalExport(TranslationDocImportExport.ProjectExportControllerBase.ExportPathModes.StoredPath))
                    {
                        // queue the export job
                        ServerProjectJobExecuter.QueueProjectSpecificJob(expCtrl, this.ownerForm, this.projectGuid,
                            projectDoc.Name, true, true);
                    }
                }
			}
			finally
			{
				if (projectDoc != null)
				{
					// Closes the project opened in the callback, also when preparing or queuing
					// the export throws.
					ClientApplication.Instance.WindowManager.OnCloseDocument(projectDoc, false);
				}
			}
		}
	}
}
