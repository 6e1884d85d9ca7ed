using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.ReferenceDocuments.Common;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Belikov.GenuineChannels.GenuineExceptions;
using System.Threading;
using RentaZo.Security;
using RentaZo.Common.Utils;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Controls.Job;

namespace RentaZo.ReferenceDocuments.Transport
{
	public class ImportRemoteReferenceDocsJob : ResumableJobWithExecutionContext<IGuiContextOwnerForm>
	{
		public ImportRemoteReferenceDocsJob(CorpusInfo corpusInfo, IList<string> fileNames)
		{
			this.fileNames = new List<string>(fileNames);
			this.corpusInfo = corpusInfo;
			jobInfo.UnattendedJob = true;

			JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.MaxGlobalProgress = 3;
			JobInfo.CurrentGlobalProgress = 0;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString(
				"Corpus.Import.Remote.ProgressTitle");
		}
		[Serializable]
		private class ImportRemoteRefDocJobState : ResumableJobStateBase
		{
			public CorpusInfo corpusInfo;
			public List<string> fileNames = new List<string>();
			public string exportedFileName;
			public Guid uploadedFileGuid;
			public long uploadOffset;
			public Guid serverJobId;
			protected override IResumableJob createJobPrototypeWithThisState()
			{
				return new ImportRemoteReferenceDocsJob(corpusInfo, fileNames)
					{
						JobPhase = JobPhase,
						exportedFileName = exportedFileName,
						uploadedFileGuid = uploadedFileGuid,
						uploadOffset = uploadOffset,
						serverJobId = serverJobId
					};
			}
		}

		public override void DoJob()
		{
			if (corpusInfo.IsLocal())
			{
				throw new InvalidOperationException("Corpus is local.");
			}
			if (!ClientSessionManager.Instance.IsServerVersionMinimum(ImportRemoteCorpusSupported, corpusInfo.ServerURL))
			{
				throw new InvalidOperationException("Server does not support import yet.");
			}
			IServerCorpusManager refDocManRemote = ((IServerCorpusManager)
				RemotingClientHelper.Instance.GetObject(typeof(IServerCorpusManager), corpusInfo.ServerURL, "ServerCorpusManager"));
			IServerJobManager serverJobMan = (IServerJobManager)
				RemotingClientHelper.Instance.GetObject(typeof(IServerJobManager), corpusInfo.ServerURL, "ServerJobManager");

			bool jobStarted = false;
			// Upload the files.
			if (JobPhase < 1 || (exportedFileName != null && !File.Exists(exportedFileName)))
			{
				// Step 1/3: Uploading imported files
				JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.MemoQUI, "Corpus.ImportXliff.Remote.Step1");
				JobInfo.LogInfo(JobInfo.CommonTexts.Start);

				// Export the files to a zip archive.
				JobInfo.MaxProgress = fileNames.Count;
				JobInfo.CurrentProgress = 0;
				exportedFileName = Bridarix.Utils.TempPathHelper.GetTempFileNameC();
				using (FileStream fsZip = new FileStream(exportedFileName, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					using (ZipOutputStream outputStream = new ZipOutputStream(fsZip))
					{
						foreach (string filePath in fileNames)
						{
							outputStream.PutNextEntry(new ZipEntry(Path.GetFileName(filePath)));
							using (FileStream fsIn = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
							{
								byte[] buff = new byte[200 * 1024];
								int readSize;
								while ((readSize = fsIn.Read(buff, 0, buff.Length)) > 0)
								{
									outputStream.Write(buff, 0, readSize);
								}
							}
							JobInfo.CurrentProgress++;
						}
					}
				}

				JobPhase = 1;
				this.uploadOffset = 0;
				JobInfo.LogInfo(JobInfo.CommonTexts.Finish);
				onStatusChanged();
			}

			try
			{
				// Step 2/3: Upload exported data to server
				if (JobPhase < 2)
				{
					JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.MemoQUI, "Corpus.ImportXliff.Remote.Step2");
					JobInfo.LogInfo(JobInfo.CommonTexts.Start);

					// GUID for remote uploaded data.
					// It is a not-so-good hack, but it would be difficult to serialize and deserialize on the server
					//  when all references point to .NET Remoting-created proxies.
					if (uploadedFileGuid == Guid.Empty)
					{
						uploadedFileGuid = JobInfo.JobId;
					}

					using (FileStream fs = new FileStream(exportedFileName, FileMode.Open, FileAccess.Read))
					{
						using (RemotingInvocationContext ric = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.TimeOutLongest))
						{
							fs.Seek(uploadOffset, SeekOrigin.Begin);
							int sendRetries = 3;
							// This loop tries to repeat the Send, if it fails, at least 3 times.
							// When the second Send succeeds, it resets the sendRetries counter,
							//  so another series of 3 attempts is started if it fails again.
							const int blockLength = 50 * 1024;
							int readNow = 0;
							byte[] blockBuffer = new byte[blockLength];
							JobInfo.MaxProgress = (int)fs.Length;
							while ((readNow = fs.Read(blockBuffer, 0, blockBuffer.Length)) > 0)
							{
								bool retry;
								do
								{
									retry = false;
									try
									{
										serverJobMan.SendBytes(uploadedFileGuid, blockBuffer, readNow, uploadOffset);
									}
									catch (ServerDidNotReply)
									{
										if (--sendRetries <= 0)
										{
											throw;
										}
										Thread.Sleep(5000);
										retry = true;
										continue;
									}
									if (JobInfo.IsCancelled)
									{
										return;
									}

									uploadOffset += readNow;
									JobInfo.CurrentProgress = (int)uploadOffset;
									onStatusChanged();
									sendRetries = 3;
								}
								while (retry);
							}
						}
					}

					JobPhase = 2;
					File.Delete(exportedFileName);
					exportedFileName = null;
					JobInfo.LogInfo(JobInfo.CommonTexts.Finish);
					onStatusChanged();
				}

				JobInfo.CurrentProgress = 0;
				jobInfo.CurrentGlobalProgress++;

				// Step 3a/3: Call importing on server.
				if (JobPhase < 3)
				{
					serverJobId = refDocManRemote.BeginImportDocuments(new ReferenceDocumentsImportOptions() {
						CorpusGuid = corpusInfo.Guid,
						UploadedDataGuid = uploadedFileGuid
					});
					jobStarted = true;
					JobPhase = 3;
					onStatusChanged();
				}

				// Step 3b/3: Wait for the job to finish on the server.
				if (JobPhase < 4)
				{
					JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.MemoQUI, "Corpus.ImportXliff.Remote.Step3");
					JobInfo.LogInfo(JobInfo.CommonTexts.Start);

					// When starting the subjob, we can hide the form and resume later, so the server status can be well observed.
					base.canHideProgressForm();
					// Wait for the invoked remote job to complete.
					try
					{
						ClientJobManager.Instance.RegisterServerJob(corpusInfo.ServerURL, serverJobId, false);
						ClientJobManager.Instance.SubsribeToJobChange(serverJobId, new ClientJobManager.JobChangedDelegate(serverJobStatusChanged));
						try
						{
							while (!ClientJobManager.Instance.GetIsJobFinished(serverJobId)
								&& !this.JobInfo.IsCancelled)
							{
								Thread.Sleep(500);
							}

							// If we come here, the job has succeeded, or has failed, or has been cancelled.
							if (JobInfo.IsCancelled && !JobInfo.IsSuspended)
							{
								ClientJobManager.Instance.CancelJob(serverJobId);
							}
						}
						finally
						{
							if (!JobInfo.IsCancelled)
							{
								ClientJobManager.Instance.EndJob(serverJobId);
							}
						}
					}
					catch (JobDoesNotExistException)
					{
						if (jobStarted)
						{
							// The job died. We do not resurrect it.
							throw;
						}
						// So jobStarted was false. We'll try again from the start, we handle this situation normally.
						JobPhase = 0;
						JobInfo.CurrentGlobalProgress = 0;
						onStatusChanged();
						DoJob();
						return;
					}

					if (JobInfo.IsCancelled)
					{
						return;
					}

					JobInfo.LogInfo(JobInfo.CommonTexts.Finish);
					JobPhase = 4;
					onStatusChanged();
				}

