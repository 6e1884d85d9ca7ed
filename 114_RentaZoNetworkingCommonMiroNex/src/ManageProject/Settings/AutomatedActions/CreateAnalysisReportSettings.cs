using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    /// <summary>
    /// Settings for the CreateAnalysisReport action
    /// </summary>
    [DataContract]
    public class CreateAnalysisReportSettings : ExportableReportSettingsBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether to perform the analysis calculation using the project TM&amp;corpus list
        /// not the individual settings
        /// </summary>
        [DataMember]
        public bool UseProjectTMsAndCorpora { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the homogenity match category should be calculated
        /// </summary>
        [DataMember]
        public bool CalculateHomogenity { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include locked rows in the calculation (segments AND fragments)
        /// </summary>
        [DataMember]
        public bool IncludeLockedRows { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to report weighted or unweighted counts in the unweighted result sheets.
        /// Has no effect when there are no project TMs, project is not word based, or ST based project with both options checkeds
        /// </summary>
        [DataMember]
        public bool ShowWeightedCounts { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether cross file repetition is disabled
        /// </summary>
        [DataMember]
        public bool DisableCrossFileRepetition { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the word counts should be uploaded to a LT when the result is available
        /// </summary>
        [DataMember]
        public bool PrepareQuoteOnLT { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to prefers reps/100%/fuzzy higher than 100% matches
        /// </summary>
        [DataMember]
        public bool RepetitionPreferenceOver100 { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the analysis report should be uploaded to a LT
        /// </summary>
        [DataMember]
        public bool UploadAnalysisReportToLT { get; private set; }

        /// <summary>
        /// The first eleven parameters feed the base report settings in base order. Because most of
        /// them are bool, passing them in the wrong order compiles without error.
        /// </summary>
        public CreateAnalysisReportSettings(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight,
            bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment,
            bool exportToFile, bool separateFiles, ReportExportFormat exportFormat, string exportPathRule,
            ReportCalculationMode reportCalculationMode, bool useProjectTMsAndCorpora, bool calculateHomogenity,
            bool includeLockedRows, bool showWeightedCounts, bool disableCrossFileRepetition,
            bool prepareQuoteOnLT, bool repetitionPreferenceOver100,
            bool uploadAnalysisReportToLT) : base(scope, tagWordWeight, tagCharWeight, includeSpacesInCharCounts, wordCountMode, comment, exportToFile, separateFiles, exportFormat, exportPathRule, reportCalculationMode)
        {
            this.UseProjectTMsAndCorpora = useProjectTMsAndCorpora;
            this.CalculateHomogenity = calculateHomogenity;
            this.IncludeLockedRows = includeLockedRows;
            this.ShowWeightedCounts = showWeightedCounts;
            this.DisableCrossFileRepetition = disableCrossFileRepetition;
            this.PrepareQuoteOnLT = prepareQuoteOnLT;
            this.RepetitionPreferenceOver100 = repetitionPreferenceOver100;
            // The eight flags are assigned in the same order as the declared properties. Keep this
            // order when adding one.
            this.UploadAnalysisReportToLT = uploadAnalysisReportToLT;
        }
    }
}
