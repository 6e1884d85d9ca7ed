/*
 * Hosts the edit distance control for one document in an HTML page. The constructor loads the
 * shared POV stylesheet from an embedded resource into CSS, stores the report inputs and then
 * builds the control through InitControls. The readyToInit guard keeps InitControls from adding a
 * control before those fields are assigned.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Project.POVReports;
using System;

namespace RentaZo.Project.Dialogs.Reports
{
    internal class EditDistanceReportForDocumentPage : HtmlPage<POVReports.EditDistanceReport>
    {
        private readonly ReportSettings settings;
        private readonly ReportInfo reportInfo;
        private readonly Guid documentGuid;

        public EditDistanceReportForDocumentPage(Form parentForm, ReportInfo reportInfo, ReportSettings settings, POVReports.EditDistanceReport data, Guid documentGuid)
            : base(parentForm, data)
        {
            this.settings = settings;
            this.reportInfo = reportInfo;
            this.documentGuid = documentGuid;
            // GetManifestResourceStream returns null when the named resource is absent, and the
            // StreamReader constructor then throws. The resource name must therefore match the
            // embedded stylesheet.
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
            {
                AddControl(new EditDistanceReportForDocumentCtrl(this.reportInfo, this.data, this.documentGuid, this.settings));
            }
        }
    }
}
