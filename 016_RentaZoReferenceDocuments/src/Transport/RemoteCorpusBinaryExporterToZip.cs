/*
 * Exports a corpus held on a server into a zip stream supplied by the caller. DoJob asks the
 * remote corpus manager to start a zip export, registers that server job with the client job
 * executer, then pulls the export in chunks through UploaderDownloader and writes each chunk to
 * the stream. Global progress has two steps: the server export and the download.
 */
namespace RentaZo.ReferenceDocuments.Transport.Legacy
{
	using RentaZo.Common.Job;
	using System;
	using System.Text;
	using RentaZo.ReferenceDocuments.CorpusManager;
	using RentaZo.Controls.Job;
	using Bridarix.Utils.Utils;
	using ICSharpCode.SharpZipLib.Zip;


    public class RemoteCorpusBinaryExporterToZip: JobBase
    {
		protected readonly Guid corpusGuid;
		protected readonly string serverUrl;
        /// <summary>
        /// Owned by the caller; the job only writes to it and never closes it.
        /// </summary>
        protected readonly ZipOutputStream streamToWriteTo;

		protected bool finishedExport;
		
		public RemoteCorpusBinaryExporterToZip(Guid corpusGuid, string serverUrl, ZipOutputStream streamToWriteTo): base(null)
		{
			this.corpusGuid = corpusGuid;
			this.serverUrl = serverUrl;
			this.streamToWriteTo = streamToWriteTo;
		}

		#region JobBase members

		public override void DoJob()
		{
			// progress
			this.JobInfo.MaxGlobalProgress = 2;
			this.JobInfo.CurrentGlobalProgress = 0;

			IServerCorpusManager scm = CorpusRemotingObjectFactory.GetServerCorpusManager(this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.OwnerBatchClient);
			Guid exportJobGuid = scm.BeginExportToZip(corpusGuid);
			// The download starts only after this call returns for the server job identified by
			// exportJobGuid.
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, this.serverUrl, exportJobGuid, false, true, false);
			this.JobInfo.CurrentGlobalProgress++;
			this.JobInfo.CurrentProgress = 0;
			UploaderDownloader.Download(
				delegate(byte[] buffer, int getBytesSize, long fileSize, long offset)
				{
					// GetBytes replaces buffer and fileSize through its out parameters, so the
					// values passed in are ignored; the count it returns is both written to the
					// stream and handed back to the downloader.
					int getBytes = ClientJobManager.Instance.GetBytes(exportJobGuid, out buffer, out fileSize, offset);
					this.streamToWriteTo.Write(buffer, 0, getBytes);
					// The long progress properties are used because the zip size and offset are
					// longs.
					this.JobInfo.MaxProgressL = fileSize;
					this.JobInfo.CurrentProgressL = offset;
					return getBytes;
				},
				delegate()
				{
					return false;
				}
			);
			this.JobInfo.CurrentGlobalProgress++;
		}

		#endregion
	}
}
