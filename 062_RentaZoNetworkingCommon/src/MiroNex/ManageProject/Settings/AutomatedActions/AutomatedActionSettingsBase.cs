/*
 * Serves as the shared root of the automated-action settings classes. It keeps the Scope that each
 * subclass passes up through the protected constructor. Its KnownType list tells
 * DataContractSerializer which concrete subclasses may appear wherever a member is declared as
 * this base type, as AutomatedActionInfo.Settings is.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    // A new settings subclass needs its own KnownType entry here; without one, serializing or
    // deserializing an instance through a base-typed member fails with a SerializationException,
    // because the serializer does not resolve unlisted derived types.
    [KnownType(typeof(AutoAssignSettings))]
    [KnownType(typeof(CalculateEditDistanceSettings))]
    [KnownType(typeof(ChangeWorkflowStatusSettings))]
    [KnownType(typeof(ConfirmAndUpdateSettings))]
    [KnownType(typeof(CopySourceToTargetWhereEmptySettings))]
    [KnownType(typeof(CreateAnalysisReportSettings))]
    [KnownType(typeof(CreateProgressReportSettings))]
    [KnownType(typeof(CreateReviewerChangeReportSettings))]
    [KnownType(typeof(CreateSnapshotSettings))]
    [KnownType(typeof(DeleteWorkingTmsSettings))]
    [KnownType(typeof(DeliverToCustomerPortalSettings))]
    [KnownType(typeof(ExportChangeTrackedReportSettings))]
    [KnownType(typeof(ExportContentToCGSettings))]
    [KnownType(typeof(ExportDeliveredCustomerPortalFilesSettings))]
    [KnownType(typeof(ExportSettings))]
    [KnownType(typeof(LaunchProjectSettings))]
    [KnownType(typeof(LiveDocsExportSettings))]
    [KnownType(typeof(LockSegmentsSettings))]
    [KnownType(typeof(LQAErrorListExportSettings))]
    [KnownType(typeof(LQAStatisticsExportSettings))]
    [KnownType(typeof(LTExportSettings))]
    [KnownType(typeof(MidProjectExecuteCustomCodeSettings))]
    [KnownType(typeof(MQXLIFFExportSettings))]
    [KnownType(typeof(PreTranslateSettings))]
    [KnownType(typeof(PutUpForFirstAcceptSettings))]
    [KnownType(typeof(QAReportExportSettings))]
    [KnownType(typeof(ReturnToSourceSettings))]
    [KnownType(typeof(RunPostTranslationAnalysisSettings))]
    [KnownType(typeof(SendToAOSettings))]
    [KnownType(typeof(SourceDocumentExportSettings))]
    [KnownType(typeof(TargetDocumentExportSettings))]
    [KnownType(typeof(TBExportSettings))]
    [KnownType(typeof(TMExportSettings))]
    [KnownType(typeof(TwoColumnRTFExportSettings))]
    [KnownType(typeof(XTranslateSettings))]
    [DataContract]
    public abstract class AutomatedActionSettingsBase
    {
        [DataMember] public readonly AutomatedActionScope Scope;

        // Protected, so it runs only from a subclass constructor, and it always runs before that
        // subclass sets its own fields.
        protected AutomatedActionSettingsBase(AutomatedActionScope scope)
        {
            Scope = scope;
        }
    }
}
