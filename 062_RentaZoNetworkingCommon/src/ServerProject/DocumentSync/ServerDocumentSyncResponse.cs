using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// The server's answer to a <see cref="ServerDocumentSyncRequest"/>: one
    /// <see cref="ServerDocumentChanges"/> a synced or new document, the documents no longer
    /// assigned to the user, the user's project roles, the project settings a local copy follows,
    /// and, when asked for, the resource list, the discussion topics and the analysis and PTA
    /// reports.
    /// </summary>
    public class ServerDocumentSyncResponse : ICompactSerializer
    {
        /// <summary>
        /// The project's resources: heavy resources a kind (null when that kind is not sent) and the
        /// light resources, with the time of the list's last change.
        /// </summary>
        public class ProjectResources : ICompactSerializable
        {
            public DateTime ChangeTimestamp;
            public bool CheckoutOfflineTMTB;
            public HeavyResourceInfo[] TMs;
            public HeavyResourceInfo[] TBs;
            public HeavyResourceInfo[] LiveDocs;
            public HeavyResourceInfo[] Muses;
            public ServerProjectResourceInfo[] LightResources;
            /// <summary>
            /// Type names of the light resources that changed.
            /// </summary>
            public string[] ChangedLightResources;

            public ProjectResources(DateTime changeTimestamp, bool checkoutOfflineTMTB)
            {
                ChangeTimestamp = changeTimestamp;
                CheckoutOfflineTMTB = checkoutOfflineTMTB;
            }

            public void CompactSave(ByteBuffer buf)
            {
                CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
                ch.SetFlag_Bool(CheckoutOfflineTMTB, 1);
                ch.SetFlag_ObjectIsNotNull(TMs, 2);
                ch.SetFlag_ObjectIsNotNull(TBs, 3);
                ch.SetFlag_ObjectIsNotNull(LiveDocs, 4);
                ch.SetFlag_ObjectIsNotNull(Muses, 5);
                ch.SetFlag_ObjectIsNotNull(LightResources, 6);
                ch.SetFlag_ObjectIsNotNull(ChangedLightResources, 7);
                ch.SaveFlags();
                buf.WriteDateTime(ChangeTimestamp);
                if (TMs != null) buf.CompactSaveArray(TMs, false, saveHeavyResource);
                if (TBs != null) buf.CompactSaveArray(TBs, false, saveHeavyResource);
                if (LiveDocs != null) buf.CompactSaveArray(LiveDocs, false, saveHeavyResource);
                if (Muses != null) buf.CompactSaveArray(Muses, false, saveHeavyResource);
                if (LightResources != null) buf.CompactSaveArray(LightResources, false, saveLightResource);
                if (ChangedLightResources != null) buf.CompactSaveArray(ChangedLightResources);
            }

            public ProjectResources(ByteBuffer buf)
            {
                CompactSerializationHelper ch = new CompactSerializationHelper(buf);
                CheckoutOfflineTMTB = ch.IsFlagSet(1);
                ChangeTimestamp = buf.ReadDateTime();
                if (ch.IsFlagSet(2)) TMs = buf.CreateAndCompactLoadArray(false, loadHeavyResource);
                if (ch.IsFlagSet(3)) TBs = buf.CreateAndCompactLoadArray(false, loadHeavyResource);
                if (ch.IsFlagSet(4)) LiveDocs = buf.CreateAndCompactLoadArray(false, loadHeavyResource);
                if (ch.IsFlagSet(5)) Muses = buf.CreateAndCompactLoadArray(false, loadHeavyResource);
                if (ch.IsFlagSet(6)) LightResources = buf.CreateAndCompactLoadArray(false, loadLightResource);
                if (ch.IsFlagSet(7)) ChangedLightResources = buf.CreateAndCompactLoadArrayString();
                if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
            }

            private static void saveHeavyResource(HeavyResourceInfo r, ByteBuffer buf)
            {
                CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
                ch.SetFlag_Bool(r.IsPrimary, 1);
                ch.SetFlag_Bool(r.HandledLocally, 2);
                ch.SetFlag_Bool(r.IsMaster, 3);
                ch.SetFlag_Bool(r.ExcludeFromQA, 4);
                ch.SetFlag_StringIsNotNullOrEmpty(r.LanguageCode, 5);
                ch.SetFlag_StringIsNotNullOrEmpty(r.FilterName, 6);
                ch.SaveFlags();
                buf.WriteGUID(r.Guid);
                buf.WriteGUID(r.FilterGuid);
                buf.WriteInt(r.Rank);
                if (!string.IsNullOrEmpty(r.LanguageCode)) buf.WriteString(r.LanguageCode);
                if (!string.IsNullOrEmpty(r.FilterName)) buf.WriteString(r.FilterName);
            }

            private static HeavyResourceInfo loadHeavyResource(ByteBuffer buf)
            {
                CompactSerializationHelper ch = new CompactSerializationHelper(buf);
                Guid guid = buf.ReadGUID();
                Guid filterGuid = buf.ReadGUID();
                int rank = buf.ReadInt();
                string languageCode = ch.IsFlagSet(5) ? buf.ReadString() : null;
                string filterName = ch.IsFlagSet(6) ? buf.ReadString() : null;
                return new HeavyResourceInfo(guid, ch.IsFlagSet(1), rank, languageCode, filterGuid, ch.IsFlagSet(2), ch.IsFlagSet(3), ch.IsFlagSet(4), filterName);
            }

            private static void saveLightResource(ServerProjectResourceInfo r, ByteBuffer buf)
            {
                CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
                ch.SetFlag_Bool(r.Primary, 1);
                ch.SetFlag_StringIsNotNullOrEmpty(r.ObjectId, 2);
                ch.SetFlag_StringIsNotNullOrEmpty(r.ResourceTypeName, 3);
                ch.SaveFlags();
                buf.WriteGUID(r.ResourceGuid);
                if (!string.IsNullOrEmpty(r.ObjectId)) buf.WriteString(r.ObjectId);
                if (!string.IsNullOrEmpty(r.ResourceTypeName)) buf.WriteString(r.ResourceTypeName);
            }

            private static ServerProjectResourceInfo loadLightResource(ByteBuffer buf)
            {
                CompactSerializationHelper ch = new CompactSerializationHelper(buf);
                Guid guid = buf.ReadGUID();
                string objectId = ch.IsFlagSet(2) ? buf.ReadString() : null;
                string typeName = ch.IsFlagSet(3) ? buf.ReadString() : null;
                return new ServerProjectResourceInfo(guid, ch.IsFlagSet(1), objectId, typeName);
            }
        }

        public List<ServerDocumentChanges> Documents = new List<ServerDocumentChanges>();
        /// <summary>
        /// Known documents that are no longer assigned to the user (or were removed).
        /// </summary>
        public List<Guid> DocumentsRemoved = new List<Guid>();
        public ServerProjectRoles UserRoleInProject;

        public bool? AllowSplitJoin;
        public bool StrictSubLangMatching;
        public bool StrictSubLangMatchingLiveDocs;
        public bool StrictSubLangMatchingTM;
        public bool OmitHitsWithNoTargetTerm;
        public bool MTPluginsDisabled;
        public bool DisableLocalCopyMTChange;
        public bool TBPluginsDisabled;
        public bool TMPluginsDisabled;
        public bool ProjectAndDocDiscussionsAreDisabled;
        public bool QTermDiscussionsAreDisabled;
        public bool? PreventDeliveryOnQAError;
        public bool SourceEditingDisabled;
        public bool SegmentLockingAllowed;

        /// <summary>
        /// Documents that have discussion topics; sent when the request asked for them.
        /// </summary>
        public List<Guid> DocumentsWithDiscussionTopics = new List<Guid>();
        /// <summary>
        /// The project's resource list when it was asked for and changed; null otherwise.
        /// </summary>
        public ProjectResources ProjectResourceList;
        /// <summary>
        /// The project's analysis and PTA reports when asked for. Their type is the reader's: it is
        /// read by the factory the reader passes.
        /// </summary>
        public ICompactSerializable ProjectAnalysisAndPTAReports;

        public ServerDocumentSyncResponse()
        { }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
            ch.SetFlag_Bool(AllowSplitJoin.HasValue, 1);
            ch.SetFlag_Bool(AllowSplitJoin == true, 2);
            ch.SetFlag_Bool(StrictSubLangMatching, 3);
            ch.SetFlag_Bool(StrictSubLangMatchingLiveDocs, 4);
            ch.SetFlag_Bool(StrictSubLangMatchingTM, 5);
            ch.SetFlag_Bool(OmitHitsWithNoTargetTerm, 6);
            ch.SetFlag_Bool(MTPluginsDisabled, 7);
            ch.SetFlag_Bool(DisableLocalCopyMTChange, 8);
            ch.SetFlag_Bool(TBPluginsDisabled, 9);
            ch.SetFlag_Bool(TMPluginsDisabled, 10);
            ch.SetFlag_Bool(ProjectAndDocDiscussionsAreDisabled, 11);
            ch.SetFlag_Bool(QTermDiscussionsAreDisabled, 12);
            ch.SetFlag_Bool(PreventDeliveryOnQAError.HasValue, 13);
            ch.SetFlag_Bool(PreventDeliveryOnQAError == true, 14);
            ch.SetFlag_Bool(SourceEditingDisabled, 15);
            ch.SetFlag_Bool(SegmentLockingAllowed, 16);
            ch.SetFlag_ObjectIsNotNull(ProjectResourceList, 17);
            ch.SetFlag_ObjectIsNotNull(ProjectAnalysisAndPTAReports, 18);
            ch.SaveFlags();
            buf.WriteInt((int)UserRoleInProject);
            buf.CompactSaveArray(Documents ?? new List<ServerDocumentChanges>());
            buf.CompactSaveArray(DocumentsRemoved ?? new List<Guid>());
            buf.CompactSaveArray(DocumentsWithDiscussionTopics ?? new List<Guid>());
            if (ProjectResourceList != null) ProjectResourceList.CompactSave(buf);
            if (ProjectAnalysisAndPTAReports != null) ProjectAnalysisAndPTAReports.CompactSave(buf);
        }

        /// <summary>
        /// Reads a response with no reports (a response with reports needs their factory) from a
        /// server that no longer uses the binary formatter.
        /// </summary>
        public ServerDocumentSyncResponse(ByteBuffer buf)
            : this(buf, null, true)
        { }

        /// <param name="reportsFactory">Reads the analysis and PTA reports; null when the request
        /// did not ask for them.</param>
        /// <param name="binaryFormatterEliminated">True for servers that send no binary formatted
        /// data (see <see cref="ServerDocumentChanges(ByteBuffer, bool)"/>).</param>
        public ServerDocumentSyncResponse(ByteBuffer buf, Func<ByteBuffer, ICompactSerializable> reportsFactory, bool binaryFormatterEliminated)
        {
            load(buf, reportsFactory, binaryFormatterEliminated);
        }

        /// <summary>
        /// Reads into this instance, as the one-argument constructor does.
        /// </summary>
        public void CompactLoad(ByteBuffer buf)
        {
            load(buf, null, true);
        }

        private void load(ByteBuffer buf, Func<ByteBuffer, ICompactSerializable> reportsFactory, bool binaryFormatterEliminated)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);
            if (ch.IsFlagSet(1)) AllowSplitJoin = ch.IsFlagSet(2);
            StrictSubLangMatching = ch.IsFlagSet(3);
            StrictSubLangMatchingLiveDocs = ch.IsFlagSet(4);
            StrictSubLangMatchingTM = ch.IsFlagSet(5);
            OmitHitsWithNoTargetTerm = ch.IsFlagSet(6);
            MTPluginsDisabled = ch.IsFlagSet(7);
            DisableLocalCopyMTChange = ch.IsFlagSet(8);
            TBPluginsDisabled = ch.IsFlagSet(9);
            TMPluginsDisabled = ch.IsFlagSet(10);
            ProjectAndDocDiscussionsAreDisabled = ch.IsFlagSet(11);
            QTermDiscussionsAreDisabled = ch.IsFlagSet(12);
            if (ch.IsFlagSet(13)) PreventDeliveryOnQAError = ch.IsFlagSet(14);
            SourceEditingDisabled = ch.IsFlagSet(15);
            SegmentLockingAllowed = ch.IsFlagSet(16);
            UserRoleInProject = (ServerProjectRoles)buf.ReadInt();
            Documents = new List<ServerDocumentChanges>(buf.CreateAndCompactLoadArray(false, b => new ServerDocumentChanges(b, binaryFormatterEliminated)));
            DocumentsRemoved = new List<Guid>(buf.CreateAndCompactLoadArrayGuid());
            DocumentsWithDiscussionTopics = new List<Guid>(buf.CreateAndCompactLoadArrayGuid());
            if (ch.IsFlagSet(17)) ProjectResourceList = new ProjectResources(buf);
            if (ch.IsFlagSet(18))
            {
                if (reportsFactory == null)
                    throw new InvalidOperationException("The sync response holds analysis and PTA reports, but no reader was given for them.");
                ProjectAnalysisAndPTAReports = reportsFactory(buf);
            }
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
    }
}
