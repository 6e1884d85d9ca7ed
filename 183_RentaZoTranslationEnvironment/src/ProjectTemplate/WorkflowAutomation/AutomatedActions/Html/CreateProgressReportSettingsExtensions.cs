/*
 * Renders progress-report action settings as one HTML string by building four option entries and
 * joining them with ConcatOptions. No entry depends on another setting, so the output always has
 * four entries.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class CreateProgressReportSettingsExtensions
	{
		/// <summary>
		/// Renders four options in fixed order; word count mode 1 shows RentaZo and any other
		/// value shows Trados.
		/// </summary>
		public static string GetSettingsAsHtml(this CreateProgressReportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
		{
			// The tag weight entry passes a value key together with word weight and char weight,
			// in that order. The comment is passed as stored text through the non-localized
			// helper.
			return AutomatedActionHtmlRenderingHelper.ConcatOptions(new List<string>(4)
			{
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateProgressReport.IncludeSpacesInCharCountOption", settings.IncludeSpacesInCharCounts, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateProgressReport.WordCountModeOption", (settings.WordCountMode == 1) ? "AutomatedActionSettings.CreateProgressReport.WordCountModeValue.RentaZo" : "AutomatedActionSettings.CreateProgressReport.WordCountModeValue.Trados", renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.CreateProgressReport.TagWeightOption", "AutomatedActionSettings.CreateProgressReport.TagWeightValue", new object[2] { settings.TagWordWeight, settings.TagCharWeight }, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.CreateProgressReport.CommentOption", settings.Comment, renderingParameters)
			}, renderingParameters);
		}
	}
}
