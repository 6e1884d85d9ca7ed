/*
 * Carries the alignment data of one row: link type, confidence, a cross Guid, optional source and
 * target RowMeta, split positions and sub-segment lookup lists for each side, and an optional
 * original source segment with its row Guid. CompactSave writes a flag set, then the fixed fields,
 * then the optional and list fields in a set order. The ByteBuffer constructor reads them back in
 * that same order, using flags 8 to 11 to learn which optional parts are present. Adding or
 * reordering a field means changing both methods together.
 */
using System.Collections.Generic;
using System;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class AlignmentRowTag : RowTagBase, ICompactSerializable
	{
		private AlignmentLinkType type;

		/// <summary>
		/// Stays Guid.Empty until it is set or read from a buffer.
		/// </summary>
		private Guid crossGuid = Guid.Empty;

		private float confidence;

		private RowMeta sourceMeta;

		private RowMeta targetMeta;

		private bool splitJoinByUser;

		private List<int> sourceSplitPositions;

		private List<int> targetSplitPositions;

		private List<SubSegmentLookupInfo> sourceSideSubSegmLookupInfos;

		private List<SubSegmentLookupInfo> targetSideSugSegmLookupInfos;

		private Guid originalRowGuid;

		private Segment originalSourceSegment;

		public Guid CrossGuid
		{
			get
			{
				return crossGuid;
			}
			set
			{
				crossGuid = value;
			}
		}

		public AlignmentLinkType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public float Confidence
		{
			get
			{
				return confidence;
			}
			set
			{
				confidence = value;
			}
		}

		public RowMeta SourceMeta
		{
			get
			{
				return sourceMeta;
			}
		}

		public RowMeta TargetMeta
		{
			get
			{
				return targetMeta;
			}
		}

		public bool SplitJoinByUser
		{
			get
			{
				return splitJoinByUser;
			}
		}

		public List<int> SourceSplitPositions
		{
			get
			{
				return sourceSplitPositions;
			}
			set
			{
				sourceSplitPositions = value;
			}
		}

		public List<int> TargetSplitPositions
		{
			get
			{
				return targetSplitPositions;
			}
			set
			{
				targetSplitPositions = value;
			}
		}

		public List<SubSegmentLookupInfo> SourceSideSubSegmentLookupInfos
		{
			get
			{
				return sourceSideSubSegmLookupInfos;
			}
			set
			{
				sourceSideSubSegmLookupInfos = value;
			}
		}

		public List<SubSegmentLookupInfo> TargetSideSugSegmLookupInfos
		{
			get
			{
				return targetSideSugSegmLookupInfos;
			}
			set
			{
				targetSideSugSegmLookupInfos = value;
			}
		}

		public Guid OriginalRowGuid
		{
			get
			{
				return originalRowGuid;
			}
			set
			{
				originalRowGuid = value;
			}
		}

		public Segment OriginalSourceSegment
		{
			get
			{
				return originalSourceSegment;
			}
			set
			{
				originalSourceSegment = value;
			}
		}

		/// <summary>
		/// Starts with empty lists so that CompactSave, which reads each list's Count, works on a
		/// new tag.
		/// </summary>
		public AlignmentRowTag()
		{
			sourceSplitPositions = new List<int>();
			targetSplitPositions = new List<int>();
			sourceSideSubSegmLookupInfos = new List<SubSegmentLookupInfo>();
			targetSideSugSegmLookupInfos = new List<SubSegmentLookupInfo>();
		}

		/// <summary>
		/// Stores the given lists without copying them, so all four must be non-null before
		/// CompactSave. A null srcInfo falls back to SourceRowInfo.Empty for the original row Guid
		/// and segment.
		/// </summary>
		public AlignmentRowTag(RowMeta sMeta, RowMeta tMeta, List<int> newSourceSplitPos, List<int> newTargetSplitPos, List<SubSegmentLookupInfo> newSourceSubSegmLIs, List<SubSegmentLookupInfo> newTargetSubSegLIs, SourceRowInfo srcInfo = null)
		{
			if (srcInfo == null)
			{
				srcInfo = SourceRowInfo.Empty;
			}
			sourceMeta = sMeta;
			targetMeta = tMeta;
			sourceSplitPositions = newSourceSplitPos;
			targetSplitPositions = newTargetSplitPos;
			sourceSideSubSegmLookupInfos = newSourceSubSegmLIs;
			targetSideSugSegmLookupInfos = newTargetSubSegLIs;
			originalRowGuid = srcInfo.SourceRowGuid;
			originalSourceSegment = srcInfo.SourceSegment;
		}

		public override void CompactSave(ByteBuffer buf)
		{
			// SaveFlags writes the flags before any data, so the flag for each optional part must
			// be decided here first.
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, true, false);
			if (sourceMeta != null)
			{
				compactSerializationHelper.SetFlag(8);
			}
			if (targetMeta != null)
			{
				compactSerializationHelper.SetFlag(9);
			}
			if (originalSourceSegment != null)
			{
				compactSerializationHelper.SetFlag(10);
			}
			if (!string.IsNullOrEmpty(UserName))
			{
				compactSerializationHelper.SetFlag(11);
			}
			compactSerializationHelper.SaveFlags();
			// This DateTime slot is always MinValue, and the reader reads and discards it; it must
			// stay to keep the byte layout.
			buf.WriteDateTime(DateTime.MinValue);
			buf.WriteByte((byte)Type);
			buf.WriteGUID(CrossGuid);
			// Confidence is stored as a two-byte fixed-point value: 0.5 becomes 16384 and reads
			// back as 16384 / 32768 = 0.5, so precision is 1/32768.
			buf.WriteNByteUint(2, (uint)(Confidence * 32768f));
			if (sourceMeta != null)
			{
				sourceMeta.CompactSave(buf);
			}
			if (targetMeta != null)
			{
				targetMeta.CompactSave(buf);
			}
			// Written as a single byte; the reader counts only 1 as true.
			if (splitJoinByUser)
			{
				buf.WriteByte(1);
			}
			else
			{
				buf.WriteByte(0);
			}
			// Each list is written as a count followed by its items, and the reader sizes its list
			// from that count.
			buf.WriteInt(sourceSplitPositions.Count);
			foreach (int sourceSplitPosition in sourceSplitPositions)
			{
				buf.WriteInt(sourceSplitPosition);
			}
			buf.WriteInt(targetSplitPositions.Count);
			foreach (int targetSplitPosition in targetSplitPositions)
			{
				buf.WriteInt(targetSplitPosition);
			}
			buf.WriteInt(sourceSideSubSegmLookupInfos.Count);
			foreach (SubSegmentLookupInfo sourceSideSubSegmLookupInfo in sourceSideSubSegmLookupInfos)
			{
				sourceSideSubSegmLookupInfo.CompactSave(buf);
			}
			buf.WriteInt(targetSideSugSegmLookupInfos.Count);
			foreach (SubSegmentLookupInfo targetSideSugSegmLookupInfo in targetSideSugSegmLookupInfos)
			{
				targetSideSugSegmLookupInfo.CompactSave(buf);
			}
			// The original row Guid is written only together with the original segment; without a
			// segment it is not saved.
			if (originalSourceSegment != null)
			{
				originalSourceSegment.CompactSave(buf);
				buf.WriteGUID(originalRowGuid);
			}
			// Only the user name goes in the skip region. The reader reads it when GetSkipBytes is
			// true and then calls SkipToEndOfSkipRegion.
			compactSerializationHelper.StartSkipBytesRegion();
			if (!string.IsNullOrEmpty(UserName))
			{
				buf.WriteString(UserName);
			}
			compactSerializationHelper.EndSkipBytesRegion();
		}

		/// <summary>
		/// Reads the fields in exactly the order CompactSave writes them, and sets optional parts
		/// only when their flag is set.
		/// </summary>
		public AlignmentRowTag(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			// Discards the DateTime slot that CompactSave fills with MinValue.
			buf.ReadDateTime();
			Type = (AlignmentLinkType)buf.ReadByte();
			CrossGuid = buf.ReadGUID();
			Confidence = (float)buf.ReadNByteUint(2) / 32768f;
			string errors;
			if (compactSerializationHelper.IsFlagSet(8))
			{
				sourceMeta = new RowMeta(buf, out errors);
			}
			if (compactSerializationHelper.IsFlagSet(9))
			{
				targetMeta = new RowMeta(buf, out errors);
			}
			splitJoinByUser = ((buf.ReadByte() == 1) ? true : false);
			int num = buf.ReadInt();
			sourceSplitPositions = new List<int>(num);
			for (int i = 0; i < num; i++)
			{
				sourceSplitPositions.Add(buf.ReadInt());
			}
			int num2 = buf.ReadInt();
			targetSplitPositions = new List<int>(num2);
			for (int j = 0; j < num2; j++)
			{
				targetSplitPositions.Add(buf.ReadInt());
			}
			int num3 = buf.ReadInt();
			sourceSideSubSegmLookupInfos = new List<SubSegmentLookupInfo>(num3);
			for (int k = 0; k < num3; k++)
			{
				sourceSideSubSegmLookupInfos.Add(new SubSegmentLookupInfo(buf));
			}
			int num4 = buf.ReadInt();
			targetSideSugSegmLookupInfos = new List<SubSegmentLookupInfo>(num4);
			for (int l = 0; l < num4; l++)
			{
				targetSideSugSegmLookupInfos.Add(new SubSegmentLookupInfo(buf));
			}
			if (compactSerializationHelper.IsFlagSet(10))
			{
				originalSourceSegment = new Segment(buf);
				originalRowGuid = buf.ReadGUID();
			}
			// SkipToEndOfSkipRegion moves past any bytes left in the region after the user name.
			if (compactSerializationHelper.GetSkipBytes())
			{
				if (compactSerializationHelper.IsFlagSet(11))
				{
					UserName = buf.ReadString();
				}
				compactSerializationHelper.SkipToEndOfSkipRegion();
			}
		}
	}
}
