/*
 * Holds the name, identifiers and target language of a document matched for update; every field is
 * read-only and set once by the constructor.
 */
using System;

namespace RentaZo.DocConverterFramework
{
    public class DocumentMatchForUpdate
    {
        public readonly string DocumentName;
        public readonly Guid DocumentGuid;
        public readonly Guid DocumentBirthId;
        public readonly string TargetLang;

        public DocumentMatchForUpdate(string docName, Guid docGuid, Guid birthId, string targetLang)
        {
            DocumentGuid = docGuid;
            DocumentName = docName;
            DocumentBirthId = birthId;
            TargetLang = targetLang;
        }
    }
}
