/*
 * Rebuilds an output Markdown file from the skeleton text by parsing it with Markdig and walking
 * the syntax tree. Skeleton text is copied verbatim up to each inline, handlers write literals,
 * code, HTML and front matter, and an index in ExportFileParams marks how far the source has been
 * consumed. Quote depth is tracked as a '>' prefix that is saved and restored around each
 * container. offsetBecauseOfNewlines adds the lines handlers report, so recorded line indices
 * match the output. Each table is walked twice, first measuring cell contents without writing and
 * then writing, and the measured widths and empty cells are exposed for MarkdownConverter to patch
 * into the file afterwards.
 */
using Markdig.Extensions.Mathematics;
using Markdig.Extensions.TaskLists;
using Markdig.Extensions.Yaml;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Handlers;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using DocumentExportInfo = RentaZo.DocConverterFramework.Sdk.DocumentExportInfo;
using Markdig.Extensions.Tables;
using Newtonsoft.Json;

#pragma warning disable 1591

namespace RentaZo.DocConverters.Markdown
{
    internal class MarkdownExporter : ImportExportBase
    {
        private readonly ExportContext exportContext;
        private readonly MarkdownConfiguration configuration;
        private readonly NumberOfFormattingsUsed numberOfFormattingsUsed;
        private readonly QuoteBlockProcessingValues quoteBlockProcessingValues;
        private readonly Dictionary<int, int> lineCountBelongingToOnePartLabel;
        private readonly List<DocumentExportInfo.EmbeddedDocument> embeddedDocuments;
        /// <summary>
        /// Cell contents of the current table, one list per row keyed by row index. The lists are
        /// created in the measuring pass and reused, after padding, by the writing pass.
        /// </summary>
        private Dictionary<int, List<string>> tableCellsContent = new Dictionary<int, List<string>>();
        /// <summary>
        /// tableCount numbers tables in document order and, together with row and column,
        /// identifies empty cells. tableRow and tableColumn are -1 before the first row or cell of
        /// a walk.
        /// </summary>
        private int tableCount;
        private int tableRow = -1;
        private int tableColumn = -1;
        /// <summary>
        /// insideTable is set while a table's children are walked. tableWritingPhase marks the
        /// second, writing walk as opposed to the measuring one.
        /// </summary>
        private bool insideTable;
        private bool tableWritingPhase;
        /// <summary>
        /// Running total of lines reported by handlers, added to Markdig's skeleton line numbers so
        /// recorded indices refer to lines of the output file.
        /// </summary>
        private int offsetBecauseOfNewlines;
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// The key is table, row and column. The value is the number of spaces to insert and the
        /// output line index; the space count stays -1 until AdjustTableCells sets the column
        /// width.
        /// </summary>
        public Dictionary<EmptyTableCellInformation, (int, int)> EmptyTableCells = new Dictionary<EmptyTableCellInformation, (int, int)>();

        /// <summary>
        /// Maps the output line index of each table's header separator to its column widths, in
        /// column order.
        /// </summary>
        public Dictionary<int, List<int>> HeaderSeparatorLines = new Dictionary<int, List<int>>();

        /// <summary>
        /// All export work runs from this constructor, so the writer must stay open until it
        /// returns. Saved formatting counts and line counts per part label are loaded from JSON in
        /// the skeleton directory when present. A missing file or a null deserialization keeps the
        /// empty defaults.
        /// </summary>
        public MarkdownExporter(string markdownString, StreamWriter streamWriter, List<TranslatableSection> translatableSections, MarkdownConfiguration markdownConfiguration, ParagraphBasedDocumentExportInfo paragraphBasedDocumentExportInfo)
        {
            fileSystem = DocConverterFileSystem.Default;
            exportContext = new ExportContext(translatableSections, new ExportFileParams(streamWriter, markdownString), paragraphBasedDocumentExportInfo.ProgressListener);
            configuration = markdownConfiguration;
            embeddedDocuments = paragraphBasedDocumentExportInfo.EmbeddedDocuments;
            quoteBlockProcessingValues = new QuoteBlockProcessingValues();
            numberOfFormattingsUsed = new NumberOfFormattingsUsed();
            lineCountBelongingToOnePartLabel = new Dictionary<int, int>();

            var jsonFilePath = Path.Combine(paragraphBasedDocumentExportInfo.SkeletonStorageDir, "MarkdownNumberOfFormattingsUsed.json");
            if (fileSystem.File.Exists(jsonFilePath))
            {
                var jsonString = fileSystem.File.ReadAllText(jsonFilePath);
                numberOfFormattingsUsed = JsonConvert.DeserializeObject<NumberOfFormattingsUsed>(jsonString) ?? new NumberOfFormattingsUsed();
            }

            jsonFilePath = Path.Combine(paragraphBasedDocumentExportInfo.SkeletonStorageDir, "MarkdownLineCountBelongingToOnePartLabel.json");
            if (fileSystem.File.Exists(jsonFilePath))
            {
                var jsonString = fileSystem.File.ReadAllText(jsonFilePath);
                lineCountBelongingToOnePartLabel = JsonConvert.DeserializeObject<Dictionary<int, int>>(jsonString) ?? new Dictionary<int, int>();
            }

            var ast = Markdig.Markdown.Parse(exportContext.ExportFileParams.MarkdownString, Pipeline);
            ReadContent(ast);
        }

