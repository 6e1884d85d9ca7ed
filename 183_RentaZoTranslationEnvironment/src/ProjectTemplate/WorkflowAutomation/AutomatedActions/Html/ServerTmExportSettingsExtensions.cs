/*
 * Renders the TM export settings as two HTML rows. The first is the export scope: the
 * OnlyMasterTMs value key when ExportOnlyMasterTMs is true, AllTMs otherwise. The second is the
 * export path rule after the rendering context's placeholder resolver has replaced its
 * placeholders. ConcatOptions joins them in that order.
 */
using System.Collections.Generic;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerTmExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerTMExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var scope = settings.ExportOnlyMasterTMs ? "AutomatedActionSettings.ServerTMExport.ExportScope.OnlyMasterTMs" : "AutomatedActionSettings.ServerTMExport.ExportScope.AllTMs";

            var settingsHtml = new List<string>(2)
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTMExport.ExportScope", scope, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerTMExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
            };

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }
    }
}
