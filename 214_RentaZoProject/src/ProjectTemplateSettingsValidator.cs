/*
 * Static checks over a template's automated actions that decide whether an upload or delivery step
 * is switched on.
 */
using System.Linq;

using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    public class ProjectTemplateSettingsValidator
    {
        public static bool IsUploadReportActionCorrectlySet
            (
            TemplateAutomatedActions actions
            )
        {
            // A template with no actions for the project-creation trigger gives false before any
            // action list is fetched.
            if (!actions.HasActionsForTrigger(AutomatedActionTriggers.ProjectCreation))
            {
                return false;
            }

            // SingleOrDefault yields null when the trigger has no analysis-report action and
            // throws when it has two or more.
            AutomatedActionInfo createAction = actions.GetActionsOfTrigger(AutomatedActionTriggers.ProjectCreation).
                Where(
                    a => a.Type == AutomatedActionTypes.CreateAnalysisReport
                        ).SingleOrDefault();

            if (createAction == null)
            {
                return false;
            }

            if ((createAction.Settings as CreateAnalysisReportSettings).UploadAnalysisReportToLT)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scans the given actions in order and returns true at the first analysis-report action
        /// with upload set or the first export action with delivery set. Actions of other types are
        /// skipped, and an empty argument list gives false.
        /// </summary>
        public static bool ShouldCreateLTEntryBeChecked(params AutomatedActionInfo[] actions)
        {
            foreach (AutomatedActionInfo action in actions)
            {
                switch (action.Type)
                {
                    case AutomatedActionTypes.CreateAnalysisReport:
                        if ((action.Settings as CreateAnalysisReportSettings).UploadAnalysisReportToLT)
                        {
                            return true;
                        }
                        break;
                    case AutomatedActionTypes.Export:
                        if ((action.Settings as ExportSettings).DeliverToLT)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }
    }
}
