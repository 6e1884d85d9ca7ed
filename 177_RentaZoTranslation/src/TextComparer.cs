/*
 * Colors the words of a segment and of a translation-memory or corpus hit by how they align, so
 * matches and differences can be shown. Compare clones the segments, splits them into words, and
 * fills a longest-common-subsequence table in which both exact and case-insensitive word matches
 * extend the sequence. The table is walked back from its last cell to list matched word pairs,
 * which get color 3 (exact) or 4 (case only). The gaps between consecutive pairs then get 2 when
 * both sides skip words, 1 when only the current segment does, and 0 when only the hit's source
 * does. Intermediate segments and color arrays live in instance fields of a lazily created shared
 * instance, so each comparison overwrites them before the arrays are handed to a new
 * TextCompareData.
 */
using System;
using System.Collections;

using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common;
using RentaZo.TranslationMemory;

namespace RentaZo.Translation
{
    /// <summary>
    /// Helps to compare two text segments
    /// </summary>
    public class TextComparer
    {
        //This class helps to store underline and colour
        //needed for some user interface objects.
        private struct Vector2d
        {
            /// <summary>
            /// In the table built by fillDinArray, XCoord holds the length of the longest common
            /// word sequence up to that cell and YCoord holds a dirs value; in the list built by
            /// searchLongestCommonSeq, XCoord is a source word index and YCoord a destination word
            /// index.
            /// </summary>
            public int XCoord;
            public int YCoord;
            public bool isSource;
            public int underlineXCoord;
            public int underlineYCoord;
            /// <summary>
            /// Set only on matched pairs: true when the two words are equal as written, false when
            /// they differ only in case.
            /// </summary>
            public bool caseSensitive;

        }

        /// <summary>
        /// Backtracking step recorded in each table cell: up drops a source word, left drops a
        /// destination word, across is an exact match and across2 a match ignoring case.
        /// </summary>
        private enum dirs
        {
            up = 0,
            left = 1,
            across = 2,
            across2 = 3
        }

        //Number of colours used in the color codes
        private const int numColors = 5;

        /// <summary>
        /// Clones made by compareSegments; currSegment and memSegment are split into words and
        /// later read by calculateColor, so they must belong to the comparison in progress.
        /// </summary>
        private Segment currSegment;
        private Segment memSegment;
        private Segment targetSegment;

        /// <summary>
        /// One entry per word of the current segment (source) and of the hit's source segment
        /// (dest), reallocated for every comparison so earlier TextCompareData objects keep their
        /// own arrays.
        /// </summary>
        private byte[] sourceColors;
        private byte[] destColors;
        private bool[] sourceUnderlines;
        private bool[] destUnderlines;

        /// <summary>
        /// Created on the first read of Instance and shared by all later callers.
        /// </summary>
        private static TextComparer instance;

        #region Public methods

