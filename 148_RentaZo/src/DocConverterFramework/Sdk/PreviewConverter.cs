/*
 * Rewrites preview HTML so that label markers become span elements with a data-labIdx attribute,
 * and later renumbers those spans. Convert2HtmlpFromHTML and Convert2Htmlp read a source file
 * token by token through RentaZoXmlReader and write output as they go. Along the way they turn
 * label text into spans, drop script content, hidden spans and selected attributes, and send each
 * tag to a PowerPoint, Excel or RTF/Word handler chosen by source type. One HtmlpStack per
 * conversion holds state across tokens, such as script nesting and buffered PowerPoint span text.
 * ConvertPreviewFiles rewrites existing .htmlp previews through a temp file, swapping each handled
 * label span for one with its new label and keeping the shared itag conversion table in step.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using RentaZo.Common;
using System.IO;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
    public static class PreviewConverter
    {
        /// <summary>
        /// Returns quietly when the directory does not exist. Only *.htmlp files directly in the
        /// directory are processed, and each one is rewritten in place.
        /// </summary>
        public static void ConvertPreviewFiles(string previewDirectory, LabelTransformationDictionary labelTransformationDictionary, int labelDifference = 0)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            if (!fileSystem.Directory.Exists(previewDirectory))
                return;

            foreach (string fileName in fileSystem.Directory.GetFiles(previewDirectory, "*.htmlp", SearchOption.TopDirectoryOnly))
            {
                // The table is reloaded for every preview, because the previous file's pass may
                // have saved a relabelled table.
                var originalPreviewInfos = MemoQITagReplacementHelper.LoadITagConversionTable(previewDirectory);
                transformPreviewFile(labelTransformationDictionary, previewDirectory, fileName, labelDifference);
                // A preview may also exist under the same name with a .html extension; both copies
                // get the same relabelling so they stay in step. The shared conversion table is
                // relabelled once: the alias starts from the original table, and the table keeps
                // the result of the .htmlp file.
                var aliasFileName = Path.ChangeExtension(fileName, ".html");
                if (fileSystem.File.Exists(aliasFileName))
                {
                    var convertedPreviewInfos = MemoQITagReplacementHelper.LoadITagConversionTable(previewDirectory);
                    // When no table existed before the .htmlp pass, there is nothing to restore,
                    // so the alias pass starts from the current table state.
                    if (originalPreviewInfos != null)
                        MemoQITagReplacementHelper.SaveITagConversationTable(previewDirectory, originalPreviewInfos);
                    transformPreviewFile(labelTransformationDictionary, previewDirectory, aliasFileName, labelDifference);
                    if (convertedPreviewInfos != null)
                        MemoQITagReplacementHelper.SaveITagConversationTable(previewDirectory, convertedPreviewInfos);
                }
            }
        }

        /// <summary>
        /// update label indexex in the html/htmlp files
        /// </summary>
        /// <param name="labelTransformationDictionary"></param>
        /// <param name="previewDirectory">html files directory</param> 
        /// <param name="fileName">source file name</param>
        /// <param name="labelDifference">difference between new and old label</param>
        private static void transformPreviewFile(LabelTransformationDictionary labelTransformationDictionary, string previewDirectory, string fileName, int labelDifference)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            // Only a zero difference is accepted. Any other value throws before the file or the
            // table is touched.
            if (labelDifference != 0)
            {
                throw new Exception("This is case should not happen and it is not handled.");
            }
            // A missing table becomes an empty list. Then no key can match below, and the table is
            // never saved.
            var previewInfos = MemoQITagReplacementHelper.LoadITagConversionTable(previewDirectory) ?? new List<ITagPreviewInfo>();
            
            bool removeItagConversations = false;
            // Matches keys shaped like "<{12} >". If any entry has this shape, writeLabel also
            // renames the entry that belongs to each relabelled label.
            Regex itagRegex = new Regex(@"\<\{[0-9]+\} \>");
            foreach (var iTagPreviewInfo in previewInfos)
            {
                if (itagRegex.IsMatch(iTagPreviewInfo.TagKeyValue))
                {
                    removeItagConversations = true;
                    break;
                }
            }


            bool labelTransformDictionaryChanged = false;
            // The old label numbers that have a replacement. Spans that carry one of them are
            // rewritten with the new number.
            List<int> handledLabsId = getHandledLabels(labelTransformationDictionary);

            // Two span string sets. A tag is handled only if its lower-cased name equals the
            // SpanTagName of one of them, and the matching set supplies the markup for the
            // replacement span.
            var spanTags = new List<IPreviewSpanStrings>()
            {
                new PreviewSpanStrings(),
                new PreviewTspanStrings()
            };

            // Nesting depth of the label span being replaced. At 0, tokens are copied to the
            // output. At any positive value, tokens are dropped until the label span's own close
            // tag brings the depth back to 0.
            int currentResultTag = 0;
            string tempfile = null;

            // Output goes to a temp file first. It is copied over the source only after the inner
            // using block has closed the reader and flushed the writer.
            using (TempPathHelper.GetTempFileForScope(out tempfile))
            {
                using (var sr = fileSystem.File.OpenRead(fileName))
                using (var strReader = new StreamReader(sr))
                using (var xmlr = new RentaZoXmlReader(strReader, null, false))
                using (var dst = fileSystem.File.Create(tempfile))
                using (var sw = new StreamWriter(dst, strReader.CurrentEncoding ?? Encoding.UTF8))
                {
                    while (!xmlr.EOF)
                    {
                        xmlr.Read();
                        if (xmlr.State == RentaZoXmlReaderStates.stag)
                        {
                            RentaZoXmlITag tag = xmlr.Tag;
                            string tagName = tag.Name.ToLowerInvariant();
                            var spanTag = spanTags.FirstOrDefault(p => p.SpanTagName == tagName);
                            if (spanTag != null)
                            {
                                bool iSegPartIdFound = false;
                                for (int i = 0; i < tag.Attributes.Length; i++)
                                {
                                    RentaZoXmlAttr att = tag.Attributes[i];
                                    // Both segpartID and data-labIdx are treated as the label
                                    // attribute. The renamed attribute is never written, because
                                    // the whole tag falls inside the dropped region.
                                    if (att.Name == "segpartID")
                                        att.Name = "data-labIdx";

                                    if (att.Name == "data-labIdx")
                                    {
                                        int labIndex = getNumLabelIndexForPreviewConversion(att.Value);
                                        // Every span with a label attribute enters the dropped
                                        // region. A replacement is written only when the label is
                                        // in handledLabsId.
                                        ++currentResultTag;
                                        iSegPartIdFound = true;
                                        if (handledLabsId.Contains(labIndex))
                                        {
                                            // if the found label id is contained in our conversion map
                                            // we remove the label -> if we have found a structure tag,
                                            // we also remove the tag itself.
                                            bool converterChanged = writeConvertedLabel(sw, labelTransformationDictionary, labelDifference, spanTag, previewInfos, removeItagConversations, labIndex);
                                            labelTransformDictionaryChanged |= converterChanged;
                                            // Stops scanning this tag's remaining attributes once
                                            // its replacement has been written.
                                            break;
                                        }
                                    }
                                }
                                // Tracks spans nested inside a label span. For <span
                                // data-labIdx="5"><span>x</span></span> the depth goes 1, 2, 1,
                                // then 0 at the outer close, and continue drops that close tag
                                // too.
                                if (!iSegPartIdFound && currentResultTag > 0)
                                {
                                    if (tag.Type == RentaZoXmlITagType.Open)
                                    {
                                        ++currentResultTag;
                                        continue;
                                    }
                                    if (tag.Type == RentaZoXmlITagType.Close)
                                    {
                                        --currentResultTag;
                                        continue;
                                    }
                                    // else self-closing tag, do nothing
                                }
                            }
                        }
                        // The close tag that returns the depth to 0 has already left through
                        // continue, so it is not written here.
                        if (currentResultTag == 0)
                        {
                            // not in a found label flow:
                            sw.Write(xmlr.FullValue);
                        }
                    }
                }
                fileSystem.File.Copy(tempfile, fileName, true);
            }

            // The table is saved only when writeLabel actually renamed an entry.
            if (labelTransformDictionaryChanged)
            {
                MemoQITagReplacementHelper.SaveITagConversationTable(previewDirectory, previewInfos);
            }
        }

        /// <summary>
        /// Takes the first old label of each new label's list and skips empty lists. For example,
        /// {7: [5, 6], 8: []} yields [5].
        /// </summary>
        private static List<int> getHandledLabels(LabelTransformationDictionary labelTransformationDictionary)
        {
            List<int> handledLabsId = new List<int>();
            handledLabsId.AddRange(labelTransformationDictionary.NewLabelToOldLabels.Keys.Select(key => labelTransformationDictionary.NewLabelToOldLabels[key]).Where(oldLabList => oldLabList.Count != 0).Select(oldLabList => oldLabList[0]));
            return handledLabsId;
        }

        /// <summary>
        /// Parses only the leading decimal digits. "12" and "12b" give 12, while "b12", null and ""
        /// give -1, and -1 never appears among handled labels. The catch turns any exception into
        /// -1.
        /// </summary>
        private static int getNumLabelIndexForPreviewConversion(string PartID)
        {
            if (PartID == null || PartID.Length == 0)
            {
                return -1;
            }
            int idx = 0;
            int num = 0;
            try
            {
                while (idx < PartID.Length && Char.IsDigit(PartID[idx]))
                {
                    num = num * 10 + (PartID[idx++] - '0');
                }
                return (idx == 0) ? -1 : num;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Looks up the new number for the old label, then writes the replacement span and renames
        /// the matching itag entry through writeLabel.
        /// </summary>
        private static bool writeConvertedLabel(StreamWriter sw, LabelTransformationDictionary labelTransformationDictionary, int labelDifference, IPreviewSpanStrings spanStrings, List<ITagPreviewInfo> iTagPreviewInfos, bool hasStructTagPreviewInfo, int label)
        {
            string newLabel = labelTransformationDictionary.GetNewLabel(label).ToString();
            return writeLabel(sw, spanStrings, iTagPreviewInfos, hasStructTagPreviewInfo, label.ToString(), newLabel);
        }

        /// <summary>
        /// Writes the replacement span whether or not the number changed. For old label 5 and new
        /// label 7, it writes the span-open string, 7, "\"&gt;LAB7" and the span end, then renames
        /// the entry keyed "&lt;{5} &gt;" to "&lt;{7} &gt;". It returns true only when an entry was
        /// renamed.
        /// </summary>
        private static bool writeLabel(StreamWriter sw, IPreviewSpanStrings spanStrings, List<ITagPreviewInfo> iTagPreviewInfos, bool hasStructTagPreviewInfo, string oldLabel, string newLabel)
        {
            sw.Write(spanStrings.SegIndexSpanOpenWithLabIdxAndQuote + newLabel + "\">" + "LAB" + newLabel + spanStrings.SegIndexSpanEnd);
            if (oldLabel == newLabel || !hasStructTagPreviewInfo)
            {
                return false;
            }
            for (int i = 0; i < iTagPreviewInfos.Count; i++)
            {
                string key = string.Format("<{{{0}}} >", oldLabel);
                if (iTagPreviewInfos[i].TagKeyValue == key)
                {
                    // Only the first matching entry is replaced. Its HtmlValue carries over into
                    // the new entry.
                    iTagPreviewInfos[i] = new ITagPreviewInfo(string.Format("<{{{0}}} >", newLabel), iTagPreviewInfos[i].HtmlValue);
                    return true;
                }
            }
            return false;
        }

        /// <param name="progressListener">If this is a file search converter, then DO NOT supply a progress listener,
        /// because it makes no sense to have a binary progress indicator (0 = not found, 1 = found), and the line
        /// <code>progressListener.CurrentProgress++;</code> that is executed for each segpart (NOT each file) found
        /// here will cause ProgressException's when you want to find 50 segments.</param>
        public static void Convert2HtmlpFromHTML(string srcFilename, string destFilename, IProgressContext progressListener, int maxProgressForThisStep, bool bodyTagFound, bool keepTargetBlankAttributes = false)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            bool writtenPreviewSettings = false;
            var stack = new HtmlpStack();
            using (var dst = fileSystem.File.Create(destFilename))
            using (var sw = new StreamWriter(dst, Encoding.UTF8))
            using (var sr = fileSystem.File.OpenRead(srcFilename))
            using (var strReader = new StreamReader(sr, Encoding.UTF8))
            using (var xmlr = new RentaZoXmlReader(strReader, null, false))
            {
                // When the source has no body tag, the output opens one before anything else, so
                // the preview-setting instruction written below comes after it.
                if (!bodyTagFound)
                    sw.Write("<body>");

                while (!xmlr.EOF)
                {
                    xmlr.Read();
                    bool filteredHere = false;
                    string fullValue = xmlr.FullValue;
                    if (xmlr.State == RentaZoXmlReaderStates.sbase)
                    {
                        // Text inside a script element is dropped. Text elsewhere is scanned for
                        // labels written as # digits #.
                        if (!stack.InsideScriptTag)
                        {
                            const string labelPattern = @"#([0-9]+)#";

                            // Worked example for "ab#12#cd": the loop writes "ab" and the span for
                            // label 12, leaves "cd", finds no further match and breaks, and "cd"
                            // is then written by the check after the loop.
                            while (fullValue.Length > 0)
                            {
                                Match labelMatch = Regex.Match(fullValue, labelPattern);
                                if (!labelMatch.Success)
                                {
                                    break;
                                }

                                int idx = labelMatch.Index;
                                if (idx > 0)
                                {
                                    sw.Write(fullValue.Substring(0, idx));
                                }
                                string labNumber = labelMatch.Groups[1].Value;
                                sw.Write("<span data-labIdx=\"" + labNumber + "\">" + "LAB" + labNumber + "</span>"); ;
                                idx += labelMatch.Length;
                                fullValue = fullValue.Substring(idx);
                                // Progress advances once per text token whose last label ends
                                // exactly at the token's end, and never beyond
                                // maxProgressForThisStep.
                                if (fullValue.Length == 0)
                                {
                                    filteredHere = true;
                                    if (progressListener != null && progressListener.CurrentProgress < maxProgressForThisStep)
                                    {
                                        progressListener.CurrentProgress++;
                                    }
                                }
                            }

                            // The information is NOT complete, but we cannot defer writing it until all the text
                            // has been processed. It is a rare case that a portion of a text kept past a label
                            // round-trips intact anyway.
                            if (!filteredHere)
                                sw.Write(fullValue);
                        }
                    }
                    else
                    {
                        if (xmlr.State == RentaZoXmlReaderStates.stag)
                        {
                            // The preview-setting processing instruction is written only once,
                            // just before the first tag in the file.
                            if (!writtenPreviewSettings)
                            {
                                sw.WriteLine("<?mmqpreviewsetting allowexternalcontentload?>");
                                writtenPreviewSettings = true;
                            }

                            RentaZoXmlITag tag = xmlr.Tag;
                            // A script tag updates the nesting state and is still written below.
                            // Any other tag inside a script is skipped.
                            if (tag.Name.ToLowerInvariant() == "script")
                            {
                                stack.ScriptTag(tag.Type);
                            }
                            else if (stack.InsideScriptTag)
                            {
                                continue;
                            }

                            // Attributes in this list are removed by lower-cased name.
                            // keepTargetBlankAttributes only spares target values equal to
                            // "_blank".
                            string[] atts = new[] { "target", "title", "alt", "label", "summary", "abbr", "value", "standby", "onmouseover", "onmouseout" };
                            writeTagWithoutSomeAttributes(sw, xmlr, tag, atts, null /* no file subdir for this file type */, CharacterBasedConverterBase.SourceType.Html, keepTargetBlankAttributes);
                        }
                        else
                        {
                            // Comments and all other non-text, non-tag tokens are copied
                            // unchanged, including those inside a script element.
                            sw.Write(fullValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts an exported Office or RTF preview to .htmlp. For each token, label text is
        /// handled here first, and whatever remains goes to the handler for the source type. The
        /// conversion stops early if the Excel handler reports a hidden sheet.
        /// </summary>
        public static void Convert2Htmlp(string srcFilename, string destFilename, Encoding encoding,
            CharacterBasedConverterBase.SourceType sourcetype, string fileSubDirname,
            IProgressContext progressListener, int maxProgressForThisStep, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            var stack = new HtmlpStack();
            // Matches a whole textLength="..." attribute, with optional spaces around the equals
            // sign.
            var textLengthRegex = new Regex(@"textLength\s*=\s*""[^""]*""");

            bool removeTextLengthAttribute = false;
            using (var dst = fileSystem.File.Create(destFilename)) // string must be translated to 8 bit utf-8
            using (var sw = new StreamWriter(dst, Encoding.UTF8))
            using (var xmlr = (encoding != null)
                    ? new RentaZoXmlReader(new StreamReader(fileSystem.File.OpenRead(srcFilename), encoding, false), new StreamReader(fileSystem.File.OpenRead(srcFilename), encoding, false), null, false, true)
                    : new RentaZoXmlReader(new StreamReader(fileSystem.File.OpenRead(srcFilename), true), new StreamReader(fileSystem.File.OpenRead(srcFilename), true), null, false, true))
            {
                // -- read it as a text
                while (!xmlr.EOF)
                {
                    xmlr.Read();
                    bool filteredHere = false;
                    // Reset for every token, so the textLength flag applies only to the tspan tag
                    // that set it.
                    removeTextLengthAttribute = false;
                    string fullValue = xmlr.FullValue;
                    if (xmlr.State == RentaZoXmlReaderStates.sbase)
                    {
                        // Text inside a script element or inside a removable span produces no
                        // output at all.
                        if (stack.InsideScriptTag || stack.InsideRemovableSpanTag)
                        {
                            continue;
                        }

                        int idx = 0;
                        string labelPrefix;
                        string labelPostfix = null;
                        // Pptx, Docx and Xlsx exports mark labels as #MQprvl# digits # (for
                        // example "#MQprvl#12#"). Every other source type uses "L" followed by
                        // digits, with no closing mark.
                        if ((sourcetype == CharacterBasedConverterBase.SourceType.Pptx)
                            || (sourcetype == CharacterBasedConverterBase.SourceType.Docx)
                            || (sourcetype == CharacterBasedConverterBase.SourceType.Xlsx))
                        {
                            labelPrefix = "#MQprvl#";
                            labelPostfix = "#";
                        }
                        else
                        {
                            labelPrefix = "L";
                        }
                        while (fullValue.Length > 0)
                        {
                            StringBuilder labNumber = new StringBuilder();
                            // The loop also runs when no prefix is present while PowerPoint span
                            // joining is active inside a span or link. In that case idx is -1, and
                            // writeLabelReplacement buffers the whole text.
                            if ((idx = fullValue.IndexOf(labelPrefix)) > -1 || (stack.MayJoinPptxSpans && stack.InsidePptxSpanOrLinkTag))
                            {
                                idx = writeLabelReplacement(sw, fullValue, labelPrefix, labelPostfix, labNumber, idx, stack, iTagPreviewInfos);
                                fullValue = fullValue.Substring(idx);
                                if (fullValue.Length == 0)
                                {
                                    filteredHere = true;
                                    if (progressListener != null && progressListener.CurrentProgress < maxProgressForThisStep)
                                    {
                                        progressListener.CurrentProgress++;
                                    }
                                }
                            }
                            else
                            {
                                // The information is NOT complete, but we cannot defer writing it until all the text
                                // has been processed. It is a rare case that a run of text round-trips intact anyway,
                                // because they are encoded into separate subsegments to start with.
                                break;
                            }
                        }
                        // A token fully consumed by labels is not passed on. Otherwise the text
                        // left after the last label goes to the handler for the source type.
                        if (filteredHere)
                        {
                            continue;
                        }
                    }
                    else if (xmlr.State == RentaZoXmlReaderStates.stag)
                    {
                        RentaZoXmlITag tag = xmlr.Tag;
                        if (tag.Name.ToLowerInvariant() == "span")
                        {
                            // A span styled display:none starts a removable region, and a close
                            // span ends it. Neither tag is written.
                            if (tag.Attributes.Count(a => a.Name.ToLowerInvariant() == "style" && a.Value.Contains("display:none")) > 0 ||
                                (stack.InsideRemovableSpanTag && tag.Type == RentaZoXmlITagType.Close))
                            {
                                stack.RemovableSpanTag(tag.Type);
                                continue;
                            }
                        }

                        // For a tspan whose following tag value starts a PowerPoint label, the
                        // flag makes the PowerPoint handler also remove textlength. Stripping
                        // fullValue alone is not enough, because an unchanged tag is rewritten
                        // from the reader's FullValue.
                        if (tag.Name.ToLowerInvariant() == "tspan" && xmlr.NextTagValue.StartsWith("#MQprvl#"))
                        {
                            var matches = textLengthRegex.Matches(fullValue);
                            if (matches.Count > 0)
                            {
                                removeTextLengthAttribute = true;
                            }

                            foreach (Match m in matches)
                            {
                                fullValue = fullValue.Replace(m.Value, string.Empty);
                            }
                        }
                    }

                    // A false result comes only from the Excel handler on a hidden sheet. It ends
                    // the conversion, and the output keeps what was written so far.
                    if (!stack.InsideRemovableSpanTag)
                    {
                        bool continueLoop = handleOpenXmlContent(sw, xmlr, stack, fullValue, sourcetype, fileSubDirname, iTagPreviewInfos, removeTextLengthAttribute);
                        if (!continueLoop)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes a token by source type. Rtf, Docx and All share one handler. Any other type, Html
        /// included, throws. Only the Excel path can return false.
        /// </summary>
        private static bool handleOpenXmlContent(StreamWriter sw, RentaZoXmlReader xmlr, HtmlpStack stack, string fullValue, CharacterBasedConverterBase.SourceType sourceType, string fileSubDirname, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos, bool removeTextLengthAttribute = false)
        {
            if ((sourceType == CharacterBasedConverterBase.SourceType.Ppt) || (sourceType == CharacterBasedConverterBase.SourceType.Pptx))
            {
                handlePptOrPptxContent(sw, xmlr, stack, fullValue, sourceType, fileSubDirname, iTagPreviewInfos, removeTextLengthAttribute);
            }
            else if ((sourceType == CharacterBasedConverterBase.SourceType.Xls) || (sourceType == CharacterBasedConverterBase.SourceType.Xlsx))
            {
                return handleXlsOrXlsxContent(sw, xmlr, stack, fullValue, sourceType, fileSubDirname);
            }
            else if ((sourceType == CharacterBasedConverterBase.SourceType.Rtf) ||
                     (sourceType == CharacterBasedConverterBase.SourceType.Docx) ||
                     (sourceType == CharacterBasedConverterBase.SourceType.All))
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
        /// PowerPoint tokens may be held in the stack instead of written, so that label text split
        /// across adjacent span, tspan and a elements can be joined. Buffered content is flushed
        /// through endPptxSpanJoining when a token that cannot be joined arrives.
        /// </summary>
        private static void handlePptOrPptxContent(StreamWriter sw, RentaZoXmlReader xmlr, HtmlpStack stack, string fullValue, CharacterBasedConverterBase.SourceType sourceType, string fileSubDirname, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos, bool removeTextLengthAttribute = false)
        {
            if (xmlr.State == RentaZoXmlReaderStates.stag)
            {
                RentaZoXmlITag tag = xmlr.Tag;
                string s;
                if (tag.Name.ToLowerInvariant() == "script")
                {
                    stack.ScriptTag(tag.Type);
                }
                else if (stack.InsideScriptTag)
                {
                    return;
                }
                else
                {
                    if (tag.Name.ToLowerInvariant() == "svg")
                    {
                        stack.PptxSvgTag(tag.Type);
                    }
                    else if (tag.Name.ToLowerInvariant() == "span" || tag.Name.ToLowerInvariant() == "tspan" || tag.Name.ToLowerInvariant() == "a")
                    {
                        if (tag.Name.ToLowerInvariant() == "a")
                        {
                            stack.PptxLinkTag(tag.Type);
                        }
                        else
                        {
                            stack.PptxSpanTag(tag.Type);
                        }

                        // Close tags of span, tspan and a are buffered as a block, with PowerPoint
                        // replacements applied, instead of being written now.
                        if (tag.Type == RentaZoXmlITagType.Close)
                        {
                            s = createOpenXmlContent(tag.ToString(), null, sourceType);
                            stack.AddPptxSpanBlock(s);
                            return;
                        }
                        else
                        {
                            // While joining is allowed, an open span-like tag is buffered as
                            // content. When joining is not allowed, it falls through and is
                            // written.
                            if (stack.MayJoinPptxSpans)
                            {
                                stack.AddPptxSpanContent(fullValue);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Any other tag breaks a run of joinable spans, so the buffered content is
                        // flushed before the tag is written.
                        if (stack.MayJoinPptxSpans)
                        {
                            endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                        }
                    }
                }

                // The Main-File link and the Description meta tag are left out of the preview.
                if (tag.Name.ToLowerInvariant() == "link" && tag.Attributes.Count(a => (a.Name == "id" && a.Value == "Main-File")) > 0 ||
                    tag.Name.ToLowerInvariant() == "meta" && tag.Attributes.Count(a => (a.Name == "name" && a.Value == "Description")) > 0)
                {
                    return;
                }

                List<string> attslist = new List<string> { "onresize", "onload", "onmouseover", "onmouseout" };
                // The textlength entry must be lower-case, because removeSomeAttributes compares
                // against lower-cased attribute names.
                if (removeTextLengthAttribute)
                {
                    attslist.Add("textlength");
                }

                writeTagWithoutSomeAttributes(sw, xmlr, tag, attslist.ToArray(), fileSubDirname, sourceType);
            }
            else if (!stack.InsideScriptTag)
            {
                if (xmlr.State == RentaZoXmlReaderStates.sbase)
                {
                    if (stack.MayJoinPptxSpans)
                    {
                        // Text inside a span or link is kept as label text when the stack accepts
                        // it. Otherwise the buffer is flushed and the text is written normally.
                        if (stack.InsidePptxSpanOrLinkTag)
                        {
                            bool storedBlock = stack.TryAddPptxLabelPart(fullValue);
                            if (storedBlock)
                            {
                                return;
                            }

                            endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                        }
                        else if (fullValue.Any(c => !CharType.IsWhiteSpace(c)))
                        {
                            endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                        }
                        else
                        {
                            stack.AddPptxSpanContent(fullValue);
                            return;
                        }
                    }
                    else
                    {
                        if (stack.InsidePptxSpanOrLinkTag)
                        {
                            // Without joining, text inside a span or link is handed to the stack
                            // and not written here.
                            stack.TryAddPptxLabelPart(fullValue);
                            return;
                        }
                    }
                }
                else
                {
                    if (stack.MayJoinPptxSpans)
                    {
                        endPptxSpanJoining(stack, sw, iTagPreviewInfos);
                    }
                }

                // Reached by text outside spans once any flush is done, and by non-text tokens
                // such as comments.
                sw.Write(replaceSomePPTXContent(fullValue));
            }
        }

        /// <summary>
        /// Returns false only when an x:Visible element holds SheetHidden or SheetVeryHidden, which
        /// makes Convert2Htmlp stop writing. Every other token returns true.
        /// </summary>
        private static bool handleXlsOrXlsxContent(StreamWriter sw, RentaZoXmlReader xmlr, HtmlpStack stack, string fullValue, CharacterBasedConverterBase.SourceType sourceType, string fileSubDirname)
        {
            if (xmlr.State == RentaZoXmlReaderStates.stag)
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

                // x:Visible tags are kept in the stack instead of written, so their text can be
                // checked first.
                if (tag.Name == "x:Visible")
                {
                    stack.XlsxVisibleTag(tag);
                }
                else
                {
                    string[] atts = { "o:gfxdata", "onmouseover", "onmouseout" };
                    writeTagWithoutSomeAttributes(sw, xmlr, tag, atts, fileSubDirname, sourceType);
                }
            }
            else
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

                    // For a visible sheet, the stored inline tag is written in place of the text.
                    if (stack.XlsxVisibleInlineTag != null)
                    {
                        stack.XlsxVisibleInlineTag.WriteToStream(sw);
                    }
                }
                else
                {
                    // Besides the shared replacements, this removes every occurrence of the
                    // subdirectory name, so resource paths no longer include it.
                    sw.Write(replaceSomeXLSXContent(fullValue, fileSubDirname));
                }
            }

            return true;
        }

        private static void handleRtfOrDocxContent(StreamWriter sw, RentaZoXmlReader xmlr, string fullValue, CharacterBasedConverterBase.SourceType sourceType, string fileSubDirname)
        {
            if (xmlr.State == RentaZoXmlReaderStates.stag)
            {
                RentaZoXmlITag tag = xmlr.Tag;
                string[] atts = { "onmouseover", "onmouseout" };
                // Footnote reference tags also lose their class attribute.
                if (tag.Attributes.Count(a => (a.Name == "class" && a.Value == "MsoFootnoteReference")) > 0)
                {
                    atts = new string[] { "class", "onmouseover", "onmouseout" };
                }

                writeTagWithoutSomeAttributes(sw, xmlr, tag, atts, fileSubDirname, sourceType);
            }
            else if ((xmlr.State != RentaZoXmlReaderStates.scomment) && (xmlr.State != RentaZoXmlReaderStates.sscript))
            {
                sw.Write(fullValue);
            }
        }

        /// <returns>
        /// the index of a found label processed or the length of the given string if the whole string was processed
        /// </returns>
        private static int writeLabelReplacement(StreamWriter sw, string fullValue, string labelPrefix, string labelPostfix, StringBuilder labNumber, int idx, HtmlpStack stack, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            // Whitespace-only text is reported as fully consumed, so nothing is written or
            // buffered for it.
            if (fullValue.All(c => CharType.IsWhiteSpace(c)))
            {
                return fullValue.Length;
            }

            // idx is -1 when the caller entered only because joining is active. The whole text
            // then becomes buffered label text.
            if (idx == -1)
            {
                stack.TryAddPptxLabelPart(fullValue);
                return fullValue.Length;
            }

            // Text before the prefix is buffered, and idx is returned, so the caller's next pass
            // finds the prefix at index 0.
            if (idx > 0)
            {
                stack.TryAddPptxLabelPart(fullValue.Substring(0, idx));
                return idx;
            }

            // Worked example for "#MQprvl#12#rest" with idx 0: skipping the prefix gives idx 8,
            // the digits move it to 10, and the postfix to 11. The span for 12 is written, and the
            // method returns 11, leaving "rest".
            idx += labelPrefix.Length;
            for (; idx < fullValue.Length && Char.IsDigit(fullValue[idx]); ++idx)
            {
                labNumber.Append(fullValue[idx]);
            }

            // A prefix with no digits after it is buffered as plain text, and the caller continues
            // after it.
            if (labNumber.Length == 0)
            {
                stack.TryAddPptxLabelPart(fullValue.Substring(0, idx));
                return idx;
            }

            if (!String.IsNullOrEmpty(labelPostfix))
            {
                // Without the closing "#" the prefix and digits are buffered as plain content and
                // idx is returned, so the caller continues after the digits.
                if (!fullValue.Substring(idx).StartsWith(labelPostfix))
                {
                    stack.TryAddPptxLabelPart(fullValue.Substring(0, idx));
                    labNumber.Length = 0;
                    return idx;
                }
                idx += labelPostfix.Length;
            }

            // Pending joined content is flushed before the label span, so earlier text stays ahead
            // of the label in the output.
            endPptxSpanJoining(stack, sw, iTagPreviewInfos);

            if (idx < fullValue.Length)
            {
                // the rest of the fullNumber contains data, too - we have to push it on the stack
                stack.AddPptxSpanBlock(string.Empty);
            }

            string spanStr = labNumber.ToString();

            // Inside an svg element the label is written as a tspan and also recorded as
            // structural itag info. Elsewhere it is a plain span.
            if (stack.InsidePptxSvgTag)
            {
                sw.Write("<tspan data-labIdx=\"" + spanStr + "\">" + "LAB" + spanStr + "</tspan>");
                
                updateStructuralTagPreviewInfo(spanStr, idx, iTagPreviewInfos);
            }
            else
            {
                sw.Write("<span data-labIdx=\"" + spanStr + "\">" + "LAB" + spanStr + "</span>");
            }

            labNumber.Length = 0;

            return idx;
        }

        /// <summary>
        /// Records an entry keyed "{12}" for label "12", with HTMLValue "&lt;tspan&gt;". An
        /// existing entry under the same key is overwritten, and a null dictionary records nothing.
        /// int.Parse relies on the caller passing only the collected digits.
        /// </summary>
        private static void updateStructuralTagPreviewInfo(string label, int labIdx, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            var key = $"{{{label}}}";
            var exitag = new ExITag{Name = key};
            var itagInfo = new ExITagPreviewInfo(exitag, false, int.Parse(label));
            itagInfo.HTMLValue = "<tspan>";
            if (iTagPreviewInfos != null)
            {
                iTagPreviewInfos[key] = itagInfo;
            }
        }
        
        /// <summary>
        /// Removes a fixed set of character sequences from OpenXml-derived output. The PowerPoint
        /// and Excel cleanups both apply it first.
        /// </summary>
        private static string replaceSomeOpenXmlContent(string s)
        {
            s = s.Replace("&#322;", "");
            s = s.Replace("&sup3;", "");
            s = s.Replace("³", "");
            s = s.Replace("�", "");
            return s;
        }

        /// <summary>
        /// After the shared cleanup, this removes the PPTSld redirect call and inline
        /// visibility-hidden declarations, and turns CRLF line breaks into spaces.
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
        /// Flushes joined PowerPoint content. Labels found in the joined text are written through
        /// writeLabelReplacement, and then the buffered blocks, such as close tags, are written.
        /// writeLabelReplacement calls back into this method, and the stack's joining state is
        /// ended again after each label.
        /// </summary>
        private static void endPptxSpanJoining(HtmlpStack stack, StreamWriter sw, Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos)
        {
            JoinedPptxSpans jps = stack.EndPptxSpanJoining();
            if (jps != null)
            {
                string txt = jps.LabelText;
                int idx = 0;
                StringBuilder labNumber = new StringBuilder();
                // Each pass cuts txt at the index returned by writeLabelReplacement. The loop
                // stops once no further prefix is found.
                for (; (idx = txt.IndexOf("#MQprvl#")) > -1; txt = txt.Substring(idx))
                {
                    idx = writeLabelReplacement(sw, txt, "#MQprvl#", "#", labNumber, idx, stack, iTagPreviewInfos);
                    stack.EndPptxSpanJoining();
                }

                List<string> joinedBlocks = jps.LastBlock;
                if (joinedBlocks != null)
                {
                    foreach (string s in joinedBlocks)
                    {
                        sw.Write(replaceSomePPTXContent(s));
                    }
                }
            }
        }

        /// <summary>
        /// Tags that lost an attribute are rebuilt from the mutated tag and skip the type-specific
        /// replacements. Unchanged tags are written from the reader's raw text after those
        /// replacements.
        /// </summary>
        private static void writeTagWithoutSomeAttributes(StreamWriter sw, RentaZoXmlReader xmlr, RentaZoXmlITag tag, string[] attstoremove, string fileSubDirname, CharacterBasedConverterBase.SourceType sourceType, bool keepTargetBlankAttributes = false)
        {
            List<RentaZoXmlAttr> tagatts = new List<RentaZoXmlAttr>(tag.Attributes);
            bool isToBeChanged = removeSomeAttributes(tag, attstoremove, keepTargetBlankAttributes, tagatts);

            if (isToBeChanged)
            {
                tag.Attributes = tagatts.ToArray();
                tag.WriteToStream(sw);
            }
            else
            {
                string content = createOpenXmlContent(xmlr.FullValue, fileSubDirname, sourceType);
                sw.Write(content);
            }
        }

        /// <summary>
        /// Applies the PowerPoint or Excel cleanup by source type. Every other type is returned
        /// unchanged.
        /// </summary>
        private static string createOpenXmlContent(string s, string fileSubDirname, CharacterBasedConverterBase.SourceType sourceType)
        {
            if ((sourceType == CharacterBasedConverterBase.SourceType.Ppt) || (sourceType == CharacterBasedConverterBase.SourceType.Pptx))
            {
                return replaceSomePPTXContent(s);
            }
            else if ((sourceType == CharacterBasedConverterBase.SourceType.Xls) || (sourceType == CharacterBasedConverterBase.SourceType.Xlsx))
            {
                return replaceSomeXLSXContent(s, fileSubDirname);
            }

            return s;
        }

        /// <summary>
        /// Walks the list backwards so RemoveAt does not shift entries that have not been checked
        /// yet. Every listed attribute is removed, duplicates included. Names are compared
        /// lower-cased, and target values are compared trimmed and lower-cased, so " _BLANK " is
        /// kept when keepTargetBlankAttributes is set.
        /// </summary>
        private static bool removeSomeAttributes(RentaZoXmlITag tag, string[] attstoremove, bool keepTargetBlankAttributes, List<RentaZoXmlAttr> tagatts)
        {
            var isToBeChanged = false;
            for (int ai = tagatts.Count - 1; ai >= 0; ai--)
            {
                if (attstoremove.Contains(tagatts[ai].Name.ToLowerInvariant()))
                {
                    if (keepTargetBlankAttributes && tagatts[ai].Name.ToLowerInvariant() == "target" &&
                        tagatts[ai].Value.ToLowerInvariant().Trim() == "_blank")
                    {
                        continue;
                    }

                    tagatts.RemoveAt(ai);
                    isToBeChanged = true;
                }
            }
            return isToBeChanged;
        }
    }
}
