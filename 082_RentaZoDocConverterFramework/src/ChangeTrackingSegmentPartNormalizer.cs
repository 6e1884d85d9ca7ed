/*
 * Rewrites translation rows so that structural tags under tracked changes are handled one way:
 * structural tags inside deletions are removed outright, and tracked-change runs are split at
 * structural tags that were inserted. The entry method finds both kinds of tag position on each
 * side of a row. It removes the deleted tags and shifts the decoration's segment ranges to match,
 * then recomputes the insertion positions on the shortened segment. Finally it rebuilds each
 * segment's change tracking from per-character info arrays. Rows with no such tags pass through
 * unchanged, and the input list is refilled in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.DocConverterFramework;

internal static class ChangeTrackingSegmentPartNormalizer
{
	internal static void FixStructuralTagTrackChangesInvariance(List<TranslationRowImpl> exportBaseCollection1)
	{
		List<TranslationRowImpl> list = new List<TranslationRowImpl>();
		foreach (TranslationRowImpl item in exportBaseCollection1)
		{
			List<CharIndex> indecesOfDeletedSegmentParts = getIndecesOfDeletedSegmentParts(item.Source);
			List<CharIndex> indecesOfDeletedSegmentParts2 = getIndecesOfDeletedSegmentParts(item.Target);
			List<CharIndex> indecesOfInsertedSegmentParts = getIndecesOfInsertedSegmentParts(item.Source);
			List<CharIndex> indecesOfInsertedSegmentParts2 = getIndecesOfInsertedSegmentParts(item.Target);
			// Rows without any tracked structural tag are reused as they are, with no decoration
			// clone.
			if (indecesOfDeletedSegmentParts.Count + indecesOfDeletedSegmentParts2.Count + indecesOfInsertedSegmentParts.Count + indecesOfInsertedSegmentParts2.Count == 0)
			{
				list.Add(item);
				continue;
			}
			// The decoration is cloned so the original row's ranges stay untouched while the new
			// row gets shifted ranges.
			RowDecorationImpl rowDecorationImpl = item.__Decoration.CloneThroughByteBuffer();
			Segment source = item.Source;
			// The insertion list is passed by ref because removing deleted tags shifts indices, so
			// the helper replaces it with positions recomputed on the shortened segment before the
			// split step below uses it.
			SegmentRange[] array = removeDeletedSegPartsAndGetModifiedRanges(indecesOfDeletedSegmentParts, ref indecesOfInsertedSegmentParts, rowDecorationImpl.SourceSegmentRanges, ref source);
			rowDecorationImpl.SetSourceSegmentRanges(array);
			Segment target = item.Target;
			array = removeDeletedSegPartsAndGetModifiedRanges(indecesOfDeletedSegmentParts2, ref indecesOfInsertedSegmentParts2, rowDecorationImpl.TargetSegmentRanges, ref target);
			rowDecorationImpl.SetTargetSegmentRanges(array);
			target = breakTrackedChangeRangesAlongInsertedSegparts(indecesOfInsertedSegmentParts2, target);
			source = breakTrackedChangeRangesAlongInsertedSegparts(indecesOfInsertedSegmentParts, source);
			list.Add(new TranslationRowImpl(source, target, item.Meta, rowDecorationImpl));
		}
		// Results are gathered in a separate list and copied back only after every row is
		// processed, so the caller keeps the same list object.
		exportBaseCollection1.Clear();
		exportBaseCollection1.AddRange(list);
	}

	private static Segment breakTrackedChangeRangesAlongInsertedSegparts(List<CharIndex> insSegpartPositions, Segment segment)
	{
		// With no inserted structural tags the segment is returned as it is, without a rebuild.
		if (insSegpartPositions.Count > 0)
		{
			SegmentBuilder.ChangeTrackInfo[] array = calculateSplittedChangeTrackInfos(insSegpartPositions, segment, splitInsertions: false);
			SegmentBuilder.ChangeTrackInfo[] array2 = calculateSplittedChangeTrackInfos(insSegpartPositions, segment, splitInsertions: true);
			SegmentBuilder segmentBuilder = new SegmentBuilder();
			SegmentBuilder.ChangeTrackInfo changeTrackInfo = null;
			for (CharIndex charIndex = CharIndex.Zero; charIndex < segment.Length; charIndex++)
			{
				// A new info object is made at the first character and wherever either layer's
				// info differs from the previous character's, so each run of characters shares one
				// object.
				if (charIndex == 0 || array[charIndex.Value] != array[charIndex.Value - 1] || array2[charIndex.Value] != array2[charIndex.Value - 1])
				{
					// Insertion info takes precedence and carries any deletion info embedded in
					// it. With no insertion the deletion info stands alone, and with neither the
					// character is untracked.
					changeTrackInfo = ((array2[charIndex.Value] == null) ? ((array[charIndex.Value] != null) ? new SegmentBuilder.ChangeTrackInfo(array[charIndex.Value].Author, array[charIndex.Value].TimeStamp, array[charIndex.Value].IsDeletion) : null) : new SegmentBuilder.ChangeTrackInfo(array2[charIndex.Value].Author, array2[charIndex.Value].TimeStamp, array2[charIndex.Value].IsDeletion, (array[charIndex.Value] == null) ? null : new SegmentBuilder.ChangeTrackInfo(array[charIndex.Value].Author, array[charIndex.Value].TimeStamp, array[charIndex.Value].IsDeletion)));
				}
				if (segment[charIndex].IsInlineTag)
				{
					segmentBuilder.AppendInlineTag(segment.GetInlineTagAtPos(charIndex), segment[charIndex].Flags, changeTrackInfo);
				}
				else
				{
					segmentBuilder.AppendFormattedChar(segment[charIndex], changeTrackInfo);
				}
			}
			segment = segmentBuilder.ToSegment();
		}
		return segment;
	}

	private static SegmentBuilder.ChangeTrackInfo[] calculateSplittedChangeTrackInfos(IEnumerable<CharIndex> insSegpartPositionsEnum, Segment segment, bool splitInsertions)
	{
		List<CharIndex> list = new List<CharIndex>(insSegpartPositionsEnum);
		list.Sort();
		SegmentBuilder.ChangeTrackInfo[] array = new SegmentBuilder.ChangeTrackInfo[segment.Length];
		// Each range takes the info found at its start: for the deletion layer, the deletion
		// itself or the deletion embedded in an insertion; for the insertion layer, only an info
		// that is not a deletion.
		foreach (ChangeTrackRange item in (splitInsertions ? segment.Insertions : segment.Deletions).OrderBy((ChangeTrackRange x) => x.Start))
		{
			SegmentBuilder.ChangeTrackInfo changeTrackInfo = segment.GetChangeTrackInfoAtPosition(item.Start);
			SegmentBuilder.ChangeTrackInfo changeTrackInfo2 = ((changeTrackInfo == null) ? changeTrackInfo : ((!splitInsertions) ? (changeTrackInfo.IsDeletion ? changeTrackInfo : changeTrackInfo.EmbeddedDeletion) : ((!changeTrackInfo.IsDeletion) ? changeTrackInfo : null)));
			for (CharIndex charIndex = item.Start; charIndex < item.Start + item.Length; charIndex++)
			{
				// Positions are sorted ascending, so those already passed are dropped from the
				// front.
				while (list.Count > 0 && list[0] < charIndex)
				{
					list.RemoveAt(0);
				}
				if (list.Count == 0 || list[0] > charIndex)
				{
					array[charIndex.Value] = changeTrackInfo2;
					continue;
				}
				if (list[0] != charIndex)
				{
					throw new ApplicationException();
				}
				// At an inserted structural tag the character gets no info, and a fresh copy is
				// used from then on. The characters after the tag then form a separate run from
				// those before it.
				array[charIndex.Value] = null;
				changeTrackInfo2 = new SegmentBuilder.ChangeTrackInfo(changeTrackInfo2.Author, changeTrackInfo2.TimeStamp, changeTrackInfo2.IsDeletion);
				list.RemoveAt(0);
			}
		}
		return array;
	}

	private static SegmentRange[] removeDeletedSegPartsAndGetModifiedRanges(List<CharIndex> delSegpartLocations, ref List<CharIndex> insSegpartLocations, IEnumerable<SegmentRange> originalRanges, ref Segment segmentToClear)
	{
		if (delSegpartLocations.Count > 0)
		{
			SegmentBuilder segmentBuilder = new SegmentBuilder();
			segmentBuilder.AppendSegment(segmentToClear);
			// Removing from the highest index down keeps lower indices valid. For example, with
			// deletions at 2 and 6, removing 6 first leaves index 2 unchanged. This sorts the
			// caller's list in place.
			delSegpartLocations.Sort((CharIndex a, CharIndex b) => -a.CompareTo(b));
			foreach (CharIndex delSegpartLocation in delSegpartLocations)
			{
				segmentBuilder.RemoveAt(delSegpartLocation.Value);
			}
			segmentToClear = segmentBuilder.ToSegment();
			insSegpartLocations = getIndecesOfInsertedSegmentParts(segmentToClear);
			List<SegmentRange> list = new List<SegmentRange>();
			foreach (SegmentRange originalRange in originalRanges)
			{
				// The start moves back by the number of deletions before it, and the length
				// shrinks by the deletions in [Start, End). For example, a range with start 5 and
				// length 4, with deletions at 2 and 6, becomes start 4 and length 3.
				int num = delSegpartLocations.Count((CharIndex x) => x < originalRange.Range.Start);
				int num2 = delSegpartLocations.Count((CharIndex x) => originalRange.Range.Start <= x && originalRange.Range.End > x);
				list.Add(new SegmentRange(originalRange.OwnerGuid, CharRange.CreateFromStartLength(originalRange.Range.Start - num, originalRange.Range.Length - num2), segmentToClear));
			}
			return list.ToArray();
		}
		// Without deletions, the segment, the insertion list and the ranges are left as they were.
		return originalRanges.ToArray();
	}

	private static List<CharIndex> getIndecesOfInsertedSegmentParts(Segment seg)
	{
		List<CharIndex> list = new List<CharIndex>();
		if (!seg.HasInsertionsOrDeletions)
		{
			return list;
		}
		bool[] array = ChangeTrackData.BuildBoolArrayFromRanges(seg.Text.Length, seg.Deletions);
		bool[] array2 = ChangeTrackData.BuildBoolArrayFromRanges(seg.Text.Length, seg.Insertions);
		for (CharIndex charIndex = CharIndex.Zero; charIndex < seg.Text.Length; charIndex++)
		{
			// Only structural tags inside an insertion and outside every deletion count; a tag
			// that is both inserted and deleted is left to the deletion pass.
			if (seg.Text[charIndex].IsStructuralTag && array2[charIndex.Value] && !array[charIndex.Value])
			{
				list.Add(charIndex);
			}
		}
		return list;
	}

	private static List<CharIndex> getIndecesOfDeletedSegmentParts(Segment seg)
	{
		List<CharIndex> list = new List<CharIndex>();
		if (!seg.HasInsertionsOrDeletions)
		{
			return list;
		}
		bool[] array = ChangeTrackData.BuildBoolArrayFromRanges(seg.Text.Length, seg.Deletions);
		for (CharIndex charIndex = CharIndex.Zero; charIndex < seg.Text.Length; charIndex++)
		{
			// Any structural tag covered by a deletion counts, whether or not it also lies in an
			// insertion.
			if (seg.Text[charIndex].IsStructuralTag && array[charIndex.Value])
			{
				list.Add(charIndex);
			}
		}
		return list;
	}
}
