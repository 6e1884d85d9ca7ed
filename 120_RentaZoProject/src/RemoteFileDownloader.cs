/*
 * Downloads a list of files of a server project into a local folder in 32 KB chunks and reports
 * per-file and overall progress. Each of the three static entry points runs the same work in its
 * own way: a background run with the given progress form, the caller's thread, or a background run
 * without a form. onDownloadFiles gets a server project manager and sizes the progress bars from
 * the file sizes. It then pulls each file chunk by chunk until the server returns zero bytes.
 * WasSuccessful becomes true only after every file is written without cancellation.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Application;
using System.Windows.Forms;

namespace RentaZo.Project
{
	public class RemoteFileDownloader : AsyncProcessingBase
	{
		/// <summary>
		/// Chunk size for each GetFileBytes call and the unit for progress steps.
		/// </summary>
		public const int BUFF_SIZE = 32768; // 32 KB

		private string remoteProjectName;
		private Guid serverProjectGuid;
		private StringCollection fileNames;
		private string savePath;
		private string serverName;
		private bool success;

		public bool WasSuccessful
		{
			get { return success; }
		}

		public static void ExecuteRemoteFileDownload(ProgressForm progressForm, Form ownerForm, string serverName, string remoteProjectName, Guid serverProjectGuid,
			StringCollection fileNames, string savePath, string progressHeader)
		{
			RemoteFileDownloader worker = new RemoteFileDownloader(progressForm, ownerForm, serverName, remoteProjectName, serverProjectGuid, fileNames, savePath);
			worker.execInBackgroundWithProgress(worker.onDownloadFiles, progressHeader);
		}

		public static void ExecuteRemoteFileDownloadInCurrentThread(ProgressForm progressForm, Form ownerForm, string serverName, string remoteProjectName, Guid serverProjectGuid,
			StringCollection fileNames, string savePath)
		{
			RemoteFileDownloader worker = new RemoteFileDownloader(progressForm, ownerForm, serverName, remoteProjectName, serverProjectGuid, fileNames, savePath);
			worker.onDownloadFiles();
		}

		public static void ExecuteRemoteFileDownloadNoProgressForm(string serverName, string remoteProjectName, Guid serverProjectGuid,
			StringCollection fileNames, string savePath)
		{
			RemoteFileDownloader worker = new RemoteFileDownloader(null, null, serverName, remoteProjectName, serverProjectGuid, fileNames, savePath);
			worker.execInBackgroundWithProgress(worker.onDownloadFiles, RentaZoResourceManager.Instance.GetString("Common.DownloadingSourceFiles"));
		}

		private string footer = RentaZoResourceManager.Instance.GetString("ServerProjectImport.DownloadingFiles.Footer");
		private IServerProjectManager serverProjectManager;

		private RemoteFileDownloader(ProgressForm progressForm, Form ownerForm, string serverName, string remoteProjectName, Guid serverProjectGuid,
			StringCollection fileNames, string savePath)
			: base(ownerForm)
		{
			// Only an existing progress form is embedded; the no-form entry point passes null
			// here.
			if (progressForm != null)
			{
				base.initForEmbedded(progressForm);
			}
			autoProgressFormCloseOnFinish = true;

			this.remoteProjectName = remoteProjectName;
			this.serverProjectGuid = serverProjectGuid;
			this.fileNames = fileNames;
			this.savePath = savePath;
			this.serverName = serverName;
			this.success = false;
		}

		private void onDownloadFiles()
		{
			// The long remoting timeout covers every server call of the download, including the
			// size queries.
			using (RemotingInvocationContext rc = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
			{
				if (managerIsAvailable())
				{
					int all = 0;
					foreach (string fileName in fileNames)
					{
						// Each file adds size / BUFF_SIZE + 1 steps. For example, 100000 bytes
						// gives 3 + 1 = 4, for three full chunks plus the partial last one.
						all += (int)(getFileSize(serverProjectGuid, fileName) / BUFF_SIZE) + 1;
					}
					this.setMaxProgressForAll(all);

					if (!Directory.Exists(this.savePath))
					{
						Directory.CreateDirectory(this.savePath);
					}

					setFooterText(string.Format(footer, "0", fileNames.Count.ToString()));

					for (int j = 0; j < fileNames.Count; j++)
					{
						string fileName = fileNames[j];
						// Cancelling returns before success is set, so WasSuccessful stays false.
						if (cancelled)
							return;

						int fileSize = (int)getFileSize(serverProjectGuid, fileName);
						int offset = 0;
						this.appendProgressLine(string.Format(RentaZoResourceManager.Instance.GetString("Common.Downloading"), fileName));
						this.appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));
						this.resetProgress(false);
						this.setMaxProgress(fileSize/BUFF_SIZE+1);

						byte[] buffer = new byte[BUFF_SIZE];
						using (System.IO.FileStream fs = new System.IO.FileStream(getLocalFilePath(fileName), System.IO.FileMode.Create,
								   System.IO.FileAccess.Write))
						{
							// Timeouts are retried per chunk. The counter drops to 2, then 1, and
							// the third consecutive timeout on the same chunk is rethrown.
							// bytesRead is set to 1 so that continue, which jumps to the while
							// condition, re-reads the same offset instead of ending the loop.
							int retryCount = 3;
							int bytesRead = 0;
							do
							{
								try
								{
									buffer = null; // free the mem if no exception is thrown while transferring.
									bytesRead = getFileBytes2(serverProjectGuid, fileName, out buffer, offset, BUFF_SIZE);
								}
								catch(Exception ex)
								{
									if(ExceptionHandlerHelper.IsServerTimeoutError(ex))
									{
										if(--retryCount > 0)
										{
											bytesRead = 1;
											continue;
										}
									}
									// Any other exception, or a timeout with no retries left, ends
									// the whole download.
									throw;
								}
								if (cancelled)
									return;
								if (bytesRead > 0)
								{
									this.stepProgress(true);
									offset += bytesRead;
									fs.Write(buffer, 0, bytesRead);
								}
								// Reached only after a read that didn't throw, so each new chunk
								// gets three attempts again.
								retryCount = 3;
							}
							while (bytesRead > 0);


							fs.Close();
						}
						this.setProgressLastLineText(RentaZoResourceManager.Instance.GetString("Common.Done"));
						setFooterText(string.Format(footer, (j + 1).ToString(), fileNames.Count.ToString()));
					}

					this.success = true;
				}
			}
		}

		/// <summary>
		/// Resolves the file name under savePath and throws InvalidOperationException if it lands
		/// elsewhere, for example through .. parts. The trailing separator on basePath makes a
		/// sibling such as C:\out2\a.txt fail the prefix test for C:\out. The comparison ignores
		/// case.
		/// </summary>
		private string getLocalFilePath(string fileName)
		{
			string basePath = Path.GetFullPath(savePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
				+ Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(savePath + "\\" + fileName);
			if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("The file name '" + fileName + "' points outside of the target folder.");
			}
			return fullPath;
		}

		/// <returns>True, if the manager is avilable. False, if not.</returns>
		private bool managerIsAvailable()
		{
			// Created on first use by this method or either file helper, then reused. If the
			// factory returns null, the download does nothing and WasSuccessful stays false.
			if (serverProjectManager == null)
			{
				serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverName,
					 RemotingGuiBehavior.Sync);
			}
			return serverProjectManager != null;
		}

		private long getFileSize(Guid serverProjectGuid, string fileName)
		{
			if (serverProjectManager == null)
			{
				serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverName,
					 RemotingGuiBehavior.Sync);
			}

			return serverProjectManager.GetFileSize(serverProjectGuid, fileName);
		}

		private int getFileBytes2(Guid serverProjectGuid, String fileName, out byte[] buffer, long offset, int count)
		{
			if (serverProjectManager == null)
			{
				serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverName,
					 RemotingGuiBehavior.Sync);
			}
			return serverProjectManager.GetFileBytes(serverProjectGuid, fileName, out buffer, offset, count);
		}

		protected override void handleCancel()
		{
			base.handleCancel();

			// Cancelling clears success even if it had already been set.
			success = false;
		}
	}
}
