// In no part of the first commit: written from TMSynchronizer's calls (built in 136's project by path, as 169's
// TMXExporter). TMSynchronizer talks to the server in an older batch protocol (Upload, BeginBatchTMDownload,
// BatchTMDownload/BatchTMDownloadCS, EndBatchTMDownload) that 083's IServerTranslationMemoryManager no longer has; its
// current form is BeginSynchronizeOffline with an uploaded entry zip, a server job and a downloaded zip (136's
// TMSynchronizerJob). OfflineBatchServer gives the older calls over the current protocol. TMHistoryManager is the
// older access to an offline copy's history, over 169's TMHistory.
namespace RentaZo.TranslationMemory
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Collections.Generic;
	using RentaZo.Common;
	using RentaZo.Common.Job;
	using RentaZo.Common.ResFx;
	using RentaZo.Common.Remoting;
	using RentaZo.Controls;
	using RentaZo.Controls.Job;
	using RentaZo.Controls.Utils;
	using RentaZo.TranslationMemory.Common;
	using Bridarix.Utils;
	using Bridarix.Utils.Serialization;

	public partial class TMSynchronizer
	{
		/// <summary>
		/// The older batch calls over the current offline synchronization: Upload sends the entries as an entry zip and
		/// has the server's synchronization job store them; BeginBatchTMDownload runs the job for the server's entries
		/// changed since a date and downloads them as a zip, which BatchTMDownload/BatchTMDownloadCS hand out a batch at a
		/// time (null at the end); EndBatchTMDownload drops the downloaded file.
		/// </summary>
		private class OfflineBatchServer
		{
			private readonly TMGlobalInfo info;
			private readonly JobBase job;
			private readonly IServerTranslationMemoryManager server;
			private IDisposable tempScope;
			private List<TMEntry> downloaded;
			private int next;

			public OfflineBatchServer(TMGlobalInfo info, JobBase job)
			{
				this.info = info;
				this.job = job;
				server = RemotingObjectFactory.GetServerTranslationMemoryManager(info.Url, RemotingGuiBehavior.NoGUI);
			}

			/// <summary>Uploads the entries under the given id and waits until the server has stored them.</summary>
			public void Upload(Guid guid, List<TMEntry> newEntries, List<TMEntry> changedEntries)
			{
				using (TempPathHelper.GetTempFolderForScope(out string folder))
				{
					var exporter = new TMSynchronizerJob.EntryListExporterToZip(newEntries.Concat(changedEntries).ToList(), folder, "upload.zip");
					exporter.DoJob();
					keepProgress(() => ClientUploaderDownloader.UploadFile(info.Url, guid, exporter.FilePath, job.JobInfo, false));
					runServerJob(new BeginSynchronizeOfflineParams
					{
						LastDownloadDate = TMHistory.GetLastDownloadDate(new TMInfo(info)),
						UploadedFileId = guid,
						DownloadChanges = false,
					}, false);
				}
			}

			/// <summary>
			/// Has the server collect its entries changed since the given date and downloads them; returns how many follow.
			/// newSyncDate is taken before the server job starts, so changes made meanwhile come again next time.
			/// </summary>
			public int BeginBatchTMDownload(Guid guid, DateTime since, out DateTime newSyncDate)
			{
				newSyncDate = DateTime.UtcNow;
				Guid serverJob = runServerJob(new BeginSynchronizeOfflineParams
				{
					LastDownloadDate = since,
					UploadedFileId = Guid.Empty,
					DownloadChanges = true,
				}, true);

				downloaded = new List<TMEntry>();
				next = 0;
				tempScope = TempPathHelper.GetTempFolderForScope(out string folder);
				string downloadFile = Path.Combine(folder, "download.zip");
				using (FileStream stream = new FileStream(downloadFile, FileMode.Create, FileAccess.Write))
				{
					UploaderDownloader.Download(
						(buffer, getBytesSize, fileSize, offset) =>
						{
							int bytesReceived = ClientJobManager.Instance.GetBytes(serverJob, out buffer, out fileSize, offset);
							stream.Seek(offset, SeekOrigin.Begin);
							stream.Write(buffer, 0, bytesReceived);
							return bytesReceived;
						},
						() => job.JobInfo.IsCancelled);
				}
				if (!job.JobInfo.IsCancelled && new FileInfo(downloadFile).Length > 0)
				{
					// Disposing the reader closes and deletes the downloaded file.
					keepProgress(() =>
					{
						using (var reader = new EntryListImporterFromZip(downloadFile, job as IJobInfoProvider, downloaded))
							reader.DoJob();
					});
				}
				return downloaded.Count;
			}

			/// <summary>The next batch of downloaded entries; null when all are handed out.</summary>
			public TMEntry[] BatchTMDownload()
			{
				if (downloaded == null || next >= downloaded.Count)
					return null;
				int count = Math.Min(ResourceExporterToZip<TMEntry>.batchSizeOfExport, downloaded.Count - next);
				TMEntry[] batch = downloaded.GetRange(next, count).ToArray();
				next += count;
				return batch;
			}

			/// <summary>The next batch in compact form (an array whose items may be null); null when all are handed out.</summary>
			public byte[] BatchTMDownloadCS()
			{
				TMEntry[] batch = BatchTMDownload();
				if (batch == null)
					return null;
				ByteBuffer buf = new ByteBuffer(256);
				buf.CompactSaveArray(batch, true);
				return buf.GetRawBufferCopy();
			}

			public void EndBatchTMDownload()
			{
				downloaded = null;
				tempScope?.Dispose();
				tempScope = null;
			}

			private Guid runServerJob(BeginSynchronizeOfflineParams parameters, bool keepResult)
			{
				Guid serverJob = server.BeginSynchronizeOffline(info.OriginalGuid, parameters);
				keepProgress(() => ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(job, info.Url, serverJob, false, !keepResult, false));
				return serverJob;
			}

			/// <summary>
			/// The older calls were plain server calls: the synchronizer counts its progress itself, so the progress the
			/// upload and the server job report into the job is put back afterwards (cancelling still reaches them).
			/// </summary>
			private void keepProgress(Action step)
			{
				int max = job.JobInfo.MaxProgress, current = job.JobInfo.CurrentProgress;
				try
				{
					step();
				}
				finally
				{
					job.JobInfo.MaxProgress = max;
					job.JobInfo.CurrentProgress = current;
				}
			}
		}

		/// <summary>Reads an entry zip (the format of 169's TMExporterToZip) into a list.</summary>
		private class EntryListImporterFromZip : ResourceImporterFromZip<TMEntry>
		{
			private readonly List<TMEntry> entries;

			public EntryListImporterFromZip(string file, IJobInfoProvider master, List<TMEntry> entries)
				: base(file, master, true, buf => new TMEntry(buf))
			{
				this.entries = entries;
			}

			protected override void initResource()
			{ }

			protected override void commitResource()
			{ }

			protected override void disposeResource()
			{ }

			protected override void addEntry(TMEntry entry) => entries.Add(entry);

			public override void UpdateResourceLastUsedTime()
			{ }
		}
	}

	/// <summary>
	/// The history of an offline copy for synchronization (in no part; written from TMSynchronizer's calls over 169's
	/// TMHistory): the entries to upload, and the date of the last download.
	/// </summary>
	public class TMHistoryManager
	{
		public static readonly TMHistoryManager Instance = new TMHistoryManager();

		private readonly Dictionary<TMHistory, TMInfo> open = new Dictionary<TMHistory, TMInfo>();

		/// <summary>
		/// Opens the history of an upload: the entries added and changed offline so far, a new id for the upload and the
		/// date of the last download (DateTime.MinValue before the first one).
		/// </summary>
		public TMHistory SyncronizeHistoryBegin(TMGlobalInfo tmInfo, out List<TMEntry> newEntries, out List<TMEntry> changedEntries,
			out Guid guid, out DateTime prevDownloadDate)
		{
			TMInfo info = new TMInfo(tmInfo);
			TMHistory history = TMHistory.Load(info);
			newEntries = history.AddedEntries.ToList();
			changedEntries = history.ChangedEntries.ToList();
			guid = Guid.NewGuid();
			prevDownloadDate = TMHistory.GetLastDownloadDate(info);
			lock (open)
				open[history] = info;
			return history;
		}

		/// <summary>Closes the history of a finished upload: its entries are on the server now.</summary>
		public void SyncronizeHistoryEnd(TMHistory history)
		{
			TMInfo info;
			lock (open)
			{
				if (!open.TryGetValue(history, out info))
					return;
				open.Remove(history);
			}
			history.Dispose();
			TMHistory.DeleteHistory(info);
		}

		public void SetDownloadDate(TMGlobalInfo tmInfo, DateTime downloadDate)
		{
			TMHistory.SetLastDownloadDate(new TMInfo(tmInfo), downloadDate);
		}
	}
}