        private void ReadContent(MarkdownObject ast)
        {
            ProcessMarkdownObject(ast);
            var exportFileParams = exportContext.ExportFileParams;
            // Whatever follows the last processed position is copied verbatim, so the output ends
            // the way the skeleton does.
            if (exportFileParams.IndexOfAlreadyProcessedText < exportFileParams.MarkdownString.Length)
            {
                WriteDataToFile.WriteValueToFile(exportFileParams.ExportedFileStreamWriter, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, exportFileParams.MarkdownString.Length);
                exportFileParams.SetIndexOfAlreadyProcessedText(exportFileParams.MarkdownString.Length);
            }
        }

        protected override void ProcessChildren(ContainerBlock containerBlock)
        {
            if (containerBlock == null)
            {
                return;
            }

            // Quote state is saved here and restored after the children, so a nested quote's
            // longer prefix does not carry over into the siblings that follow.
            var copyQuoteBlockProcessingValues = new QuoteBlockProcessingValues();
            copyQuoteBlockProcessingValues.SetQuoteBlockProcessingValues(quoteBlockProcessingValues);

            if (containerBlock is Markdig.Syntax.ListBlock)
            {
                /* Ha belép a processChildren ListBlock-ba akkor ő nem QuoteBlock.
                 * Azonban létezhet olyan, hogy quoteblockból egyszerre jön indentedcode és Listblock. Ekkor viszont a quoteBlock igen.
                 * Ekkor azért van mert belépek a list block-ba és ekkor felülírom a quoteBlockProcessingValues-t, nem veszem azt figyelembe, hogy van indentedcode amire hatással van a quoteblock.
                 */
                quoteBlockProcessingValues.SetQuoteBlockProcessingValues(new QuoteBlockProcessingValues());
            }

            if (containerBlock is QuoteBlock quoteBlock)
            {
                // Entering a quote from outside any quote clears a stale prefix. Each nested quote
                // then prepends one more '>', so two levels give '>>'.
                if (quoteBlockProcessingValues.StartLineOfQuoteBlock == -1)
                {
                    quoteBlockProcessingValues.QuoteBlockChars = string.Empty;
                }
                quoteBlockProcessingValues.SetQuoteBlockProcessingValues(true, quoteBlock.Line, ">" + quoteBlockProcessingValues.QuoteBlockChars);
            }
            else if (containerBlock is Table table)
            {
                // Both passes reset row and column. Only the measuring pass counts the table and
                // allocates one content list per row (table.Count rows).
                insideTable = true;
                tableRow = tableColumn = -1;
                if (!tableWritingPhase)
                {
                    tableCount++;
                    tableCellsContent = new Dictionary<int, List<string>>();
                    for (int i = 0; i < table.Count; i++)
                    {
                        tableCellsContent.Add(i, new List<string>());
                    }
                }
            }
            else if (containerBlock is TableRow tableRowTemp)
            {
                tableRow++;
                tableColumn = -1;
                // The first row's separator is on the following line. For a row with an empty
                // span, the table's own line is used as the base instead. This key has to equal
                // the one AdjustTableCells computes from table.Line plus the offset.
                if (!tableWritingPhase && tableRow == 0)
                {
                    int row = (tableRowTemp.Span.IsEmpty ? tableRowTemp.Parent.Line + 1 : tableRowTemp.Line + 1) + offsetBecauseOfNewlines;
                    HeaderSeparatorLines.Add(row, new List<int>());
                }

                if (tableRowTemp.Span.IsEmpty && !tableWritingPhase)
                {
                    //egy egész sor üres
                    int lineIndex = tableRowTemp.Parent.Line + tableRow + (tableRow != 0 ? 1 : 0) + offsetBecauseOfNewlines;
                    foreach (Markdig.Syntax.Block column in tableRowTemp)
                    {
                        tableCellsContent[tableRow].Add(string.Empty);
                        EmptyTableCells.Add(new EmptyTableCellInformation(tableCount, tableRow, ++tableColumn), (-1, lineIndex));
                    }
                    return;
                }
            }
            else if (containerBlock is TableCell tableCellTemp)
            {
                tableColumn++;
                // An empty cell has nothing to write in either pass. During measuring it is
                // recorded with the row's line so its padding can be inserted later.
                if (tableCellTemp.Span.IsEmpty)
                {
                    if (!tableWritingPhase)
                    {
                        tableCellsContent[tableRow].Add(string.Empty);
                        EmptyTableCells.Add(new EmptyTableCellInformation(tableCount, tableRow, tableColumn), (-1, tableCellTemp.Parent.Line + offsetBecauseOfNewlines));
                    }
                    return;
                }
            }

            foreach (MarkdownObject markdownObject in containerBlock)
            {
                ProcessMarkdownObject(markdownObject);
            }

            quoteBlockProcessingValues.SetQuoteBlockProcessingValues(copyQuoteBlockProcessingValues);

            // Widths can be computed, and the writing pass started, only after the whole table has
            // been walked.
            if (containerBlock is Table table2)
            {
                AdjustTableCells(table2);
            }
        }