        /// <summary>
        /// Gets the single instance of a text comparer.
        /// </summary>
        public static TextComparer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TextComparer();
                }
                return instance;
            }
        }

        /// <summary>
        /// Compares two segments, using a hits array.
        /// </summary>
        /// <param name="text">Segment compared with hits.</param>
        /// <param name="hits">Array of translation hits. The "textCompareData" fields will be updated.</param>
        public void Compare(Segment text, TMHit[] hits)
        {
            // Aktuelle Übersetzung einstellen
            Segment currSegmentVal = text;

            // Null hits are skipped; for the rest the result is null when text or the hit's
            // SourceSegment is null.
            for (int i = 0; i < hits.Length; i++)
            {
                TMHit aHit = hits[i];
                if (aHit != null)
                {
                    aHit.TextCompareData = compareSegments(currSegmentVal, aHit.SourceSegment, aHit.TargetSegment);
                    hits[i] = aHit;
                }
            }
        }

        /// <summary>
        /// Same as the TMHit overload, for corpus hits.
        /// </summary>
        public void Compare(Segment text, CorpusHit[] hits)
        {
            // Aktuelle Übersetzung einstellen
            Segment currSegmentVal = text;

            for (int i = 0; i < hits.Length; i++)
            {
                CorpusHit aHit = hits[i];
                if (aHit != null)
                {
                    aHit.TextCompareData = compareSegments(currSegmentVal, aHit.SourceSegment, aHit.TargetSegment);
                    hits[i] = aHit;
                }
            }
        }

        #endregion

        #region Private methods

        private TextCompareData compareSegments(Segment currSegmentVal, Segment memSegmentVal, Segment targetSegmentVal)
        {
            // Without both sides there is nothing to align, so no compare data is produced.
            if (currSegmentVal == null || memSegmentVal == null)
            {
                return null;
            }

            // Working on clones keeps BuildWords from changing the caller's segments.
            currSegment = currSegmentVal.SpecialClone();
            if (targetSegmentVal != null)
            {
                targetSegment = targetSegmentVal.SpecialClone();
            }
            else
            {
                // A missing target becomes an empty segment so the result never carries a null
                // target.
                targetSegment = Segment.CreateSegmentWithText("");
            }

            memSegment = memSegmentVal.SpecialClone();

            try
            {
                // Arrays erzeugen
                currSegment.BuildWords();
                memSegment.BuildWords();
                
                // Only the word strings are compared; the current segment is the source side and
                // the memory segment the destination side.
                setSourceDestColor(currSegment.GetWordsAsStrings(), memSegment.GetWordsAsStrings());
            }
            catch (System.NullReferenceException e)
            {
                // The error is only written to the console; a result is still built from the
                // current field values.
                System.Console.WriteLine("Attribute not initialized in TextCompare class! " + e.StackTrace);
            }

            return new TextCompareData
			{
				currSegment = currSegment,
				memSegment = memSegment,
				targetSegment = targetSegment,
				currColors = sourceColors,
				currUnderlines = sourceUnderlines,
				memColors = destColors,
				memUnderlines = destUnderlines};
        }

        private void setSourceDestColor(string[] source, string[] dest)
        {
            sourceColors = new byte[source.Length];
            destColors = new byte[dest.Length];
            sourceUnderlines = new bool[source.Length];
            destUnderlines = new bool[dest.Length];

            // One extra row and column hold zeros as the base case of the table; for 3 source
            // words and 2 destination words the table is 4 by 3.
            Vector2d[,] dinArray = new Vector2d[source.Length + 1, dest.Length + 1];
            ArrayList longestCommonSeq = new ArrayList();

            // The table must be filled before it is walked back from its bottom-right cell, and
            // the matched pairs found there drive the coloring.
            fillDinArray(source, dest, dinArray);
            searchLongestCommonSeq(
                dinArray,
                longestCommonSeq,
                source.Length,
                dest.Length
                );

            calculateColor(source, dest, longestCommonSeq);
        }

        private void fillDinArray(string[] source, string[] dest, Vector2d[,] dinArray)
        {
            try
            {
                // Longest-common-subsequence recurrence over words, starting at 1 so row and
                // column 0 stay zero.
                for (int i = 1; i < source.Length + 1; i++)
                {
                    for (int j = 1; j < dest.Length + 1; j++)
                    {
                        //check case sensitive
                        if (source[i - 1] == dest[j - 1])
                        {
                            // An exact (ordinal) match extends the diagonal count by one.
                            dinArray[i, j].XCoord = dinArray[i - 1, j - 1].XCoord + 1;
                            dinArray[i, j].YCoord = (byte)dirs.across;
                        }
                        //check not case sensitive
                        else if (String.Compare(source[i - 1], dest[j - 1], true) == 0)
                        {
                            // Words equal only when ignoring case also count as a match but are
                            // marked across2 so they can be colored apart.
                            dinArray[i, j].XCoord = dinArray[i - 1, j - 1].XCoord + 1;
                            dinArray[i, j].YCoord = (byte)dirs.across2;
                        }
                        else if (dinArray[i - 1, j].XCoord >= dinArray[i, j - 1].XCoord)
                        {
                            // On a tie the cell takes the value from above, so backtracking
                            // prefers dropping a source word.
                            dinArray[i, j].XCoord = dinArray[i - 1, j].XCoord;
                            dinArray[i, j].YCoord = (byte)dirs.up;
                        }
                        else
                        {
                            dinArray[i, j].XCoord = dinArray[i, j - 1].XCoord;
                            dinArray[i, j].YCoord = (byte)dirs.left;
                        }
                    }
                }
            }
            catch (System.NullReferenceException)
            {
                System.Console.WriteLine("Attribute not initialized in TextCompare class, FillDinArray method!");
            }
        }

        /// <summary>
        /// Walks from (sLength, dLength) back to row or column 0, adding one Vector2d per matched
        /// word pair, so the list ends up ordered from last pair to first. Example: source "The cat
        /// sat" against "the cat" gives bottom cell (3,2) holding 2 marked up; the walk moves to
        /// (2,2), records exact pair (1,1), then case-only pair (0,0), leaving [(1,1),(0,0)].
        /// </summary>
        private void searchLongestCommonSeq(Vector2d[,] dinArray, ArrayList longestCommonSeq, int sLength, int dLength)
        {
            int i = sLength;
            int j = dLength;

            while (i > 0 && j > 0)
            {
                if (dinArray[i, j].XCoord == dinArray[i - 1, j - 1].XCoord + 1 && dinArray[i, j].YCoord == (byte)dirs.across)
                {
                    Vector2d vector = new Vector2d();
                    vector.XCoord = i - 1;
                    vector.YCoord = j - 1;
                    vector.caseSensitive = true;
                    // isSource and the underline coordinates are copied from the table cell as
                    // they stand.
                    vector.isSource = dinArray[i, j].isSource;
                    vector.underlineXCoord = dinArray[i, j].underlineXCoord;
                    vector.underlineYCoord = dinArray[i, j].underlineYCoord;
                    longestCommonSeq.Add(vector);
                    i--;
                    j--;
                }
                else if (dinArray[i, j].XCoord == dinArray[i - 1, j - 1].XCoord + 1 && dinArray[i, j].YCoord == (byte)dirs.across2)
                {
                    Vector2d vector = new Vector2d();
                    vector.XCoord = i - 1;
                    vector.YCoord = j - 1;
                    vector.caseSensitive = false;
                    vector.isSource = dinArray[i, j].isSource;
                    vector.underlineXCoord = dinArray[i, j].underlineXCoord;
                    vector.underlineYCoord = dinArray[i, j].underlineYCoord;
                    longestCommonSeq.Add(vector);

                    i--;
                    j--;
                }
                else if (dinArray[i, j].XCoord == dinArray[i - 1, j].XCoord && dinArray[i, j].YCoord == (byte)dirs.up)
                {
                    i--;
                }
                else if (dinArray[i, j].XCoord == dinArray[i, j - 1].XCoord && dinArray[i, j].YCoord == (byte)dirs.left)
                {
                    j--;
                }
                else
                {
                    // Any cell that fits none of the checks steps left so the loop still ends.
                    j--;
                }
            }
        }

        /// <summary>
        /// Matched pairs get color 3 in both arrays when exact and 4 when they differ only in case,
        /// at source index XCoord and destination index YCoord.
        /// </summary>
        private void setCommonColor(ArrayList longestCommonSeq)
        {
            if (sourceColors != null && destColors != null)
            {
                foreach (Vector2d aVector in longestCommonSeq)
                {
                    if (aVector.caseSensitive)
                    {
                        sourceColors[aVector.XCoord] = 3;
                        destColors[aVector.YCoord] = 3;
                    }
                    else
                    {
                        sourceColors[aVector.XCoord] = 4;
                        destColors[aVector.YCoord] = 4;
                    }
                }
            }
        }

        /// <summary>
        /// Colors every word outside the matched pairs by looking at the gap between consecutive
        /// pairs. Continuing the example, pairs (0,0), (1,1) and the end marker (3,2) leave only
        /// source word 2 in a gap, so sourceColors becomes [4,3,1] and destColors [4,3].
        /// </summary>
        private void calculateColor(string[] source, string[] dest, ArrayList longestCommonSeq)
        {
            // Fresh zeroed arrays replace those from setSourceDestColor before the matched colors
            // are written.
            sourceColors = new byte[source.Length];
            destColors = new byte[dest.Length];
            sourceUnderlines = new bool[source.Length];
            destUnderlines = new bool[dest.Length];

            setCommonColor(longestCommonSeq);

            // Reversing gives pairs in ascending order; the end marker at (source.Length,
            // dest.Length) is added after setCommonColor because its indices lie past the arrays,
            // and it makes the loop also handle words after the last match.
            longestCommonSeq.Reverse();
            Vector2d vector = new Vector2d();
            vector.XCoord = source.Length;
            vector.YCoord = dest.Length;
            longestCommonSeq.Add(vector);



            System.Collections.IEnumerator myEnumerator = longestCommonSeq.GetEnumerator();

            // Previous pair, starting at -1 so words before the first match count as a gap.
            int sTemp = -1;
            int dTemp = -1;

            ArrayList sourceWordsList = new ArrayList();
            ArrayList destWordsList = new ArrayList();

            while (myEnumerator.MoveNext())
            {
                int sCoord = ((Vector2d)myEnumerator.Current).XCoord;
                int dCoord = ((Vector2d)myEnumerator.Current).YCoord;

                // A difference above 1 means at least one word lies strictly between the previous
                // pair and this one on that side.
                bool sTruth = ((sCoord - sTemp) > 1) ? true : false;
                bool dTruth = ((dCoord - dTemp) > 1) ? true : false;

                // Both sides skip words here, so the gap words on each side are marked 2 as
                // differing text.
                if (sTruth && dTruth == true)
                {
                    for (int i = sTemp + 1; i < sCoord; i++)
                    {
                        sourceColors[i] = 2;
                        currSegment.Text.Substring(currSegment.Words[i].Start - 1, currSegment.Words[i].Length);
                    }
                    for (int i = dTemp + 1; i < dCoord; i++)
                    {
                        destColors[i] = 2;
                        memSegment.Text.Substring(memSegment.Words[i].Start - 1, memSegment.Words[i].Length);
                    }

                    //looks for the longest common subsequence from words
                    Vector2d[,] dinArray = new Vector2d[sourceWordsList.Count + 1, destWordsList.Count + 1];
                    //the dinArray holds information about common seq

                    ArrayList longestCommonSeq2 = new ArrayList();

                    //calculate the longest common subsequence
                    searchLongestCommonSeq(dinArray, longestCommonSeq2, sourceWordsList.Count, destWordsList.Count);

                    longestCommonSeq2.Reverse();
                    for (int i = 0; i < longestCommonSeq2.Count; i++)
                    {
                        Vector2d v = (Vector2d)longestCommonSeq2[i];


                        if (v.isSource)
                            sourceUnderlines[v.underlineXCoord] = true;
                        else
                            destUnderlines[v.underlineYCoord] = true;
                    }
                }

                else if (!sTruth && dTruth == true)
                {
                    // Only the hit's source has extra words here; they are marked 0 and not
                    // underlined.
                    for (int i = dTemp + 1; i < dCoord; i++)
                    {
                        destColors[i] = 0;
                        memSegment.Text.Substring(memSegment.Words[i].Start - 1, memSegment.Words[i].Length);

                        destUnderlines[i] = false;
                    }
                }
                else if (sTruth && dTruth == false)
                {
                    // Only the current segment has extra words here; they are marked 1 and not
                    // underlined.
                    for (int i = sTemp + 1; i < sCoord; i++)
                    {
                        sourceColors[i] = 1;
                        currSegment.Text.Substring(currSegment.Words[i].Start - 1, currSegment.Words[i].Length);

                        sourceUnderlines[i] = false;
                    }
                }

                // Advance to this pair so the next gap is measured from it; the end marker is the
                // last pair.
                dTemp = dCoord;
                sTemp = sCoord;
            }
        }

        #endregion
    }
}
