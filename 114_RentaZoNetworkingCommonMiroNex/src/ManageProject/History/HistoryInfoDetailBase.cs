/*
 * Common base for the kind-specific history details that HistoryInfo.HistoryInfoDetail holds. That
 * member is typed as this abstract class, so the DataContractSerializer can write and read only
 * the concrete subclasses listed in a KnownType attribute here. Each subclass supplies its own
 * HistoryInfoType value through the abstract property.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System;
    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.ManageProject.History.InfoDetails;

    using EnumsAssembly = RentaZo.Networking.Common.MiroNex.ManageProject.History.Enums;

    // Marked Serializable rather than DataContract, so the serializer stores fields, including
    // auto-property backing fields, instead of opted-in members. A new detail class must be added
    // to this list. Otherwise, serializing or deserializing a HistoryInfo that carries it fails
    // with an unknown-type error.
    [Serializable]
    [KnownType(typeof(AssignmentChangeHistoryInfoDetail))]
    [KnownType(typeof(AutomatedActionStartedHistoryInfoDetail))]
    [KnownType(typeof(DeadlineChangeHistoryInfoDetail))]
    [KnownType(typeof(DocumentAnalysisReportHistoryInfoDetail))]
    [KnownType(typeof(DocumentAutoAssignFailedHistoryInfoDetail))]
    [KnownType(typeof(DocumentAutoAssignSuccessHistoryInfoDetail))]
    [KnownType(typeof(DocumentBilingualImportHistoryInfoDetail))]
    [KnownType(typeof(DocumentConfirmAndUpdateRowHistoryInfoDetail))]
    [KnownType(typeof(DocumentCopySourceToTargetHistoryInfoDetail))]
    [KnownType(typeof(DocumentDeliverHistoryInfoDetail))]
    [KnownType(typeof(DocumentEditDistanceStatHistoryInfoDetail))]
    [KnownType(typeof(DocumentFromAsiaOnlineHistoryInfoDetail))]
    [KnownType(typeof(DocumentImportHistoryInfoDetail))]
    [KnownType(typeof(DocumentPreTranslationHistoryInfoDetail))]
    [KnownType(typeof(DocumentProgressReportHistoryInfoDetail))]
    [KnownType(typeof(DocumentPTAHistoryInfoDetail))]
    [KnownType(typeof(DocumentReconsolidationHistoryInfoDetail))]
    [KnownType(typeof(DocumentRemoveHistoryInfoDetail))]
    [KnownType(typeof(DocumentReturnedToSourceHistoryInfoDetail))]
    [KnownType(typeof(DocumentReturnHistoryInfoDetail))]
    [KnownType(typeof(DocumentReviewerChangeReportHistoryInfoDetail))]
    [KnownType(typeof(DocumentReviewerEditDistanceStatHistoryInfoDetail))]
    [KnownType(typeof(DocumentRowsLockedHistoryInfoDetail))]
    [KnownType(typeof(DocumentSlicingHistoryInfoDetail))]
    [KnownType(typeof(DocumentSnapshotCreatedHistoryInfoDetail))]
    [KnownType(typeof(DocumentToAsiaOnlineHistoryInfoDetail))]
    [KnownType(typeof(DocumentXTranslationHistoryInfoDetail))]
    [KnownType(typeof(FirstAcceptAcceptHistoryInfoDetail))]
    [KnownType(typeof(FirstAcceptAssignHistoryInfoDetail))]
    [KnownType(typeof(FirstAcceptDeclineHistoryInfoDetail))]
    [KnownType(typeof(FirstAcceptFailedHistoryInfoDetail))]
    [KnownType(typeof(GroupSourcingAssignHistoryInfoDetail))]
    [KnownType(typeof(GroupSourcingDocumentDeliverHistoryInfoDetail))]
    [KnownType(typeof(ProjectLaunchedHistoryInfoDetail))]
    [KnownType(typeof(ProjectUnlockedHistoryInfoDetail))]
    [KnownType(typeof(SubvendorAssignDeadlineChangeHistoryInfoDetail))]
    [KnownType(typeof(SubvendorAssignDeadlineChangeHistoryInfoDetail))]
    [KnownType(typeof(WorkflowStatusChangeHistoryInfoDetail))]
    [KnownType(typeof(WorkingTMsDeletedHistoryInfoDetail))]
    [KnownType(typeof(WorkStartedOnProjectHistoryInfoDetail))]
    public abstract class HistoryInfoDetailBase {
        // Each subclass overrides this with its own auto-property and may initialise it with its
        // enum value. On deserialization, constructors and property initialisers do not run, so
        // the value read back comes from the stored backing field alone.
        public abstract EnumsAssembly.HistoryInfoType HistoryInfoType { get; protected set; }
    }
}
