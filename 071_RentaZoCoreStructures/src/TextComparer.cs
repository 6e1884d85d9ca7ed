using System;
using System.Collections;
using System.Drawing.Drawing2D;

using Bridarix.Utils;
using RentaZo.Languages;

namespace RentaZo.CoreStructures {
	// helper class for passing back result data from the compare MethodInfo
	public class TextCompareData {
		/// <summary>
		/// colours
		/// </summary>
		public const byte memdelete = 0;
		/// <summary>
		/// Colour codes per word. Entries never assigned stay 0, which equals memdelete.
		/// </summary>
		public const byte currdelete = 1;
		public const byte change =2;
		public const byte common = 3;
		public const byte caseInsensitiveCommon = 4;

		/// <summary>
		/// The colour codes by the names 147's old TextCompareCtrl switches on. A word left
		/// unmatched (never assigned: memdelete) is an insertion on the current side and a
		/// deletion on the memory side.
		/// </summary>
		public enum WordTypes : byte { DELETION = memdelete, INSERTION = memdelete, CHANGE = change, EQUAL = common, CASE = caseInsensitiveCommon }

		/// <summary>
		/// One entry per compared word (or word and tag), in the order returned by
		/// GetWordsAsStrings or GetWordsAndTagsAsStrings.
		/// </summary>
		public byte[] currColors;  // color array
		public byte[] memColors;   // color array
		public bool[] currUnderlines;
		public bool[] memUnderlines;
		public AnalyzedSegment currSegment;
		public AnalyzedSegment memSegment;
		public Segment targetSegment;
	}

	/// <summary>
	/// Intermediate results live in instance fields between the steps, so one instance should not
	/// run two comparisons at once. Each comparison allocates new arrays, so earlier results are
	/// not overwritten.
	/// </summary>
	public class TextComparer {

		private AnalyzedSegment currSegment;
		private AnalyzedSegment memSegment;
		private Segment targetSegment;
		private const int numColors = 5;

		private	byte[] sourceColors;
		private byte[] destColors;
		private	bool[] sourceUnderlines;
		private	bool[] destUnderlines;
		
		// words and tags are compared apart
		// we compare all together in longest common seq algoritm. 
		// When case is different we set it case in sencetive
		// It has its own word-oriented underline
		public TextCompareData[] Compare(Segment text1, Segment text2, bool includeTags = false)
		{
			// Always returns a one-element array. The element is null if either segment is null.
			return new TextCompareData[] { compareSegments(text1, text2, null, includeTags) };
		}

        public TextCompareData[] Compare(Segment text, ITextPairProvider[] hits)
        {
            // Results line up with hits by index. A null hit gives a null entry. Each hit's
            // GetText1 is compared against text, and GetText2 is carried along as the target.
            TextCompareData[] results = new TextCompareData[hits.Length];
            Segment text1 = text;
            for (int i = 0; i < hits.Length; ++i)
            {
                ITextPairProvider hit = hits[i];
                if (hit == null)
                    results[i] = null;
                else
                {
                    results[i] = compareSegments(text1, hit.GetText1, hit.GetText2);
                    hits[i] = (ITextPairProvider)hit;
                }
            }
            return results;
        }

		/// <summary>
		/// Compares two segments. It uses a 2-dimensional structure
		/// to store the quantities of the common subsets in the two texts
		/// and also stores information (which can be retrieved back) about directions
		/// by which the maximum values for each of the pairs of positions has been obtained
		/// </summary>
		private TextCompareData compareSegments(Segment currSegmentVal, Segment memSegmentVal, Segment targetSegmentVal, bool includeTags = false) {
			// Returns null instead of throwing when either side is missing.
			if ((currSegmentVal == null) || (memSegmentVal == null))
				return null;


			currSegment = AnalyzedSegment.BuildWords(currSegmentVal);
			if (targetSegmentVal != null)
				this.targetSegment = targetSegmentVal;
			else
				this.targetSegment = Segment.Empty;

			memSegment = AnalyzedSegment.BuildWords(memSegmentVal);

			String[] currText = null;
			String[] memText = null;
			if (includeTags) {
				currText = currSegment.GetWordsAndTagsAsStrings();
				memText = memSegment.GetWordsAndTagsAsStrings();
			} else {
				currText = currSegment.GetWordsAsStrings();
				memText = memSegment.GetWordsAsStrings();
			}

			setSourceDestColor(currText, memText, includeTags);

			return new TextCompareData {
				currSegment = this.currSegment,
				memSegment = this.memSegment,
				targetSegment = this.targetSegment,
				currColors = sourceColors,
				currUnderlines = sourceUnderlines,
				memColors = destColors,
				memUnderlines = destUnderlines,
			};
		}