        protected override void ProcessChildren(LeafBlock leafBlock)
        {
            if (leafBlock == null)
            {
                return;
            }

            // Math blocks are skipped without advancing the processed index, so their source is
            // copied verbatim by the next write.
            if (leafBlock is MathBlock)
            {
                return;
            }

            if (leafBlock is HtmlBlock htmlBlock)
            {
                offsetBecauseOfNewlines += HtmlHandler.ExportHtmlBlock(htmlBlock, this.exportContext, this.embeddedDocuments);
                return;
            }

            if (leafBlock is FencedCodeBlock fencedCodeBlock)
            {
                // The info string's slice is lowercased and matched against the known types. Only
                // on a match, with both options set, is the block exported as an embedded object;
                // otherwise it falls through to the general CodeBlock handling below.
                var lowerCaseLanguageName = fencedCodeBlock.UnescapedInfo.Text.Substring(fencedCodeBlock.UnescapedInfo.Start, fencedCodeBlock.UnescapedInfo.Length).ToLower();
                if (configuration.CodeBlocksImportOptions == CodeBlocksImportOptions.ImportAsTranslatable && configuration.ImportKnownTypesAsEmbeddedObjects && MarkdownConstants.KnownTypes.Contains(lowerCaseLanguageName))
                {
                    offsetBecauseOfNewlines += FencedCodeBlockHandler.Export(fencedCodeBlock, exportContext, embeddedDocuments, false);
                    return;
                }
            }

            if (leafBlock is YamlFrontMatterBlock yamlFrontMatterBlock)
            {
                if (configuration.YamlFrontmatterImportOptions == YamlFrontmatterImportOptions.ImportAsTranslatable && configuration.ImportYamlFrontmatterAsEmbeddedObject)
                {
                    offsetBecauseOfNewlines += YamlFrontmatterHandler.Export(yamlFrontMatterBlock, exportContext, embeddedDocuments);
                    return;
                }
            }

            // Outside a quote no prefix applies. This reset must run before the code block export,
            // which receives the prefix.
            if (leafBlock.Parent is not QuoteBlock)
            {
                quoteBlockProcessingValues.QuoteBlockChars = string.Empty;
            }

            if (leafBlock is CodeBlock codeBlock)
            {
                CodeBlockHandler.Export(codeBlock, exportContext, numberOfFormattingsUsed, configuration.InterpretFormattingAsInlineTag, quoteBlockProcessingValues.QuoteBlockChars);
                return;
            }

            if (leafBlock.Inline == null)
            {
                return;
            }

            // Copies skeleton text up to the first inline, then moves the processed index past the
            // last inline so that range is not copied again. For a paragraph ending in a line
            // break, the index stops after the inline before the break. Inside a table, only the
            // writing pass does this.
            if (!insideTable || tableWritingPhase)
            {
                if (leafBlock.Inline.FirstChild != null && leafBlock.Inline.LastChild != null)
                {
                    var idx = leafBlock.Inline.LastChild.Span.End + 1;
                    if (leafBlock is ParagraphBlock && leafBlock.Inline.LastChild is LineBreakInline)
                    {
                        idx = (leafBlock.Inline.LastChild.PreviousSibling?.Span.End ?? 0) + 1;
                    }

                    var firstChildSpanStart = leafBlock.Inline.FirstChild.Span.Start;
                    var exportFileParams = exportContext.ExportFileParams;
                    WriteDataToFile.WriteValueToFile(exportFileParams.ExportedFileStreamWriter, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, firstChildSpanStart);

                    exportFileParams.SetIndexOfAlreadyProcessedText(idx);
                }
                else if (leafBlock.Inline.Span.IsEmpty)
                {
                    var exportFileParams = exportContext.ExportFileParams;

                    WriteDataToFile.WriteValueToFile(exportFileParams.ExportedFileStreamWriter, exportFileParams.MarkdownString, exportFileParams.IndexOfAlreadyProcessedText, leafBlock.Span.End + 1);

                    exportFileParams.SetIndexOfAlreadyProcessedText(leafBlock.Span.End + 1);
                }
            }

            // The leaf's line offset within the quote selects the matching QuoteLines entry, which
            // decides whether the prefix ends with a space. An offset outside that list, or a
            // parent that is not a quote, leaves the prefix unchanged.
            if (quoteBlockProcessingValues.IsInsideQuoteBlock)
            {
                QuoteBlock parentOfLeafBlock = leafBlock.Parent as QuoteBlock;
                int hasSpaceAfterQuoteChar = leafBlock.Line - quoteBlockProcessingValues.StartLineOfQuoteBlock;
                if (hasSpaceAfterQuoteChar > -1 && hasSpaceAfterQuoteChar < parentOfLeafBlock?.QuoteLines.Count)
                {
                    quoteBlockProcessingValues.AddOrRemoveSpaceFromQuoteBlockChars(parentOfLeafBlock.QuoteLines[hasSpaceAfterQuoteChar].HasSpaceAfterQuoteChar);
                }
            }

            ProcessChildren(leafBlock.Inline);
        }

