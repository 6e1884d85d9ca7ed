using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// The workbook side of the filter's import (a configuration with IsExcel). Its preprocessor (the step that lays a
    /// workbook's sheets out as the cell info files WorkBookCellInfoCache loads) and the import itself are in no part and
    /// are not written here (README: the multilingual delimited filter's Excel side): a workbook is refused with this
    /// error, which the import report shows; delimited text files go through CsvImport.
    /// </summary>
    internal class ExcelImport
    {
        internal const string NotInBuildMessage = "Excel workbooks are not imported by the multilingual delimited filter of this build; save the sheet as a delimited text file (csv, tsv, txt).";

        public ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, MuLiDelimitedConfig config)
        {
            throw new NotSupportedException(NotInBuildMessage);
        }
    }
}
