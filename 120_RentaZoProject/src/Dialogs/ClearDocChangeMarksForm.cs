/*
 * Runs the clear-change-marks command over the scope chosen in the embedded scope selection
 * control. When OK is clicked, the clearing runs as a delegate on a background thread. Meanwhile
 * the UI thread polls for completion and pumps messages, which keeps the ProgressForm responsive;
 * the worker reaches that form only through its Safe* methods. The stored project document goes
 * into the ScopeManager options, and the dialog closes itself once the work finishes or fails.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Bridarix.Utils.Delegates;
using Bridarix.Utils;
using ProgressForm = RentaZo.Common.ProgressForm;
using RentaZo.Controls;
using System.Threading;

namespace RentaZo.Project.Dialogs
{
    /// <summary>
    /// Dialog used for the "Clear doc change marks" commands.
    /// </summary>
    public class ClearDocChangeMarksForm : Form
    {
        /// <summary>
        /// May be null when no ready document is selected; it is passed unchanged into
        /// ScopeManagerOptions.
        /// </summary>
        private ProjectDocument projectDoc;

        private IContainer components;

        private ScopeSelectionControl scopeSelectionControl1;

        private Button btnCancel;

        private Button btnOK;

        private GroupBox gbScope;

        private Button btnHelp;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearDocChangeMarksForm"/> class.
        /// </summary>
        /// <param name="projectDoc">The project doc selected, can be null if there's no ready document selected.</param>
        public ClearDocChangeMarksForm(ProjectDocument projectDoc)
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.projectDoc = projectDoc;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignHelper.IsDesigning())
                return;
            // Calculate the size of the usercontrol in the groupbox.
            int width = (gbScope.DisplayRectangle.Width - (scopeSelectionControl1.Left - gbScope.DisplayRectangle.Left));
            // Each size is the display rectangle's extent minus the control's offset into it, so
            // the control reaches the group box's inner right and bottom edges. For example, a
            // display width of 454 starting at x=3 with the control at x=8 gives 454 - 5 = 449.
            int height = (gbScope.DisplayRectangle.Height - (scopeSelectionControl1.Top - gbScope.DisplayRectangle.Top));
            scopeSelectionControl1.Size = new System.Drawing.Size(width, height);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Application.DoEvents below keeps processing input, so the button is disabled to stop
            // a second click from starting the job again.
            this.btnOK.Enabled = false;
            ProgressForm progressForm = new ProgressForm();
            progressForm.Show(this);
            try
            {
                var job = new SimpleDelegate(() =>
                {
                    var managerOptions = new ScopeManagerOptions(null, null, this.projectDoc, null, false, true);
                    using (var scopeManager = new ScopeManager(scopeSelectionControl1.Scope, managerOptions, false))
                    {
                        // The per-document bar is bounded by the segments in scope and the overall
                        // bar by the number of documents.
                        progressForm.SafeSetMaxProgress(scopeManager.NumberOfSegmentsInScope);
                        progressForm.SafeSetMaxProgressForAll(scopeManager.NumberOfDocuments);
                        scopeManager.SuppressUndo(false);
                        foreach (ScopeManager.ScopeItem cell in scopeManager)
                        {
                            cell.TranslationDocument.Accessor.ClearChangeMark(cell.RowIndex);
                            progressForm.SafeStepProgress(false);
                        }
                    }
                });
                IAsyncResult ia = job.BeginInvoke(null, null);
                // Polls every 100 ms. The loop ends only when the job completes, even if the
                // progress form is cancelled in the meantime.
                while (!ia.IsCompleted)
                {
                    Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();
                }
                if (!progressForm.IsCancelled)
                {
                    // EndInvoke rethrows any exception raised inside the job. After a cancel it is
                    // skipped, so such an exception goes unobserved.
                    job.EndInvoke(ia);
                }
            }
            finally
            {
                // Runs on success and on exception alike, closing the progress form and then this
                // dialog.
                progressForm.Close();
                this.Close();
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Clear-change-marks.html");
        }

        private void ClearDocChangeMarksForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.scopeSelectionControl1 = new ScopeSelectionControl();
            this.gbScope = new GroupBox();
            this.btnHelp = new Button();
            this.gbScope.SuspendLayout();
            base.SuspendLayout();
            this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(286, 122);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnOK.Location = new System.Drawing.Point(192, 122);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.scopeSelectionControl1.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.scopeSelectionControl1.FromCursorIsAvailable = true;
            this.scopeSelectionControl1.Location = new System.Drawing.Point(8, 20);
            this.scopeSelectionControl1.Name = "scopeSelectionControl1";
            this.scopeSelectionControl1.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl1.ProjectIsAvailable = true;
            this.scopeSelectionControl1.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl1.SelectionIsAvailable = true;
            this.scopeSelectionControl1.Size = new System.Drawing.Size(448, 84);
            this.scopeSelectionControl1.TabIndex = 0;
            this.scopeSelectionControl1.TwoColumnsMode = true;
            this.gbScope.Controls.Add(this.scopeSelectionControl1);
            this.gbScope.Location = new System.Drawing.Point(8, 8);
            this.gbScope.Name = "gbScope";
            this.gbScope.Size = new System.Drawing.Size(460, 108);
            this.gbScope.TabIndex = 0;
            this.gbScope.TabStop = false;
            this.gbScope.Text = "Scope";
            this.btnHelp.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnHelp.Location = new System.Drawing.Point(380, 122);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new System.Drawing.Size(476, 153);
            base.Controls.Add(this.btnHelp);
            base.Controls.Add(this.gbScope);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.KeyPreview = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ClearDocChangeMarksForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            this.Text = "Clear change marks";
            base.KeyDown += new KeyEventHandler(this.ClearDocChangeMarksForm_KeyDown);
            this.gbScope.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
