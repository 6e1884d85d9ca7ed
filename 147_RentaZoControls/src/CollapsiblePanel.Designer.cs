namespace RentaZo.Controls
{
	partial class CollapsiblePanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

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

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollapsiblePanel));
			this.lblPanelTitle = new System.Windows.Forms.Label();
			this.contentPanel = new System.Windows.Forms.Panel();
			this.pbButton = new System.Windows.Forms.PictureBox();
			this.horizontalLine = new Bridarix.Utils.GUI.CommonControls.HorizontalLine();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pbButton)).BeginInit();
			this.SuspendLayout();
			// 
			// lblPanelTitle
			// 
			this.lblPanelTitle.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblPanelTitle.Location = new System.Drawing.Point(20, 0);
			this.lblPanelTitle.Name = "lblPanelTitle";
			this.lblPanelTitle.Size = new System.Drawing.Size(84, 20);
			this.lblPanelTitle.TabIndex = 23;
			this.lblPanelTitle.Text = "Panel title";
			// 
			// contentPanel
			// 
			this.contentPanel.Location = new System.Drawing.Point(0, 20);
			this.contentPanel.Name = "contentPanel";
			this.contentPanel.Size = new System.Drawing.Size(500, 112);
			this.contentPanel.TabIndex = 24;
			// 
			// pbButton
			// 
			this.pbButton.BackColor = System.Drawing.Color.Transparent;
			this.pbButton.Image = ((System.Drawing.Image)(resources.GetObject("pbButton.Image")));
			this.pbButton.Location = new System.Drawing.Point(0, 0);
			this.pbButton.Name = "pbButton";
			this.pbButton.Size = new System.Drawing.Size(20, 20);
			this.pbButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbButton.TabIndex = 25;
			this.pbButton.TabStop = false;
			this.pbButton.Click += new System.EventHandler(this.pbButton_Click);
			// 
			// horizontalLine
			// 
			this.horizontalLine.Location = new System.Drawing.Point(108, 8);
			this.horizontalLine.Name = "horizontalLine";
			this.horizontalLine.Size = new System.Drawing.Size(388, 8);
			this.horizontalLine.TabIndex = 26;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "collapsible_closed_base.png");
			this.imageList.Images.SetKeyName(1, "collapsible_closed_hover.png");
			this.imageList.Images.SetKeyName(2, "collapsible_open_base.png");
			this.imageList.Images.SetKeyName(3, "collapsible_open_hover.png");
			// 
			// CollapsiblePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.horizontalLine);
			this.Controls.Add(this.pbButton);
			this.Controls.Add(this.contentPanel);
			this.Controls.Add(this.lblPanelTitle);
			this.Name = "CollapsiblePanel";
			this.Size = new System.Drawing.Size(500, 132);
			((System.ComponentModel.ISupportInitialize)(this.pbButton)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label lblPanelTitle;
		private System.Windows.Forms.Panel contentPanel;
		private System.Windows.Forms.PictureBox pbButton;
		private Bridarix.Utils.GUI.CommonControls.HorizontalLine horizontalLine;
		private System.Windows.Forms.ImageList imageList;
	}
}
