using System;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// General data of a server project as listed and checked out by the client. The member names
    /// are the ones the protobuf registration names; the yes/no settings are bits of flags/flags2.
    /// </summary>
    [Serializable]
    public class ServerProjectInfo : InfoBase, IProjectInfo
    {
        private string description, subject, domain, client, project, customerPortalQuoteID;
        private DateTime deadline, timeClosed;
        private Guid forumGuid;
        private bool enableComm, isDistributed;
        private int flags, flags2, version;
        // Registered with the protobuf model under these names (167).
        public SegmentCounts ProgressInfo;
        public string SourceConnectorSynchErrors;

        public Guid Guid { get; set; }
        public string Name { get; set; }
        public DateTime CreationTime { get; set; }
        public string SourceLangCode { get; set; }
        public string[] TargetLangCodes { get; set; }
        public string CreatorUser { get; set; }
        public Guid LocalProjectGuid { get; set; }
        public string ParentTemplateName { get; set; }
        public ProjectState ProjectState { get; set; }
        public ServerProjectViewMode ViewMode { get; set; }
        public WeightedCounts WeightedCounts { get; set; }
        public DateTime LastChanged { get; set; }
        /// <summary>Client-side only: where the checked-out copy lives.</summary>
        public string ProjectDirectory { get; set; }
        [field: NonSerialized] // a client-side view of the language codes; LanguagePair is not serializable
        public LanguagePair LanguagePair { get; set; }

        public string Description { get => description; set { description = value; setPropertyChanged(nameof(Description)); } }
        public string Subject { get => subject; set { subject = value; setPropertyChanged(nameof(Subject)); } }
        public string Domain { get => domain; set { domain = value; setPropertyChanged(nameof(Domain)); } }
        public string ClientID { get => client; set { client = value; setPropertyChanged(nameof(ClientID)); } }
        public string ProjectID { get => project; set { project = value; setPropertyChanged(nameof(ProjectID)); } }
        public DateTime Deadline { get => deadline; set { deadline = value; setPropertyChanged(nameof(Deadline)); } }
        // Written from its caller (120's older project list and recycle bin): when the project was closed (moved to the recycle bin); DateTime.MinValue while open.
        public DateTime TimeClosed { get => timeClosed; set => timeClosed = value; }
        public Guid ForumGuid { get => forumGuid; set => forumGuid = value; }
        // The older record's flag (237's ServerProjectModificationJob reads it): the client has put another forum on the project, whose
        // permissions are to be set again. Optional in the serialised form.
        [field: System.Runtime.Serialization.OptionalField] public bool IsForumChanged { get; set; }
        public bool EnableComm { get => enableComm; set { enableComm = value; setPropertyChanged(nameof(EnableComm)); } }
        public bool IsDistributed { get => isDistributed; set => isDistributed = value; }
        /// <summary>As ClientServerProjectDetailedInfo: a server project is never a handoff package project.</summary>
        public bool IsPackageProject => false;

        private bool bit(int f, int b) => (f & (1 << b)) != 0;
        private void set(ref int f, int b, bool on, string name) { f = on ? f | (1 << b) : f & ~(1 << b); setPropertyChanged(name); }

        public bool StrictSubLangMatching { get => bit(flags, 0); set => set(ref flags, 0, value, nameof(StrictSubLangMatching)); }
        public bool StrictSubLangMatchingTM { get => bit(flags, 1); set => set(ref flags, 1, value, nameof(StrictSubLangMatchingTM)); }
        public bool StrictSubLangMatchingLiveDocs { get => bit(flags, 2); set => set(ref flags, 2, value, nameof(StrictSubLangMatchingLiveDocs)); }
        public bool IsOnlineDocumentProject { get => bit(flags, 3); set => set(ref flags, 3, value, nameof(IsOnlineDocumentProject)); }
        public bool AllowPackageCreation { get => bit(flags, 4); set => set(ref flags, 4, value, nameof(AllowPackageCreation)); }
        public bool CreatedFromHandoffPackage { get => bit(flags, 5); set => set(ref flags, 5, value, nameof(CreatedFromHandoffPackage)); }
        public bool RecordDocumentVersionHistory { get => bit(flags, 6); set => set(ref flags, 6, value, nameof(RecordDocumentVersionHistory)); }
        public bool TMPluginsDisabled { get => bit(flags, 7); set => set(ref flags, 7, value, nameof(TMPluginsDisabled)); }
        public bool TBPluginsDisabled { get => bit(flags, 8); set => set(ref flags, 8, value, nameof(TBPluginsDisabled)); }
        public bool MTPluginsDisabled { get => bit(flags, 9); set => set(ref flags, 9, value, nameof(MTPluginsDisabled)); }
        public bool SDLStudioPackageProject { get => bit(flags, 10); set => set(ref flags, 10, value, nameof(SDLStudioPackageProject)); }
        public bool TransitPackageProject { get => bit(flags, 11); set => set(ref flags, 11, value, nameof(TransitPackageProject)); }
        public bool CreateOfflineTMTBCopies { get => bit(flags, 12); set => set(ref flags, 12, value, nameof(CreateOfflineTMTBCopies)); }
        public bool LiveDocsProject { get => bit(flags, 13); set => set(ref flags, 13, value, nameof(LiveDocsProject)); }
        public bool DisableLocalCopyMTChange { get => bit(flags, 14); set => set(ref flags, 14, value, nameof(DisableLocalCopyMTChange)); }
        public bool SourceTextEditingIsAllowed { get => bit(flags, 15); set => set(ref flags, 15, value, nameof(SourceTextEditingIsAllowed)); }
        public bool SegmentLockingAllowed { get => bit(flags, 16); set => set(ref flags, 16, value, nameof(SegmentLockingAllowed)); }
        public bool PreventDeliveryOnQAError { get => bit(flags, 17); set => set(ref flags, 17, value, nameof(PreventDeliveryOnQAError)); }
        public bool OmitHitsWithNoTargetTerm { get => bit(flags, 18); set => set(ref flags, 18, value, nameof(OmitHitsWithNoTargetTerm)); }
        public bool NotifyPMOnProjectStatusChange { get => bit(flags, 19); set => set(ref flags, 19, value, nameof(NotifyPMOnProjectStatusChange)); }
        public bool NotifyPMOnDocumentStatusChange { get => bit(flags, 20); set => set(ref flags, 20, value, nameof(NotifyPMOnDocumentStatusChange)); }
        public bool CheckoutIsDisabled { get => bit(flags, 21); set => set(ref flags, 21, value, nameof(CheckoutIsDisabled)); }
        public bool CanSplitJoin { get => bit(flags, 22); set => set(ref flags, 22, value, nameof(CanSplitJoin)); }
        public bool IncludeSkeleton { get => bit(flags, 23); set => set(ref flags, 23, value, nameof(IncludeSkeleton)); }
        public bool ServerDocsProject { get => bit(flags, 24); set => set(ref flags, 24, value, nameof(ServerDocsProject)); }
        public bool IncludePreview { get => bit(flags, 25); set => set(ref flags, 25, value, nameof(IncludePreview)); }
        public bool EnableBilingualExportInLocalCopy { get => bit(flags, 26); set => set(ref flags, 26, value, nameof(EnableBilingualExportInLocalCopy)); }
        public bool AllowOverlappingWorkflow { get => bit(flags2, 0); set => set(ref flags2, 0, value, nameof(AllowOverlappingWorkflow)); }
        public bool IsContentConnected { get => bit(flags2, 1); set => set(ref flags2, 1, value, nameof(IsContentConnected)); }
        public bool IsServerToServerConnected { get => bit(flags2, 2); set => set(ref flags2, 2, value, nameof(IsServerToServerConnected)); }

        /// <summary>A copy of this project's data under another identity (rename/clone).</summary>
        public ServerProjectInfo CloneWithGuidAndNameAndCreationTimeAndProjectState(Guid guid, string name, DateTime creationTime, ProjectState projectState)
        {
            var copy = (ServerProjectInfo)MemberwiseClone();
            copy.Guid = guid; copy.Name = name; copy.CreationTime = creationTime; copy.ProjectState = projectState;
            copy.SetNew();
            return copy;
        }

        public ServerProjectInfo()
        {
        }

        /// <summary>
        /// A new project as the client's creation forms fill it in before sending it to the server (written from its
        /// callers: 120's CreateServerProjectForm and the package import controllers; no part holds it).
        /// </summary>
        public ServerProjectInfo(string name, string sourceLangCode, string[] targetLangCodes, Guid creatorUserProfileId,
            Guid localProjectGuid = default, string parentTemplateName = null, ServerProjectViewMode viewMode = default)
        {
            Name = name;
            SourceLangCode = sourceLangCode;
            TargetLangCodes = targetLangCodes;
            CreatorUser = creatorUserProfileId.ToString();
            LocalProjectGuid = localProjectGuid;
            ParentTemplateName = parentTemplateName;
            ViewMode = viewMode;
        }

        /// <summary>
        /// A project as the server's data access reads it from its row (written from 238's ServerProjectDAL, which lists and gets
        /// projects through it; no part holds it): the stored settings byte (the low eight of the flag bits), the creator's and the
        /// local project's guids, the MateCat and HT counts, the status of the project's documents, the project type; a project
        /// that was never closed (no closing time) keeps DateTime.MinValue.
        /// </summary>
        public ServerProjectInfo(Guid guid, string name, DateTime creationTime, string sourceLangCode, System.Collections.Generic.IEnumerable<string> targetLangCodes,
            DateTime deadline, DateTime? timeClosed, string subject, string domain, string clientID, string projectID, string description,
            Guid forumGuid, bool enableComm, byte flags, Guid creatorUser, Guid localProjectGuid, int mateCatBigSegments, int mateCatSmallSegments,
            int htApConfirmedSegments, DocumentStatus status, ServerProjectType projectType, bool isDistributed)
        {
            Guid = guid;
            Name = name;
            CreationTime = creationTime;
            SourceLangCode = sourceLangCode;
            TargetLangCodes = targetLangCodes == null ? null : System.Linq.Enumerable.ToArray(targetLangCodes);
            this.deadline = deadline;
            this.timeClosed = timeClosed ?? DateTime.MinValue;
            this.subject = subject;
            this.domain = domain;
            client = clientID;
            project = projectID;
            this.description = description;
            this.forumGuid = forumGuid;
            this.enableComm = enableComm;
            this.flags = flags;
            CreatorUser = creatorUser.ToString();
            LocalProjectGuid = localProjectGuid;
            MateCatBigSegments = mateCatBigSegments;
            MateCatSmallSegments = mateCatSmallSegments;
            HtApConfirmedSegments = htApConfirmedSegments;
            Status = status;
            ProjectType = projectType;
            this.isDistributed = isDistributed;
        }

        // The server's row members (238's ServerProjectDAL stores and reads them).
        /// <summary>The settings byte the server's project row stores: the low eight of the flag bits (StrictSubLangMatching .. TMPluginsDisabled).</summary>
        public byte Flags { get => (byte)(flags & 0xFF); set { flags = (flags & ~0xFF) | value; setPropertyChanged(nameof(Flags)); } }
        public ServerProjectType ProjectType { get; set; }
        /// <summary>The status of the project's documents (in progress while any is, then translation finished, then proofreading finished).</summary>
        public DocumentStatus Status { get; set; }
        public int MateCatBigSegments { get; set; }
        public int MateCatSmallSegments { get; set; }
        public int HtApConfirmedSegments { get; set; }

        /// <summary>Compact form (strings read back null as ""); the loader below reads in the same order.</summary>
        public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            buf.WriteGUID(Guid); buf.WriteString(Name); buf.WriteDateTime(CreationTime); buf.WriteString(SourceLangCode);
            buf.WriteInt(TargetLangCodes?.Length ?? -1);
            foreach (string code in TargetLangCodes ?? new string[0]) buf.WriteString(code);
            buf.WriteString(CreatorUser); buf.WriteGUID(LocalProjectGuid); buf.WriteString(ParentTemplateName);
            buf.WriteInt((int)ProjectState); buf.WriteInt((int)ViewMode);
            buf.WriteByte((byte)(WeightedCounts != null && WeightedCounts.CountsAvailable ? 1 : 0));
            if (WeightedCounts != null && WeightedCounts.CountsAvailable) { buf.WriteFloat(WeightedCounts.Words); buf.WriteFloat(WeightedCounts.Chars); buf.WriteGUID(WeightedCounts.ReportID); }
            buf.WriteDateTime(LastChanged); buf.WriteString(ProjectDirectory);
            buf.WriteByte((byte)(LanguagePair != null ? 1 : 0));
            if (LanguagePair != null) { buf.WriteString(LanguagePair.Source?.LangCode); buf.WriteString(LanguagePair.Target?.LangCode); }
            buf.WriteString(description); buf.WriteString(subject); buf.WriteString(domain); buf.WriteString(client); buf.WriteString(project);
            buf.WriteString(customerPortalQuoteID); buf.WriteDateTime(deadline); buf.WriteDateTime(timeClosed); buf.WriteGUID(forumGuid);
            buf.WriteByte((byte)((enableComm ? 1 : 0) | (isDistributed ? 2 : 0)));
            buf.WriteInt(flags); buf.WriteInt(flags2); buf.WriteInt(version);
        }

        public ServerProjectInfo(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            Guid = buf.ReadGUID(); Name = buf.ReadString(); CreationTime = buf.ReadDateTime(); SourceLangCode = buf.ReadString();
            int n = buf.ReadInt();
            if (n >= 0) { TargetLangCodes = new string[n]; for (int i = 0; i < n; i++) TargetLangCodes[i] = buf.ReadString(); }
            CreatorUser = buf.ReadString(); LocalProjectGuid = buf.ReadGUID(); ParentTemplateName = buf.ReadString();
            ProjectState = (ProjectState)buf.ReadInt(); ViewMode = (ServerProjectViewMode)buf.ReadInt();
            WeightedCounts = buf.ReadByte() == 1 ? new WeightedCounts(buf.ReadFloat(), buf.ReadFloat(), buf.ReadGUID()) : WeightedCounts.NotAvailable;
            LastChanged = buf.ReadDateTime(); ProjectDirectory = buf.ReadString();
            if (buf.ReadByte() == 1) LanguagePair = new LanguagePair(buf.ReadString(), buf.ReadString());
            description = buf.ReadString(); subject = buf.ReadString(); domain = buf.ReadString(); client = buf.ReadString(); project = buf.ReadString();
            customerPortalQuoteID = buf.ReadString(); deadline = buf.ReadDateTime(); timeClosed = buf.ReadDateTime(); forumGuid = buf.ReadGUID();
            byte b = buf.ReadByte(); enableComm = (b & 1) != 0; isDistributed = (b & 2) != 0;
            flags = buf.ReadInt(); flags2 = buf.ReadInt(); version = buf.ReadInt();
        }

        protected internal override bool keyEquals(InfoBase rhs) => rhs is ServerProjectInfo other && other.Guid == Guid;
    }
}
