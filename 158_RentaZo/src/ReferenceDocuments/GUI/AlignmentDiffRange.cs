/*
 * Holds one span of changed alignment rows (a First value plus old and new row arrays) and
 * serialises arrays of spans to and from a ByteBuffer. The layout is an int count, then for each
 * range a 4-byte First and two arrays, each an int length followed by each row's compact form. The
 * load method reads the same fields in the same order, so the save and load methods must change
 * together.
 */
using RentaZo.ReferenceDocuments.Common;
using Bridarix.Utils.Serialization;
using ProtoBuf;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Summary description for AlignmentDiffRange.
	/// </summary>
	internal class AlignmentDiffRange
	{ 
		public readonly uint First;
		public readonly DocumentRow[] OldRows;
		public readonly DocumentRow[] NewRows;

		public AlignmentDiffRange( uint first, DocumentRow[] oldRows, DocumentRow[] newRows )
		{
			this.First = first;
			this.OldRows = oldRows;
			this.NewRows = newRows;
		}

		internal static void CompactSaveDiffRanges( ByteBuffer buf, AlignmentDiffRange[] ranges )
		{
			buf.WriteInt( ranges.Length );
			for( int arrIX = 0; arrIX < ranges.Length; arrIX++ )
			{
				buf.WriteNByteUint( 4, ranges[ arrIX ].First );
				compactSaveArray( buf, ranges[ arrIX ].OldRows );
				compactSaveArray( buf, ranges[ arrIX ].NewRows );
			}
		}

		internal static AlignmentDiffRange[] CompactLoadDiffRanges( ByteBuffer buf )
		{
			int length = buf.ReadInt();
			AlignmentDiffRange[] ranges = new AlignmentDiffRange[length];
			for( int rangeIX = 0; rangeIX < length; rangeIX++ )
			{
				// C# evaluates arguments left to right, so the old-rows array is read before the
				// new-rows array, matching the save order.
				ranges[ rangeIX ] = new AlignmentDiffRange( buf.ReadNByteUint( 4 ), compactLoadArray( buf ), compactLoadArray( buf ) );
			}
			return ranges;
		}

		private static void compactSaveArray( ByteBuffer buf, DocumentRow[] data )
		{ 
			// Elements are written with AlignmentDocumentRow.CompactSave and read back as
			// AlignmentDocumentRow, so only arrays of that type are accepted.
			RentaZo.Common.Veri.Fy( data is AlignmentDocumentRow[], "" );
			buf.WriteInt( data.Length );
			for( int i = 0; i < data.Length; i++ )
			{
				( data[ i ] as AlignmentDocumentRow ).CompactSave( buf );
			}
		}

		private static DocumentRow[] compactLoadArray( ByteBuffer buf )
		{
			int length = buf.ReadInt();
			DocumentRow[] rows = new AlignmentDocumentRow[ length ];
			for( int i = 0; i < length; i++ )
			{
				rows[ i ] = new AlignmentDocumentRow( buf );
			}
			return rows;
		}
	}
}
