/*
 * Settings for an automated post-translation analysis. They add only the repetition preference
 * flag to the report and export options held by ExportableReportSettingsBase.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class RunPostTranslationAnalysisSettings : ExportableReportSettingsBase
    {
        [DataMember]
        public bool RepetitionPreferenceOver100 { get; private set; }

        /// <summary>
        /// The first eleven arguments go to the base unchanged and in the same order, so any new
        /// base parameter must be passed through here as well; only the last argument is stored
        /// locally.
        /// </summary>
        public RunPostTranslationAnalysisSettings(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight,
            bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment, bool exportToFile,
            bool separateFiles, ReportExportFormat exportFormat, string exportPathRule, ReportCalculationMode reportCalculationMode,
            bool repetitionPreferenceOver100)
            : base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, wordCountMode, comment, exportToFile,
                  separateFiles, exportFormat, exportPathRule, reportCalculationMode)
        {
            RepetitionPreferenceOver100 = repetitionPreferenceOver100;
        }
    }
}
