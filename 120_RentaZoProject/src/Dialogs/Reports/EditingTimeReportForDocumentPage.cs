/*
 * Hosts the editing time control for one document in an HTML page. The constructor reads the
 * embedded POV stylesheet into CSS, keeps the note, settings and source language, and then calls
 * InitControls, which passes the page data to the control as its file result. The readyToInit
 * guard means InitControls adds the control only once those fields are assigned.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.Dialogs.Reports
{
    internal class EditingTimeReportForDocumentPage : HtmlPage<EditingTimeFileResult>
    {
        private readonly string projectSourceLang;
        private readonly ReportInfo reportInfo;
        private readonly ReportSettings reportSettings;

        public EditingTimeReportForDocumentPage(Form parentForm, ReportInfo reportInfo, ReportSettings reportSettings, EditingTimeFileResult data, string projectSourceLang)
            : base(parentForm, data)
        {
            this.projectSourceLang = projectSourceLang;
            this.reportInfo = reportInfo;
            this.reportSettings = reportSettings;
            // A missing resource gives a null stream, and the StreamReader constructor then
            // throws.
            using (Stream cssData = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.TabDocuments.Overview.POV.css"))
            {
                StreamReader reader = new StreamReader(cssData);
                CSS = reader.ReadToEnd();
                reader.Close();
            }
            this.readyToInit = true;
            InitControls();
        }

        bool readyToInit;
        
        protected override void InitControls()
        {
            if (readyToInit)
                AddControl(new EditingTimeReportForDocumentCtrl(this.reportInfo, this.data, this.reportSettings, this.projectSourceLang));
        }
    }
}
