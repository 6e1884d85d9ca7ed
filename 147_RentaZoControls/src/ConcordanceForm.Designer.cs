using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace RentaZo.Controls.Legacy
{
    public partial class ConcordanceForm
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grbSettings = new System.Windows.Forms.GroupBox();
            this.chkSearchTarget = new System.Windows.Forms.CheckBox();
            this.chkAddWildcards = new System.Windows.Forms.CheckBox();
            this.chkQuoteSelection = new System.Windows.Forms.CheckBox();
            this.lblTargetFilter = new System.Windows.Forms.Label();
            this.txtTargetFilter = new System.Windows.Forms.TextBox();
            this.labelTotalHitsVal = new System.Windows.Forms.Label();
            this.labelTotalHits = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.txtSource = new System.Windows.Forms.TextBox();
            this.btnGetConc = new System.Windows.Forms.Button();
            this.labelLimit = new System.Windows.Forms.Label();
            this.udLimit = new System.Windows.Forms.NumericUpDown();
            this.chkNumEq = new System.Windows.Forms.CheckBox();
            this.chkCaseSensitive = new System.Windows.Forms.CheckBox();
            this.txtTarget = new System.Windows.Forms.RichTextBox();
            this.btnInsert = new System.Windows.Forms.Button();
            this.btnInsertSelected = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.panelGrid = new System.Windows.Forms.Panel();
            this.btnSortMid = new System.Windows.Forms.Button();
            this.btnSortPost = new System.Windows.Forms.Button();
            this.btnSortPre = new System.Windows.Forms.Button();
            this.concordanceGrid1 = new RentaZo.Controls.ConcordanceGrid();
            this.btnHelp = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.chkCloseOnInsert = new System.Windows.Forms.CheckBox();
            this.pnlMeta = new System.Windows.Forms.Panel();
            this.hitMeta = new RentaZo.Controls.HitMetaControl();
            this.grbSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udLimit)).BeginInit();
            this.panelGrid.SuspendLayout();
            this.pnlMeta.SuspendLayout();
            this.SuspendLayout();
            // 
            // grbSettings
            // 
            this.grbSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grbSettings.Controls.Add(this.chkSearchTarget);
            this.grbSettings.Controls.Add(this.chkAddWildcards);
            this.grbSettings.Controls.Add(this.chkQuoteSelection);
            this.grbSettings.Controls.Add(this.lblTargetFilter);
            this.grbSettings.Controls.Add(this.txtTargetFilter);
            this.grbSettings.Controls.Add(this.labelTotalHitsVal);
            this.grbSettings.Controls.Add(this.labelTotalHits);
            this.grbSettings.Controls.Add(this.lblText);
            this.grbSettings.Controls.Add(this.txtSource);
            this.grbSettings.Controls.Add(this.btnGetConc);
            this.grbSettings.Controls.Add(this.labelLimit);
            this.grbSettings.Controls.Add(this.udLimit);
            this.grbSettings.Controls.Add(this.chkNumEq);
            this.grbSettings.Controls.Add(this.chkCaseSensitive);
            this.grbSettings.Location = new System.Drawing.Point(4, 4);
            this.grbSettings.Name = "grbSettings";
            this.grbSettings.Size = new System.Drawing.Size(718, 116);
            this.grbSettings.TabIndex = 0;
            this.grbSettings.TabStop = false;
            this.grbSettings.Text = "Settings";
            // 
            // chkSearchTarget
            // 
            this.chkSearchTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSearchTarget.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkSearchTarget.Location = new System.Drawing.Point(360, 88);
            this.chkSearchTarget.Name = "chkSearchTarget";
            this.chkSearchTarget.Size = new System.Drawing.Size(212, 20);
            this.chkSearchTarget.TabIndex = 14;
            this.chkSearchTarget.Text = "Search in ta&rget";
            this.chkSearchTarget.CheckedChanged += new System.EventHandler(this.chkSearchTarget_CheckedChanged);
            // 
            // chkAddWildcards
            // 
            this.chkAddWildcards.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkAddWildcards.Location = new System.Drawing.Point(8, 64);
            this.chkAddWildcards.Name = "chkAddWildcards";
            this.chkAddWildcards.Size = new System.Drawing.Size(348, 20);
            this.chkAddWildcards.TabIndex = 4;
            this.chkAddWildcards.Text = "Add &wildcards to selected text";
            this.chkAddWildcards.CheckedChanged += new System.EventHandler(this.chkAddWildcards_CheckedChanged);
            // 
            // chkQuoteSelection
            // 
            this.chkQuoteSelection.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkQuoteSelection.Location = new System.Drawing.Point(8, 40);
            this.chkQuoteSelection.Name = "chkQuoteSelection";
            this.chkQuoteSelection.Size = new System.Drawing.Size(348, 20);
            this.chkQuoteSelection.TabIndex = 3;
            this.chkQuoteSelection.Text = "Put selected text in &quotes";
            this.chkQuoteSelection.CheckedChanged += new System.EventHandler(this.chkQuoteSelection_CheckedChanged);
            // 
            // lblTargetFilter
            // 
            this.lblTargetFilter.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblTargetFilter.Location = new System.Drawing.Point(6, 88);
            this.lblTargetFilter.Name = "lblTargetFilter";
            this.lblTargetFilter.Size = new System.Drawing.Size(138, 21);
            this.lblTargetFilter.TabIndex = 5;
            this.lblTargetFilter.Text = "&Filter target";
            // 
            // txtTargetFilter
            // 
            this.txtTargetFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTargetFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtTargetFilter.Location = new System.Drawing.Point(144, 84);
            this.txtTargetFilter.Name = "txtTargetFilter";
            this.txtTargetFilter.Size = new System.Drawing.Size(208, 23);
            this.txtTargetFilter.TabIndex = 6;
            this.txtTargetFilter.TextChanged += new System.EventHandler(this.txtTargetFilter_TextChanged);
            // 
            // labelTotalHitsVal
            // 
            this.labelTotalHitsVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTotalHitsVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTotalHitsVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelTotalHitsVal.Location = new System.Drawing.Point(662, 69);
            this.labelTotalHitsVal.Name = "labelTotalHitsVal";
            this.labelTotalHitsVal.Size = new System.Drawing.Size(46, 22);
            this.labelTotalHitsVal.TabIndex = 13;
            this.labelTotalHitsVal.Text = "0";
            this.labelTotalHitsVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTotalHits
            // 
            this.labelTotalHits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTotalHits.Location = new System.Drawing.Point(576, 73);
            this.labelTotalHits.Name = "labelTotalHits";
            this.labelTotalHits.Size = new System.Drawing.Size(84, 17);
            this.labelTotalHits.TabIndex = 12;
            this.labelTotalHits.Text = "Total hits";
            // 
            // lblText
            // 
            this.lblText.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblText.Location = new System.Drawing.Point(6, 18);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(138, 20);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "&Text";
            // 
            // txtSource
            // 
            this.txtSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtSource.Location = new System.Drawing.Point(144, 14);
            this.txtSource.Name = "txtSource";
            this.txtSource.Size = new System.Drawing.Size(428, 23);
            this.txtSource.TabIndex = 1;
            // 
            // btnGetConc
            // 
            this.btnGetConc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGetConc.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnGetConc.Location = new System.Drawing.Point(583, 13);
            this.btnGetConc.Name = "btnGetConc";
            this.btnGetConc.Size = new System.Drawing.Size(125, 24);
            this.btnGetConc.TabIndex = 2;
            this.btnGetConc.Text = "Concor&dance";
            this.btnGetConc.Click += new System.EventHandler(this.btnGetConc_Click);
            // 
            // labelLimit
            // 
            this.labelLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLimit.ImeMode = System.Windows.Forms.ImeMode.On;
            this.labelLimit.Location = new System.Drawing.Point(576, 46);
            this.labelLimit.Name = "labelLimit";
            this.labelLimit.Size = new System.Drawing.Size(84, 20);
            this.labelLimit.TabIndex = 10;
            this.labelLimit.Text = "&Limit";
            // 
            // udLimit
            // 
            this.udLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.udLimit.Location = new System.Drawing.Point(662, 44);
            this.udLimit.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.udLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udLimit.Name = "udLimit";
            this.udLimit.Size = new System.Drawing.Size(46, 20);
            this.udLimit.TabIndex = 11;
            this.udLimit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udLimit.ValueChanged += new System.EventHandler(this.udLimit_ValueChanged);
            this.udLimit.Leave += new System.EventHandler(this.udLimit_Leave);
            // 
            // chkNumEq
            // 
            this.chkNumEq.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkNumEq.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkNumEq.Location = new System.Drawing.Point(360, 64);
            this.chkNumEq.Name = "chkNumEq";
            this.chkNumEq.Size = new System.Drawing.Size(212, 20);
            this.chkNumEq.TabIndex = 8;
            this.chkNumEq.Text = "&Numeric equivalence";
            this.chkNumEq.CheckedChanged += new System.EventHandler(this.chkNumEq_CheckedChanged);
            // 
            // chkCaseSensitive
            // 
            this.chkCaseSensitive.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkCaseSensitive.Location = new System.Drawing.Point(360, 40);
            this.chkCaseSensitive.Name = "chkCaseSensitive";
            this.chkCaseSensitive.Size = new System.Drawing.Size(212, 20);
            this.chkCaseSensitive.TabIndex = 7;
            this.chkCaseSensitive.Text = "Case &sensitive";
            this.chkCaseSensitive.CheckedChanged += new System.EventHandler(this.chkCaseSensitive_CheckedChanged);
            // 
            // txtTarget
            // 
            this.txtTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTarget.BackColor = System.Drawing.SystemColors.Window;
            this.txtTarget.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.txtTarget.HideSelection = false;
            this.txtTarget.Location = new System.Drawing.Point(304, 400);
            this.txtTarget.Name = "txtTarget";
            this.txtTarget.ReadOnly = true;
            this.txtTarget.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.txtTarget.Size = new System.Drawing.Size(418, 132);
            this.txtTarget.TabIndex = 3;
            this.txtTarget.Text = "";
            // 
            // btnInsert
            // 
            this.btnInsert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInsert.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnInsert.Location = new System.Drawing.Point(408, 540);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(100, 24);
            this.btnInsert.TabIndex = 5;
            this.btnInsert.Text = "&Insert";
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnInsertSelected
            // 
            this.btnInsertSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInsertSelected.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnInsertSelected.Location = new System.Drawing.Point(264, 540);
            this.btnInsertSelected.Name = "btnInsertSelected";
            this.btnInsertSelected.Size = new System.Drawing.Size(138, 24);
            this.btnInsertSelected.TabIndex = 4;
            this.btnInsertSelected.Text = "Insert &selected";
            this.btnInsertSelected.Click += new System.EventHandler(this.btnInsertSelected_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnClose.Location = new System.Drawing.Point(514, 540);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 24);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // panelGrid
            // 
            this.panelGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelGrid.Controls.Add(this.btnSortMid);
            this.panelGrid.Controls.Add(this.btnSortPost);
            this.panelGrid.Controls.Add(this.btnSortPre);
            this.panelGrid.Controls.Add(this.concordanceGrid1);
            this.panelGrid.Location = new System.Drawing.Point(4, 124);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(718, 272);
            this.panelGrid.TabIndex = 1;
            // 
            // btnSortMid
            // 
            this.btnSortMid.Location = new System.Drawing.Point(292, 0);
            this.btnSortMid.Name = "btnSortMid";
            this.btnSortMid.Size = new System.Drawing.Size(112, 22);
            this.btnSortMid.TabIndex = 1;
            this.btnSortMid.UseVisualStyleBackColor = true;
            this.btnSortMid.Click += new System.EventHandler(this.btnSortMid_Click);
            // 
            // btnSortPost
            // 
            this.btnSortPost.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnSortPost.Location = new System.Drawing.Point(402, 0);
            this.btnSortPost.Name = "btnSortPost";
            this.btnSortPost.Size = new System.Drawing.Size(292, 22);
            this.btnSortPost.TabIndex = 2;
            this.btnSortPost.Text = "Following text";
            this.btnSortPost.UseVisualStyleBackColor = true;
            this.btnSortPost.Click += new System.EventHandler(this.btnSortPost_Click);
            // 
            // btnSortPre
            // 
            this.btnSortPre.Location = new System.Drawing.Point(0, 0);
            this.btnSortPre.Name = "btnSortPre";
            this.btnSortPre.Size = new System.Drawing.Size(292, 22);
            this.btnSortPre.TabIndex = 0;
            this.btnSortPre.Text = "Preceding text";
            this.btnSortPre.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSortPre.UseVisualStyleBackColor = true;
            this.btnSortPre.Click += new System.EventHandler(this.btnSortPre_Click);
            // 
            // concordanceGrid1
            // 
            this.concordanceGrid1.ActiveRow = -1;
            this.concordanceGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.concordanceGrid1.BackColor = System.Drawing.SystemColors.Window;
            this.concordanceGrid1.BlockLayout = false;
            this.concordanceGrid1.ColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.concordanceGrid1.ColorInactive = System.Drawing.SystemColors.Window;
            this.concordanceGrid1.ForceLayoutFromTop = false;
            this.concordanceGrid1.Location = new System.Drawing.Point(0, 22);
            this.concordanceGrid1.MiddleWidth = 20;
            this.concordanceGrid1.Name = "concordanceGrid1";
            this.concordanceGrid1.NewFirstVisibleRow = -1;
            this.concordanceGrid1.NewLastVisibleRow = -2;
            this.concordanceGrid1.ScrollToActiveRow = false;
            this.concordanceGrid1.Size = new System.Drawing.Size(714, 246);
            this.concordanceGrid1.Source = null;
            this.concordanceGrid1.TabIndex = 3;
            this.concordanceGrid1.Resize += new System.EventHandler(this.concordanceGrid1_Resize);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(620, 540);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(100, 24);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // chkCloseOnInsert
            // 
            this.chkCloseOnInsert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkCloseOnInsert.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkCloseOnInsert.Checked = true;
            this.chkCloseOnInsert.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCloseOnInsert.Location = new System.Drawing.Point(8, 544);
            this.chkCloseOnInsert.Name = "chkCloseOnInsert";
            this.chkCloseOnInsert.Size = new System.Drawing.Size(252, 24);
            this.chkCloseOnInsert.TabIndex = 8;
            this.chkCloseOnInsert.Text = "Clo&se dialog on insert";
            this.chkCloseOnInsert.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkCloseOnInsert.UseVisualStyleBackColor = true;
            this.chkCloseOnInsert.CheckedChanged += new System.EventHandler(this.cbCloseOnInsert_CheckedChanged);
            // 
            // pnlMeta
            // 
            this.pnlMeta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMeta.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(96)))), ((int)(((byte)(101)))));
            this.pnlMeta.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlMeta.Controls.Add(this.hitMeta);
            this.pnlMeta.Location = new System.Drawing.Point(4, 400);
            this.pnlMeta.Name = "pnlMeta";
            this.pnlMeta.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.pnlMeta.Size = new System.Drawing.Size(296, 132);
            this.pnlMeta.TabIndex = 9;
            // 
            // hitMeta
            // 
            this.hitMeta.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hitMeta.Location = new System.Drawing.Point(2, 0);
            this.hitMeta.Name = "hitMeta";
            this.hitMeta.Size = new System.Drawing.Size(288, 128);
            this.hitMeta.TabIndex = 2;
            // 
            // ConcordanceForm
            // 
            this.AcceptButton = this.btnGetConc;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(725, 573);
            this.Controls.Add(this.pnlMeta);
            this.Controls.Add(this.chkCloseOnInsert);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.grbSettings);
            this.Controls.Add(this.panelGrid);
            this.Controls.Add(this.txtTarget);
            this.Controls.Add(this.btnInsert);
            this.Controls.Add(this.btnInsertSelected);
            this.Controls.Add(this.btnClose);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(713, 576);
            this.Name = "ConcordanceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Concordance";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConcordanceForm_KeyDown);
            this.grbSettings.ResumeLayout(false);
            this.grbSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udLimit)).EndInit();
            this.panelGrid.ResumeLayout(false);
            this.pnlMeta.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
	}
}
