/*
 * Renders auto-assign settings as one HTML string. Three general yes/no options come first, then
 * the deadline options of the translator, the first reviewer and the second reviewer, in that
 * order, and ConcatOptions joins the list. GetRoleOptions turns one role's deadline into zero, one
 * or two option lines according to its mode.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

internal static class AutoAssignSettingsExtensions
{
    public static string GetSettingsAsHtml( this AutoAssignSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters )
    {
        List<string> options = new List<string>()
        {
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.AutoAssignDocuments.ChangeAlreadyAssigned",  settings.ChangeAlreadyAssigned, renderingParameters),
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.AutoAssignDocuments.UseWeightedWordCounts", settings.UseWeightedWordCount, renderingParameters),
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.AutoAssignDocuments.SkipForCompletedDocuments", settings.SkipForCompletedDocuments, renderingParameters),
        };

        // Each role name becomes part of a resource key, so "Reviewer1" selects the label key
        // ending in DeadlineMode.Reviewer1.
        options.AddRange(GetRoleOptions(renderingParameters, settings.TranslatorDeadline, "Translator"));
        options.AddRange(GetRoleOptions(renderingParameters, settings.Reviewer1Deadline, "Reviewer1"));
        options.AddRange(GetRoleOptions(renderingParameters, settings.Reviewer2Deadline, "Reviewer2"));
        
        return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
    }

    private static List<string> GetRoleOptions( AutomatedActionHtmlRenderingParameters renderingParameters, AutoAssignDeadline settings, string role )
    {
        // The first three modes each produce one line whose value is a localized template
        // formatted with FromNowValue. DailyCapacity produces two lines: the word capacity, and
        // whether it uses weighted counts. Any other mode adds nothing, so that role has no line.
        // Example: a translator on DailyCapacity and both reviewers on an unlisted mode gives 3 +
        // 2 = 5 options.
        switch (settings.Mode)
        {
            case AutoAssignDeadline.DeadlineModes.WorkingHoursFromNow:
                // Reads FromNowValue.Value, so this mode expects FromNowValue to hold a value. The
                // same holds for the next two modes.
                return new List<string>(1) { AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(  $"AutomatedActionSettings.AutoAssignDocuments.DeadlineMode.{role}",  "AutomatedActionSettings.AutoAssignDocuments.Deadline.WorkingHoursFromNow", new object[] { settings.FromNowValue.Value }, renderingParameters ) };
            case AutoAssignDeadline.DeadlineModes.StartOfBusinessWeekdays:
                return new List<string>(1) { AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(  $"AutomatedActionSettings.AutoAssignDocuments.DeadlineMode.{role}",  "AutomatedActionSettings.AutoAssignDocuments.Deadline.StartOfBusinessWeekdays", new object[] { settings.FromNowValue.Value }, renderingParameters ) };
            case AutoAssignDeadline.DeadlineModes.StartOfBusinessWeeks:
                return new List<string>(1) { AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(  $"AutomatedActionSettings.AutoAssignDocuments.DeadlineMode.{role}",  "AutomatedActionSettings.AutoAssignDocuments.Deadline.StartOfBusinessWeeks", new object[] { settings.FromNowValue.Value }, renderingParameters ) };
            // Reads both DailyCapacityWords.Value and DailyCapacityWeightedCounts.Value, so both
            // are expected to be set in this mode.
            case AutoAssignDeadline.DeadlineModes.DailyCapacity:
                return new List<string>(2)
                {
                    AutomatedActionHtmlRenderingHelper.GetOptionAsHtml( $"AutomatedActionSettings.AutoAssignDocuments.DeadlineMode.{role}", "AutomatedActionSettings.AutoAssignDocuments.Deadline.DailyCapacity", new object[] { settings.DailyCapacityWords.Value }, renderingParameters ),
                    AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml( "AutomatedActionSettings.AutoAssignDocuments.DailyCapacity.UseWeightedWordCounts", settings.DailyCapacityWeightedCounts.Value, renderingParameters )
                };
            default:
                return new List<string>();
        }
    }
}
