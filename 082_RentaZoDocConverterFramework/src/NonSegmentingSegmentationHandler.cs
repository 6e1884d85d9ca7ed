/*
 * A segment matcher that never splits text: it reports no split positions and only provides
 * whitespace checks and counts of leading and trailing whitespace.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverterFramework
{
    public class NonSegmentingSegmentationHandler : ISegmentMatcher
    {
        public IList<int> GetSplitPositions(string plainText, bool source)
        {
            return new List<int>();
        }

        public bool IsOnlyWhiteSpace(string input)
        {
            // An empty string counts as only whitespace.
            return input.All(CharType.IsWhiteSpace);
        }

        public void WhiteSpaceCount(ref int startCount, ref int endCount, StringBuilder buffer)
        {
            startCount = 0;
            while (startCount < buffer.Length)
            {
                if (!CharType.IsWhiteSpace(buffer[startCount]))
                {
                    break;
                }
                ++startCount;
            }

            endCount = 0;
            // Stops at startCount, so spaces are never counted twice. "  ab " gives 2 and 1, while
            // "   " gives 3 and 0.
            while (buffer.Length - 1 - endCount >= startCount)
            {
                if (!CharType.IsWhiteSpace(buffer[buffer.Length - 1 - endCount]))
                {
                    break;
                }
                ++endCount;
            }
        }
    }
}
