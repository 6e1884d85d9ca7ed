/*
 * Rebuilds rows from a table-form RTF export as the RTF reader streams it: the reader appends each
 * plain text to a shared buffer, then passes it to ProcessPlainText, and row, cell, line and par
 * keywords go to ProcessKeyword. On each cell keyword the text since the last cell is cut from the
 * buffer, and a per-row column state machine routes it to a new document, a row GUID, source,
 * original target, target or comments. Rows collect in DocumentData, one entry per header;
 * EndOfDocumentValidate must run last to add a pending row. ProcessDocumentGetDocumentGuids lists
 * header GUIDs from a group tree without touching instance state.
 */
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.MSWord
{
    public class TwoColumnRTFHelper
    {

        #region Atomic types

        /// <summary>
        /// States for two column Importers. 
        /// </summary>
        internal enum TwoColumnRtfState
        {
            /// <summary>
            /// The documents in the first column only contain the segment ID of the segment or header data1(from version 5.3). 
            /// </summary>
            SegmentIdOrDocHeader,
            /// <summary>
            /// The documents in the second column only contain the source data of the segment to be exported. 
            /// </summary>
            Source,
            /// <summary>
            /// Entered after Source only when the first header announced a second target column;
            /// its cell is stored as the row's OriginalTarget, not in the row itself.
            /// </summary>
            OriginalTarget,
            /// <summary>
            /// The documents in the third column only contain the targte data of the segment to be exported. 
            /// </summary>
            Target,
            /// <summary>
            /// The documents in the forth column only contain the comment data of the segment to be exported. 
            /// </summary>
            Comment,
            /// <summary>
            /// Not handled in any MQ version. It may contain status information in case of subsegment exports. 
            /// </summary>
            Status,
            /// <summary>
            /// RTF units are processed as a special table units depend on the internal state of the converter. 
            /// </summary>
            Unspecified,
        }
        #endregion

        /// <summary>
        /// A tag name starts with a word character and may go on with word characters, '#', ':',
        /// '_' or '-'; a value is any run without a double quote. The full pattern is a name
        /// followed by space-separated attributes, each with an optional quoted value, so both 'b'
        /// and 'img src="abc"' fit.
        /// </summary>
        private const string tagXmlStringName = @"\w[\w#:_\-]*?";
        private const string tagXmlStringVal = "[^\"]*?";
        private const string tagXmlStringPattern = tagXmlStringName + "( " + tagXmlStringName + "(=\"" + tagXmlStringVal + "\")?)*?";

        /// <summary>
        /// A document header cell holds 'MQ' plus six digits. ProcessKeyword reads digit 1 as
        /// major, digit 2 as minor and digits 3-4 as the third version part; digit 5 equal to '2'
        /// adds an original-target column and digit 6 equal to '1' a comment column. Example:
        /// 'MQ123421' gives version 1.2.34 with both extra columns. The document GUID is read from
        /// 9 characters after the match start, one past the header.
        /// </summary>
        private static Regex tableSegmentHeaderPattern = new Regex(@"MQ\d{6}", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// If the first header cell also holds 'V' followed by three numbers, each separated by one
        /// character (such as 'V1.2.3'), they replace the version read from the header digits.
        /// </summary>
        private static Regex versionPattern = new Regex(@"V(\d+).(\d+).(\d+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Accepts a segment GUID as 32 bare hex digits or in the hyphenated 8-4-4-4-12 form; the
        /// first match anywhere in the ID cell is used.
        /// </summary>
        private static Regex guidRegex = new Regex(@"[a-fA-F0-9]{32}|[a-fA-F0-9]{8}-[a-fA-F0-9]{4}-[a-fA-F0-9]{4}-[a-fA-F0-9]{4}-[a-fA-F0-9]{12}", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Every alternative refuses a bracket preceded by a backslash, so '\[' and '\{' stay text.
        /// processSegment reads the bracket pair to choose opening, closing or standalone, and
        /// treats all-digit inner text as a numbered tag and other inner text as an XML-like
        /// element.
        /// </summary>
        private static Regex tagsRegex = new Regex(@"(?<!\\){MQ}"  //custom tag: {MQ}
                        + @"|(?<!\\)\[\d+?}"  //BeginTag: [3100}
                        + @"|(?<!\\){\d+?]"  //EndTag: {3100]
                        + @"|(?<!\\)\[\d+?]"  //BeginEndTag: [3100]
                        + @"|(?<!\\)\[" + tagXmlStringPattern + @"}"  //BeginTag: [bold}
                        + @"|(?<!\\){" + tagXmlStringPattern + @"]" //EndTag: {bold]
                        + @"|(?<!\\)\[" + tagXmlStringPattern + @"]",//BeginEndTag: [img src="abc"]
                        RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// datastructure of both SegmentIdOrDocHeader and Data of documents. 
        /// </summary>
        public class DocumentDataInTwoColumnRTF
        {
            /// <summary>
            /// the name of the document. 
            /// Since MQ version 5.3 the value is store in document header. 
            /// </summary>
            public string DocumentName;
            /// <summary>
            /// indicate the export file has the comment column or not.
            /// </summary>
            public bool HasCommentColumn;
            /// <summary>
            /// the parsed Guid of the document.
            /// Since MQ version 5.3 the value is store in document header. 
            /// </summary>
            public Guid DocumentBirthId = Guid.Empty;
            /// <summary>
            /// rows of the document.
            /// </summary>
            public List<TranslationRowImpl> Content = new List<TranslationRowImpl>();
            /// <summary>
            /// the original target of each row of Content (same index; null: the file has no original-target column),
            /// which the row does not hold: the bilingual update compares the project's target with it.
            /// </summary>
            public List<Segment> OriginalTargets = new List<Segment>();

            /// <summary>
            /// Add a row with current row data into the document which should be presented by the object. 
            /// </summary>
            /// <param name="currentRowData"></param>
            internal void Add(CurrentRowData currentRowData)
            {
                // Both lists get one entry per call, which keeps index i of Content paired with
                // index i of OriginalTargets.
                Content.Add(currentRowData.ToRow(HasCommentColumn));
                OriginalTargets.Add(currentRowData.OriginalTarget);
            }
        }
        /// <summary>
        /// One entry per header cell, in file order; ID rows read before the first header are
        /// dropped.
        /// </summary>
        public List<DocumentDataInTwoColumnRTF> DocumentData { get; private set; }
        /// <summary>
        /// Gathers one row's cells until the row is added to its document: on a comment cell, on
        /// the first cell beyond the expected columns, on the next row's ID cell, or in
        /// EndOfDocumentValidate.
        /// </summary>
        internal class CurrentRowData
        {
            public Guid SegmentGuid;
            public bool SuspiciousTagTextWithoutProperFormatting = false;
            public Segment Target = null;
            public Segment OriginalTarget = null;
            public Segment Source = null;
            public List<string> Comments = new List<string>();
            internal TranslationRowImpl ToRow(bool hasCommentColumn)
            {
                RowDecorationImpl rowdeco = new RowDecorationImpl();
                // Each comment gets a timestamp one greater than the one before, starting at the
                // current UTC time: three comments get Time, Time+1 and Time+2, so their order
                // stays distinct.
                TimeStamp ts = new TimeStamp(DateTime.Now.ToUniversalTime());
                uint n = 0;
                foreach (string commentString in Comments)
                {
                    rowdeco.AddComment(new RentaZo.CoreStructures.Comment(commentString, "Table RTF", new TimeStamp(ts.Time + n++), 0, CommentOrigin.SourceFile, CommentAppliesTo.Target));
                }
                String msgCodes = null;
                // processSegment sets the flag when a tag lies in plain text that did not carry
                // the mqInternal special format.
                if (SuspiciousTagTextWithoutProperFormatting)
                    msgCodes = "#MQ-TwoColRtf-TagFormatWarning";
                return new TranslationRowImpl(Source, Target, new RowMeta(SegmentGuid, msgCodes, null, null, null, 0, 0), rowdeco);
            }
        }
        /// <summary>
        /// Set only by the first header cell; later headers reuse it, along with the column layout
        /// flags read at the same time, so every document in the file is parsed with the first
        /// header's columns.
        /// </summary>
        public RentaZoVersion CreatorMQVersion
        {
            get; private set;
        }
        /// <summary>
        /// Plain texts of the cell being read, paired by index with their offsets in
        /// plainTextsPositions, measured from where the cell's first plain text began. Separators
        /// that line and par add get offset -1 because they have no place in the RTF text. Both
        /// lists are cleared after every cell.
        /// </summary>
        private List<PlainText> plainTextsOfCell = new List<PlainText>();
        private List<int> plainTextsPositions = new List<int>();

        /// <summary>
        /// Class's constructor. 
        /// </summary>
        /// <param name="sourceLangIsRtl">whether source language is RTL</param>
        /// <param name="targetLangIsRtl">whether target language is RTL</param>
        public TwoColumnRTFHelper(bool sourceLangIsRtl, bool targetLangIsRtl)
        {
            DocumentData = new List<DocumentDataInTwoColumnRTF>();
            // A null version is what lets the first header cell set the version and the column
            // layout.
            CreatorMQVersion = null;
            this.sourceLangIsRtl = sourceLangIsRtl;
            this.targetLangIsRtl = targetLangIsRtl;
        }
        /// <summary>
        /// Passed to processSegment: source cells use the source flag, original-target and target
        /// cells use the target flag.
        /// </summary>
        private readonly bool sourceLangIsRtl;
        private readonly bool targetLangIsRtl;
        /// <summary>
        /// Taken from digits 5 and 6 of the first header; they decide whether an original-target
        /// cell follows the source and whether a comment cell follows the target.
        /// </summary>
        private bool hasTwoTargetColumn;
        private bool hasCommentColumn;
        /// <summary>
        /// Column the next cell belongs to. Its default, SegmentIdOrDocHeader, is the first enum
        /// value, so reading starts in the first-column state with no setup, and every row keyword
        /// sets it back.
        /// </summary>
        private TwoColumnRtfState rtfColumnState;
        /// <summary>
        /// Buffer position where the current cell's first plain text began; plainTextsPositions
        /// offsets are measured from it.
        /// </summary>
        private int bufferPositionOnStartOfCell;
        /// <summary>
        /// Counts row keywords seen so far; cells are ignored while it equals 1.
        /// </summary>
        private int currentRowIndex;
        /// <summary>
        /// True once a header cell was read in the current row, so that row's remaining cells are
        /// ignored.
        /// </summary>
        private bool documentStartReadInSameRow;
        private CurrentRowData currentRowData = null;
        private int cellCountInRow;
        /// <summary>
        /// Document opened by the latest header cell; finished rows are added to it.
        /// </summary>
        private DocumentDataInTwoColumnRTF currentDocData;
        /// <summary>
        /// Buffer length right after the previous cell's text was removed; the next cell's text is
        /// everything appended after it.
        /// </summary>
        private int bufferPositionLastCell;

        /// <summary>
        /// process the contents of plain text in the rtf group.
        /// </summary>
        /// <param name="plainText"></param>
        /// <param name="actGroup"></param>
        /// <param name="buffer"></param>
        internal void ProcessPlainText(PlainText plainText, Group actGroup, BridarixStringBuilder buffer)
        {
            // The caller must already have appended the text to buffer, and the first text of a
            // cell fixes the cell start. Example: after a 5-character text brings the buffer to
            // 120, the cell starts at 115 and the text's offset is 0; a 3-character text appended
            // next brings the length to 123 and gets offset 5.
            if (plainTextsOfCell.Count == 0)
            {
                bufferPositionOnStartOfCell = buffer.Length - plainText.Length;
            }
            // Copies the group's special format onto the text, which lets processSegment later
            // check whether tag text came from mqInternal-formatted text.
            plainText.ActualFormatting.SpecialFormat = actGroup.SpecialFormatStyle;
            plainTextsOfCell.Add(plainText);
            plainTextsPositions.Add(buffer.Length - bufferPositionOnStartOfCell - plainText.Length); // we record the PlainText's Offset from the per-cell buffer's start, not the whole buffer's start.
        }


        /// <summary>
        /// process the keyword different when parameter skw is line/par/table row/cell
        /// </summary>
        /// <param name="skw"></param>
        /// <param name="buffer"></param>
        /// <param name="actFormat"></param>
        internal void ProcessKeyword(SmartKeyword skw, BridarixStringBuilder buffer, GroupFormatting actFormat)
        {
            if (skw.KeywordBase == "row")
            {
                // A row keyword resets the per-row state, so the next cell is read again as a
                // header or segment ID cell.
                currentRowIndex++;
                documentStartReadInSameRow = false;
                cellCountInRow = 0;
                rtfColumnState = TwoColumnRtfState.SegmentIdOrDocHeader;
            }
            else if (skw.KeywordBase == "cell")
            {
                cellCountInRow++; ;
                // cellContent joins only the cell's plain texts and drives header, ID and comment
                // parsing. tempPTstring comes from the buffer and also holds whatever else was
                // appended since the last cell, such as formatting markers; source and target
                // parsing read it.
                string cellContent = "";
                foreach (PlainText pt in plainTextsOfCell)
                {
                    cellContent += pt.ToString();
                }
                int recountLength = buffer.Length - bufferPositionLastCell;
                string tempPTstring = buffer.End(recountLength);
                // The cell's text is taken out for every cell, ignored ones included, so cell text
                // does not stay in the reader's buffer.
                buffer.RemoveLast(recountLength); //take the cell's text out of the buffer

                // Cells are skipped while exactly one row keyword has been seen, and for the rest
                // of a row whose header cell was already read.
                if (currentRowIndex != 1 && !documentStartReadInSameRow) //ignore the first heading row which only contains headings of each cells.
                {
                    switch (rtfColumnState)
                    {
                        case TwoColumnRtfState.SegmentIdOrDocHeader: //the first cell in the row
                            // A cell is a document header if 'MQ' plus six digits occurs anywhere
                            // in its plain text; any other cell in this column must be a segment
                            // ID cell.
                            Match tableSegmentHeader = tableSegmentHeaderPattern.Match(cellContent);
                            if (tableSegmentHeader.Success)
                            {
                                documentStartReadInSameRow = true;
                                if (CreatorMQVersion == null)
                                {
                                    // Substring(2, 6) takes the six digits after 'MQ', so each
                                    // int.Parse here gets digits only.
                                    string versionString = tableSegmentHeader.Value.Substring(2, 6);
                                    CreatorMQVersion = new RentaZoVersion(int.Parse(versionString.Substring(0, 1)), int.Parse(versionString.Substring(1, 1)), int.Parse(versionString.Substring(2, 2)));
                                    Match versionMatch = versionPattern.Match(cellContent);
                                    if (versionMatch.Success)
                                    {
                                        CreatorMQVersion = new RentaZoVersion(int.Parse(versionMatch.Groups[1].Value), int.Parse(versionMatch.Groups[2].Value), int.Parse(versionMatch.Groups[3].Value));
                                    }
                                    hasTwoTargetColumn = versionString[4] == '2';
                                    hasCommentColumn = versionString[5] == '1';
                                }
                                currentDocData = new DocumentDataInTwoColumnRTF();
                                DocumentData.Add(currentDocData);
                                currentDocData.HasCommentColumn = hasCommentColumn;
                                try
                                {
                                    // Takes everything from 9 characters after the header start to
                                    // the end of the cell as the GUID; if that text does not
                                    // parse, a new random GUID is used, which will not equal the
                                    // one ProcessDocumentGetDocumentGuids makes for the same
                                    // header.
                                    currentDocData.DocumentBirthId = new Guid(cellContent.Substring(tableSegmentHeader.Index + 9));
                                }
                                catch
                                {
                                    currentDocData.DocumentBirthId = Guid.NewGuid();
                                }
                                int startPosition = 0;
                                for (; ImportControlCharacters.IsConvertControlCharacter(tempPTstring[startPosition]) && startPosition < tempPTstring.Length; startPosition++) ;
                                int endIndex;
                                if ((endIndex = tempPTstring.Substring(startPosition).IndexOf('\uE033'.ToString())) != (-1))
                                {
                                    currentDocData.DocumentName = tempPTstring.Substring(startPosition, endIndex);
                                }
                                else
                                {
                                    currentDocData.DocumentName = currentDocData.DocumentBirthId.ToString();
                                }
                            }
                            else
                            {
                                // Without an open document, an ID cell is ignored and the state
                                // stays on the first column, so each further cell of that row is
                                // again tried as header or ID.
                                if (currentDocData != null)
                                {
                                    // A row whose last cell was the target, with no comment column
                                    // and no extra cell, is still pending here; it is added before
                                    // the new row starts.
                                    if (currentRowData != null)
                                    {
                                        currentDocData.Add(currentRowData);
                                    }
                                    currentRowData = new CurrentRowData();
                                    Match m = guidRegex.Match(cellContent);
                                    if (!m.Success)
                                    {
                                        // A non-header cell with no GUID in its text stops the
                                        // import, with the cell text in the message.
                                        throw new ApplicationException(string.Format("The segment ID cannot be found in text '{0}'.", cellContent));
                                    }
                                    try
                                    {
                                        currentRowData.SegmentGuid = new Guid(m.Value);
                                    }
                                    catch
                                    {
                                        currentRowData.SegmentGuid = Guid.NewGuid();
                                    }

                                    rtfColumnState = TwoColumnRtfState.Source;
                                }
                            }
                            break;
                        case TwoColumnRtfState.Source:
                            // The header's layout digit decides whether an original-target cell or
                            // the target cell comes after the source.
                            currentRowData.Source = processSegment(tempPTstring, actFormat, sourceLangIsRtl);
                            if (hasTwoTargetColumn)
                            {
                                rtfColumnState = TwoColumnRtfState.OriginalTarget;
                            }
                            else
                            {
                                rtfColumnState = TwoColumnRtfState.Target;
                            }
                            break;
                        case TwoColumnRtfState.OriginalTarget:
                            currentRowData.OriginalTarget = processSegment(tempPTstring, actFormat, targetLangIsRtl);
                            rtfColumnState = TwoColumnRtfState.Target;
                            break;
                        case TwoColumnRtfState.Target:
                            currentRowData.Target = processSegment(tempPTstring, actFormat, targetLangIsRtl);
                            if (hasCommentColumn)
                            {
                                rtfColumnState = TwoColumnRtfState.Comment;
                            }
                            else
                            {
                                rtfColumnState = TwoColumnRtfState.Unspecified;
                            }
                            break;
                        case TwoColumnRtfState.Comment:
                            // A paragraph break in a comment cell was written as this separator,
                            // so splitting yields one comment per paragraph, with empty pieces
                            // dropped.
                            currentRowData.Comments.AddRange(cellContent.Split(new string[] { "###MQCommentSeparator###" }, StringSplitOptions.RemoveEmptyEntries));
                            if (currentRowData != null)
                            {
                                currentDocData.Add(currentRowData);
                            }
                            currentRowData = null;
                            rtfColumnState = TwoColumnRtfState.Unspecified;
                            break;
                        case TwoColumnRtfState.Status:
                        case TwoColumnRtfState.Unspecified:
                            // The first cell beyond the expected columns adds the pending row;
                            // later extra cells find currentRowData null and change nothing.
                            if (currentRowData != null)
                            {
                                currentDocData.Add(currentRowData);
                            }
                            currentRowData = null;
                            rtfColumnState = TwoColumnRtfState.Unspecified;
                            break;
                        default:
                            throw new NotImplementedException("unexpected column");
                    }
                }
                // Reset for the next cell; bufferPositionLastCell now equals the position where
                // the removed text began.
                plainTextsOfCell.Clear();
                plainTextsPositions.Clear();
                bufferPositionLastCell = buffer.Length;
            }
            else if (skw.KeywordBase == "line" || skw.KeywordBase == "par")
            {
                switch (rtfColumnState)
                {
                    case TwoColumnRtfState.SegmentIdOrDocHeader:
                        // In a header cell a break goes into the buffer only, not into
                        // plainTextsOfCell, so it affects the document name cut but not header
                        // matching.
                        buffer.Append('\uE033');
                        buffer.Append('\uE021');
                        break;
                    case TwoColumnRtfState.Source:
                    case TwoColumnRtfState.OriginalTarget:
                    case TwoColumnRtfState.Target:
                        // Inside source and target cells a break becomes one space, in both the
                        // buffer and the cell's plain texts, with offset -1.
                        buffer.Append(' ');
                        plainTextsOfCell.Add(new PlainText(" ", -1, -1, null));
                        plainTextsPositions.Add(-1);
                        break;
                    case TwoColumnRtfState.Comment:
                        // In comments a line break is kept as CRLF, while a paragraph break writes
                        // the separator that the Comment column later splits on.
                        if (skw.KeywordBase == "line")
                        {
                            buffer.Append("\r\n");
                            plainTextsOfCell.Add(new PlainText("\r\n", -1, -1, null));
                            plainTextsPositions.Add(-1);
                        }
                        else
                        {
                            buffer.Append("###MQCommentSeparator###");
                            plainTextsOfCell.Add(new PlainText("###MQCommentSeparator###", -1, -1, null));
                            plainTextsPositions.Add(-1);
                        }
                        break;
                    case TwoColumnRtfState.Status:
                    // Breaks in status or extra columns add nothing.
                    case TwoColumnRtfState.Unspecified:
                        break;
                    default:
                        throw new NotImplementedException("unexpected column");
                }
            }
        }

        /// <summary>
        /// process the content of a source or target cell of the RTF table into a segment, resolving formatting control characters and tags
        /// </summary>
        /// <param name="cellContent">the content plain text string in a RTF cell</param>
        /// <param name="actFormat">format in effect at the start of the cell</param>
        /// <param name="isRtl">indicate whether the cell row should be presented in RTL.</param>
        /// <returns>the segment built from the cell</returns>
        private Segment processSegment(string cellContent, GroupFormatting actFormat, bool isRtl)
        {
            SegmentBuilder sb = new SegmentBuilder();
            // One visibility flag is added per item appended to the builder (character, tag or
            // escaped bracket), so the array handed to ToSegment lines up with the segment's
            // positions; each flag holds the hidden state at that point.
            List<bool> plaintextVisibility = new List<bool>(cellContent.Length);
            bool boldActual = actFormat.Bold;
            bool italicActual = actFormat.Italic;
            bool underlineActual = actFormat.Underline;
            bool superscriptActual = actFormat.Superscript;
            bool subscriptActual = actFormat.Subscript;
            // Formatting starts from the group format in effect at the cell start, but hidden
            // always starts off.
            bool hiddenActual = false;
            for (int idx = 0; idx < cellContent.Length; )
            {
                // Private-use markers switch the current formatting in on/off pairs for bold,
                // italic, underline, superscript, subscript and hidden; the markers themselves are
                // not added to the segment.
                if (cellContent[idx] == '\uE000')
                {
                    idx++;
                    boldActual = true;
                }
                else
                if (cellContent[idx] == '\uE001')
                {
                    idx++;
                    boldActual = false;
                }
                else
                if (cellContent[idx] == '\uE002')
                {
                    idx++;
                    italicActual = true;
                }
                else
                if (cellContent[idx] == '\uE003')
                {
                    idx++;
                    italicActual = false;
                }
                else
                if (cellContent[idx] == '\uE004')
                {
                    idx++;
                    underlineActual = true;
                }
                else
                if (cellContent[idx] == '\uE005')
                {
                    idx++;
                    underlineActual = false;
                }
                else
                if (cellContent[idx] == '\uE036')
                {
                    idx++;
                    superscriptActual = true;
                }
                else
                if (cellContent[idx] == '\uE037')
                {
                    idx++;
                    superscriptActual = false;
                }
                else
                if (cellContent[idx] == '\uE038')
                {
                    idx++;
                    subscriptActual = true;
                }
                else
                if (cellContent[idx] == '\uE039')
                {
                    idx++;
                    subscriptActual = false;
                }
                else
                    if (cellContent[idx] == '\uE034')
                {
                    idx++;
                    hiddenActual = true;
                }
                else
                if (cellContent[idx] == '\uE035')
                {
                    idx++;
                    hiddenActual = false;
                }
                //not include custome tag {MQ} which should be handled in the next if block.
                else if (ImportControlCharacters.IsConvertControlCharacter(cellContent[idx]))
                {
                    // Other convert control characters add nothing to the segment.
                    idx++;
                }
                else
                {
                    // tempIndex keeps the start of a possible tag for the formatting check after
                    // it.
                    int tempIndex = idx;

                    // The tag pattern runs on the rest of the cell with control characters
                    // removed, so markers inside a tag do not split it; only a match at index 0,
                    // starting at the current character, counts as a tag.
                    BridarixStringBuilder bridarixStringBuilderWithoutControlChar = new BridarixStringBuilder();
                    foreach (char oneChar in cellContent.Substring(idx))
                    {
                        if (ImportControlCharacters.IsConvertControlCharacter(oneChar) == false)
                        {
                            bridarixStringBuilderWithoutControlChar.Append(oneChar);
                        }
                    }

                    Match m = tagsRegex.Match(bridarixStringBuilderWithoutControlChar.ToString());
                    if (m.Success && m.Index == 0)
                    {
                        // Moves idx past as many non-control characters as the match has, stepping
                        // over control characters among them: '[12}' with one marker inside moves
                        // idx by 5, and that marker does not change formatting.
                        int cacheLength = m.Length;
                        while (cacheLength > 0)
                        {
                            if (!ImportControlCharacters.IsConvertControlCharacter(cellContent[idx]))
                            {
                                cacheLength--;
                            }
                            idx++;
                        }
                        if (m.Value == "{MQ}") //custom segment
                        {
                            // '{MQ}' becomes a structural tag rather than an inline tag.
                            sb.AppendStructuralTag(null);
                            plaintextVisibility.Add(hiddenActual);
                        }
                        else //RTF tag
                        {
                            InlineTagTypes inlineType = InlineTagTypes.Standalone;
                            // Example: '[b}' is opening, '{b]' closing and '[br]' standalone.
                            if (m.Value[0] == '[' && m.Value[m.Value.Length - 1] == '}') inlineType = InlineTagTypes.Opening;
                            else if (m.Value[0] == '{' && m.Value[m.Value.Length - 1] == ']') inlineType = InlineTagTypes.Closing;

                            string tagXml = m.Value.Substring(1, m.Value.Length - 2);
                            tagXml = tagXml.Replace(@"\[", "[");
                            tagXml = tagXml.Replace(@"\{", "{");

                            int tagCode;
                            // All-digit inner text becomes an mq:it tag; the number is reparsed,
                            // so '[012}' and '[12}' both give num 12.
                            if (int.TryParse(tagXml, out tagCode))//direct number inline
                            {
                                InlineTag t = new InlineTag(inlineType, "mq:it", new AttrValPair[] { new AttrValPair("num", tagCode.ToString(), false) });
                                sb.AppendInlineTag(t, boldActual, italicActual, underlineActual, superscriptActual, subscriptActual, null);
                                plaintextVisibility.Add(hiddenActual);
                            }
                            else //hopefully XML inline
                            {
                                // Rebuilds the bracket tag as XML: '{b]' gives '</b>', '[b}' gives
                                // '<b>', and '[img src="abc"]' gives '<img src="abc"/>'.
                                string postHtml = "";
                                if (inlineType == InlineTagTypes.Closing)
                                {
                                    postHtml += @"</";
                                }
                                else
                                {
                                    postHtml += @"<";
                                }
                                postHtml += tagXml;

                                if (inlineType == InlineTagTypes.Standalone)
                                {
                                    postHtml += @"/>";
                                }
                                else
                                {
                                    postHtml += @">";
                                }

                                // try to keep source tags intact 
                                var xmlNetWrapper = new XliffITagParser(); // (SegmentXml of 078 has no ResolveInline; 071's parser resolves the tag text)
                                InlineTag xmlTag = xmlNetWrapper.ResolveInline(postHtml);
                                if (xmlTag != null)
                                {
                                    // Decimal character references in the parsed attribute values
                                    // are resolved before the tag is added.
                                    xmlTag = fixupInlineTagAttrEntities(xmlTag);
                                    sb.AppendInlineTag(xmlTag, boldActual, italicActual, underlineActual, superscriptActual, subscriptActual, null);
                                    plaintextVisibility.Add(hiddenActual);
                                }
                                else
                                {
                                    // When parsing fails, quotes inside values are swapped for a
                                    // placeholder and the text is parsed again. A first quote
                                    // opens a value; a later quote closes it only if followed by a
                                    // space, '/' or '>' while no inner pair is open; any other
                                    // quote becomes the placeholder and toggles that flag.
                                    // Example: '<a t="say "hi" now"/>' gives t="say
                                    // MQ-REPLACE-QUOThiMQ-REPLACE-QUOT now", later read as say
                                    // 'hi' now. postHtml[i + 1] stays in range because postHtml
                                    // always ends with '>'.
                                    StringBuilder w = new StringBuilder();
                                    bool foundFirst = false;
                                    bool foundQuote = false;
                                    for (int i = 0; i < postHtml.Length; i++)
                                    {
                                        char occur = postHtml[i];
                                        if (occur == '"')
                                        {
                                            char next = postHtml[i + 1];

                                            if (!foundFirst)
                                            {
                                                w.Append(occur);
                                                foundFirst = true;
                                            }
                                            else if ((next == ' ' || next == '/' || next == '>') && !foundQuote) //new attribute is starting - found the closing quote sign
                                            {
                                                w.Append(occur);
                                                foundFirst = false;
                                            }
                                            else
                                            {
                                                w.Append("MQ-REPLACE-QUOT");
                                                foundQuote = !foundQuote;
                                            }
                                        }
                                        else
                                            w.Append(occur);
                                    }

                                    string cleaned = w.ToString();
                                    xmlTag = xmlNetWrapper.ResolveInline(cleaned);

                                    if (xmlTag != null)
                                    {
                                        var attrs = xmlTag.Attributes.Select(oldAttr => new AttrValPair(oldAttr.Name, oldAttr.ValueString.Replace("MQ-REPLACE-QUOT", "'"), false)).ToArray();
                                        xmlTag = new InlineTag(xmlTag.TagType, xmlTag.Name, attrs);
                                        sb.AppendInlineTag(xmlTag, boldActual, italicActual, underlineActual, superscriptActual, subscriptActual, null);
                                        plaintextVisibility.Add(hiddenActual);
                                    }
                                    else
                                    {
                                        // Last resort: the whole rebuilt XML text is kept as the
                                        // tag name with no attributes, and superscript and
                                        // subscript are not applied.
                                        InlineTag t = new InlineTag(inlineType, postHtml, null);
                                        sb.AppendInlineTag(t, boldActual, italicActual, underlineActual, false, false, null);
                                        plaintextVisibility.Add(hiddenActual);
                                    }
                                }
                            }
                        }
                        // m.Index is 0 here, so the tag starts at tempIndex. If a recorded plain
                        // text covers that character, or lies within it, and lacks the mqInternal
                        // format, the row gets the tag-format warning; e.g. a tag at offset 7 and
                        // a text at offset 5 of length 10 (5 <= 7 and 15 >= 8) trigger the check.
                        for (int j = 0; j < plainTextsPositions.Count; j++)
                        {
                            if ((plainTextsPositions[j] >= (tempIndex + m.Index) && (plainTextsPositions[j] + plainTextsOfCell[j].Length) <= (tempIndex + m.Index + 1)) || (plainTextsPositions[j] <= (tempIndex + m.Index) && (plainTextsPositions[j] + plainTextsOfCell[j].Length) >= (tempIndex + m.Index + 1)))
                            {
                                if (plainTextsOfCell[j].ActualFormatting.SpecialFormat != SpecialFormatStyle.mqInternal)
                                {
                                    this.currentRowData.SuspiciousTagTextWithoutProperFormatting = true;
                                    break;
                                }
                            }
                        }
                    }
                    else 
                    if (idx + 1 < cellContent.Length && cellContent.Substring(idx, 2) == @"\{")
                    {
                        // Escaped tag-starting bracket        
                        sb.AppendString("{", boldActual, italicActual, underlineActual, superscriptActual, subscriptActual, null);
                        // The backslash is reached before its bracket, and no tag starts with a
                        // backslash, so the pair is consumed here as one literal bracket before
                        // the bracket could be tried as a tag start.
                        idx += 2;
                        plaintextVisibility.Add(hiddenActual);
                    }
                    else
                    if (idx + 1 < cellContent.Length && cellContent.Substring(idx, 2) == @"\[")
                    {
                        // Escaped tag-starting bracket        
                        sb.AppendString("[", boldActual, italicActual, underlineActual, superscriptActual, subscriptActual, null);
                        idx += 2;
                        plaintextVisibility.Add(hiddenActual);
                    }
                    else
                    {
                        // An ordinary character is appended one at a time with the current
                        // formatting.
                        sb.AppendChar(cellContent[idx], boldActual, italicActual, underlineActual, superscriptActual, subscriptActual, null);
                        idx++;
                        plaintextVisibility.Add(hiddenActual);
                    }
                }
            }
            sb.BackPropFormatsToTags();
            // The segment spans the whole builder, with one visibility flag per position.
            return sb.ToSegment(0, sb.Length, isRtl, plaintextVisibility.ToArray());
        }

        /// <summary>
        /// Removes character entities from some XML attribute values.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private static InlineTag fixupInlineTagAttrEntities(InlineTag tag)
        {
            // The same instance comes back when nothing changes: for null tags, tags without
            // attributes, and tags whose only '&#' values sit in translatable attributes or
            // nowhere.
            if (tag == null)
                return tag;
            if (tag.AttrCount == 0)
                return tag;
            var attrs = new List<AttrValPair>();
            bool attrsFound = false;
            foreach (var attr in tag.Attributes)
            {
                // Null attributes are dropped from the list; translatable attributes and values
                // without '&#' are kept as they are.
                if (attr == null || attr.IsTranslatable || attr.ValueString == null || !attr.ValueString.Contains("&#"))
                {
                    // Normal attribute, no char entity in the value
                    if (attr != null)
                        attrs.Add(attr);
                    continue;
                }

                // Turns decimal references such as &#65 into the character; hex references and the
                // trailing semicolon are left as they are.
                string newValue = Regex.Replace(attr.ValueString, @"&#\d+", (m) => ((char)int.Parse(m.Value.Substring(2))).ToString());
                attrs.Add(new AttrValPair(attr.Name, newValue, false));
                attrsFound = true;
            }
            // A new tag is built only when at least one value was rewritten.
            if (attrsFound)
                return new InlineTag(tag.TagType, tag.Name, attrs.ToArray());
            else
                return tag;
        }

        /// <summary>
        /// Processes control characters in GNC script
        /// </summary>
        /// <param name="c"></param>
        /// <param name="gncBuffer"></param>
        public void AppendControlChar(char c, BridarixStringBuilder gncBuffer)
        {
            if (c == '\uE021' || c == '\uE020' || c == '\uE023')
            {
                return;
            }
            gncBuffer.Append('\uE033');
            gncBuffer.Append(c);
        }

        /// <summary>
        /// Adds the last unfinished row to its document and checks whether there is any document data to import.
        /// </summary>
        /// <returns></returns>
        public bool EndOfDocumentValidate()
        {
            // Call once, after the last keyword: a row that ended on its target cell with no
            // comment or extra cell is still pending and is added here. currentRowData is not
            // cleared, so each further call adds it again. The result is true only when at least
            // one header cell was found.
            if (currentRowData != null)
            {
                currentDocData.Add(currentRowData);
            }
            return DocumentData.Count > 0;
        }
        public List<Guid> ProcessDocumentGetDocumentGuids(Group rootGroup)
        {
            // Uses its own counters and buffer, so the instance's reading state plays no part in
            // this pass.
            int cellCountInRowLocal = 0;
            int rowIndexLocal = 0;
            List<Guid> documentGuids = new List<Guid>();
            processGroupGetDocumentGuids(rootGroup, documentGuids, new BridarixStringBuilder(), ref cellCountInRowLocal, ref rowIndexLocal);
            return documentGuids;
        }

        private void processGroupGetDocumentGuids(Group group, List<Guid> documentGuids, BridarixStringBuilder contentOfFirstCellOfEachRow, ref int cellCountInRow, ref int rowIndex)
        {
            // Walks slots depth-first; the counters are passed by ref, so a row spread over nested
            // groups keeps one count.
            foreach (RTFDomItem item in group.Slots)
            {
                if (item is Group)
                {
                    processGroupGetDocumentGuids(item as Group, documentGuids, contentOfFirstCellOfEachRow, ref cellCountInRow, ref rowIndex);
                }
                else if (item is PlainText)
                {
                    // Only text before the row's first cell keyword is collected.
                    if (cellCountInRow == 0)
                        contentOfFirstCellOfEachRow.Append((item as PlainText).Content);
                }
                else if (item is SmartKeyword)
                {
                    if ((item as SmartKeyword).KeywordBase == "cell") cellCountInRow++;
                    else if ((item as SmartKeyword).KeywordBase == "row")
                    {
                        // Only rows with exactly one cell are checked for a header, whereas
                        // ProcessKeyword tests the first cell of any row.
                        if (cellCountInRow == 1)
                        {
                            string rowContent = contentOfFirstCellOfEachRow.ToString();
                            Match tableSegmentHeader = tableSegmentHeaderPattern.Match(rowContent);
                            if (tableSegmentHeader.Success)
                            {
                                try
                                {
                                    // Reads the GUID as ProcessKeyword does, 9 characters after
                                    // the header start; a failed parse adds a fresh random GUID,
                                    // which will not equal the one ProcessKeyword made for the
                                    // same header.
                                    documentGuids.Add(new Guid(rowContent.Substring(tableSegmentHeader.Index + 9)));
                                }
                                catch
                                {
                                    documentGuids.Add(Guid.NewGuid());
                                }
                            }
                        }
                        // Every row keyword clears the collected text and the cell count, whatever
                        // the row held.
                        contentOfFirstCellOfEachRow.Clear();
                        cellCountInRow = 0;
                        rowIndex = rowIndex + 1 ;
                    }
                }
            }
        }
    }
}
