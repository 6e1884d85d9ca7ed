namespace RentaZo.Project.Dialogs.LanguageTerminal
{
	partial class LTObtainStatisticsForm
	{
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lblHint = new System.Windows.Forms.Label();
			this.rbCreateFullAnalysis = new System.Windows.Forms.RadioButton();
			this.gbAnalysis = new System.Windows.Forms.GroupBox();
			this.cbIncludeSpaces = new System.Windows.Forms.CheckBox();
			this.cbIncludeLockedRows = new System.Windows.Forms.CheckBox();
			this.cbHomogenity = new System.Windows.Forms.CheckBox();
			this.cbProjectTMsAndCorpora = new System.Windows.Forms.CheckBox();
			this.rbUseRawWordCounts = new System.Windows.Forms.RadioButton();
			this.gbTagMashup = new System.Windows.Forms.GroupBox();
			this.txtTagCharWeight = new System.Windows.Forms.TextBox();
			this.lblCharacters = new System.Windows.Forms.Label();
			this.lblTagWeight = new System.Windows.Forms.Label();
			this.txtTagWordWeight = new System.Windows.Forms.TextBox();
			this.lblWords = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.gbWordCounts = new System.Windows.Forms.GroupBox();
			this.rbTrados = new System.Windows.Forms.RadioButton();
			this.rbRentaZo = new System.Windows.Forms.RadioButton();
			this.gbAnalysis.SuspendLayout();
			this.gbTagMashup.SuspendLayout();
			this.gbWordCounts.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHint
			// 
			this.lblHint.AutoSize = true;
			this.lblHint.Location = new System.Drawing.Point( 8, 8 );
			this.lblHint.MaximumSize = new System.Drawing.Size( 480, 0 );
			this.lblHint.Name = "lblHint";
			this.lblHint.Size = new System.Drawing.Size( 450, 26 );
			this.lblHint.TabIndex = 0;
			this.lblHint.Text = "The selected documents must be analyzed before the quote is made. Please choose how this should happen.";
			// 
			// rbCreateFullAnalysis
			// 
			this.rbCreateFullAnalysis.Location = new System.Drawing.Point( 16, 48 );
			this.rbCreateFullAnalysis.Name = "rbCreateFullAnalysis";
			this.rbCreateFullAnalysis.Size = new System.Drawing.Size( 450, 17 );
			this.rbCreateFullAnalysis.TabIndex = 1;
			this.rbCreateFullAnalysis.TabStop = true;
			this.rbCreateFullAnalysis.Text = "Create a full analysis now";
			this.rbCreateFullAnalysis.UseVisualStyleBackColor = true;
			this.rbCreateFullAnalysis.CheckedChanged += new System.EventHandler( this.rbCreateFullAnalysis_CheckedChanged );
			// 
			// gbAnalysis
			// 
			this.gbAnalysis.Controls.Add( this.cbIncludeSpaces );
			this.gbAnalysis.Controls.Add( this.cbIncludeLockedRows );
			this.gbAnalysis.Controls.Add( this.cbHomogenity );
			this.gbAnalysis.Controls.Add( this.cbProjectTMsAndCorpora );
			this.gbAnalysis.Location = new System.Drawing.Point( 36, 76 );
			this.gbAnalysis.Name = "gbAnalysis";
			this.gbAnalysis.Size = new System.Drawing.Size( 412, 68 );
			this.gbAnalysis.TabIndex = 2;
			this.gbAnalysis.TabStop = false;
			this.gbAnalysis.Text = "Analysis";
			// 
			// cbIncludeSpaces
			// 
			this.cbIncludeSpaces.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbIncludeSpaces.ImeMode = System.Windows.Forms.ImeMode.On;
			this.cbIncludeSpaces.Location = new System.Drawing.Point( 208, 44 );
			this.cbIncludeSpaces.Name = "cbIncludeSpaces";
			this.cbIncludeSpaces.Size = new System.Drawing.Size( 200, 20 );
			this.cbIncludeSpaces.TabIndex = 3;
			this.cbIncludeSpaces.Text = "Inc&lude spaces in character count";
			this.cbIncludeSpaces.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// cbIncludeLockedRows
			// 
			this.cbIncludeLockedRows.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbIncludeLockedRows.Checked = true;
			this.cbIncludeLockedRows.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbIncludeLockedRows.Location = new System.Drawing.Point( 208, 20 );
			this.cbIncludeLockedRows.Name = "cbIncludeLockedRows";
			this.cbIncludeLockedRows.Size = new System.Drawing.Size( 200, 20 );
			this.cbIncludeLockedRows.TabIndex = 2;
			this.cbIncludeLockedRows.Text = "Include locked rows";
			this.cbIncludeLockedRows.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbIncludeLockedRows.UseVisualStyleBackColor = true;
			// 
			// cbHomogenity
			// 
			this.cbHomogenity.ImeMode = System.Windows.Forms.ImeMode.On;
			this.cbHomogenity.Location = new System.Drawing.Point( 8, 44 );
			this.cbHomogenity.Name = "cbHomogenity";
			this.cbHomogenity.Size = new System.Drawing.Size( 200, 20 );
			this.cbHomogenity.TabIndex = 1;
			this.cbHomogenity.Text = "Homogeneit&y";
			// 
			// cbProjectTMsAndCorpora
			// 
			this.cbProjectTMsAndCorpora.Checked = true;
			this.cbProjectTMsAndCorpora.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbProjectTMsAndCorpora.ImeMode = System.Windows.Forms.ImeMode.On;
			this.cbProjectTMsAndCorpora.Location = new System.Drawing.Point( 8, 20 );
			this.cbProjectTMsAndCorpora.Name = "cbProjectTMsAndCorpora";
			this.cbProjectTMsAndCorpora.Size = new System.Drawing.Size( 200, 20 );
			this.cbProjectTMsAndCorpora.TabIndex = 0;
			this.cbProjectTMsAndCorpora.Text = "Project &TMs and corpora";
			// 
			// rbUseRawWordCounts
			// 
			this.rbUseRawWordCounts.Location = new System.Drawing.Point( 16, 268 );
			this.rbUseRawWordCounts.Name = "rbUseRawWordCounts";
			this.rbUseRawWordCounts.Size = new System.Drawing.Size( 450, 17 );
			this.rbUseRawWordCounts.TabIndex = 5;
			this.rbUseRawWordCounts.TabStop = true;
			this.rbUseRawWordCounts.Text = "Use raw word counts";
			this.rbUseRawWordCounts.UseVisualStyleBackColor = true;
			this.rbUseRawWordCounts.CheckedChanged += new System.EventHandler( this.rbUseRawWordCounts_CheckedChanged );
			// 
			// gbTagMashup
			// 
			this.gbTagMashup.Controls.Add( this.txtTagCharWeight );
			this.gbTagMashup.Controls.Add( this.lblCharacters );
			this.gbTagMashup.Controls.Add( this.lblTagWeight );
			this.gbTagMashup.Controls.Add( this.txtTagWordWeight );
			this.gbTagMashup.Controls.Add( this.lblWords );
			this.gbTagMashup.Location = new System.Drawing.Point( 36, 208 );
			this.gbTagMashup.Name = "gbTagMashup";
			this.gbTagMashup.Size = new System.Drawing.Size( 412, 48 );
			this.gbTagMashup.TabIndex = 4;
			this.gbTagMashup.TabStop = false;
			this.gbTagMashup.Text = "Tags in word and character counts";
			// 
			// txtTagCharWeight
			// 
			this.txtTagCharWeight.Location = new System.Drawing.Point( 240, 18 );
			this.txtTagCharWeight.Name = "txtTagCharWeight";
			this.txtTagCharWeight.Size = new System.Drawing.Size( 36, 20 );
			this.txtTagCharWeight.TabIndex = 3;
			this.txtTagCharWeight.Text = "0.00";
			this.txtTagCharWeight.Leave += new System.EventHandler( this.txtTagWeight_Leave );
			// 
			// lblCharacters
			// 
			this.lblCharacters.Location = new System.Drawing.Point( 280, 20 );
			this.lblCharacters.Name = "lblCharacters";
			this.lblCharacters.Size = new System.Drawing.Size( 88, 20 );
			this.lblCharacters.TabIndex = 4;
			this.lblCharacters.Text = "character(s)";
			// 
			// lblTagWeight
			// 
			this.lblTagWeight.Location = new System.Drawing.Point( 8, 20 );
			this.lblTagWeight.Name = "lblTagWeight";
			this.lblTagWeight.Size = new System.Drawing.Size( 124, 20 );
			this.lblTagWeight.TabIndex = 0;
			this.lblTagWeight.Text = "Tag &weight";
			// 
			// txtTagWordWeight
			// 
			this.txtTagWordWeight.Location = new System.Drawing.Point( 136, 18 );
			this.txtTagWordWeight.Name = "txtTagWordWeight";
			this.txtTagWordWeight.Size = new System.Drawing.Size( 36, 20 );
			this.txtTagWordWeight.TabIndex = 1;
			this.txtTagWordWeight.Text = "0.00";
			this.txtTagWordWeight.Leave += new System.EventHandler( this.txtTagWeight_Leave );
			// 
			// lblWords
			// 
			this.lblWords.Location = new System.Drawing.Point( 176, 18 );
			this.lblWords.Name = "lblWords";
			this.lblWords.Size = new System.Drawing.Size( 60, 20 );
			this.lblWords.TabIndex = 2;
			this.lblWords.Text = "word";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnHelp.Location = new System.Drawing.Point( 400, 302 );
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size( 75, 23 );
			this.btnHelp.TabIndex = 8;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler( this.btnHelp_Click );
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point( 320, 302 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler( this.btnCancel_Click );
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnOk.Location = new System.Drawing.Point( 240, 302 );
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size( 75, 23 );
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler( this.btnOk_Click );
			// 
			// gbWordCounts
			// 
			this.gbWordCounts.Controls.Add( this.rbTrados );
			this.gbWordCounts.Controls.Add( this.rbRentaZo );
			this.gbWordCounts.Location = new System.Drawing.Point( 36, 152 );
			this.gbWordCounts.Name = "gbWordCounts";
			this.gbWordCounts.Size = new System.Drawing.Size( 412, 48 );
			this.gbWordCounts.TabIndex = 3;
			this.gbWordCounts.TabStop = false;
			this.gbWordCounts.Text = "Word counts";
			// 
			// rbTrados
			// 
			this.rbTrados.Location = new System.Drawing.Point( 208, 20 );
			this.rbTrados.Name = "rbTrados";
			this.rbTrados.Size = new System.Drawing.Size( 200, 20 );
			this.rbTrados.TabIndex = 1;
			this.rbTrados.Text = "TRADOS 2007-li&ke";
			// 
			// rbRentaZo
			// 
			this.rbRentaZo.Checked = true;
			this.rbRentaZo.Location = new System.Drawing.Point( 8, 20 );
			this.rbRentaZo.Name = "rbRentaZo";
			this.rbRentaZo.Size = new System.Drawing.Size( 200, 20 );
			this.rbRentaZo.TabIndex = 0;
			this.rbRentaZo.TabStop = true;
			this.rbRentaZo.Text = "memo&Q";
			// 
			// LTObtainStatisticsForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size( 484, 332 );
			this.Controls.Add( this.gbWordCounts );
			this.Controls.Add( this.btnOk );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnHelp );
			this.Controls.Add( this.gbTagMashup );
			this.Controls.Add( this.rbUseRawWordCounts );
			this.Controls.Add( this.gbAnalysis );
			this.Controls.Add( this.rbCreateFullAnalysis );
			this.Controls.Add( this.lblHint );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "LTObtainStatisticsForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Create statistics before assigning";
			this.gbAnalysis.ResumeLayout( false );
			this.gbTagMashup.ResumeLayout( false );
			this.gbTagMashup.PerformLayout();
			this.gbWordCounts.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblHint;
		private System.Windows.Forms.RadioButton rbCreateFullAnalysis;
		private System.Windows.Forms.GroupBox gbAnalysis;
		private System.Windows.Forms.CheckBox cbIncludeSpaces;
		private System.Windows.Forms.CheckBox cbIncludeLockedRows;
		private System.Windows.Forms.CheckBox cbHomogenity;
		private System.Windows.Forms.CheckBox cbProjectTMsAndCorpora;
		private System.Windows.Forms.RadioButton rbUseRawWordCounts;
		private System.Windows.Forms.GroupBox gbTagMashup;
		private System.Windows.Forms.TextBox txtTagCharWeight;
		private System.Windows.Forms.Label lblCharacters;
		private System.Windows.Forms.Label lblTagWeight;
		private System.Windows.Forms.TextBox txtTagWordWeight;
		private System.Windows.Forms.Label lblWords;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.GroupBox gbWordCounts;
		private System.Windows.Forms.RadioButton rbTrados;
		private System.Windows.Forms.RadioButton rbRentaZo;
	}
}
