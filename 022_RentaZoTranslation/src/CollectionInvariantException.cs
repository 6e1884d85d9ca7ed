/*
 * Builds a plain-text diagnostic report for an InvalidOperationException. The public constructor
 * passes its arguments through assembleMessage in the base call; the message is formed from the
 * row index, filter and sort state, the rows flagged for view update, the dirty rows and the tail
 * of the undo list. The protected constructor serves deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.Translation
{
	//----------------- Exception signaled when the invariant of DataViewCollection is violated ---------------------
	[Serializable]
	internal class CollectionInvariantException : System.InvalidOperationException
	{
		/// <summary>
		/// A negative rowIX omits the row prefix; for example rowIX 3 with message "x" starts the
		/// text with "[Row 3] x" and a line break.
		/// </summary>
		private static string assembleMessage( string message, int rowIX, List<UndoRedoItem> undoList,
			bool isFiltered, bool isSorted, bool[] needsUpdateOnView, List<int> dirtyRows )
		{
			string ret = (rowIX >= 0) ? ("[Row " + rowIX.ToString() + "] ") : "";
			ret += message + "\r\n";

			ret += isFiltered ? "Filtered / " : "Not filtered / ";
			ret += isSorted ? "sorted\r\n" : "not sorted\r\n";
			
			ret += getRowsToBeUpdated( needsUpdateOnView );
			ret += getDirtyRows( dirtyRows );
			ret += getUndoItems( undoList );

			return ret;
		}

		private static string getRowsToBeUpdated( bool[] needsUpdateOnView )
		{
			// NO localization here!

			string ret = "NeedsUpdateOnView (first 128 items max):";
			bool foundAny = false;
			// The break test runs after index i is handled, so the scan stops once index 128 has
			// been examined; " none" is added when no examined entry is true.
			for ( int i = 0; i != needsUpdateOnView.Length; ++i )
			{
				if ( needsUpdateOnView[ i ] )
				{
					ret += " " + i.ToString();
					foundAny = true;
				}

				if ( i >= 128 )
					break;
			}
			if ( !foundAny )
				ret += " none";

			return ret;
		}

		private static string getDirtyRows( List<int> dirtyRows )
		{
			// NO localization here!

			string ret = "\r\nDirty rows:";
			// An empty list yields " none"; otherwise each index follows, separated by spaces, in
			// list order.
			if ( dirtyRows.Count == 0 )
				ret += " none";
			else
			{
				for ( int i = 0; i < dirtyRows.Count; ++i )
					ret += " " + dirtyRows[ i ].ToString();
			}

			return ret;
		}

		private static string getUndoItems( List<UndoRedoItem> undoList )
		{
			// NO localization here!

			string ret = "";
			if ( undoList.Count == 0 )
				ret += "\r\nUndo list is empty";
			else
			{
				// Walks from the end of the list backward and stops after five items, so the last
				// item of the list appears first, one per line.
				for ( int i = undoList.Count - 1, c = 0; i >= 0 && c < 5; --i, ++c )
				{
					ret += "\r\n";
					ret += undoList[ i ].DisplayText;
				}
			}

			return ret;
		}

		public CollectionInvariantException( string message, int rowIX, List<UndoRedoItem> undoList,
			bool isFiltered, bool isSorted, bool[] needsUpdateOnView, List<int> dirtyRows )
			:
			base( assembleMessage( message, rowIX, undoList, isFiltered, isSorted, needsUpdateOnView, dirtyRows ) )
		{
		}

		protected CollectionInvariantException( SerializationInfo info, StreamingContext context ) :
			base( info, context )
		{
		}
	}
}
