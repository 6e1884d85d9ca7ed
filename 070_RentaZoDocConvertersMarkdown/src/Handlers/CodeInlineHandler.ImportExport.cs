using Markdig.Syntax.Inlines;
using Markdig.Helpers;
using RentaZo.DocConverterFramework.Sdk;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Markdig.Parsers;
using Markdig.Syntax;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class CodeInlineHandler
    {
        public static void Import(CodeInline codeInline, CodeInlineImportContext codeInlineImportContext)
        {
            string delimiter = new string(codeInline.Delimiter, codeInline.DelimiterCount);
            string content = codeInline.ContentWithTrivia.Text.Substring(codeInline.ContentWithTrivia.Start,
                codeInline.ContentWithTrivia.End - codeInline.ContentWithTrivia.Start + 1);

            DoImport(delimiter, content, codeInlineImportContext);
        }
        
        internal static void DoImport(string delimiter, string content, CodeInlineImportContext codeInlineImportContext)
        {
            // Replaces tabs and newline chars present in the content with whitespace.
            // This is done because content is exported as an attribute of a section tag, so if there are tabs and newline chars, 
            // the output will have tabs and newline characters. 
            content = content.Replace("\t", " ").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
            
            var sectionTag = new SectionTag(SectionTag.Types.Empty, "mq:mdCodeSpan");

            var contentSectionAttribute = new SectionAttribute("content", content);
            if (!string.IsNullOrEmpty(content))
            {
                // The content is only made translatable when code blocks are imported as translatable.
                if (codeInlineImportContext.CodeBlocksImportOptions == CodeBlocksImportOptions.ImportAsTranslatable)
                {
                    // Content made only of whitespace is never made translatable.
                    if (!content.All(c => char.IsWhiteSpace(c)))
                    {
                        contentSectionAttribute.IsTranslatable = true;
                        codeInlineImportContext.SectionAttributes.Add(contentSectionAttribute);
                    }
                }

                sectionTag.Attributes.Add(contentSectionAttribute);
            }
            
            // The delimiter is stored as written, for example two backticks, so Export can rebuild
            // the span with the same fence length.
            sectionTag.Attributes.Add(new SectionAttribute("delimiter", delimiter));
            
            sectionTag.Attributes.Add(new SectionAttribute("id", 
                codeInlineImportContext.CodeSpanInlineTagIdNumber.ToString()));

            FormattingHandler.AppendSectionTagToSectionText(
                codeInlineImportContext.SectionText,
                codeInlineImportContext.FormattingInformation,
                codeInlineImportContext.InterpretFormattingAsInlineTag,
                sectionTag,
                codeInlineImportContext.PreviewCreator);
        }

        public static string Export(SectionTag sectionTag)
        {
            // sectionTags are tracked by their sections, so if we get here, this is automatically a sectionTag. So it does not need to be checked for null.
            // But in the future, if the exporter's code changes, those sectionTags can be of other types, 
            // and some circumstances may arise in which we need to export tags as well.
            // So it is checked here, for safety.
            if (sectionTag == null || sectionTag.Name != "mq:mdCodeSpan")
                return string.Empty;

            var delimiter = sectionTag.Attributes.Find(att => att.Name == "delimiter")?.Value ?? string.Empty;
            var content = sectionTag.Attributes.Find(att => att.Name == "content")?.Value ?? string.Empty;

            // A content attribute of "x" with delimiter "``" gives "``x``"; an empty content,
            // which was never added, gives just the doubled delimiter.
            return delimiter + content + delimiter;
        }

        public static int Export(
            CodeInline codeInline, 
            ExportContext exportContext,
            CodeBlocksImportOptions codeBlocksImportOptions,
            bool importKnownTypesAsEmbeddedObjects, 
            List<DocumentExportInfo.EmbeddedDocument> embeddedDocuments)
        {
            // With DoNotImport nothing is written here and no embedded object is used.
            if (codeBlocksImportOptions == CodeBlocksImportOptions.DoNotImport) return 0;

            var embeddedObjectsUsedForExport = 0;
            var contentSlice = codeInline.ContentWithTrivia;
            var content = contentSlice.Text.Substring(contentSlice.Start, contentSlice.Length);

            // If content contains a label and beginningOfContentLines (content till first \n and first space) is a known type,
            // the code block is to be exported as embedded object.
            string beginningOfContentLines = content.Split('\n')[0].Split(' ')[0];

            // All four conditions are needed; otherwise the content is rewritten in place with its
            // labels resolved.
            if (content.Contains("MEMOQLABELFORFENCEDCODEBLOCKS_") &&
                importKnownTypesAsEmbeddedObjects &&
                MarkdownConstants.KnownTypes.Contains(beginningOfContentLines) &&
                embeddedDocuments?.Count > 0)
            {
                embeddedObjectsUsedForExport = ExportEmbeddedFencedCodeBlock(codeInline, exportContext, content, embeddedDocuments);
            }
            else
            {
                ExportInlinedFenceCodeBlock(codeInline, exportContext, content);
            }

            return embeddedObjectsUsedForExport;
        }

        private static void ExportInlinedFenceCodeBlock(
            CodeInline codeInline,
            ExportContext exportContext,
            string content)
        {
            //As the content will be written to the skeleton, it needs to be exported as non-embedded code block.
            var exportContextFileParams = exportContext.ExportFileParams;
            var skeletonStreamWriter = exportContextFileParams.ExportedFileStreamWriter;
            string delimiter = new string(codeInline.Delimiter, codeInline.DelimiterCount);
            var matches = MarkdownConstants.RentaZoLabelRegex.Matches(content);
            int index = 0;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(delimiter);
            foreach (Match match in matches)
            {
                int partLabel = int.Parse(
                    match.Value.TrimStart("MEMOQLABELFORMARKDOWN_".ToCharArray())
                        .TrimEnd("_NWODKRAMROFLEBALQOMEM".ToCharArray()));
    
                // The text before each label is copied unchanged; the label is then replaced by
                // the section's target text.
                stringBuilder.Append(content.Substring(index, match.Index - index));
                // Only plain characters are kept; structural tags and entries without a character
                // are dropped, so formatting from the target does not reach the code.
                string ss = string.Join("", exportContext.Sections[partLabel - 1]
                    .Target.Chars.Select(ch => ch.IsStructuralTag || !ch.Char.HasValue ? "" : ch.Char.Value.ToString()));
    
                stringBuilder.Append(ss);
                index = match.Index + match.Length;
            }
            
            stringBuilder.Append(content.Substring(index));
            stringBuilder.Append(delimiter);
            
            skeletonStreamWriter.Write(stringBuilder.ToString());
        }

        private static int ExportEmbeddedFencedCodeBlock(
            CodeInline codeInline,
            ExportContext exportContext,
            string content, 
            List<DocumentExportInfo.EmbeddedDocument> embeddedDocuments)
        {
            var delimiter = new string(codeInline.Delimiter, codeInline.DelimiterCount);
            // The info and its newline must be found before the embedded document is exported so
            // the opening fence line is written first.
            var (info, infoNewline) = GetInfoAndNewlineFromContent(content);
            var (whiteSpaceString, whiteSpaceNewline) = GetWhitespaceAndNewlineBeforeClosingFence(content);

            exportContext.ExportFileParams.ExportedFileStreamWriter.Write(
                delimiter + info + infoNewline.AsString());

            // A synthetic fenced block reuses the fenced code block export for this inline span;
            // the trivia fields are set to empty so no extra text is written.
            var fencedCodeBlock = new FencedCodeBlock(new FencedCodeBlockParser());
            
            fencedCodeBlock.Span = 
                new SourceSpan(codeInline.Span.Start, codeInline.Span.End);
            fencedCodeBlock.OpeningFencedCharCount = codeInline.DelimiterCount;
            fencedCodeBlock.ClosingFencedCharCount = codeInline.DelimiterCount;
            fencedCodeBlock.FencedChar = codeInline.Delimiter;
            fencedCodeBlock.UnescapedInfo = new StringSlice(info);
            fencedCodeBlock.InfoNewLine = infoNewline;
            fencedCodeBlock.TriviaAfterFencedChar = StringSlice.Empty;
            fencedCodeBlock.TriviaAfterInfo = StringSlice.Empty;
            fencedCodeBlock.UnescapedArguments = StringSlice.Empty;
            fencedCodeBlock.TriviaAfterArguments = StringSlice.Empty;
            fencedCodeBlock.TriviaBeforeClosingFence = new StringSlice(whiteSpaceString);

            var embeddedObjectsUsedForExport = FencedCodeBlockHandler.Export(
                fencedCodeBlock, exportContext, embeddedDocuments, true);

            // The closing fence is written with the newline and the spaces that came before it in
            // the content, so the layout is kept.
            exportContext.ExportFileParams.ExportedFileStreamWriter.Write(
                whiteSpaceNewline.AsString() + whiteSpaceString + delimiter);

            return embeddedObjectsUsedForExport;
        }

        private static (string, NewLine) GetInfoAndNewlineFromContent(string content)
        {
            // This can contain whitespaces.
            var info = content.Substring(0, content.IndexOf("MEMOQLABELFORFENCEDCODEBLOCKS_"));

            // Defaults to line feed when the info does not end with a line break.
            NewLine infoNewline = NewLine.LineFeed;

            // Only the last linebreak before the label is taken out of the info; it is returned as the info's newline.
            if (info.EndsWith("\n"))
            {
                int substringLength = 1;
                if (info.EndsWith("\r\n"))
                {
                    infoNewline = NewLine.CarriageReturnLineFeed;
                    substringLength = 2;
                }

                info = info.Substring(0, info.Length - substringLength);
            }
            else if (info.EndsWith("\r")) 
            {
                infoNewline = NewLine.CarriageReturn;
                info = info.Substring(0, info.Length - 1);
            }

            return (info, infoNewline);
        }
        
        private static (string, NewLine) GetWhitespaceAndNewlineBeforeClosingFence(string content)
        {
            int whiteSpaceCount = 0;

            // Only spaces are counted; tabs before the closing fence are not kept in
            // whiteSpaceString.
            while (content.EndsWith(" "))
            {
                whiteSpaceCount++;
                content = content.Substring(0, content.Length - 1);
            }

            string whiteSpaceString = new string(' ', whiteSpaceCount);
            
            // By the time we get here, the trailing whitespaces if any, are taken out of the content.
            // The remaining linebreak at the end belongs to the closing fence.
            NewLine whiteSpaceNewline = NewLine.LineFeed;

            // Any other ending falls back to line feed.
            if (content.EndsWith("\r\n"))
                whiteSpaceNewline = NewLine.CarriageReturnLineFeed;
            else if (content.EndsWith("\r"))
                whiteSpaceNewline = NewLine.CarriageReturn;

            return (whiteSpaceString, whiteSpaceNewline);
        }
    }

    internal class CodeInlineImportContext : HandlerImportContextBase
    {
        public CodeInlineImportContext(CodeBlocksImportOptions codeBlocksImportOptions, SectionText sectionText, List<SectionAttribute> sectionAttributes,
            FormattingInformation formattingInformation, bool interpretFormattingAsInlineTag, PreviewCreator previewCreator, int codeSpanInlineTagIdNumber)
            : base(sectionText, sectionAttributes, formattingInformation, interpretFormattingAsInlineTag, previewCreator, null)
        {
            CodeBlocksImportOptions = codeBlocksImportOptions;
            CodeSpanInlineTagIdNumber = codeSpanInlineTagIdNumber;
        }

        public CodeBlocksImportOptions CodeBlocksImportOptions { get; }
        public int CodeSpanInlineTagIdNumber { get; }
    }
}
