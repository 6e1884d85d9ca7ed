/*
 * Renders a side-by-side HTML comparison of two row collections' source segments, driven by an
 * array of diff ranges, and counts the segments, words and characters in each change category.
 * Both constructors do all the work: they build a header, a column-heading table and a closing
 * part, then stream the row table to a temporary file while tallying counts, and build the summary
 * from those counts. SaveHTML then writes the parts in the order header, summary, column heading,
 * rows, closing. Each segment is turned into a run of span elements that carry CSS classes for
 * formatting, inline tags, structural tags and LQA error ranges.
 */
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Text;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation.Versioning
{
    public class HtmlDiffExporter
    {
        private string documentName;
        private ReadOnlyRowCollection rows1;
        private ReadOnlyRowCollection rows2;
        /// <summary>
        /// Consumed in array order by processRows. The rows between where one range ends and the
        /// next range's RowIdxInOriginal are written as paired rows.
        /// </summary>
        DocumentRowDiffRange[] differences;
        MajorVersionInfo firstMajorVersionInfo;
        MajorVersionInfo secondMajorVersionInfo;
        
        /// <summary>
        /// Attribute text added to every segment cell, chosen once from the constructor's
        /// rightToLeft flag.
        /// </summary>
        private string directionMarker;


        /// <summary>
        /// Both the temporary table file and the saved output file go through this file system.
        /// </summary>
        private IFileSystem fileSystem => BridarixUtilsFileSystem.Default;
        /// <summary>
        /// Only the constructor without version info sets this to false, which leaves the product
        /// version out of the summary's creation-date cell.
        /// </summary>
        private bool emitRentaZoVersion = true;

        /// <summary>
        /// Holds one counter per row category. Each row writer adds to exactly one of them, and
        /// writeSummary prints them after the whole table is written.
        /// </summary>
        private class SummaryCounts
        {
            public CountsBundle Identical = new CountsBundle();
            public CountsBundle NearlyIdentical = new CountsBundle();
            public CountsBundle Disappeared = new CountsBundle();
            public CountsBundle New = new CountsBundle();
            public CountsBundle Moved = new CountsBundle();

        }

        /// <summary>
        /// Running totals for one category: segments, words and characters.
        /// </summary>
        private class CountsBundle
        {
            public int Segs;
            public int Words;
            public int Chars;

            /// <summary>
            /// Called once per written segment, so Segs counts calls and the other two add up the
            /// values passed in.
            /// </summary>
            public void Increase(int words, int chars)
            {
                this.Segs++;
                this.Words += words;
                this.Chars += chars;
            }
        }


        public class RowToDisplay
        {
            public string sourceText;
            public string newSourceText;
            public string targetText;
            public string newTargetText;
            public string comment;
            public string newComment;
            public List<RentaZo.CoreStructures.InlineTag> OldITags;
            public List<RentaZo.CoreStructures.InlineTag> NewITags;
            public bool newStatus;

        }

        List<RowToDisplay> rowsToBeDisplayed;

        /// <summary>
        /// Filled by createHtmlParts during construction and read back, part by part, by SaveHTML.
        /// </summary>
        public HtmlParts htmlParts = new HtmlParts();


        /// <summary>
        /// XHTML 1.0 Transitional doctype, written right after the XML declaration in writeHeader.
        /// </summary>
        static String sHtmlHeader = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">";

        /// <summary>
        /// CSS class names that SegFormatRange puts on spans for character formatting and for tags.
        /// </summary>
        static String sStyleBold = "tb";
        static String sStyleItalic = "ti";
        static String sStyleUnderline = "tu";
        static String sStyleSuperscript = "tsup";
        static String sStyleSubscript = "tsub";
        static String sStyleITag = "itag";
        static String sStyleSegPart = "tag";

        /// <summary>
        /// Class names used in place of the plain bold and underline classes when text falls inside
        /// an LQA error range.
        /// </summary>
        static String sStyleBoldLQA = "tb_LQAError";
        static String sStyleUnderlineLQA = "tu_LQAError";

        /// <summary>
        /// When true, inline tags are rendered with their attributes. Only the constructor without
        /// version info turns this on.
        /// </summary>
        bool writeInlineTagVerbose = false;



        /// <summary>
        /// One shared instance for every exporter. writeRowChange uses it to decide whether a
        /// paired row is identical or only nearly identical.
        /// </summary>
        private static RowDiffPolicyXTranslate diffPolicyXTranslate = new RowDiffPolicyXTranslate();

        /// <summary>
        /// Builds the complete report at once, so the row collections and the diff array must be
        /// fully populated before this call. With version info present, the title and column
        /// headings show the two major versions, and the summary shows the product version.
        /// </summary>
        public HtmlDiffExporter(ReadOnlyRowCollection rowList1, ReadOnlyRowCollection rowList2, MajorVersionInfo majorVInfo1, MajorVersionInfo majorVInfo2, DocumentRowDiffRange[] newDiff, bool rightToLeft, string _DocName)
        {
            if (rightToLeft)
                directionMarker = "dir='rtl'";
            else
                directionMarker = "dir='ltr'";

            this.rowsToBeDisplayed = new List<RowToDisplay>();
            this.rows1 = rowList1;
            this.rows2 = rowList2;
            this.firstMajorVersionInfo = majorVInfo1;
            this.secondMajorVersionInfo = majorVInfo2;
            this.differences = newDiff;
            this.documentName = _DocName;
            this.createHtmlParts();
        }

        /// <summary>
        /// Variant without version info: the title is only the document name, the column headings
        /// stay empty, the product version is left out and inline tags are written with their
        /// attributes.
        /// </summary>
        public HtmlDiffExporter(ReadOnlyRowCollection rowList1, ReadOnlyRowCollection rowList2, DocumentRowDiffRange[] newDiff, bool rightToLeft, string _DocName)
        {
            if (rightToLeft)
                directionMarker = "dir='rtl'";
            else
                directionMarker = "dir='ltr'";

            this.rowsToBeDisplayed = new List<RowToDisplay>();
            this.rows1 = rowList1;
            this.rows2 = rowList2;
            this.firstMajorVersionInfo = null;
            this.secondMajorVersionInfo = null;
            this.differences = newDiff;
            this.documentName = _DocName;

            this.emitRentaZoVersion = false;
            this.writeInlineTagVerbose = true;
            this.createHtmlParts();
        }

        /// <summary>
        /// The summary depends on the counts gathered while writing the table, so
        /// createSumaryAndTableParts produces both and has to run after the rows are available.
        /// </summary>
        private void createHtmlParts()
        {
            htmlParts.headerPart = writeHeader(this.documentName, this.firstMajorVersionInfo, this.secondMajorVersionInfo);
            htmlParts.versioningPart = writeTableHeaderAndVersioning(this.firstMajorVersionInfo, this.secondMajorVersionInfo); ;
            htmlParts.closingPart = WriteTableAndHtmlEnding();
            createSumaryAndTableParts();
        }

        /// <summary>
        /// File.Create replaces any existing file at the path. The UTF-8 encoding matches the
        /// charset declared in the header.
        /// </summary>
        public void SaveHTML(String htmlFileName)
        {
            using (FileSystemStream f = fileSystem.File.Create(htmlFileName))
            using (StreamWriter strWr = new StreamWriter(f, Encoding.UTF8))
            {
                this.SaveHTML(strWr);
            }
        }

        /// <summary>
        /// Writes the five parts in document order and flushes. The writer is not closed here, so
        /// the caller keeps ownership of it.
        /// </summary>
        public void SaveHTML(TextWriter strWr)
        {
            strWr.Write(htmlParts.HeaderPart);
            strWr.Write(htmlParts.SumaryPart);
            strWr.Write(htmlParts.VersioningPart);
            strWr.Write(htmlParts.TablePart);
            strWr.Write(htmlParts.ClosingPart);
            strWr.Flush();
        }

        /// <summary>
        /// Wraps the given text in a styled div. The text is inserted as it is, without entity
        /// escaping.
        /// </summary>
        public static StringBuilder PartCreatedFor(String sourceTargetOrMetaPart)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<div style = \"width: 100%; background-color: #c1ddf4; font-size: 12pt; font-weight: bold; margin: 1pt; color: #224f66\">");
            sb.AppendLine(sourceTargetOrMetaPart);
            sb.AppendLine("</div>");
            return sb;
        }

        /// <summary>
        /// The stylesheet comes from an embedded manifest resource. If that resource is not found,
        /// GetManifestResourceStream returns null and the StreamReader constructor throws. The
        /// output ends inside an open body and a div with id 'centrer', which only the closing part
        /// closes.
        /// </summary>
        static private StringBuilder writeHeader(String documentName, MajorVersionInfo firstMajorVersionInfo, MajorVersionInfo secondMajorVersionInfo)
        {
            Assembly _assembly;
            System.IO.Stream _imageStream;

            _assembly = Assembly.GetExecutingAssembly();
            _imageStream = _assembly.GetManifestResourceStream("RentaZo.Translation.Versioning.ExportDiff.css");
            StreamReader sr = new StreamReader(_imageStream);
            string css = sr.ReadToEnd();
            sr.Close();

            StringBuilder strWr = new StringBuilder();
            
            strWr.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            strWr.AppendLine(sHtmlHeader);
            strWr.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\"><head>\r\n" +
                            "<meta http-equiv=\"content-type\" content=\"application/xhtml+xml; charset=UTF-8\" />");
            strWr.Append("<title>");
            
            string totleString = RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.Title");
            
            // The localized title is formatted with the name and both major versions only when
            // both infos exist. Otherwise the bare document name becomes the title.
            if ((firstMajorVersionInfo != null) && (secondMajorVersionInfo != null))
                totleString = string.Format(totleString, documentName, firstMajorVersionInfo.MajorVersion, secondMajorVersionInfo.MajorVersion);
            else
                totleString = documentName;

            strWr.Append(EscapeEntities(totleString));
            
            strWr.AppendLine("</title>");


            // The CSS text is placed inside an HTML comment within the style element.
            strWr.AppendLine("<style type=\"text/css\">\r\n" +
                             "<!--\r\n");
            strWr.AppendLine(css);
            
            strWr.AppendLine("-->\r\n"+
                             "</style>");
            strWr.AppendLine("</head>" );
            strWr.AppendLine("<body>");
            strWr.AppendLine("<div id='centrer'>");
            return strWr;
        }

        /// <summary>
        /// Public entry point for a header without version details, so the title is just the given
        /// name.
        /// </summary>
        static public StringBuilder WriteHeader(String documentumName)
        {
            return HtmlDiffExporter.writeHeader(documentumName, null, null);
        }

        /// <summary>
        /// Produces a self-contained table with only the heading row. Its four columns line up with
        /// the four cells writeDiffRow emits: left number, left text, right text, right number. The
        /// rows themselves are written in a separate table by processRows.
        /// </summary>
        static private StringBuilder writeTableHeaderAndVersioning(MajorVersionInfo firstMajorVersionInfo, MajorVersionInfo secondMajorVersionInfo)
        {
            StringBuilder strWr = new StringBuilder();
            // Begin of table
            strWr.AppendLine("<table cellpadding='0' cellspacing='0' class='diff'>");

            // The next lines are the table header

            strWr.AppendLine("<tr>");
            strWr.Append("<th class='row-number' valign='top'>");
            strWr.Append(EscapeEntities(RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.Table.Heading.Nr")));
            strWr.AppendLine("</th>");
            strWr.Append("<th valign='top'>");
            
            // Each text column's heading, with its creation-date line, is filled only when that
            // side's version info exists. Otherwise the cell stays empty.
            if (firstMajorVersionInfo != null) 
            {
                strWr.Append(EscapeEntities(string.Format(RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.Table.Heading.SourceText"), firstMajorVersionInfo.MajorVersion)));
                strWr.AppendLine("<br /><span class='majorver-creationdate'>");
                strWr.Append(EscapeEntities(string.Format(RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.ImportDate"), firstMajorVersionInfo.GetCurrentMajorVersionCreationTime().ToString())));
                strWr.AppendLine("</span>");
            }
            strWr.AppendLine("</th>");

            strWr.Append("<th valign='top'>");
            if (secondMajorVersionInfo != null)
            {
                strWr.Append(EscapeEntities(string.Format(RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.Table.Heading.SourceText"), secondMajorVersionInfo.MajorVersion)));
                strWr.AppendLine("<br /><span class='majorver-creationdate'>");                    
                strWr.Append(EscapeEntities(string.Format(RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.ImportDate"), secondMajorVersionInfo.GetCurrentMajorVersionCreationTime().ToString())));
                strWr.Append("</span>");
            }
            strWr.AppendLine("</th>");
            
            strWr.Append("<th class='row-number' valign='top'>");
            strWr.Append(EscapeEntities(RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.Table.Heading.Nr")));
            strWr.AppendLine("</th>");
            strWr.AppendLine("</tr>");
            strWr.AppendLine("</table>");
            return strWr;
        }

        /// <summary>
        /// Column headings with no version details, so both text-column headings are empty.
        /// </summary>
        static public StringBuilder WriteTableHeader()
        {
            return HtmlDiffExporter.writeTableHeaderAndVersioning(null, null);
        }

        /// <summary>
        /// Closes the 'centrer' div, the body and the html element that writeHeader left open.
        /// </summary>
        static public StringBuilder WriteTableAndHtmlEnding()
        {
            StringBuilder writer = new StringBuilder();

            writer.AppendLine("</div>");
            writer.AppendLine("</body>");
            writer.AppendLine("</html>");

            return writer;
        }

        /// <summary>
        /// The row table is streamed to a temporary file instead of being held in memory while
        /// processRows runs. The writer is closed before the summary is built and the file is read
        /// back, so all table text is on disk at that point.
        /// </summary>
        private void createSumaryAndTableParts()
        {
            String tableFileName;
            using (TempPathHelper.GetTempFileForScope(out tableFileName)) //for the table
            {
                using (FileSystemStream tStream = fileSystem.File.Create(tableFileName))
                using (StreamWriter tableWriter = new StreamWriter(tStream))
                {
                    SummaryCounts sc = this.processRows(tableWriter);
                    tableWriter.Flush();
                    tableWriter.Close();
                    tableWriter.Dispose();

                    htmlParts.sumaryPart = this.writeSummary(sc);

                    htmlParts.tablePart = appendTempFile(tableFileName);
                }
            }
        } 

        /// <summary>
        /// Copies the file line by line. AppendLine puts Environment.NewLine after every line,
        /// including the last, whatever line endings the file had.
        /// </summary>
        private StringBuilder appendTempFile(String tempFileName)
        {
            StringBuilder partSB = new StringBuilder();
            using (FileSystemStream sr = fileSystem.File.OpenRead(tempFileName))
            using (StreamReader tempFileReader = new StreamReader(sr))
            {
                String tableLine;
                while ((tableLine = tempFileReader.ReadLine()) != null)
                {
                    partSB.AppendLine(tableLine);
                }

                return partSB;
            }
        }

        /// <summary>
        /// Walks the diff ranges in order and writes every table row, returning the filled
        /// counters. ldi and rdi are 1-based row numbers for the left and right sides, and they
        /// also index rows1 and rows2 as ldi - 1 and rdi - 1. lastRowOfChange is the original-side
        /// position where the previous range ended. lastSourceIndex is a forward-only cursor into
        /// rows2 used to find new rows by id.
        /// </summary>
        private SummaryCounts processRows(StreamWriter sw)
        {
            SummaryCounts sc = new SummaryCounts();
            uint lastRowOfChange = 0;
            int ldi = 1;
            int rdi = 1;
            int lastSourceIndex = 0;

            // Maps the final position of each moved-out block (a moved range that has old rows) to
            // its original position, so the matching moved-in block can say where it came from.
            // Example: old rows at original index 5 moved to final index 9 give the entry 9 -> 5.
            // Two moved-out ranges with the same final index make Dictionary.Add throw.
            var oldIndexToNewIndex = new Dictionary<int, int>();
            foreach (var d in this.differences)
            {
                if(d.RowIdxInFinalIfMoved != null && d.OldRows.Length > 0)
                    oldIndexToNewIndex.Add((int)d.RowIdxInFinalIfMoved, (int)d.RowIdxInOriginal);
            }

            sw.WriteLine("<table cellpadding='0' cellspacing='0' class='diff'>");
            foreach (DocumentRowDiffRange currentDif in differences)
            {
                // Rows between the previous range and this one exist on both sides, so each step
                // pairs a left and a right row. Example: with lastRowOfChange 3 and
                // RowIdxInOriginal 7, four paired rows are written. If the range starts at or
                // before lastRowOfChange, nothing is written.
                for (uint textRowIndex = lastRowOfChange; textRowIndex < currentDif.RowIdxInOriginal; textRowIndex++)
                {
                    this.writeRowChange(sw, sc, ref ldi, ref rdi);
                }

                // A moved range is drawn as one block, and both cursors move past its rows here,
                // because writeMovedBlock gets them by value.
                if (currentDif.RowIdxInFinalIfMoved != null)
                {
                    this.writeMovedBlock(sw, currentDif, sc, ldi, rdi, oldIndexToNewIndex);

                    ldi = ldi + currentDif.OldRows.Length;
                    rdi = rdi + currentDif.NewRows.Length;
                }
                else
                {
                    // Null entries are skipped and do not advance ldi. The text comes from rows1
                    // at the range's original index plus the offset.
                    for (int sr = 0; sr < currentDif.OldRows.Length; sr++)
                    {
                        if (currentDif.OldRows[sr] != null)
                        {
                            this.writeLeftSide(sw, sc, ref ldi, HtmlDiffExporter.SegmentToStringForHtml(rows1[(int)currentDif.RowIdxInOriginal + sr].Source, writeInlineTagVerbose));
                        }
                    }

                    for (int tr = 0; tr < currentDif.NewRows.Length; tr++)
                    {
                        if (currentDif.NewRows[tr] != null)
                        {
                            // The new row's text is found in rows2 by its RowID, searching forward
                            // from lastSourceIndex, so new rows must be met in their rows2 order.
                            this.writeRightSide(sw, sc, ref rdi, SegmentToStringForHtml(GetSourceFromNewRows(currentDif.NewRows[tr].RowID, ref lastSourceIndex), writeInlineTagVerbose));
                        }
                    }
                }

                // Length is measured on the original side, so the next gap starts right after this
                // range's original rows.
                lastRowOfChange = currentDif.RowIdxInOriginal + currentDif.Length;
            }

            //Writing the rows without difference after the last difference
            while (ldi <= rows1.Count && rdi <= rows2.Count)
            {
                // While both sides still have rows, they are paired. Example: with 10 left rows,
                // 12 right rows and both cursors at 8, rows 8 to 10 are paired here, and right
                // rows 11 and 12 are written as new below.
                this.writeRowChange(sw, sc, ref ldi, ref rdi);
            }
            
            //Writing the tail on the left side
            while (ldi <= rows1.Count)
            {
                // Only one of these two tail loops can run, because the paired loop above stops as
                // soon as either side runs out.
                this.writeLeftSide(sw, sc, ref ldi, HtmlDiffExporter.SegmentToStringForHtml(rows1[ldi - 1].Source, writeInlineTagVerbose));
            }

            //Writing the tail on the right side
            while (rdi <= rows2.Count)
            {
                this.writeRightSide(sw, sc, ref rdi, SegmentToStringForHtml(rows2[rdi - 1].Source, writeInlineTagVerbose));
            }

            sw.WriteLine("</table>");

            return sc;
        }


        /// <summary>
        /// Draws one moved block on one side. When the range has old rows, the block is drawn on
        /// the left with a "moved to" header, and each row is counted as Moved using rows1
        /// decorations. When it has none, the block is drawn on the right from NewRows with a
        /// "moved from" header and is not counted, so each moved block is tallied only once.
        /// </summary>
        private void writeMovedBlock(StreamWriter sw, DocumentRowDiffRange currentDif, SummaryCounts sc, int ldi, int rdi, Dictionary<int, int> movedSrcLocations)
        {
            int srcOfMovedBlock = -1;
            TranslationRow[] arrayWhichStoreTheMovedSegments = currentDif.OldRows;
            bool isCountActionRequired = currentDif.OldRows.Length > 0;

            if (!isCountActionRequired)
            {
                // rdi - 1 is the block's 0-based arrival position in rows2, and it must match a
                // key added from a moved-out range. Otherwise the dictionary lookup throws
                // KeyNotFoundException.
                srcOfMovedBlock = movedSrcLocations[rdi - 1];
                arrayWhichStoreTheMovedSegments = currentDif.NewRows;
            }

            // srcOfMovedBlock stays -1 for the left-side case, and the header uses that to choose
            // the "moved to" form.
            writeMovedRowHeader(sw, currentDif, srcOfMovedBlock);


            for (int ir = 0; ir < arrayWhichStoreTheMovedSegments.Length; ir++)
            {

                // Only the last row of the block gets the bottom margin and border, so the rows
                // above it join into one continuous box.
                bool isBlockEnd = ir == arrayWhichStoreTheMovedSegments.Length - 1;

                string text = HtmlDiffExporter.SegmentToStringForHtml(arrayWhichStoreTheMovedSegments[ir].Source, writeInlineTagVerbose);
                if (isCountActionRequired)
                {
                    writeMovedRow(sw, ldi + ir, -1, text, isBlockEnd);

                    // The word and character counts come from rows1 at the current left position,
                    // not from the entries of OldRows.
                    RowDecoration decoration = rows1[ldi + ir - 1].Decoration;
                    sc.Moved.Increase(decoration.SourceWordCount, decoration.SourceCharCount);
                }
                else
                {
                    writeMovedRow(sw, -1, rdi + ir, text, isBlockEnd);
                }
            }
        }

        /// <summary>
        /// Writes the label row that opens a moved block. Its text sits in the left text column for
        /// a "moved to" header and in the right one for a "moved from" header. Both row numbers are
        /// shown 1-based by adding 1 to the 0-based index.
        /// </summary>
        private static void writeMovedRowHeader(StreamWriter sw, DocumentRowDiffRange currentDif, int srcOfMovedBlock)
        {
            sw.WriteLine("<tr class ='unchanged'><td class='row-number' valign='top'/>");

            if (srcOfMovedBlock < 0)
            {
                string msgLabel = RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.MovedToRow");
                sw.Write("<td class='moved_source' style='font-size: 75%;'>");
                sw.Write(string.Format(msgLabel, (int?)currentDif.RowIdxInFinalIfMoved + 1)); // Moved to Row    
                sw.WriteLine("</td><td/>");
            }
            else
            {
                string msgLabel = RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.MovedFromRow");
                sw.Write("<td/><td class='moved_target' style='font-size: 75%;'>");
                sw.Write(string.Format(msgLabel, srcOfMovedBlock + 1)); // Moved from Row
                sw.WriteLine("</td>");
            }

            sw.WriteLine("<td class='row-number' valign='top'/></tr>");
        }

        /// <summary>
        /// Linear forward scan over rows2 starting at lastIndex. On a match, the cursor is left on
        /// the matching row rather than past it. If no row at or after the cursor has the id, it
        /// throws, even if an earlier row matches.
        /// </summary>
        private RentaZo.CoreStructures.Segment GetSourceFromNewRows( Guid rowID , ref int lastIndex)
        {
            while (lastIndex < this.rows2.Count)
            {
                if (this.rows2[lastIndex].RowID == rowID)
                    return this.rows2[lastIndex].Source;

                lastIndex = lastIndex + 1;
            }
            throw new Exception("No match found for row id!");
        }


        /// <summary>
        /// Writes a right-only row counted as New. The counts come from rows2 at rdi - 1, which may
        /// not be the row whose text s2 holds.
        /// </summary>
        private void writeRightSide(StreamWriter sw, SummaryCounts sc, ref int rdi, string s2)
        {
            RowDecoration decoration = rows2[rdi - 1].Decoration;

            writeDiffRow(sw, -1, "", s2, rdi, false);
            sc.New.Increase(decoration.SourceWordCount, decoration.SourceCharCount);
            rdi++;
        }

        /// <summary>
        /// Writes a left-only row counted as Disappeared, using rows1 at ldi - 1 for both the
        /// number and the counts.
        /// </summary>
        private void writeLeftSide(StreamWriter sw, SummaryCounts sc, ref int ldi, string s1)
        {
            RowDecoration decoration = rows1[ldi - 1].Decoration;

            writeDiffRow(sw, ldi, s1, "", -1, false);
            sc.Disappeared.Increase(decoration.SourceWordCount, decoration.SourceCharCount);
            ldi++;
        }

        /// <summary>
        /// Pairs the current left and right rows. A pair whose segments the diff policy does not
        /// call equal is styled as a minor change and counted as NearlyIdentical. Either way, the
        /// left row's word and character counts are used.
        /// </summary>
        private void writeRowChange(StreamWriter sw, SummaryCounts sc, ref int ldi, ref int rdi)
        {
            String s1 = HtmlDiffExporter.SegmentToStringForHtml(rows1[ldi - 1].Source, writeInlineTagVerbose);
            String s2 = SegmentToStringForHtml(rows2[rdi - 1].Source, writeInlineTagVerbose);
            // Compare the two rows
            bool isMinorChange = !diffPolicyXTranslate.SegmentsEqual(this.rows1[ldi - 1].Source, rows2[rdi - 1].Source);

            this.writeDiffRow(sw, ldi, s1, s2, rdi, isMinorChange);

            if (isMinorChange)
            {
                sc.NearlyIdentical.Increase(rows1[ldi - 1].Decoration.SourceWordCount, rows1[ldi - 1].Decoration.SourceCharCount);
            }
            else
            {
                sc.Identical.Increase(rows1[ldi - 1].Decoration.SourceWordCount, rows1[ldi - 1].Decoration.SourceCharCount);
            }

            ldi++;
            rdi++;
        }

        /// <summary>
        /// A side number of -1 means that side has no content, and its number cell stays blank. The
        /// text goes into a nested table inside the left or right text cell, and an empty cell
        /// fills the other text column, so every row keeps four columns.
        /// </summary>
        private void writeMovedRow(StreamWriter sw, int leftSideNr, int rightSideNr, string text, bool isLastRowOfMovedBlock)
        {
            StringBuilder builder = new StringBuilder();
            bool writingToLeftSide = !(leftSideNr == -1);

            builder.AppendLine("<tr class ='unchanged'>");
            addRowNumberCell(builder, leftSideNr);

            if (writingToLeftSide)
            {
                builder.Append("<td class='moved_source moved_internal'><table class='diff'");
            }
            else
            {
                builder.AppendLine("<td/>");
                builder.AppendLine("<td class='moved_target moved_internal'><table class='diff'");
            }

            if (isLastRowOfMovedBlock)
            {
                builder.Append(" style='margin-bottom: 6px;'");
            }
            builder.AppendLine(">");
            builder.Append("<td");

            if (!isLastRowOfMovedBlock)
            {
                builder.Append(" style='border-bottom: 0px;'");
            }

            builder.AppendLine(">");

            builder.AppendLine(text);

            builder.AppendLine("</td></table></td>");

            if (writingToLeftSide)
            {
                builder.AppendLine("<td/>");
            }
            addRowNumberCell(builder, rightSideNr);
            builder.AppendLine("</tr>");

            sw.Write(builder);
        }


        /// <summary>
        /// The row's CSS class follows which sides have a number. Both sides give unchanged or
        /// minorchange. One side gives changed_noleftside or changed_norightside. Neither side is
        /// rejected with an exception. The text arguments are inserted as they are, so they must
        /// already be HTML.
        /// </summary>
        private void writeDiffRow(StreamWriter sw, int leftSideNr, string leftSidetext, string rightSideText, int rightSideNr, bool hasMinorChange)
        {
            StringBuilder builder = new StringBuilder();
            if ((leftSideNr != -1) && (rightSideNr != -1))
            {
                if (hasMinorChange)
                {
                    builder.AppendLine("<tr class ='minorchange'>");
                }
                else
                {
                    builder.AppendLine("<tr class ='unchanged'>");
                }
            }
            else
            {
                if ((leftSideNr == -1) && (rightSideNr != -1))
                {
                    builder.AppendLine("<tr class ='changed_noleftside'>");
                }
                if ((leftSideNr != -1) && (rightSideNr == -1))
                {
                    builder.AppendLine("<tr class ='changed_norightside'>");
                }
                if ((leftSideNr == -1) && (rightSideNr == -1))
                {
                    throw new Exception("Empty row exception during the export!");
                }
            }        

            addRowNumberCell(builder, leftSideNr);
            builder.AppendLine("<td class='segment source' valign='top' " + this.directionMarker + ">");
            builder.AppendLine(leftSidetext);
            builder.AppendLine("</td>");
            builder.AppendLine("<td class='segment target' valign='top' " + this.directionMarker + ">");
            builder.AppendLine(rightSideText);
            builder.AppendLine("</td>");
            addRowNumberCell(builder, rightSideNr);
            builder.AppendLine("</tr>");
            
            sw.Write(builder);
        }

        /// <summary>
        /// -1 is the "no number" value used by all row writers and gives an empty cell.
        /// </summary>
        private static void addRowNumberCell(StringBuilder sb, int number)
        {
            sb.Append("<td class='row-number' valign='top'>");
            if(number != -1)
                sb.Append(number.ToString());
            sb.AppendLine("</td>");
        }



        static private String inlingeTagToStringForHtml(InlineTag inlineTag, bool writeInlineTagVerbose)
        {
            StringBuilder strB = new StringBuilder();
            strB.Append("<");
            if (inlineTag.TagType == InlineTagTypes.End)
                strB.Append("/");

            strB.Append(inlineTag.Name);

            if (writeInlineTagVerbose)
            {
                foreach (AttrValPair attrValPair in inlineTag.Attributes)
                {
                    strB.Append(" " + attrValPair.Name + "='" + (attrValPair.IsTranslatable ? "@trans" : attrValPair.ValueString) + "'");
                }
            }
            if (inlineTag.TagType == InlineTagTypes.StandAlone)
                strB.Append("/");

            strB.Append(">");

            return strB.ToString();
        }

        /// <summary>
        /// Same rendering with no LQA ranges, so no error styling or index numbers appear.
        /// </summary>
        public static String SegmentToStringForHtml(Segment segment, bool writeInlineTagVerbose = false)
        {
            return HtmlDiffExporter.SegmentToStringForHtmlWithLqaHighlight(segment, new List<CharRange>(), writeInlineTagVerbose);
        }

        /// <summary>
        /// Works in two passes. The first pass collects split points: markers, changes of the
        /// formatting flags, LQA range starts and ends, and position 0. The second pass gathers
        /// characters into a text part until a split point. There it flushes the part with its
        /// formatting, then emits an inline tag, a numbered structural tag, or starts a new text
        /// part. Because range boundaries are split points, no text part crosses an LQA boundary.
        /// </summary>
        public static String SegmentToStringForHtmlWithLqaHighlight(Segment segment, List<CharRange> lqaRanges, bool writeInlineTagVerbose = false)
        {
            StringBuilder htmlSegmentOut = new StringBuilder();

            /* This hashset contains the indexes where a new part of the segment starts */
            HashSet<int> specialPointIdxs = new HashSet<int>();

            /* First add all points where we need to separate the color
                and we write out the marks about the individual LQA parts 
                the plug-ins give. */
            byte lastSegmentFmt = 0;
            for (int charIdx = 0; charIdx < segment.FinalText.Length; charIdx++)
            {
                FormattedChar ch = segment.FinalText[charIdx];


                if (ch.IsMarker)
                {
                    specialPointIdxs.Add(charIdx);
                }

                if (ch.Flags != lastSegmentFmt)
                {
                    specialPointIdxs.Add(charIdx);
                    lastSegmentFmt = ch.Flags;
                }
            }

            foreach (CharRange lqaChRng in lqaRanges)
            {
                specialPointIdxs.Add(lqaChRng.Start.Value);
                specialPointIdxs.Add(lqaChRng.End.Value);
            }

            /* The start of the segment is always a special point.
                The final part of the segment is written out after the loop below. */
            specialPointIdxs.Add(0);

            /* Second: we write out the text in segments along the formatting, 
                and add HTML tags if needed. */
            List<SegFormatRange> formatValueList = new List<SegFormatRange>();
            StringBuilder textPart = new StringBuilder();
            lastSegmentFmt = 0;
            int nextStructuralTagIdx = 1;
            // Index numbers are shown only when there is more than one LQA range. With a single
            // range, lqaIndex stays -1, so the range is underlined but not numbered.
            int lqaIndex = lqaRanges.Count > 1 ? 1 : -1;
            for (int charIdx = 0; charIdx < segment.FinalText.Length; charIdx++)
            {
                if (!specialPointIdxs.Contains(charIdx))
                {
                    textPart.Append(segment.FinalText[charIdx].CharValue);
                }
                else
                {
                    //Append previous segment part into the list
                    HtmlDiffExporter.AddSegFormatRangeForText(formatValueList, textPart.ToString(), lqaRanges, lastSegmentFmt, charIdx - 1, ref lqaIndex);
                    // The flushed part is checked for LQA membership at charIdx - 1, its last
                    // character. Example: plain "ab" followed by bold "cd" splits at 2, so "ab" is
                    // flushed with flags 0 at index 1, and "c" starts a bold part.
                    textPart = new StringBuilder();

                    //That was the text part up to the point we need to start something new,
                    //now actually do the teminating part of the segment text.
                    if (segment.FinalText[charIdx].IsInlineTag)
                    {
                        var inlTag = segment.FinalView.GetInlineTagAtPos(charIdx);
                        string rangeText = HtmlDiffExporter.inlingeTagToStringForHtml(inlTag, writeInlineTagVerbose);
                        formatValueList.Add(new SegFormatRange(rangeText, SegFormatRange.TagType.InlineTag,
                            DoesLQAErrorRangesContains(lqaRanges, charIdx) ? SegFormatRange.TextType.LqaError : SegFormatRange.TextType.NormalText));

                        addLqaIndexes(formatValueList, lqaRanges, charIdx, ref lqaIndex);
                    }
                    else if (segment.FinalText[charIdx].IsStructuralTag)
                    {
                        // Structural tags are shown as {1}, {2} and so on, numbered in the order
                        // they appear within this segment.
                        formatValueList.Add(new SegFormatRange("{" + nextStructuralTagIdx++ + "}", SegFormatRange.TagType.StructuralTag,
                            DoesLQAErrorRangesContains(lqaRanges, charIdx) ? SegFormatRange.TextType.LqaError : SegFormatRange.TextType.NormalText));
                        addLqaIndexes(formatValueList, lqaRanges, charIdx, ref lqaIndex);
                    }
                    else
                    {
                        // A marker that is neither an inline nor a structural tag stays in the
                        // text, and its flags become the formatting of the new part.
                        textPart.Append(segment.FinalText[charIdx].CharValue);
                        lastSegmentFmt = segment.FinalText[charIdx].Flags;
                    }
                }
            }
            //Write out the final part of the segment too
            AddSegFormatRangeForText(formatValueList, textPart.ToString(), lqaRanges, lastSegmentFmt, segment.Text.Length - 1, ref lqaIndex);

            //Convert the list of formatted parts to HTML and add them to the out string!
            foreach (SegFormatRange srf in formatValueList)
            {
                htmlSegmentOut.Append(srf.EmitHtml());
            }

            return htmlSegmentOut.ToString();
        }

        /// <summary>
        /// One output span, either text with formatting classes or a tag, holding its display text
        /// and the CSS classes chosen by its constructor.
        /// </summary>
        private class SegFormatRange
        {
            public enum TagType
            {
                InlineTag, StructuralTag
            }

            public enum TextType
            {
                NormalText, LqaError, LqaIndex
            }

            private string displayText;
            private bool isTag;
            private List<string> classes = new List<string>();

            /// <summary>
            /// An LQA index span carries only the LQA bold and superscript classes and ignores all
            /// formatting. An LQA error span swaps bold and underline for their LQA versions but
            /// keeps italic, superscript and subscript. Normal text maps each flag to its plain
            /// class.
            /// </summary>
            public SegFormatRange(string text, bool bold, bool italic, bool uline, bool superscript, bool subscript, TextType type = TextType.NormalText)
            {
                this.isTag = false; //This method is for the normal text
                this.displayText = text;

                if (type == TextType.LqaIndex)
                {
                    classes.Add(HtmlDiffExporter.sStyleBoldLQA);
                    classes.Add(HtmlDiffExporter.sStyleSuperscript);
                    return;
                }
                else if (type == TextType.LqaError)
                {
                    classes.Add(HtmlDiffExporter.sStyleBoldLQA);
                    classes.Add(HtmlDiffExporter.sStyleUnderlineLQA);
                }
                else
                {
                    if (bold) classes.Add(HtmlDiffExporter.sStyleBold);
                    if (uline) classes.Add(HtmlDiffExporter.sStyleUnderline);
                }

                if (italic) classes.Add(HtmlDiffExporter.sStyleItalic);
                if (superscript) classes.Add(HtmlDiffExporter.sStyleSuperscript);
                if (subscript) classes.Add(HtmlDiffExporter.sStyleSubscript);
            }

            /// <summary>
            /// Unpacks the flag byte: bit 1 bold, 2 italic, 4 underline, 8 superscript, 16
            /// subscript. Example: flags 5 gives bold and underline.
            /// </summary>
            public SegFormatRange(string text, byte flags, TextType type = TextType.NormalText)
                : this(text, (flags & 1) != 0,
                               (flags & 2) != 0,
                               (flags & 4) != 0,
                               (flags & 8) != 0,
                               (flags & 16) != 0, type)
            { }

            /// <summary>
            /// A tag inside an LQA error range gets only the LQA underline class, without the
            /// inline-tag or structural-tag class. The LqaIndex type is rejected because index
            /// numbers are always text.
            /// </summary>
            public SegFormatRange(string tagDisplayText, TagType tagType, TextType textType = TextType.NormalText)
            {
                if (textType == TextType.LqaIndex)
                    throw new InvalidOperationException("Cannot use LqaIndex text type for tags");

                this.isTag = true;
                this.displayText = tagDisplayText;

                if (textType == TextType.LqaError)
                {
                    classes.Add(HtmlDiffExporter.sStyleUnderlineLQA);
                    return;
                }

                if (tagType == TagType.InlineTag) classes.Add(HtmlDiffExporter.sStyleITag);
                if (tagType == TagType.StructuralTag) classes.Add(HtmlDiffExporter.sStyleSegPart);
            }

            /// <summary>
            /// Copies non-space characters as they are and processes each run of spaces with the
            /// rule commented below. A single space stays a plain space. Example: "a  b" becomes "a
            /// &amp;#160;b". An empty string gives an empty result.
            /// </summary>
            public String NbspAlter(String s)
            {
                StringBuilder sb = new StringBuilder();
                int start = 0;
                int end = -1;
                int lastCharacter = 0;
                int i = 0;

                while (lastCharacter < s.Length)
                {
                    while (i< s.Length && s[i] != ' ')
                        i++;

                    start = i;

                    while( i < s.Length && s[i]==' ')
                        i++;

                    end = i - 1;

                    for (int j = lastCharacter; j < start; ++j)
                        sb.Append(s[j]);

                    lastCharacter = i;

                    // Inside a run of spaces, the even positions keep a real space and the odd
                    // positions become a non-breaking entity. Three spaces become " &#160; ", so
                    // the run does not collapse to one space in HTML but can still wrap.
                    for (int j = start; j < end+1; ++j)
                        if ((j - start) % 2 == 0) 
                           sb.Append(s[j]);
                        else 
                           sb.Append("&#160;");
                }

                return sb.ToString();
            }            

            /// <summary>
            /// Joins the classes with single spaces into one class attribute, which is left out
            /// when there are none. The text is entity-escaped before the space rewriting, so the
            /// inserted "&amp;#160;" is not escaped again.
            /// </summary>
            public String EmitHtml()
            {
                String ret = "<span";
                if (classes.Count > 0)
                {
                    ret += " class='";
                    for (int i = 0; i != classes.Count; ++i)
                    {
                        if (i != 0) ret += " ";
                        ret += classes[i];
                    }
                    ret += "'";
                }

                //Force tag text rendering as if it was LTR (because the tag always look like this <ABC attr1="LOL">
                if (isTag) 
                    ret += " dir='ltr'";

                ret += ">";

                string adjustedText = NbspAlter(EscapeEntities(this.displayText));
                
                ret += adjustedText;
                ret += "</span>";
                return ret;
            }
        }

        /* Adds the text part with its formatting to sfRanges, followed by the indexes of the LQA error ranges that end at the index position. */
        private static void AddSegFormatRangeForText(List<SegFormatRange> sfRanges, string currText, 
            List<CharRange> lqaRanges, byte currFmt, int index, ref int lqaIndex)
        {
            // An empty part adds nothing and also skips the index check, as with the flush at
            // position 0.
            if (currText.Length > 0)
            {
                sfRanges.Add(new SegFormatRange(currText, currFmt,
                    DoesLQAErrorRangesContains(lqaRanges, index) ? SegFormatRange.TextType.LqaError : SegFormatRange.TextType.NormalText));
                addLqaIndexes(sfRanges, lqaRanges, index, ref lqaIndex);
            }
        }

        /* Adds index values to the sfRanges if there are any LQA error ranges that end at the index position. */
        private static void addLqaIndexes(List<SegFormatRange> sfRanges, List<CharRange> lqaRanges, int index, ref int lqaIndex)
        {
            // A range ending at index + 1 has its last character at index, because ranges are
            // half-open as in DoesLQAErrorRangesContains. Several ranges ending at the same point
            // share one superscript. Example: with lqaIndex 3 and two such ranges, the text is
            // "3,4", and lqaIndex becomes 5. Numbers follow the order in which range ends are met
            // in the segment.
            int count = lqaRanges.Count(x => x.End.Value == (index + 1));

            if( count > 0 && lqaIndex != -1)
            {
                StringBuilder sb = new StringBuilder(lqaIndex.ToString());
                lqaIndex++;
                for (int i=1; i < count; ++i)
                {
                    sb.Append("," + (lqaIndex++).ToString());
                }

                sfRanges.Add(new SegFormatRange(sb.ToString(), (byte)0, SegFormatRange.TextType.LqaIndex));
            }
        }

        /// <summary>
        /// True when index falls in any half-open range [Start, End). Example: a range 2..5 covers
        /// indexes 2, 3 and 4.
        /// </summary>
        public static bool DoesLQAErrorRangesContains(List<CharRange> lqaRanges, int index)
        {
            return lqaRanges.Any(x => x.Start.Value <= index && x.End.Value > index);
        }

        /// <summary>
        /// A null input gives an empty string. Only &amp;, &lt;, &gt; and double quote are
        /// replaced, and every other character is copied as it is.
        /// </summary>
        public static String EscapeEntities(String s)
        {
            StringBuilder sb = new StringBuilder();
            if (s != null)
            {
                for (int i = 0; i < s.Length; ++i)
                    switch (s[i])
                    {
                        case '&': sb.Append("&amp;"); break;
                        case '<': sb.Append("&lt;"); break;
                        case '>': sb.Append("&gt;"); break;
                        case '"': sb.Append("&quot;"); break;
                        default: sb.Append(s[i]); break;
                    }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the summary table: the document name row, the creation time row (with the
        /// optional product version in the same cell), a heading row, and one row per category in
        /// the order Identical, Moved, NearlyIdentical, Disappeared, New. The counts must already
        /// be complete, so this runs only after processRows.
        /// </summary>
        private StringBuilder writeSummary(SummaryCounts sc)
        {
            StringBuilder strWr = new StringBuilder();
            strWr.AppendLine("<table cellpadding='0' cellspacing='0' class='header'>");
            strWr.AppendLine("<tr class='first'>");
            renderTDElement(strWr, "title", RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.DocNameInProject"));
            strWr.AppendLine("<td class='data' colspan='3'>");
            strWr.AppendLine(EscapeEntities(documentName));
            strWr.AppendLine("</td>");
            strWr.AppendLine("</tr>");
            strWr.AppendLine();
            strWr.AppendLine("<tr>");
            renderTDElement(strWr, "title", RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.HTMLCreationDateLabel"));
            strWr.AppendLine("<td class='data' colspan='3'>");
            // The creation time uses the local clock and current culture, with a space
            // between the date and the time.
            strWr.AppendLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());

            // The version text goes in the same cell as the creation time, between square
            // brackets.
            if (emitRentaZoVersion)
            {
                strWr.AppendLine(" ");
                strWr.AppendLine("[rentaZo ");
                strWr.AppendLine(ActivationHandler.GetMainProductVersion().ToStringIncludeBuildIfNotZero());
                strWr.AppendLine("]");
            }
            strWr.AppendLine("</td>");
            strWr.AppendLine("</tr>");
            strWr.AppendLine();

            strWr.AppendLine("<tr class='summary-title'>");
            renderTDElement(strWr, "title", RentaZoResourceManager.Instance.GetTrickyString("Versioning.DiffExported.SummaryHeading"));
            renderColumnHeading(strWr, "SegmentsHeading");
            renderColumnHeading(strWr, "WordsHeading");
            renderColumnHeading(strWr, "CharactersHeading");
            strWr.AppendLine("</tr>");
            strWr.AppendLine();

            renderSummaryTableRow(strWr, sc.Identical, "Indentical");
            renderSummaryTableRow(strWr, sc.Moved, "Moved");
            renderSummaryTableRow(strWr, sc.NearlyIdentical, "NearlyIdentical");
            renderSummaryTableRow(strWr, sc.Disappeared, "Disappeared");
            renderSummaryTableRow(strWr, sc.New, "New");

            strWr.AppendLine("</table>");
            strWr.AppendLine();

            return strWr;
        }

        /// <summary>
        /// The label is looked up under "Versioning.DiffExported." plus the postfix and escaped.
        /// The segment, word and character counts follow in three data cells.
        /// </summary>
        private static void renderSummaryTableRow(StringBuilder sb, CountsBundle counter, string resKeyPostfix)
        {
            sb.AppendLine("<tr>");
            sb.AppendLine("<td class='summary-category'>");

            string resKey = "Versioning.DiffExported." + resKeyPostfix;

            sb.AppendLine(EscapeEntities(RentaZoResourceManager.Instance.GetTrickyString(resKey)));
            sb.AppendLine("</td>");
            renderTDElement(sb, "summary-data", counter.Segs.ToString());
            renderTDElement(sb, "summary-data", counter.Words.ToString());
            renderTDElement(sb, "summary-data", counter.Chars.ToString());
            sb.AppendLine("</tr>");
            sb.AppendLine();
        }

        /// <summary>
        /// Heading text is looked up under the same key prefix as the category labels.
        /// </summary>
        private static void renderColumnHeading(StringBuilder sb, string resKeyPostfix)
        {
            string resKey = "Versioning.DiffExported." + resKeyPostfix;
            renderTDElement(sb , "summary-title", RentaZoResourceManager.Instance.GetTrickyString(resKey));
        }

        /// <summary>
        /// The content text is entity-escaped, but the class name is inserted as it is.
        /// </summary>
        private static void renderTDElement(StringBuilder sb, string styleClass, string contentText)
        {
            string styleClassIndicator = string.Format("<td class='{0}'>", styleClass);
            sb.AppendLine(styleClassIndicator);
            sb.AppendLine(EscapeEntities(contentText));
            sb.AppendLine("</td>");
        }
    }
}
