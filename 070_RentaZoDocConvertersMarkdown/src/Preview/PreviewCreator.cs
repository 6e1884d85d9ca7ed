/*
 * Builds an HTML preview of a Markdown document while the document's blocks and inline tags are
 * visited in order, and records for each inline tag an entry pairing it with its HTML form. Block
 * tags arrive through the two InsertHtmlTag overloads and the footnote and table helpers. Text,
 * labels and newlines arrive through the Insert methods, and inline section tags through
 * AddMarkdownInlineTagPreviewInfo. All of this is appended to CurrentBuildingHtmlPart, which is
 * either Body or the builder of the footnote being defined. Table, footnote and counter fields are
 * shared across calls, so callers must send open and close events in document order. Caught
 * exceptions set PreviewState to Failed, after which guarded methods add nothing.
 * CreateHtmlPreview, CopyImageResources and SaveInlineTagPreviewInfos then write the collected
 * results out.
 */
using Markdig.Extensions.DefinitionLists;
using Markdig.Extensions.Tables;
using Markdig.Extensions.TaskLists;
using Markdig.Extensions.Yaml;
using Markdig.Syntax;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace RentaZo.DocConverters.Markdown.Preview
{
    /// <summary>
    /// This class is responsible to write HTML preview and create/save markup tag transformation information
    /// </summary>
    internal class PreviewCreator
    {
        /// <summary>
        /// Current state of preview
        /// </summary>
        public PreviewState PreviewState { get; private set; }

        /// <summary>
        /// This dictionary stores the inline tag positions and values for preview
        /// </summary>
        internal readonly Dictionary<string, ExITagPreviewInfo> ITagPreviewInfos;

        /// <summary>
        /// The number of inline tags. - this is used as a key in ITagPreviewInfos dictionary
        /// </summary>
        internal int ITagCount;

        /// <summary>
        /// The location where the preview files are stored
        /// </summary>
        private readonly string previewStorageDir;

        /// <summary>
        /// The doc converter's file system
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// If the current building preview part is in the table head
        /// </summary>
        private bool insideTableHead;

        /// <summary>
        /// List of columns inside a table
        /// </summary>
        private List<TableColumnDefinition> tableColumnDefinitions;

        /// <summary>
        /// Actual column nuber
        /// </summary>
        private int tableColumnNumber;

        /// <summary>
        /// Builds up the body part of the HTML preview
        /// </summary>
        internal StringBuilder Body;

        /// <summary>
        /// Builds up the footnote part of the HTML preview
        /// </summary>
        internal Dictionary<int, StringBuilder> Footnotes;

        /// <summary>
        /// Key in Footnotes of the footnote currently being defined, set by
        /// StartFootnoteDefinition.
        /// </summary>
        private int currentFootnoteOrder;

        /// <summary>
        /// While true, CurrentBuildingHtmlPart routes output into the current footnote's builder
        /// instead of Body.
        /// </summary>
        private bool insideFootnoteDefinition;

        /// <summary>
        /// Collects image sources seen in image links via HandleLinkedImageResources, and copies
        /// them when CopyImageResources runs.
        /// </summary>
        private readonly AdditionalPreviewResources previewResources;

        /// <summary>
        /// Constructs a PreviewCreator object
        /// </summary>
        /// <param name="previewFolderPath">the directory where the preview files will be stored in</param>
        public PreviewCreator(string previewFolderPath)
        {
            // Starts as Succeeded. Only the catch blocks change it, always to Failed, and nothing
            // in this class sets it back.
            PreviewState = PreviewState.Succeeded;
            ITagPreviewInfos = new Dictionary<string, ExITagPreviewInfo>();
            previewStorageDir = previewFolderPath;
            fileSystem = DocConverterFileSystem.Default;
            // Starts at -1 so that the first AddTableCell increment yields column index 0.
            // AddTableRow resets it to -1 for every row.
            tableColumnNumber = -1;
            this.Body = new StringBuilder();
            this.Footnotes = new Dictionary<int, StringBuilder>();
            this.previewResources = new AdditionalPreviewResources();
        }

        /// <summary>
        /// Checks which building part (body or footnote) is currently active
        /// </summary>
        internal StringBuilder CurrentBuildingHtmlPart
        {
            get
            {
                // Both conditions are needed because a footnote builder exists only after
                // StartFootnoteDefinition has added it. Otherwise, and after EndFootnoteDefinition
                // clears the flag, output goes to Body.
                if(this.insideFootnoteDefinition && this.Footnotes.ContainsKey(this.currentFootnoteOrder))
                {
                    return this.Footnotes[this.currentFootnoteOrder];
                }
                return this.Body;
            }
        }

        /// <summary>
        /// Adds inline tag representation in cpp inline tag transformation xml file, which is then set in doc converter stream
        /// </summary>
        public void SaveInlineTagPreviewInfos()
        {
            // Not guarded by PreviewState, so the inline tag entries are handed on even when the
            // HTML preview failed.
            var creator = new ITagPreviewInformationCreator(this.ITagPreviewInfos);
            creator.SaveITagTransformationTable(this.previewStorageDir);
        }

        /// <summary>
        /// Copies image resources in preview folder
        /// </summary>
        public void CopyImageResources(string workingDirectory, string origFilePath)
        {
            // Skips copying once the preview has failed, since the preview file will not be
            // written either.
            if(this.PreviewState == PreviewState.Failed)
            {
                return;
            }
            try
            {
                // Passes the directory of the original Markdown file plus the working directory to
                // the resource collector. Any exception marks the preview failed instead of
                // propagating.
                this.previewResources.CopyResources(Path.GetDirectoryName(origFilePath), workingDirectory);
            }
            catch(System.Exception)
            {
                this.PreviewState = PreviewState.Failed;
            }
        }

        /// <summary>
        /// Creates an HTML preview with inline links based on the already prepared parts
        /// </summary>
        public void CreateHtmlPreview()
        {
            if(this.PreviewState == PreviewState.Failed)
            {
                return;
            }
            // The preview always goes to the fixed name doc.htmlp inside the preview folder, and
            // File.Create overwrites an existing file.
            string previewPath = Path.Combine(this.previewStorageDir, "doc.htmlp");
            using var fileStream = this.fileSystem.File.Create(previewPath);
            using var preview = new StreamWriter(fileStream);
            // Writing order matters: head (which also writes preview.css), then Body, then the
            // footnote list, then the closing tags.
            StartHtmlPreview(preview);
            WriteHtmlBody(preview); 
            WriteFootnotes(preview);
            CloseHtmlPreview(preview);
        }

        /// <summary>
        /// Not guarded by PreviewState. Starting the same order twice makes Dictionary.Add throw.
        /// The flag is set before the li tag is inserted so that the tag lands in the new footnote
        /// builder; order 2 gives &lt;li id="fn:2"&gt; in Footnotes[2].
        /// </summary>
        public void StartFootnoteDefinition(int order)
        {
            this.currentFootnoteOrder = order;
            this.Footnotes.Add(this.currentFootnoteOrder, new StringBuilder());
            this.insideFootnoteDefinition = true;
            this.InsertHtmlRepresentation($"li id=\"fn:{order}\"");
        }

        public void EndFootnoteDefinition()
        {
            // The closing li is written before the flag is cleared so it still goes into the
            // footnote builder, not Body.
            this.InsertHtmlRepresentation("li", false);
            this.insideFootnoteDefinition = false;
        }

        /// <summary>
        /// Inserts the corresponding HTML tags based on the leafBlock type
        /// </summary>
        /// <param name="leafBlock">Markdig.Syntax.LeafBlock object</param>
        public void InsertHtmlTag(LeafBlock leafBlock, bool isStarting = true, string className = "")
        {
            if(this.PreviewState == PreviewState.Failed)
            {
                return;
            }
            try
            {
                // Case order matters: in Markdig, FencedCodeBlock and YamlFrontMatterBlock both
                // derive from CodeBlock, so they must be matched before the CodeBlock case or they
                // would be rendered as plain indented code.
                switch (leafBlock)
                {
                    case HeadingBlock headingBlock:
                        InsertHeadingTag(headingBlock.Level, isStarting);
                        break;
                    case ParagraphBlock:
                        InsertParagraphTag(isStarting);
                        break;
                    case (FencedCodeBlock):
                        // For fenced code, className is turned into a language-{className} class
                        // on the code tag.
                        InsertIndentedCodeBlockTag(isStarting, className);
                        break;
                    case YamlFrontMatterBlock:
                        InsertYamlFrontmatterTag(isStarting);
                        break;
                    case CodeBlock:
                        InsertIndentedCodeBlockTag(isStarting);
                        break;
                    case ThematicBreakBlock:
                        InsertThematicBreakBlockTag();
                        break;
                    case DefinitionTerm:
                        InsertDefinitionTermBlockTag(isStarting);
                        break;
                    // Any other leaf block is wrapped in a paragraph so its text still appears in
                    // the preview.
                    default:
                        InsertParagraphTag(isStarting);
                        break;
                }
            }
            catch (Exception)
            {
                this.PreviewState = PreviewState.Failed;
            }
        }

        /// <summary>
        /// Inserts the corresponding HTML tags based on the containerBlock type
        /// </summary>
        /// <param name="containerBlock">Markdig.Syntax.ContainerBlock object</param>
        public void InsertHtmlTag(ContainerBlock containerBlock, bool isStarting = true)
        {
            if(this.PreviewState == PreviewState.Failed)
            {
                return;
            }
            try
            {
                // Container block types not listed here add nothing, but their contents still
                // arrive through separate calls.
                switch (containerBlock)
                {
                    case QuoteBlock:
                        AddQuoteBlockToPreview(isStarting);
                        break;
                    case ListBlock list:
                        // OrderedStart is forwarded so an ordered list that does not begin at 1
                        // keeps its numbering.
                        AddListBlockToPreview(list.IsOrdered, list.OrderedStart, isStarting);
                        break;
                    case ListItemBlock:
                        AddListItemBlockToPreview(isStarting);
                        break;
                    case Table table:
                        AddTableToPreview(table, isStarting);
                        break;
                    case TableRow tableRow:
                        AddTableRow(tableRow.IsHeader, isStarting);
                        break;
                    case TableCell:
                        AddTableCell(isStarting);
                        break;
                    case DefinitionList:
                        AddDefinitionListToPreview(isStarting);
                        break;
                }
            }
            catch (Exception)
            {
                this.PreviewState = PreviewState.Failed;
            }
        }

        /// <summary>
        /// Inserts LAB{number} into the current building html part with data-labidx = {number} attribute on the tag
        /// </summary>
        /// <param name="labelNumber">Number to insert</param>
        public void InsertLabel(int labelNumber)
        {
            if(this.PreviewState != PreviewState.Failed)
            {
                // For example, labelNumber 7 appends <span data-labIdx="7">LAB7</span>.
                this.CurrentBuildingHtmlPart.Append(string.Format("<span data-labIdx=\"{0}\">LAB{1}</span>", labelNumber, labelNumber));
            }
        }

        /// <summary>
        /// Line break in HTML preview
        /// </summary>
        public void InsertHtmlNewline()
        {
            if(this.PreviewState != PreviewState.Failed)
            {
                this.CurrentBuildingHtmlPart.Append("</br>");
            }
        }

        public void InsertValueWithNewline(string value)
        {
            if(this.PreviewState != PreviewState.Failed)
            {
                this.CurrentBuildingHtmlPart.Append(value);
                // The value is appended unencoded, so callers pass text that is already safe to
                // place in HTML.
                this.InsertNewline();
            }
        }

        public void InsertValueWithNewline(char[] value)
        {
            if (this.PreviewState != PreviewState.Failed)
            {
                this.CurrentBuildingHtmlPart.Append(value);
                this.InsertNewline();
            }
        }

        /// <summary>
        /// Standard new line
        /// </summary>
        public void InsertNewline()
        {
            if (this.PreviewState != PreviewState.Failed)
            {
                this.CurrentBuildingHtmlPart.AppendLine();
            }
        }

        /// <summary>
        /// Adds ExITagPreviewInfo for the next inline tag and inserts its HTML counterpart
        /// </summary>
        public void AddMarkdownInlineTagPreviewInfo(SectionTag sectionTag, bool lineBreakIsHard = false)
        {
            if(this.PreviewState == PreviewState.Failed)
            {
                return;
            }
            try
            {
                // The section tag name picks the handler. Every other name, including mq:ch, falls
                // to the default handler, which is the only one using lineBreakIsHard.
                switch (sectionTag.Name)
                {
                    case "mq:mdfmt":
                        AddMdFmtInlineTagPreviewInfo(sectionTag);
                        break;
                    case "mq:mdbasicfmt":
                        AddMdBasicFmtInlineTagPreviewInfo(sectionTag);
                        break;
                    case "mq:mdCodeSpan":
                        AddMdCodeSpanInlineTagPreviewInfo(sectionTag);
                        break;
                    case "mq:mdlink":
                        AddMdLinkInlineTagPreviewInfo(sectionTag);
                        break;
                    case "mq:mdhtml":
                        AddMdHtmlInlineTagPreviewInfo(sectionTag);
                        break;
                    case "mq:mdfootnote":
                        AddMdFootnoteInlineTagPreviewInfo(sectionTag);
                        break;
                    case "mq:mdemoji":
                        AddMdEmojiInlineTagPreviewInfo(sectionTag);
                        break;
                    case "mq:mdautolink":
                        AddMdAutolinkInlineTagPreviewInfo(sectionTag);
                        break;
                    default:
                        AddMqChInlineTagPreviewInfo(sectionTag, lineBreakIsHard);
                        break;
                }
            }
            catch (Exception)
            {
                // Catches handler errors such as an empty attribute list read via Attributes[0] or
                // a non-boolean flag given to Boolean.Parse, and marks the preview failed.
                this.PreviewState = PreviewState.Failed;
            }
        }

        /// <summary>
        /// Adds html representation for the lines of the fenced code block to the preview
        /// </summary>
        public void AddFencedCodeBlockLinesToPreview(FencedCodeBlock fencedCodeBlock, string infoString)
        {
            if(this.PreviewState == PreviewState.Failed)
            {
                return;
            }
            try
            {
                // The info string becomes the code class; for example "csharp" opens <pre><code
                // class="language-csharp">.
                InsertIndentedCodeBlockTag(true, infoString);
                for (int i = 0; i < fencedCodeBlock.Lines.Count; i++)
                {
                    var line = fencedCodeBlock.Lines.Lines[i];
                    // Each line is cut from its source text by slice start and length, then
                    // HTML-encoded so the code shows literally; for example "<b>" becomes
                    // "&lt;b&gt;".
                    this.CurrentBuildingHtmlPart.Append(WebUtility.HtmlEncode(line.Slice.Text.Substring(line.Slice.Start, line.Slice.Length)));
                    this.CurrentBuildingHtmlPart.AppendLine();
                }
                InsertIndentedCodeBlockTag(false);
            }
            catch (Exception)
            {
                this.PreviewState = PreviewState.Failed;
            }
        }

        /// <summary>
        /// Adds html representation for the lines of the html block to the preview
        /// </summary>
        public void AddHtmlBlockLinesToPreview(HtmlBlock htmlBlock)
        {
            if(this.PreviewState == PreviewState.Failed)
            {
                return;
            }
            try
            {
                for (int i = 0; i < htmlBlock.Lines.Count; i++)
                {
                    var line = htmlBlock.Lines.Lines[i];
                    // HTML block lines are appended without encoding so the markup renders in the
                    // preview. A </br> follows the whole block.
                    this.CurrentBuildingHtmlPart.Append(line.Slice.Text.Substring(line.Slice.Start, line.Slice.Length));
                    this.CurrentBuildingHtmlPart.AppendLine();
                }
                InsertHtmlNewline();
            }
            catch (Exception)
            {
                this.PreviewState = PreviewState.Failed;
            }
        }

        /// <summary>
        /// Adds the depending inline tag representation for the definition data block element
        /// </summary>
        public void InsertDefinitionDataToPreview(bool isStarting = true)
        {
            // Not guarded by PreviewState and not wrapped in a catch, unlike the public
            // InsertHtmlTag overloads.
            this.InsertHtmlRepresentation("dd", isStarting);
        }

        #region Block Elements

        /// <summary>
        /// Adds the depending inline tag representation for the quote element
        /// </summary>
        private void AddQuoteBlockToPreview(bool isStarting = true)
        {
            this.InsertHtmlRepresentation("blockquote", isStarting);
        }

        /// <summary>
        /// Adds the depending inline tag representation for the list element
        /// </summary>
        private void AddListBlockToPreview(bool isOrdered = true, string orderedStart = null, bool isStarting = true)
        {
            // Ordered lists get a start attribute only on the opening tag and only when
            // OrderedStart is non-null; for example, ordered with start "3" gives <ol start="3">.
            // A closing tag is </ol> or </ul>, followed by a newline.
            this.CurrentBuildingHtmlPart.Append(
                $"<{(isStarting == false ? "/" : "")}{(isOrdered ? "ol" : "ul")}"
                + $"{(isStarting && isOrdered && orderedStart != null ? $" start=\"{orderedStart}\"" : "")}>");
            if (!isStarting)
            {
                this.InsertNewline();
            }
        }

        /// <summary>
        /// Adds the depending inline tag representation for the list item element
        /// </summary>
        private void AddListItemBlockToPreview(bool isStarting = true)
        {
            this.InsertHtmlRepresentation("li", isStarting);
        }

        /// <summary>
        /// Adds the depending inline tag representation for the table element
        /// </summary>
        private void AddTableToPreview(Table table, bool isStarting = true)
        {
            if (isStarting)
            {
                // Column definitions are kept until the table closes so AddTableCell can look up
                // each column's alignment.
                this.tableColumnDefinitions = table.ColumnDefinitions;
            }
            else
            {
                this.tableColumnDefinitions = null;
                // </tbody> is written before </table>. It closes the <tbody> that AddTableRow
                // opens after the header row.
                this.CurrentBuildingHtmlPart.Append("</tbody>");
            }
            this.InsertHtmlRepresentation("table", isStarting);
        }

        /// <summary>
        /// Adds the depending inline tag representation for the table row element
        /// </summary>
        /// <param name="isHeader">if the table row is the header</param>
        private void AddTableRow(bool isHeader = false, bool isStarting = true)
        {
            if (isStarting)
            {
                // Each row restarts column counting so cell alignment lookups begin at column 0
                // again.
                this.tableColumnNumber = -1;
                this.insideTableHead = isHeader;
                // A header row is wrapped in thead, and insideTableHead makes its cells render as
                // th.
                this.CurrentBuildingHtmlPart.Append($"{(isHeader ? "<thead>" : "")}<tr>");
            }
            else
            {
                this.insideTableHead = false;
                // Closing a header row also closes thead and opens tbody, so the rows that follow
                // sit in the table body. The close call must carry the same isHeader value as the
                // open call.
                this.CurrentBuildingHtmlPart.Append($"</tr>{(isHeader ? "</thead><tbody>" : "")}");
                this.InsertNewline();
            }
        }

        /// <summary>
        /// Adds the depending inline tag representation for the table cell element
        /// </summary>
        private void AddTableCell(bool isStarting = true)
        {
            // The cell tag is chosen from the row state, so a cell's close produces the same tag
            // as its open only while the row flag is unchanged.
            string tableMarkColumn = this.insideTableHead ? "th" : "td";
            if (isStarting)
            {
                string textAlignments = "";
                this.tableColumnNumber += 1;
                // If no definitions are stored, the null-conditional makes the comparison false. A
                // cell beyond the defined columns also gets no alignment instead of an index
                // error.
                if (this.tableColumnDefinitions?.Count > this.tableColumnNumber)
                {
                    if (this.tableColumnDefinitions[this.tableColumnNumber].Alignment != null)
                    {
                        // The alignment enum name is lowercased; for example, Center becomes
                        // style="text-align:center".
                        string textAlignment = this.tableColumnDefinitions[this.tableColumnNumber].Alignment.ToString().ToLowerInvariant();
                        textAlignments = $" style=\"text-align:{textAlignment}\"";
                    }
                }
                this.CurrentBuildingHtmlPart.Append($"<{tableMarkColumn}{textAlignments}>");
            }
            else
            {
                this.CurrentBuildingHtmlPart.Append($"</{tableMarkColumn}>");
                this.InsertNewline();
            }
        }

        /// <summary>
        /// Adds the depending inline tag representation for the definition list element
        /// </summary>
        private void AddDefinitionListToPreview(bool isStarting = true)
        {
            this.InsertHtmlRepresentation("dl", isStarting);
        }

        #endregion Block Elements

        #region Inline Elements

        /// <summary>
        /// Adds inline tag preview informations for mq:ch section tags
        /// </summary>
        private void AddMqChInlineTagPreviewInfo(SectionTag sectionTag, bool lineBreakIsHard = false)
        {
            // A missing val attribute yields null, which the switch maps to an empty HTML value.
            string value = sectionTag.Attributes.Find(x => x.Name == "val")?.Value;
            var exAttrs = GetExAttrs(sectionTag.Attributes);
            // A tab becomes a space, and a line break becomes </br> only when it is hard,
            // otherwise a space. Any other character contributes no HTML.
            string HtmlValue = value switch
            {
                "\t" => " ",
                "\r" or "\n" or "\r\n" => lineBreakIsHard ? "</br>" : " ",
                _ => string.Empty
            };
            // Only non-translatable attributes are recorded with the tag, as GetExAttrs filters
            // them.
            this.AddInlineTagPreviewInfo("mq:ch", HtmlValue, exAttrs.ToArray(), sectionTag.TagType);
        }

        /// <summary>
        /// Adds inline tag preview informations for mq:mdbasicfmt section tags
        /// </summary>
        private void AddMdBasicFmtInlineTagPreviewInfo(SectionTag sectionTag)
        {
            // The marker is read from the first attribute. An empty attribute list throws here,
            // and the caller's catch marks the preview failed.
            string value = sectionTag.Attributes[0].Value;
            var exAttrs = new List<ExAttr>(1) { new ExAttr() { Name = "val", Value = value, TextHolderSegment = -1 } };
            // Close tags get a slash; for example, a closing "**" gives </strong> and an opening
            // "_" gives <em>.
            string tagMark = sectionTag.TagType == SectionTag.Types.Close ? "/" : "";
            string HtmlValue = value switch
            {
                "**" or "__" => $"<{tagMark}strong>",
                "*" or "_" => $"<{tagMark}em>",
                "^" => $"<{tagMark}sup>",
                "~" => $"<{tagMark}sub>",
                _ => string.Empty,
            };
            this.AddInlineTagPreviewInfo("mq:mdbasicfmt", HtmlValue, exAttrs.ToArray(), sectionTag.TagType);
        }

        /// <summary>
        /// Adds inline tag preview informations for mq:mdfmt section tags
        /// </summary>
        private void AddMdFmtInlineTagPreviewInfo(SectionTag sectionTag)
        {
            string value = sectionTag.Attributes[0].Value;
            var exAttrs = new List<ExAttr>(1) { new ExAttr() { Name = "val", Value = value, TextHolderSegment = -1 } };
            string tagMark = sectionTag.TagType == SectionTag.Types.Close ? "/" : "";
            // Unknown markers give an empty HTML value, but the tag is still recorded so numbering
            // stays in step.
            string HtmlValue = value switch
            {
                "~~" => $"<{tagMark}del>",
                "==" => $"<{tagMark}mark>",
                "++" => $"<{tagMark}ins>",
                _ => string.Empty
            };
            this.AddInlineTagPreviewInfo("mq:mdfmt", HtmlValue, exAttrs.ToArray(), sectionTag.TagType);
        }

        /// <summary>
        /// Adds inline tag preview informations for mq:mdCodeSpan section tags
        /// </summary>
        private void AddMdCodeSpanInlineTagPreviewInfo(SectionTag sectionTag)
        {
            // The span content is encoded; for example "a<b" gives <code>a&lt;b</code>.
            string content = sectionTag.Attributes.Find(x => x.Name == "content")?.Value ?? string.Empty;
            var exAttrs = GetExAttrs(sectionTag.Attributes);
            string HtmlValue = $"<code>{WebUtility.HtmlEncode(content)}</code>";
            this.AddInlineTagPreviewInfo("mq:mdCodeSpan", HtmlValue, exAttrs.ToArray(), sectionTag.TagType);
        }

        /// <summary>
        /// Adds inline tag preview informations for mq:mdlink section tags
        /// </summary>
        private void AddMdLinkInlineTagPreviewInfo(SectionTag sectionTag)
        {
            var exAttrs = GetExAttrs(sectionTag.Attributes);
            string HtmlValue = "";
            // These flags are strings parsed with Boolean.Parse. A value that is not a boolean
            // string throws, and the caller marks the preview failed.
            string isImage = sectionTag.Attributes.Find(x => x.Name == "isImage")?.Value;
            string isReferencedLink = sectionTag.Attributes.Find(x => x.Name == "isReferencedLink")?.Value;
            switch (sectionTag.TagType)
            {
                case SectionTag.Types.Open:
                    string url = sectionTag.Attributes.Find(x => x.Name == "url")?.Value;
                    string title = sectionTag.Attributes.Find(x => x.Name == "title")?.Value;
                    // Referenced links take their target and title from separate preview
                    // attributes, which default to empty when absent.
                    if (isReferencedLink != null && Boolean.Parse(isReferencedLink))
                    {
                        url = sectionTag.Attributes.Find(x => x.Name == "urlForPreview")?.Value ?? string.Empty;
                        title = sectionTag.Attributes.Find(x => x.Name == "titleForPreview")?.Value ?? string.Empty;
                    }
                    if (isImage == null || !Boolean.Parse(isImage))
                    {
                        string URL = $" href=\"{WebUtility.HtmlEncode(url)}\"";
                        string Title = title != null ? $" title=\"{WebUtility.HtmlEncode(title)}\"" : "";
                        HtmlValue = $"<a{URL}{Title}>";
                    }
                    else
                    {
                        string Source = $" src=\"{WebUtility.HtmlEncode(url)}\"";
                        string AltText = title != null ? $" alt=\"{WebUtility.HtmlEncode(title)}\"" : "";
                        // An image renders as img plus an opening hidden paragraph. The link text
                        // between the open and close tags ends up inside that paragraph, and the
                        // close tag emits </p>.
                        HtmlValue = $"<img{Source}{AltText}>" +
                            $"<p class=\"hidden\">";
                        // The image source is queued with the resource collector so
                        // CopyImageResources can copy it next to the preview.
                        this.HandleLinkedImageResources(url);
                    }
                    break;
                case SectionTag.Types.Close:
                    // The close tag reads the same isImage flag as the open tag, so both must
                    // carry matching values to produce </a> or </p>.
                    if (isImage == null || !Boolean.Parse(isImage))
                    {
                        HtmlValue = $"</a>";
                    }
                    else
                    {
                        HtmlValue = $"</p>";
                    }
                    break;
            }
            this.AddInlineTagPreviewInfo("mq:mdlink", HtmlValue, exAttrs.ToArray(), sectionTag.TagType);
        }

        /// <summary>
        /// Wraps the URL in an img inline tag with a src attribute, the shape the resource
        /// collector expects. A null URL is ignored.
        /// </summary>
        private void HandleLinkedImageResources(string url)
        {
            if(url == null)
            {
                return;
            }
            var imgTag = new RentaZoXmlITag
            {
                Name = "img",
                Type = RentaZoXmlITagType.OpenClose,
                Attributes =
                        [
                            new RentaZoXmlAttr { Name = "src", Value = url }
                        ]
            };
            this.previewResources.HandleLinkedResources(imgTag);
        }

        /// <summary>
        /// Adds inline tag preview informations for mq:mdhtml section tags
        /// </summary>
        private void AddMdHtmlInlineTagPreviewInfo(SectionTag sectionTag)
        {
            // The raw HTML from the first attribute is used unencoded so it renders as markup.
            string value = sectionTag.Attributes[0].Value;
            var exAttrs = GetExAttrs(sectionTag.Attributes);
            string HtmlValue = value;
            this.AddInlineTagPreviewInfo("mq:mdhtml", HtmlValue, exAttrs.ToArray(), sectionTag.TagType);
        }

        /// <summary>
        /// Adds inline tag preview informations for mq:mdfootnote section tags
        /// </summary>
        private void AddMdFootnoteInlineTagPreviewInfo(SectionTag sectionTag)
        {
            string index = sectionTag.Attributes.Find(x => x.Name == "index")?.Value ?? string.Empty;
            string id = sectionTag.Attributes.Find(x => x.Name == "id")?.Value ?? string.Empty;
            var exAttrs = GetExAttrs(sectionTag.Attributes);
            string encodedIndex = WebUtility.HtmlEncode(index);
            string encodedId = WebUtility.HtmlEncode(id);
            // For example, index "1" and id "2" give <a id="fnref:1"
            // href="#fn:2"><sup>2</sup></a>. The href targets the li id written by
            // StartFootnoteDefinition, so it resolves when the id equals that footnote's order.
            string HtmlValue = $"<a id=\"fnref:{encodedIndex}\" href=\"#fn:{encodedId}\"><sup>{encodedId}</sup></a>";
            this.AddInlineTagPreviewInfo("mq:mdfootnote", HtmlValue, exAttrs.ToArray(), sectionTag.TagType);
        }

        /// <summary>
        /// Adds inline tag preview informations for mq:mdemoji section tags
        /// </summary>
        private void AddMdEmojiInlineTagPreviewInfo(SectionTag sectionTag)
        {
            // The preview attribute is placed in the HTML unencoded; a missing attribute gives an
            // empty value.
            string preview = sectionTag.Attributes.Find(x => x.Name == "preview")?.Value ?? string.Empty;
            var exAttrs = GetExAttrs(sectionTag.Attributes);
            this.AddInlineTagPreviewInfo("mq:mdemoji", preview, exAttrs.ToArray(), sectionTag.TagType);
        }

        /// <summary>
        /// Adds inline tag preview informations for mq:mdautolink section tags
        /// </summary>
        private void AddMdAutolinkInlineTagPreviewInfo(SectionTag sectionTag)
        {
            string url = sectionTag.Attributes.Find(x => x.Name == "url")?.Value ?? string.Empty;
            // A missing or non-boolean isEmail value makes TryParse return false, so the link is
            // treated as a plain URL.
            Boolean.TryParse(sectionTag.Attributes.Find(x => x.Name == "isEmail")?.Value, out bool isEmail);
            string hrefValue = isEmail ? "mailto:" + url : url;
            var exAttrs = GetExAttrs(sectionTag.Attributes);
            string HtmlValue = $"<a href=\"{WebUtility.HtmlEncode(hrefValue)}\">{WebUtility.HtmlEncode(url)}</a>";
            this.AddInlineTagPreviewInfo("mq:mdautolink", HtmlValue, exAttrs.ToArray(), sectionTag.TagType);
        }

        #endregion Inline Elements

        #region Helper methods

        private void AddInlineTagPreviewInfo(string name, string htmlValue, ExAttr[] attr, SectionTag.Types type)
        {
            // Entries are keyed "0", "1", "2" and so on in insertion order. The same count becomes
            // the tag's id inside the entry, and the increment afterwards gives the next tag the
            // next number.
            ITagPreviewInfos.Add(ITagCount.ToString(), CreateExITagPreviewInfo(name, htmlValue, attr, type));
            ITagCount++;
        }

        private ExITagPreviewInfo CreateExITagPreviewInfo(string name, string htmlValue, ExAttr[] attr, SectionTag.Types type)
        {
            // ConvertTagType maps the section tag's open, close or other type onto the ExITag
            // type.
            var tag = new ExITag(InlineTagHelper.ConvertTagType(type), ITagCount) { Name = name, Attributes = attr };
            return new ExITagPreviewInfo(tag, false, ITagCount) { HTMLValue = htmlValue };
        }

        /// <summary>
        /// Writes the html doctype, metadata and body tags into the preview stream
        /// </summary>
        private void StartHtmlPreview(StreamWriter preview)
        {
            // copy the stylesheet resource to the preview folder
            string resourceFileContents;
            // The stylesheet is read from an embedded resource by its manifest name. If that name
            // does not match, GetManifestResourceStream returns null and the StreamReader
            // constructor throws.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.Markdown.Preview.preview.css"))
            {
                using StreamReader reader = new(stream);
                resourceFileContents = reader.ReadToEnd();
            }
            // FileMode.Create overwrites any preview.css left from an earlier run.
            using (FileSystemStream file = this.fileSystem.FileStream.New(Path.Combine(this.previewStorageDir, "preview.css"), FileMode.Create))
            {
                using StreamWriter writer = new(file, Encoding.UTF8);
                writer.Write(resourceFileContents);
            }
            preview.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            preview.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            preview.WriteLine("<head>");
            preview.WriteLine("<meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\" />");
            preview.WriteLine("<title>Markdown preview</title>");
            // The stylesheet is linked by a relative path, so doc.htmlp and preview.css must stay
            // in the same folder.
            preview.WriteLine("<link href=\"preview.css\" rel=\"stylesheet\" type=\"text/css\" />");
            preview.WriteLine("</head>");
            preview.WriteLine("<body>");
        }

        /// <summary>
        /// Closes the HTML body tag and closes the preview stream
        /// </summary>
        private void CloseHtmlPreview(StreamWriter preview)
        {
            preview.WriteLine("</body>");
            preview.WriteLine("</html>");
            // Closing the writer also closes the file stream. The using declarations in
            // CreateHtmlPreview then dispose objects that are already closed.
            preview.Close();
        }

        /// <summary>
        /// Writes the body part of the html preview into the preview stream
        /// </summary>
        private void WriteHtmlBody(StreamWriter preview)
        {
            preview.Write(this.Body.ToString());
        }

        private void WriteFootnotes(StreamWriter preview)
        {
            // With no footnote definitions, the footnote section, including its separator rule, is
            // left out entirely.
            if(this.Footnotes.Count == 0)
            {
                return;
            }
            preview.WriteLine();
            preview.WriteLine("<div>");
            preview.WriteLine("<hr/>");
            preview.WriteLine("<ol>");
            // The dictionary is rebuilt sorted by footnote order so footnotes are written in
            // ascending order, whatever order they were defined in.
            this.Footnotes = this.Footnotes.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (var item in this.Footnotes)
            {
                // Only positive orders are written, so footnotes stored under order 0 or below are
                // left out of the preview.
                if(item.Key > 0)
                {
                    preview.WriteLine(item.Value.ToString());
                }
            }
            preview.WriteLine("</ol>");
            preview.WriteLine("</div>");
        }

        /// <summary>
        /// Adds html representation for the paragraph block element
        /// </summary>
        /// <param name="isStarting">true for the opening tag, false for the closing tag</param>
        private void InsertParagraphTag(bool isStarting = true)
        {
            this.InsertHtmlRepresentation("p", isStarting);
        }

        /// <summary>
        /// Calls the corresponding html tag based on the heading level, it is stored in the HeadingBlockObject
        /// </summary>
        private void InsertHeadingTag(int level, bool isStarting = true)
        {
            // For example, level 2 gives <h2> when opening and </h2> plus a newline when closing.
            this.InsertHtmlRepresentation($"h{level}", isStarting);
        }

        /// <summary>
        /// Serves both indented and fenced code. The class attribute is added only for a non-empty
        /// name, which is HTML-encoded.
        /// </summary>
        private void InsertIndentedCodeBlockTag(bool isStarting = true, string className = "")
        {
            string classAttr = string.Empty;
            if (!string.IsNullOrEmpty(className))
            {
                classAttr = $" class=\"language-{WebUtility.HtmlEncode(className)}\"";
            }
            if (isStarting == true)
            {
                // Only the opening tag carries the language class, so the closing call needs no
                // className.
                this.CurrentBuildingHtmlPart.Append("<pre><code" + classAttr + ">");
            }
            else
            {
                this.CurrentBuildingHtmlPart.Append("</code></pre>");
                this.InsertNewline();
            }
        }

        private void InsertYamlFrontmatterTag(bool isStarting = true)
        {
            if (isStarting)
            {
                // Front matter is wrapped in a div with the hidden class so it is not shown. The
                // close emits a plain </div>.
                this.InsertHtmlRepresentation("div class=\"hidden\"");
            }
            else
            {
                this.InsertHtmlRepresentation("div", isStarting);
            }
        }

        private void InsertThematicBreakBlockTag()
        {
            if(this.PreviewState != PreviewState.Failed)
            {
                // A thematic break has no closing call, so the self-closed <hr/> is written
                // without a following newline.
                this.CurrentBuildingHtmlPart.Append("<hr/>");
            }
        }

        private void InsertDefinitionTermBlockTag(bool isStarting = true)
        {
            this.InsertHtmlRepresentation("dt", isStarting);
        }

        /// <summary>
        /// Only non-translatable attributes are copied, with a null value stored as an empty string
        /// and TextHolderSegment fixed at -1.
        /// </summary>
        private List<ExAttr> GetExAttrs(List<SectionAttribute> attributes)
        {
            var exAttrs = new List<ExAttr>();
            foreach (var attribute in attributes)
            {
                if (!attribute.IsTranslatable)
                {
                    var exAttr = new ExAttr() { TextHolderSegment = -1, Name = attribute.Name, Value = attribute.Value == null ? "" : attribute.Value };
                    exAttrs.Add(exAttr);
                }
            }
            return exAttrs;
        }

        /// <summary>
        /// For example, ("p", false) gives &lt;/p&gt; followed by a newline, while opening tags get
        /// no newline. Attributes can be included in the string, as with div class="hidden", but
        /// only opening tags should carry them.
        /// </summary>
        private void InsertHtmlRepresentation(string htmlRepresentation, bool isStarting = true)
        {
            this.CurrentBuildingHtmlPart.Append($"<{(isStarting == false ? "/" : "")}{htmlRepresentation}>");
            if (!isStarting)
            {
                this.InsertNewline();
            }
        }

        #endregion Helper methods

        /// <summary>
        /// Not guarded by PreviewState. The checkbox is disabled and gets checked="checked" only
        /// when the task is checked.
        /// </summary>
        internal void AddTaskListItemPreviewInfo(TaskList taskList)
        {
            this.CurrentBuildingHtmlPart.Append("<input class=\"task-list-item\" disabled=\"disabled\" type=\"checkbox\"" + (taskList.Checked ? " checked=\"checked\"" : "") + " />");
        }
    }
}
