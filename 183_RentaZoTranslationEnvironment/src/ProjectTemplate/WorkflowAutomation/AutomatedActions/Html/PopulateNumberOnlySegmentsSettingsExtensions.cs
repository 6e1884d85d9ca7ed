/*
 * Renders the settings of the number-only segment population action as eight entries in fixed
 * order: seven boolean flags followed by the new status choice. The entries are joined by
 * ConcatOptions, and none of them depends on another setting.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class PopulateNumberOnlySegmentsSettingsExtensions
	{
		public static string GetSettingsAsHtml(this PopulateNumberOnlySegmentsSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
		{
			// Capacity 8 matches the fixed entry count. Each of the seven flags is passed as a
			// bool straight to the localized helper. NewStatus 3000 selects the Confirmed key, and
			// any other value, for example 0, selects the FragmentAssembled key, so only one of
			// the two status keys can appear.
			List<string> options = new List<string>(8) { AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.PopulateNumberOnlySegments.UseNumbers", settings.UseNumbers, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.PopulateNumberOnlySegments.UseNonTransExactMatching", settings.UseNonTransExactMatching, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.PopulateNumberOnlySegments.UseVeldevik", settings.UseVeldevik, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.PopulateNumberOnlySegments.SegmentsWithMultipleNumbers", settings.SegmentsWithMultipleNumbers, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.PopulateNumberOnlySegments.SegmentsWithNonAlfaExtra", settings.SegmentsWithNonAlfaExtra, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.PopulateNumberOnlySegments.UnconfirmedRowsWithText", settings.UnconfirmedRowsWithText, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.PopulateNumberOnlySegments.LockRows", settings.LockRows, renderingParameters), AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.PopulateNumberOnlySegments.StatusOption", (settings.NewStatus == 3000) ? "AutomatedActionSettings.PopulateNumberOnlySegments.StatusValue.Confirmed" : "AutomatedActionSettings.PopulateNumberOnlySegments.StatusValue.FragmentAssembled", renderingParameters) };
			return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
		}
	}
}
