/*
 * Holds the analysis options for a report: five flags of its own, plus the tag weights, the spaces
 * rule, the repetition preference and the word count mode, which the constructor hands to the
 * ReportSettings base. Every value is fixed at construction, and the private setters leave only
 * the serializer able to fill them later.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Reports.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
    [DataContract]
    public class AnalysisReportSettings : ReportSettings
    {
        [DataMember]
        public bool ProjectTmsAndCorpora { get; private set; }
        [DataMember]
        public bool Homogenity { get; private set; }
        [DataMember]
        public bool IncludeLockedRows { get; private set; }
        [DataMember]
        public bool DisableCrossFileRepetition { get; private set; }
        [DataMember]
        public bool ShowWeightedCounts { get; private set; }

        /// <summary>
        /// Char weight comes before word weight here, while ReportSettingsBase takes word weight
        /// first, so pass these by name when mapping between the two.
        /// </summary>
        public AnalysisReportSettings(double tagWeightChar, double tagWeightWord, bool includeSpacesInCharCount, bool projectTmsAndCorpora,
            bool homogenity, bool includeLockedRows, bool disableCrossFileRepetition, bool showWeightedCounts, bool repetitionPreferenceOver100, WordCountMode wordCountMode)
            : base(tagWeightChar, tagWeightWord, includeSpacesInCharCount, repetitionPreferenceOver100, wordCountMode)
        {
            ProjectTmsAndCorpora = projectTmsAndCorpora;
            Homogenity = homogenity;
            IncludeLockedRows = includeLockedRows;
            DisableCrossFileRepetition = disableCrossFileRepetition;
            ShowWeightedCounts = showWeightedCounts;
        }
    }
}
