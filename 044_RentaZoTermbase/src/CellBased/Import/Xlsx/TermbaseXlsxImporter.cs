/*
 * Prepares an XLSX import by scanning the first worksheet of the workbook and marking, through the
 * base class, every cell whose info reports a forbidden range.
 */
using System.Linq;
using Aspose.Cells;
using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.CellBased.Import.Xlsx
{
    public class TermbaseXlsxImporter : TermbaseCsvImporterBase
    {
        private readonly string xlsxFilePath;

        public TermbaseXlsxImporter(TBImportConfiguration configuration, TBInfo info, string csvFilePath, string xlsxFilePath) : base(csvFilePath, info)
        {
            this.configuration = configuration;
            this.xlsxFilePath = xlsxFilePath;
        }

        /// <summary>
        /// Returns false only when the workbook has no worksheet, and true once every cell has been
        /// checked.
        /// </summary>
        public override bool Init() => PreprocessExcel();

        private bool PreprocessExcel()
        {
            // The workbook is loaded from the XLSX path, not from the CSV path passed to the base.
            var workbook = new Workbook(xlsxFilePath);
            var worksheet = workbook.Worksheets.FirstOrDefault();

            if (worksheet == null)
            {
                return false;
            }

            foreach (Cell cell in worksheet.Cells)
            {
                var cellInfo = new Csv.RentaZo.CellInfo(cell);

                if (cellInfo.HasForbiddenRange)
                {
                    MarkCellAsForbidden(cellInfo);
                }
            }

            return true;
        }
    }
}
