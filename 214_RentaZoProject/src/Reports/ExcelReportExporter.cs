/*
 * Produces an XLSX file, or a zip of XLSX files, from the output of a wrapped CSV report exporter.
 * Export writes that output to a temporary file and checks whether it opens as a zip archive. A
 * single CSV is converted directly. A zip is extracted, each top-level CSV is converted to an XLSX
 * of the same name and deleted, and the folder is zipped to the target. The separator passed in
 * must match the one the wrapped exporter wrote, because Aspose.Cells splits the CSV with it.
 */
using System;
using System.Text;
using System.IO;
using Bridarix.Utils;
using Aspose.Cells;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Compression;
using RentaZo.Utils.Zip;

namespace RentaZo.Project.Reports
{
    public class ExcelReportExporter : IExcelReportExporter
    {
        private IReportExporter ld;

        public ExcelReportExporter(IReportExporter csvReportExporter)
        {
            ld = csvReportExporter;
        }

        public virtual void Export(string targetFilePath, string explicitCsvSeparator)
        {
            string tempFilePath;
            using (var t = TempPathHelper.GetTempFileForScope(out tempFilePath))
            {
                using (var writer = new StreamWriter(tempFilePath, false, Encoding.UTF8))
                {
                    ld.Export(writer);
                }
                // The check goes by the file's content, not its extension.
                if (IsZipFile(tempFilePath))
                {
                    HandleMultiFileExport(tempFilePath,
                        targetFilePath, explicitCsvSeparator);
                }
                else
                {
                    ConvertCsvToXlsx(tempFilePath, targetFilePath, explicitCsvSeparator);
                }
            }
        }

        private void HandleMultiFileExport(string sourceZipPath, string targetZipPath, string separator)
        {
            string tempDir;

            using (var t = TempPathHelper.GetTempFolderForScope(out tempDir))
            {
                // extracting multiple documents
                ZipFile.ExtractToDirectory(sourceZipPath, tempDir);

                // getting all csv files
                var csvFiles = Directory
                    .GetFiles(tempDir, @"*.csv", SearchOption.TopDirectoryOnly);

                // Only top-level CSV files are converted. Any other extracted files stay in the
                // folder as they are.
                foreach (var cur_csv_path in csvFiles)
                {
                    // creating their xlsx counterparts in the extracted directory
                    var cur_xlsx_path = Path.ChangeExtension(cur_csv_path, ".xlsx");
                    ConvertCsvToXlsx(cur_csv_path, cur_xlsx_path, separator);

                    // deleting every csv
                    File.Delete(cur_csv_path);
                }

                //packing the converted files
                ZipHelper.ZipFolderContent(tempDir, targetZipPath);
            }
        }

        private void ConvertCsvToXlsx(string sourceCsvPath, string targetXlsxPath, string separator)
        {
            AsposeLicenseInit.AssureCellsLicenseSet();

            // CSV stores only text separated by some special character there is no info about data types
            // since we want some basic number alignment in Excel it is better to use XLSX
            var loadOptions = new TxtLoadOptions(LoadFormat.CSV)
            {
                SeparatorString = separator
            };

            using (var workbook = new Workbook(sourceCsvPath, loadOptions))
            {
                var saveOptions = new OoxmlSaveOptions(SaveFormat.Xlsx);

                workbook.Save(targetXlsxPath, saveOptions);
            }
        }

        /// <summary>
        /// Any exception while opening, such as for a plain-text CSV, counts as not a zip.
        /// </summary>
        private static bool IsZipFile(string path)
        {
            try
            {
                using (ZipFile.OpenRead(path))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
