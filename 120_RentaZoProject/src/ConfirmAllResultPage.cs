/*
 * The HTML page behind ConfirmAllResultForm. Its constructor reads a stylesheet embedded in this
 * assembly and sets it as the page CSS. It then adds the one ConfirmAllResultCtrl, built from the
 * same result info.
 */
using RentaZo.Controls;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace RentaZo.Project
{
    public class ConfirmAllResultPage : HtmlPage<ConfirmAllResultInfo>
    {
        ConfirmAllResultCtrl ctrl;

        public ConfirmAllResultPage(Form parentForm, ConfirmAllResultInfo info)
            : base(parentForm, info)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();

            const string cssResourceName = "RentaZo.Project.TabDocuments.Overview.POV.css";
            Stream cssStream = thisAssembly.GetManifestResourceStream(cssResourceName);
            StreamReader cssReader = new StreamReader(cssStream);
            CSS = cssReader.ReadToEnd();
            cssReader.Close();

            ctrl = new ConfirmAllResultCtrl(info);
            AddControl(ctrl);
        }


        /// <summary>
        /// Left empty because the constructor already creates and adds the page's only control.
        /// </summary>
        protected override void InitControls()
        {
        }
    }
}
