using System;
using System.IO;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// In no part of the first commit: written from its callers, 136's ClientTranslationMemoryManager.RegisterOffline
	/// (owner form, SetReadonlyAfterDownload, ExecuteWithProgressForm, OfflineTMInfo) and 120's LocalCopyHelper and
	/// LocalCopyTMHelper (run as a job, then OfflineTMInfo read), after 209's DownloadTBFromServerController.
	/// Downloads a server TM as a local offline copy with a new Guid and registers it; OriginalGuid keeps the link to the
	/// server TM. The server TM is loaded and exported to a zip on the server (as 136's RemoveTMFromServerController does),
	/// the zip is downloaded and TMImporterFromZip fills the new copy from it.
	/// </summary>
	public class DownloadTMFromServerController : JobWithProgressFormBaseOld
	{
		private readonly TMGlobalInfo remoteInfo;

		/// <summary>The registered offline copy, once the job has finished.</summary>
		public TMGlobalInfo OfflineTMInfo { get; private set; }

		/// <summary>True if the copy is made read-only once downloaded.</summary>
		public bool SetReadonlyAfterDownload { get; set; }

		public DownloadTMFromServerController(Form owner, TMGlobalInfo remoteTMGlobalInfo)
			: base(owner, null)
		{
			if (remoteTMGlobalInfo == null)
				throw new ArgumentNullException();
			remoteInfo = remoteTMGlobalInfo;
			JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("TranslationMemory.TMDownloader.ProgressForm.Caption"), remoteInfo.Name);
		}

		public override void DoJob()
		{
			JobInfo.MaxGlobalProgress = 4;
			TMGlobalInfo offlineInfo = remoteInfo.Clone();
			offlineInfo.Type = ResourceType.Offline;
			offlineInfo.Url = remoteInfo.Url;
			offlineInfo.OriginalGuid = remoteInfo.Guid;
			offlineInfo.ReadOnly = false;
			offlineInfo.Directory = Path.Combine(AppPreferences.Instance.TMPath, offlineInfo.Name);

			// Name collisions get a numeric suffix: "Legal", then "Legal1", "Legal2". The copy takes its folder's name, as
			// a TM's folder is named after it (TMCreateForm) and the NGTM engine finds its TMs by that name.
			int n = 1;
			while (Directory.Exists(offlineInfo.Directory))
				offlineInfo.Directory = Path.Combine(AppPreferences.Instance.TMPath, string.Format("{0}{1}", remoteInfo.Name, n++));
			offlineInfo.Name = Path.GetFileName(offlineInfo.Directory);

			IServerTranslationMemoryManager serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(remoteInfo.Url, RemotingGuiBehavior.NoGUI);

			using (TempPathHelper.GetTempFileForScope(out string downloadFileLocalName))
			{
				// The TM must be loaded on the server before it can be exported.
				Guid loadJob = serverTMManager.BeginAssureTMLoaded(remoteInfo.Guid);
				ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, remoteInfo.Url, loadJob, false, true, false);
				JobInfo.CurrentGlobalProgress++;

				// The server exports the TM to a zip in a job; the zip is read from the finished job.
				Guid serverJob = serverTMManager.BeginExportToZip(remoteInfo.Guid, new TMExportParams());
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
				JobInfo.CurrentGlobalProgress++;
				if (JobInfo.IsCancelled)
					return;

				// The copy is created and registered (with the engine's Guid), then filled from the zip; a failed
				// import leaves no half-built copy behind.
				TMFunctions.CreateLocal(offlineInfo);
				try
				{
					TMMetaScheme scheme = TMFunctions.GetMetaSchemeOfRemote(remoteInfo.Url, remoteInfo.Guid);
					if (scheme != null && !scheme.IsDefault())
						TMFunctions.SetMetaScheme(offlineInfo, scheme);

					TMImporterFromZip importer = new TMImporterFromZip(offlineInfo, TMFunctions.GetTM(offlineInfo.Guid), downloadFileLocalName, this, new TMImportParams()
					{
						TMStorageBehavior = TMStorageBehavior.CreateImport(),
					});
					ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importer);
				}
				catch
				{
					TMFunctions.UnregisterAndDeleteLocal(offlineInfo.Guid, true, false, false);
					throw;
				}
			}

			if (SetReadonlyAfterDownload)
			{
				offlineInfo.ReadOnly = true;
				TMFunctions.UpdateLocal(offlineInfo);
			}
			OfflineTMInfo = TMFunctions.Registry.GetInfo(offlineInfo.Guid) ?? offlineInfo;
			JobInfo.CurrentGlobalProgress++;
		}

		public override void UpdateResourceLastUsedTime()
		{ }
	}
}
