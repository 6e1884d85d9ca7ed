/*
 * A modal dialog that asks for a name for a new view and for one of four ways to build it: glue
 * documents together, extract repetitions, filter rows by status, or take a row range. The
 * constructor fills the status list and stores the caller's options, the single-document flag, the
 * document length and the project document. It also bounds the row range controls by the document
 * length. Event handlers keep dependent controls enabled or disabled, and they enable OK only for
 * a non-empty name that is not already used. After the dialog closes, the caller reads ViewName
 * and FilteringSettings, which writes the chosen mode into the stored options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using System.ComponentModel;

namespace RentaZo.Project
{
	/// <summary>
	/// Summary description for FilterViewFormSimple.
	/// </summary>
	public class FilterViewFormSimple : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAdvanced;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbViewName;
		private System.Windows.Forms.RadioButton rbGlue;
		private System.Windows.Forms.RadioButton rbRepetitions;
		private System.Windows.Forms.CheckBox cbOnlyOneRep;
		private System.Windows.Forms.RadioButton rbSplitDoc;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown numSegmentRangeEnd;
		private System.Windows.Forms.NumericUpDown numSegmentRangeStart;
		private System.Windows.Forms.Label label4;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.RadioButton rbFilter;
        private System.Windows.Forms.ComboBox cmbRowFilter;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnHelp;
		private System.ComponentModel.IContainer components = null;

		public FilterViewFormSimple(ViewCreateFilterOptions filterOptions, bool onlyOneDoc, int documentLength, ProjectDocument projectDoc)
		{
			InitializeComponent();
			// Returns early when the form is being designed, so localization and the setup below
			// run only at run time.
			if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// FilteringSettings maps SelectedIndex 0 to 7 to filters by position, so any
			// reordering or insertion here must be matched there.
			cmbRowFilter.Items.AddRange(new object[] {RentaZoResourceManager.Instance.GetString("FilterViewFormSimple.RowFilter.ChooseOne"),
						   RentaZoResourceManager.Instance.GetString("FilterViewFormSimple.RowFilter.Confirmed"),
						   RentaZoResourceManager.Instance.GetString("FilterViewFormSimple.RowFilter.NotConfirmed"),
						   RentaZoResourceManager.Instance.GetString("FilterViewFormSimple.RowFilter.Pretranslated"),
						   RentaZoResourceManager.Instance.GetString("FilterViewFormSimple.RowFilter.NotStarted"),
						   RentaZoResourceManager.Instance.GetString("FilterViewFormSimple.RowFilter.Locked"),
						   RentaZoResourceManager.Instance.GetString("FilterViewFormSimple.RowFilter.NotLocked"),
						   RentaZoResourceManager.Instance.GetString("FilterViewFormSimple.RowFilter.NotRepetition")});

			this.filterOptions = filterOptions;
			this.onlyOneDoc = onlyOneDoc;
			this.documentLength = documentLength;
            this.projectDoc = projectDoc;

			// Index 0 is the entry that means no status filter. The SelectedIndexChanged handler
			// is attached only in OnLoad, so this assignment does not check rbFilter.
			cmbRowFilter.SelectedIndex = 0;
			// Splitting is offered only when a single document is involved.
			rbSplitDoc.Enabled = onlyOneDoc;
			// The range is 1-based for the user, so a 50-row document allows rows 1 to 50.
			// FilteringSettings converts it to 0-based.
			numSegmentRangeStart.Minimum = 1;
			numSegmentRangeStart.Maximum = documentLength;
			numSegmentRangeEnd.Maximum = documentLength;
		}

		protected override  void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Attaching the handler here instead of in the designer keeps the constructor's
			// SelectedIndex = 0 from selecting the filter mode.
			cmbRowFilter.SelectedIndexChanged += new EventHandler(cmbRowFilter_SelectedIndexChanged);
		}

		protected override  void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// Focuses the name box only on the first activation, so switching back to the dialog
			// later does not move focus.
			if (!alreadyActivated)
				tbViewName.Focus();
			alreadyActivated = true;
		}
		
		private void lnkAdvanced_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Retry gives a result distinct from OK and Cancel, so the caller can tell that the
			// advanced link closed the dialog.
			this.DialogResult = DialogResult.Retry;
			Close();
		}

		private void rbRepetitions_CheckedChanged(object sender, System.EventArgs e)
		{
			cbOnlyOneRep.Enabled = rbRepetitions.Checked;
		}

		private void cmbRowFilter_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Picking a status selects the filter mode, so the choice in the list takes effect.
			rbFilter.Checked = true;
		}

		private void rbSplitDoc_CheckedChanged(object sender, System.EventArgs e)
		{
			numSegmentRangeStart.Enabled = numSegmentRangeEnd.Enabled = rbSplitDoc.Checked;
		}

		private void numSegmentRangeStart_ValueChanged(object sender, System.EventArgs e)
		{
			// Keeps the last row at or above the first row. Setting the start to 10 raises the
			// end's minimum to 10, and NumericUpDown then lifts a lower end value up to it.
			numSegmentRangeEnd.Minimum = numSegmentRangeStart.Value;
		}

		private void tbViewName_TextChanged(object sender, System.EventArgs e)
		{
			// The language stays null when no target language is set, and it is passed on as null.
			string currLang = null;
			if (projectDoc.CurrentTargetLang != null)
			{
				currLang = projectDoc.CurrentTargetLang.LangCode;
			}
			bool docExists = projectDoc.DoesDocOrViewNameExistInLang(tbViewName.Text, currLang);
            // OK starts disabled in the designer, so the user must type a name that is non-empty
            // and not already taken in this language.
            btnOK.Enabled = !docExists && tbViewName.Text != "";
		}

		private void tbViewName_KeyDown(object sender, KeyEventArgs e)
		{
            // KeyDown and KeyPress fire for the same keystroke, and allowKey carries the KeyDown
            // decision over to KeyPress.
            allowKey = FilenameFilter.OnKeyDown(e);
		}

        private void tbViewName_KeyPress(object sender, KeyPressEventArgs e)
		{
			allowKey = FilenameFilter.OnKeyPress(allowKey, e);
		}

		private bool alreadyActivated = false;
		private ViewCreateFilterOptions filterOptions;
		private bool onlyOneDoc;
		private int documentLength;
        private ProjectDocument projectDoc;
        private bool allowKey = true;

		public string ViewName
		{
			get { return tbViewName.Text; }
		}

		public ViewCreateFilterOptions FilteringSettings
		{
			get
			{
				// Each read rewrites every options field for the checked mode, so nothing from an
				// earlier read or from the caller remains. If no radio button is checked, the
				// options are returned unchanged.
				if (rbGlue.Checked)
				{
					filterOptions.frequencyThreshold = -1;
					filterOptions.keepDuplicates = true;
					filterOptions.keywordsSource = null;
					filterOptions.keywordsTarget = null;
					filterOptions.segmentRangeEnd = -1;
					filterOptions.segmentRangeStart = -1;
					filterOptions.statusSettings = null;
				}
				else if (rbRepetitions.Checked)
				{
					filterOptions.frequencyThreshold = 2;
					// Checking "only one occurrence" turns keepDuplicates off.
					filterOptions.keepDuplicates = !cbOnlyOneRep.Checked;
					filterOptions.keywordsSource = null;
					filterOptions.keywordsTarget = null;
					filterOptions.segmentRangeEnd = -1;
					filterOptions.segmentRangeStart = -1;
					filterOptions.statusSettings = null;
				}
				else if (rbFilter.Checked)
				{
					// FilterResults is set first and then replaced by the selected type. Index 4
					// instead adds StatusNotStarted on top of it, and index 0 drops the object,
					// leaving null.
					RowFilterOptions statusSettings = new RowFilterOptions();
					statusSettings.SetCommonType(CommonRowFilters.FilterResults);
					if (cmbRowFilter.SelectedIndex == 0) // Choose one
					{ // Do not use filters
						statusSettings = null;
					}
					else if (cmbRowFilter.SelectedIndex == 1) // Confirmed
						statusSettings.SetCommonType(CommonRowFilters.Confirmed);
					else if (cmbRowFilter.SelectedIndex == 2) // Not confirmed
						statusSettings.SetCommonType(CommonRowFilters.NotConfirmed);
					else if (cmbRowFilter.SelectedIndex == 3) // Pretranslated
						statusSettings.SetCommonType(CommonRowFilters.Pretranslated);
					else if (cmbRowFilter.SelectedIndex == 4) // Not started
						statusSettings.StatusNotStarted = true;
					else if (cmbRowFilter.SelectedIndex == 5) // Locked
						statusSettings.SetCommonType(CommonRowFilters.Locked);
					else if (cmbRowFilter.SelectedIndex == 6) // Not locked
						statusSettings.SetCommonType(CommonRowFilters.Unlocked);
					else if (cmbRowFilter.SelectedIndex == 7) // Not repetitions
						statusSettings.SetCommonType(CommonRowFilters.HideRepetitions);

					filterOptions.frequencyThreshold = -1;
					filterOptions.keepDuplicates = true;
					filterOptions.keywordsSource = null;
					filterOptions.keywordsTarget = null;
					filterOptions.segmentRangeEnd = -1;
					filterOptions.segmentRangeStart = -1;
					filterOptions.statusSettings = statusSettings;
				}
				else if (rbSplitDoc.Checked)
				{
					filterOptions.frequencyThreshold = -1;
					filterOptions.keepDuplicates = true;
					filterOptions.keywordsSource = null;
					filterOptions.keywordsTarget = null;
					// Converts the 1-based rows shown to the user into 0-based values, so rows 3
					// to 7 become 2 to 6.
					filterOptions.segmentRangeEnd = (int)numSegmentRangeEnd.Value - 1;
					filterOptions.segmentRangeStart = (int)numSegmentRangeStart.Value - 1;
					filterOptions.statusSettings = null;
				}
				return filterOptions;
			}
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			showHelp();
		}

		private void FilterViewFormSimple_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so F1 reaches this form even while a child control has focus.
			if (e.KeyData == Keys.F1) showHelp();
		}

		private void showHelp()
		{
			HelpHelper.ShowHelp("Create-view-simple-options.html");
		}
		
		protected override  void Dispose(bool disposing)
		{
			// Disposes the designer's component container, if there is one, before the base form
			// releases its controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.tbViewName = new System.Windows.Forms.TextBox();
			this.rbGlue = new System.Windows.Forms.RadioButton();
			this.rbRepetitions = new System.Windows.Forms.RadioButton();
			this.cbOnlyOneRep = new System.Windows.Forms.CheckBox();
			this.rbSplitDoc = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.numSegmentRangeEnd = new System.Windows.Forms.NumericUpDown();
			this.numSegmentRangeStart = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.rbFilter = new System.Windows.Forms.RadioButton();
			this.cmbRowFilter = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.lnkAdvanced = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.btnHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numSegmentRangeEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSegmentRangeStart)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(196, 242);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(290, 242);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.label2.Location = new System.Drawing.Point(8, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(176, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "&Name of the view";
            // 
            // tbViewName
            // 
            this.tbViewName.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.tbViewName.Location = new System.Drawing.Point(184, 16);
            this.tbViewName.Name = "tbViewName";
            this.tbViewName.Size = new System.Drawing.Size(272, 24);
            this.tbViewName.TabIndex = 3;
            this.tbViewName.TextChanged += new System.EventHandler(this.tbViewName_TextChanged);
            this.tbViewName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbViewName_KeyDown);
            this.tbViewName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbViewName_KeyPress);
            // 
            // rbGlue
            // 
            this.rbGlue.Checked = true;
            this.rbGlue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.rbGlue.Location = new System.Drawing.Point(52, 54);
            this.rbGlue.Name = "rbGlue";
            this.rbGlue.Size = new System.Drawing.Size(404, 20);
            this.rbGlue.TabIndex = 5;
            this.rbGlue.TabStop = true;
            this.rbGlue.Text = "&Simply glue documents together";
            this.rbGlue.UseVisualStyleBackColor = true;
            // 
            // rbRepetitions
            // 
            this.rbRepetitions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.rbRepetitions.Location = new System.Drawing.Point(52, 78);
            this.rbRepetitions.Name = "rbRepetitions";
            this.rbRepetitions.Size = new System.Drawing.Size(404, 20);
            this.rbRepetitions.TabIndex = 6;
            this.rbRepetitions.Text = "&Extract repetitions";
            this.rbRepetitions.UseVisualStyleBackColor = true;
            this.rbRepetitions.CheckedChanged += new System.EventHandler(this.rbRepetitions_CheckedChanged);
            // 
            // cbOnlyOneRep
            // 
            this.cbOnlyOneRep.Enabled = false;
            this.cbOnlyOneRep.Location = new System.Drawing.Point(70, 98);
            this.cbOnlyOneRep.Name = "cbOnlyOneRep";
            this.cbOnlyOneRep.Size = new System.Drawing.Size(384, 20);
            this.cbOnlyOneRep.TabIndex = 7;
            this.cbOnlyOneRep.Text = "Onl&y one occurrence of each";
            this.cbOnlyOneRep.UseVisualStyleBackColor = true;
            // 
            // rbSplitDoc
            // 
            this.rbSplitDoc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.rbSplitDoc.Location = new System.Drawing.Point(52, 174);
            this.rbSplitDoc.Name = "rbSplitDoc";
            this.rbSplitDoc.Size = new System.Drawing.Size(404, 20);
            this.rbSplitDoc.TabIndex = 10;
            this.rbSplitDoc.Text = "S&plit document";
            this.rbSplitDoc.UseVisualStyleBackColor = true;
            this.rbSplitDoc.CheckedChanged += new System.EventHandler(this.rbSplitDoc_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(276, 198);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 18);
            this.label3.TabIndex = 13;
            this.label3.Text = "&Last row";
            // 
            // numSegmentRangeEnd
            // 
            this.numSegmentRangeEnd.Enabled = false;
            this.numSegmentRangeEnd.Location = new System.Drawing.Point(396, 196);
            this.numSegmentRangeEnd.Name = "numSegmentRangeEnd";
            this.numSegmentRangeEnd.Size = new System.Drawing.Size(60, 20);
            this.numSegmentRangeEnd.TabIndex = 14;
            this.numSegmentRangeEnd.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numSegmentRangeStart
            // 
            this.numSegmentRangeStart.Enabled = false;
            this.numSegmentRangeStart.Location = new System.Drawing.Point(192, 196);
            this.numSegmentRangeStart.Name = "numSegmentRangeStart";
            this.numSegmentRangeStart.Size = new System.Drawing.Size(60, 20);
            this.numSegmentRangeStart.TabIndex = 12;
            this.numSegmentRangeStart.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numSegmentRangeStart.ValueChanged += new System.EventHandler(this.numSegmentRangeStart_ValueChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(70, 198);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 18);
            this.label4.TabIndex = 11;
            this.label4.Text = "&First row";
            // 
            // rbFilter
            // 
            this.rbFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.rbFilter.Location = new System.Drawing.Point(52, 122);
            this.rbFilter.Name = "rbFilter";
            this.rbFilter.Size = new System.Drawing.Size(404, 20);
            this.rbFilter.TabIndex = 8;
            this.rbFilter.Text = "Only &rows that are...";
            this.rbFilter.UseVisualStyleBackColor = true;
            // 
            // cmbRowFilter
            // 
            this.cmbRowFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRowFilter.FormattingEnabled = true;
            this.cmbRowFilter.Location = new System.Drawing.Point(70, 146);
            this.cmbRowFilter.Name = "cmbRowFilter";
            this.cmbRowFilter.Size = new System.Drawing.Size(386, 21);
            this.cmbRowFilter.TabIndex = 9;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cmbRowFilter);
            this.groupBox1.Controls.Add(this.tbViewName);
            this.groupBox1.Controls.Add(this.rbGlue);
            this.groupBox1.Controls.Add(this.rbFilter);
            this.groupBox1.Controls.Add(this.rbRepetitions);
            this.groupBox1.Controls.Add(this.cbOnlyOneRep);
            this.groupBox1.Controls.Add(this.horizontalLine1);
            this.groupBox1.Controls.Add(this.rbSplitDoc);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.numSegmentRangeStart);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.numSegmentRangeEnd);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(464, 224);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Common choices";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Location = new System.Drawing.Point(8, 44);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(448, 4);
            this.horizontalLine1.TabIndex = 4;
            // 
            // lnkAdvanced
            // 
            this.lnkAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.lnkAdvanced.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkAdvanced.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkAdvanced.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkAdvanced.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkAdvanced.Location = new System.Drawing.Point(8, 240);
            this.lnkAdvanced.Name = "lnkAdvanced";
            this.lnkAdvanced.Size = new System.Drawing.Size(182, 22);
            this.lnkAdvanced.TabIndex = 1;
            this.lnkAdvanced.TabStop = true;
            this.lnkAdvanced.Text = "A&dvanced options";
            this.lnkAdvanced.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkAdvanced.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAdvanced_LinkClicked);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(384, 242);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // FilterViewFormSimple
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(480, 273);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lnkAdvanced);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterViewFormSimple";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Create view";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FilterViewFormSimple_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.numSegmentRangeEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSegmentRangeStart)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
