/*
 * Strips the spaces that source and target share at the start and end of the unsegmented tail of a
 * translatable section, and keeps them so they can be written to the section's metadata. The tail
 * begins one past the last source or target segment end point, and that point is fixed when the
 * handler is built. CountAndRemoveStartingAndEndingSpaces counts the matching spaces, copies the
 * source characters into a SectionText and deletes them from both texts. SetWhiteSpaceForMeta then
 * passes the kept runs and their lengths to a SectionMeta, so it must run afterwards to get
 * anything but empty runs.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Linq;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public class SDLXLIFFWhiteSpaceImportHandler
    {
        private TranslatableSection section;

        private SectionText endingWS;
        private SectionText startingWS;
        /// <summary>
        /// Index where the tail starts: 0 with no segment end points, otherwise the last end point
        /// + 1, so end points 3 and 9 give 10. It is not updated after removal, which only deletes
        /// at or after it.
        /// </summary>
        private int sourceSegStartPoint;
        private int targetSegStartPoint;

        public int StartingWSLength
        {
            get { return startingWS.Length; }
        }

        public SDLXLIFFWhiteSpaceImportHandler(TranslatableSection section)
        {
            this.section = section;
            startingWS = new SectionText();
            endingWS = new SectionText();
            sourceSegStartPoint = section.SourceSegEndPoints.Count == 0 ?
                0 : section.SourceSegEndPoints.Last() + 1;
            targetSegStartPoint = section.TargetSegEndPoints.Count == 0 ?
                0 : section.TargetSegEndPoints.Last() + 1;
        }

        public void CountAndRemoveStartingAndEndingSpaces(ReviewImportHandler reviewImportHandler)
        {
            // Trailing spaces go first because deleting from the end leaves earlier indices
            // unchanged, so the leading pass checks review elements at the positions they had
            // before. The leading pass also sees the shortened text, so an all-space tail is not
            // counted twice: a source tail of three spaces with an empty target loses all three as
            // ending whitespace, and the starting count is then 0.
            endingWS = countAndRemoveStartingOrEndingSpaces(reviewImportHandler, false);
            startingWS = countAndRemoveStartingOrEndingSpaces(reviewImportHandler);
        }

        private SectionText countAndRemoveStartingOrEndingSpaces(ReviewImportHandler reviewImportHandler, bool isStart = true)
        {
            SectionText textToModify = new SectionText();

            int commonSpacesCount = countSpacesAtStartOrEnd(isStart, sourceSegStartPoint, targetSegStartPoint, reviewImportHandler);

            if (commonSpacesCount != 0)
            {
                for (int i = 0; i < commonSpacesCount; i++)
                {
                    // Copies source characters, not target ones; on the ending side they are taken
                    // from the last character inward.
                    textToModify.Chars.Add(section.Source.Chars[isStart ? i + sourceSegStartPoint : section.Source.Length - 1 - i]);
                }

                removeStartingOrEndingSpaces(section.Source, commonSpacesCount, isStart, sourceSegStartPoint);
                removeStartingOrEndingSpaces(section.Target, commonSpacesCount, isStart, targetSegStartPoint);
            }

            return textToModify;
        }

        private int countSpacesAtStartOrEnd(bool start, int sourceSegStartPoint, int targetSegStartPoint, ReviewImportHandler reviewImportHandler)
        {
            int commonSpacesCount = 0;

            // With no target text only source spaces (char 32) are counted, and formatting and
            // review elements are not checked.
            if (section.Target.Length == 0)
            {
                for (int i = 0; i < section.Source.Length - sourceSegStartPoint; i++)
                {
                    SectionChar sectionChar = section.Source.Chars[start ? i + sourceSegStartPoint : section.Source.Length - 1 - i];

                    if (sectionChar.Char != 32)
                        break;

                    commonSpacesCount++;
                }
            }
            else
            {
                // Bounded by the shorter remaining tail. A position counts only if both characters
                // are spaces with equal bold, italic, sub, super and underline flags and neither
                // lies inside a review element, and the first failure ends the run. Example on the
                // ending side: source tail "ab  " and target "x y " give a match at i=0, then
                // target 'y' breaks at i=1, so the count is 1.
                for (int i = 0; i < Math.Min(section.Source.Length - sourceSegStartPoint, section.Target.Length - targetSegStartPoint); i++)
                {
                    SectionChar sourceChar = section.Source.Chars[start ? i + sourceSegStartPoint : section.Source.Length - 1 - i];
                    SectionChar targetChar = section.Target.Chars[start ? i + targetSegStartPoint : section.Target.Length - 1 - i];

                    if (sourceChar.Char != 32)
                        break;

                    if (targetChar.Char != 32 || sourceChar.FmtBold != targetChar.FmtBold ||
                        sourceChar.FmtItalic != targetChar.FmtItalic || sourceChar.FmtSub != targetChar.FmtSub ||
                        sourceChar.FmtSuper != targetChar.FmtSuper ||
                        sourceChar.FmtUnderline != targetChar.FmtUnderline)
                        break;

                    if (reviewImportHandler.IsContainedByAnyReviewElement(start ? i + sourceSegStartPoint : section.Source.Length - 1 - i, true))
                        break;
                    if (reviewImportHandler.IsContainedByAnyReviewElement(start ? i + targetSegStartPoint : section.Target.Length - 1 - i, false))
                        break;

                    commonSpacesCount++;
                }
            }

            return commonSpacesCount;
        }

        private void removeStartingOrEndingSpaces(SectionText text, int commonSpacesCount, bool start, int segStartPoint)
        {
            // At the start, repeated RemoveAt(segStartPoint) deletes consecutive characters
            // because each removal shifts the next one into that index. An empty text, such as a
            // missing target, is left as it is.
            if (start && text.Length != 0)
            {
                for (int i = 0; i < commonSpacesCount; i++)
                {
                    text.Chars.RemoveAt(segStartPoint);
                }
            }
            else if (text.Length != 0)
            {
                for (int i = 0; i < commonSpacesCount; i++)
                {
                    text.Chars.RemoveAt(text.Length - 1);
                }
            }
        }

        /// <summary>
        /// Must follow CountAndRemoveStartingAndEndingSpaces; otherwise the empty runs created in
        /// the constructor are stored with count 0.
        /// </summary>
        public void SetWhiteSpaceForMeta(SectionMeta meta)
        {
            meta.StartingWs = startingWS;
            meta.StartingWsCount = startingWS.Length;

            meta.EndingWs = endingWS;
            meta.EndingWsCount = endingWS.Length;
        }
    }

}