        protected override void ProcessChildren(ContainerInline containerInline)
        {
            if (containerInline == null)
            {
                return;
            }

            for (Inline node = containerInline.FirstChild; node != null; node = node.NextSibling)
            {
                ProcessMarkdownObject(node);
            }
        }

        protected override void ProcessChildren(LeafInline leafInline)
        {
            if (leafInline == null)
            {
                return;
            }

            switch (leafInline)
            {
                case LiteralInline literalInline:
                {

                    LiteralInlineExportContext handlerContext = new(exportContext, numberOfFormattingsUsed, lineCountBelongingToOnePartLabel,
                        configuration.SoftLineBreakOptions, configuration.InterpretFormattingAsInlineTag,
                        quoteBlockProcessingValues.QuoteBlockChars, configuration.EscapeOptions);

                    // Table context is passed only inside a table. It carries the shared content
                    // lists together with the current phase, row and column.
                    TableExportContext tableExportContextTemp = insideTable ? new TableExportContext(tableCellsContent, tableRow, tableColumn, tableWritingPhase) : null;

                    offsetBecauseOfNewlines += LiteralInlineHandler.Export(literalInline, handlerContext, tableExportContextTemp);
                    return;
                }
                case Markdig.Syntax.Inlines.LineBreakInline lineBreakInline:
                {
                    LineBreakHandler.Export(lineBreakInline, exportContext.ExportFileParams.ExportedFileStreamWriter);
                    return;
                }
                case TaskList taskList:
                {
                    TaskListHandler.ExportTaskList(taskList, exportContext.ExportFileParams.ExportedFileStreamWriter);
                    return;
                }
                case Markdig.Syntax.Inlines.CodeInline codeInline:
                {
                    offsetBecauseOfNewlines += CodeInlineHandler.Export(codeInline, exportContext, configuration.CodeBlocksImportOptions, configuration.ImportKnownTypesAsEmbeddedObjects, embeddedDocuments);
                    return;
                }
            }

            // During the measuring pass inside a table, nothing is written.
            if (insideTable && !tableWritingPhase)
            {
                return;
            }

            // Any other leaf inline is written as its exact source span, without moving the
            // processed index.
            var exportFileParams = exportContext.ExportFileParams;

            WriteDataToFile.WriteValueToFile(exportFileParams.ExportedFileStreamWriter, exportFileParams.MarkdownString, leafInline.Span.Start, leafInline.Span.End + 1);
        }

