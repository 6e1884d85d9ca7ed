/*
 * Fetches a server termbase as a backup stream and builds an offline local termbase from it, with
 * two progress steps. Download runs this work in the background under a progress form, waits for
 * the form to close, and reports success only when the work was neither cancelled nor failed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Belikov.GenuineChannels.Security;
using RentaZo.Common;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	public class TBDownloader : AsyncProcessingBase
	{
		TBGlobalInfo globalInfo;
		private IServerTermbaseManager serverTBManager;

		public TBDownloader(Form owner, IServerTermbaseManager serverTBManager, TBGlobalInfo globalInfo) : base(owner)
		{
			this.serverTBManager = serverTBManager;
			this.globalInfo = globalInfo;
		}

		#region Infrastructure

		~TBDownloader()
		{
			GC.SuppressFinalize(this);
		}

		#endregion

		protected override void handleCancel()
		{
		}

		public void download()
		{
            updateProgressLabelText(RentaZoResourceManager.Instance.GetString("Termbase.TBDownloader.ProgressForm.LabelText"));
            setMaxProgress(2);
			setMaxProgressForAll(2);

			string backupFile;
			// The two-minute security session timeout covers only fetching the backup stream and
			// writing it to a temporary file.
			using (SecurityContextKeeper secConKeeper = new SecurityContextKeeper(
					   new SecuritySessionParameters(SecuritySessionServices.DefaultContext.Name,
					   SecuritySessionAttributes.None,
					   DownloadTimeOut)))
			{
				Stream backupFileStream = this.serverTBManager.BeginOfflineSession(globalInfo.OriginalGuid);
				backupFile = StreamConverter.MemoryStream2TempFile(backupFileStream);
			}
			stepProgress(false);

			// create offline termbase
			try
			{
				LocalTB.CreateOffline(globalInfo, backupFile);
				stepProgress(false);
			}
			catch
			{
				// A failed creation removes the partly built offline termbase before rethrowing,
				// and the temporary backup file is deleted in every case.
				LocalTB.Delete(globalInfo.Guid, globalInfo.Directory);
				throw;
			}
			finally
			{
				File.Delete(backupFile);
			}
		}

		public static bool Download(Form owner, IServerTermbaseManager serverTBManager, TBGlobalInfo globalInfo)
		{
			TBDownloader downloader = new TBDownloader(owner, serverTBManager, globalInfo);
			downloader.execInBackgroundWithProgress(
				new SimpleProcessingDelegate(downloader.download),
				RentaZoResourceManager.Instance.GetString("Termbase.TBDownloader.ProgressForm.Caption"));

			// in case of multi-threading the method should return only after the progress bar is closed
			downloader.waitForClosingProgressForm();

			// true on success, false on cancel or errors
			return !downloader.IsCancelled && !downloader.hasError;
		}
		#region Constants
		/// <summary>
		/// Timeout of the download: 2 minutes.
		/// </summary>
		private static readonly TimeSpan DownloadTimeOut = new TimeSpan(0,2,0);
		#endregion
	}
}
