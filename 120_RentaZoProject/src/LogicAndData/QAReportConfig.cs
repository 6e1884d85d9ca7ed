/*
 * Holds three settings for generating a QA report automatically after a task completes. The
 * constructor defaults to no report, a single report rather than one per translator, and an empty
 * report path.
 */
namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// QAReportConfig is used to generate QA report automatically after task completion
    /// </summary>
    public class QAReportConfig
    {
        bool generateReport;
        bool separateReportsPerTranslator;
        string reportPath;

        public bool GenerateReport
        {
            get { return generateReport; }
            set { generateReport = value; }
        }

        public bool SeparateReportsPerTranslator
        {
            get { return separateReportsPerTranslator; }
            set { separateReportsPerTranslator = value; }
        }

        public string ReportPath
        {
            get { return reportPath; }
            set { reportPath = value; }
        }

        public QAReportConfig()
        {
            generateReport = false;
            separateReportsPerTranslator = false;
            reportPath = "";
        }
    }
}