				JobInfo.CurrentProgress = 0;
				JobInfo.CurrentGlobalProgress++;
			}
			catch (Exception ex)
			{
				if (JobBase.IsServerUnavaliableException(ex))
				{
					JobInfo.LogInfoLocalized(ExceptionMessageSources.MemoQUI, "JobManagement.JobDescription.ServerUnavailable");
					JobInfo.IsSuspended = true;
					onStatusChanged();
					return;
				}
				throw;
			}
		}

		private void serverJobStatusChanged(JobInfo serverJobInfo)
		{
			// Take over the progress status of the job that runs on the server.
			JobInfo.MaxProgress = serverJobInfo.MaxProgress;
			JobInfo.CurrentProgress = serverJobInfo.CurrentProgress;
		}

		public override void UpdateResourceLastUsedTime()
		{
			// Do nothing, there are no resources.
		}

		protected override ResumableJobStateBase createJobState()
		{
			return new ImportRemoteRefDocJobState()
			{
				corpusInfo = corpusInfo,
				fileNames = fileNames,
				exportedFileName = exportedFileName,
				uploadedFileGuid = uploadedFileGuid,
				uploadOffset = uploadOffset,
				serverJobId = serverJobId,
				JobPhase = JobPhase
			};
		}

		public static RentaZoVersion ImportRemoteCorpusSupported = new RentaZoVersion(4, 5, 70);
		private CorpusInfo corpusInfo;
		private List<string> fileNames = new List<string>();
		private string exportedFileName;
		private Guid uploadedFileGuid;
		private long uploadOffset;
		private Guid serverJobId;
	}
}
