/*
 * Immutable punctuation rule: one character, its mark type, and the space rules before and after
 * it. It is built from explicit values or copied from an InnerPunctuationMark.
 */
using System;

namespace RentaZo.Languages
{
    public class PunctuationMark : ICloneable
    {
        public readonly char Mark;
        public readonly PunctuationMarkTypes MarkType;
        public readonly SpaceUsage SpaceBefore;
        public readonly SpaceUsage SpaceAfter;

        public PunctuationMark(char mark, PunctuationMarkTypes markType, SpaceUsage spaceBefore, SpaceUsage spaceAfter)
        {
            Mark = mark;
            MarkType = markType;
            SpaceBefore = spaceBefore;
            SpaceAfter = spaceAfter;
        }

        public PunctuationMark(LanguageData.InnerPunctuationMark mark)
        {
            Mark = mark.Mark;
            MarkType = mark.MarkType;
            SpaceAfter = mark.SpaceAfter;
            SpaceBefore = mark.SpaceBefore;
        }

        /// <summary>
        /// All fields are readonly value types, so the clone matches the original in every field
        /// but is a separate object.
        /// </summary>
        public object Clone()
        {
            return new PunctuationMark(Mark, MarkType, SpaceBefore, SpaceAfter);
        }
    }
}
