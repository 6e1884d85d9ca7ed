using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using System;
using System.IO;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// Synchronizes a full offline termbase. During synchronization, the termbase will be read-only to provide
	/// a consistent state.
	/// </summary>
	public class TBSynchronizer : JobWithProgressFormBaseOld
	{
		private TBGlobalInfo tbInfo;
		private bool downloadChanges;

		/// <summary>
		/// Constructs an instance of this class.
		/// </summary>
		/// <param name="owner">Owner window.</param>
		/// <param name="tbInfo">Termbase info.</param>
		/// <param name="downloadChanges">True if we want to download the changes after the upload.</param>
		public TBSynchronizer(Form owner, TBGlobalInfo tbInfo, bool downloadChanges)
			: base(owner, null)
		{
			this.tbInfo = tbInfo;
			this.downloadChanges = downloadChanges;

			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("Termbase.SyncOffline.Progress.Caption");
			// Three steps always run; downloading changes adds two more, for the download and for
			// processing the received data.
			this.JobInfo.MaxGlobalProgress = 3 + (downloadChanges ? 2 : 0);
		}

		/// <summary>
		/// Do the total synchronization.
		/// </summary>
		public override void DoJob()
		{
			// Log initial info.
			this.JobInfo.LogInfoLocalized(ExceptionMessageSources.External, "Termbase.SyncOffline.Progress.Text");

			// The step counter below is incremented by hand, so this maximum must be kept in line
			// with it.
			this.JobInfo.MaxProgress = 5;    // manually maintained

			// We want this TB on the user's computer, but we don't force it to sync.
			ProjectTBManager.Instance.UpdateRemoteRegistrations(new Guid[] { tbInfo.Guid }, false, false);

			ITermBase termBase = TBFunctions.GetTB(tbInfo.Guid);
			IServerTermbaseManager serverTBManager = RemotingObjectFactory.GetServerTermbaseManager(tbInfo.Url, RemotingGuiBehavior.NoGUI);

			// The read-only flag is cleared before the build session opens and is set again inside
			// the session, so the offline copy is locked only for the synchronization itself.
			TBOperationsHelper.SetReadOnly(termBase, false);

			using (TempPathHelper.GetTempFileForScope(out string syncUploadFileLocalName))
			using (TempPathHelper.GetTempFileForScope(out string syncDownloadFileLocalName))
			{
				IBuildSession buildSession = termBase.GetBuildSession(LifecycleManagedResourceTag.TBGui);
				try
				{
					TBGlobalInfo info;
					Guid serverJob = Guid.Empty;
					Guid syncUploadGuid;

					this.JobInfo.CurrentProgress++;

					// lock the offline TB so no editing will be possible. 
					// This is necessary to keep the correspondance between the offline and the online TBs.
					info = buildSession.Info;
					// While the server job runs, the offline copy must stay unchanged so it still
					// matches the upload file.
					info.ReadOnly = true;
					buildSession.UpdateInfo(info);

					// Generate upload file.
					buildSession.GetSynchroUploadData(syncUploadFileLocalName);
					JobInfo.CurrentGlobalProgress++;

					// Upload the file.
					syncUploadGuid = Guid.NewGuid();
					ClientUploaderDownloader.UploadFile(tbInfo.Url, syncUploadGuid, syncUploadFileLocalName, this.JobInfo, false);

					// The upload reports its own progress through the same job info, so the step
					// counter is reset and the global step is set outright.
					this.JobInfo.CurrentProgress = 0;
					this.JobInfo.CurrentGlobalProgress = 2;

					// Start server job.
					serverJob = serverTBManager.BeginSynchronizeOfflineTB(info.OriginalGuid, new BeginSynchronizeOfflineTBParams { UploadedFileId = syncUploadGuid, OfflineCopyGuid = termBase.Info.Guid, ReleaseOfflineCopy = !downloadChanges });

					// Run server job.
					ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, tbInfo.Url, serverJob, false, false, false);

					this.JobInfo.CurrentGlobalProgress++;

					if (downloadChanges)
					{
						// Get download job file.
						using (FileStream stream = new FileStream(syncDownloadFileLocalName, FileMode.Create, FileAccess.Write))
						{
							UploaderDownloader.Download(
								(buffer, getBytesSize, fileSize, offset) =>
								{
									// Get bytes from the buffer.
									int bytesReceived = ClientJobManager.Instance.GetBytes(serverJob, out buffer, out fileSize, offset);

									// Write them to the output stream.                                
									stream.Seek(offset, SeekOrigin.Begin);
									stream.Write(buffer, 0, bytesReceived);

									this.JobInfo.MaxProgress = (int)fileSize;
									this.JobInfo.CurrentProgress = (int)offset;

									return bytesReceived;
								},
								() => this.JobInfo.IsCancelled);
						}
						this.JobInfo.CurrentGlobalProgress++;

						// unlock the TB.
						info.ReadOnly = false;
						buildSession.UpdateInfo(info);

						// Create transaction in local zip file.
						if (new FileInfo(syncDownloadFileLocalName).Length > 0)
						{
							int clientTransactionCode = buildSession.ProcessSynchroDownloadData(syncDownloadFileLocalName);
							// The server is acknowledged only when an original guid is known.
							if (tbInfo.OriginalGuid != Guid.Empty)
							{
								// Acknowledge to the server.
								serverTBManager.EndSynchronizeOfflineTB(tbInfo.OriginalGuid,
									new EndSynchronizeOfflineTBParams { OfflineCopyGuid = termBase.Info.Guid, TransactionCode = clientTransactionCode });
							}
						}

						// Creation of transaction in progress.                     
						this.JobInfo.CurrentGlobalProgress++;
					}
				}
				finally
				{
					buildSession?.TryDispose();
				}
			}
		}
	}
}
