/*
 * Counts how many characters and words of one change-tracked segment are deleted, inserted or left
 * unchanged, and returns the totals as a WordChangeCounts. WordChangeCounter filters a copy of the
 * segment and merges tracked ranges that touch. It then walks the copy's final plain text
 * character by character, and afterwards its final view word by word. During each walk it moves
 * cursors forward over the merged deletion and insertion lists, so each position is compared with
 * one current range of each kind. WordChangeCounter2 sums range lengths for characters and decides
 * per word from per-character range lookups. Both fill Result during Count, and each static Count
 * creates a counter, runs it and returns Result in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;

namespace RentaZo.CoreStructures.Statistics
{
	/// <summary>
	/// Groups the two distance modes as numeric short constants, so callers pass 1 or 2 rather than
	/// an enum value.
	/// </summary>
	public class DistanceMeasurementModes
	{
		public const short Levenshtein = 1;
		public const short Fuzzy = 2;
	}

	public class WordChangeCounter
	{
		Segment segment;
		WordCountOptions options;
		bool includeWhitespacesInCharCount;
		/// <summary>
		/// Starts as a fresh instance from WordChangeCounts.Empty, so each counter adds into its
		/// own totals.
		/// </summary>
		WordChangeCounts result;
		/// <summary>
		/// Count builds this copy from the segment's text and ITags; word offsets taken from its
		/// final view are later used as substring indexes into the original segment's
		/// ChangeTrackedText.
		/// </summary>
		Segment segmentWithAllTexts;

		List<ChangeTrackRange> deletions;
		List<ChangeTrackRange> insertions;
		/// <summary>
		/// Current deletion and insertion as end-exclusive ranges. Both start as 0..0, so a segment
		/// with no changes counts everything as plain. Once a cursor passes the end of its list,
		/// the range keeps its last value.
		/// </summary>
		Range deletion;
		Range insertion;
		/// <summary>
		/// Cursors into deletions and insertions; they only grow within a pass, and resetRanges
		/// sets them back to zero.
		/// </summary>
		int idxDeletion;
		int idxInsertion;

		public WordChangeCounter(Segment segment, WordCountOptions options, bool includeWhitespacesInCharCount)
		{
			this.segment = segment;
			this.options = options;
			this.includeWhitespacesInCharCount = includeWhitespacesInCharCount;

			deletion = new Range(0, 0);
			insertion = new Range(0, 0);

			result = WordChangeCounts.Empty;
		}

		public WordChangeCounts Result
		{
			get { return result; }
		}

		public static WordChangeCounts Count(Segment segment, WordCountOptions options, bool includeWhitespacesInCharCount = true)
		{
			WordChangeCounter wcc = new WordChangeCounter(segment, options, includeWhitespacesInCharCount);
			wcc.Count();
			return wcc.Result;
		}

		public void Count()
		{
			segmentWithAllTexts = new Segment(segment.Text as FormattedString, segment.ITags, null);

			// When FilterSegment rejects the copy, every count in result stays zero.
			if (!WordCounterHelper.FilterSegment(segmentWithAllTexts, options)) return;

			// Merging has to come first because both passes read the merged lists; the cursors are
			// rewound before each pass because each pass walks positions from the start again.
			mergeChanges();
			resetRanges();
			countCharacters();
			resetRanges();
			countWordChanges();
		}

		private void mergeChanges()
		{
			deletions = mergeChangeTrackRanges(segment.Deletions);
			insertions = mergeChangeTrackRanges(segment.Insertions);
		}

		/// <summary>
		/// Joins neighbouring entries where one ends exactly where the next starts: [start 2,
		/// length 3] and [start 5, length 4] become [start 2, length 7], while [2,3] and [6,1] stay
		/// separate. Merged entries carry an empty string and TimeStamp.MinValue, since later steps
		/// read only start and length.
		/// </summary>
		private List<ChangeTrackRange> mergeChangeTrackRanges(ChangeTrackRange[] changes)
		{
			List<ChangeTrackRange> mergedChanges = new List<ChangeTrackRange>(changes.Length);

			// Empty input returns the empty list here, so First is never called on an empty array.
			if (changes.Length < 1) return mergedChanges;

			ChangeTrackRange first = changes.First();

			int start = first.Start.Value;
			int length = first.Length;

			for (int i = 1; i < changes.Length; i++)
			{
				if (start + length != changes[i].Start.Value)
				{
					mergedChanges.Add(new ChangeTrackRange(new CharIndex(start), length, string.Empty, TimeStamp.MinValue));
					start = changes[i].Start.Value;
					length = changes[i].Length;
				}
				else
				{
					length += changes[i].Length;
				}
			}

			mergedChanges.Add(new ChangeTrackRange(new CharIndex(start), length, string.Empty, TimeStamp.MinValue));
			return mergedChanges;
		}

		private void countCharacters()
		{
			// A character is counted as deleted first, else as inserted, else as plain. Whitespace
			// skipped by the option leaves the cursors unmoved; stepRangeIndices catches up at the
			// next counted position.
			for (int i = 0; i < segmentWithAllTexts.FinalPlainText.Length; i++)
			{
				if (!includeWhitespacesInCharCount && CharType.IsWhiteSpace(segmentWithAllTexts.FinalPlainText[i])) continue;

				stepRangeIndices(i);
				updateRanges();

				// Ranges are end-exclusive here: with deletion 4..7, positions 4, 5 and 6 count as
				// deleted and position 7 does not.
				if (deletion.Start <= i && i < deletion.End) result.DeletedCharCount++;
				else if (insertion.Start <= i && i < insertion.End) result.InsertedCharCount++;
				else result.PlainCharCount++;
			}
		}

		private void resetRanges()
		{
			idxDeletion = idxInsertion = 0;
		}

		private void countWordChanges()
		{
			AnalyzedSegment.Word[] changedWords = extractChangedWords();
			countWords(changedWords);
		}

		private AnalyzedSegment.Word[] extractChangedWords()
		{
			return AnalyzedSegment.BuildWords(segmentWithAllTexts.FinalView).Words;
		}

		private void countWords(AnalyzedSegment.Word[] words)
		{
			foreach (AnalyzedSegment.Word word in words)
			{
				bool filtered = false;

				stepRangeIndices(word.Start);
				updateRanges();

				// Insertion is tested before deletion, so a word lying inside both counts once, as
				// inserted.
				if (checkIfWordIsInRange(word, insertion))
				{
					addFilteredInsertion(word);
					filtered = true;
				}
				else if (checkIfWordIsInRange(word, deletion))
				{
					addFilteredDeletion(word);
					filtered = true;
				}
				else
				{
					// Both checks run, so a word spanning a touching deletion and insertion can
					// add to both the inserted and the deleted word count.
					if (checkIfWordIsCleanInsertion(word))
					{
						addFilteredCleanInsertion(word);
						filtered = true;
					}
					if (checkIfWordIsCleanDeletion(word))
					{
						addFilteredCleanDeletion(word);
						filtered = true;
					}
				}

				if (!filtered) addFilteredWord(word);
			}
		}

		/// <summary>
		/// Moves a cursor forward once for each range from the cursor onward whose end lies
		/// strictly before position. A range ending exactly at position stays current: start 3,
		/// length 2 (end 5) is still current at position 5.
		/// </summary>
		private void stepRangeIndices(int position)
		{
			for (int i = idxDeletion; i < deletions.Count; i++)
			{
				if (position > deletions[i].Start.Value + deletions[i].Length) idxDeletion++;
			}

			for (int i = idxInsertion; i < insertions.Count; i++)
			{
				if (position > insertions[i].Start.Value + insertions[i].Length) idxInsertion++;
			}
		}

		private void updateRanges()
		{
			if (idxDeletion < deletions.Count)
			{
				deletion = transformChangeTrackRange(deletions[idxDeletion]);
			}
			if (idxInsertion < insertions.Count)
			{
				insertion = transformChangeTrackRange(insertions[idxInsertion]);
			}
		}

		private Range transformChangeTrackRange(ChangeTrackRange changeTrackRange)
		{
			int start = changeTrackRange.Start.Value;
			int end = start + changeTrackRange.Length;

			return new Range(start, end);
		}

		/// <summary>
		/// Both bounds are inclusive against the range, so the word start 4, length 2 (ending at 6)
		/// fits the range 3..6.
		/// </summary>
		private bool checkIfWordIsInRange(AnalyzedSegment.Word word, Range range)
		{
			int wordEnd = word.Start + word.Length;
			return range.Start <= word.Start && range.End >= wordEnd;
		}

		/// <summary>
		/// Matches a word that starts with a deletion and runs on into the insertion that follows
		/// it, or a word that starts in an insertion and ends exactly where the deletion after it
		/// ends. Example: deletion 0..3, insertion 3..6 and word 0..5 give 0==0, 3==3 and 5&lt;=6,
		/// so the first case matches.
		/// </summary>
		private bool checkIfWordIsCleanInsertion(AnalyzedSegment.Word word)
		{
			int wordEnd = word.Start + word.Length;
			return  word.Start == deletion.Start && deletion.End == insertion.Start && wordEnd <= insertion.End ||
					word.Start >= insertion.Start && insertion.End == deletion.Start && wordEnd == deletion.End;
		}

		/// <summary>
		/// Mirror of the insertion check with the two roles swapped: insertion 0..2, deletion 2..5
		/// and word 0..4 give 0==0, 2==2 and 4&lt;=5.
		/// </summary>
		private bool checkIfWordIsCleanDeletion(AnalyzedSegment.Word word)
		{
			int wordEnd = word.Start + word.Length;
			return  word.Start == insertion.Start && insertion.End == deletion.Start && wordEnd <= deletion.End ||
					word.Start >= deletion.Start && deletion.End == insertion.Start && wordEnd == insertion.End;
		}

		private class Range
		{
			public int Start;
			public int End;

			public Range(int start, int end)
			{
				this.Start = start;
				this.End = end;
			}

			public int Length { get { return End - Start; } }
		}

		private void addFilteredInsertion(AnalyzedSegment.Word word)
		{
			if (WordCounterHelper.FilterWord(getChangedText(word.Start, word.Length), options)) result.InsertedWordCount++;
		}

		private string getChangedText(int start, int length)
		{
			// Substring throws ArgumentOutOfRangeException if start plus length passes the end of
			// the stored text.
			return segment.ChangeTrackedText.StoredText.Substring(start, length);
		}

		private void addFilteredDeletion(AnalyzedSegment.Word word)
		{
			if (WordCounterHelper.FilterWord(getChangedText(word.Start, word.Length), options)) result.DeletedWordCount++;
		}

		/// <summary>
		/// Only the overlap with the insertion is filtered: word 0..5 with insertion 3..6 gives
		/// start 3 and length min(6,5) − 3 = 2.
		/// </summary>
		private void addFilteredCleanInsertion(AnalyzedSegment.Word word)
		{
			AnalyzedSegment.Word cleanWord = new AnalyzedSegment.Word()
			{
				Start = Math.Max(insertion.Start, word.Start),
				Length = Math.Min(insertion.End, word.Start + word.Length) - Math.Max(insertion.Start, word.Start)
			};

			if (WordCounterHelper.FilterWord(getChangedText(cleanWord.Start, cleanWord.Length), options)) result.InsertedWordCount++;
		}

		/// <summary>
		/// Word 0..5 with deletion 0..3 gives start 0 and length min(3,5) − 0 = 3.
		/// </summary>
		private void addFilteredCleanDeletion(AnalyzedSegment.Word word)
		{
			AnalyzedSegment.Word cleanWord = new AnalyzedSegment.Word()
			{
				Start = Math.Max(deletion.Start, word.Start),
				Length = Math.Min(deletion.End, word.Start + word.Length) - Math.Max(deletion.Start, word.Start)
			};

			if (WordCounterHelper.FilterWord(getChangedText(cleanWord.Start, cleanWord.Length), options)) result.DeletedWordCount++;
		}

		private void addFilteredWord(AnalyzedSegment.Word word)
		{
			// A word that FilterWord rejects adds to no counter at all.
			if (WordCounterHelper.FilterWord(getChangedText(word.Start, word.Length), options)) result.PlainWordCount++;
		}
	}

	public class WordChangeCounter2
	{
		Segment segment;
		WordCountOptions options;
		bool includeWhitespacesInCharCount;
		WordChangeCounts result;

		public WordChangeCounter2(Segment segment, WordCountOptions options, bool includeWhitespacesInCharCount)
		{
			this.segment = segment;
			this.options = options;
			this.includeWhitespacesInCharCount = includeWhitespacesInCharCount;

			result = WordChangeCounts.Empty;
		}

		public WordChangeCounts Result
		{
			get { return result; }
		}

		public static WordChangeCounts Count(Segment segment, WordCountOptions options, bool includeWhitespacesInCharCount = true)
		{
			WordChangeCounter2 wcc = new WordChangeCounter2(segment, options, includeWhitespacesInCharCount);
			wcc.Count();
			return wcc.Result;
		}

		/// <summary>
		/// Only the inserted and deleted counts are filled; the plain counts stay zero, and the
		/// total that countWords returns is not stored in Result.
		/// </summary>
		public void Count()
		{
			countCharacters();
			countWords();
		}

		private void countCharacters()
		{
			// Adds up the range lengths exactly as given; includeWhitespacesInCharCount is not
			// read here.
			foreach (ChangeTrackRange inserted in segment.Insertions)
			{
				result.InsertedCharCount += inserted.Length;
			}

			foreach (ChangeTrackRange deleted in segment.Deletions)
			{
				result.DeletedCharCount += deleted.Length;
			}
		}

		/// <summary>
		/// Splits the segment at whitespace and at markers, and hands each word's bounds to
		/// createWord. Example: for "ab M c", where M is a marker, the words are 0..2, the marker
		/// at 3 and 5..6, so the result is 3.
		/// </summary>
		private int countWords()
		{
			if (segment.Length == 0) return 0;

			// Entry i holds the range covering position i, or null when no range covers it.
			ChangeTrackRange[] insertionsPerChar = buildArrayFromChangeTrackRanges(segment.Length, segment.Insertions);
			ChangeTrackRange[] deletionsPerChar = buildArrayFromChangeTrackRanges(segment.Length, segment.Deletions);

			int retWordCount = 0;
			int i = 0;
			int wordStartsAt = -1;
			FormattedChar chr;
			bool isWhitespace;

			for (; i < segment.Length; i++)
			{
				chr = segment[i];
				isWhitespace = char.IsWhiteSpace(chr.CharValue);

				if (wordStartsAt > -1)
				{
					//break in a word: either at a marker or at whitespace
					if (chr.IsMarker || isWhitespace) 
					{
						// A marker that ends a word becomes the start of the next pending word.
						// When that word closes, createWord sees the marker at its start and
						// judges the whole word by the marker's ranges alone.
						retWordCount++;
						createWord(segment, wordStartsAt, i, insertionsPerChar, deletionsPerChar);

						//in case of a lonely marker
						if (chr.IsMarker)
							wordStartsAt = i;
						else
							wordStartsAt = -1;
					}
				}
				else //no word started
				{
					if (chr.IsMarker) //a standalone marker is a word
					{
						retWordCount++;
						createWord(segment, i, i, insertionsPerChar, deletionsPerChar);
					}
					else if (!isWhitespace) //an actual character was encountered, and a new word was started
					{
						wordStartsAt = i;
					}
				}
			}

			// A word still open after the loop closes at the segment length.
			if (wordStartsAt > -1)
			{
				retWordCount++;
				createWord(segment, wordStartsAt, i, insertionsPerChar, deletionsPerChar);
			}

			return retWordCount;
		}

		/// <summary>
		/// Positions at or past arraysize are skipped, so a range reaching past the segment fills
		/// only its in-bounds part. Where ranges overlap, the later range in the array takes the
		/// shared positions.
		/// </summary>
		private static ChangeTrackRange[] buildArrayFromChangeTrackRanges(int arraysize, ChangeTrackRange[] ranges)
		{
			ChangeTrackRange[] retarray = new ChangeTrackRange[arraysize];
			foreach (ChangeTrackRange range in ranges)
			{
				//move ChangeTrackRange to easier to handle structure
				for (int i = 0; i < range.Length; i++)
				{
					if (range.Start.Value + i < arraysize)
						retarray[range.Start.Value + i] = range;
				}
			}
			return retarray;
		}

		/// <summary>
		/// A word counts as inserted or deleted only if its first character has a range and every
		/// character's entry equals that first entry under !=. A word starting with a marker is
		/// decided by its first position alone; a standalone marker arrives with equal start and
		/// end.
		/// </summary>
		private void createWord(Segment segment, int wordStartsAt, int wordEndsBefore, ChangeTrackRange[] insertionArray, ChangeTrackRange[] deletionArray)
		{
			ChangeTrackRange startInsertion = insertionArray[wordStartsAt];
			ChangeTrackRange startDeletion = deletionArray[wordStartsAt];

			if (segment[wordStartsAt].IsMarker)
			{
				if (startInsertion != null) result.InsertedWordCount++;
				if (startDeletion != null) result.DeletedWordCount++;
				return;
			}

			bool isInserted = startInsertion != null;
			bool isDeleted = startDeletion != null;


			for (int i = wordStartsAt; i < wordEndsBefore; i++)
			{
				if (startInsertion != insertionArray[i])
				{
					isInserted = false;
				}

				if (startDeletion != deletionArray[i])
				{
					isDeleted = false;
				}
			}

			if (isInserted) result.InsertedWordCount++;
			if (isDeleted) result.DeletedWordCount++;
		}
	}

	public class WordChangeCounts
	{
		/// <summary>
		/// Builds a new all-zero instance on each call, so counters that change their result never
		/// share totals.
		/// </summary>
		public static WordChangeCounts Empty
		{
			get { return new WordChangeCounts(); }
		}

		public int DeletedCharCount;
		public int InsertedCharCount;
		public int PlainCharCount;
		public int DeletedWordCount;
		public int InsertedWordCount;
		public int PlainWordCount;
	}
}
