/*
 * Declares the server contract for document work: saving, synchronizing, delivery, listing
 * documents and segments, and reading translation document data in pieces. The two read calls pair
 * up: the Begin call reports a total stream size, and the chunk call then takes a byte count and
 * an offset into that stream.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Translation2SQL;

namespace RentaZo.Networking.Common.ServerDocument
{
    /// <summary>
    /// The values are set explicitly, so the stored numbers stay the same if the members are
    /// reordered.
    /// </summary>
    public enum SerializationMethod
    {
        dotNET = 0,
        Custom = 1
    }

    public interface IServerDocumentManager
    {
        void ApplyServerProjectChanges(ServerProjectDetailedInfo spdi, string projectDataPath, ITransactionAndConnectionScope transactionConnectionScope);
        byte[] ServerSideSaveCS(byte[] requestBytes);
        /// <summary>
        /// The two overloads start a synchronization from either an uploaded file ID or raw request
        /// bytes, and each returns a Guid.
        /// </summary>
        Guid BeginSynchronize(Guid uploadFileId);
        Guid BeginSynchronize(byte[] requestBytes);
        DeliveryResponse DeliverDocument(DeliveryRequest deliveryParams);
        List<SQLDocumentTableEntry> GetDocumentList();
        List<SQLDocumentRowTableEntry> GetSegmentList(int DocIdx);
        void BeginGetTranslationDocumentData(Guid serverProjectGuid, Guid documentGuid, out long streamSize);
        int GetTranslationDocumentDataChunk(int byteCount, out byte[] buffer, long offset);

        /// <summary>
        /// Members marked Obsolete still belong to the interface, so every implementation must
        /// provide them, and callers get a compiler warning.
        /// </summary>
        [Obsolete("This function is not supported in version 4.5+.")]
        DocumentStatus DeliverDocument(Guid serverProjectGuid, Guid documentGuid, bool preferenceOfUserIsProofreader);

        [Obsolete("This function is not supported in version 4.5+.")]
        Guid BeginConnectProject(Guid projectGuid, byte[] clientChangeInfoListBytes);

        [Obsolete("This function is not supported in version 4.5+.")]
        Guid BeginUpdateDocument(Guid projectGuid, byte[] clientChangeLogBytes);

        [Obsolete("This function is not supported in version 4.5+.")]
        bool GetIsDocumentUpdateReady(Guid sessionId);

        [Obsolete("This function is not supported in version 4.5+.")]
        int GetDocumentUpdateResultBytes(Guid sessionId, out byte[] data, int byteCount, long offset);

        [Obsolete("This function is not supported in version 4.5+.")]
        void EndGetDocumentUpdateResultBytes(Guid sessionId);

        [Obsolete("This function is not supported in version 4.5+.")]
        byte[] ServerSideSaveCS(Guid documentGuid, Guid projectGuid, TimeStamp clientLastModifiedInServerDB,
            byte? clientDocumentAssignmentRole, bool preferenceOfUserIsProofreader, byte[] clientChangeLog);
    }
}
