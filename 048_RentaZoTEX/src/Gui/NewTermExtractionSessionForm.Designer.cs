namespace RentaZo.TEX.Gui
{
    partial class NewTermExtractionSessionForm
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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.gbSources = new System.Windows.Forms.GroupBox();
            this.pnlSourcesTMs = new System.Windows.Forms.Panel();
            this.rbSourcesTMsSelected = new System.Windows.Forms.RadioButton();
            this.rbSourcesTMsPrimary = new System.Windows.Forms.RadioButton();
            this.rbSourcesTMsAll = new System.Windows.Forms.RadioButton();
            this.cbSourcesTMs = new System.Windows.Forms.CheckBox();
            this.pnlSourcesLiveDocs = new System.Windows.Forms.Panel();
            this.rbSourcesLiveDocsSelected = new System.Windows.Forms.RadioButton();
            this.rbSourcesLiveDocsAllShown = new System.Windows.Forms.RadioButton();
            this.cbSourcesLiveDocs = new System.Windows.Forms.CheckBox();
            this.pnlSourcesTranlsDocs = new System.Windows.Forms.Panel();
            this.rbSourcesTranslDocsSelected = new System.Windows.Forms.RadioButton();
            this.rbSourceTransDocsEvery = new System.Windows.Forms.RadioButton();
            this.cbSourcesTranslationDocs = new System.Windows.Forms.CheckBox();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.txtLengthFactor = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.pnlTBLookupPerform = new System.Windows.Forms.Panel();
            this.rbTBLookupAll = new System.Windows.Forms.RadioButton();
            this.rbTBLookupHighestRank = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.cbTBLookupPerformTBLookup = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbOptionsExprDelimiters = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.cbOptionsIgnoreWordsWithNumbers = new System.Windows.Forms.CheckBox();
            this.tbOptionsSingleWordMinLength = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbOptionsSingleWordMinFreq = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbOptionsMinFreq = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbOptionsMaxExprLength = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.gbStopwords = new System.Windows.Forms.GroupBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbSources.SuspendLayout();
            this.pnlSourcesTMs.SuspendLayout();
            this.pnlSourcesLiveDocs.SuspendLayout();
            this.pnlSourcesTranlsDocs.SuspendLayout();
            this.gbOptions.SuspendLayout();
            this.pnlTBLookupPerform.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(160, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Session &name";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbName.Location = new System.Drawing.Point(168, 8);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(556, 24);
            this.tbName.TabIndex = 1;
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // gbSources
            // 
            this.gbSources.Controls.Add(this.pnlSourcesTMs);
            this.gbSources.Controls.Add(this.cbSourcesTMs);
            this.gbSources.Controls.Add(this.pnlSourcesLiveDocs);
            this.gbSources.Controls.Add(this.cbSourcesLiveDocs);
            this.gbSources.Controls.Add(this.pnlSourcesTranlsDocs);
            this.gbSources.Controls.Add(this.cbSourcesTranslationDocs);
            this.gbSources.Location = new System.Drawing.Point(8, 44);
            this.gbSources.Name = "gbSources";
            this.gbSources.Size = new System.Drawing.Size(716, 108);
            this.gbSources.TabIndex = 2;
            this.gbSources.TabStop = false;
            this.gbSources.Text = "Sources";
            // 
            // pnlSourcesTMs
            // 
            this.pnlSourcesTMs.Controls.Add(this.rbSourcesTMsSelected);
            this.pnlSourcesTMs.Controls.Add(this.rbSourcesTMsPrimary);
            this.pnlSourcesTMs.Controls.Add(this.rbSourcesTMsAll);
            this.pnlSourcesTMs.Location = new System.Drawing.Point(260, 40);
            this.pnlSourcesTMs.Name = "pnlSourcesTMs";
            this.pnlSourcesTMs.Size = new System.Drawing.Size(212, 64);
            this.pnlSourcesTMs.TabIndex = 3;
            // 
            // rbSourcesTMsSelected
            // 
            this.rbSourcesTMsSelected.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesTMsSelected.Location = new System.Drawing.Point(0, 40);
            this.rbSourcesTMsSelected.Name = "rbSourcesTMsSelected";
            this.rbSourcesTMsSelected.Size = new System.Drawing.Size(208, 20);
            this.rbSourcesTMsSelected.TabIndex = 2;
            this.rbSourcesTMsSelected.Text = "Selected TMs";
            this.rbSourcesTMsSelected.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesTMsSelected.UseVisualStyleBackColor = true;
            // 
            // rbSourcesTMsPrimary
            // 
            this.rbSourcesTMsPrimary.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesTMsPrimary.Location = new System.Drawing.Point(0, 20);
            this.rbSourcesTMsPrimary.Name = "rbSourcesTMsPrimary";
            this.rbSourcesTMsPrimary.Size = new System.Drawing.Size(208, 20);
            this.rbSourcesTMsPrimary.TabIndex = 1;
            this.rbSourcesTMsPrimary.Text = "Primary TM";
            this.rbSourcesTMsPrimary.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesTMsPrimary.UseVisualStyleBackColor = true;
            // 
            // rbSourcesTMsAll
            // 
            this.rbSourcesTMsAll.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesTMsAll.Checked = true;
            this.rbSourcesTMsAll.Location = new System.Drawing.Point(0, 0);
            this.rbSourcesTMsAll.Name = "rbSourcesTMsAll";
            this.rbSourcesTMsAll.Size = new System.Drawing.Size(208, 21);
            this.rbSourcesTMsAll.TabIndex = 0;
            this.rbSourcesTMsAll.TabStop = true;
            this.rbSourcesTMsAll.Text = "All memories in project";
            this.rbSourcesTMsAll.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesTMsAll.UseVisualStyleBackColor = true;
            // 
            // cbSourcesTMs
            // 
            this.cbSourcesTMs.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbSourcesTMs.Location = new System.Drawing.Point(244, 20);
            this.cbSourcesTMs.Name = "cbSourcesTMs";
            this.cbSourcesTMs.Size = new System.Drawing.Size(228, 20);
            this.cbSourcesTMs.TabIndex = 2;
            this.cbSourcesTMs.Text = "Translation &memories";
            this.cbSourcesTMs.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbSourcesTMs.UseVisualStyleBackColor = true;
            this.cbSourcesTMs.CheckedChanged += new System.EventHandler(this.cbSourcesTMs_CheckedChanged);
            // 
            // pnlSourcesLiveDocs
            // 
            this.pnlSourcesLiveDocs.Controls.Add(this.rbSourcesLiveDocsSelected);
            this.pnlSourcesLiveDocs.Controls.Add(this.rbSourcesLiveDocsAllShown);
            this.pnlSourcesLiveDocs.Location = new System.Drawing.Point(496, 40);
            this.pnlSourcesLiveDocs.Name = "pnlSourcesLiveDocs";
            this.pnlSourcesLiveDocs.Size = new System.Drawing.Size(212, 40);
            this.pnlSourcesLiveDocs.TabIndex = 5;
            // 
            // rbSourcesLiveDocsSelected
            // 
            this.rbSourcesLiveDocsSelected.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesLiveDocsSelected.Location = new System.Drawing.Point(0, 20);
            this.rbSourcesLiveDocsSelected.Name = "rbSourcesLiveDocsSelected";
            this.rbSourcesLiveDocsSelected.Size = new System.Drawing.Size(208, 20);
            this.rbSourcesLiveDocsSelected.TabIndex = 1;
            this.rbSourcesLiveDocsSelected.Text = "Selected documents";
            this.rbSourcesLiveDocsSelected.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesLiveDocsSelected.UseVisualStyleBackColor = true;
            // 
            // rbSourcesLiveDocsAllShown
            // 
            this.rbSourcesLiveDocsAllShown.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesLiveDocsAllShown.Checked = true;
            this.rbSourcesLiveDocsAllShown.Location = new System.Drawing.Point(0, 0);
            this.rbSourcesLiveDocsAllShown.Name = "rbSourcesLiveDocsAllShown";
            this.rbSourcesLiveDocsAllShown.Size = new System.Drawing.Size(208, 20);
            this.rbSourcesLiveDocsAllShown.TabIndex = 0;
            this.rbSourcesLiveDocsAllShown.TabStop = true;
            this.rbSourcesLiveDocsAllShown.Text = "All documents shown";
            this.rbSourcesLiveDocsAllShown.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesLiveDocsAllShown.UseVisualStyleBackColor = true;
            // 
            // cbSourcesLiveDocs
            // 
            this.cbSourcesLiveDocs.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbSourcesLiveDocs.Location = new System.Drawing.Point(480, 20);
            this.cbSourcesLiveDocs.Name = "cbSourcesLiveDocs";
            this.cbSourcesLiveDocs.Size = new System.Drawing.Size(228, 20);
            this.cbSourcesLiveDocs.TabIndex = 4;
            this.cbSourcesLiveDocs.Text = "&LiveDocs corpus documents";
            this.cbSourcesLiveDocs.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbSourcesLiveDocs.UseVisualStyleBackColor = true;
            this.cbSourcesLiveDocs.CheckedChanged += new System.EventHandler(this.cbSourcesLiveDocs_CheckedChanged);
            // 
            // pnlSourcesTranlsDocs
            // 
            this.pnlSourcesTranlsDocs.Controls.Add(this.rbSourcesTranslDocsSelected);
            this.pnlSourcesTranlsDocs.Controls.Add(this.rbSourceTransDocsEvery);
            this.pnlSourcesTranlsDocs.Location = new System.Drawing.Point(24, 40);
            this.pnlSourcesTranlsDocs.Name = "pnlSourcesTranlsDocs";
            this.pnlSourcesTranlsDocs.Size = new System.Drawing.Size(212, 45);
            this.pnlSourcesTranlsDocs.TabIndex = 1;
            // 
            // rbSourcesTranslDocsSelected
            // 
            this.rbSourcesTranslDocsSelected.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesTranslDocsSelected.Location = new System.Drawing.Point(0, 20);
            this.rbSourcesTranslDocsSelected.Name = "rbSourcesTranslDocsSelected";
            this.rbSourcesTranslDocsSelected.Size = new System.Drawing.Size(208, 20);
            this.rbSourcesTranslDocsSelected.TabIndex = 1;
            this.rbSourcesTranslDocsSelected.Text = "&Selected documents";
            this.rbSourcesTranslDocsSelected.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourcesTranslDocsSelected.UseVisualStyleBackColor = true;
            // 
            // rbSourceTransDocsEvery
            // 
            this.rbSourceTransDocsEvery.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourceTransDocsEvery.Checked = true;
            this.rbSourceTransDocsEvery.Location = new System.Drawing.Point(0, 0);
            this.rbSourceTransDocsEvery.Name = "rbSourceTransDocsEvery";
            this.rbSourceTransDocsEvery.Size = new System.Drawing.Size(208, 20);
            this.rbSourceTransDocsEvery.TabIndex = 0;
            this.rbSourceTransDocsEvery.TabStop = true;
            this.rbSourceTransDocsEvery.Text = "E&very document";
            this.rbSourceTransDocsEvery.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSourceTransDocsEvery.UseVisualStyleBackColor = true;
            // 
            // cbSourcesTranslationDocs
            // 
            this.cbSourcesTranslationDocs.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbSourcesTranslationDocs.Location = new System.Drawing.Point(8, 20);
            this.cbSourcesTranslationDocs.Name = "cbSourcesTranslationDocs";
            this.cbSourcesTranslationDocs.Size = new System.Drawing.Size(228, 20);
            this.cbSourcesTranslationDocs.TabIndex = 0;
            this.cbSourcesTranslationDocs.Text = "&Translation documents";
            this.cbSourcesTranslationDocs.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbSourcesTranslationDocs.UseVisualStyleBackColor = true;
            this.cbSourcesTranslationDocs.CheckedChanged += new System.EventHandler(this.cbSourcesTranslationDocs_CheckedChanged);
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.txtLengthFactor);
            this.gbOptions.Controls.Add(this.label6);
            this.gbOptions.Controls.Add(this.pnlTBLookupPerform);
            this.gbOptions.Controls.Add(this.label4);
            this.gbOptions.Controls.Add(this.cbTBLookupPerformTBLookup);
            this.gbOptions.Controls.Add(this.label3);
            this.gbOptions.Controls.Add(this.tbOptionsExprDelimiters);
            this.gbOptions.Controls.Add(this.label11);
            this.gbOptions.Controls.Add(this.label10);
            this.gbOptions.Controls.Add(this.cbOptionsIgnoreWordsWithNumbers);
            this.gbOptions.Controls.Add(this.tbOptionsSingleWordMinLength);
            this.gbOptions.Controls.Add(this.label9);
            this.gbOptions.Controls.Add(this.tbOptionsSingleWordMinFreq);
            this.gbOptions.Controls.Add(this.label7);
            this.gbOptions.Controls.Add(this.tbOptionsMinFreq);
            this.gbOptions.Controls.Add(this.label5);
            this.gbOptions.Controls.Add(this.tbOptionsMaxExprLength);
            this.gbOptions.Controls.Add(this.label2);
            this.gbOptions.Location = new System.Drawing.Point(8, 156);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(716, 184);
            this.gbOptions.TabIndex = 3;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            // 
            // txtLengthFactor
            // 
            this.txtLengthFactor.Location = new System.Drawing.Point(244, 116);
            this.txtLengthFactor.Name = "txtLengthFactor";
            this.txtLengthFactor.Size = new System.Drawing.Size(36, 20);
            this.txtLengthFactor.TabIndex = 8;
            this.txtLengthFactor.Text = "1.5";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 116);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(236, 20);
            this.label6.TabIndex = 7;
            this.label6.Text = "Length facto&r";
            // 
            // pnlTBLookupPerform
            // 
            this.pnlTBLookupPerform.Controls.Add(this.rbTBLookupAll);
            this.pnlTBLookupPerform.Controls.Add(this.rbTBLookupHighestRank);
            this.pnlTBLookupPerform.Location = new System.Drawing.Point(432, 136);
            this.pnlTBLookupPerform.Name = "pnlTBLookupPerform";
            this.pnlTBLookupPerform.Size = new System.Drawing.Size(280, 44);
            this.pnlTBLookupPerform.TabIndex = 17;
            // 
            // rbTBLookupAll
            // 
            this.rbTBLookupAll.Checked = true;
            this.rbTBLookupAll.Location = new System.Drawing.Point(0, 0);
            this.rbTBLookupAll.Name = "rbTBLookupAll";
            this.rbTBLookupAll.Size = new System.Drawing.Size(280, 20);
            this.rbTBLookupAll.TabIndex = 0;
            this.rbTBLookupAll.TabStop = true;
            this.rbTBLookupAll.Text = "All term bases in project";
            this.rbTBLookupAll.UseVisualStyleBackColor = true;
            // 
            // rbTBLookupHighestRank
            // 
            this.rbTBLookupHighestRank.Location = new System.Drawing.Point(0, 20);
            this.rbTBLookupHighestRank.Name = "rbTBLookupHighestRank";
            this.rbTBLookupHighestRank.Size = new System.Drawing.Size(280, 20);
            this.rbTBLookupHighestRank.TabIndex = 1;
            this.rbTBLookupHighestRank.TabStop = true;
            this.rbTBLookupHighestRank.Text = "Term base with the highest rank only";
            this.rbTBLookupHighestRank.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label4.Location = new System.Drawing.Point(408, 92);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(300, 20);
            this.label4.TabIndex = 15;
            this.label4.Text = "Term base lookup";
            // 
            // cbTBLookupPerformTBLookup
            // 
            this.cbTBLookupPerformTBLookup.Location = new System.Drawing.Point(412, 116);
            this.cbTBLookupPerformTBLookup.Name = "cbTBLookupPerformTBLookup";
            this.cbTBLookupPerformTBLookup.Size = new System.Drawing.Size(296, 20);
            this.cbTBLookupPerformTBLookup.TabIndex = 16;
            this.cbTBLookupPerformTBLookup.Text = "Loo&k up candidates";
            this.cbTBLookupPerformTBLookup.UseVisualStyleBackColor = true;
            this.cbTBLookupPerformTBLookup.CheckedChanged += new System.EventHandler(this.cbTBLookupPerformTBLookup_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label3.Location = new System.Drawing.Point(8, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(236, 20);
            this.label3.TabIndex = 0;
            this.label3.Text = "General";
            // 
            // tbOptionsExprDelimiters
            // 
            this.tbOptionsExprDelimiters.Location = new System.Drawing.Point(244, 92);
            this.tbOptionsExprDelimiters.Name = "tbOptionsExprDelimiters";
            this.tbOptionsExprDelimiters.Size = new System.Drawing.Size(152, 20);
            this.tbOptionsExprDelimiters.TabIndex = 6;
            this.tbOptionsExprDelimiters.Text = ",:;";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 92);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(236, 20);
            this.label11.TabIndex = 5;
            this.label11.Text = "Expression delimiters";
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label10.Location = new System.Drawing.Point(408, 20);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(300, 20);
            this.label10.TabIndex = 10;
            this.label10.Text = "Single-word terms";
            // 
            // cbOptionsIgnoreWordsWithNumbers
            // 
            this.cbOptionsIgnoreWordsWithNumbers.Location = new System.Drawing.Point(12, 144);
            this.cbOptionsIgnoreWordsWithNumbers.Name = "cbOptionsIgnoreWordsWithNumbers";
            this.cbOptionsIgnoreWordsWithNumbers.Size = new System.Drawing.Size(316, 20);
            this.cbOptionsIgnoreWordsWithNumbers.TabIndex = 9;
            this.cbOptionsIgnoreWordsWithNumbers.Text = "Ignore words with n&umbers";
            this.cbOptionsIgnoreWordsWithNumbers.UseVisualStyleBackColor = true;
            // 
            // tbOptionsSingleWordMinLength
            // 
            this.tbOptionsSingleWordMinLength.Location = new System.Drawing.Point(644, 44);
            this.tbOptionsSingleWordMinLength.Name = "tbOptionsSingleWordMinLength";
            this.tbOptionsSingleWordMinLength.Size = new System.Drawing.Size(36, 20);
            this.tbOptionsSingleWordMinLength.TabIndex = 12;
            this.tbOptionsSingleWordMinLength.Text = "3";
            this.tbOptionsSingleWordMinLength.TextChanged += new System.EventHandler(this.textBoxTextChanged_NumberOnly);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(408, 44);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(236, 20);
            this.label9.TabIndex = 11;
            this.label9.Text = "Minimum l&ength (characters)";
            // 
            // tbOptionsSingleWordMinFreq
            // 
            this.tbOptionsSingleWordMinFreq.Location = new System.Drawing.Point(644, 68);
            this.tbOptionsSingleWordMinFreq.Name = "tbOptionsSingleWordMinFreq";
            this.tbOptionsSingleWordMinFreq.Size = new System.Drawing.Size(36, 20);
            this.tbOptionsSingleWordMinFreq.TabIndex = 14;
            this.tbOptionsSingleWordMinFreq.Text = "3";
            this.tbOptionsSingleWordMinFreq.TextChanged += new System.EventHandler(this.textBoxTextChanged_NumberOnly);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(408, 68);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(236, 20);
            this.label7.TabIndex = 13;
            this.label7.Text = "Minimum frequenc&y";
            // 
            // tbOptionsMinFreq
            // 
            this.tbOptionsMinFreq.Location = new System.Drawing.Point(244, 68);
            this.tbOptionsMinFreq.Name = "tbOptionsMinFreq";
            this.tbOptionsMinFreq.Size = new System.Drawing.Size(36, 20);
            this.tbOptionsMinFreq.TabIndex = 4;
            this.tbOptionsMinFreq.Text = "3";
            this.tbOptionsMinFreq.TextChanged += new System.EventHandler(this.textBoxTextChanged_NumberOnly);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 68);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(236, 20);
            this.label5.TabIndex = 3;
            this.label5.Text = "Minimum &frequency";
            // 
            // tbOptionsMaxExprLength
            // 
            this.tbOptionsMaxExprLength.Location = new System.Drawing.Point(244, 44);
            this.tbOptionsMaxExprLength.Name = "tbOptionsMaxExprLength";
            this.tbOptionsMaxExprLength.Size = new System.Drawing.Size(36, 20);
            this.tbOptionsMaxExprLength.TabIndex = 2;
            this.tbOptionsMaxExprLength.Text = "4";
            this.tbOptionsMaxExprLength.TextChanged += new System.EventHandler(this.textBoxTextChanged_NumberOnly);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(236, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "Ma&ximum length (words)";
            // 
            // gbStopwords
            // 
            this.gbStopwords.Location = new System.Drawing.Point(8, 344);
            this.gbStopwords.Name = "gbStopwords";
            this.gbStopwords.Padding = new System.Windows.Forms.Padding(8, 4, 8, 8);
            this.gbStopwords.Size = new System.Drawing.Size(716, 188);
            this.gbStopwords.TabIndex = 4;
            this.gbStopwords.TabStop = false;
            this.gbStopwords.Text = "Stop words";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(452, 540);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(544, 540);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(636, 540);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 23);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // NewTermExtractionSessionForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(732, 573);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gbStopwords);
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.gbSources);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewTermExtractionSessionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Extract candidates";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.NewTermExtractionSessionForm_HelpRequested);
            this.gbSources.ResumeLayout(false);
            this.pnlSourcesTMs.ResumeLayout(false);
            this.pnlSourcesLiveDocs.ResumeLayout(false);
            this.pnlSourcesTranlsDocs.ResumeLayout(false);
            this.gbOptions.ResumeLayout(false);
            this.gbOptions.PerformLayout();
            this.pnlTBLookupPerform.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.GroupBox gbSources;
        private System.Windows.Forms.Panel pnlSourcesTMs;
        private System.Windows.Forms.RadioButton rbSourcesTMsSelected;
        private System.Windows.Forms.RadioButton rbSourcesTMsPrimary;
        private System.Windows.Forms.RadioButton rbSourcesTMsAll;
        private System.Windows.Forms.CheckBox cbSourcesTMs;
        private System.Windows.Forms.Panel pnlSourcesLiveDocs;
        private System.Windows.Forms.RadioButton rbSourcesLiveDocsSelected;
        private System.Windows.Forms.RadioButton rbSourcesLiveDocsAllShown;
        private System.Windows.Forms.CheckBox cbSourcesLiveDocs;
        private System.Windows.Forms.Panel pnlSourcesTranlsDocs;
        private System.Windows.Forms.RadioButton rbSourcesTranslDocsSelected;
        private System.Windows.Forms.RadioButton rbSourceTransDocsEvery;
        private System.Windows.Forms.CheckBox cbSourcesTranslationDocs;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.TextBox tbOptionsMaxExprLength;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox cbOptionsIgnoreWordsWithNumbers;
        private System.Windows.Forms.TextBox tbOptionsSingleWordMinLength;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbOptionsSingleWordMinFreq;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbOptionsMinFreq;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbOptionsExprDelimiters;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.RadioButton rbTBLookupHighestRank;
        private System.Windows.Forms.RadioButton rbTBLookupAll;
        private System.Windows.Forms.CheckBox cbTBLookupPerformTBLookup;
        private System.Windows.Forms.GroupBox gbStopwords;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Panel pnlTBLookupPerform;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtLengthFactor;
        private System.Windows.Forms.Label label6;
    }
}
