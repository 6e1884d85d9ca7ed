/*
 * Models the tags that mark positions in a segment and the list of information items attached to a
 * segment. Tag carries only a position. SegmentPart adds a part identifier and a flag, and writes
 * itself to a ByteBuffer in a fixed field order that CompactLoad reads back. TagComparer sorts any
 * mix of tags by position, breaking ties between two SegmentParts by identifier.
 * SegmentInfoCollection counts and clears its items by GeneratorId, with provider ids 4 and 6
 * standing for find/replace warnings and document sync marks, and merges a new list into an old
 * one per provider.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using RentaZo.Common.Data;
using RentaZo.Framework;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels; 

namespace RentaZo.Common
{
	[Serializable]
	public class Tag : ICompactSerializer
	{
		public int pos;

		public virtual void CompactSave( ByteBuffer buf )
		{
			throw new Exception( "Not implemented" );
		}

		public virtual void CompactLoad( ByteBuffer buf )
		{
			throw new Exception( "Not implemented" );
		}
	}

	public class TagComparer : IComparer
	{
		private static TagComparer instance;

		public static IComparer Instance
		{
			get 
			{ 
				if ( instance == null ) 
				{
					instance = new TagComparer();
				}
				return instance; 
			}
		}

		static TagComparer()
		{
			instance = new TagComparer();
		}

		/// <summary>
		/// Both arguments are cast to Tag, so a non-Tag object throws InvalidCastException. Two
		/// SegmentParts are ordered by pos and then by PartID with String.Compare, so pos 3 "b"
		/// against pos 3 "a" gives 1. Any other pair compares pos only, and equal positions return
		/// 0.
		/// </summary>
		public int Compare(object _x, object _y)
		{
			Tag x = (Tag)_x;
			Tag y = (Tag)_y;
			if ( x is SegmentPart && y is SegmentPart )
			{
				SegmentPart partx = (SegmentPart) x;
				SegmentPart party = (SegmentPart) y;
				if ( partx.pos < party.pos )
				{
					return -1;
				}
				if ( partx.pos > party.pos )
				{
					return 1;
				}
				return String.Compare( partx.PartID, party.PartID );
			}
			else
			{
				if ( x.pos < y.pos )
				{
					return -1;
				}
				if ( x.pos == y.pos )
				{
					return 0;
				}
				return 1;
			}
		}
	}
    
	/// <summary>
	/// Describes a tag and its position in a source or target segment.
	/// </summary>
	[Serializable]
	public class SegmentPart : RentaZo.Common.Tag
	{
		public string PartID;

		/// <summary>
		/// This tag has a following object, e.g. a vocabulary change happens on the tag.
		/// </summary>
		public bool HasFollowingObject;

		/// <summary>
		/// Create a segment tag
		/// </summary>
		public SegmentPart()
		{
			pos = 0;
			PartID = "none";
			HasFollowingObject = false;
		}

		public SegmentPart Clone()
		{
			return new SegmentPart()
			{
				PartID = this.PartID,
				pos = this.pos,
				HasFollowingObject = this.HasFollowingObject
			};
		}

		public SegmentPart( string partID )
		{
			pos = 0;
			PartID = partID;
			HasFollowingObject = false;
		}

		/// <summary>
		/// This overloads rather than overrides object.Equals, so code calling object.Equals does
		/// not reach it; sp must not be null.
		/// </summary>
		public bool Equals(SegmentPart sp)
		{
			return  PartID  == sp.PartID &&
				pos == sp.pos && 
				HasFollowingObject == sp.HasFollowingObject;
		}

		/// <summary>
		/// Reads the decimal number formed by the leading digits of PartID, so "12b" gives 12,
		/// while "b12", null or an empty string give -1.
		/// </summary>
		public int GetLabelIndex()
		{
			if ( PartID == null || PartID.Length == 0 )
			{
				return -1;
			}
			try
			{
				int pos = 0;
				int num = 0;
				while ( pos < PartID.Length && Char.IsDigit( PartID[pos] ) )
				{
					num = num * 10 + PartID[pos++] - (int)'0';
				}
				if ( pos == 0 )
				{
					return -1;
				}
				return num;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Compares two tags by their position attribute.
		/// </summary>
		/// <param name="sp">Tag to compare to.</param>
		/// <returns>True if the tags object represented by 'this' and 'sp' have the same position attribute value.</returns>
		public bool EqualsWithoutId(SegmentPart sp)
		{
			return pos == sp.pos;
		}

		/// <summary>
		/// Writes pos in two bytes, then a flag byte whose bit 0 holds HasFollowingObject, then
		/// PartID. CompactLoad reads the same fields in this order, so the two methods must change
		/// together.
		/// </summary>
		public override void CompactSave(ByteBuffer buf)
		{
			buf.Write2ByteUint( pos );
			byte misc = 0;
			if ( this.HasFollowingObject )
			{
				misc += 1;
			}
			buf.WriteByte( misc );
			buf.WriteString( this.PartID );
		}

		public override void CompactLoad(ByteBuffer buf)
		{
			pos = buf.Read2ByteUint();
			byte misc = buf.ReadByte();

			this.HasFollowingObject = (misc & 0x01) > 0;

			this.PartID = buf.ReadString();

			// Bit 1 marks an extra region after PartID, which is skipped. This CompactSave never
			// sets that bit, so only data not written by it carries the region.
			if ( (misc & 0x02) > 0 )
			{
				int endPos = buf.GetSkipRegionEndPosition();
				buf.SkipToEndOfSkipRegion( endPos );
			}
		}
	}
    
	[Serializable]
	public class SegmentInfoCollection : SortableBindingList<SegmentInfo>
	{
		private const int FindReplaceWarningProviderId = 4;
		private const int DocumentSyncMarkProviderId = 6;

		/// <summary>
		/// Leaves out ignored items as well as find/replace warnings and document sync marks.
		/// CountToDisplay applies the same provider filter but keeps ignored items.
		/// </summary>
		public int CountNotIgnored
		{
			get
			{
				if ( this.Count == 0 )
				{
					return 0;
				}
				int count = 0;
				foreach ( SegmentInfo si in this.Items )
				{
					if ( !si.Ignore && si.GeneratorId != FindReplaceWarningProviderId && si.GeneratorId != DocumentSyncMarkProviderId )
					{
						count++;
					}
				}
				return count;
			}
		}

		public int CountToDisplay
		{
			get
			{
				if ( this.Count == 0 )
				{
					return 0;
				}
				int count = 0;
				foreach ( SegmentInfo si in this.Items )
				{
					if ( si.GeneratorId != FindReplaceWarningProviderId && si.GeneratorId != DocumentSyncMarkProviderId )
					{
						count++;
					}
				}
				return count;
			}
		}

		public int CountFindReplaceWarning
		{
			get
			{
				if ( this.Count == 0 )
				{
					return 0;
				}
				int count = 0;
				foreach ( SegmentInfo si in this.Items )
				{
					if ( si.GeneratorId == FindReplaceWarningProviderId )
					{
						count++;
					}
				}
				return count;
			}
		}

		public int CountNotFindReplaceWarning
		{
			get { return this.Count - this.CountFindReplaceWarning; }
		}

		public int CountDocumentSyncMarks( int code )
		{
			if ( this.Count == 0 )
			{
				return 0;
			}
			int count = 0;
			foreach ( SegmentInfo si in this.Items )
			{
				if ( si.GeneratorId == DocumentSyncMarkProviderId && si.Code == code )
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// The new list holds the same SegmentInfo objects, so a change to an item shows in both
		/// lists.
		/// </summary>
		public SegmentInfoCollection ShallowClone()
		{
			SegmentInfoCollection c = new SegmentInfoCollection();
			foreach ( SegmentInfo si in this.Items )
			{
				c.Add( si );
			}
			return c;
		}

		public bool ContainsEqual( SegmentInfo i )
		{
			foreach ( SegmentInfo ci in this )
			{
				if ( ci.Equals( i ) )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Keeps items of newly that old lacks, then items of old that newly also has or whose
		/// provider is not in infoProviderIds. Items from the listed providers that are gone from
		/// newly are dropped, and the rest stay. For example, with ids [1], old {A(1), B(2)} and
		/// newly {A, C(1)}, C is added, then A from old, then B, giving [C, A, B].
		/// </summary>
		public static SegmentInfoCollection Merge( SegmentInfoCollection old, SegmentInfoCollection newly, IList<int> infoProviderIds )
		{
			SegmentInfoCollection merged = new SegmentInfoCollection();
			foreach ( SegmentInfo ni in newly )
			{
				if ( !old.ContainsEqual( ni ) )
				{
					merged.Add( ni );
				}
			}
			foreach ( SegmentInfo oi in old )
			{
				if ( newly.ContainsEqual( oi ) || !infoProviderIds.Contains(oi.GeneratorId) )
				{
					merged.Add( oi );
				}
			}
			return merged;
		}

		/// <summary>
		/// Clears all find/replace warnings.
		/// </summary>
		public void ClearFindReplaceWarnings()
		{
			// Walks backwards so that RemoveAt only shifts items that have already been checked.
			for ( int i = this.Count - 1; i >= 0; i-- )
			{
				if ( this[i].GeneratorId == FindReplaceWarningProviderId )
				{
					this.RemoveAt( i );
				}
			}
		}

		/// <summary>
		/// Clears all 'document sync mark' items.
		/// </summary>
		/// <returns>True if any item has been removed</returns>
		public bool ClearDocumentSyncMarks()
		{
			bool any = false;
			int i = 0;
			while ( i < this.Count )
			{
				// The index advances only when nothing is removed, because RemoveAt moves the next
				// item into slot i.
				if ( this[i].GeneratorId == DocumentSyncMarkProviderId )
				{
					this.RemoveAt( i );
					any = true;
				}
				else
				{
					i++;
				}
			}
			return any;
		}

		public SegmentInfoCollection()
		{
		}
	}
}
