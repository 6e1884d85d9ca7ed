/*
 * Exports a corpus from a remote server into a zip stream supplied by the caller. It runs as two
 * global progress steps: first the server builds the export and the job waits for that server job
 * to finish, then the result is downloaded in chunks and written straight into the stream.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils.Utils;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Job;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.ReferenceDocuments.GUI.Transport
{
	public class RemoteCorpusBinaryExporterToZip : JobBase
	{
		protected readonly Guid corpusGuid;
		protected readonly String serverUrl;
		/// <summary>
		/// Only written to here, never finished or closed, so the caller keeps ownership.
		/// </summary>
		protected readonly ZipOutputStream streamToWriteTo;

		protected bool finishedExport;

		public RemoteCorpusBinaryExporterToZip(Guid corpusGuid, String serverUrl, ZipOutputStream streamToWriteTo)
			: base(null)
		{
			this.corpusGuid = corpusGuid;
			this.serverUrl = serverUrl;
			this.streamToWriteTo = streamToWriteTo;
		}

		#region JobBase Members

		public override void DoJob()
		{
			JobInfo.MaxGlobalProgress = 2;
			JobInfo.CurrentGlobalProgress = 0;

			IServerCorpusManager scm = CorpusRemotingObjectFactory.GetServerCorpusManager(serverUrl, RemotingGuiBehavior.NeverShowFromOtherThread);
			// This guid names the server export job and is used both for the wait and for fetching
			// the bytes.
			Guid exportJobGuid = scm.BeginExportToZip(this.corpusGuid);
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, this.serverUrl, exportJobGuid, false, true, false);
			JobInfo.CurrentGlobalProgress++;

			JobInfo.CurrentProgress = 0;

			// For each chunk, GetBytes replaces the buffer and fileSize arguments. Only realBytes
			// are written, and byte progress follows the reported size and offset.
			UploaderDownloader.Download(delegate(byte[] buffer, int getBytesSize, long fileSize, long offset)
				{
					int realBytes = ClientJobManager.Instance.GetBytes(exportJobGuid, out buffer, out fileSize, offset);
					this.streamToWriteTo.Write(buffer, 0, realBytes);
					JobInfo.MaxProgressL = fileSize;
					JobInfo.CurrentProgressL = offset;
					return realBytes;
				}, delegate { return false; });

			JobInfo.CurrentGlobalProgress++;
		}

		#endregion
	}
}
