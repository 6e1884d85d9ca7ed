using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Downloads a server termbase as a local offline copy with a new Guid and registers it; OriginalGuid keeps the
	/// link to the server termbase. The newer form of 044's DownloadTBFromServerController (left out: it read the
	/// backup through the old BeginOfflineSession and LocalTB), written from its callers: 209's
	/// ClientTermbaseManager.RegisterOffline (owner form, SetReadonly, ExecuteWithProgressForm, OfflineTBInfo) and
	/// 120's LocalCopyHelper/LocalCopyTBHelper (run as an embedded job). The server prepares the offline data in a
	/// job (IServerTermbaseManager.BeginDownloadOfflineTB), which is downloaded the way TBSynchronizer downloads
	/// its changes, and TBOperationsHelper.CreateOffline builds the copy from it.
	/// </summary>
	public class DownloadTBFromServerController : JobWithProgressFormBaseOld
	{
		private readonly TBGlobalInfo remoteInfo;

		/// <summary>The registered offline copy, once the job has finished.</summary>
		public TBGlobalInfo OfflineTBInfo { get; private set; }

		/// <summary>True if the copy must be made read-only once downloaded (the user has no offline right).</summary>
		public bool SetReadonly { get; set; }

		public DownloadTBFromServerController(Form owner, TBGlobalInfo remoteTBGlobalInfo)
			: base(owner, null)
		{
			if (remoteTBGlobalInfo == null)
				throw new ArgumentNullException();
			remoteInfo = remoteTBGlobalInfo;
			JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("Termbase.TBDownloader.ProgressForm.Caption"), remoteInfo.Name);
		}

		public override void DoJob()
		{
			JobInfo.MaxGlobalProgress = 3;
			OfflineTBInfo = remoteInfo.Clone();
			OfflineTBInfo.Type = ResourceType.LocalMirror;
			OfflineTBInfo.OriginalGuid = remoteInfo.Guid;
			OfflineTBInfo.Guid = Guid.NewGuid();
			OfflineTBInfo.Directory = Path.Combine(AppPreferences.Instance.TBPath, OfflineTBInfo.Name);
			OfflineTBInfo.Version = TBGlobalInfo.CurrentVersion;

			// Name collisions get a numeric suffix, as in the older controller: "Legal", then "Legal1", "Legal2".
			int n = 1;
			while (Directory.Exists(OfflineTBInfo.Directory))
				OfflineTBInfo.Directory = Path.Combine(AppPreferences.Instance.TBPath, string.Format("{0}{1}", OfflineTBInfo.Name, n++));

			IServerTermbaseManager serverTBManager = RemotingObjectFactory.GetServerTermbaseManager(remoteInfo.Url, RemotingGuiBehavior.NoGUI);

			using (TempPathHelper.GetTempFileForScope(out string downloadFileLocalName))
			{
				// The server prepares the offline data in a job; it is read from the finished job.
				Guid serverJob = serverTBManager.BeginDownloadOfflineTB(remoteInfo.Guid);
				ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, remoteInfo.Url, serverJob, false, false, false);
				JobInfo.CurrentGlobalProgress++;

				using (FileStream stream = new FileStream(downloadFileLocalName, FileMode.Create, FileAccess.Write))
				{
					UploaderDownloader.Download(
						(buffer, getBytesSize, fileSize, offset) =>
						{
							int bytesReceived = ClientJobManager.Instance.GetBytes(serverJob, out buffer, out fileSize, offset);
							stream.Seek(offset, SeekOrigin.Begin);
							stream.Write(buffer, 0, bytesReceived);
							JobInfo.MaxProgress = (int)fileSize;
							JobInfo.CurrentProgress = (int)offset;
							return bytesReceived;
						},
						() => JobInfo.IsCancelled);
				}
				// A cancelled download leaves a partial file: no offline copy is built from it.
				if (JobInfo.IsCancelled)
					return;
				JobInfo.CurrentGlobalProgress++;

				// A failed creation leaves no half-built copy behind.
				try
				{
					TBOperationsHelper.CreateOffline(OfflineTBInfo, downloadFileLocalName);
				}
				catch
				{
					TBOperationsHelper.Delete(OfflineTBInfo.Guid, OfflineTBInfo.Directory);
					throw;
				}
			}

			// The termbase is registered only after it has been built.
			TBFunctions.RegisterLocal(OfflineTBInfo);
			if (SetReadonly)
			{
				TBOperationsHelper.SetReadOnly(TBFunctions.GetTB(OfflineTBInfo.Guid), true);
				OfflineTBInfo.ReadOnly = true;
			}
			JobInfo.CurrentGlobalProgress++;
		}

		public override void UpdateResourceLastUsedTime()
		{ }
	}
}
