#region Using directives

using System.Drawing;
using System.Windows.Forms;

#endregion

namespace RentaZo.Controls 
{
	public partial class TwoColumnVerticalCategorySelector
    {
        private System.ComponentModel.IContainer components;
        private Panel pnlBorder;
        private TableLayoutPanel tableLayoutPanel;
        private Label dummyLabel;

        private void InitializeComponent()
        {
            this.pnlBorder = new Panel();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.dummyLabel = new Label();
            this.pnlBorder.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBorder
            // 
            this.pnlBorder.BackColor = SystemColors.Window;
            this.pnlBorder.BorderStyle = BorderStyle.Fixed3D;
            this.pnlBorder.Controls.Add(this.tableLayoutPanel);
            this.pnlBorder.Dock = DockStyle.Fill;
            this.pnlBorder.Location = new Point(0, 0);
            this.pnlBorder.Margin = new Padding(0);
            this.pnlBorder.Name = "pnlBorder";
            this.pnlBorder.Size = new Size(252, 360);
            this.pnlBorder.TabIndex = 0;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 4;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.dummyLabel, 0, 0);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new Size(248, 356);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // dummyLabel
            // 
            this.dummyLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.dummyLabel, 4);
            this.dummyLabel.Dock = DockStyle.Top;
            this.dummyLabel.Location = new Point(3, 0);
            this.dummyLabel.Name = "dummyLabel";
            this.dummyLabel.Size = new Size(242, 13);
            this.dummyLabel.TabIndex = 0;
            // 
            // TwoColumnVerticalCategorySelector
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlBorder);
            this.Name = "TwoColumnVerticalCategorySelector";
            this.Size = new Size(252, 360);
            this.pnlBorder.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
