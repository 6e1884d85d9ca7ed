/*
 * Copies a server termbase into a new local cache. DoJob clones the remote info, marks the copy as
 * a local cache with a fresh Guid and a link back to the server Guid, and picks a free directory
 * under the termbase path. It then downloads through TBDownloader, mirroring its progress into
 * JobInfo, and registers the copy locally.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Termbase.Common;
using System.IO;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;

namespace RentaZo.Termbase.Legacy
{
	public class DownloadTBFromServerController : JobBase
	{
		TBGlobalInfo remoteInfo;
		public TBGlobalInfo OfflineTBInfo { get; private set; }
		TBDownloader tbDownloader;

		public DownloadTBFromServerController (TBGlobalInfo remoteTMGlobalInfo)
		{
			if (remoteTMGlobalInfo == null)
			{
				throw new ArgumentNullException ();
			}
			remoteInfo = remoteTMGlobalInfo;
		}

		public override void DoJob ()
		{
			OfflineTBInfo = remoteInfo.Clone ();
			OfflineTBInfo.Type = ResourceType.LocalTBCache;
			OfflineTBInfo.OriginalGuid = remoteInfo.Guid;
			OfflineTBInfo.Guid = Guid.NewGuid ();
			OfflineTBInfo.Directory = Path.Combine (AppPreferences.Instance.TBPath, OfflineTBInfo.Name);
			OfflineTBInfo.Version = TBGlobalInfo.CurrentVersion;

			// The suffix starts at 1, so if "Glossary" is taken the directory tried next is
			// "Glossary1", then "Glossary2", until one does not exist.
			int n = 1;

			while (Directory.Exists (OfflineTBInfo.Directory))
			{
				OfflineTBInfo.Directory = Path.Combine (AppPreferences.Instance.TBPath,
					   String.Format ("{0}{1}", OfflineTBInfo.Name, n++));
			}

			tbDownloader = new TBDownloader (null,
				(RentaZo.Termbase.Common.IServerTermbaseManager)RemotingClientHelper.Instance.GetObject (typeof (RentaZo.Termbase.Common.IServerTermbaseManager), remoteInfo.Url, "ServerTermbaseManager"), OfflineTBInfo);

			tbDownloader.ProgressChanged += new SimpleDelegate (downloader_ProgressChanged);

			tbDownloader.download ();

			// Removing a new delegate instance works because delegates with the same target and
			// method compare equal.
			tbDownloader.ProgressChanged -= new SimpleDelegate (downloader_ProgressChanged);

			TBFunctions.RegisterLocal (OfflineTBInfo);
		}

		private void downloader_ProgressChanged ()
		{
			this.JobInfo.MaxGlobalProgress = this.JobInfo.MaxProgress = this.tbDownloader.MaxProgress;
			this.JobInfo.CurrentGlobalProgress = this.JobInfo.CurrentProgress = this.tbDownloader.Progress;
		}

		public override void UpdateResourceLastUsedTime ()
		{ }
	}
}
