/*
 * Decides what each Markdown line break becomes on import, and writes it back on export. Import
 * first drops the break that ends a paragraph or definition term. It then applies the soft or hard
 * option: a plain space, an empty inline tag that keeps the surrounding whitespace as pre and post
 * information, or closing the current section behind a part label in the skeleton.
 * LineBreakImportContext carries the shared section text, options, per-label line counts and a
 * running tag id through these steps. Export writes the source newline for soft breaks and
 * Environment.NewLine for hard ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Markdig.Extensions.DefinitionLists;
using Markdig.Extensions.Footnotes;
using Markdig.Helpers;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using RentaZo.DocConverterFramework.Sdk;
using System.IO;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    static class LineBreakHandler
    {
        /// <summary>
        /// Handles the line break according to the soft and hard line break import options.
        /// </summary>
        /// <param name="lineBreakInline"></param>
        /// <param name="lineBreakImportContext"></param>
        public static void Import(LineBreakInline lineBreakInline, LineBreakImportContext lineBreakImportContext)
        {            
            //Check if we should ignore the line break
            ContainerInline parent = lineBreakInline.Parent;
            if (parent != null)
            {
                //We should ignore line breaks present at the end of paragraphs.
                //Because if this was not the case every paragraph in MarkDown would be imported as two rentaZo rows, because a paragraph always has a line break at the end.
                //This behavior is not according to CommonMark spec
                if (parent.ParentBlock is ParagraphBlock || parent.ParentBlock is DefinitionTerm)
                {
                    LeafBlock parentBlock = parent.ParentBlock;

                    // Example: for text followed by a break and a footnote reference, the inlines
                    // are literal, break, FootnoteLink; everything after the break is a footnote
                    // link, so the break is dropped.
                    int linebreakIndex = parentBlock.Inline.ToList().IndexOf(lineBreakInline);
                    //If it is the last element or every other element is a footnote            
                    if ((parentBlock.Inline?.LastChild != null && parentBlock.Inline.LastChild.Equals(lineBreakInline)) ||
                        parentBlock.Inline.Skip(linebreakIndex + 1).All(child => child is FootnoteLink))
                        return;
                }
            }

            //Handling of hard line breaks
            if (lineBreakInline.IsHard)
            {
                HandleHardLineBreaks(lineBreakInline, lineBreakImportContext);
            }
            //Handling of soft line breaks
            else
            {
                HandleSoftLineBreaks(lineBreakInline, lineBreakImportContext);
            }
        }

        public static void Export(LineBreakInline lineBreakInline, StreamWriter writer)
        {
            //We should ignore line breaks present at the end of paragraphs.
            //Because if this was not the case every paragraph in MarkDown would be exported with an extra new line in the end
            //This behavior is not according to CommonMark spec
            ContainerInline containerInline = lineBreakInline.Parent;
            // Only paragraph blocks are checked here, while import also drops the final break of
            // definition terms.
            if (containerInline?.ParentBlock is ParagraphBlock && containerInline.LastChild != null && containerInline.LastChild.Equals(lineBreakInline))
                return;

            string lineBreakValue = GetLineBreakValue(lineBreakInline);

            // A backslash hard break writes its backslash directly before the newline, for example
            // a backslash followed by Environment.NewLine.
            if (lineBreakInline.IsBackslash)
                lineBreakValue = @"\" + lineBreakValue;

            writer.Write(lineBreakValue);
        }

        private static void HandleSoftLineBreaks(LineBreakInline lineBreakInline, LineBreakImportContext lineBreakImportContext)
        {
            switch (lineBreakImportContext.SoftLineBreakOptions)
            {
                // Both DoNotImport variants replace the break with a space so the words on either
                // side stay separated.
                case SoftLineBreakOptions.DoNotImport:
                    lineBreakImportContext.SectionText.AppendString(" ");
                    break;
                case SoftLineBreakOptions.DoNotImportButGenerateAverageLength:
                    // Counts an extra source line for the current part label; the indexer throws
                    // KeyNotFoundException if no entry exists yet for that label.
                    lineBreakImportContext.LineCountBelongingToOnePartLabel[lineBreakImportContext.ImportContext.PartLabel]++;
                    lineBreakImportContext.SectionText.AppendString(" ");
                    break;
                // The break is kept as an empty inline tag with isHard false, so the segment is
                // not split.
                case SoftLineBreakOptions.Import:
                    string preExtraInformation = GetPreExtraInformation(lineBreakInline);
                    string postExtraInformation = GetPostExtraInformation(lineBreakInline);

                    string lineBreakValue = GetLineBreakValue(lineBreakInline);
                    AddLineBreakSectionTag(lineBreakValue, preExtraInformation, postExtraInformation, false, lineBreakImportContext);
                    break;
            }
        }

        private static void HandleHardLineBreaks(LineBreakInline lineBreakInline, LineBreakImportContext lineBreakImportContext)
        {
            string preExtraInformation = GetPreExtraInformation(lineBreakInline);
            string postExtraInformation = GetPostExtraInformation(lineBreakInline);
            string lineBreakValue = GetLineBreakValue(lineBreakInline);

            switch (lineBreakImportContext.HardLineBreakOptions)
            {
                // The current section is closed first, and only then do the break and its
                // surrounding whitespace go to the skeleton, so they sit between part labels
                // rather than inside a section.
                case HardLineBreakOptions.StartNewSegment:
                    StartNewSegment(lineBreakImportContext.SectionText, lineBreakImportContext.SectionAttributes, lineBreakImportContext.ImportContext, lineBreakImportContext.LineCountBelongingToOnePartLabel);
                    lineBreakImportContext.ImportContext.SkeletonParameters.SkeletonStreamWriter.Write(preExtraInformation + lineBreakValue + postExtraInformation);
                    lineBreakImportContext.PreviewCreator?.InsertHtmlNewline();

                    break;
                // The tag is added before the section is closed, so the break ends up at the end
                // of the finished section.
                case HardLineBreakOptions.ImportAsInlineTagAndStartNewSegment:
                    AddLineBreakSectionTag(lineBreakValue, preExtraInformation, postExtraInformation, true, lineBreakImportContext);
                    StartNewSegment(lineBreakImportContext.SectionText, lineBreakImportContext.SectionAttributes, lineBreakImportContext.ImportContext, lineBreakImportContext.LineCountBelongingToOnePartLabel);
                    break;
                case HardLineBreakOptions.ImportAsInlineTag:
                    AddLineBreakSectionTag(lineBreakValue, preExtraInformation, postExtraInformation, true, lineBreakImportContext);
                    break;
                case HardLineBreakOptions.DoNotImport:
                    // An unimported hard break becomes a space, as soft breaks do.
                    lineBreakImportContext.SectionText.AppendString(" ");
                    break;
            }
        }

        private static void AddLineBreakSectionTag(string lineBreakValue, string preExtraInformation, string postExtraInformation, bool lineBreakIsHard, LineBreakImportContext lineBreakImportContext)
        {
            // Each tag takes the current id and then the counter advances, so ids are distinct
            // within one context. The counter was copied into the context as an int, so the
            // increase reaches later contexts only if LineBreakInlineTagIdNumber is read back.
            SectionTag sectionTag = SectionTagFactory.CreateSectionTag(lineBreakValue, SectionTag.Types.Empty, false, true, preExtraInformation, postExtraInformation);
            sectionTag.Attributes.Add(new SectionAttribute("id", lineBreakImportContext.LineBreakInlineTagIdNumber.ToString()));
            sectionTag.Attributes.Add(new SectionAttribute("isHard", lineBreakIsHard.ToString()));
            lineBreakImportContext.LineBreakInlineTagIdNumber++;

            lineBreakImportContext.SectionText.AppendITag(sectionTag);
            lineBreakImportContext.PreviewCreator?.AddMarkdownInlineTagPreviewInfo(sectionTag, lineBreakIsHard);
        }

        private static string GetPreExtraInformation(LineBreakInline lineBreakInline)
        {
            var preExtraInformation = string.Empty;

            // Example: a previous literal "foo  " yields "  "; for a backslash break the backslash
            // is appended after it, giving two spaces and a backslash.
            if (lineBreakInline.PreviousSibling is LiteralInline previousSibling)
            {
                preExtraInformation = GetEndingWhitespaces(previousSibling.ToString());
            }

            if (lineBreakInline.IsBackslash)
            {
                // The backslash is added after the whitespace, which puts it just before the
                // newline.
                preExtraInformation += @"\";
            }

            return preExtraInformation;
        }

        private static string GetPostExtraInformation(LineBreakInline lineBreakInline)
        {
            var postExtraInformation = string.Empty;

            // Only a literal directly after the break contributes; its leading whitespace becomes
            // the post information.
            if (lineBreakInline.NextSibling is LiteralInline nextSibling)
            {
                postExtraInformation = GetStartingWhitespaces(nextSibling.ToString());
            }

            return postExtraInformation;
        }

        private static string GetLineBreakValue(LineBreakInline lineBreakInline)
        {
            // Soft breaks keep the source newline, "\n" or "\r\n"; hard breaks are replaced with
            // Environment.NewLine.
            string lineBreakValue = lineBreakInline.NewLine.AsString();

            if (lineBreakInline.IsHard)
                lineBreakValue = Environment.NewLine;

            return lineBreakValue;
        }

        /// <summary>
        /// Writes out the part label and adds a new segment
        /// </summary>
        /// <param name="sectionText"></param>
        /// <param name="sectionAttributes"></param>
        /// <param name="importContext"></param>
        /// <param name="lineCountBelongingToOnePartLabel"></param>
        private static void StartNewSegment(SectionText sectionText, System.Collections.Generic.List<SectionAttribute> sectionAttributes, ImportContext importContext, System.Collections.Generic.Dictionary<int, int> lineCountBelongingToOnePartLabel)
        {
            // The label is written with PartLabel as it is before AddSection runs, while the line
            // count is recorded under PartLabel as read after AddSection.
            WriteDataToFile.WriteRentaZoLabelToFile(importContext.SkeletonParameters.SkeletonStreamWriter, importContext.PartLabel);

            importContext.AddSection(sectionText, sectionAttributes, true);
            lineCountBelongingToOnePartLabel.Add(importContext.PartLabel, 1);
        }

        /// <summary>
        /// Returns the leading run of whitespace, for example "  bar" gives "  "; it returns an
        /// empty string when content is empty or starts with a non-whitespace character.
        /// </summary>
        private static string GetStartingWhitespaces(string content)
        {
            var value = new StringBuilder();

            for (var i = 0; i < content.Length; i++)
            {
                if (!CharHelper.IsWhitespace(content[i]))
                {
                    break;
                }

                value.Append(content[i]);
            }
            return value.ToString();
        }

        /// <summary>
        /// Example: "ab \t" yields " \t"; content with no trailing whitespace yields an empty
        /// string.
        /// </summary>
        private static string GetEndingWhitespaces(string content)
        {
            var value = new StringBuilder();

            // The whitespace is collected from the end and inserted at the front, so it keeps its
            // original order.
            for (var i = content.Length - 1; i >= 0; i--)
            {
                if (!CharHelper.IsWhitespace(content[i]))
                {
                    break;
                }

                value.Insert(0, content[i]);
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// Bundles the state one line-break import needs; the base receives null and false for its
    /// third and fourth arguments and takes the preview creator from the import context.
    /// </summary>
    class LineBreakImportContext : HandlerImportContextBase
    {
        public LineBreakImportContext(SectionText sectionText, List<SectionAttribute> sectionAttributes, ImportContext importContext,
            SoftLineBreakOptions softLineBreakOptions, HardLineBreakOptions hardLineBreakOptions, Dictionary<int, int> lineCountBelongingToOnePartLabel,
            int lineBreakInlineTagIdNumber)
            : base(sectionText, sectionAttributes, null, false, importContext.PreviewCreator, lineCountBelongingToOnePartLabel)
        {
            ImportContext = importContext;
            SoftLineBreakOptions = softLineBreakOptions;
            HardLineBreakOptions = hardLineBreakOptions;
            LineBreakInlineTagIdNumber = lineBreakInlineTagIdNumber;
        }

        public ImportContext ImportContext { get; }
        public SoftLineBreakOptions SoftLineBreakOptions { get; }
        public HardLineBreakOptions HardLineBreakOptions { get; }
        /// <summary>
        /// Settable so AddLineBreakSectionTag can advance it; it starts from the constructor value.
        /// </summary>
        public int LineBreakInlineTagIdNumber { get; set; }
    }
}
