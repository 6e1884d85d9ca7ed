using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Networking.Common.ServerProject
{
  /// <summary>
  /// WARNING: Reordering the enum leads to data being stored differently and reread differently from the database so avoid reordering.
  /// </summary>
  public enum AssignmentType
  {
    /// <summary>
    /// Stored as its ordinal, so append new values only.
    /// </summary>
    SingleUser, Bidding, Chaotsourcing, Subvendor,
    // 214's assignment code: a role not assigned yet (new), and its names of the kinds above.
    None,
    SimpleAssign = SingleUser, FirstAccept = Bidding, GroupSourcing = Chaotsourcing
  }

  [Serializable]
  public enum AutoAssignMode
  {
    NoAutoAssign, Single, FirstAccept,
    // 120's SPContentSourceSettingsControl: no automatic assignment, and assignment to the single candidate.
    NoAutoAssignment = NoAutoAssign, AssignToOnlyOneCandidate = Single
  }

  public enum BiddingUserStatus
  {
    /// <summary>
    /// NotApplicable is pinned to 255 so new values can be added without changing it.
    /// </summary>
    NotDecided, Rejected, Accepted, NotApplicable = byte.MaxValue
  }

  public enum BiddingStatus
  {
    NotStarted, Pending, DocTaken, Failed, TimedOut, NotApplicable = byte.MaxValue,
    // 120's SPProgressViewModel: an offer still waiting for acceptance, and the failed first-accept kinds.
    Offered = Pending, Rejected = Failed, Cancelled = Failed
  }

  [Serializable]
  public static class DiagnosticFilesJobProgress
  {
    /// <summary>
    /// Progress percentages for the phases, in steps of ten.
    /// </summary>
    public const int Phase0 = 0;
    public const int Phase1 = 10;
    public const int Phase2 = 20;
    public const int Phase3 = 30;
    public const int Phase4 = 40;
    public const int Phase5 = 50;
    public const int Phase6 = 60;
    public const int Phase7 = 70;
  }
  #region serialized data requests / responses

  /// <summary>
  /// Values are single bits so several event types can be combined in one mask, for example 1 | 4 =
  /// 5 for assignment and manual workflow changes.
  /// </summary>
  [Serializable]
  public enum DocumentHistoryEventType : int
  {
    AssignmentChange = 1,
    Delivery = 1 << 1,
    ManualWorkflowChange = 1 << 2,
    DeadlineChange = 1 << 3
  }

  /// <summary>
  /// WARNING: Reordering the enum leads to data being stored differently and reread differently from the database so avoid reordering.
  /// </summary>
  public enum DocumentHistoryItemType
  {
    /// <summary>
    /// Stored as ordinal; add new items only at the end.
    /// </summary>
    AssignmentChange,
    DeadlineChange,
    DocumentDeliver,
    DocumentReturn,
    WorkflowStatusChange,
    FirstAcceptAssign,
    FirstAcceptAccept,
    FirstAcceptDecline,
    FirstAcceptFailed,
    GroupSourcingAssign,
    GroupSourcingDocumentDeliver,
    SubvendorAssign,
    SubvendorAssignDeadlineChange,
    DocumentSlicing,
    DocumentReconsolidation,
    DocumentImport,
    DocumentRemove,
    DocumentPreTranslation,
    DocumentBilingualImport,
    DocumentToAsiaOnline,
    DocumentFromAsiaOnline,
    WorkStartedOnProject,
    DocumentAnalysisReport,
    DocumentProgressReport,
    DocumentPTA,
    DocumentCopySourceToTarget,
    DocumentXTranslation,
    DocumentEditDistanceStat,
    DocumentReviewerEditDistanceStat,
    DocumentConfirmAndUpdateRows,
    DocumentRowsLocked,
    DocumentSnapshotCreated,
    WorkingTMsDeleted,
    ProjectLaunched,
    ProjectUnlocked,
    DocumentReturnedToSource,
    AutomatedActionStarted,
    DocumentAutoAssignSuccess,
    DocumentAutoAssignFailed,
    ReviewerChangeReport
  }

  [Obsolete]
  public static class EventLogEntrySeverity
  {
    public const byte Info = 0;
    public const byte Warning = 1;
    public const byte Error = 2;
  }

  [Obsolete]
  public static class EventLogEntryType
  {
    public const byte AutomationDocumentDetails = 0;
    public const byte AutomationTMDetails = 1;
    public const byte DocumentImportProblemDetails = 2;
    public const byte AutomationDocuments = AutomationDocumentDetails, AutomationTMs = AutomationTMDetails, DocumentImportProblem = DocumentImportProblemDetails;
  }

  public enum ExportModeEnumSP
  {
    Normal, Bilingual
  }

  public enum ExportPathModeSP
  {
    StoredPath, Dialog
  }

  /// <summary>
  /// WARNING: Reordering the enum leads to data being stored differently and reread differently from the database so avoid reordering.
  /// </summary>
  public enum ExportReportFormat
  {
    XLSX, HTML
  }

  /// <summary>
  /// WARNING: Reordering the enum leads to data being stored differently and reread differently from the database so avoid reordering.
  /// </summary>
  public enum ExportReportMode
  {
    AllToOneFile, SeparateFiles
  }

  /// <summary>
  /// WARNING: Reordering the enum leads to data being stored differently and reread differently from the database so avoid reordering.
  /// </summary>
  [DataContract]
  public enum FilterConfigType
  {
    /// <summary>
    /// Each member needs EnumMember to be serialized by the data contract serializer.
    /// </summary>
    [EnumMember]
    Default, [EnumMember]
    Custom, [EnumMember]
    Stored
  }

  [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
  public interface IServerDocumentManager
  {
    [OperationContract]
    byte[] Synchronize(byte[] requestBytes);

    /// <summary>
    /// Overloads need distinct operation names because WCF operation names must be unique within a
    /// contract.
    /// </summary>
    [OperationContract(Name = "BeginSynchronize_FileId")]
    Guid BeginSynchronize(Guid uploadFileId);

    /// <summary>
    /// Same operation as the file-id overload, taking the request bytes directly.
    /// </summary>
    [OperationContract(Name = "BeginSynchronize_Bytes")]
    Guid BeginSynchronize(byte[] requestBytes);

    [OperationContract]
    byte[] QuickSynchronize(Guid serverProjectId, byte[] requestBytes);

    [OperationContract]
    byte[] CheckBeforeSynchronization(byte[] requestBytes);

    [OperationContract]
    DeliveryResponse DeliverDocument(DeliveryRequest deliveryParams);

    [OperationContract]
    DeliveryResponse DeliverDocumentDivision(DeliveryRequest deliveryParams);

    [OperationContract]
    Guid BeginGetDocuments(Guid serverProjectGuid, DownloadDocumentsRequest req);

    /// <summary>
    /// Returns its result directly, unlike the other Begin operations, which return a job id.
    /// </summary>
    [OperationContract]
    GetDocumentsForCheckoutResult BeginGetDocumentsForCheckout(Guid serverProjectGuid, GetDocumentsForCheckoutRequest req);

    [OperationContract]
    Guid BeginGetDocumentSkeletonsForExport(Guid serverProjectGuid, GetDocumentSkeletonsForExportRequest req);

    [OperationContract]
    Guid BeginCreateDocumentMinorVersion(Versioning.CreateMinorVersionRequest req);

    [OperationContract]
    List<MajorVersionInfo> ListMajorVersions(Guid serverProjectGuid, Guid documentGuid);

    [OperationContract]
    Guid BeginGetDocumentVersion(Versioning.GetDocumentVersionRequest request);

    [OperationContract]
    Guid BeginGetSegmentVersions(Versioning.GetSegmentVersionHistoryRequest request);

    [OperationContract]
    Guid BeginRevertToMinorVersion(Versioning.RevertToMinorVersionRequest req);

    [OperationContract]
    Guid BeginExportDifferencesAsDocx(Versioning.DocxDiffExportRequest request);
  }

  #endregion
}
