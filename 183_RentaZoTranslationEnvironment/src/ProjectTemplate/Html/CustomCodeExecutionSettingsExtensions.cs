/*
 * Renders one custom code execution setting as an HTML fragment of label/value rows. GetOptions
 * builds the rows in a fixed order: the full command, the timeout, and then the file name filter
 * if one is set. Each row's label is localized, and both label and value are HTML-encoded by
 * TemplateOptionAsHtml.WithTrickyLocalization. GetOptionsAsHtml then turns each row into markup
 * and joins the results, passing the same rendering parameters to both steps.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
    using System.Collections.Generic;
    using System.Linq;
    using WorkflowAutomation.AutomatedActions.Html;

    /// <summary>
    /// CustomCodeExecutionSettings extensions for the Html namespace.
    /// </summary>
    public static class CustomCodeExecutionSettingsExtensions
    {
        /// <summary>
        /// Gets the options of the custom code execution settings as html.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="renderingParameter">The rendering parameters.</param>
        public static string GetOptionsAsHtml(this CustomCodeExecutionSettings settings, AutomatedActionHtmlRenderingParameters renderingParameter)
        {
            var options = GetOptions(settings);

            // Option and Value reach the helper already HTML-encoded by GetOptions, and ToList
            // keeps the row order that GetOptions set.
            return AutomatedActionHtmlRenderingHelper.ConcatOptions(
                options.Select(o => AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(o.Option, o.Value, renderingParameter)).ToList(),
                renderingParameter);
        }

        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>
        /// Returns the options of the 'CustomCodeExecutionSettings'.
        /// </returns>
        private static List<TemplateOptionAsHtml> GetOptions(CustomCodeExecutionSettings settings)
        {
            var options = new List<TemplateOptionAsHtml>();

            // Arguments are appended after one space only when present, so a null or empty
            // argument string shows the bare command with no trailing space; for example
            // "tool.exe" with "-v" shows "tool.exe -v".
            if (!string.IsNullOrEmpty(settings.CommandLineArguments))
            {
                options.Add(TemplateOptionAsHtml.WithTrickyLocalization(
                "ScriptBeforeImportAfterExport.FullCommand",
                $"{settings.CommandOrToolId} {settings.CommandLineArguments}"));
            }
            else
            {
                options.Add(TemplateOptionAsHtml.WithTrickyLocalization(
                "ScriptBeforeImportAfterExport.FullCommand",
                settings.CommandOrToolId));
            }

            // The timeout row is always added, whatever the other settings hold, as the default
            // string form of the Timeout value.
            options.Add(TemplateOptionAsHtml.WithTrickyLocalization(
                "ScriptBeforeImportAfterExport.Timeout",
                settings.Timeout.ToString()));

            // The filter row is left out when the filter is null or empty, so the list ends up
            // with either two or three rows.
            if (!string.IsNullOrEmpty(settings.FileNameFilter))
            {
                options.Add(TemplateOptionAsHtml.WithTrickyLocalization(
                    "ScriptBeforeImportAfterExport.FileNameFilter",
                    settings.FileNameFilter.ToString()));
            }

            return options;
        }
    }
}
