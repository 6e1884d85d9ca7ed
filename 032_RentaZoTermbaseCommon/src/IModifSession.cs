using Bridarix.Utils;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// A session for a modifier (editor or higher rights typically).
	/// The related methods are always object-level based.
	/// </summary>
	public interface IModifSession : ITryDisposable, ILifecycleManaged
	{
		/// <summary>
		/// Store the properties of a new item (with an ID of IDUNASSIGNED),
		/// returns the ID of the item in the database.
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="userIsModerator"></param>
		/// <returns></returns>
		int AddEntry(TBEntry entry, bool userIsModerator);

		/// <summary>
		/// Load the properties of an item with the given ID from the database and
		/// create an object from the data.
		/// Throws StaleItemException, if the object is not in the database (probably
		/// deleted in the meantime).
		/// </summary>
		/// <param name="entryId"></param>
		TBEntry GetEntry(int entryId, string user, bool loadImage = false);

		/// <summary>
		/// Store the properties of an existing item.
		/// Throws StaleItemException, if the object is not in the database (probably
		/// deleted in the meantime).
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="userIsModerator"></param>
		void UpdateEntry(TBEntry entry, bool userIsModerator);

		/// <summary>
		/// Delete items with the given IDs.
		/// Only admins can do this.
		/// </summary>
		/// <param name="entryIds"></param>
		/// <param name="user"></param>
		/// <param name="userIsModerator"></param>
		void DeleteEntries(int[] entryIds, string user, bool userIsModerator);

		/// <summary>
		/// The relationship is directed from the source entry to the target entry. Deleting it must
		/// pass the same pair and type that were used to add it.
		/// </summary>
		void AddRelationship(int sourceEntryId, int targetEntryID, TBEntryRelationshipType relationshipType);

		/// <summary>
		/// Removes only the relationship matching this source, target and type.
		/// </summary>
		void DeleteRelationship(int sourceEntryId, int targetEntryID, TBEntryRelationshipType relationshipType);
	}
}
