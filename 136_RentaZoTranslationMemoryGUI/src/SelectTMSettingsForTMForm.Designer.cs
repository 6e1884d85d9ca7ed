namespace RentaZo.TranslationMemory.GUI
{
	partial class SelectTMSettingsForTMForm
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
			this.cbUseProjectDefaults = new System.Windows.Forms.CheckBox();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.btnOK = new System.Windows.Forms.Button();
			this.tmSettingsResourceControl = new RentaZo.TranslationMemory.GUI.TMSettingsResourceControl();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cbUseProjectDefaults
			// 
			this.cbUseProjectDefaults.Checked = true;
			this.cbUseProjectDefaults.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbUseProjectDefaults.Location = new System.Drawing.Point(8, 12);
			this.cbUseProjectDefaults.Name = "cbUseProjectDefaults";
			this.cbUseProjectDefaults.Size = new System.Drawing.Size(464, 24);
			this.cbUseProjectDefaults.TabIndex = 0;
			this.cbUseProjectDefaults.Text = "Use &project defaults";
			this.cbUseProjectDefaults.CheckedChanged += new System.EventHandler(this.cbUseProjectDefaults_CheckedChanged);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(8, 36);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(463, 10);
			this.horizontalLine1.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(201, 219);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 24);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// tmSettingsResourceControl
			// 
			this.tmSettingsResourceControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tmSettingsResourceControl.DisplayMode = RentaZo.Controls.ResFx.ResourceControlDisplayMode.NoToolbars;
			this.tmSettingsResourceControl.Location = new System.Drawing.Point(4, 40);
			this.tmSettingsResourceControl.Name = "tmSettingsResourceControl";
			this.tmSettingsResourceControl.Size = new System.Drawing.Size(471, 179);
			this.tmSettingsResourceControl.TabIndex = 2;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(293, 219);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 24);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(385, 219);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 24);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// SelectTMSettingsForTMForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(479, 252);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tmSettingsResourceControl);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.horizontalLine1);
			this.Controls.Add(this.cbUseProjectDefaults);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(495, 290);
			this.Name = "SelectTMSettingsForTMForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Select TM settings";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectTMSettingsForTMForm_KeyDown);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckBox cbUseProjectDefaults;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.Button btnOK;
		private TMSettingsResourceControl tmSettingsResourceControl;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
	}
}
