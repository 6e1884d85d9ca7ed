/*
 * Carries the inputs for writing a report file as plain settable properties with no logic;
 * ReportItem is typed as object, so consumers must cast it.
 */
namespace RentaZo.Project.POVReports
{
    public class ReportFileArguments
    {
        public string ProjectName { get; set; }
        public string[] LanguageCodes { get; set; }
        public ReportInfo ReportInfo { get; set; }
        public ReportSettings ReportSettings { get; set; }
        public object ReportItem { get; set; }
        public ReportCalculationMode ReportCalculationMode { get; set; }
        public bool IsSourceLanguageCCJK { get; set; }
    }
}
