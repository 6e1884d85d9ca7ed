/*
 * Holds the name, guid, birth id and target language of a document matched for update; the
 * constructor sets all four once and they stay read-only after that.
 */
using System;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Represents documents found update match for imported document.
    /// </summary>
    public class DocumentMatchForUpdate
    {
        public readonly string DocumentName;
        public readonly Guid DocumentGuid;
        public readonly Guid DocumentBirthId;
        public readonly string TargetLang;

        /// <summary>
        /// Stores each argument as given, with no checks for null or empty values.
        /// </summary>
        public DocumentMatchForUpdate(string docName, Guid docGuid, Guid birthId, string targetLang)
        {
            DocumentGuid = docGuid;
            DocumentName = docName;
            DocumentBirthId = birthId;
            TargetLang = targetLang;
        }
    }
}
