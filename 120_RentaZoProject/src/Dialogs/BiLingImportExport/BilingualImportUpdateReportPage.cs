/*
 * Shows a bilingual-import update report as a page: the constructor loads the page's stylesheet
 * from a resource embedded in the executing assembly into CSS and adds one control built from the
 * report data.
 */
using System.IO;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.Project.Dialogs.BiLingImportExport
{
    public class BilingualImportUpdateReportPage : HtmlPage<BilingualImportUpdateReport>
    {
        public BilingualImportUpdateReportPage(System.Windows.Forms.Form parentForm, BilingualImportUpdateReport data)
            : base(parentForm, data)
        {
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			Stream stream = assembly.GetManifestResourceStream("RentaZo.Project.Dialogs.BiLingImportExport.BilingImport.css");
			StreamReader reader = new StreamReader(stream);
			base.CSS = reader.ReadToEnd();
			reader.Close();
			base.AddControl(new BilingualImportUpdateReportCtrl(data));
        }
        /// <summary>
        /// Nothing to set up here, since the constructor already adds the only control.
        /// </summary>
        protected override void InitControls()
        {
        }
    }
}
