using System;
using System.Linq;
using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
    public class WordBasedSegmentComparisonStrategy : ISegmentComparisonStrategy
    {
        private SegmentBuilder resultBuilder;
        private SegmentFinalView segment1;
        private SegmentFinalView segment2;
        private SegmentBuilder.ChangeTrackInfo tcDeletionInfo;
        private SegmentBuilder.ChangeTrackInfo tcInsertionInfo;

        private bool isPrevStandaloneInsertion;
        private bool isPrevStartsWithWhiteSpace;
        private bool isPrevSegmentBeginning;
        private bool isPrevDeletionStartsWithSpace;
        private bool skipWhiteSpaceFromEndOfDeletion;
        /// <summary>
        /// Used for marking filled in gaps of TC where Modifier User is Unknown 
        /// </summary>
        public string DummyModifierUser { get; set; }

        /// <summary>
        /// Builds a single segment from segment1 (older) and segment2 (newer), where words only in
        /// segment1 are tracked deletions and words only in segment2 are tracked insertions. Both
        /// change infos share one timestamp so every change in the result carries the same time.
        /// </summary>
        public Segment Compare(SegmentFinalView segment1, SegmentFinalView segment2)
        {
            this.segment1 = segment1;
            this.segment2 = segment2;

            Bridarix.Utils.TimeStamp now = TimeStamp.UtcNow;
            // One deletion info and one insertion info are reused for the whole run, and later
            // code tells insertion from deletion by reference equality against these two fields,
            // so they must not be rebuilt per word.
            this.tcDeletionInfo = new SegmentBuilder.ChangeTrackInfo(DummyModifierUser, now, isDeletion: true, embeddedDeletion: null);
            this.tcInsertionInfo = new SegmentBuilder.ChangeTrackInfo(DummyModifierUser, now, isDeletion: false, embeddedDeletion: null);

            calculateDiff();

            return resultBuilder.ToSegment();
        }
        /// <summary>
        /// Only the first comparison result is used. If the comparer returns nothing, resultBuilder
        /// stays empty and Compare returns an empty segment.
        /// </summary>
        private void calculateDiff()
        {
            resultBuilder = new SegmentBuilder();

            Segment self = SegmentBuilder.Subsegment(segment1, 0, segment1.Length);
            Segment other = SegmentBuilder.Subsegment(segment2, 0, segment2.Length);
            TextComparer comparer = new TextComparer();
            var retval = comparer.Compare(self, other, true).FirstOrDefault();

            if (retval != null) buildChangeTrackedSegment(retval);
        }
        /// <summary>
        /// Walks both word lists in step. Each pass consumes one word from segment2 (insertion),
        /// one from segment1 (deletion) or one from each (unchanged), and copies that word's
        /// characters from the selected slice into the result.
        /// </summary>
        private void buildChangeTrackedSegment(TextCompareData result)
        {
            SegmentBuilder.ChangeTrackInfo prevTcInfo = null;
            SegmentBuilder.ChangeTrackInfo tcInfo = null;

            var progress = new ComparisonProgress(result, segment1, segment2);

            // Select2 must run before the loop: the unchanged branch neither reselects nor resets
            // the slices, so it reads whichever pair was selected last.
            progress.Select2();
            // Starts true so that a space at the very first change boundary counts as shared until
            // a real boundary is checked.
            var isPrevChangeStartsWithSpace = true;
            bool wasChangeAtLastPos = false;

            while (!progress.WordComparator.IsAtTheEnd)
            {
                int resultEnd = 0;
                int sourceWordStart = -1;
                int otherWordStart = -1;
                bool isWordChangeAtCurrentPos = false;
                if (progress.WordComparator.IsInsertion)
                {
                    progress.Select2();
                    // Inside this branch segment2 is the base, so resultEnd is an index into
                    // segment2. CurrentBaseWord is dereferenced with no null check, so IsInsertion
                    // must never hold once Pos2 has run past state2.
                    resultEnd = progress.CurrentBaseWord.End;
                    tcInfo = tcInsertionInfo;
                    isWordChangeAtCurrentPos = progress.WordComparator.IsChangeAtPos2;
                    sourceWordStart = (progress.CurrentBaseWord != null) ? progress.CurrentBaseWord.Start : -1;
                    otherWordStart = (progress.CurrentOtherWord != null) ? progress.CurrentOtherWord.Start : -1;
                    progress.WordComparator.Pos2++;
                }
                else if (progress.WordComparator.IsDeletion)
                {
                    progress.Select1();
                    resultEnd = progress.CurrentBaseWord.End;
                    tcInfo = tcDeletionInfo;
                    isWordChangeAtCurrentPos = progress.WordComparator.IsChangeAtPos1;
                    sourceWordStart = (progress.CurrentBaseWord != null) ? progress.CurrentBaseWord.Start : -1;
                    otherWordStart = (progress.CurrentOtherWord != null) ? progress.CurrentOtherWord.Start : -1;
                    progress.WordComparator.Pos1++;
                }
                else
                {
                    // An unchanged word is copied from whichever slice is the current base. The
                    // other slice is moved past its own copy of the word so that both stay
                    // aligned.
                    resultEnd = progress.CurrentBaseWord.End;

                    // This adds to Offset instead of setting CharIndex directly; copyResultRange
                    // commits the offset after copying. For example, with CharIndex 10 and the
                    // other word ending at 14, Offset grows by 4.
                    progress.CurrentOtherSlice.Offset += progress.CurrentOtherWord.End - progress.CurrentOtherSlice.CharIndex;
                    tcInfo = null;
                    sourceWordStart = (progress.CurrentBaseWord != null) ? progress.CurrentBaseWord.Start : -1;
                    otherWordStart = (progress.CurrentOtherWord != null) ? progress.CurrentOtherWord.Start : -1;

                    progress.WordComparator.Pos1++;
                    progress.WordComparator.Pos2++;
                }

                // The space check only runs on the first word of a run of changes (no change at
                // the previous position) that does not directly follow a deletion. Inside a run,
                // the value found at the run's start is kept.
                if (isWordChangeAtCurrentPos && !wasChangeAtLastPos && prevTcInfo != tcDeletionInfo)
                {
                    // At change boundaries (e.g. the beginning of a tracked change) we have to check if the change starts
                    // or the previous ends with explicit space. We will use this information if we have to insert some
                    // spaces around the change because of inconsistent wordbounds. Example (spaces are for better readibility is '_'): 
                    // --> string before clean up:      ___the black box made of pure________coal____ 
                    // --> aligned slice example:  {___t,___t}{h,h}{e,e}{_e,_m}{d,o}{_d,r}{emp,e}- now we combined the last 4 deletions: ___dempty --> this won't look nice.
                    // The correct result of the above example is: ___the black box made of pure________+<del>coal</del>____, in this way we kept the whitespaces next to the deletion
                    
                    // check if the change starts with a space
                    bool isChangeStartsWithSpace = progress.CurrentBaseSlice.CharAtOffset.CharValue == ' ' && !progress.CurrentOtherSlice.IsAtTheEnd && progress.CurrentOtherSlice.CharAtOffset.CharValue == ' ';
                    
                    // The value is carried across loop passes and passed to copyResultRange for
                    // every word until the next boundary check.
                    isPrevChangeStartsWithSpace = isChangeStartsWithSpace;
                }

                copyResultRange(
                    progress.CurrentBaseSlice,
                    progress.CurrentOtherSlice,
                    resultEnd,
                    prevTcInfo,
                    tcInfo,
                    isWordChangeAtCurrentPos,
                    isPrevChangeStartsWithSpace,
                    isSegment1Processed: progress.WordComparator.IsSegment1Processed,
                    isSegment2Processed: progress.WordComparator.IsSegment2Processed,
                    sourceWordStart,
                    otherWordStart);

                // An insertion counts as standalone when it directly follows unchanged text. Later
                // insertions in the same run inherit that status through
                // isPrevStandaloneInsertion.
                bool isStandaloneInsertion = prevTcInfo == null && tcInfo == tcInsertionInfo;
                bool isPrevAndCurrIsInsertion = isPrevStandaloneInsertion && tcInfo == tcInsertionInfo;

                isPrevStandaloneInsertion = (isStandaloneInsertion || isPrevAndCurrIsInsertion);

                wasChangeAtLastPos = isWordChangeAtCurrentPos;
                // Compared by reference on the next pass: null means unchanged, otherwise one of
                // the two shared infos.
                prevTcInfo = tcInfo;
            }
        }

        // The algoritm accomplished in this function:
        // Loop through one of the given segment slices (SegmentSlice struct is used for incremental building and operations),
        // we decide the type of the actual character. If there is no tracked change for the actual word and position then we
        // loop through every character until we reach the next change (end of the current word and beginning of the next word).
        // Tracked change can begin at the following positions:
        // 1. Position at the current word boundary: prevTcInfo != tcInfo
        // 2. Position inside the segment (not at the beginning w.o. change and not at the end): position(1) + full change before
        // Tracked change starting position can have an effect on the current element, in which we have to do some actions to
        // produce a correct result. The characters around the change's boundaries should NOT contain any spaces in their tag.
        // In these cases we "shift" the whitespaces around the change by inserting the actual whitespace char and continue
        // the loop. The following term is used: "slice.offset"
        // Offset is the relative index in the slice, which is decided during the loop and at the end of it is committed to
        // reposition the slice. Brief summary of the main slice logic:
        //          (1)          Word change with prevTcInfo != tcInfo 
        // Actual word:    A B C  |--- | D E F G H               ... next word
        // Diff word:      A C    |----|---G H                    ... diff of the next word
        // Slice indecis:  0 1 2  |3   |4 5 6 7 8                 ... slice offset     
        //                        ^ change starts after 'C'
        //                        - so for each character before 'change starts' point we shoud just simply insert it and the
        //                          appropriate TcInfo will be chosen automatically
        //                      - we ignore whatever diff type is at the higlighted that starts after 'C'
        //                      - we insert highlighted part with the appropriate changeInfo 
        // Other example for a diff boundary in the middle of a word:
        // Actual word:    A               B C            
        // Diff word:      A B C | --------|---      ... next word
        // Slice indecis:  0 1 2 |3        |4 5 6 7  ... slice offset     

        // There are a statements in the algorithm that are deciding which space should be inserted within the changes or 
        // at the boundaries of those. If the case is a "standalone" insertion, then we always set the space to be an 
        // insertion. What defines this? We ignore the call if the INSERTION HAPPENS 
        // (1) AT THE BEGINNING OF THE SEGMENT OR
        // (2) IF INSERTION HAPPENS OR PREVIOUS INSERTION TOO + THE PREVIOUS STARTS WITH WHITESPACE
        private void copyResultRange(
            SegmentSlice source,
            SegmentSlice other,
            int sourceEnd,
            SegmentBuilder.ChangeTrackInfo prevTcInfo,
            SegmentBuilder.ChangeTrackInfo tcInfo,
            bool isWordChangeAtCurrentPos,
            bool changeStartsWithSpace,
            bool isSegment1Processed,
            bool isSegment2Processed,
            int sourceWordStart,
            int otherWordStart)
        {
            // Copies the base slice from its CharIndex up to sourceEnd, deciding for each
            // character whether it is unchanged, inserted or deleted. Spaces at change boundaries
            // are the main concern: they are kept untracked where possible so that tracked runs do
            // not swallow the spaces around them. Finally, trailing Asian punctuation is placed,
            // and both slices are committed.
            bool isSpace = false;
            bool isSegmentBeginning = false;
            bool hasSkippedWhiteSpaceFromEndOfDeletion = false;

            for (int pos = source.CharIndex; pos < sourceEnd; pos++)
            {
                // If sourceEnd lies past the slice's data, the loop stops as soon as the slice is
                // exhausted, which keeps CharAtOffset in range.
                if (source.IsAtTheEnd) break;

                // These two flags record only the first character of the word. They are stored in
                // the instance fields at the end, and the next call reads them as "previous".
                if (pos == source.CharIndex && source.CharAtOffset.CharValue == ' ')
                {
                    isSpace = true;
                }

                if (pos == source.CharIndex && resultBuilder.Length == 0)
                {
                    isSegmentBeginning = true;
                }

                if (source.CharAtOffset.IsInlineTag)
                {
                    insertTagAtOffset(source, tcInfo);
                }
                else if (isOriginalWhitespace(source, other, prevTcInfo, tcInfo))
                {
                    // A shared space at the start of a change that follows a deletion. If the
                    // change began with a shared space, the space is skipped here instead of being
                    // emitted again.
                    if (isWordChangeAtCurrentPos && pos == source.CharIndex && prevTcInfo != null && prevTcInfo.IsDeletion)
                    {
                        if (changeStartsWithSpace)
                        {
                            // Offset advances with nothing appended, so this character never
                            // reaches the result.
                            source.Offset++;
                        }
                        else
                        {
                            insertCharAtOffset(source, tcInfo);
                        }
                    }
                    else
                    {
                        // A leading space after a standalone insertion joins that insertion when
                        // the insertion itself began with a space or at segment start. The
                        // continue skips the Asian punctuation logic only for this character.
                        if (pos == source.CharIndex && isPrevStandaloneInsertion)
                        {
                            if (isPrevStartsWithWhiteSpace || isPrevSegmentBeginning)
                            {
                                insertCharAtOffset(source, prevTcInfo);
                                continue;
                            }
                        }

                        // A deletion's leading shared space stays untracked when the other text
                        // next has a space or punctuation, or has nothing more, or when
                        // punctuation follows the space. Otherwise the space is deleted, and the
                        // flag records this so the next word does not move it again.
                        if (!isWordChangeAtCurrentPos && pos == source.CharIndex && tcInfo != null && tcInfo.IsDeletion)
                        {
                            isPrevDeletionStartsWithSpace = false;

                            var isNextInsertionPunctuationOrSpace = other.HasNextChar && (other.NextChar.CharValue == ' ' || Char.IsPunctuation(other.NextChar.CharValue));

                            if (other.HasNextChar == false || isNextInsertionPunctuationOrSpace)
                            {
                                insertCharAtOffset(source, null);
                            }
                            else if (source.HasNextChar && Char.IsPunctuation(source.NextChar.CharValue))
                            {
                                insertCharAtOffset(source, null);
                            }
                            else
                            {
                                insertCharAtOffset(source, tcInfo);
                                isPrevDeletionStartsWithSpace = true;
                            }
                        }
                        else if (!isWordChangeAtCurrentPos
                                 && pos == source.CharIndex
                                 && prevTcInfo != null
                                 && tcInfo != prevTcInfo
                                 && prevTcInfo.IsDeletion
                                 && !isPrevDeletionStartsWithSpace)
                        {
                            bool isResultBuilderLengthGreaterZeroAndLastAssertedPunctuationOrSpace = false;
                            if (resultBuilder.Length > 0)
                            {
                                var fc = resultBuilder.GetElementAt(resultBuilder.Length - 1);
                                isResultBuilderLengthGreaterZeroAndLastAssertedPunctuationOrSpace = fc.CharValue == ' ' || Char.IsPunctuation(fc.CharValue);
                            }

                            var isLastPunctuationOrWhiteSpace = isResultBuilderLengthGreaterZeroAndLastAssertedPunctuationOrSpace;

                            if (isLastPunctuationOrWhiteSpace || skipWhiteSpaceFromEndOfDeletion)
                            {
                                insertCharAtOffset(source, null);
                            }
                            else
                            {
                                insertCharAtOffset(source, prevTcInfo);
                            }
                        }
                        else
                        {
                            insertCharAtOffset(source, null);
                        }
                    }
                }
                else if (source.CharAtOffset.CharValue == ' ' & isWordChangeAtCurrentPos && pos == source.CharIndex && prevTcInfo != tcInfo)
                {
                    if (changeStartsWithSpace)
                    {
                        source.Offset++;
                    }
                    else
                    {
                        insertCharAtOffset(source, tcInfo);
                    }
                }
                else
                {
                    if (source.CharAtOffset.CharValue == ' ' && pos == source.CharIndex && isPrevStandaloneInsertion)
                    {
                        if (isPrevStartsWithWhiteSpace || isPrevSegmentBeginning)
                        {
                            insertCharAtOffset(source, prevTcInfo);
                            continue;
                        }
                    }
                    insertCharAtOffset(source, tcInfo);                   

                    // This is overwritten on every character that reaches this branch, so only the
                    // last such character decides. It is true when a deleted character is followed
                    // in the other slice by a space.
                    hasSkippedWhiteSpaceFromEndOfDeletion = tcInfo != null && tcInfo.IsDeletion && !other.IsAtTheEnd && other.CharAtOffset.CharValue == ' ';
                }
            }

            SegmentSlice firstSliceSegment;
            SegmentSlice secondSliceSegment;
            int firstSegmentWordStart;
            int secondSegmentWordStart;

            // Reorders the two slices and word starts by segment rather than by role, since
            // deletion always applies to segment1 and insertion always to segment2.
            if (source.Segment == segment1)
            {
                firstSliceSegment = source;
                secondSliceSegment = other;
                firstSegmentWordStart = sourceWordStart;
                secondSegmentWordStart = otherWordStart;
            }
            else
            {
                firstSliceSegment = other;
                secondSliceSegment = source;
                firstSegmentWordStart = otherWordStart;
                secondSegmentWordStart = sourceWordStart;
            }

            // This logic determines if we should insert any other tracked changes in Asian character cases at segment boundaries.
            // E.g, If we complete a diff and one of the slices has a remaining '。' punctuation char, then we should insert
            // the appropriate change marker to the end of that diff to keep the correct character order. (Insertion-Deletion order if cjk char)
            // At the first phase we check if we are finished with our diff and both slices are processed:
            if (isSegment1Processed && isSegment2Processed)
            {
                // Check if both slices are at their end - then we won't do anything else here - otherwise:
                if (firstSliceSegment.IsAtTheEnd == false || secondSliceSegment.IsAtTheEnd == false)
                {
                    // Check if we can continue the comparison if one of the slices is at it's end:
                    if (firstSliceSegment.IsAtTheEnd == false && secondSliceSegment.IsAtTheEnd == false)
                    {
                        // If the char is a punctuation and belongs to an Asian character then we should insert it.
                        if (isCharAtGivenIndexAsian(firstSliceSegment, firstSegmentWordStart) &&
                            isCharAtGivenIndexAsian(secondSliceSegment, secondSegmentWordStart) &&
                            Char.IsPunctuation(firstSliceSegment.CharAtOffset.CharValue) && 
                            Char.IsPunctuation(secondSliceSegment.CharAtOffset.CharValue))
                        {
                            // If the actual ones are not the same punctuation then de-/insert both slices.
                            if (firstSliceSegment.CharAtOffset.CharValue != secondSliceSegment.CharAtOffset.CharValue)
                            {
                                insertCharAtOffset(firstSliceSegment, tcDeletionInfo);
                                insertCharAtOffset(secondSliceSegment, tcInsertionInfo);
                            }
                            else
                            {
                                insertCharAtOffset(firstSliceSegment, null);
                            }
                        }
                    }
                    else if (firstSliceSegment.IsAtTheEnd == false)
                    {
                        if (isCharAtGivenIndexAsian(firstSliceSegment, firstSegmentWordStart) && 
                            Char.IsPunctuation(firstSliceSegment.CharAtOffset.CharValue))
                        {
                            insertCharAtOffset(firstSliceSegment, tcDeletionInfo);
                        }
                    }
                    else
                    {
                        if (secondSliceSegment.IsAtTheEnd == false && 
                            isCharAtGivenIndexAsian(secondSliceSegment, secondSegmentWordStart) && 
                            Char.IsPunctuation(secondSliceSegment.CharAtOffset.CharValue))
                        {
                            insertCharAtOffset(secondSliceSegment, tcInsertionInfo);
                        } 
                    }
                }
            }
            else
            {
                // With only one list used up, a leftover Asian punctuation mark in that segment
                // takes the current word's tcInfo, which may be null.
                if (isSegment1Processed && firstSliceSegment.IsAtTheEnd == false)
                {
                    if (isCharAtGivenIndexAsian(firstSliceSegment, firstSegmentWordStart) &&
                        Char.IsPunctuation(firstSliceSegment.CharAtOffset.CharValue))
                    {
                        insertCharAtOffset(firstSliceSegment, tcInfo);
                    }
                }

                if (isSegment2Processed && secondSliceSegment.IsAtTheEnd == false)
                {
                    if (isCharAtGivenIndexAsian(secondSliceSegment, secondSegmentWordStart) &&
                        Char.IsPunctuation(secondSliceSegment.CharAtOffset.CharValue))
                    {
                        insertCharAtOffset(secondSliceSegment, tcInfo);
                    }
                }
            }

            // Changes
            isPrevSegmentBeginning = isSegmentBeginning;
            isPrevStartsWithWhiteSpace = isSpace;
            skipWhiteSpaceFromEndOfDeletion = hasSkippedWhiteSpaceFromEndOfDeletion;

            // Both slices commit, so any Offset moved on the other slice (the unchanged branch or
            // the punctuation logic) becomes its new CharIndex.
            source.CommitOffset();
            other.CommitOffset();
        }

        /// <summary>
        /// Tests the first character of the word, not the character at the current offset. A start
        /// of -1, or one past the end, gives false.
        /// </summary>
        private bool isCharAtGivenIndexAsian(SegmentSlice segSlice, int startIndex)
        {
            if (startIndex >= 0 && startIndex < segSlice.Segment.Length)
            {
                return AnalyzedSegment.IsAsianCharacter(segSlice.Segment[startIndex].CharValue);
            }
            return false;
        }

        /// <summary>
        /// Appends the tag as one element and advances the slice by one position.
        /// </summary>
        private void insertTagAtOffset(SegmentSlice slice, SegmentBuilder.ChangeTrackInfo tcInfo)
        {
            InlineTag tag = slice.TagAtOffset;
            resultBuilder.AppendInlineTag(tag, tcInfo);
            slice.Offset++;
        }

        /// <summary>
        /// True for a space present at the current position of both slices, provided it is
        /// unchanged text or lies at a change boundary.
        /// </summary>
        private bool isOriginalWhitespace(SegmentSlice source, SegmentSlice other, SegmentBuilder.ChangeTrackInfo prevTcInfo, SegmentBuilder.ChangeTrackInfo tcInfo)
        {
            return ((source.CharAtOffset.CharValue == ' ') && !other.IsAtTheEnd && (other.CharAtOffset.CharValue == ' ') && (prevTcInfo != tcInfo || tcInfo == null));
        }

        private void insertCharAtOffset(SegmentSlice slice, SegmentBuilder.ChangeTrackInfo tcInfo)
        {
            resultBuilder.AppendFormattedChar(slice.CharAtOffset, tcInfo);
            slice.Offset++;
        }

        /// <summary>
        /// Holds both slices and word lists. Select1/Select2 swap which slice acts as the base:
        /// segment1 for deletions, segment2 for insertions.
        /// </summary>
        private class ComparisonProgress
        {
            private SegmentSlice currentBaseSlice;
            private Func<AnalyzedSegmentElement> currentBaseWordGetter;
            private SegmentSlice currentOtherSlice;
            private Func<AnalyzedSegmentElement> currentOtherWordGetter;

            private AnalyzedSegmentElement[] elements1;
            private AnalyzedSegmentElement[] elements2;
            private SegmentSlice slice1;
            private SegmentSlice slice2;
            private Func<AnalyzedSegmentElement> word1Getter;
            private Func<AnalyzedSegmentElement> word2Getter;
            private readonly SegmentWordComparator wordComparator;
            public ComparisonProgress(TextCompareData textCompareData, SegmentFinalView segment1, SegmentFinalView segment2)
            {
                elements1 = textCompareData.currSegment.GetWordsAndTagsAsElements();
                elements2 = textCompareData.memSegment.GetWordsAndTagsAsElements();

                slice1 = new SegmentSlice(segment1);
                slice2 = new SegmentSlice(segment2);

                wordComparator = new SegmentWordComparator(textCompareData.currColors, textCompareData.memColors);

                // The getters return null once a list is used up, so reading the current word past
                // the end gives null instead of an index error.
                word1Getter = () =>
                {
                    if (!wordComparator.IsSegment1Processed)
                    {
                        return elements1[wordComparator.Pos1];
                    }
                    return null;
                };

                word2Getter = () =>
                {
                    if (!wordComparator.IsSegment2Processed)
                    {
                        return elements2[wordComparator.Pos2];
                    }
                    return null;
                };
            }

            public SegmentSlice CurrentBaseSlice
            {
                get { return currentBaseSlice; }
            }

            public AnalyzedSegmentElement CurrentBaseWord
            {
                get { return currentBaseWordGetter(); }
            }

            public SegmentSlice CurrentOtherSlice
            {
                get { return currentOtherSlice; }
            }

            public AnalyzedSegmentElement CurrentOtherWord
            {
                get { return currentOtherWordGetter(); }
            }

            public SegmentWordComparator WordComparator
            {
                get { return wordComparator; }
            }

            public void Select1()
            {
                currentBaseSlice = slice1;
                currentOtherSlice = slice2;
                currentBaseWordGetter = word1Getter;
                currentOtherWordGetter = word2Getter;
            }

            public void Select2()
            {
                currentBaseSlice = slice2;
                currentOtherSlice = slice1;
                currentBaseWordGetter = word2Getter;
                currentOtherWordGetter = word1Getter;
            }
        }

        /// <summary>
        /// A read position in a segment. Offset is a pending advance that CommitOffset folds into
        /// CharIndex. CharAtOffset and NextChar do no bounds check, so callers test IsAtTheEnd or
        /// HasNextChar first.
        /// </summary>
        private class SegmentSlice
        {
            public int CharIndex;
            public int Offset;

            public SegmentFinalView Segment;

            public SegmentSlice(SegmentFinalView segment)
            {
                Segment = segment;
            }

            public FormattedChar CharAtOffset
            {
                get { return Segment[CharIndex + Offset]; }
            }

            public bool IsAtTheEnd
            {
                get { return (CharIndex + Offset) >= Segment.Length; }
            }

            public InlineTag TagAtOffset
            {
                get { return Segment.GetInlineTagAtPos(CharIndex + Offset); }
            }

            public void CommitOffset()
            {
                CharIndex += Offset;
                Offset = 0;
            }

            public bool HasNextChar
            {
                get { return (CharIndex + Offset + 1) < Segment.Length; }
            }

            public FormattedChar NextChar
            {
                get { return Segment[CharIndex + Offset + 1]; }
            }
        }

        /// <summary>
        /// Walks two per-word state arrays from the comparer. A pair of states at (Pos1, Pos2)
        /// decides whether the step is a deletion, an insertion or a match.
        /// </summary>
        private class SegmentWordComparator
        {
            private const byte ColorNone = 0;
            private const byte ColorTouchOnlyY = 1;
            private const byte ColorOnlyX = 2;
            private const byte ColorUnchanged = 3;
            private const byte ColorTouchOnlyX = 4;

            public int Pos1;
            public int Pos2;
            private readonly byte[] state1;
            private readonly byte[] state2;

            public SegmentWordComparator(byte[] state1, byte[] state2)
            {
                this.state1 = state1;
                this.state2 = state2;
            }

            public bool IsAtTheEnd
            {
                get
                {
                    return (Pos1 >= state1.Length && Pos2 >= state2.Length);
                }
            }

            public bool IsDeletion
            {
                get
                {
                    // Once segment2 is used up, every remaining word of segment1 is a deletion.
                    // IsDeletion indexes state1 without a check, so it is only asked after
                    // IsInsertion is false, which guarantees Pos1 is in range.
                    if (Pos2 >= state2.Length) return true;
                    if (state1[Pos1] == ColorOnlyX &&
                        state2[Pos2] == ColorUnchanged) return true;
                    if (state1[Pos1] == ColorOnlyX &&
                        state2[Pos2] == ColorOnlyX) return true;
                    if (state1[Pos1] == ColorTouchOnlyY &&
                        state2[Pos2] == ColorUnchanged) return true;
                    if (state1[Pos1] == ColorTouchOnlyY &&
                        state2[Pos2] == ColorTouchOnlyX) return true;
                    if (state1[Pos1] == ColorTouchOnlyY &&
                        state2[Pos2] == ColorOnlyX) return true;
                    if (state1[Pos1] == ColorTouchOnlyX &&
                        state2[Pos2] == ColorOnlyX) return true;
                    if (state1[Pos1] == ColorTouchOnlyX &&
                        state2[Pos2] == ColorNone) return true;
                    if (state1[Pos1] == ColorTouchOnlyX &&
                        state2[Pos2] == ColorTouchOnlyX) return true;

                    return false;
                }
            }

            public bool IsInsertion
            {
                get
                {
                    // Once segment1 is used up, every remaining word of segment2 is an insertion.
                    // The line below returns before state2 is indexed out of range.
                    if (Pos1 >= state1.Length) return true;
                    if (Pos2 >= state2.Length) return false;
                    if (state1[Pos1] == ColorUnchanged &&
                        state2[Pos2] == ColorOnlyX) return true;
                    if (state1[Pos1] == ColorUnchanged &&
                        state2[Pos2] == ColorNone) return true;
                    if (state1[Pos1] == ColorUnchanged &&
                        state2[Pos2] == ColorTouchOnlyX) return true;
                    if (state1[Pos1] == ColorOnlyX &&
                        state2[Pos2] == ColorNone) return true;
                    if (state1[Pos1] == ColorOnlyX &&
                        state2[Pos2] == ColorTouchOnlyX) return true;
                    if (state1[Pos1] == ColorTouchOnlyY &&
                        state2[Pos2] == ColorNone) return true;

                    return false;
                }
            }

            public bool IsSegment1Processed
            {
                get { return Pos1 >= state1.Length; }
            }

            public bool IsSegment2Processed
            {
                get { return Pos2 >= state2.Length; }
            }

            public bool SeemsUnchanged
            {
                get { return (Pos1 < state1.Length && state1[Pos1] == ColorUnchanged); }
            }

            public bool IsChangeAtPos1
            {
                get { return (Pos1 < state1.Length && (state1[Pos1] == ColorOnlyX || state1[Pos1] == ColorTouchOnlyX)); }
            }

            public bool IsChangeAtPos2
            {
                get { return (Pos2 < state2.Length && (state2[Pos2] == ColorOnlyX || state2[Pos2] == ColorTouchOnlyX)); }
            }
        }
    }
}
