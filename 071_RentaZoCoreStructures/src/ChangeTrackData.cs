using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Stores change track data for a segment. Since normally the number of
	/// change track ranges should be a small number (like 2 to 6), this data structure
	/// is presently stored as one array of inserted and one array of deleted ranges.
	/// </summary>
	public class ChangeTrackData
	{
		/// <summary>
		/// Encapsulation of normalized (nonoverlapping and nonadjacent) insertion and deletion ranges for one change track info.
		/// </summary>
		private class NormalizedRanges
		{
			public readonly ChangeTrackRange[] Insertions;

			public readonly ChangeTrackRange[] Deletions;

			/// <summary>
			/// This constructor normalizes the given insertion and deletion ranges, for example, the joins
			/// the nonoverlapping but ajacent ranges.
			/// </summary>
			public NormalizedRanges(ChangeTrackRange[] insertions, ChangeTrackRange[] deletions)
			{
				// The ranges are sorted in place and checked for overlap within each kind; a null
				// range or an overlap throws ArgumentException. The caller's arrays are reordered
				// as a side effect.
				insertions = getBaseCollection(insertions);
				deletions = getBaseCollection(deletions);
				// Joining happens before the insertion/deletion sweep, so adjacent pieces from one
				// author and timestamp are handled as one range.
				insertions = joinConsecutiveRanges(insertions);
				deletions = joinConsecutiveRanges(deletions);
				List<ChangeTrackRange> normalizedInsertions = new List<ChangeTrackRange>();
				List<ChangeTrackRange> normalizedDeletions = new List<ChangeTrackRange>();
				IEnumerator insertionEnum = insertions.GetEnumerator();
				ChangeTrackRange insertion = (insertionEnum.MoveNext() ? (insertionEnum.Current as ChangeTrackRange) : null);
				IEnumerator deletionEnum = deletions.GetEnumerator();
				ChangeTrackRange deletion = (deletionEnum.MoveNext() ? (deletionEnum.Current as ChangeTrackRange) : null);
				// This is a merge sweep over both sorted lists. Where a deletion overlaps an
				// insertion, the deletion is split at the insertion boundaries, so no deleted
				// character lies inside an inserted range.
				while (insertion != null || deletion != null)
				{
					if (insertion != null && deletion == null)
					{
						normalizedInsertions.Add(insertion);
						insertion = (insertionEnum.MoveNext() ? (insertionEnum.Current as ChangeTrackRange) : null);
					} 
					else if (insertion == null && deletion != null)
					{
						normalizedDeletions.Add(deletion);
						deletion = (deletionEnum.MoveNext() ? (deletionEnum.Current as ChangeTrackRange) : null);
					} 
					else if (insertion.Start <= deletion.Start)
					{
						// We have an insertion that starts before the deletion.
						if (insertion.LastPositionInRange < deletion.Start)
						{
							// Insertion ends before deletion starts, no overlap.
							handleRangeStart(ref insertion, normalizedInsertions, insertionEnum, insertion.Length);
						} 
						else if (deletion.LastPositionInRange <= insertion.LastPositionInRange)
						{
							// Insertion contains deletion.
							handleRangeStart(ref deletion, normalizedDeletions, deletionEnum, deletion.Length);
						} 
						else
						{
							// The deletion starts in the area of the insertion.
							handleRangeStart(ref deletion, normalizedDeletions, deletionEnum, (insertion.LastPositionInRange - deletion.Start).Value + 1);
							handleRangeStart(ref insertion, normalizedInsertions, insertionEnum, insertion.Length);
						}
					} 
					else if (insertion.Start > deletion.Start)
					{
						// We have an insertion that starts after the deletion starts.
						if (deletion.LastPositionInRange < insertion.Start)
						{
							// Deletion ends before insertion starts, no overlap.
							handleRangeStart(ref deletion, normalizedDeletions, deletionEnum, deletion.Length);
						}
						else
						{
							// The insertion starts in the area of the deletion
							handleRangeStart(ref deletion, normalizedDeletions, deletionEnum, (insertion.Start - deletion.Start).Value);
						}
					}
				}
				if (normalizedInsertions.Count == 0)
				{
					Insertions = Segment.EmptyTrackChangeRangeArray;
				} 
				else
				{
					Insertions = normalizedInsertions.ToArray();
				}
				if (normalizedDeletions.Count == 0)
				{
					Deletions = Segment.EmptyTrackChangeRangeArray;
				}
				else
				{
					Deletions = normalizedDeletions.ToArray();
				}
			}

			/// <summary>
			/// When we have overlapping ranges, we must update the current range after the overlap
			/// is finished. If the overlap fully contains the current range, the current range will
			/// be discarded, and the enumerator moved to the next range. Otherwise, the start of the
			/// range will become pushed back to exclude the overlapping characters.
			/// </summary>
			private static void updateRangeAfterHandlingOverlapping(ref ChangeTrackRange current, IEnumerator Enum, int overlap)
			{
				// Each branch either advances to the next range or shrinks the current one, so the
				// sweep always terminates.
				if (current.Length == overlap)
				{
					current = (Enum.MoveNext() ? (Enum.Current as ChangeTrackRange) : null);
				} 
				else
				{
					current = new ChangeTrackRange(current.Start + overlap, current.Length - overlap, current.Author, current.TimeStamp);
				}
			}

			private static void handleRangeStart(ref ChangeTrackRange earlyStartRange, List<ChangeTrackRange> normalizesRangeOfEarlyType, IEnumerator earyTypeEnum, int processedLength)
			{
				// A split keeps the author and timestamp of the original range on both halves.
				if (earlyStartRange.Length <= processedLength)
				{
					normalizesRangeOfEarlyType.Add(earlyStartRange);
					earlyStartRange = (earyTypeEnum.MoveNext() ? (earyTypeEnum.Current as ChangeTrackRange) : null);
				} 
				else
				{
					normalizesRangeOfEarlyType.Add(new ChangeTrackRange(earlyStartRange.Start, processedLength, earlyStartRange.Author, earlyStartRange.TimeStamp));
					earlyStartRange = new ChangeTrackRange(earlyStartRange.Start + processedLength, earlyStartRange.Length - processedLength, earlyStartRange.Author, earlyStartRange.TimeStamp);
				}
			}

			private static ChangeTrackRange[] joinConsecutiveRanges(ChangeTrackRange[] ranges)
			{
				if (ranges.Length < 2)
				{
					return ranges;
				}
				List<ChangeTrackRange> list = new List<ChangeTrackRange>(ranges);
				int i = 0;
				while (i < list.Count - 1)
				{
					ChangeTrackRange current = list[i];
					ChangeTrackRange next = list[i + 1];
					// Only a range that ends exactly where the next one starts, with the same
					// author and timestamp, is merged. For example, [3,5) and [5,9) become [3,9).
					if (areJoinble(current, next))
					{
						ChangeTrackRange value = new ChangeTrackRange(current.Start, current.Length + next.Length, current.Author, current.TimeStamp);
						list[i] = value;
						list.RemoveAt(i + 1);
					} else
					{
						i++;
					}
				}
				return list.ToArray();
			}

			private static bool areJoinble(ChangeTrackRange current, ChangeTrackRange next)
			{
				if (current.Author != next.Author)
				{
					return false;
				}
				if (current.TimeStamp != next.TimeStamp)
				{
					return false;
				}
				if (current.Start + current.Length != next.Start)
				{
					return false;
				}
				return true;
			}

			private static ChangeTrackRange[] getBaseCollection(ChangeTrackRange[] ranges)
			{
				if (ranges == null || ranges.Length == 0)
				{
					return Segment.EmptyTrackChangeRangeArray;
				}
				ChangeTrackRange[] array = ranges;
				foreach (ChangeTrackRange changeTrackRange in array)
				{
					if (changeTrackRange == null)
					{
						throw new ArgumentException("Range cannot be null.");
					}
				}
				Array.Sort(ranges, (ChangeTrackRange r1, ChangeTrackRange r2) => r1.Start.CompareTo(r2.Start));
				for (int j = 0; j < ranges.Length - 1; j++)
				{
					// Ranges may touch, since a last position equal to start minus one is allowed.
					// They may not share a character.
					if (ranges[j].LastPositionInRange >= ranges[j + 1].Start)
					{
						throw new ArgumentException("Ranges should be nonoverlapping.");
					}
				}
				return ranges;
			}
		}

		/// <summary>
		/// ChangeTrack Ranges for text (insertions and deletions)
		/// </summary>
		public readonly ChangeTrackRange[] Insertions;

		public readonly ChangeTrackRange[] Deletions;

		private int hash;

		private bool hashCalculated;

		/// <summary>
		/// Final formatted string with deletions removed, used for display and normalization
		/// </summary>
		public FormattedString FinalText;

		/// <summary>
		/// Inline Tags with deletions removed, used for display and normalization
		/// </summary>
		public InlineTag[] FinalITags;

		/// <summary>
		/// Formatted string with insertions removed, self-explanatory. Used for display only
		/// </summary>
		public FormattedString OriginalText;

		/// <summary>
		/// Inline Tags with inserts removed, used for display
		/// </summary>
		public InlineTag[] OriginalITags;

		/// <summary>
		/// Creates an instance from a set of (normalized or normalizable) text change track ranges.
		/// </summary>
		/// <param name="insertions">Collection of normalized or normalizable insertion ranges.</param>
		/// <param name="deletions">Collection of normalized or normalizable deletion ranges.</param>
		public ChangeTrackData(ChangeTrackRange[] insertions, ChangeTrackRange[] deletions)
		{
			NormalizedRanges normalizedRanges = new NormalizedRanges(insertions, deletions);
			Insertions = normalizedRanges.Insertions;
			Deletions = normalizedRanges.Deletions;
		}

		/// <summary>
		/// Equality implementation.
		/// </summary>
		public static bool Equals(ChangeTrackData tci1, ChangeTrackData tci2)
		{
			if (tci1 == tci2)
			{
				return true;
			}
			if (tci1 == null || tci2 == null)
			{
				return false;
			}
			// The cached hash is compared first as a cheap rejection. The order of the arrays
			// matters because both are normalized and sorted.
			if (tci1.GetHashCode() != tci2.GetHashCode())
			{
				return false;
			}
			if (!Segment.ObjectArrayEquals(tci1.Insertions, tci2.Insertions))
			{
				return false;
			}
			if (!Segment.ObjectArrayEquals(tci1.Deletions, tci2.Deletions))
			{
				return false;
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is ChangeTrackData tCI)
			{
				return Equals(this, tCI);
			}
			return false;
		}

		/// <summary>
		/// Calculates a hash code from the collection of ranges.
		/// </summary>
		public override int GetHashCode()
		{
			if (hashCalculated)
			{
				return hash;
			}
			// The hash is cached lazily. This is valid because Insertions and Deletions are
			// readonly references; the array contents must not be changed after construction.
			hash = SegmentHashCalculator.GetChangeTrackDataHashCode(Insertions, Deletions, ChangeTrackRangeComparer.EqualityMode.FullContent);
			hashCalculated = true;
			return hash;
		}
		
		/// <summary>
		/// Builds a clean formatted string (i.e. deletions removed) and the corresponding list of iTags.
		/// </summary>
		/// <param name="trackedText">the text prior to segment normalization</param>
		/// <param name="trackedITags">the iTags prior to segment normalization</param>
		public void BuildFinalMarkup(FormattedString trackedText, InlineTag[] trackedITags)
		{
			// With no deletions the final text and tags are the same instances as the tracked
			// ones. CompactSave relies on reference identity between the tracked and final tags.
			if (Deletions.Length == 0)
			{
				// nothing to process, assign the same references
				FinalITags = trackedITags;
				FinalText = trackedText;
				return;
			}

			// ranges to the boolean input array
			bool[] skippedChars = BuildBoolArrayFromRanges(trackedText.Length, Deletions);

			// Apply the array to the text, extracting the iTags as well
			createTextAndITagsWithSkipMask(skippedChars, trackedText, trackedITags, out FinalText, out FinalITags);
		}

		/// <summary>
		/// Fills the given formatted string and iTags according to the skipped characters
		/// </summary>
		private void createTextAndITagsWithSkipMask(bool[] charsToSkip, FormattedString trackedText, InlineTag[] trackedITags, out FormattedString fs, out InlineTag[] itags)
		{
			StringBuilder newString = new StringBuilder();
			List<byte> newFlags = new List<byte>();
			List<InlineTag> newITags = new List<InlineTag>();

			// itag index in original itags array
			int tagCounter = 0;
			// The mask length equals the tracked text length, so every tracked character is
			// visited. trackedITags must hold one entry per inline-tag character, in order.
			for (int i = 0; i < charsToSkip.Length; i++)
			{
				FormattedChar fChar = trackedText[i];

				//building the text
				if (!charsToSkip[i])
				{
					newString.Append(fChar.CharValue);
					newFlags.Add(fChar.Flags);

					// build the tag list
					if (fChar.IsInlineTag)
					{
						newITags.Add(trackedITags[tagCounter]);
					}
				}
				
				//we must advance even if the char is skipped, because the iTags array can't be filtered
				if (fChar.IsInlineTag)
				{
					tagCounter++;
				}
			}
			fs = new FormattedString(newString.ToString(), newFlags.ToArray());
			itags = newITags.ToArray();
		}

		/// <summary>
		/// Fills a boolean array of the given length with true at positions of the given ranges
		/// </summary>
		/// <param name="arraysize">The size of the array to be filled up</param>
		/// <param name="ranges">The source ranges to convert</param>
		/// <returns>The boolean array</returns>
		public static bool[] BuildBoolArrayFromRanges(int arraysize, ChangeTrackRange[] ranges)
		{
			bool[] ret = new bool[arraysize];

			foreach (ChangeTrackRange r in ranges)
			{
				for (int i = 0; i < r.Length; i++)
				{
					// Range positions past the end of the text are ignored instead of throwing.
					if (r.Start.Value + i < arraysize)
					{
						ret[r.Start.Value + i] = true;
					}
				}
			}

			return ret;
		}


		/// <summary>
		/// Builds an original formatted string (i.e. insertions removed) and the corresponding itag list, after a segment normalization
		/// </summary>
		/// <param name="trackedText">The normalized Source/Target text</param>
		/// <param name="trackedITags">The normalized list of iTags</param>
		public void BuildOriginalMarkup(FormattedString trackedText, InlineTag[] trackedITags)
		{
			if (Insertions.Length == 0)
			{
				// nothing to process, assign the same references
				OriginalITags = trackedITags;
				OriginalText = trackedText;
				return;
			}

			// ranges to the boolean input array
			bool[] skippedChars = BuildBoolArrayFromRanges(trackedText.Length, Insertions);

			// Apply the array to the text, extracting the iTags as well
			createTextAndITagsWithSkipMask(skippedChars, trackedText, trackedITags, out OriginalText, out OriginalITags);
		}

		public void CompactSave(ByteBuffer buf, FormattedString trackedText, InlineTag[] trackedITags)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
			if (Insertions != null && Insertions.Length != 0)
			{
				compactSerializationHelper.SetFlag(1);
			}
			if (Deletions != null && Deletions.Length != 0)
			{
				compactSerializationHelper.SetFlag(2);
			}
			// Flag 3 is set when deleted ranges contain tags, and flag 4 when deleted characters
			// exist. Both require BuildFinalMarkup to have been run on the same tracked text and
			// tags.
			int removedTagCount = trackedITags.Length - FinalITags.Length;
			if (removedTagCount > 0)
			{
				compactSerializationHelper.SetFlag(3);
			}
			if (trackedText.Length - FinalText.Length > 0)
			{
				compactSerializationHelper.SetFlag(4);
			}
			compactSerializationHelper.SaveFlags();
			if (compactSerializationHelper.IsFlagSet(1))
			{
				buf.CompactSaveArray(Insertions, false);
			}
			if (compactSerializationHelper.IsFlagSet(2))
			{
				buf.CompactSaveArray(Deletions, false);
			}
			if (compactSerializationHelper.IsFlagSet(3))
			{
				buf.WriteCompactNumber(removedTagCount);
				int finalTagIndex = 0;
				for (int i = 0; i < trackedITags.Length; i++)
				{
					// Tags kept in the final list are matched by reference and in order. Every
					// tracked tag not matched is written out as a removed tag, in tracked order.
					if (finalTagIndex < FinalITags.Length && ReferenceEquals(trackedITags[i], FinalITags[finalTagIndex]))
					{
						finalTagIndex++;
					} else
					{
						trackedITags[i].CompactSave(buf);
					}
				}
			}
			if (compactSerializationHelper.IsFlagSet(4))
			{
				// Only the deleted characters are stored, each as its char code and flags. The
				// loader rebuilds the full tracked text by merging them back into the final text.
				ChangeTrackRange[] deletions = Deletions;
				foreach (ChangeTrackRange changeTrackRange in deletions)
				{
					for (int k = 0; k < changeTrackRange.Length; k++)
					{
						FormattedChar formattedChar = trackedText[changeTrackRange.Start + k];
						buf.WriteCompactNumber(formattedChar.CharValue);
						buf.WriteByte(formattedChar.Flags);
					}
				}
			}
		}

		/// <summary>
		/// The incoming trackedText and trackedITags must be the final (deletion-free) markup. On
		/// return they are replaced with the rebuilt tracked markup when flags 3 and 4 are set.
		/// </summary>
		public ChangeTrackData(ByteBuffer buf, ref FormattedString trackedText, ref InlineTag[] trackedITags)
		{
			FinalITags = trackedITags;
			FinalText = trackedText;
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			ChangeTrackRange[] ins = null;
			ChangeTrackRange[] del = null;
			InlineTag[] changeItags = Segment.EmptyITagArray;
			if (compactSerializationHelper.IsFlagSet(1))
			{
				ins = buf.CreateAndCompactLoadArray(false, b => new ChangeTrackRange(b));
			}
			if (compactSerializationHelper.IsFlagSet(2))
			{
				del = buf.CreateAndCompactLoadArray(false, b => new ChangeTrackRange(b));
			}
			NormalizedRanges normalizedRanges = new NormalizedRanges(ins, del);
			Insertions = normalizedRanges.Insertions;
			Deletions = normalizedRanges.Deletions;
			bool hasRemovedTags = compactSerializationHelper.IsFlagSet(3);
			if (hasRemovedTags)
			{
				changeItags = buf.CreateAndCompactLoadArray(false, b => new InlineTag(b));
				// Sized to final tags plus removed tags. It is filled only inside the flag 4
				// rebuild, so the removed characters must be present whenever tags were removed.
				trackedITags = new InlineTag[FinalITags.Length + changeItags.Length];
			}
			if (compactSerializationHelper.IsFlagSet(4))
			{
				int deletedLength = 0;
				ChangeTrackRange[] deletions = Deletions;
				foreach (ChangeTrackRange changeTrackRange in deletions)
				{
					deletedLength += changeTrackRange.Length;
				}
				// For example, a final text of 10 characters with deletions of 2 and 3 characters
				// gives a tracked length of 15.
				int totalLength = FinalText.Length + deletedLength;
				StringBuilder stringBuilder = new StringBuilder(totalLength);
				byte[] flagArray = new byte[totalLength];
				int idx = 0;
				int finalIndex = 0;
				int tagPoz = 0;
				int changeTagPos = 0;
				int myTagPoz = 0;
				ChangeTrackRange[] deletions2 = Deletions;
				foreach (ChangeTrackRange changeTrackRange2 in deletions2)
				{
					// Deletion starts are positions in the tracked text, so final characters are
					// copied until idx reaches the next deletion start.
					while (idx < changeTrackRange2.Start.Value)
					{
						FormattedChar formattedChar2 = FinalText[finalIndex++];
						copyChar(stringBuilder, flagArray, formattedChar2, FinalITags, ref trackedITags, ref idx, ref tagPoz, ref myTagPoz);
					}
					for (int j = 0; j < changeTrackRange2.Length; j++)
					{
						// The deleted characters are read in the same order they were written: the
						// ranges in sorted order, then the characters within each range.
						FormattedChar currentChar = new FormattedChar((char)buf.ReadCompactNumber(), buf.ReadByte());
						copyChar(stringBuilder, flagArray, currentChar, changeItags, ref trackedITags, ref idx, ref tagPoz, ref changeTagPos);
					}
				}
				while (finalIndex < FinalText.Length)
				{
					FormattedChar formattedChar = FinalText[finalIndex++];
					copyChar(stringBuilder, flagArray, formattedChar, FinalITags, ref trackedITags, ref idx, ref tagPoz, ref myTagPoz);
				}
				trackedText = new FormattedString(stringBuilder.ToString(), flagArray);
			}
		}

		private void copyChar(StringBuilder sb, byte[] flags, FormattedChar currentChar, InlineTag[] myITags, ref InlineTag[] trackedITags, ref int idx, ref int tagPoz, ref int myTagPoz)
		{
			sb.Append(currentChar.CharValue);
			flags[idx++] = currentChar.Flags;
			if (currentChar.IsInlineTag)
			{
				// Tag characters take the next tag from whichever source list the character came
				// from, either the final tags or the removed tags.
				trackedITags[tagPoz++] = myITags[myTagPoz++];
			}
		}
	}
}
