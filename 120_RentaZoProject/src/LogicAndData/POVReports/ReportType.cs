/*
 * Three report kinds: Progress, Analysis and PostTransAnalysis.
 */
using System;

namespace RentaZo.Project.LogicAndData.POVReports.Legacy
{
    public enum ReportType
    {
        Progress,
        Analysis,
        PostTransAnalysis
    }
}
