/*
 * Hosts a single HoOverviewControl on an HTML page bound to a HandoffPackageSummary. The
 * constructor loads the page stylesheet from an embedded resource, and InitControls builds the
 * control from the page data.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using System.Reflection;

namespace RentaZo.Project
{
    public class HoOverviewPage : HtmlPage<HandoffPackageSummary>
    {
        private HoOverviewControl ovControl;

        public HoOverviewPage(Form parentForm, HandoffPackageSummary packageSummary)
            : base(parentForm, packageSummary)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            // If no resource with this exact name is embedded, the stream is null and the
            // StreamReader constructor throws.
            Stream cssData = asm.GetManifestResourceStream("RentaZo.Project.TabDocuments.Overview.POV.css");
            StreamReader sr = new StreamReader(cssData);
            base.CSS = sr.ReadToEnd();
            sr.Close();
        }

        protected override void InitControls()
        {
            // data is the summary passed to the base constructor.
            ovControl = new HoOverviewControl(data);
            base.AddControl(ovControl);
        }
    }
}
