using System.Collections;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// A typed collection of <see cref="DocumentHistoryInfo" />.
	/// </summary>
	[System.Serializable]
	public class DocumentHistoryInfoCollection : CollectionBase
	{
		/// <summary>
		/// Gets or sets the <see cref="DocumentHistoryInfo" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the collection element.</param>
		/// <returns>The <see cref="DocumentHistoryInfo" /> at the specified index.</returns>
		public DocumentHistoryInfo this[int index]
		{
			// The cast fails if a non-DocumentHistoryInfo was added through the untyped IList
			// view.
			get { return ((DocumentHistoryInfo)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds the specified <see cref="DocumentHistoryInfo" /> to the collection.
		/// </summary>
		/// <param name="value">The <see cref="DocumentHistoryInfo" /> to add.</param>
		/// <returns>The index of the newly added element or -1 if an error occurred</returns>
		public int Add(DocumentHistoryInfo value)
		{
			return (List.Add(value));
		}

		/// <summary>
		/// Returns the index of the specified <see cref="DocumentHistoryInfo" /> or -1 if it is not in the collection.
		/// </summary>
		/// <param name="value">The <see cref="DocumentHistoryInfo" /> to find.</param>
		/// <returns>The index of the specified <see cref="DocumentHistoryInfo" /> or -1 if it is not in the collection.</returns>
		public int IndexOf(DocumentHistoryInfo value)
		{
			return (List.IndexOf(value));
		}

		/// <summary>
		/// Inserts the specified <see cref="DocumentHistoryInfo" /> at the given index.
		/// </summary>
		/// <param name="index">The zero-based index of the element.</param>
		/// <param name="value">The <see cref="DocumentHistoryInfo" /> to insert.</param>
		public void Insert(int index, DocumentHistoryInfo value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes the specified <see cref="DocumentHistoryInfo" /> from the collection.
		/// </summary>
		/// <param name="value">The <see cref="DocumentHistoryInfo" /> to remove.</param>
		public void Remove(DocumentHistoryInfo value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Shallow copy: the new collection shares the same DocumentHistoryInfo objects.
		/// </summary>
		internal DocumentHistoryInfoCollection Clone()
		{
			DocumentHistoryInfoCollection clone = new DocumentHistoryInfoCollection();
			foreach (DocumentHistoryInfo dhi in this)
			{
				clone.Add(dhi);
			}
			return clone;
		}
	}
}
