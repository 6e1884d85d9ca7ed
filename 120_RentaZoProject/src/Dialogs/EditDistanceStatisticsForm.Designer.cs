namespace RentaZo.Project.Dialogs
{
    public partial class EditDistanceStatisticsForm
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
			this.gbScope = new System.Windows.Forms.GroupBox();
			this.chkShowResultsForEachFile = new System.Windows.Forms.CheckBox();
			this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnExport = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnCalculate = new System.Windows.Forms.Button();
			this.webBrowser = new System.Windows.Forms.WebBrowser();
			this.gbWordCounts = new System.Windows.Forms.GroupBox();
			this.rbTradosLike = new System.Windows.Forms.RadioButton();
			this.rbmemoQ = new System.Windows.Forms.RadioButton();
			this.gBDistanceMeasurement = new System.Windows.Forms.GroupBox();
			this.rBFuzzy = new System.Windows.Forms.RadioButton();
			this.rBLevenshtein = new System.Windows.Forms.RadioButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.gbScope.SuspendLayout();
			this.gbWordCounts.SuspendLayout();
			this.gBDistanceMeasurement.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbScope
			// 
			this.gbScope.Controls.Add(this.chkShowResultsForEachFile);
			this.gbScope.Controls.Add(this.scopeSelectionControl);
			this.gbScope.Location = new System.Drawing.Point(8, 8);
			this.gbScope.Name = "gbScope";
			this.gbScope.Size = new System.Drawing.Size(392, 138);
			this.gbScope.TabIndex = 0;
			this.gbScope.TabStop = false;
			this.gbScope.Text = "Scope";
			// 
			// chkShowResultsForEachFile
			// 
			this.chkShowResultsForEachFile.Checked = true;
			this.chkShowResultsForEachFile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkShowResultsForEachFile.Location = new System.Drawing.Point(6, 107);
			this.chkShowResultsForEachFile.Name = "chkShowResultsForEachFile";
			this.chkShowResultsForEachFile.Size = new System.Drawing.Size(378, 20);
			this.chkShowResultsForEachFile.TabIndex = 2;
			this.chkShowResultsForEachFile.Text = "Show results for &each file";
			// 
			// scopeSelectionControl
			// 
			this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
			this.scopeSelectionControl.FromCursorIsAvailable = true;
			this.scopeSelectionControl.IncludeViewsIsAvailable = true;
			this.scopeSelectionControl.Location = new System.Drawing.Point(6, 26);
			this.scopeSelectionControl.Name = "scopeSelectionControl";
			this.scopeSelectionControl.OpennedDocsIsAvailable = true;
			this.scopeSelectionControl.ProjectIsAvailable = true;
			this.scopeSelectionControl.SelectedDocsIsAvailable = true;
			this.scopeSelectionControl.SelectionIsAvailable = true;
			this.scopeSelectionControl.Size = new System.Drawing.Size(375, 80);
			this.scopeSelectionControl.TabIndex = 1;
			this.scopeSelectionControl.TwoColumnsMode = true;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(634, 124);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(112, 22);
			this.btnHelp.TabIndex = 12;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnExport
			// 
			this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExport.Location = new System.Drawing.Point(634, 36);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(112, 22);
			this.btnExport.TabIndex = 10;
			this.btnExport.Text = "E&xport";
			this.btnExport.UseVisualStyleBackColor = true;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(634, 96);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(112, 22);
			this.btnClose.TabIndex = 11;
			this.btnClose.Text = "&Close";
			// 
			// btnCalculate
			// 
			this.btnCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCalculate.Location = new System.Drawing.Point(634, 8);
			this.btnCalculate.Name = "btnCalculate";
			this.btnCalculate.Size = new System.Drawing.Size(112, 22);
			this.btnCalculate.TabIndex = 9;
			this.btnCalculate.Text = "C&alculate";
			this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
			// 
			// webBrowser
			// 
			this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser.Location = new System.Drawing.Point(0, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Size = new System.Drawing.Size(734, 277);
			this.webBrowser.TabIndex = 13;
			// 
			// gbWordCounts
			// 
			this.gbWordCounts.Controls.Add(this.rbTradosLike);
			this.gbWordCounts.Controls.Add(this.rbmemoQ);
			this.gbWordCounts.Location = new System.Drawing.Point(408, 8);
			this.gbWordCounts.Name = "gbWordCounts";
			this.gbWordCounts.Size = new System.Drawing.Size(200, 68);
			this.gbWordCounts.TabIndex = 3;
			this.gbWordCounts.TabStop = false;
			this.gbWordCounts.Text = "Word counts";
			// 
			// rbTradosLike
			// 
			this.rbTradosLike.Location = new System.Drawing.Point(8, 44);
			this.rbTradosLike.Name = "rbTradosLike";
			this.rbTradosLike.Size = new System.Drawing.Size(188, 20);
			this.rbTradosLike.TabIndex = 5;
			this.rbTradosLike.Text = "TRADOS 2007-like";
			this.rbTradosLike.UseVisualStyleBackColor = true;
			// 
			// rbmemoQ
			// 
			this.rbmemoQ.Checked = true;
			this.rbmemoQ.Location = new System.Drawing.Point(8, 20);
			this.rbmemoQ.Name = "rbmemoQ";
			this.rbmemoQ.Size = new System.Drawing.Size(188, 20);
			this.rbmemoQ.TabIndex = 4;
			this.rbmemoQ.TabStop = true;
			this.rbmemoQ.Text = "rentaZo";
			this.rbmemoQ.UseVisualStyleBackColor = true;
			// 
			// gBDistanceMeasurement
			// 
			this.gBDistanceMeasurement.Controls.Add(this.rBFuzzy);
			this.gBDistanceMeasurement.Controls.Add(this.rBLevenshtein);
			this.gBDistanceMeasurement.Location = new System.Drawing.Point(409, 78);
			this.gBDistanceMeasurement.Name = "gBDistanceMeasurement";
			this.gBDistanceMeasurement.Size = new System.Drawing.Size(200, 68);
			this.gBDistanceMeasurement.TabIndex = 6;
			this.gBDistanceMeasurement.TabStop = false;
			this.gBDistanceMeasurement.Text = "Distance measurement";
			// 
			// rBFuzzy
			// 
			this.rBFuzzy.AutoSize = true;
			this.rBFuzzy.Location = new System.Drawing.Point(7, 39);
			this.rBFuzzy.Name = "rBFuzzy";
			this.rBFuzzy.Size = new System.Drawing.Size(52, 17);
			this.rBFuzzy.TabIndex = 8;
			this.rBFuzzy.TabStop = true;
			this.rBFuzzy.Text = "Fuzzy";
			this.rBFuzzy.UseVisualStyleBackColor = true;
			// 
			// rBLevenshtein
			// 
			this.rBLevenshtein.AutoSize = true;
			this.rBLevenshtein.Location = new System.Drawing.Point(7, 19);
			this.rBLevenshtein.Name = "rBLevenshtein";
			this.rBLevenshtein.Size = new System.Drawing.Size(83, 17);
			this.rBLevenshtein.TabIndex = 7;
			this.rBLevenshtein.TabStop = true;
			this.rBLevenshtein.Text = "Levenshtein";
			this.rBLevenshtein.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.webBrowser);
			this.panel1.Location = new System.Drawing.Point(8, 152);
			this.panel1.MinimumSize = new System.Drawing.Size(20, 20);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(738, 281);
			this.panel1.TabIndex = 14;
			// 
			// EditDistanceStatisticsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(754, 442);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.gBDistanceMeasurement);
			this.Controls.Add(this.gbWordCounts);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.gbScope);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnCalculate);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(770, 480);
			this.Name = "EditDistanceStatisticsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Edit distance statistics";
			this.Load += new System.EventHandler(this.EditDistanceStatisticsForm_Load);
			this.gbScope.ResumeLayout(false);
			this.gbWordCounts.ResumeLayout(false);
			this.gBDistanceMeasurement.ResumeLayout(false);
			this.gBDistanceMeasurement.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.KeyPreview = true;

        }


        private System.Windows.Forms.GroupBox gbScope;
        private System.Windows.Forms.CheckBox chkShowResultsForEachFile;
        private RentaZo.Project.ScopeSelectionControl scopeSelectionControl;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnCalculate;
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.GroupBox gbWordCounts;
        private System.Windows.Forms.RadioButton rbTradosLike;
        private System.Windows.Forms.RadioButton rbmemoQ;
        private System.Windows.Forms.GroupBox gBDistanceMeasurement;
        private System.Windows.Forms.RadioButton rBFuzzy;
        private System.Windows.Forms.RadioButton rBLevenshtein;
        private System.Windows.Forms.Panel panel1;

        #endregion
    }
}
