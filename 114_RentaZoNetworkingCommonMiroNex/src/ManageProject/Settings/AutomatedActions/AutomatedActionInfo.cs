/*
 * Describes one configured automated action for transfer as a data contract: an identifier, its
 * settings and its action type. Settings is typed as the abstract AutomatedActionSettingsBase, so
 * the concrete settings object is serialized polymorphically. The KnownType list on that base
 * class is what lets the serializer write and read each concrete settings class. Settings classes
 * derive from the base and pass their scope up through its protected constructor.
 */
using System;
using RentaZo.Networking.Common.MiroNex.ManageProject.Common.Enums;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutomatedActionInfo
    {
        [DataMember] public Guid ActionId { get; private set; }

        [DataMember] public AutomatedActionSettingsBase Settings { get; private set; }

        [DataMember] public AutomatedActionType ActionType { get; private set; }

        /// <summary>
        /// Nothing here checks that actionType agrees with the runtime type of settings; the two
        /// are stored independently.
        /// </summary>
        public AutomatedActionInfo(Guid actionId, AutomatedActionSettingsBase settings, AutomatedActionType actionType)
        {
            ActionId = actionId;
            Settings = settings;
            ActionType = actionType;
        }
    }

    #region Known Types of AutomatdedActionSettingsBase

    // KnownType attributes on the base class cover the whole hierarchy, including classes derived
    // through an intermediate base such as ExportableReportSettingsBase. If DataContractSerializer
    // meets a settings subclass in Settings that is missing from this list, it throws a
    // SerializationException.
    [KnownType(typeof(ConfirmAndUpdateSettings))]
    [KnownType(typeof(ChangeWorkflowStatusSettings))]
    [KnownType(typeof(CopySourceToTargetWhereEmptySettings))]
    [KnownType(typeof(CreateProgressReportSettings))]
    [KnownType(typeof(ExportSettings))]
    [KnownType(typeof(SourceDocumentExportSettings))]
    [KnownType(typeof(TargetDocumentExportSettings))]
    [KnownType(typeof(MQXLIFFExportSettings))]
    [KnownType(typeof(TBExportSettings))]
    [KnownType(typeof(TMExportSettings))]
    [KnownType(typeof(LTExportSettings))]
    [KnownType(typeof(QAReportExportSettings))]
    [KnownType(typeof(XTranslateSettings))]
    [KnownType(typeof(AutoAssignSettings))]
    [KnownType(typeof(CreateSnapshotSettings))]
    [KnownType(typeof(PutUpForFirstAcceptSettings))]
    [KnownType(typeof(ExportContentToCGSettings))]
    [KnownType(typeof(CalculateEditDistanceSettings))]
    [KnownType(typeof(LaunchProjectSettings))]
    [KnownType(typeof(LiveDocsExportSettings))]
    [KnownType(typeof(ReturnToSourceSettings))]
    [KnownType(typeof(MidProjectExecuteCustomCodeSettings))]
    [KnownType(typeof(SendToAOSettings))]
    [KnownType(typeof(CreateAnalysisReportSettings))]
    [KnownType(typeof(DeleteWorkingTmsSettings))]
    [KnownType(typeof(TwoColumnRTFExportSettings))]
    [KnownType(typeof(ExportDeliveredCustomerPortalFilesSettings))]
    [KnownType(typeof(DeliverToCustomerPortalSettings))]
    [KnownType(typeof(PreTranslateSettings))]
    [KnownType(typeof(ExportChangeTrackedReportSettings))]
    [KnownType(typeof(CreateReviewerChangeReportSettings))]
    [KnownType(typeof(LQAStatisticsExportSettings))]
    [KnownType(typeof(LQAErrorListExportSettings))]
    [KnownType(typeof(LockSegmentsSettings))]
    [KnownType(typeof(RunPostTranslationAnalysisSettings))]
    #endregion

    [DataContract]
    public abstract class AutomatedActionSettingsBase
    {
        [DataMember] public AutomatedActionScope Scope { get; private set; }

        // Protected, so only derived settings classes can call it; Scope is the one member that
        // every subclass inherits.
        protected AutomatedActionSettingsBase(AutomatedActionScope scope)
        {
            Scope = scope;
        }
    }
}
