/*
 * Pairs a reason text with a Kind and saves it compactly. Only JoinNext and JoinPrevious get their
 * own flag, so any other Kind reads back as SplitJoin. The text is written only when it is
 * non-empty, so an empty reason reads back as null.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	public class NoSplitJoinReason : ICompactSerializable
	{
		public enum Kind
		{
			JoinPrevious,
			JoinNext,
			SplitJoin, LockedRow, NextRow, PrevRow, CannotSplit, CannotJoin,
			// 082's LongSegmentHandler and SplitSegmentHelper
			ShortSegment, Split,
			// 177's XliffImportPolicy: a reason stored without its kind
			Manual
		}

		public string Reason { get; private set; }

		public Kind Type { get; private set; }

		public NoSplitJoinReason(string reason, Kind type)
		{
			Reason = reason;
			Type = type;
		}

		/// <summary>
		/// Both the text and the Kind must match; the text uses ordinal string equality.
		/// </summary>
		public bool Equals(NoSplitJoinReason i)
		{
			if (Reason != i.Reason)
			{
				return false;
			}
			if (Type != i.Type)
			{
				return false;
			}
			return true;
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
			if (Type == Kind.JoinNext)
			{
				// Flags 1 and 2 are exclusive, and the constructor tests flag 1 first.
				compactSerializationHelper.SetFlag(1);
			}
			else if (Type == Kind.JoinPrevious)
			{
				compactSerializationHelper.SetFlag(2);
			}
			if (!string.IsNullOrEmpty(Reason))
			{
				compactSerializationHelper.SetFlag(3);
			}
			compactSerializationHelper.SaveFlags();
			if (!string.IsNullOrEmpty(Reason))
			{
				buf.WriteString(Reason);
			}
		}

		public NoSplitJoinReason(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			if (compactSerializationHelper.IsFlagSet(1))
			{
				Type = Kind.JoinNext;
			}
			else if (compactSerializationHelper.IsFlagSet(2))
			{
				Type = Kind.JoinPrevious;
			}
			else
			{
				Type = Kind.SplitJoin;
			}
			if (compactSerializationHelper.IsFlagSet(3))
			{
				Reason = buf.ReadString();
			}
			// The skip is done only when the header reports skip bytes.
			if (compactSerializationHelper.GetSkipBytes())
			{
				compactSerializationHelper.SkipToEndOfSkipRegion();
			}
		}
	}
}
