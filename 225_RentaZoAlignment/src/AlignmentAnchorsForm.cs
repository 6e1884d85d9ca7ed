/*
 * Modal dialog that wraps AlignmentAnchorsControl with OK, Cancel and Help buttons and a choice
 * between aligning from the start of the documents or from the current segment. Callers show it,
 * check DialogResult, then read AlignmentOptions and fromBeginning, both taken live from the
 * controls.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using HelpHelper = RentaZo.Controls.HelpHelper;
using System.ComponentModel;


namespace RentaZo.Alignment
{
    public class AlignmentAnchorsForm : Form
    {
        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private AlignmentAnchorsControl selectAnchorControl1;
        private GroupBox groupBox1;
        private Button btnHelp;
        private GroupBox alignmentPosition;
        private RadioButton rBFromActualPosition;
        private RadioButton rBFromStart;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.selectAnchorControl1 = new AlignmentAnchorsControl();
            this.groupBox1 = new GroupBox();
            this.btnHelp = new Button();
            this.alignmentPosition = new GroupBox();
            this.rBFromActualPosition = new RadioButton();
            this.rBFromStart = new RadioButton();
            this.groupBox1.SuspendLayout();
            this.alignmentPosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(88, 263);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(180, 263);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // selectAnchorControl1
            // 
            this.selectAnchorControl1.Location = new System.Drawing.Point(8, 20);
            this.selectAnchorControl1.Name = "selectAnchorControl1";
            this.selectAnchorControl1.Size = new System.Drawing.Size(338, 140);
            this.selectAnchorControl1.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.selectAnchorControl1);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(352, 164);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Alignment options";
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(272, 263);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // alignmentPosition
            // 
            this.alignmentPosition.Controls.Add(this.rBFromActualPosition);
            this.alignmentPosition.Controls.Add(this.rBFromStart);
            this.alignmentPosition.Location = new System.Drawing.Point(9, 179);
            this.alignmentPosition.Name = "alignmentPosition";
            this.alignmentPosition.Size = new System.Drawing.Size(350, 78);
            this.alignmentPosition.TabIndex = 6;
            this.alignmentPosition.TabStop = false;
            this.alignmentPosition.Text = "Alignment position options";
            // 
            // rBFromActualPosition
            // 
            this.rBFromActualPosition.AutoSize = true;
            this.rBFromActualPosition.Location = new System.Drawing.Point(7, 47);
            this.rBFromActualPosition.Name = "rBFromActualPosition";
            this.rBFromActualPosition.Size = new System.Drawing.Size(150, 17);
            this.rBFromActualPosition.TabIndex = 1;
            this.rBFromActualPosition.Text = "Align from current segment";
            this.rBFromActualPosition.UseVisualStyleBackColor = true;
            // 
            // rBFromStart
            // 
            this.rBFromStart.AutoSize = true;
            this.rBFromStart.Checked = true;
            this.rBFromStart.Location = new System.Drawing.Point(7, 24);
            this.rBFromStart.Name = "rBFromStart";
            this.rBFromStart.Size = new System.Drawing.Size(205, 17);
            this.rBFromStart.TabIndex = 0;
            this.rBFromStart.TabStop = true;
            this.rBFromStart.Text = "Align from the beginning of documents";
            this.rBFromStart.UseVisualStyleBackColor = true;
            // 
            // AlignmentAnchorsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(366, 293);
            this.Controls.Add(this.alignmentPosition);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlignmentAnchorsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Alignment options";
            this.KeyDown += new KeyEventHandler(this.AlignmentAnchorsForm_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.alignmentPosition.ResumeLayout(false);
            this.alignmentPosition.PerformLayout();
            this.ResumeLayout(false);
        }

        public AlignmentAnchorsForm()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            this.DialogResult = DialogResult.Cancel;
            if (DesignHelper.IsDesigning()) 
                return;

        }

        public AlignmentOptions AlignmentOptions
        {
            // Delegates to the embedded control, so the values show the controls as they are when
            // read, whether or not OK was pressed.
            get { return selectAnchorControl1.AlignmentOptions; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it; this is the only place that sets OK,
            // while Cancel and Escape give Cancel through btnCancel.
            this.DialogResult = DialogResult.OK;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "Alignment_options_dialog.html");
        }

        private void AlignmentAnchorsForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see F1 even while a child control has focus; the handler
            // ignores its arguments, so nulls are fine.
            if (e.KeyData == Keys.F1) btnHelp_Click(null, null);
        }

        /// <summary>
        /// rBFromStart starts checked, so false means the user chose the current-segment option.
        /// </summary>
        public bool fromBeginning()
        {
            return this.rBFromStart.Checked;
        }

    }
}
