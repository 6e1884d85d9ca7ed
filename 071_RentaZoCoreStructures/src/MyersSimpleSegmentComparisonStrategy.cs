/*
 * Builds a segment with change tracking that shows how the first segment turns into the second.
 * Compare stores both segments and makes one deletion and one insertion ChangeTrackInfo that share
 * the same user and timestamp. It then diffs the segments position by position through
 * DiffableSegment and replays the diff items into a fresh SegmentBuilder. Unchanged runs are
 * copied from the first segment, deleted runs from the first segment and inserted runs from the
 * second. Every Compare call overwrites the instance fields that these steps share.
 */
using Bridarix.Utils;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace RentaZo.CoreStructures
{
	public class MyersSimpleSegmentComparisonStrategy : ISegmentComparisonStrategy
	{
		public string DummyModifierUser { get; set; }
		private SegmentBuilder resultBuilder;

		private SegmentFinalView segment1;
		private SegmentFinalView segment2;

		private SegmentBuilder.ChangeTrackInfo tcDeletionInfo;
		private SegmentBuilder.ChangeTrackInfo tcInsertionInfo;

		public Segment Compare(SegmentFinalView segment1, SegmentFinalView segment2)
		{
			this.segment1 = segment1;
			this.segment2 = segment2;

			TimeStamp now = TimeStamp.UtcNow;
			tcDeletionInfo = new SegmentBuilder.ChangeTrackInfo(DummyModifierUser, now, true, null);
			tcInsertionInfo = new SegmentBuilder.ChangeTrackInfo(DummyModifierUser, now, false, null);

			calculateDiff();
			return resultBuilder.ToSegment();
		}

		/// <summary>
		/// Holds shared state and operations between the two wrapper classes.
		/// </summary>
		internal class SegmentWrapper
		{
			protected readonly SegmentFinalView Segment;

			public SegmentWrapper(SegmentFinalView segment)
			{
				Segment = segment;
			}
		}

		/// <summary>
		/// Diffable wrapper.
		/// </summary>
		internal class DiffableSegment : SegmentWrapper, IDiffable
		{
			public DiffableSegment(SegmentFinalView segment)
				: base(segment)
			{
			}

			public int Length
			{
				get { return Segment.Length; }
			}

			/// <summary>
			/// The other side is cast to DiffableSegment, so both sides of a diff must be wrapped
			/// this way.
			/// </summary>
			public bool DEqual(int ix, IDiffable other, int otherIX)
			{
				var otherSegment = ((DiffableSegment)other).Segment;
				return Segment[ix].Equals(otherSegment[otherIX]);
			}
		}

		private void calculateDiff()
		{
			resultBuilder = new SegmentBuilder();
			var segment1DIff = new DiffableSegment(segment1);
			var segment2Diff = new DiffableSegment(segment2);
			var diffRes = Diff.DiffDiffable(segment1DIff, segment2Diff);

			buildChangeTrackedSegment(diffRes);
		}

		private void buildChangeTrackedSegment(Diff.Item[] result)
		{
			int startA = 0;

			foreach (var change in result)
			{
				// Picks which half of the change is written first: when StartA is greater than
				// StartB (e.g. 5 and 3), the insertion comes before the deletion; otherwise the
				// deletion comes first.
				if (change.StartA > change.StartB)
				{
					copyPlainFrom1(startA, change.StartA);
					copyInsertionFrom2(change);
					copyDeletionFrom1(change);
				}
				else
				{
					copyPlainFrom1(startA, change.StartA);
					copyDeletionFrom1(change);
					copyInsertionFrom2(change);
				}

				// The next unchanged run resumes after the deleted characters, e.g. StartA 4 with
				// deletedA 2 gives 6.
				startA = change.StartA + change.deletedA;
			}

			// Copies the unchanged tail after the last change, or the whole first segment when the
			// diff is empty.
			copyPlainFrom1(startA, segment1.Length);
		}

		private void copyPlainFrom1(int start, int end)
		{
			if (end - start > 0)
				copyResultRange(segment1, start, end);
		}

		/// <summary>
		/// A null tcInfo appends the characters as plain, untracked text.
		/// </summary>
		private void copyResultRange(SegmentFinalView source, int from, int to, SegmentBuilder.ChangeTrackInfo tcInfo = null)
		{
			for (int i = from; i < to; i++)
				copyResultChar(source, i, tcInfo);
		}

		private void copyResultChar(SegmentFinalView source, int pos, SegmentBuilder.ChangeTrackInfo tcInfo = null)
		{
			// Inline tag positions append the tag object itself rather than its placeholder
			// character.
			if (source[pos].IsInlineTag)
			{
				resultBuilder.AppendInlineTag(source.GetInlineTagAtPos(pos), tcInfo);
			}
			else
			{
				resultBuilder.AppendFormattedChar(source[pos], tcInfo);
			}
		}

		private void copyDeletionFrom1(Diff.Item diffItem)
		{
			int startA = diffItem.StartA;
			int endA = startA + diffItem.deletedA;
			if (endA - startA > 0)
				copyResultRange(segment1, startA, endA, tcDeletionInfo);
		}

		private void copyInsertionFrom2(Diff.Item diffItem)
		{
			int startB = diffItem.StartB;
			int endB = startB + diffItem.insertedB;
			if (endB - startB > 0)
				copyResultRange(segment2, startB, endB, tcInsertionInfo);
		}
	}
}
