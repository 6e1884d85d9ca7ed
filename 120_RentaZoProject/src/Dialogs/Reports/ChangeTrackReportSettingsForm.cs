/*
 * Dialog in which the user picks which two versions a change-tracked export compares and how the
 * output is split into files. The constructor ticks the radio buttons that match the passed
 * settings object. Each radio button's CheckedChanged handler then writes the whole current
 * selection back into that same object, so the caller's settings change while the dialog is open,
 * even if the user later cancels. OK and Cancel only set DialogResult and close the form.
 */
using System;
using Bridarix.Utils.GUI;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs.Reports
{
	public class ChangeTrackReportSettingsForm : Form
	{
		/// <summary>
		/// This is the caller's object and is edited directly; the dialog keeps no copy to restore
		/// on Cancel.
		/// </summary>
		private readonly ChangeTrackReportSettings settings;

		private IContainer components;

		private RadioButton rbRev1Trans;

		private RadioButton rbRev2Trans;

		private RadioButton rbRev1Rev2;

		private RadioButton rbSeparateFilesPerReviewer;

		private RadioButton rbSeparateFilespertranslator;

		private RadioButton rbOneFilePerLanguage;

		private RadioButton rbOneFileForAll;

		private GroupBox gbComparedVersions;

		private GroupBox gbGrouping;

		private Label lblShowChanges;

		private Label lblNote;

		private Label lblChoose;

		private Button btnOK;

		private Button btnCancel;

		private Button btnHelp;

		public ChangeTrackReportSettingsForm(ChangeTrackReportSettings settings)
		{
			// The controls must exist before they are localized or checked below.
			InitializeComponent();
			((ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(Assembly.GetExecutingAssembly(), this);
			// Must be assigned before the switches below: checking a button raises
			// radioButton_CheckChanged, which writes to settings and would throw on null.
			this.settings = settings;
			// A value with no matching case leaves every button unchecked and the setting
			// unchanged until the user picks one.
			switch (settings.ComparedVersions)
			{
			case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
				rbRev1Trans.Checked = true;
				break;
			case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
				rbRev2Trans.Checked = true;
				break;
			case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
				rbRev1Rev2.Checked = true;
				break;
			}
			// The returns end the constructor; nothing follows, so they act like breaks.
			switch (settings.ReportGrouping)
			{
			case ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver:
				rbSeparateFilesPerReviewer.Checked = true;
				return;
			case ChangeTrackedReportDocumentGrouping.SeparateFilesPerTranslator:
				rbSeparateFilespertranslator.Checked = true;
				return;
			case ChangeTrackedReportDocumentGrouping.OneFilePerLanguage:
				rbOneFilePerLanguage.Checked = true;
				return;
			case ChangeTrackedReportDocumentGrouping.OneFileForAll:
				rbOneFileForAll.Checked = true;
				return;
			}
		}

		/// <summary>
		/// Reads the state of every button rather than the sender. The event fires for both the
		/// button losing the check and the one gaining it, and either call leaves settings matching
		/// what is shown. With no button checked in a group, that group's setting is left as it
		/// was.
		/// </summary>
		private void radioButton_CheckChanged(object sender, EventArgs e)
		{
			if (rbRev1Trans.Checked)
			{
				settings.ComparedVersions = ChangeTrackedReportComparedVersions.Reviewer1VsTranslator;
			}
			else if (rbRev2Trans.Checked)
			{
				settings.ComparedVersions = ChangeTrackedReportComparedVersions.Reviewer2VsTranslator;
			}
			else if (rbRev1Rev2.Checked)
			{
				settings.ComparedVersions = ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1;
			}
			if (rbSeparateFilesPerReviewer.Checked)
			{
				settings.ReportGrouping = ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver;
			}
			else if (rbSeparateFilespertranslator.Checked)
			{
				settings.ReportGrouping = ChangeTrackedReportDocumentGrouping.SeparateFilesPerTranslator;
			}
			else if (rbOneFilePerLanguage.Checked)
			{
				settings.ReportGrouping = ChangeTrackedReportDocumentGrouping.OneFilePerLanguage;
			}
			else if (rbOneFileForAll.Checked)
			{
				settings.ReportGrouping = ChangeTrackedReportDocumentGrouping.OneFileForAll;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The choices are already stored in settings, so OK only reports the result to the
			// ShowDialog caller.
			base.DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			Close();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("export-change-tracked-document.html");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// All seven radio buttons share one handler. The two group boxes keep them in separate
		/// exclusive sets, so one compared-versions choice and one grouping choice can be checked
		/// at the same time.
		/// </summary>
		private void InitializeComponent()
		{
			rbRev1Trans = new System.Windows.Forms.RadioButton();
			rbRev2Trans = new System.Windows.Forms.RadioButton();
			rbRev1Rev2 = new System.Windows.Forms.RadioButton();
			rbSeparateFilesPerReviewer = new System.Windows.Forms.RadioButton();
			rbSeparateFilespertranslator = new System.Windows.Forms.RadioButton();
			rbOneFilePerLanguage = new System.Windows.Forms.RadioButton();
			rbOneFileForAll = new System.Windows.Forms.RadioButton();
			gbComparedVersions = new System.Windows.Forms.GroupBox();
			lblShowChanges = new System.Windows.Forms.Label();
			gbGrouping = new System.Windows.Forms.GroupBox();
			lblNote = new System.Windows.Forms.Label();
			lblChoose = new System.Windows.Forms.Label();
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			btnHelp = new System.Windows.Forms.Button();
			gbComparedVersions.SuspendLayout();
			gbGrouping.SuspendLayout();
			SuspendLayout();
			rbRev1Trans.AutoSize = true;
			rbRev1Trans.Location = new System.Drawing.Point(24, 53);
			rbRev1Trans.Name = "rbRev1Trans";
			rbRev1Trans.Size = new System.Drawing.Size(142, 17);
			rbRev1Trans.TabIndex = 0;
			rbRev1Trans.TabStop = true;
			rbRev1Trans.Text = "Reviewer 1 vs. translator";
			rbRev1Trans.UseVisualStyleBackColor = true;
			rbRev1Trans.CheckedChanged += new System.EventHandler(radioButton_CheckChanged);
			rbRev2Trans.AutoSize = true;
			rbRev2Trans.Location = new System.Drawing.Point(24, 76);
			rbRev2Trans.Name = "rbRev2Trans";
			rbRev2Trans.Size = new System.Drawing.Size(142, 17);
			rbRev2Trans.TabIndex = 1;
			rbRev2Trans.TabStop = true;
			rbRev2Trans.Text = "Reviewer 2 vs. translator";
			rbRev2Trans.UseVisualStyleBackColor = true;
			rbRev2Trans.CheckedChanged += new System.EventHandler(radioButton_CheckChanged);
			rbRev1Rev2.AutoSize = true;
			rbRev1Rev2.Location = new System.Drawing.Point(24, 99);
			rbRev1Rev2.Name = "rbRev1Rev2";
			rbRev1Rev2.Size = new System.Drawing.Size(148, 17);
			rbRev1Rev2.TabIndex = 2;
			rbRev1Rev2.TabStop = true;
			rbRev1Rev2.Text = "Reviewer 2 vs. reviewer 1";
			rbRev1Rev2.UseVisualStyleBackColor = true;
			rbRev1Rev2.CheckedChanged += new System.EventHandler(radioButton_CheckChanged);
			rbSeparateFilesPerReviewer.AutoSize = true;
			rbSeparateFilesPerReviewer.Location = new System.Drawing.Point(24, 51);
			rbSeparateFilesPerReviewer.Name = "rbSeparateFilesPerReviewer";
			rbSeparateFilesPerReviewer.Size = new System.Drawing.Size(150, 17);
			rbSeparateFilesPerReviewer.TabIndex = 3;
			rbSeparateFilesPerReviewer.TabStop = true;
			rbSeparateFilesPerReviewer.Text = "Separate files per reviewer";
			rbSeparateFilesPerReviewer.UseVisualStyleBackColor = true;
			rbSeparateFilesPerReviewer.CheckedChanged += new System.EventHandler(radioButton_CheckChanged);
			rbSeparateFilespertranslator.AutoSize = true;
			rbSeparateFilespertranslator.Location = new System.Drawing.Point(24, 74);
			rbSeparateFilespertranslator.Name = "rbSeparateFilespertranslator";
			rbSeparateFilespertranslator.Size = new System.Drawing.Size(153, 17);
			rbSeparateFilespertranslator.TabIndex = 4;
			rbSeparateFilespertranslator.TabStop = true;
			rbSeparateFilespertranslator.Text = "Separate files per translator";
			rbSeparateFilespertranslator.UseVisualStyleBackColor = true;
			rbSeparateFilespertranslator.CheckedChanged += new System.EventHandler(radioButton_CheckChanged);
			rbOneFilePerLanguage.AutoSize = true;
			rbOneFilePerLanguage.Location = new System.Drawing.Point(24, 97);
			rbOneFilePerLanguage.Name = "rbOneFilePerLanguage";
			rbOneFilePerLanguage.Size = new System.Drawing.Size(126, 17);
			rbOneFilePerLanguage.TabIndex = 5;
			rbOneFilePerLanguage.TabStop = true;
			rbOneFilePerLanguage.Text = "One file per language";
			rbOneFilePerLanguage.UseVisualStyleBackColor = true;
			rbOneFilePerLanguage.CheckedChanged += new System.EventHandler(radioButton_CheckChanged);
			rbOneFileForAll.AutoSize = true;
			rbOneFileForAll.Location = new System.Drawing.Point(24, 120);
			rbOneFileForAll.Name = "rbOneFileForAll";
			rbOneFileForAll.Size = new System.Drawing.Size(89, 17);
			rbOneFileForAll.TabIndex = 6;
			rbOneFileForAll.TabStop = true;
			rbOneFileForAll.Text = "One file for all";
			rbOneFileForAll.UseVisualStyleBackColor = true;
			rbOneFileForAll.CheckedChanged += new System.EventHandler(radioButton_CheckChanged);
			gbComparedVersions.Controls.Add(lblShowChanges);
			gbComparedVersions.Controls.Add(rbRev1Trans);
			gbComparedVersions.Controls.Add(rbRev2Trans);
			gbComparedVersions.Controls.Add(rbRev1Rev2);
			gbComparedVersions.Location = new System.Drawing.Point(10, 12);
			gbComparedVersions.Name = "gbComparedVersions";
			gbComparedVersions.Size = new System.Drawing.Size(335, 133);
			gbComparedVersions.TabIndex = 0;
			gbComparedVersions.TabStop = false;
			gbComparedVersions.Text = "Select versions to compare";
			lblShowChanges.AutoSize = true;
			lblShowChanges.Location = new System.Drawing.Point(7, 26);
			lblShowChanges.Name = "lblShowChanges";
			lblShowChanges.Size = new System.Drawing.Size(242, 13);
			lblShowChanges.TabIndex = 3;
			lblShowChanges.Text = "Show changes between the versions delivered by";
			gbGrouping.Controls.Add(lblNote);
			gbGrouping.Controls.Add(lblChoose);
			gbGrouping.Controls.Add(rbOneFileForAll);
			gbGrouping.Controls.Add(rbOneFilePerLanguage);
			gbGrouping.Controls.Add(rbSeparateFilesPerReviewer);
			gbGrouping.Controls.Add(rbSeparateFilespertranslator);
			gbGrouping.Location = new System.Drawing.Point(10, 151);
			gbGrouping.Name = "gbGrouping";
			gbGrouping.Size = new System.Drawing.Size(335, 235);
			gbGrouping.TabIndex = 1;
			gbGrouping.TabStop = false;
			gbGrouping.Text = "Grouping";
			lblNote.Location = new System.Drawing.Point(3, 158);
			lblNote.Name = "lblNote";
			lblNote.Size = new System.Drawing.Size(329, 78);
			lblNote.TabIndex = 8;
			lblNote.Text = "Note: Use separate files per reviewer if you are interested in the reviewer's work, and separate files per translator if you want to give feedback to the translator.";
			lblChoose.AutoSize = true;
			lblChoose.Location = new System.Drawing.Point(7, 26);
			lblChoose.Name = "lblChoose";
			lblChoose.Size = new System.Drawing.Size(169, 13);
			lblChoose.TabIndex = 7;
			lblChoose.Text = "Choose how to organize the report";
			btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnOK.Location = new System.Drawing.Point(105, 401);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 2;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new System.EventHandler(btnOK_Click);
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(186, 401);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new System.EventHandler(btnCancel_Click);
			btnHelp.Location = new System.Drawing.Point(267, 401);
			btnHelp.Name = "btnHelp";
			btnHelp.Size = new System.Drawing.Size(75, 23);
			btnHelp.TabIndex = 4;
			btnHelp.Text = "Help";
			btnHelp.UseVisualStyleBackColor = true;
			btnHelp.Click += new System.EventHandler(btnHelp_Click);
			AcceptButton = btnOK;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btnCancel;
			base.ClientSize = new System.Drawing.Size(354, 436);
			base.Controls.Add(btnHelp);
			base.Controls.Add(btnCancel);
			base.Controls.Add(btnOK);
			base.Controls.Add(gbGrouping);
			base.Controls.Add(gbComparedVersions);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ChangeTrackReportSettingsForm";
			base.ShowIcon = false;
			Text = "Export change-tracked document - Settings";
			gbComparedVersions.ResumeLayout(false);
			gbComparedVersions.PerformLayout();
			gbGrouping.ResumeLayout(false);
			gbGrouping.PerformLayout();
			ResumeLayout(false);
		}
	}
}
