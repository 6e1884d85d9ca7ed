using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using System;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Bulk editing session. Changes are written through Commit, and CancelCommit can interrupt a
	/// running commit.
	/// </summary>
	public interface IBuildSession : ITryDisposable, ILifecycleManaged
	{
		/// <summary>
		/// Global description of the termbase; UpdateInfo replaces it, apart from the database
		/// version.
		/// </summary>
		TBGlobalInfo Info { get; }

		/// <summary>
		/// Retrieve this termbase's meta definition.
		/// </summary>
		TBMetaDefinitionData MetaDefinitions { get; }

		/// <summary>
		/// Retrieve this termbase's custom metadata
		/// </summary>
		TBMetaData CustomMetas { get; }

		/// <summary>
		/// Add the specified entry.
		/// For server-based termbases, you can just call SetEntry.
		/// The entry ID is ignored and a new one assigned.
		/// </summary>
		void AddEntry(TBEntry entry);

		/// <summary>
		/// Update the specified entry.
		/// For server-based termbases, you can just call SetEntry.
		/// The entry ID must be valid.
		/// </summary>
		/// <param name="entry"></param>
		void UpdateEntry(TBEntry entry);

		/// <summary>
		/// Add or update the specified entry.
		/// </summary>
		/// <param name="entry"></param>
		void SetEntry(TBEntry entry);

		/// <summary>
		/// Retrieve the entry with the given ID.
		/// </summary>
		/// <param name="entryId"></param>
		/// <returns></returns>
		TBEntry GetEntry(int entryId, string user, bool loadImage);

		/// <summary>
		/// Commit the changes made so far.
		/// </summary>
		void Commit();

		/// <summary>
		/// Cancel the commit, if in progress; otherwise, does nothing.
		/// </summary>
		void CancelCommit();

		/// <summary>
		/// Update the informational data related to this termbase (database version excluded).
		/// </summary>
		/// <param name="value"></param>
		void UpdateInfo(TBGlobalInfo value);

		/// <summary>
		/// Convert all terms' CaseSense and PartialMatch to QTerm.
		/// Special functionality, used for upgrading.
		/// </summary>
		void ConvertToQTerm();



		/// <summary>
		/// Update this termbase's meta definition.
		/// </summary>
		/// <param name="value"></param>
		void UpdateMetaDefinitions(TBMetaDefinitionData value);

		/// <summary>
		/// Update this termbase's custom metadata.
		/// </summary>
		/// <param name="value"></param>
		void UpdateCustomMetas(TBMetaData value);



		/// <summary>
		/// Build the data required for initializing a new offline copy and write it to a file.
		/// </summary>
		/// <param name="fileName">File path where the data will be written to.</param>
		/// <param name="userName">User name that the offline copy will be started with.</param>
		/// <param name="userRights">User rights that the offline copy will be started with.</param>
		void GetOfflineConstructData(string fileName, string userName, int userRights);

		/// <summary>
		/// Cancels an offline construct data generation process that might be under way.
		/// </summary>
		void CancelGetOfflineConstructData();

		/// <summary>
		/// Process an offline construct data file.
		/// </summary>
		/// <param name="fileName">File path where the source data is.</param>
		void ProcessOfflineConstructData(string fileName);

		/// <summary>
		/// Cancels an offline construct data processing that might be under way.
		/// </summary>
		void CancelProcessOfflineConstructData();

		/// <summary>
		/// Write current state of the termbase so that contents can be uploaded to a central termbase for synchronization.
		/// </summary>
		/// <param name="fileName">Path to the file that will be the source of synchronization.</param>
		void GetSynchroUploadData(string fileName);

		/// <summary>
		/// Cancels an offline data upload that might be under way.
		/// </summary>
		void CancelGetSynchroUploadData();

		/// <summary>
		/// Start synchronizing the current termbase copy with a master termbase. Data will be uploaded from <paramref name="fileNameUploaded"/>
		/// and synchronized data will be written to <paramref name="fileNameToDownload"/>.
		/// </summary>
		/// <param name="fileNameUploaded"></param>
		/// <param name="fileNameToDownload"></param>
		/// <param name="offlineGuid"></param>
		/// <param name="userName"></param>
		/// <param name="userRights"></param>
		void SynchronizeMaster(string fileNameUploaded, string fileNameToDownload, Guid offlineGuid, string userName, int userRights);

		/// <summary>
		/// Cancels a SynchronizeMaster run that might be under way.
		/// </summary>
		void CancelSynchronizeMaster();

		/// <summary>
		/// Synchro on the master has finished, and the data that has been uploaded will now be the current state of the master. The headquarters will be notified
		/// that a new synchro state is established, so the purge process can start.
		/// </summary>
		/// <param name="offlineGuid"></param>
		/// <param name="transactionId"></param>
		void SynchroFinished(Guid offlineGuid, int transactionId);

		/// <summary>
		/// Notify the standalone user that the master no longer cares about him, so its synchro state might be deleted.
		/// </summary>
		/// <param name="offlineGuid">GUID of the standalone database. Sent as an argument, so that it's easier to use one method for all databases.</param>
		void ReleaseOfflineCopy(Guid offlineGuid);

		/// <summary>
		/// Applies a synchro download file produced by SynchronizeMaster on the master, and returns
		/// an int whose meaning the contract does not state.
		/// </summary>
		int ProcessSynchroDownloadData(string fileName);
		/// <summary>
		/// Cancels a ProcessSynchroDownloadData run that might be under way.
		/// </summary>
		void CancelProcessSynchroDownloadData();
		/// <summary>
		/// Tells whether the offline copy holds changes that have not yet been uploaded for
		/// synchronisation.
		/// </summary>
		bool IsOfflineCopyDirty();
	}
}
