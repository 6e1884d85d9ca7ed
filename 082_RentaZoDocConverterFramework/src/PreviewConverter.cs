/*
 * Generates and renumbers the HTML preview files in which document labels appear as spans carrying
 * a data-labIdx attribute and the text LAB plus the label number. ConvertPreviewFiles streams each
 * existing .htmlp preview, and any .html file with the same base name, through RentaZoXmlReader
 * into a temporary file, replacing each label span with one using the label number of the other
 * scheme. It keeps the stored ITag conversion table in step with those numbers.
 * Convert2HtmlpFromHTML and Convert2Htmlp build a fresh preview by turning label markers in text
 * into label spans and dropping or cleaning tags and attributes according to the source format. In
 * the Convert2Htmlp path, one HtmlpStack instance carries the context between tokens: script, svg,
 * joinable span, hidden span and sheet visibility state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Stateless helper; every method works on its own readers, writers and HtmlpStack, so calls on
    /// different files do not share state.
    /// </summary>
    public static class PreviewConverter
    {
        /// <summary>
        /// Selects which side of the LabelTransformationDictionary the label lookups read from; the
        /// numeric values are set explicitly.
        /// </summary>
        public enum ConversionDirection
        {
            v5tov6 = 0,
            v6tov5 = 1,
        }

        /// <summary>
        /// If previewDirectory contains preview files, we must convert them, since label numbering changed between 5.2 and 6.0.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static void ConvertPreviewFiles(
            string previewDirectory, 
            LabelTransformationDictionary labelTransformationDictionary, 
            ConversionDirection direction = ConversionDirection.v5tov6,
            int labelDifference = 0)
        {
            // A missing preview directory means there is nothing to convert, so it is not an
            // error.
            if (!Directory.Exists(previewDirectory))
            {
                return;
            }
            // Only top-level .htmlp files drive the loop; a companion .html file is handled only
            // when an .htmlp with the same base name exists.
            string[] previewFiles = Directory.GetFiles(previewDirectory,
                                                       "*.htmlp",
                                                       SearchOption.TopDirectoryOnly);
            foreach (string previewFile in previewFiles)
            {
                // Snapshot of the conversion table before this file is transformed, because
                // transformPreviewFile may save a changed table to the same directory.
                List<ITagPreviewInfo> originalTable = MemoQITagReplacementHelper.LoadITagConversionTable(previewDirectory);
                transformPreviewFile(labelTransformationDictionary, previewDirectory, previewFile, direction, labelDifference);

                // For "a/doc.htmlp" this gives "a/doc.html", the companion file that holds the
                // same labels.
                string html = Path.ChangeExtension(previewFile, ".html");
                if (File.Exists(html))
                {
                    // The table saved by the .htmlp pass is kept aside and the pre-conversion
                    // table is restored, so the .html pass looks up the same original tag keys;
                    // the converted table is then written back, so the stored table ends up as the
                    // .htmlp pass left it.
                    List<ITagPreviewInfo> convertedTable = MemoQITagReplacementHelper.LoadITagConversionTable(previewDirectory);
                    if (originalTable != null)
                        MemoQITagReplacementHelper.SaveITagConversationTable(previewDirectory, originalTable);
                    transformPreviewFile(labelTransformationDictionary, previewDirectory, html, direction, labelDifference);
                    if (convertedTable != null)
                        MemoQITagReplacementHelper.SaveITagConversationTable(previewDirectory, convertedTable);
                }
            }
        }

        private static void transformPreviewFile(LabelTransformationDictionary labelTransformationDictionary, string previewDirectory, string fileName, 
            ConversionDirection direction, int labelDifference)
        {
            // Precondition: a non-zero labelDifference is only accepted with v6tov5, since only
            // that direction applies the offset in getHandledLabels and writeConvertedLabel.
            if (labelDifference != 0 && direction != ConversionDirection.v6tov5)
                throw new Exception("This is case should not happen and it is not handled.");

            // A missing table becomes an empty list, so the label rewriting below still runs and
            // no table entries are changed.
            List<ITagPreviewInfo> iTagPreviewInfos = MemoQITagReplacementHelper.LoadITagConversionTable(previewDirectory) ?? new List<ITagPreviewInfo>();

            bool hasStructTagPreviewInfo = false;
            // Matches structural tag keys such as "<{12} >"; tag keys are only rewritten in
            // writeLabel when at least one entry of this form exists.
            Regex structTagRegex = new Regex(@"\<\{[0-9]+\} \>");
            foreach (ITagPreviewInfo ipi in iTagPreviewInfos)
            {
                if (structTagRegex.IsMatch(ipi.TagKeyValue))
                {
                    hasStructTagPreviewInfo = true;
                    break;
                }
            }

            bool tagPreviewInfosContainChanges = false;
            // Label numbers, in the numbering found in the file, whose spans get a replacement
            // written.
            List<int> handledLabels = getHandledLabels(labelTransformationDictionary, direction, labelDifference);

            // Keep track of the various span tag types we need to convert.
            var spanStrings =
                new List<IPreviewSpanStrings>
                {
                    new PreviewSpanStrings(),
                    new PreviewTspanStrings()
                };

            // When we find segpartID in the source file, set this flag high until the end of the segpartID span.
            int writingOutputSuppressedUntilSegpartIdSpanEnd = 0;

            // Output goes to a temporary file and is copied over the input only after all readers
            // and writers are closed, so the source is never read and written at the same time.
            string tempFile;
            using (TempPathHelper.GetTempFileForScope(out tempFile))
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    using (RentaZoXmlReader xmlr = new RentaZoXmlReader(sr, null, false))
                    {
                        // The output keeps the encoding the reader reports for the source, falling
                        // back to UTF-8.
                        using (StreamWriter sw = new StreamWriter(tempFile, false, sr.CurrentEncoding ?? Encoding.UTF8))
                        {
                            while (!xmlr.EOF)
                            {
                                xmlr.Read();
                                if (xmlr.State == RentaZoXmlReaderStates.Tag)
                                {
                                    RentaZoXmlITag xmlTag = xmlr.Tag;

                                    string tagName = xmlTag.Name.ToLowerInvariant();
                                    // Only span and tspan tags, as listed in spanStrings, are
                                    // examined for label indexes; all other tags fall through to
                                    // the plain write below.
                                    IPreviewSpanStrings spanStrings1 = spanStrings.FirstOrDefault(p => p.SpanTagName == tagName);
                                    if (spanStrings1 != null)
                                    {
                                        bool idAttributeFound = false;
                                        for (int i = 0; i < xmlTag.Attributes.Length; ++i)
                                        {
                                            RentaZoXmlAttr attr = xmlTag.Attributes[i];
                                            // Renaming segpartID to data-labIdx lets older
                                            // previews go through the same label handling as
                                            // current ones.
                                            if (attr.Name == "segpartID")
                                            {
                                                attr.Name = "data-labIdx";
                                            }
                                            if (attr.Name == "data-labIdx")
                                            {
                                                // Each label attribute raises the suppression depth,
                                                // whether or not the label is handled, so the whole
                                                // original span, including its text and its end tag,
                                                // is left out of the output.
                                                int numLabelIndex = getNumLabelIndexForPreviewConversion(attr.Value);
                                                writingOutputSuppressedUntilSegpartIdSpanEnd++;
                                                idAttributeFound = true;
                                                // For a handled label the replacement span is
                                                // written at the position of the original start tag;
                                                // the break stops the scan of further attributes on
                                                // this tag.
                                                if (handledLabels.Contains(numLabelIndex))
                                                {
                                                    bool thisLabelWasIntResulted = writeConvertedLabel(sw, labelTransformationDictionary,
                                                        direction, labelDifference, spanStrings1, iTagPreviewInfos, hasStructTagPreviewInfo, numLabelIndex);
                                                    tagPreviewInfosContainChanges |= thisLabelWasIntResulted;
                                                    break;
                                                }
                                            }
                                        }
                                        // While a label span is being suppressed, nested span and
                                        // tspan tags adjust the depth, so the end tag that closes
                                        // the label span brings it back to zero; the continue
                                        // keeps that end tag out of the output too.
                                        if (!idAttributeFound && writingOutputSuppressedUntilSegpartIdSpanEnd > 0)
                                        { 
                                            if (xmlTag.Type == RentaZoXmlITagType.Start)
                                            {
                                                writingOutputSuppressedUntilSegpartIdSpanEnd++;
                                            }
                                            else if (xmlTag.Type == RentaZoXmlITagType.End)
                                            {
                                                writingOutputSuppressedUntilSegpartIdSpanEnd--;
                                            }

                                            continue;

                                        }
                                    }
                                }
                                // Text, other tags and non-label spans are copied verbatim only
                                // outside a suppressed label span.
                                if (writingOutputSuppressedUntilSegpartIdSpanEnd == 0)
                                {
                                    sw.Write(xmlr.FullValue);
                                }
                            }
                        }
                    }
                }

                File.Copy(tempFile, fileName, true);
            }

            // The table is saved only when writeLabel actually renamed an entry, leaving the file
            // untouched otherwise.
            if (tagPreviewInfosContainChanges)
            {
                MemoQITagReplacementHelper.SaveITagConversationTable(previewDirectory, iTagPreviewInfos);
            }
        }

        /// <summary>
        /// Builds the list of label numbers, in the file's numbering, that transformPreviewFile
        /// should replace. For v5tov6 each new label contributes the first of its old labels. For
        /// v6tov5 each new label key with a non-empty old-label list is used and shifted by
        /// labelDifference, so key 7 with a difference of 2 yields 9. New labels whose old-label
        /// list is empty are left out in both directions.
        /// </summary>
        private static List<int> getHandledLabels(LabelTransformationDictionary labelTransformationDictionary, 
            ConversionDirection direction,
            int labelDifference)
        {
            List<int> handledLabels = new List<int>();
            switch (direction)
            {
                case ConversionDirection.v5tov6:
                    handledLabels.AddRange(labelTransformationDictionary.NewLabelToOldLabels.Keys
                        .Select(key => labelTransformationDictionary.NewLabelToOldLabels[key])
                        .Where(oldLabList => oldLabList.Count != 0)
                        .Select(oldLabList => oldLabList[0])
                    );
                    break;
                case ConversionDirection.v6tov5:
                    handledLabels.AddRange(labelTransformationDictionary.NewLabelToOldLabels.Keys.Where(x => labelTransformationDictionary.NewLabelToOldLabels[x].Count != 0));
                    for (int i = 0; i < handledLabels.Count; i++)
                        handledLabels[i] += labelDifference;
                    break;
                default:
                    // Any enum value other than the two defined directions is rejected.
                    throw new ArgumentOutOfRangeException(nameof(direction));
            }

            return handledLabels;
        }

        /// <summary>
        /// Reads the leading decimal digits of the attribute value as the label number, ignoring
        /// anything after them. For example, "12abc" gives 12 and "007" gives 7. Null, empty and
        /// values that do not start with a digit, such as "x12", give -1, which getHandledLabels
        /// never produces from a v5tov6 list of old labels read from the dictionary.
        /// </summary>
        private static int getNumLabelIndexForPreviewConversion(string PartID)
        {

            if (PartID == null || PartID.Length == 0) return -1;


            int i = 0;
            int tmp = 0;

            try
            {

                while ((i < PartID.Length) && Char.IsDigit(PartID[i]))
                {
                    // Subtracting 0x30, the code of '0', turns each digit character into its value
                    // before it is added to the running number.
                    tmp = tmp * 10 + PartID[i++] - 0x30;
                }
                if (i == 0) return -1;

                return tmp;
            }
            catch { }

            return -1;
        }
        /// <summary>
        /// Writes the label, optionally changing the label number.
        /// </summary>
        /// <param name="sw">The stream to write the label to.</param>
        /// <param name="labelTransformationDictionary">The dictionary for label transformation.</param>
        /// <param name="direction">The direction of the conversion; it decides which side of <paramref name="labelTransformationDictionary"/> is used.</param>
        /// <param name="labelDifference">The difference between the neighbour labels in the new preview. We assume it is constant, and it is not included in the <paramref name="labelTransformationDictionary"/>.</param>
        /// <param name="spanStrings">structure containing the appropriate span strings for the label span.</param>
        /// <param name="iTagPreviewInfos">List of ITag Preview Infos that can be changed in this method.</param>
        /// <param name="hasStructTagPreviewInfo">True if <paramref name="iTagPreviewInfos"/> contains structural tag preview infos.</param>
        /// <param name="label">The original ordinal number of the label.</param>
        /// <returns>True if the label number changed, false otherwise.</returns>
        private static bool writeConvertedLabel(StreamWriter sw, LabelTransformationDictionary labelTransformationDictionary, 
            ConversionDirection direction, int labelDifference, 
            IPreviewSpanStrings spanStrings, List<ITagPreviewInfo> iTagPreviewInfos, bool hasStructTagPreviewInfo, int label)
        {
            switch (direction)
            {
                case ConversionDirection.v5tov6:
                    // One old label maps to exactly one new label, so exactly one span is written.
                    int newLabel = labelTransformationDictionary.GetNewLabel(label);
                    string newLabelString = newLabel.ToString();
                    return writeLabel(sw, spanStrings, iTagPreviewInfos, hasStructTagPreviewInfo, label.ToString(), newLabelString);
                case ConversionDirection.v6tov5:
                    // The offset added in getHandledLabels is removed before the lookup, so label
                    // 9 with a difference of 2 looks up the old labels of new label 7. One span is
                    // written per old label, in sorted order, so a merged label expands back into
                    // several spans.
                    IList<int> oldLabels = labelTransformationDictionary.GetOldLabelsSorted(label- labelDifference);
                    bool thisLabelWasIntResulted = false;
                    foreach (int oldLabel in oldLabels)
                    {
                        bool thisLabelWasIntResulted1 = writeLabel(sw, spanStrings, iTagPreviewInfos, hasStructTagPreviewInfo, label.ToString(), oldLabel.ToString());
                        // The result is true when any of the written labels renamed a table entry.
                        thisLabelWasIntResulted |= thisLabelWasIntResulted1;
                    }
                    return thisLabelWasIntResulted;
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction));
            }
        }

        /// <summary>
        /// Writes one label span with the new number and, when the number changed, renames the
        /// matching structural tag key in the table. With oldLabel "3" and newLabel "5", the span
        /// shows LAB5, and the first entry keyed "&lt;{3} &gt;" is replaced by one keyed "&lt;{5}
        /// &gt;" with the same HTML value. Only the first match is renamed; the return value is
        /// true only when a rename happened.
        /// </summary>
        private static bool writeLabel(StreamWriter sw,
            IPreviewSpanStrings spanStrings,
            List<ITagPreviewInfo> iTagPreviewInfos,
            bool hasStructTagPreviewInfo,
            string oldLabel,
            string newLabel)
        {
            sw.Write(spanStrings.SegIndexSpanOpenWithLabIdxAndQuote + newLabel + "\">LAB" + newLabel + spanStrings.SegIndexSpanEnd);
            // An unchanged number, or a table without structural tag keys, leaves nothing to
            // rename.
            if (oldLabel == newLabel || !hasStructTagPreviewInfo)
            {
                return false;
            }

            for (int i = 0; i < iTagPreviewInfos.Count; ++i)
            {
                string tagKeyValue = "<{" + oldLabel + "} >";
                if (iTagPreviewInfos[i].TagKeyValue == tagKeyValue)
                {
                    // ITagPreviewInfo entries are replaced rather than edited, and the list slot
                    // is overwritten in place, so the caller's list carries the change.
                    iTagPreviewInfos[i] = new ITagPreviewInfo("<{" + newLabel + "} >", iTagPreviewInfos[i].HtmlValue);
                    return true;
                }
            }
            return false;
        }

        // SIDE EFFECT: maxProgressForThisStep
        public static void Convert2HtmlpFromHTML(string srcFilename, string destFilename, IProgressContext progressListener, int maxProgressForThisStep, bool bodyTagFound, bool keepTargetBlankAttributes = false)
        {
            bool writtenContent = false;
            HtmlpStack htmlPstack = new HtmlpStack();
            using (StreamWriter sw = new StreamWriter(destFilename, false, Encoding.UTF8))
            using (var sr = new StreamReader(srcFilename, Encoding.UTF8))
            using (RentaZoXmlReader xmlr = new RentaZoXmlReader(sr, null, false))
            {
                if(bodyTagFound==false) 
                sw.Write("<body>");
                while (!xmlr.EOF)
                {
                    xmlr.Read();
                    bool written = false;
                    string rest = xmlr.FullValue;
                    if (xmlr.State == RentaZoXmlReaderStates.Text)
                    {
                        // Script contents are omitted from the preview, while the script tag
                        // itself is still written by the tag branch.
                        if (htmlPstack.InsideScriptTag)
                            continue;
                        string patternS = @"#([0-9]+)#";
                        while (rest.Length > 0)
                        {
                            // For the text "ab#12#cd", "ab" is written, then the span for label
                            // 12, and the loop goes on with "cd"; when no further marker is found,
                            // the remainder is written after the loop.
                            var m = Regex.Match(rest, patternS);
                            if (!m.Success)
                                break;
                            int idx = m.Index;

                            if (idx > 0)
                                sw.Write(rest.Substring(0, idx));
                            var labNumber = m.Groups[1].Value;
                            sw.Write("<span data-labIdx=\"" + labNumber + "\">LAB" + labNumber + "</span>");
                            idx += m.Length;
                            rest = rest.Substring(idx);
                            // Progress is raised by one only when a text token ends right after a
                            // marker, and never beyond maxProgressForThisStep.
                            if (rest.Length == 0)
                            {
                                written = true;
                                if (progressListener.CurrentProgress < maxProgressForThisStep)
                                    progressListener.CurrentProgress++;
                            }
                        }
                        if (!written)
                        {
                            sw.Write(rest);
                        }
                    }
                    else if (xmlr.State == RentaZoXmlReaderStates.Tag)
                    {
                        // Written once, just before the first tag, so the instruction comes before
                        // the document markup but after any leading text and the optional
                        // "<body>".
                        if (writtenContent == false )
                        {
                            sw.WriteLine("<?mmqpreviewsetting allowexternalcontentload?>");
                            writtenContent = true;
                        }
                        RentaZoXmlITag xmlTag = xmlr.Tag;
                        if (xmlTag.Name.ToLowerInvariant() == "script")
                        {
                            htmlPstack.ScriptTag(xmlTag.Type);
                        }
                        else if (htmlPstack.InsideScriptTag)
                        {
                            continue;
                        }
                        // These attributes are stripped from every tag; target="_blank" alone
                        // survives when keepTargetBlankAttributes is set, as removeSomeAttributes
                        // checks.
                        string[] tagAttributesToRemove = new string[] { "target", "title", "alt", "label", "summary", "abbr", "value", "standby", "onmouseover", "onmouseout" };
                        writeTagWithoutSomeAttributes(sw, xmlr, xmlTag, tagAttributesToRemove, null, CharacterBasedConverterBase.SourceType.Html, keepTargetBlankAttributes);
                    }
                    else
                    {
                        sw.Write(rest);
                    }
                }
            }
        }

        // SIDE EFFECT: maxProgressForThisStep
        public static void Convert2Htmlp(string srcFilename, string destFilename, Encoding encoding, CharacterBasedConverterBase.SourceType sourcetype, 
            string fileSubDirname, IProgressContext progressListener, int maxProgressForThisStep, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            HtmlpStack htmlPstack = new HtmlpStack();

            using (StreamWriter sw = new StreamWriter(destFilename, false, Encoding.UTF8))
            using (var sr = encoding != null ? new StreamReader(srcFilename, encoding) : new StreamReader(srcFilename))
            using (RentaZoXmlReader xmlr = new RentaZoXmlReader(sr, null, false))
            {
                while (!xmlr.EOF)
                {
                    xmlr.Read();
                    bool written = false;
                    string rest = xmlr.FullValue;

                    if (xmlr.State == RentaZoXmlReaderStates.Text)
                    {
                        // Text in scripts and in hidden spans never reaches the preview.
                        if (htmlPstack.InsideScriptTag || htmlPstack.InsideRemovableSpanTag)
                        {
                            continue;
                        }

                        // Will bring some limited support for ppt featuring splitted labels in graphical objects.
                        string labelPrefix = null;
                        string labelPostfix = string.Empty;
                        // Office Open XML sources mark labels as "#MQprvl#N#"; all other source
                        // types use an "L" followed by digits, with no closing mark.
                        if (sourcetype == CharacterBasedConverterBase.SourceType.Pptx || sourcetype == CharacterBasedConverterBase.SourceType.Docx || 
                            sourcetype == CharacterBasedConverterBase.SourceType.Xlsx)
                        {
                            labelPrefix = "#MQprvl#";
                            labelPostfix = "#";
                        }
                        else
                        {
                            labelPrefix = "L";
                        }

                        while (rest.Length > 0)
                        {
                            int idx = 0;
                            StringBuilder labNumber = new StringBuilder();
                            idx = rest.IndexOf(labelPrefix);
                            // With no marker left, the text is handed to the format handler below,
                            // unless PowerPoint span joining is active inside a span or link,
                            // where even plain text must go through writeLabelReplacement to be
                            // gathered as a label part.
                            if (idx <= -1 && !(htmlPstack.MayJoinPptxSpans && htmlPstack.InsidePptxSpanOrLinkTag))
                            {
                                break;
                            }

                            // Returns how many characters of rest were consumed, which is always
                            // at least one for non-empty text, so this loop keeps making progress.
                            idx = writeLabelReplacement(sw, rest, labelPrefix, labelPostfix, labNumber, idx, htmlPstack, iTagPreviewInfos);

                            rest = rest.Substring(idx);
                            if (rest.Length == 0)
                            {
                                written = true;
                                if (progressListener.CurrentProgress < maxProgressForThisStep)
                                    progressListener.CurrentProgress++;
                            }
                        }
                        // A text token that was consumed completely has already been written or
                        // buffered, so the format handler must not write it again.
                        if (written)
                        {
                            continue;
                        }
                    }
                    else if (xmlr.State == RentaZoXmlReaderStates.Tag)
                    {
                        RentaZoXmlITag xmlTag = xmlr.Tag;
                        if (xmlTag.Name.ToLowerInvariant() == "span")
                        {
                            // PPTX labels can have been appear as a number of permanent spans. In this conversion those spans will be removed after
                            // greater number of text is detected.
                            if (xmlTag.Attributes.Count(a => a.Name.ToLowerInvariant() == "style" && a.Value.Contains("display:none")) > 0 || 
                                (htmlPstack.InsideRemovableSpanTag && xmlTag.Type == RentaZoXmlITagType.End))
                            {
                                htmlPstack.RemovableSpanTag(xmlTag.Type);
                                continue;
                            }
                        }
                    }
                    // Tokens inside a hidden span are skipped; the end tag that closes it was
                    // already handled by RemovableSpanTag above.
                    if (!htmlPstack.InsideRemovableSpanTag)
                    {
                        var handleOpenXmlContentResult = handleOpenXmlContent(sw, xmlr, htmlPstack, rest, sourcetype, fileSubDirname, iTagPreviewInfos);
                        // A false result means an Excel sheet is hidden, and the rest of the
                        // source is not converted.
                        if (!handleOpenXmlContentResult)
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches one token to the handler for the source format, returning false only when the
        /// Excel handler asks to stop. Html and any other source type not listed throw, so
        /// Convert2Htmlp supports only PowerPoint, Excel, Word and RTF sources.
        /// </summary>
        private static bool handleOpenXmlContent(StreamWriter sw, RentaZoXmlReader xmlr, HtmlpStack stack, 
            string fullValue, CharacterBasedConverterBase.SourceType sourceType, string fileSubDirname, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            if (sourceType == CharacterBasedConverterBase.SourceType.Ppt || sourceType == CharacterBasedConverterBase.SourceType.Pptx)
            {
                handlePptOrPptxContent(sw, xmlr, stack, fullValue, sourceType, fileSubDirname, iTagPreviewInfos);
            }
            else if (sourceType == CharacterBasedConverterBase.SourceType.Xls || sourceType == CharacterBasedConverterBase.SourceType.Xlsx)
            {
                var handleXlsOrXlsxContentResult = handleXlsOrXlsxContent(sw, xmlr, stack, fullValue, sourceType, fileSubDirname);
                if (!handleXlsOrXlsxContentResult)
                    return false;
            }
            else if (sourceType == CharacterBasedConverterBase.SourceType.Rtf || sourceType == CharacterBasedConverterBase.SourceType.Docx)
            {
                handleRtfOrDocxContent(sw, xmlr, fullValue, sourceType, fileSubDirname);
            }
            else
            {
                throw new Exception("Preview creation: unhandled source type");
            }

            return true;
        }

        /// <summary>
        /// Writes one PowerPoint token, joining neighbouring span, tspan and a elements so that a
        /// label marker split across several spans can be rebuilt. While joining is allowed, span
        /// and link tags and whitespace between them are buffered in the stack, and text inside
        /// them is offered as label part. Any other tag, non-whitespace text outside a span, or a
        /// non-text token ends the joining, which writes the buffered content through
        /// endPptxSpanJoining before the current token.
        /// </summary>
        private static void handlePptOrPptxContent(StreamWriter sw, RentaZoXmlReader xmlr, HtmlpStack stack, string fullValue,
            CharacterBasedConverterBase.SourceType sourceType, string fileSubDirname, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
           
            if (xmlr.State == RentaZoXmlReaderStates.Tag)
            {
                RentaZoXmlITag xmlTag = xmlr.Tag;
                if (xmlTag.Name.ToLowerInvariant() == "script")
                {
                    stack.ScriptTag(xmlTag.Type);
                }
                else if (stack.InsideScriptTag)
                {
                    return;
                }
                else if (xmlTag.Name.ToLowerInvariant() == "svg")
                {
                    stack.PptxSvgTag(xmlTag.Type);
                }
                else if (xmlTag.Name.ToLowerInvariant() == "span" || xmlTag.Name.ToLowerInvariant() == "tspan" || xmlTag.Name.ToLowerInvariant() == "a")
                {
                    if (xmlTag.Name.ToLowerInvariant() == "a")
                    {
                        stack.PptxLinkTag(xmlTag.Type);
                    }
                    else
                    {
                        stack.PptxSpanTag(xmlTag.Type);
                    }
                    if (xmlTag.Type == RentaZoXmlITagType.End)
                    {
                        // End tags are cleaned and stored as a span block, so they are emitted in
                        // order with the joined text rather than written directly.
                        string content = createOpenXmlContent(xmlTag.ToString(), null, sourceType);
                        stack.AddPptxSpanBlock(content);
                        return;
                    }
                    else if (stack.MayJoinPptxSpans)
                    {
                        stack.AddPptxSpanContent(fullValue);
                        return;
                    }
                }
                else if (stack.MayJoinPptxSpans)
                {
                    endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                }  
                // The main-file link and the description meta tag are dropped from the preview.
                if (xmlTag.Name.ToLowerInvariant() == "link" && xmlTag.Attributes.Count(a => a.Name == "id" && a.Value == "Main-File") > 0 ||
                    xmlTag.Name.ToLowerInvariant() == "meta" && xmlTag.Attributes.Count(a => a.Name == "name" && a.Value == "Description") > 0)
                {
                    return;
                }

                string[] tagAttributesToRemove = new string[] { "onresize", "onload", "onmouseover", "onmouseout" };
                writeTagWithoutSomeAttributes(sw, xmlr, xmlTag, tagAttributesToRemove, fileSubDirname, sourceType);
            }
            else
            {
                if (stack.InsideScriptTag)
                {
                    return;
                }

                if (xmlr.State == RentaZoXmlReaderStates.Text)
                {
                    if (stack.MayJoinPptxSpans)
                    {
                        // If we can join spans of labels, the tags  with label text (they look like) e.g.
                        // <span data-labindex="130">LAB130</span> 
                        // and if between them we have text, other tags or empty text we want to join it.

                        if (stack.InsidePptxSpanOrLinkTag)
                        {
                            // Text that the stack takes as part of a label is held back; if it is
                            // refused, the buffered spans are written first and the text is then
                            // written normally below.
                            bool labelPartAdded = stack.TryAddPptxLabelPart(fullValue);
                            if (labelPartAdded)
                            {
                                return;
                            }

                            endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                        }
                        else
                        {
                            // Whitespace between joinable spans does not break a label apart, but
                            // visible text does.
                            bool isNonWhiteSpaceText = fullValue.Any(c => !CharType.IsWhiteSpace(c));
                            if (isNonWhiteSpaceText)
                            {
                                endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                            }
                            else
                            {
                                stack.AddPptxSpanContent(fullValue);
                                return;
                            }
                        }
                    }
                    else if (stack.InsidePptxSpanOrLinkTag)
                    {
                        // Without joining, text inside a span or link is still given to the stack
                        // and is never written here.
                        stack.TryAddPptxLabelPart(fullValue);
                        return;
                    }
                }
                else
                {
                    if (stack.MayJoinPptxSpans)
                        endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                }

                // Text and other tokens reach the output only after the PowerPoint cleanup, which
                // also removes hidden visibility styles and folds CRLF to spaces.
                sw.Write(replaceSomePPTXContent(fullValue));
            }
        }

        /// <summary>
        /// Writes one Excel token with its attributes and file paths cleaned. The x:Visible element
        /// is given to the stack rather than written, and its text decides the outcome. SheetHidden
        /// or SheetVeryHidden returns false, which makes Convert2Htmlp stop; any other value writes
        /// the inline tag the stack kept, if any.
        /// </summary>
        private static bool handleXlsOrXlsxContent(StreamWriter sw, RentaZoXmlReader xmlr, HtmlpStack stack, string fullValue,
            CharacterBasedConverterBase.SourceType sourceType, string fileSubDirname)
        {
            if (xmlr.State == RentaZoXmlReaderStates.Tag)
            {
                RentaZoXmlITag tag = xmlr.Tag;
                if (tag.Name.ToLowerInvariant() == "script")
                {
                    stack.ScriptTag(tag.Type);
                }
                else if (stack.InsideScriptTag)
                {
                    return true;
                }

                // The name comparison is case-sensitive, unlike the lower-cased checks used for
                // script and span.
                if (tag.Name == "x:Visible") // The whole tag: <x:Visible>SheetVisible</x:Visible> or <x:Visible>SheetHidden</x:Visible>
                {
                    stack.XlsxVisibleTag(tag);
                }
                else
                {
                    string[] tagAttributesToRemove = new string[] { "o:gfxdata", "onmouseover", "onmouseout" };
                    writeTagWithoutSomeAttributes(sw, xmlr, tag, tagAttributesToRemove, fileSubDirname, sourceType);
                }
            }
            else // Text content
            {
                if (stack.InsideScriptTag)
                {
                    return true;
                }

                if (stack.InsideXlsxVisibleTag)
                {
                    if (fullValue == "SheetHidden" || fullValue == "SheetVeryHidden")
                    {
                        return false;
                    }

                    if (stack.XlsxVisibleInlineTag != null)
                    {
                        stack.XlsxVisibleInlineTag.WriteToStream(sw);
                    }
                }
                else
                {
                    sw.Write(replaceSomeXLSXContent(fullValue, fileSubDirname));
                }
            }

            return true;
        }
        /// <summary>
        /// Writes one Word or RTF token. Footnote reference tags also lose their class attribute.
        /// Processing instructions and conditional ignore tokens are dropped, and all other text is
        /// written unchanged.
        /// </summary>
        private static void handleRtfOrDocxContent(StreamWriter sw, RentaZoXmlReader xmlr, string fullValue, CharacterBasedConverterBase.SourceType sourceType, string fileSubDirname)
        {
            if (xmlr.State == RentaZoXmlReaderStates.Tag)
            {
                RentaZoXmlITag tag = xmlr.Tag;
                string[] tagAttributesToRemove = new string[] { "onmouseover", "onmouseout" };
                if (tag.Attributes.Count(a => a.Name == "class" && a.Value == "MsoFootnoteReference") > 0)
                {
                    tagAttributesToRemove = new string[] { "class", "onmouseover", "onmouseout" };
                }

                writeTagWithoutSomeAttributes(sw, xmlr, tag, tagAttributesToRemove, fileSubDirname, sourceType);
            }
            else
            {
                if (xmlr.State != RentaZoXmlReaderStates.ProcessingInstruction && xmlr.State != RentaZoXmlReaderStates.ConditionalIgnore)
                {
                    sw.Write(fullValue);
                }
            }
        }

        /// <summary>
        /// Consumes the start of fullValue up to and including at most one label marker and returns
        /// the number of characters consumed. With prefix "#MQprvl#" and postfix "#", the text
        /// "#MQprvl#42#tail" writes the span for label 42 and returns 11, leaving "tail" to the
        /// caller. With prefix "L", "L7 x" returns 2. Text before the marker, and a prefix with no
        /// digits after it, are given to the stack as label parts. labNumber is a caller-owned
        /// buffer, cleared before each return that follows collected digits.
        /// </summary>
        private static int writeLabelReplacement(StreamWriter sw, string fullValue, string labelPrefix, string labelPostfix, StringBuilder labNumber, int idx, HtmlpStack stack, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            if (fullValue.All(c => CharType.IsWhiteSpace(c)))
            {
                // We don't write it until we see what the next token is.
                return fullValue.Length;
            }
            else
            {
                // An idx of -1 means the caller found no marker and is calling only because span
                // joining is active.
                if (idx == -1)
                {
                    stack.TryAddPptxLabelPart(fullValue);
                    return fullValue.Length;
                }
                else if (idx > 0)
                {
                    stack.TryAddPptxLabelPart(fullValue.Substring(0, idx));
                    return idx;
                }

                idx += labelPrefix.Length;
                while (idx < fullValue.Length && Char.IsDigit(fullValue[idx]))
                {
                    labNumber.Append(fullValue[idx++]);
                }

                // A prefix with no digits, such as the "L" in "Level", is not a label; only the
                // prefix is consumed, and the scan continues after it.
                if (labNumber.Length == 0)
                {
                    stack.TryAddPptxLabelPart(fullValue.Substring(0, idx));
                    return idx;
                }
                else
                {
                    if (!String.IsNullOrEmpty(labelPostfix))
                    {
                        // A number without the closing "#" is not treated as a label. The prefix
                        // and digits are stored as a part and count as consumed.
                        if (!fullValue.Substring(idx).StartsWith(labelPostfix))
                        {
                            stack.TryAddPptxLabelPart(fullValue.Substring(0, idx));
                            labNumber.Length = 0;
                            return idx;
                        }
                        else
                        {
                            idx += labelPostfix.Length;
                        }
                    }
                }

                // Before the label span is written, any buffered spans are written first so the
                // output keeps the source order. If text follows the marker, an empty span block
                // is then added for the stack.
                endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                if (idx < fullValue.Length)
                    stack.AddPptxSpanBlock(string.Empty);

                string labNumberstr = labNumber.ToString();

                // Labels inside SVG graphics are written as tspan elements and registered as
                // structural tags, so later conversions can match them as "{N}" keys.
                if (stack.InsidePptxSvgTag)
                {
                    sw.Write("<tspan data-labIdx=\"" + labNumberstr + "\">LAB" + labNumberstr + "</tspan>");
                    updateStructuralTagPreviewInfo(labNumberstr, idx, iTagPreviewInfos);
                }
                else
                {
                    sw.Write("<span data-labIdx=\"" + labNumberstr + "\">LAB" + labNumberstr + "</span>");
                }

                labNumber.Length = 0;
                return idx;
            }
        }

        /// <summary>
        /// Adds or replaces the structural tag preview entry for one label, keyed by the label in
        /// braces, so label "42" gives the key "{42}" with the HTML value "&lt;tspan&gt;". Callers
        /// pass only digit strings, as collected in writeLabelReplacement. A null dictionary is
        /// allowed and skips the update.
        /// </summary>
        private static void updateStructuralTagPreviewInfo(string label, int labIdx, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            string tagKeyValue = string.Format("{{{0}}}", label);
            ExITag tag = new ExITag();
            tag.Name = tagKeyValue;
            ExITagPreviewInfo itpi = new ExITagPreviewInfo(tag, false, Int32.Parse(label));
            itpi.HTMLValue = "<tspan>";

            if (iTagPreviewInfos != null)
                iTagPreviewInfos[tagKeyValue] = itpi;
        }

        private static string replaceSomeOpenXmlContent(string s)
        {
            // Replacing all occurrences of "ł" character to "" because in the PPT(X) files the characters which are not available in the font are converted in a wrong manner so we have to replace them.
            s = s.Replace("&#322;", "");
            // Replacing all occurrences of " ³ " character to "" because in the PPT(X) files the characters which are not available in the font are converted in a wrong manner so we have to replace them.
            s = s.Replace("&sup3;", "");
            // The superscript three can also appear as a literal character rather than as an
            // entity, so both forms are removed.
            s = s.Replace('\x00B3'.ToString(), "");
            // U+FFFD is the replacement character decoders emit for bytes they cannot map; it is
            // removed as well.
            s = s.Replace("\uFFFD", "");
            return s;
        }

        /// <summary>
        /// PowerPoint cleanup runs the shared Open XML removals first, then removes the slide
        /// redirect script call, turns CRLF pairs into single spaces, and deletes hidden visibility
        /// declarations in both spacing variants so that such elements are shown in the preview.
        /// </summary>
        private static string replaceSomePPTXContent(string s)
        {
            s = replaceSomeOpenXmlContent(s);
            s = s.Replace("Redirect( \"PPTSld\" );", "");
            s = s.Replace("\r\n", " ");
            s = s.Replace("visibility: hidden", "");
            s = s.Replace("visibility:hidden", "");
            return s;
        }

        /// <summary>
        /// Excel cleanup runs the shared removals and then deletes every occurrence of the
        /// supporting files subdirectory name. When the name is null or empty, nothing further is
        /// removed.
        /// </summary>
        private static string replaceSomeXLSXContent(string s, string fileSubDirname)
        {
            s = replaceSomeOpenXmlContent(s);

            if (fileSubDirname?.Length > 0)
            {
                s = s.Replace(fileSubDirname, "");
            }

            return s;
        }

        /// <summary>
        /// Writes out what the stack gathered while joining PowerPoint spans. Each "#MQprvl#"
        /// marker in the joined label text is replaced by writeLabelReplacement, and
        /// EndPptxSpanJoining is called after each step to end any joining that the replacement
        /// started; its return value is not used. Text after the last marker is not written by the
        /// loop. The cleaned parts of the last block are then written in order.
        /// </summary>
        private static void endPptxSpanJoining(HtmlpStack htmlPstack, StreamWriter sw, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            JoinedPptxSpans joinedSpans = htmlPstack.EndPptxSpanJoining();
            if (joinedSpans != null)
            {
                string textPartToSearch = joinedSpans.LabelText;
                int idx = 0;
                StringBuilder labNumber = new StringBuilder();
                while ((idx = textPartToSearch.IndexOf("#MQprvl#")) > -1)
                {
                    idx = writeLabelReplacement(sw, textPartToSearch, "#MQprvl#", "#", labNumber, idx, htmlPstack, iTagPreviewInfos);
                    htmlPstack.EndPptxSpanJoining();
                    // Each pass drops the consumed characters, so the search resumes after the
                    // previous marker; every call consumes at least one character, which ends the
                    // loop.
                    textPartToSearch = textPartToSearch.Substring(idx);
                }

                List<string> lastBlock = joinedSpans.LastBlock;
                if (lastBlock != null)
                {
                    foreach (string lastBlockPart in lastBlock)
                    {
                        sw.Write(replaceSomePPTXContent(lastBlockPart));
                    }
                }
            }
        }

        /// <summary>
        /// Writes a tag without the listed attributes. If any attribute was removed, the tag's
        /// attribute array is replaced on the tag object itself and the tag is re-serialized by
        /// WriteToStream without format cleanup. Otherwise the raw token text is written after the
        /// source-specific cleanup, keeping the original formatting.
        /// </summary>
        private static void writeTagWithoutSomeAttributes(StreamWriter sw, RentaZoXmlReader xmlr, RentaZoXmlITag tag, string[] attstoremove, 
            string fileSubDirname, CharacterBasedConverterBase.SourceType sourceType, bool keepTargetBlankAttributes = false)
        {
            List<RentaZoXmlAttr> tagatts = new List<RentaZoXmlAttr>(tag.Attributes);
            bool removed = removeSomeAttributes(tag, attstoremove, keepTargetBlankAttributes, tagatts);

            if (removed)
            {
                tag.Attributes = tagatts.ToArray();
                tag.WriteToStream(sw);
            }
            else
            {
                sw.Write(createOpenXmlContent(xmlr.FullValue, fileSubDirname, sourceType));
            }
        }

        /// <summary>
        /// Applies the cleanup for the source format; RTF, Word and HTML text is returned
        /// unchanged.
        /// </summary>
        private static string createOpenXmlContent(string s, string fileSubDirname, CharacterBasedConverterBase.SourceType sourceType)
        {
            if (sourceType == CharacterBasedConverterBase.SourceType.Ppt || sourceType == CharacterBasedConverterBase.SourceType.Pptx)
            {
                return replaceSomePPTXContent(s);
            }
            else if (sourceType == CharacterBasedConverterBase.SourceType.Xls || sourceType == CharacterBasedConverterBase.SourceType.Xlsx)
            {
                return replaceSomeXLSXContent(s, fileSubDirname);
            }

            return s;
        }

        /// <summary>
        /// Removes, from the supplied copy of the attributes, those whose lower-cased names are in
        /// attstoremove, returning true if any were removed. The list is walked backwards so
        /// RemoveAt does not shift entries not yet visited. For example, with the HTML list, an img
        /// tag with alt and src keeps only src. The tag parameter is not read here.
        /// </summary>
        private static bool removeSomeAttributes(RentaZoXmlITag tag, string[] attstoremove, bool keepTargetBlankAttributes, List<RentaZoXmlAttr> tagatts)
        {
            bool removed = false;
            for (int i = tagatts.Count - 1; i >= 0; i--)
            {
                if (attstoremove.Contains(tagatts[i].Name.ToLowerInvariant()))
                {
                    // If there's a flag in the config saying not to remove the target="_blank" attribute, don't remove it
                    //  We ignore case because target="_blank" and target="_BlanK" are the same attributes and so we preserve both of them 
                    if (keepTargetBlankAttributes && tagatts[i].Name.ToLowerInvariant() == "target" && tagatts[i].Value.ToLowerInvariant().Trim() == "_blank")
                        continue; // we found target="_blank", but the flag says to keep it, so we keep it

                    tagatts.RemoveAt(i);
                    removed = true;
                }
            }

            return removed;
        }
    }
}