        private void setSourceDestColor(string[] source, string[] dest, bool includeTags = false)
        {
            sourceColors = new byte[source.Length];
            destColors = new byte[dest.Length];
            sourceUnderlines = new bool[source.Length];
            destUnderlines = new bool[dest.Length];

            // Table is (n+1)×(m+1). Row 0 and column 0 stay zero as the base case. XCoord holds
            // the common-sequence length and YCoord the direction it came from.
            Vector2d[,] dinArray = new Vector2d[source.Length + 1, dest.Length + 1];
            ArrayList longestCommonSeq = new ArrayList();

            fillDinArray(source, dest, dinArray);
            searchLongestCommonSeq(dinArray, longestCommonSeq, source.Length, dest.Length);
            calculateColor(source, dest, longestCommonSeq, includeTags);
        }

		/// <summary>
		/// fills the two-dimensional array that will store the longest common seq information
		/// </summary>
		/// <param name="source">the source text</param>
		/// <param name="dest">the dest text</param>
		/// <param name="dinArray">the array filled with dynamical programming</param>
        private void fillDinArray(string[] source, string[] dest, Vector2d[,] dinArray)
        {
            for (int i = 1; i < source.Length + 1; i++)
            {
                for (int j = 1; j < dest.Length + 1; j++)
                {
                    // An exact match is tried first. A case-only match counts the same length but
                    // is marked across2. For example, "The cat" vs "the dog" gives length 1 via
                    // across2 at [1,1].
                    if (source[i - 1] == dest[j - 1])
                    {
                        dinArray[i, j].XCoord = dinArray[i - 1, j - 1].XCoord + 1;
                        dinArray[i, j].YCoord = (int)dirs.across;
                    }
                    else if (String.Compare(source[i - 1], dest[j - 1], true) == 0)
                    {
                        dinArray[i, j].XCoord = dinArray[i - 1, j - 1].XCoord + 1;
                        dinArray[i, j].YCoord = (int)dirs.across2; //case insensitive
                    }
                    else if (dinArray[i - 1, j].XCoord >= dinArray[i, j - 1].XCoord)
                    {
                        dinArray[i, j].XCoord = dinArray[i - 1, j].XCoord;
                        dinArray[i, j].YCoord = (int)dirs.up;
                    }
                    else
                    {
                        dinArray[i, j].XCoord = dinArray[i, j - 1].XCoord;
                        dinArray[i, j].YCoord = (int)dirs.left;
                    }
                }
            }
        }

        private void searchLongestCommonSeq(Vector2d[,] dinArray, ArrayList longestCommonSeq, int sLength, int dLength)
        {
            int i = sLength; //actual ranged position in source.Length
            int j = dLength; //actual ranged position in dest.Length

            // Walks back from the bottom-right cell, so matched pairs are collected last-to-first.
            while ((i > 0) && (j > 0))
            {
                if ((dinArray[i, j].XCoord == dinArray[i - 1, j - 1].XCoord + 1) &&
                     (dinArray[i, j].YCoord == (int)dirs.across))
                {
                    Vector2d childVector = new Vector2d();
                    childVector.XCoord = i - 1;
                    childVector.YCoord = j - 1;
                    childVector.caseSensitive = true;
                    childVector.isSource = dinArray[i, j].isSource;
                    childVector.underlineXCoord = dinArray[i, j].underlineXCoord;
                    childVector.underlineYCoord = dinArray[i, j].underlineYCoord;
                    longestCommonSeq.Add(childVector);
                    i--; j--;
                }
                else if ((dinArray[i, j].XCoord == dinArray[i - 1, j - 1].XCoord + 1) &&
                    (dinArray[i, j].YCoord == (int)dirs.across2)) //case insensitive
                {
                    Vector2d childVector = new Vector2d();
                    childVector.XCoord = i - 1;
                    childVector.YCoord = j - 1;
                    childVector.caseSensitive = false;
                    childVector.isSource = dinArray[i, j].isSource;
                    childVector.underlineXCoord = dinArray[i, j].underlineXCoord;
                    childVector.underlineYCoord = dinArray[i, j].underlineYCoord;
                    longestCommonSeq.Add(childVector);
                    i--; j--;
                }
                else if ((dinArray[i, j].XCoord == dinArray[i - 1, j].XCoord) && (dinArray[i, j].YCoord == (int)dirs.up))
                    i--;
                else if ((dinArray[i, j].XCoord == dinArray[i, j - 1].XCoord) && (dinArray[i, j].YCoord == (int)dirs.left))
                    j--;
                else
                    j--;
            }
        }

        private void setCommonColor(ArrayList longestCommonSeq)
        {
            if ((sourceColors != null) && (destColors != null))
            {

                // Only matched pairs are coloured here. Gaps are coloured in calculateColor.
                foreach (Vector2d v in longestCommonSeq)
                {
                    if (v.caseSensitive)
                    {
                        sourceColors[v.XCoord] = TextCompareData.common;
                        destColors[v.YCoord] = TextCompareData.common;
                    }
                    else
                    {
                        sourceColors[v.XCoord] = TextCompareData.caseInsensitiveCommon;
                        destColors[v.YCoord] = TextCompareData.caseInsensitiveCommon;
                    }
                }
            }
        }

