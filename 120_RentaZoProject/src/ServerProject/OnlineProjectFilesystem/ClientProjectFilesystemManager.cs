using System;
using System.Linq;
using System.Threading.Tasks;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Security;

namespace RentaZo.Project.ServerProject.OnlineProjectFilesystem
{
	/// <summary>
	/// Manages the files of a server project from the client code.
	/// </summary>
	public class ClientProjectFilesystemManager
	{
		private readonly IOnlineProjectFilesystemManager server;
		private readonly String serverUrl;
		private readonly ProjectFilesystemId filesystemid;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="serverUrl">URL of the server.</param>
		/// <param name="projectGuid">Project GUID.</param>
		/// <param name="errorBehavior">What the remotingHelper iteslf does when any errors happen.</param>
		public ClientProjectFilesystemManager(String serverUrl, Guid projectGuid, RemotingGuiBehavior errorBehavior = RemotingGuiBehavior.ShowErrorMessageBox)
		{
			// An empty URL is rejected too, still with ArgumentNullException.
			if (String.IsNullOrEmpty(serverUrl))
			{
				throw new ArgumentNullException("serverUrl");
			}
			this.serverUrl = serverUrl;
			// errorBehavior is handed to the remoting proxy and decides how failed calls are
			// surfaced.
			this.server = RemotingObjectFactory.GetOnlineProjectFilesystemManager(serverUrl, errorBehavior);
			this.filesystemid = new ProjectFilesystemId(projectGuid);
		}

		/// <summary>
		/// Gets the content of the project file system.
		/// The result can be huge, therefore this call creates a job to work this out.
		/// </summary>
		/// <param name="noCache">True if we must not use the cache on the server, and we must enumerate.</param>
		/// <param name="rootDirectoryOnly">True if we need only the root directory of the filesystem.</param>
		/// <returns>A task that you can wait on.</returns>
		public Task<FileSystemContents> ListContentsAsync(Boolean noCache, Boolean rootDirectoryOnly)
		{
			// Listing always starts at the filesystem root. noCache is passed on as is.
			var listOptions = new ListProjectFilesystemOptions()
			{
				NoCache = noCache,
				Path = FilesystemEntryId.ProjectFilesystemRoot
			};

			// The root-only listing is a single call run on a pool task. The full tree starts a
			// server job, and the returned task follows that job.
			if (rootDirectoryOnly)
			{
				return Task.Factory.StartNew(() => server.ListProjectFilesystemFolder(filesystemid, listOptions));
			}
			else
			{
				// The job is started synchronously, so a failure to start it is thrown from this
				// method, not through the task.
				var jobId = server.BeginListProjectFilesystemRecursive(filesystemid, listOptions);
				return ClientJobManager.Instance.CreateTaskFromServerJob<FileSystemContents>(serverUrl, jobId);
			}
		}


		/// <summary>
		/// Deletes the specified filesytem entries, for the current project.
		/// </summary>
		/// <param name="filesFolders">Filesystem (files and folders) to delete.</param>
		public void Delete(FilesystemEntryId[] filesFolders)
		{
			server.TryDeleteFromProjectFilesystem(filesystemid, filesFolders);
		}

		/// <summary>
		/// Gets some bytes from the specified file.
		/// </summary>
		/// <param name="fileId">File to get the bytes of.</param>
		/// <param name="offset">Offset relative to the beginning of file.</param>
		/// <param name="amount">Amount to get, in bytes.</param>
		/// <param name="fileSize">File size.</param>
		/// <returns>The bytes that we requested.</returns>
		public Byte[] GetFileBytes(FilesystemEntryId fileId, Int64 offset, Int32 amount, out Int64 fileSize)
		{
			// fileSize is filled on every call, so callers can update the total from any chunk.
			return server.GetProjectFilesystemFileBytes(filesystemid, fileId,
				offset, amount, out fileSize
			);
		}

		/// <summary>
		/// Zips the specified entries in the filesystem (files and folders or project root) anonymously for the
		/// current project, on the server.
		/// </summary>
		/// <param name="filesToDownload">Entries to zip.</param>
		/// <returns>Id of the server job that does it, to monitor with a <see cref="ClientJobMonitoringServerJob{TGuiContext}"/>.</returns>
		public Guid BeginZipFilesForDownloadOnServer(FilesystemEntryId[] filesToDownload)
		{
			// Check that the server is new enough to support bulk-zipping
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.BulkZipFilesFromMultipleProjectFilesystems, serverUrl))
			{
				// Newer servers take a list of filesystem/entries pairs, so this sends a
				// single-item list for this project. Older servers get the single-project call.
				// Either way the result is a server job id.
				return server.BeginProjectFilesystemsZipContents(new[]
				{
					new ProjectFilesystemZipContent()
					{
						FilesystemId = this.filesystemid,
						Entries = filesToDownload
					}
				});
			}
			else
			{
				return server.BeginProjectFilesystemZipContents(this.filesystemid, filesToDownload);
			}
		}

		/// <summary>
		/// Downloads a single file.
		/// </summary>
		/// <param name="targetPath">Target file path.</param>
		/// <param name="fileToDownload">File to download.</param>
		/// <returns>Job object that downloads the file.</returns>
		public DownloadFileFromProjectFileSystemJob BeginDownloadFileTo(String targetPath, FilesystemEntryId fileToDownload)
		{
			// Only constructs the job; running it is the caller's responsibility.
			return new DownloadFileFromProjectFileSystemJob(this, targetPath, fileToDownload);
		}

		/// <summary>
		/// Downloads and zips up or simply downloads, or downloads and unzips the following files to the specified target.
		/// </summary>
		/// <param name="targetPath">Target for the operation. Can be a file or a directory depending on what files are selected.</param>
		/// <param name="filesToDownload">Files to download.</param>
		/// <param name="unzip">True to unzip the contents.</param>
		/// <returns>Job object that does the download.</returns>
		public DownloadProjectFileSystemAsZipClientJob BeginDownloadAsZip(String targetPath, FilesystemEntryId[] filesToDownload, Boolean unzip)
		{
			// serverUrl lets the job monitor the server-side zip job.
			return new DownloadProjectFileSystemAsZipClientJob(this, serverUrl, targetPath, filesToDownload, unzip);
		}
	}
}
