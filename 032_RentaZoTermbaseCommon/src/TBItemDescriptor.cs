using System;
using System.Linq;

using RentaZo.Activator.Common;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Descriptor for a termbase entry
	/// </summary>
	[Serializable()]
	public class ItemDescriptor
	{
		/// <summary>
		/// The entry
		/// </summary>
		public TBEntry Entry;

		/// <summary>
		/// True if the entry needs moderation
		/// </summary>
		public bool NeedsModeration;

		/// <summary>
		/// True if subentries of the entry need moderation
		/// </summary>
		[System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
		public bool PartialModerationAvailable;

		/// <summary>
		/// Description of all the changes that have to be done to the entry in order to make it the weird hybrid that's on
		/// the client side.
		/// </summary>
		public TBEntryAtomicModificationEx[] ChangeLog;

		/// <summary>
		/// If not null, the history of this entry as loaded from the termbase.
		/// The following invariant holds: ApplyChanges(History, ChangeLog) == Entry.
		/// </summary>
		[System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
		public TBEntryAtomicModificationEx[] History;

		/// <summary>
		/// Construct an empty descriptor
		/// </summary>
		public ItemDescriptor()
		{
			// A null History means no history was loaded for this entry.
			Entry = null;
			NeedsModeration = false;
			ChangeLog = null;
			PartialModerationAvailable = false;
			History = null;
		}

		/// <summary>
		/// Create a descriptor with the given info
		/// </summary>
		/// <param name="entry">the entry</param>
		/// <param name="needsModeration">moderation flag</param>
		/// <param name="changes">the change log</param>
		public ItemDescriptor(TBEntry entry, bool needsModeration, TBEntryAtomicModificationEx[] changes)
		{
			Entry = entry;
			NeedsModeration = needsModeration;
			ChangeLog = changes;
			// This overload never carries PartialModerationAvailable or History; use the
			// five-argument constructor for those.
			PartialModerationAvailable = false;
			History = null;
		}

		/// <summary>
		/// Construct a descriptor with the given info
		/// </summary>
		public ItemDescriptor(TBEntry entry, bool needsModeration, TBEntryAtomicModificationEx[] changes, TBEntryAtomicModificationEx[] history, bool partialModerationAvailable)
		{
			// The arrays are stored by reference, not copied.
			Entry = entry;
			NeedsModeration = needsModeration;
			ChangeLog = changes;
			PartialModerationAvailable = partialModerationAvailable;
			History = history;
		}

		/// <summary>
		/// Convert this entry to the specified version
		/// </summary>
		/// <param name="version">the version</param>
		/// <returns>This descriptor, unchanged</returns>
		public ItemDescriptor ConvertToVersion(RentaZoVersion version)
		{
			// stub - won't need it anymore
			TBEntry entry = this.Entry;
			// Returns this same instance for any version; nothing is converted.
			return this;
		}
	} // class ItemDescriptor

	/// <summary>
	/// Arguments for the item updated event
	/// </summary>
	public class ItemUpdatedEventArgs
	{
		/// <summary>
		/// The position of the item that's been updated
		/// </summary>	
		public int ItemPosition;
		/// <summary>
		/// The new item
		/// </summary>
		public ItemDescriptor Item;

		/// <summary>
		/// Create the event args
		/// </summary>
		/// <param name="itemPos">position of item</param>
		/// <param name="item">new item</param>
		public ItemUpdatedEventArgs(int itemPos, ItemDescriptor item)
		{
			// Stored without validation.
			ItemPosition = itemPos;
			Item = item;
		}
	} // class ItemUpdatedEventArgs
}
