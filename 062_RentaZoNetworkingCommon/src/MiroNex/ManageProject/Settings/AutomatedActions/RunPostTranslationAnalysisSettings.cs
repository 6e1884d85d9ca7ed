/*
 * Settings for an automated post-translation analysis, built on ExportableReportSettingsBase. That
 * base receives the counting, comment, export and calculation arguments, and this class adds only
 * one flag.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class RunPostTranslationAnalysisSettings : ExportableReportSettingsBase {
		[DataMember] public readonly bool RepetitionPreferenceOver100;

		/// <summary>
		/// Every argument except the last is forwarded to the base in the same order; only
		/// RepetitionPreferenceOver100 is stored here.
		/// </summary>
		public RunPostTranslationAnalysisSettings(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight, bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment, bool exportToFile, bool separateFiles, ReportExportFormat exportFormat, string exportPathRule, ReportCalculationMode reportCalculationMode, bool repetitionPreferenceOver100) : base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, wordCountMode, comment, exportToFile, separateFiles, exportFormat, exportPathRule, reportCalculationMode) {
			this.RepetitionPreferenceOver100 = repetitionPreferenceOver100;
		}
	}
}
