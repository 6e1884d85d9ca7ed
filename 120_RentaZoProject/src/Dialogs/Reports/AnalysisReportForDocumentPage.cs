/*
 * Builds an HTML page that shows one analysis report item for a document, styled with CSS read
 * from an embedded resource. The constructor stores the report inputs, loads the CSS, sets a ready
 * flag and then calls InitControls, which adds one report control built from those inputs.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Languages;
using RentaZo.Project.POVReports;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.Reports
{
    internal class AnalysisReportForDocumentPage : HtmlPage<AnalysisReportItem>
    {
        private readonly AnalysisReportSettings settings;
        private readonly ReportInfo reportInfo;
        private readonly string projectSourceLang;
        private readonly WeightConfig weightConfig;
        /// <summary>
        /// Stays false until the constructor has assigned every field, so any call to InitControls
        /// made before then adds nothing.
        /// </summary>
        private bool readyToInit;

        public AnalysisReportForDocumentPage(Form parentForm, ReportInfo reportInfo, AnalysisReportSettings settings, AnalysisReportItem data, string projectSourceLang, WeightConfig weightConfig)
        : base(parentForm, data)
        {
            this.settings = settings;
            this.reportInfo = reportInfo;
            this.projectSourceLang = projectSourceLang;
            this.weightConfig = weightConfig;
            // The name must match the embedded resource exactly; its whole text becomes the page
            // CSS.
            using (Stream resourcestream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.TabDocuments.Overview.POV.css"))
            {
                StreamReader sr = new StreamReader(resourcestream);
                CSS = sr.ReadToEnd();
                sr.Close();
            }

            readyToInit = true;
            InitControls();
        }

        protected override void InitControls()
        {
            if (readyToInit)
            {
                // Only a yes/no CCJK check on the source language reaches the control, not the
                // language itself.
                AddControl(new AnalysisReportForDocumentCtrl(reportInfo, data, 
                    settings, LanguageData.IsCCJK(projectSourceLang), weightConfig, ""));
            }
        }
    }
}
