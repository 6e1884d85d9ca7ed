using System;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.CustomerPortal;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// One row of the online project list (ProjectSearchResult). The member names are the ones the
    /// protobuf registration names; the compact format writes the yes/no members as flags 1-10 and
    /// the optional members' presence as flags 14-17. CustomerPortalQuoteStatus is field 27 of the
    /// protobuf registration only.
    /// </summary>
    [Serializable]
    public class ServerProjectForListingInfo : ICompactSerializable
    {
        public Guid Guid;
        public string Name;
        public DateTime CreationTime;
        public string SourceLangCode;
        public string[] TargetLangCodes;
        public Guid CreatorUser;
        public string CreatorUserName;
        public string Description;
        public string Subject;
        public string Domain;
        public string Client;
        public string Project;
        public DateTime Deadline;
        public DateTime? TimeClosed;
        public SegmentCounts ProgressInfo;
        public ProjectWeightedCounts WeightedCounts = ProjectWeightedCounts.NotAvailable;
        public string SourceConnectorSynchErrors;
        public bool IsWrappedUp;
        public bool IsTemplateBased;
        public bool IsDistributed;
        public bool IsContentConnected;
        public bool ServerDocsProject;
        public bool SDLStudioPackageProject;
        public bool CreatedFromHandoffPackage;
        public bool TransitPackageProject;
        public int? CustomerPortalQuoteId;
        public QuoteStatus? CustomerPortalQuoteStatus;
        public bool IsInQuoting;
        public DateTime LastChanged;
        public bool IsCGConnected;
        /// <summary>Closed (archived) or not as the server holds it, apart from TimeClosed.</summary>
        public ServerProjectStatus ClosedStatus;

        public ProjectState WrappedUpStatus => IsWrappedUp ? ProjectState.WrappedUp : ProjectState.Live;

        /// <summary>
        /// The list's flag colour: 2 all proofread, 1 all confirmed at some level, else 0 (as the
        /// local projects' flag is worked out).
        /// </summary>
        public byte ProjectTranslationStatus => (byte)(ProgressInfo == null ? 0
            : ProgressInfo.PercentProofreadSegments == 100 ? 2 : ProgressInfo.PercentCompletedSegments == 100 ? 1 : 0);

        public ServerProjectForListingInfo()
        {
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, true);
            bool[] bits = { IsWrappedUp, IsTemplateBased, IsDistributed, IsContentConnected, ServerDocsProject, SDLStudioPackageProject,
                CreatedFromHandoffPackage, TransitPackageProject, IsInQuoting, IsCGConnected };
            for (int i = 0; i < bits.Length; i++) csh.SetFlag_Bool(bits[i], i + 1);
            csh.SetFlag_Bool(TimeClosed.HasValue, 14);
            csh.SetFlag_ObjectIsNotNull(ProgressInfo, 15);
            csh.SetFlag_Bool(WeightedCounts != null && WeightedCounts.CountsAvailable, 16);
            csh.SetFlag_Bool(CustomerPortalQuoteId.HasValue, 17);
            csh.SetFlag_Bool(ClosedStatus == ServerProjectStatus.Closed, 18);
            csh.SaveFlags();
            buf.WriteGUID(Guid);
            buf.WriteString(Name);
            buf.WriteDateTime(CreationTime);
            buf.WriteString(SourceLangCode);
            buf.CompactSaveArray(TargetLangCodes ?? new string[0], false, (s, b) => b.WriteString(s));
            buf.WriteGUID(CreatorUser);
            foreach (string s in new[] { CreatorUserName, Description, Subject, Domain, Client, Project, SourceConnectorSynchErrors })
                buf.WriteString(s);
            buf.WriteDateTime(Deadline);
            buf.WriteDateTime(LastChanged);
            if (TimeClosed.HasValue) buf.WriteDateTime(TimeClosed.Value);
            if (ProgressInfo != null) ProgressInfo.CompactSave(buf);
            if (csh.IsFlagSet(16)) WeightedCounts.CompactSave(buf);
            if (CustomerPortalQuoteId.HasValue) buf.WriteInt(CustomerPortalQuoteId.Value);
            // Newer senders append their fields here; older readers skip them.
            csh.StartSkipBytesRegion();
            csh.EndSkipBytesRegion();
        }

        public ServerProjectForListingInfo(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);
            IsWrappedUp = csh.IsFlagSet(1);
            IsTemplateBased = csh.IsFlagSet(2);
            IsDistributed = csh.IsFlagSet(3);
            IsContentConnected = csh.IsFlagSet(4);
            ServerDocsProject = csh.IsFlagSet(5);
            SDLStudioPackageProject = csh.IsFlagSet(6);
            CreatedFromHandoffPackage = csh.IsFlagSet(7);
            TransitPackageProject = csh.IsFlagSet(8);
            IsInQuoting = csh.IsFlagSet(9);
            IsCGConnected = csh.IsFlagSet(10);
            Guid = buf.ReadGUID();
            Name = buf.ReadString();
            CreationTime = buf.ReadDateTime();
            SourceLangCode = buf.ReadString();
            TargetLangCodes = buf.CreateAndCompactLoadArrayString();
            CreatorUser = buf.ReadGUID();
            CreatorUserName = buf.ReadString();
            Description = buf.ReadString();
            Subject = buf.ReadString();
            Domain = buf.ReadString();
            Client = buf.ReadString();
            Project = buf.ReadString();
            SourceConnectorSynchErrors = buf.ReadString();
            Deadline = buf.ReadDateTime();
            LastChanged = buf.ReadDateTime();
            if (csh.IsFlagSet(14)) TimeClosed = buf.ReadDateTime();
            if (csh.IsFlagSet(15)) ProgressInfo = new SegmentCounts(buf);
            if (csh.IsFlagSet(16)) WeightedCounts = new ProjectWeightedCounts(buf);
            if (csh.IsFlagSet(17)) CustomerPortalQuoteId = buf.ReadInt();
            ClosedStatus = csh.IsFlagSet(18) ? ServerProjectStatus.Closed : ServerProjectStatus.Normal;
            if (csh.GetSkipBytes()) csh.SkipToEndOfSkipRegion();
        }
    }
}
