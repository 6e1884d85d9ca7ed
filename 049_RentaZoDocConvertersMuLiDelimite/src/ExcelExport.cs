using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// The workbook side of the filter's export and of joining the languages' exports into one workbook. Not written (see
    /// ExcelImport): no workbook is imported, so none is exported; a call is refused with ExcelImport's error.
    /// </summary>
    internal class ExcelExport
    {
        public ExcelExport(MuLiDelimitedConfig config, IProgressContext progressContext)
        {
        }

        internal static void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, MuLiDelimitedConfig config)
        {
            throw new NotSupportedException(ExcelImport.NotInBuildMessage);
        }

        public void UnifyExports(string targetFilePath, List<ExportUnitBase.Document> files)
        {
            throw new NotSupportedException(ExcelImport.NotInBuildMessage);
        }
    }
}
