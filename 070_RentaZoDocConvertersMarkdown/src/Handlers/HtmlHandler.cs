/*
 * Turns raw HTML found in Markdown into translatable content and skeleton text on import, and
 * writes it back on export. Inline HTML tags become empty inline tags that carry the tag text, and
 * entities become their decoded characters. The import methods share one cursor,
 * StartIndexForSkeleton on SkeletonParameters. Each one flushes the source up to where its own
 * handling starts, then moves the cursor past what it consumed, so calls must come in document
 * order. ExportHtmlBlock follows the same pattern with IndexOfAlreadyProcessedText, replacing
 * label placeholders with embedded file contents or with translated section text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using Markdig.Helpers;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    static class HtmlHandler
    {
        public static void ImportHtmlInline(HtmlInline htmlInline, SectionText sectionText, FormattingInformation formattingInformation, bool interpretFormattingAsInlineTag, Preview.PreviewCreator previewCreator)
        {
            // The HTML tag text is kept as the "val" attribute of an empty "mq:mdhtml" tag, so it
            // travels inside the segment as a tag rather than as characters.
            SectionTag sectionTag = new SectionTag(SectionTag.Types.Empty, "mq:mdhtml");
            sectionTag.Attributes.Add(new SectionAttribute("val", htmlInline.Tag));
            FormattingHandler.AppendSectionTagToSectionText(sectionText, formattingInformation, interpretFormattingAsInlineTag, sectionTag, previewCreator);
        }

        public static void ImportHtmlEntityInline(HtmlEntityInline htmlEntityInline, SectionText sectionText, FormattingInformation formattingInformation, bool interpretFormattingAsInlineTag)
        {
            // Transcoded holds the decoded text, so an entity such as &amp; is appended as a plain
            // ampersand with the surrounding formatting applied.
            string characterFromHtmlEntity = htmlEntityInline.Transcoded.Text; //it has to end with a semicolon: &amp;
            FormattingHandler.AppendFormattedStringToSectionText(sectionText, formattingInformation, characterFromHtmlEntity, interpretFormattingAsInlineTag);
        }

        /// <summary>
        /// Import HTML block. That means, we just skip it when we create the skeleton file.
        /// This leads to displaying HTML blocks in the source of the output MarkDown file, as expected
        /// Because we skip it, we need to write out to the skeleton file only the parts that happened
        /// before or after this HTML block.
        /// </summary>
        /// <param name="htmlBlockImportContext"></param>
        public static void ImportHtmlBlocks(HtmlBlockImportContext htmlBlockImportContext)
        {
            SkeletonParameters skeletonParameters = htmlBlockImportContext.ImportContext.SkeletonParameters;

            // The whole group is handled as one range, from the first block's start to the last
            // block's end; HtmlBlocks must hold at least one block or the index throws.
            int htmlBlockStart = htmlBlockImportContext.HtmlBlocks[0].Span.Start;
            int htmlBlockEnd = htmlBlockImportContext.HtmlBlocks[htmlBlockImportContext.HtmlBlocks.Count - 1].Span.End;

            // Source between the skeleton cursor and the group is flushed, and the cursor moves
            // past the group; Markdig span ends are inclusive, hence the +1.
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, htmlBlockStart);
            skeletonParameters.SetStartIndexForSkeleton(htmlBlockEnd + 1);

            // Example: file number 3 gives the HtmlBlockFilename prefix followed by "3.html"; the
            // skeleton gets a label naming this file in place of the HTML itself.
            string htmlBlockFileName = $"{MarkdownConstants.HtmlBlockFilename}{htmlBlockImportContext.HtmlBlockFileNumber}.html";
            WriteDataToFile.WriteRentaZoLabelForHtmlBlockToFile(skeletonParameters.SkeletonStreamWriter, htmlBlockFileName);
        }

        /// <summary>
        /// According to https://github.com/commonmark/commonmark-spec/issues/530 
        /// consecutive top level HTML comments should be treated as one block.
        /// When we import it, we should put them together, so it appears in one row in rentaZo.
        /// </summary>
        /// <param name="htmlBlock"></param>
        /// <param name="importContext"></param>
        public static void ImportTopLevelHtmlComments(HtmlBlock htmlBlock, ImportContext importContext, Dictionary<int, int> lineCountBelongingToOnePartLabel)
        {
            SkeletonParameters skeletonParameters = importContext.SkeletonParameters;
            // Everything before the comment goes to the skeleton, and the cursor is set to the
            // comment's start so the next writes are measured from there.
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter,
                skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, htmlBlock.Span.Start);
            skeletonParameters.SetStartIndexForSkeleton(htmlBlock.Span.Start);

            SectionText sectionText = new SectionText();
            // end tracks the absolute source index where the untranslated tail of the comment
            // begins; it starts at the span end in case no opening marker is found.
            int end = htmlBlock.Span.End;

            for (int i = 0; i < htmlBlock.Lines.Count; i++)
            {
                StringLine lineSlice = htmlBlock.Lines.Lines[i];
                // Slice offsets are absolute in the source text, so Substring extracts just this
                // line's content.
                string wholeLine = lineSlice.Slice.Text.Substring(lineSlice.Slice.Start, lineSlice.Slice.Length);
                string lineWithoutTheComment = wholeLine;

                // Only the first line is searched for the opening marker; what follows its four
                // characters becomes content, and end moves to just past the marker.
                if (i == 0)
                {
                    int startCommentIndex = wholeLine.IndexOf("<!--");
                    if (startCommentIndex > -1)
                    {
                        int indexOfTheEndOfBeginningTag = startCommentIndex + 4;
                        end = lineSlice.Slice.Start + indexOfTheEndOfBeginningTag;
                        lineWithoutTheComment = wholeLine.Substring(indexOfTheEndOfBeginningTag);

                        // The four characters at the skeleton cursor are copied to the skeleton
                        // before the cursor is moved on.
                        WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, 
                            skeletonParameters.MarkdownString, 
                            skeletonParameters.StartIndexForSkeleton, 
                            skeletonParameters.StartIndexForSkeleton + 4);

                        skeletonParameters.SetStartIndexForSkeleton(skeletonParameters.StartIndexForSkeleton + 4 + 1);
                    }
                }

                int endCommentIndex = lineWithoutTheComment.IndexOf("-->");
                // The closing marker is honoured only on the last line, which splits it in two:
                // the comment body becomes one section, and the text after the marker becomes a
                // second section written with a preview label.
                if (i == htmlBlock.Lines.Count - 1 && endCommentIndex > -1)
                {
                    lineWithoutTheComment = lineWithoutTheComment.Substring(0, endCommentIndex);
                    // Example: "<!-- hi -->" as one line starting at 0 sets end to 4 after the
                    // opening marker; the body is " hi " with endCommentIndex 4, so end becomes 8,
                    // the index of the closing marker.
                    end = end + endCommentIndex;
                    sectionText.AppendString(lineWithoutTheComment, false, false, false, false, false);

                    WriteOutSectionText(sectionText, skeletonParameters, importContext, lineCountBelongingToOnePartLabel, false);
                    // A fresh SectionText is started after each write so the same characters are
                    // not emitted twice.
                    sectionText = new SectionText();

                    sectionText.AppendString(wholeLine.Substring(wholeLine.IndexOf("-->") + 3), false, false, false, false, false);
                    WriteOutSectionText(sectionText, skeletonParameters, importContext, lineCountBelongingToOnePartLabel, true);
                    sectionText = new SectionText();
                }
                else
                {
                    sectionText.AppendString(lineWithoutTheComment, false, false, false, false, false);

                    // On lines that are not last, end advances by the line content plus its
                    // newline, and an empty newline tag joins the lines so the comment stays one
                    // segment.
                    if (i < htmlBlock.Lines.Count - 1)
                    {
                        end += lineWithoutTheComment.Length + lineSlice.Slice.NewLine.AsString().Length;

                        sectionText.AppendITag(SectionTagFactory.CreateSectionTag(Environment.NewLine, SectionTag.Types.Empty, false, true), false, false, false, false, false);
                    }
                }
            }

            // Flushes the collected text when the last line had no closing marker; after the split
            // above the SectionText is empty, and WriteOutSectionText then does nothing.
            WriteOutSectionText(sectionText, skeletonParameters, importContext, lineCountBelongingToOnePartLabel, false);

            // Copies the source from end to the block's end to the skeleton (in the example, the
            // closing marker) and moves the cursor past the block.
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter,
                skeletonParameters.MarkdownString, end, htmlBlock.Span.End + 1);
            skeletonParameters.SetStartIndexForSkeleton(htmlBlock.Span.End + 1);
        }

        /// <summary>
        /// Returns a newline count that depends on the branch taken: zero for blocks copied
        /// unchanged, the number of newline values written from tags for inline labels, and a
        /// figure derived from the embedded file's line count for placeholders.
        /// </summary>
        public static int ExportHtmlBlock(HtmlBlock htmlBlock, ExportContext exportContext, List<DocumentExportInfo.EmbeddedDocument> embeddedDocuments)
        {
            int numberOfInsertedNewlineCharacters = 0;
            ExportFileParams exportFileParams = exportContext.ExportFileParams;
            StreamWriter writer = exportFileParams.ExportedFileStreamWriter;
            string text = exportFileParams.MarkdownString.Substring(htmlBlock.Span.Start, htmlBlock.Span.Length);

            int additionalNewlinePadding = 0;
            //If is html block placeholder
            if (MarkdownConstants.RentaZoLabelRegexForHtmlBlock.IsMatch(text) && embeddedDocuments != null && embeddedDocuments.Count > 0)
            {
                // The padding of 2 widens the consumed range by two characters on each side, so
                // those characters before and after the block are not copied from the source.
                additionalNewlinePadding = 2;

                WriteDataToFile.WriteValueToFile(writer, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, htmlBlock.Span.Start - additionalNewlinePadding);
                exportFileParams.SetIndexOfAlreadyProcessedText(htmlBlock.Span.End + 1 + additionalNewlinePadding);
                string filename = text.Substring("<MEMOQLABELFORHTMLBLOCKS>".Length + 2, text.Length - 2 * "<SKCOLBLMTHROFLEBALQOMEM>".Length - 2 * additionalNewlinePadding);
                // The lookup matches the document name exactly; if nothing matches, nothing is
                // written, but the placeholder is still consumed because the processed index has
                // already moved past it.
                string filepath = embeddedDocuments.Find(doc => doc.DocumentName.Equals(filename))?.FilePath;
                if (filepath != null)
                {
                    int numberOfLinesInMarkdownContent = WriteDataToFile.WriteLinesToFile(filepath, writer);
                    numberOfInsertedNewlineCharacters = numberOfLinesInMarkdownContent - 5;
                }
            }
            //If it's a rentazo label with inline content using the html block format (wouldn't work with the inline format)
            else if (htmlBlock.Type == HtmlBlockType.Comment
                && MarkdownConstants.RentaZoLabelRegex.IsMatch(htmlBlock.Lines.Lines[0].Slice.Text.Substring(htmlBlock.Lines.Lines[0].Slice.Start, htmlBlock.Lines.Lines[0].Slice.Length)))
            {
                WriteDataToFile.WriteValueToFile(writer, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, htmlBlock.Lines.Lines[0].Slice.Start);
                exportFileParams.SetIndexOfAlreadyProcessedText(htmlBlock.Span.End + 1);

                string wholeLine = htmlBlock.Lines.Lines[0].Slice.Text.Substring(htmlBlock.Lines.Lines[0].Slice.Start, htmlBlock.Lines.Lines[0].Slice.Length);
                writer.Write(wholeLine.Substring(0, wholeLine.IndexOf("<!--") + 4));
                // The text between the label prefix and its suffix marker is the part label id;
                // int.Parse throws if that text is not numeric.
                string rentaZoLabelText = wholeLine.Substring(wholeLine.IndexOf("<!--") + 4 + "MEMOQLABELFORMARKDOWN_".Length);
                rentaZoLabelText = rentaZoLabelText.Substring(0, rentaZoLabelText.IndexOf("_NWODKRAMROFLEBALQOMEM"));
                int partLabelId = int.Parse(rentaZoLabelText);
                // Section ids are 1-based, hence partLabelId - 1. Plain chars are written
                // directly, and "mq:ch" tags write their first attribute value, with each
                // Environment.NewLine value counted. Structural tags and chars with no value write
                // nothing.
                foreach (SectionChar sectionChar in exportContext.Sections[partLabelId - 1].Target.Chars)
                {
                    if (sectionChar.ITag != null && sectionChar.ITag.Name.Equals("mq:ch"))
                    {
                        string val = sectionChar.ITag.Attributes[0].Value;
                        writer.Write(val);
                        if (val.Equals(Environment.NewLine))
                        {
                            numberOfInsertedNewlineCharacters++;
                        }
                    }
                    else if (!sectionChar.IsStructuralTag)
                    {
                        if (sectionChar.Char.HasValue)
                        {
                            writer.Write(sectionChar.Char.Value);
                        }
                    }
                }
                // Writes from the closing marker to the end of the first line, so any text after
                // the comment on that line is kept.
                writer.Write(wholeLine.Substring(wholeLine.IndexOf("-->")));
            }
            else
            {
                WriteDataToFile.WriteValueToFile(writer, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, htmlBlock.Span.Start);
                // The processed index stops at the block start, so the shared write below copies
                // the block unchanged.
                exportFileParams.SetIndexOfAlreadyProcessedText(htmlBlock.Span.Start);
            }

            // In the first two branches the processed index already sits at this end, so this
            // write copies nothing; in the last branch it copies the whole block.
            WriteDataToFile.WriteValueToFile(writer, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, htmlBlock.Span.End + 1 + additionalNewlinePadding);
            exportFileParams.SetIndexOfAlreadyProcessedText(htmlBlock.Span.End + 1 + additionalNewlinePadding);

            return numberOfInsertedNewlineCharacters;
        }

        /// <summary>
        /// Emits one finished piece of comment text. Whitespace-only text goes straight to the
        /// skeleton as characters; anything else becomes a new section, referenced from the
        /// skeleton by a part label.
        /// </summary>
        private static void WriteOutSectionText(SectionText sectionText, SkeletonParameters skeletonParameters, ImportContext importContext, Dictionary<int, int> lineCountBelongingToOnePartLabel, bool writePreviewLabel)
        {
            if (sectionText.Length > 0)
            {
                // Chars that hold tags have no Char value, so a newline tag makes this test false
                // and the text is treated as content.
                if (sectionText.Chars.All(item => item.Char.HasValue && char.IsWhiteSpace(item.Char.Value)))
                {
                    skeletonParameters.SkeletonStreamWriter.Write(sectionText.Chars.Where(x => x.Char.HasValue).Select(x => x.Char.GetValueOrDefault()).ToArray());
                }
                else
                {
                    WriteDataToFile.WriteRentaZoLabelToFile(skeletonParameters.SkeletonStreamWriter, importContext.PartLabel);

                    importContext.AddSection(sectionText, null, writePreviewLabel);
                    // Each new section starts with a line count of 1; Dictionary.Add throws if
                    // this part label is already recorded.
                    lineCountBelongingToOnePartLabel.Add(importContext.PartLabel, 1);
                }
            }
        }
    }
}
