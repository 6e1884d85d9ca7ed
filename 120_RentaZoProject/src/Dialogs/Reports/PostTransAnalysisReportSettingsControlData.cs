using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs.Reports
{
	/// <summary>
	/// Editable copy of the post-translation analysis options, kept apart from the stored settings until CopyDataTo
	/// writes them back (written from its caller, ServerPostTransAnalysisReportSettingsForm; no part holds it).
	/// </summary>
	public class PostTransAnalysisReportSettingsControlData : ReportSettingsControlDataBase
	{
		public bool RepetitionPreferenceOver100 { get; set; }

		public void CopyDataFrom(RunPostTranslationAnalysisSettings settings)
		{
			base.CopyDataFrom(settings);
			RepetitionPreferenceOver100 = settings.RepetitionPreferenceOver100;
		}

		public void CopyDataTo(RunPostTranslationAnalysisSettings settings)
		{
			base.CopyDataTo(settings);
			settings.RepetitionPreferenceOver100 = RepetitionPreferenceOver100;
		}
	}
}
