using Bridarix.Utils;
using System;
using System.Collections.Generic;

namespace RentaZo.CoreStructures.DocElements
{
    /// <summary>
    /// Helper class for checking string formatting in replace functionality
    /// </summary>
    public class SegmentFormattingHelper
    {
        public class FormattingData
        {
            public bool inlineTagInRange = false;
            public bool inconsistentFormattingInRange = false;
            public bool isAllBold = true;
            public bool isAllUnderline = true;
            public bool isAllItalic = true;
            public bool isAllSuperScript = true;
            public bool isAllSubScript = true;
            public bool isFirstWordAllBold = true;
            public bool isFirstWordAllUnderline = true;
            public bool isFirstWordAllItalic = true;
            public bool isFirstWordAllSuperScript = true;
            public bool isFirstWordAllSubScript = true;
        }

        #region spoiled formatting
        /// <summary>
        /// Checks for styles (bold/italic/underline), inline tags and mixed styles in the content
        /// </summary>
        /// <param name="segment">Segment in which the replace is made</param>
        /// <param name="replaceRange">Range to be replaced</param>
        /// <param name="dontSpoilFormatting">if true, replace will be made only if no styles (bold/italic/underline), inline tags or mixed styles in the content (spoiled_formating)</param>
        /// <param name="isRegex">if true, consider List Placeholders that will not be replaced</param>
        /// <returns>True if dontSpoilFormatting is set and the range contains mixed styles or (when not regex) inline tags. False otherwise.</returns>
        public static bool CheckFormattingSpoiled(Segment segment, IntRange replaceRange, bool dontSpoilFormatting, bool isRegex, out FormattingData formattingData)
        {
            // All the "isAll" flags start true and are only ANDed down, so an empty range keeps
            // them true unless fixed by the zero-length step below.
            formattingData = new FormattingData();
            bool result = false;
            bool? couldBeBold = null;
            bool? couldBeUnderline = null;
            bool? couldBeItalic = null;
            bool? couldBeSuper = null;
            bool? couldBeSub = null;

            ///Checks for styles (bold/italic/underline), inline tags and mixed styles in the whole range
            for (int i = replaceRange.Start; i < replaceRange.End; i++)
            {
                if (segment.FinalView[i].IsInlineTag)
                {
                    formattingData.inlineTagInRange = true;
                }

                // The first char sets the expected value of each style; any later difference in
                // any style marks the range inconsistent.
                if (!couldBeBold.HasValue)
                    couldBeBold = segment.FinalView[i].IsFmtBold;
                else if (segment.FinalView[i].IsFmtBold != couldBeBold.Value)
                {
                    formattingData.inconsistentFormattingInRange = true;
                }

                if (!couldBeItalic.HasValue)
                    couldBeItalic = segment.FinalView[i].IsFmtItalic;
                else if (segment.FinalView[i].IsFmtItalic != couldBeItalic.Value)
                {
                    formattingData.inconsistentFormattingInRange = true;
                }

                if (!couldBeUnderline.HasValue)
                    couldBeUnderline = segment.FinalView[i].IsFmtUnderline;
                else if (segment.FinalView[i].IsFmtUnderline != couldBeUnderline.Value)
                {
                    formattingData.inconsistentFormattingInRange = true;
                }

                if (!couldBeSuper.HasValue)
                    couldBeSuper = segment.FinalView[i].IsFmtSuper;
                else if (segment.FinalView[i].IsFmtSuper != couldBeSuper.Value)
                {
                    formattingData.inconsistentFormattingInRange = true;
                }

                if (!couldBeSub.HasValue)
                    couldBeSub = segment.FinalView[i].IsFmtSub;
                else if (segment.FinalView[i].IsFmtSub != couldBeSub.Value)
                {
                    formattingData.inconsistentFormattingInRange = true;
                }
            }

            if (dontSpoilFormatting)
            {
                ///checks all styles (bold/italic/underline) or if it isn't regex and the range contains inline (even if all of them have the same styles)
                if ((formattingData.inlineTagInRange && !isRegex) || formattingData.inconsistentFormattingInRange)
                {
                    result = true;
                }
            }

            ///Checks whether styles are uniform in the whole range and in its first word
            AnalyzedSegment analyzedSegment = AnalyzedSegment.BuildWords(segment);
            int firstWordStartIndex = -1;
            int firstWordEndIndex = -1;
            foreach (AnalyzedSegment.Word word in analyzedSegment.Words)
            {
                ///First word (can be before first whitespace, if range contains it)
                if ((word.Start - 1) <= replaceRange.Start && (word.Start - 1 + word.Length - 1) >= replaceRange.Start)
                {
                    firstWordStartIndex = word.Start - 1;
                    firstWordEndIndex = word.Start - 1 + word.Length - 1;
                    break;
                }
            }

            for (int i = replaceRange.Start; i < replaceRange.End; i++)
            {
                bool isCurBold = segment.FinalView[i].IsFmtBold;
                bool isCurItalic = segment.FinalView[i].IsFmtItalic;
                bool isCurUnder = segment.FinalView[i].IsFmtUnderline;
                bool isCurSup = segment.FinalView[i].IsFmtSuper;
                bool isCurSub = segment.FinalView[i].IsFmtSub;

                formattingData.isAllBold &= isCurBold;
                formattingData.isAllItalic &= isCurItalic;
                formattingData.isAllUnderline &= isCurUnder;
                formattingData.isAllSuperScript &= isCurSup;
                formattingData.isAllSubScript &= isCurSub;
                
                if (i >= firstWordStartIndex && i <= firstWordEndIndex)
                {
                    formattingData.isFirstWordAllBold &= isCurBold;
                    formattingData.isFirstWordAllItalic &= isCurItalic;
                    formattingData.isFirstWordAllUnderline &= isCurUnder;
                    formattingData.isFirstWordAllSuperScript &= isCurSup;
                    formattingData.isFirstWordAllSubScript &= isCurSub;
                }
                else if (firstWordStartIndex == -1 && firstWordEndIndex == -1)
                {
                    formattingData.isFirstWordAllBold = formattingData.isFirstWordAllItalic = formattingData.isFirstWordAllUnderline
                        = formattingData.isFirstWordAllSubScript = formattingData.isFirstWordAllSuperScript = false;
                }
            }

            // For an empty range the styles come from the char before the insertion point, or from
            // the first char at position 0.
            if (replaceRange.Length == 0)
            {
                if(replaceRange.Start == 0)
                {
                    if (segment.FinalView.Length >= 1)
                        changeFormattingDataFormat(segment.FinalView[replaceRange.Start], formattingData);
                    else
                        changeFormattingDataFormat(new FormattedChar( 'X', 0), formattingData);
                }
                else
                    changeFormattingDataFormat(segment.FinalView[replaceRange.Start - 1], formattingData);
            }
            return result;
        }

