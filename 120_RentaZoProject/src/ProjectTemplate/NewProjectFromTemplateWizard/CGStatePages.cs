using Bridarix.Utils.WebTools;
using RentaZo.Common;
using RentaZo.Controls;
using System.Windows.Forms;

namespace RentaZo.Project.ProjectTemplate.NewProjectFromTemplateWizard
{
    // The two message pages of NpftCGStateCheckerControl (in no part of the first commit, written from its calls): one
    // shown when the server holds no CMS Gateway licence, one when its CMS Gateway service is not enabled.

    /// <summary>
    /// The page telling that the server holds no CMS Gateway licence.
    /// </summary>
    internal class CGNoLicensePage : HtmlPage<string>
    {
        public CGNoLicensePage(Form parentForm)
            : base(parentForm, "Project.NpftCGStateCheckerControl.NoLicense")
        {
        }

        protected override void InitControls()
        {
            AddControl(new CGStateMessageCtrl(data));
        }
    }

    /// <summary>
    /// The page telling that the server's CMS Gateway service is not enabled.
    /// </summary>
    internal class CGNotEnabledPage : HtmlPage<string>
    {
        public CGNotEnabledPage(Form parentForm)
            : base(parentForm, "Project.NpftCGStateCheckerControl.NotEnabled")
        {
        }

        protected override void InitControls()
        {
            AddControl(new CGStateMessageCtrl(data));
        }
    }

    /// <summary>
    /// One paragraph holding the string of the given resource key.
    /// </summary>
    internal class CGStateMessageCtrl : HtmlControl
    {
        private readonly string resourceKey;

        public CGStateMessageCtrl(string resourceKey)
            : base("cgStateMessage")
        {
            this.resourceKey = resourceKey;
        }

        protected override string EmitHtml()
        {
            return "<p>" + HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetString(resourceKey)) + "</p>";
        }
    }
}
