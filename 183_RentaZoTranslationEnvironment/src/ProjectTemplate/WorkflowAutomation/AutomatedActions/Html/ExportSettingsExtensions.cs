/*
 * Renders the settings of two export actions, table DOCX and two-column RTF, as HTML summaries.
 * Each method collects option rows in a fixed order and joins them with ConcatOptions. The two
 * methods differ only in their resource keys and in the single-file flag they show. The
 * leave-second-column-empty row appears only when two target columns are enabled. The target
 * folder is shown either as given or, for a relative path, resolved under the user's Documents
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class TableDocxExportSettingsExtensions
    {
        /// <summary>
        /// Rows are added in display order, so reordering these calls changes the rendered summary.
        /// </summary>
        public static string GetSettingsAsHtml(this TableDocxExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var options = new List<string>();

            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.ExportCommentsOption", settings.ExportComment, renderingParameters));
            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.ExportSegmentStatusOption", settings.ExportSegStatus, renderingParameters));

            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.TwoTargetColumnsOption", settings.ExportTwoTargetColumn, renderingParameters));
            // The second-column option only has meaning with two target columns, so it is left out
            // otherwise.
            if (settings.ExportTwoTargetColumn)
            {
                options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.LeaveSecondColumnEmptyOption", settings.SecondTargetColumnEmpty, renderingParameters));
            }

            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.FormatTagsOption", settings.FormatTagsWithStyle, renderingParameters));
            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.ExportFullTextOfTagsOption", settings.ExportITagsFullText, renderingParameters));

            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.ExportAllDocToSingleDocxOption", settings.ExportAllDocToSingleDocx, renderingParameters));
            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.ExportLockedSegmentsOption", settings.ExportLockedSegments, renderingParameters));
            // Placeholders are resolved only for a relative path. The result is combined with the
            // Documents folder; for example, a path resolving to "Exports" shows as
            // "<Documents>\Exports". An absolute path is shown unchanged, placeholders included.
            // If the resolved string is rooted, Path.Combine returns it as is. This row uses
            // GetOptionAsHtml rather than the localized variant used for the flag rows.
            options.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.TableDocxExport.TargetFolderOption", settings.RelativePath ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), renderingContext.PlaceholderResolver.GetReplacedString(settings.TargetFolderPath))  : settings.TargetFolderPath, renderingParameters));
            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TableDocxExport.RecreateFolderStructureOption", settings.RecreateFolderStructure, renderingParameters));

            // Joining is left to the shared helper, so separators and wrapping follow
            // renderingParameters.
            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }
    }

    internal static class TwoColumnRtfExportSettingsExtensions
    {
        /// <summary>
        /// Mirrors the DOCX version row for row; only the key prefix and the single-RTF flag
        /// differ.
        /// </summary>
        public static string GetSettingsAsHtml(this TwoColumnRTFExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
        {
            var options = new List<string>();

            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.ExportCommentsOption", settings.ExportComment, renderingParameters));
            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.ExportSegmentStatusOption", settings.ExportSegStatus, renderingParameters));

            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.TwoTargetColumnsOption", settings.ExportTwoTargetColumn, renderingParameters));
            // Same rule as for DOCX: the empty-second-column flag is shown only with two target
            // columns.
            if (settings.ExportTwoTargetColumn)
            {
                options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.LeaveSecondColumnEmptyOption", settings.SecondTargetColumnEmpty, renderingParameters));
            }

            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.FormatTagsOption", settings.FormatTagsWithStyle, renderingParameters));
            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.ExportFullTextOfTagsOption", settings.ExportITagsFullText, renderingParameters));

            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.ExportAllDocToSingleRTFOption", settings.ExportAllDocToSingleRTF, renderingParameters));
            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.ExportLockedSegmentsOption", settings.ExportLockedSegments, renderingParameters));
            // Same path logic as the DOCX export. Keep both in step when changing how relative
            // folders are resolved.
            options.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.TargetFolderOption", settings.RelativePath ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), renderingContext.PlaceholderResolver.GetReplacedString(settings.TargetFolderPath)) : settings.TargetFolderPath, renderingParameters));
            options.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.TwoColumnRTFExport.RecreateFolderStructureOption", settings.RecreateFolderStructure, renderingParameters));

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }
    }
}
