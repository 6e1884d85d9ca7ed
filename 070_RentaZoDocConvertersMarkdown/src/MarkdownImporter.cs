/*
 * Converts a Markdown string into translatable sections, a skeleton file and an HTML preview. The
 * constructor parses the text with Markdig and walks the syntax tree through the four
 * ProcessChildren overrides, one each for container blocks, leaf blocks, container inlines and
 * leaf or other inlines. Text is gathered in the shared sectionText and is flushed as a section by
 * WriteOutSectionText. Everything else is copied to the skeleton stream from a moving start index
 * held in SkeletonParameters. Footnote definitions and HTML blocks are held back and written
 * later, so the skeleton keeps source order. After the walk the constructor saves the preview, the
 * statistics JSON and the tag definitions into Result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Handlers;
using RentaZo.DocConverters.Markdown.Preview;

using Markdig;
using Markdig.Extensions.DefinitionLists;
using Markdig.Extensions.Emoji;
using Markdig.Extensions.Footnotes;
using Markdig.Extensions.Mathematics;
using Markdig.Extensions.TaskLists;
using Markdig.Extensions.Yaml;
using Markdig.Extensions.Tables;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;

using Newtonsoft.Json;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Processes all the passed in Markdig syntax trees parsed from the MarkdownString
    /// </summary>
    internal class MarkdownImporter : ImportExportBase
    {
        private readonly ImportContext importContext;
        private readonly ParagraphBasedImportOptions pbio;
        private readonly MarkdownConfiguration configuration;

        private readonly PreviewCreator previewCreator;

        /// <summary>
        /// Counts each FormattingType returned by FormattingHandler and is saved as
        /// MarkdownNumberOfFormattingsUsed.json once the walk ends.
        /// </summary>
        private readonly NumberOfFormattingsUsed numberOfFormattingsUsed;

        /// <summary>
        /// Text and inline tags of the segment being built, plus the attributes that go with it.
        /// Many handlers append to these, and they are replaced by new instances after each flush
        /// or segment break.
        /// </summary>
        private SectionText sectionText;
        /// <summary>
        /// Formatting that is active at the current inline depth. ProcessChildren(ContainerInline)
        /// saves a copy on entry and restores it on exit, so nested emphasis does not carry over to
        /// the sibling that follows.
        /// </summary>
        private FormattingInformation formattingInformation;

        /// <summary>
        /// Maps a part label to a line count. WriteOutSectionText and the handlers add an entry for
        /// each label. The map is written to JSON only for the DoNotImportButGenerateAverageLength
        /// soft line break option.
        /// </summary>
        private readonly Dictionary<int, int> lineCountBelongingToOnePartLabel;

        /// <summary>
        /// Counts only fenced code blocks whose info string is in MarkdownConstants.KnownTypes, so
        /// every known-type block gets its own number.
        /// </summary>
        private int fencedCodeBlockNumber = 0;
        /// <summary>
        /// Incremented once for each non-empty batch that HandleHtmlBlocks imports, so each batch
        /// gets a new number.
        /// </summary>
        private int htmlBlockFileNumber = 0;

        /// <summary>
        /// HTML blocks collected for embedded-object import. Each run is flushed as one batch by
        /// HandleHtmlBlocks, which runs when a non-HTML leaf block arrives or a container block
        /// closes.
        /// </summary>
        private List<HtmlBlock> htmlBlocks = new List<HtmlBlock>();

        private List<SectionAttribute> sectionAttributes;
        /// <summary>
        /// The running tag id counters below are passed into handler contexts. The code span
        /// counter is shared by code spans and math inlines, so ids stay unique across both kinds.
        /// The line break counter is read back from the handler contexts after each call.
        /// </summary>
        private int codeSpanInlineTagIdNumber = 0;
        private int linkInlineTagIdNumber = 0;
        private int lineBreakInlineTagIdNumber = 0;
        /// <summary>
        /// True only while the inlines of a setext heading are being processed. The literal handler
        /// receives it to decide how that heading's line break is treated.
        /// </summary>
        private bool isSetextHeading = false;

        /// <summary>
        /// Footnote definitions keyed by the line of the Footnote. They are held back here so they
        /// can be imported at the right place in the skeleton: before the first leaf block that
        /// follows them, or at the end of ReadContent.
        /// </summary>
        private readonly Dictionary<int, Footnote> footnotes;
        /// <summary>
        /// Set while ImportFootnote processes a footnote's own blocks. This stops those nested leaf
        /// blocks from pulling in further deferred footnotes.
        /// </summary>
        private bool insideFootnoteDefinition = false;
        /// <summary>
        /// Line of the last leaf block processed. It starts at -1 so that, for the first leaf
        /// block, every deferred footnote above that block is due.
        /// </summary>
        private int processedLineInTheMarkdownFile = -1;

        private readonly IFileSystem fileSystem;

        /// <summary>
        /// Holds an empty placeholder until BuildImportResult replaces it at the end of the
        /// constructor.
        /// </summary>
        public ParagraphBasedImportResult Result { get; private set; }

        /// <summary>
        /// Does the whole import inside the constructor, so the object is complete once it has been
        /// built. The writer in the using block is disposed after ReadContent returns, so every
        /// skeleton write must happen during the walk.
        /// </summary>
        public MarkdownImporter(ParagraphBasedImportOptions paragraphBasedImportOptions, MarkdownConfiguration markdownConfiguration, string markdownString)
        {
            fileSystem = DocConverterFileSystem.Default;
            pbio = paragraphBasedImportOptions;
            configuration = markdownConfiguration;
            if (configuration.InterpretFormattingAsInlineTag)
            {
                // When formatting is exported as mq:mdbasicfmt inline tags, basic formatting and
                // super/subscript support are turned off. BuildImportResult later passes these
                // flags into the TagDefinition, so both reflect the same choice.
                configuration.SupportsBasicFormating = false;
                configuration.SupportsSuperSubScript = false;
            }
            sectionText = new SectionText();
            numberOfFormattingsUsed = new NumberOfFormattingsUsed();
            formattingInformation = new FormattingInformation();

            lineCountBelongingToOnePartLabel = new Dictionary<int, int>();

            sectionAttributes = new List<SectionAttribute>();

            previewCreator = new PreviewCreator(pbio.PreviewStorageDir);

            footnotes = new Dictionary<int, Footnote>();

            Result = ParagraphBasedImportResult.CreateEmptyParagraphBasedImportResult(markdownConfiguration);

            // The skeleton is always written to doc.mrd in SkeletonStorageDir, and File.Create
            // replaces any earlier file there.
            string skeletonFileName = Path.Combine(pbio.SkeletonStorageDir, "doc.mrd");
            using (StreamWriter skeletonFileStreamWriter = new StreamWriter(fileSystem.File.Create(skeletonFileName)))
            {
                importContext = new ImportContext(new SkeletonParameters(skeletonFileStreamWriter, markdownString), previewCreator);

                // Seeds the map with the first part label before any section exists. The matching
                // last entry is dropped at the end when the map is saved.
                lineCountBelongingToOnePartLabel.Add(importContext.PartLabel, 1);

                // Parsing
                MarkdownDocument parsedMarkdown = Markdig.Markdown.Parse(importContext.SkeletonParameters.MarkdownString, Pipeline);

                // Reading
                ReadContent(parsedMarkdown);
            }

            // The preview steps run in a fixed order: the HTML preview first, then the inline tag
            // preview infos, whose ids that step depends on, then the images that the preview
            // refers to.
            previewCreator.CreateHtmlPreview();

            // Creates inline tag previews. This must occur after CreateHtmlPreview
            // because this class generates the Ids for the inline tag previews
            previewCreator.SaveInlineTagPreviewInfos();

            previewCreator.CopyImageResources(pbio.PreviewStorageDir, pbio.FilePath);

            SaveInformation("MarkdownNumberOfFormattingsUsed.json", numberOfFormattingsUsed);

            if (configuration.SoftLineBreakOptions == SoftLineBreakOptions.DoNotImportButGenerateAverageLength)
            {
                // Last item is removed because the part labels do not match otherwise or the average word count is not correct
                lineCountBelongingToOnePartLabel.Remove(lineCountBelongingToOnePartLabel.Last().Key);

                SaveInformation("MarkdownLineCountBelongingToOnePartLabel.json", lineCountBelongingToOnePartLabel);
            }

            BuildImportResult();

            // Copies embedded objects only when tasks exist, keeping their relative paths.
            if (pbio.EmbeddedObjectImportTasks != null)
            {
                EmbeddedObjectsHelper.CopyEmbeddedObjectsAndKeepRelativePath(pbio.EmbeddedObjectImportTasks);
            }
        }

        /// <summary>
        /// Read the content of the already parsed <paramref name="ast"/>.
        /// </summary>
        private void ReadContent(MarkdownDocument ast)
        {
            ProcessMarkdownObject(ast);

            // Write out not referenced footnote tag definitions because they are not
            // used in the document and no LeafBlock remained to insert them while parsing
            foreach (var footnote in footnotes.Values)
            {
                ImportFootnote(footnote);
            }

            // Handles all the characters added after the last inserted mrk/bpt/ept/ph tag
            // Can happen if UntermintatedInlineElement or the rest of the document is not translatable
            SkeletonParameters skeletonParameters = importContext.SkeletonParameters;
            // Writes the tail from StartIndexForSkeleton to the end of the string. Moving the
            // index to Length afterwards makes a second call copy nothing.
            if (skeletonParameters.StartIndexForSkeleton < skeletonParameters.MarkdownString.Length)
            {
                // Add the last characters from the skeleton writer
                WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, skeletonParameters.MarkdownString.Length);
                skeletonParameters.SetStartIndexForSkeleton(skeletonParameters.MarkdownString.Length);
            }
        }

        /// <summary>
        /// Builds the final result from the sections collected in importContext, together with the
        /// configuration as changed in the constructor. It also adds the inline tag schema: one
        /// element for each Markdown construct the handlers can emit.
        /// </summary>
        private void BuildImportResult()
        {
            Result = new ParagraphBasedImportResult()
            {
                Sections = new List<TranslatableSection>(importContext.Sections),
                ConfigAfterImport = configuration
            };

            //tag definitions
            List<TagDefinitionElement> elements = new List<TagDefinitionElement>();
            // The single val attribute list is shared by mq:mdfmt and mq:mdhtml, and also by
            // mq:mdbasicfmt when that element exists.
            List<TagDefinitionAttribute> attributes = new List<TagDefinitionAttribute>(1) {
                    new TagDefinitionAttribute("val", false, true, false, true)
            };
            elements.Add(new TagDefinitionElement("mq:mdfmt", TagDefinitionElement.RequiredType.Required, attributes));
            // mq:mdbasicfmt is declared only when emphasis is exported as inline tags, which is
            // the mode that turns off SupportsBasicFormating.
            if (configuration.InterpretFormattingAsInlineTag)
            {
                elements.Add(new TagDefinitionElement("mq:mdbasicfmt", TagDefinitionElement.RequiredType.Required, attributes));
            }
            elements.Add(new TagDefinitionElement("mq:mdhtml", TagDefinitionElement.RequiredType.Required, attributes));

            // Whether the content attribute of code spans counts as translatable depends on the
            // code block import option. ImportAsTranslatable sets it to true; any other value sets
            // it to false.
            bool translateCodeSpanContent = configuration.CodeBlocksImportOptions == CodeBlocksImportOptions.ImportAsTranslatable;
            attributes = new List<TagDefinitionAttribute>(3)
            {
                new TagDefinitionAttribute("content", false, true, translateCodeSpanContent, true),
                new TagDefinitionAttribute("delimiter", false, true, false, true),
                new TagDefinitionAttribute("id", true, true, false, true)
            };
            elements.Add(new TagDefinitionElement("mq:mdCodeSpan", TagDefinitionElement.RequiredType.Required, attributes));

            attributes = new List<TagDefinitionAttribute>(14)
            {
                new TagDefinitionAttribute("url", false, false, true, true),
                new TagDefinitionAttribute("title", false, false, true, true),
                new TagDefinitionAttribute("triviaBeforeUrl", true, false, false, true),
                new TagDefinitionAttribute("triviaAfterUrl", true, false, false, true),
                new TagDefinitionAttribute("triviaAfterTitle", true, false, false, true),
                new TagDefinitionAttribute("urlHasPointyBrackets", true, false, false, true),
                new TagDefinitionAttribute("titleEnclosingChar", true, false, false, true),
                new TagDefinitionAttribute("isImage", true, false, false, true),
                new TagDefinitionAttribute("label", true, false, false, true),
                new TagDefinitionAttribute("isLinkReferenceDefinition", true, false, false, true),
                new TagDefinitionAttribute("isReferencedLink", true, false, false, true),
                new TagDefinitionAttribute("id", true, false, false, true),
                new TagDefinitionAttribute("urlForPreview", true, false, false, true),
                new TagDefinitionAttribute("titleForPreview", true, false, false, true)
            };
            elements.Add(new TagDefinitionElement("mq:mdlink", TagDefinitionElement.RequiredType.Required, attributes));

            attributes = new List<TagDefinitionAttribute>(1) { 
                new TagDefinitionAttribute("isImage", true, false, false, true)
            };
            elements.Add(new TagDefinitionElement("mq:mdlink", TagDefinitionElement.RequiredType.Required, attributes));

            attributes = new List<TagDefinitionAttribute>(3)
            {
                new TagDefinitionAttribute("id", false, true, false, true),
                new TagDefinitionAttribute("label", false, true, false, true),
                new TagDefinitionAttribute("index", false, true, false, true)
            };
            elements.Add(new TagDefinitionElement("mq:mdfootnote", TagDefinitionElement.RequiredType.Required, attributes));

            attributes = new List<TagDefinitionAttribute>(2)
            {
                new TagDefinitionAttribute("id", false, true, false, true),
                new TagDefinitionAttribute("label", false, true, false, true)
            };
            elements.Add(new TagDefinitionElement("mq:mdfootnotedef", TagDefinitionElement.RequiredType.Required, attributes));

            attributes = new List<TagDefinitionAttribute>(2)
            {
                new TagDefinitionAttribute("preview", false, true, false, true),
                new TagDefinitionAttribute("content", false, true, false, true)
            };
            elements.Add(new TagDefinitionElement("mq:mdemoji", TagDefinitionElement.RequiredType.Required, attributes));

            attributes = new List<TagDefinitionAttribute>(2)
            {
                new TagDefinitionAttribute("url", false, true, true, true),
                new TagDefinitionAttribute("isEmail", true, true, false, true)
            };
            elements.Add(new TagDefinitionElement("mq:mdautolink", TagDefinitionElement.RequiredType.Required, attributes));

            TagDefinition tagDefinition = new TagDefinition(elements,
                                                            configuration.SupportsBasicFormating,
                                                            configuration.SupportsSuperSubScript,
                                                            configuration.SupportsXmlCommands,
                                                            false,
                                                            false,
                                                            null,
                                                            null,
                                                            false,
                                                            false,
                                                            null
                                                            );
            Result.TagDefinition = tagDefinition;
            
            // Passes on whether the preview was produced, as PreviewCreator reports it.
            Result.PreviewSucceeded = previewCreator.PreviewState;
        }

        /// <summary>
        /// Serialises obj to indented JSON and writes it next to the skeleton, replacing any file
        /// with the same name.
        /// </summary>
        private void SaveInformation(string filename, object obj)
        {
            string filepath = Path.Combine(pbio.SkeletonStorageDir, filename);
            string json = JsonConvert.SerializeObject(obj, Formatting.Indented);
            fileSystem.File.WriteAllText(filepath, json);
        }

        /*
            Container Blocks
        */

        protected override void ProcessChildren(ContainerBlock containerBlock)
        {
            if (containerBlock == null) { return; }

            // Skip FootnoteGroup container blocks because inserting/writing skeleton section is not possible
            // due to different meaning of ProcessChildren for such object where Line is not set -> Ex. RentaZo.CoreStructures.IllegalArgumentException: startPosition must be beyond the last change! LastStop: (212,13). startPosition: (207,0)
            if (containerBlock is FootnoteGroup) { return; }

            previewCreator.InsertHtmlTag(containerBlock, true);

            // Special case for empty table cells because Markdig always adds a paragraph
            // to the table cell even if it has no content, which generates a non closing ph tag
            if (containerBlock is TableCell tableCell && tableCell.Span.IsEmpty)
            {
                previewCreator.InsertHtmlTag(containerBlock, false);
                HandleHtmlBlocks();
                return;
            }

            // In a definition item, the definition-data preview wrapper opens before the first
            // child that is not a term. The flag then stops it opening again and makes sure it
            // closes only if it was opened.
            bool definitionDataInserted = false;
            foreach (var childBlock in containerBlock)
            {
                if (containerBlock is DefinitionItem && !(childBlock is DefinitionTerm) && !definitionDataInserted)
                {
                    previewCreator.InsertDefinitionDataToPreview(true);
                    definitionDataInserted = true;
                }

                ProcessMarkdownObject(childBlock);
            }

            if (containerBlock is DefinitionItem && definitionDataInserted)
            {
                previewCreator.InsertDefinitionDataToPreview(false);
            }

            previewCreator.InsertHtmlTag(containerBlock, false);

            HandleHtmlBlocks();
        }

        /*
            Leaf Blocks
        */

        protected override void ProcessChildren(LeafBlock leafBlock)
        {
            if (leafBlock == null) { return; }
            // Ignore all math blocks (ignoring delimiters like $$)
            // and don't process them regardless of the Import as Embedded Object being set
            if (leafBlock is MathBlock) { return; }

            // Insert the footnote link definitions which are used after all other RentaZo tags is written out using Import end method
            // These are the footnotes which are defined after all content of the other translatable part is written out
            if (leafBlock is FootnoteLinkReferenceDefinition footnoteLinkReferenceDefinition)
            {
                // Footnote definitions are only recorded here and imported later. Dictionary.Add
                // throws if two footnotes share the same Line key.
                footnotes.Add(footnoteLinkReferenceDefinition.Footnote.Line, footnoteLinkReferenceDefinition.Footnote);
                return;
            }

            if (footnotes.Count > 0 && !insideFootnoteDefinition)
            {
                var linesToBeImported = CanFootnoteLinkReferenceDefinitionBeAppended(leafBlock.Line);
                foreach (int currentLine in linesToBeImported)
                {
                    Footnote footnote = footnotes[currentLine];
                    footnotes.Remove(currentLine);
                    ImportFootnote(footnote);
                }
            }

            processedLineInTheMarkdownFile = leafBlock.Line;

            HtmlBlock htmlBlock = leafBlock as HtmlBlock;
            if (htmlBlock != null)
            {
                // Top-level HTML comments go to their own handler when configured. Any pending
                // HTML batch is flushed first, so the skeleton keeps source order.
                if (htmlBlock.Type == HtmlBlockType.Comment && configuration.ImportTopLevelHtmlComments)
                {
                    HandleHtmlBlocks();
                    HtmlHandler.ImportTopLevelHtmlComments(htmlBlock, importContext, lineCountBelongingToOnePartLabel);
                    return;
                }

                // Other HTML blocks are queued for embedded-object import only when embedded
                // objects are imported, but are always added to the preview.
                if (pbio.ImportEmbeddedObjects)
                {
                    htmlBlocks.Add(htmlBlock);
                }

                previewCreator.AddHtmlBlockLinesToPreview(htmlBlock);
                return;
            }
            // Any leaf block that is not HTML ends the current run of HTML blocks.
            HandleHtmlBlocks();

            FencedCodeBlock fencedCodeBlock = leafBlock as FencedCodeBlock;
            if (fencedCodeBlock != null)
            {
                // Takes the info string from the StringSlice bounds. A fence with an unknown or
                // empty info string leaves the counter as it is.
                string unescapedInfoText = fencedCodeBlock.UnescapedInfo.Text.Substring(fencedCodeBlock.UnescapedInfo.Start, fencedCodeBlock.UnescapedInfo.Length);
                if (MarkdownConstants.KnownTypes.Contains(unescapedInfoText, StringComparer.OrdinalIgnoreCase))
                {
                    fencedCodeBlockNumber++;
                }

                FencedCodeBlockImportContext fencedCodeBlockImportContext = new FencedCodeBlockImportContext(unescapedInfoText, fencedCodeBlockNumber, configuration.CodeBlocksImportOptions, configuration.ImportKnownTypesAsEmbeddedObjects,
                    importContext, lineCountBelongingToOnePartLabel, pbio.ImportEmbeddedObjects);
                FencedCodeBlockHandler.Import(fencedCodeBlock, fencedCodeBlockImportContext);
                return;
            }

            var yamlFrontMatter = leafBlock as YamlFrontMatterBlock;
            if (yamlFrontMatter != null)
            {
                var yamlFrontmatterImportContext = new YamlFrontmatterImportContext(configuration.YamlFrontmatterImportOptions, configuration.ImportYamlFrontmatterAsEmbeddedObject, importContext,
                    pbio.ImportEmbeddedObjects);
                YamlFrontmatterHandler.Import(yamlFrontMatter, yamlFrontmatterImportContext);
                return;
            }

            // In Markdig, FencedCodeBlock derives from CodeBlock, so the fenced check above must
            // come first. Only indented code blocks reach this branch.
            CodeBlock codeBlock = leafBlock as CodeBlock;
            if (codeBlock != null)
            {
                previewCreator.InsertHtmlTag(codeBlock, true, "");
                CodeBlockHandler.Import(codeBlock, importContext);
                previewCreator.InsertHtmlTag(codeBlock, false, "");
                return;
            }

            LinkReferenceDefinition linkReferenceDefinition = leafBlock as LinkReferenceDefinition;
            if (linkReferenceDefinition != null)
            {
                // The handler receives the current sectionText and attributes and the current link
                // id. Both are then replaced and the id is advanced, so the next link gets a new
                // id.
                LinkReferenceDefinitionImportContext linkReferenceDefinitionImportContext = new LinkReferenceDefinitionImportContext(sectionText, sectionAttributes, importContext, lineCountBelongingToOnePartLabel, linkInlineTagIdNumber);
                LinkInlineHandler.ImportLinkReferenceDefinition(linkReferenceDefinition, linkReferenceDefinitionImportContext);

                sectionText = new SectionText();
                sectionAttributes = new List<SectionAttribute>();

                linkInlineTagIdNumber++;

                return;
            }

            ThematicBreakBlock thematicBreakBlock = leafBlock as ThematicBreakBlock;
            if (thematicBreakBlock != null)
            {
                // Only the opening preview tag is written here, and control falls through to the
                // general path below.
                previewCreator.InsertHtmlTag(thematicBreakBlock, true, "");
            }

            if (leafBlock.Inline == null) { return; }

            // The skeleton gets everything from the current index up to where the inlines begin.
            // The start index is then moved past the inlines, so their text reaches the output
            // only through sectionText.
            SkeletonParameters skeletonParameters = importContext.SkeletonParameters;

            if (leafBlock.Inline.FirstChild != null && leafBlock.Inline.LastChild != null)
            {
                // Include the line break for the end index if there is one (behaves similar to HardLineBreakOptions.ImportAsNormalText)
                int newStartIndexForSkeleton = leafBlock.Inline.LastChild.Span.End + 1;

                // The last child contains all the special character bytes count, check each of these cases and then count in characters
                // not some scenario is implemented yet that's why it also checks by this.configuration == null
                // No test implemented that's why not all scenario is tested yet: Code, CodeBlock, etc. For table_cell test file is implemented
                // because can produce unexpected result at some special escape character

                if (leafBlock is ParagraphBlock || leafBlock is DefinitionTerm)
                {
                    // Table rows use the block's end, because their cells are split by pipe
                    // delimiters nested somewhere in the inline tree.
                    if (HasPipeTableDelimiterInline(leafBlock.Inline))
                    {
                        newStartIndexForSkeleton = leafBlock.Span.End + 1;
                    }
                    else if (leafBlock.Inline.LastChild is LinkInline || leafBlock.Inline.LastChild is LinkDelimiterInline)
                    {
                        // The link rules below take the end from the link itself or from its last
                        // nested child, instead of from the last inline's span.
                        newStartIndexForSkeleton = GetNewStartIndexForSkeletonFromLinkElements((ContainerInline)leafBlock.Inline.LastChild);
                    }
                    else if ((leafBlock.Inline.LastChild.PreviousSibling is LinkInline || leafBlock.Inline.LastChild.PreviousSibling is LinkDelimiterInline)
                        && leafBlock.Inline.LastChild is LineBreakInline)
                    {
                        newStartIndexForSkeleton = GetNewStartIndexForSkeletonFromLinkElements((ContainerInline)leafBlock.Inline.LastChild.PreviousSibling);
                    }
                    else if (leafBlock.Inline.LastChild is LineBreakInline || leafBlock.Inline.LastChild is FootnoteLink)
                    {
                        // A trailing line break or footnote link is stepped back over, and the
                        // footnote label lengths are added back in.
                        newStartIndexForSkeleton = GetNewStartIndexForSkeletonBasedOnLineBreaksOrFootnoteLinks(newStartIndexForSkeleton, leafBlock, true);
                    }
                }
                else if (leafBlock.Inline.LastChild is FootnoteLink)
                {
                    // Special case for last line, when the last inline tag is Footnote,
                    // due to footnote label and paragraph content order difference
                    newStartIndexForSkeleton = GetNewStartIndexForSkeletonBasedOnLineBreaksOrFootnoteLinks(newStartIndexForSkeleton, leafBlock, false);
                }

                // When the first inline is closed and its span starts and ends at the same
                // position, the block's start is used as the skeleton end instead of that inline's
                // start.
                int endIndexForSkeleton = leafBlock.Inline.FirstChild.IsClosed && leafBlock.Inline.FirstChild.Span.Start == leafBlock.Inline.FirstChild.Span.End ? leafBlock.Span.Start : leafBlock.Inline.FirstChild.Span.Start;

                // The inline element contain the whole paragraph we have to include all the characters to the skeleton file
                WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, endIndexForSkeleton);

                skeletonParameters.SetStartIndexForSkeleton(newStartIndexForSkeleton);
            }
            else if (leafBlock.Inline.Span.IsEmpty)
            {
                // The inline element is empty (Unterminated literal), we have to include all the characters including the newly added characters by Markdig
                WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, leafBlock.Span.End + 1);
                skeletonParameters.SetStartIndexForSkeleton(leafBlock.Span.End + 1);
            }

            // We have to clear the sectionText, because the previous paragraph could contain linebreak tags
            sectionText = new SectionText();
            sectionAttributes = new List<SectionAttribute>();
            previewCreator.InsertHtmlTag(leafBlock, true, "");

            MarkdownObject markdownObject = leafBlock;
            // Hack for setext heading to determain if it is a heading LineBreakInline has to be processed as translatable (paragraph) or non translatable (heading) type
            isSetextHeading = markdownObject is HeadingBlock HeadingBlock && HeadingBlock.IsSetext;

            // The inline walk fills sectionText, and WriteOutSectionText then turns it into one
            // section before the closing preview tag.
            ProcessChildren(leafBlock.Inline);
            WriteOutSectionText();

            previewCreator.InsertHtmlTag(leafBlock, false, "");
            isSetextHeading = false;
        }

        /*
            Container Inlines
        */

        protected override void ProcessChildren(ContainerInline containerInline)
        {
            if (containerInline == null) { return; }

            FormattingInformation currentFormattingInformation = new FormattingInformation(formattingInformation);
            if (containerInline is EmphasisInline)
            {
                if (configuration.InterpretFormattingAsInlineTag)
                {
                    // In inline-tag mode each emphasis level starts from empty formatting, so its
                    // tags describe only this level. The enclosing state comes back at the restore
                    // below.
                    formattingInformation = new FormattingInformation();
                }

                FormattingType formattingType = FormattingHandler.Import(containerInline as EmphasisInline, sectionText, formattingInformation, configuration.InterpretFormattingAsInlineTag, importContext.PreviewCreator);
                numberOfFormattingsUsed.IncrementWithOne(formattingType);
            }

            var linkInline = containerInline as LinkInline;
            if (linkInline != null)
            {
                LinkInlineImportContext linkInlineImportContext = new LinkInlineImportContext(sectionText, sectionAttributes, formattingInformation, configuration.InterpretFormattingAsInlineTag, importContext.PreviewCreator, linkInlineTagIdNumber);
                LinkInlineHandler.OpeningLinkInlineImport(linkInline, linkInlineImportContext);
                // The id is advanced after the opening tag, so the closing tag below is built
                // without an id of its own.
                linkInlineTagIdNumber++;
            }

            var linkDelimiterInline = containerInline as LinkDelimiterInline;
            if (linkDelimiterInline != null)
            {
                LinkInlineHandler.HandleLinkDelimiterInline(sectionText, linkDelimiterInline);
            }

            var pipeTableDelimiterInline = containerInline as PipeTableDelimiterInline;
            if (pipeTableDelimiterInline != null)
            {
                // The pipe is appended to the section as plain text, not as a tag.
                sectionText.AppendString(pipeTableDelimiterInline.ToLiteral(), false, false);
            }

            Inline inline = containerInline.FirstChild;
            while (inline != null)
            {
                ProcessMarkdownObject(inline);
                inline = inline.NextSibling;
            }

            var linkInlineToClose = containerInline as LinkInline;
            if (linkInlineToClose != null)
            {
                LinkInlineHandler.ClosingLinkInlineImport(linkInlineToClose, sectionText, formattingInformation, configuration.InterpretFormattingAsInlineTag, importContext.PreviewCreator);
            }

            if (containerInline is EmphasisInline)
            {
                if (configuration.InterpretFormattingAsInlineTag)
                {
                    // Closing tags are appended after the children, using the formatting of this
                    // level, before the saved state is restored.
                    FormattingHandler.AppendBasicFormattingsAsInlineTags(sectionText, importContext.PreviewCreator, SectionTag.Types.Close, formattingInformation);
                }
                FormattingHandler.AppendExtraFormattingToSectionTextAsInlineTags(sectionText, importContext.PreviewCreator, SectionTag.Types.Close, formattingInformation);
            }

            formattingInformation = currentFormattingInformation;
        }

        /*
            Leaf Inlines
        */

        protected override void ProcessChildren(LeafInline leafInline)
        {
            if (leafInline == null) { return; }

            if (leafInline is EmojiInline emojiInline)
            {
                EmojiImportContext emojiImportContext = new EmojiImportContext(sectionText, sectionAttributes, formattingInformation, configuration.InterpretFormattingAsInlineTag, previewCreator, lineCountBelongingToOnePartLabel);
                EmojiHandler.Import(emojiInline, emojiImportContext);
                return;
            }

            AutolinkInline autolinkInline = leafInline as AutolinkInline;
            if (autolinkInline != null)
            {
                AutolinkInlineImportContext autolinkInlineImportContext = new AutolinkInlineImportContext(sectionText, sectionAttributes, formattingInformation, configuration.InterpretFormattingAsInlineTag, previewCreator);
                AutolinkInlineHandler.Import(autolinkInline, autolinkInlineImportContext);
                return;
            }

            CodeInline codeInline = leafInline as CodeInline;
            if (codeInline != null)
            {
                // The local importContext hides the field of the same name, so the preview creator
                // is read through this.importContext.
                CodeInlineImportContext importContext = new CodeInlineImportContext(configuration.CodeBlocksImportOptions, sectionText, sectionAttributes, formattingInformation, configuration.InterpretFormattingAsInlineTag, this.importContext.PreviewCreator, codeSpanInlineTagIdNumber);
                CodeInlineHandler.Import(codeInline, importContext);
                codeSpanInlineTagIdNumber++;
                return;
            }

            MathInline mathBlock = leafInline as MathInline;
            if (mathBlock != null)
            {
                CodeInlineImportContext importContext = new CodeInlineImportContext(configuration.CodeBlocksImportOptions, sectionText, sectionAttributes, formattingInformation, configuration.InterpretFormattingAsInlineTag, this.importContext.PreviewCreator, codeSpanInlineTagIdNumber);
                MathInlineHandler.Import(mathBlock, importContext);
                codeSpanInlineTagIdNumber++;
                return;
            }

            LiteralInline normalText = leafInline as LiteralInline;
            if (normalText != null)
            {
                LiteralInlineImportContext literalInlineImportContext = new LiteralInlineImportContext(sectionText, importContext, formattingInformation, configuration, isSetextHeading, lineBreakInlineTagIdNumber, lineCountBelongingToOnePartLabel);
                LiteralInlineHandler.Import(normalText, literalInlineImportContext);
                // The literal handler can create line break tags, so the advanced id is copied
                // back from the context.
                lineBreakInlineTagIdNumber = literalInlineImportContext.LineBreakInlineTagIdNumber;
                return;
            }

            LineBreakInline lineBreakInline = leafInline as LineBreakInline;
            if (lineBreakInline != null)
            {
                LineBreakImportContext lineBreakImportContext = new LineBreakImportContext(sectionText, sectionAttributes, importContext, configuration.SoftLineBreakOptions,
                    configuration.HardLineBreakOptions, lineCountBelongingToOnePartLabel, lineBreakInlineTagIdNumber);
                LineBreakHandler.Import(lineBreakInline, lineBreakImportContext);
                if (lineBreakInline.IsHard)
                {
                    // When a hard break starts a new segment, the buffers are replaced so that the
                    // text after the break builds a separate section.
                    if (configuration.HardLineBreakOptions == HardLineBreakOptions.StartNewSegment
                        || configuration.HardLineBreakOptions == HardLineBreakOptions.ImportAsInlineTagAndStartNewSegment)
                    {                       
                        sectionText = new SectionText();
                        sectionAttributes = new List<SectionAttribute>();
                    }
                }
                lineBreakInlineTagIdNumber = lineBreakImportContext.LineBreakInlineTagIdNumber;
                return;
            }

            // https://github.com/xoofx/markdig#markdig-syntax-extensions
            HtmlInline htmlInline = leafInline as HtmlInline;
            if (htmlInline != null)
            {
                HtmlHandler.ImportHtmlInline(htmlInline, sectionText, formattingInformation, configuration.InterpretFormattingAsInlineTag, importContext.PreviewCreator);
                return;
            }

            HtmlEntityInline htmlEntityInline = leafInline as HtmlEntityInline;
            if (htmlEntityInline != null)
            {
                HtmlHandler.ImportHtmlEntityInline(htmlEntityInline, sectionText, formattingInformation, configuration.InterpretFormattingAsInlineTag);
                return;
            }

            TaskList taskList = leafInline as TaskList;
            if (taskList != null)
            {
                // The pending text is flushed before the task list marker is imported, so the
                // marker does not end up inside the previous section.
                WriteOutSectionText();
                TaskListHandler.ImportTaskList(taskList, importContext);
                return;
            }

            WriteOutSectionText();
            SkeletonParameters skeletonParameters = importContext.SkeletonParameters;

            //Unhandled elements are becoming skeleton
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, leafInline.Span.Start, leafInline.Span.End + 1);
        }

        /*
            Other Inlines
        */

        protected override void ProcessChildren(Inline inline)
        {
            if (inline == null) { return; }

            if (inline is FootnoteLink footnoteLink)
            {
                FootnoteHandler.ImportFootnoteLink(footnoteLink, sectionText, importContext.PreviewCreator);
                return;
            }

            WriteOutSectionText();
            SkeletonParameters skeletonParameters = importContext.SkeletonParameters;

            //Unhandled elements are becoming skeleton
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, inline.Span.Start, inline.Span.End + 1);
        }

        /// <summary>
        /// This should be fixed in Markdig instead
        /// </summary>
        private int GetNewStartIndexForSkeletonFromLinkElements(ContainerInline containerInline)
        {
            if (containerInline is LinkDelimiterInline linkDelimiterInline && linkDelimiterInline.LastChild is ContainerInline linkDelimiterInlineLastChild)
            {
                return GetNewStartIndexForSkeletonFromLinkElements(linkDelimiterInlineLastChild);
            }

            if (containerInline is LinkInline linkInline)
            {
                return linkInline.Span.End + 1;
            }

            return (containerInline.LastChild?.Span.End ?? 0) + 1;
        }

        /// <summary>
        /// Handles at once
        /// </summary>
        private void HandleHtmlBlocks()
        {
            if (htmlBlocks.Count < 1) { return; }

            htmlBlockFileNumber++;

            HtmlBlockImportContext htmlBlockImportContext = new HtmlBlockImportContext(htmlBlocks, htmlBlockFileNumber, importContext);
            HtmlHandler.ImportHtmlBlocks(htmlBlockImportContext);

            htmlBlocks = new List<HtmlBlock>();
        }

        /// <summary>
        /// The sectionText contains characters after a special inline element and that's why this method is necessary to write out
        /// in case of Header definitions the lines belonging to the same Header
        /// </summary>
        private void WriteOutSectionText()
        {
            SkeletonParameters skeletonParameters = importContext.SkeletonParameters;

            if (sectionText.Length > 0)
            {
                // If does not contain any word to translate just put them in skeleton stream
                if (sectionText.Chars.All(item => item.Char.HasValue && char.IsWhiteSpace(item.Char.Value)))
                {
                    skeletonParameters.SkeletonStreamWriter.Write(sectionText.Chars.Where(x => x.Char.HasValue).Select(x => x.Char.Value).ToArray());
                    sectionText = new SectionText();
                    return;
                }

                WriteDataToFile.WriteRentaZoLabelToFile(skeletonParameters.SkeletonStreamWriter, importContext.PartLabel);

                importContext.AddSection(sectionText, sectionAttributes, true);
                lineCountBelongingToOnePartLabel.Add(importContext.PartLabel, 1);

                sectionText = new SectionText();
            }
        }

        /// <summary>
        /// Depth-first search of the inline tree for a pipe table delimiter at any depth, stopping
        /// at the first one found.
        /// </summary>
        private bool HasPipeTableDelimiterInline(ContainerInline containerInline)
        {
            Inline inline = containerInline.FirstChild;
            while (inline != null)
            {
                if (inline is PipeTableDelimiterInline) { return true; }

                var tmpContainerInline = inline as ContainerInline;
                if (tmpContainerInline != null)
                {
                    if (HasPipeTableDelimiterInline(tmpContainerInline))
                    {
                        return true;
                    }
                }

                inline = inline.NextSibling;
            }

            return false;
        }

        /// <summary>
        /// Picks the deferred footnotes whose defining line is after the last processed leaf and
        /// before the given line, with both ends excluded.
        /// </summary>
        private List<int> CanFootnoteLinkReferenceDefinitionBeAppended(int line) => footnotes.Where(x => x.Key > processedLineInTheMarkdownFile && x.Key < line).Select(x => x.Key).ToList();

        /// <summary>
        /// This method has to remain inside this class because uses field lineCountBelongingToOnePartLabel
        /// </summary>
        private void ImportFootnote(Footnote footnote)
        {
            SkeletonParameters skeletonParameters = importContext.SkeletonParameters;
            // Skeleton until the beginning of the first occurred definition when opening footnote link tag (One more for '[' which will be also added when opening footnote link tag)
            WriteDataToFile.WriteValueToFile(skeletonParameters.SkeletonStreamWriter, skeletonParameters.MarkdownString, skeletonParameters.StartIndexForSkeleton, footnote.LabelSpan.Start - 1);

            // Set next skeleton starting position to next character after colon
            skeletonParameters.SetStartIndexForSkeleton(footnote.LabelSpan.End + 2 + 1);

            FootnoteHandler.AddFootnoteLinkDefinitionMarkerTag(footnote, sectionText, true);
            WriteOutSectionText();

            insideFootnoteDefinition = true;
            previewCreator.StartFootnoteDefinition(footnote.Order);

            // Footnote is a ContainerBlock in Markdig, so its child blocks go through the
            // container overload while the flag stops any nested footnote import.
            ProcessChildren(footnote);

            previewCreator.EndFootnoteDefinition();
            insideFootnoteDefinition = false;

            FootnoteHandler.AddFootnoteLinkDefinitionMarkerTag(footnote, sectionText, false);
            WriteOutSectionText();
        }

        /// <summary>
        /// This is a special case in case of FootnoteLink inline tag at the end of the LeafBlock the ordering of syntax
        /// tree elements are not in the right order thus the offset of the next skeleton start isn't well calculated
        /// </summary>
        private int GetNewStartIndexForSkeletonBasedOnLineBreaksOrFootnoteLinks(int newStartIndexForSkeleton, LeafBlock leafBlock, bool skipLastChild = true)
        {
            int lengthOfFootnoteLinks = 0;
            //skip last child possibility because it will be processed as well in LeafBlock
            var inlinesTypesReversed = leafBlock.Inline.Reverse().ToArray();
            for (int i = skipLastChild ? 1 : 0; i < inlinesTypesReversed.Length; i++)
            {
                var inlineType = inlinesTypesReversed[i];
                if (!(inlineType is LineBreakInline) && !(inlineType is FootnoteLink))
                {
                    return inlineType.Span.End + 1 + lengthOfFootnoteLinks;
                }
                // Back links add nothing. Any other footnote link adds its label length plus 2.
                if (inlineType is FootnoteLink footnoteLink && !footnoteLink.IsBackLink)
                {
                    //One more for new line character
                    lengthOfFootnoteLinks += footnoteLink.Footnote.LabelSpan.Length + 2;
                }
            }

            return newStartIndexForSkeleton + lengthOfFootnoteLinks;
        }
    }
}
