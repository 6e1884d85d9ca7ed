using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Interface for TM Build (add/modify entries) session.
	/// </summary>
	/// <seealso cref="T:RentaZo.TranslationMemory.Common.ITMSession"/>
	public interface IBuildSession : ITryDisposable, ILifecycleManaged
	{
		/// <summary>
		/// Add a new entry to the TM.
		/// </summary>
		/// <param name="tmEntry">The entry to write to the TM.</param>
		/// <param name="storageBehavior">Operation performed on the properties.</param>
		/// <returns>The result of the write operation.</returns>
		TMStorageResult AddEntry(TMEntry tmEntry, TMStorageBehavior storageBehavior);

		/// <summary>
		/// Gets the first ID of range set for the new entries/operations 
		/// in the current build session.
		/// </summary>
		/// <returns>The first ID.</returns>
		uint GetFirstEntryID();

		/// <summary>
		/// Sets a new value for an existing entry.
		/// </summary>
		/// <param name="tmEntry">Entry data (value and property).</param>
		void ChangeEntry(TMEntry tmEntry);

		/// <summary>
		/// Commits the work done with this TM build session, save the 
		/// commit as version if required.
		/// </summary>
		/// <returns>Whether the save was successful or not (for example due to cancellation).</returns>
		bool Commit();

		/// <summary>
		/// Cancels the commit to the TM.
		/// </summary>
		/// <remarks>If the commit was already running, it would ignore the next Commit call(s).</remarks>
		void CancelCommit();

		/// <summary>
		/// Commits operations to the TM.
		/// </summary>
		/// <param name="dupeMode">Mode of operation with regards to duplicates.</param>
		/// <returns>First ID to be allocated to the saved entries.</returns>
		uint CommitOperations(TMOperation.CommitDupeMode dupeMode);
	}
}
