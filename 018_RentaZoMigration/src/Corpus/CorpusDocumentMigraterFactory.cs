/*
 * Picks the row migrater for a corpus document. Only data version 1 is accepted, and only the
 * bilingual, monolingual and alignment types; any other input throws ArgumentException. Each
 * accepted call returns a new CorpusDocumentMigraterV1 for the requested type.
 */
using System;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Migration.Corpus
{
    /// <summary>
    /// Constructs an ICorpusDocumentMigrater implementation to be used by the Corpus migrater.
    /// </summary>
    public class CorpusDocumentMigraterFactory : ICorpusDocumentMigraterFactory
    {
        public ICorpusDocumentMigrater Create(int dataVersion, RefDocType docType)
        {
            if (dataVersion != 1)
                throw new ArgumentException("Data version " + dataVersion + " not supported.");

            if (docType != RefDocType.Bilingual && docType != RefDocType.Monolingual && docType != RefDocType.Alignment)
                throw new ArgumentException("Document type " + docType + " cannot be migrated.");

            return new CorpusDocumentMigraterV1(docType);
        }
    }
}
