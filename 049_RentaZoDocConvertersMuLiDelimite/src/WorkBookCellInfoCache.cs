/*
 * Keeps an in-memory table of every cell of a workbook and answers per-sheet lookups by handing
 * them to one WorksheetCellInfoCache per sheet name. Cell records come either from files in a
 * storage directory, through the loading constructor, or from callers through AddSheetCells.
 * Workbook-wide passes then set each cell's IgnoreReason from background colors, cell types and
 * merged ranges. They do this through the column mapping that SheetIndex picks for the cell's
 * sheet. Save writes the result back as three row-aligned CSV files plus a formatting catalog and
 * extra cell data, in the layout that loadInfoList reads.
 */
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.Common.Resources;
using ExcelPreprocessor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiDelimited
{

    public class WorkBookCellInfoCache
    {
        #region private object

        /// <summary>
        /// Both names are internal and also name the files that Save writes and loadInfoList reads,
        /// so renaming one breaks reading files written earlier.
        /// </summary>
        internal const string ImportInfoCsv = "mmq-importinfo.csv";
        internal const string CellFormattingXml = "mmq-cellformatting.xml";
        /// <summary>
        /// These two files are written and read only with the import-info CSV, and their data rows
        /// follow its rows one for one.
        /// </summary>
        private const string BackgroundColorsCsv = "mmq-backgroundcolors.csv";
        private const string ConditionRelevantValuesCsv = "mmq-conditionrelevantvalues.csv";

        /// <summary>
        /// Caps the detailed messages per mismatch kind: after the general header line, at most
        /// this many cell messages are kept, and later ones are only counted.
        /// </summary>
        private const int TypeMismatchWarningLimit = 10;

        private MuLiDelimitedConfig filterConfiguration;
        private readonly IFileSystem fileSystem;

        //
        // fields
        //
        /// <summary>List of CellInfo objects for each of the xml's cell.</summary>
        private List<CellInfo> workBookCells = new List<CellInfo>();

        /// <summary>List of SheetInfo objects: the name of each sheet 
        /// and whether it is hidden.</summary>
        private List<SheetInfo> sheetData = new List<SheetInfo>();

        /// <summary>
        /// Holds the run-formatting catalog that is loaded from and saved to the CellFormattingXml
        /// file.
        /// </summary>
        private StructureCatalog rprCatalog = new StructureCatalog("rpr");

        /// <summary>
        /// Replaced on load by the stored data and on save by a fresh object built from the current
        /// cells.
        /// </summary>
        private ExtraCellData extraCellData = new ExtraCellData();

        //
        // Own caches of worksheets.
        //
        private Dictionary<string, WorksheetCellInfoCache> sheetCaches = new Dictionary<string, WorksheetCellInfoCache>();
        #endregion private object



        /// <summary>
        /// Returns the live list, not a copy; cells added to it directly are not put into any
        /// per-sheet cache.
        /// </summary>
        public List<CellInfo> WorkBookCells
        {
            get { return workBookCells; }
        }

        internal List<SheetInfo> SheetData => sheetData;

        internal StructureCatalog RprCatalog => rprCatalog;

        internal ExtraCellData ExtraCellData => extraCellData;

        #region Constructors


        /// <summary>
        /// When loadAdditionalFiles is false and no sheet list is passed, sheetData stays empty, no
        /// sheet cache is built, and any loaded cell makes the count check below throw.
        /// </summary>
        public WorkBookCellInfoCache(string storageDir, MuLiDelimitedConfig config, Encoding encoding, bool loadAdditionalFiles, List<SheetInfo> sheetDataFromExcelPackage = null) : this(config)
        {
            // Sheet names must be known before loadInfoList runs, because loadInfoList finds each
            // cell's SheetIndex by searching sheetData.
            if (loadAdditionalFiles)
            {
                sheetData = loadSheetNames(storageDir, encoding);
            }
            else if (sheetDataFromExcelPackage != null)
            {
                sheetData = sheetDataFromExcelPackage;
            }
            workBookCells.AddRange(loadInfoList(storageDir, encoding, loadAdditionalFiles));



            // Counts the cells handed to sheet caches so that cells with no cache can be detected
            // afterwards.
            int counter = 0;

            foreach (var item in sheetData)
            {
                // Hidden sheets are left out when hidden-sheet import is off, so their names are
                // never keys in sheetCaches.
                if (item.IsHidden && !config.ExcelConfig.ImportHiddenSheets)
                {
                    continue;
                }

                string sheetName = item.Name;
                List<CellInfo> currentSheetCells = workBookCells.Where(x => x.SheetName == sheetName).ToList();
                sheetCaches.Add(sheetName, new WorksheetCellInfoCache(sheetName, currentSheetCells));
                counter += currentSheetCells.Count;
            }
            // This fails when a cell's sheet is skipped as hidden or is absent from sheetData,
            // because such cells are counted in workBookCells but in no cache.
            if (counter != workBookCells.Count)
            {
                throw new Exception("Some cells are not cached correctly.");
            }
        }

        /// <summary>
        /// Sets up an empty cache with no sheets; sheets can then be added with AddSheetCells.
        /// </summary>
        public WorkBookCellInfoCache(MuLiDelimitedConfig config)
        {
            fileSystem = DocConverterFileSystem.Default;
            filterConfiguration = config;
        }

        /// <summary>
        /// The aggregate XML file takes precedence; the comma-separated sheet-name file is read
        /// only when that XML file does not exist.
        /// </summary>
        private List<SheetInfo> loadSheetNames(string storageDir, Encoding encoding)
        {
            var aggregateImportInfo = Path.Combine(storageDir, "aggregate-importinfo.xml");
            if(fileSystem.File.Exists(aggregateImportInfo))
            {
                return loadAggregateImportInfo(storageDir, aggregateImportInfo);
            }
            var sheetCollection = new List<SheetInfo>();
            var importer = new CsvImport();
            Encoding encodingOfImportFile;
            // Each row holds a sheet name and an optional hidden flag, for example "Sales",true;
            // empty rows are skipped.
            var sheetInfoRows = importer.ReadRowsFromFile(Path.Combine(storageDir, "mmq-sheetnames.txt"), ',', encoding, out encodingOfImportFile);
            foreach (var row in sheetInfoRows)
            {
                if (row.Length == 1)
                {
                    sheetCollection.Add(new SheetInfo(CsvImport.HandleQuotes(row[0], false), false));
                }
                else if (row.Length == 2)
                {
                    // bool.Parse throws on any flag text other than true or false in any letter
                    // case.
                    sheetCollection.Add(new SheetInfo(CsvImport.HandleQuotes(row[0], false), bool.Parse(row[1])));
                }
                else if (row.Length != 0)
                {
                    // A row with three or more fields stops loading with an exception rather than
                    // being guessed at.
                    throw new Exception("Unexpected number of fields in sheetdata file");
                }
            }
            return sheetCollection;
        }

        /// <summary>
        /// Reads the XML stream forward until it ends; if there are several SheetPathConversions
        /// elements the last one wins, and if there is none an empty list is returned.
        /// </summary>
        private List<SheetInfo> loadAggregateImportInfo(string storageDir, string aggregateImportInfoPath)
        {
            var sheetPathConversions = new List<SheetInfo>();
            using (var stream = fileSystem.File.OpenRead(aggregateImportInfoPath))
            {
                using (var xmlReader = XmlReader.Create(stream))
                {
                    while(xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (xmlReader.Name == "SheetPathConversions")
                                {
                                    sheetPathConversions = SheetInfo.LoadSheetPathConversions(xmlReader);
                                    break;
                                }
                                break;
                            default: break;
                        }
                    }
                    xmlReader.Close();
                }
            }
            return sheetPathConversions;
        }
        #endregion

        /// <summary>
        /// Creates a WorksheetCellInfoCache for the given sheetname and with the given cellslist from the BatchList.
        /// </summary>
        /// <param name="sheetCells"></param>
        /// <param name="sheetName"></param>
        public void AddSheetCells(List<CellInfo> sheetCells, string sheetName)
        {
            // Adding a name twice is rejected, because Dictionary.Add would otherwise throw its
            // own, less clear exception.
            if (sheetCaches.ContainsKey(sheetName))
            {
                throw new Exception("The workbook cache already contains this sheet.");
            }
            sheetCaches.Add(sheetName, new WorksheetCellInfoCache(sheetName, sheetCells));
            // The cells also join the workbook-wide list, so Save and the color and type passes
            // cover them.
            workBookCells.AddRange(sheetCells);
        }

        /// <summary>
        /// Like the other lookups below, the indexer throws KeyNotFoundException for a sheet that
        /// has no cache, such as a hidden sheet that was skipped.
        /// </summary>
        internal bool IsEmptySheet(string sheetName)
        {
            var sheetCache = sheetCaches[sheetName];
            return sheetCache.IsEmpty;
        }

        #region GetInfo-Methods
        /// <summary>
        /// Looks a cell up by its letter-and-row index such as "B7"; it is virtual so that derived
        /// classes can change the lookup.
        /// </summary>
        public virtual CellInfo GetCell(string sheetName, string cellIndex)
        {
            var sheetCache = sheetCaches[sheetName];
            return sheetCache.GetCell(cellIndex);
        }

        internal List<int> GetRowIndecesOnSheet(string sheetName)
        {
            var sheetCache = sheetCaches[sheetName];
            return sheetCache.GetRowIndeces();
        }

        internal List<int> GetRealRowIndecesOnSheet(string sheetName)
        {
            var sheetCache = sheetCaches[sheetName];
            return sheetCache.GetRealRowIndeces();
        }

        internal int MaxUsedColumnOnSheet(string sheetName)
        {
            var sheetCache = sheetCaches[sheetName];
            return sheetCache.MaxUsedTextContainingColumn;
        }

        internal CellInfo GetCell(string sheetName, int row, int column)
        {
            var sheetCache = sheetCaches[sheetName];
            return sheetCache.GetCell(row, column);
        }

        /// <summary>
        /// A cell that exists reports its own flag; only a missing cell goes through the empty-cell
        /// rules below.
        /// </summary>
        public bool IsCellIgnored(string sheetName, int row, int column)
        {
            var cell = GetCell(sheetName, row, column);
            if (cell == null)
            {
                // An empty cell is kept only when ImportIfBackground is on, empty cells are
                // configured as ignored, and the partner source cell in the same row has a color
                // other than the default.
                bool returnValue = filterConfiguration.ExcelConfig.IsEmptyCellIgnored;
                if (filterConfiguration.ExcelConfig.ImportIfBackground && returnValue)
                {
                    // The mapping is chosen by the sheet's position among the cached sheets, with
                    // hidden sheets counted only when they are imported.
                    var mapping = filterConfiguration.ColMappings[SheetIndex(sheetName, filterConfiguration.ExcelConfig.ImportHiddenSheets)];
                    var sourceColumnName = mapping.GetSourceColumnHeaderForTarget(MuLiDelimitedConfig.GetExcelColumnLetter(column));
                    if (sourceColumnName != null)
                    {
                        var sourceCell = sheetCaches[sheetName].GetCell(row, MuLiDelimitedConfig.GetNumberFromExcelColumn(sourceColumnName));
                        // For example, if column C maps to source column B and B7 is filled with a
                        // colored background, an empty C7 is not ignored.
                        if (sourceCell != null && sourceCell.BackgroundColor != "FFFFFFFF")
                        {
                            return false;
                        }
                    }
                }
                return returnValue;
            }
            return cell.IsIgnored;
        }

        /// <summary>
        /// The cell goes only into its sheet cache, not into workBookCells, so Save and the
        /// workbook-wide passes do not see it.
        /// </summary>
        internal void Add(CellInfo currentCellInfo, int row)
        {
            var sheetCache = sheetCaches[currentCellInfo.SheetName];
            sheetCache.Add(currentCellInfo, row);
        }

        internal List<CellInfo> GetRowCellsInDescendingColumnOrder(string sheetName, int rowIndex)
        {
            var sheetCache = sheetCaches[sheetName];
            return sheetCache.GetRowCellsInDescendingColumnOrder(rowIndex);
        }
        /// <summary>
        /// Lists the cached sheet names; SheetIndex uses this order to find positions.
        /// </summary>
        internal List<string> SheetNames
        {
            get
            {
                return sheetCaches.Keys.ToList();
            }
        }

        /// <summary>
        /// A sheet with no cache returns int.MaxValue here and -1 from GetMaxRow, so it never wins
        /// a min or max comparison, and a loop from min to max runs zero times.
        /// </summary>
        internal int GetMinRow(string sheetName)
        {
            if (!sheetCaches.ContainsKey(sheetName))
            {
                return int.MaxValue;
            }
            return sheetCaches[sheetName].MinRow;
        }

        internal int GetMaxRow(string sheetName)
        {
            if (!sheetCaches.ContainsKey(sheetName))
            {
                return -1;
            }
            return sheetCaches[sheetName].MaxRow;
        }

        /// <summary>
        /// Expands a range such as "A1:B2" into A1, A2, B1 and B2 and marks each existing cell as
        /// merged.
        /// </summary>
        internal void FlagIntervalAsMerged(string sheetName, string interval)
        {
            var indexCollection = CellInfo.GetAllIndecesInInterval(interval);
            foreach (string index in indexCollection)
            {
                int rowNo;
                string columnLetter;
                CellInfo.ColumnAndRowFromIndex(index, out columnLetter, out rowNo);
                // Rows the sheet cache does not hold are skipped before any cell lookup, and so
                // are indices with no cell.
                if (ContainsRow(sheetName, rowNo))
                {
                    var cell = GetCell(sheetName, index);
                    if (cell != null)
                    {
                        cell.IgnoreReason = CellIgnoreReason.Merged;
                    }
                }
            }
        }

        internal void FlagIntervalsAsMerged(string sheetName, IEnumerable<string> intervals)
        {
            foreach (var interval in intervals)
            {
                FlagIntervalAsMerged(sheetName, interval);
            }
        }
        #endregion


        /// <summary>
        /// Only cells in columns mapped as SourceText, Comment or AllowMultiline are changed.
        /// Without ImportIfBackground the color list excludes cells; with it the list acts as an
        /// include list, keeping a cell only if it or a related cell has a listed color.
        /// </summary>
        public void SetIgnoreAccordingToColors(MuLiDelimitedConfig config)
        {
            foreach (var cell in workBookCells)
            {
                // A missing color is stored as the default value, so Save and
                // isCellColorInBackgroundColors always find a parsable hex string.
                if (string.IsNullOrEmpty(cell.BackgroundColor))
                {
                    cell.BackgroundColor = "FFFFFFFF";
                }

                // The indexer throws when SheetIndex returns a position outside ColMappings, for
                // example -1 for an uncached sheet.
                var mapping = config.ColMappings[SheetIndex(cell.SheetName, config.ExcelConfig.ImportHiddenSheets)];
                if (mapping.HasDefinition(cell.Column))
                {
                    if (mapping[cell.Column].MeaningRaw == ColumnImportMeaning.SourceText ||
                        mapping[cell.Column].MeaningRaw == ColumnImportMeaning.Comment ||
                        mapping[cell.Column].MeaningRaw == ColumnImportMeaning.AllowMultiline)
                    {
                        var cellColor = colorFromArgb(cell.BackgroundColor);
                        // With import-if-background off, a listed color ignores the cell at once;
                        // unlisted colors leave the cell as it is.
                        if (!config.ExcelConfig.ImportIfBackground &
                            config.ExcelConfig.ExcludedBackgroundColors.Any(c => cellColor.ColorEquals(c)))
                        {
                            cell.IgnoreReason = CellIgnoreReason.Background;
                            continue;
                        }

                        // Every path in this branch ends the cell's processing, so the outer loop
                        // goes straight to the next cell.
                        if (config.ExcelConfig.ImportIfBackground)
                        {
                            //Get corresponding target cell
                            //Get the corresponding source cell (text, if I am target, comment/pronunciation if I am text)
                            var targetColumn = mapping.GetSourceColumnHeaderForTarget(cell.Column);
                            // Checks the partner column in the same row; a null partner column
                            // counts as not listed.
                            bool IsCellColorInBackgroundColors = isCellColorInBackgroundColors(config, cell.SheetName, cell.Row, targetColumn);
                            bool IsSourceCellColorInBackgroundColors = false;
                            if (!IsCellColorInBackgroundColors)
                            {
                                // Also checks every SourceText column whose ForColumn points at
                                // this cell's column, so a comment cell can be kept because of its
                                // text cell's color.
                                var sourceColumns = mapping.GetColumnMeaningInfos(c => c.Value.ForColumn == cell.Column && c.Value.MeaningRaw == ColumnImportMeaning.SourceText).Select(c => c.Key);
                                foreach (var sourceColumn in sourceColumns)
                                {
                                    if (isCellColorInBackgroundColors(config, cell.SheetName, cell.Row, sourceColumn))
                                    {
                                        IsSourceCellColorInBackgroundColors = true;
                                    }
                                }
                            }
                            // Ignored only when none of the three colors is listed: the cell's
                            // own, its partner's, and its source columns'.
                            if (!config.ExcelConfig.ExcludedBackgroundColors.Any(c => cellColor.ColorEquals(c)) && !IsCellColorInBackgroundColors && !IsSourceCellColorInBackgroundColors)
                            {
                                cell.IgnoreReason = CellIgnoreReason.Background;
                                continue;
                            }
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns indices like "B7" of source-text cells whose mapped partner cell in the same row
        /// is a number or formula with another style ID; the list is empty when there are none.
        /// </summary>
        public List<string> CheckStylesForNumberOrFormulaCells(MuLiDelimitedConfig config)
        {
            var returnValue = new List<string>();
            foreach (var cell in workBookCells)
            {
                var mapping = config.ColMappings[SheetIndex(cell.SheetName, config.ExcelConfig.ImportHiddenSheets)];
                var cellIndex = FindTargetCellWithDifferentStyle(cell, mapping);
                if (!string.IsNullOrEmpty(cellIndex))
                {
                    returnValue.Add(cellIndex);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns an empty string, not null, for columns that are not mapped as SourceText and for
        /// cells without a differing partner.
        /// </summary>
        internal string FindTargetCellWithDifferentStyle(CellInfo cell, SheetMappingInfo sheetMappingInfo)
        {
            if (!sheetMappingInfo.HasDefinition(cell.Column) || sheetMappingInfo[cell.Column].MeaningRaw != ColumnImportMeaning.SourceText)
            {
                return "";
            }

            // The partner column comes from the mapping; the row number is appended to form an
            // index such as "C7".
            var targetHeader = sheetMappingInfo.GetSourceColumnHeaderForTarget(cell.Column);
            var targetCell = GetCell(cell.SheetName, targetHeader + cell.Row.ToString());
            if (targetCell != null && targetCell.IsFormulaOrNumber && targetCell.StyleID != cell.StyleID)
            {
                return string.Format("{0}{1}", cell.Column, cell.Row);
            }
            return "";
        }

        /// <summary>
        /// For each source/partner cell pair in the same row, this marks numbers and formulas as
        /// ignored when formulas are not imported. It also collects one warning block per kind of
        /// type mismatch and logs them all in a single call.
        /// </summary>
        public void SetIgnoreAccordingToCellTypes(MuLiDelimitedConfig config, IProgressContext progressListener)
        {
            var resources = RentaZoResourceManager.Instance;
            string stringMismatch = resources.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.StringType");
            string numericMismatch = resources.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.NumericType");
            string formulaMismatch = resources.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.FormulaType");
            string mismatchMessageFormat = resources.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.Cell.Message");

            // Keyed by the localized kind names; each entry's first message is a general header,
            // followed by per-cell messages.
            var typeMismatchCount = new Dictionary<string, TypeMismatchWarnings>();
            typeMismatchCount.Add(stringMismatch, new TypeMismatchWarnings());
            typeMismatchCount.Add(numericMismatch, new TypeMismatchWarnings());
            typeMismatchCount.Add(formulaMismatch, new TypeMismatchWarnings());

            foreach (var cell in workBookCells)
            {
                if (cell.IsIgnored || cell.Text.IsEmpty)
                {
                    continue;
                }

                // A cell already flagged for shared formula usage keeps that reason instead of
                // being relabeled.
                if (cell.IsFormulaOrNumber && !config.ExcelConfig.ImportFormulas && cell.IgnoreReason != CellIgnoreReason.SharedFormulaUsage)
                {
                    cell.IgnoreReason = CellIgnoreReason.FormulaOrNumber;
                }
                var mapping = config.ColMappings[SheetIndex(cell.SheetName, config.ExcelConfig.ImportHiddenSheets)];
                var secondColumnHeader = mapping.GetSourceColumnHeaderForTarget(cell.Column);
                if (secondColumnHeader == null)
                {
                    continue;
                }
                // The partner is still compared when it was ignored only for a formula reason, so
                // formula mismatches are reported even when formulas are skipped.
                var secondCell = sheetCaches[cell.SheetName].GetCell(secondColumnHeader + cell.Row.ToString());
                if (secondCell == null || (secondCell.IsIgnored && !secondCell.IsIgnoreReasonFormula ))
                {
                    continue;
                }
                if (secondCell.Text.IsEmpty)
                {
                    continue;
                }

                if (secondCell.IsFormulaOrNumber && !config.ExcelConfig.ImportFormulas && secondCell.IgnoreReason != CellIgnoreReason.SharedFormulaUsage)
                {
                    secondCell.IgnoreReason = CellIgnoreReason.FormulaOrNumber;
                }

                // Two string cells never mismatch; any other pairing, including two numbers, is
                // reported.
                if (cell.CellType == secondCell.CellType && cell.CellType == CellType.String)
                {
                    continue;
                }

                // The kind follows the partner cell's type and starts at the string kind; the
                // header for a kind is added only the first time that kind occurs.
                string typeMismatch = stringMismatch;
                if (secondCell.CellType == CellType.String)
                {
                    if (!typeMismatchCount[stringMismatch].Messages.Any())
                    {
                        typeMismatchCount[stringMismatch].Messages.Add(resources.GetString("MuLiDelimitedConverter.Excel.StringTypeMismatch.General.Message"));
                    }
                }
                else if (secondCell.CellType == CellType.Number)
                {
                    typeMismatch = numericMismatch;
                    if (!typeMismatchCount[numericMismatch].Messages.Any())
                    {
                        typeMismatchCount[numericMismatch].Messages.Add(resources.GetString("MuLiDelimitedConverter.Excel.NumericTypeMismatch.General.Message"));
                    }
                }
                else if (secondCell.IsFormula)
                {
                    typeMismatch = formulaMismatch;
                    if (!typeMismatchCount[formulaMismatch].Messages.Any())
                    {
                        typeMismatchCount[formulaMismatch].Messages.Add(resources.GetString("MuLiDelimitedConverter.Excel.FormulaTypeMismatch.General.Message"));
                    }
                }

                // On the first detailed mismatch of a number or formula kind, the header is
                // extended with whether such cells are imported, or ignored and possibly
                // overwritten.
                if (secondCell.CellType != CellType.String && typeMismatchCount[typeMismatch].Messages.Count == 1)
                {
                    var typeMismatchMessage = string.Empty;
                    if (config.ExcelConfig.ImportFormulas)
                    {
                        typeMismatchMessage += String.Format(resources.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.Import.Message"), typeMismatch);
                    }
                    else
                    {
                        typeMismatchMessage += resources.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.Ignore.Message");
                        if (config.ExcelConfig.OverwriteIgnoredFormulas)
                        {
                            typeMismatchMessage += resources.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.Overwrite.Message");
                        }
                    }
                    typeMismatchCount[typeMismatch].Messages[0] += typeMismatchMessage;
                }

                // With the limit of 10, the header plus ten cell messages make 11 entries; from
                // the twelfth mismatch of that kind on, cells are only counted.
                if (typeMismatchCount[typeMismatch].Messages.Count > TypeMismatchWarningLimit)
                {
                    typeMismatchCount[typeMismatch].FurtherCellCount++;
                }
                else
                {
                    typeMismatchCount[typeMismatch].Messages.Add(string.Format(mismatchMessageFormat, secondCell.SheetName, secondCell.CellIndex, cell.SheetName, cell.CellIndex, cell.CellTypeAsString));
                }
            }

            // A kind's messages are followed by the overflow count, and a blank line separates
            // kinds that have messages.
            StringBuilder warningBuilder = new StringBuilder();
            foreach (var typeMismatch in typeMismatchCount)
            {
                foreach (var message in typeMismatch.Value.Messages)
                {
                    warningBuilder.AppendLine(message);
                }
                if (typeMismatch.Value.FurtherCellCount > 0)
                {
                    warningBuilder.AppendLine(string.Format(resources.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.FurtherCells.Message"),
                        typeMismatch.Value.FurtherCellCount));
                }
                if (typeMismatch.Value.Messages.Any())
                {
                    warningBuilder.AppendLine();
                }
            }
            if (warningBuilder.Length > 0)
            {
                progressListener.LogWarning(warningBuilder.ToString());
            }
        }

        /// <summary>
        /// A missing cell or missing color is checked as the default color, so whether it matches
        /// depends only on the configured list.
        /// </summary>
        private bool isCellColorInBackgroundColors(MuLiDelimitedConfig config, string sheetName, int row, string column)
        {
            if (column == null)
            {
                return false;
            }
            var otherCellColor = Color.Empty;
            var sourceCell = sheetCaches[sheetName].GetCell(column + row.ToString());
            var backgroundColor = "FFFFFFFF";
            if (sourceCell != null && !string.IsNullOrEmpty(sourceCell.BackgroundColor))
            {
                backgroundColor = sourceCell.BackgroundColor;
            }
            otherCellColor = colorFromArgb(backgroundColor);
            if (config.ExcelConfig.ExcludedBackgroundColors.Any(c => otherCellColor.ColorEquals(c)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses the hex text as a 32-bit ARGB value and forces alpha to 255, so "80FF0000" and
        /// "FFFF0000" give equal colors; text that is not hex makes Convert.ToInt32 throw.
        /// </summary>
        private Color colorFromArgb(string color)
        {
            return System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(Convert.ToInt32(color, 16)));
        }

        /// <summary>
        /// Returns the index of a sheet among the cached sheets. Hidden sheets 
        /// before it are counted only if requested.
        /// </summary>
        /// <param name="sheetName">Name of the sheet which position (index) is wanted.</param>
        /// <param name="countHiddenSheets">If true, the position of the sheet is calculated 
        /// with all the hidden sheets before.</param>
        /// <returns></returns>
        internal int SheetIndex(string sheetName, bool countHiddenSheets)
        {
            // For cached sheets A (hidden), B and C, SheetIndex("C", false) starts at 2 and drops
            // one for A, giving 1; an unknown name gives -1 because the loop does not run.
            int currentIndex = SheetNames.IndexOf(sheetName);
            int sheetPosition = currentIndex;

            // sheetData.First throws if a cached sheet name has no entry in sheetData.
            for (int i = 0; i < sheetPosition; i++)
            {
                if (sheetData.First(x => x.Name == SheetNames[i]).IsHidden && !countHiddenSheets)
                {
                    currentIndex--;
                }
            }
            return currentIndex;
        }

        #region Save

        /// <summary>
        /// Writes the formatting catalog and extra cell data first, then three CSV files whose rows
        /// follow workBookCells in the same order, each after a header row.
        /// </summary>
        public void Save(string storageDir, Encoding encoding, bool excludeHiddenRows)
        {
            saveCellFormatting(Path.Combine(storageDir, CellFormattingXml));
            saveExtraCellData(storageDir);
            var exportItems = new List<string[]>();
            var backgroundData = new List<string[]>();
            var conditionRelevantValues = new List<string[]>();
            // Field order must match loadInfoList, which reads position, ignore flag, content,
            // type, reason, wrap flag and shared formula reference by index.
            exportItems.Add(new string[] { "Position", "Ignore", "Content", "Type", "IgnoreReason", "WrapText", "SharedFormulaRef" });
            backgroundData.Add(new[] { "Color" });
            conditionRelevantValues.Add(new[] { "Content", "Dummy" });
            foreach (var cell in workBookCells)
            {
                // The ignore column says "no" only when the reason is None and the cell is not in
                // a hidden row that is to be excluded; the reason itself is written unchanged.
                exportItems.Add(new string[7]
                    {
                            string.Format("{0}!{1}{2}", cell.SheetName, cell.Column, cell.Row),
                            cell.IgnoreReason == CellIgnoreReason.None && (!excludeHiddenRows || !cell.InHiddenRow) ? "no" : "yes",
                            cell.Text.PlainText,
                            cell.CellType.ToString(),
                            cell.IgnoreReason.ToString(),
                            cell.WrapText ? "yes" : "no",
                            cell.SharedFormulaRef
                    });
                // Background and condition values go to separate files with one row per cell, so
                // row n of each file belongs to row n of the import-info file.
                backgroundData.Add(new[] { cell.BackgroundColor });
                // The second empty column is written to fill the file's "Dummy" header column.
                conditionRelevantValues.Add(new[] { cell.ConditionRelevantValue ?? string.Empty, string.Empty });
            }

            CsvExport.MakeOutputFile(exportItems, Path.Combine(storageDir, ImportInfoCsv), ';', encoding, false);
            CsvExport.MakeOutputFile(backgroundData, Path.Combine(storageDir, BackgroundColorsCsv), ';', encoding, false);
            CsvExport.MakeOutputFile(conditionRelevantValues, Path.Combine(storageDir, ConditionRelevantValuesCsv), ';', encoding, false);
        }

        private void saveCellFormatting(string catalogPath)
        {
            List<StructureCatalog> catalogs = new List<StructureCatalog>() { rprCatalog };
            using (var stream = fileSystem.File.Create(catalogPath))
            {
                using (var xmlWriter = new XmlTextWriter(stream, Encoding.UTF8))
                {
                    StructureCatalog.SaveCatalogs(catalogs, xmlWriter);
                }
            }
        }

        /// <summary>
        /// Only cells with inline formatting are kept, and the field is replaced, so data loaded
        /// earlier is dropped before saving.
        /// </summary>
        private void saveExtraCellData(string storageDir)
        {
            extraCellData = new ExtraCellData();
            extraCellData.ExtraCellInfos = workBookCells.Where(c => c.ExtraCellInfo.HasInlineFormatting).Select(c => c.ExtraCellInfo).ToList();
            extraCellData.Save(storageDir);
        }

        /// <summary>
        /// Reads cells in import-info file order; the background and condition-value files are read
        /// only when loadAdditionalFiles is true and are matched to cells by row position.
        /// </summary>
        private List<CellInfo> loadInfoList(string storageDir, Encoding encoding, bool loadAdditionalFiles)
        {
            List<CellInfo> cellInfos = new List<CellInfo>();
            var importer = new CsvImport();
            Encoding encodingOfImportFile;
            var importedLines = importer.ReadRowsFromFile(Path.Combine(storageDir, ImportInfoCsv), ';', encoding, out encodingOfImportFile);
            List<string[]> backgroundColors = null;
            List<string[]> conditionRelevantValues = null;
            if (loadAdditionalFiles)
            {
                backgroundColors = importer.ReadRowsFromFile(Path.Combine(storageDir, BackgroundColorsCsv), ';', encoding, out encodingOfImportFile);
                conditionRelevantValues = importer.ReadRowsFromFile(Path.Combine(storageDir, ConditionRelevantValuesCsv), ';', encoding, out encodingOfImportFile);
            }
            // The formatting catalog and extra cell data are loaded before the loop, because
            // BuildText below needs the extra data.
            StaticMethods.LoadRprCatalog(Path.Combine(storageDir, CellFormattingXml), rprCatalog);
            extraCellData = ExtraCellData.LoadExtraCellData(storageDir);

            // Starts at 1 because row 0 of the side files is their header, matching the Skip(1) on
            // the import-info rows.
            int counter = 1;
            foreach (var line in importedLines.Skip(1))
            {
                bool wrapText = false;
                var indexFields = CsvImport.HandleQuotes(line[0], false);
                CellType cellType = CellType.String;
                if (line.Length > 3)
                {
                    // Shorter rows from older layouts keep the defaults set above; later fields
                    // are read only when present.
                    Enum.TryParse<CellType>(line[3], out cellType);
                }
                CellIgnoreReason ignoreReason = CellIgnoreReason.None;
                if (line.Length > 4)
                {
                    Enum.TryParse<CellIgnoreReason>(line[4], out ignoreReason);
                }
                if (line.Length > 5)
                {
                    wrapText = line[5] == "yes";
                }
                string sharedFormulaRef = null;
                if (line.Length > 6)
                {
                    sharedFormulaRef = line[6];
                }
                // Getting position in form of "Sheet Name!A2"
                var cellInfo = new CellInfo();
                // Splits at the last '!', so a sheet named "Q1!Sales" with position "Q1!Sales!B7"
                // gives sheet "Q1!Sales" and cell "B7".
                var sheetName = indexFields.Substring(0, indexFields.LastIndexOf('!'));
                // A sheet missing from sheetData gives -1 here, and the constructor's count check
                // then fails.
                var sheetIndex = sheetData.FindIndex(s => s.Name == sheetName);
                cellInfo.SheetName = sheetName;
                cellInfo.SheetIndex = sheetIndex;
                // The ignore flag and the reason come from separate fields and are set separately.
                cellInfo.IsIgnored = line[1] == "yes";
                cellInfo.CellType = cellType;
                cellInfo.IgnoreReason = ignoreReason;
                cellInfo.WrapText = wrapText;
                cellInfo.SharedFormulaRef = sharedFormulaRef;
                var cellIndex = indexFields.Substring(indexFields.LastIndexOf('!') + 1);
                cellInfo.SetColumnAndRow(cellIndex);
                var valueText = CsvImport.HandleQuotes(line[2], false);
                // Inline formatting is matched by sheet position and cell index, and a missing
                // extra-data list gives null.
                cellInfo.BuildText(valueText, extraCellData.ExtraCellInfos?.FirstOrDefault(c => c.SheetIndex == sheetIndex && c.CellIndex == cellIndex));
                if (backgroundColors != null)
                {
                    // Indexing by counter assumes the side files have exactly as many rows as the
                    // import-info file; a shorter file throws.
                    cellInfo.BackgroundColor = backgroundColors[counter][0];
                }
                if (conditionRelevantValues != null)
                {
                    cellInfo.ConditionRelevantValue = conditionRelevantValues[counter][0];
                }
                cellInfos.Add(cellInfo);
                counter += 1;
            }
            encoding = encodingOfImportFile;
            return cellInfos;
        }
        #endregion

        /// <summary>
        /// Throws KeyNotFoundException for a sheet without a cache.
        /// </summary>
        internal bool ContainsRow(string sheetName, int row)
        {
            return sheetCaches[sheetName].ContainsRow(row);
        }

        /// <summary>
        /// First throws if no sheet in sheetData has this name.
        /// </summary>
        internal void SetSuitableFileName(string sheetName, string suitableFileName)
        {
            var sheetInfo = sheetData.First(s => s.Name == sheetName);
            sheetInfo.SuitableFileName = suitableFileName;
        }
    }

    /// <summary>
    /// Collects one kind of type-mismatch warning: a header, the listed cell messages, and a count
    /// of cells past the limit.
    /// </summary>
    internal class TypeMismatchWarnings
    {
        /// <summary>
        /// Counts mismatches that came after the message limit was reached; they are reported as a
        /// single line.
        /// </summary>
        public int FurtherCellCount;

        public readonly List<string> Messages = new List<string>();
    }
}
