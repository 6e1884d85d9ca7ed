using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// A session that represents a batch view of a termbase hosted on a server. It is geared at importing remote servers, which means that
	/// some methods might not be available.
	/// </summary>
	public interface IBatchedViewSession
	{
		/// <summary>
		/// Retrieves the item range specified by the parameters as item descriptors. Descriptors are similar to regular TBEntries, but they have
		/// no image data, and have placeholders for it; likewise, term item visuals are left blank. Intended for use only by the UI.
		/// </summary>
		/// <param name="startItemPos">Starting item position, 0-based.</param>
		/// <param name="count">Number of items to return, might be less if not enough data is available.</param>
		/// <returns>Item descriptors that represent entries.</returns>
		IReadOnlyList<ItemDescriptor> GetItemRange(int startItemPos, int count);

		/// <summary>
		/// Retrieves the items indicated by <paramref name="itemPositions"/>. Non-existent positions are ignored.
		/// </summary>
		/// <param name="itemPositions">Positions where to look for item descriptors.</param>
		/// <returns>Item descriptors for item positions in the range.</returns>
		IReadOnlyList<ItemDescriptor> GetItems(int[] itemPositions);
	}
}
