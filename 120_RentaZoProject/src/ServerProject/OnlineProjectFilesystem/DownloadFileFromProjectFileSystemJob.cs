/*
 * Downloads one file from a server project's filesystem to a local path in chunks, showing
 * progress. DoJob creates or overwrites the target file and passes UploaderDownloader.Download a
 * callback. The callback fetches the bytes at the given offset through
 * ClientProjectFilesystemManager.GetFileBytes, appends them to the stream and updates byte
 * progress from the reported file size. The second delegate lets a cancelled job stop the loop.
 */
using System;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;

namespace RentaZo.Project.ServerProject.OnlineProjectFilesystem
{
	/// <summary>
	/// Job to download a single project file.
	/// </summary>
	public class DownloadFileFromProjectFileSystemJob : 
		JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private readonly ClientProjectFilesystemManager filesystemManager;
		private readonly String targetPath;
		private readonly FilesystemEntryId fileToDownload;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="filesystemManager">Manager for file operations with the server.</param>
		/// <param name="targetPath">Target path for the file download.</param>
		/// <param name="fileToDownload">The file that will be downloaded.</param>
		public DownloadFileFromProjectFileSystemJob(ClientProjectFilesystemManager filesystemManager, String targetPath, FilesystemEntryId fileToDownload)
		{
			this.filesystemManager = filesystemManager;
			this.targetPath = targetPath;
			this.fileToDownload = fileToDownload;
			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("OnlineProjectFileSystem.DownloadFile.Progress.Caption");
			// A single global step, which is completed after the download loop ends.
			this.JobInfo.MaxGlobalProgress = 1;
		}

		/// <summary>
		/// Implementation for downloading a file.
		/// </summary>
		public override void DoJob()
		{
			this.JobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("OnlineProjectFileSystem.DownloadAsZip.Steps.Downloading"));
			this.JobInfo.LogInfo(CommonProgressTexts.StartingTask);
			using (var stream = new System.IO.FileStream(this.targetPath, System.IO.FileMode.Create))
			{
				UploaderDownloader.Download(delegate(Byte[] buffer, Int32 getBytesSize, Int64 fileSize, Int64 offset)
				{
					var bytes = this.filesystemManager.GetFileBytes(this.fileToDownload,
						offset, 51200, out fileSize);
					stream.Write(bytes, 0, bytes.Length);
					this.JobInfo.MaxProgressL = fileSize;
					// Progress uses the offset before this chunk is counted: for a 100000-byte
					// file, the first chunk shows 0 of 100000.
					this.JobInfo.CurrentProgressL = offset;
					return bytes.Length;
				},
				() => this.JobInfo.IsCancelled);
			}
			this.JobInfo.CurrentGlobalProgress++;
			this.JobInfo.LogInfo(CommonProgressTexts.TaskFinished);
		}
	}
}
