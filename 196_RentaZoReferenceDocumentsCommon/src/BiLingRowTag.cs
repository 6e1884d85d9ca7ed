/*
 * Holds the data of one bilingual row: a row Guid, status, comment, context ID, user name, an
 * inclusive range of structural tag labels, and the whitespace before and after the row. The
 * constructors check the label range. CompactSave and the ByteBuffer constructor form a matched
 * pair that must change together: flags 1 to 7 record which optional parts follow, the main fields
 * come next, and the context ID and user name sit in a skippable region at the end.
 * SerializeRowTag wraps CompactSave to produce a byte array.
 */
using System;
using System.Linq;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.ReferenceDocuments.Common
{
	public class BiLingRowTag : RowTagBase
	{
		/// <summary>
		/// Kept across a serialization round trip, but Clone gives the copy a new value.
		/// </summary>
		public readonly Guid RowID;

		public readonly string ContextID;

		public readonly int FirstStructuralTagLabel;

		public readonly int LastStructuralTagLabel;

		public BiLingRowStatusValues Status = BiLingRowStatusValues.NotConfirmed;

		public FormattedString StartingWhitespaces;

		public FormattedString EndingWhitespaces;

		public string Comment = "";

		public System.Collections.Generic.IEnumerable<int> StructuralTagLabels
		{
			get
			{
				// Gives first..last inclusive, e.g. 2 and 4 give 2,3,4. With both -1 it gives an
				// empty sequence. If last is below first the count is negative and Range throws.
				return FirstStructuralTagLabel == -1 ? Enumerable.Empty<int>() : Enumerable.Range(FirstStructuralTagLabel, LastStructuralTagLabel - FirstStructuralTagLabel + 1);
			}
		}

		/// <summary>
		/// Creates a new row Guid on each call.
		/// </summary>
		public BiLingRowTag(string comment, string contextID, DateTime lastChanged, string userName, BiLingRowStatusValues status, int firstTagLabel, int lastTagLabel, FormattedString stWhitespaces, FormattedString endWhitespaces)
			: this(Guid.NewGuid(), comment, contextID, lastChanged, userName, status, firstTagLabel, lastTagLabel, stWhitespaces, endWhitespaces)
		{
		}

		public BiLingRowTag(Guid rowGuid, string comment, string contextID, DateTime lastChanged, string userName, BiLingRowStatusValues status, int firstTagLabel, int lastTagLabel, FormattedString stWhitespaces, FormattedString endWhitespaces)
		{
			// Labels must both be -1, meaning no structural tags, or both be 0 or greater; e.g.
			// (-1, 4) throws and (2, 5) passes.
			if (firstTagLabel == -1 && lastTagLabel != -1)
			{
				throw new ArgumentException("Either both first and last structural labels are -1, or both must be 0 or greater");
			}
			if (firstTagLabel != -1 && lastTagLabel == -1)
			{
				throw new ArgumentException("Either both first and last structural labels are -1, or both must be 0 or greater");
			}
			if (firstTagLabel < -1 || lastTagLabel < -1)
			{
				throw new ArgumentException("Structural labels must be -1, or zero or greater.");
			}
			RowID = rowGuid;
			// Null comment and user name are stored as empty strings.
			Comment = ((comment == null) ? "" : comment);
			ContextID = contextID;
			LastChanged = lastChanged;
			UserName = ((userName == null) ? "" : userName);
			Status = status;
			FirstStructuralTagLabel = firstTagLabel;
			LastStructuralTagLabel = lastTagLabel;
			StartingWhitespaces = stWhitespaces;
			EndingWhitespaces = endWhitespaces;
		}

		/// <summary>
		/// Returns null instead of throwing when the buffer runs out of memory, so callers must
		/// check the result.
		/// </summary>
		public byte[] SerializeRowTag()
		{
			try
			{
				ByteBuffer byteBuffer = new ByteBuffer(84975);
				CompactSave(byteBuffer);
				return byteBuffer.GetRawBufferCopy();
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}

		/// <summary>
		/// Copies every field except RowID, because it goes through the constructor that creates a
		/// new Guid.
		/// </summary>
		public BiLingRowTag Clone()
		{
			return new BiLingRowTag(Comment, ContextID, LastChanged, UserName, Status, FirstStructuralTagLabel, LastStructuralTagLabel, StartingWhitespaces, EndingWhitespaces);
		}

		public override void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, true, false);
			if (Comment != null)
			{
				compactSerializationHelper.SetFlag(1);
			}
			if (!FormattedString.Equals(StartingWhitespaces, null))
			{
				compactSerializationHelper.SetFlag(2);
			}
			if (!FormattedString.Equals(EndingWhitespaces, null))
			{
				compactSerializationHelper.SetFlag(3);
			}
			// Packs the label range: flag 4 means no labels are written, and flag 5 means the last
			// label differs from the first and is written too. E.g. (3, 3) writes only 3, (2, 5)
			// writes 2 and 5, and (-1, -1) writes nothing.
			if (FirstStructuralTagLabel == -1)
			{
				compactSerializationHelper.SetFlag(4);
			}
			if (FirstStructuralTagLabel != LastStructuralTagLabel)
			{
				compactSerializationHelper.SetFlag(5);
			}
			if (ContextID != null)
			{
				compactSerializationHelper.SetFlag(6);
			}
			if (!string.IsNullOrEmpty(UserName))
			{
				compactSerializationHelper.SetFlag(7);
			}
			compactSerializationHelper.SaveFlags();
			buf.WriteGUID(RowID);
			// Status is written as a two-byte unsigned value.
			buf.WriteNByteUint(2, (uint)Status);
			if (Comment != null)
			{
				buf.WriteString(Comment);
			}
			if (FirstStructuralTagLabel != -1)
			{
				buf.WriteCompactNumber(FirstStructuralTagLabel);
			}
			if (FirstStructuralTagLabel != LastStructuralTagLabel)
			{
				buf.WriteCompactNumber(LastStructuralTagLabel);
			}
			if (!FormattedString.Equals(StartingWhitespaces, null))
			{
				StartingWhitespaces.CompactSave(buf);
			}
			if (!FormattedString.Equals(EndingWhitespaces, null))
			{
				EndingWhitespaces.CompactSave(buf);
			}
			// The context ID and user name go in the skip region; an empty user name is not
			// written.
			compactSerializationHelper.StartSkipBytesRegion();
			if (ContextID != null)
			{
				buf.WriteString(ContextID);
			}
			if (!string.IsNullOrEmpty(UserName))
			{
				buf.WriteString(UserName);
			}
			compactSerializationHelper.EndSkipBytesRegion();
		}

		/// <summary>
		/// Reads in CompactSave's order. Fields whose flag is clear keep their initializers, so a
		/// missing comment stays "".
		/// </summary>
		public BiLingRowTag(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			RowID = buf.ReadGUID();
			Status = (BiLingRowStatusValues)buf.ReadNByteUint(2);
			if (compactSerializationHelper.IsFlagSet(1))
			{
				Comment = buf.ReadString();
			}
			if (compactSerializationHelper.IsFlagSet(4))
			{
				FirstStructuralTagLabel = -1;
				LastStructuralTagLabel = -1;
			}
			else
			{
				FirstStructuralTagLabel = buf.ReadCompactNumber();
			}
			// With flag 5 clear, the last label copies the first, which also makes it -1 when flag
			// 4 was set.
			if (compactSerializationHelper.IsFlagSet(5))
			{
				LastStructuralTagLabel = buf.ReadCompactNumber();
			}
			else
			{
				LastStructuralTagLabel = FirstStructuralTagLabel;
			}
			if (compactSerializationHelper.IsFlagSet(2))
			{
				StartingWhitespaces = new FormattedString(buf);
			}
			if (compactSerializationHelper.IsFlagSet(3))
			{
				EndingWhitespaces = new FormattedString(buf);
			}
			// The context ID and user name are read only inside the skip region, and
			// SkipToEndOfSkipRegion moves past any remaining bytes in it.
			if (compactSerializationHelper.GetSkipBytes())
			{
				if (compactSerializationHelper.IsFlagSet(6))
				{
					ContextID = buf.ReadString();
				}
				if (compactSerializationHelper.IsFlagSet(7))
				{
					UserName = buf.ReadString();
				}
				compactSerializationHelper.SkipToEndOfSkipRegion();
			}
		}
	}
}
