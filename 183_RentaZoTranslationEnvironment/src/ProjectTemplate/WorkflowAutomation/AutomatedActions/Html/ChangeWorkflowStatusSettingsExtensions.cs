/*
 * Renders the change-workflow-status settings as two HTML options, the change criteria and the new
 * workflow status, joined by ConcatOptions. A switch maps each enum value to a resource key, and
 * the helper localizes that key for display.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

internal static class ChangeWorkflowStatusSettingsExtensions
{
    /// <summary>
    /// Takes no rendering context, because neither option needs placeholder resolution.
    /// </summary>
    public static string GetSettingsAsHtml( this ChangeWorkflowStatusSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters ) 
    {
        // Capacity 2 matches the two options that are always added.
        List<string> options = new List<string>(2) 
        { 
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ChangeWorkflowStatus.Criteria", GetCriteria(settings.Criteria), renderingParameters),
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ChangeWorkflowStatus.NewWorkflowStatus", GetWorkflowStatus(settings.WorkflowStatus), renderingParameters)
        };

        return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
    }

    /// <summary>
    /// The four listed criteria each get their own key. Any other value of the enum shows the
    /// ProjectTemplate.NotSet text, so a new criterion needs its own case here to be displayed.
    /// </summary>
    private static string GetCriteria( ChangeWorkflowStatusSettings.ChangeCriteria criteria ) 
    {
        switch (criteria)
        {
            case ChangeWorkflowStatusSettings.ChangeCriteria.Confirmed:
                return "AutomatedActionSettings.ChangeWorkflowStatus.Criteria.Confirmed";

            case ChangeWorkflowStatusSettings.ChangeCriteria.InContextMatch:
                return "AutomatedActionSettings.ChangeWorkflowStatus.Criteria.InContextMatch";

            case ChangeWorkflowStatusSettings.ChangeCriteria.UnambiguousOutOfContextMatch:
                return "AutomatedActionSettings.ChangeWorkflowStatus.Criteria.UnambiguousOutOfContextMatch";

            case ChangeWorkflowStatusSettings.ChangeCriteria.OutOfContextMatch:
                return "AutomatedActionSettings.ChangeWorkflowStatus.Criteria.OutOfContextMatch";

            default:
                return "ProjectTemplate.NotSet";

        }
    }

    /// <summary>
    /// Uses the same scheme for the target status: the three listed values get their own key, and
    /// any other value falls back to ProjectTemplate.NotSet.
    /// </summary>
    private static string GetWorkflowStatus(ChangeWorkflowStatusSettings.NextWorkflowStatus workflowStatus) 
    {
        switch (workflowStatus)
        {
            case ChangeWorkflowStatusSettings.NextWorkflowStatus.TranslationNotStarted:
                return "AutomatedActionSettings.ChangeWorkflowStatus.NewWorkflowStatus.TranslationNotStarted";

            case ChangeWorkflowStatusSettings.NextWorkflowStatus.NextWorkflowStep:
                return "AutomatedActionSettings.ChangeWorkflowStatus.NewWorkflowStatus.NextWorkflowStep";

            case ChangeWorkflowStatusSettings.NextWorkflowStatus.WorkflowCompleted:
                return "AutomatedActionSettings.ChangeWorkflowStatus.NewWorkflowStatus.WorkflowCompleted";

            default:
                return "ProjectTemplate.NotSet";

        }
    }
}
