namespace RentaZo.DocConverters.RegexTagger
{
	partial class RegexTaggerConfigControl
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
			this.gbRules = new System.Windows.Forms.GroupBox();
			this.cbSeeAlreadyMatchedText = new System.Windows.Forms.CheckBox();
			this.linkRuleDown = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.linkRuleUp = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.cbHandlesTabsAndNewlines = new System.Windows.Forms.CheckBox();
			this.cbRequired = new System.Windows.Forms.CheckBox();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnChange = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.txtTagName = new RentaZo.CommonControls.RegexAssistant.RegexSupportedTextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.rbEmptyTag = new System.Windows.Forms.RadioButton();
			this.rbCloseTag = new System.Windows.Forms.RadioButton();
			this.rbOpenTag = new System.Windows.Forms.RadioButton();
			this.txtRegex = new RentaZo.CommonControls.RegexAssistant.RegexSupportedTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lstRules = new System.Windows.Forms.ListBox();
			this.bsRules = new System.Windows.Forms.BindingSource(this.components);
			this.gbPreview = new System.Windows.Forms.GroupBox();
			this.panelResult = new System.Windows.Forms.Panel();
			this.browserResult = new System.Windows.Forms.WebBrowser();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.rbOnlySelectedRule = new System.Windows.Forms.RadioButton();
			this.rbAllRules = new System.Windows.Forms.RadioButton();
			this.txtExample = new System.Windows.Forms.TextBox();
			this.gbRules.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bsRules)).BeginInit();
			this.gbPreview.SuspendLayout();
			this.panelResult.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbRules
			// 
			this.gbRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbRules.Controls.Add(this.cbSeeAlreadyMatchedText);
			this.gbRules.Controls.Add(this.linkRuleDown);
			this.gbRules.Controls.Add(this.linkRuleUp);
			this.gbRules.Controls.Add(this.cbHandlesTabsAndNewlines);
			this.gbRules.Controls.Add(this.cbRequired);
			this.gbRules.Controls.Add(this.btnDelete);
			this.gbRules.Controls.Add(this.btnChange);
			this.gbRules.Controls.Add(this.btnAdd);
			this.gbRules.Controls.Add(this.horizontalLine1);
			this.gbRules.Controls.Add(this.txtTagName);
			this.gbRules.Controls.Add(this.label3);
			this.gbRules.Controls.Add(this.label2);
			this.gbRules.Controls.Add(this.rbEmptyTag);
			this.gbRules.Controls.Add(this.rbCloseTag);
			this.gbRules.Controls.Add(this.rbOpenTag);
			this.gbRules.Controls.Add(this.txtRegex);
			this.gbRules.Controls.Add(this.label1);
			this.gbRules.Controls.Add(this.lstRules);
			this.gbRules.Location = new System.Drawing.Point(0, 0);
			this.gbRules.Name = "gbRules";
			this.gbRules.Size = new System.Drawing.Size(504, 283);
			this.gbRules.TabIndex = 0;
			this.gbRules.TabStop = false;
			this.gbRules.Text = "Rules";
			// 
			// cbSeeAlreadyMatchedText
			// 
			this.cbSeeAlreadyMatchedText.Location = new System.Drawing.Point(8, 263);
			this.cbSeeAlreadyMatchedText.Name = "cbSeeAlreadyMatchedText";
			this.cbSeeAlreadyMatchedText.Size = new System.Drawing.Size(421, 17);
			this.cbSeeAlreadyMatchedText.TabIndex = 18;
			this.cbSeeAlreadyMatchedText.Text = "Include the full text when applying the &rules";
			this.cbSeeAlreadyMatchedText.UseVisualStyleBackColor = true;
			this.cbSeeAlreadyMatchedText.CheckedChanged += new System.EventHandler(this.cbSeeAlreadyMatchedText_CheckedChanged);
			// 
			// linkRuleDown
			// 
			this.linkRuleDown.Enabled = false;
			this.linkRuleDown.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.linkRuleDown.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkRuleDown.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.linkRuleDown.Location = new System.Drawing.Point(360, 240);
			this.linkRuleDown.Name = "linkRuleDown";
			this.linkRuleDown.Size = new System.Drawing.Size(136, 20);
			this.linkRuleDown.TabIndex = 17;
			this.linkRuleDown.TabStop = true;
			this.linkRuleDown.Text = "Do&wn •";
			this.linkRuleDown.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.linkRuleDown.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRuleDown_LinkClicked);
			// 
			// linkRuleUp
			// 
			this.linkRuleUp.Enabled = false;
			this.linkRuleUp.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.linkRuleUp.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkRuleUp.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.linkRuleUp.Location = new System.Drawing.Point(360, 220);
			this.linkRuleUp.Name = "linkRuleUp";
			this.linkRuleUp.Size = new System.Drawing.Size(136, 20);
			this.linkRuleUp.TabIndex = 15;
			this.linkRuleUp.TabStop = true;
			this.linkRuleUp.Text = "&Up •";
			this.linkRuleUp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.linkRuleUp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRuleUp_LinkClicked);
			// 
			// cbHandlesTabsAndNewlines
			// 
			this.cbHandlesTabsAndNewlines.Location = new System.Drawing.Point(8, 243);
			this.cbHandlesTabsAndNewlines.Name = "cbHandlesTabsAndNewlines";
			this.cbHandlesTabsAndNewlines.Size = new System.Drawing.Size(421, 17);
			this.cbHandlesTabsAndNewlines.TabIndex = 16;
			this.cbHandlesTabsAndNewlines.Text = "Rules &handle tabs and newlines";
			this.cbHandlesTabsAndNewlines.UseVisualStyleBackColor = true;
			this.cbHandlesTabsAndNewlines.CheckedChanged += new System.EventHandler(this.cbHandlesTabsAndNewlines_CheckedChanged);
			// 
			// cbRequired
			// 
			this.cbRequired.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbRequired.Location = new System.Drawing.Point(152, 160);
			this.cbRequired.Name = "cbRequired";
			this.cbRequired.Size = new System.Drawing.Size(344, 20);
			this.cbRequired.TabIndex = 7;
			this.cbRequired.Text = "Re&quired";
			this.cbRequired.UseVisualStyleBackColor = true;
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(232, 216);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(108, 23);
			this.btnDelete.TabIndex = 14;
			this.btnDelete.Text = "&Delete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnChange
			// 
			this.btnChange.Enabled = false;
			this.btnChange.Location = new System.Drawing.Point(120, 216);
			this.btnChange.Name = "btnChange";
			this.btnChange.Size = new System.Drawing.Size(108, 23);
			this.btnChange.TabIndex = 13;
			this.btnChange.Text = "Cha&nge";
			this.btnChange.UseVisualStyleBackColor = true;
			this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Enabled = false;
			this.btnAdd.Location = new System.Drawing.Point(8, 216);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(108, 23);
			this.btnAdd.TabIndex = 12;
			this.btnAdd.Text = "&Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(8, 208);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(488, 4);
			this.horizontalLine1.TabIndex = 11;
			this.horizontalLine1.TabStop = false;
			// 
			// txtTagName
			// 
			this.txtTagName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtTagName.IsRegexActive = true;
			this.txtTagName.Font = new System.Drawing.Font("Consolas", 8.25F);
			this.txtTagName.Location = new System.Drawing.Point(152, 184);
			this.txtTagName.Name = "txtTagName";
			this.txtTagName.Size = new System.Drawing.Size(344, 20);
			this.txtTagName.TabIndex = 9;
			this.txtTagName.Text = "$0";
			this.txtTagName.RegexButtonClicked += new System.EventHandler(this.txtTagName_RegexButtonClicked);
			this.txtTagName.TextChanged += new System.EventHandler(this.txtTagName_TextChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 184);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 20);
			this.label3.TabIndex = 8;
			this.label3.Text = "Display te&xt";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 136);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(144, 20);
			this.label2.TabIndex = 3;
			this.label2.Text = "&Tag type";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rbEmptyTag
			// 
			this.rbEmptyTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.rbEmptyTag.Checked = true;
			this.rbEmptyTag.Location = new System.Drawing.Point(384, 136);
			this.rbEmptyTag.Name = "rbEmptyTag";
			this.rbEmptyTag.Size = new System.Drawing.Size(112, 20);
			this.rbEmptyTag.TabIndex = 6;
			this.rbEmptyTag.TabStop = true;
			this.rbEmptyTag.Text = "E&mpty";
			this.rbEmptyTag.UseVisualStyleBackColor = true;
			// 
			// rbCloseTag
			// 
			this.rbCloseTag.Location = new System.Drawing.Point(268, 136);
			this.rbCloseTag.Name = "rbCloseTag";
			this.rbCloseTag.Size = new System.Drawing.Size(112, 20);
			this.rbCloseTag.TabIndex = 5;
			this.rbCloseTag.Text = "&Close";
			this.rbCloseTag.UseVisualStyleBackColor = true;
			// 
			// rbOpenTag
			// 
			this.rbOpenTag.Location = new System.Drawing.Point(152, 136);
			this.rbOpenTag.Name = "rbOpenTag";
			this.rbOpenTag.Size = new System.Drawing.Size(112, 20);
			this.rbOpenTag.TabIndex = 4;
			this.rbOpenTag.Text = "O&pen";
			this.rbOpenTag.UseVisualStyleBackColor = true;
			// 
			// txtRegex
			// 
			this.txtRegex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtRegex.IsRegexActive = true;
			this.txtRegex.Font = new System.Drawing.Font("Consolas", 8.25F);
			this.txtRegex.Location = new System.Drawing.Point(152, 112);
			this.txtRegex.Name = "txtRegex";
			this.txtRegex.Size = new System.Drawing.Size(344, 20);
			this.txtRegex.TabIndex = 2;
			this.txtRegex.RegexButtonClicked += new System.EventHandler(this.txtRegex_RegexButtonClicked);
			this.txtRegex.TextChanged += new System.EventHandler(this.txtRegex_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 112);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 20);
			this.label1.TabIndex = 1;
			this.label1.Text = "R&egular expression";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lstRules
			// 
			this.lstRules.AllowDrop = true;
			this.lstRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lstRules.DataSource = this.bsRules;
			this.lstRules.FormattingEnabled = true;
			this.lstRules.IntegralHeight = false;
			this.lstRules.Location = new System.Drawing.Point(8, 20);
			this.lstRules.Name = "lstRules";
			this.lstRules.Size = new System.Drawing.Size(488, 88);
			this.lstRules.TabIndex = 0;
			this.lstRules.SelectedIndexChanged += new System.EventHandler(this.lstRules_SelectedIndexChanged);
			this.lstRules.DragDrop += new System.Windows.Forms.DragEventHandler(this.lstRules_DragDrop);
			this.lstRules.DragOver += new System.Windows.Forms.DragEventHandler(this.lstRules_DragOver);
			this.lstRules.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstRules_MouseDown);
			// 
			// bsRules
			// 
			this.bsRules.DataSource = typeof(TaggerRule);
			// 
			// gbPreview
			// 
			this.gbPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbPreview.Controls.Add(this.panelResult);
			this.gbPreview.Controls.Add(this.label5);
			this.gbPreview.Controls.Add(this.label4);
			this.gbPreview.Controls.Add(this.rbOnlySelectedRule);
			this.gbPreview.Controls.Add(this.rbAllRules);
			this.gbPreview.Controls.Add(this.txtExample);
			this.gbPreview.Location = new System.Drawing.Point(0, 289);
			this.gbPreview.Name = "gbPreview";
			this.gbPreview.Size = new System.Drawing.Size(504, 287);
			this.gbPreview.TabIndex = 1;
			this.gbPreview.TabStop = false;
			this.gbPreview.Text = "Preview";
			// 
			// panelResult
			// 
			this.panelResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelResult.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelResult.Controls.Add(this.browserResult);
			this.panelResult.Location = new System.Drawing.Point(6, 182);
			this.panelResult.Name = "panelResult";
			this.panelResult.Size = new System.Drawing.Size(490, 90);
			this.panelResult.TabIndex = 5;
			// 
			// browserResult
			// 
			this.browserResult.AllowNavigation = false;
			this.browserResult.AllowWebBrowserDrop = false;
			this.browserResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.browserResult.IsWebBrowserContextMenuEnabled = false;
			this.browserResult.Location = new System.Drawing.Point(0, -2);
			this.browserResult.MinimumSize = new System.Drawing.Size(20, 20);
			this.browserResult.Name = "browserResult";
			this.browserResult.Size = new System.Drawing.Size(486, 90);
			this.browserResult.TabIndex = 5;
			this.browserResult.TabStop = false;
			this.browserResult.WebBrowserShortcutsEnabled = false;
			this.browserResult.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.browserResult_DocumentCompleted);
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label5.Location = new System.Drawing.Point(6, 159);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(490, 20);
			this.label5.TabIndex = 4;
			this.label5.Text = "Re&sult:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.Location = new System.Drawing.Point(8, 43);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(488, 20);
			this.label4.TabIndex = 2;
			this.label4.Text = "&Input text:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// rbOnlySelectedRule
			// 
			this.rbOnlySelectedRule.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbOnlySelectedRule.Location = new System.Drawing.Point(228, 20);
			this.rbOnlySelectedRule.Name = "rbOnlySelectedRule";
			this.rbOnlySelectedRule.Size = new System.Drawing.Size(268, 20);
			this.rbOnlySelectedRule.TabIndex = 1;
			this.rbOnlySelectedRule.Text = "Apply onl&y selected rule";
			this.rbOnlySelectedRule.UseVisualStyleBackColor = true;
			// 
			// rbAllRules
			// 
			this.rbAllRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbAllRules.Checked = true;
			this.rbAllRules.Location = new System.Drawing.Point(8, 20);
			this.rbAllRules.Name = "rbAllRules";
			this.rbAllRules.Size = new System.Drawing.Size(216, 20);
			this.rbAllRules.TabIndex = 0;
			this.rbAllRules.TabStop = true;
			this.rbAllRules.Text = "Apply all ru&les";
			this.rbAllRules.UseVisualStyleBackColor = true;
			this.rbAllRules.CheckedChanged += new System.EventHandler(this.rbAllRules_CheckedChanged);
			// 
			// txtExample
			// 
			this.txtExample.AcceptsReturn = true;
			this.txtExample.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtExample.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtExample.HideSelection = false;
			this.txtExample.Location = new System.Drawing.Point(8, 66);
			this.txtExample.Multiline = true;
			this.txtExample.Name = "txtExample";
			this.txtExample.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtExample.Size = new System.Drawing.Size(488, 90);
			this.txtExample.TabIndex = 3;
			this.txtExample.TextChanged += new System.EventHandler(this.txtExample_TextChanged);
			this.txtExample.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtExample_KeyPress);
			// 
			// RegexTaggerConfigControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbRules);
			this.Controls.Add(this.gbPreview);
			this.MinimumSize = new System.Drawing.Size(504, 580);
			this.Name = "RegexTaggerConfigControl";
			this.Size = new System.Drawing.Size(504, 580);
			this.gbRules.ResumeLayout(false);
			this.gbRules.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.bsRules)).EndInit();
			this.gbPreview.ResumeLayout(false);
			this.gbPreview.PerformLayout();
			this.panelResult.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox gbRules;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lstRules;
		private RentaZo.CommonControls.RegexAssistant.RegexSupportedTextBox txtTagName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton rbEmptyTag;
		private System.Windows.Forms.RadioButton rbCloseTag;
		private System.Windows.Forms.RadioButton rbOpenTag;
		private RentaZo.CommonControls.RegexAssistant.RegexSupportedTextBox txtRegex;
		private Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnChange;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.GroupBox gbPreview;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtExample;
		private System.Windows.Forms.RadioButton rbOnlySelectedRule;
		private System.Windows.Forms.RadioButton rbAllRules;
		private System.Windows.Forms.CheckBox cbRequired;
		private System.Windows.Forms.BindingSource bsRules;
		private System.Windows.Forms.CheckBox cbHandlesTabsAndNewlines;
		private System.Windows.Forms.WebBrowser browserResult;
		private System.Windows.Forms.Panel panelResult;
	private Utils.Gui.CommonControls.LinkLabelEx linkRuleDown;
	private Utils.Gui.CommonControls.LinkLabelEx linkRuleUp;
		private System.Windows.Forms.CheckBox cbSeeAlreadyMatchedText;
	}
}
