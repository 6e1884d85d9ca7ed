/*
 * A modal dialog edits word-count options for a report: tag weights per character and per word,
 * whether spaces count as characters, the word-count mode and an optional comment. Each public
 * constructor fills the controls from one settings object, either the user's statistics
 * preferences or an automated action's report settings. Only that object is remembered, and it
 * decides where edits go. While the dialog is open, leaving a weight box clamps and reformats the
 * value and writes it straight into that object. Closing with OK writes the rest, saving
 * preferences to storage or updating the automated settings in memory.
 */
using System;
using Bridarix.Utils.GUI;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs.Reports
{
	public class CreateNewReportForm : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Set only by the preferences constructor; a non-null value selects the preferences path
		/// in the Leave handler and in OnClosing.
		/// </summary>
		private StatisticsOptions statisticsPref;
		/// <summary>
		/// Set only by the automated-action constructor and used when statisticsPref is null; its
		/// Comment is also written on OK.
		/// </summary>
		private ReportSettingsBase automatedActionSettings;
        /// <summary>
        /// Help page name, set only by the ReportType setter; it stays null if that setter is never
        /// called.
        /// </summary>
        private string helpId;
		#endregion

        #region Designer Code
        private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox txtNote;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox txtTagCharWeight;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTagWordWeight;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton rbTrados;
		private System.Windows.Forms.RadioButton rbRentaZo;
		private System.Windows.Forms.CheckBox cbIncludeSpacesInCharCounts;
		private System.Windows.Forms.Label lblWordCount;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine2;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.Button btnHelp;
        #endregion

        private CreateNewReportForm()
		{
			InitializeComponent();

			ControlLocalizerBase loc = RentaZo.Controls.ControlLocalizer.Instance;

			// Must run after InitializeComponent so that the controls whose texts are replaced
			// already exist.
			loc.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			btnOK.Focus();
		}

		public CreateNewReportForm(StatisticsOptions statisticsPref) : this()
		{
			this.statisticsPref = statisticsPref;
			// Starts the note empty, because preferences carry no comment.
			updateControls(statisticsPref.TagCharWeight, statisticsPref.TagWordWeight, statisticsPref.IncludeWhitespaceCharCounts, statisticsPref.WordCountMode, string.Empty);
        }
        public CreateNewReportForm(ReportSettingsBase automatedActionSettings) : this()
        {
            // This caption can still be replaced if the caller sets ReportType afterwards.
            Text = RentaZoResourceManager.Instance.GetString("CreateNewReportForm.AutomatedActions.Title");
            this.automatedActionSettings = automatedActionSettings;
            updateControls(automatedActionSettings.TagCharWeight, automatedActionSettings.TagWordWeight, automatedActionSettings.IncludeSpacesInCharCounts, automatedActionSettings.WordCountMode, automatedActionSettings.Comment);
        }

		/// <summary>
		/// Only mode 2 selects rbTrados; any other value selects rbRentaZo. Weights are shown in
		/// the same two-decimal form that the Leave handler produces, such as 0.5 shown as "0.50".
		/// </summary>
		private void updateControls(double tagCharWeight, double tagWordWeight, bool includeSpacesInCharCount, short wordCountMode, string note)
		{
			txtTagCharWeight.Text = tagCharWeight.ToString("F2");
			txtTagWordWeight.Text = tagWordWeight.ToString("F2");
			cbIncludeSpacesInCharCounts.Checked = includeSpacesInCharCount;
			if ( wordCountMode == 2 ) 
			{
				rbTrados.Checked = true;
			}
			else 
			{
				rbRentaZo.Checked = true;
			}
			txtNote.Text = note;
		}

        /// <summary>
        /// Read live from the box; in the preferences mode nothing here stores the note, so callers
        /// must take it from this property.
        /// </summary>
        public string Note => txtNote.Text;

        /// <summary>
        /// A new object is built and the text boxes are parsed on every read. rbRentaZo maps to
        /// mode 1 and anything else to mode 2, matching OnClosing.
        /// </summary>
        public ReportSettings ReportSettings =>
             new ReportSettings(double.Parse(txtTagCharWeight.Text), double.Parse(txtTagWordWeight.Text), cbIncludeSpacesInCharCounts.Checked, rbRentaZo.Checked ? (short)1 : (short)2, true, (short)0, (short)0, false, false);

        /// <summary>
        /// On OK txtTagWeight_Leave is run on both weight boxes so the tag weights reach the stored
        /// object, then the word-count mode and space setting are copied here before saving. The
        /// automated branch instead copies every field, including the comment, from the controls.
        /// Cancel changes nothing here.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
			if ( DialogResult == DialogResult.OK )
            {
                // Makes text typed into a box that never raised Leave, for example when Enter
                // fires the accept button, still get clamped and stored, and leaves both boxes
                // holding text that double.Parse can read below.
                txtTagWeight_Leave(txtTagCharWeight, EventArgs.Empty);
                txtTagWeight_Leave(txtTagWordWeight, EventArgs.Empty);
                if (statisticsPref != null)
                {
                    // If neither button is checked, the stored mode is left unchanged.
                    if (rbRentaZo.Checked)
                    {
                        statisticsPref.WordCountMode = 1;
                    }
                    else if (rbTrados.Checked)
                    {
                        statisticsPref.WordCountMode = 2;
                    }
                    statisticsPref.IncludeWhitespaceCharCounts = cbIncludeSpacesInCharCounts.Checked;
                    StatisticsPreferences.Save(statisticsPref);
                }
                else
                {
                    // After the Leave calls above, each box holds either the clamped value or the
                    // restored stored value in "F2" form, so these parses succeed.
                    automatedActionSettings.TagCharWeight = double.Parse(txtTagCharWeight.Text);
                    automatedActionSettings.TagWordWeight = double.Parse(txtTagWordWeight.Text);
                    automatedActionSettings.IncludeSpacesInCharCounts = cbIncludeSpacesInCharCounts.Checked;
                    automatedActionSettings.WordCountMode = rbRentaZo.Checked ? (short)1 : (short)2;
                    automatedActionSettings.Comment = txtNote.Text;
                }
            }
        }

		/// <summary>
		/// Clamps a typed weight to 0.00–9.99 and writes it to the active settings object; for
		/// example "12.345" becomes 9.99 shown as "9.99", and "-1" becomes "0.00". Text that does
		/// not parse is replaced by the stored weight, so the box never keeps invalid input.
		/// </summary>
		private void txtTagWeight_Leave(object sender, System.EventArgs e)
		{
			double weight = 0;
			TextBox sourceTextbox = sender as TextBox;
			if ( sender == null )
				return;

			// Parsing uses the current culture, the same culture used by "F2" formatting and
			// double.Parse elsewhere in this form.
			if ( double.TryParse(sourceTextbox.Text, out weight) )
			{
				if ( weight < 0.0 )
					weight = 0.0;
				else if ( weight > 9.99 )
					weight = 9.99;
				sourceTextbox.Text = weight.ToString("F2");

				if (statisticsPref != null)
                {
                    // Compares references to the two designer boxes, because one handler serves
                    // both.
                    if (sourceTextbox == txtTagCharWeight)
                        statisticsPref.TagCharWeight = weight;
                    else if (sourceTextbox == txtTagWordWeight)
                        statisticsPref.TagWordWeight = weight;
                }
                else
                {
                    if (sourceTextbox == txtTagCharWeight)
                        automatedActionSettings.TagCharWeight = weight;
                    else if (sourceTextbox == txtTagWordWeight)
                        automatedActionSettings.TagWordWeight = weight;
                }
			}
            else
            {
                // Reverts rather than clears, so the box again shows the last accepted value.
                if (statisticsPref != null)
                {
                    if (sourceTextbox == txtTagCharWeight)
                        sourceTextbox.Text = statisticsPref.TagCharWeight.ToString("F2");
                    else if (sourceTextbox == txtTagWordWeight)
                        sourceTextbox.Text = statisticsPref.TagWordWeight.ToString("F2");
                }
                else
                {
                    if (sourceTextbox == txtTagCharWeight)
                        sourceTextbox.Text = automatedActionSettings.TagCharWeight.ToString("F2");
                    else if (sourceTextbox == txtTagWordWeight)
                        sourceTextbox.Text = automatedActionSettings.TagWordWeight.ToString("F2");
                }
            }
		}

        /// <summary>
        /// Write-only; it picks the caption and the help page together. Other enum values leave
        /// both unchanged.
        /// </summary>
        public ReportTypes ReportType
        {
            set
            {
                switch (value)
                {
                    case ReportTypes.Progress:
                        this.Text = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.CreateReportForm.Caption.Progress");
                        helpId = "Create-progress-report.html";
                        break;

                    case ReportTypes.EditingTime:
                        this.Text = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.CreateReportForm.Caption.EditingTime");
                        helpId = "Create-editing-time-report.html";
                        break;
                }
            }
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            showHelp();
        }

        /// <summary>
        /// F1 and the Help button both go through showHelp, so both open the page chosen by
        /// ReportType.
        /// </summary>
        private void CreateNewReportForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            showHelp();
        }

        private void showHelp()
        {
            HelpHelper.ShowHelp(helpId);
        }

        #region Designer Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the child controls are disposed by the
			// base Form.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			btnCancel = new System.Windows.Forms.Button();
			btnOK = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			txtNote = new System.Windows.Forms.TextBox();
			label4 = new System.Windows.Forms.Label();
			groupBox2 = new System.Windows.Forms.GroupBox();
			horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			rbTrados = new System.Windows.Forms.RadioButton();
			lblWordCount = new System.Windows.Forms.Label();
			rbRentaZo = new System.Windows.Forms.RadioButton();
			cbIncludeSpacesInCharCounts = new System.Windows.Forms.CheckBox();
			txtTagCharWeight = new System.Windows.Forms.TextBox();
			label3 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			txtTagWordWeight = new System.Windows.Forms.TextBox();
			label2 = new System.Windows.Forms.Label();
			btnHelp = new System.Windows.Forms.Button();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			SuspendLayout();
			// 
			// btnCancel
			// 
			btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(244, 224);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(88, 23);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(150, 224);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(88, 23);
			btnOK.TabIndex = 2;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(txtNote);
			groupBox1.Controls.Add(label4);
			groupBox1.Location = new System.Drawing.Point(8, 144);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(416, 76);
			groupBox1.TabIndex = 1;
			groupBox1.TabStop = false;
			groupBox1.Text = "Comment for report";
			// 
			// txtNote
			// 
			txtNote.Location = new System.Drawing.Point(8, 40);
			txtNote.Multiline = true;
			txtNote.Name = "txtNote";
			txtNote.Size = new System.Drawing.Size(400, 28);
			txtNote.TabIndex = 1;
			// 
			// label4
			// 
			label4.Location = new System.Drawing.Point(8, 22);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(400, 18);
			label4.TabIndex = 0;
			label4.Text = "Optional co&mment for report:";
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(horizontalLine1);
			groupBox2.Controls.Add(horizontalLine2);
			groupBox2.Controls.Add(rbTrados);
			groupBox2.Controls.Add(lblWordCount);
			groupBox2.Controls.Add(rbRentaZo);
			groupBox2.Controls.Add(cbIncludeSpacesInCharCounts);
			groupBox2.Controls.Add(txtTagCharWeight);
			groupBox2.Controls.Add(label3);
			groupBox2.Controls.Add(label1);
			groupBox2.Controls.Add(txtTagWordWeight);
			groupBox2.Controls.Add(label2);
			groupBox2.Location = new System.Drawing.Point(8, 8);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(416, 132);
			groupBox2.TabIndex = 0;
			groupBox2.TabStop = false;
			groupBox2.Text = "Report options";
			// 
			// horizontalLine1
			// 
			horizontalLine1.Location = new System.Drawing.Point(8, 44);
			horizontalLine1.Name = "horizontalLine1";
			horizontalLine1.Size = new System.Drawing.Size(400, 4);
			horizontalLine1.TabIndex = 9;
			horizontalLine1.TabStop = false;
			// 
			// horizontalLine2
			// 
			horizontalLine2.Location = new System.Drawing.Point(8, 100);
			horizontalLine2.Name = "horizontalLine2";
			horizontalLine2.Size = new System.Drawing.Size(400, 4);
			horizontalLine2.TabIndex = 8;
			horizontalLine2.TabStop = false;
			// 
			// rbTrados
			// 
			rbTrados.Location = new System.Drawing.Point(216, 72);
			rbTrados.Name = "rbTrados";
			rbTrados.Size = new System.Drawing.Size(196, 24);
			rbTrados.TabIndex = 1;
			rbTrados.Text = "TRADOS 2007-li&ke";
			// 
			// lblWordCount
			// 
			lblWordCount.Location = new System.Drawing.Point(8, 52);
			lblWordCount.Name = "lblWordCount";
			lblWordCount.Size = new System.Drawing.Size(404, 20);
			lblWordCount.TabIndex = 6;
			lblWordCount.Text = "Word counts";
			lblWordCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rbRentaZo
			// 
			rbRentaZo.Checked = true;
			rbRentaZo.Location = new System.Drawing.Point(12, 72);
			rbRentaZo.Name = "rbRentaZo";
			rbRentaZo.Size = new System.Drawing.Size(200, 24);
			rbRentaZo.TabIndex = 0;
			rbRentaZo.TabStop = true;
			rbRentaZo.Text = "memo&Q";
			// 
			// cbIncludeSpacesInCharCounts
			// 
			cbIncludeSpacesInCharCounts.Location = new System.Drawing.Point(8, 20);
			cbIncludeSpacesInCharCounts.Name = "cbIncludeSpacesInCharCounts";
			cbIncludeSpacesInCharCounts.Size = new System.Drawing.Size(404, 20);
			cbIncludeSpacesInCharCounts.TabIndex = 5;
			cbIncludeSpacesInCharCounts.Text = "Include spaces in character counts";
			cbIncludeSpacesInCharCounts.UseVisualStyleBackColor = true;
			// 
			// txtTagCharWeight
			// 
			txtTagCharWeight.Location = new System.Drawing.Point(268, 108);
			txtTagCharWeight.Name = "txtTagCharWeight";
			txtTagCharWeight.Size = new System.Drawing.Size(36, 20);
			txtTagCharWeight.TabIndex = 3;
			txtTagCharWeight.Text = "0.00";
			txtTagCharWeight.Leave += new System.EventHandler(txtTagWeight_Leave);
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(304, 108);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(108, 20);
			label3.TabIndex = 4;
			label3.Text = "character(s)";
			label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			label1.Location = new System.Drawing.Point(8, 108);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(128, 20);
			label1.TabIndex = 0;
			label1.Text = "Tag &weight";
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtTagWordWeight
			// 
			txtTagWordWeight.Location = new System.Drawing.Point(136, 108);
			txtTagWordWeight.Name = "txtTagWordWeight";
			txtTagWordWeight.Size = new System.Drawing.Size(36, 20);
			txtTagWordWeight.TabIndex = 1;
			txtTagWordWeight.Text = "0.00";
			txtTagWordWeight.Leave += new System.EventHandler(txtTagWeight_Leave);
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(176, 108);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(88, 20);
			label2.TabIndex = 2;
			label2.Text = "word(s)";
			label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnHelp
			// 
			btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			btnHelp.Location = new System.Drawing.Point(338, 224);
			btnHelp.Name = "btnHelp";
			btnHelp.Size = new System.Drawing.Size(88, 23);
			btnHelp.TabIndex = 4;
			btnHelp.Text = "&Help";
			btnHelp.UseVisualStyleBackColor = true;
			btnHelp.Click += new System.EventHandler(btnHelp_Click);
			// 
			// CreateNewReportForm
			// 
			AcceptButton = btnOK;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(432, 256);
			Controls.Add(btnHelp);
			Controls.Add(groupBox2);
			Controls.Add(groupBox1);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "CreateNewReportForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Create report";
			HelpRequested += new System.Windows.Forms.HelpEventHandler(CreateNewReportForm_HelpRequested);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			ResumeLayout(false);
		}
        #endregion
        #endregion
    }
}
