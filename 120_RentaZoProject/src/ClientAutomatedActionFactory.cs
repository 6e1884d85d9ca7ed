/*
 * Maps an automated action's type to the client class that runs it, and tells whether a type is
 * run in local projects. TryCreateAction switches on the type and gives each constructor the
 * info's settings, cast to that action's settings class. A type with no case yields false and a
 * null action. ActionIsInterpretedInLocalProjects only looks the type up in a static list. That
 * list holds the same eighteen types the switch handles, so the two need to be kept in step when
 * an action type is added.
 */
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    internal static class ClientAutomatedActionFactory
    {
        /// <summary>
        /// Callers must check the return value, because on false the out action is null. The
        /// settings are cast with as, so settings of a different class than the case expects reach
        /// the constructor as null instead of throwing here.
        /// </summary>
        public static bool TryCreateAction(AutomatedActionInfo actionInfo, out ClientAutomatedActionBase action)
        {
            // Each case returns at once, so control gets past the switch only for a type that has
            // no case.
            switch (actionInfo.Type)
            {
                case AutomatedActionTypes.CreateAnalysisReport:
                    action = new ClientCreateAnalysisReportAction(actionInfo.Settings as CreateAnalysisReportSettings);
                    return true;

                case AutomatedActionTypes.CreateAnalysisReportWithMT:
                    // This action and its settings class are referenced through their
                    // workflow-automation namespaces, unlike the other cases.
                    action = new WorkflowAutomation.Actions.ClientCreateAnalysisReportWithMtAction(actionInfo.Settings as TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.CreateAnalysisReportWithMtSettings);
                    return true;

                case AutomatedActionTypes.LockSegments:
                    action = new ClientLockSegmentsAction(actionInfo.Settings as LockSegmentsSettings);
                    return true;

                case AutomatedActionTypes.CopySourceToTargetWhereEmpty:
                    action = new ClientCopySourceToTargetWhereEmptyAction(actionInfo.Settings as CopySourceToTargetWhereEmptySettings);
                    return true;

                case AutomatedActionTypes.RunPostTranslationAnalysis:
                    action = new ClientRunPostTranslationAnalysisAction(actionInfo.Settings as RunPostTranslationAnalysisSettings);
                    return true;

                case AutomatedActionTypes.CreateSnapshot:
                    action = new ClientCreateSnapshotAction(actionInfo.Settings as CreateSnapshotSettings);
                    return true;

                case AutomatedActionTypes.XTranslate:
                    action = new ClientXTranslateAction(actionInfo.Settings as XTranslateSettings);
                    return true;

                case AutomatedActionTypes.ConfirmAndUpdate:
                    action = new ClientConfirmAndUpdateAction(actionInfo.Settings as ConfirmAndUpdateSettings);
                    return true;

                case AutomatedActionTypes.Export:
                    action = new ClientExportAction(actionInfo.Settings as ExportSettings);
                    return true;

                case AutomatedActionTypes.MQXLIFFExport:
                    action = new ClientMQXLIFFExportAction(actionInfo.Settings as MQXLIFFExportSettings);
                    return true;

                case AutomatedActionTypes.TwoColumnRTFExport:
                    action = new ClientTwoColumnRTFExportAction(actionInfo.Settings as TwoColumnRTFExportSettings);
                    return true;

                case AutomatedActionTypes.TableDocxExport:
                    action = new ClientTableDocxExportAction(actionInfo.Settings as TableDocxExportSettings);
                    return true;

                case AutomatedActionTypes.DeleteWorkingTMs:
                    action = new ClientDeleteWorkingTMsAction(actionInfo.Settings as DeleteWorkingTMsSettings);
                    return true;

                case AutomatedActionTypes.PreTranslate:
                    action = new ClientPreTranslateAction(actionInfo.Settings as PreTranslateSettings);
                    return true;

                case AutomatedActionTypes.PreTranslateWithAI:
                    action = new ClientPreTranslateWithAiAction(actionInfo.Settings as PreTranslateWithAiSettings);
                    return true;

                case AutomatedActionTypes.AutoAssignUsersToDocuments:
                    action = new ClientAutoAssignAction(actionInfo.Settings as AutoAssignSettings);
                    return true;
                    
                // ExecuteCustomCode is served by the mid-project custom-code action and its
                // matching settings class.
                case AutomatedActionTypes.ExecuteCustomCode: 
                    action = new ClientMidProjectExecuteCustomCodeAction(actionInfo.Settings as MidProjectExecuteCustomCodeSettings);
                    return true;

                case AutomatedActionTypes.PopulateNumberOnlySegments:
                    action = new ClientPopulateNumberOnlySegmentsAction(actionInfo.Settings as PopulateNumberOnlySegmentsSettings);
                    return true;

                // Do not add a default block here, because then we would not get the "unimplemented enum value" error.
            }

            // Reached only for a type without a case above; the out parameter must still be
            // assigned, so it is set to null.
            action = null;
            return false;
        }

        /// <summary>
        /// Answers from the static list alone and creates no action. Contains scans the list
        /// linearly, which is cheap for eighteen entries.
        /// </summary>
        public static bool ActionIsInterpretedInLocalProjects(TranslationEnvironment.ProjectTemplate.AutomatedActionTypes actionType)
        {
            return actionsInterpretedInLocalProjects.Contains(actionType);
        }
        /// <summary>
        /// As a static field initializer, the list is built before the class is first used, even
        /// though it is declared after the method that reads it. Its entries match the switch cases
        /// one for one, in a different order, and order does not affect Contains.
        /// </summary>
        private static List<AutomatedActionTypes> actionsInterpretedInLocalProjects
            = new List<AutomatedActionTypes>()
            {
                AutomatedActionTypes.CreateAnalysisReport,
                AutomatedActionTypes.CreateAnalysisReportWithMT,
                AutomatedActionTypes.PreTranslate,
                AutomatedActionTypes.PreTranslateWithAI,
                AutomatedActionTypes.LockSegments,
                AutomatedActionTypes.CreateSnapshot,
                AutomatedActionTypes.CopySourceToTargetWhereEmpty,
                AutomatedActionTypes.RunPostTranslationAnalysis,
                AutomatedActionTypes.XTranslate,
                AutomatedActionTypes.MQXLIFFExport,
                AutomatedActionTypes.TwoColumnRTFExport,
                AutomatedActionTypes.TableDocxExport,
                AutomatedActionTypes.Export,
                AutomatedActionTypes.ConfirmAndUpdate,
                AutomatedActionTypes.DeleteWorkingTMs,
                AutomatedActionTypes.AutoAssignUsersToDocuments,
                AutomatedActionTypes.ExecuteCustomCode,
                AutomatedActionTypes.PopulateNumberOnlySegments
            };
    }
}
