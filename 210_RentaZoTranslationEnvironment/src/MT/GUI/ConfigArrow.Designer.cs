namespace RentaZo.TranslationEnvironment.MT.GUI {
	partial class ConfigArrow {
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
			this.pbArrowEnd = new System.Windows.Forms.PictureBox();
			this.pbArrowBegin = new System.Windows.Forms.PictureBox();
			this.plBody = new System.Windows.Forms.Panel();
			this.lbConfigText = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pbArrowEnd)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbArrowBegin)).BeginInit();
			this.plBody.SuspendLayout();
			this.SuspendLayout();
			// 
			// pbArrowEnd
			// 
			this.pbArrowEnd.Dock = System.Windows.Forms.DockStyle.Left;
			this.pbArrowEnd.Location = new System.Drawing.Point(0, 0);
			this.pbArrowEnd.Name = "pbArrowEnd";
			this.pbArrowEnd.Size = new System.Drawing.Size(17, 28);
			this.pbArrowEnd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbArrowEnd.TabIndex = 0;
			this.pbArrowEnd.TabStop = false;
			// 
			// pbArrowBegin
			// 
			this.pbArrowBegin.Dock = System.Windows.Forms.DockStyle.Right;
			this.pbArrowBegin.Location = new System.Drawing.Point(180, 0);
			this.pbArrowBegin.Name = "pbArrowBegin";
			this.pbArrowBegin.Size = new System.Drawing.Size(15, 28);
			this.pbArrowBegin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbArrowBegin.TabIndex = 1;
			this.pbArrowBegin.TabStop = false;
			// 
			// plBody
			// 
			this.plBody.Controls.Add(this.lbConfigText);
			this.plBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plBody.Location = new System.Drawing.Point(17, 0);
			this.plBody.Name = "plBody";
			this.plBody.Size = new System.Drawing.Size(163, 28);
			this.plBody.TabIndex = 3;
			// 
			// lbConfigText
			// 
			this.lbConfigText.AutoSize = true;
			this.lbConfigText.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
			this.lbConfigText.ForeColor = System.Drawing.Color.White;
			this.lbConfigText.Location = new System.Drawing.Point(23, 6);
			this.lbConfigText.Name = "lbConfigText";
			this.lbConfigText.Size = new System.Drawing.Size(99, 15);
			this.lbConfigText.TabIndex = 3;
			this.lbConfigText.Text = "Configure plugin";
			// 
			// ConfigArrow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.plBody);
			this.Controls.Add(this.pbArrowBegin);
			this.Controls.Add(this.pbArrowEnd);
			this.Name = "ConfigArrow";
			this.Size = new System.Drawing.Size(195, 28);
			((System.ComponentModel.ISupportInitialize)(this.pbArrowEnd)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbArrowBegin)).EndInit();
			this.plBody.ResumeLayout(false);
			this.plBody.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
		private System.Windows.Forms.PictureBox pbArrowEnd;
		private System.Windows.Forms.PictureBox pbArrowBegin;
		private System.Windows.Forms.Panel plBody;
		private System.Windows.Forms.Label lbConfigText;
	}
}
