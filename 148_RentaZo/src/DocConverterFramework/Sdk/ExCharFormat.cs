using System;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Describes character formatting.
    /// </summary>
    [Serializable]
    public struct ExCharFormat : IComparable<ExCharFormat>
    {
        /// <summary>
        /// Character offset of the start of the formatted span.
        /// </summary>
        public int Start;
        /// <summary>
        /// Length of the formatted span.
        /// </summary>
        public int Length;
        /// <summary>
        /// Type of the formatting.
        /// </summary>
        public ExCharFormatType FormatType;

        /// <summary>
        /// Creates ExCharFormat that covers the entire segment, as-is.
        /// </summary>
        /// <param name="formatType">Formatting type, one of the ExCharFormatType constants.</param>
        public ExCharFormat(ExCharFormatType formatType)
        {
            // A zero length here stands for the whole segment, as the summary says.
            Start = 0;
            Length = 0;
            FormatType = formatType;
        }

        /// <summary>
        /// Creates ExCharFormat with the specifed start character offset and length.
        /// </summary>
        /// <param name="formatType">Formatting type, one of the ExCharFormatType constants.</param>
        /// <param name="start">Character offset, at which formatting starts.</param>
        /// <param name="length">Number of characters that are formatted.</param>
        public ExCharFormat(ExCharFormatType formatType, int start, int length)
        {
            Start = start;
            Length = length;
            FormatType = formatType;
        }

        /// <summary>
        /// Compares the same three fields as CompareTo, so Equals matches a CompareTo result of
        /// zero. Object.Equals and GetHashCode are not overridden.
        /// </summary>
        public Boolean Equals(ExCharFormat cf)
        {
            return
                Start == cf.Start &&
                Length == cf.Length &&
                FormatType == cf.FormatType;
        }

        /// <summary>
        /// Orders by Start, then Length, then FormatType, so a shorter span at the same start sorts
        /// first. For example, (0,3) comes before (0,5), which comes before (2,1).
        /// </summary>
        public int CompareTo(ExCharFormat other)
        {
            int result;

            if (Start < other.Start)
            {
                result = -1;
            }
            else if (Start == other.Start)
            {
                if (Length < other.Length)
                {
                    result = -1;
                }
                else if (Length == other.Length)
                {
                    if (FormatType < other.FormatType)
                    {
                        result = -1;
                    }
                    else if (FormatType == other.FormatType)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    result = 1;
                }
            }
            else
            {
                result = 1;
            }

            return result;
        }
    }
}
