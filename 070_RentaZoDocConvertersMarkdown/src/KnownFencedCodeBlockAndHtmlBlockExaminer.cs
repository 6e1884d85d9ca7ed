/*
 * Scans Markdown for YAML front matter, fenced code blocks of known types, and runs of HTML
 * blocks. It writes the source text of each selected piece to its own file in the common storage
 * folder and records one import task per file, so another converter can import that file. All the
 * work runs in the constructor: it parses with the base pipeline, the ContainerBlock overload
 * recurses, and the LeafBlock overload does the extraction. HTML blocks are buffered in htmlBlocks
 * and written as one file when another leaf or the end of a container is reached.
 */
using Markdig.Extensions.Mathematics;
using Markdig.Extensions.Yaml;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Handlers;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Examines the markdown for known fenced code blocks and html blocks, and saves the well-known ones.
    /// </summary>
    internal class KnownFencedCodeBlockAndHtmlBlockExaminer : ImportExportBase
    {
        private readonly ImportTask importTask;

        private readonly MarkdownConfiguration configuration;

        /// <summary>
        /// Raised only for code blocks that pass every check, so exported code files are numbered
        /// 1, 2, 3 with no gaps.
        /// </summary>
        private int fencedCodeBlockNumber;

        private readonly CommonStorage commonStorage;

        private readonly string markdownString;

        /// <summary>
        /// Raised once per written HTML file, never for an empty buffer, so HTML files are also
        /// numbered without gaps.
        /// </summary>
        private int htmlBlockFileNumber;

        /// <summary>
        /// The pending run of HTML blocks in source order; HandleHtmlBlocks swaps in a new list
        /// after writing one.
        /// </summary>
        private List<HtmlBlock> htmlBlocks;

        /// <summary>
        /// Filled while the constructor runs and complete when it returns; the caller copies it
        /// into the parent task's embedded objects.
        /// </summary>
        public List<ImportTask> EmbeddedObjectImportTaskList { get; }

        /// <summary>
        /// Creates, then runs the examination.
        /// </summary>
        /// <param name="markdownString">The markdown string to examine.</param>
        /// <param name="originalImportTask">The import task of the markdown converter dll.</param>
        /// <param name="commonStorage">The mock common storage folder.</param>
        /// <param name="configuration">The user's configuration.</param>
        public KnownFencedCodeBlockAndHtmlBlockExaminer(
            string markdownString,
            ImportTask originalImportTask,
            CommonStorage commonStorage,
            MarkdownConfiguration configuration)
        {
            this.markdownString = markdownString;
            importTask = originalImportTask;
            this.configuration = configuration;
            EmbeddedObjectImportTaskList = new List<ImportTask>();
            this.commonStorage = commonStorage;

            this.htmlBlockFileNumber = 0;
            this.htmlBlocks = new List<HtmlBlock>();

            // Every field the walk reads is assigned above this line, because the walk starts
            // right here inside the constructor.
            MarkdownDocument originalMarkdownObject = Markdig.Markdown.Parse(markdownString, this.Pipeline);

            this.ProcessMarkdownObject(originalMarkdownObject);
        }

        /// <summary>
        /// Nothing happens here at the moment.
        /// </summary>
        /// <param name="containerInline"></param>
        protected override void ProcessChildren(ContainerInline containerInline)
        {
        }

        /// <summary>
        /// Nothing happens here at the moment.
        /// </summary>
        /// <param name="leafInline"></param>
        protected override void ProcessChildren(LeafInline leafInline)
        {
        }

        /// <summary>
        /// Nothing happens here at the moment.
        /// </summary>
        /// <param name="inline"></param>
        protected override void ProcessChildren(Inline inline)
        {
        }

        /// <summary>
        /// Recursively process container elements, eg. list item or quote.
        /// </summary>
        /// <param name="containerBlock"></param>
        protected override void ProcessChildren(ContainerBlock containerBlock)
        {
            if (containerBlock == null)
            {
                return;
            }
            foreach (Block block in containerBlock)
            {
                this.ProcessMarkdownObject(block);
            }

            // Flushing after the loop ends any HTML run that closes this container. The root
            // document's call writes the last run in the file.
            this.HandleHtmlBlocks();
        }

        /// <summary>
        /// Processes the known block elements, and saves the well-known ones via this.SaveMarkdownObject.
        /// </summary>
        /// <param name="leafBlock">The block element to process.</param>
        protected override void ProcessChildren(LeafBlock leafBlock)
        {
            if (leafBlock == null)
            {
                return;
            }

            // Math blocks return before the flush below, so a math block between two HTML blocks
            // does not split them into two files.
            if (leafBlock is MathBlock)
            {
                // it has no separate classes for opening and closing tag lines...
                return;
            }

            if (leafBlock is HtmlBlock htmlBlock)
            {
                // When top-level comments are imported, a comment block ends the current run and
                // is not saved itself. Otherwise it joins the run like any other HTML block.
                if (htmlBlock.Type == HtmlBlockType.Comment && this.configuration.ImportTopLevelHtmlComments)
                {
                    this.HandleHtmlBlocks();
                }
                else
                {
                    this.htmlBlocks.Add(htmlBlock);
                }
                return;
            }

            // Any other leaf closes the pending HTML run first, so the HTML files follow source
            // order: HTML, paragraph, HTML yields HTML files 1 and 2.
            this.HandleHtmlBlocks();

            if (leafBlock is FencedCodeBlock fencedCodeBlock)
            {
                // The info string is the slice of UnescapedInfo's text from Start over Length, not
                // the whole underlying text.
                var infoString = fencedCodeBlock.UnescapedInfo.Text.Substring(fencedCodeBlock.UnescapedInfo.Start, fencedCodeBlock.UnescapedInfo.Length);

                if (this.ShouldImportFencedCodeBlocksAsEmbeddedFiles(infoString) == false)
                {
                    return;
                }

                this.fencedCodeBlockNumber++;

                var extension = FencedCodeBlockStaticMethods.GetExtensionBasedOnInfoString(infoString);
                // For example, the third exported block gets the FencedCodeBlockFilename prefix,
                // then 3, a dot and the extension chosen from its info string.
                var filename = $"{MarkdownConstants.FencedCodeBlockFilename}{this.fencedCodeBlockNumber}.{extension}";

                var docConverterName = FencedCodeBlockStaticMethods.GetDocConverterNameBasedOnInfoString(infoString);

                this.SaveFencedCodeBlockContentToFile(fencedCodeBlock, filename);

                this.CreateEmbeddedImportTask(docConverterName, filename);

                return;
            }

            if (leafBlock is YamlFrontMatterBlock yamlFrontMatterBlock)
            {
                if (this.ShouldImportYamlFrontMatterBlockAsEmbeddedFile() == false)
                {
                    return;
                }

                // Front matter with no lines produces neither a file nor a task.
                if (yamlFrontMatterBlock.Lines.Count == 0)
                {
                    return;
                }

                var contentFirstIndex = yamlFrontMatterBlock.GetYamlFrontmatterContentStartIndex();
                var contentLastIndex = yamlFrontMatterBlock.GetYamlFrontmatterContentEndIndex();
                // Both content bounds must be found; if either is null, nothing is written and no
                // task is added.
                if (contentFirstIndex != null && contentLastIndex != null)
                {
                    this.SaveYamlFrontMatterBlockContentToFile(contentFirstIndex.Value, contentLastIndex.Value);
                    this.CreateEmbeddedImportTask("RentaZo.DocConverters.Yaml.YamlConverter", MarkdownConstants.YamlFrontmatterFilename);
                }
            }
        }

        /// <summary>
        /// If there are html blocks, we save these into a separate file.
        /// </summary>
        private void HandleHtmlBlocks()
        {
            // An empty buffer writes nothing and leaves the file counter unchanged.
            if (htmlBlocks.Count < 1)
            {
                return;
            }

            this.htmlBlockFileNumber++;

            var filename = $"{MarkdownConstants.HtmlBlockFilename}{this.htmlBlockFileNumber}.html";
            var docConverterName = "RentaZo.DocConverters.HTML.HTMLConverter";

            this.SaveHtmlBlockContentToFile(filename);

            this.CreateEmbeddedImportTask(docConverterName, filename);

            this.htmlBlocks = new List<HtmlBlock>();
        }

        private bool ShouldImportFencedCodeBlocksAsEmbeddedFiles(string fencedCodeBlockInfo)
        {
            // All three settings must agree. The info string is compared to KnownTypes ignoring
            // case, so a value that differs from a known type only in letter case still matches.
            return this.configuration.CodeBlocksImportOptions == CodeBlocksImportOptions.ImportAsTranslatable
                   && this.configuration.ImportKnownTypesAsEmbeddedObjects
                   && MarkdownConstants.KnownTypes.Contains(fencedCodeBlockInfo, System.StringComparer.OrdinalIgnoreCase);
        }

        private bool ShouldImportYamlFrontMatterBlockAsEmbeddedFile()
        {
            return this.configuration.YamlFrontmatterImportOptions == YamlFrontmatterImportOptions.ImportAsTranslatable
                    && this.configuration.ImportYamlFrontmatterAsEmbeddedObject;
        }

        private void SaveHtmlBlockContentToFile(string filename)
        {
            var path = Path.Combine(commonStorage.Folder, filename);
            // The file spans from the first buffered block's Span.Start to the last one's
            // inclusive Span.End, so text between the blocks, such as blank lines, is copied too:
            // Start 10 and End 29 give Substring(10, 20).
            var first = this.htmlBlocks[0].Span.Start;
            var last = this.htmlBlocks[this.htmlBlocks.Count - 1].Span.End;

            var content = this.markdownString.Substring(first, last - first + 1);

            importTask.FileSystem.File.WriteAllText(path, content);
        }

        private void SaveFencedCodeBlockContentToFile(FencedCodeBlock fencedCodeBlock, string filename)
        {
            var path = Path.Combine(commonStorage.Folder, filename);

            var context = FencedCodeBlockStaticMethods.GetFencedCodeBlockContext(fencedCodeBlock, this.markdownString);

            importTask.FileSystem.File.WriteAllText(path, context.Content);
        }

        private void SaveYamlFrontMatterBlockContentToFile(int startIndex, int endIndex)
        {
            var path = Path.Combine(commonStorage.Folder, MarkdownConstants.YamlFrontmatterFilename);

            // The end index is inclusive: start 4 and end 9 copy 6 characters.
            var content = this.markdownString.Substring(startIndex, endIndex - startIndex + 1);

            importTask.FileSystem.File.WriteAllText(path, content);
        }

        /// <summary>
        /// Creates the new import options and import task for this embedded file and adds the new task to our list.
        /// </summary>
        /// <param name="filterName">RentaZo-specific special string identifying the importer</param>
        /// <param name="filename">Name of the souche file</param>
        private void CreateEmbeddedImportTask(string filterName, string filename)
        {
            // The embedded task names its file only by filename; the common storage folder is
            // attached to the task below, and target languages and the preview setting are copied
            // from the parent.
            var embeddedImportOptions = new ImportOptions(
                filename,
                filename,
                importTask.ImportOptions.TargetLangCodes)
            {
                // we need to add preview to forwarded embedded object.
                CreatePreview = this.importTask.ImportOptions.CreatePreview
            };

            // The embedded import uses the default configuration of the converter found for
            // filterName, not settings from the parent Markdown configuration.
            embeddedImportOptions.SetImportConfigAndMetaData(
                DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(filterName, null).GetDefaultConfiguration(), new ImportMetaData(MetaDataType.Custom), true);

            embeddedImportOptions.DocumentRelativePath = filename;

            var embeddedImportTask = new ImportTask(this.importTask.SourceLangCode, embeddedImportOptions, true)
            {
                FilterName = filterName,
                CommonStorageFolder = commonStorage
            };

            EmbeddedObjectImportTaskList.Add(embeddedImportTask);
        }
    }
}
