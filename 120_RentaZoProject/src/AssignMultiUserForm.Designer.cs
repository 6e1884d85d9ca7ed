namespace RentaZo.Project
{
    partial class AssignMultiUserForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.pnlSimpleUserAssignment = new System.Windows.Forms.TableLayoutPanel();
            this.gradientPanel1 = new RentaZo.Controls.GradientPanel();
            this.rbAssignLocal = new System.Windows.Forms.RadioButton();
            this.rbAssignSubVendor = new System.Windows.Forms.RadioButton();
            this.tpReviewer2 = new System.Windows.Forms.TabPage();
            this.tpReviewer1 = new System.Windows.Forms.TabPage();
            this.tpTranslator = new System.Windows.Forms.TabPage();
            this.tcMultiUserAssignment = new System.Windows.Forms.TabControl();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.amucTranslator = new RentaZo.Project.AssignMultiUserControl();
            this.amucReviewer1 = new RentaZo.Project.AssignMultiUserControl();
            this.amucReviewer2 = new RentaZo.Project.AssignMultiUserControl();
            this.aucTranslator = new RentaZo.Project.AssignUserControl();
            this.aucReviewer1 = new RentaZo.Project.AssignUserControl();
            this.aucReviewer2 = new RentaZo.Project.AssignUserControl();
            this.pnlSimpleUserAssignment.SuspendLayout();
            this.gradientPanel1.SuspendLayout();
            this.tpReviewer2.SuspendLayout();
            this.tpReviewer1.SuspendLayout();
            this.tpTranslator.SuspendLayout();
            this.tcMultiUserAssignment.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(519, 626);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(427, 626);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(88, 23);
            this.btnOk.TabIndex = 18;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(611, 626);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 20;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // pnlSimpleUserAssignment
            // 
            this.pnlSimpleUserAssignment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSimpleUserAssignment.ColumnCount = 1;
            this.pnlSimpleUserAssignment.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlSimpleUserAssignment.Controls.Add(this.aucTranslator, 0, 0);
            this.pnlSimpleUserAssignment.Controls.Add(this.aucReviewer1, 0, 1);
            this.pnlSimpleUserAssignment.Controls.Add(this.aucReviewer2, 0, 2);
            this.pnlSimpleUserAssignment.Location = new System.Drawing.Point(8, 64);
            this.pnlSimpleUserAssignment.Name = "pnlSimpleUserAssignment";
            this.pnlSimpleUserAssignment.RowCount = 3;
            this.pnlSimpleUserAssignment.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlSimpleUserAssignment.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlSimpleUserAssignment.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlSimpleUserAssignment.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pnlSimpleUserAssignment.Size = new System.Drawing.Size(689, 554);
            this.pnlSimpleUserAssignment.TabIndex = 23;
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gradientPanel1.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gradientPanel1.BackStartColor = System.Drawing.Color.White;
            this.gradientPanel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gradientPanel1.Controls.Add(this.rbAssignLocal);
            this.gradientPanel1.Controls.Add(this.rbAssignSubVendor);
            this.gradientPanel1.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
            this.gradientPanel1.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.gradientPanel1.Location = new System.Drawing.Point(8, 8);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(691, 52);
            this.gradientPanel1.TabIndex = 22;
            // 
            // rbAssignLocal
            // 
            this.rbAssignLocal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAssignLocal.BackColor = System.Drawing.Color.Transparent;
            this.rbAssignLocal.Checked = true;
            this.rbAssignLocal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbAssignLocal.Location = new System.Drawing.Point(4, 4);
            this.rbAssignLocal.Name = "rbAssignLocal";
            this.rbAssignLocal.Size = new System.Drawing.Size(678, 20);
            this.rbAssignLocal.TabIndex = 0;
            this.rbAssignLocal.TabStop = true;
            this.rbAssignLocal.Text = "Assign to users per workflow step";
            this.rbAssignLocal.UseVisualStyleBackColor = false;
            this.rbAssignLocal.CheckedChanged += new System.EventHandler(this.rbAssignLocal_CheckedChanged);
            // 
            // rbAssignSubVendor
            // 
            this.rbAssignSubVendor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAssignSubVendor.BackColor = System.Drawing.Color.Transparent;
            this.rbAssignSubVendor.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbAssignSubVendor.Location = new System.Drawing.Point(4, 26);
            this.rbAssignSubVendor.Name = "rbAssignSubVendor";
            this.rbAssignSubVendor.Size = new System.Drawing.Size(678, 20);
            this.rbAssignSubVendor.TabIndex = 1;
            this.rbAssignSubVendor.Text = "Assign full workflow to a subvendor";
            this.rbAssignSubVendor.UseVisualStyleBackColor = false;
            this.rbAssignSubVendor.CheckedChanged += new System.EventHandler(this.rbAssignSubVendor_CheckedChanged);
            // 
            // tpReviewer2
            // 
            this.tpReviewer2.Controls.Add(this.amucReviewer2);
            this.tpReviewer2.Location = new System.Drawing.Point(4, 22);
            this.tpReviewer2.Name = "tpReviewer2";
            this.tpReviewer2.Padding = new System.Windows.Forms.Padding(3);
            this.tpReviewer2.Size = new System.Drawing.Size(686, 532);
            this.tpReviewer2.TabIndex = 2;
            this.tpReviewer2.Text = "Reviewer 2";
            this.tpReviewer2.UseVisualStyleBackColor = true;
            // 
            // tpReviewer1
            // 
            this.tpReviewer1.Controls.Add(this.amucReviewer1);
            this.tpReviewer1.Location = new System.Drawing.Point(4, 22);
            this.tpReviewer1.Name = "tpReviewer1";
            this.tpReviewer1.Padding = new System.Windows.Forms.Padding(3);
            this.tpReviewer1.Size = new System.Drawing.Size(686, 532);
            this.tpReviewer1.TabIndex = 1;
            this.tpReviewer1.Text = "Reviewer 1";
            this.tpReviewer1.UseVisualStyleBackColor = true;
            // 
            // tpTranslator
            // 
            this.tpTranslator.Controls.Add(this.amucTranslator);
            this.tpTranslator.Location = new System.Drawing.Point(4, 22);
            this.tpTranslator.Name = "tpTranslator";
            this.tpTranslator.Padding = new System.Windows.Forms.Padding(3);
            this.tpTranslator.Size = new System.Drawing.Size(686, 532);
            this.tpTranslator.TabIndex = 0;
            this.tpTranslator.Text = "Translator";
            this.tpTranslator.UseVisualStyleBackColor = true;
            // 
            // tcMultiUserAssignment
            // 
            this.tcMultiUserAssignment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcMultiUserAssignment.Controls.Add(this.tpTranslator);
            this.tcMultiUserAssignment.Controls.Add(this.tpReviewer1);
            this.tcMultiUserAssignment.Controls.Add(this.tpReviewer2);
            this.tcMultiUserAssignment.Location = new System.Drawing.Point(8, 64);
            this.tcMultiUserAssignment.Name = "tcMultiUserAssignment";
            this.tcMultiUserAssignment.SelectedIndex = 0;
            this.tcMultiUserAssignment.Size = new System.Drawing.Size(694, 558);
            this.tcMultiUserAssignment.TabIndex = 24;
            // 
            // amucTranslator
            // 
            this.amucTranslator.CheckBoxText = "Change assigned translator";
            this.amucTranslator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.amucTranslator.Location = new System.Drawing.Point(3, 3);
            this.amucTranslator.Margin = new System.Windows.Forms.Padding(0);
            this.amucTranslator.Name = "amucTranslator";
            this.amucTranslator.Size = new System.Drawing.Size(680, 526);
            this.amucTranslator.TabIndex = 0;
            // 
            // amucReviewer1
            // 
            this.amucReviewer1.CheckBoxText = "Change assigned reviewer 1";
            this.amucReviewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.amucReviewer1.Location = new System.Drawing.Point(3, 3);
            this.amucReviewer1.Margin = new System.Windows.Forms.Padding(0);
            this.amucReviewer1.Name = "amucReviewer1";
            this.amucReviewer1.Size = new System.Drawing.Size(680, 526);
            this.amucReviewer1.TabIndex = 1;
            // 
            // amucReviewer2
            // 
            this.amucReviewer2.CheckBoxText = "Change assigned reviewer 2";
            this.amucReviewer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.amucReviewer2.Location = new System.Drawing.Point(3, 3);
            this.amucReviewer2.Margin = new System.Windows.Forms.Padding(0);
            this.amucReviewer2.Name = "amucReviewer2";
            this.amucReviewer2.Size = new System.Drawing.Size(680, 526);
            this.amucReviewer2.TabIndex = 2;
            // 
            // aucTranslator
            // 
            this.aucTranslator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.aucTranslator.CheckBoxText = "Change assigned translator";
            this.aucTranslator.Location = new System.Drawing.Point(0, 8);
            this.aucTranslator.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.aucTranslator.Name = "aucTranslator";
            this.aucTranslator.Size = new System.Drawing.Size(689, 48);
            this.aucTranslator.TabIndex = 3;
            // 
            // aucReviewer1
            // 
            this.aucReviewer1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.aucReviewer1.CheckBoxText = "Change assigned reviewer 1";
            this.aucReviewer1.Location = new System.Drawing.Point(0, 64);
            this.aucReviewer1.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.aucReviewer1.Name = "aucReviewer1";
            this.aucReviewer1.Size = new System.Drawing.Size(689, 48);
            this.aucReviewer1.TabIndex = 1;
            // 
            // aucReviewer2
            // 
            this.aucReviewer2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.aucReviewer2.CheckBoxText = "Change assigned reviewer 2";
            this.aucReviewer2.Location = new System.Drawing.Point(0, 120);
            this.aucReviewer2.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.aucReviewer2.Name = "aucReviewer2";
            this.aucReviewer2.Size = new System.Drawing.Size(689, 48);
            this.aucReviewer2.TabIndex = 2;
            // 
            // AssignMultiUserForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(709, 657);
            this.Controls.Add(this.tcMultiUserAssignment);
            this.Controls.Add(this.pnlSimpleUserAssignment);
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AssignMultiUserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Assign selected documents to users";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AssignMultiUserForm_FormClosing);
            this.pnlSimpleUserAssignment.ResumeLayout(false);
            this.gradientPanel1.ResumeLayout(false);
            this.tpReviewer2.ResumeLayout(false);
            this.tpReviewer1.ResumeLayout(false);
            this.tpTranslator.ResumeLayout(false);
            this.tcMultiUserAssignment.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnHelp;
        private RentaZo.Controls.GradientPanel gradientPanel1;
        private System.Windows.Forms.RadioButton rbAssignLocal;
        private System.Windows.Forms.RadioButton rbAssignSubVendor;
        private System.Windows.Forms.TableLayoutPanel pnlSimpleUserAssignment;
        private AssignUserControl aucTranslator;
        private AssignUserControl aucReviewer1;
        private AssignUserControl aucReviewer2;


        private System.Windows.Forms.TabPage tpReviewer2;
        private AssignMultiUserControl amucReviewer2;
        private System.Windows.Forms.TabPage tpReviewer1;
        private AssignMultiUserControl amucReviewer1;
        private System.Windows.Forms.TabPage tpTranslator;
        private AssignMultiUserControl amucTranslator;
        private System.Windows.Forms.TabControl tcMultiUserAssignment;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
