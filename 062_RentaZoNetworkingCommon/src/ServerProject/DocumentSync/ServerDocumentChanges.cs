using System;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// What the server sends back about one document in a document sync response. The inherited
    /// fields carry the rows changed on the server (to be committed on the client), the image
    /// changes and the comments; the fields here carry the document's workflow data, the outcome of
    /// the client's own changes (rejected and merged segments with the versions that lost), the
    /// divisions, and the hashes of all target segments so the client can verify its content.
    /// A document the server could not sync has Exception set and nothing else.
    /// </summary>
    public class ServerDocumentChanges : ClientDocumentChanges
    {
        public string DocumentName;
        public Exception Exception;

        public ushort WorkflowStatus;
        public DateTime Deadline = DateTime.MinValue;
        public int MajorVersion;
        public int MinorVersion;

        public UserAssignmentInfo[] UserAssignments = new UserAssignmentInfo[0];
        public DocumentBiddingInfo[] BiddingInfo;
        public bool UserCanBid;
        public BiddingStatus BiddingStatus = BiddingStatus.NotApplicable;

        /// <summary>
        /// Server time stamp given to the rows the client uploaded in this exchange.
        /// </summary>
        public TimeStamp ServerTimeStampForClientChanges;
        /// <summary>
        /// Client rows that the server rejected; the client marks them as conflicts.
        /// </summary>
        public List<Guid> RejectedSegmentGuids = new List<Guid>();
        /// <summary>
        /// Client rows that the server merged with a conflicting server change; the losing
        /// versions are in <see cref="ConflictRowsLostVersion"/>.
        /// </summary>
        public List<Guid> MergedSegmentGuids = new List<Guid>();
        public List<TranslationRowImpl> ConflictRowsLostVersion = new List<TranslationRowImpl>();
        /// <summary>
        /// Hash code of the target of every row of the server document, in row order.
        /// </summary>
        public int[] TargetSegmentHashes = new int[0];

        /// <summary>
        /// The document's divisions; null when the document is not divided.
        /// </summary>
        public DivisionInfo[] Divisions;

        public MinRequiredVersion MinRequiredClientVersion;
        public bool SourceEditingDisabled;
        public bool SegmentLockingToggleDisabled;

        /// <summary>
        /// Analysis vectors that changed on the server since the report the client knows; null
        /// when unchanged.
        /// </summary>
        public AnalysisVectors ChangedAnalysisVectors;
        public PostTranslationAnalysisVectors ChangedPTAVectors;
        /// <summary>
        /// The document's LQA model when it changed on the server; null when unchanged.
        /// </summary>
        public LQAModel DocumentLQAModelChange;

        public ServerDocumentChanges()
        { }

        /// <summary>
        /// Whether the document is a live (online) document, as the server's document sync job (237's ServerDocumentSyncJob)
        /// records it; not sent (the client knows the type of its documents).
        /// </summary>
        public bool LiveDocument;

        // The older assignment members (237's ServerDocumentSyncJob sets them): each reads and writes the user name or the
        // deadline of the UserAssignments entry of its role (1000 translator, 2000 reviewer 1, 3000 reviewer 2), so they are sent.
        public string AssignedTranslatorName { get { return assignedName(1000); } set { setAssignedName(1000, value); } }
        public DateTime TranslatorDeadline { get { return assignmentDeadline(1000); } set { setAssignmentDeadline(1000, value); } }
        public string AssignedReviewer1Name { get { return assignedName(2000); } set { setAssignedName(2000, value); } }
        public DateTime Reviewer1Deadline { get { return assignmentDeadline(2000); } set { setAssignmentDeadline(2000, value); } }
        public string AssignedReviewer2Name { get { return assignedName(3000); } set { setAssignedName(3000, value); } }
        public DateTime Reviewer2Deadline { get { return assignmentDeadline(3000); } set { setAssignmentDeadline(3000, value); } }

        private UserAssignmentInfo findAssignment(ushort role)
        {
            return UserAssignments == null ? null : Array.Find(UserAssignments, a => a != null && a.Role == role);
        }

        /// <summary>The role's entry; made (in role order) when there is none.</summary>
        private UserAssignmentInfo assignment(ushort role)
        {
            UserAssignmentInfo info = findAssignment(role);
            if (info == null)
            {
                List<UserAssignmentInfo> assignments = new List<UserAssignmentInfo>(UserAssignments ?? new UserAssignmentInfo[0]);
                info = new UserAssignmentInfo { Role = role };
                assignments.Add(info);
                assignments.Sort((x, y) => x.Role.CompareTo(y.Role));
                UserAssignments = assignments.ToArray();
            }
            return info;
        }

        private string assignedName(ushort role)
        {
            UserAssignmentInfo info = findAssignment(role);
            return info == null || info.UserNames == null || info.UserNames.Length == 0 ? null : info.UserNames[0];
        }

        private void setAssignedName(ushort role, string userName)
        {
            if (string.IsNullOrEmpty(userName) && findAssignment(role) == null)
                return;
            assignment(role).UserNames = string.IsNullOrEmpty(userName) ? new string[0] : new[] { userName };
        }

        private DateTime assignmentDeadline(ushort role)
        {
            UserAssignmentInfo info = findAssignment(role);
            return info == null ? DateTime.MinValue : info.Deadline;
        }

        private void setAssignmentDeadline(ushort role, DateTime deadline)
        {
            if (deadline == DateTime.MinValue && findAssignment(role) == null)
                return;
            assignment(role).Deadline = deadline;
        }

        public bool HasConflicts()
        {
            return (RejectedSegmentGuids != null && RejectedSegmentGuids.Count > 0)
                || (MergedSegmentGuids != null && MergedSegmentGuids.Count > 0);
        }

        /// <summary>
        /// The inherited fields come first (their flags are 1 to 12), then these (flags 13 to 25).
        /// The exception is sent as its message (flag 13, flag 14 when it is a UserException).
        /// </summary>
        public override void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
            setFlags(ch);
            ch.SetFlag_ObjectIsNotNull(Exception, 13);
            ch.SetFlag_Bool(Exception is UserException, 14);
            ch.SetFlag_StringIsNotNullOrEmpty(DocumentName, 15);
            ch.SetFlag_ObjectIsNotNull(BiddingInfo, 16);
            ch.SetFlag_Bool(UserCanBid, 17);
            ch.SetFlag_ObjectIsNotNull(ServerTimeStampForClientChanges, 18);
            ch.SetFlag_ObjectIsNotNull(Divisions, 19);
            ch.SetFlag_Bool(MinRequiredClientVersion != null && MinRequiredClientVersion.IsAnySpecified, 20);
            ch.SetFlag_Bool(SourceEditingDisabled, 21);
            ch.SetFlag_Bool(SegmentLockingToggleDisabled, 22);
            ch.SetFlag_ObjectIsNotNull(ChangedAnalysisVectors, 23);
            ch.SetFlag_ObjectIsNotNull(ChangedPTAVectors, 24);
            ch.SetFlag_ObjectIsNotNull(DocumentLQAModelChange, 25);
            ch.SaveFlags();
            saveFields(buf);

            if (Exception != null) buf.WriteString(Exception.Message ?? string.Empty);
            if (!string.IsNullOrEmpty(DocumentName)) buf.WriteString(DocumentName);
            buf.WriteNByteUint(2, WorkflowStatus);
            buf.WriteDateTime(Deadline);
            buf.WriteInt(MajorVersion);
            buf.WriteInt(MinorVersion);
            buf.CompactSaveArray(UserAssignments ?? new UserAssignmentInfo[0]);
            if (BiddingInfo != null) buf.CompactSaveArray(BiddingInfo);
            buf.WriteByte((byte)BiddingStatus);
            if (ServerTimeStampForClientChanges != null) ServerTimeStampForClientChanges.CompactSave(buf);
            buf.CompactSaveArray(RejectedSegmentGuids ?? new List<Guid>());
            buf.CompactSaveArray(MergedSegmentGuids ?? new List<Guid>());
            buf.CompactSaveArray(ConflictRowsLostVersion ?? new List<TranslationRowImpl>());
            buf.CompactSaveArray(TargetSegmentHashes ?? new int[0]);
            if (Divisions != null) buf.CompactSaveArray(Divisions);
            if (MinRequiredClientVersion != null && MinRequiredClientVersion.IsAnySpecified) MinRequiredClientVersion.CompactSave(buf);
            if (ChangedAnalysisVectors != null) ChangedAnalysisVectors.CompactSave(buf);
            if (ChangedPTAVectors != null) ChangedPTAVectors.CompactSave(buf);
            if (DocumentLQAModelChange != null) DocumentLQAModelChange.CompactSave(buf);
        }

        /// <summary>
        /// Reads a document written by <see cref="CompactSave"/>. Flag 26 marks an exception that a
        /// server older than the binary formatter's removal wrote with the binary formatter; it is
        /// read only when <paramref name="binaryFormatterEliminated"/> is false, since only such
        /// servers write it.
        /// </summary>
        public ServerDocumentChanges(ByteBuffer buf, bool binaryFormatterEliminated)
            : this(buf, new CompactSerializationHelper(buf), binaryFormatterEliminated)
        { }

        public ServerDocumentChanges(ByteBuffer buf)
            : this(buf, true)
        { }

        private ServerDocumentChanges(ByteBuffer buf, CompactSerializationHelper ch, bool binaryFormatterEliminated)
            : base(buf, ch)
        {
            if (ch.IsFlagSet(13))
            {
                string message = buf.ReadString();
                Exception = ch.IsFlagSet(14) ? new UserException(message) : new ApplicationException(message);
            }
            else if (ch.IsFlagSet(26))
            {
                if (binaryFormatterEliminated)
                    throw new InvalidDataException("The sync response holds a binary formatted exception, which this server version does not send.");
                Exception = buf.ReadBinary<Exception>();
            }
            if (ch.IsFlagSet(15)) DocumentName = buf.ReadString();
            WorkflowStatus = (ushort)buf.ReadNByteUint(2);
            Deadline = buf.ReadDateTime();
            MajorVersion = buf.ReadInt();
            MinorVersion = buf.ReadInt();
            UserAssignments = buf.CreateAndCompactLoadArray(false, b => new UserAssignmentInfo(b));
            if (ch.IsFlagSet(16)) BiddingInfo = buf.CreateAndCompactLoadArray(false, b => new DocumentBiddingInfo(b));
            UserCanBid = ch.IsFlagSet(17);
            BiddingStatus = (BiddingStatus)buf.ReadByte();
            if (ch.IsFlagSet(18)) ServerTimeStampForClientChanges = new TimeStamp(buf);
            RejectedSegmentGuids = new List<Guid>(buf.CreateAndCompactLoadArrayGuid());
            MergedSegmentGuids = new List<Guid>(buf.CreateAndCompactLoadArrayGuid());
            ConflictRowsLostVersion = new List<TranslationRowImpl>(buf.CreateAndCompactLoadArray(false, b => new TranslationRowImpl(b)));
            TargetSegmentHashes = buf.CreateAndCompactLoadArrayInt();
            if (ch.IsFlagSet(19)) Divisions = buf.CreateAndCompactLoadArray(false, b => new DivisionInfo(b));
            if (ch.IsFlagSet(20)) MinRequiredClientVersion = new MinRequiredVersion(buf);
            SourceEditingDisabled = ch.IsFlagSet(21);
            SegmentLockingToggleDisabled = ch.IsFlagSet(22);
            if (ch.IsFlagSet(23)) ChangedAnalysisVectors = new AnalysisVectors(buf);
            if (ch.IsFlagSet(24)) ChangedPTAVectors = new PostTranslationAnalysisVectors(buf);
            if (ch.IsFlagSet(25)) DocumentLQAModelChange = new LQAModel(buf);
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
    }
}
