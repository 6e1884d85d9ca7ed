using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// A local copy's document sync request: the changes of the documents being synced, the
    /// documents the client already has (to get new ones and metadata of known ones), and which
    /// project level data (resource list, discussion topics, analysis and PTA reports) the client
    /// also wants back.
    /// </summary>
    public class ServerDocumentSyncRequest : ICompactSerializer
    {
        public Guid ServerProjectId;
        /// <summary>
        /// Set when the user confirms as a proofreader by preference (the project's confirmation
        /// status is the customer's), which decides the user's rights on confirmed rows.
        /// </summary>
        public bool PreferenceOfUserIsProofreader;

        public bool GetNewDocuments;
        public bool GetMetaOnKnowDocuments;
        public bool GetResourceListIfChanged;
        /// <summary>
        /// The time of the resource list the client has; the list is sent back only when it changed
        /// since.
        /// </summary>
        public DateTime? ResourceListServerTimestamp;
        public bool GetDiscussionTopics;
        public bool GetAnalysisAndPTAReports;

        public List<Guid> DocumentsKnownByClient = new List<Guid>();
        public List<ClientDocumentChanges> Documents = new List<ClientDocumentChanges>();

        public ServerDocumentSyncRequest(Guid serverProjectId, bool preferenceOfUserIsProofreader)
        {
            ServerProjectId = serverProjectId;
            PreferenceOfUserIsProofreader = preferenceOfUserIsProofreader;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
            ch.SetFlag_Bool(PreferenceOfUserIsProofreader, 1);
            ch.SetFlag_Bool(GetNewDocuments, 2);
            ch.SetFlag_Bool(GetMetaOnKnowDocuments, 3);
            ch.SetFlag_Bool(GetResourceListIfChanged, 4);
            ch.SetFlag_Bool(ResourceListServerTimestamp.HasValue, 5);
            ch.SetFlag_Bool(GetDiscussionTopics, 6);
            ch.SetFlag_Bool(GetAnalysisAndPTAReports, 7);
            ch.SaveFlags();
            buf.WriteGUID(ServerProjectId);
            if (ResourceListServerTimestamp.HasValue) buf.WriteDateTime(ResourceListServerTimestamp.Value);
            buf.CompactSaveArray(DocumentsKnownByClient ?? new List<Guid>());
            buf.CompactSaveArray(Documents ?? new List<ClientDocumentChanges>());
        }

        public ServerDocumentSyncRequest(ByteBuffer buf)
        {
            CompactLoad(buf);
        }

        public void CompactLoad(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);
            PreferenceOfUserIsProofreader = ch.IsFlagSet(1);
            GetNewDocuments = ch.IsFlagSet(2);
            GetMetaOnKnowDocuments = ch.IsFlagSet(3);
            GetResourceListIfChanged = ch.IsFlagSet(4);
            GetDiscussionTopics = ch.IsFlagSet(6);
            GetAnalysisAndPTAReports = ch.IsFlagSet(7);
            ServerProjectId = buf.ReadGUID();
            if (ch.IsFlagSet(5)) ResourceListServerTimestamp = buf.ReadDateTime();
            DocumentsKnownByClient = new List<Guid>(buf.CreateAndCompactLoadArrayGuid());
            Documents = new List<ClientDocumentChanges>(buf.CreateAndCompactLoadArray(false, b => new ClientDocumentChanges(b)));
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
    }
}
