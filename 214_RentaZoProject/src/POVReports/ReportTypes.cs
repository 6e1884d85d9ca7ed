/*
 * Bit flags for report kinds, so one value can hold several. Unlike ReportType, it has no XML
 * names, and only some members carry descriptions.
 */
using System;
using System.ComponentModel;

namespace RentaZo.Project.POVReports
{
    [Flags]
    public enum ReportTypes
    {
        // No report type (CalculateReportJobBase tests a flag against it).
        Undefined = 0,
        /// <summary>
        /// Each member is its own power of two, so Progress | EditDistance is 9 and a test with
        /// &amp; finds each bit alone. The next new member needs 2048.
        /// </summary>
        Progress = 1,
        Analysis = 2,

        PostTranslation = 4,
        EditDistance = 8,

        [Description("Editing Time Report (analysis editing)")]
        EditingTime = 16,

        [Description("Change Tracked Document Comparison Report (post-editing)")]
        ReviewerChange = 32,

        [Description("Change Tracked Document Report (post-translation)")]
        ChangeTrack = 64,

        [Description("LQA Statistics Overview Report (post-translation, translation editing, post-editing or desktop)")]
        LQA = 128,

        LqaStatisticsOverview = 256,

        LqaErrorList = 512,

        [Description("Analysis Report (MTPE: DNT lists, matched segments, MT lookup)")]
        AnalysisWithMT = 1024
    }
}
