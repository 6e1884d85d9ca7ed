using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Addins.Common.DataStructures
{
    /// <summary>
    /// <see cref="Segment"/>, processed with some word-detection algorithm.
    /// </summary>
    public class AnalyzedSegment
    {
        /// <summary>
        /// A word within the segment.
        /// </summary>
        public struct Word
        {
            /// <summary>
            /// Start index and length of the word within Segment's text.
            /// </summary>
            public int Start;
            public int Length;
            /// <summary>
            /// Is this a word of with nonalphabetical characters (punctuations etc.)?
            /// </summary>
            public bool Punctuation;
            /// <summary>
            /// The whole word is in an Asian character set.
            /// </summary>
            public bool Asian;
        }

        /// <summary>
        /// The actual segment the analysis was done on.
        /// </summary>
        public Segment Segment
        {
            get;
            private set;
        }

        /// <summary>
        /// The list of words determined from the segment.
        /// </summary>
        public Word[] Words
        {
            get;
            private set;
        }

        public AnalyzedSegment(Segment segment, IEnumerable<Word> words)
        {
            Segment = segment;
            // The enumeration is read once here, so later changes to the source do not affect
            // Words.
            Words = words.ToArray();
        }
    }
}
