using System;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Maintenance interface for the TM.
	/// </summary>
	/// <seealso cref="T:RentaZo.TranslationMemory.Common.ITMSession"/>
	public interface IMaintenanceSession : ITryDisposable, ILifecycleManaged
	{
		/// <summary>
		/// Interrupt a currently running import operation.
		/// </summary>
		void AbortTMImport();

		/// <summary>
		/// Add an entry to the TM.
		/// </summary>
		/// <param name="tmEntry">Entry to add.</param>
		/// <param name="storageBehavior">Storage behavior for the entry.</param>
		void AddImportedEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior);

		/// <summary>
		/// Gets progress data about the current import job.
		/// </summary>
		/// <param name="progress">Progress percentage.</param>
		/// <param name="extra">
		/// A progress value with different meaning in each import phase:
		/// 1. Processed values count;
		/// 2. Found entries count;
		/// </param>
		void ImportProgress(ref int progress, ref int extra);

		/// <summary>
		/// Merges the last imported data to the TM.
		/// </summary>
		/// <param name="result">Statistics about the import.</param>
		void MergeTMXEntries(TMImportStats result);

		/// <summary>
		/// Starts re-indexing the TM, used for example after importing entries to the TM.
		/// </summary>
		void ReindexMemory();

		/// <summary>
		/// Gets progress data about the re-indexing process.
		/// </summary>
		/// <param name="progress">Progress in percent.</param>
		/// <param name="entriesIndexed">The progress's currently known total amount of indexed entries.</param>
		void RepairProgress(ref int progress, ref int entriesIndexed);
	}
}
