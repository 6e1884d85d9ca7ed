/*
 * Moves fenced code blocks between a Markdown source and a skeleton file. On import, a block
 * becomes one translatable segment per line, is only added to the preview, or, for a known info
 * string, has its content replaced in the skeleton by a label naming an embedded file. On export,
 * the text around each block is copied to the output, and a labeled block's content is swapped
 * back for the named embedded document's lines. Both directions advance a stored index so text
 * already copied is not copied again.
 */
using System.Collections.Generic;
using System.Linq;
using Markdig.Syntax;
using RentaZo.DocConverters.Markdown.Preview;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class FencedCodeBlockHandler
    {
        #region Methods

        /// <summary>
        /// Only the ImportAsTranslatable option touches the skeleton here; any other option just
        /// adds the block's lines to the preview, if a preview creator exists.
        /// </summary>
        public static void Import(FencedCodeBlock fencedCodeBlock, FencedCodeBlockImportContext fencedCodeBlockImportContext)
        {
            if(fencedCodeBlockImportContext.CodeBlocksImportOptions == CodeBlocksImportOptions.ImportAsTranslatable)
            {
                if (fencedCodeBlockImportContext.ImportKnownTypesAsEmbeddedObjects)
                {
                    HandleImportKnownAsEmbeddedObject(fencedCodeBlock, fencedCodeBlockImportContext);
                }
                else
                {
                    HandleImportAsTranslatable(fencedCodeBlock, fencedCodeBlockImportContext);
                }
            }
            else
            {
                fencedCodeBlockImportContext.ImportContext.PreviewCreator?.AddFencedCodeBlockLinesToPreview(fencedCodeBlock, fencedCodeBlockImportContext.InfoString);
            }
        }

        /// <summary>
        /// Returns the embedded document's line count minus one when a labeled block is restored,
        /// otherwise 0. When fencedCodeBlockWasCodeInline is true, nothing from the Markdown string
        /// is written and the processed index is left alone; only embedded lines can be copied.
        /// </summary>
        public static int Export(FencedCodeBlock fencedCodeBlock, ExportContext exportContext, List<DocumentExportInfo.EmbeddedDocument> embeddedDocuments, bool fencedCodeBlockWasCodeInline = false)
        {
            var lineCount = 0;
            
            var exportFileParams = exportContext.ExportFileParams;
            
            var codeBlockProperties = FencedCodeBlockStaticMethods.GetFencedCodeBlockContext(fencedCodeBlock, exportFileParams.MarkdownString);
            var exportedFileStreamWriter = exportFileParams.ExportedFileStreamWriter;

            if (!fencedCodeBlockWasCodeInline)
            {
                // Copies the source text from the last processed index up to the start of the
                // block's content.
                WriteDataToFile.WriteValueToFile(exportedFileStreamWriter, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, codeBlockProperties.StartIndex);
            }

            // Labeled content is restored only when embedded documents were supplied; otherwise
            // the block takes the verbatim branch below.
            if (MarkdownConstants.RentaZoLabelRegexForFencedCodeBlock.IsMatch(codeBlockProperties.Content) && embeddedDocuments != null && embeddedDocuments.Count > 0)
            {
                if (!fencedCodeBlockWasCodeInline)
                {
                    // Moving past the content end keeps the label text itself out of the output.
                    exportFileParams.SetIndexOfAlreadyProcessedText(codeBlockProperties.EndIndex + 1);
                }

                const int numberOfEscapedCharacters = 30; // length of MEMOQLABELFORFENCEDCODEBLOCKS_ and _SKCOLBEDOCDECNEFROFLEBALQOMEM

                // Strips the 30-char prefix and the 30-char suffix, so a 70-char content yields
                // the 10 chars starting at index 30.
                var filename = codeBlockProperties.Content.Substring("MEMOQLABELFORFENCEDCODEBLOCKS_".Length,
                    codeBlockProperties.Content.Length - 2 * numberOfEscapedCharacters);

                // The name match is exact and case-sensitive; with no match, nothing replaces the
                // content and lineCount stays 0.
                var embeddedDocumentPath = embeddedDocuments.Find(doc => doc.DocumentName.Equals(filename))?.FilePath;
                if (embeddedDocumentPath != null)
                {
                    lineCount = WriteDataToFile.WriteLinesToFile(embeddedDocumentPath, exportedFileStreamWriter) - 1;
                }
            }
            else if (!fencedCodeBlockWasCodeInline)
            {
                // Resetting to the content start lets the next write copy the content verbatim
                // together with the rest of the block.
                exportFileParams.SetIndexOfAlreadyProcessedText(codeBlockProperties.StartIndex);
            }

            if (!fencedCodeBlockWasCodeInline)
            {
                // Writes what remains through the block's last character, Span.End, and marks it
                // processed.
                WriteDataToFile.WriteValueToFile(exportedFileStreamWriter, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, fencedCodeBlock.Span.End + 1);
                exportFileParams.SetIndexOfAlreadyProcessedText(fencedCodeBlock.Span.End + 1);
            }

            return lineCount;
        }

        /// <summary>
        /// Emits the preview's opening tag, then for each line one segment plus a preview newline,
        /// then the closing tag with an empty info string.
        /// </summary>
        private static void HandleImportAsTranslatable(FencedCodeBlock fencedCodeBlock, FencedCodeBlockImportContext fencedCodeBlockImportContext)
        {
            var previewCreator = fencedCodeBlockImportContext.ImportContext.PreviewCreator;
            
            previewCreator?.InsertHtmlTag(fencedCodeBlock, true, fencedCodeBlockImportContext.InfoString);
            
            for (var i = 0; i < fencedCodeBlock.Lines.Count; i++)
            {
                var line = fencedCodeBlock.Lines.Lines[i];

                var sectionText = new SectionText();

                // Slice.Text is the whole source buffer, so only the slice's own range is copied.
                sectionText.AppendString(line.Slice.Text.Substring(line.Slice.Start, line.Slice.Length));

                StartNewSegment(sectionText, line.Slice.Start, line.Slice.End, fencedCodeBlockImportContext.ImportContext, fencedCodeBlockImportContext.LineCountBelongingToOnePartLabel);

                previewCreator?.InsertNewline();
            }
            
            previewCreator?.InsertHtmlTag(fencedCodeBlock, false, "");
        }

        /// <summary>
        /// Unknown info strings fall back to translatable lines; known ones are handled only when
        /// ImportEmbeddedObjects is set, and otherwise this method writes nothing for the block.
        /// </summary>
        private static void HandleImportKnownAsEmbeddedObject(FencedCodeBlock fencedCodeBlock, FencedCodeBlockImportContext fencedCodeBlockImportContext)
        {
            if (MarkdownConstants.KnownTypes.Contains(fencedCodeBlockImportContext.InfoString))
            {
                if (fencedCodeBlockImportContext.ImportEmbeddedObjects)
                {
                    HandleKnownTypes(fencedCodeBlock, fencedCodeBlockImportContext);
                }
            }
            else
            {
                HandleImportAsTranslatable(fencedCodeBlock, fencedCodeBlockImportContext);
            }
        }

        /// <summary>
        /// The label's file name joins FencedCodeBlockFilename, the block number and an extension
        /// from the info string; number 3 with extension json gives the base name followed by
        /// 3.json.
        /// </summary>
        private static void HandleKnownTypes(FencedCodeBlock fencedCodeBlock, FencedCodeBlockImportContext fencedCodeBlockImportContext)
        {
            fencedCodeBlockImportContext.ImportContext.PreviewCreator?.AddFencedCodeBlockLinesToPreview(fencedCodeBlock, fencedCodeBlockImportContext.InfoString);

            var skeletonParameters = fencedCodeBlockImportContext.ImportContext.SkeletonParameters;
            
            var codeBlockProperties = FencedCodeBlockStaticMethods.GetFencedCodeBlockContext(fencedCodeBlock, skeletonParameters.MarkdownString);

            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, codeBlockProperties.StartIndex);
            skeletonParameters.SetStartIndexForSkeleton(codeBlockProperties.EndIndex + 1);

            var extensionBasedOnInfoString = FencedCodeBlockStaticMethods.GetExtensionBasedOnInfoString(fencedCodeBlockImportContext.InfoString);

            var filenameForFencedCodeBlock = $"{MarkdownConstants.FencedCodeBlockFilename}{fencedCodeBlockImportContext.FencedCodeBlockNumber}.{extensionBasedOnInfoString}";
            WriteDataToFile.WriteRentaZoLabelForFencedCodeBlockToFile(skeletonParameters.SkeletonStreamWriter, filenameForFencedCodeBlock);

            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, fencedCodeBlock.Span.End + 1);
            skeletonParameters.SetStartIndexForSkeleton(fencedCodeBlock.Span.End + 1);
        }

        /// <summary>
        /// Copies skeleton text up to the line start and skips the line; a whitespace-only line is
        /// written back as-is, any other non-empty line becomes a part label plus a section, and an
        /// empty line adds nothing more.
        /// </summary>
        private static void StartNewSegment(SectionText sectionText, int startIndex, int endIndex, ImportContext importContext, Dictionary<int, int> lineCountBelongingToOnePartLabel)
        {
            var skeletonParameters = importContext.SkeletonParameters;

            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, startIndex);
            skeletonParameters.SetStartIndexForSkeleton(endIndex + 1);
            if (sectionText.Length > 0)
            {
                if (sectionText.Chars.All(item => item.Char.HasValue && char.IsWhiteSpace(item.Char.Value)))
                {
                    skeletonParameters.SkeletonStreamWriter.Write(sectionText.Chars
                        .Where(x => x.Char.HasValue)
                        .Select(x => x.Char.GetValueOrDefault()).ToArray());
                    return;
                }

                WriteDataToFile.WriteRentaZoLabelToFile(skeletonParameters.SkeletonStreamWriter, importContext.PartLabel);

                importContext.AddSection(sectionText, null, true);

                // to remember how many cells + 1 are there in one part label. This number is used for creating the 'rentazo-part' tag in skeleton file.
                lineCountBelongingToOnePartLabel.Add(importContext.PartLabel, 1);
            }
        }

        #endregion Methods
    }
}
