/*
 * Starts an export of project documents to CG on the server and follows it with a progress form.
 * The constructor is private, so jobs come only from the two Execute overloads, which build the
 * request and run the job; startServerJob then sends it to the server project manager.
 */
using System;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Common;
using RentaZo.Common.Remoting;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	/// <summary>
	/// Execute export of documents to CG
	/// </summary>
	internal class ExportContentToCGClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		readonly ExportContentToCGRequest request;

		ExportContentToCGClientJob(string serverUrl, ExportContentToCGRequest request)
			: base(serverUrl)
		{
			this.request = request;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("ExportContentToCGClientJob.Description");
		}


		/// <summary>
		/// Execute ExportContentToCG request
		/// </summary>
		public static void Execute(IParentForm parentForm, string serverUrl, 
			ExportContentToCGRequest.ProjectContentToBeExported[] projectContentsToBeExported)
		{
		    // Both overloads build the request with the flag true and run without auto-waiting on
		    // errors.
		    var job = new ExportContentToCGClientJob(serverUrl, new ExportContentToCGRequest(projectContentsToBeExported, true));
 			ClientJobExecuter.ExecuteWithProgressForm(job, parentForm, false, autoWaitOnError: false);
		}

		/// <summary>
		/// Execute ExportContentToCG request
		/// </summary>
		public static void Execute(Form parentForm, string serverUrl, Guid projectGuid, Guid[] documentGuids)
		{
		    // Wraps one project and its document Guids in a one-element array, the shape the other
		    // overload takes directly.
		    var request = new ExportContentToCGRequest(
                                new[] { new ExportContentToCGRequest.ProjectContentToBeExported(projectGuid, documentGuids) }, true);

		    var job = new ExportContentToCGClientJob(serverUrl, request);
			ClientJobExecuter.ExecuteWithProgressForm(job, parentForm, false, autoWaitOnError: false);
		}

		protected override Guid startServerJob()
		{
            // The returned Guid identifies the server job for the base class.
            return RemotingObjectFactory.GetServerProjectManager(serverUrl).BeginExportContentToCG(request);
		}
	}
}
