/*
 * Base type for the per-event detail payloads of document history items. Its factory turns a
 * history item type and a buffer into the matching concrete detail object. GetDetails does not
 * read the type from buf: the caller passes it in, and the chosen subclass constructor reads its
 * own fields from buf, so buf must sit at the start of the details. Subclasses report their type
 * through HistoryItemType, write themselves with CompactSave and convert themselves with
 * ConvertToPersistable.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    public abstract class DocumentHistoryDetailsBase:
        ICompactSerializable
    {       
        /// <summary>
        /// Each case pairs an enum value with the subclass constructor that reads its details, and
        /// that constructor must consume the layout the subclass writes in CompactSave. For
        /// example, DeadlineChange builds a DeadlineChangeHistoryDetails from buf. A new history
        /// item type needs both a subclass and a case here, or reading its details returns null.
        /// </summary>
        public static DocumentHistoryDetailsBase GetDetails(DocumentHistoryItemType historyItemType, ByteBuffer buf)
        {
            switch (historyItemType)
            {
                case DocumentHistoryItemType.AssignmentChange:
                    return new AssignmentChangeHistoryDetails(buf);

                case DocumentHistoryItemType.DeadlineChange:
                    return new DeadlineChangeHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentDeliver:
                    return new DocumentDeliverHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentReturn:
                    return new DocumentReturnHistoryDetails(buf);

                case DocumentHistoryItemType.WorkflowStatusChange:
                    return new WorkflowStatusChangeHistoryDetails(buf);

                case DocumentHistoryItemType.FirstAcceptAssign:
                    return new FirstAcceptAssignHistoryDetails(buf);

                case DocumentHistoryItemType.FirstAcceptAccept:
                    return new FirstAcceptAcceptHistoryDetails(buf);

                case DocumentHistoryItemType.FirstAcceptDecline:
                    return new FirstAcceptDeclineHistoryDetails(buf);

                case DocumentHistoryItemType.FirstAcceptFailed:
                    return new FirstAcceptFailedHistoryDetails(buf);

                case DocumentHistoryItemType.GroupSourcingAssign:
                    return new GroupSourcingAssignHistoryDetails(buf);

                case DocumentHistoryItemType.GroupSourcingDocumentDeliver:
                    return new GroupSourcingDocumentDeliverHistoryDetails(buf);

                case DocumentHistoryItemType.SubvendorAssign:
                    return new SubvendorAssignHistoryDetails(buf);

                case DocumentHistoryItemType.SubvendorAssignDeadlineChange:
                    return new SubvendorAssignDeadlineChangeHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentSlicing:
                    return new DocumentSlicingHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentReconsolidation:
                    return new DocumentReconsolidationHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentImport:
                    return new DocumentImportHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentRemove:
                    return new DocumentRemoveHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentPreTranslation:
                    return new DocumentPreTranslationHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentBilingualImport:
                    return new DocumentBilingualImportHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentToAsiaOnline:
                    return new DocumentToAsiaOnlineHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentFromAsiaOnline:
                    return new DocumentFromAsiaOnlineHistoryDetails(buf);

                case DocumentHistoryItemType.WorkStartedOnProject:
                    return new WorkStartedOnProjectDetails(buf);

                case DocumentHistoryItemType.DocumentAnalysisReport:
                    return new DocumentAnalysisReportHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentProgressReport:
                    return new DocumentProgressReportHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentPTA:
                    return new DocumentPTAHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentCopySourceToTarget:
                    return new DocumentCopySourceToTargetHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentXTranslation:
                    return new DocumentXTranslationHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentEditDistanceStat:
                    return new DocumentEditDistanceStatHistoryDetails(buf);

                case DocumentHistoryItemType.ReviewerChangeReport:
                    return new DocumentReviewerChangeReportHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentReviewerEditDistanceStat:
                    return new DocumentReviewerEditDistanceStatHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentConfirmAndUpdateRows:
                    return new DocumentCopySourceToTargetHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentRowsLocked:
                    return new DocumentRowsLockedHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentSnapshotCreated:
                    return new DocumentSnapshotCreatedHistoryDetails(buf);

                case DocumentHistoryItemType.WorkingTMsDeleted:
                    return new WorkingTMsDeletedHistoryDetails(buf);

                case DocumentHistoryItemType.ProjectLaunched:
                    return new ProjectLaunchedHistoryDetails(buf);

                case DocumentHistoryItemType.ProjectUnlocked:
                    return new ProjectUnlockedHistoryDetails(buf);

                case DocumentHistoryItemType.DocumentReturnedToSource:
                    return new DocumentReturnedToSourceHistoryDetails(buf);
                    
                case DocumentHistoryItemType.AutomatedActionStarted:
                    return new AutomatedActionStartedHistoryDetails(buf);

                // Unknown types return null instead of throwing, and nothing is read from buf in
                // that case. The caller must therefore handle a null result and cannot rely on
                // this method to move past the unread details.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Lets code that holds only the base type find out which kind of event the details
        /// describe.
        /// </summary>
        public abstract DocumentHistoryItemType HistoryItemType { get; }
        /// <summary>
        /// Writes only the subclass's own details; reading them back through GetDetails needs the
        /// type to be supplied separately.
        /// </summary>
        public abstract void CompactSave(ByteBuffer buf);
        /// <summary>
        /// Each subclass supplies its own conversion to the
        /// ArchPersistableDocumentHistoryDetailsBase form.
        /// </summary>
        public abstract ArchPersistableDocumentHistoryDetailsBase ConvertToPersistable();
    }
}
