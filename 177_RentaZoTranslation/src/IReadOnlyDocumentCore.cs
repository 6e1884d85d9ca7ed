/*
 * Minimal read-only view of a document: an identity Guid, the name, the target language code and a
 * read-only collection of rows.
 */
using System;
using System.Collections.Generic;

using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    public interface IReadOnlyDocumentCore
    {
        Guid BirthId { get; }

        string DocumentName { get; }
        
        string TargetLangCode { get; }

        IReadOnlyCollection<TranslationRow> Rows { get; }
    }
}
