/*
 * A dialog that hosts one MergeTMEntryControl for previewing or merging a group of TM entries. The
 * constructor localizes the texts, hands Enter/Esc to the control's buttons and subscribes to the
 * control's close and height-change events. Init refreshes the project's remote TM registrations
 * before passing the entry group to the control. While the form is open it keeps the control
 * filling the client area inside a font-scaled margin, and it moves its minimum height whenever
 * the control reports a height change.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

using RentaZo.TranslationMemory.Common;

#endregion

namespace RentaZo.TranslationMemory.GUI
{
	public class MergeTMEntryForm : CommandForm
	{
		#region Variables

		#region Designer variables

		private System.ComponentModel.IContainer components;
        private MergeTMEntryControl mergeTMEntryControl1;

		#endregion
        #endregion
        #region Properties

        /// <summary>
        /// the not committed entries or the master of the entries
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<EditedTMEntry> FinalMergeEntries { get; private set; }

        #endregion
        #region Controls events

        #endregion

        #region Constructors

        public MergeTMEntryForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the child control already exists when its
            // texts are set.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // Enter and Esc trigger the control's own buttons, so the control's accept and cancel
            // logic runs, not a separate form-level handler.
            this.AcceptButton = mergeTMEntryControl1.AcceptButton;
            this.CancelButton = mergeTMEntryControl1.CancelButton;

            mergeTMEntryControl1.FormClose += new EventHandler(mergeTMEntryControl1_FormClose);
            mergeTMEntryControl1.ChangeHeight += new MergeTMEntryControl.ChangeHeightHandler(mergeTMEntryControl1_ChangeHeight);
        }
        #endregion
        #region public methods

        /// <summary>
        /// Returns whatever the control's Init returns.
        /// </summary>
        public bool Init(List<EditedTMEntry> entryGroup, TMProjectInfo projectInfo, MergeTMEntryControl.CommitDelegate changeCommitedDelegate, string currentUser)
        {
            // the remote TM Information could be modified while the project is opened...
            ProjectTMManager.Instance.UpdateRemoteRegistrations(new[] { projectInfo.Guid }, false, true);

            return mergeTMEntryControl1.Init(entryGroup, projectInfo, changeCommitedDelegate, currentUser);
        }

        #endregion

        #region Form Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The size at load already includes autoscaling, so the user can't shrink the form
            // below its initial layout.
            this.MinimumSize = this.Size;

            arrangeControls();
        }

        private void arrangeControls()
        {
            // Guards against calls that arrive before InitializeComponent has created the control.
            if (mergeTMEntryControl1 != null)
            {
                // Scales a 4-pixel margin from the design font height of 13; for example, a height
                // of 26 gives 8.0, so the margin is 8.
                float dist = 4.0f * (this.CurrentAutoScaleDimensions.Height / 13.0f);
                int i_dist = (int)dist;

                mergeTMEntryControl1.Location = new Point(i_dist, i_dist);
                // Fills the display rectangle, leaving the margin on every side.
                mergeTMEntryControl1.Size = new Size(DisplayRectangle.Width - 2 * i_dist, DisplayRectangle.Height - 2 * i_dist);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            //resize subcontrols
            arrangeControls();
        }

        /// <summary>
        /// Takes the control's height change in pixels. A positive diff only raises the minimum
        /// height, and WinForms enlarges the form if it is now smaller. A negative diff of -40
        /// lowers the minimum by 40 and also shrinks the form by 40.
        /// </summary>
        private void mergeTMEntryControl1_ChangeHeight(int diff)
        {
            //modify minimum size according to height changes
            this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height + diff);
            if (diff < 0)
            {
                this.Height += diff;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// Closes the form when the control asks to.
        /// </summary>
        private void mergeTMEntryControl1_FormClose(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        #endregion

        #region Private methods


        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer code

        private void InitializeComponent()
        {
            this.mergeTMEntryControl1 = new MergeTMEntryControl();
            this.SuspendLayout();
            // 
            // mergeTMEntryControl1
            // 
            this.mergeTMEntryControl1.BackColor = System.Drawing.SystemColors.Control;
            this.mergeTMEntryControl1.DisplayMode = MergeTMEntryControl.DisplayModes.Simple;
            this.mergeTMEntryControl1.Location = new System.Drawing.Point(12, 4);
            this.mergeTMEntryControl1.Name = "mergeTMEntryControl1";
            this.mergeTMEntryControl1.OverwriteMode = false;
            this.mergeTMEntryControl1.Size = new System.Drawing.Size(578, 198);
            this.mergeTMEntryControl1.TabIndex = 0;
            // 
            // MergeTMEntryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 205);
            this.Controls.Add(this.mergeTMEntryControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MinimumSize = new System.Drawing.Size(588, 163);
            this.Name = "MergeTMEntryForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Preview or merge TM entry";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
