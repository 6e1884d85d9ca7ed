/*
 * Renders custom-code action settings as four entries: the full command, the timeout and two
 * flags, joined with ConcatOptions. GetCustomCodeExecutionSettings builds the command text from
 * the tool id and, when present, the arguments after placeholder replacement by the rendering
 * context's resolver.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class MidProjectExecuteCustomCodeSettingsExtensions
	{
		public static string GetSettingsAsHtml(this MidProjectExecuteCustomCodeSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// The first two entries both read settings.CustomCodeExecutionSettings, so that object
			// must be non-null. The timeout is shown through its ToString form.
			List<string> options = new List<string>(4) { GetCustomCodeExecutionSettings(settings.CustomCodeExecutionSettings, renderingParameters, renderingContext), AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.MidProjectExecuteCustomCode.Timeout", settings.CustomCodeExecutionSettings.Timeout.ToString(), renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.MidProjectExecuteCustomCode.ExportDocsToXLIFF", settings.ExportDocsToXLIFF, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.MidProjectExecuteCustomCode.ImportCustomCodeOutput", settings.ImportCustomCodeOutput, renderingParameters) };
			return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
		}

		private static string GetCustomCodeExecutionSettings(CustomCodeExecutionSettings customCodeExecutionSettings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// Null or empty arguments produce just CommandOrToolId, with no trailing space.
			if (!string.IsNullOrEmpty(customCodeExecutionSettings.CommandLineArguments))
			{
				// Only the arguments go through the placeholder resolver; the id is shown as
				// stored. Example: id "tool" with arguments "-x" gives "tool -x".
				return AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.MidProjectExecuteCustomCode.FullCommand", customCodeExecutionSettings.CommandOrToolId + " " + renderingContext.PlaceholderResolver.GetReplacedString(customCodeExecutionSettings.CommandLineArguments), renderingParameters);
			}
			return AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.MidProjectExecuteCustomCode.FullCommand", customCodeExecutionSettings.CommandOrToolId, renderingParameters);
		}
	}
}
