/*
 * Extends the exportable report settings with eight flags: project TMs and corpora, homogenity,
 * locked rows, weighted counts, cross-file repetition, a quote on LT, a repetition preference over
 * 100, and upload of the report to LT.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class CreateAnalysisReportSettings : ExportableReportSettingsBase
    {
        [DataMember] public readonly bool UseProjectTMsAndCorpora;
        [DataMember] public readonly bool CalculateHomogenity;
        [DataMember] public readonly bool IncludeLockedRows;
        /// <summary>
        /// Set independently of the wordCountMode passed to the base; the constructor stores both
        /// and does not reconcile them.
        /// </summary>
        [DataMember] public readonly bool ShowWeightedCounts;
        [DataMember] public readonly bool DisableCrossFileRepetition;
        [DataMember] public readonly bool PrepareQuoteOnLT;
        [DataMember] public readonly bool RepetitionPreferenceOver100;
        [DataMember] public readonly bool UploadAnalysisReportToLT;
        /// <summary>
        /// The first eleven parameters go to ExportableReportSettingsBase in the same order. The
        /// last eight are all bool and are stored in declaration order, so only their position in a
        /// call tells them apart unless named arguments are used.
        /// </summary>
        public CreateAnalysisReportSettings(
            AutomatedActionScope scope, double tagWordWeight, double tagCharWeight, 
            bool includeSpacesInCharCounts, WordCountMode wordCountMode, 
            string comment, bool exportToFile, bool separateFiles, 
            ReportExportFormat exportFormat, string exportPathRule, 
            ReportCalculationMode reportCalculationMode, 
            bool useProjectTMsAndCorpora, bool calculateHomogenity, 
            bool includeLockedRows, bool showWeightedCounts, 
            bool disableCrossFileRepetition, bool prepareQuoteOnLT, 
            bool repetitionPreferenceOver100, bool uploadAnalysisReportToLT)
            : base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, 
                  wordCountMode, comment, exportToFile, separateFiles, 
                  exportFormat, exportPathRule, reportCalculationMode)
        {
            UseProjectTMsAndCorpora = useProjectTMsAndCorpora;
            CalculateHomogenity = calculateHomogenity;
            IncludeLockedRows = includeLockedRows;
            ShowWeightedCounts = showWeightedCounts;
            DisableCrossFileRepetition = disableCrossFileRepetition;
            PrepareQuoteOnLT = prepareQuoteOnLT;
            RepetitionPreferenceOver100 = repetitionPreferenceOver100;
            UploadAnalysisReportToLT = uploadAnalysisReportToLT;
        }
    }
}
