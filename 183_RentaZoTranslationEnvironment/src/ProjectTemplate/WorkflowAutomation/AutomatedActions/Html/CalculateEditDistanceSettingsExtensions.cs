/*
 * Renders the edit distance calculation settings as HTML. Word count mode, distance measurement,
 * compared versions and the export flag are always shown, and the export path is added only when
 * exporting to a file. Numeric settings are mapped to resource keys that the rendering helper
 * localizes, and ConcatOptions joins the list.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

internal static class CalculateEditDistanceSettingsExtensions
{
    /// <summary>
    /// renderingContext is read only when ExportToFile is true, for its PlaceholderResolver.
    /// </summary>
    public static string GetSettingsAsHtml( this CalculateEditDistanceSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext ) 
    {
        List<string> options = new List<string>() 
        { 
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CalculateEditDistance.WordCountModeOption", 
                                                                        settings.WordCountMode == 1
                                                                            ? "AutomatedActionSettings.CalculateEditDistance.WordCountModeValue.RentaZo"
                                                                            : "AutomatedActionSettings.CalculateEditDistance.WordCountModeValue.Trados",
                                                                        renderingParameters),
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CalculateEditDistance.DistanceMeasurementOption",
                                                                        settings.DistanceMeasurement == 2
                                                                            ? "AutomatedActionSettings.CalculateEditDistance.DistanceMeasurementValue.Fuzzy"
                                                                            : "AutomatedActionSettings.CalculateEditDistance.DistanceMeasurementValue.Levenshtein",
                                                                        renderingParameters),
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CalculateEditDistance.VersionOption",
                                                                        GetVersions(settings.VerionsToCompare),
                                                                        renderingParameters),
            AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ExportableReports.ExportToFile", settings.ExportToFile, renderingParameters),

        };

        // The path rule has its placeholders replaced through the rendering context. It then goes
        // through the non-localizing GetOptionAsHtml, so it is shown as resolved text rather than
        // looked up as a key. With ExportToFile false the list keeps four options.
        options.AddRange(settings.ExportToFile ? new string[] {
            AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ExportableReports.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            } : System.Array.Empty<string>());

        return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
    }

    /// <summary>
    /// Maps 4, 3, 1 and 2 to their version-pair keys. Zero and every other value fall back to the
    /// CurrentTransVSInsertedMatches key.
    /// </summary>
    private static string GetVersions( short versionsToCompare ) 
    {
        switch (versionsToCompare)
        {
            case 4:
                return "AutomatedActionSettings.CalculateEditDistance.VersionValue.CurrentTransVSLastDelivery";
            
            case 3:
                return "AutomatedActionSettings.CalculateEditDistance.VersionValue.Reviewer1VSReviewer2";
            
            case 1:
                return "AutomatedActionSettings.CalculateEditDistance.VersionValue.TranslatorVSReviewer1";
            
            case 2:
                return "AutomatedActionSettings.CalculateEditDistance.VersionValue.TranslatorVSReviewer2";
            
            default:
                return "AutomatedActionSettings.CalculateEditDistance.VersionValue.CurrentTransVSInsertedMatches";

        }
    }
}
