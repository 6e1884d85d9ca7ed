using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// In no part of the first commit: written from its callers, 136's ClientTranslationMemoryManager (UnregisterOffline
	/// uploads only, SynchronizeOffline both ways, ExecuteWithProgressForm) and 120's local copy synchronization (run as a
	/// job), after 209's TBSynchronizer; the newer form of 169's TMSynchronizer (left out: an older server protocol).
	/// Synchronizes an offline copy with its server TM: the entries added or changed offline (its TMHistory) are uploaded
	/// as an entry zip and given to the server's synchronization job (BeginSynchronizeOffline); when DownloadChanges is
	/// set, the server's entries changed since the last download come back as a zip and are imported into the copy.
	/// </summary>
	public class TMSynchronizerJob : JobWithProgressFormBaseOld
	{
		private readonly TMGlobalInfo offlineInfo;

		/// <summary>Upload the entries added or changed in the offline copy.</summary>
		public bool UploadChanges { get; set; } = true;

		/// <summary>Download the server's entries changed since the last download.</summary>
		public bool DownloadChanges { get; set; } = true;

		public TMSynchronizerJob(Form owner, TMGlobalInfo offlineTMInfo)
			: base(owner, null)
		{
			if (offlineTMInfo == null)
				throw new ArgumentNullException();
			offlineInfo = offlineTMInfo;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("TranslationMemory.SyncOffline.Progress.Caption");
		}

		public override void DoJob()
		{
			JobInfo.LogInfoLocalized(ExceptionMessageSources.Global, "TranslationMemory.SyncOffline.Progress.Text");
			JobInfo.MaxGlobalProgress = 1 + (UploadChanges ? 1 : 0) + (DownloadChanges ? 2 : 0);

			TMInfo tmInfo = new TMInfo(offlineInfo);
			IServerTranslationMemoryManager serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(offlineInfo.Url, RemotingGuiBehavior.NoGUI);

			using (TempPathHelper.GetTempFolderForScope(out string tempFolder))
			{
				Guid uploadedFileId = Guid.Empty;
				if (UploadChanges)
				{
					List<TMEntry> changes;
					using (TMHistory history = TMHistory.Load(tmInfo))
						changes = history.AddedEntries.Concat(history.ChangedEntries).ToList();
					if (changes.Count > 0)
					{
						// The changes travel as an entry zip, the format the server's imports read.
						var exporter = new EntryListExporterToZip(changes, tempFolder, "upload.zip");
						exporter.DoJob();
						uploadedFileId = Guid.NewGuid();
						ClientUploaderDownloader.UploadFile(offlineInfo.Url, uploadedFileId, exporter.FilePath, JobInfo, false);
						JobInfo.CurrentProgress = 0;
					}
					JobInfo.CurrentGlobalProgress++;
				}

				// Nothing to upload and nothing wanted back: the server is not asked.
				if (uploadedFileId == Guid.Empty && !DownloadChanges)
				{
					JobInfo.CurrentGlobalProgress = JobInfo.MaxGlobalProgress;
					return;
				}

				// The date is taken before the server job starts, so changes made on the server meanwhile come again next time.
				DateTime syncStart = DateTime.UtcNow;
				Guid serverJob = serverTMManager.BeginSynchronizeOffline(offlineInfo.OriginalGuid, new BeginSynchronizeOfflineParams
				{
					LastDownloadDate = TMHistory.GetLastDownloadDate(tmInfo),
					UploadedFileId = uploadedFileId,
					DownloadChanges = DownloadChanges,
				});
				ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, offlineInfo.Url, serverJob, false, !DownloadChanges, false);
				JobInfo.CurrentGlobalProgress++;

				// The uploaded changes are on the server now.
				if (uploadedFileId != Guid.Empty)
					TMHistory.DeleteHistory(tmInfo);

				if (!DownloadChanges)
					return;

				string downloadFile = Path.Combine(tempFolder, "download.zip");
				using (FileStream stream = new FileStream(downloadFile, FileMode.Create, FileAccess.Write))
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
				JobInfo.CurrentGlobalProgress++;
				if (JobInfo.IsCancelled)
					return;

				if (new FileInfo(downloadFile).Length > 0)
				{
					// The server's entries are stored whatever the copy's read-only flag (set for users without the offline
					// right), which only keeps the user from editing it.
					TMGlobalInfo importInfo = offlineInfo.Clone();
					importInfo.Guid = offlineInfo.Guid;
					importInfo.ReadOnly = false;
					TMImporterFromZip importer = new TMImporterFromZip(importInfo, TMFunctions.GetTM(offlineInfo.Guid), downloadFile, this, new TMImportParams()
					{
						TMStorageBehavior = TMStorageBehavior.CreateImport(),
					});
					ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importer);
				}
				TMHistory.SetLastDownloadDate(tmInfo, syncStart);
				JobInfo.CurrentGlobalProgress++;
			}
		}

		public override void UpdateResourceLastUsedTime()
		{ }

		/// <summary>
		/// Writes a list of entries to an entry zip (the format of 169's TMExporterToZip).
		/// </summary>
		internal class EntryListExporterToZip : ResourceExporterToZip<TMEntry>
		{
			private readonly List<TMEntry> entries;
			private int next;

			public EntryListExporterToZip(List<TMEntry> entries, string folder, string fileName) : base(folder, fileName, true, null)
			{
				this.entries = entries;
			}

			public string FilePath => filePathToExportTo;

			protected override void initResource()
			{
				next = 0;
				allEntryCount = entries.Count;
			}

			protected override bool hasMoreEntries() => next < entries.Count;

			protected override TMEntry getNextEntry() => entries[next++];

			protected override void disposeResource()
			{ }
		}
	}
}
