/*
 * Modal dialog that hosts a segment-status filter settings control and passes its Settings through
 * unchanged. OK and Cancel set DialogResult and close the form. Texts are localized from this
 * assembly only after the designer has built the controls, and arrangeControls reruns on Load and
 * on every Resize.
 */
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using System.Reflection;

namespace RentaZo.Translation
{
    public partial class FilterDocumentMetainfoDialog : Form
    {
        public FilterDocumentMetainfoDialog()
        {
            InitializeComponent();

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly() , this );

            goToNextSettingsControl1.CheckedStatusChanged += new SegmentStatusFilterSettingsControl.CheckedStatusChangedDelegate(goToNextSettingsControl1_CheckedStatusChanged);
        }

        /// <summary>
        /// The argument is ignored and the control is asked directly; CheckFilterCondition runs
        /// only while at least one status is checked.
        /// </summary>
        private void goToNextSettingsControl1_CheckedStatusChanged(bool anythingChecked)
        {
            if (goToNextSettingsControl1.AnythingChecked())
                goToNextSettingsControl1.CheckFilterCondition();

        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        public GoToNextSettings Settings
        {
            get { return goToNextSettingsControl1.Settings; }
            set { goToNextSettingsControl1.Settings = value; }
        }



        #region Layouting

        private void arrangeControls()
        {
            goToNextSettingsControl1.Location = new System.Drawing.Point( 4 , 6 );
            horizontalLine2.Top = goToNextSettingsControl1.Bottom + 10;
            // Buttons sit 3 pixels under the line, right-aligned to the control with 6 pixels
            // between them: control right edge 469 and button width 75 put Cancel at 394 and OK at
            // 394 - 6 - 75 = 313.
            btnCancel.Location = new System.Drawing.Point( goToNextSettingsControl1.Right - btnCancel.Width , horizontalLine2.Bottom + 3 );
            btnOK.Location = new System.Drawing.Point( btnCancel.Left - 6 - btnOK.Width , horizontalLine2.Bottom + 3 );
        }

        private void FilterDocumentMetainfoDialog_Load(object sender, System.EventArgs e)
        {
            arrangeControls();
        }

        private void FilterDocumentMetainfoDialog_Resize(object sender, System.EventArgs e)
        {
            arrangeControls();
        }
        #endregion
    }
}
