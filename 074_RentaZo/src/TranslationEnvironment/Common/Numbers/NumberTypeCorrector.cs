/*
 * Revises the type given to a number match before it is used: dates that the date determinator
 * rejects become MixedAnything, grouped or ungrouped matches that do not fit the source decimal
 * and grouping symbols become Other, and all other types come back unchanged except the mixed case
 * below.
 */
using System;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    internal class NumberTypeCorrector : INumberTypeCorrector
    {
        private ITextCanBeDateDeterminator cq;

        public NumberTypeCorrector(ITextCanBeDateDeterminator dateDeterminator)
        {
            cq = dateDeterminator;
        }
        public NumberHit.NumberType CorrectType(NumberHit.NumberType type, string matchedString, ImmersiveNumberSettings sourceNumberSettings, bool matchEndAlignsWithSegment)
        {
            switch (type)
            {
                case NumberHit.NumberType.Date:
                    if (!cq.CanBeDate(matchedString))
                    {
                        return NumberHit.NumberType.MixedAnything;
                    }
                    break;
                case NumberHit.NumberType.UnGrouped:
                case NumberHit.NumberType.Grouped:
                    if (!SourceNumberFormat.IsRightFormat(matchedString, type,
                        sourceNumberSettings.DecimalSymbol,
                        sourceNumberSettings.GroupingChar))
                    {
                        return NumberHit.NumberType.Other;
                    }
                    break;
                case NumberHit.NumberType.MixedAnything:
                    // A mixed match ending in a full stop at the very end of the segment, such as
                    // "v1.2." closing a sentence, is demoted to VeryLowPriorityMixed.
                    if (matchedString.EndsWith(".") & matchEndAlignsWithSegment)
                    {
                        return NumberHit.NumberType.VeryLowPriorityMixed;
                    }
                    break;
            }
            return type;
        }
    }
}
