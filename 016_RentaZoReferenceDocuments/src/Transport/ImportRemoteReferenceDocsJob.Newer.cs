using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Bridarix.Utils;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Job;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// Written from its callers (158's ImportReferenceDocsJob): the newer form of the remote corpus import, a job with an
	/// execution context (ImportRemoteReferenceDocsJob.cs holds the older, resumable form taking a Form): the files are
	/// packed into a zip, uploaded, and the server imports them into the corpus.
	/// </summary>
	public class ImportRemoteReferenceDocsJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
	{
		private readonly CorpusInfo corpusInfo;
		private readonly List<string> fileNames;

		public ImportRemoteReferenceDocsJob(CorpusInfo corpusInfo, IList<string> fileNames)
		{
			this.corpusInfo = corpusInfo;
			this.fileNames = new List<string>(fileNames);
			JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.MaxGlobalProgress = 3;
			JobInfo.CurrentGlobalProgress = 0;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Corpus.Import.Remote.ProgressTitle");
		}

		public override void DoJob()
		{
			if (corpusInfo.IsLocal())
				throw new InvalidOperationException("Corpus is local.");
			var corpusManager = (IServerCorpusManager)RemotingClientHelper.Instance.GetObject(typeof(IServerCorpusManager), corpusInfo.ServerURL, "ServerCorpusManager");
			var jobManager = (IServerJobManager)RemotingClientHelper.Instance.GetObject(typeof(IServerJobManager), corpusInfo.ServerURL, "ServerJobManager");

			string package = Path.GetTempFileName();
			try
			{
				// Step 1: the files are packed into one zip.
				JobInfo.MaxProgress = fileNames.Count;
				JobInfo.CurrentProgress = 0;
				using (var fsZip = new FileStream(package, FileMode.Create, FileAccess.Write, FileShare.None))
				using (var zip = new ZipOutputStream(fsZip))
				{
					foreach (string filePath in fileNames)
					{
						zip.PutNextEntry(new ZipEntry(Path.GetFileName(filePath)));
						using (var fsIn = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
							fsIn.CopyTo(zip);
						JobInfo.CurrentProgress++;
					}
				}
				JobInfo.CurrentGlobalProgress++;

				// Step 2: the package is uploaded.
				Guid uploadedFileGuid = JobInfo.JobId;
				using (var fs = new FileStream(package, FileMode.Open, FileAccess.Read))
				using (new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.TimeOutLongest))
				{
					byte[] block = new byte[50 * 1024];
					long offset = 0;
					int read;
					JobInfo.MaxProgress = (int)fs.Length;
					while ((read = fs.Read(block, 0, block.Length)) > 0)
					{
						if (JobInfo.IsCancelled)
							return;
						jobManager.SendBytes(uploadedFileGuid, block, read, offset);
						offset += read;
						JobInfo.CurrentProgress = (int)offset;
					}
				}
				JobInfo.CurrentProgress = 0;
				JobInfo.CurrentGlobalProgress++;

				// Step 3: the server imports the package; wait for its job.
				Guid serverJobId = corpusManager.BeginImportDocuments(new ReferenceDocumentsImportOptions
				{
					CorpusGuid = corpusInfo.Guid,
					UploadedDataGuid = uploadedFileGuid
				});
				ClientJobManager.Instance.RegisterServerJob(corpusInfo.ServerURL, serverJobId, false);
				try
				{
					while (!ClientJobManager.Instance.GetIsJobFinished(serverJobId) && !JobInfo.IsCancelled)
						Thread.Sleep(500);
					if (JobInfo.IsCancelled)
					{
						ClientJobManager.Instance.CancelJob(serverJobId);
						return;
					}
				}
				finally
				{
					if (!JobInfo.IsCancelled)
						ClientJobManager.Instance.EndJob(serverJobId);
				}
				JobInfo.CurrentGlobalProgress++;
			}
			finally
			{
				IOHelper.DeleteFileRetry(package);
			}
		}
	}
}
