/*
 * Holds the analysis-report options edited in a settings dialog and moves them to and from a
 * CreateAnalysisReportSettings object. CopyDataFrom and CopyDataTo each let the base class copy
 * its share first, then copy the same six flags in opposite directions. The two methods must stay
 * mirrored: a flag added to only one of them will not survive a load-and-save round trip.
 */
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs.Reports
{
	public class AnalysisReportSettingsControlData : ReportSettingsControlDataBase
	{
		public bool UseProjectTMsAndCorpora { get; set; }

		public bool CalculateHomogenity { get; set; }

		public bool IncludeLockedRows { get; set; }

		public bool ShowWeightedCounts { get; set; }

		public bool RepetitionPreferenceOver100 { get; set; }

		public bool DisableCrossFileRepetition { get; set; }

		public AnalysisReportSettingsControlData()
		{
		}

		/// <summary>
		/// Starts the object as a copy of the given settings, so it can be bound to a control
		/// straight away.
		/// </summary>
		public AnalysisReportSettingsControlData(CreateAnalysisReportSettings analysisReportSettings)
		{
			CopyDataFrom(analysisReportSettings);
		}

		/// <summary>
		/// Calls the base copy first so that the shared report fields are filled together with the
		/// analysis flags.
		/// </summary>
		public void CopyDataFrom(CreateAnalysisReportSettings analysisReportSettings)
		{
			base.CopyDataFrom(analysisReportSettings);
			UseProjectTMsAndCorpora = analysisReportSettings.UseProjectTMsAndCorpora;
			CalculateHomogenity = analysisReportSettings.CalculateHomogenity;
			IncludeLockedRows = analysisReportSettings.IncludeLockedRows;
			ShowWeightedCounts = analysisReportSettings.ShowWeightedCounts;
			RepetitionPreferenceOver100 = analysisReportSettings.RepetitionPreferenceOver100;
			DisableCrossFileRepetition = analysisReportSettings.DisableCrossFileRepetition;
		}

		/// <summary>
		/// Writes into the caller's object in place; no new settings object is created.
		/// </summary>
		public void CopyDataTo(CreateAnalysisReportSettings analysisReportSettings)
		{
			base.CopyDataTo(analysisReportSettings);
			analysisReportSettings.UseProjectTMsAndCorpora = UseProjectTMsAndCorpora;
			analysisReportSettings.CalculateHomogenity = CalculateHomogenity;
			analysisReportSettings.IncludeLockedRows = IncludeLockedRows;
			analysisReportSettings.ShowWeightedCounts = ShowWeightedCounts;
			analysisReportSettings.RepetitionPreferenceOver100 = RepetitionPreferenceOver100;
			analysisReportSettings.DisableCrossFileRepetition = DisableCrossFileRepetition;
		}
	}
}
