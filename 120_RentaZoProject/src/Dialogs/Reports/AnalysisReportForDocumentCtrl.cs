/*
 * Builds one document's analysis report as an HTML fragment. EmitHtml clears the shared
 * snippetVars dictionary and fills it with localized setting labels and with counts for the total
 * row and each match band: segments, words, characters, tags, Asian characters and non-Asian
 * words, plus percentages and weights. It then wraps one of two snippet templates in a div, chosen
 * by the source-language flag. The overridden EmitSubSnippet and EmitAttSnippet hooks build
 * progress bars, weight cells and the comment-visibility style from values read back out of
 * snippetVars. They therefore depend on EmitHtml having filled that dictionary first.
 */
using System;
using System.Text;

using Bridarix.Utils.WebTools;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.Dialogs.Reports
{
	/// <summary>
	/// Analysis report on the page.
	/// </summary>
	internal class AnalysisReportForDocumentCtrl : HtmlControl
	{
		/// <summary>
		/// Report info, summary and header.
		/// </summary>
		private AnalysisReportItem analysisRep = null;

		/// <summary>
		/// Picks which TMAll total the row percentages are measured against. Nothing in this class
		/// assigns it after this initializer, so percentages are always taken against the source
		/// word count.
		/// </summary>
		private ReportCalculationMode reportCalcMode = ReportCalculationMode.Words;

		/// <summary>
		/// Supplies the options echoed in the report header: repetition handling, word count mode,
		/// tag weights, locked rows and spaces. Its ShowWeightedCounts flag also decides whether
		/// weighted values appear next to raw counts.
		/// </summary>
		private readonly AnalysisReportSettings settings;

		/// <summary>
		/// Holds the report note. The note feeds both the comment text and the hidden-or-shown
		/// style of the comment block.
		/// </summary>
		private readonly ReportInfo reportInfo;

		/// <summary>
		/// Holds one weight per match band. Each band's weight is applied to that band's raw counts
		/// and is also printed as a percent label.
		/// </summary>
		private readonly WeightConfig weightConfig;

		/// <summary>
		/// When true, EmitHtml uses the Asian variant of the report template instead of the default
		/// one.
		/// </summary>
		private bool sourceLangIsCCJK = false;

		/// <summary>
		/// Create a basic report with basic info
		/// </summary>
		/// <param name="reportInfo"></param>
		public AnalysisReportForDocumentCtrl(ReportInfo reportInfo, AnalysisReportItem analysisRep, AnalysisReportSettings settings, bool sourceLangIsCCJK, WeightConfig weightConfig, string id = "")
			: base(id)
		{
			// The references are stored without checks. EmitHtml dereferences reportInfo,
			// analysisRep, settings and weightConfig directly, so each must be non-null by the
			// time the control renders.
			this.sourceLangIsCCJK = sourceLangIsCCJK;
			this.analysisRep = analysisRep;
			this.settings = settings;
			this.reportInfo = reportInfo;
			this.weightConfig = weightConfig;
		}

		/// <summary>
		/// Every value the templates and hooks need is stored in snippetVars before GetSnippet
		/// runs, because the hooks read keys such as the percent and weight entries back out of
		/// that dictionary.
		/// </summary>
		protected override string EmitHtml()
		{
			// clear snippet variables
			this.snippetVars.Clear();

			// The full-HTML placeholder is forced to empty, so nothing from an earlier render or a
			// caller ends up in that slot.
			this.snippetVars["analysis-reportinfo-fullhtml"] = "";
			// A null Note becomes an empty string. The comment is passed as plain text, which the
			// renderer escapes when it inserts it into markup.
			this.snippetVars["analysis-reportInfo-comment"] = reportInfo.Note ?? "";

			// The label is inverted relative to the flag. DisableCrossFileRepetition set to true
			// shows the localized "No", because the header reports whether cross-file repetition
			// is counted, not whether it is disabled.
			this.snippetVars["analysis-reportSettings-crossFileRepetition"] = HTMLEncodingHelper.EscapeHtml(
			  RentaZoResourceManager.Instance.GetTrickyString(settings.DisableCrossFileRepetition ?
			  "Project.POV.ReportsCtrl.No" : "Project.POV.ReportsCtrl.Yes"));

			// The numeric word count mode is turned into its display string here and stored
			// unescaped, unlike the localized Yes/No labels around it.
			this.snippetVars["analysis-reportSettings-wordCount"] = WordCountModes.GetWordCountModeString(settings.WordCountMode);
			// Tag weights are formatted with two decimals in the current culture: 1.5 becomes
			// "1.50", or "1,50" where the comma is the decimal separator.
			this.snippetVars["analysis-reportSettings-tagWord"] = settings.TagWeightWord.ToString("0.00");
			this.snippetVars["analysis-reportSettings-tagChar"] = settings.TagWeightChar.ToString("0.00");

			this.snippetVars["analysis-reportSettings-repetitionPreferenceOver100"]
			  = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString(
				settings.RepetitionPreferenceOver100 ? "Project.POV.ReportsCtrl.Yes" : "Project.POV.ReportsCtrl.No"));

			// The localized Yes/No text is what the header shows. The raw bool stored just below
			// is a separate key, kept for logic rather than display.
			this.snippetVars["analysis-reportSettings-showWeightedCounts"]
				= HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString(
				settings.ShowWeightedCounts ? "Project.POV.ReportsCtrl.Yes" : "Project.POV.ReportsCtrl.No"));
			// emitWeightedCounts casts this entry straight to bool, so the key must exist and hold
			// a bool before any weight sub-snippet is expanded.
			this.snippetVars["analysis-reportSettings-showWeightedCounts-bool"] = settings.ShowWeightedCounts;

			// The total stays 0 if reportCalcMode matches none of the three cases. Each GetPercent
			// call below then receives zero as its total.
			int totalForPercents = 0;
			// Segments, Words and Characters map to TMAll's segment, source word and source
			// character counts. With the default Words mode, a TMAll of 5000 source words makes
			// 5000 the base for every row.
			switch (reportCalcMode)
			{
				case ReportCalculationMode.Segments:
					totalForPercents = analysisRep.TMAll.SegmentCount;
					break;
				case ReportCalculationMode.Words:
					totalForPercents = analysisRep.TMAll.SourceWordCount;
					break;
				case ReportCalculationMode.Characters:
					totalForPercents = analysisRep.TMAll.SourceCharCount;
					break;
			}

			// When neither TMs/corpora nor homogeneity was searched, the analysis rests on
			// repetitions alone and gets its own single label.
			if (!settings.Homogenity && !settings.ProjectTmsAndCorpora)
			{
				snippetVars["basedOn"] = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.OnlyReps"));
			}
			else
			{
				// The labels are joined so that each enabled source appears once. With both flags
				// on, the result is the TMs/corpora text, then ", ", then the homogeneity text.
				// With only homogeneity on, the homogeneity text stands alone, with no leading
				// comma.
				string basedOn = "";
				if (settings.ProjectTmsAndCorpora)
				{
					basedOn = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.SearchTmsAndCorpora"));
				}
				if (settings.Homogenity)
				{
					// An empty string here means the TMs/corpora label was not added, so no
					// separator is needed.
					if (basedOn == "")
					{
						basedOn = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.Homogenity"));
					}
					else
					{
						basedOn += ", " + HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.Homogenity"));
					}
				}
				snippetVars["basedOn"] = basedOn;
			}

			// Exactly one of the two locked-rows labels is always stored, so the template's
			// lockedRows placeholder is never left unset.
			if (settings.IncludeLockedRows)
			{
				snippetVars["lockedRows"] = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.IncludedLockedRows"));
			}
			else
			{
				snippetVars["lockedRows"] = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.NotIncludedLockedRows"));
			}

			// This mirrors the locked-rows choice. One of two escaped labels tells the reader
			// whether spaces were counted as characters.
			if (settings.IncludeSpacesInCharCount)
			{
				snippetVars["includeSpacesInCharCount"] = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.IncludedSpacesInCharCount"));
			}
			else
			{
				snippetVars["includeSpacesInCharCount"] = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.NotIncludedSpacesInCharCount"));
			}


			// One helper instance serves every weighted figure below. Bands use GetWeightedNumber
			// with that band's own weight, and the total row uses the whole-report method.
			var weightedCountsHelper = new WeightedCountsHelper();

			// The total row shows segment and tag counts raw only. Word, character,
			// Asian-character and non-Asian-word counts gain a weighted figure in parentheses when
			// weighting is shown.
			snippetVars["analysis-allSegCount"] = analysisRep.TMAll.SegmentCount;
			// The weighted total comes from the entire analysisRep and weightConfig rather than
			// from one weight, because each band carries a different weight. A display might read
			// "5000 (2730)".
			snippetVars["analysis-allWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMAll.SourceWordCount, weightedCountsHelper.GetTotalWeightedNumberForAnalysisReport(analysisRep, WeightedCountsHelper.MeasuementTypes.WordCount, weightConfig)) : analysisRep.TMAll.SourceWordCount.ToString());
			snippetVars["analysis-allCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMAll.SourceCharCount, weightedCountsHelper.GetTotalWeightedNumberForAnalysisReport(analysisRep, WeightedCountsHelper.MeasuementTypes.CharCount, weightConfig)) : analysisRep.TMAll.SourceCharCount.ToString());
			snippetVars["analysis-allTagCount"] = analysisRep.TMAll.SourceTagCount;
			snippetVars["analysis-allAsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMAll.SourceAsianCharCount, weightedCountsHelper.GetTotalWeightedNumberForAnalysisReport(analysisRep, WeightedCountsHelper.MeasuementTypes.AsianCharCount, weightConfig)) : analysisRep.TMAll.SourceAsianCharCount.ToString());
			snippetVars["analysis-allNonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMAll.SourceNonAsianWordCount, weightedCountsHelper.GetTotalWeightedNumberForAnalysisReport(analysisRep, WeightedCountsHelper.MeasuementTypes.NonAsianWordCount, weightConfig)) : analysisRep.TMAll.SourceNonAsianWordCount.ToString());
			// This computes TMAll's own share against a total taken from TMAll. The result is
			// later parsed as an integer pixel width for the "all" progress bar.
			snippetVars["analysis-allPerc"] = analysisRep.TMAll.GetPercent(reportCalcMode, totalForPercents);

			// Each band from here on follows one pattern: raw counts, optional weighted counts in
			// "raw (weighted)" form using the band's weight, tags unweighted, a percent of
			// totalForPercents, and the weight label.
			snippetVars["analysis-xtransSegCount"] = analysisRep.XTranslated.SegmentCount;
			// With ShowWeightedCounts off, only the raw number is stored, as text, so the template
			// shows a plain count in either case.
			snippetVars["analysis-xtransWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.XTranslated.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.XTranslated.SourceWordCount, weightConfig.XTranslated)) : analysisRep.XTranslated.SourceWordCount.ToString());
			snippetVars["analysis-xtransCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.XTranslated.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.XTranslated.SourceCharCount, weightConfig.XTranslated)) : analysisRep.XTranslated.SourceCharCount.ToString());
			snippetVars["analysis-xtransTagCount"] = analysisRep.XTranslated.SourceTagCount;
			snippetVars["analysis-xtransAsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.XTranslated.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.XTranslated.SourceAsianCharCount, weightConfig.XTranslated)) : analysisRep.XTranslated.SourceAsianCharCount.ToString());
			snippetVars["analysis-xtransNonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.XTranslated.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.XTranslated.SourceNonAsianWordCount, weightConfig.XTranslated)) : analysisRep.XTranslated.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-xtransPerc"] = analysisRep.XTranslated.GetPercent(reportCalcMode, totalForPercents);
			// The weight is printed as a percent label. A weight of 30 gives "30 %", which
			// emitWeightedCounts later places in a cell when the "weight-analysis-xtransWeight"
			// sub-snippet is requested.
			snippetVars["analysis-xtransWeight"] = String.Format("{0} %", weightConfig.XTranslated);

			// Repetitions within the analysed text use the TMRepetition weight and feed the
			// "repetition" progress bar.
			snippetVars["analysis-repetitionSegCount"] = analysisRep.TMRepetition.SegmentCount;
			snippetVars["analysis-repetitionWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMRepetition.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMRepetition.SourceWordCount, weightConfig.TMRepetition)) : analysisRep.TMRepetition.SourceWordCount.ToString());
			snippetVars["analysis-repetitionCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMRepetition.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMRepetition.SourceCharCount, weightConfig.TMRepetition)) : analysisRep.TMRepetition.SourceCharCount.ToString());
			snippetVars["analysis-repetitionTagCount"] = analysisRep.TMRepetition.SourceTagCount;
			snippetVars["analysis-repetitionAsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMRepetition.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMRepetition.SourceAsianCharCount, weightConfig.TMRepetition)) : analysisRep.TMRepetition.SourceAsianCharCount.ToString());
			snippetVars["analysis-repetitionNonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMRepetition.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMRepetition.SourceNonAsianWordCount, weightConfig.TMRepetition)) : analysisRep.TMRepetition.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-repetitionPerc"] = analysisRep.TMRepetition.GetPercent(reportCalcMode, totalForPercents);
			snippetVars["analysis-repetitionWeight"] = String.Format("{0} %", weightConfig.TMRepetition);

			// The 101 band sits above the 100 band. The bands run 101, 100, 95–99, 85–94, 75–84,
			// 50–74 and no match, and each gets its own weight and bar.
			snippetVars["analysis-tm101SegCount"] = analysisRep.TMHits101.SegmentCount;
			snippetVars["analysis-tm101WordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits101.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits101.SourceWordCount, weightConfig.TMHits101)) : analysisRep.TMHits101.SourceWordCount.ToString());
			snippetVars["analysis-tm101CharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits101.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits101.SourceCharCount, weightConfig.TMHits101)) : analysisRep.TMHits101.SourceCharCount.ToString());
			snippetVars["analysis-tm101TagCount"] = analysisRep.TMHits101.SourceTagCount;
			snippetVars["analysis-tm101AsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits101.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits101.SourceAsianCharCount, weightConfig.TMHits101)) : analysisRep.TMHits101.SourceAsianCharCount.ToString());
			snippetVars["analysis-tm101NonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits101.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits101.SourceNonAsianWordCount, weightConfig.TMHits101)) : analysisRep.TMHits101.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-tm101Perc"] = analysisRep.TMHits101.GetPercent(reportCalcMode, totalForPercents);
			snippetVars["analysis-tm101Weight"] = String.Format("{0} %", weightConfig.TMHits101);

			snippetVars["analysis-tm100SegCount"] = analysisRep.TMHits100.SegmentCount;
			snippetVars["analysis-tm100WordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits100.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits100.SourceWordCount, weightConfig.TMHits100)) : analysisRep.TMHits100.SourceWordCount.ToString());
			snippetVars["analysis-tm100CharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits100.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits100.SourceCharCount, weightConfig.TMHits100)) : analysisRep.TMHits100.SourceCharCount.ToString());
			snippetVars["analysis-tm100TagCount"] = analysisRep.TMHits100.SourceTagCount;
			snippetVars["analysis-tm100AsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits100.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits100.SourceAsianCharCount, weightConfig.TMHits100)) : analysisRep.TMHits100.SourceAsianCharCount.ToString());
			snippetVars["analysis-tm100NonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits100.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits100.SourceNonAsianWordCount, weightConfig.TMHits100)) : analysisRep.TMHits100.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-tm100Perc"] = analysisRep.TMHits100.GetPercent(reportCalcMode, totalForPercents);
			snippetVars["analysis-tm100Weight"] = String.Format("{0} %", weightConfig.TMHits100);

			snippetVars["analysis-tm95_99SegCount"] = analysisRep.TMHits95_99.SegmentCount;
			snippetVars["analysis-tm95_99WordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits95_99.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits95_99.SourceWordCount, weightConfig.TMHits95_99)) : analysisRep.TMHits95_99.SourceWordCount.ToString());
			snippetVars["analysis-tm95_99CharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits95_99.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits95_99.SourceCharCount, weightConfig.TMHits95_99)) : analysisRep.TMHits95_99.SourceCharCount.ToString());
			snippetVars["analysis-tm95_99TagCount"] = analysisRep.TMHits95_99.SourceTagCount;
			snippetVars["analysis-tm95_99AsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits95_99.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits95_99.SourceAsianCharCount, weightConfig.TMHits95_99)) : analysisRep.TMHits95_99.SourceAsianCharCount.ToString());
			snippetVars["analysis-tm95_99NonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits95_99.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits95_99.SourceNonAsianWordCount, weightConfig.TMHits95_99)) : analysisRep.TMHits95_99.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-tm95_99Perc"] = analysisRep.TMHits95_99.GetPercent(reportCalcMode, totalForPercents);
			snippetVars["analysis-tm95_99Weight"] = String.Format("{0} %", weightConfig.TMHits95_99);

			snippetVars["analysis-tm85_94SegCount"] = analysisRep.TMHits85_94.SegmentCount;
			snippetVars["analysis-tm85_94WordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits85_94.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits85_94.SourceWordCount, weightConfig.TMHits85_94)) : analysisRep.TMHits85_94.SourceWordCount.ToString());
			snippetVars["analysis-tm85_94CharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits85_94.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits85_94.SourceCharCount, weightConfig.TMHits85_94)) : analysisRep.TMHits85_94.SourceCharCount.ToString());
			snippetVars["analysis-tm85_94TagCount"] = analysisRep.TMHits85_94.SourceTagCount;
			snippetVars["analysis-tm85_94AsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits85_94.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits85_94.SourceAsianCharCount, weightConfig.TMHits85_94)) : analysisRep.TMHits85_94.SourceAsianCharCount.ToString());
			snippetVars["analysis-tm85_94NonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits85_94.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits85_94.SourceNonAsianWordCount, weightConfig.TMHits85_94)) : analysisRep.TMHits85_94.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-tm85_94Perc"] = analysisRep.TMHits85_94.GetPercent(reportCalcMode, totalForPercents);
			snippetVars["analysis-tm85_94Weight"] = String.Format("{0} %", weightConfig.TMHits85_94);

			snippetVars["analysis-tm75_84SegCount"] = analysisRep.TMHits75_84.SegmentCount;
			snippetVars["analysis-tm75_84WordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits75_84.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits75_84.SourceWordCount, weightConfig.TMHits75_84)) : analysisRep.TMHits75_84.SourceWordCount.ToString());
			snippetVars["analysis-tm75_84CharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits75_84.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits75_84.SourceCharCount, weightConfig.TMHits75_84)) : analysisRep.TMHits75_84.SourceCharCount.ToString());
			snippetVars["analysis-tm75_84TagCount"] = analysisRep.TMHits75_84.SourceTagCount;
			snippetVars["analysis-tm75_84AsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits75_84.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits75_84.SourceAsianCharCount, weightConfig.TMHits75_84)) : analysisRep.TMHits75_84.SourceAsianCharCount.ToString());
			snippetVars["analysis-tm75_84NonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits75_84.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits75_84.SourceNonAsianWordCount, weightConfig.TMHits75_84)) : analysisRep.TMHits75_84.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-tm75_84Perc"] = analysisRep.TMHits75_84.GetPercent(reportCalcMode, totalForPercents);
			snippetVars["analysis-tm75_84Weight"] = String.Format("{0} %", weightConfig.TMHits75_84);

			snippetVars["analysis-tm50_74SegCount"] = analysisRep.TMHits50_74.SegmentCount;
			snippetVars["analysis-tm50_74WordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits50_74.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits50_74.SourceWordCount, weightConfig.TMHits50_74)) : analysisRep.TMHits50_74.SourceWordCount.ToString());
			snippetVars["analysis-tm50_74CharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits50_74.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits50_74.SourceCharCount, weightConfig.TMHits50_74)) : analysisRep.TMHits50_74.SourceCharCount.ToString());
			snippetVars["analysis-tm50_74TagCount"] = analysisRep.TMHits50_74.SourceTagCount;
			snippetVars["analysis-tm50_74AsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits50_74.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits50_74.SourceAsianCharCount, weightConfig.TMHits50_74)) : analysisRep.TMHits50_74.SourceAsianCharCount.ToString());
			snippetVars["analysis-tm50_74NonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMHits50_74.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMHits50_74.SourceNonAsianWordCount, weightConfig.TMHits50_74)) : analysisRep.TMHits50_74.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-tm50_74Perc"] = analysisRep.TMHits50_74.GetPercent(reportCalcMode, totalForPercents);
			snippetVars["analysis-tm50_74Weight"] = String.Format("{0} %", weightConfig.TMHits50_74);

			// The no-match row closes the band list. Its percent key is the last one read by
			// emitProgressBarAnalysis.
			snippetVars["analysis-noMatchSegCount"] = analysisRep.TMNoHits.SegmentCount;
			snippetVars["analysis-noMatchWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMNoHits.SourceWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMNoHits.SourceWordCount, weightConfig.TMNoHits)) : analysisRep.TMNoHits.SourceWordCount.ToString());
			snippetVars["analysis-noMatchCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMNoHits.SourceCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMNoHits.SourceCharCount, weightConfig.TMNoHits)) : analysisRep.TMNoHits.SourceCharCount.ToString());
			snippetVars["analysis-noMatchTagCount"] = analysisRep.TMNoHits.SourceTagCount;
			snippetVars["analysis-noMatchAsianCharCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMNoHits.SourceAsianCharCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMNoHits.SourceAsianCharCount, weightConfig.TMNoHits)) : analysisRep.TMNoHits.SourceAsianCharCount.ToString());
			snippetVars["analysis-noMatchNonAsianWordCount"] = (settings.ShowWeightedCounts ? String.Format("{0} ({1})", analysisRep.TMNoHits.SourceNonAsianWordCount, weightedCountsHelper.GetWeightedNumber(analysisRep.TMNoHits.SourceNonAsianWordCount, weightConfig.TMNoHits)) : analysisRep.TMNoHits.SourceNonAsianWordCount.ToString());
			snippetVars["analysis-noMatchPerc"] = analysisRep.TMNoHits.GetPercent(reportCalcMode, totalForPercents);
			snippetVars["analysis-noMatchWeight"] = String.Format("{0} %", weightConfig.TMNoHits);

			// Asian and non-Asian counts were stored for every row above, so whichever template is
			// chosen finds all of its keys filled.
			var report = new StringBuilder();

			// The margin style sits on this wrapper div and does not come from the template.
			report.Append(@"<div class=""content-div"" style=""margin-right: 10pt;"">");
			// CCJK source languages get the template keyed "pov_reports_analysis_asian". All other
			// source languages get "pov_reports_analysis".
			if (sourceLangIsCCJK == true)
			{
				report.Append(GetSnippet("pov_reports_analysis_asian"));
			}
			else
			{
				report.Append(GetSnippet("pov_reports_analysis"));
			}
			report.Append("</div>");

			return report.ToString();
		}

		/// <summary>
		/// Emits a weighted count cell for the given part, if weighted counts are shown.
		/// </summary>
		/// <param name="partName"></param>
		/// <returns></returns>
		private string emitWeightedCounts(string partName)
		{
			// The cast throws if the key is missing or holds a non-bool. EmitHtml stores it before
			// any template is expanded. When the flag is false, every weight part returns an empty
			// string, so the header and body rows lose the weight column together.
			if ((bool)this.snippetVars["analysis-reportSettings-showWeightedCounts-bool"])
			{
				// "header" yields the localized Weight column title, so the header gains a column
				// only when the body rows do.
				if (partName == "header")
				{
					return String.Format("<td>{0}</td>", RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Weight"));
				}
				else if (partName == "weightAll")
				{
					return "<td>&nbsp;</td>";
				}
				else
				{
					// Any other part name is used directly as a snippetVars key.
					// "analysis-tm100Weight" yields a cell containing the stored label, for
					// example "<td>100 %</td>".
					return String.Format("<td>{0}</td>", this.snippetVars[partName]);
				}
			}
			return String.Empty;
		}

		/// <summary>
		/// Emits the progress bars and the weighted counts.
		/// </summary>
		/// <param name="subPartName"></param>
		/// <returns></returns>
		protected override string EmitSubSnippet(string subPartName)
		{
			// The prefix is stripped before dispatch. "bar-analysis-tm95_99" becomes bar name
			// "tm95_99", and "weight-analysis-noMatchWeight" becomes part name
			// "analysis-noMatchWeight". Names with neither prefix fall through to the base class.
			if (subPartName.StartsWith("bar-analysis-"))
			{
				var barName = subPartName.Substring("bar-analysis-".Length);
				return emitProgressBarAnalysis(barName);
			}
			else if (subPartName.StartsWith("weight-"))
			{
				var partName = subPartName.Substring("weight-".Length);
				return emitWeightedCounts(partName);
			}
			else
			{
				return base.EmitSubSnippet(subPartName);
			}
		}

		/// <summary>
		/// Turns a row's stored percent into a bar whose pixel width equals the percent, so 42
		/// becomes a 42px span. Each known bar name maps to the matching Perc key in snippetVars.
		/// </summary>
		private string emitProgressBarAnalysis(string barName)
		{
			int percent = 0;
			if (barName == "all")
			{
				// The stored percent is converted to text and parsed as an integer. A value whose
				// text is not a plain integer would throw here.
				percent = Int32.Parse(this.snippetVars["analysis-allPerc"].ToString());
			}
			else if (barName == "xtrans")
			{
				percent = Int32.Parse(this.snippetVars["analysis-xtransPerc"].ToString());
			}
			else if (barName == "repetition")
			{
				percent = Int32.Parse(this.snippetVars["analysis-repetitionPerc"].ToString());
			}
			else if (barName == "tm101")
			{
				percent = Int32.Parse(this.snippetVars["analysis-tm101Perc"].ToString());
			}
			else if (barName == "tm100")
			{
				percent = Int32.Parse(this.snippetVars["analysis-tm100Perc"].ToString());
			}
			else if (barName == "tm95_99")
			{
				percent = Int32.Parse(this.snippetVars["analysis-tm95_99Perc"].ToString());
			}
			else if (barName == "tm85_94")
			{
				percent = Int32.Parse(this.snippetVars["analysis-tm85_94Perc"].ToString());
			}
			else if (barName == "tm75_84")
			{
				percent = Int32.Parse(this.snippetVars["analysis-tm75_84Perc"].ToString());
			}
			else if (barName == "tm50_74")
			{
				percent = Int32.Parse(this.snippetVars["analysis-tm50_74Perc"].ToString());
			}
			else if (barName == "noMatch")
			{
				percent = Int32.Parse(this.snippetVars["analysis-noMatchPerc"].ToString());
			}
			// An unknown bar name leaves percent at 0 and so does a genuine zero share. Both
			// produce a non-breaking space instead of an empty span, which keeps the table cell
			// from collapsing.
			if (percent == 0)
			{
				return "&nbsp;";
			}
			return "<span style='width: " + percent.ToString() + "px;'>&nbsp;</span>";
		}

		/// <summary>
		/// Attribute placeholders are handled like sub-snippets. Only the comment-visibility key is
		/// intercepted, and every other key goes to the base class.
		/// </summary>
		protected override string EmitAttSnippet(string subPartName)
		{
			if (subPartName == "reportInfo-commentIsHidden")
			{
				return emitReportCommentIsHidden();
			}
			else
			{
				return base.EmitAttSnippet(subPartName);
			}
		}

		/// <summary>
		/// Returns an inline style that hides the comment block when the report note is null or
		/// empty. Otherwise it returns an empty string, so the block stays visible.
		/// </summary>
		private string emitReportCommentIsHidden()
		{
			if (String.IsNullOrEmpty(this.reportInfo.Note))
			{
				return "display:none;";
			}
			return String.Empty;
		}
	}
}
