/*
 * HTML page for the export report that loads its stylesheet from an embedded resource and hosts a
 * single ExportReportCtrl for the data.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.DocConverterFramework.Sdk.Export;

namespace RentaZo.Project.TranslationDocImportExport
{
    internal class ExportReportPage : HtmlPage<ExportReportData>
    {
        private ExportReportCtrl page;

        public ExportReportPage(Form parentForm, ExportReportData data) : base(parentForm, data)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The resource name has to match the embedded CSS file's namespace path;
            // GetManifestResourceStream returns null when no resource has that name.
            var stream = assembly.GetManifestResourceStream("RentaZo.Project.TranslationDocImportExport.ImportExportReport.css");
            var streamReader = new StreamReader(stream);

            this.CSS = streamReader.ReadToEnd();
            streamReader.Close();

            this.page = new ExportReportCtrl(data);

            this.AddControl(this.page);
        }

        protected override void InitControls()
        {
        }
    }
}
