using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.CommonControls
{
    /// <summary>
    /// The header strip of the wizard dialogs: the page title in bold with the two lines of the page message under it.
    /// Written from its callers (WizardForm and the project wizards' designer code).
    /// </summary>
    public class RentaZoWizardHeader : UserControl
    {
        private string pageTitle;
        private string pageMessage1;
        private string pageMessage2;

        public RentaZoWizardHeader()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.White;
            Size = new Size(620, 62);
        }

        public string PageTitle
        {
            get { return pageTitle; }
            set { pageTitle = value; Invalidate(); }
        }

        public string PageMessage1
        {
            get { return pageMessage1; }
            set { pageMessage1 = value; Invalidate(); }
        }

        public string PageMessage2
        {
            get { return pageMessage2; }
            set { pageMessage2 = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var titleFont = new Font(Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, pageTitle, titleFont, new Rectangle(10, 6, Width - 20, titleFont.Height), ForeColor, TextFormatFlags.EndEllipsis);
                int top = 6 + titleFont.Height + 4;
                TextRenderer.DrawText(e.Graphics, pageMessage1 + Environment.NewLine + pageMessage2, Font, new Rectangle(24, top, Width - 34, Height - top - 2), ForeColor, TextFormatFlags.WordBreak);
            }
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - 1, Width, Height - 1);
        }
    }
}
