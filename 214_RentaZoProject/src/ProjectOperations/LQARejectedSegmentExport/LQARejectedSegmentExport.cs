/*
 * Holds the per-document data of an LQA rejected-segment export and renders it three ways: as an
 * Aspose.Cells worksheet, as an XML element, and in the compact binary form. A document record is
 * built either from constructor arguments plus AddNewRowInfo calls or by reading a ByteBuffer, and
 * its Failed flag and pass/fail criteria are set separately from the rows. SaveToExcel writes a
 * five-row info block, a styled header at row 6 and then each LQARowInfo from row 7 down, caching
 * the styles it creates by name in the instance. LqaEmptyDocInfo carries only a document's GUID,
 * header, name and target language code through the compact form.
 */
using Aspose.Cells;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace RentaZo.Project.ProjectOperations.LQARejectedSegmentExport
{
    /// <summary>
    /// Header, name, reviewer and translator are fixed at construction; rows only grow through
    /// AddNewRowInfo, and Failed is never derived from the rows, so a caller sets it to decide the
    /// pass/fail cell and the compact flag.
    /// </summary>
    public class IndividualLQADocInfo : ICompactSerializable
    {
        private string header;
        private string documentNameWithExtension;
        private string reviewer;
        private string translator;
        /// <summary>
        /// The order of this list is the order rows are written to the sheet, the XML and the
        /// buffer.
        /// </summary>
        private List<LQARowInfo> rowInfos = new List<LQARowInfo>();
        /// <summary>
        /// Styles keyed by their Name; each style getter looks here first, so within one instance
        /// CreateStyle runs at most once per style name and later SaveToExcel calls reuse the first
        /// Style objects.
        /// </summary>
        private Dictionary<string, Style> globalStyleContainer = new Dictionary<string, Style>();
        /// <summary>
        /// Public and mutable; the binary loading constructor replaces the list with a new one
        /// holding the stored names.
        /// </summary>
        public List<string> PFCriteria = new List<string>();
        
        public string DocName { get { return this.documentNameWithExtension; } }
        public string Reviewer { get { return this.reviewer; } }
        public string Translator { get { return this.translator; } }
        public string Date { get; init; }
        public IReadOnlyList<LQARowInfo> RowInfos { get { return this.rowInfos; } }
        public Guid DocGuid { get; set; }
        /// <summary>
        /// Chooses the text and fill of the pass/fail cell at row 4, column 1; it is stored as flag
        /// 1 in the compact form and as the Failed element in XML.
        /// </summary>
        public bool Failed { get; set; }
        public string LQAModelName { get; init; }
        public string TargetLanguageCode { get; set; }

        public IndividualLQADocInfo(string hdr, string docWithExt, string reviewerName, string translatorName, string dt, Guid documentGuid, string modelName, string targetLanguageCode)
        {
            this.header = hdr;
            this.documentNameWithExtension = docWithExt;
            this.reviewer = reviewerName;
            this.translator = translatorName;
            this.Date = dt;
            this.DocGuid = documentGuid;
            this.LQAModelName = modelName;
            this.TargetLanguageCode = targetLanguageCode;
        }

        public void AddNewRowInfo(LQARowInfo newRowInfo)
        {
            this.rowInfos.Add(newRowInfo);
        }

        /// <summary>
        /// Error-free means no rejected rows were added; the result does not depend on Failed.
        /// </summary>
        public bool IsDocumentErrorFree()
        {
            return RowInfos.Count() == 0;
        }

        public int GetOfRejectedSegmentCount()
        {
            return RowInfos.Count();
        }

        public string GetHeaderName()
        {
            return this.header;
        }

        public string GetDocNameForExcelExport()
        {
            return this.documentNameWithExtension;
        }

        /// <summary>
        /// Writes to fixed cells: rows 0 to 4 in columns A and B hold labels and values, row 5
        /// stays blank, row 6 holds the eight column headers and the rejected rows start at row 7.
        /// </summary>
        public void SaveToExcel(Workbook wb, Worksheet ws)
        {
            setColumnWidths(ws);
            fillInSectionInfoHeadersAndContent(ws);
            //apply styles
            Style generalInfoStyle = getGeneralInfoStyle(wb);
            applyStyleForSectionHeaders(ws, generalInfoStyle);
            Style generalInfoValuesStyle = getStyleForValuesInInfoSection(wb);
            Style passStyle = getStyleForPassLabel(wb);
            Style failStyle = getStyleForFailLabel(wb);
            applyStyleForInfoValues(ws, generalInfoValuesStyle, passStyle, failStyle);
            //fill in and apply styles for header row
            Style headerStyle;
            StyleFlag flag;
            getHeaderStyleAndStyleFlag(wb, out headerStyle, out flag);
            fillInHeaderLabels(ws);
            // ApplyStyle with the flag copies only the flagged properties (shading, font name,
            // size, bold, wrap) onto row 6 as a whole, not just the eight labelled cells.
            ws.Cells.Rows[6].ApplyStyle(headerStyle, flag);
            // Freezes the seven rows 0 to 6 so the info block and the header stay visible while
            // scrolling; A8 is the first cell below the frozen area.
            ws.FreezePanes("A8", 7, 0);
            //save LQA content
            int rowOffset = 7;
            Tuple<Style, StyleFlag> contentStyleAndFlag = getLQAContentStyleAndFlag(wb);
            foreach (LQARowInfo rowInfo in RowInfos)
            {
                rowOffset += rowInfo.saveToExcel(ws, rowOffset, contentStyleAndFlag);
            }
        }

        /// <summary>
        /// Info labels in column A use a grey Calibri 11 font; the cached style is returned if one
        /// named GeneralInfoHeaderStyle already exists.
        /// </summary>
        private Style getGeneralInfoStyle(Workbook wb)
        {
            Style generalInfoHeaderStyle = null;
            if (this.globalStyleContainer.TryGetValue("GeneralInfoHeaderStyle", out generalInfoHeaderStyle))
            {
                return generalInfoHeaderStyle;
            }
            generalInfoHeaderStyle = wb.CreateStyle();
            generalInfoHeaderStyle.Font.Name = "Calibri";
            generalInfoHeaderStyle.Font.Size = 11;
            generalInfoHeaderStyle.Font.Color = Color.FromArgb(165, 165, 165);
            generalInfoHeaderStyle.Name = "GeneralInfoHeaderStyle";
            // Dictionary.Add throws on a duplicate key, so the insertion is guarded by
            // ContainsKey.
            if (!this.globalStyleContainer.ContainsKey(generalInfoHeaderStyle.Name))
            {
                globalStyleContainer.Add(generalInfoHeaderStyle.Name, generalInfoHeaderStyle);
            }
            return generalInfoHeaderStyle;
        }

        /// <summary>
        /// Plain Calibri 11 for the values in column B, rows 0 to 3.
        /// </summary>
        private Style getStyleForValuesInInfoSection(Workbook wb)
        {
            Style generalInfoValueStyle = null;
            if (this.globalStyleContainer.TryGetValue("GeneralInfoValueStyle", out generalInfoValueStyle))
            {
                return generalInfoValueStyle;
            }
            generalInfoValueStyle = wb.CreateStyle();
            generalInfoValueStyle.Font.Name = "Calibri";
            generalInfoValueStyle.Font.Size = 11;
            generalInfoValueStyle.Name = "GeneralInfoValueStyle";
            if (!this.globalStyleContainer.ContainsKey(generalInfoValueStyle.Name))
            {
                globalStyleContainer.Add(generalInfoValueStyle.Name, generalInfoValueStyle);
            }
            return generalInfoValueStyle;
        }

        /// <summary>
        /// Solid pale green fill for the value cell of row 4 when Failed is false.
        /// </summary>
        private Style getStyleForPassLabel(Workbook wb)
        {
            Style generalPassStyle = null;
            if (this.globalStyleContainer.TryGetValue("GeneralPassStyle", out generalPassStyle))
            {
                return generalPassStyle;
            }
            generalPassStyle = wb.CreateStyle();
            generalPassStyle.Font.Name = "Calibri";
            generalPassStyle.Font.Size = 11;
            generalPassStyle.Name = "GeneralPassStyle";
            generalPassStyle.Pattern = BackgroundType.Solid;
            generalPassStyle.ForegroundColor = Color.PaleGreen;
            if (!this.globalStyleContainer.ContainsKey(generalPassStyle.Name))
            {
                globalStyleContainer.Add(generalPassStyle.Name, generalPassStyle);
            }
            return generalPassStyle;
        }

        /// <summary>
        /// Same font as the pass style but with a solid pale violet-red fill, used when Failed is
        /// true.
        /// </summary>
        private Style getStyleForFailLabel(Workbook wb)
        {
            Style generalPassStyle = null;
            if (this.globalStyleContainer.TryGetValue("GeneralFailStyle", out generalPassStyle))
            {
                return generalPassStyle;
            }
            generalPassStyle = wb.CreateStyle();
            generalPassStyle.Font.Name = "Calibri";
            generalPassStyle.Font.Size = 11;
            generalPassStyle.Name = "GeneralFailStyle";
            generalPassStyle.Pattern = BackgroundType.Solid;
            generalPassStyle.ForegroundColor = Color.PaleVioletRed;
            if (!this.globalStyleContainer.ContainsKey(generalPassStyle.Name))
            {
                globalStyleContainer.Add(generalPassStyle.Name, generalPassStyle);
            }
            return generalPassStyle;
        }

        /// <summary>
        /// Returns the header style through out parameters; a cached style is reused when present,
        /// but a new StyleFlag is built on every call.
        /// </summary>
        private void getHeaderStyleAndStyleFlag(Workbook wb, out Style headerStyle, out StyleFlag flag)
        {
            Style h = null;
            if (this.globalStyleContainer.TryGetValue("HeaderStyle", out h))
            {
                headerStyle = h;
            }
            else
            {
                headerStyle = wb.CreateStyle();
                headerStyle.ForegroundColor = Color.FromArgb(251, 85, 33);
                headerStyle.Pattern = BackgroundType.Solid;
                headerStyle.Font.Name = "Calibri";
                headerStyle.Font.Size = 11;
                headerStyle.IsTextWrapped = true;
                headerStyle.Font.IsBold = true;
                headerStyle.Name = "HeaderStyle";
                if (!this.globalStyleContainer.ContainsKey(headerStyle.Name))
                {
                    globalStyleContainer.Add(headerStyle.Name, headerStyle);
                }
            }
            // Only these properties are taken from headerStyle by ApplyStyle; the solid pattern
            // and foreground colour travel under CellShading.
            flag = new StyleFlag();
            flag.CellShading = true;
            flag.FontName = true;
            flag.FontSize = true;
            flag.FontBold = true;
            flag.WrapText = true;
        }

        /// <summary>
        /// The content style is Arial 10, wrapped and top-aligned; its flag leaves out shading and
        /// bold, so those properties are not applied with it.
        /// </summary>
        private Tuple<Style, StyleFlag> getLQAContentStyleAndFlag(Workbook wb)
        {
            Style s = null;
            if (!this.globalStyleContainer.TryGetValue("LQAContentStyle", out s))
            {
                s = wb.CreateStyle();
                s.Font.Name = "Arial";
                s.Font.Size = 10;
                s.IsTextWrapped = true;
                s.VerticalAlignment = TextAlignmentType.Top;
                s.Name = "LQAContentStyle";
                if (!this.globalStyleContainer.ContainsKey(s.Name))
                {
                    globalStyleContainer.Add(s.Name, s);
                }
            }
            StyleFlag flag = new StyleFlag();
            flag.FontName = true;
            flag.FontSize = true;
            flag.WrapText = true;
            flag.VerticalAlignment = true;
            return new Tuple<Style, StyleFlag>(s, flag);
        }

        /// <summary>
        /// SetStyle replaces the whole style of each cell, unlike the flagged ApplyStyle used for
        /// the header row.
        /// </summary>
        private void applyStyleForSectionHeaders(Worksheet ws, Style generalInfoStyle)
        {
            ws.Cells[0, 0].SetStyle(generalInfoStyle); //doc name
            ws.Cells[1, 0].SetStyle(generalInfoStyle); //reviewer
            ws.Cells[2, 0].SetStyle(generalInfoStyle); //translator
            ws.Cells[3, 0].SetStyle(generalInfoStyle); //some date
            ws.Cells[4, 0].SetStyle(generalInfoStyle); //pass/fail
        }

        private void applyStyleForInfoValues(Worksheet ws, Style generalInfoValuesStyle, Style passStyle, Style failStyle)
        {
            ws.Cells[0, 1].SetStyle(generalInfoValuesStyle);
            ws.Cells[1, 1].SetStyle(generalInfoValuesStyle);
            ws.Cells[2, 1].SetStyle(generalInfoValuesStyle);
            ws.Cells[3, 1].SetStyle(generalInfoValuesStyle);
            // Kept in step with fillInSectionInfoHeadersAndContent, which picks the Fail or Pass
            // text on the same flag.
            if (this.Failed)
            {
                ws.Cells[4, 1].SetStyle(failStyle);
            }
            else
            {
                ws.Cells[4, 1].SetStyle(passStyle);
            }
        }

        /// <summary>
        /// Pixel widths for columns A to H, matching the eight header columns filled by
        /// fillInHeaderLabels; row 6 is made 40 pixels tall so the wrapped header labels fit.
        /// </summary>
        private void setColumnWidths(Worksheet ws)
        {
            ws.Cells.SetColumnWidthPixel(0, 73);
            ws.Cells.SetColumnWidthPixel(1, 193);
            ws.Cells.SetColumnWidthPixel(2, 191);
            ws.Cells.SetColumnWidthPixel(3, 191);
            ws.Cells.SetColumnWidthPixel(4, 193);
            ws.Cells.SetColumnWidthPixel(5, 193);
            ws.Cells.SetColumnWidthPixel(6, 200);
            ws.Cells.SetColumnWidthPixel(7, 225);
            ws.Cells.SetRowHeightPixel(6, 40);
        }

        /// <summary>
        /// Labels come from the resource manager by key and the values from this instance; Date is
        /// put as the stored string, not as a date value.
        /// </summary>
        private void fillInSectionInfoHeadersAndContent(Worksheet ws)
        {
            ws.Cells[0, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelDocName"));
            ws.Cells[0, 1].PutValue(this.documentNameWithExtension);
            ws.Cells[1, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelReviewer"));
            ws.Cells[1, 1].PutValue(this.Reviewer);
            ws.Cells[2, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelTranslator"));
            ws.Cells[2, 1].PutValue(this.Translator);
            ws.Cells[3, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelDate"));
            ws.Cells[3, 1].PutValue(this.Date);
            ws.Cells[4, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelPassFail"));
            if (this.Failed)
            {
                ws.Cells[4, 1].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelFail"));
            }
            else
            {
                ws.Cells[4, 1].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelPass"));
            }
        }

        /// <summary>
        /// The column order here defines the header of row 6: row number, source, original target,
        /// revised target, corrections, comments, error types, translator comment.
        /// </summary>
        private void fillInHeaderLabels(Worksheet ws)
        {
            ws.Cells[6, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelRowNr"));
            ws.Cells[6, 1].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelSourceSegment"));
            ws.Cells[6, 2].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelOrigTargetSegment"));
            ws.Cells[6, 3].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelRevisedTargetSegment"));
            ws.Cells[6, 4].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelCorrections"));
            ws.Cells[6, 5].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelComments"));
            ws.Cells[6, 6].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelErrorTypes"));
            ws.Cells[6, 7].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelTranslatorComment"));
        }

        /// <summary>
        /// Writes one LQARejectedSegmentsDocInfo element with child elements in fixed order;
        /// DocGuid and TargetLanguageCode are stored only in the compact form, not here.
        /// </summary>
        public void Save(XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("LQARejectedSegmentsDocInfo");

            xmlWriter.WriteStartElement("Header");
            xmlWriter.WriteValue(this.header);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("DocName");
            xmlWriter.WriteValue(this.documentNameWithExtension);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Reviewer");
            xmlWriter.WriteValue(this.Reviewer);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Translator");
            xmlWriter.WriteValue(this.Translator);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Date");
            xmlWriter.WriteValue(this.Date);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ModelName");
            xmlWriter.WriteValue(this.LQAModelName);
            xmlWriter.WriteEndElement();

            // Each criterion becomes a PassFailCriterion element with a single Name child; with no
            // criteria an empty PassFailCriteria element is still written.
            xmlWriter.WriteStartElement("PassFailCriteria");
            for(int i = 0; i < this.PFCriteria.Count(); i++)
            {
                xmlWriter.WriteStartElement("PassFailCriterion");
                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteValue(this.PFCriteria[i]);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            // WriteValue with a bool writes the XML Schema form, true or false.
            xmlWriter.WriteStartElement("Failed");
            xmlWriter.WriteValue(this.Failed);
            xmlWriter.WriteEndElement();

            // Derived from the row count at save time: with zero rows this writes true, whatever
            // Failed holds.
            xmlWriter.WriteStartElement("ErrorFree");
            xmlWriter.WriteString(IsDocumentErrorFree() ? XmlConvert.ToString(true) : XmlConvert.ToString(false));
            xmlWriter.WriteEndElement();

            // Each row writes its own element inside this wrapper, in list order.
            xmlWriter.WriteStartElement("RejectedRowInfos");
            foreach (LQARowInfo rowInfo in this.RowInfos)
            {
                rowInfo.Save(xmlWriter);
            }
            xmlWriter.WriteEndElement(); //RejectedRowInfos

            xmlWriter.WriteEndElement(); //LQARejectedSegmentsDocInfo
        }

        /// <summary>
        /// The field order here must match the ByteBuffer constructor exactly: flags, header, name,
        /// reviewer, translator, date, GUID, model name, criteria count and strings, row count and
        /// rows, then the region holding the target language code.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ser = new CompactSerializationHelper(buf, true, false);
            // Flag 1 records Failed; no other flag is set.
            if (this.Failed)
            {
                ser.SetFlag(1);
            }
            ser.SaveFlags();
            buf.WriteString(this.header);
            buf.WriteString(this.documentNameWithExtension);
            buf.WriteString(this.Reviewer);
            buf.WriteString(this.Translator);
            buf.WriteString(this.Date);
            buf.WriteGUID(this.DocGuid);
            buf.WriteString(this.LQAModelName);
            // Counts are written before their items so the reader knows how many strings and rows
            // to read.
            buf.WriteCompactNumber(PFCriteria.Count);
            for (int i = 0; i < PFCriteria.Count(); i++)
            {
                buf.WriteString(this.PFCriteria[i]);
            }
            buf.WriteCompactNumber(this.RowInfos.Count());
            for (int i = 0; i < this.RowInfos.Count(); i++)
            {
                this.RowInfos[i].CompactSave(buf);
            }

            // The target language code goes inside a skip region marked by the helper; the reader
            // takes it only when GetSkipBytes reports such a region.
            ser.StartSkipBytesRegion();
            buf.WriteString(this.TargetLanguageCode);
            ser.EndSkipBytesRegion();
        }

        /// <summary>
        /// Rebuilds an instance from the compact form in the order CompactSave writes it; the style
        /// cache starts empty because it comes from a field initializer.
        /// </summary>
        public IndividualLQADocInfo(ByteBuffer buf)
        {
            CompactSerializationHelper ser = new CompactSerializationHelper(buf);
            // Failed stays false unless flag 1 was saved.
            if (ser.IsFlagSet(1))
            {
                this.Failed = true;
            }
            this.header = buf.ReadString();
            this.documentNameWithExtension = buf.ReadString();
            this.reviewer = buf.ReadString();
            this.translator = buf.ReadString();
            this.Date = buf.ReadString();
            this.DocGuid = buf.ReadGUID();
            this.LQAModelName = buf.ReadString();
            int cpCount = buf.ReadCompactNumber();
            this.PFCriteria = new List<string>();
            for (int i = 0; i < cpCount; i++)
            {
                this.PFCriteria.Add(buf.ReadString());
            }
            int numOfRowInfos = buf.ReadCompactNumber();
            this.rowInfos = new List<LQARowInfo>();
            for (int i = 0; i < numOfRowInfos; i++)
            {
                this.rowInfos.Add(new LQARowInfo(buf));
            }

            // When a skip region is present the code is read and the helper then moves to the end
            // of the region, so any further bytes in it are passed over; without one
            // TargetLanguageCode stays null.
            if (ser.GetSkipBytes())
            {
                this.TargetLanguageCode = buf.ReadString();
                ser.SkipToEndOfSkipRegion();
            }
        }
    }

    /// <summary>
    /// Unlike IndividualLQADocInfo it has no rows, criteria or Excel output, and it sets no flags.
    /// </summary>
    public class LqaEmptyDocInfo : ICompactSerializable // used to talk about LQA documents which don't have rejected segments
    {
        public LqaEmptyDocInfo(Guid documentGuid, string headerName, string documentName, string targetLanguageCode)
        {
            DocumentGuid = documentGuid;
            HeaderName = headerName;
            DocumentName = documentName;
            TargetLanguageCode = targetLanguageCode;
        }

        public Guid DocumentGuid { get; set; }
        public string HeaderName { get; init; }
        public string DocumentName { get; init; }
        public string TargetLanguageCode { get; init; }

        /// <summary>
        /// Writes the GUID, header, document name and target language code after an empty flag set,
        /// in the order the ByteBuffer constructor reads them.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ser = new CompactSerializationHelper(buf, false, false);
            ser.SaveFlags();
            buf.WriteGUID(this.DocumentGuid);
            buf.WriteString(this.HeaderName);
            buf.WriteString(this.DocumentName);
            buf.WriteString(this.TargetLanguageCode);
        }

        public LqaEmptyDocInfo(ByteBuffer buf)
        {
            CompactSerializationHelper ser = new CompactSerializationHelper(buf);
            this.DocumentGuid = buf.ReadGUID();
            this.HeaderName = buf.ReadString();
            this.DocumentName = buf.ReadString();
            this.TargetLanguageCode = buf.ReadString();
            // If a skip region follows the four fields, it is passed over unread.
            if (ser.GetSkipBytes())
            {
                ser.SkipToEndOfSkipRegion();
            }
        }
    }
}
