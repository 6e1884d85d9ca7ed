/*
 * Abstract base for the XML-serializable form of document history details, which the XmlSerializer
 * from System.Xml.Serialization writes and reads. The XmlInclude attributes list the derived types
 * that a member typed as this base may hold, so the serializer can write and read the concrete
 * subtype. Each subtype implements ConvertBack to rebuild the runtime DocumentHistoryDetailsBase
 * object from its persisted form. The runtime details classes make these objects through
 * ConvertToPersistable.
 */
using System.Xml.Serialization;
using RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails;

namespace RentaZo.Networking.Common.ServerProject;

// A derived type without an XmlInclude entry here cannot be serialized through a member typed as
// this base. Each new persistable subtype therefore needs its own attribute line.
[XmlInclude(typeof(ArchAssignmentChangeHistoryDetails))]
[XmlInclude(typeof(ArchDeadlineChangeHistoryDetails))]
[XmlInclude(typeof(ArchDocumentDeliverHistoryDetails))]
[XmlInclude(typeof(ArchDocumentReturnHistoryDetails))]
[XmlInclude(typeof(ArchWorkflowStatusChangeHistoryDetails))]
[XmlInclude(typeof(ArchFirstAcceptAssignHistoryDetails))]
[XmlInclude(typeof(ArchFirstAcceptAcceptHistoryDetails))]
[XmlInclude(typeof(ArchFirstAcceptDeclineHistoryDetails))]
[XmlInclude(typeof(ArchFirstAcceptFailedHistoryDetails))]
[XmlInclude(typeof(ArchGroupSourcingAssignHistoryDetails))]
[XmlInclude(typeof(ArchGroupSourcingDocumentDeliverHistoryDetails))]
[XmlInclude(typeof(ArchSubvendorAssignHistoryDetails))]
[XmlInclude(typeof(ArchSubvendorAssignDeadlineChangeHistoryDetails))]
[XmlInclude(typeof(ArchDocumentSlicingHistoryDetails))]
[XmlInclude(typeof(ArchDocumentReconsolidationHistoryDetails))]
[XmlInclude(typeof(ArchDocumentImportHistoryDetails))]
[XmlInclude(typeof(ArchDocumentRemoveHistoryDetails))]
[XmlInclude(typeof(ArchDocumentPreTranslationHistoryDetails))]
[XmlInclude(typeof(ArchDocumentBilingualImportHistoryDetails))]
[XmlInclude(typeof(ArchDocumentToAsiaOnlineHistoryDetails))]
[XmlInclude(typeof(ArchDocumentFromAsiaOnlineHistoryDetails))]
[XmlInclude(typeof(ArchWorkStartedOnProjectDetails))]
[XmlInclude(typeof(ArchDocumentAnalysisReportHistoryDetails))]
[XmlInclude(typeof(ArchDocumentProgressReportHistoryDetails))]
[XmlInclude(typeof(ArchDocumentPTAHistoryDetails))]
[XmlInclude(typeof(ArchDocumentCopySourceToTargetHistoryDetails))]
[XmlInclude(typeof(ArchDocumentXTranslationHistoryDetails))]
[XmlInclude(typeof(ArchDocumentEditDistanceStatHistoryDetails))]
[XmlInclude(typeof(ArchDocumentReviewerEditDistanceStatHistoryDetails))]
[XmlInclude(typeof(ArchDocumentReviewerChangeReportHistoryDetails))]
[XmlInclude(typeof(ArchDocumentCopySourceToTargetHistoryDetails))]
[XmlInclude(typeof(ArchDocumentRowsLockedHistoryDetails))]
[XmlInclude(typeof(ArchDocumentSnapshotCreatedHistoryDetails))]
[XmlInclude(typeof(ArchWorkingTMsDeletedHistoryDetails))]
[XmlInclude(typeof(ArchProjectLaunchedHistoryDetails))]
[XmlInclude(typeof(ArchProjectUnlockedHistoryDetails))]
[XmlInclude(typeof(ArchDocumentReturnedToSourceHistoryDetails))]
[XmlInclude(typeof(ArchAutomatedActionStartedHistoryDetails))]
[XmlInclude(typeof(ArchDocumentConfirmAndUpdateRowsHistoryDetails))]
public abstract class ArchPersistableDocumentHistoryDetailsBase {
    // Subtypes return the runtime details object that matches their persisted data. This is the
    // reverse of the ConvertToPersistable methods on the runtime details classes.
    public abstract DocumentHistoryDetailsBase ConvertBack();
}
