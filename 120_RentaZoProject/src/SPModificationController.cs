using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Belikov.GenuineChannels.GenuineExceptions;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Application;

namespace RentaZo.Project
{
	public class SPModificationController : MultiFileAsyncProcessingBase<ServerProjectTranslationDocInfo>
	{
		public static bool Execute(Form ownerForm, IServerProjectManager projectManager, ServerProjectDetailedInfo projectInfo)
		{
			// The constructor runs the whole operation and waits for the progress form to close,
			// so these flags are final when read.
			SPModificationController instance = new SPModificationController(ownerForm, projectManager, projectInfo);
			return !(instance.HasError || instance.cancelled);
		}

		IServerProjectManager projectManager;
		ServerProjectDetailedInfo projectInfo;
		
		private SPModificationController(Form ownerForm, IServerProjectManager projectManager, ServerProjectDetailedInfo projectInfo)
			: base(ownerForm)
		{

			this.projectManager = projectManager;
			this.projectInfo = projectInfo;
			this.items = new List<ServerProjectTranslationDocInfo>();
			foreach (ServerProjectTranslationDocInfo docInfo in this.projectInfo.ServerProjectTranslationDocs)
			{
				// Only documents marked as modified are uploaded.
				if (docInfo.InfoState == InfoState.Modified)
				{
					this.items.Add(docInfo);
				}
			}
			this.progressCaption = RentaZoResourceManager.Instance.GetString("SPModificationController.ApplySPChanges");
			this.run();
			this.waitForClosingProgressForm();
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override long calculateMaxProgress()
		{
			return this.items.Count;
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override long getFileProgress(int fileIndex, ServerProjectTranslationDocInfo item)
		{
			return 1;
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override void finalizeOperationInBackgroundThread()
		{
			appendProgressLine(RentaZoResourceManager.Instance.GetString("SPModificationController.ApplySPChanges"));
			appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.Applying"));

			// doing the actual upload of documents and their settings.
			Guid modificationJobGuid = this.projectManager.BeginSetDetailedProjectInfo(this.projectInfo);
			ClientJobManager.Instance.RegisterServerJob(projectInfo.ServerURL, modificationJobGuid, false);
			JobInfo jobInfo;
			try
			{
				jobInfo = ClientJobManager.Instance.WaitForJobToFinish(modificationJobGuid, true, true, () => this.cancelled);

				if (jobInfo.HadException)
				{
					string hasError = RentaZoResourceManager.Instance.GetString("Progress.Error");
					this.progressForm.SafeSetLastLineText(hasError, Color.Red);
					Exception exc = jobInfo.Exception;
					if (exc is RentaZo.Common.Job.JobFailedException && exc.InnerException != null)
						exc = exc.InnerException;

					string message, detailedMessage;
					ExceptionHandler.Instance.GetMessageAndDetailedMessage_DetailOnlyIfSevereError(exc, out message, out detailedMessage, out exc);
					this.progressForm.SafeAppendLine(message);
					this.progressForm.SafeAppendLine("");
					this.hasError = true;

				}
			}
			finally
			{
				// A cancelled job is cancelled on the server; any other outcome, failure included,
				// is ended normally.
				if (this.cancelled)
				{
					ClientJobManager.Instance.CancelJob(modificationJobGuid);
				}
				else
				{
					ClientJobManager.Instance.EndJob(modificationJobGuid);
				}
			}

			this.setProgressLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override void processFile(int fileIndex, ServerProjectTranslationDocInfo docInfo)
		{
			appendProgressLine(String.Format(RentaZoResourceManager.Instance.GetString("SPFileUploader.UploadingDoc"), docInfo.Name));
			appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.Uploading"));
			this.uploadFile(projectInfo.ServerProjectInfo.Guid, projectInfo.ServerProjectInfo.Name,
				Path.GetFileName(docInfo.BilingPath), docInfo.BilingPath);
			this.setProgressLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override string summaryTemplate
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString("SPFileUploader.SummaryTemplate");
			}
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override string footerTemplate
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString("SPFileUploader.UploadedFiles");
			}
		}

		FileStream fs;
		/// <summary>
		/// upload file to server 
		/// </summary>
		private void uploadFile(Guid serverProjectGuid, String projectName, String docname, string path)
		{
			using (RemotingInvocationContext context = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.ModerateTimeout))
			{
				this.fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				try
				{
					Byte[] buffer = new Byte[16 * 1024];
					// One progress step per 16 KB chunk plus one; for example a 40,000-byte file
					// gives 40000/16384+1 = 3 steps.
					this.progressForm.SafeSetMaxProgress((int)(this.fs.Length / buffer.Length + 1));
					this.progressForm.SafeResetProgress(false);
					long p = 0;
					int numberOfRetries = 3;

					Guid workingGuid = this.projectManager.UploadFileStart(serverProjectGuid, projectName, docname);

					int cb = fs.Read(buffer, 0, buffer.Length);
					p = 0;

					while (cb > 0)
					{
						try
						{
							this.projectManager.UploadFileBytes(workingGuid, buffer, cb, p);
						}
						catch (ServerDidNotReply)
						{
							// The same chunk is sent again at the same offset; each chunk may be
							// tried three times, and the counter is reset after a success.
							if (--numberOfRetries <= 0)
								throw;
							continue;
						}

						// The offset is the stream position after the last read, so p always
						// equals the start of the next chunk.
						p = this.fs.Position;
						numberOfRetries = 3;
						cb = this.fs.Read(buffer, 0, buffer.Length);
						
						this.progressForm.SafeStepOnlyProgress();
					}
					this.projectManager.UploadFileEnd(workingGuid);
					this.fs.Close();
					// Clearing the field after Close keeps the finally block from disposing the
					// stream a second time.
					fs = null;
				}
				finally
				{
					if (this.fs != null)
					{
						this.fs.Dispose();
					}
				}
			}
		}
	}
}
