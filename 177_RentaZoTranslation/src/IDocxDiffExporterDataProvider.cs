/*
 * Read-only data for exporting a DOCX diff: all rows, the document version, per-row history by
 * Guid, and the target language.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using System;
using System.Collections.Generic;

namespace RentaZo.Translation
{
    public interface IDocxDiffExporterDataProvider
    {
        int AllRowCount { get; } // non-filtered, non invisible

        MajorVersionInfo DocVersion { get; }

        ReadOnlyRowCollection Rows { get; }

        List<TranslationRow> GetRowVersionHistory(Guid rowId);

        string TargetLangCode { get; }
    }
}
