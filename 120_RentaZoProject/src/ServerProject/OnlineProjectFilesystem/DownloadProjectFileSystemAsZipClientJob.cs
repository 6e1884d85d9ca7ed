using System;
using System.Linq;
using System.Text;
using System.IO;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;
using Bridarix.Utils.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Utils.Zip;

namespace RentaZo.Project.ServerProject.OnlineProjectFilesystem
{
	/// <summary>
	/// Client-side job to download and zip or simply download content from server.
	/// </summary>
	public class DownloadProjectFileSystemAsZipClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
	{
		private readonly ClientProjectFilesystemManager filesystemManager;
		private String targetPath;
		private FilesystemEntryId[] filesToDownload;
		private bool unzip;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="filesystemManager">Client filesystem manager.</param>
		/// <param name="serverUrl">URL to communicate with the server.</param>
		/// <param name="targetPath">Full path to the target, including the filename.</param>
		/// <param name="filesToDownload">Files to download. Cannot be empty.</param>
		/// <param name="unzip">True to unzip, false to just download a zip file.</param>
		public DownloadProjectFileSystemAsZipClientJob(ClientProjectFilesystemManager filesystemManager, String serverUrl, String targetPath, FilesystemEntryId[] filesToDownload, bool unzip)
			: base(serverUrl, false)
		{
			this.filesystemManager = filesystemManager;

			this.targetPath = targetPath;
			this.filesToDownload = filesToDownload;
			this.unzip = unzip;

			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("OnlineProjectFileSystem.DownloadAsZip.Progress.Caption");
			// The steps are server zipping and downloading, plus extracting when unzip is set: 3
			// or 2.
			this.JobInfo.MaxGlobalProgress = unzip ? 3 : 2;
		}

		/// <summary>
		/// Tells the server to prepare the zips content.
		/// </summary>
		/// <returns>Server job ID.</returns>
		protected override Guid startServerJob()
		{
			this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("OnlineProjectFileSystem.DownloadAsZip.Steps.Preparing"));
			JobInfo.LogInfo(CommonProgressTexts.StartingTask);
			return this.filesystemManager.BeginZipFilesForDownloadOnServer(filesToDownload);
		}

		/// <summary>
		/// Downloads the prepared file.
		/// </summary>
		protected override void onFinished()
		{
			// Marks the server zipping step as done. This happens before the cancel check, so it
			// still counts when the job is cancelled.
			JobInfo.CurrentGlobalProgress++;
			JobInfo.LogInfo(CommonProgressTexts.TaskFinished);
			if (JobInfo.IsCancelled)
			{
				return;
			}

			if (unzip)
			{
				String zipFilePath = null;

				// The zip goes to a temporary file that exists only for this scope. targetPath
				// receives the extracted content.
				using (TempPathHelper.GetTempFileForScope(out zipFilePath))
				{
					this.downloadZipFile(zipFilePath);
					if (JobInfo.IsCancelled)
					{
						// Still, the file will be deleted because we're in a 'using' statement
						return;
					}

					this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("OnlineProjectFileSystem.DownloadAsZip.Steps.Extracting"));
					this.JobInfo.LogInfo(CommonProgressTexts.StartingTask);
					ZipIOHelper.ExtractFileWithProgress(zipFilePath, targetPath, this.JobInfo);
					this.JobInfo.CurrentGlobalProgress++;
					this.JobInfo.LogInfo(CommonProgressTexts.TaskFinished);
				}
			}
			else // don't unzip, simply download the file
			{
				// Without unzipping, the zip file itself is written to targetPath.
				this.downloadZipFile(targetPath);
			}
		}

		/// <summary>
		/// Downloads the zip file to a physical file.
		/// </summary>
		/// <param name="zipFilePath">Zip file to save to. Will be overwritten. Cannot be null.</param>
		private void downloadZipFile(String zipFilePath)
		{
			this.JobInfo.LogInfoLocalized(ExceptionMessageSources.MemoQUI, "OnlineProjectFileSystem.DownloadAsZip.Steps.Downloading");
			this.JobInfo.LogInfo(CommonProgressTexts.StartingTask);
			using (var fileWriter = System.IO.File.Open(zipFilePath, System.IO.FileMode.Create))
			{
				UploaderDownloader.Download(delegate(Byte[] buffer, Int32 getBytesSize, Int64 fileSize, Int64 offset)
				{
					// The buffer passed in is replaced by the one GetBytes returns from the server
					// job.
					Int32 bytesReceived = ClientJobManager.Instance.GetBytes(this.serverJobId, out buffer, out fileSize, offset);
					// Seeks to the offset so that each chunk lands at its own position, whatever
					// the order of calls.
					fileWriter.Seek(offset, System.IO.SeekOrigin.Begin);
					fileWriter.Write(buffer, 0, bytesReceived);
					Int64 progressScale = fileSize / Int32.MaxValue + 1;
					this.JobInfo.MaxProgress = (int)(fileSize / progressScale);
					this.JobInfo.CurrentProgress = (int)(offset / progressScale);
					return bytesReceived;
				},
				() => this.JobInfo.IsCancelled);
			}
			// Downloading counts as one global step in both branches.
			this.JobInfo.CurrentGlobalProgress++;
			this.JobInfo.LogInfo(CommonProgressTexts.TaskFinished);
		}
	}
}
