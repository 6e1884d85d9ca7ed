/*
 * Builds the report page by setting the report stylesheet as its CSS and adding one
 * ResolveErrorsWarningsReportHtmlCtrl over the same document.
 */
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Project.TabDocuments.SegmentInfoListing;
using RentaZo.Project.ProjectOperations.ResolveErrorsWarnings;

namespace RentaZo.Project.Dialogs.ResolveErrorsWarnings
{
    internal class ResolveErrorsWarningsReportHtmlPage : HtmlPage<ResolveErrorWarningDocument>
    {
        public ResolveErrorsWarningsReportHtmlPage(Form parentForm, ResolveErrorWarningDocument data)
            : base(parentForm, data)
        {
            CSS = ResolveReportHelper.GetReportCss();
            AddControl(new ResolveErrorsWarningsReportHtmlCtrl(data));
        }

        /// <summary>
        /// Does nothing, since the page's one control is added in the constructor.
        /// </summary>
        protected override void InitControls()
        {
        }
    }
}
