using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Utils.Gui;

namespace RentaZo.DocConverters.ChainedConverter.UI
{
    partial class ChainedConverterConfigControl
    {
		private IContainer components;
		private Panel pActConfigPanel;
		private System.Windows.Forms.FlowLayoutPanel flpFilterNames;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.pActConfigPanel = new Panel();
			this.flpFilterNames = new System.Windows.Forms.FlowLayoutPanel();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();

			this.pActConfigPanel.Dock = DockStyle.Fill;
			this.pActConfigPanel.Location = new System.Drawing.Point(0, 10);
			this.pActConfigPanel.Margin = new System.Windows.Forms.Padding(0);
			this.pActConfigPanel.Name = "pActConfigPanel";
			this.pActConfigPanel.Size = new System.Drawing.Size(504, 538);
			this.pActConfigPanel.TabIndex = 2;

			this.flpFilterNames.HorizontalScroll.Maximum = 0;
            this.flpFilterNames.AutoScroll = false;
            this.flpFilterNames.VerticalScroll.Visible = false;
            this.flpFilterNames.AutoScroll = true;
			this.flpFilterNames.AutoSize = true;
			this.flpFilterNames.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flpFilterNames.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flpFilterNames.Location = new System.Drawing.Point(0, 0);
			this.flpFilterNames.Margin = new System.Windows.Forms.Padding(0);
			this.flpFilterNames.MaximumSize = new System.Drawing.Size(3000, 37);
			this.flpFilterNames.Name = "flpFilterNames";
			this.flpFilterNames.Padding = new System.Windows.Forms.Padding(0, 0, 7, 0);
			this.flpFilterNames.Size = new System.Drawing.Size(504, 1);
			this.flpFilterNames.TabIndex = 1;

			this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.flpFilterNames, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.pActConfigPanel, 0, 2);
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 3;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(504, 548);
			this.tableLayoutPanel.TabIndex = 0;

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ChainedConverterConfigControl";
			this.Size = new System.Drawing.Size(504, 548);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}
    }
}
