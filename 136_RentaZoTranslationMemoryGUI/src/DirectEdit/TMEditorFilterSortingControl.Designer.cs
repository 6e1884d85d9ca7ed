namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    partial class TMEditorFilterSortingControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TMEditorFilterSortingControl));
            this.label3 = new System.Windows.Forms.Label();
            this.cmbSort = new System.Windows.Forms.ComboBox();
            this.cbCaseSensitive = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnFlag = new RentaZo.Controls.FancyControls.ImageButton();
            this.txtSourceFilter = new System.Windows.Forms.TextBox();
            this.txtTargetFilter = new System.Windows.Forms.TextBox();
            this.lblFilter = new System.Windows.Forms.Label();
            this.btnFilter = new RentaZo.Controls.FancyControls.ImageButton();
            this.btnReset = new RentaZo.Controls.FancyControls.ImageButton();
            this.btnAscDesc = new RentaZo.Controls.FancyControls.ImageButton();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(655, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 21);
            this.label3.TabIndex = 18;
            this.label3.Text = "Sort";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbSort
            // 
            this.cmbSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSort.DropDownHeight = 245;
            this.cmbSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSort.DropDownWidth = 270;
            this.cmbSort.FormattingEnabled = true;
            this.cmbSort.IntegralHeight = false;
            this.cmbSort.Location = new System.Drawing.Point(762, 9);
            this.cmbSort.Name = "cmbSort";
            this.cmbSort.Size = new System.Drawing.Size(198, 21);
            this.cmbSort.TabIndex = 19;
            this.toolTip.SetToolTip(this.cmbSort, "Sort entries by");
            // 
            // cbCaseSensitive
            // 
            this.cbCaseSensitive.Font = new System.Drawing.Font("Times New Roman", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbCaseSensitive.Location = new System.Drawing.Point(3, 37);
            this.cbCaseSensitive.Name = "cbCaseSensitive";
            this.cbCaseSensitive.Size = new System.Drawing.Size(48, 20);
            this.cbCaseSensitive.TabIndex = 25;
            this.cbCaseSensitive.Text = "aA";
            this.toolTip.SetToolTip(this.cbCaseSensitive, "Search case sensitive");
            this.cbCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // btnFlag
            // 
            this.btnFlag.BackColor = System.Drawing.Color.Transparent;
            this.btnFlag.DisabledTooltipText = "";
            this.btnFlag.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("btnFlag.ImageActiveBase")));
            this.btnFlag.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("btnFlag.ImageActiveHover")));
            this.btnFlag.ImageInactive = ((System.Drawing.Image)(resources.GetObject("btnFlag.ImageInactive")));
            this.btnFlag.ImagePressed = null;
            this.btnFlag.Location = new System.Drawing.Point(3, 10);
            this.btnFlag.Name = "btnFlag";
            this.btnFlag.ShowDifferentDisabledTooltip = false;
            this.btnFlag.ShowLinkCursor = true;
            this.btnFlag.Size = new System.Drawing.Size(20, 20);
            this.btnFlag.SmoothEnabled = true;
            this.btnFlag.TabIndex = 20;
            this.toolTip.SetToolTip(this.btnFlag, "Only flagged");
            this.btnFlag.TooltipText = "";
            // 
            // txtSourceFilter
            // 
            this.txtSourceFilter.Location = new System.Drawing.Point(57, 37);
            this.txtSourceFilter.Name = "txtSourceFilter";
            this.txtSourceFilter.Size = new System.Drawing.Size(465, 20);
            this.txtSourceFilter.TabIndex = 28;
            this.txtSourceFilter.Enter += new System.EventHandler(this.txtSourceFilter_Enter);
            this.txtSourceFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSourceFilter_KeyDown);
            this.txtSourceFilter.Leave += new System.EventHandler(this.txtSourceFilter_Leave);
            // 
            // txtTargetFilter
            // 
            this.txtTargetFilter.Location = new System.Drawing.Point(524, 37);
            this.txtTargetFilter.Name = "txtTargetFilter";
            this.txtTargetFilter.Size = new System.Drawing.Size(459, 20);
            this.txtTargetFilter.TabIndex = 29;
            this.txtTargetFilter.Enter += new System.EventHandler(this.txtTargetFilter_Enter);
            this.txtTargetFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtTargetFilter_KeyDown);
            this.txtTargetFilter.Leave += new System.EventHandler(this.txtTargetFilter_Leave);
            // 
            // lblFilter
            // 
            this.lblFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFilter.AutoEllipsis = true;
            this.lblFilter.Location = new System.Drawing.Point(81, 4);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Size = new System.Drawing.Size(568, 26);
            this.lblFilter.TabIndex = 30;
            this.lblFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnFilter
            // 
            this.btnFilter.BackColor = System.Drawing.Color.Transparent;
            this.btnFilter.DisabledTooltipText = "";
            this.btnFilter.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("btnFilter.ImageActiveBase")));
            this.btnFilter.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("btnFilter.ImageActiveHover")));
            this.btnFilter.ImageInactive = ((System.Drawing.Image)(resources.GetObject("btnFilter.ImageInactive")));
            this.btnFilter.ImagePressed = null;
            this.btnFilter.Location = new System.Drawing.Point(29, 10);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.ShowDifferentDisabledTooltip = false;
            this.btnFilter.ShowLinkCursor = true;
            this.btnFilter.Size = new System.Drawing.Size(20, 20);
            this.btnFilter.SmoothEnabled = true;
            this.btnFilter.TabIndex = 15;
            this.btnFilter.TooltipText = "Filter";
            // 
            // btnReset
            // 
            this.btnReset.BackColor = System.Drawing.Color.Transparent;
            this.btnReset.DisabledTooltipText = "";
            this.btnReset.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("btnReset.ImageActiveBase")));
            this.btnReset.ImageActiveHover = ((System.Drawing.Image)(resources.GetObject("btnReset.ImageActiveHover")));
            this.btnReset.ImageInactive = ((System.Drawing.Image)(resources.GetObject("btnReset.ImageInactive")));
            this.btnReset.ImagePressed = null;
            this.btnReset.Location = new System.Drawing.Point(55, 10);
            this.btnReset.Name = "btnReset";
            this.btnReset.ShowDifferentDisabledTooltip = false;
            this.btnReset.ShowLinkCursor = true;
            this.btnReset.Size = new System.Drawing.Size(20, 20);
            this.btnReset.SmoothEnabled = true;
            this.btnReset.TabIndex = 17;
            this.btnReset.TooltipText = "Show all";
            // 
            // btnAscDesc
            // 
            this.btnAscDesc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAscDesc.BackColor = System.Drawing.Color.Transparent;
            this.btnAscDesc.DisabledTooltipText = "";
            this.btnAscDesc.ImageActiveBase = ((System.Drawing.Image)(resources.GetObject("btnAscDesc.ImageActiveBase")));
            this.btnAscDesc.ImageActiveHover = null;
            this.btnAscDesc.ImageInactive = null;
            this.btnAscDesc.ImagePressed = null;
            this.btnAscDesc.Location = new System.Drawing.Point(966, 9);
            this.btnAscDesc.Name = "btnAscDesc";
            this.btnAscDesc.ShowDifferentDisabledTooltip = false;
            this.btnAscDesc.ShowLinkCursor = true;
            this.btnAscDesc.Size = new System.Drawing.Size(20, 20);
            this.btnAscDesc.SmoothEnabled = true;
            this.btnAscDesc.TabIndex = 22;
            this.btnAscDesc.TooltipText = "";
            this.btnAscDesc.Click += new System.EventHandler(this.btnAscDesc_Click);
            // 
            // TMEditorFilterSortingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.lblFilter);
            this.Controls.Add(this.txtTargetFilter);
            this.Controls.Add(this.txtSourceFilter);
            this.Controls.Add(this.cbCaseSensitive);
            this.Controls.Add(this.btnAscDesc);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbSort);
            this.Controls.Add(this.btnFlag);
            this.Name = "TMEditorFilterSortingControl";
            this.Size = new System.Drawing.Size(989, 67);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private RentaZo.Controls.FancyControls.ImageButton btnFilter;
        private RentaZo.Controls.FancyControls.ImageButton btnReset;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbSort;
        private RentaZo.Controls.FancyControls.ImageButton btnFlag;
        private RentaZo.Controls.FancyControls.ImageButton btnAscDesc;
        private System.Windows.Forms.CheckBox cbCaseSensitive;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TextBox txtSourceFilter;
        private System.Windows.Forms.TextBox txtTargetFilter;
        private System.Windows.Forms.Label lblFilter;
    }
}
