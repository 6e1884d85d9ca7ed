/*
 * Defines the abstract base for one automated action in a project template. It pairs an action id
 * with a settings object and leaves the action type, HTML rendering of the settings and cloning to
 * subclasses. The XmlInclude list registers the concrete subclasses with XmlSerializer, so a
 * reference typed as AutomatedActionInfo can be written and read back with its runtime type. XML
 * elements that match no member are captured in the XmlAnyElement field, and IsTheSame compares
 * two actions by type and settings.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    // If a subclass is missing from this list, XmlSerializer fails when it meets that runtime type
    // behind a base-typed reference. Each new action info class therefore needs an entry here.
    [Serializable]
    [XmlInclude(typeof(CreateAnalysisReportActionInfo))]
    [XmlInclude( typeof(WorkflowAutomation.AutomatedActions.CreateAnalysisReportWithMtActionInfo))]
    [XmlInclude(typeof(PreTranslateActionInfo))]
    [XmlInclude(typeof(PreTranslateWithAiActionInfo))]
    [XmlInclude(typeof(CopySourceToTargetWhereEmptyActionInfo))]
    [XmlInclude(typeof(CreateSnapshotActionInfo))]
    [XmlInclude(typeof(DeleteWorkingTMsActionInfo))]
    [XmlInclude(typeof(ExportActionInfo))]
    [XmlInclude(typeof(LockSegmentsActionInfo))]
    [XmlInclude(typeof(RunPostTranslationAnalysisActionInfo))]
    [XmlInclude(typeof(ConfirmAndUpdateActionInfo))]
    [XmlInclude(typeof(TwoColumnRTFExportActionInfo))]
    [XmlInclude(typeof(MQXLIFFExportActionInfo))]
    [XmlInclude(typeof(XTranslateActionInfo))]
    [XmlInclude(typeof(CreateProgressReportActionInfo))]
    [XmlInclude(typeof(AutoAssignActionInfo))]
    [XmlInclude(typeof(LaunchProjectActionInfo))]
    [XmlInclude(typeof(ReturnToSourceActionInfo))]
    [XmlInclude(typeof(PutUpForFirstAcceptActionInfo))]
    [XmlInclude(typeof(CalculateEditDistanceActionInfo))]
    [XmlInclude(typeof(CalculateReviewerEditDistanceActionInfo))]
    [XmlInclude(typeof(SendToAOActionInfo))]
    [XmlInclude(typeof(ChangeWorkflowStatusActionInfo))]
    [XmlInclude(typeof(MidProjectExecuteCustomCodeActionInfo))]

    [XmlInclude(typeof(ServerSourceDocumentExportActionInfo))]
    [XmlInclude(typeof(ServerTargetDocumentExportActionInfo))]
    [XmlInclude(typeof(ServerMQXLIFFExportActionInfo))]
    [XmlInclude(typeof(ServerTwoColumnRTFExportActionInfo))]
    [XmlInclude(typeof(ServerTMExportActionInfo))]
    [XmlInclude(typeof(ServerTBExportActionInfo))]
    [XmlInclude(typeof(ServerLiveDocsExportActionInfo))]
    [XmlInclude(typeof(ServerLTExportActionInfo))]
    [XmlInclude(typeof(ServerExportQAReportActionInfo))]
    [XmlInclude(typeof(ServerLQAStatisticsExportActionInfo))]
    [XmlInclude(typeof(ServerLQAErrorListExportActionInfo))]
    [XmlInclude(typeof(ServerExportChangeTrackedReportActionInfo))]
    [XmlInclude(typeof(ServerCreateReviewerChangeReportActionInfo))]
    [XmlInclude(typeof(ServerExportContentToCGActionInfo))]
    [XmlInclude(typeof(ServerExportDeliveredCustomerPortalFilesActionInfo))]
    [XmlInclude(typeof(ServerDeliverToCustomerPortalActionInfo))]
    [XmlInclude(typeof(PopulateNumberOnlySegmentsActionInfo))]
    [XmlInclude(typeof(TableDocxExportActionInfo))]
    [XmlInclude(typeof(ServerTableDocxExportActionInfo))]

    public abstract class AutomatedActionInfo
    {
        public Guid ActionId { get; set; }
        // During XML deserialization, elements that match no member are collected here through
        // XmlAnyElement. NonSerialized applies to formatter-based serialization, not to
        // XmlSerializer.
        [System.NonSerialized]
        [XmlAnyElement]
        public System.Xml.XmlElement[] forwardCompatibleElements;
        // Each subclass returns its own fixed value. XmlIgnore keeps it out of the XML because the
        // xsi:type written for the XmlInclude types already identifies the class.
        [XmlIgnore]
        public abstract AutomatedActionTypes Type { get; }
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public AutomatedActionSettingsBase Settings { get; set; }

        // XmlSerializer needs this parameterless constructor; it then fills ActionId and Settings
        // through their setters.
        public AutomatedActionInfo()
        {
        }

        public AutomatedActionInfo(Guid actionId, AutomatedActionSettingsBase settings)
        {
            ActionId = actionId;
            Settings = settings;
        }

        // ActionId is not compared, so two actions with different ids count as the same when their
        // type and settings match. Settings are compared only after the types match, because &&
        // short-circuits. originalData must be non-null.
        public bool IsTheSame(AutomatedActionInfo originalData)
        {
            return Type == originalData.Type && Settings.IsTheSame( originalData.Settings );
        }

        public abstract string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext);

        public abstract AutomatedActionInfo Clone();
    }
}
