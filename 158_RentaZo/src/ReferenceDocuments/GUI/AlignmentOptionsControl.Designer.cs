namespace RentaZo.ReferenceDocuments.GUI
{
	partial class AlignmentOptionsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cBDoNotSegment = new System.Windows.Forms.CheckBox();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.cbStructuralAlignment = new System.Windows.Forms.CheckBox();
            this.selectAnchorControl1 = new RentaZo.ReferenceDocuments.Alignment.AlignmentAnchorsControl();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.cBDoNotSegment);
            this.groupBox1.Controls.Add(this.horizontalLine1);
            this.groupBox1.Controls.Add(this.cbStructuralAlignment);
            this.groupBox1.Controls.Add(this.selectAnchorControl1);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(680, 216);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Alignment options";
            // 
            // cBDoNotSegment
            // 
            this.cBDoNotSegment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cBDoNotSegment.AutoSize = true;
            this.cBDoNotSegment.Checked = true;
            this.cBDoNotSegment.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cBDoNotSegment.Enabled = false;
            this.cBDoNotSegment.Location = new System.Drawing.Point(24, 44);
            this.cBDoNotSegment.Name = "cBDoNotSegment";
            this.cBDoNotSegment.Size = new System.Drawing.Size(140, 17);
            this.cBDoNotSegment.TabIndex = 3;
            this.cBDoNotSegment.Text = "&Do not segment content";
            this.cBDoNotSegment.UseVisualStyleBackColor = true;
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.horizontalLine1.Location = new System.Drawing.Point(8, 64);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(664, 4);
            this.horizontalLine1.TabIndex = 1;
            // 
            // cbStructuralAlignment
            // 
            this.cbStructuralAlignment.Location = new System.Drawing.Point(8, 20);
            this.cbStructuralAlignment.Name = "cbStructuralAlignment";
            this.cbStructuralAlignment.Size = new System.Drawing.Size(664, 17);
            this.cbStructuralAlignment.TabIndex = 0;
            this.cbStructuralAlignment.Text = "&Structural alignment";
            this.cbStructuralAlignment.UseVisualStyleBackColor = true;
            this.cbStructuralAlignment.CheckedChanged += new System.EventHandler(this.cbStructuralAlignment_CheckedChanged);
            // 
            // selectAnchorControl1
            // 
            this.selectAnchorControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectAnchorControl1.Location = new System.Drawing.Point(8, 72);
            this.selectAnchorControl1.Name = "selectAnchorControl1";
            this.selectAnchorControl1.Size = new System.Drawing.Size(664, 140);
            this.selectAnchorControl1.TabIndex = 2;
            // 
            // AlignmentOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "AlignmentOptionsControl";
            this.Size = new System.Drawing.Size(687, 222);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.GroupBox groupBox1;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private RentaZo.ReferenceDocuments.Alignment.AlignmentAnchorsControl selectAnchorControl1;
		private System.Windows.Forms.CheckBox cbStructuralAlignment;
		private System.Windows.Forms.CheckBox cBDoNotSegment;
	}
}