        // after we has the longesCommonSeq array, lets calcolate the
        // two new vectors containing color values
        private void calculateColor(string[] source, string[] dest, ArrayList longestCommonSeq, bool includeTags)
        {
            sourceColors = new byte[source.Length];
            destColors = new byte[dest.Length];
            sourceUnderlines = new bool[source.Length];
            destUnderlines = new bool[dest.Length];

            setCommonColor(longestCommonSeq);

            // Reversing gives ascending order. The sentinel (n, m) makes the loop also handle
            // words after the last match.
            longestCommonSeq.Reverse();
            Vector2d childVector = new Vector2d();
            childVector.XCoord = source.Length;
            childVector.YCoord = dest.Length;
            longestCommonSeq.Add(childVector);

            IEnumerator myEnumerator = longestCommonSeq.GetEnumerator();

            // Starting at -1 makes words before the first match count as a gap. For example, a
            // first match at (2,0) leaves source words 0 and 1 as a gap with no dest gap, so they
            // become currdelete.
            int prevIdxSource = -1;
            int prevIdxDest = -1;

            ArrayList content1 = new ArrayList();
            ArrayList content2 = new ArrayList();

            AnalyzedSegmentElement[] sourceWords = includeTags ? currSegment.GetWordsAndTagsAsElements() : currSegment.GetWordsAsElements();
            String sourceText = includeTags ? currSegment.Segment.ToString() : currSegment.Segment.PlainText;
            AnalyzedSegmentElement[] destWords = includeTags ? memSegment.GetWordsAndTagsAsElements() : memSegment.GetWordsAsElements();
            String destText = includeTags ? memSegment.Segment.ToString() : memSegment.Segment.PlainText;

            while (myEnumerator.MoveNext())
            {
                int idxSource = ((Vector2d)myEnumerator.Current).XCoord;
                int idxDest = ((Vector2d)myEnumerator.Current).YCoord;

                // is there some inequal text in source
                bool isSourceUnEqualText = ((idxSource - prevIdxSource) > 1);
                // is there some inequal text in dest
                bool isDestUnEqualText = ((idxDest - prevIdxDest) > 1);

                // if there is equal in source and dest lets make difference
                if (isSourceUnEqualText && isDestUnEqualText)
                {

                    // all the content in source, which is actually not equal
                    for (int k = prevIdxSource + 1; k < idxSource; k++)
                    {
                        sourceColors[k] = TextCompareData.change;
                        String s = sourceText.Substring(
                          sourceWords[k].Start, sourceWords[k].Length);

                    }
                    // all the content in dest, which is actually not equal
                    for (int k = prevIdxDest + 1; k < idxDest; k++)
                    {
                        destColors[k] = TextCompareData.change;
                        String s = destText.Substring(
                          destWords[k].Start, destWords[k].Length);
                    }

                    //beginning of Computing the underlines of the different but similar words
                    //
                    Vector2d[,] dinArray2 = new Vector2d[content1.Count + 1, content2.Count + 1];
                    ArrayList longestCommonSeq2 = new ArrayList();

                    searchLongestCommonSeq(dinArray2, longestCommonSeq2, content1.Count, content2.Count);

                    longestCommonSeq2.Reverse(); 

                    for (int counter = 0; counter < longestCommonSeq2.Count; counter++)
                    {
                        childVector = (Vector2d)longestCommonSeq2[counter];
                        if (childVector.isSource)
                            sourceUnderlines[childVector.underlineXCoord] = true;
                        else
                            destUnderlines[childVector.underlineYCoord] = true;
                    }

                    //end of calculating the underlines




                }
                else if ((!isSourceUnEqualText) && (isDestUnEqualText))
                {
                    for (int k = prevIdxDest + 1; k < idxDest; k++)
                    {
                        destColors[k] = TextCompareData.memdelete;
                        String s = destText.Substring(
                          destWords[k].Start, destWords[k].Length);
                        destUnderlines[k] = false;
                    }
                }
                else if ((isSourceUnEqualText) && (!isDestUnEqualText))
                {
                    for (int k = prevIdxSource + 1; k < idxSource; k++)
                    {
                        sourceColors[k] = TextCompareData.currdelete;
                        String s = sourceText.Substring(
                            sourceWords[k].Start, sourceWords[k].Length);
                        sourceUnderlines[k] = false;

                    }
                }


                // The current match becomes the lower bound of the next gap.
                prevIdxDest = idxDest;
                prevIdxSource = idxSource;

            } //loop end, calcualting vector2d colors 
        }
    
		/// <summary>
		/// Used both as a table cell (length, direction) and as a matched pair (source index, dest
		/// index).
		/// </summary>
		struct Vector2d {
			public int XCoord;
			public int YCoord;
			// marking the words and tags apart
			public bool isSource;
			// index of the words and tags unit (on the two sources) used to mark with a bool underline
			public int underlineXCoord;
			public int underlineYCoord;
			// if the word compared caseSensitively supplies the 4th color 
			public bool caseSensitive;
		};

	  /// <summary>
	  /// Stored in Vector2d.YCoord of table cells. across2 marks a match that differs only in case.
	  /// </summary>
	  enum dirs :int
	  {
	    up,
	    left,
	    across,
        across2
	  };


	}
}
