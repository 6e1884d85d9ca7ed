/*
 * Inserts open and close modern-comment marker elements into one paragraph's trans unit objects,
 * at the character offsets recorded for comments in the current text box.
 * AddCommentRangeMarkersToTransUnit reads all of its input from a ModernCommentRangeOptions and
 * finds the slide's comment file through ModernCommentSlideMappings. It changes the passed object
 * list and relation dictionary in place, then returns them in a
 * ModernCommentRangeProcessingResult. Callers go through a text box's paragraphs in order, passing
 * each returned ProcessedParagraphTextLength into the next call as that paragraph's starting
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Bridarix.Utils;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters
{
    internal static class ModernCommentRangeHelper
    {
        /// <summary>
        /// This method helps to add markers to a trans unit that points out a comment range.
        /// </summary>
        /// <param name="mcro">Options to be used for the processing.</param>
        /// <returns>A processing result with relation data.</returns>
        public static ModernCommentRangeProcessingResult AddCommentRangeMarkersToTransUnit(ModernCommentRangeOptions mcro)
        {
            //Reading parameters from the method signature
            int lastSeenTextBoxIdentifier = mcro.LastSeenTextBoxIdentifier;
            List<ITransUnitObject> transUnitObjects = mcro.TransUnitObjects;
            Dictionary<string, List<string>> relationBetweenTextBoxAndTransUnits = mcro.RelationBetweenTextBoxAndTransUnits;
            int processedParagraphTextLengthLocal = mcro.ProcessedParagraphTextLength;

            //Nothing was commented, no action to do
            if (lastSeenTextBoxIdentifier == -1)
            {
                return new ModernCommentRangeProcessingResult(transUnitObjects,relationBetweenTextBoxAndTransUnits,processedParagraphTextLengthLocal);
            }
            // Only TransUnitText objects that contain text count toward the paragraph length; tags
            // and other objects add nothing.
            int paragraphLength = string.Join("", (from x in transUnitObjects.FindAll(x => x.ContainsText && x is TransUnitText)
                                                   select x as TransUnitText).Select(x=>x.Value)).Length;
            string actualProcessedFileName = Path.GetFileNameWithoutExtension(mcro.ActualProcessedFile);
            // The slide is matched by its file name without extension, and the first matching
            // mapping is used.
            string modernCommentFileName = mcro.ModernCommentSlideMappings.FirstOrDefault(x => x.SlideName == actualProcessedFileName)?.ModernCommentName;
            //There's no comment relationship in the actual context, updating comment context and returning.
            if (modernCommentFileName == null)
            {
                // The offset moves past this paragraph's text plus one more character, the same
                // step taken on every path except the -1 one.
                processedParagraphTextLengthLocal += paragraphLength+1;
                return new ModernCommentRangeProcessingResult(transUnitObjects,relationBetweenTextBoxAndTransUnits,processedParagraphTextLengthLocal);
            }
            // This descending order is not the final order, because the marker list is sorted
            // again after it is built.
            List<ModernCommentInformation> modernCommentInformations = mcro.ModernCommentInformationList.FindAll(x => x.SpMkId == lastSeenTextBoxIdentifier && x.ModernCommentFileName == modernCommentFileName).OrderByDescending(x=>x.TxMkCp).ToList();
            //There's no comment relationship in the actual context, updating comment context and returning.
            if (modernCommentInformations == null || modernCommentInformations.Count==0)
            {
                processedParagraphTextLengthLocal += paragraphLength+1;
                return new ModernCommentRangeProcessingResult(transUnitObjects, relationBetweenTextBoxAndTransUnits, processedParagraphTextLengthLocal);
            }
            //There are comment relationships in the actual context, so we need to find them and assign them
            List<Pair<int, TransUnitElement>> stack = new List<Pair<int, TransUnitElement>>();

            foreach (var comment in modernCommentInformations)
            {
                // Each comment yields two markers that share its CmId: transform o at TxMkCp and
                // transform c at TxMkCp plus TxMkLen.
                TransUnitElement tue = new TransUnitElement("modcmt", null, true, null);
                tue.AddAttribute(new TransUnitAttribute("id", null, comment.CmId));
                tue.AddAttribute(new TransUnitAttribute("transform", null, "o"));
                stack.Add(new Pair<int, TransUnitElement>(comment.TxMkCp, tue));
                TransUnitElement tue2 = new TransUnitElement("modcmt", null, true, null);
                tue2.AddAttribute(new TransUnitAttribute("id", null, comment.CmId));
                tue2.AddAttribute(new TransUnitAttribute("transform", null, "c"));
                stack.Add(new Pair<int, TransUnitElement>(comment.TxMkCp + comment.TxMkLen, tue2));
            }

            int processedParagraphTextLengthLocal2 = processedParagraphTextLengthLocal;
            // Markers are sorted from last position to first and kept only if they fall inside
            // this paragraph, with both ends included. Example: with an offset of 10 and a
            // paragraph length of 8, a comment at 12 with length 4 gives markers at 16 and 12, and
            // both are kept.
            stack = stack.OrderByDescending((Pair<int, TransUnitElement> x) => x.First).ToList()
                .FindAll((Pair<int, TransUnitElement> x) => x.First >= processedParagraphTextLengthLocal2 && x.First <= processedParagraphTextLengthLocal2 + paragraphLength);

            List<TransUnitText> transUnitTexts = (from x in transUnitObjects.FindAll(x => x.ContainsText && x is TransUnitText)
                                                   select x as TransUnitText).ToList();
            if (transUnitTexts.Count != 0)
            {
                // Text elements are walked from the last one backwards. The current element is
                // removed from the object list and later put back, either whole or as its left
                // part, at the remembered index.
                var textElement = transUnitTexts.Last();
                transUnitTexts.Remove(textElement);
                int index = transUnitObjects.IndexOf(textElement);
                transUnitObjects.Remove(textElement);
                for (int i = 0; i < stack.Count;)
                {
                    var currentComment = stack[i];
                    if (currentComment.First >= 0)
                    {
                        // textsLength is the combined length of the texts before the current
                        // element, so the position minus the offset minus textsLength is the
                        // offset inside that element.
                        int textsLength = string.Join("", transUnitTexts.Select(x => x.Value).ToList()).Length;

                        // A marker goes into the current element when it lies past that element's
                        // start or when no earlier text remains. A marker exactly at the element's
                        // start moves on to the previous element and splits it at its end.
                        // Continuing the example with texts abc and defgh: marker 16 gives local
                        // offset 6, which is past 3, so defgh splits into def and gh.
                        if ((currentComment.First - processedParagraphTextLengthLocal) > (textsLength) || textsLength == 0)
                        {
                            List<ITransUnitObject> split2 = textElement.SplitAtPosition(currentComment.First - processedParagraphTextLengthLocal - textsLength);
                            // The right part is inserted first and the marker in front of it, so
                            // the marker sits between the two parts. Working in descending order
                            // keeps earlier indexes valid. The example ends as ab, open, c, def,
                            // close, gh.
                            transUnitObjects.Insert(index, split2[1]);
                            transUnitObjects.Insert(index, currentComment.Second);
                            textElement = split2[0] as TransUnitText;
                            i++;
                        }
                        else
                        {
                            // This branch does not advance i, so the same marker is tried again
                            // against the previous text element.
                            transUnitObjects.Insert(index, textElement);
                            textElement = transUnitTexts.Last();
                            transUnitTexts.Remove(textElement);
                            index = transUnitObjects.IndexOf(textElement);
                            transUnitObjects.Remove(textElement);
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
                // The remaining unsplit text element is put back at its index.
                transUnitObjects.Insert(index, textElement);
            }
            // The text box key is created on first use, and mcro.ID is appended to its list on
            // each call that reaches this point.
            if (!relationBetweenTextBoxAndTransUnits.ContainsKey(lastSeenTextBoxIdentifier.ToString()))
            {
                relationBetweenTextBoxAndTransUnits.Add(lastSeenTextBoxIdentifier.ToString(), new List<string>());
            }
            relationBetweenTextBoxAndTransUnits[lastSeenTextBoxIdentifier.ToString()].Add(mcro.ID.ToString());

            processedParagraphTextLengthLocal += paragraphLength+1;
            return new ModernCommentRangeProcessingResult(transUnitObjects, relationBetweenTextBoxAndTransUnits, processedParagraphTextLengthLocal);
        }
    }
}
