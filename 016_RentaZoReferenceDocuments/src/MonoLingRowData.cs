/*
 * Holds one row of a monolingual document: the source segment, a MonoLingRowTag and the Dirty and
 * Updated flags. A row is built from a stored DocumentRow, from a segment and tag, or from a
 * compact byte buffer. It converts back to a DocumentRow for storage, and CompactSave writes it in
 * the layout the ByteBuffer constructor reads.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	public class MonoLingRowData : ICompactSerializable
	{
		private Segment sourceSegment = null;

		public MonoLingRowTag RowTag;

		private bool dirty;

		private bool updated;

		public Segment SourceSegment
		{
			get
			{
				return sourceSegment;
			}
			set
			{
				// What gets stored is the result of GetFinalSegmentMarkupOrNull, not the assigned
				// value itself, and that result may be null.
				sourceSegment = value.GetFinalSegmentMarkupOrNull();
			}
		}

		public bool Dirty
		{
			get
			{
				return dirty;
			}
			set
			{
				dirty = value;
			}
		}

		public bool Updated
		{
			get
			{
				return updated;
			}
			set
			{
				updated = value;
			}
		}

		public MonoLingRowData(DocumentRow row)
		{
			SourceSegment = row.SourceSegment;
			ByteBuffer buffer = new ByteBuffer(row.Tag, row.Tag.Length);
			RowTag = new MonoLingRowTag(buffer);
			DateTime tagModifTime = row.TagModifTime;
			string tagModifUser = row.TagModifUser;
			// The latest of the tag, source and target change times wins, together with its user.
			// For example, tag 9:00, source 10:00 and target 8:00 give 10:00 with the source user.
			// The comparisons are strict, so on a tie the tag, then the source, is kept.
			if (row.SourceSegModifTime > tagModifTime)
			{
				tagModifTime = row.SourceSegModifTime;
				tagModifUser = row.SourceSegModifUser;
			}
			if (row.TargetSegModifTime > tagModifTime)
			{
				tagModifTime = row.TargetSegModifTime;
				tagModifUser = row.TargetSegModifUser;
			}
			RowTag.LastChanged = tagModifTime;
			RowTag.UserName = tagModifUser;
			Dirty = false;
		}

		public MonoLingRowData(Segment source, MonoLingRowTag tag)
		{
			SourceSegment = source;
			RowTag = tag;
			Dirty = false;
		}

		public DocumentRow CreateDocumentRow(int i)
		{
			Dirty = false;
			// The stored row has no target segment, takes its row number from i, and stores the
			// tag as compact bytes along with the tag's user and time.
			return new DocumentRow((uint)i, SourceSegment, null, ByteBuffer.CompactSaveAndGetBytes(RowTag), RowTag.UserName, RowTag.LastChanged);
		}

		public byte[] SerializeRow()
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

		public MonoLingRowData Clone()
		{
			// The tag is cloned, while Dirty and Updated are not copied and both start false in
			// the clone.
			return new MonoLingRowData(SourceSegment, RowTag.Clone());
		}

		public void CompactSave(ByteBuffer buf)
		{
			// The flag header comes first, with flag 1 for Updated and flag 2 for Dirty, followed
			// by the segment and then the tag; the ByteBuffer constructor must read them in this
			// same order.
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, true, false);
			if (updated)
			{
				compactSerializationHelper.SetFlag(1);
			}
			if (dirty)
			{
				compactSerializationHelper.SetFlag(2);
			}
			compactSerializationHelper.SaveFlags();
			SourceSegment.CompactSave(buf);
			RowTag.CompactSave(buf);
		}

		public MonoLingRowData(ByteBuffer buf)
		{
			// Creating the helper reads the flag header written by CompactSave before the segment
			// and tag are read, which is why the flags can be tested only after the other fields
			// have been read.
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			SourceSegment = new Segment(buf);
			RowTag = new MonoLingRowTag(buf);
			if (compactSerializationHelper.IsFlagSet(1))
			{
				updated = true;
			}
			if (compactSerializationHelper.IsFlagSet(2))
			{
				dirty = true;
			}
		}
	}
}
