/*
 * Defines the two messages exchanged before a document sync. The request says which kinds of
 * change the client wants checked and what it already knows, and the response answers with one
 * flag per kind of change. Each type writes a flag word first and then its fields, and its
 * ByteBuffer constructor must read them back in the same order, so any change to CompactSave needs
 * a matching change in the reading constructor.
 */
using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    public class BeforeSyncRequest : ICompactSerializable
    {
        public Guid ServerProjectGuid;
        public bool CheckNewDocs;
        public bool CheckRemovedDocs;
        public bool CheckResourceListChanges;
        public DateTime? ResourceListServerTimestamp;
        public bool CheckDocUpdates;
        public TimeStamp DocumentServerTimestamp;
        public Guid[] DocumentsKnownByClient = new Guid[0];

        public BeforeSyncRequest(Guid serverProjectId)
        {
            this.ServerProjectGuid = serverProjectId;
        }

        /// <summary>
        /// Flags 1, 2, 3 and 5 carry the check options, while 4 and 6 only mark whether the
        /// optional timestamps follow. The response numbers its flags differently, using 4 for
        /// resource-list changes.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            var h = new CompactSerializationHelper(buf, false, false);
            if (this.CheckDocUpdates)
                h.SetFlag(1);
            if (this.CheckNewDocs)
                h.SetFlag(2);
            if (this.CheckRemovedDocs)
                h.SetFlag(3);
            if (DocumentServerTimestamp != null)
                h.SetFlag(4);
            if (CheckResourceListChanges)
                h.SetFlag(5);
            if (ResourceListServerTimestamp != null)
                h.SetFlag(6);

            h.SaveFlags();

            // After the flags come the project GUID and the known-document array, then the
            // document timestamp ahead of the resource-list timestamp; the reading constructor
            // expects exactly this order.
            buf.WriteGUID(this.ServerProjectGuid);
            buf.CompactSaveArray(this.DocumentsKnownByClient);
            if (DocumentServerTimestamp != null)
                DocumentServerTimestamp.CompactSave(buf);
            if (ResourceListServerTimestamp != null)
                buf.WriteDateTime(ResourceListServerTimestamp.Value);
        }

        public BeforeSyncRequest(ByteBuffer buf)
        {
            var h = new CompactSerializationHelper(buf);

            CheckDocUpdates = h.IsFlagSet(1);
            CheckNewDocs = h.IsFlagSet(2);
            CheckRemovedDocs = h.IsFlagSet(3);
            CheckResourceListChanges = h.IsFlagSet(5);
            // Reads follow the write order of CompactSave; each timestamp is read only when flag 4
            // or 6 says it was written, otherwise it stays null.
            ServerProjectGuid = buf.ReadGUID();
            DocumentsKnownByClient = buf.CreateAndCompactLoadArrayGuid();

            DocumentServerTimestamp = null;
            if (h.IsFlagSet(4))
                DocumentServerTimestamp = new TimeStamp(buf);

            ResourceListServerTimestamp = null;
            if (h.IsFlagSet(6))
                ResourceListServerTimestamp = buf.ReadDateTime();

            // When the helper reports a skip region, moves the buffer to its end so bytes past the
            // fields read here are not left for the next reader.
            if ((h.GetSkipBytes()))
            {
                h.SkipToEndOfSkipRegion();
            }
        }
    }

    public class BeforeSyncResponse : ICompactSerializable
    {
        public bool HasNewDocuments;
        public bool HasRemovedDocuments;
        public bool HasDocumentChanges;
        public bool HasResourceListChanges;

        public BeforeSyncResponse()
        {
        }

        /// <summary>
        /// Writes only the flag word, because the four booleans are the whole answer.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);

            if (HasDocumentChanges)
                h.SetFlag(1);

            if (HasNewDocuments)
                h.SetFlag(2);

            if (HasRemovedDocuments)
                h.SetFlag(3);

            if (HasResourceListChanges)
                h.SetFlag(4);

            h.SaveFlags();
        }

        public BeforeSyncResponse(ByteBuffer buf)
        {
            CompactSerializationHelper h = new CompactSerializationHelper(buf);

            HasDocumentChanges = h.IsFlagSet(1);
            HasNewDocuments = h.IsFlagSet(2);
            HasRemovedDocuments = h.IsFlagSet(3);
            HasResourceListChanges = h.IsFlagSet(4);

            if ((h.GetSkipBytes()))
            {
                h.SkipToEndOfSkipRegion();
            }
        }
    }
}
