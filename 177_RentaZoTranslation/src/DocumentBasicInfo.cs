/*
 * Carries an immutable snapshot of a stored document: its GUID, storage id, target language, name
 * and server timestamp, each set once in the constructor and exposed as a readonly field.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.Translation
{
    /// <summary>
    /// Basic info about a document. Usable only if document exists in storage
    /// </summary>
    public class DocumentBasicInfo
    {
        public readonly Guid DocumentGuid;
        public readonly int StorageId;
        public readonly string TargetLang;
        public readonly string DocumentName;
        public readonly TimeStamp ServerTimestamp;

        /// <summary>
        /// Arguments are stored exactly as passed, with no null or range checks.
        /// </summary>
        public DocumentBasicInfo(Guid documentGuid, int storageId, string targetLang, string documentName, TimeStamp serverTimerstamp)
        {
            this.DocumentGuid = documentGuid;
            this.DocumentName = documentName;
            this.StorageId = storageId;
            this.TargetLang = targetLang;
            this.ServerTimestamp = serverTimerstamp;
        }

    }
}
