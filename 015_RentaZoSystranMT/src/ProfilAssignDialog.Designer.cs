namespace RentaZo.SystranMT
{
    public partial class ProfilAssignDialog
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
            this.assignBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.helpBtn = new System.Windows.Forms.Button();
            this.srcLbl = new System.Windows.Forms.Label();
            this.trgLbl = new System.Windows.Forms.Label();
            this.profilNameLbl = new System.Windows.Forms.Label();
            this.srcCbx = new System.Windows.Forms.ComboBox();
            this.trgCbx = new System.Windows.Forms.ComboBox();
            this.profilCbx = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // assignBtn
            // 
            this.assignBtn.Enabled = false;
            this.assignBtn.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.assignBtn.Location = new System.Drawing.Point(120, 126);
            this.assignBtn.Name = "assignBtn";
            this.assignBtn.Size = new System.Drawing.Size(75, 23);
            this.assignBtn.TabIndex = 0;
            this.assignBtn.Text = "Assign";
            this.assignBtn.UseVisualStyleBackColor = true;
            this.assignBtn.Click += new System.EventHandler(this.assignBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(201, 126);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // helpBtn
            // 
            this.helpBtn.Location = new System.Drawing.Point(282, 126);
            this.helpBtn.Name = "helpBtn";
            this.helpBtn.Size = new System.Drawing.Size(75, 23);
            this.helpBtn.TabIndex = 2;
            this.helpBtn.Text = "Help";
            this.helpBtn.UseVisualStyleBackColor = true;
            this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
            // 
            // srcLbl
            // 
            this.srcLbl.Font = new System.Drawing.Font("Segoe UI", 9.25F);
            this.srcLbl.Location = new System.Drawing.Point(12, 9);
            this.srcLbl.Name = "srcLbl";
            this.srcLbl.Size = new System.Drawing.Size(165, 21);
            this.srcLbl.TabIndex = 3;
            this.srcLbl.Text = "Source language: ";
            // 
            // trgLbl
            // 
            this.trgLbl.Font = new System.Drawing.Font("Segoe UI", 9.25F);
            this.trgLbl.Location = new System.Drawing.Point(192, 9);
            this.trgLbl.Name = "trgLbl";
            this.trgLbl.Size = new System.Drawing.Size(165, 21);
            this.trgLbl.TabIndex = 4;
            this.trgLbl.Text = "Target language: ";
            // 
            // profilNameLbl
            // 
            this.profilNameLbl.Font = new System.Drawing.Font("Segoe UI", 9.25F);
            this.profilNameLbl.Location = new System.Drawing.Point(12, 61);
            this.profilNameLbl.Name = "profilNameLbl";
            this.profilNameLbl.Size = new System.Drawing.Size(345, 19);
            this.profilNameLbl.TabIndex = 5;
            this.profilNameLbl.Text = "Profile name:";
            // 
            // srcCbx
            // 
            this.srcCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.srcCbx.DropDownWidth = 165;
            this.srcCbx.FormattingEnabled = true;
            this.srcCbx.Location = new System.Drawing.Point(12, 33);
            this.srcCbx.Name = "srcCbx";
            this.srcCbx.Size = new System.Drawing.Size(162, 21);
            this.srcCbx.TabIndex = 6;
            this.srcCbx.SelectedIndexChanged += new System.EventHandler(this.srcCbx_SelectedIndexChanged);
            // 
            // trgCbx
            // 
            this.trgCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.trgCbx.DropDownWidth = 165;
            this.trgCbx.FormattingEnabled = true;
            this.trgCbx.Location = new System.Drawing.Point(195, 33);
            this.trgCbx.Name = "trgCbx";
            this.trgCbx.Size = new System.Drawing.Size(162, 21);
            this.trgCbx.TabIndex = 7;
            this.trgCbx.SelectedIndexChanged += new System.EventHandler(this.trgCbx_SelectedIndexChanged);
            // 
            // profilCbx
            // 
            this.profilCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.profilCbx.FormattingEnabled = true;
            this.profilCbx.Location = new System.Drawing.Point(12, 83);
            this.profilCbx.Name = "profilCbx";
            this.profilCbx.Size = new System.Drawing.Size(345, 21);
            this.profilCbx.TabIndex = 8;
            this.profilCbx.SelectedIndexChanged += new System.EventHandler(this.profilCbx_SelectedIndexChanged);
            // 
            // ProfilAssignDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(369, 161);
            this.Controls.Add(this.profilCbx);
            this.Controls.Add(this.trgCbx);
            this.Controls.Add(this.srcCbx);
            this.Controls.Add(this.profilNameLbl);
            this.Controls.Add(this.trgLbl);
            this.Controls.Add(this.srcLbl);
            this.Controls.Add(this.helpBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.assignBtn);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(385, 200);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(385, 200);
            this.Name = "ProfilAssignDialog";
            this.ShowIcon = false;
            this.Text = "Assign profile";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button assignBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button helpBtn;
        private System.Windows.Forms.Label srcLbl;
        private System.Windows.Forms.Label trgLbl;
        private System.Windows.Forms.Label profilNameLbl;
        private System.Windows.Forms.ComboBox srcCbx;
        private System.Windows.Forms.ComboBox trgCbx;
        private System.Windows.Forms.ComboBox profilCbx;
    }
}
