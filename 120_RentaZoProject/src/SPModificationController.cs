/*
 * Uploads the server project documents that changed since the project was loaded, then applies the
 * project's settings on the server. The constructor picks the changed documents and runs the whole
 * operation before Execute reads the result flags. processFile sends each document's file in 16 KB
 * chunks under a new file id. endUpload then submits a modification request naming that file id
 * and waits for the resulting server job. finalizeOperationInBackgroundThread submits a request
 * carrying only the project info, waits for that job too, and records any job error in hasError.
 */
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
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Common.Application;

namespace RentaZo.Project
{
	public class SPModificationController : MultiFileAsyncProcessingBase<ServerProjectTranslationDocInfo2>
	{
		// The current server keeps no server address in the project's record: the caller names it.
		public static bool Execute(Form ownerForm, IServerProjectManager projectManager, ClientServerProjectDetailedInfo projectInfo, string serverUrl)
		{
			// The constructor runs the operation and waits for the progress form to close, so both
			// flags are settled here; the result is true only when there was neither an error nor
			// a cancel.
			SPModificationController instance = new SPModificationController(ownerForm, projectManager, projectInfo, serverUrl);
			return !(instance.HasError || instance.cancelled);
		}

		IServerProjectManager projectManager;
		ClientServerProjectDetailedInfo projectInfo;
		/// <summary>
		/// Every server job and byte transfer is registered against this address.
		/// </summary>
		string serverUrl;
		
		private SPModificationController(Form ownerForm, IServerProjectManager projectManager, ClientServerProjectDetailedInfo projectInfo, string serverUrl)
			: base(ownerForm)
		{
			this.serverUrl = serverUrl;

			this.projectManager = projectManager;
			this.projectInfo = projectInfo;
			this.items = new List<ServerProjectTranslationDocInfo2>();
			foreach (ServerProjectTranslationDocInfo2 docInfo in this.projectInfo.Documents)
			{
				// Only documents modified since the project was loaded are uploaded: the current record keeps no
				// state flag, the project keeps the loaded records in OriginalDocuments instead.
				if (isModified(docInfo))
				{
					this.items.Add(docInfo);
				}
			}
			this.progressCaption = RentaZoResourceManager.Instance.GetString("SPModificationController.ApplySPChanges");
			this.run();
			this.waitForClosingProgressForm();
		}

