using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// What the client sends about one document of a local copy in a document sync request: the
    /// rows changed locally since the last sync (ChangesIndexes[i] is the row index of
    /// ChangesRows[i]), the time stamps of the last sync, the row ids when split/join is allowed,
    /// and image and comment changes. The server answers with a <see cref="ServerDocumentChanges"/>,
    /// which carries the same fields for the changes going the other way.
    /// </summary>
    public class ClientDocumentChanges : ICompactSerializable
    {
        public Guid DocumentGuid;
        public string TargetLang;
        /// <summary>
        /// The role in which the user works on the document (1000, 2000, 3000; 127 when not
        /// assigned).
        /// </summary>
        public ushort ClientDocumentAssignmentRole;
        public bool DocumentHasLQAModelInClient;

        /// <summary>
        /// The document comments when they changed locally; null when they did not.
        /// </summary>
        public Comment[] DocumentCommentChanges;

        public Guid? AnalysisVectorReportIDKnownByClient;
        public Guid? PTAVectorReportIDKnownByClient;

        /// <summary>
        /// Server time of the newest row the client has; TimeStamp.MinValue asks for all rows.
        /// </summary>
        public TimeStamp LastSyncWithServer;
        public TimeStamp LastSplitJoinServerTimestamp;
        public TimeStamp LastLQAModelChangeServerTimestamp;

        public TimeStamp ImagePropertiesLastSyncWithServer;
        public TimeStamp ImageLocalizedFileLastSyncWithServer;
        /// <summary>
        /// The image properties when they changed; null when they did not.
        /// </summary>
        public ImageDocumentInfo ImagePropertiesChanges;
        /// <summary>
        /// The localized image file when it changed; an empty array means it was removed, null
        /// means no change.
        /// </summary>
        public byte[] ImageLocalizedFileData;

        /// <summary>
        /// The ids of all rows, in order, sent when split/join is allowed so the other side can find
        /// the split or joined regions.
        /// </summary>
        public List<Guid> RowGuids = new List<Guid>();
        public List<int> ChangesIndexes = new List<int>();
        public List<TranslationRowImpl> ChangesRows = new List<TranslationRowImpl>();

        /// <summary>
        /// The older change lists, parallel to ChangesIndexes: the rows' source and target segments and statuses in the older
        /// in-memory document's form (105's), which the server's document sync job (237's ServerDocumentSyncJob) reads and fills.
        /// They are not sent: that job makes them from ChangesRows when a request arrives and ChangesRows from them before its
        /// response goes out (237's DocumentSyncOlderRows).
        /// </summary>
        public List<RentaZo.Common.Segment> ChangesSourceSegments = new List<RentaZo.Common.Segment>();
        public List<RentaZo.Common.Segment> ChangesTargetSegments = new List<RentaZo.Common.Segment>();
        public List<RentaZo.Common.TranslationSegmentStatus> ChangesStatuses = new List<RentaZo.Common.TranslationSegmentStatus>();

        public ClientDocumentChanges()
        { }

        public bool HasRowChangesToCommit()
        {
            return ChangesIndexes != null && ChangesIndexes.Count > 0;
        }

        public bool HasImagePropertiesChange()
        {
            return ImagePropertiesChanges != null;
        }

        public bool HasImageLocalizedFileChange()
        {
            return ImageLocalizedFileData != null;
        }

        /// <summary>
        /// Flags 1 to 12 mark the optional fields of this class; flags 13 and up are left to
        /// <see cref="ServerDocumentChanges"/>, which writes its own fields after these.
        /// </summary>
        public virtual void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
            setFlags(ch);
            ch.SaveFlags();
            saveFields(buf);
        }

        protected void setFlags(CompactSerializationHelper ch)
        {
            ch.SetFlag_StringIsNotNullOrEmpty(TargetLang, 1);
            ch.SetFlag_Bool(DocumentHasLQAModelInClient, 2);
            ch.SetFlag_ObjectIsNotNull(DocumentCommentChanges, 3);
            ch.SetFlag_Bool(AnalysisVectorReportIDKnownByClient.HasValue, 4);
            ch.SetFlag_Bool(PTAVectorReportIDKnownByClient.HasValue, 5);
            ch.SetFlag_ObjectIsNotNull(LastSyncWithServer, 6);
            ch.SetFlag_ObjectIsNotNull(LastSplitJoinServerTimestamp, 7);
            ch.SetFlag_ObjectIsNotNull(LastLQAModelChangeServerTimestamp, 8);
            ch.SetFlag_ObjectIsNotNull(ImagePropertiesLastSyncWithServer, 9);
            ch.SetFlag_ObjectIsNotNull(ImageLocalizedFileLastSyncWithServer, 10);
            ch.SetFlag_ObjectIsNotNull(ImagePropertiesChanges, 11);
            ch.SetFlag_ObjectIsNotNull(ImageLocalizedFileData, 12);
        }

        protected void saveFields(ByteBuffer buf)
        {
            buf.WriteGUID(DocumentGuid);
            buf.WriteNByteUint(2, ClientDocumentAssignmentRole);
            if (!string.IsNullOrEmpty(TargetLang)) buf.WriteString(TargetLang);
            if (DocumentCommentChanges != null) buf.CompactSaveArray(DocumentCommentChanges);
            if (AnalysisVectorReportIDKnownByClient.HasValue) buf.WriteGUID(AnalysisVectorReportIDKnownByClient.Value);
            if (PTAVectorReportIDKnownByClient.HasValue) buf.WriteGUID(PTAVectorReportIDKnownByClient.Value);
            if (LastSyncWithServer != null) LastSyncWithServer.CompactSave(buf);
            if (LastSplitJoinServerTimestamp != null) LastSplitJoinServerTimestamp.CompactSave(buf);
            if (LastLQAModelChangeServerTimestamp != null) LastLQAModelChangeServerTimestamp.CompactSave(buf);
            if (ImagePropertiesLastSyncWithServer != null) ImagePropertiesLastSyncWithServer.CompactSave(buf);
            if (ImageLocalizedFileLastSyncWithServer != null) ImageLocalizedFileLastSyncWithServer.CompactSave(buf);
            if (ImagePropertiesChanges != null) ImagePropertiesChanges.CompactSave(buf);
            if (ImageLocalizedFileData != null)
            {
                buf.WriteInt(ImageLocalizedFileData.Length);
                buf.Write(ImageLocalizedFileData);
            }
            buf.CompactSaveArray(RowGuids ?? new List<Guid>());
            buf.CompactSaveArray(ChangesIndexes ?? new List<int>());
            buf.CompactSaveArray(ChangesRows ?? new List<TranslationRowImpl>());
        }

        public ClientDocumentChanges(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);
            loadFields(buf, ch);
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }

        /// <summary>
        /// For <see cref="ServerDocumentChanges"/>: it reads the header itself, then these fields.
        /// </summary>
        protected ClientDocumentChanges(ByteBuffer buf, CompactSerializationHelper ch)
        {
            loadFields(buf, ch);
        }

        private void loadFields(ByteBuffer buf, CompactSerializationHelper ch)
        {
            DocumentGuid = buf.ReadGUID();
            ClientDocumentAssignmentRole = (ushort)buf.ReadNByteUint(2);
            if (ch.IsFlagSet(1)) TargetLang = buf.ReadString();
            if (ch.IsFlagSet(3)) DocumentCommentChanges = buf.CreateAndCompactLoadArray(false, b => new Comment(b));
            DocumentHasLQAModelInClient = ch.IsFlagSet(2);
            if (ch.IsFlagSet(4)) AnalysisVectorReportIDKnownByClient = buf.ReadGUID();
            if (ch.IsFlagSet(5)) PTAVectorReportIDKnownByClient = buf.ReadGUID();
            if (ch.IsFlagSet(6)) LastSyncWithServer = new TimeStamp(buf);
            if (ch.IsFlagSet(7)) LastSplitJoinServerTimestamp = new TimeStamp(buf);
            if (ch.IsFlagSet(8)) LastLQAModelChangeServerTimestamp = new TimeStamp(buf);
            if (ch.IsFlagSet(9)) ImagePropertiesLastSyncWithServer = new TimeStamp(buf);
            if (ch.IsFlagSet(10)) ImageLocalizedFileLastSyncWithServer = new TimeStamp(buf);
            if (ch.IsFlagSet(11)) ImagePropertiesChanges = new ImageDocumentInfo(buf);
            if (ch.IsFlagSet(12)) ImageLocalizedFileData = buf.ReadBytes(buf.ReadInt());
            RowGuids = new List<Guid>(buf.CreateAndCompactLoadArrayGuid());
            ChangesIndexes = new List<int>(buf.CreateAndCompactLoadArrayInt());
            ChangesRows = new List<TranslationRowImpl>(buf.CreateAndCompactLoadArray(false, b => new TranslationRowImpl(b)));
        }
    }
}
