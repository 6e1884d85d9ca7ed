/*
 * Reads a Word document of translation tables back into segment rows, producing one result per
 * table. CheckIfDocumentIsValid runs TableDocxValidator and records the creator version, which
 * ReadSegment and TableDocxTagsImporter consult to decide whether escaped brackets are unescaped,
 * so it has to succeed before Execute is called. Execute accepts revisions, joins runs and returns
 * one TableDocxImporterResult per table, keyed by the GUID in the table description, with one
 * TranslationRowImpl for each row after the first two. Each row yields a GUID from its first cell,
 * source text from cell 1, target text from cell 2 or 3 and optional comments. Cell text is walked
 * run by run: TableDocxTagsImporter turns bracket text such as [1}, {1], [1] and {MQ} into inline
 * or structural tags, while a parallel list holds one bidi flag for each appended element.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.DocConverters.DOCX.TableDocx
{
    /// <summary>
    /// class for importing back formatted table docx
    /// </summary>
    internal class TableDocxImporter
    {
        /// <summary>
        /// Aspose ends cell and row text with this character, so GetText strips it before the cell
        /// content is parsed.
        /// </summary>
        internal const char AlertControlChar = '\u0007'; // '\u0007'
        /// <summary>
        /// Word's manual line break; it separates the number from the GUID in the id cell and the
        /// lines within a comment paragraph.
        /// </summary>
        internal const char VerticalTabControlChar = '\u000B';
        private readonly IDocument document;
        private readonly IProgressContext progressContext;
        private readonly ITableDocxTagsImporter tableDocxTagsImporter;
        /// <summary>
        /// Sets the segment direction passed to ToSegment, chosen by whether the cell being read is
        /// the source or the target.
        /// </summary>
        private readonly bool sourceLangIsRtl;
        private readonly bool targetLangIsRtl;

        public TableDocxImporter(IDocument document, ITableDocxTagsImporter tableDocxTagsImporter, IProgressContext progressContext, bool sourceLangIsRtl, bool targetLangIsRtl)
        {
            this.document = document;
            this.progressContext = progressContext;
            this.tableDocxTagsImporter = tableDocxTagsImporter;
            this.sourceLangIsRtl = sourceLangIsRtl;
            this.targetLangIsRtl = targetLangIsRtl;
        }

        /// <summary>
        /// Version of rentaZo used to create the exported tableDocx.
        /// </summary>
        public RentaZoVersion CreatorMQVersion { get; private set; }

        /// <summary>
        /// Checks if the documents have proper table import structure and if they can be imported
        /// </summary>
        /// <returns>true if the documents are OK, false if not</returns>
        public bool CheckIfDocumentIsValid()
        {
            // A new validator is built on every call, and only a successful result copies its
            // parsed version into CreatorMQVersion.
            TableDocxValidator validator = new TableDocxValidator(document);
            bool isValid = validator.CheckIfDocumentIsValid();

            if (isValid)
            {
                CreatorMQVersion = validator.CreatorMQVersion;
            }
            return isValid;
        }
        
        /// <summary>
        /// Relies on a prior successful CheckIfDocumentIsValid, because the custom properties read
        /// through IsFlagSet and the CreatorMQVersion used while reading cells are guaranteed only
        /// after it.
        /// </summary>
        public List<TableDocxImporterResult> Execute()
        {
            // import into original document
            document.AcceptAllRevisions();
            // Tags are matched within a single run's text, so merging adjacent runs of identical
            // formatting lets tag text that was split across such runs match as a whole.
            document.JoinRunsWithSameFormatting();

            var tables = document.GetChildNodes(NodeType.Table).Cast<Table>().ToList();
            // The first two rows of each table are not data rows, so they are left out of the
            // progress total; ReadDataFromTable adds one per data row, which makes the counter
            // reach exactly this maximum.
            progressContext.MaxProgress = tables.Sum(t => t.Rows.Count - 2);

            // With the two-target flag set, the target text is read from cell 3 instead of cell 2.
            int targetCellIndex = IsFlagSet("HasTwoTargetColumn") ? 3 : 2;
            int? commentCellIndex = CalculateCommentCellIndex();

            var returnList = new List<TableDocxImporterResult>();

            foreach (var table in tables)
            {
                returnList.Add(ReadDataFromTable(table, targetCellIndex, commentCellIndex));
            }

            return returnList;
        }

        /// <summary>
        /// Guid.Parse throws if the description is not a GUID; the validator rejects such tables
        /// beforehand.
        /// </summary>
        internal TableDocxImporterResult ReadDataFromTable(Table table, int targetCellIndex, int? commentCellIndex)
        {
            var birthId = Guid.Parse(table.Description);
            var translationRows = new List<TranslationRowImpl>();

            // Skips the two leading rows so that only segment rows are read.
            var rowsWithoutHeadersAndCaptions = table.Rows.Cast<Aspose.Words.Tables.Row>().Skip(2);

            foreach (Aspose.Words.Tables.Row row in rowsWithoutHeadersAndCaptions)
            {
                translationRows.Add(ReadDataFromTableRow(row, targetCellIndex, commentCellIndex));
                progressContext.CurrentProgress++;
            }

            return new TableDocxImporterResult(birthId, translationRows);
        }

        internal TranslationRowImpl ReadDataFromTableRow(Row row, int targetCellIndex, int? commentCellIndex)
        {
            // A malformed id cell throws InvalidDataException, which aborts the whole Execute call
            // instead of skipping the row.
            Guid segmentId = ReadSegmentGuid(row);
            var sourceSegmentResult = ReadSegment(row.Cells[1], isSource: true);
            var targetSegmentResult = ReadSegment(row.Cells[targetCellIndex], isSource: false);
            string metaData = null;

            // The two warning texts are concatenated, and C# treats the null start as empty, so a
            // row with a formatting warning and a target phonetic guide gets both markers one
            // after the other.
            if (sourceSegmentResult.SuspiciousTagTextWithoutProperFormatting || targetSegmentResult.SuspiciousTagTextWithoutProperFormatting)
            {
                metaData = "#MQ-TableDocx-TagFormatWarning";
            }

            if (targetSegmentResult.PhoneticGuideFound)
            {
                metaData += "#MQ-TableDocx-PhoneticGuideWarning";
            }

            if (sourceSegmentResult.PhoneticGuideFound)
            {
                metaData += "#MQ-TableDocx-SourcePhoneticGuideWarning";
            }

            var rowMeta = new RowMeta(segmentId, metaData, null, null, null);
            var rowDecoration = new RowDecorationImpl();

            // The comment cell is read only when CalculateCommentCellIndex found the comment
            // column flag set.
            if (commentCellIndex.HasValue)
            {
                var comments = ReadComments(row.Cells[commentCellIndex.Value]);
                AddCommentsToDecoration(rowDecoration, comments);
            }

            return new TranslationRowImpl(sourceSegmentResult.Segment, targetSegmentResult.Segment, rowMeta, rowDecoration);
        }

        internal static Guid ReadSegmentGuid(Row row)
        {
            string cellContent = GetText(row.FirstCell);
            // Example: the text "12", a vertical tab, then a GUID splits into exactly two parts;
            // any other count, a non-integer first part, a non-GUID second part or a cell with
            // more than one paragraph is rejected.
            string[] idParts = cellContent.Split(VerticalTabControlChar);

            if (row.FirstCell.Paragraphs.Count != 1 || idParts.Length != 2 || !int.TryParse(idParts[0], out _) || !Guid.TryParse(idParts[1], out var birthSegmentId))
            {
                throw new InvalidDataException();
            }

            return birthSegmentId;
        }

        /// <summary>
        /// Builds a segment from a cell's runs while tracking a backslash that ends one run and may
        /// escape a bracket starting the next run, and keeps bidiList holding exactly one flag per
        /// builder element so that ToSegment receives matching lengths.
        /// </summary>
        internal TableDocxSegmentResult ReadSegment(Cell cell, bool isSource = true)
        {
            var segmentBuilder = new SegmentBuilder();
            var bidiList = new List<bool>();
            var isPlaceHolderUsed = false;
            var isPhoneticGuideFound = false;

            foreach (Paragraph paragraph in cell.Paragraphs)
            {
                // A held backslash never carries over a paragraph boundary; it is flushed at the
                // end of each paragraph.
                var backSlashPreceded = false;
                Aspose.Words.Font backSlashPrecededFont = null;

                foreach (Run run in paragraph.Runs.Cast<Node>().Select(r => r as Run))
                {
                    // Once any run in the cell is a phonetic guide, the flag stays set for the
                    // rest of the cell.
                    isPhoneticGuideFound = isPhoneticGuideFound || run.IsPhoneticGuide;
                    string value = GetText(run);

                    // A held backslash followed by a run that starts with '[' or '{' needs special
                    // handling because it may be escaping that bracket.
                    if ((value.Length > 0 && (value[0] == '[' || value[0] == '{')) && backSlashPreceded)
                    {
                        // A following run in the mqInternal style carries a real tag, so the held
                        // backslash is written out as literal text with its own font and the tag
                        // is still parsed.
                        if (run.Font.Style.Name == "mqInternal")
                        {
                            segmentBuilder.AppendString(@"\", ((backSlashPrecededFont?.Bidi ?? false) ? backSlashPrecededFont.BoldBi : backSlashPrecededFont.Bold),
                             ((backSlashPrecededFont?.Bidi ?? false) ? backSlashPrecededFont.ItalicBi : backSlashPrecededFont.Italic),
                             (backSlashPrecededFont?.Underline ?? Underline.None) != Underline.None, backSlashPrecededFont?.Superscript ?? false, backSlashPrecededFont?.Subscript ?? false, null);

                            bidiList.Add(backSlashPrecededFont?.Bidi ?? false);
                        }
                        else
                        {
                            // Otherwise the backslash is glued back onto the run's text so that
                            // the regex lookbehind sees the escape; for example "\[1]" then gives
                            // no match and, for newer creator versions, becomes the literal text
                            // "[1]".
                            value = @"\" + value;
                        }
                    }
                    else if (backSlashPreceded && (value.Length == 0 || (value[0] != '[' && value[0] != '{')))
                    {
                        // A held backslash followed by anything other than a bracket, or by an
                        // empty run, is simply restored as plain text.
                        segmentBuilder.AppendString(@"\", ((backSlashPrecededFont?.Bidi ?? false) ? backSlashPrecededFont.BoldBi : backSlashPrecededFont.Bold),
                         ((backSlashPrecededFont?.Bidi ?? false) ? backSlashPrecededFont.ItalicBi : backSlashPrecededFont.Italic),
                         (backSlashPrecededFont?.Underline ?? Underline.None) != Underline.None, backSlashPrecededFont?.Superscript ?? false, backSlashPrecededFont?.Subscript ?? false, null);

                        bidiList.Add(backSlashPrecededFont?.Bidi ?? false);
                    }

                    var tagMatches = tableDocxTagsImporter.GetTagMatches(value);

                    // Without any tag match the whole run is appended as formatted text;
                    // complex-script bold and italic are used when the run is marked bidi.
                    if (tagMatches.Count == 0)
                    {
                        // Documents written by versions newer than RentaZo126 escape literal
                        // opening brackets, so they are unescaped here; older documents keep the
                        // text as written.
                        if (CreatorMQVersion.IsVersionGreaterThan(ServerMinVersions.RentaZo126))
                        {
                            value = value.Replace(@"\[", "[").Replace(@"\{", "{");
                        }
                        segmentBuilder.AppendString(value, run.Font.Bidi ? run.Font.BoldBi : run.Font.Bold, run.Font.Bidi ? run.Font.ItalicBi : run.Font.Italic,
                                run.Font.Underline != Underline.None, run.Font.Superscript, run.Font.Subscript, null);
                        // The length is taken after unescaping, so the count of flags equals the
                        // count of characters actually appended.
                        bidiList.AddRange(Enumerable.Repeat(run.Font.Bidi, value.Length));
                    }
                    else
                    {
                        // Tag text found in a run that is not in the mqInternal style is reported
                        // through the segment result and ends up as the row's tag format warning.
                        isPlaceHolderUsed = isPlaceHolderUsed || run.Font.Style.Name != "mqInternal";
                        // HandleTags appends the text and tags itself and returns one bidi flag
                        // per appended character and per tag.
                        var tagBidiList = tableDocxTagsImporter.HandleTags(value, segmentBuilder, tagMatches, run.Font, CreatorMQVersion);
                        bidiList.AddRange(tagBidiList);
                    }

                    // The held backslash was dealt with above, so it is cleared before this run's
                    // own final character is checked.
                    backSlashPreceded = false;
                    backSlashPrecededFont = null;

                    // When the appended content ends in a backslash, it is taken back off together
                    // with its bidi flag and held, because it may escape a bracket at the start of
                    // the next run.
                    if (segmentBuilder.Length > 0 && segmentBuilder.GetElementAt(segmentBuilder.Length - 1).CharValue == '\\')
                    {
                        segmentBuilder.RemoveAt(segmentBuilder.Length - 1);
                        bidiList.RemoveAt(bidiList.Count - 1);
                        backSlashPreceded = true;
                        backSlashPrecededFont = run.Font;
                    }
                }
                // A backslash left at the end of a paragraph has nothing to escape, so it is put
                // back as text.
                if (backSlashPreceded)
                {
                    segmentBuilder.AppendString(@"\", ((backSlashPrecededFont?.Bidi ?? false) ? backSlashPrecededFont.BoldBi : backSlashPrecededFont.Bold),
                             ((backSlashPrecededFont?.Bidi ?? false) ? backSlashPrecededFont.ItalicBi : backSlashPrecededFont.Italic),
                             (backSlashPrecededFont?.Underline ?? Underline.None) != Underline.None, backSlashPrecededFont?.Superscript ?? false, backSlashPrecededFont?.Subscript ?? false, null);

                    bidiList.Add(backSlashPrecededFont?.Bidi ?? false);
                }
            }

            // The placeholder flag is passed as SuspiciousTagTextWithoutProperFormatting.
            return new TableDocxSegmentResult(
                segmentBuilder.ToSegment(0, segmentBuilder.Length, isSource ? this.sourceLangIsRtl : this.targetLangIsRtl, bidiList.ToArray()),
                isPlaceHolderUsed,
                isPhoneticGuideFound);
        }

        /// <summary>
        /// Returns null without a comment column; otherwise 3, or 4 when the two-target flag is
        /// set, which shifts the comment column one cell to the right.
        /// </summary>
        internal int? CalculateCommentCellIndex()
        {
            if (!IsFlagSet("HasCommentColumn"))
            {
                return null;
            }

            return IsFlagSet("HasTwoTargetColumn") ? 4 : 3;
        }

        /// <summary>
        /// Each non-empty paragraph becomes one comment: the trailing paragraph break is trimmed
        /// and manual line breaks become CRLF, so one paragraph holding "a", a vertical tab and "b"
        /// yields "a\r\nb".
        /// </summary>
        internal static IReadOnlyCollection<string> ReadComments(Cell cell)
        {
            var retList = new List<string>();
            foreach (Paragraph paragraph in cell.Paragraphs)
            {
                string value = GetText(paragraph);
                value = value.TrimEnd('\r', '\n');
                value = value.Replace(VerticalTabControlChar.ToString(), "\r\n");

                if (!string.IsNullOrEmpty(value))
                {
                    retList.Add(value);
                }
            }

            return retList;
        }

        /// <summary>
        /// Adds one comment per non-empty string, with the author "Table DOCX", the current UTC
        /// time, source-file origin and the target as the part it applies to.
        /// </summary>
        internal static void AddCommentsToDecoration(RowDecorationImpl rowDecoration, IReadOnlyCollection<string> comments)
        {
            foreach (var comment in comments)
            {
                if (!string.IsNullOrEmpty(comment))
                {
                    rowDecoration.AddComment(new RentaZo.CoreStructures.Comment(comment, "Table DOCX", TimeStamp.UtcNow, 0, CommentOrigin.SourceFile, CommentAppliesTo.Target));
                }
            }
        }

        private static string GetText(Node node)
        {
            return node.GetText().TrimEnd(AlertControlChar);
        }

        /// <summary>
        /// Reads a custom document property as a boolean; the validator has already checked that
        /// the flag properties exist.
        /// </summary>
        private bool IsFlagSet(string propertyName)
        {
            return document.CustomDocumentProperties[propertyName].ToBool();
        }
    }

    /// <summary>
    /// represents the result of the docx table import
    /// </summary>
    internal class TableDocxImporterResult
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public TableDocxImporterResult(Guid documentBirthId, List<TranslationRowImpl> translationRows)
        {
            this.DocumentBirthId = documentBirthId;
            this.TranslationRows = translationRows;
        }

        /// <summary>
        /// Birth guid of the document
        /// </summary>
        public Guid DocumentBirthId { get; }

        /// <summary>
        /// List of translation rows
        /// </summary>
        public List<TranslationRowImpl> TranslationRows { get; }
    }

    /// <summary>
    /// Constructor for importer segment result
    /// </summary>
    internal class TableDocxSegmentResult
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public TableDocxSegmentResult(Segment segment, bool suspiciousTagTextWithoutProperFormatting, bool phoneticGuideFound)
        {
            this.Segment = segment;
            this.SuspiciousTagTextWithoutProperFormatting = suspiciousTagTextWithoutProperFormatting;
            this.PhoneticGuideFound = phoneticGuideFound;
        }

        /// <summary>
        /// Formatted imported segment.
        /// </summary>
        public Segment Segment { get; }

        /// <summary>
        /// Flag, which indicates whether there was tag-like text in the document without proper formatting.
        /// </summary>
        public bool SuspiciousTagTextWithoutProperFormatting { get; }

        /// <summary>
        /// Flag, which indicates whether there was a phonetic guide in a text element.
        /// </summary>
        public bool PhoneticGuideFound { get; }
    }

    /// <summary>
    /// Class for handling tags for tableDocx import
    /// </summary>
    internal class TableDocxTagsImporter : ITableDocxTagsImporter
    {
        /// <summary>
        /// Set on every HandleTags call and read by UnescapeOpeningTagMarkers, so the unescaping
        /// follows the version passed in most recently.
        /// </summary>
        internal RentaZoVersion CreatorMQVersion;
        private const string structuralTagName = "{MQ}";
        /// <summary>
        /// Matches numeric character references such as "&amp;#65;" and captures their decimal
        /// digits.
        /// </summary>
        private const string entityRecognizerRegex = @"&#(\d+);";
        /// <summary>
        /// A tag or attribute name: one word character, then as few as possible of word characters,
        /// '#', ':', '_' or '-'.
        /// </summary>
        private const string tagOrAttributeName = @"\w[\w#:_\-]*?";
        /// <summary>
        /// Attribute value characters: anything but brackets and braces, or a bracket or brace
        /// escaped with a backslash.
        /// </summary>
        private static readonly string[] characterPatternsInAttributeValue = new string[] { @"[^\[\]\{\}]", @"(\\\[)", @"(\\])", @"(\\{)", @"(\\})" };
        private static readonly string attributeValue = "(" + string.Join("|", characterPatternsInAttributeValue) + ")*?";
        /// <summary>
        /// An attribute: a name with an optional ="value"; the lookbehinds stop a backslash-escaped
        /// quote from opening or closing the value.
        /// </summary>
        private static readonly string attributeSequence = tagOrAttributeName + "(=(?<!\\\\)\"" + attributeValue + "(?<!\\\\)\")?";
        /// <summary>
        /// Tag content: a name followed by any number of space-separated attributes.
        /// </summary>
        private static readonly string tagContentPattern = tagOrAttributeName + $"( {attributeSequence})" + "*?";

        /// <summary>
        /// Tag formatting: - [number]} or [tag content]}
        ///                 - {number] or {tag content]
        ///                 - [number] or [tag content]
        ///                 - {MQ} (structural)
        /// The content can contain anything, however if there are only numbers in the tag, it is presumed to be a numbered inline tag, so the parsing can take any arbitrary length.
        /// </summary>
        private static readonly string[] tagPatterns = new string[]
            {
                @"{MQ}",                         // structural segbreak
                $@"\[(\d+?|{tagContentPattern})" + "}",       // opening inline
                "{" + $@"(\d+?|{tagContentPattern})" + "]",   // closing inline
                $@"\[(\d+?|{tagContentPattern})" + "]",      // standalone inline
            };

        /// <summary>
        /// Regex which match tag formatting in string except if a \ is in front of it
        /// </summary>
        private static readonly Regex TagsRegex = new Regex(@"(?<!\\)(" + string.Join("|", tagPatterns) + ")", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public MatchCollection GetTagMatches(string content)
        {
            return TagsRegex.Matches(content);
        }

        /// <summary>
        /// Walks the matches in order, appending the text before each match, then the tag, and
        /// finally the text after the last match. Example: "ab[1}cd" gives "ab", an opening tag and
        /// "cd", and the returned list holds 5 flags.
        /// </summary>
        public IReadOnlyCollection<bool> HandleTags(string content, SegmentBuilder segmentBuilder, MatchCollection matches, Font font, RentaZoVersion creatorMQVersion)
        {
            // Has to be stored before UnescapeOpeningTagMarkers runs below, because that method
            // reads this field.
            CreatorMQVersion = creatorMQVersion;
            bool bidi = font.Bidi;
            var rtlList = new List<bool>();
            // Marks the end of the previous match, where the next stretch of plain text starts.
            int index = 0;

            foreach (Match match in matches)
            {
                // The text is unescaped before its length is counted, so the flags stay aligned
                // with the characters that were appended.
                var substring = content.Substring(index, match.Index - index);
                substring = UnescapeOpeningTagMarkers(substring);
                AppendFormatted(segmentBuilder, substring, font);
                rtlList.AddRange(Enumerable.Repeat(bidi, substring.Length));

                // Uses a case-insensitive comparison to match the regex's IgnoreCase option.
                if (match.Value.Equals(structuralTagName, StringComparison.OrdinalIgnoreCase))
                {
                    HandleStructuralTag(segmentBuilder);
                }
                else
                {
                    HandleInlineTag(segmentBuilder, match.Value, font);
                }

                index = match.Index + match.Length;
                // Every tag, structural or inline, takes exactly one bidi flag.
                rtlList.Add(bidi);
            }

            var substringAfter = content.Substring(index);
            substringAfter = UnescapeOpeningTagMarkers(substringAfter);
            AppendFormatted(segmentBuilder, substringAfter, font);
            rtlList.AddRange(Enumerable.Repeat(bidi, substringAfter.Length));

            return rtlList;
        }

        internal static void HandleStructuralTag(SegmentBuilder segmentBuilder)
        {
            segmentBuilder.AppendStructuralTag();
        }

        /// <summary>
        /// Numeric content becomes an "mq:it" tag with a num attribute; for example "[007}" becomes
        /// an opening tag with num "7", since the parse drops the leading zeros. Other content is
        /// written as XML and parsed, with a fallback to a tag that has no attributes, and the
        /// attributes are then cleaned before the tag is appended.
        /// </summary>
        internal static void HandleInlineTag(SegmentBuilder segmentBuilder, string value, Font font)
        {
            var type = DetermineInlineTagType(value);
            var tagContent = DetermineInlineTagContent(value);

            InlineTag inlineTag;

            if (int.TryParse(tagContent, out var number))
            {
                inlineTag = new InlineTag(type, "mq:it", new[] { new AttrValPair("num", number.ToString()) });
            }
            else
            {
                var xmlConformText = CreateXmlConformInlineTagText(type, tagContent);
                inlineTag = new XliffITagParser().ResolveInline(xmlConformText) ?? new InlineTag(type, xmlConformText, null); // (SegmentXml of 078 has no ResolveInline; 071's parser resolves the tag text)
            }

            inlineTag = FixInlineTagAttributeValues(inlineTag);
            AppendFormatted(segmentBuilder, inlineTag, font);
        }

        /// <summary>
        /// Builds a new tag in which each non-translatable attribute value containing "&amp;#" has
        /// its numeric references decoded, for example "&amp;#65;" becomes "A"; all other
        /// attributes are copied as they are.
        /// </summary>
        internal static InlineTag FixInlineTagAttributeValues(InlineTag tag)
        {
            var attributes = new List<AttrValPair>();
            foreach (var attribute in tag.Attributes)
            {
                if (attribute != null && !attribute.IsTranslatable && attribute.ValueString != null
                    && attribute.ValueString.Contains("&#")) // this can happen because of aspose import conversions
                {
                    var value = Regex.Replace(attribute.ValueString, entityRecognizerRegex, match =>
                    {
                        var charCode = int.Parse(match.Groups[1].Value);
                        return ((char)charCode).ToString();
                    });
                    attributes.Add(new AttrValPair(attribute.Name, value));

                }
                else
                {
                    attributes.Add(attribute);
                }
            }
            return new InlineTag(tag.TagType, tag.Name, attributes.ToArray());
        }

        /// <summary>
        /// Reads the type from the first and last characters: "[}" is opening, "{]" is closing and
        /// "[]" is standalone; any other pair throws.
        /// </summary>
        internal static InlineTagTypes DetermineInlineTagType(string value)
        {
            if (value.Length < 2)
            {
                throw new InvalidOperationException("The inline tag found by the regex is not a proper inline tag.");
            }

            InlineTagTypes tagType;
            switch ($"{value.First()}{value.Last()}")
            {
                case "[}":
                    tagType = InlineTagTypes.Opening;
                    break;
                case "{]":
                    tagType = InlineTagTypes.Closing;
                    break;
                case "[]":
                    tagType = InlineTagTypes.StandAlone;
                    break;
                default:
                    throw new NotSupportedException("The type of the inline tag based on the starting char and ending char cannot be determined. Wrong starting char or ending char.");
            }

            return tagType;
        }
        /// <summary>
        /// Strips the outer two characters, removes the backslash escapes from brackets and braces,
        /// and turns an escaped quote into "&amp;quot;" so that the XML built from it stays
        /// well-formed.
        /// </summary>
        internal static string DetermineInlineTagContent(string value)
        {
            if (value.Length < 3)
            {
                throw new InvalidOperationException("The inline tag found by the regex is not a proper inline tag.");
            }

            return value
                .Substring(1, value.Length - 2)
                .Replace(@"\[", "[")
                .Replace(@"\]", "]")
                .Replace(@"\{", "{")
                .Replace(@"\}", "}")
                .Replace(@"\""", "&quot;"); //aspose converts quote to different character
        }

        /// <summary>
        /// Example: "b" as opening gives "&lt;b&gt;", as closing "&lt;/b&gt;" and as standalone
        /// "&lt;b/&gt;".
        /// </summary>
        internal static string CreateXmlConformInlineTagText(InlineTagTypes type, string tagContent)
        {
            return (type == InlineTagTypes.Closing ? "</" : "<") + tagContent + (type == InlineTagTypes.StandAlone ? "/>" : ">");
        }

        private static void AppendFormatted(SegmentBuilder segmentBuilder, string content, Font font)
        {
            segmentBuilder.AppendString(content,
                font.Bidi ? font.BoldBi : font.Bold,
                    font.Bidi ? font.ItalicBi : font.Italic,
                    font.Underline != Underline.None,
                    font.Superscript,
                    font.Subscript);
        }
        
        private static void AppendFormatted(SegmentBuilder segmentBuilder, InlineTag inlineTag, Font font)
        {
            segmentBuilder.AppendInlineTag(inlineTag,
                font.Bidi ? font.BoldBi : font.Bold,
                    font.Bidi ? font.ItalicBi : font.Italic,
                    font.Underline != Underline.None,
                    font.Superscript,
                    font.Subscript);
        }

        /// <summary>
        /// Only creators newer than RentaZo126 escape opening brackets, so only "\[" and "\{" are
        /// unescaped, while "\]" and "\}" stay as written.
        /// </summary>
        private string UnescapeOpeningTagMarkers(string content)
        {
            if (CreatorMQVersion.IsVersionGreaterThan(ServerMinVersions.RentaZo126))
            {
                return content.Replace(@"\[", "[").Replace(@"\{", "{");
            }
            return content;
        }
    }
}
