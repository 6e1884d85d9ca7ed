/*
 * Lists the report kinds, each with the name XmlSerializer writes and a display text read through
 * DescriptionAttribute. Members take implicit values from 0 upward in order, so Progress is 0 and
 * AnalysisWithMT is 12. Members marked Obsolete with error set to false still compile but warn at
 * each use.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RentaZo.Project.POVReports
{
    public enum ReportType
    {
        [XmlEnum("ReportTypeProgress"),
         Description("Progress Report (translation environment)")]
        Progress,

        [XmlEnum("ReportTypeAnalysis"),
         Description("Analysis Report")]
        Analysis,

        [XmlEnum("ReportTypePostTransAnalysis"),
         Description("Post-translate Analysis Report")]
        PostTransAnalysis,

        [XmlEnum("ReportTypeEditDistance"),
         Description("Edit Distance Analysis Report")]
        EditDistance,

        [XmlEnum("ReportTypeEditTime"),
         Description("Editing Time Report (analysis editing)"),
         Obsolete("Editing Time Report type is deprecated.", false)]
        EditingTime,

        [XmlEnum("ReportTypeReviewerChange"),
         Description("Change Tracked Document Comparison Report (post-editing)")]
        ReviewerChange,

        /// <summary>
        /// The XML name need not match the member name, as here with ReportTypeRevisionChange.
        /// Renaming the member keeps stored XML readable, but changing the XmlEnum string breaks
        /// it.
        /// </summary>
        [XmlEnum("ReportTypeRevisionChange"),
         Description("Change Tracked Document Report (post-translation)"),
         Obsolete("Revision Change Report type is deprecated.", false)]
        ChangeTrack,

        [XmlEnum("ReportTypeLevenshteinEditDistance"),
         Description("Edit Distance Analysis (two texts) Report"),
         Obsolete("Replaced by Report types EditDistance and FuzzyEditDistance.", false)]
        LevenshteinEditDistance,

        /// <summary>
        /// Shares its Description with LevenshteinEditDistance, so mapping display text back to a
        /// member can't tell the two apart. LqaStatistics and LqaStatisticsOverview pair the same
        /// way.
        /// </summary>
        [XmlEnum("ReportTypeFuzzyEditDistance"),
         Description("Edit Distance Analysis (two texts) Report")]
        FuzzyEditDistance,

        [XmlEnum("ReportTypeLqaStatistics"),
         Description("LQA Statistics Overview Report (post-translation, translation editing, post-editing or desktop)"),
         Obsolete("LqaStatistics report type is deprecated.", false)]
        LqaStatistics,

        [XmlEnum("ReportTypeLqaStatisticsOverview"),
         Description("LQA Statistics Overview Report (post-translation, translation editing, post-editing or desktop)")]
        LqaStatisticsOverview,

        [XmlEnum("ReportTypeLqaErrorList"),
         Description("LQA Error List Report (post-translation, translation editing, post-editing or desktop)")]
        LqaErrorList,

        [XmlEnum("ReportTypeAnalysisWithMT"),
         Description("Analysis Report (MTPE: DNT lists, matched segments, MT lookup)")]
        AnalysisWithMT,

        /// <summary>
        /// Value 13. With no XmlEnum, XmlSerializer writes it under its member name, Unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// 120's DocumentReportsControl: report types of another version (a fuzzy search report is never listed, a
        /// cross-file report shows an empty page). After Unknown, so the values above keep their numbers.
        /// </summary>
        FuzzySearch,
        /// <summary>
        /// Value 15, after FuzzySearch at 14. It is also written to XML by its member name.
        /// </summary>
        Crossfiles
    }
}
