/*
 * Runs a resumable client job that exports reference documents from a server corpus in three
 * steps. It starts a server-side export and waits for it to finish, downloads the resulting
 * package into a temporary file in chunks, and unzips its entries into the export directory.
 * JobPhase records how far the job has got. createJobState saves that phase with the server job
 * id, the temp file name and the download offset, so a restored job skips finished steps and
 * resumes the download where it stopped. Errors showing the server is unavailable during the first
 * two steps suspend the job instead of failing it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using System.Linq;

using Belikov.GenuineChannels.GenuineExceptions;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Controls.Job;
using RentaZo.Common.Application;
using CompressionOptions = RentaZo.Common.Application.UserApplicationData.CompressionOptions;
using RentaZo.Common.Utils;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Transport
{
    /** The class for exporting reference documents from a remote corpus.
    */
	public partial class ExportRemoteReferenceDocsJob : ResumableJobWithExecutionContext<IGuiContextOwnerForm>
	{
		Common.CorpusInfo corpusInfo;
		List<RefDocInfo> docInfosToExport;
		string exportDirectory;
		string exportFileName;
		XliffExportCompressOptions compressionOption;

		/// <summary>
		/// State kept across a suspension: the temp file the package goes into, the id of the
		/// server's export job, and how many bytes have already been written.
		/// </summary>
		string downloadedFileName;
		Guid serverJobId;
		long downloadOffset;


		/// <summary>
		/// The document list is copied, so later changes to the caller's list do not affect the
		/// job.
		/// </summary>
		public ExportRemoteReferenceDocsJob(List<RefDocInfo> docInfosToExport, Common.CorpusInfo corpusInfo, XliffExportCompressOptions compressionOption, string exportDirectory, string exportFileName)
		{
			this.docInfosToExport = new List<RefDocInfo>();
			this.docInfosToExport.AddRange(docInfosToExport);

			this.corpusInfo = corpusInfo;
			this.compressionOption = compressionOption;
			this.exportDirectory = exportDirectory;
			this.exportFileName = exportFileName;

			jobInfo.UnattendedJob = true;

			//Progress:
			//1. Server: export refdocs or create export refdocs package
			//2. Download file package to client
			//3. Unpack file package to (local) export directory
			JobInfo.HasNonGradualGlobalProgress = true; //don't show that annoying progress indicator because we don't know what to show there
			// The three global steps match the phases listed above; DoJob raises
			// CurrentGlobalProgress once after each one.
			JobInfo.MaxGlobalProgress = 3;
			JobInfo.CurrentGlobalProgress = 0;

			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Corpus.Export.Remote.ProgressTitle");
		}

		/// <summary>
		/// Exports the documents returned by listServerDocuments one file each, into the directory
		/// of filePath. filePath's name without extension becomes exportFileName, which DoJob uses
		/// only when the package has a single entry.
		/// </summary>
		public ExportRemoteReferenceDocsJob(Common.CorpusInfo corpusInfo, string filePath)
			 : this(new List<RefDocInfo>(listServerDocuments(corpusInfo)), corpusInfo,
				XliffExportCompressOptions.ExportIndividually, Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath))
		{ }


		#region Overrides

		//Actions up to and including step 2 are accumulated inside CurrentGlobalProgress
		public override void DoJob()
		{
			if (corpusInfo.IsLocal())
				throw new InvalidOperationException("Corpus is local.");

			try
			{
				IServerCorpusManager remoteCorpusManager = (IServerCorpusManager)RemotingClientHelper.Instance.GetObject(typeof(IServerCorpusManager), corpusInfo.ServerURL, "ServerCorpusManager");
				IServerJobManager remoteJobManager = (IServerJobManager)RemotingClientHelper.Instance.GetObject(typeof(IServerJobManager), corpusInfo.ServerURL, "ServerJobManager");

				//Step 1: Export server-side
				bool newJobStartedSeriously = false;
				// Step 1 runs on a fresh job. It also runs when a resumed job's temp file has
				// vanished before unzipping; a new server export then starts and the download
				// restarts at offset 0.
				if (JobPhase < 1 || (JobPhase < 4 && downloadedFileName != null && !File.Exists(downloadedFileName)))
				{
					ReferenceDocumentsExportOptions options = new ReferenceDocumentsExportOptions();
                    options.CorpusGuid = corpusInfo.Guid;
					options.DocumentGuids = docInfosToExport.Select(delegate(RefDocInfo doc) { return doc.ID; }).ToArray();
					// Only the single-file choice is passed to the server as compression; any
					// other option maps to no compression.
					options.CompressionOption = compressionOption == XliffExportCompressOptions.CompressInSingleFile ? CompressionOptions.CompressInSingleFile : CompressionOptions.None;

					serverJobId = remoteCorpusManager.BeginExportDocuments(options);

					// Records that this run created the server job, so a JobDoesNotExistException
					// in the wait below is rethrown instead of ignored.
					newJobStartedSeriously = true;
					downloadOffset = 0;

					JobPhase = 1;
					onStatusChanged();
				}
				//Patiently wait for the server to export the refdoc
				if (JobPhase < 2)
				{
					JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.MemoQUI, "Corpus.ExportXliff.Remote.Step1");
					JobInfo.LogInfo(JobInfo.CommonTexts.Start);
					try
					{
						// Registers the server job, forwards its progress to this job through
						// serverJobStatusChanged, and then checks every 500 ms until the server
						// job ends or this job is cancelled.
						ClientJobManager.Instance.RegisterServerJob(corpusInfo.ServerURL, serverJobId, false);
						ClientJobManager.Instance.SubsribeToJobChange(serverJobId, serverJobStatusChanged);
						try
						{
							while (!ClientJobManager.Instance.GetIsJobFinished(serverJobId)
								   && !JobInfo.IsCancelled)
							{
								Thread.Sleep(500);
							}

							// A plain cancellation also cancels the server job, while a suspension
							// leaves it running for the resumed job to pick up.
							if (JobInfo.IsCancelled && !JobInfo.IsSuspended)
								ClientJobManager.Instance.CancelJob(serverJobId);
						}
						finally
						{
							if (!JobInfo.IsCancelled)
								ClientJobManager.Instance.EndJob(serverJobId);
						}
					}
					catch (JobDoesNotExistException) //before remote exporting started
					{
						// For a resumed job, a server job that no longer exists is tolerated, and
						// the job goes on to the download.
						if (newJobStartedSeriously)
							throw;
					}

					if (JobInfo.IsCancelled)
						return;

					JobInfo.LogInfo(JobInfo.CommonTexts.Finish);
					JobPhase = 2;
					onStatusChanged();
				}

				JobInfo.CurrentProgress = 0;
				jobInfo.CurrentGlobalProgress++;

				//Step 2: Download file package to local temporary directory
				if (JobPhase < 3)
				{
					JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.MemoQUI, "Corpus.ExportXliff.Remote.Step2");
					JobInfo.LogInfo(JobInfo.CommonTexts.Start);

					// A resumed download keeps using the same temp file.
					if (downloadedFileName == null)
						downloadedFileName = TempPathHelper.GetTempFileNameC();

					// OpenOrCreate keeps bytes already written, and seeking to downloadOffset
					// places new chunks right after them. For example, a suspension at 131072
					// bytes resumes writing at byte 131072.
					using (FileStream outputFilestream = new FileStream(downloadedFileName, FileMode.OpenOrCreate, FileAccess.Write))
					{
						using (RemotingInvocationContext invocationContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.ExtraLong))
						{
							outputFilestream.Seek(downloadOffset, SeekOrigin.Begin);

							// Up to three ServerDidNotReply failures in a row are tolerated, with
							// a 5 second pause after each, and a successful call resets the count.
							// Setting readSize to 1 keeps the loop going for the retry; a read of
							// 0 bytes ends it.
							int errorCount = 3;
							int readSize = 0;
							do
							{
								try
								{
									// Reads the next chunk starting at downloadOffset and also
									// returns the package's total length, which sets the progress
									// maximum.
									readSize = remoteJobManager.GetBytes(serverJobId, out var bytes, out var totalExportedFileLength, downloadOffset);

									if (JobInfo.IsCancelled)
										return;

									if (readSize > 0)
									{
										outputFilestream.Write(bytes, 0, readSize);

										jobInfo.MaxProgress = (int)totalExportedFileLength;
										downloadOffset += readSize;
										jobInfo.CurrentProgress = (int)downloadOffset;
										onStatusChanged();
									}

									errorCount = 3;
								}
								catch (ServerDidNotReply)
								{
									if (--errorCount <= 0)
										throw;
									readSize = 1;
									Thread.Sleep(5000);
								}
							} while (readSize > 0);

							//end remote reading actions silently
							remoteJobManager.GetBytes(serverJobId, out var bytes2, out var totalExportedFileLength2, -1);
						}
					}

					JobInfo.LogInfo(JobInfo.CommonTexts.Finish);
					JobPhase = 3;
					onStatusChanged();
				}

				JobInfo.CurrentProgress = 0;
				jobInfo.CurrentGlobalProgress++;
			}
			catch (Exception ex)
			{
				// A server outage in steps 1 or 2 suspends the job instead of failing it, and the
				// saved phase and offset let it resume later.
				if (IsServerUnavaliableException(ex))
				{
					JobInfo.LogInfoLocalized(ExceptionMessageSources.MemoQUI, "JobManagement.JobDescription.ServerUnavailable");
					JobInfo.IsSuspended = true;
					onStatusChanged();
					return;
				}

				throw;
			}

			//Step 3: Unzip
			if (JobPhase < 4)
			{
				JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.MemoQUI, "Corpus.ExportXliff.Remote.Step3");
				JobInfo.LogInfo(JobInfo.CommonTexts.Start);

				using (FileStream inputFilestream = new FileStream(downloadedFileName, FileMode.Open, FileAccess.Read))
				{
					ZipFile zipFile = new ZipFile(inputFilestream);
					// The first pass only counts entries, so the second pass can tell whether the
					// package holds exactly one file.
					int entryCount = 0;
					foreach (Object element in zipFile)
					{
						ZipEntry entry = (ZipEntry)element;
						entryCount++;
					}
					foreach (ZipEntry entry in zipFile)
					{
						if (JobInfo.IsCancelled)
							return;

						var fileName = entry.Name;

						// A single-entry package is renamed to exportFileName with the entry's
						// extension; for example, entry doc1.xlf with exportFileName Report
						// becomes Report.xlf. When there are several entries, their own names are
						// kept.
						if (entryCount == 1 && !String.IsNullOrEmpty(exportFileName))
							fileName = exportFileName + Path.GetExtension(entry.Name);

						// Entry names can contain folders, so the full path is resolved and
						// checked against the export directory before anything is written, and
						// missing subfolders are created.
						var outputFileName = Path.GetFullPath(Path.Combine(exportDirectory, fileName));
						if (!isInsideDirectory(exportDirectory, outputFileName))
							throw new InvalidDataException("Package entry points outside the export directory: " + entry.Name);
						if (!Directory.Exists(Path.GetDirectoryName(outputFileName)))
							Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));

						using (var zipStream = zipFile.GetInputStream(entry))
						using (var outputStream = new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							var buffer = new byte[200 * 1024];
							int readSize;
							while ((readSize = zipStream.Read(buffer, 0, buffer.Length)) > 0)
								outputStream.Write(buffer, 0, readSize);
						}
					}
				}

				// The downloaded package is deleted unless the job was suspended.
				if (!JobInfo.IsSuspended && File.Exists(downloadedFileName))
					IOHelper.DeleteFileRetry(downloadedFileName);

				// int.MaxValue puts the job past every phase check, so a restored state runs no
				// step again.
				JobPhase = int.MaxValue;

				JobInfo.LogInfo(JobInfo.CommonTexts.Finish);
				onStatusChanged();

				JobInfo.CurrentGlobalProgress++;
			}
		}

		/// <summary>
		/// An empty base means the current directory. A separator is appended before the prefix
		/// test so that a sibling such as C:\Export2 does not match the base C:\Export, and case is
		/// ignored.
		/// </summary>
		private static bool isInsideDirectory(string baseDirectory, string fullPath)
		{
			var basePath = Path.GetFullPath(String.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				basePath += Path.DirectorySeparatorChar;
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Copies the server job's progress onto this job while step 1 waits.
		/// </summary>
		void serverJobStatusChanged(JobInfo serverJobInfo)
		{
			JobInfo.MaxProgress = serverJobInfo.MaxProgress;
			JobInfo.CurrentProgress = serverJobInfo.CurrentProgress;
		}

		public override void UpdateResourceLastUsedTime()
		{
		}

		/// <summary>
		/// Captures everything needed to rebuild the job, including JobPhase, so a suspended job
		/// resumes at the step it had reached.
		/// </summary>
		protected override ResumableJobStateBase createJobState()
		{
			var jobState = new ExportRemoteRefDocJobState();
			jobState.corpusInfo = corpusInfo;
			jobState.docInfosToExport = docInfosToExport;
			jobState.exportDirectory = exportDirectory;
			jobState.exportFileName = exportFileName;
			jobState.compressionOption = compressionOption;
			jobState.downloadedFileName = downloadedFileName;
			jobState.serverJobId = serverJobId;
            jobState.downloadOffset = downloadOffset;

			jobState.JobPhase = JobPhase;

			return jobState;
		}

		#endregion


		#region compound class ExportRemoteRefDocJobState

		/// <summary>
		/// Serializable holder of the job state. createJobPrototypeWithThisState rebuilds the job
		/// through the public constructor and then restores the phase, download offset, temp file
		/// and server job id, which that constructor does not take.
		/// </summary>
		[Serializable]
		private class ExportRemoteRefDocJobState : ResumableJobStateBase
		{
			public Common.CorpusInfo corpusInfo;
			public List<RefDocInfo> docInfosToExport;
			public string exportDirectory;
			public string exportFileName;
			public XliffExportCompressOptions compressionOption;
			public string downloadedFileName;
			public Guid serverJobId;
			public long downloadOffset;

			protected override IResumableJob createJobPrototypeWithThisState()
			{
				var job = new ExportRemoteReferenceDocsJob(docInfosToExport, corpusInfo, compressionOption, exportDirectory, exportFileName);

				job.JobPhase = JobPhase;
				job.downloadOffset = downloadOffset;
				job.downloadedFileName = downloadedFileName;
				job.serverJobId = serverJobId;

				return job;
			}
		}

		#endregion
	}
}
