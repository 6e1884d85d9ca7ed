/*
 * Turns an Excel workbook into a CSV that the inherited CSV importer can read. The constructor
 * runs the whole pipeline at once. It scans the first worksheet for cells with a forbidden range
 * and passes them to MarkCellAsForbidden. It then saves the workbook as CSV to a temp file, and
 * rejoins lines that were split by line breaks inside quoted fields into a second temp file, which
 * becomes sourceFile. Init shows the settings dialog with the delimiter fixed to a comma. Both
 * temp files are deleted when the user cancels or when ImportFinished fires.
 */
using System;
using Bridarix.Utils;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Aspose.Cells;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.General.Import;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Model;

namespace RentaZo.Termbase.GUI.Import
{
    using CellInfo = RentaZo.Termbase.CellBased.Import.Csv.RentaZo.CellInfo;

    /// <summary>
    /// An importer class for .xlsx files.
    /// </summary>
    class ExcelImporter : CSVImporter
    {
        #region Fields

        private readonly string originalFile;
        private readonly string convertedCSV;
        private readonly string preprocessedCSV;
        private TBGlobalInfo info;
        private readonly int redArgb;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="importFile">Filename of the Excel file to import.</param>
        /// <param name="info"></param>
        public ExcelImporter(string importFile, TBGlobalInfo info)
            : base(importFile, info)
        {
            Color red = Color.FromArgb(255, 255, 0, 0);
            redArgb = red.ToArgb();
            stepText = "TB.Import.Excel.Step";
            finalMessageOK = "TBImport.ExcelFinalMessageOK";
            finalMessageErrors = "TBImport.ExcelFinalMessageErrors";
            errorSummary = "TBImport.ExcelErrorSummary";
            originalFile = importFile;
            this.info = info;
            // GetTempFileNameC supplies a unique name whose extension is swapped to .csv; the
            // Aspose CSV save below writes the raw conversion here.
            convertedCSV = Path.ChangeExtension(TempPathHelper.GetTempFileNameC(null), ".csv");


            // Subscribed before any temp file is created, so the cleanup handler is in place for
            // the whole lifetime of the importer.
            ImportFinished += tbImporter_ImportFinished;
            // Forbidden cells are read from the original workbook before conversion, because the
            // CSV output carries no cell formatting.
            preprocessXLSX(originalFile);
            TxtSaveOptions convertOptions = new TxtSaveOptions(Aspose.Cells.SaveFormat.CSV);
            CellsAsposeSingleThreadSaver.Save(originalFile, convertedCSV, convertOptions);
            preprocessedCSV = Path.ChangeExtension(TempPathHelper.GetTempFileNameC(null), ".csv");
            preprocessCsv(convertedCSV, preprocessedCSV);
            // Redirects the base importer from the .xlsx to the repaired CSV, so every later read
            // sees comma-separated text with whole records per line.
            sourceFile = preprocessedCSV;
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Preprocesses the xlsx file. Marks cells with a red filling pattern
        /// as forbidden in the TB model
        /// </summary>
        /// <param name="filePath"></param>
        private void preprocessXLSX(string filePath)
        {
            Workbook excelDoc = new Workbook(filePath);
            // Only the first worksheet is examined; any other sheets get no forbidden marking.
            Worksheet sheet = excelDoc.Worksheets.First();
            foreach (Cell cell in sheet.Cells)
            {
                CellInfo cellInfo = new CellInfo(cell);
                if (cellInfo.HasForbiddenRange)
                    MarkCellAsForbidden(cellInfo);
            }
        }

        /// <summary>
        /// Deletes the temporary CSV files.
        /// </summary>
        private void deleteTempCSV()
        {
            // Failures are only logged, so a locked or vanished temp file does not stop the finish
            // or cancel path that called this.
            try
            {
                if (File.Exists(convertedCSV))
                    IOHelper.DeleteFileRetry(convertedCSV);
                if (File.Exists(preprocessedCSV))
                    IOHelper.DeleteFileRetry(preprocessedCSV); 
            }
            catch (Exception err)
            {
                Log.WriteError(err.ToString());
            }
        }
        /// <summary>
        /// Processes the converted Excel csv file, and merges in erroneously split lines
        /// </summary>
        /// <param name="convertedCsvPath"></param>
        /// <param name="preprocessedCsvPath"></param>
        private void preprocessCsv(string convertedCsvPath, string preprocessedCsvPath)
        {
            using (StreamReader sr = new StreamReader(convertedCsvPath))
            {
                // The output is overwritten rather than appended (false) and is always written as
                // UTF-8.
                using (StreamWriter sw = new StreamWriter(preprocessedCsvPath,false,Encoding.UTF8))
                {
                    // Running count of quote characters across all lines read so far; an odd total
                    // means a quoted field is still open. Example: "a,\"first" adds 1 (total 1,
                    // odd), so it is written without a line break; "second\",b" adds 1 (total 2,
                    // even), so the output line becomes "a,\"first second\",b". Doubled quotes
                    // inside a field add 2 and leave the parity unchanged.
                    int quoteOccurences = 0;
                    while (!sr.EndOfStream)
                    {
                        string sLine = sr.ReadLine();
                        int quotes = sLine.Count(c => c == '\"');
                        quoteOccurences += quotes;
                        if (quoteOccurences % 2 != 0)
                        {
                            //String is beginning of a multi-line entry
                            sw.Write(sLine);
                            // The space stands in for the line break that ReadLine dropped, so the
                            // two parts of the field do not run together.
                            sw.Write( " "); // hack to fix excel-to-csv conversion when newlines inside quot tags
                        }
                        else
                        {
                            sw.WriteLine(sLine);
                        }
                    }
                }
            }
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Deletes the temporary CSV files after import is finished.
        /// </summary>
        /// <param name="sender"></param>
        protected void tbImporter_ImportFinished(object sender)
        {
            deleteTempCSV();
        }

        #endregion

        #region Base class overrides

        public override bool Init()
        {
            using (TBImportSettingsForm settingsForm = new TBImportSettingsForm())
            {
                settingsForm.Init(this, info, Languages.LanguageData.Languages);

                // The delimiter and encoding are not user choices here, because the preprocessed
                // file is always written as UTF-8 by this class.
                settingsForm.DisableDelimiterAndEncodingPicker();
                settingsForm.Text = RentaZoResourceManager.Instance.GetString("TBImport.ImportExcelSettings");
                settingsForm.HelpFileName = "Term-base-Excel-import-settings.html";
                if (settingsForm.ShowDialog() == DialogResult.OK)
                {
                    configuration = settingsForm.Configurations;
                    // Forced to a comma to match the CSV produced in the constructor, whatever the
                    // dialog returned.
                    configuration.Delimiter = ',';
                    return true;
                }
                else
                {
                    // The import will not go ahead, so the temp files made by the constructor are
                    // removed right away.
                    deleteTempCSV();
                    return false;
                }
            }
        }
        #endregion

    }
}
