namespace RentaZo.DocConverters.PSD.UI {
	partial class PSDConfigControl {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.cbImportHiddenLayer = new System.Windows.Forms.CheckBox();
			this.cbImportLockedLayer = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// cbImportHiddenLayer
			// 
			this.cbImportHiddenLayer.Location = new System.Drawing.Point(8, 12);
			this.cbImportHiddenLayer.Name = "cbImportHiddenLayer";
			this.cbImportHiddenLayer.Size = new System.Drawing.Size(469, 17);
			this.cbImportHiddenLayer.TabIndex = 0;
			this.cbImportHiddenLayer.Text = "Import text from &hidden text layers";
			this.cbImportHiddenLayer.UseVisualStyleBackColor = true;
			this.cbImportHiddenLayer.CheckedChanged += new System.EventHandler(this.cbImportHiddenLayer_CheckedChanged);
			// 
			// cbImportLockedLayer
			// 
			this.cbImportLockedLayer.Location = new System.Drawing.Point(8, 28);
			this.cbImportLockedLayer.Name = "cbImportLockedLayer";
			this.cbImportLockedLayer.Size = new System.Drawing.Size(469, 24);
			this.cbImportLockedLayer.TabIndex = 1;
			this.cbImportLockedLayer.Text = "Import text from &locked text layers";
			this.cbImportLockedLayer.UseVisualStyleBackColor = true;
			this.cbImportLockedLayer.CheckedChanged += new System.EventHandler(this.cbImportLockedLayer_CheckedChanged);
			// 
			// PSDConfigControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbImportHiddenLayer);
			this.Controls.Add(this.cbImportLockedLayer);
			this.MinimumSize = new System.Drawing.Size(504, 548);
			this.Name = "PSDConfigControl";
			this.Size = new System.Drawing.Size(504, 548);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.CheckBox cbImportHiddenLayer;
		private System.Windows.Forms.CheckBox cbImportLockedLayer;
	}
}
