/*
 * A dialog that shows a confirm-and-update result. The constructor builds the designer layout and
 * localizes its texts, then wraps the result in a ConfirmAllResultPage for the HTML panel to
 * display.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project
{
    public partial class ConfirmAllResultForm : Form
    {
        ConfirmAllResultPage page;

        public ConfirmAllResultForm(ConfirmAllResultInfo result)
        {
            InitializeComponent();

            // This runs after InitializeComponent because the controls whose texts it sets exist
            // only from that point.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            page = new ConfirmAllResultPage(this, result);
            htmlPanel.HtmlPage = page;
        }


        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
