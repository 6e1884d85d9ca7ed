/*
 * Synchronizes an offline translation memory with its server. It first uploads the entries that
 * the history marks as new or changed, and closes that history record. If DownloadChanges is set,
 * it then pulls the server's entries changed since the previous download date into the local
 * memory through a build session, and records the new download date. The job runs under the
 * progress-form base class. ExecuteSynchronize accepts only offline memories and sets the inputs
 * before the job starts.
 */
namespace RentaZo.TranslationMemory
{
	using System;
	using System.Text;

	using RentaZo.Common;
	using RentaZo.Common.ResFx;
	using RentaZo.Common.Job;
	using RentaZo.TranslationMemory.Common;
	using RentaZo.TMEngineWrapper;
	using RentaZo.Common.Remoting;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using RentaZo.Security;
	using Bridarix.Utils.Serialization;

	public partial class TMSynchronizer : JobWithProgressFormBase
	{
		/// <summary>
		/// Must be set before DoJob runs; ExecuteSynchronize sets it through an object initializer.
		/// </summary>
		public TMGlobalInfo TMInfo;
		public bool DownloadChanges = true;
		OfflineBatchServer serverTMManager;
		Guid guid;
		List<TMEntry> newEntries, changedEntries;
		DateTime prevDownloadDate;

		public TMSynchronizer (Form owner) : base (owner)
		{
			JobInfo.Description = RentaZoResourceManager.Instance.GetString ("TranslationMemory.SyncOffline.Progress.Caption");
			JobInfo.LogInfoLocalized (RentaZo.Common.ExceptionMessageSources.Global, "TranslationMemory.SyncOffline.Progress.Text");
		}

		public static void ExecuteSynchronize (Form owner, TMGlobalInfo tmInfo, bool downloadChanges)
		{
			if (tmInfo.Type != ResourceType.Offline)
				throw new ArgumentException ("The TM is not an offline TM.");

			new TMSynchronizer (owner) { TMInfo = tmInfo, DownloadChanges = downloadChanges }.ExecuteWithProgressForm ();
		}

		#region JobBase Members

		public override void DoJob ()
		{
			serverTMManager = new OfflineBatchServer
				(TMInfo, this);

			// Fills the upload lists, the sync guid and the previous download date. The guid
			// identifies this sync to the server for both upload and download, and this Begin is
			// paired with the SyncronizeHistoryEnd call below.
			TMHistory thisUploadHistory = TMHistoryManager.Instance.SyncronizeHistoryBegin (TMInfo,
				out newEntries, out changedEntries, out guid, out prevDownloadDate);

			// For example, 3 new and 2 changed entries give a maximum of 10. The upload then
			// advances progress by 5 and the history end by 1. A download replaces the maximum
			// with 5 plus the download count.
			base.JobInfo.MaxProgress = (newEntries.Count + changedEntries.Count) * 2;

			using (new RemotingInvocationContext (RemotingInvocationContext.TimeOutEnum.Normal))
			{
				if (newEntries.Count > 0 || changedEntries.Count > 0)
				{
					serverTMManager.Upload(guid, newEntries, changedEntries);
				}

				base.JobInfo.CurrentProgress += newEntries.Count + changedEntries.Count;
			}

			TMHistoryManager.Instance.SyncronizeHistoryEnd (thisUploadHistory);
			base.JobInfo.CurrentProgress ++;

			if (DownloadChanges)
			{
				bool useCompactSerialization;

				// The server version decides whether batches arrive as compact byte buffers or as
				// entry arrays (see getEntriesFromServer).
				useCompactSerialization = ClientSessionManager.Instance.IsServerVersionMinimum (ServerMinVersions.EliminateBinaryFormatterPart11_4, TMInfo.Url);

				// Registers the memory as a non-project one to obtain its local instance. The
				// finally block removes that registration again.
				TranslationMemoryManager.Instance.AddAsNotProject (TMInfo);
				TMEngineWrapper.TranslationMemory localTM = TranslationMemoryManager.Instance.GetAsNotProject (TMInfo);

				ProjectTMManager.Instance.UpdateRemoteRegistrations(new Guid[] { TMInfo.Guid }, false, false);

				// Copies the remote scheme before any entry is added. The storage behavior below
				// then expands new properties and pick-list values and ignores bad property types.
				TMMetaScheme pickListScheme = TMFunctions.GetMetaSchemeOfRemote(TMInfo.Url, TMInfo.OriginalGuid);
				TMFunctions.SetMetaScheme(TMInfo, pickListScheme);

				DateTime newSyncDate;
				int countToDownload = serverTMManager.BeginBatchTMDownload (guid, prevDownloadDate, out newSyncDate);
				base.JobInfo.MaxProgress = newEntries.Count + changedEntries.Count + countToDownload;

				TMStorageBehavior behavior = TMStorageBehavior.CreateConfirm (TMNewPropertyBehavior.Expand, TMNewPickListValueBehavior.Expand, TMBadPropertyTypeBehavior.Ignore);
				BuildSession newSession = null;

				try
				{
					newSession = localTM.GetBuildSession ();
					
					using (new RemotingInvocationContext (RemotingInvocationContext.TimeOutEnum.Normal))
					{
						TMEntry[] entries;
						// Batches are requested until the server returns null; each entry added
						// moves progress by one.
						while ((entries = getEntriesFromServer(useCompactSerialization)) != null)
						{
							for (int i = 0; i < entries.Length; i++)
							{
								newSession.AddEntry (entries[i], behavior);
								base.JobInfo.CurrentProgress++;
							}
						}
					}
				}
				finally
				{
					// Ends the server batch and commits the entries added so far, including when a
					// batch throws.
					serverTMManager.EndBatchTMDownload ();
					newSession.Commit ();
					newSession.TryDispose ();
					TranslationMemoryManager.Instance.RemoveAsNotProject (TMInfo);
				}

				// Reached only without an exception, so a failed download keeps the old date and
				// the next sync asks again from it.
				TMHistoryManager.Instance.SetDownloadDate (TMInfo, newSyncDate);
			}
		}

		TMEntry[] getEntriesFromServer(bool useCompactSerialization)
		{
			if (useCompactSerialization)
			{
				byte[] compactLoadArray = serverTMManager.BatchTMDownloadCS();
				// Rebuilds each entry from the byte buffer with the TMEntry constructor that takes
				// a buffer.
				return ByteBuffer.CreateAndCompactLoadArray<TMEntry>(compactLoadArray, true, b => new TMEntry(b));
			}
			else
			{
				return serverTMManager.BatchTMDownload();
			}
		}

		public override void UpdateResourceLastUsedTime()
		{
		}

		#endregion
	}
}
