/*
 * Dialog that gathers the settings for a segment status change: a scope, whether to touch all rows
 * or only rows with chosen statuses, and the new status. The constructor loads the saved options,
 * or defaults if there is no options file, and pushes them into the controls through
 * updateControls. The Options getter copies the controls back into that same options instance and
 * returns it. The status check boxes are enabled only while the status-filter radio button is
 * selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Translation;

namespace RentaZo.Project
{
	public class ChangeSegmentStatusForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Loaded once in the constructor and reused; every read of Options overwrites its fields
		/// from the current controls.
		/// </summary>
		private RentaZo.Translation.ChangeSegmentStatusOptions options;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox gbScope;
		private RentaZo.Project.ScopeSelectionControl scopeSelectionControl;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.GroupBox gbWhat;
		private System.Windows.Forms.CheckBox cbWhatPreTranslated;
		private System.Windows.Forms.CheckBox cbWhatEdited;
		private System.Windows.Forms.CheckBox cbWhatProofread;
		private System.Windows.Forms.CheckBox cbWhatConfirmed;
		private System.Windows.Forms.RadioButton rbRowsWithStatus;
		private System.Windows.Forms.RadioButton rbAllRows;
		private System.Windows.Forms.GroupBox gbNewStatus;
		private RentaZo.Translation.NewSegmentStatusControl newSegmentStatusControl;
		private System.Windows.Forms.CheckBox cbWhatRev1Conf;
		
		public ChangeSegmentStatusForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent, so the localized texts replace the designer's
			// English captions.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			if (System.IO.File.Exists(ChangeSegmentStatusOptions.OptionsFilePath))
			{
				// Reading an existing but unreadable file is meant to fall back to defaults rather
				// than throw.
				options = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<ChangeSegmentStatusOptions>(ChangeSegmentStatusOptions.OptionsFilePath, true);
			}
			else
			{
				options = ChangeSegmentStatusOptions.CreateDefault();
			}
			// Must follow the load, since it reads options to set the controls.
			updateControls();
		}

		public RentaZo.Project.Scope Scope
		{
			get 
			{
				return scopeSelectionControl.Scope;
			}
			set
			{
				scopeSelectionControl.Scope = value;
			}
		}

		public RentaZo.Translation.ChangeSegmentStatusOptions Options
		{
			get 
			{
				// The check box captioned Reviewer 2 confirmed feeds Proofread, not a field named
				// for reviewer 2.
				options.AllRowsInScope = rbAllRows.Checked;
				options.Confirmed = cbWhatConfirmed.Checked;
				options.Edited = cbWhatEdited.Checked;
				options.Reviewer1Confirmed = cbWhatRev1Conf.Checked;
				options.PreTranslated = cbWhatPreTranslated.Checked;
				options.Proofread = cbWhatProofread.Checked;
				options.NewTranslationState = newSegmentStatusControl.NewStatus;

				return options;
			}
		}
		
		private void updateControls()
		{
			if (options.AllRowsInScope)
			{
				rbAllRows.Checked = true;
			}
			else
			{
				rbRowsWithStatus.Checked = true;
			}
			cbWhatConfirmed.Checked = options.Confirmed;
			cbWhatEdited.Checked = options.Edited;
			cbWhatPreTranslated.Checked = options.PreTranslated;
			cbWhatRev1Conf.Checked = options.Reviewer1Confirmed;
			cbWhatProofread.Checked = options.Proofread;
			newSegmentStatusControl.NewStatus = options.NewTranslationState;
			// Called directly because setting Checked on the radio button that is already checked
			// raises no CheckedChanged event. For example, rbAllRows starts checked, so loading
			// AllRowsInScope = true would otherwise leave the enable state unsynced.
			rbWhat_CheckedChanged(null, null);
		}

		private void rbWhat_CheckedChanged(object sender, System.EventArgs e)
		{
			// The handler ignores sender and e, which is why updateControls can pass null for
			// both.
			cbWhatConfirmed.Enabled = cbWhatEdited.Enabled = cbWhatPreTranslated.Enabled = cbWhatProofread.Enabled = cbWhatRev1Conf.Enabled = rbRowsWithStatus.Checked;
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			HelpHelper.ShowHelp("Change-segment-status.html");
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.gbScope = new System.Windows.Forms.GroupBox();
            this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
            this.btnHelp = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.gbWhat = new System.Windows.Forms.GroupBox();
            this.cbWhatRev1Conf = new System.Windows.Forms.CheckBox();
            this.cbWhatPreTranslated = new System.Windows.Forms.CheckBox();
            this.cbWhatEdited = new System.Windows.Forms.CheckBox();
            this.cbWhatProofread = new System.Windows.Forms.CheckBox();
            this.cbWhatConfirmed = new System.Windows.Forms.CheckBox();
            this.rbRowsWithStatus = new System.Windows.Forms.RadioButton();
            this.rbAllRows = new System.Windows.Forms.RadioButton();
            this.gbNewStatus = new System.Windows.Forms.GroupBox();
            this.newSegmentStatusControl = new RentaZo.Translation.NewSegmentStatusControl();
            this.gbScope.SuspendLayout();
            this.gbWhat.SuspendLayout();
            this.gbNewStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbScope
            // 
            this.gbScope.Controls.Add(this.scopeSelectionControl);
            this.gbScope.Location = new System.Drawing.Point(8, 8);
            this.gbScope.Name = "gbScope";
            this.gbScope.Size = new System.Drawing.Size(460, 108);
            this.gbScope.TabIndex = 0;
            this.gbScope.TabStop = false;
            this.gbScope.Text = "Scope";
            // 
            // scopeSelectionControl
            // 
            this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl.FromCursorIsAvailable = true;
            this.scopeSelectionControl.Location = new System.Drawing.Point(8, 20);
            this.scopeSelectionControl.Name = "scopeSelectionControl";
            this.scopeSelectionControl.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl.ProjectIsAvailable = true;
            this.scopeSelectionControl.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl.SelectionIsAvailable = true;
            this.scopeSelectionControl.Size = new System.Drawing.Size(446, 84);
            this.scopeSelectionControl.TabIndex = 0;
            this.scopeSelectionControl.TwoColumnsMode = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(380, 376);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(288, 376);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(88, 23);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "&Cancel";
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(196, 376);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(88, 23);
            this.bOK.TabIndex = 3;
            this.bOK.Text = "&OK";
            // 
            // gbWhat
            // 
            this.gbWhat.Controls.Add(this.cbWhatRev1Conf);
            this.gbWhat.Controls.Add(this.cbWhatPreTranslated);
            this.gbWhat.Controls.Add(this.cbWhatEdited);
            this.gbWhat.Controls.Add(this.cbWhatProofread);
            this.gbWhat.Controls.Add(this.cbWhatConfirmed);
            this.gbWhat.Controls.Add(this.rbRowsWithStatus);
            this.gbWhat.Controls.Add(this.rbAllRows);
            this.gbWhat.Location = new System.Drawing.Point(8, 124);
            this.gbWhat.Name = "gbWhat";
            this.gbWhat.Size = new System.Drawing.Size(460, 125);
            this.gbWhat.TabIndex = 1;
            this.gbWhat.TabStop = false;
            this.gbWhat.Text = "What to change";
            // 
            // cbWhatRev1Conf
            // 
            this.cbWhatRev1Conf.Location = new System.Drawing.Point(24, 80);
            this.cbWhatRev1Conf.Name = "cbWhatRev1Conf";
            this.cbWhatRev1Conf.Size = new System.Drawing.Size(190, 20);
            this.cbWhatRev1Conf.TabIndex = 3;
            this.cbWhatRev1Conf.Text = "Reviewer 1 confirmed";
            this.cbWhatRev1Conf.UseVisualStyleBackColor = true;
            // 
            // cbWhatPreTranslated
            // 
            this.cbWhatPreTranslated.Location = new System.Drawing.Point(220, 60);
            this.cbWhatPreTranslated.Name = "cbWhatPreTranslated";
            this.cbWhatPreTranslated.Size = new System.Drawing.Size(204, 20);
            this.cbWhatPreTranslated.TabIndex = 5;
            this.cbWhatPreTranslated.Text = "Pre-translated";
            this.cbWhatPreTranslated.UseVisualStyleBackColor = true;
            // 
            // cbWhatEdited
            // 
            this.cbWhatEdited.Location = new System.Drawing.Point(220, 80);
            this.cbWhatEdited.Name = "cbWhatEdited";
            this.cbWhatEdited.Size = new System.Drawing.Size(204, 20);
            this.cbWhatEdited.TabIndex = 6;
            this.cbWhatEdited.Text = "Edited";
            this.cbWhatEdited.UseVisualStyleBackColor = true;
            // 
            // cbWhatProofread
            // 
            this.cbWhatProofread.Location = new System.Drawing.Point(24, 102);
            this.cbWhatProofread.Name = "cbWhatProofread";
            this.cbWhatProofread.Size = new System.Drawing.Size(190, 20);
            this.cbWhatProofread.TabIndex = 4;
            this.cbWhatProofread.Text = "Reviewer 2 confirmed";
            this.cbWhatProofread.UseVisualStyleBackColor = true;
            // 
            // cbWhatConfirmed
            // 
            this.cbWhatConfirmed.Location = new System.Drawing.Point(24, 60);
            this.cbWhatConfirmed.Name = "cbWhatConfirmed";
            this.cbWhatConfirmed.Size = new System.Drawing.Size(190, 20);
            this.cbWhatConfirmed.TabIndex = 2;
            this.cbWhatConfirmed.Text = "Translator confirmed";
            this.cbWhatConfirmed.UseVisualStyleBackColor = true;
            // 
            // rbRowsWithStatus
            // 
            this.rbRowsWithStatus.Location = new System.Drawing.Point(8, 40);
            this.rbRowsWithStatus.Name = "rbRowsWithStatus";
            this.rbRowsWithStatus.Size = new System.Drawing.Size(444, 20);
            this.rbRowsWithStatus.TabIndex = 1;
            this.rbRowsWithStatus.Text = "Onl&y rows with the following status:";
            this.rbRowsWithStatus.UseVisualStyleBackColor = true;
            this.rbRowsWithStatus.CheckedChanged += new System.EventHandler(this.rbWhat_CheckedChanged);
            // 
            // rbAllRows
            // 
            this.rbAllRows.Checked = true;
            this.rbAllRows.Location = new System.Drawing.Point(8, 20);
            this.rbAllRows.Name = "rbAllRows";
            this.rbAllRows.Size = new System.Drawing.Size(444, 20);
            this.rbAllRows.TabIndex = 0;
            this.rbAllRows.TabStop = true;
            this.rbAllRows.Text = "All &rows in scope";
            this.rbAllRows.UseVisualStyleBackColor = true;
            this.rbAllRows.CheckedChanged += new System.EventHandler(this.rbWhat_CheckedChanged);
            // 
            // gbNewStatus
            // 
            this.gbNewStatus.Controls.Add(this.newSegmentStatusControl);
            this.gbNewStatus.Location = new System.Drawing.Point(8, 255);
            this.gbNewStatus.Name = "gbNewStatus";
            this.gbNewStatus.Size = new System.Drawing.Size(460, 112);
            this.gbNewStatus.TabIndex = 2;
            this.gbNewStatus.TabStop = false;
            this.gbNewStatus.Text = "New status";
            // 
            // newSegmentStatusControl
            // 
            this.newSegmentStatusControl.Location = new System.Drawing.Point(7, 18);
            this.newSegmentStatusControl.Name = "newSegmentStatusControl";
            this.newSegmentStatusControl.Size = new System.Drawing.Size(447, 90);
            this.newSegmentStatusControl.TabIndex = 0;
            // 
            // ChangeSegmentStatusForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(474, 405);
            this.Controls.Add(this.gbNewStatus);
            this.Controls.Add(this.gbWhat);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.gbScope);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeSegmentStatusForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Change segment status";
            this.gbScope.ResumeLayout(false);
            this.gbWhat.ResumeLayout(false);
            this.gbNewStatus.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion
    }
}
