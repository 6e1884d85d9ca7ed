/*
 * Renders the settings of analysis-report actions, with and without MT, as HTML option entries.
 * GetOptions builds the list both overloads share: ten base entries always, then export entries
 * that depend on the rendering context's view mode and on ExportToFile. The plain overload joins
 * that list directly. The MT overload passes its settings to GetOptions as
 * CreateAnalysisReportSettings and appends six MT entries before joining, so the shared entries
 * always come first.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class CreateAnalysisReportSettingsExtensions
	{
		/// <summary>
		/// Entry order in the returned list is the display order, because ConcatOptions receives
		/// the list unchanged.
		/// </summary>
		private static List<string> GetOptions(CreateAnalysisReportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// CrossFileRepetition is shown as the negation of DisableCrossFileRepetition.
			// WordCountMode 1 maps to the RentaZo key and any other value to the Trados key. The
			// tag weight entry passes a value key plus word weight and char weight, in that order,
			// to GetOptionAsHtml.
			List<string> list = new List<string>(10)
			{
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.UseProjectTMsAndCorporaOption", settings.UseProjectTMsAndCorpora, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.CalculateHomogenityOption", settings.CalculateHomogenity, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.IncludeLockedRowsOption", settings.IncludeLockedRows, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.IncludeSpacesInCharCountOption", settings.IncludeSpacesInCharCounts, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.ShowWeightedCountsOption", settings.ShowWeightedCounts, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.RepetitionPreferenceOver100", settings.RepetitionPreferenceOver100, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.CrossFileRepetition", !settings.DisableCrossFileRepetition, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.WordCountModeOption", (settings.WordCountMode == 1) ? "AutomatedActionSettings.CreateAnalysisReport.WordCountModeValue.RentaZo" : "AutomatedActionSettings.CreateAnalysisReport.WordCountModeValue.Trados", renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.TagWeightOption", "AutomatedActionSettings.CreateAnalysisReport.TagWeightValue", new object[2] { settings.TagWordWeight, settings.TagCharWeight }, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.CommentOption", settings.Comment, renderingParameters)
			};
			// Export entries are added only when ViewMode is non-zero; at zero the list keeps its
			// ten base entries.
			if (renderingContext.ViewMode != 0)
			{
				list.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ExportableReports.ExportToFile", settings.ExportToFile, renderingParameters));
				// When ExportToFile is false, only the ExportToFile flag entry is added, giving 11
				// entries; when it is true, four more follow, giving 15.
				if (settings.ExportToFile)
				{
					list.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReport.SeparateFilePerLanguage", settings.SeparateFiles, renderingParameters));
					// The calculation mode text comes from
					// ReportCalculationModes.GetLocalizedCalculationMode, so it goes to the
					// non-localized helper.
					list.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ExportableReports.CalculationBase", ReportCalculationModes.GetLocalizedCalculationMode(settings.ReportCalculationMode), renderingParameters));
					// The path rule is shown after the context's placeholder resolver has replaced
					// its placeholders, not as stored.
					list.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ExportableReports.ExportPathRule", renderingContext.PlaceholderResolver.GetReplacedString(settings.ExportPathRule), renderingParameters));
					// ExportFormat 0 shows CSV, and any non-zero value shows HTML.
					list.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ExportableReports.ExportFormat", (settings.ExportFormat != 0) ? "HTML" : "CSV", renderingParameters));
				}
			}
			return list;
		}

		public static string GetSettingsAsHtml(this CreateAnalysisReportSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return AutomatedActionHtmlRenderingHelper.ConcatOptions(GetOptions(settings, renderingParameters, renderingContext), renderingParameters);
		}

		/// <summary>
		/// The Acceptance key is built by appending the string form of settings.Acceptance to the
		/// AcceptanceValue prefix. If Acceptance formats as "X", the key becomes the prefix
		/// followed by ".X".
		/// </summary>
		public static string GetSettingsAsHtml(this CreateAnalysisReportWithMtSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// GetOptions creates a new list on each call, so appending here affects only this
			// rendering.
			List<string> options = GetOptions(settings, renderingParameters, renderingContext);
			options.AddRange(new string[6]
			{
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReportWithMT.Acceptance", string.Format("AutomatedActionSettings.CreateAnalysisReportWithMT.AcceptanceValue.{0}", settings.Acceptance), renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReportWithMT.OnlyUnambiguousMatches", settings.OnlyUnambiguousMatches, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReportWithMT.UseWorkingTM", settings.UseWorkingTM, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReportWithMT.UseMasterTM", settings.UseMasterTM, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReportWithMT.UseReferenceTMs", settings.UseReferenceTMs, renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.CreateAnalysisReportWithMT.UseLiveDocsCorpora", settings.UseLiveDocsCorpora, renderingParameters)
			});
			return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
		}
	}
}
