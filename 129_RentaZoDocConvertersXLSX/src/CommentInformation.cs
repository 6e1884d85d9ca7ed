/*
 * Pairs a cell reference with a shared-string body and a random GUID made at construction.
 * Conversion calls are forwarded to that SharedString: converting to importable form, reading its
 * content, and converting back to exportable form.
 */
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.XLSX
{
    internal class CommentInformation
    {
        private Guid commentGuid;
        private readonly SharedString content;
        private readonly string cellRef;
        internal string Guid => commentGuid.ToString();
        internal string CellRef => cellRef;

        internal CommentInformation(string cellref, SharedString content)
        {
            cellRef = cellref;
            this.content = content;
            // Set only here in this class, so Guid returns the same string for the object's whole
            // life.
            commentGuid = System.Guid.NewGuid();
        }

        internal void ConvertStringsToImportableForm(StructureCatalog rprCatalog, bool processBreakingWs, bool importNewlineInline)
        {
            content.ConvertStringsToImportableForm(rprCatalog, processBreakingWs, importNewlineInline);
        }

        internal IEnumerable<ITransUnitObject> Content()
        {
            return content.Content();
        }

        internal void ConvertStringsToExportableFormForm(StructureCatalog rprCatalog)
        {
            content.ConvertStringsToExportableFormForm(rprCatalog);
        }
    }
}