        /// <summary>
        /// Inlines that are neither containers nor leaves produce no output.
        /// </summary>
        protected override void ProcessChildren(Inline inline) { }

        /// <summary>
        /// Ends a table walk. At the end of the writing pass it only clears the flag. Otherwise it
        /// finds each column's widest content, records that width for the separator and for the
        /// column's empty cells, pads shorter cells with spaces, and walks the table again in
        /// writing mode. Example: cells 'Name', 'Al' and '' give width 4, 'Al' becomes 'Al  ' and
        /// the empty cell gets 4 spaces.
        /// </summary>
        private void AdjustTableCells(Table table)
        {
            insideTable = false;

            if (tableWritingPhase)
            {
                tableWritingPhase = false;
                return;
            }

            int lineIndex = table.Line + 1 + offsetBecauseOfNewlines;
            // Columns run up to the last cell index reached in the final row, and rows up to the
            // last row index.
            for (int col = 0; col <= tableColumn; col++)
            {
                int biggestContentLength;
                biggestContentLength = tableCellsContent[0][col].Length;
                for (int row = 1; row <= tableRow; row++)
                {
                    if (tableCellsContent[row][col].Length > biggestContentLength)
                    {
                        biggestContentLength = tableCellsContent[row][col].Length;
                    }
                }

                HeaderSeparatorLines[lineIndex].Add(biggestContentLength);
                for (int row = 0; row <= tableRow; row++)
                {
                    if (tableCellsContent[row][col].Length == 0)
                    {
                        var idx = EmptyTableCells.Keys.FirstOrDefault(x => x.TableRow == row && x.TableCount == tableCount && x.TableColumn == col);
                        if (idx != null)
                        {
                            EmptyTableCells[idx] = (biggestContentLength, EmptyTableCells[idx].Item2);
                        }
                    }
                    if (tableCellsContent[row][col].Length != biggestContentLength)
                    {
                        tableCellsContent[row][col] += new string(' ', biggestContentLength - tableCellsContent[row][col].Length);
                    }
                }
            }

            tableWritingPhase = true;
            ProcessMarkdownObject(table);
            tableWritingPhase = false;
        }

        /// <summary>
        /// Holds the current quote context: whether the walk is inside a quote, the quote's
        /// starting skeleton line (-1 outside) and the prefix written before quoted lines.
        /// </summary>
        private sealed class QuoteBlockProcessingValues
        {
            public bool IsInsideQuoteBlock { get; set; }

            public int StartLineOfQuoteBlock { get; set; }

            public string QuoteBlockChars { get; set; }

            public QuoteBlockProcessingValues()
            {
                IsInsideQuoteBlock = false;
                StartLineOfQuoteBlock = -1;
                QuoteBlockChars = string.Empty;
            }

            public void SetQuoteBlockProcessingValues(QuoteBlockProcessingValues quoteBlockProcessingValues)
            {
                IsInsideQuoteBlock = quoteBlockProcessingValues.IsInsideQuoteBlock;
                StartLineOfQuoteBlock = quoteBlockProcessingValues.StartLineOfQuoteBlock;
                QuoteBlockChars = quoteBlockProcessingValues.QuoteBlockChars;
            }

            public void SetQuoteBlockProcessingValues(bool isInsideQuoteBlock, int startLineOfQuoteBlock, string quoteBlockChars)
            {
                IsInsideQuoteBlock = isInsideQuoteBlock;
                StartLineOfQuoteBlock = startLineOfQuoteBlock;
                QuoteBlockChars = quoteBlockChars;
            }

            /// <summary>
            /// Makes the prefix end with the spacing the quote line has: one space is appended when
            /// needed, or all trailing spaces are removed.
            /// </summary>
            public void AddOrRemoveSpaceFromQuoteBlockChars(bool hasSpaceAfterQuoteChar)
            {
                bool quoteBlockCharsEndsWithSpace = char.IsSeparator(QuoteBlockChars.Last());
                if (hasSpaceAfterQuoteChar && !quoteBlockCharsEndsWithSpace)
                {
                    QuoteBlockChars += " ";
                }
                else if (!hasSpaceAfterQuoteChar && quoteBlockCharsEndsWithSpace)
                {
                    QuoteBlockChars = QuoteBlockChars.TrimEnd(' ');
                }
            }
        }
    }
}
