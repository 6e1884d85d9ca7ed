/*
 * This control edits QA symbol rules for one language at a time: spacing rules around single
 * characters, and which characters count as quotation marks, brackets or apostrophes. The host
 * sets qaConfiguration and language and then calls Init. Choosing a language in languageControl
 * loads that language's configuration into selectedConf and fills both list boxes from it. Add,
 * Change and Delete edit selectedConf's lists and mark it changed through LangConfigChanged, which
 * also raises ConfigChanged. Apply writes the edits back into qaConfiguration; it runs on Leave,
 * and on a language switch when the user answers Yes. UpdateLayout recomputes which controls are
 * enabled after almost every change.
 */
using System;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common.Localizer;
using System.Collections.Specialized;
using RentaZo.Common;
using RentaZo.TranslationMemory;
using System.Reflection;
using Language = RentaZo.Languages.Language;

namespace RentaZo.QA
{
	public class QAConfigSymbolsControl : System.Windows.Forms.UserControl
	{
		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbSpaceNotAllowedAfter;
		private System.Windows.Forms.CheckBox cbSpaceNotAllowedBefore;
		private System.Windows.Forms.CheckBox cbSpaceRequiredAfter;
		private System.Windows.Forms.CheckBox cbSpacesRequiredBefore;
		private System.Windows.Forms.TextBox tbSpaces;
		private System.Windows.Forms.Button btnSpacesDelete;
		private System.Windows.Forms.Button btnSpacesChange;
		private System.Windows.Forms.Button btnSpacesAdd;
		private System.Windows.Forms.ListBox lboxQuotationBracketApostrophe;
		private System.Windows.Forms.CheckBox cbCkeckForSpaces;
		private System.Windows.Forms.CheckBox cbQuotIsRightQuotationMark;
		private System.Windows.Forms.CheckBox cbQuotIsLeftQuotationMark;
		private System.Windows.Forms.CheckBox cbQuotIsRightBracket;
		private System.Windows.Forms.CheckBox cbQuotIsLeftBracket;
		private System.Windows.Forms.TextBox tbQuotationBracketApostrophe;
		private System.Windows.Forms.Button btnQuotDelete;
		private System.Windows.Forms.Button btnQuotChange;
		private System.Windows.Forms.Button btnQuotAdd;
		private System.Windows.Forms.ListBox lboxSpaces;
		private System.Windows.Forms.CheckBox cbCheckQuotationBracketsApostrophes;
		private LanguageControl languageControl;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox cbQuotIsApostrophe;
		private Label lblVersion;
		private Label lblVersionVal;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.cbSpaceNotAllowedAfter = new System.Windows.Forms.CheckBox();
			this.cbSpaceNotAllowedBefore = new System.Windows.Forms.CheckBox();
			this.cbSpaceRequiredAfter = new System.Windows.Forms.CheckBox();
			this.cbSpacesRequiredBefore = new System.Windows.Forms.CheckBox();
			this.btnSpacesDelete = new System.Windows.Forms.Button();
			this.tbSpaces = new System.Windows.Forms.TextBox();
			this.btnSpacesChange = new System.Windows.Forms.Button();
			this.btnSpacesAdd = new System.Windows.Forms.Button();
			this.lboxSpaces = new System.Windows.Forms.ListBox();
			this.cbCkeckForSpaces = new System.Windows.Forms.CheckBox();
			this.cbQuotIsRightQuotationMark = new System.Windows.Forms.CheckBox();
			this.cbQuotIsLeftQuotationMark = new System.Windows.Forms.CheckBox();
			this.cbQuotIsRightBracket = new System.Windows.Forms.CheckBox();
			this.tbQuotationBracketApostrophe = new System.Windows.Forms.TextBox();
			this.cbQuotIsLeftBracket = new System.Windows.Forms.CheckBox();
			this.btnQuotDelete = new System.Windows.Forms.Button();
			this.btnQuotChange = new System.Windows.Forms.Button();
			this.lboxQuotationBracketApostrophe = new System.Windows.Forms.ListBox();
			this.btnQuotAdd = new System.Windows.Forms.Button();
			this.cbCheckQuotationBracketsApostrophes = new System.Windows.Forms.CheckBox();
			this.languageControl = new RentaZo.Common.LanguageControl();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbQuotIsApostrophe = new System.Windows.Forms.CheckBox();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblVersionVal = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Language";
			// 
			// cbSpaceNotAllowedAfter
			// 
			this.cbSpaceNotAllowedAfter.AutoSize = true;
			this.cbSpaceNotAllowedAfter.Location = new System.Drawing.Point(8, 208);
			this.cbSpaceNotAllowedAfter.Name = "cbSpaceNotAllowedAfter";
			this.cbSpaceNotAllowedAfter.Size = new System.Drawing.Size(157, 17);
			this.cbSpaceNotAllowedAfter.TabIndex = 47;
			this.cbSpaceNotAllowedAfter.Text = "No space allowed after sign";
			this.cbSpaceNotAllowedAfter.UseVisualStyleBackColor = true;
			this.cbSpaceNotAllowedAfter.CheckedChanged += new System.EventHandler(this.cbSpaceNotAllowedAfter_CheckedChanged);
			// 
			// cbSpaceNotAllowedBefore
			// 
			this.cbSpaceNotAllowedBefore.AutoSize = true;
			this.cbSpaceNotAllowedBefore.Location = new System.Drawing.Point(8, 188);
			this.cbSpaceNotAllowedBefore.Name = "cbSpaceNotAllowedBefore";
			this.cbSpaceNotAllowedBefore.Size = new System.Drawing.Size(166, 17);
			this.cbSpaceNotAllowedBefore.TabIndex = 46;
			this.cbSpaceNotAllowedBefore.Text = "No space allowed before sign";
			this.cbSpaceNotAllowedBefore.UseVisualStyleBackColor = true;
			this.cbSpaceNotAllowedBefore.CheckedChanged += new System.EventHandler(this.cbSpaceNotAllowedBefore_CheckedChanged);
			// 
			// cbSpaceRequiredAfter
			// 
			this.cbSpaceRequiredAfter.AutoSize = true;
			this.cbSpaceRequiredAfter.Location = new System.Drawing.Point(8, 168);
			this.cbSpaceRequiredAfter.Name = "cbSpaceRequiredAfter";
			this.cbSpaceRequiredAfter.Size = new System.Drawing.Size(144, 17);
			this.cbSpaceRequiredAfter.TabIndex = 45;
			this.cbSpaceRequiredAfter.Text = "Space required after sign";
			this.cbSpaceRequiredAfter.UseVisualStyleBackColor = true;
			this.cbSpaceRequiredAfter.CheckedChanged += new System.EventHandler(this.cbSpaceRequiredAfter_CheckedChanged);
			// 
			// cbSpacesRequiredBefore
			// 
			this.cbSpacesRequiredBefore.AutoSize = true;
			this.cbSpacesRequiredBefore.Location = new System.Drawing.Point(8, 148);
			this.cbSpacesRequiredBefore.Name = "cbSpacesRequiredBefore";
			this.cbSpacesRequiredBefore.Size = new System.Drawing.Size(153, 17);
			this.cbSpacesRequiredBefore.TabIndex = 44;
			this.cbSpacesRequiredBefore.Text = "Space required before sign";
			this.cbSpacesRequiredBefore.UseVisualStyleBackColor = true;
			this.cbSpacesRequiredBefore.CheckedChanged += new System.EventHandler(this.cbSpacesRequiredBefore_CheckedChanged);
			// 
			// btnSpacesDelete
			// 
			this.btnSpacesDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSpacesDelete.Location = new System.Drawing.Point(256, 44);
			this.btnSpacesDelete.Name = "btnSpacesDelete";
			this.btnSpacesDelete.Size = new System.Drawing.Size(82, 23);
			this.btnSpacesDelete.TabIndex = 42;
			this.btnSpacesDelete.Text = "Delete";
			this.btnSpacesDelete.UseVisualStyleBackColor = true;
			this.btnSpacesDelete.Click += new System.EventHandler(this.btnSpacesDelete_Click);
			// 
			// tbSpaces
			// 
			this.tbSpaces.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbSpaces.Location = new System.Drawing.Point(192, 120);
			this.tbSpaces.MaxLength = 1;
			this.tbSpaces.Name = "tbSpaces";
			this.tbSpaces.Size = new System.Drawing.Size(44, 20);
			this.tbSpaces.TabIndex = 43;
			this.tbSpaces.TextChanged += new System.EventHandler(this.tbSpaces_TextChanged);
			// 
			// btnSpacesChange
			// 
			this.btnSpacesChange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSpacesChange.Location = new System.Drawing.Point(256, 88);
			this.btnSpacesChange.Name = "btnSpacesChange";
			this.btnSpacesChange.Size = new System.Drawing.Size(82, 23);
			this.btnSpacesChange.TabIndex = 41;
			this.btnSpacesChange.Text = "Change";
			this.btnSpacesChange.UseVisualStyleBackColor = true;
			this.btnSpacesChange.Click += new System.EventHandler(this.btnSpacesChange_Click);
			// 
			// btnSpacesAdd
			// 
			this.btnSpacesAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSpacesAdd.Location = new System.Drawing.Point(256, 116);
			this.btnSpacesAdd.Name = "btnSpacesAdd";
			this.btnSpacesAdd.Size = new System.Drawing.Size(82, 23);
			this.btnSpacesAdd.TabIndex = 40;
			this.btnSpacesAdd.Text = "Add";
			this.btnSpacesAdd.UseVisualStyleBackColor = true;
			this.btnSpacesAdd.Click += new System.EventHandler(this.btnSpacesAdd_Click);
			// 
			// lboxSpaces
			// 
			this.lboxSpaces.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lboxSpaces.FormattingEnabled = true;
			this.lboxSpaces.Location = new System.Drawing.Point(8, 44);
			this.lboxSpaces.Name = "lboxSpaces";
			this.lboxSpaces.Size = new System.Drawing.Size(180, 95);
			this.lboxSpaces.TabIndex = 29;
			this.lboxSpaces.SelectedIndexChanged += new System.EventHandler(this.lboxSpaces_SelectedIndexChanged);
			// 
			// cbCkeckForSpaces
			// 
			this.cbCkeckForSpaces.AutoSize = true;
			this.cbCkeckForSpaces.Location = new System.Drawing.Point(8, 20);
			this.cbCkeckForSpaces.Name = "cbCkeckForSpaces";
			this.cbCkeckForSpaces.Size = new System.Drawing.Size(109, 17);
			this.cbCkeckForSpaces.TabIndex = 38;
			this.cbCkeckForSpaces.Text = "Check for spaces";
			this.cbCkeckForSpaces.UseVisualStyleBackColor = true;
			this.cbCkeckForSpaces.CheckedChanged += new System.EventHandler(this.cbCkeckForSpaces_CheckedChanged);
			// 
			// cbQuotIsRightQuotationMark
			// 
			this.cbQuotIsRightQuotationMark.AutoSize = true;
			this.cbQuotIsRightQuotationMark.Location = new System.Drawing.Point(8, 188);
			this.cbQuotIsRightQuotationMark.Name = "cbQuotIsRightQuotationMark";
			this.cbQuotIsRightQuotationMark.Size = new System.Drawing.Size(155, 17);
			this.cbQuotIsRightQuotationMark.TabIndex = 45;
			this.cbQuotIsRightQuotationMark.Text = "Add as right quotation mark";
			this.cbQuotIsRightQuotationMark.UseVisualStyleBackColor = true;
			this.cbQuotIsRightQuotationMark.CheckedChanged += new System.EventHandler(this.cbQuotIsRightQuotationMark_CheckedChanged);
			// 
			// cbQuotIsLeftQuotationMark
			// 
			this.cbQuotIsLeftQuotationMark.AutoSize = true;
			this.cbQuotIsLeftQuotationMark.Location = new System.Drawing.Point(8, 168);
			this.cbQuotIsLeftQuotationMark.Name = "cbQuotIsLeftQuotationMark";
			this.cbQuotIsLeftQuotationMark.Size = new System.Drawing.Size(149, 17);
			this.cbQuotIsLeftQuotationMark.TabIndex = 44;
			this.cbQuotIsLeftQuotationMark.Text = "Add as left quotation mark";
			this.cbQuotIsLeftQuotationMark.UseVisualStyleBackColor = true;
			this.cbQuotIsLeftQuotationMark.CheckedChanged += new System.EventHandler(this.cbQuotIsLeftQuotationMark_CheckedChanged);
			// 
			// cbQuotIsRightBracket
			// 
			this.cbQuotIsRightBracket.AutoSize = true;
			this.cbQuotIsRightBracket.Location = new System.Drawing.Point(8, 148);
			this.cbQuotIsRightBracket.Name = "cbQuotIsRightBracket";
			this.cbQuotIsRightBracket.Size = new System.Drawing.Size(121, 17);
			this.cbQuotIsRightBracket.TabIndex = 43;
			this.cbQuotIsRightBracket.Text = "Add as right bracket";
			this.cbQuotIsRightBracket.UseVisualStyleBackColor = true;
			this.cbQuotIsRightBracket.CheckedChanged += new System.EventHandler(this.cbQuotIsRightBracket_CheckedChanged);
			// 
			// tbQuotationBracketApostrophe
			// 
			this.tbQuotationBracketApostrophe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbQuotationBracketApostrophe.Location = new System.Drawing.Point(192, 100);
			this.tbQuotationBracketApostrophe.MaxLength = 1;
			this.tbQuotationBracketApostrophe.Name = "tbQuotationBracketApostrophe";
			this.tbQuotationBracketApostrophe.Size = new System.Drawing.Size(44, 20);
			this.tbQuotationBracketApostrophe.TabIndex = 41;
			this.tbQuotationBracketApostrophe.TextChanged += new System.EventHandler(this.tbQuotationBracketApostrophe_TextChanged);
			// 
			// cbQuotIsLeftBracket
			// 
			this.cbQuotIsLeftBracket.AutoSize = true;
			this.cbQuotIsLeftBracket.Location = new System.Drawing.Point(8, 128);
			this.cbQuotIsLeftBracket.Name = "cbQuotIsLeftBracket";
			this.cbQuotIsLeftBracket.Size = new System.Drawing.Size(115, 17);
			this.cbQuotIsLeftBracket.TabIndex = 42;
			this.cbQuotIsLeftBracket.Text = "Add as left bracket";
			this.cbQuotIsLeftBracket.UseVisualStyleBackColor = true;
			this.cbQuotIsLeftBracket.CheckedChanged += new System.EventHandler(this.cbQuotIsLeftBracket_CheckedChanged);
			// 
			// btnQuotDelete
			// 
			this.btnQuotDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnQuotDelete.Location = new System.Drawing.Point(256, 24);
			this.btnQuotDelete.Name = "btnQuotDelete";
			this.btnQuotDelete.Size = new System.Drawing.Size(82, 23);
			this.btnQuotDelete.TabIndex = 40;
			this.btnQuotDelete.Text = "Delete";
			this.btnQuotDelete.UseVisualStyleBackColor = true;
			this.btnQuotDelete.Click += new System.EventHandler(this.btnQuotDelete_Click);
			// 
			// btnQuotChange
			// 
			this.btnQuotChange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnQuotChange.Location = new System.Drawing.Point(256, 68);
			this.btnQuotChange.Name = "btnQuotChange";
			this.btnQuotChange.Size = new System.Drawing.Size(82, 23);
			this.btnQuotChange.TabIndex = 39;
			this.btnQuotChange.Text = "Change";
			this.btnQuotChange.UseVisualStyleBackColor = true;
			this.btnQuotChange.Click += new System.EventHandler(this.btnQuotChange_Click);
			// 
			// lboxQuotationBracketApostrophe
			// 
			this.lboxQuotationBracketApostrophe.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lboxQuotationBracketApostrophe.FormattingEnabled = true;
			this.lboxQuotationBracketApostrophe.Location = new System.Drawing.Point(8, 24);
			this.lboxQuotationBracketApostrophe.Name = "lboxQuotationBracketApostrophe";
			this.lboxQuotationBracketApostrophe.Size = new System.Drawing.Size(180, 95);
			this.lboxQuotationBracketApostrophe.TabIndex = 39;
			this.lboxQuotationBracketApostrophe.SelectedIndexChanged += new System.EventHandler(this.lboxQuotationBracketApostrophe_SelectedIndexChanged);
			// 
			// btnQuotAdd
			// 
			this.btnQuotAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnQuotAdd.Location = new System.Drawing.Point(256, 96);
			this.btnQuotAdd.Name = "btnQuotAdd";
			this.btnQuotAdd.Size = new System.Drawing.Size(82, 23);
			this.btnQuotAdd.TabIndex = 38;
			this.btnQuotAdd.Text = "Add";
			this.btnQuotAdd.UseVisualStyleBackColor = true;
			this.btnQuotAdd.Click += new System.EventHandler(this.btnQuotAdd_Click);
			// 
			// cbCheckQuotationBracketsApostrophes
			// 
			this.cbCheckQuotationBracketsApostrophes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbCheckQuotationBracketsApostrophes.Location = new System.Drawing.Point(352, 4);
			this.cbCheckQuotationBracketsApostrophes.Name = "cbCheckQuotationBracketsApostrophes";
			this.cbCheckQuotationBracketsApostrophes.Size = new System.Drawing.Size(344, 20);
			this.cbCheckQuotationBracketsApostrophes.TabIndex = 27;
			this.cbCheckQuotationBracketsApostrophes.Text = "Check for quotation marks, apostrophes and brackets";
			this.cbCheckQuotationBracketsApostrophes.UseVisualStyleBackColor = true;
			this.cbCheckQuotationBracketsApostrophes.CheckedChanged += new System.EventHandler(this.cbCheckQuotationBracketsApostrophes_CheckedChanged);
			// 
			// languageControl
			// 
			this.languageControl.Location = new System.Drawing.Point(116, 4);
			this.languageControl.Name = "languageControl";
			this.languageControl.Size = new System.Drawing.Size(184, 24);
			this.languageControl.TabIndex = 31;
			this.languageControl.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lboxSpaces);
			this.groupBox1.Controls.Add(this.btnSpacesAdd);
			this.groupBox1.Controls.Add(this.cbSpaceNotAllowedAfter);
			this.groupBox1.Controls.Add(this.cbSpaceRequiredAfter);
			this.groupBox1.Controls.Add(this.cbSpaceNotAllowedBefore);
			this.groupBox1.Controls.Add(this.cbSpacesRequiredBefore);
			this.groupBox1.Controls.Add(this.btnSpacesDelete);
			this.groupBox1.Controls.Add(this.cbCkeckForSpaces);
			this.groupBox1.Controls.Add(this.btnSpacesChange);
			this.groupBox1.Controls.Add(this.tbSpaces);
			this.groupBox1.Location = new System.Drawing.Point(4, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(344, 236);
			this.groupBox1.TabIndex = 48;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Spaces";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cbQuotIsApostrophe);
			this.groupBox2.Controls.Add(this.lboxQuotationBracketApostrophe);
			this.groupBox2.Controls.Add(this.btnQuotAdd);
			this.groupBox2.Controls.Add(this.cbQuotIsRightQuotationMark);
			this.groupBox2.Controls.Add(this.btnQuotChange);
			this.groupBox2.Controls.Add(this.cbQuotIsLeftQuotationMark);
			this.groupBox2.Controls.Add(this.btnQuotDelete);
			this.groupBox2.Controls.Add(this.cbQuotIsRightBracket);
			this.groupBox2.Controls.Add(this.cbQuotIsLeftBracket);
			this.groupBox2.Controls.Add(this.tbQuotationBracketApostrophe);
			this.groupBox2.Location = new System.Drawing.Point(352, 32);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(344, 236);
			this.groupBox2.TabIndex = 49;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Quotes, apostrophes, brackets";
			// 
			// cbQuotIsApostrophe
			// 
			this.cbQuotIsApostrophe.AutoSize = true;
			this.cbQuotIsApostrophe.Location = new System.Drawing.Point(8, 208);
			this.cbQuotIsApostrophe.Name = "cbQuotIsApostrophe";
			this.cbQuotIsApostrophe.Size = new System.Drawing.Size(115, 17);
			this.cbQuotIsApostrophe.TabIndex = 46;
			this.cbQuotIsApostrophe.Text = "Add as apostrophe";
			this.cbQuotIsApostrophe.UseVisualStyleBackColor = true;
			this.cbQuotIsApostrophe.CheckedChanged += new System.EventHandler(this.cbQuotIsApostrophe_CheckedChanged);
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(4, 276);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(228, 20);
			this.lblVersion.TabIndex = 50;
			this.lblVersion.Text = "QA Add-in version";
			// 
			// lblVersionVal
			// 
			this.lblVersionVal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblVersionVal.Location = new System.Drawing.Point(232, 276);
			this.lblVersionVal.Name = "lblVersionVal";
			this.lblVersionVal.Size = new System.Drawing.Size(68, 20);
			this.lblVersionVal.TabIndex = 51;
			this.lblVersionVal.Text = "0.0.0";
			// 
			// QAConfigSymbolsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblVersionVal);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.languageControl);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cbCheckQuotationBracketsApostrophes);
			this.Name = "QAConfigSymbolsControl";
			this.Size = new System.Drawing.Size(696, 304);
			this.Leave += new System.EventHandler(this.QAConfigSymbolsControl_Leave);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Backing delegate for ConfigChanged. NotifyChanged invokes it with a null argument, and
		/// it stays null while nothing is subscribed.
		/// </summary>
		private QAConfig_ConfigControlChangedDelegate configChanged;
		public event QAConfig_ConfigControlChangedDelegate ConfigChanged {
			add {
				configChanged += value;
			}
			remove {
				configChanged -= value;
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Must be set before a non-null language is chosen, because the language handler calls
		/// GetLanguageConfiguration on it without a null check.
		/// </summary>
		public QAConfigurations qaConfiguration;
		/// <summary>
		/// Handed to languageControl.Initialize in Init, which fills the language choices.
		/// </summary>
		public StringCollection language;
		/// <summary>
		/// Configuration of the chosen language, and null when no language is chosen. Index i of
		/// lboxSpaces and of lboxQuotationBracketApostrophe matches index i of SpacingOption and of
		/// QabOptions, and every edit keeps each pair in the same order.
		/// </summary>
		private QALanguageSpecificConfiguration selectedConf;
		/// <summary>
		/// Set by LangConfigChanged. Cleared by Apply and after a new language is loaded. It
		/// decides whether the save prompt appears and whether Apply writes selectedConf back.
		/// </summary>
		private bool actualLangConfigHasChanged;

		public QAConfigSymbolsControl()
		{
			InitializeComponent();
			// Runs after InitializeComponent because the localizer sets texts on controls that
			// must already exist.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public void Init()
		{
			// Until a language is chosen, selectedConf is null, so this only shows the global flag
			// and sets the enabled states.
			UpdateShownValues();
			languageControl.Initialize(language);
			// The version text is built from its parts, for example Major 2, Minor 1, Build 7
			// gives "2.1.7".
			string version = QAVersion.Major + "." + QAVersion.Minor + "." + QAVersion.Build;
			lblVersionVal.Text = version;
		}

		private void cbCkeckForSpaces_CheckedChanged(object sender, EventArgs e)
		{
			if (selectedConf != null)
			{
				// This is the only spacing check box that writes straight into selectedConf. The
				// four rule boxes only feed Add and Change.
				selectedConf.CheckForSpacesAroundSymbol = cbCkeckForSpaces.Checked;
			}
			UpdateLayout();
			LangConfigChanged();
		}

		private void cbCheckQuotationBracketsApostrophes_CheckedChanged(object sender, EventArgs e)
		{
			if (qaConfiguration != null)
			{
				// This flag is global, not per language, so the handler calls NotifyChanged
				// instead of LangConfigChanged and leaves actualLangConfigHasChanged alone.
				qaConfiguration.CheckForQAB = cbCheckQuotationBracketsApostrophes.Checked;
			}
			UpdateLayout();
			NotifyChanged();
		}

		private void cbSpacesRequiredBefore_CheckedChanged(object sender, EventArgs e)
		{
			UpdateLayout();
			LangConfigChanged();
		}

		private void cbSpaceRequiredAfter_CheckedChanged(object sender, EventArgs e)
		{
			UpdateLayout();
			LangConfigChanged();
		}
		
		/// <summary>
		/// Derives each control's Enabled state from the check boxes, the edit boxes and the
		/// current selections.
		/// </summary>
		private void UpdateLayout()
		{
			lboxSpaces.Enabled = cbCkeckForSpaces.Checked;
			// Add needs all of these: spacing on, exactly one character, a character not already
			// in SpacingOption, and at least one rule. For example, "?" that is not yet listed,
			// with "required before" checked, enables it; an empty box disables it.
			btnSpacesAdd.Enabled = cbCkeckForSpaces.Checked &&
				 tbSpaces.Text.Length == 1 && !selectedConf.SpacingOptionContains(tbSpaces.Text[0]) &&
				 (cbSpaceRequiredAfter.Checked || cbSpacesRequiredBefore.Checked || cbSpaceNotAllowedAfter.Checked || cbSpaceNotAllowedBefore.Checked); 
			btnSpacesChange.Enabled = cbCkeckForSpaces.Checked && (!(lboxSpaces.SelectedIndex < 0)); 
			btnSpacesDelete.Enabled = cbCkeckForSpaces.Checked && (!(lboxSpaces.SelectedIndex < 0)); 
			tbSpaces.Enabled = cbCkeckForSpaces.Checked;
			cbSpaceRequiredAfter.Enabled = cbCkeckForSpaces.Checked;
			cbSpacesRequiredBefore.Enabled = cbCkeckForSpaces.Checked;
			// A "not allowed" option is disabled while the "required" option on the same side is
			// checked. The next two lines uncheck it, so both rules can never be set on one side.
			// Those assignments can fire CheckedChanged and re-enter this method, but the second
			// pass changes nothing.
			cbSpaceNotAllowedAfter.Enabled = cbCkeckForSpaces.Checked && !cbSpaceRequiredAfter.Checked;
			cbSpaceNotAllowedBefore.Enabled = cbCkeckForSpaces.Checked && !cbSpacesRequiredBefore.Checked;
			cbSpaceNotAllowedAfter.Checked = !cbSpaceRequiredAfter.Checked && cbSpaceNotAllowedAfter.Checked;
			cbSpaceNotAllowedBefore.Checked = !cbSpacesRequiredBefore.Checked && cbSpaceNotAllowedBefore.Checked;

			// The quote-side controls also need a chosen language. The spacing side gets the same
			// effect because cbCkeckForSpaces is disabled when no language is chosen.
			lboxQuotationBracketApostrophe.Enabled = cbCheckQuotationBracketsApostrophes.Checked && languageControl.SelectedLanguage!= null;
			btnQuotAdd.Enabled = cbCheckQuotationBracketsApostrophes.Checked &&
				tbQuotationBracketApostrophe.Text.Length == 1 && selectedConf != null && !selectedConf.QABOptionContains(tbQuotationBracketApostrophe.Text[0]) && 
				(cbQuotIsApostrophe.Checked || cbQuotIsLeftBracket.Checked || cbQuotIsLeftQuotationMark.Checked || cbQuotIsRightBracket.Checked || cbQuotIsRightQuotationMark.Checked)&& languageControl.SelectedLanguage != null;
			
			btnQuotChange.Enabled = cbCheckQuotationBracketsApostrophes.Checked && lboxQuotationBracketApostrophe.SelectedIndex >= 0 && languageControl.SelectedLanguage != null;
			btnQuotDelete.Enabled = cbCheckQuotationBracketsApostrophes.Checked && lboxQuotationBracketApostrophe.SelectedIndex >= 0 && languageControl.SelectedLanguage != null;
			tbQuotationBracketApostrophe.Enabled = cbCheckQuotationBracketsApostrophes.Checked && languageControl.SelectedLanguage != null;
			cbQuotIsApostrophe.Enabled = cbCheckQuotationBracketsApostrophes.Checked && languageControl.SelectedLanguage != null;
			cbQuotIsLeftBracket.Enabled = cbCheckQuotationBracketsApostrophes.Checked && languageControl.SelectedLanguage != null;
			cbQuotIsLeftQuotationMark.Enabled = cbCheckQuotationBracketsApostrophes.Checked && languageControl.SelectedLanguage != null;
			cbQuotIsRightBracket.Enabled = cbCheckQuotationBracketsApostrophes.Checked && languageControl.SelectedLanguage != null;
			cbQuotIsRightQuotationMark.Enabled = cbCheckQuotationBracketsApostrophes.Checked && languageControl.SelectedLanguage != null;

		}

		private void languageControl_SelectedLanguageChanged(object sender, Language newLanguage)
		{
			// Offers to save before selectedConf is replaced, so that Apply still writes the
			// configuration of the language being left.
			if (selectedConf != null && actualLangConfigHasChanged)
			{
				string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAOptions.Caption");
				string question = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAOptions.SaveNewConfig");
				if (MessageBox.Show(question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					Apply();
				}
			}
			if (newLanguage != null)
			{
				cbCkeckForSpaces.Enabled = true;
				// Later edits go into this object, and Apply passes it back through
				// SetLanguageConfiguration.
				selectedConf = qaConfiguration.GetLanguageConfiguration(newLanguage.LangCode);
				UpdateShownValues();
				// Cleared only after UpdateShownValues, because filling the check boxes fires
				// their handlers, which call LangConfigChanged. Clearing it here keeps the loading
				// itself from counting as an edit.
				actualLangConfigHasChanged = false;
			}
			else 
			{
				// With no language, both lists are emptied and spacing is turned off and disabled.
				// UpdateLayout runs while selectedConf still holds the previous configuration.
				lboxQuotationBracketApostrophe.Items.Clear();
				lboxSpaces.Items.Clear();
				cbCkeckForSpaces.Checked = false;
				cbCkeckForSpaces.Enabled = false;
				UpdateLayout();
				selectedConf = null;
			}
		}

		/// <summary>
		/// Refills both list boxes in list order, so the list indexes stay aligned. Clearing the
		/// items leaves no selection, so the two per-symbol refreshes below act only if an item is
		/// selected.
		/// </summary>
		private void UpdateShownValues()
		{
			if (qaConfiguration != null)
			{
				cbCheckQuotationBracketsApostrophes.Checked = qaConfiguration.CheckForQAB;
			}

			if (selectedConf != null)
			{
				cbCkeckForSpaces.Checked = selectedConf.CheckForSpacesAroundSymbol;
				lboxSpaces.Items.Clear();
				foreach(QALanguageSpecificConfiguration.QASpaceSymbol qaSpace in selectedConf.SpacingOption)
				{
					lboxSpaces.Items.Add(qaSpace.Symbol);
				}
				lboxQuotationBracketApostrophe.Items.Clear();
				foreach(QALanguageSpecificConfiguration.QASymbolsCategorizedQAB qaQAB in selectedConf.QabOptions)
				{
					lboxQuotationBracketApostrophe.Items.Add(qaQAB.Symbol);
				}
				UpdateShownValuesForQAB();
				UpdateShownValuesForSpacing();
			}
			UpdateLayout();
		}

		/// <summary>
		/// Copies the selected symbol's rules into the editor. The text is set before the check
		/// boxes because tbSpaces_TextChanged clears all four boxes; in the reverse order the
		/// loaded rules would be wiped.
		/// </summary>
		private void UpdateShownValuesForSpacing()
		{
			if (lboxSpaces.SelectedIndex >= 0)
			{
				QALanguageSpecificConfiguration.QASpaceSymbol qaSpace = selectedConf.SpacingOption[lboxSpaces.SelectedIndex];
				tbSpaces.Text = qaSpace.Symbol.ToString();
				cbSpaceNotAllowedAfter.Checked = qaSpace.NotAllowedAfter;
				cbSpaceNotAllowedBefore.Checked = qaSpace.NotAllowedBefore;
				cbSpaceRequiredAfter.Checked = qaSpace.RequiredAfter;
				cbSpacesRequiredBefore.Checked = qaSpace.RequiredBefore;
				//Update layout after new symbol is selected
				UpdateLayout();
			}
		}

		/// <summary>
		/// Same as the spacing version. The text is set first because
		/// tbQuotationBracketApostrophe_TextChanged clears the five category boxes.
		/// </summary>
		private void UpdateShownValuesForQAB()
		{
			if (lboxQuotationBracketApostrophe.SelectedIndex >= 0)
			{
				QALanguageSpecificConfiguration.QASymbolsCategorizedQAB qaQAB = selectedConf.QabOptions[lboxQuotationBracketApostrophe.SelectedIndex];
				tbQuotationBracketApostrophe.Text = qaQAB.Symbol.ToString();
				cbQuotIsApostrophe.Checked = qaQAB.IsApostrophe;
				cbQuotIsLeftBracket.Checked = qaQAB.IsLeftBracket;
				cbQuotIsLeftQuotationMark.Checked = qaQAB.IsLeftQuotationMark;
				cbQuotIsRightBracket.Checked = qaQAB.IsRightBracket;
				cbQuotIsRightQuotationMark.Checked = qaQAB.IsRightQuotationMark;
				//Update layout after new symbol is selected
				UpdateLayout();
			}
		}

		/// <summary>
		/// The global flag is copied every time. The language configuration is written only when it
		/// has changed, and the flag is cleared before that write.
		/// </summary>
		public void Apply()
		{
			if (qaConfiguration != null)
			{
				qaConfiguration.CheckForQAB = cbCheckQuotationBracketsApostrophes.Checked;
			}
			if (selectedConf != null && actualLangConfigHasChanged)
			{
				actualLangConfigHasChanged = false;
				qaConfiguration.SetLanguageConfiguration(selectedConf);
			}
		}

		private void lboxQuotationBracketApostrophe_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateShownValuesForQAB();
		}

		private void lboxSpaces_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateShownValuesForSpacing();
		}

		/// <summary>
		/// Typing a different symbol starts it with no rules, so Add stays disabled until at least
		/// one rule is checked.
		/// </summary>
		private void tbSpaces_TextChanged(object sender, EventArgs e)
		{
			UpdateLayout();
			cbSpaceNotAllowedAfter.Checked = false;
			cbSpaceNotAllowedBefore.Checked = false;
			cbSpaceRequiredAfter.Checked = false;
			cbSpacesRequiredBefore.Checked = false;
		}

		private void tbQuotationBracketApostrophe_TextChanged(object sender, EventArgs e)
		{
			UpdateLayout();
			cbQuotIsApostrophe.Checked = false;
			cbQuotIsLeftBracket.Checked = false;
			cbQuotIsLeftQuotationMark.Checked = false;
			cbQuotIsRightBracket.Checked = false;
			cbQuotIsRightQuotationMark.Checked = false;
		}

		/// <summary>
		/// Checks the same length and duplicate conditions as the button's enabled rule. Selecting
		/// the new last item raises SelectedIndexChanged, which reloads the editor from the stored
		/// entry.
		/// </summary>
		private void btnSpacesAdd_Click(object sender, EventArgs e)
		{
			if (tbSpaces.Text.Length == 1 && !selectedConf.SpacingOptionContains(tbSpaces.Text[0]))
			{
				QALanguageSpecificConfiguration.QASpaceSymbol qaSpace = new QALanguageSpecificConfiguration.QASpaceSymbol();
				qaSpace.Symbol = tbSpaces.Text[0];
				qaSpace.NotAllowedAfter = cbSpaceNotAllowedAfter.Checked;
				qaSpace.NotAllowedBefore = cbSpaceNotAllowedBefore.Checked;
				qaSpace.RequiredAfter = cbSpaceRequiredAfter.Checked;
				qaSpace.RequiredBefore = cbSpacesRequiredBefore.Checked;
				selectedConf.SpacingOption.Add(qaSpace);
				lboxSpaces.Items.Add(qaSpace.Symbol);
				lboxSpaces.SelectedIndex = lboxSpaces.Items.Count - 1;
				LangConfigChanged();
				UpdateLayout();
			}
		}

		/// <summary>
		/// Replaces the entry at the selected index in both lists with a fresh object. Unlike Add,
		/// it does not check whether the symbol already appears at another index.
		/// </summary>
		private void btnSpacesChange_Click(object sender, EventArgs e)
		{
			if (lboxSpaces.SelectedIndex >= 0 && tbSpaces.Text.Length == 1)
			{
				QALanguageSpecificConfiguration.QASpaceSymbol qaSpace = new QALanguageSpecificConfiguration.QASpaceSymbol();
				qaSpace.Symbol = tbSpaces.Text[0];
				qaSpace.NotAllowedAfter = cbSpaceNotAllowedAfter.Checked;
				qaSpace.NotAllowedBefore = cbSpaceNotAllowedBefore.Checked;
				qaSpace.RequiredAfter = cbSpaceRequiredAfter.Checked;
				qaSpace.RequiredBefore = cbSpacesRequiredBefore.Checked;
				selectedConf.SpacingOption[lboxSpaces.SelectedIndex] = qaSpace;
				lboxSpaces.Items[lboxSpaces.SelectedIndex] = qaSpace.Symbol;
				LangConfigChanged();
				UpdateLayout();
			}
		}

		/// <summary>
		/// Removes from SpacingOption first, while SelectedIndex still points at the item. Clearing
		/// the text then resets the rule boxes through tbSpaces_TextChanged.
		/// </summary>
		private void btnSpacesDelete_Click(object sender, EventArgs e)
		{
			if (lboxSpaces.SelectedIndex >= 0)
			{
				selectedConf.SpacingOption.RemoveAt(lboxSpaces.SelectedIndex);
				lboxSpaces.Items.RemoveAt(lboxSpaces.SelectedIndex);
				tbSpaces.Text = "";
				LangConfigChanged();
				UpdateLayout();
			}
		}

		/// <summary>
		/// Follows the same pattern as btnSpacesAdd_Click, using QabOptions and the five category
		/// flags.
		/// </summary>
		private void btnQuotAdd_Click(object sender, EventArgs e)
		{
			if (tbQuotationBracketApostrophe.Text.Length == 1 && !selectedConf.QABOptionContains(tbQuotationBracketApostrophe.Text[0]))
			{
				QALanguageSpecificConfiguration.QASymbolsCategorizedQAB qaQAB = new QALanguageSpecificConfiguration.QASymbolsCategorizedQAB();
				qaQAB.Symbol = tbQuotationBracketApostrophe.Text[0];
				qaQAB.IsApostrophe = cbQuotIsApostrophe.Checked;
				qaQAB.IsLeftBracket = cbQuotIsLeftBracket.Checked;
				qaQAB.IsLeftQuotationMark = cbQuotIsLeftQuotationMark.Checked;
				qaQAB.IsRightBracket = cbQuotIsRightBracket.Checked;
				qaQAB.IsRightQuotationMark = cbQuotIsRightQuotationMark.Checked;
				selectedConf.QabOptions.Add(qaQAB);
				lboxQuotationBracketApostrophe.Items.Add(qaQAB.Symbol);
				lboxQuotationBracketApostrophe.SelectedIndex = lboxQuotationBracketApostrophe.Items.Count - 1;
				LangConfigChanged();
				UpdateLayout();
			}
		}

		/// <summary>
		/// Replaces the entry in place at the selected index, with no duplicate check, the same as
		/// btnSpacesChange_Click.
		/// </summary>
		private void btnQuotChange_Click(object sender, EventArgs e)
		{
			if (lboxQuotationBracketApostrophe.SelectedIndex >= 0 && tbQuotationBracketApostrophe.Text.Length == 1)
			{
				QALanguageSpecificConfiguration.QASymbolsCategorizedQAB qaQAB = new QALanguageSpecificConfiguration.QASymbolsCategorizedQAB();
				qaQAB.Symbol = tbQuotationBracketApostrophe.Text[0];
				qaQAB.IsApostrophe = cbQuotIsApostrophe.Checked;
				qaQAB.IsLeftBracket = cbQuotIsLeftBracket.Checked;
				qaQAB.IsLeftQuotationMark = cbQuotIsLeftQuotationMark.Checked;
				qaQAB.IsRightBracket = cbQuotIsRightBracket.Checked;
				qaQAB.IsRightQuotationMark = cbQuotIsRightQuotationMark.Checked;
				selectedConf.QabOptions[lboxQuotationBracketApostrophe.SelectedIndex] = qaQAB;
				lboxQuotationBracketApostrophe.Items[lboxQuotationBracketApostrophe.SelectedIndex] = qaQAB.Symbol;
				LangConfigChanged();
				UpdateLayout();
			}
		}

		/// <summary>
		/// Removes the entry from QabOptions before removing it from the list box, while the index
		/// is still valid. Clearing the text resets the category boxes.
		/// </summary>
		private void btnQuotDelete_Click(object sender, EventArgs e)
		{
			if (lboxQuotationBracketApostrophe.SelectedIndex >= 0)
			{
				selectedConf.QabOptions.RemoveAt(lboxQuotationBracketApostrophe.SelectedIndex);
				lboxQuotationBracketApostrophe.Items.RemoveAt(lboxQuotationBracketApostrophe.SelectedIndex);
				tbQuotationBracketApostrophe.Text = "";
				LangConfigChanged();
				UpdateLayout();
			}

		}

		/// <summary>
		/// Leaving the control saves pending edits without asking, unlike a language switch.
		/// </summary>
		private void QAConfigSymbolsControl_Leave(object sender, EventArgs e)
		{
			Apply();
		}

		private void NotifyChanged()
		{
			//signal the change to your parent
			if (this.configChanged != null)
				this.configChanged(this,null);
		}

		/// <summary>
		/// Every per-language edit goes through here, so the dirty flag and the ConfigChanged
		/// notification always happen together.
		/// </summary>
		private void LangConfigChanged()
		{
			actualLangConfigHasChanged = true;
			NotifyChanged();
		}

		/// <summary>
		/// Any toggle marks the configuration changed, including toggles made in code by
		/// UpdateShownValuesForQAB or by the reset in tbQuotationBracketApostrophe_TextChanged.
		/// </summary>
		private void cbQuotIsLeftBracket_CheckedChanged(object sender, EventArgs e)
		{
			LangConfigChanged();
			UpdateLayout();
		}

		private void cbQuotIsRightBracket_CheckedChanged(object sender, EventArgs e)
		{
			LangConfigChanged();
			UpdateLayout();
		}

		private void cbQuotIsLeftQuotationMark_CheckedChanged(object sender, EventArgs e)
		{
			LangConfigChanged();
			UpdateLayout();
		}

		private void cbQuotIsRightQuotationMark_CheckedChanged(object sender, EventArgs e)
		{
			LangConfigChanged();
			UpdateLayout();
		}

		private void cbQuotIsApostrophe_CheckedChanged(object sender, EventArgs e)
		{
			LangConfigChanged();
			UpdateLayout();
		}

		/// <summary>
		/// UpdateLayout may uncheck this box again when the matching "required" box is checked,
		/// which runs this handler a second time.
		/// </summary>
		private void cbSpaceNotAllowedBefore_CheckedChanged(object sender, EventArgs e)
		{
			LangConfigChanged();
			UpdateLayout();
		}

		private void cbSpaceNotAllowedAfter_CheckedChanged(object sender, EventArgs e)
		{
			LangConfigChanged();
			UpdateLayout();
		}
	}
}