        /**
         *  Static method that takes a FormattedChar and a FormattingData add updates the FormattingData of a current replace according to the format of char 
         * */
        private static void changeFormattingDataFormat(FormattedChar formattedChar, FormattingData formattingData)
        {
            bool isCurBold = formattedChar.IsFmtBold;
            bool isCurItalic = formattedChar.IsFmtItalic;
            bool isCurUnder = formattedChar.IsFmtUnderline;
            bool isCurSup = formattedChar.IsFmtSuper;
            bool isCurSub = formattedChar.IsFmtSub;

            formattingData.isAllBold &= isCurBold;
            formattingData.isAllItalic &= isCurItalic;
            formattingData.isAllUnderline &= isCurUnder;
            formattingData.isAllSuperScript &= isCurSup;
            formattingData.isAllSubScript &= isCurSub;

            formattingData.isFirstWordAllBold &= isCurBold;
            formattingData.isFirstWordAllItalic &= isCurItalic;
            formattingData.isFirstWordAllUnderline &= isCurUnder;
            formattingData.isFirstWordAllSuperScript &= isCurSup;
            formattingData.isFirstWordAllSubScript &= isCurSub;
        }
        #endregion

        #region Proper Casing
        /// <summary>
        /// Adapts the casing of the replacement to the casing of the replaced range.
        /// </summary>
        /// <returns>Replacement with proper casing if the replaced range has only one type of capitalization (all caps/all lowers)</returns>
        public static string FindProperCasing(Segment seg, string replacement, IntRange replaceRange)
        {
            CapitalizationHelper.Capitalization originalCap = CapitalizationHelper.GetCapitalization(seg, replaceRange);
            CapitalizationHelper.Capitalization replaceCap = CapitalizationHelper.GetCapitalization(replacement);
            // Mixed casing in the original leaves the replacement unchanged; otherwise the
            // replacement is reformatted to the original's casing.
            if(originalCap != CapitalizationHelper.Capitalization.MiXEdCapS && replaceCap != originalCap)
            {
                replacement = CapitalizationHelper.Format(replacement, originalCap);
            }
            
            return replacement;
        }
        #endregion
    }
}
