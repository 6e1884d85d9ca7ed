/*
 * Writes and reads a document's extended version information to and from streams, with flags that
 * give the direction of transfer.
 */
using System;
using System.IO;

namespace RentaZo.Translation.Versioning
{
    public interface IVersionHistorySerializer
    {
        string FileName { get; }

        void Serialize(ExtendedDocumentInfo info, Stream destination, bool clientToServer = false);

        ExtendedDocumentInfo Deserialize(Stream source, Guid docGuid, bool fromServer = false);
    }
}
