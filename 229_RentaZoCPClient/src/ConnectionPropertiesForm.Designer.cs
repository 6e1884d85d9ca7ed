namespace RentaZo.CP.Client
{
	partial class ConnectionPropertiesForm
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
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOk = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabGeneralSettings = new System.Windows.Forms.TabPage();
			this.tabContentRules = new System.Windows.Forms.TabPage();
			this.tabImportSettings = new System.Windows.Forms.TabPage();
			this.pnlButtons.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.bCancel);
			this.pnlButtons.Controls.Add(this.bOk);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 438);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(619, 37);
			this.pnlButtons.TabIndex = 0;
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(517, 6);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(88, 23);
			this.bCancel.TabIndex = 2;
			this.bCancel.Text = "&Cancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// bOk
			// 
			this.bOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bOk.Location = new System.Drawing.Point(411, 7);
			this.bOk.Name = "bOk";
			this.bOk.Size = new System.Drawing.Size(88, 23);
			this.bOk.TabIndex = 1;
			this.bOk.Text = "&OK";
			this.bOk.UseVisualStyleBackColor = true;
			this.bOk.Click += new System.EventHandler(this.bOk_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabGeneralSettings);
			this.tabControl1.Controls.Add(this.tabContentRules);
			this.tabControl1.Controls.Add(this.tabImportSettings);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(619, 438);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Deselecting);
			// 
			// tabGeneralSettings
			// 
			this.tabGeneralSettings.Location = new System.Drawing.Point(4, 22);
			this.tabGeneralSettings.Name = "tabGeneralSettings";
			this.tabGeneralSettings.Padding = new System.Windows.Forms.Padding(3);
			this.tabGeneralSettings.Size = new System.Drawing.Size(611, 412);
			this.tabGeneralSettings.TabIndex = 0;
			this.tabGeneralSettings.Text = "General Settings";
			this.tabGeneralSettings.UseVisualStyleBackColor = true;
			// 
			// tabContentRules
			// 
			this.tabContentRules.Location = new System.Drawing.Point(4, 22);
			this.tabContentRules.Name = "tabContentRules";
			this.tabContentRules.Padding = new System.Windows.Forms.Padding(3);
			this.tabContentRules.Size = new System.Drawing.Size(611, 412);
			this.tabContentRules.TabIndex = 1;
			this.tabContentRules.Text = "Content Rules";
			this.tabContentRules.UseVisualStyleBackColor = true;
			// 
			// tabImportSettings
			// 
			this.tabImportSettings.Location = new System.Drawing.Point(4, 22);
			this.tabImportSettings.Name = "tabImportSettings";
			this.tabImportSettings.Size = new System.Drawing.Size(611, 412);
			this.tabImportSettings.TabIndex = 2;
			this.tabImportSettings.Text = "Import Settings";
			this.tabImportSettings.UseVisualStyleBackColor = true;
			// 
			// ConnectionPropertiesForm
			// 
			this.AcceptButton = this.bOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(619, 475);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.pnlButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectionPropertiesForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ConnectionPropertiesForm";
			this.Load += new System.EventHandler(this.ConnectionPropertiesForm_Load);
			this.pnlButtons.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOk;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabGeneralSettings;
		private System.Windows.Forms.TabPage tabContentRules;
		private System.Windows.Forms.TabPage tabImportSettings;
	}
}
