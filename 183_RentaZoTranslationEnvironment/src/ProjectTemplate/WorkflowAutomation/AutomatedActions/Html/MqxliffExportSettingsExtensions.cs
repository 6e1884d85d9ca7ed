/*
 * Renders MQXLIFF export settings as five entries in fixed order, joined with ConcatOptions. The
 * target folder text is computed by GetTargetFolderPath, which resolves placeholders only for
 * relative paths.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class MqxliffExportSettingsExtensions
	{
		public static string GetSettingsAsHtml(this MQXLIFFExportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			List<string> options = new List<string>(5) { AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.MQXLIFFExport.IncludeSkeletonAndPreviewOption", settings.IncludeSkeletonAndPreview, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.MQXLIFFExport.IncludeMajorVersionHistoryOption", settings.IncludeMajorVersionHistory, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.MQXLIFFExport.ExportAsCompressedOption", settings.ExportAsCompressed, renderingParameters), AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.MQXLIFFExport.TargetFolderOption", GetTargetFolderPath(settings, renderingContext), renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.MQXLIFFExport.RecreateFolderStructureOption", settings.RecreateFolderStructure, renderingParameters) };
			return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
		}

		private static string GetTargetFolderPath(MQXLIFFExportSettings settings, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// An absolute path (RelativePath false) is shown exactly as stored, without
			// placeholder replacement.
			if (!settings.RelativePath)
			{
				return settings.TargetFolderPath;
			}
			// A relative path has its placeholders replaced and is then combined with the current
			// user's Documents folder. If the resolved string is itself rooted, Path.Combine
			// returns it and the Documents part is dropped.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), renderingContext.PlaceholderResolver.GetReplacedString(settings.TargetFolderPath));
		}
	}
}
