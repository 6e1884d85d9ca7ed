/*
 * Decides whether a document is opened after export: every filter except the binary resource
 * converter allows it.
 */
using RentaZo.Addins.Common.Framework;
using RentaZo.Project.Logic;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;

namespace RentaZo.Project.TranslationDocImportExport
{
    static class DocExportHelper
    {
        /// <summary>
        /// FilterName is compared exactly and case-sensitively, so any other name yields true.
        /// </summary>
        public static bool HasToOpenAfterExport(DocExportUnitOptions options)
        {
            bool showResult = true;

            // No openning after export if BinaryResourceConverter is chosen as the exportfilter

			if (options.FilterName == "RentaZo.DocConverters.BinaryResourceConverter.BinaryResourceConverter")
				showResult = false;

            return showResult;
        }
    }
}
