using System;
using ProtoBuf.Meta;

namespace RentaZo.Server.Api.Desktop.Model
{
    // Registrars that RegisterRuntimeModels calls and no file of the first commit holds, written in the form of the others:
    // the type's serialized fields by name with increasing numbers, and its subtypes where a base type is registered.
    public static partial class ProtoBufExtensions
    {
        private static void RegisterAutoAssignSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignSettings), false).AddField(1, "UseWeightedWordCount");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignSettings), false).AddField(2, "ChangeAlreadyAssigned");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignSettings), false).AddField(3, "SkipForCompletedDocuments");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignSettings), false).AddField(4, "TranslatorDeadline");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignSettings), false).AddField(5, "Reviewer1Deadline");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignSettings), false).AddField(6, "Reviewer2Deadline");
        }

        private static void RegisterAutomatedActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionInfo), false).AddField(1, "<ActionId>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionInfo), false).AddField(2, "__forwardCompatibleElements");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionInfo), false).AddField(3, "<Settings>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutomatedActionInfo), false).AddSubType(4, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignActionInfo)).AddSubType(5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceActionInfoBase)).AddSubType(6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ChangeWorkflowStatusActionInfo)).AddSubType(7, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateActionInfo)).AddSubType(8, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CopySourceToTargetWhereEmptyActionInfo)).AddSubType(9, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportActionInfo)).AddSubType(10, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.CreateAnalysisReportWithMtActionInfo)).AddSubType(11, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateProgressReportActionInfo)).AddSubType(12, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateSnapshotActionInfo)).AddSubType(13, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.DeleteWorkingTMsActionInfo)).AddSubType(14, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportActionInfo)).AddSubType(15, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LaunchProjectActionInfo)).AddSubType(16, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsActionInfo)).AddSubType(17, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeActionInfo)).AddSubType(18, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportActionInfo)).AddSubType(19, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsActionInfo)).AddSubType(20, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateActionInfo)).AddSubType(21, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiActionInfo)).AddSubType(22, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PutUpForFirstAcceptActionInfo)).AddSubType(23, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReturnToSourceActionInfo)).AddSubType(24, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.RunPostTranslationAnalysisActionInfo)).AddSubType(25, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.SendToAOActionInfo)).AddSubType(26, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerCreateReviewerChangeReportActionInfo)).AddSubType(27, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerDeliverToCustomerPortalActionInfo)).AddSubType(28, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportChangeTrackedReportActionInfo)).AddSubType(29, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportContentToCGActionInfo)).AddSubType(30, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportDeliveredCustomerPortalFilesActionInfo)).AddSubType(31, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportQAReportActionInfo)).AddSubType(32, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLiveDocsExportActionInfo)).AddSubType(33, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAErrorListExportActionInfo)).AddSubType(34, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAStatisticsExportActionInfo)).AddSubType(35, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLTExportActionInfo)).AddSubType(36, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerMQXLIFFExportActionInfo)).AddSubType(37, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerSourceDocumentExportActionInfo)).AddSubType(38, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTableDocxExportActionInfo)).AddSubType(39, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTargetDocumentExportActionInfo)).AddSubType(40, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTBExportActionInfo)).AddSubType(41, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTMExportActionInfo)).AddSubType(42, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTwoColumnRTFExportActionInfo)).AddSubType(43, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportActionInfo)).AddSubType(44, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportActionInfo)).AddSubType(45, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateActionInfo));
        }

        private static void RegisterCalculateEditDistanceSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceSettings), false).AddField(1, "DistanceMeasurement");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceSettings), false).AddField(2, "VerionsToCompare");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceSettings), false).AddField(3, "ShowResultsForEachFile");
        }

        private static void RegisterChangeWorkflowStatusSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ChangeWorkflowStatusSettings), false).AddField(1, "Criteria");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ChangeWorkflowStatusSettings), false).AddField(2, "WorkflowStatus");
        }

        private static void RegisterConfirmAndUpdateSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings), false).AddField(1, "Status");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings), false).AddField(2, "UserNameBehavior");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings), false).AddField(3, "DocumentRoleToUse");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings), false).AddField(4, "DefaultUserName");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings), false).AddField(5, "UpdateTMRepository");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings), false).AddField(6, "UpdateTMBehavior");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ConfirmAndUpdateSettings), false).AddField(7, "RoleForConfirmation");
        }

        private static void RegisterCopySourceToTargetWhereEmptySettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CopySourceToTargetWhereEmptySettings), false);
        }

        private static void RegisterCreateAnalysisReportSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportSettings), false).AddField(1, "UseProjectTMsAndCorpora");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportSettings), false).AddField(2, "CalculateHomogenity");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportSettings), false).AddField(3, "IncludeLockedRows");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportSettings), false).AddField(4, "ShowWeightedCounts");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportSettings), false).AddField(5, "DisableCrossFileRepetition");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportSettings), false).AddField(6, "RepetitionPreferenceOver100");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportSettings), false).AddSubType(7, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.CreateAnalysisReportWithMtSettings));
        }

        private static void RegisterCreateProgressReportSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateProgressReportSettings), false);
        }

        private static void RegisterCreateSnapshotSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateSnapshotSettings), false).AddField(1, "Comment");
        }

        private static void RegisterDeleteWorkingTMsSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.DeleteWorkingTMsSettings), false);
        }

        private static void RegisterExportSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportSettings), false).AddField(1, "ExportTranslationsStoredPath");
        }

        private static void RegisterExportableReportSettingsBase(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportableReportSettingsBase), false).AddField(1, "ExportToFile");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportableReportSettingsBase), false).AddField(2, "SeparateFiles");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportableReportSettingsBase), false).AddField(3, "ExportFormat");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportableReportSettingsBase), false).AddField(4, "ExportPathRule");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportableReportSettingsBase), false).AddField(5, "ReportCalculationMode");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ExportableReportSettingsBase), false).AddSubType(6, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CalculateEditDistanceSettings)).AddSubType(7, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.CreateAnalysisReportSettings)).AddSubType(8, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.RunPostTranslationAnalysisSettings)).AddSubType(9, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerCreateReviewerChangeReportSettings));
        }

        private static void RegisterFamily(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.Common.MinRequiredVersion.Family), false).AddField(1, "Major");
            model.Add(typeof(RentaZo.Common.MinRequiredVersion.Family), false).AddField(2, "Minor");
        }

        private static void RegisterLaunchProjectSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LaunchProjectSettings), false).AddField(1, "AttachDistributionFile");
        }

        private static void RegisterLockSegmentsSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(1, "LockSegments");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(2, "ConditionalLock");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(3, "LockUnlockConfirmed");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(4, "LockUnlockProofread");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(5, "LockUnlockRev1Confirmed");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(6, "LockUnlockPreTranslated");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(7, "LockUnlockRepetitions");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(8, "LockUnlockNonRepetitions");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(9, "LockUnlockDifferentLanguage");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.LockSegmentsSettings), false).AddField(10, "DifferentLanguageMinSegmentLength");
        }

        private static void RegisterMQXLIFFExportSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettings), false).AddField(1, "RelativePath");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettings), false).AddField(2, "TargetFolderPath");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettings), false).AddField(3, "RecreateFolderStructure");
        }

        private static void RegisterMQXLIFFExportSettingsBase(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettingsBase), false).AddField(1, "IncludeSkeletonAndPreview");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettingsBase), false).AddField(2, "IncludeMajorVersionHistory");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettingsBase), false).AddField(3, "ExportAsCompressed");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettingsBase), false).AddSubType(4, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MQXLIFFExportSettings)).AddSubType(5, typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerMQXLIFFExportSettings));
        }

        private static void RegisterMidProjectExecuteCustomCodeSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeSettings), false).AddField(1, "CustomCodeExecutionSettings");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeSettings), false).AddField(2, "ExportDocsToXLIFF");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.MidProjectExecuteCustomCodeSettings), false).AddField(3, "ImportCustomCodeOutput");
        }

        private static void RegisterPopulateNumberOnlySegmentsActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsActionInfo), false);
        }

        private static void RegisterPopulateNumberOnlySegmentsSettings(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(1, "SegmentsWithMultipleNumbers");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(2, "SegmentsWithNonAlfaExtra");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(3, "UnconfirmedRowsWithText");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(4, "UseVeldevik");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(5, "UseNumbers");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(6, "UseNonTransExactMatching");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(7, "LockRows");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(8, "NumberSettings");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PopulateNumberOnlySegmentsSettings), false).AddField(9, "NewStatus");
        }

        private static void RegisterPreTranslateActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateActionInfo), false);
        }

        private static void RegisterPreTranslateWithAiActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PreTranslateWithAiActionInfo), false);
        }

        private static void RegisterPutUpForFirstAcceptActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.PutUpForFirstAcceptActionInfo), false);
        }

        private static void RegisterReturnToSourceActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ReturnToSourceActionInfo), false);
        }

        private static void RegisterRunPostTranslationAnalysisActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.RunPostTranslationAnalysisActionInfo), false);
        }

        private static void RegisterSendToAOActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.SendToAOActionInfo), false);
        }

        private static void RegisterServerCreateReviewerChangeReportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerCreateReviewerChangeReportActionInfo), false);
        }

        private static void RegisterServerDeliverToCustomerPortalActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerDeliverToCustomerPortalActionInfo), false);
        }

        private static void RegisterServerExportChangeTrackedReportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportChangeTrackedReportActionInfo), false);
        }

        private static void RegisterServerExportContentToCGActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportContentToCGActionInfo), false);
        }

        private static void RegisterServerExportDeliveredCustomerPortalFilesActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportDeliveredCustomerPortalFilesActionInfo), false);
        }

        private static void RegisterServerExportQAReportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportQAReportActionInfo), false);
        }

        private static void RegisterServerLQAErrorListExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAErrorListExportActionInfo), false);
        }

        private static void RegisterServerLQAStatisticsExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLQAStatisticsExportActionInfo), false);
        }

        private static void RegisterServerLiveDocsExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerLiveDocsExportActionInfo), false);
        }

        private static void RegisterServerMQXLIFFExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerMQXLIFFExportActionInfo), false);
        }

        private static void RegisterServerSourceDocumentExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerSourceDocumentExportActionInfo), false);
        }

        private static void RegisterServerTBExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTBExportActionInfo), false);
        }

        private static void RegisterServerTMExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTMExportActionInfo), false);
        }

        private static void RegisterServerTableDocxExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTableDocxExportActionInfo), false);
        }

        private static void RegisterServerTargetDocumentExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTargetDocumentExportActionInfo), false);
        }

        private static void RegisterServerTwoColumnRTFExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.ServerTwoColumnRTFExportActionInfo), false);
        }

        private static void RegisterTableDocxExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TableDocxExportActionInfo), false);
        }

        private static void RegisterTemplateOnlineProjectIcrConfig(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrConfig), false).AddField(1, "__forwardCompatibleElements");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrConfig), false).AddField(2, "<Id>k__BackingField");
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.Online.TemplateOnlineProjectIcrConfig), false).AddField(3, "<Name>k__BackingField");
        }

        private static void RegisterTwoColumnRTFExportActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.TwoColumnRTFExportActionInfo), false);
        }

        private static void RegisterXTranslateActionInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(RentaZo.TranslationEnvironment.ProjectTemplate.XTranslateActionInfo), false);
        }

        // ProtoBufExtensions.ConvertersAndLightResources.cs calls Add(type, allowInherit: false): protobuf-net's Add(type, applyDefaultBehaviour).
        private static MetaType Add(this RuntimeTypeModel model, Type type, bool allowInherit) => model.Add(type, allowInherit);
    }
}
