/*
 * Keeps rows in list order alongside a dictionary from each row's RowID to its position. The
 * dictionary stays null until FindIndex first needs it, and once built, the indexer setter,
 * Insert, RemoveAt and Add update it in step with the list. Clear drops the dictionary, so the
 * next lookup rebuilds it from the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CoreStructures
{
	public class DoublyIndexedTranslationRowImplList
	{
		private readonly List<TranslationRowImpl> rows = new List<TranslationRowImpl>();

		private Dictionary<Guid, int> rowId2Index;

		public ReadOnlyRowCollection Rows
		{
			get
			{
				return new ReadOnlyRowCollection(rows);
			}
		}

		public int Count
		{
			get
			{
				return rows.Count;
			}
		}

		public TranslationRowImpl this[int idx]
		{
			get
			{
				return rows[idx];
			}
			set
			{
				if (rowId2Index != null)
				{
					rowId2Index.Remove(rows[idx].RowID);
					// Once the map exists, a RowID already in it makes this Add throw, so IDs must
					// stay unique.
					rowId2Index.Add(value.RowID, idx);
				}
				rows[idx] = value;
			}
		}

		public ReadOnlyRowCollection GetReadonlyRange(int replaceFrom, int replaceLength)
		{
			return new ReadOnlyRowCollection(rows.Skip(replaceFrom).Take(replaceLength).ToList());
		}

		public void RemoveAt(int index)
		{
			if (rowId2Index != null)
			{
				rowId2Index.Remove(rows[index].RowID);
			}
			rows.RemoveAt(index);
			if (rowId2Index != null)
			{
				// Removing shifts every later row down by one, so each of their entries is
				// rewritten. For example, removing index 2 of 5 rows renumbers the rows now at 2
				// and 3.
				for (int i = index; i < rows.Count; i++)
				{
					rowId2Index[rows[i].RowID] = i;
				}
			}
		}

		public void Insert(int index, TranslationRowImpl row)
		{
			rows.Insert(index, row);
			if (rowId2Index != null)
			{
				// Rows after the inserted one move up by one, which the loop below records; a
				// RowID already mapped makes this Add throw.
				rowId2Index.Add(row.RowID, index);
				for (int i = index + 1; i < rows.Count; i++)
				{
					rowId2Index[rows[i].RowID] = i;
				}
			}
		}

		public int FindIndex(Guid rowId)
		{
			ensureRowId2IndexMappings();
			if (!rowId2Index.ContainsKey(rowId))
			{
				return -1;
			}
			return rowId2Index[rowId];
		}

		private void ensureRowId2IndexMappings()
		{
			if (rowId2Index != null)
			{
				return;
			}
			rowId2Index = new Dictionary<Guid, int>();
			for (int i = 0; i < rows.Count; i++)
			{
				rowId2Index.Add(rows[i].RowID, i);
			}
		}

		public void Clear()
		{
			rows.Clear();
			rowId2Index = null;
		}

		public void Add(TranslationRowImpl row)
		{
			if (rowId2Index != null)
			{
				// The new row's index is the count before it is appended.
				rowId2Index.Add(row.RowID, rows.Count);
			}
			rows.Add(row);
		}
	}
}
