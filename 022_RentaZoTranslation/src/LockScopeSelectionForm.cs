/*
 * Shows a dialog for choosing which segments to lock. The user picks a scope (the filtered grid or
 * only the selection) and then either all rows or only rows that match status checkboxes. Every
 * CheckedChanged handler ends in evalOK, which keeps OK disabled while "condition" mode has no box
 * ticked. The radio buttons and checkboxes are public, so code outside the form can read the
 * choice after OK or Cancel closes it.
 */
using System;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Translation {
	public class LockScopeSelectionForm : Form {
		private System.ComponentModel.IContainer components;
		private Button btnOk;
		private Button btnCancel;
		private GroupBox groupBox1;
		public CheckBox check_nonreps;
		public CheckBox check_reps;
		public CheckBox check_differentlanguage;
		private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine1;
		public CheckBox check_allproofread;
		public CheckBox check_allconfirmed;
		public CheckBox check_allpretranslated;
		public RadioButton rbEntireGrid;
		public RadioButton rbOnlySelection;
		public RadioButton rbAllRows;
		public RadioButton rbCondition;
		/// <summary>
		/// Holds the grid/selection radio pair, so it forms a radio group apart from the
		/// all-rows/condition pair that sits directly in groupBox1.
		/// </summary>
		private Panel panel1;

		public LockScopeSelectionForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Must run after InitializeComponent, because the controls it is given only exist from
            // then on.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Enables OK unless condition mode has no box ticked. For example, with rbCondition
		/// checked and all six boxes clear, OK is disabled; ticking Repetitions enables it.
		/// </summary>
		private void evalOK() {
			if (!rbCondition.Checked) {
				btnOk.Enabled = true;
			} else {
				bool contitionchecked = check_allconfirmed.Checked || check_allpretranslated.Checked || check_allproofread.Checked || check_nonreps.Checked || check_reps.Checked || check_differentlanguage.Checked;
				btnOk.Enabled = contitionchecked;
			}
		}

		/// <summary>
		/// Also fires when rbAllRows takes over, which re-enables OK on leaving condition mode.
		/// </summary>
		private void rbCondition_CheckedChanged(object sender, EventArgs e) {
			evalOK();
		}

		private void check_allconfirmed_CheckedChanged(object sender, EventArgs e) {
			// Ticking any condition switches to condition mode, which also runs evalOK through
			// rbCondition's handler; unticking never switches back.
			if (check_allconfirmed.Checked) {
				rbCondition.Checked = true;
			}
			evalOK();
		}

		private void check_allproofread_CheckedChanged(object sender,
			EventArgs e) {
			if (check_allproofread.Checked) {
				rbCondition.Checked = true;
			}
			evalOK();
		}

		private void check_allpretranslated_CheckedChanged(object sender, EventArgs e) {
			if (check_allpretranslated.Checked) {
				rbCondition.Checked = true;
			}
			evalOK();
		}

		private void check_reps_CheckedChanged(object sender, EventArgs e) {
			if (check_reps.Checked) {
				rbCondition.Checked = true;
			}
			evalOK();
		}

		private void check_nonreps_CheckedChanged(object sender, EventArgs e) {
			if (check_nonreps.Checked) {
				rbCondition.Checked = true;
			}
			evalOK();
		}

		private void check_differentlanguage_CheckedChanged(object sender, EventArgs e) {
			if (check_differentlanguage.Checked) {
				rbCondition.Checked = true;
			}
			evalOK();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbAllRows = new System.Windows.Forms.RadioButton();
			this.rbCondition = new System.Windows.Forms.RadioButton();
			this.check_nonreps = new System.Windows.Forms.CheckBox();
			this.check_reps = new System.Windows.Forms.CheckBox();
			this.check_differentlanguage = new System.Windows.Forms.CheckBox();
			this.horizontalLine1 = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
			this.check_allproofread = new System.Windows.Forms.CheckBox();
			this.check_allconfirmed = new System.Windows.Forms.CheckBox();
			this.check_allpretranslated = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.rbEntireGrid = new System.Windows.Forms.RadioButton();
			this.rbOnlySelection = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(340, 216);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(88, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(432, 216);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.panel1);
			this.groupBox1.Controls.Add(this.rbAllRows);
			this.groupBox1.Controls.Add(this.rbCondition);
			this.groupBox1.Controls.Add(this.check_nonreps);
			this.groupBox1.Controls.Add(this.check_reps);
			this.groupBox1.Controls.Add(this.check_differentlanguage);
			this.groupBox1.Controls.Add(this.horizontalLine1);
			this.groupBox1.Controls.Add(this.check_allproofread);
			this.groupBox1.Controls.Add(this.check_allconfirmed);
			this.groupBox1.Controls.Add(this.check_allpretranslated);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(512, 200);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Segments to lock";
			// 
			// rbAllRows
			// 
			this.rbAllRows.Checked = true;
			this.rbAllRows.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbAllRows.Location = new System.Drawing.Point(12, 80);
			this.rbAllRows.Name = "rbAllRows";
			this.rbAllRows.Size = new System.Drawing.Size(496, 20);
			this.rbAllRows.TabIndex = 3;
			this.rbAllRows.TabStop = true;
			this.rbAllRows.Text = "&All rows";
			this.rbAllRows.UseVisualStyleBackColor = true;
			// 
			// rbCondition
			// 
			this.rbCondition.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbCondition.Location = new System.Drawing.Point(12, 104);
			this.rbCondition.Name = "rbCondition";
			this.rbCondition.Size = new System.Drawing.Size(496, 20);
			this.rbCondition.TabIndex = 4;
			this.rbCondition.Text = "Only ro&ws that are...";
			this.rbCondition.UseVisualStyleBackColor = true;
			this.rbCondition.CheckedChanged += new System.EventHandler(this.rbCondition_CheckedChanged);
			// 
			// rbEntireGrid
			// 
			this.rbEntireGrid.Checked = true;
			this.rbEntireGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbEntireGrid.Location = new System.Drawing.Point(4, 4);
			this.rbEntireGrid.Name = "rbEntireGrid";
			this.rbEntireGrid.Size = new System.Drawing.Size(496, 20);
			this.rbEntireGrid.TabIndex = 0;
			this.rbEntireGrid.TabStop = true;
			this.rbEntireGrid.Text = "Entire &grid (with current filter)";
			this.rbEntireGrid.UseVisualStyleBackColor = true;
			// 
			// rbOnlySelection
			// 
			this.rbOnlySelection.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rbOnlySelection.Location = new System.Drawing.Point(4, 28);
			this.rbOnlySelection.Name = "rbOnlySelection";
			this.rbOnlySelection.Size = new System.Drawing.Size(496, 20);
			this.rbOnlySelection.TabIndex = 1;
			this.rbOnlySelection.Text = "Only &selection";
			this.rbOnlySelection.UseVisualStyleBackColor = true;
			// 
			// check_nonreps
			// 
			this.check_nonreps.Location = new System.Drawing.Point(260, 152);
			this.check_nonreps.Name = "check_nonreps";
            this.check_nonreps.Size = new System.Drawing.Size(248, 20);
			this.check_nonreps.TabIndex = 9;
			this.check_nonreps.Text = "&Non-repetitions";
			this.check_nonreps.UseVisualStyleBackColor = true;
			this.check_nonreps.CheckedChanged += new System.EventHandler(this.check_nonreps_CheckedChanged);
			// 
			// check_reps
			// 
			this.check_reps.Location = new System.Drawing.Point(260, 128);
			this.check_reps.Name = "check_reps";
            this.check_reps.Size = new System.Drawing.Size(248, 20);
			this.check_reps.TabIndex = 8;
			this.check_reps.Text = "R&epetitions";
			this.check_reps.UseVisualStyleBackColor = true;
			this.check_reps.CheckedChanged += new System.EventHandler(this.check_reps_CheckedChanged);
			// 
			// check_differentlanguage
			// 
			this.check_differentlanguage.Location = new System.Drawing.Point(260, 176);
			this.check_differentlanguage.Name = "check_differentlanguage";
            this.check_differentlanguage.Size = new System.Drawing.Size(244, 20);
			this.check_differentlanguage.TabIndex = 10;
			this.check_differentlanguage.Text = "In different l&anguage";
			this.check_differentlanguage.UseVisualStyleBackColor = true;
			this.check_differentlanguage.CheckedChanged += new System.EventHandler(this.check_differentlanguage_CheckedChanged);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Location = new System.Drawing.Point(8, 68);
			this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(498, 8);
			this.horizontalLine1.TabIndex = 2;
			// 
			// check_allproofread
			// 
			this.check_allproofread.Location = new System.Drawing.Point(12, 152);
			this.check_allproofread.Name = "check_allproofread";
            this.check_allproofread.Size = new System.Drawing.Size(244, 20);
			this.check_allproofread.TabIndex = 6;
			this.check_allproofread.Text = "P&roofread";
			this.check_allproofread.UseVisualStyleBackColor = true;
			this.check_allproofread.CheckedChanged += new System.EventHandler(this.check_allproofread_CheckedChanged);
			// 
			// check_allconfirmed
			// 
			this.check_allconfirmed.Location = new System.Drawing.Point(12, 128);
			this.check_allconfirmed.Name = "check_allconfirmed";
            this.check_allconfirmed.Size = new System.Drawing.Size(244, 20);
			this.check_allconfirmed.TabIndex = 5;
			this.check_allconfirmed.Text = "Confirme&d";
			this.check_allconfirmed.UseVisualStyleBackColor = true;
			this.check_allconfirmed.CheckedChanged += new System.EventHandler(this.check_allconfirmed_CheckedChanged);
			// 
			// check_allpretranslated
			// 
			this.check_allpretranslated.Location = new System.Drawing.Point(12, 176);
			this.check_allpretranslated.Name = "check_allpretranslated";
            this.check_allpretranslated.Size = new System.Drawing.Size(244, 20);
			this.check_allpretranslated.TabIndex = 7;
			this.check_allpretranslated.Text = "&Pre-translated";
			this.check_allpretranslated.UseVisualStyleBackColor = true;
			this.check_allpretranslated.CheckedChanged += new System.EventHandler(this.check_allpretranslated_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.rbEntireGrid);
			this.panel1.Controls.Add(this.rbOnlySelection);
			this.panel1.Location = new System.Drawing.Point(8, 16);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(500, 48);
			this.panel1.TabIndex = 10;
			// 
			// LockScopeSelectionForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(528, 248);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LockScopeSelectionForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Lock segments";
			this.groupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
