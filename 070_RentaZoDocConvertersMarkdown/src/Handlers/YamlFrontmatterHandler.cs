/*
 * Handles YAML front matter on import and export. Import either skips the block, replaces its
 * content in the skeleton with a label that names a file, or imports it as a code block between
 * opening and closing preview tags. Export copies the source text and swaps a one-line label for
 * the lines of the matching embedded document, then returns how many extra lines that added. Each
 * path moves a shared processed-text or skeleton start index past what it wrote, so blocks must be
 * handled in source order.
 */
using Markdig.Extensions.Yaml;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class YamlFrontmatterHandler
    {
        internal static void Import(YamlFrontMatterBlock yamlFrontMatterBlock, YamlFrontmatterImportContext yamlFrontmatterImportContext)
        {
            // With DoNotImport, the method returns before any write to the skeleton or preview.
            if (yamlFrontmatterImportContext.YamlFrontmatterImportOptions == YamlFrontmatterImportOptions.DoNotImport) return;

            // The embedded-object flag is checked before translatable import and, when set,
            // decides the path.
            if (yamlFrontmatterImportContext.ImportYamlFrontmatterAsEmbeddedObject)
            {
                HandleImportAsEmbeddedObject(yamlFrontMatterBlock, yamlFrontmatterImportContext);
                return;
            }
            HandleImportAsTranslatable(yamlFrontMatterBlock, yamlFrontmatterImportContext.ImportContext);
        }
        
        public static int Export(YamlFrontMatterBlock yamlFrontMatterBlock, ExportContext exportContext, 
            List<DocumentExportInfo.EmbeddedDocument> embeddedDocuments)
        {
            // Extra output lines compared with the source; it stays 0 unless a label is replaced
            // by file contents.
            var linesAddedAhead = 0;
            var exportFileParams = exportContext.ExportFileParams;
            var streamWriter = exportFileParams.ExportedFileStreamWriter;

            if (yamlFrontMatterBlock.Lines.Count > 0)
            {
                var contentStartIndex = YamlFrontMatterBlockExtensions.GetYamlFrontmatterContentStartIndex(yamlFrontMatterBlock);
                var contentEndIndex = YamlFrontMatterBlockExtensions.GetYamlFrontmatterContentEndIndex(yamlFrontMatterBlock);
                // If either index is missing, the whole block up to and including Span.End is
                // copied unchanged and 0 is returned.
                if(!(contentStartIndex.HasValue) || !(contentEndIndex.HasValue))
                {
                    WriteDataToFile.WriteValueToFile(streamWriter, exportFileParams.MarkdownString,
                        exportFileParams.IndexOfAlreadyProcessedText, yamlFrontMatterBlock.Span.End + 1);
                    exportFileParams.SetIndexOfAlreadyProcessedText(yamlFrontMatterBlock.Span.End + 1);
                    return 0;
                }

                // Copies from the processed index up to the content start, which takes in the
                // opening delimiter.
                WriteDataToFile.WriteValueToFile(streamWriter, exportFileParams.MarkdownString,
                            exportFileParams.IndexOfAlreadyProcessedText, contentStartIndex.Value);

                // Only a one-line body can be a label, and only when embedded documents exist;
                // otherwise the content is copied as it is.
                if ((yamlFrontMatterBlock.Lines.Count == 1) && (embeddedDocuments?.Count > 0))
                {
                    var lineSlice = yamlFrontMatterBlock.Lines.Lines[0].Slice;
                    var line = lineSlice.Text.Substring(lineSlice.Start, lineSlice.Length);
                    var lineIsRentaZoLabelRegex = MarkdownConstants.RentaZoLabelRegexForYamlFrontmatter.IsMatch(line);
                    
                    if (lineIsRentaZoLabelRegex)
                    {
                        // Moving past the content end drops the label text, so the final copy
                        // writes only what follows it.
                        exportFileParams.SetIndexOfAlreadyProcessedText(contentEndIndex.Value + 1);

                        // Removes the 18-character prefix and a suffix of the same length. For
                        // example, a 40-character line leaves 40 − 36 = 4 characters of filename.
                        var filename = line.Substring("MEMOQLABELFORYAML_".Length, 
                            line.Length - 2 * "_LMAYROFLEBALQOMEM".Length);
                        // The match is an exact string comparison. With no match or a null
                        // FilePath, nothing is written in place of the dropped label.
                        var embeddedDocument = embeddedDocuments.Find(doc => doc.DocumentName.Equals(filename));
                        var copyFromPath = embeddedDocument?.FilePath;

                        if (copyFromPath != null)
                        {
                            var numberOfLineRecordsAdded = WriteDataToFile.WriteLinesToFile(copyFromPath, streamWriter);
                            // The label filled one source line, so the result is lines written
                            // minus one; for example, 5 lines written gives 4.
                            linesAddedAhead = numberOfLineRecordsAdded - 1;
                        }
                    }
                    else
                    {
                        // The line is not a label, so resetting the index to the content start
                        // lets the final copy write the content unchanged.
                        exportFileParams.SetIndexOfAlreadyProcessedText(contentStartIndex.Value);
                    }
                }
                else
                {
                    exportFileParams.SetIndexOfAlreadyProcessedText(contentStartIndex.Value);
                }
            }

            // Copies everything left up to and including the block's last character, and moves the
            // index past it.
            WriteDataToFile.WriteValueToFile(streamWriter, exportFileParams.MarkdownString,
                exportFileParams.IndexOfAlreadyProcessedText, yamlFrontMatterBlock.Span.End + 1);
            exportFileParams.SetIndexOfAlreadyProcessedText(yamlFrontMatterBlock.Span.End + 1);
            return linesAddedAhead;
        }
        
        private static void HandleImportAsTranslatable(YamlFrontMatterBlock yamlFrontMatterBlock, ImportContext importContext)
        {
            var previewCreator = importContext.PreviewCreator;
            // The preview tag is opened before the code-block import and closed after it, so the
            // preview wraps the front matter.
            previewCreator?.InsertHtmlTag(yamlFrontMatterBlock, true, "");
            CodeBlockHandler.Import(yamlFrontMatterBlock, importContext);
            previewCreator?.InsertHtmlTag(yamlFrontMatterBlock, false, "");
        }

        private static void HandleImportAsEmbeddedObject(YamlFrontMatterBlock yamlFrontMatterBlock, 
                                                            YamlFrontmatterImportContext yamlFrontmatterImportContext)
        {
            // When embedded objects are off or the block is empty, nothing is written and the
            // skeleton index stays where it was.
            if(!yamlFrontmatterImportContext.ImportEmbeddedObjects || yamlFrontMatterBlock.Lines.Count == 0) return;

            var contentStartIndex = yamlFrontMatterBlock.GetYamlFrontmatterContentStartIndex();
            var contentEndIndex = yamlFrontMatterBlock.GetYamlFrontmatterContentEndIndex();
            if (!contentStartIndex.HasValue || !contentEndIndex.HasValue) return; 

            
            var skeletonParameters = yamlFrontmatterImportContext.ImportContext.SkeletonParameters;
            // Copies skeleton text from the current start index to the content start, which takes
            // in the opening delimiter.
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString,
                skeletonParameters.StartIndexForSkeleton, contentStartIndex.Value);
            // Jumping past the content end keeps the content itself out of the skeleton, and the
            // label written next stands in its place.
            skeletonParameters.SetStartIndexForSkeleton(contentEndIndex.Value + 1);
            WriteDataToFile.WriteRentaZoLabelForYamlFrontmatterToFile(
                skeletonParameters.SkeletonStreamWriter, MarkdownConstants.YamlFrontmatterFilename);
            // Copies the rest of the block and moves the skeleton index past its end.
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString,
                skeletonParameters.StartIndexForSkeleton, yamlFrontMatterBlock.Span.End + 1);
            skeletonParameters.SetStartIndexForSkeleton(yamlFrontMatterBlock.Span.End + 1);
        }
    }
}
