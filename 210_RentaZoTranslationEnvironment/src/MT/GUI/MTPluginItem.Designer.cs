namespace RentaZo.TranslationEnvironment.MT.GUI {
	partial class MTPluginItem {
		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.pbPluginIcon = new System.Windows.Forms.PictureBox();
			this.cbEnabled = new System.Windows.Forms.CheckBox();
			this.lbPluginName = new System.Windows.Forms.Label();
			this.lbCopyrightText = new System.Windows.Forms.Label();
			this.configArrow = new ConfigArrow();
			this.configBox = new ConfigBox();
			((System.ComponentModel.ISupportInitialize)(this.pbPluginIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// pbPluginIcon
			// 
			this.pbPluginIcon.Location = new System.Drawing.Point(35, 12);
			this.pbPluginIcon.Name = "pbPluginIcon";
			this.pbPluginIcon.Size = new System.Drawing.Size(40, 40);
			this.pbPluginIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbPluginIcon.TabIndex = 0;
			this.pbPluginIcon.TabStop = false;
			// 
			// cbEnabled
			// 
			this.cbEnabled.AutoSize = true;
			this.cbEnabled.Location = new System.Drawing.Point(14, 25);
			this.cbEnabled.Name = "cbEnabled";
			this.cbEnabled.Size = new System.Drawing.Size(15, 14);
			this.cbEnabled.TabIndex = 1;
			this.cbEnabled.UseVisualStyleBackColor = true;
			// 
			// lbPluginName
			// 
			this.lbPluginName.AutoSize = true;
			this.lbPluginName.Font = new System.Drawing.Font("Segoe UI", 11F);
			this.lbPluginName.ForeColor = System.Drawing.Color.Black;
			this.lbPluginName.Location = new System.Drawing.Point(95, 12);
			this.lbPluginName.Name = "lbPluginName";
			this.lbPluginName.Size = new System.Drawing.Size(91, 20);
			this.lbPluginName.TabIndex = 2;
			this.lbPluginName.Text = "Plugin name";
			// 
			// lbCopyrightText
			// 
			this.lbCopyrightText.AutoSize = true;
			this.lbCopyrightText.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.lbCopyrightText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
			this.lbCopyrightText.Location = new System.Drawing.Point(96, 39);
			this.lbCopyrightText.Name = "lbCopyrightText";
			this.lbCopyrightText.Size = new System.Drawing.Size(80, 13);
			this.lbCopyrightText.TabIndex = 3;
			this.lbCopyrightText.Text = "Copyright text";
			// 
			// configArrow
			// 
			this.configArrow.Location = new System.Drawing.Point(314, 19);
			this.configArrow.Name = "configArrow";
			this.configArrow.Size = new System.Drawing.Size(178, 28);
			this.configArrow.TabIndex = 5;
			this.configArrow.Visible = false;
			// 
			// configBox
			// 
			this.configBox.Location = new System.Drawing.Point(498, 22);
			this.configBox.Name = "configBox";
			this.configBox.Size = new System.Drawing.Size(20, 20);
			this.configBox.TabIndex = 4;
			// 
			// MTPluginItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.configArrow);
			this.Controls.Add(this.configBox);
			this.Controls.Add(this.lbCopyrightText);
			this.Controls.Add(this.lbPluginName);
			this.Controls.Add(this.cbEnabled);
			this.Controls.Add(this.pbPluginIcon);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "MTPluginItem";
			this.Size = new System.Drawing.Size(529, 65);
			((System.ComponentModel.ISupportInitialize)(this.pbPluginIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.PictureBox pbPluginIcon;
		private System.Windows.Forms.CheckBox cbEnabled;
		private System.Windows.Forms.Label lbPluginName;
		private System.Windows.Forms.Label lbCopyrightText;
		private ConfigBox configBox;
		private ConfigArrow configArrow;
	}
}
