/*
 * Writes code block lines into the skeleton and sections on import, and rebuilds them on export.
 * Import walks each line, copies the markdown between lines into the skeleton and replaces each
 * line with a label, unless the line is empty or all whitespace. It registers the line's text as a
 * section. Export walks the same lines, copies the untouched markdown, and swaps each label in a
 * line for the exported target text of its section. Both passes advance a shared "already
 * processed" index to just past each line.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class CodeBlockHandler
    {
        public static void Import(CodeBlock codeBlock, ImportContext importContext)
        {
            // With no line array nothing is written and the skeleton start index stays where it
            // was.
            if (codeBlock.Lines.Lines == null) return;

            var enumerableOfCodeBlockStringLines = codeBlock.Lines.Lines;

            // Count bounds the loop because the backing array can hold more slots than there are
            // lines.
            for (int j = 0; j < codeBlock.Lines.Count; j++)
            {
                var sectionText = new SectionText();

                var slice = enumerableOfCodeBlockStringLines[j].Slice;
                int k;
                // The slice end is inclusive, so the loop runs up to and including End.
                for (k = slice.Start; k < slice.End + 1; k++)
                {
                    var c = slice.Text[k];

                    // A tab becomes an empty inline tag rather than a plain character in the
                    // section text.
                    if (c == '\t')
                    {
                        SectionTag sectionTag = SectionTagFactory.CreateSectionTag(
                            "\t",
                            SectionTag.Types.Empty,
                            false,
                            true);

                        sectionText.AppendITag(sectionTag, false, false, false,
                            false, false);

                        importContext.PreviewCreator?.AddMarkdownInlineTagPreviewInfo(sectionTag);
                        continue;
                    }

                    sectionText.AppendString(c);
                }

                var skeletonParams = importContext.SkeletonParameters;

                // Copies the markdown between the last written position and the start of this
                // line, such as indentation or line breaks.
                WriteDataToFile.WriteValueToFile(
                    skeletonParams.SkeletonStreamWriter,
                    skeletonParams.MarkdownString,
                    skeletonParams.StartIndexForSkeleton,
                    slice.Start);

                // Start 10 and End 14 cover five characters, so the next copy starts at 15.
                skeletonParams.SetStartIndexForSkeleton(slice.End + 1);

                if (sectionText.Length > 0)
                {
                    // A line made only of whitespace characters is written to the skeleton
                    // verbatim and creates no section.
                    if (sectionText.Chars.All(item => item.Char.HasValue && char.IsWhiteSpace(item.Char.Value)))
                    {
                        //Currently only applicable for code blocks with tab(s) only ("\t").
                        var chars = sectionText.Chars.Where(x => x.Char.HasValue)
                            .Select(x => x.Char.GetValueOrDefault()).ToArray();
                        skeletonParams.SkeletonStreamWriter.Write(chars);
                        importContext.PreviewCreator?.InsertValueWithNewline(chars);
                        continue;
                    }

                    // The label stands in for the line in the skeleton, and Export later resolves
                    // it back to the section's text.
                    WriteDataToFile.WriteRentaZoLabelToFile(skeletonParams.SkeletonStreamWriter,
                        importContext.PartLabel);

                    importContext.AddSection(sectionText, null, true);
                    importContext.PreviewCreator?.InsertNewline();
                    continue;
                }

                // An empty line adds no section, but the preview still gets its newline to keep
                // the line layout.
                importContext.PreviewCreator?.InsertNewline();
            }
        }

        public static void Export(
            CodeBlock codeBlock,
            ExportContext exportContext,
            NumberOfFormattingsUsed numberOfFormattingsUsed,
            bool interpretFormattingAsInlineTag,
            string quoteBlockChars)
        {
            if (codeBlock.Lines.Lines == null) return;

            var currentContext = exportContext.ExportFileParams;
            var skeletonStreamWriter = currentContext.ExportedFileStreamWriter;
            var linesEnumerable = codeBlock.Lines.Lines;

            for (int j = 0; j < codeBlock.Lines.Count; j++)
            {
                var slice = linesEnumerable[j].Slice;
                // Mirrors the import step: copies the unchanged markdown up to this line's start,
                // then moves the index past the line's inclusive end.
                WriteDataToFile.WriteValueToFile(
                    skeletonStreamWriter,
                    currentContext.MarkdownString,
                    currentContext.IndexOfAlreadyProcessedText,
                    slice.Start);

                currentContext.SetIndexOfAlreadyProcessedText(slice.End + 1);

                string codeBlockContent = slice.Text.Substring(slice.Start, slice.End - slice.Start + 1);
                var rentazoLabels = MarkdownConstants.RentaZoLabelRegex.Matches(codeBlockContent);

                //The start index where we need to read from the codeblock's content.
                var codeBlockContentIndex = 0;

                foreach (Match rentazoLabel in rentazoLabels)
                {
                    // Trimming the label's fixed letter and underscore characters leaves only its
                    // digits, which form a 1-based section number.
                    var partLabelId = int.Parse(rentazoLabel.Value
                        .TrimStart("MEMOQLABELFORMARKDOWN_".ToCharArray())
                        .TrimEnd("_NWODKRAMROFLEBALQOMEM".ToCharArray()));

                    //If rentazoLabel.Index != 0, we need to write a part from codeBlockContent.
                    skeletonStreamWriter.Write(
                        codeBlockContent.Substring(codeBlockContentIndex, rentazoLabel.Index - codeBlockContentIndex));

                    var result = FormattingHandler.Export(
                        exportContext.Sections[partLabelId - 1].Target.Chars, numberOfFormattingsUsed,
                        interpretFormattingAsInlineTag, EscapeOptions.DoNotUnescape, quoteBlockChars);
                    skeletonStreamWriter.Write(result.Result);
                    if (result.FoundUnderlinedPieceOfText)
                    {
                        exportContext.ProgressContext.LogWarning(
                            LocalizedMessages.UnderlinedTextAtExportMessage());
                    }

                    // The next copy resumes right after the matched label.
                    codeBlockContentIndex = rentazoLabel.Index + rentazoLabel.Length;
                }

                skeletonStreamWriter.Write(codeBlockContent.Substring(codeBlockContentIndex));
            }
        }
    }
}
