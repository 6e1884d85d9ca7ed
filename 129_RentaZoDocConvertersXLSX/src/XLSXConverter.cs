using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.XLSX
{
    /// <summary>
    /// The XLSX filter (in no part; 148 names it, 178's MSExcelConverter drives it, its settings are
    /// <see cref="XLSXConverterConfiguration"/>). The workbook is read with the served DocumentFormat.OpenXml package into
    /// the converted form the configuration's XML filter settings describe (sheetname and cell elements with their
    /// visibility attributes), which the XML filter imports; so the settings decide what is translated (sheet names,
    /// hidden rows, columns and sheets). The export has the XML filter write the translated converted form and puts each
    /// changed text back into its cell (into its shared string when no other cell shares it, else as an inline string, keeping
    /// the cell's style) or sheet name, correcting formulas and defined names that name a renamed sheet when the settings say
    /// so. Cells only: comments, headers and footers, charts and drawings stay as they are.
    /// </summary>
    public class XLSXConverter : CharacterBasedConverterBase
    {
        public const string ExtensionDescriptionConst = "Microsoft Excel 2007-2019 (*.xlsx, *.xlsm)";

        private const string FormFile = "xlsxform.xml";
        private const string MapFile = "xlsxmap.txt";
        private const string SkeletonFile = "xlsxskel.xlsx";

        private readonly XMLConverter xmlConverter = new XMLConverter();
        private XLSXConverterConfiguration configuration;

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override DocumentConverterConfigurationBase Configuration
        {
            get { return this.configuration; }
            set { this.configuration = value as XLSXConverterConfiguration; }
        }

        public new int MaxProgress { get { return base.MaxProgress; } set { base.MaxProgress = value; } }
        public new int ProgressN { get { return base.ProgressN; } set { base.ProgressN = value; } }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new XLSXConverterConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is XLSXConverterConfiguration;
        }

        public override bool AvailableForNewFilterConfigResourceCreation => true;

        public override string ToString()
        {
            return "XLSX Filter";
        }

        private void setUpXmlConverter()
        {
            this.xmlConverter.WorkingDirectory = this.workingDirectory;
            this.xmlConverter.WorkingFileName = this.workingFileName;
            this.xmlConverter.SetProgressListener(this.ProgressListener);
            this.xmlConverter.LanguagePair = this.languagePair;
            this.xmlConverter.CanEmitBreakingWS = this.CanEmitBreakingWS;
            this.xmlConverter.Configuration = (this.configuration ?? new XLSXConverterConfiguration()).XMLConfiguration;
            this.xmlConverter.FileType = XmlType.normal;
        }

        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            string formPath = Path.Combine(this.workingDirectory, FormFile);
            var map = new StringBuilder();
            try
            {
                using (var doc = SpreadsheetDocument.Open(filePath, false))
                using (var writer = new XmlTextWriter(formPath, new UTF8Encoding(false)))
                {
                    writeConvertedForm(doc, writer, map);
                }
            }
            catch (Exception e) when (e is OpenXmlPackageException || e is FileFormatException || e is InvalidDataException || e is XmlException)
            {
                throw new Exception(RentaZoResourceManager.Instance.GetString("OpenXmlFramework.CouldNotExtractFile"), e);
            }
            File.WriteAllText(Path.Combine(this.workingDirectory, MapFile), map.ToString());
            File.Copy(filePath, Path.Combine(this.workingDirectory, SkeletonFile), true);

            this.setUpXmlConverter();
            this.xmlConverter.CreatePreview = this.createPreview;
            this.xmlConverter.OpenDocument(formPath, importTask);
            this.MaxProgress = this.xmlConverter.MaxProgress;
        }

        /// <summary>
        /// The converted form: a sheetname element a sheet and a cell element a text cell (shared or inline string),
        /// with the visibility attributes the configuration's XML settings test; a map line per element says where its
        /// text goes back to.
        /// </summary>
        private static void writeConvertedForm(SpreadsheetDocument doc, XmlTextWriter writer, StringBuilder map)
        {
            WorkbookPart workbookPart = doc.WorkbookPart ?? throw new InvalidDataException("The package has no workbook.");
            var sharedStrings = workbookPart.SharedStringTablePart?.SharedStringTable?.Elements<SharedStringItem>().Select(itemText).ToList()
                ?? new List<string>();

            writer.WriteStartElement("xlsx");
            int sheetIndex = 0;
            foreach (Sheet sheet in workbookPart.Workbook.Sheets.Elements<Sheet>())
            {
                bool sheetVisible = sheet.State == null || sheet.State.Value == SheetStateValues.Visible;
                writer.WriteStartElement("sheetname");
                writer.WriteAttributeString("visible", sheetVisible ? "True" : "False");
                writer.WriteString(sheet.Name?.Value ?? "");
                writer.WriteEndElement();
                map.Append("S\t").Append(sheetIndex).Append('\n');

                if (workbookPart.GetPartById(sheet.Id.Value) is WorksheetPart worksheetPart)
                {
                    var hiddenColumns = new List<Column>(worksheetPart.Worksheet.Elements<Columns>().SelectMany(c => c.Elements<Column>())
                        .Where(c => c.Hidden != null && c.Hidden.Value));
                    foreach (Row row in worksheetPart.Worksheet.Descendants<Row>())
                    {
                        bool rowVisible = row.Hidden == null || !row.Hidden.Value;
                        foreach (Cell cell in row.Elements<Cell>())
                        {
                            string text = cellText(cell, sharedStrings);
                            if (string.IsNullOrWhiteSpace(text) || cell.CellReference == null)
                            {
                                continue;
                            }
                            uint column = columnNumber(cell.CellReference.Value);
                            bool colVisible = !hiddenColumns.Any(c => c.Min <= column && column <= c.Max);
                            writer.WriteStartElement("cell");
                            writer.WriteAttributeString("rowVisible", rowVisible ? "true" : "false");
                            writer.WriteAttributeString("colVisible", colVisible ? "true" : "false");
                            writer.WriteAttributeString("worksheetVisible", sheetVisible ? "true" : "false");
                            // A text cell is no formula's result: the settings take the empty formula id as such.
                            writer.WriteAttributeString("formulaGuid", Guid.Empty.ToString());
                            writer.WriteString(text);
                            writer.WriteEndElement();
                            map.Append("C\t").Append(sheetIndex).Append('\t').Append(cell.CellReference.Value).Append('\n');
                        }
                    }
                }
                sheetIndex++;
            }
            writer.WriteEndElement();
        }

        /// <summary>A shared or inline string item's text (its runs joined; phonetic runs left out).</summary>
        private static string itemText(OpenXmlElement item)
        {
            if (item == null)
            {
                return null;
            }
            var text = new StringBuilder();
            foreach (Text t in item.Descendants<Text>())
            {
                if (!(t.Parent is PhoneticRun))
                {
                    text.Append(t.Text);
                }
            }
            return text.ToString();
        }

        /// <summary>The text of a cell that holds a string (shared or inline); null for numbers, formulas and the rest.</summary>
        private static string cellText(Cell cell, List<string> sharedStrings)
        {
            if (cell.DataType == null || cell.CellFormula != null)
            {
                return null;
            }
            if (cell.DataType.Value == CellValues.SharedString)
            {
                return int.TryParse(cell.CellValue?.Text, out int index) && index >= 0 && index < sharedStrings.Count ? sharedStrings[index] : null;
            }
            if (cell.DataType.Value == CellValues.InlineString)
            {
                return itemText(cell.InlineString);
            }
            return null;
        }

        private static uint columnNumber(string cellReference)
        {
            uint n = 0;
            foreach (char ch in cellReference.TakeWhile(char.IsLetter))
            {
                n = n * 26 + (uint)(char.ToUpperInvariant(ch) - 'A' + 1);
            }
            return n;
        }

        public override char GetNextChar()
        {
            this.ProgressN = this.xmlConverter.ProgressN;
            return this.xmlConverter.GetNextChar();
        }

        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            return this.xmlConverter.FillTag(tagToBeFilled);
        }

        public override void ImportFinished()
        {
            this.xmlConverter.ImportFinished();
            this.previewCreationFailed = this.xmlConverter.PreviewCreationFailed;
        }

        /// <summary>The XML filter's segment part, by its id (178's MSExcelConverter calls it).</summary>
        public SegmentPartInfo ReplaceSegmentPart(string segmentPartStringID, int length, int offset)
        {
            return this.xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
        }

        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            return this.ReplaceSegmentPart(segmentPartStringID, length, offset);
        }

        public override void Cancel()
        {
            base.Cancel();
            this.xmlConverter.Cancel();
            this.CleanupAfterException();
        }

        public override void CleanupAfterException()
        {
            this.xmlConverter.CleanupAfterException();
        }

        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
        {
            string translatedForm = Path.Combine(this.workingDirectory, "xlsxform.translated.xml");
            this.setUpXmlConverter();
            this.xmlConverter.ExportDocument(segmentedText, status, translatedForm, docExportInfo, rows);

            var texts = new XmlDocument();
            texts.Load(translatedForm);
            var elements = texts.DocumentElement.ChildNodes.OfType<XmlElement>().ToList();
            var map = File.ReadAllLines(Path.Combine(this.workingDirectory, MapFile)).Where(l => l.Length > 0).ToList();
            if (map.Count != elements.Count)
            {
                throw new InvalidDataException("The document's skeleton does not match its workbook.");
            }

            File.Copy(Path.Combine(this.workingDirectory, SkeletonFile), targetPath, true);
            using (var doc = SpreadsheetDocument.Open(targetPath, true))
            {
                WorkbookPart workbookPart = doc.WorkbookPart;
                var sheets = workbookPart.Workbook.Sheets.Elements<Sheet>().ToList();
                var sharedStrings = workbookPart.SharedStringTablePart?.SharedStringTable?.Elements<SharedStringItem>().Select(itemText).ToList()
                    ?? new List<string>();
                var renamed = new List<KeyValuePair<string, string>>();
                // How many cells use each shared string, counted once: a string that one cell uses takes that cell's
                // translation in the table, where readers of the exported workbook look for it (214's image localization
                // pack reads the table's first item).
                var table = workbookPart.SharedStringTablePart?.SharedStringTable;
                var sharedStringUses = workbookPart.WorksheetParts.SelectMany(p => p.Worksheet.Descendants<Cell>())
                    .Where(c => c.DataType?.Value == CellValues.SharedString && c.CellValue != null)
                    .GroupBy(c => c.CellValue.Text).ToDictionary(g => g.Key, g => g.Count());

                for (int i = 0; i < map.Count; i++)
                {
                    string[] entry = map[i].Split('\t');
                    string text = elements[i].InnerText;
                    Sheet sheet = sheets[int.Parse(entry[1])];
                    if (entry[0] == "S")
                    {
                        if (text.Length > 0 && text != sheet.Name.Value)
                        {
                            renamed.Add(new KeyValuePair<string, string>(sheet.Name.Value, text));
                            sheet.Name = text;
                        }
                        continue;
                    }

                    var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id.Value);
                    Cell cell = worksheetPart.Worksheet.Descendants<Cell>().FirstOrDefault(c => c.CellReference?.Value == entry[2]);
                    if (cell == null || text == cellText(cell, sharedStrings))
                    {
                        continue;
                    }
                    bool shared = cell.DataType?.Value == CellValues.SharedString;
                    if (table != null && shared && sharedStringUses[cell.CellValue.Text] == 1)
                    {
                        SharedStringItem item = table.Elements<SharedStringItem>().ElementAt(int.Parse(cell.CellValue.Text));
                        item.RemoveAllChildren();
                        item.AppendChild(new Text(text) { Space = SpaceProcessingModeValues.Preserve });
                        continue;
                    }
                    // The cell leaves its shared string, which the other cells still use.
                    if (shared)
                        sharedStringUses[cell.CellValue.Text]--;
                    cell.CellValue = null;
                    cell.DataType = CellValues.InlineString;
                    cell.InlineString = new InlineString(new Text(text) { Space = SpaceProcessingModeValues.Preserve });
                }

                if (renamed.Count > 0 && (this.configuration ?? new XLSXConverterConfiguration()).CorrectSheetNameReferences)
                {
                    correctSheetReferences(workbookPart, renamed);
                }
                foreach (var part in workbookPart.WorksheetParts)
                {
                    part.Worksheet.Save();
                }
                workbookPart.SharedStringTablePart?.SharedStringTable?.Save();
                workbookPart.Workbook.Save();
            }
        }

        /// <summary>
        /// Formulas and defined names that name a renamed sheet ('Old name'!A1 or Old!A1) name it by its new name.
        /// </summary>
        private static void correctSheetReferences(WorkbookPart workbookPart, List<KeyValuePair<string, string>> renamed)
        {
            string correct(string formula)
            {
                foreach (var pair in renamed)
                {
                    string newRef = Regex.IsMatch(pair.Value, @"^[A-Za-z_][A-Za-z0-9_.]*$") ? pair.Value + "!" : "'" + pair.Value.Replace("'", "''") + "'!";
                    formula = formula.Replace("'" + pair.Key.Replace("'", "''") + "'!", newRef);
                    formula = Regex.Replace(formula, @"(?<![A-Za-z0-9_.'])" + Regex.Escape(pair.Key) + "!", newRef.Replace("$", "$$"));
                }
                return formula;
            }

            foreach (var part in workbookPart.WorksheetParts)
            {
                foreach (CellFormula f in part.Worksheet.Descendants<CellFormula>())
                {
                    f.Text = correct(f.Text);
                }
            }
            foreach (DefinedName name in workbookPart.Workbook.Descendants<DefinedName>())
            {
                name.Text = correct(name.Text);
            }
        }
    }
}