		private bool isModified(ServerProjectTranslationDocInfo2 docInfo)
		{
			ServerProjectTranslationDocInfo2 original;
			// With no OriginalDocuments map, or no entry for this guid, the document counts as
			// modified, which covers newly added documents.
			if (this.projectInfo.OriginalDocuments == null || !this.projectInfo.OriginalDocuments.TryGetValue(docInfo.DocumentGuid, out original))
				return true;
			// Otherwise only a changed major or minor version or export path counts, so a version
			// going from 2.1 to 2.2 triggers an upload, while a change to Name alone does not.
			return original.MajorVersion != docInfo.MajorVersion || original.MinorVersion != docInfo.MinorVersion
				|| original.ExportPath != docInfo.ExportPath;
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override long calculateMaxProgress()
		{
			// Each document is one progress unit (see getFileProgress), so three modified
			// documents give a maximum of 3.
			return this.items.Count;
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected override long getFileProgress(int fileIndex, ServerProjectTranslationDocInfo2 item)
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
			Guid modificationJobGuid = this.projectManager.BeginModifyServerProject(this.projectInfo.ServerProjectInfo.Guid,
				new ServerProjectModificationRequest
				{
					ProjectInfo = this.projectInfo.ServerProjectInfo,
					DocumentChanges = new List<DocumentChange>(),
					DivisionChanges = new List<DivisionChange>(),
					TimeZoneInfo = TimeZoneInfo.Local
				});
			// The request carries empty document and division change lists, so it sends only
			// ProjectInfo. The job is registered under serverUrl before the wait starts.
			ClientJobManager.Instance.RegisterServerJob(this.serverUrl, modificationJobGuid, false);
			JobInfo jobInfo;
			try
			{
				// The lambda hands the wait the current cancelled flag on each check.
				jobInfo = ClientJobManager.Instance.WaitForJobToFinish(modificationJobGuid, true, true, () => this.cancelled);

				if (jobInfo.HadException)
				{
					string hasError = RentaZoResourceManager.Instance.GetString("Progress.Error");
					this.progressForm.SafeSetLastLineText(hasError, Color.Red);
					Exception exc = jobInfo.Exception;
					// A JobFailedException that wraps another exception is unwrapped, so the
					// message describes the inner cause.
					if (exc is RentaZo.Common.Job.JobFailedException && exc.InnerException != null)
						exc = exc.InnerException;

					string message, detailedMessage;
					ExceptionHandler.Instance.GetMessageAndDetailedMessage_DetailOnlyIfSevereError(exc, out message, out detailedMessage, out exc);
					this.progressForm.SafeAppendLine(message);
					this.progressForm.SafeAppendLine("");
					// hasError makes Execute return false.
					this.hasError = true;

				}
			}
			finally
			{
				// This runs even if the wait throws: a cancelled job is cancelled, any other job
				// is ended.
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
		protected override void processFile(int fileIndex, ServerProjectTranslationDocInfo2 docInfo)
		{
			appendProgressLine(String.Format(RentaZoResourceManager.Instance.GetString("SPFileUploader.UploadingDoc"), docInfo.Name));
			appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.Uploading"));
			this.uploadFile(projectInfo.ServerProjectInfo.Guid, docInfo, docInfo.FullPath);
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

		/// <summary>
		/// The server takes in the uploaded file as the document's new content (an added document when the project
		/// did not hold it when loaded), and the call waits for that server job.
		/// </summary>
		private void endUpload(Guid serverProjectGuid, ServerProjectTranslationDocInfo2 docInfo, Guid fileId)
		{
			// A document found in OriginalDocuments is updated from the uploaded file and
			// reimported under its own guid. Any other document is added with no reimport target.
			bool known = this.projectInfo.OriginalDocuments != null && this.projectInfo.OriginalDocuments.ContainsKey(docInfo.DocumentGuid);
			ServerProjectModificationRequest request = new ServerProjectModificationRequest
			{
				DocumentsDataFileId = fileId,
				DocumentChanges = new List<DocumentChange>
				{
					new DocumentChange
					{
						DocumentGuid = docInfo.DocumentGuid,
						Task = known ? DocumentChange.ChangeOperations.UpdateFromTransport : DocumentChange.ChangeOperations.Add,
						ImportOptions = new DocumentChange.DocumentImportOptions { BilingualFile = true, ReimportDocument = known ? docInfo.DocumentGuid : (Guid?)null }
					}
				},
				DivisionChanges = new List<DivisionChange>(),
				TimeZoneInfo = TimeZoneInfo.Local
			};
			Guid jobId = this.projectManager.BeginModifyServerProject(serverProjectGuid, request);
			ClientJobManager.Instance.RegisterServerJob(this.serverUrl, jobId, false);
			try
			{
				// The job's result is not inspected here, unlike in
				// finalizeOperationInBackgroundThread. The same cancel-or-end cleanup follows.
				ClientJobManager.Instance.WaitForJobToFinish(jobId, true, true, () => this.cancelled);
			}
			finally
			{
				if (this.cancelled)
					ClientJobManager.Instance.CancelJob(jobId);
				else
					ClientJobManager.Instance.EndJob(jobId);
			}
		}

		/// <summary>
		/// fs is held only while uploadFile runs. It is nulled after a normal close so that the
		/// finally block does not dispose it again.
		/// </summary>
		FileStream fs;
		/// <summary>
		/// upload file to server: the bytes go under a new file id through the job manager, and the server takes the
		/// file in by a modification request naming the document (see endUpload; the older server's upload calls are gone)
		/// </summary>
		private void uploadFile(Guid serverProjectGuid, ServerProjectTranslationDocInfo2 docInfo, string path)
		{
			using (RemotingInvocationContext context = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.ModerateTimeout))
			{
				this.fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				try
				{
					Byte[] buffer = new Byte[16 * 1024];
					// The maximum is one step per full 16 KB chunk plus one. A 40,000-byte file
					// gives 40000/16384 + 1 = 3 and is sent as 16,384, 16,384 and 7,232 bytes.
					this.progressForm.SafeSetMaxProgress((int)(this.fs.Length / buffer.Length + 1));
					this.progressForm.SafeResetProgress(false);
					long p = 0;
					int numberOfRetries = 3;

					// All chunks of this file go under this new guid, which endUpload passes as
					// DocumentsDataFileId.
					Guid workingGuid = Guid.NewGuid();

					// An empty file reads 0 bytes, so no chunk is sent, but endUpload still runs
					// with the new guid.
					int cb = fs.Read(buffer, 0, buffer.Length);
					p = 0;

					while (cb > 0)
					{
						try
						{
							ClientJobManager.Instance.SendBytes(this.serverUrl, workingGuid, buffer, cb, p);
						}
						catch (ServerDidNotReply)
						{
							// On ServerDidNotReply, continue resends the same buffer at the same
							// offset p, because neither cb nor p has changed. The third failure in
							// a row for one chunk rethrows.
							if (--numberOfRetries <= 0)
								throw;
							continue;
						}

						// p becomes the offset of the next chunk, and the retry count starts again
						// at 3 for it.
						p = this.fs.Position;
						numberOfRetries = 3;
						cb = this.fs.Read(buffer, 0, buffer.Length);
						
						this.progressForm.SafeStepOnlyProgress();
					}
					// The server request is made only after every chunk has been sent.
					this.endUpload(serverProjectGuid, docInfo, workingGuid);
					this.fs.Close();
					fs = null;
				}
				finally
				{
					// fs is still set here only if an exception was thrown before the normal
					// close.
					if (this.fs != null)
					{
						this.fs.Dispose();
					}
				}
			}
		}
	}
}
