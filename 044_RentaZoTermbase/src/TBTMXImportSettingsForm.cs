/*
 * Dialog that maps each language found in a TMX file to one of the term base's languages and
 * collects import options. isoIdx keeps, for each TMX language, the index of the chosen term base
 * language in the combo box, or -1 for none. Selecting in the list loads that index into the
 * combo, and changing the combo writes it back. Only when OK is clicked is the mapping turned into
 * the ISO list the caller reads, alongside the subject, domain and record-limit options.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Languages;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Settings dialog for importing a TMX file into a term base.
	/// </summary>
	public class TBTMXImportSettingsForm : Form
	{
		private int[] isoIdx;
		private List<string> iso;
		private System.ComponentModel.IContainer components;
		private GroupBox grpTMX;
		private Label lblSourceLangVal;
		private Label lblSourceLang;
		private Label lblCreationToolVal;
		private Label lblCreationTool;
		private Label lblNameVal;
		private Label lblName;
		private GroupBox grpLanguages;
		private GroupBox grpOptions;
		private Button btnOK;
		private Button btnCancel;
		private Button btnHelp;
		private ComboBox cmbLanguages;
		private ListBox lstLanguages;
		private CheckBox chkUseTMX;
		private CheckBox chkDefault;
		private Label lblSubject;
		private Label lblDate;
		private Label lblAuthor;
		private Label lblDomain;
		private CheckBox chkLimit;
		private NumericUpDown nudLimit;
		private TextBox txtSubjectVal;
		private TextBox txtDateVal;
		private TextBox txtAuthorVal;
		private TextBox txtDomainVal;
		private Label lblLangExplain;

		/// <summary>
		/// A list of *ISO* language codes in the same order as the TMX languages.
		/// </summary>
		public List<string> ISO
		{
			// Null until OK is clicked; after that it holds one entry per TMX language, in list
			// order, with null where no term base language was chosen.
			get { return iso; }
		}

		public bool UseTMXProperties
		{
			get { return chkUseTMX.Checked; }
		}

		public string DefaultSubject
		{
			// Returns an empty string unless the default-values box is checked, whatever the text
			// box holds.
			get { return chkDefault.Checked ? txtSubjectVal.Text : ""; }
		}

		public string DefaultDomain
		{
			get { return chkDefault.Checked ? txtDomainVal.Text : ""; }
		}

		public string DefaultAuthor
		{
			set { txtAuthorVal.Text = value; }
		}

		public System.DateTime DefaultDate
		{
			set
			{
				txtDateVal.Text = value.ToString(/* not with user's own format string: legacy dates will not render! */);
			}
		}

		public int RecordLimit
		{
			// Returns -1 when limiting is off; otherwise the spinner value, which the designer
			// caps at 1,000,000.
			get { return chkLimit.Checked ? ((int)nudLimit.Value) : -1; }
		}

		public TBTMXImportSettingsForm(System.Collections.Specialized.StringCollection tbLangs,
			List<string> nonisoTMXLangs, string name, string creationTool, string nonisoSourceLang)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			if (!string.IsNullOrEmpty(name))
				lblNameVal.Text = name;
			if (!string.IsNullOrEmpty(creationTool))
				lblCreationToolVal.Text = creationTool;
			if (!string.IsNullOrEmpty(nonisoSourceLang))
			{
				// The source code is shown as is, followed by its long language name in
				// parentheses when one is found.
				string longName = new Language(Bridarix.Utils.LanguageCodeMapper.GetIsoLanguageCodeFromNonIso(nonisoSourceLang)).LongName;
				lblSourceLangVal.Text = longName == null ? nonisoSourceLang : nonisoSourceLang + " (" + longName + ")";
			}

			isoIdx = new int[nonisoTMXLangs.Count];

			foreach (string lang in tbLangs)
				cmbLanguages.Items.Add(new Language(lang));

			for (int i = 0; i < nonisoTMXLangs.Count; i++)
			{
				string nonIso = nonisoTMXLangs[i];
				lstLanguages.Items.Add(nonIso);
				isoIdx[i] = -1;
				for (int j = 0; j < cmbLanguages.Items.Count; j++)
				{
					Language l = (Language)cmbLanguages.Items[j];
					// A TMX language is pre-matched to the first term base language whose ISO code
					// converts back to exactly that non-ISO code; with no match it stays at -1.
					if (Bridarix.Utils.LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(l.LangCode) == nonIso)
					{
						isoIdx[i] = j;
						break;
					}
				}
			}
			// Run once with nothing selected, so the combo starts disabled and blank, which is
			// what remains if the TMX has no languages; selecting the first item then fires the
			// handler again and enables the combo.
			lstLanguages_SelectedIndexChanged(null, null);

			if (lstLanguages.Items.Count > 0)
				lstLanguages.SelectedIndex = 0;
		}

		#region Event handlers

		private void btnOK_Click(object sender, EventArgs e)
		{
			iso = new List<string>(isoIdx.Length);
			for (int idx = 0; idx < isoIdx.Length; idx++)
				iso.Add(isoIdx[idx] == -1 ? null : ((Language)cmbLanguages.Items[isoIdx[idx]]).LangCode);
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			RentaZo.Controls.HelpHelper.ShowHelp("Term_base_TMX_import_settings_.html");
		}

		private void TBTMXImportSettingsForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
				btnHelp_Click(null, null);
		}

		private void lstLanguages_SelectedIndexChanged(object sender, EventArgs e)
		{
			int idx = lstLanguages.SelectedIndex;
			cmbLanguages.Enabled = idx >= 0;
			// Setting the combo's index fires its own change handler, which writes the same value
			// back into isoIdx, so the round trip leaves the mapping unchanged.
			cmbLanguages.SelectedIndex = idx >= 0 ? isoIdx[idx] : -1;
		}

		private void cmbLanguages_SelectedIndexChanged(object sender, EventArgs e)
		{
			int idx = lstLanguages.SelectedIndex;
			if (idx >= 0)
				isoIdx[idx] = cmbLanguages.SelectedIndex;
		}

		private void chkDefault_CheckedChanged(object sender, EventArgs e)
		{
			// Subject and domain become editable only while defaults are in use; author and date
			// stay read-only as set in the designer.
			txtSubjectVal.ReadOnly = txtDomainVal.ReadOnly = !chkDefault.Checked;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TBTMXImportSettingsForm));
			this.grpTMX = new System.Windows.Forms.GroupBox();
			this.lblSourceLangVal = new System.Windows.Forms.Label();
			this.lblSourceLang = new System.Windows.Forms.Label();
			this.lblCreationToolVal = new System.Windows.Forms.Label();
			this.lblCreationTool = new System.Windows.Forms.Label();
			this.lblNameVal = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.grpLanguages = new System.Windows.Forms.GroupBox();
			this.lblLangExplain = new System.Windows.Forms.Label();
			this.cmbLanguages = new System.Windows.Forms.ComboBox();
			this.lstLanguages = new System.Windows.Forms.ListBox();
			this.grpOptions = new System.Windows.Forms.GroupBox();
			this.txtDateVal = new System.Windows.Forms.TextBox();
			this.txtAuthorVal = new System.Windows.Forms.TextBox();
			this.txtDomainVal = new System.Windows.Forms.TextBox();
			this.txtSubjectVal = new System.Windows.Forms.TextBox();
			this.nudLimit = new System.Windows.Forms.NumericUpDown();
			this.chkLimit = new System.Windows.Forms.CheckBox();
			this.lblDate = new System.Windows.Forms.Label();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.lblDomain = new System.Windows.Forms.Label();
			this.lblSubject = new System.Windows.Forms.Label();
			this.chkDefault = new System.Windows.Forms.CheckBox();
			this.chkUseTMX = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.grpTMX.SuspendLayout();
			this.grpLanguages.SuspendLayout();
			this.grpOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudLimit)).BeginInit();
			this.SuspendLayout();
			// 
			// grpTMX
			// 
			this.grpTMX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpTMX.Controls.Add(this.lblSourceLangVal);
			this.grpTMX.Controls.Add(this.lblSourceLang);
			this.grpTMX.Controls.Add(this.lblCreationToolVal);
			this.grpTMX.Controls.Add(this.lblCreationTool);
			this.grpTMX.Controls.Add(this.lblNameVal);
			this.grpTMX.Controls.Add(this.lblName);
			this.grpTMX.Location = new System.Drawing.Point(4, 8);
			this.grpTMX.Name = "grpTMX";
			this.grpTMX.Size = new System.Drawing.Size(512, 79);
			this.grpTMX.TabIndex = 0;
			this.grpTMX.TabStop = false;
			this.grpTMX.Text = "TMX information";
			// 
			// lblSourceLangVal
			// 
			this.lblSourceLangVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblSourceLangVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblSourceLangVal.Location = new System.Drawing.Point(160, 56);
			this.lblSourceLangVal.Name = "lblSourceLangVal";
			this.lblSourceLangVal.Size = new System.Drawing.Size(346, 20);
			this.lblSourceLangVal.TabIndex = 5;
			this.lblSourceLangVal.Text = "<not available>";
			// 
			// lblSourceLang
			// 
			this.lblSourceLang.AutoSize = true;
			this.lblSourceLang.Location = new System.Drawing.Point(6, 57);
			this.lblSourceLang.Name = "lblSourceLang";
			this.lblSourceLang.Size = new System.Drawing.Size(88, 13);
			this.lblSourceLang.TabIndex = 4;
			this.lblSourceLang.Text = "Source language";
			// 
			// lblCreationToolVal
			// 
			this.lblCreationToolVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblCreationToolVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblCreationToolVal.Location = new System.Drawing.Point(160, 36);
			this.lblCreationToolVal.Name = "lblCreationToolVal";
			this.lblCreationToolVal.Size = new System.Drawing.Size(346, 20);
			this.lblCreationToolVal.TabIndex = 3;
			this.lblCreationToolVal.Text = "<not available>";
			// 
			// lblCreationTool
			// 
			this.lblCreationTool.AutoSize = true;
			this.lblCreationTool.Location = new System.Drawing.Point(6, 37);
			this.lblCreationTool.Name = "lblCreationTool";
			this.lblCreationTool.Size = new System.Drawing.Size(66, 13);
			this.lblCreationTool.TabIndex = 2;
			this.lblCreationTool.Text = "Creation tool";
			// 
			// lblNameVal
			// 
			this.lblNameVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lblNameVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblNameVal.Location = new System.Drawing.Point(160, 16);
			this.lblNameVal.Name = "lblNameVal";
			this.lblNameVal.Size = new System.Drawing.Size(346, 20);
			this.lblNameVal.TabIndex = 1;
			this.lblNameVal.Text = "<not available>";
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(6, 17);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(35, 13);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Name";
			// 
			// grpLanguages
			// 
			this.grpLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpLanguages.Controls.Add(this.lblLangExplain);
			this.grpLanguages.Controls.Add(this.cmbLanguages);
			this.grpLanguages.Controls.Add(this.lstLanguages);
			this.grpLanguages.Location = new System.Drawing.Point(4, 92);
			this.grpLanguages.Name = "grpLanguages";
			this.grpLanguages.Size = new System.Drawing.Size(512, 122);
			this.grpLanguages.TabIndex = 1;
			this.grpLanguages.TabStop = false;
			this.grpLanguages.Text = "Languages";
			// 
			// lblLangExplain
			// 
			this.lblLangExplain.Location = new System.Drawing.Point(196, 48);
			this.lblLangExplain.Name = "lblLangExplain";
			this.lblLangExplain.Size = new System.Drawing.Size(312, 64);
			this.lblLangExplain.TabIndex = 3;
			this.lblLangExplain.Text = resources.GetString("lblLangExplain.Text");
			// 
			// cmbLanguages
			// 
			this.cmbLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbLanguages.FormattingEnabled = true;
			this.cmbLanguages.Location = new System.Drawing.Point(196, 20);
			this.cmbLanguages.Name = "cmbLanguages";
			this.cmbLanguages.Size = new System.Drawing.Size(232, 21);
			this.cmbLanguages.TabIndex = 2;
			this.cmbLanguages.SelectedIndexChanged += new System.EventHandler(this.cmbLanguages_SelectedIndexChanged);
			// 
			// lstLanguages
			// 
			this.lstLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
			this.lstLanguages.FormattingEnabled = true;
			this.lstLanguages.Location = new System.Drawing.Point(6, 20);
			this.lstLanguages.Name = "lstLanguages";
			this.lstLanguages.Size = new System.Drawing.Size(186, 95);
			this.lstLanguages.TabIndex = 1;
			this.lstLanguages.SelectedIndexChanged += new System.EventHandler(this.lstLanguages_SelectedIndexChanged);
			// 
			// grpOptions
			// 
			this.grpOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpOptions.Controls.Add(this.txtDateVal);
			this.grpOptions.Controls.Add(this.txtAuthorVal);
			this.grpOptions.Controls.Add(this.txtDomainVal);
			this.grpOptions.Controls.Add(this.txtSubjectVal);
			this.grpOptions.Controls.Add(this.nudLimit);
			this.grpOptions.Controls.Add(this.chkLimit);
			this.grpOptions.Controls.Add(this.lblDate);
			this.grpOptions.Controls.Add(this.lblAuthor);
			this.grpOptions.Controls.Add(this.lblDomain);
			this.grpOptions.Controls.Add(this.lblSubject);
			this.grpOptions.Controls.Add(this.chkDefault);
			this.grpOptions.Controls.Add(this.chkUseTMX);
			this.grpOptions.Location = new System.Drawing.Point(4, 220);
			this.grpOptions.Name = "grpOptions";
			this.grpOptions.Size = new System.Drawing.Size(512, 187);
			this.grpOptions.TabIndex = 2;
			this.grpOptions.TabStop = false;
			this.grpOptions.Text = "Import options";
			// 
			// txtDateVal
			// 
			this.txtDateVal.Location = new System.Drawing.Point(164, 136);
			this.txtDateVal.Name = "txtDateVal";
			this.txtDateVal.ReadOnly = true;
			this.txtDateVal.Size = new System.Drawing.Size(150, 20);
			this.txtDateVal.TabIndex = 9;
			// 
			// txtAuthorVal
			// 
			this.txtAuthorVal.Location = new System.Drawing.Point(164, 116);
			this.txtAuthorVal.Name = "txtAuthorVal";
			this.txtAuthorVal.ReadOnly = true;
			this.txtAuthorVal.Size = new System.Drawing.Size(150, 20);
			this.txtAuthorVal.TabIndex = 7;
			// 
			// txtDomainVal
			// 
			this.txtDomainVal.Location = new System.Drawing.Point(164, 96);
			this.txtDomainVal.Name = "txtDomainVal";
			this.txtDomainVal.ReadOnly = true;
			this.txtDomainVal.Size = new System.Drawing.Size(150, 20);
			this.txtDomainVal.TabIndex = 5;
			// 
			// txtSubjectVal
			// 
			this.txtSubjectVal.Location = new System.Drawing.Point(164, 76);
			this.txtSubjectVal.Name = "txtSubjectVal";
			this.txtSubjectVal.ReadOnly = true;
			this.txtSubjectVal.Size = new System.Drawing.Size(150, 20);
			this.txtSubjectVal.TabIndex = 3;
			// 
			// nudLimit
			// 
			this.nudLimit.Location = new System.Drawing.Point(276, 160);
			this.nudLimit.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.nudLimit.Name = "nudLimit";
			this.nudLimit.Size = new System.Drawing.Size(93, 20);
			this.nudLimit.TabIndex = 11;
			this.nudLimit.ThousandsSeparator = true;
			this.nudLimit.Value = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			// 
			// chkLimit
			// 
			this.chkLimit.AutoSize = true;
			this.chkLimit.Checked = true;
			this.chkLimit.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkLimit.Location = new System.Drawing.Point(9, 162);
			this.chkLimit.Name = "chkLimit";
			this.chkLimit.Size = new System.Drawing.Size(186, 17);
			this.chkLimit.TabIndex = 10;
			this.chkLimit.Text = "&Limit number of imported entries to";
			this.chkLimit.UseVisualStyleBackColor = true;
			// 
			// lblDate
			// 
			this.lblDate.AutoSize = true;
			this.lblDate.Location = new System.Drawing.Point(28, 138);
			this.lblDate.Name = "lblDate";
			this.lblDate.Size = new System.Drawing.Size(30, 13);
			this.lblDate.TabIndex = 8;
			this.lblDate.Text = "Dat&e";
			// 
			// lblAuthor
			// 
			this.lblAuthor.AutoSize = true;
			this.lblAuthor.Location = new System.Drawing.Point(28, 118);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(38, 13);
			this.lblAuthor.TabIndex = 6;
			this.lblAuthor.Text = "&Author";
			// 
			// lblDomain
			// 
			this.lblDomain.AutoSize = true;
			this.lblDomain.Location = new System.Drawing.Point(28, 98);
			this.lblDomain.Name = "lblDomain";
			this.lblDomain.Size = new System.Drawing.Size(43, 13);
			this.lblDomain.TabIndex = 4;
			this.lblDomain.Text = "Do&main";
			// 
			// lblSubject
			// 
			this.lblSubject.AutoSize = true;
			this.lblSubject.Location = new System.Drawing.Point(28, 78);
			this.lblSubject.Name = "lblSubject";
			this.lblSubject.Size = new System.Drawing.Size(43, 13);
			this.lblSubject.TabIndex = 2;
			this.lblSubject.Text = "&Subject";
			// 
			// chkDefault
			// 
			this.chkDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.chkDefault.Location = new System.Drawing.Point(9, 57);
			this.chkDefault.Name = "chkDefault";
			this.chkDefault.Size = new System.Drawing.Size(495, 17);
			this.chkDefault.TabIndex = 1;
			this.chkDefault.Text = "Use the following values by &default";
			this.chkDefault.UseVisualStyleBackColor = true;
			this.chkDefault.CheckedChanged += new System.EventHandler(this.chkDefault_CheckedChanged);
			// 
			// chkUseTMX
			// 
			this.chkUseTMX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.chkUseTMX.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkUseTMX.Checked = true;
			this.chkUseTMX.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseTMX.Location = new System.Drawing.Point(9, 20);
			this.chkUseTMX.Name = "chkUseTMX";
			this.chkUseTMX.Size = new System.Drawing.Size(495, 36);
			this.chkUseTMX.TabIndex = 0;
			this.chkUseTMX.Text = "&Use domain, subject, author and date/time information in the TMX file";
			this.chkUseTMX.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkUseTMX.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(280, 420);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(360, 420);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(440, 420);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// TBTMXImportSettingsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(522, 450);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpOptions);
			this.Controls.Add(this.grpLanguages);
			this.Controls.Add(this.grpTMX);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TBTMXImportSettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Term base TMX import settings";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TBTMXImportSettingsForm_KeyDown);
			this.grpTMX.ResumeLayout(false);
			this.grpTMX.PerformLayout();
			this.grpLanguages.ResumeLayout(false);
			this.grpOptions.ResumeLayout(false);
			this.grpOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudLimit)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
