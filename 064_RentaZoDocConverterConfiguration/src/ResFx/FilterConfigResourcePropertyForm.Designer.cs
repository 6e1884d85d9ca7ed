namespace RentaZo.DocConverterConfiguration.ResFx
{
    partial class FilterConfigResourcePropertyForm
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
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.cbReadOnly = new System.Windows.Forms.CheckBox();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblFilter = new System.Windows.Forms.Label();
            this.listFilters = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlButtons.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Location = new System.Drawing.Point(0, 200);
            this.pnlButtons.Size = new System.Drawing.Size(568, 36);
            // 
            // pnlTop
            // 
            this.pnlTop.Size = new System.Drawing.Size(556, 52);
            this.pnlTop.TabIndex = 2;
            // 
            // BCancel
            // 
            this.BCancel.Location = new System.Drawing.Point(336, 8);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(452, 8);
            // 
            // bOK
            // 
            this.bOK.Location = new System.Drawing.Point(220, 8);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.cbReadOnly, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.tbDescription, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.label2, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.tbName, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.lblFilter, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.listFilters, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel.Location = new System.Drawing.Point(8, 68);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(556, 133);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // cbReadOnly
            // 
            this.cbReadOnly.Location = new System.Drawing.Point(120, 103);
            this.cbReadOnly.Margin = new System.Windows.Forms.Padding(0);
            this.cbReadOnly.Name = "cbReadOnly";
            this.cbReadOnly.Size = new System.Drawing.Size(436, 20);
            this.cbReadOnly.TabIndex = 3;
            this.cbReadOnly.Text = "R&ead-only";
            this.cbReadOnly.CheckedChanged += new System.EventHandler(this.ContentChanged);
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(120, 60);
            this.tbDescription.Margin = new System.Windows.Forms.Padding(0);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(436, 37);
            this.tbDescription.TabIndex = 2;
            this.tbDescription.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 60);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "&Description";
            // 
            // tbName
            // 
            this.tbName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tbName.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbName.Location = new System.Drawing.Point(120, 3);
            this.tbName.Margin = new System.Windows.Forms.Padding(0);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(436, 24);
            this.tbName.TabIndex = 0;
            this.tbName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbName_KeyPress);
            this.tbName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbName_KeyDown);
            this.tbName.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // lblFilter
            // 
            this.lblFilter.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblFilter.Location = new System.Drawing.Point(0, 35);
            this.lblFilter.Margin = new System.Windows.Forms.Padding(0);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Size = new System.Drawing.Size(114, 20);
            this.lblFilter.TabIndex = 3;
            this.lblFilter.Text = "&Filter";
            // 
            // listFilters
            // 
            this.listFilters.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.listFilters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listFilters.FormattingEnabled = true;
            this.listFilters.Location = new System.Drawing.Point(120, 34);
            this.listFilters.Margin = new System.Windows.Forms.Padding(0);
            this.listFilters.Name = "listFilters";
            this.listFilters.Size = new System.Drawing.Size(436, 21);
            this.listFilters.TabIndex = 1;
            this.listFilters.SelectedIndexChanged += new System.EventHandler(this.ContentChanged);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.Location = new System.Drawing.Point(0, 5);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(114, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "&Name";
            // 
            // FilterConfigResourcePropertyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(572, 236);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "FilterConfigResourcePropertyForm";
            this.ShowInTaskbar = false;
            this.Text = "Resource properties";
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.Controls.SetChildIndex(this.pnlButtons, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.pnlButtons.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        protected System.Windows.Forms.CheckBox cbReadOnly;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.TextBox tbDescription;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.TextBox tbName;
        protected System.Windows.Forms.Label lblFilter;
        private System.Windows.Forms.ComboBox listFilters;
    }
}
