/*
 * Relates character ranges in a segment's normal text to ranges in its expanded form, where a
 * stretch such as a tag can span a different length, and converts positions and ranges between the
 * two. PositionMapping pairs one normal range with one expanded range. PositionMappings keeps a
 * list of them that may not intersect on either side. Conversion takes the last listed mapping
 * whose start lies before the position and offsets from that mapping's end, so results are right
 * only when mappings were added in increasing start order. The extension methods chain these
 * conversions with Segment's change-tracked range conversions.
 */
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CoreStructures.DocElements.SegmentExpandedFormat
{
	/// <summary>
	/// Immutable once built: both ranges are readonly and have no setters.
	/// </summary>
	public class PositionMapping
	{
		private readonly IntRange normalPosition;
		private readonly IntRange expandedPosition;

		public IntRange NormalPosition
		{
			get { return normalPosition; }
		}

		public IntRange ExpandedPosition
		{
			get { return expandedPosition; }
		}

		public PositionMapping(int normalStart, int normalLength, int expandedStart, int expandedLength) : this(IntRange.CreateFromStartLength(normalStart, normalLength), IntRange.CreateFromStartLength(expandedStart, expandedLength))
		{
		}

		public PositionMapping(IntRange normal, IntRange expanded)
		{
			this.normalPosition = normal;
			this.expandedPosition = expanded;
		}

		/// <summary>
		/// Check if either expandedPositions or normaPositions are intersecting  
		/// </summary>
		public bool Intersect(PositionMapping obj)
		{
			// True when either side overlaps, so two mappings clash even if only their normal
			// ranges, or only their expanded ranges, meet.
			return NormalPosition.Intersect(obj.NormalPosition) || ExpandedPosition.Intersect(obj.ExpandedPosition);
		}

		public bool Equals(PositionMapping obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Equality and the hash below use the same two ranges, so equal mappings hash alike.
			return NormalPosition.Equals(obj.NormalPosition) && ExpandedPosition.Equals(obj.ExpandedPosition);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PositionMapping);
		}

		public override int GetHashCode()
		{
			int result = 19;

			result = result * 31 + NormalPosition.GetHashCode();
			result = result * 31 + ExpandedPosition.GetHashCode();

			return result;
		}
	}

	/// <summary>
	/// Mappings are kept in insertion order. Add never sorts, and equality and conversion both
	/// depend on that order.
	/// </summary>
	public class PositionMappings
	{
		readonly List<PositionMapping> mappings = new List<PositionMapping>();

		/// <summary>
		/// A null list gives an empty collection. Otherwise each item goes through Add, so
		/// duplicates or overlaps throw here too.
		/// </summary>
		public PositionMappings(List<PositionMapping> positionMappings = null)
		{
			if (positionMappings == null)
			{
				return;
			}
			foreach (PositionMapping positionMapping in positionMappings)
			{
				this.Add(positionMapping);
			}
		}

		/// <summary>
		/// Add all Mappings to the current instance with positions optionally shifted
		/// </summary>
		public void Add(PositionMappings positionMappings, int positionInNormalOffset = 0, int positionInExpandedOffset = 0)
		{
			if (positionMappings == null)
			{
				return;
			}
			// Reads the other instance's private list directly. Items are re-created shifted, so
			// each collection holds its own PositionMapping objects.
			foreach (PositionMapping mapping in positionMappings.mappings)
			{
				this.Add(mapping, positionInNormalOffset, positionInExpandedOffset);
			}
		}

		/// <summary>
		/// Add all Mappings to the current instance with positions optionally shifted
		/// </summary>
		public void Add(List<PositionMapping> positionMappings, int positionInNormalOffset = 0, int positionInExpandedOffset = 0)
		{
			if (positionMappings == null)
			{
				return;
			}
			foreach (PositionMapping mapping in positionMappings)
			{
				this.Add(mapping, positionInNormalOffset, positionInExpandedOffset);
			}
		}

		/// <summary>
		/// Add mapping to the current instance with positions ashifted
		/// </summary>
		public void Add(PositionMapping item, int positionInNormalOffset = 0, int positionInExpandedOffset = 0)
		{
			if (item == null)
			{
				return;
			}
			// Offsets shift only the starts; lengths are kept. For example, normal (2, 1) with a
			// normal offset of 10 becomes normal (12, 1).
			PositionMapping newItem = new PositionMapping(item.NormalPosition.Start + positionInNormalOffset, item.NormalPosition.Length, item.ExpandedPosition.Start + positionInExpandedOffset, item.ExpandedPosition.Length);
			// The overlap check runs before the one-to-one filter, so even a one-to-one mapping
			// that overlaps an existing one throws.
			if (this.Intersect(newItem))
			{
				throw new Exception("Cannot add item to PositionMappings");
			}
			// do not add one-to-one mappings
			if (newItem.ExpandedPosition.Length == 1 && newItem.NormalPosition.Length == 1)
			{
				// A 1:1 pair shifts no later position, so conversion gives the same result without
				// it.
				return;
			}
			this.mappings.Add(newItem);
		}

		/// <summary>
		/// Check whether this collection already contains item with the same expanded or normal ranges
		/// </summary>
		public bool Intersect(PositionMapping mapping)
		{
			foreach (PositionMapping item in mappings)
			{
				if (item.Intersect(mapping))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns whether the position range intersects any expanded segment. 
		/// Returns true if it breaks a tag
		/// </summary>
		public bool BreaksAnyExpandedPositionRange(IntRange position)
		{
			// The comparisons are strict, so a range starting or ending exactly on a mapped
			// range's start or end does not count as breaking it.
			foreach (PositionMapping item in mappings)
			{
				if (position.Start > item.ExpandedPosition.Start && position.Start < item.ExpandedPosition.End)
				{
					return true;
				}
				if (position.End > item.ExpandedPosition.Start && position.End < item.ExpandedPosition.End)
				{
					return true;
				}
			}

			return false;
		}


		/// <param name="positionSelectionPolicy">Defines which of the following range tyou should select 
		/// [tag]<1 normal position range contains "]t"cat</> in expanded position range is "a", position contains t
		/// </param>
		public int ConvertPositionToNormal(int position, PositionSelectionPolicy positionSelectionPolicy = PositionSelectionPolicy.Smallest)
		{
			// With an expanded range ending at 10 and its normal range ending at 6, expanded
			// position 12 converts to 6 + 12 − 10 = 8.
			return convertPosition(position, true, positionSelectionPolicy);
		}

		public int ConvertPositionToExpanded(int position, PositionSelectionPolicy positionSelectionPolicy = PositionSelectionPolicy.Smallest)
		{
			return convertPosition(position, false, positionSelectionPolicy);
		}

		private int convertPosition(int position, bool isConvertToNormal, PositionSelectionPolicy positionSelectionPolicy)
		{
			// The loop keeps overwriting, so it ends with the last item in list order whose start
			// is below the position, not necessarily the one with the greatest start.
			PositionMapping closest = null;

			foreach (PositionMapping item in mappings)
			{
				// The comparison is strict: a position equal to a mapping's start is treated as
				// lying before that mapping.
				if ((isConvertToNormal ? item.ExpandedPosition.Start : item.NormalPosition.Start) < position)
				{
					closest = item;
				}
			}

			// No mapping starts before the position, so nothing shifts it and it is returned
			// unchanged.
			if (closest == null)
			{
				return position;
			}

			// If the position lies past this mapping's end, the final return adds the distance
			// beyond that end to the other side's end, which is the 6 + 12 − 10 = 8 case.
			int closestEnd = isConvertToNormal ? closest.ExpandedPosition.End : closest.NormalPosition.End;
			// Example: with expanded range start 5 and end 10 and normal range start 5 and end 6,
			// expanded position 7 lands inside. Smallest returns the normal end (6), and any other
			// policy returns the normal start (5).
			if (closestEnd > position)
			{
				// position is in the middle of a range
				if (positionSelectionPolicy == PositionSelectionPolicy.Smallest)
				{
					return isConvertToNormal ?
						closest.NormalPosition.End :
						closest.ExpandedPosition.End;
				}

				return isConvertToNormal ?
					closest.NormalPosition.Start :
					closest.ExpandedPosition.Start;
			}

			// closest range is before the position, convert it
			return (isConvertToNormal ? closest.NormalPosition.End : closest.ExpandedPosition.End) + position - closestEnd;
		}

		public IntRange ConvertPositionRangeToNormal(IntRange posRange)
		{
			// The start uses Largest (the mapped range's start) and the end uses Smallest (its
			// end), so a range cutting into a mapped range widens to cover all of it. With the
			// mapping above, expanded 7..12 becomes normal 5..8.
			int start = ConvertPositionToNormal(posRange.Start, PositionSelectionPolicy.Largest);
			int end = ConvertPositionToNormal(posRange.End, PositionSelectionPolicy.Smallest);

			return IntRange.CreateFromStartEnd(start, end);
		}

		public IntRange ConvertPositionRangeToExpanded(IntRange posRange)
		{
			int start = ConvertPositionToExpanded(posRange.Start, PositionSelectionPolicy.Largest);
			int end = ConvertPositionToExpanded(posRange.End, PositionSelectionPolicy.Smallest);

			return IntRange.CreateFromStartEnd(start, end);
		}

		public bool Equals(PositionMappings obj)
		{
			if (obj == null)
			{
				return false;
			}
			// SequenceEqual is order-sensitive, so the same mappings added in another order are
			// not equal, and the order-dependent hash below agrees with that.
			return mappings.SequenceEqual(obj.mappings);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PositionMappings);
		}

		public override int GetHashCode()
		{
			int result = 19;
			foreach (PositionMapping item in this.mappings)
			{
				result = result * 31 + item.GetHashCode();
			}


			return result;

		}
	}

	public static class PositionMappingsExtensions
	{
		/// <summary>
		/// Converts expanded to normal first, then normal to change-tracked through the segment;
		/// ConvertChangeTrackedRangeToExpanded runs the same two steps in reverse.
		/// </summary>
		public static CharRange ConvertExpandedRangeToChangeTracked(this PositionMappings positionMappings, Segment segment, IntRange expandedRange)
		{
			IntRange normalRange = positionMappings.ConvertPositionRangeToNormal(expandedRange);
			CharRange ctRange = segment.FinalRange2ChangeTrackedRange(normalRange);

			return ctRange;
		}

		public static IntRange ConvertChangeTrackedRangeToExpanded(this PositionMappings positionMappings, Segment segment, CharRange ctRange)
		{
			IntRange normalRange = segment.ChangeTrackedRange2FinalRange(ctRange);
			return positionMappings.ConvertPositionRangeToExpanded(normalRange);
		}
	}

}
