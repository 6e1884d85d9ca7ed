using System;
using System.Diagnostics.CodeAnalysis;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Describes change tracked text in the Segment, representing a range 
	/// [zero-based start index / length] of text that is deleted or inserted.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Equality implementations in ChangeTrackData namely to compare to represent a special case that does not require byte-exact comparison")]
	public class ChangeTrackRange : ICompactSerializable
	{
		/// <summary>
		/// Zero-based index of change track range start character 
		/// in the text of document row.
		/// </summary>
		public readonly CharIndex Start;

		/// <summary>
		/// Length of the range in characters.
		/// </summary>
		public readonly int Length;

		/// <summary>
		/// Author of changes.
		/// </summary>
		public readonly string Author;

		/// <summary>
		/// Time when changes were made.
		/// </summary>
		public readonly TimeStamp TimeStamp;

		/// <summary>
		/// Last position in range.
		/// </summary>
		public CharIndex LastPositionInRange => Start + Length - 1;

		/// <summary>
		/// For a zero-length range, LastPositionInRange is Start minus 1.
		/// </summary>
		public CharRange Range => CharRange.CreateFromStartLength(Start, Length);

		/// <summary>
		/// Writes ChangeTrackInfo object into binary representation.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			// The field order is start, length, author, then time. The reading constructor must
			// keep the same order.
			buf.WriteCompactNumber(Start.Value);
			buf.WriteCompactNumber(Length);
			buf.WriteString(Author);
			buf.WriteUint(TimeStamp.Time);
		}

		/// <summary>
		/// Reads the instance from binary representation.
		/// </summary>
		public ChangeTrackRange(ByteBuffer buf)
		{
			Start = new CharIndex(buf.ReadCompactNumber());
			Length = buf.ReadCompactNumber();
			Author = buf.ReadString();
			TimeStamp = new TimeStamp(buf.ReadUint());
		}

		/// <summary>
		/// Initializes the object.
		/// </summary>
		public ChangeTrackRange(CharIndex start, int len, string author, TimeStamp changetime)
		{
			Start = start;
			Length = len;
			Author = author;
			TimeStamp = changetime;
		}

		private int hash;

		private bool hashCalculated;

		/// <summary>
		/// Hash value calculated from the given change track info.
		/// </summary>
		public override int GetHashCode()
		{
			if (hashCalculated)
			{
				return hash;
			}
			// The cached hash uses full content; Start and other fields are readonly, so the cache
			// stays valid.
			hash = SegmentHashCalculator.GetChangeTrackRangeHashCode(this, ChangeTrackRangeComparer.EqualityMode.FullContent);
			hashCalculated = true;
			return hash;
		}

		/// <summary>
		/// Compares two ChangeTrackInfo instances.
		/// </summary>
		/// <returns>True if equal.</returns>
		public static bool Equals(ChangeTrackRange r1, ChangeTrackRange r2)
		{
			if (r1 == null)
			{
				return r2 == null;
			}
			if (r2 == null)
			{
				return false;
			}
			// The hash check is a shortcut only. The fields are still compared afterwards because
			// hashes can collide.
			if (r1.GetHashCode() != r2.GetHashCode())
			{
				return false;
			}
			if (r1.Start.Value != r2.Start.Value)
			{
				return false;
			}
			if (r1.Length != r2.Length)
			{
				return false;
			}
			if (r1.Author != r2.Author)
			{
				return false;
			}
			// Author and timestamp take part in equality, so ranges that match only in position
			// are unequal here. Use WithoutAuthorAndTimeStampComparer to ignore them.
			if (!r1.TimeStamp.Equals(r2.TimeStamp))
			{
				return false;
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is ChangeTrackRange r)
			{
				return Equals(this, r);
			}
			return false;
		}
	}
}
