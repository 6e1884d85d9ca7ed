using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Interface for TM modification session.
	/// </summary>
	public interface IModifSession : ITryDisposable, ILifecycleManaged
	{
		/// <summary>
		/// Add a TM entry to the TM.
		/// </summary>
		/// <remarks>Modification only.</remarks>
		/// <param name="tmEntry">TM entry to add.</param>
		/// <returns>Storage changes.</returns>
		TMStorageChanges AddEntry(TMEntry tmEntry);

		/// <summary>
		/// Changes an existing entry in the TM.
		/// </summary>
		/// <param name="key">Existing entry's key.</param>
		/// <param name="tmEntry">Entry data.</param>
		void ChangeEntry(int key, TMEntry tmEntry);

		/// <summary>
		/// Deletes entries based on the given entry keys.
		/// </summary>
		/// <param name="entryKeys">Entry keys to delete.</param>
		void DeleteEntries(int[] entryKeys);
	}
}
