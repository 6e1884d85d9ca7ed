namespace RentaZo.TranslationEnvironment.MT.GUI {
	partial class MTAnalysisInfoControl {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.ttMTAnalInfo = new System.Windows.Forms.ToolTip(this.components);
			this.pbInfo = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pbInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// pbInfo
			// 
			this.pbInfo.Location = new System.Drawing.Point(0, 0);
			this.pbInfo.Name = "pbInfo";
			this.pbInfo.Size = new System.Drawing.Size(16, 16);
			this.pbInfo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbInfo.TabIndex = 12;
			this.pbInfo.TabStop = false;
			this.pbInfo.Click += new System.EventHandler(this.pbInfo_Click);
			// 
			// MTAnalysisInfoControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pbInfo);
			this.Name = "MTAnalysisInfoControl";
			this.Size = new System.Drawing.Size(16, 16);
			((System.ComponentModel.ISupportInitialize)(this.pbInfo)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ToolTip ttMTAnalInfo;
		private System.Windows.Forms.PictureBox pbInfo;
	}
}
