/*
 * Renders the TB export settings as HTML rows: export scope, export path, export format and, for
 * CSV only, the CSV options. Scope and format are first turned into value key strings. When
 * ExportMode is 0, GetCsvSettings adds the encoding, delimiter, header, prefix-wildcard and
 * skipped-field rows. GetDelimiterSettings maps the delimiter character to a key; for any other
 * character it passes the character itself as an argument.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class ServerTbExportSettingsExtensions
    {
        public static string GetSettingsAsHtml(this ServerTBExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var scope = settings.ExportOnlyPrimaryTB ? "AutomatedActionSettings.ServerTBExport.ExportScope.OnlyPrimaryTBs" : "AutomatedActionSettings.ServerTBExport.ExportScope.AllTBs";
            // An ExportMode of 0 means CSV and any other value means MultiTermXML. The same test
            // below decides whether CSV rows are added, so the two checks must stay in step.
            var exportMode = settings.ExportMode == 0 ? "AutomatedActionSettings.ServerTBExport.ExportMode.CSV" : "AutomatedActionSettings.ServerTBExport.ExportMode.MultiTermXML";

            // The capacity of 3 covers only the fixed rows. The list grows when the four or five
            // CSV rows are appended after the format row.
            var settingsHtml = new List<string>(3)
            {
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTBExport.ExportScope", scope, renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerTBExport.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters),
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTBExport.ExportMode", exportMode, renderingParameters),
            };

            if (settings.ExportMode == 0)
            {
                settingsHtml.AddRange(GetCsvSettings(settings, renderingParameters));
            }

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(settingsHtml, renderingParameters);
        }

        private static List<string> GetCsvSettings(ServerTBExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            var settingsHtml= new List<string>();

            // Encoding.GetEncoding turns the stored code page into an Encoding whose EncodingName
            // is shown; for example, 65001 gives the UTF-8 name. An unknown or unsupported code
            // page throws instead of producing a row.
            settingsHtml.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerTBExport.Encoding", Encoding.GetEncoding(settings.CSVExportOptions.EncodingCodePage).EncodingName, renderingParameters));
            settingsHtml.Add(GetDelimiterSettings(settings, renderingParameters));
            settingsHtml.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTBExport.WriteHeader", settings.CSVExportOptions.WriteHeader, renderingParameters));
            settingsHtml.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTBExport.ExportPrefixWildcards", settings.CSVExportOptions.ExportPrefixWildcards, renderingParameters));

            // The skipped-field row appears only when at least one name is listed. Names are
            // joined with ", ", so Note and Source render as "Note, Source".
            var notExportedFields = settings.CSVExportOptions.SkippedFieldNames.Count > 0 ? new[] { AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerTBExport.NotExportedFields", string.Join(", ", settings.CSVExportOptions.SkippedFieldNames), renderingParameters) } : Enumerable.Empty<string>();
            settingsHtml.AddRange(notExportedFields);

            return settingsHtml;
        }

        private static string GetDelimiterSettings(ServerTBExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            // Tab, comma and semicolon each have their own value key. Any other character, such as
            // '|', takes the default branch.
            switch (settings.CSVExportOptions.Delimiter)
            {
                case '\t':
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTBExport.Delimiter", "AutomatedActionSettings.ServerTBExport.Delimiter.Tab", renderingParameters);
                case ',':
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTBExport.Delimiter", "AutomatedActionSettings.ServerTBExport.Delimiter.Comma", renderingParameters);
                case ';':
                    return AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ServerTBExport.Delimiter", "AutomatedActionSettings.ServerTBExport.Delimiter.Semicolon", renderingParameters);
                default:
                    // This overload receives the Other key together with the delimiter character
                    // in an argument array, instead of a key chosen for that character.
                    return AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ServerTBExport.Delimiter", "AutomatedActionSettings.ServerTBExport.Delimiter.Other", new object[] { settings.CSVExportOptions.Delimiter }, renderingParameters);
            }
        }
    }
}
