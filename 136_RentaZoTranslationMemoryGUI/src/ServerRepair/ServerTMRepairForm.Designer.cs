namespace RentaZo.TranslationMemory.GUI.ServerRepair
{
	partial class ServerTMRepairForm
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
            this.lblTMXDumpFile = new System.Windows.Forms.Label();
            this.cbDumpMemory = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.btnRepair = new System.Windows.Forms.Button();
            this.txtTMXDumpFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.tmxFilePicker = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTMXDumpFile
            // 
            this.lblTMXDumpFile.Location = new System.Drawing.Point(24, 44);
            this.lblTMXDumpFile.Name = "lblTMXDumpFile";
            this.lblTMXDumpFile.Size = new System.Drawing.Size(424, 20);
            this.lblTMXDumpFile.TabIndex = 1;
            this.lblTMXDumpFile.Text = "&TMX file to save:";
            this.lblTMXDumpFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbDumpMemory
            // 
            this.cbDumpMemory.Checked = true;
            this.cbDumpMemory.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDumpMemory.Location = new System.Drawing.Point(8, 20);
            this.cbDumpMemory.Name = "cbDumpMemory";
            this.cbDumpMemory.Size = new System.Drawing.Size(440, 20);
            this.cbDumpMemory.TabIndex = 0;
            this.cbDumpMemory.Text = "Sa&ve and download TMX before rebuilding index";
            this.cbDumpMemory.UseVisualStyleBackColor = true;
            this.cbDumpMemory.CheckedChanged += new System.EventHandler(this.cbDumpMemory_CheckedChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(372, 112);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(96, 24);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(272, 112);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(96, 24);
            this.button1.TabIndex = 2;
            this.button1.Text = "&Cancel";
            // 
            // btnRepair
            // 
            this.btnRepair.Enabled = false;
            this.btnRepair.Location = new System.Drawing.Point(172, 112);
            this.btnRepair.Name = "btnRepair";
            this.btnRepair.Size = new System.Drawing.Size(96, 24);
            this.btnRepair.TabIndex = 1;
            this.btnRepair.Text = "&Start";
            this.btnRepair.Click += new System.EventHandler(this.btnRepair_Click);
            // 
            // txtTMXDumpFile
            // 
            this.txtTMXDumpFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtTMXDumpFile.Location = new System.Drawing.Point(24, 64);
            this.txtTMXDumpFile.Name = "txtTMXDumpFile";
            this.txtTMXDumpFile.Size = new System.Drawing.Size(376, 22);
            this.txtTMXDumpFile.TabIndex = 2;
            this.txtTMXDumpFile.TextChanged += new System.EventHandler(this.txtTMXDumpFile_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(400, 64);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(48, 22);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // tmxFilePicker
            // 
            this.tmxFilePicker.DefaultExt = "tmx";
            this.tmxFilePicker.RestoreDirectory = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbDumpMemory);
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Controls.Add(this.lblTMXDumpFile);
            this.groupBox1.Controls.Add(this.txtTMXDumpFile);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 96);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Repair options";
            // 
            // ServerTMRepairForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(478, 147);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnRepair);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServerTMRepairForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Repair online translation memory";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.Label lblTMXDumpFile;
		private System.Windows.Forms.CheckBox cbDumpMemory;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button btnRepair;
		private System.Windows.Forms.TextBox txtTMXDumpFile;
		private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.SaveFileDialog tmxFilePicker;
        private System.Windows.Forms.GroupBox groupBox1;
	}
}
