/*
 * Dialog that shows an ErrorsWarningsListControl above Close and Help buttons and passes data into
 * and out of it. A caller picks the column layout with SetMode, fills the list with SetDataSource
 * and shows the form. Afterwards the caller reads the user's choices back through IgnoredFlags and
 * Dirty. F1 and the Help button open the same help page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;
using RentaZo.Common;
using System.Reflection;
using RentaZo.Controls;

namespace RentaZo.Controls
{
    public class ErrorWarningListForm : Form
    {
        private Button btnClose;
        private Button btnHelp;
        private ErrorsWarningsListControl errorsWarningsList;
        /// <summary>
        /// Localized texts are applied after InitializeComponent, because they are written onto
        /// controls that must already exist.
        /// </summary>
        public ErrorWarningListForm()
        {
            MouseCursor.Show();
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }
        public void SetMode(ErrorsWarningsListControl.ErrorsWarningListMode mode)
        {
            this.errorsWarningsList.Mode = mode;
        }

        /// <summary>
        /// Adds the list's Left to turn its control-relative x into form client coordinates; for
        /// example, Left 12 plus an inner 507 gives 519.
        /// </summary>
        public int IgnoreCheckBoxCenterX
        {
            get
            {
                return this.errorsWarningsList.Left + this.errorsWarningsList.IgnoreCheckBoxCenterX;
            }
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
        }
        private void InitializeComponent()
        {
            this.btnClose = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.errorsWarningsList = new RentaZo.Controls.ErrorsWarningsListControl();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(388, 188);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(77, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(472, 188);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(77, 23);
            this.btnHelp.TabIndex = 1;
            this.btnHelp.Text = "&Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // errorsWarningsList
            // 
            this.errorsWarningsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.errorsWarningsList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.errorsWarningsList.DataSource = null;
            this.errorsWarningsList.IgnoreReadonly = false;
            this.errorsWarningsList.Location = new System.Drawing.Point(12, 12);
            this.errorsWarningsList.Mode = RentaZo.Controls.ErrorsWarningsListControl.ErrorsWarningListMode.Simple;
            this.errorsWarningsList.Name = "errorsWarningsList";
            this.errorsWarningsList.Size = new System.Drawing.Size(538, 172);
            this.errorsWarningsList.TabIndex = 1;
            // 
            // ErrorWarningListForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(562, 225);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.errorsWarningsList);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(562, 200);
            this.Name = "ErrorWarningListForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Errors and warnings";
            this.ResumeLayout(false);

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// When given, ignored must have at least as many entries as errorwarnings; null marks
        /// every entry as not ignored.
        /// </summary>
        public void SetDataSource(List<SegmentCheckInfo> errorwarnings, List<bool> ignored = null, bool allowIgnore = true)
        {
            List<ErrorsWarningsListControl.SCIWithIgnoredflag> dataSource = new List<ErrorsWarningsListControl.SCIWithIgnoredflag>();
            for (int i = 0; i < errorwarnings.Count; i++)
            {
                dataSource.Add(new ErrorsWarningsListControl.SCIWithIgnoredflag(errorwarnings[i], ignored != null && ignored[i]));
            }

            // Set before DataSource, because assigning DataSource rebinds the grid and the row
            // refresh reads IgnoreReadonly; the assignment also clears Dirty.
            this.errorsWarningsList.IgnoreReadonly = !allowIgnore;
            this.errorsWarningsList.DataSource = dataSource;
        }

        /// <summary>
        /// Flags come back in the order of the list passed to SetDataSource, so they can be passed
        /// back as ignored; before any data is set, the control's list is empty and this returns an
        /// empty list.
        /// </summary>
        public List<bool> IgnoredFlags()
        {
            List<bool> ret = new List<bool>();
            foreach (ErrorsWarningsListControl.SCIWithIgnoredflag siwi in errorsWarningsList.DataSource)
            {
                ret.Add(siwi.Ignored);
            }
            return ret;
        }

        public Boolean Dirty
        {
            get
            {
                return this.errorsWarningsList.Dirty;
            }
        }

        /// <summary>
        /// KeyPreview is set, so F1 reaches the form even when focus is in the grid; Handled keeps
        /// it from going further.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                ShowHelp();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        protected virtual void ShowHelp()
        {
            HelpHelper.ShowHelp("Warnings.html");
        }
    }
}
