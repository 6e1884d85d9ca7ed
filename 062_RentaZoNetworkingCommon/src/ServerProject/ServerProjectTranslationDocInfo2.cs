using System;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A translation document of a server project: the document, its workflow and its divisions (null when not divided).
    /// </summary>
    [Serializable]
    public class ServerProjectTranslationDocInfo2 : IDocumentInfo
    {
        /// <summary>Stands for the assigned user where a role is held by several users (no single one).</summary>
        public static readonly Guid MultipleUserGuid = new Guid("ffffffff-ffff-ffff-ffff-ffffffffffff");

        /// <summary>
        /// The deadline a local copy keeps for a document whose server deadline is not set: real deadlines lie before it
        /// (written from its callers: 120's LocalCopySyncJob and ProjectDislayedRecord; no part holds it).
        /// </summary>
        public static readonly DateTime LocalDeadlineForNullServerDeadline = new DateTime(9999, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Compares the documents by their guid only.</summary>
        public static readonly Lazy<System.Collections.Generic.IEqualityComparer<ServerProjectTranslationDocInfo2>> EqualityComparerByGuid =
            new Lazy<System.Collections.Generic.IEqualityComparer<ServerProjectTranslationDocInfo2>>(() => new GuidComparer());

        public readonly DocumentInfo DocumentInfo;
        public readonly DocumentWorkflowInfo2 WorkflowInfo;
        public readonly DocDivisionInfo2[] Divisions;
        public int? TranslationJobId;

        public Guid DocumentGuid => DocumentInfo.DocumentGuid;
        public string Name => DocumentInfo.Name;
        public string TargetLangCode => DocumentInfo.TargetLangCode;
        public int MajorVersion => DocumentInfo.MajorVersion;
        public int MinorVersion => DocumentInfo.MinorVersion;
        public string SourceFilePath => DocumentInfo.SourceFilePath;
        public string FullPath => DocumentInfo.FullPath;
        public bool IsDivided => Divisions != null;
        public DocumentAssignmentInfoCollection2 Assignments => WorkflowInfo.Assignments;
        public string DisplayName => DocumentInfo.DisplayName;
        // IDocumentInfo for the whole document (a division is a DivisionForScopeOperations).
        public Guid IdentifyingGuid => DocumentGuid;
        public Guid LangIndependentGroupId => DocumentInfo.StaticInfo.LangIndependentGroupId;
        public SegmentCounts ProgressInfo => DocumentInfo.SegmentStatistics;
        public byte TranslationStatus => DocumentInfo.SegmentStatistics.TranslationStatus;
        public string TranslatorName => WorkflowInfo.TranslatorName;
        public string Reviewer1Name => WorkflowInfo.Reviewer1Name;
        public string Reviewer2Name => WorkflowInfo.Reviewer2Name;
        public int FirstRowIndex => 0;
        public int LastRowIndex => DocumentInfo.AllSegmentCount - 1;
        public bool IsThisDivision() => false;
        public bool IsSDLPackageDocument => DocumentInfo.StaticInfo.IsSDLPackageDocument;
        public string ExportPath => DocumentInfo.ExportPath;
        public ushort WorkflowStatus => WorkflowInfo.WorkflowStatus;
        public bool IsTransitDocument => DocumentInfo.StaticInfo.IsTransitDocument;
        public bool IsImage => DocumentInfo.IsImage;
        public string FilterName => DocumentInfo.FilterName;
        public bool HasSkeleton => DocumentInfo.HasSkeleton;
        public bool IsTIPPPackageDocument => DocumentInfo.StaticInfo.IsTIPPPackageDocument;
        public bool IsIdiomWorldserverPackageDocument => DocumentInfo.StaticInfo.IsIdiomWorldserverPackageDocument;
        public bool IsSdlWorldserverPackageDocument => DocumentInfo.StaticInfo.IsSdlWorldserverPackageDocument;
        public Guid? TranslatorId => WorkflowInfo.TranslatorId;
        public Guid? Reviewer1Id => WorkflowInfo.Reviewer1Id;
        public Guid? Reviewer2Id => WorkflowInfo.Reviewer2Id;
        public DateTime? TranslatorDeadline => WorkflowInfo.TranslatorDeadline;
        public DateTime? Reviewer1Deadline => WorkflowInfo.Reviewer1Deadline;
        public DateTime? Reviewer2Deadline => WorkflowInfo.Reviewer2Deadline;

        /// <summary>The package the document came in, as the server knows it (null: none recorded).</summary>
        public Guid? OriginalPackageId;

        /// <summary>The package header the client makes up for package documents without an OriginalPackageId.</summary>
        public Guid? ArtificialPackageId;

        /// <summary>The package the document is shown under: the server's one, else the one the client made up.</summary>
        public Guid? PackageId => OriginalPackageId ?? ArtificialPackageId;

        /// <summary>The whole document's group assignment as the older server document grid shows and sets it (null: none).</summary>
        public DocumentGroupAssignmentDetailsInfo GroupAssignment { get; set; }

        /// <summary>The name the older server model showed for a role assigned to several users (the grid skips it as a user name).</summary>
        public static string LocalizedMultipleUserName => RentaZo.Common.RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName"); // read when asked: the type's other statics must not need the string tables

        /// <summary>The document's path relative to the project's common source folder (set by CalculateAndSetQualifiedName).</summary>
        public string QualifiedName { get; private set; }

        /// <summary>The divisions one of whose roles is assigned to the user (null for an undivided document).</summary>
        public DocDivisionInfo2[] GetAssignedDivisions(Guid userSid) => Divisions?.Where(d => d.WorkflowInfo.Assignments.Any(a => a.AssignedUserGuid == userSid)).ToArray();

        /// <summary>Whether the role of the document is assigned to a subvendor group.</summary>
        /// <summary>Whether the role is in the document's workflow: the server lists an assignment (NoUserAssignmentInfo when unassigned) for each role of it.</summary>
        public bool IsRoleAvailableForAssignment(ushort roleId) => Assignments[roleId] != null;

        public bool IsAssignedToSubvendorInRole(ushort roleId) => Assignments[roleId, true] is SubvendorAssignmentDetailsInfo;

        /// <summary>Whether the user holds an assignment of the document or of one of its divisions.</summary>
        public bool IsDocumentAssignedToUser(Guid userGuid) =>
            Assignments.Any(a => a.AssignedUserGuid == userGuid)
            || (Divisions != null && Divisions.Any(d => d.WorkflowInfo.Assignments.Any(a => a.AssignedUserGuid == userGuid)));

        public void CalculateAndSetQualifiedName(string relativePathBase) => QualifiedName = DocumentInfo.CalculateQualifiedName(relativePathBase);

        public ServerProjectTranslationDocInfo2(DocumentInfo documentInfo, DocumentWorkflowInfo2 workflowInfo, DocDivisionInfo2[] divisions)
        {
            DocumentInfo = documentInfo;
            WorkflowInfo = workflowInfo;
            Divisions = divisions;
        }

        private class GuidComparer : System.Collections.Generic.IEqualityComparer<ServerProjectTranslationDocInfo2>
        {
            public bool Equals(ServerProjectTranslationDocInfo2 x, ServerProjectTranslationDocInfo2 y)
            {
                if (x == null || y == null) return x == y;
                return x.DocumentGuid == y.DocumentGuid;
            }

            public int GetHashCode(ServerProjectTranslationDocInfo2 obj) => obj.DocumentGuid.GetHashCode();
        }
    }
}
