/*
 * Builds, for a window of preview rows, the HTML of each structural part of a document, keyed by
 * an integer label. The label starts at a row's FirstStructuralTagLabel and rises by one at each
 * structural tag in its text. The static factory widens the requested row range, sorts rows per
 * source document and builds one table per document guid. Each table renders its rows through
 * addRowAsHTML and keeps only labels between the first and last label of the requested rows,
 * concatenating HTML that several rows give to one label. GetReplacingHTMLForSegment reuses the
 * same rendering but collects per-part snippets instead of filling the label table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils.WebTools;

namespace RentaZo.CoreStructures
{
    public class LabReplacementTable
    {
        public IEnumerable<int> LabelList
            {
                get
                {
                    return labRepTable.Keys;
                }
            }

        /// <summary>
        /// Unknown labels yield an empty string instead of throwing.
        /// </summary>
        public string GetReplacingHTMLForLabel(int lab)
        {
            if (!labRepTable.ContainsKey(lab))
            {
                return "";
            }
            return labRepTable[lab];
        }

        private Dictionary<int, string> labRepTable = new Dictionary<int,string>();
        /// <summary>
        /// -1 means no label found; the constructor fills both from the requested rows, and
        /// appendStringToKey drops labels outside this range.
        /// </summary>
        private int firstLabToProcess = -1;
        private int lastLabToProcess = -1;
        /// <summary>
        /// Opening of each part's wrapper; finishSegmentPart also uses its length as the search
        /// start for the inner span.
        /// </summary>
        const string SegIdxSPANHEAD = "<span data-sIdx=\"";
        /// <summary>
        /// Null while the constructor fills labRepTable; once GetReplacingHTMLForSegment sets it,
        /// it is never reset, and appendStringToKey adds nothing more to the table.
        /// </summary>
        private List<string> segHTMLSnippets;

        private ITagPreviewInformationProvider myITagPreviewInformationProvider;

        /// <summary>
        /// Appends rather than replaces, because a label can collect HTML from more than one row;
        /// label 7 holding A and then receiving B becomes AB.
        /// </summary>
        private void appendStringToKey (int curLab, string htmlValue)
            {
                if (segHTMLSnippets != null || curLab < firstLabToProcess || curLab > lastLabToProcess)
                {
                    return;
                }
                if (labRepTable.ContainsKey(curLab))
                {
                    string buff = labRepTable[curLab];
                    labRepTable.Remove(curLab);
                    labRepTable.Add(curLab, buff + htmlValue);
                }
                else
                {
                    labRepTable.Add(curLab, htmlValue);
                }
            }
        /// <summary>
        /// Returns one snippet per structural part of the row, padded with empty entries up to
        /// LastStructuralTagLabel. Each snippet starts at the inner span and lacks the outer
        /// data-sIdx wrapper and its closing tag.
        /// </summary>
        public List<string> GetReplacingHTMLForSegment(TranslationRowForPreview preRow)
        {
            segHTMLSnippets = new List<String>();
            addRowAsHTML(preRow);

            return segHTMLSnippets;
        }

        #region Document Structure Preview Support

        /// <summary>
        /// len 0 stands for document.RowCount; Single() expects exactly one table, which the
        /// one-path case always yields.
        /// </summary>
        public static LabReplacementTable GetLabReplacementTableForSimpleDocument(IPreviewDataProvider document, int fromIdx = 0, int len = 0)
        {
            if (len == 0)
            {
                len = document.RowCount;
            }
            
            return GetLabReplacementTables(document, fromIdx, len).Values.Single();
        }

        /// <summary>
        /// Example: a one-path document with 100 rows, fromIdx 10 and len 5. The backward loop
        /// stops at row 0 (myFromIdx 0, myLen 15) and the forward loop adds 32 rows (myLen 47). The
        /// table gets rows 0 to 46 with offset 10 and length 5.
        /// </summary>
        public static Dictionary<Guid, LabReplacementTable> GetLabReplacementTables(IPreviewDataProvider document, int fromIdx, int len)
        {
            Dictionary<Guid, LabReplacementTable> ret = new Dictionary<Guid,LabReplacementTable>();
            // With more than one path the window may cross documents, so rows are grouped by
            // SrcDocumentGuid.
            bool isSimpleDocument = document.PreviewPaths.Keys.Count == 1;

            Guid firstDocGuid = Guid.Empty;
            Guid lastDocGuid = Guid.Empty;
            if (!isSimpleDocument)
            {
                firstDocGuid = document.GetRowForPreview(fromIdx).SrcDocumentGuid;
                lastDocGuid = document.GetRowForPreview(fromIdx + len - 1).SrcDocumentGuid;
            }

            // Up to 32 extra rows on each side let the constructor pull in neighbouring rows that
            // share the boundary labels; in multi-document mode widening stops at a row of another
            // document.
            int epsilon = 32;

            int myFromIdx = fromIdx;
            int myLen = len;
            for (int i = 0; i < epsilon; i++)
            {
                if (myFromIdx == 0 || 
                    (!isSimpleDocument && document.GetRowForPreview(myFromIdx - 1).SrcDocumentGuid != firstDocGuid))
                {
                    break;
                }
                myFromIdx--;
                myLen++;
            }

            for (int i = 0; i < epsilon; i++)
            {
                if (myFromIdx + myLen >= document.RowCount ||
                    (!isSimpleDocument && document.GetRowForPreview(myFromIdx + myLen).SrcDocumentGuid != lastDocGuid))
                {
                    break;
                }
                myLen++;
            }

            if (isSimpleDocument)
            {
                List<TranslationRowForPreview> docRows = new List<TranslationRowForPreview>();
                for(int i = myFromIdx; i < (myFromIdx + myLen); i++)
                {
                    // Rows are ordered by their index in the source document, not by display
                    // index.
                    AddRowInOriginalIdxOrder(docRows, document.GetRowForPreview(i));
                }
                Guid simpleGuid = document.PreviewPaths.Keys.Single();
                ret.Add(simpleGuid, new LabReplacementTable(document.ITagPreviewInformationProviders[simpleGuid],
                    docRows, fromIdx - myFromIdx, len));
            }
            else
            {
                Dictionary<Guid, List<TranslationRowForPreview>> rows = new Dictionary<Guid, List<TranslationRowForPreview>>();
                for (int i = myFromIdx; i < (myFromIdx + myLen); i++)
                {
                    TranslationRowForPreview pr = document.GetRowForPreview(i);
                    Guid g = pr.SrcDocumentGuid;
                    if (!rows.ContainsKey(g))
                    {
                        rows.Add(g, new List<TranslationRowForPreview>());
                    }
                    AddRowInOriginalIdxOrder(rows[g], pr);
                }

                foreach (Guid docGuid in rows.Keys)
                {
                    // Each per-document table covers all rows collected for that document.
                    ret.Add(docGuid, new LabReplacementTable(document.ITagPreviewInformationProviders[docGuid],
                        rows[docGuid], 0, rows[docGuid].Count));
                }
            }

            return ret;
        }

        /// <summary>
        /// Insertion sort on SrcDocumentSegmentIdx with a fast append at the end; a row equal to an
        /// existing index goes before it, e.g. [2,5,9] plus 5 gives [2,5new,5,9].
        /// </summary>
        private static void AddRowInOriginalIdxOrder(List<TranslationRowForPreview> docRows, TranslationRowForPreview newRow)
        {
            if (docRows.Count == 0)
            {
                docRows.Add(newRow);
            }
            else
            {
                int lastIdx = docRows.Last().SrcDocumentSegmentIdx;

                if (lastIdx < newRow.SrcDocumentSegmentIdx)
                {
                    docRows.Add(newRow);
                    return;
                }

                int i = 0;
                for(; i < docRows.Count(); i++)
                {
                    if (docRows[i].SrcDocumentSegmentIdx >= newRow.SrcDocumentSegmentIdx)
                    {
                        break;
                    }
                }

                docRows.Insert(i, newRow);
            }
        }

        #endregion

        #region Simple Document Preview Support

        /// <summary>
        /// fromIdx and len pick the requested rows, whose first and last known labels bound what is
        /// kept. If neither label is found, the whole list is tried once before returning with an
        /// empty table.
        /// </summary>
        private LabReplacementTable(ITagPreviewInformationProvider iTagProvider, List<TranslationRowForPreview> rows, int fromIdx, int len)
        {
            myITagPreviewInformationProvider = iTagProvider;
            bool decreased = false;

            do
            {
                if (rows.Count == 0)
                {
                    break;
                }

                int i = fromIdx;
                // The first label is sought forward to the end of rows; the last label is sought
                // backward only within the requested range.
                while (firstLabToProcess == -1 && i < rows.Count)
                {
                    firstLabToProcess = rows[i++].FirstStructuralTagLabel;
                }

                i = fromIdx + len - 1;
                while (lastLabToProcess == -1 && i >= fromIdx)
                {
                    lastLabToProcess = rows[i--].LastStructuralTagLabel;
                }

                decreased = firstLabToProcess == -1 && lastLabToProcess == -1;
                if(decreased)
                {
                    if(fromIdx == 0 && len == rows.Count)
                    {
                        return;
                    }
                    fromIdx = 0;
                    len = rows.Count;
                }
            }
            while(decreased);
            
            // Widens to earlier rows whose last label reaches firstLabToProcess and later rows
            // whose first label is at most lastLabToProcess, so labels spanning rows get all their
            // HTML.
            int myFromIdx = fromIdx;

            for (; myFromIdx > 0; myFromIdx--)
            {
                if (rows[myFromIdx - 1].LastStructuralTagLabel < firstLabToProcess)
                {
                    break;
                }
            }

            int myToIdx = fromIdx + len - 1;
            for (; myToIdx < rows.Count - 1; myToIdx++)
            {
                if (rows[myToIdx + 1].FirstStructuralTagLabel > lastLabToProcess)
                {
                    break;
                }
            }

            for (int i = myFromIdx; i <= myToIdx; i++)
            {
                addRowAsHTML(rows[i]);
            }
        }

        /// <summary>
        /// Uses the target text unless it is missing or empty, otherwise the source. Plain
        /// characters gather in lastPlainText and are flushed, HTML-escaped, whenever formatting
        /// changes, before an inline tag and at each part's end. A structural tag closes the
        /// current part under curLab and starts a new wrapper for the next label.
        /// </summary>
        private void addRowAsHTML(TranslationRowForPreview row)
        {
            Segment segToProcess = row.Target;
            if (segToProcess == null || segToProcess.IsEmptyText) segToProcess = row.Source;

            StringBuilder tempBuilder = new StringBuilder();
            StringBuilder lastPlainText = new StringBuilder();
            byte lastFormatting = 0;

            int curLab = row.FirstStructuralTagLabel;

            // Every part opens with the same two spans carrying the segment index and document
            // guid.
            string reInitString = SegIdxSPANHEAD + row.SegmentIdx + "\" data-docGuid=\"" + row.SrcDocumentGuid + "\"><span>";

            tempBuilder.Append(reInitString);
            lastPlainText.Append(row.StartingWhitespaces.ToString());

            for (int i = 0; i < segToProcess.Text.Length; i++)
            {
                FormattedChar fc = segToProcess.Text[i];
                if (fc.IsStructuralTag)
                {
                    lastFormatting = finishSegmentPart(tempBuilder, lastPlainText, lastFormatting, curLab);
                    tempBuilder.Length = 0;
                    curLab++;
                    tempBuilder.Append(reInitString);
                    continue;
                }

                if (!fc.IsInlineTag)
                {
                    // Flushing before the tag switch keeps the gathered text in its old
                    // formatting.
                    if (fc.Flags != lastFormatting)
                    {
                        addCummulatedPlainText(tempBuilder, lastPlainText);
                    }
                    addFormattingIfNeeded(tempBuilder, fc.Flags, ref lastFormatting);

                    lastPlainText.Append(fc.CharValue);
                    continue;
                }

                //what we have here: a DocumentPartTag (inline tag) needing HTML preview snippet generation
                addCummulatedPlainText(tempBuilder, lastPlainText);
                // Open formatting tags close before the tag's snippet; the next plain character
                // reopens them.
                addFormattingIfNeeded(tempBuilder, 0, ref lastFormatting); //formatting off

                string replacement = myITagPreviewInformationProvider.GetHtmlReplacementForTag(segToProcess.GetInlineTagAtPos(i), segToProcess);

                tempBuilder.Append(replacement);

                addFormattingIfNeeded(tempBuilder, 0, ref lastFormatting);
            }

            lastPlainText.Append(row.EndingWhitespaces.ToString());
            finishSegmentPart(tempBuilder, lastPlainText, lastFormatting, curLab);

            // Pads labels the text did not reach: labels 5 to 7 with one structural tag give parts
            // 5 and 6 plus an empty entry for 7.
            while (curLab < row.LastStructuralTagLabel)
            {
                curLab++;
                appendStringToKey(curLab, "");
                if (segHTMLSnippets != null)
                    segHTMLSnippets.Add("");
            }
        }

        /// <summary>
        /// Clears the buffer, so each character is emitted once.
        /// </summary>
        static void addCummulatedPlainText(StringBuilder sb, StringBuilder plainTextBuilder)
        {
            sb.Append(HTMLEncodingHelper.EscapeHtmlAndPreserveSpaces(plainTextBuilder.ToString()));
            plainTextBuilder.Length = 0;
        }

        /// <summary>
        /// Balances spans by counting "&lt;span" against "&lt;/span" and appending the difference;
        /// the two wrapper spans plus one unclosed snippet span give three closing tags. Returns
        /// the formatting state, which is 0 after the switch-off.
        /// </summary>
        byte finishSegmentPart(StringBuilder sb, StringBuilder plainTextBuilder, byte lastFormatting, int curLab)
        {
            addCummulatedPlainText(sb, plainTextBuilder);
            addFormattingIfNeeded(sb, 0, ref lastFormatting); //formatting OFF

            string buff = sb.ToString();
            int shouldBeClosed = 0;
            for (int pos = buff.IndexOf("<span"); pos > -1; pos = buff.IndexOf("<span", pos + 1)) shouldBeClosed++;
            for (int pos = buff.IndexOf("</span"); pos > -1; pos = buff.IndexOf("</span", pos + 1)) shouldBeClosed--;
            for (int i = 0; i < shouldBeClosed; i++)
            {
                sb.Append(@"</span>");
            }

            buff = sb.ToString();

            appendStringToKey(curLab, buff);

            if (segHTMLSnippets != null)
            {
                // Keeps the part from the inner <span> on and drops the last seven characters, the
                // outer </span>.
                int closeTagIdx = buff.IndexOf("<span>", SegIdxSPANHEAD.Length);
                buff = buff.Substring(closeTagIdx, buff.Length - closeTagIdx - 7);// cut the closing </span> of the outer span
                segHTMLSnippets.Add(buff);
            }
            return lastFormatting;
        }

        /// <summary>
        /// Opens or closes B, I, U, SUP and SUB in that fixed order for each flag whose bit
        /// differs, updating lastFormat one bit at a time. 0xFF - flag is the mask that clears just
        /// that flag, since subtraction binds tighter than &amp;.
        /// </summary>
        static void addFormattingIfNeeded(StringBuilder sb, byte newFormat, ref byte lastFormat)
        {
            if (newFormat == lastFormat)
            {
                return;
            }

            if ((newFormat & (byte)FormattedChar.EnumFlags.Bold) != (lastFormat & (byte)FormattedChar.EnumFlags.Bold))
            {
                if ((newFormat & (byte)FormattedChar.EnumFlags.Bold) > 0)
                {
                    sb.Append("<B>");
                    lastFormat = (byte)(lastFormat | (byte)FormattedChar.EnumFlags.Bold);
                }
                else
                {
                    sb.Append("</B>");
                    lastFormat = (byte)(lastFormat & 0xFF - (byte)FormattedChar.EnumFlags.Bold);
                }
            }

            if ((newFormat & (byte)FormattedChar.EnumFlags.Italics) != (lastFormat & (byte)FormattedChar.EnumFlags.Italics))
            {
                if ((newFormat & (byte)FormattedChar.EnumFlags.Italics) > 0)
                {
                    sb.Append("<I>");
                    lastFormat = (byte)(lastFormat | (byte)FormattedChar.EnumFlags.Italics);
                }
                else
                {
                    sb.Append("</I>");
                    lastFormat = (byte)(lastFormat & 0xFF - (byte)FormattedChar.EnumFlags.Italics);
                }
            }

            if ((newFormat & (byte)FormattedChar.EnumFlags.Underline) != (lastFormat & (byte)FormattedChar.EnumFlags.Underline))
            {
                if ((newFormat & (byte)FormattedChar.EnumFlags.Underline) > 0)
                {
                    sb.Append("<U>");
                    lastFormat = (byte)(lastFormat | (byte)FormattedChar.EnumFlags.Underline);
                }
                else
                {
                    sb.Append("</U>");
                    lastFormat = (byte)(lastFormat & 0xFF - (byte)FormattedChar.EnumFlags.Underline);
                }
            }

            if ((newFormat & (byte)FormattedChar.EnumFlags.SupScript) != (lastFormat & (byte)FormattedChar.EnumFlags.SupScript))
            {
                if ((newFormat & (byte)FormattedChar.EnumFlags.SupScript) > 0)
                {
                    sb.Append(@"<SUP>");
                    lastFormat = (byte)(lastFormat | (byte)FormattedChar.EnumFlags.SupScript);
                }
                else
                {
                    sb.Append(@"</SUP>");
                    lastFormat = (byte)(lastFormat & 0xFF - (byte)FormattedChar.EnumFlags.SupScript);
                }
            }

            if ((newFormat & (byte)FormattedChar.EnumFlags.SubScript) != (lastFormat & (byte)FormattedChar.EnumFlags.SubScript))
            {
                if ((newFormat & (byte)FormattedChar.EnumFlags.SubScript) > 0)
                {
                    sb.Append(@"<SUB>");
                    lastFormat = (byte)(lastFormat | (byte)FormattedChar.EnumFlags.SubScript);
                }
                else
                {
                    sb.Append(@"</SUB>");
                    lastFormat = (byte)(lastFormat & 0xFF - (byte)FormattedChar.EnumFlags.SubScript);
                }
            }
        }
        #endregion
    }
}
