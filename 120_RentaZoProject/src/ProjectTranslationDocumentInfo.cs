using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// A translation document (or view) of a local project: the document's own info together with
	/// its workflow info (assignment, deadlines, handoff states, divisions).
	/// </summary>
	public partial class ProjectTranslationDocumentInfo : IDocumentInfo, IHasDocumentAnalyzedSize, RentaZo.Common.Interfaces.IExportableDocumentInfo
	{
		public const ushort ROLE_TRANSLATOR = DocumentAssignmentRoles.Translator;
		public const ushort ROLE_REVIEWER1 = DocumentAssignmentRoles.Reviewer1;
		public const ushort ROLE_REVIEWER2 = DocumentAssignmentRoles.Reviewer2;

		public static readonly Lazy<IEqualityComparer<ProjectTranslationDocumentInfo>> EqualityComparerByGuid =
			new Lazy<IEqualityComparer<ProjectTranslationDocumentInfo>>(() => new GuidComparer());

		public DocumentInfo DocumentInfo;
		DocumentInfo RentaZo.Common.Interfaces.IExportableDocumentInfo.DocumentInfo { get { return DocumentInfo; } }
		public WorkflowInfo WorkflowInfo;
		/// <summary>The open document of this info (null while it is closed).</summary>
		public RentaZo.Translation.TranslationDocument Document { get; set; }

		public ProjectTranslationDocumentInfo(DocumentInfo documentInfo, WorkflowInfo workflowInfo)
		{
			DocumentInfo = documentInfo;
			WorkflowInfo = workflowInfo;
		}

		/// <summary>
		/// (The older TranslationDocInfo.CreateNew(Guid); written from its callers, the two-column and bilingual RTF update
		/// importers.) The record of a document read from a bilingual file and not yet in the project: it holds the document's
		/// guid, by which the import controller matches it to a project document, and the target language it is imported into;
		/// a local document (type 0) of no file, filter or storage folder yet, unnamed, with a new workflow info.
		/// </summary>
		internal static ProjectTranslationDocumentInfo CreateNew(Guid documentGuid, string targetLangCode)
		{
			return new ProjectTranslationDocumentInfo(new DocumentInfo(
				new DocumentStaticInfo(documentGuid, targetLangCode, 0, null, Guid.NewGuid(), Guid.Empty, null, null, false, Guid.NewGuid(), Guid.Empty, null, null, TimeStamp.MinValue),
				new DocumentDynamicInfo(null), new SegmentCounts(), null, null, null), new WorkflowInfo());
		}

		/// <summary>
		/// (The older TranslationDocInfo's constructor; written from 237's HandoffHubServerProjectDocument, which lists a server
		/// project's documents for a handoff.) The record of a server document by its name, languages, assignees and their handoff
		/// statuses: a new record (as CreateNew makes one) in the target language with those set.
		/// </summary>
		public ProjectTranslationDocumentInfo(string name, RentaZo.Common.LanguagePair languagePair, string translatorName, RentaZo.Common.DocHandoffDeliveryStatus translatorHandoffStatus,
			string reviewer1Name, RentaZo.Common.DocHandoffDeliveryStatus reviewer1HandoffStatus, string reviewer2Name, RentaZo.Common.DocHandoffDeliveryStatus reviewer2HandoffStatus)
			: this(CreateNew(Guid.Empty, languagePair.Target.LangCode).DocumentInfo, new WorkflowInfo())
		{
			Name = name;
			TranslatorName = translatorName;
			Reviewer1Name = reviewer1Name;
			Reviewer2Name = reviewer2Name;
			TranslatorHandoffStatus = (byte)translatorHandoffStatus;
			Reviewer1HandoffStatus = (byte)reviewer1HandoffStatus;
			Reviewer2HandoffStatus = (byte)reviewer2HandoffStatus;
		}

		/// <summary>Set: the record takes another identity (the older import controller gives an MBD imported anew in every target language its own GUID); the other static fields stay.</summary>
		public Guid DocumentGuid
		{
			get { return DocumentInfo.DocumentGuid; }
			set
			{
				DocumentStaticInfo s = DocumentInfo.StaticInfo;
				DocumentStaticInfo changed = s.ViewInfo != null
					? new DocumentStaticInfo(value, s.TargetLangCode, s.ViewInfo, s.LangIndependentGroupId)
					: new DocumentStaticInfo(value, s.TargetLangCode, s.DocumentType, s.StorageDirectoryName, s.LangIndependentGroupId, s.BirthId, s.OriginalFile, s.FilterName,
						s.HasSkeleton, s.MultiDocGroupId, s.ParentDocumentBirthId, s.ParentDocumentImportPath, s.FilterConfigName, s.ImportedAt, s.ExternalToolDocumentId, s.PackageId);
				DocumentInfo = new DocumentInfo(changed, DocumentInfo.DynamicInfo, DocumentInfo.SegmentStatistics, DocumentInfo.DocumentComments, DocumentInfo.ImageInfo, DocumentInfo.AnalyzedSize);
			}
		}
		public string TargetLangCode { get { return DocumentInfo.TargetLangCode; } }
		public string Name { get { return DocumentInfo.Name; } set { DocumentInfo.DynamicInfo.DocumentName = value; } }
		public string DisplayName { get { return DocumentInfo.DisplayName; } }
		public string SourceFilePath { get { return DocumentInfo.SourceFilePath; } set { setFileAndFilter(TargetLangCode, value, FilterName); } }
		public string FullPath { get { return DocumentInfo.FullPath; } }
		public string ExportPath { get { return DocumentInfo.ExportPath; } set { DocumentInfo.ExportPath = value; } }
		public bool IsView { get { return DocumentInfo.IsView; } }
		public bool IsImage { get { return DocumentInfo.IsImage; } }
		public bool HasSkeleton { get { return DocumentInfo.HasSkeleton; } }
		public byte TranslationDocumentType { get { return DocumentInfo.TranslationDocumentType; } }
		public ViewSource ViewInfo { get { return DocumentInfo.ViewInfo; } }
		public DocumentComments DocumentComments { get { return DocumentInfo.DocumentComments; } }
		/// <summary>The package the document was imported in (null: none recorded).</summary>
		public Guid? OriginalPackageId { get { return DocumentInfo.StaticInfo.PackageId; } }
		/// <summary>The package the project makes up on load for package documents without an original one.</summary>
		public Guid? ArtificialPackageId { get; set; }
		public Guid? PackageId { get { return OriginalPackageId ?? ArtificialPackageId; } }
		public string FilterName { get { return DocumentInfo.FilterName; } set { setFileAndFilter(TargetLangCode, SourceFilePath, value); } }
		public bool IsSdlWorldserverPackageDocument { get { return DocumentInfo.StaticInfo.IsSdlWorldserverPackageDocument; } }
		public bool IsSDLPackageDocument { get { return DocumentInfo.StaticInfo.IsSDLPackageDocument; } }
		public bool IsTIPPPackageDocument { get { return DocumentInfo.StaticInfo.IsTIPPPackageDocument; } }
		public bool IsTransitDocument { get { return DocumentInfo.StaticInfo.IsTransitDocument; } }
		public bool IsIdiomWorldserverPackageDocument { get { return DocumentInfo.StaticInfo.IsIdiomWorldserverPackageDocument; } }
		public int MajorVersion { get { return DocumentInfo.MajorVersion; } }
		public int MinorVersion { get { return DocumentInfo.MinorVersion; } }
		public TimeStamp LastChanged { get { return DocumentInfo.LastChanged; } }
		/// <summary>The document's path relative to the project's common source folder (set by CalculateAndSetQualifiedName).</summary>
		public string QualifiedName { get; private set; }
		public void CalculateAndSetQualifiedName(string relativePathBase) { QualifiedName = DocumentInfo.CalculateQualifiedName(relativePathBase); }
		/// <summary>No part registers other document types by filter name, so every translation document opens as one.</summary>
		public Type GetDocType() { return typeof(RentaZo.Translation.TranslationDocument); }
		// IDocumentInfo for the whole document (a division is a DivisionForScopeOperations).
		public Guid IdentifyingGuid { get { return DocumentGuid; } }
		public Guid LangIndependentGroupId { get { return DocumentInfo.StaticInfo.LangIndependentGroupId; } }
		public SegmentCounts ProgressInfo { get { return DocumentInfo.SegmentStatistics; } }
		public int FirstRowIndex { get { return 0; } }
		public int LastRowIndex { get { return DocumentInfo.AllSegmentCount - 1; } }
		public bool IsThisDivision() { return false; }

		public int AllSegmentCount { get { return DocumentInfo.AllSegmentCount; } set { DocumentInfo.SegmentStatistics.SegmentsAll = value; } }
		public int AllWordCount { get { return DocumentInfo.AllWordCount; } }
		public int AllCharCount { get { return DocumentInfo.AllCharCount; } }
		public int ConfirmedSegmentCount { get { return DocumentInfo.ConfirmedSegmentCount; } }
		public int ConfirmedWordCount { get { return DocumentInfo.ConfirmedWordCount; } }
		public int ConfirmedCharCount { get { return DocumentInfo.ConfirmedCharCount; } }
		public int ProofreadSegmentCount { get { return DocumentInfo.ProofreadSegmentCount; } }
		public int ProofreadWordCount { get { return DocumentInfo.ProofreadWordCount; } }
		public int ProofreadCharCount { get { return DocumentInfo.ProofreadCharCount; } }
		public int Reviewer1ConfirmedSegmentCount { get { return DocumentInfo.Reviewer1ConfirmedSegmentCount; } }
		public int Reviewer1ConfirmedWordCount { get { return DocumentInfo.Reviewer1ConfirmedWordCount; } }
		public int Reviewer1ConfirmedCharCount { get { return DocumentInfo.Reviewer1ConfirmedCharCount; } }
		public int LockedSegmentCount { get { return DocumentInfo.LockedSegmentCount; } }
		public int LockedWordCount { get { return DocumentInfo.LockedWordCount; } }
		public int LockedCharCount { get { return DocumentInfo.LockedCharCount; } }

		public ushort WorkflowStatus
		{
			get { return WorkflowInfo.WorkFlowStatus; }
			set { WorkflowInfo.WorkFlowStatus = value; }
		}

		/// <summary>
		/// The role the given user holds on this document; where the user holds more than one, the role of the
		/// current workflow phase. NotDefined (127) when the user holds none. (As DocDivisionInfo.GetUserRole; written
		/// from its caller, LocalTranslationDocViewModel.)
		/// </summary>
		public ushort GetUserRole(string userName)
		{
			bool tr = string.Equals(userName, TranslatorName, StringComparison.InvariantCultureIgnoreCase);
			bool r1 = string.Equals(userName, Reviewer1Name, StringComparison.InvariantCultureIgnoreCase);
			bool r2 = string.Equals(userName, Reviewer2Name, StringComparison.InvariantCultureIgnoreCase);
			ushort status = WorkflowStatus;
			if (r2 && (status >= WorkflowStatuses.R2NotStarted || !(tr || r1))) return DocumentAssignmentRoles.Reviewer2;
			if (r1 && (status >= WorkflowStatuses.R1NotStarted || !tr)) return DocumentAssignmentRoles.Reviewer1;
			if (tr) return DocumentAssignmentRoles.Translator;
			return DocumentAssignmentRoles.NotDefined;
		}

		/// <summary>
		/// True when the given user holds the role of the document's current workflow phase (translation up to the
		/// first review, then the first and the second review). Written from its callers (the local translations tab,
		/// LocalProjectViewsControl, LocalCopyDeliveryController).
		/// </summary>
		public bool UserIsActiveUser(string userName)
		{
			ushort status = WorkflowStatus;
			string activeUser = WorkflowStatuses.IsR2(status) ? Reviewer2Name
				: WorkflowStatuses.IsR1(status) ? Reviewer1Name
				: WorkflowStatuses.IsTrOrUnknown(status) ? TranslatorName : null;
			return !string.IsNullOrEmpty(activeUser) && string.Equals(userName, activeUser, StringComparison.InvariantCultureIgnoreCase);
		}
		public TimeStamp Deadline
		{
			get { return WorkflowInfo.Deadline; }
			set { WorkflowInfo.Deadline = value; }
		}
		public bool IsDeadlineApplicable { get { return WorkflowInfo.IsDeadlineApplicable; } }
		public bool UnderBidding { get { return WorkflowInfo.UserCanBidInCurrentWorkflowPhase(); } }

		public DocDivisionInfo[] AssignedDivisions
		{
			get { return WorkflowInfo.AssignedDivisions; }
			set { WorkflowInfo.AssignedDivisions = value; }
		}
		public bool HasAssignedDivisions { get { return AssignedDivisions != null && AssignedDivisions.Length > 0; } }
		// The analyzed size the report jobs update (IHasDocumentAnalyzedSize): the document's own, and one per assigned division.
		public DocumentAnalyzedSize AnalyzedSize { get { return DocumentInfo.AnalyzedSize; } }
		public IEnumerable<IHasDocumentAnalyzedSize> EnumerateSlicesIfAny() { return AssignedDivisions ?? new DocDivisionInfo[0]; }

		public string TranslatorName
		{
			get { return WorkflowInfo.BasicWorkflowInfo.TranslatorName; }
			set { WorkflowInfo.BasicWorkflowInfo.TranslatorName = value; }
		}
		public string Reviewer1Name
		{
			get { return WorkflowInfo.BasicWorkflowInfo.Reviewer1Name; }
			set { WorkflowInfo.BasicWorkflowInfo.Reviewer1Name = value; }
		}
		public string Reviewer2Name
		{
			get { return WorkflowInfo.BasicWorkflowInfo.Reviewer2Name; }
			set { WorkflowInfo.BasicWorkflowInfo.Reviewer2Name = value; }
		}
		public TimeStamp TranslatorDeadline
		{
			get { return WorkflowInfo.BasicWorkflowInfo.TranslatorDeadline; }
			set { WorkflowInfo.BasicWorkflowInfo.TranslatorDeadline = value; }
		}
		public TimeStamp Reviewer1Deadline
		{
			get { return WorkflowInfo.BasicWorkflowInfo.Reviewer1Deadline; }
			set { WorkflowInfo.BasicWorkflowInfo.Reviewer1Deadline = value; }
		}
		public TimeStamp Reviewer2Deadline
		{
			get { return WorkflowInfo.BasicWorkflowInfo.Reviewer2Deadline; }
			set { WorkflowInfo.BasicWorkflowInfo.Reviewer2Deadline = value; }
		}
		public bool IsTranslatorAssigned { get { return WorkflowInfo.BasicWorkflowInfo.IsTranslatorAssigned; } }
		public bool IsReviewer1Assigned { get { return WorkflowInfo.BasicWorkflowInfo.IsReviewer1Assigned; } }
		public bool IsReviewer2Assigned { get { return WorkflowInfo.BasicWorkflowInfo.IsReviewer2Assigned; } }

		public byte TranslatorHandoffStatus
		{
			get { return WorkflowInfo.TranslatorHandoffStatus; }
			set { WorkflowInfo.TranslatorHandoffStatus = value; }
		}
		public byte Reviewer1HandoffStatus
		{
			get { return WorkflowInfo.Reviewer1HandoffStatus; }
			set { WorkflowInfo.Reviewer1HandoffStatus = value; }
		}
		public byte Reviewer2HandoffStatus
		{
			get { return WorkflowInfo.Reviewer2HandoffStatus; }
			set { WorkflowInfo.Reviewer2HandoffStatus = value; }
		}

		public void SetHandoffStatusForRole(ushort role, byte status)
		{
			switch (role)
			{
				case ROLE_TRANSLATOR: TranslatorHandoffStatus = status; break;
				case ROLE_REVIEWER1: Reviewer1HandoffStatus = status; break;
				case ROLE_REVIEWER2: Reviewer2HandoffStatus = status; break;
				default: throw new ArgumentException();
			}
		}

		public byte GetHandoffStatusForRole(ushort role)
		{
			switch (role)
			{
				case ROLE_TRANSLATOR: return TranslatorHandoffStatus;
				case ROLE_REVIEWER1: return Reviewer1HandoffStatus;
				case ROLE_REVIEWER2: return Reviewer2HandoffStatus;
				default: throw new ArgumentException();
			}
		}

		/// <summary>Logically deleted (kept in the project's recycle bin).</summary>
		public bool IsDeleted { get { return WorkflowInfo.IsDeleted; } set { WorkflowInfo.IsDeleted = value; } }
		public bool IsInDesignDocument { get { return DocumentInfo.StaticInfo.IsInDesignDocument; } }

		/// <summary>The user name assigned to the role (null: no one).</summary>
		public string GetAssignedUserForRole(ushort role)
		{
			switch (role)
			{
				case ROLE_TRANSLATOR: return TranslatorName == "" ? null : TranslatorName;
				case ROLE_REVIEWER1: return Reviewer1Name == "" ? null : Reviewer1Name;
				case ROLE_REVIEWER2: return Reviewer2Name == "" ? null : Reviewer2Name;
				default: throw new ApplicationException("unexpected switch case");
			}
		}

		// Written from the bilingual .mbd exporter and importer (the older record's members they read and set).
		/// <summary>
		/// A document without skeleton files (nothing to export the target file from): the older record's flag. Set true:
		/// the record drops its skeleton flag (as a document whose package held no skeleton); a skeleton cannot be given
		/// back to a record that has none (its files are not in its storage).
		/// </summary>
		public bool IsAbstractDocument
		{
			get { return !IsView && !HasSkeleton; }
			set
			{
				if (value == IsAbstractDocument || IsView) return;
				if (!value) throw new NotSupportedException("The document has no skeleton files.");
				DocumentInfo = DocumentInfo.CloneWithNoSkeletonFlag(false);
			}
		}
		public int CompletedSegmentCount { get { return DocumentInfo.CompletedSegmentCount; } }
		/// <summary>The completed share of the segments in percent (the older record's StatusPercent).</summary>
		public double StatusPercent { get { return DocumentInfo.StatusPercentSegs; } }

		private class GuidComparer : IEqualityComparer<ProjectTranslationDocumentInfo>
		{
			public bool Equals(ProjectTranslationDocumentInfo x, ProjectTranslationDocumentInfo y)
			{
				if (x == null || y == null) return x == y;
				return x.DocumentGuid == y.DocumentGuid;
			}

			public int GetHashCode(ProjectTranslationDocumentInfo obj)
			{
				return obj.DocumentGuid.GetHashCode();
			}
		}
	}
}
