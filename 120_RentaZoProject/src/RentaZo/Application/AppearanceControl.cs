/*
 * Settings page for editor appearance: text, symbol and special-tag colors, the main font family
 * and size, separate Chinese, Japanese and Korean font families, a CCJK font size, a
 * translation-results font size, the UI language, and the splash-screen, append-space and preview
 * checkboxes. onInit copies the current values from RichTextAdapter, UserApplicationData and
 * RegistryManager into the controls and into private fields. Control events then edit those fields
 * and call setChanged, and the Leave handlers parse typed font sizes and set the validity flags
 * that IsValid combines. onApply writes everything back, rebuilds the fonts, saves the settings as
 * XML and refreshes the open documents.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;

using RentaZo.Common;
using RentaZo;
using RentaZo.Project;
using RentaZo.Common.Application;
using ConfigPageBase2 = RentaZo.Controls.ConfigPageBase2; // was using RentaZo.Common.Types (in no part)
using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using Language = RentaZo.Languages.Language;
using RentaZo.Common.Localizer;
namespace RentaZo.Application
{
	[RentaZoLocalized]
	public class AppearanceControl : ConfigPageBase2
	{
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.Button btnTextColor;
		private System.Windows.Forms.Label labelTextColor;
		private System.Windows.Forms.Label labelSymbolColor;
		private System.Windows.Forms.Button btnSymbolColor;
		private System.Windows.Forms.Label labelTextFontFamily;
		private System.Windows.Forms.Label labelTextFontSize;
		private System.Windows.Forms.ComboBox cmbTextFontFamily;
		private System.Windows.Forms.ComboBox cmbTextFontSize;
		private System.Windows.Forms.Label labelUILanguage;
		private System.Windows.Forms.ComboBox cmbUILanguage;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox cbSplashScreen;
		private System.Windows.Forms.ComboBox cmbCcjkTextFontSize;
		private System.Windows.Forms.Label labelCcjkTextFontSize;
		private System.Windows.Forms.CheckBox cbAppendSpaceToTerm;
		private System.Windows.Forms.ComboBox cmbChineseFontFamily;
		private System.Windows.Forms.ComboBox cmbJapaneseFontFamily;
		private System.Windows.Forms.ComboBox cmbKoreanFontFamily;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cmbTranslationResultFontSize;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox cbEnablePreview;
        private Label labelSpecialITagBgColor;
        private Button buttonSpecialITagBGColor;


        /// <summary>
        /// Holds the offered UI cultures in the same order as the cmbUILanguage items, because
        /// onApply maps the combo's SelectedIndex straight back into this list.
        /// </summary>
        ArrayList uiLanguagesCultureInfos = null;


		/// <summary>
		/// Values being edited, kept apart from UserApplicationData until onApply writes them back.
		/// </summary>
		Color textColor;
		Color symbolColor;
        Color specialITagBgColor;
		string textFontFamily = null;
		string textFontFamilyChinese = null;
		string textFontFamilyJapanese = null;
		string textFontFamilyKorean = null;
		float textFontSize;
        float translationResultFontSize;
		float ccjkTextFontSize;
		/// <summary>
		/// Set by the Leave handlers when a typed size fails to parse; IsValid is true only while
		/// all three are true.
		/// </summary>
		bool isTextSizeValid;
        bool isTranslationResultFontSizeValid;
		bool isCcjkTextSizeValid;

		public AppearanceControl()
		{
			InitializeComponent();
            // Runs after InitializeComponent so the controls whose captions it replaces already
            // exist.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.isTextSizeValid = true;
			this.isCcjkTextSizeValid = true;

			this.uiLanguagesCultureInfos = new ArrayList();

			this.defaultUILanguageText = "Default";
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only on explicit disposal are the designer components released; the base class
			// handles the rest.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.btnTextColor = new System.Windows.Forms.Button();
            this.labelTextColor = new System.Windows.Forms.Label();
            this.labelSymbolColor = new System.Windows.Forms.Label();
            this.btnSymbolColor = new System.Windows.Forms.Button();
            this.labelTextFontFamily = new System.Windows.Forms.Label();
            this.labelTextFontSize = new System.Windows.Forms.Label();
            this.cmbTextFontFamily = new System.Windows.Forms.ComboBox();
            this.cmbTextFontSize = new System.Windows.Forms.ComboBox();
            this.labelUILanguage = new System.Windows.Forms.Label();
            this.cmbUILanguage = new System.Windows.Forms.ComboBox();
            this.cbSplashScreen = new System.Windows.Forms.CheckBox();
            this.cmbCcjkTextFontSize = new System.Windows.Forms.ComboBox();
            this.labelCcjkTextFontSize = new System.Windows.Forms.Label();
            this.cbAppendSpaceToTerm = new System.Windows.Forms.CheckBox();
            this.cmbChineseFontFamily = new System.Windows.Forms.ComboBox();
            this.cmbJapaneseFontFamily = new System.Windows.Forms.ComboBox();
            this.cmbKoreanFontFamily = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbTranslationResultFontSize = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbEnablePreview = new System.Windows.Forms.CheckBox();
            this.labelSpecialITagBgColor = new System.Windows.Forms.Label();
            this.buttonSpecialITagBGColor = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // colorDialog1
            // 
            this.colorDialog1.AnyColor = true;
            // 
            // btnTextColor
            // 
            this.btnTextColor.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnTextColor.Location = new System.Drawing.Point(244, 28);
            this.btnTextColor.Name = "btnTextColor";
            this.btnTextColor.Size = new System.Drawing.Size(60, 20);
            this.btnTextColor.TabIndex = 3;
            this.btnTextColor.Click += new System.EventHandler(this.btnTextColor_Click);
            // 
            // labelTextColor
            // 
            this.labelTextColor.ImeMode = System.Windows.Forms.ImeMode.On;
            this.labelTextColor.Location = new System.Drawing.Point(0, 28);
            this.labelTextColor.Name = "labelTextColor";
            this.labelTextColor.Size = new System.Drawing.Size(240, 24);
            this.labelTextColor.TabIndex = 2;
            this.labelTextColor.Text = "Text co&lor";
            this.labelTextColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSymbolColor
            // 
            this.labelSymbolColor.ImeMode = System.Windows.Forms.ImeMode.On;
            this.labelSymbolColor.Location = new System.Drawing.Point(0, 52);
            this.labelSymbolColor.Name = "labelSymbolColor";
            this.labelSymbolColor.Size = new System.Drawing.Size(240, 24);
            this.labelSymbolColor.TabIndex = 4;
            this.labelSymbolColor.Text = "Symbol colo&r";
            this.labelSymbolColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSymbolColor
            // 
            this.btnSymbolColor.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnSymbolColor.Location = new System.Drawing.Point(244, 52);
            this.btnSymbolColor.Name = "btnSymbolColor";
            this.btnSymbolColor.Size = new System.Drawing.Size(60, 20);
            this.btnSymbolColor.TabIndex = 5;
            this.btnSymbolColor.Click += new System.EventHandler(this.btnSymbolColor_Click);
            // 
            // labelTextFontFamily
            // 
            this.labelTextFontFamily.ImeMode = System.Windows.Forms.ImeMode.On;
            this.labelTextFontFamily.Location = new System.Drawing.Point(0, 4);
            this.labelTextFontFamily.Name = "labelTextFontFamily";
            this.labelTextFontFamily.Size = new System.Drawing.Size(156, 24);
            this.labelTextFontFamily.TabIndex = 0;
            this.labelTextFontFamily.Text = "&Font family";
            this.labelTextFontFamily.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTextFontSize
            // 
            this.labelTextFontSize.ImeMode = System.Windows.Forms.ImeMode.On;
            this.labelTextFontSize.Location = new System.Drawing.Point(0, 100);
            this.labelTextFontSize.Name = "labelTextFontSize";
            this.labelTextFontSize.Size = new System.Drawing.Size(240, 24);
            this.labelTextFontSize.TabIndex = 6;
            this.labelTextFontSize.Text = "Font &size";
            this.labelTextFontSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbTextFontFamily
            // 
            this.cmbTextFontFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTextFontFamily.ItemHeight = 13;
            this.cmbTextFontFamily.Location = new System.Drawing.Point(156, 4);
            this.cmbTextFontFamily.Name = "cmbTextFontFamily";
            this.cmbTextFontFamily.Size = new System.Drawing.Size(148, 21);
            this.cmbTextFontFamily.TabIndex = 1;
            this.cmbTextFontFamily.SelectedIndexChanged += new System.EventHandler(this.cmbTextFontFamily_SelectedIndexChanged);
            // 
            // cmbTextFontSize
            // 
            this.cmbTextFontSize.ItemHeight = 13;
            this.cmbTextFontSize.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
            this.cmbTextFontSize.Location = new System.Drawing.Point(244, 100);
            this.cmbTextFontSize.Name = "cmbTextFontSize";
            this.cmbTextFontSize.Size = new System.Drawing.Size(60, 21);
            this.cmbTextFontSize.TabIndex = 7;
            this.cmbTextFontSize.SelectedIndexChanged += new System.EventHandler(this.cmbTextFontSize_SelectedIndexChanged);
            this.cmbTextFontSize.Leave += new System.EventHandler(this.cmbTextFontSize_Leave);
            // 
            // labelUILanguage
            // 
            this.labelUILanguage.ImeMode = System.Windows.Forms.ImeMode.On;
            this.labelUILanguage.Location = new System.Drawing.Point(0, 151);
            this.labelUILanguage.Name = "labelUILanguage";
            this.labelUILanguage.Size = new System.Drawing.Size(156, 24);
            this.labelUILanguage.TabIndex = 10;
            this.labelUILanguage.Text = "&UI language";
            this.labelUILanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbUILanguage
            // 
            this.cmbUILanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUILanguage.ItemHeight = 13;
            this.cmbUILanguage.Location = new System.Drawing.Point(156, 152);
            this.cmbUILanguage.Name = "cmbUILanguage";
            this.cmbUILanguage.Size = new System.Drawing.Size(148, 21);
            this.cmbUILanguage.TabIndex = 11;
            this.cmbUILanguage.SelectedIndexChanged += new System.EventHandler(this.cmbUILanguage_SelectedIndexChanged);
            // 
            // cbSplashScreen
            // 
            this.cbSplashScreen.ImeMode = System.Windows.Forms.ImeMode.On;
            this.cbSplashScreen.Location = new System.Drawing.Point(321, 103);
            this.cbSplashScreen.Name = "cbSplashScreen";
            this.cbSplashScreen.Size = new System.Drawing.Size(304, 24);
            this.cbSplashScreen.TabIndex = 12;
            this.cbSplashScreen.Text = "S&how splash screen";
            this.cbSplashScreen.CheckedChanged += new System.EventHandler(this.cbSplashScreen_CheckedChanged);
            // 
            // cmbCcjkTextFontSize
            // 
            this.cmbCcjkTextFontSize.ItemHeight = 13;
            this.cmbCcjkTextFontSize.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
            this.cmbCcjkTextFontSize.Location = new System.Drawing.Point(544, 76);
            this.cmbCcjkTextFontSize.Name = "cmbCcjkTextFontSize";
            this.cmbCcjkTextFontSize.Size = new System.Drawing.Size(60, 21);
            this.cmbCcjkTextFontSize.TabIndex = 20;
            this.cmbCcjkTextFontSize.SelectedIndexChanged += new System.EventHandler(this.cmbCcjkTextFontSize_SelectedIndexChanged);
            this.cmbCcjkTextFontSize.Leave += new System.EventHandler(this.cmbCcjkTextFontSize_Leave);
            // 
            // labelCcjkTextFontSize
            // 
            this.labelCcjkTextFontSize.ImeMode = System.Windows.Forms.ImeMode.On;
            this.labelCcjkTextFontSize.Location = new System.Drawing.Point(319, 76);
            this.labelCcjkTextFontSize.Name = "labelCcjkTextFontSize";
            this.labelCcjkTextFontSize.Size = new System.Drawing.Size(225, 24);
            this.labelCcjkTextFontSize.TabIndex = 19;
            this.labelCcjkTextFontSize.Text = "CC&JK font size";
            this.labelCcjkTextFontSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbAppendSpaceToTerm
            // 
            this.cbAppendSpaceToTerm.Location = new System.Drawing.Point(321, 152);
            this.cbAppendSpaceToTerm.Name = "cbAppendSpaceToTerm";
            this.cbAppendSpaceToTerm.Size = new System.Drawing.Size(280, 24);
            this.cbAppendSpaceToTerm.TabIndex = 21;
            this.cbAppendSpaceToTerm.Text = "Append space to inserted &terms";
            this.cbAppendSpaceToTerm.UseVisualStyleBackColor = true;
            this.cbAppendSpaceToTerm.CheckedChanged += new System.EventHandler(this.cbAppendSpaceToTerm_CheckedChanged);
            // 
            // cmbChineseFontFamily
            // 
            this.cmbChineseFontFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbChineseFontFamily.ItemHeight = 13;
            this.cmbChineseFontFamily.Location = new System.Drawing.Point(464, 4);
            this.cmbChineseFontFamily.Name = "cmbChineseFontFamily";
            this.cmbChineseFontFamily.Size = new System.Drawing.Size(140, 21);
            this.cmbChineseFontFamily.TabIndex = 14;
            this.cmbChineseFontFamily.SelectedIndexChanged += new System.EventHandler(this.cmbChineseFontFamily_SelectedIndexChanged);
            // 
            // cmbJapaneseFontFamily
            // 
            this.cmbJapaneseFontFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJapaneseFontFamily.ItemHeight = 13;
            this.cmbJapaneseFontFamily.Location = new System.Drawing.Point(464, 28);
            this.cmbJapaneseFontFamily.Name = "cmbJapaneseFontFamily";
            this.cmbJapaneseFontFamily.Size = new System.Drawing.Size(140, 21);
            this.cmbJapaneseFontFamily.TabIndex = 16;
            this.cmbJapaneseFontFamily.SelectedIndexChanged += new System.EventHandler(this.cmbJapaneseFontFamily_SelectedIndexChanged);
            // 
            // cmbKoreanFontFamily
            // 
            this.cmbKoreanFontFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKoreanFontFamily.ItemHeight = 13;
            this.cmbKoreanFontFamily.Location = new System.Drawing.Point(464, 52);
            this.cmbKoreanFontFamily.Name = "cmbKoreanFontFamily";
            this.cmbKoreanFontFamily.Size = new System.Drawing.Size(140, 21);
            this.cmbKoreanFontFamily.TabIndex = 18;
            this.cmbKoreanFontFamily.SelectedIndexChanged += new System.EventHandler(this.cmbKoreanFontFamily_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label2.Location = new System.Drawing.Point(319, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(145, 24);
            this.label2.TabIndex = 13;
            this.label2.Text = "Chi&nese font family";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label3.Location = new System.Drawing.Point(319, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(145, 24);
            this.label3.TabIndex = 15;
            this.label3.Text = "Ja&panese font family";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label4.Location = new System.Drawing.Point(319, 52);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(145, 24);
            this.label4.TabIndex = 17;
            this.label4.Text = "&Korean font family";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbTranslationResultFontSize
            // 
            this.cmbTranslationResultFontSize.ItemHeight = 13;
            this.cmbTranslationResultFontSize.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
            this.cmbTranslationResultFontSize.Location = new System.Drawing.Point(244, 127);
            this.cmbTranslationResultFontSize.Name = "cmbTranslationResultFontSize";
            this.cmbTranslationResultFontSize.Size = new System.Drawing.Size(60, 21);
            this.cmbTranslationResultFontSize.TabIndex = 9;
            this.cmbTranslationResultFontSize.SelectedIndexChanged += new System.EventHandler(this.cmbTranslationResultsFontSize_SelectedIndexChanged);
            this.cmbTranslationResultFontSize.Leave += new System.EventHandler(this.cmbTranslationResultsFontSize_Leave);
            // 
            // label5
            // 
            this.label5.ImeMode = System.Windows.Forms.ImeMode.On;
            this.label5.Location = new System.Drawing.Point(0, 124);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(240, 24);
            this.label5.TabIndex = 8;
            this.label5.Text = "Translation r&esults font size";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbEnablePreview
            // 
            this.cbEnablePreview.Location = new System.Drawing.Point(321, 128);
            this.cbEnablePreview.Name = "cbEnablePreview";
            this.cbEnablePreview.Size = new System.Drawing.Size(280, 24);
            this.cbEnablePreview.TabIndex = 22;
            this.cbEnablePreview.Text = "Enable pre&view for translations";
            this.cbEnablePreview.UseVisualStyleBackColor = true;
            this.cbEnablePreview.CheckedChanged += new System.EventHandler(this.cbEnablePreview_CheckedChanged);
            // 
            // labelSpecialITagBgColor
            // 
            this.labelSpecialITagBgColor.ImeMode = System.Windows.Forms.ImeMode.On;
            this.labelSpecialITagBgColor.Location = new System.Drawing.Point(0, 76);
            this.labelSpecialITagBgColor.Name = "labelSpecialITagBgColor";
            this.labelSpecialITagBgColor.Size = new System.Drawing.Size(240, 24);
            this.labelSpecialITagBgColor.TabIndex = 23;
            this.labelSpecialITagBgColor.Text = "Special ta&g color";
            this.labelSpecialITagBgColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSpecialITagBGColor
            // 
            this.buttonSpecialITagBGColor.ImeMode = System.Windows.Forms.ImeMode.On;
            this.buttonSpecialITagBGColor.Location = new System.Drawing.Point(244, 76);
            this.buttonSpecialITagBGColor.Name = "buttonSpecialITagBGColor";
            this.buttonSpecialITagBGColor.Size = new System.Drawing.Size(60, 20);
            this.buttonSpecialITagBGColor.TabIndex = 24;
            this.buttonSpecialITagBGColor.Click += new System.EventHandler(this.buttonSpecialITagBGColor_Click);
            // 
            // AppearanceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.labelSpecialITagBgColor);
            this.Controls.Add(this.buttonSpecialITagBGColor);
            this.Controls.Add(this.cbEnablePreview);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbTranslationResultFontSize);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbKoreanFontFamily);
            this.Controls.Add(this.cmbJapaneseFontFamily);
            this.Controls.Add(this.cmbChineseFontFamily);
            this.Controls.Add(this.cbAppendSpaceToTerm);
            this.Controls.Add(this.cmbCcjkTextFontSize);
            this.Controls.Add(this.labelCcjkTextFontSize);
            this.Controls.Add(this.cbSplashScreen);
            this.Controls.Add(this.cmbUILanguage);
            this.Controls.Add(this.labelUILanguage);
            this.Controls.Add(this.cmbTextFontSize);
            this.Controls.Add(this.cmbTextFontFamily);
            this.Controls.Add(this.labelTextFontSize);
            this.Controls.Add(this.labelTextFontFamily);
            this.Controls.Add(this.labelSymbolColor);
            this.Controls.Add(this.btnSymbolColor);
            this.Controls.Add(this.labelTextColor);
            this.Controls.Add(this.btnTextColor);
            this.Name = "AppearanceControl";
            this.Size = new System.Drawing.Size(609, 182);
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Opens the shared color dialog seeded with the current text color; on OK the button's
		/// background becomes the swatch and the page is marked changed, while Cancel leaves
		/// everything as it was.
		/// </summary>
		private void btnTextColor_Click(object sender, System.EventArgs e)
		{
			colorDialog1.Color = this.textColor;
			colorDialog1.FullOpen = true;
			if(colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
			{
				this.textColor = colorDialog1.Color;
				this.btnTextColor.BackColor = this.textColor;
				setChanged();
			}
		}

		/// <summary>
		/// Same flow as the text color, for the symbol color.
		/// </summary>
		private void btnSymbolColor_Click(object sender, System.EventArgs e)
		{
			colorDialog1.Color = this.symbolColor;
			colorDialog1.FullOpen = true;
			if(colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
			{
				this.symbolColor = colorDialog1.Color;
				this.btnSymbolColor.BackColor = this.symbolColor;
				setChanged();
			}
		}

        /// <summary>
        /// Same flow as the text color, for the special tag background color.
        /// </summary>
        private void buttonSpecialITagBGColor_Click(object sender, EventArgs e)
        {
            colorDialog1.Color = this.specialITagBgColor;
            colorDialog1.FullOpen = true;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.specialITagBgColor = colorDialog1.Color;
                this.buttonSpecialITagBGColor.BackColor = this.specialITagBgColor;
                setChanged();
            }
        }

		protected override bool onInit()
		{
			#region text parameters

			//Font Family
			this.cmbTextFontFamily.Items.Clear();
			// One font collection feeds all four family combos and is disposed once the Korean
			// list is filled.
			InstalledFontCollection installedFontCollection = new InstalledFontCollection();
			foreach (FontFamily ff in installedFontCollection.Families)
			{	
				this.cmbTextFontFamily.Items.Add(ff.Name);
			}

			// The stored family is kept only if it is an installed font name; otherwise the fixed
			// default name is used.
			if(this.cmbTextFontFamily.Items.Contains(RichTextAdapter.TextFontFamily))
			{
				textFontFamily = RichTextAdapter.TextFontFamily;
			}
			else
			{
				textFontFamily = "Arial";
			}
			this.cmbTextFontFamily.Text = textFontFamily;


			this.cmbChineseFontFamily.Items.Clear();
			foreach (FontFamily ff in installedFontCollection.Families)
			{	
				this.cmbChineseFontFamily.Items.Add(ff.Name);
			}

			// Chinese family: stored value if installed, else the fixed default.
			if(this.cmbChineseFontFamily.Items.Contains(RichTextAdapter.TextFontFamilyChinese))
			{
				textFontFamilyChinese = RichTextAdapter.TextFontFamilyChinese;
			}
			else
			{
				textFontFamilyChinese = "SimSun";
			}
			this.cmbChineseFontFamily.Text = textFontFamilyChinese;

			this.cmbJapaneseFontFamily.Items.Clear();
			foreach (FontFamily ff in installedFontCollection.Families)
			{	
				this.cmbJapaneseFontFamily.Items.Add(ff.Name);
			}

			// Japanese family: stored value if installed, else the fixed default.
			if(this.cmbJapaneseFontFamily.Items.Contains(RichTextAdapter.TextFontFamilyJapanese))
			{
				textFontFamilyJapanese = RichTextAdapter.TextFontFamilyJapanese;
			}
			else
			{
				textFontFamilyJapanese = "Arial Unicode MS";
			}
			this.cmbJapaneseFontFamily.Text = textFontFamilyJapanese;

			this.cmbKoreanFontFamily.Items.Clear();
			foreach (FontFamily ff in installedFontCollection.Families)
			{	
				this.cmbKoreanFontFamily.Items.Add(ff.Name);
			}
			installedFontCollection.Dispose();

			// Korean family: stored value if installed, else the fixed default.
			if(this.cmbKoreanFontFamily.Items.Contains(RichTextAdapter.TextFontFamilyKorean))
			{
				textFontFamilyKorean = RichTextAdapter.TextFontFamilyKorean;
			}
			else
			{
				textFontFamilyKorean = "Batang";
			}
			this.cmbKoreanFontFamily.Text = textFontFamilyKorean;

			//Font Size
			this.textFontSize = RichTextAdapter.TextFontSize;
			// Formatted with one decimal in the current culture, so 12 shows as "12.0", which the
			// Leave handler's Convert.ToSingle can parse back in that same culture.
			this.cmbTextFontSize.Text = this.textFontSize.ToString("F1");

            translationResultFontSize = UserApplicationData.Instance.TranslationResultsFontSize;
            cmbTranslationResultFontSize.Text = translationResultFontSize.ToString("F1");

			this.ccjkTextFontSize = RichTextAdapter.CcjkTextFontSize;
			this.cmbCcjkTextFontSize.Text = this.ccjkTextFontSize.ToString("F1");

			this.textColor = UserApplicationData.Instance.NormalColor;
			this.symbolColor = UserApplicationData.Instance.SymbolColor;
            this.specialITagBgColor = UserApplicationData.Instance.SpecialITagBgColor;
			this.btnTextColor.BackColor = this.textColor;
			this.btnSymbolColor.BackColor = this.symbolColor;
            buttonSpecialITagBGColor.BackColor = specialITagBgColor;
            
            // The splash-screen setting comes from RegistryManager, not from UserApplicationData
            // like the other options.
            cbSplashScreen.Checked = RegistryManager.ShowSplashScreen;
			this.cbAppendSpaceToTerm.Checked = UserApplicationData.Instance.AppendSpaceToTerm;
			this.cbEnablePreview.Checked = UserApplicationData.Instance.HtmlPreviewEnabled;
            #endregion

			string uiLanguage = UserApplicationData.Instance.CurrentUILanguage;
			#region ui language
			this.uiLanguagesCultureInfos.Clear();
			// Candidate UI languages are the languages for which resources exist; each code is
			// mapped to a culture name first.
			StringCollection resLanguages = RentaZoResourceManager.GetResLanguages();
			
			
			for(int i=0; i<resLanguages.Count; i++)
			{
				CultureInfo ci;
				try
				{
					ci = new CultureInfo(LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(resLanguages[i]));
					// Japanese is offered only when GetAuthCode(200) returns 1 or Japanese is
					// already the current UI language; every other culture is added
					// unconditionally.
					if ((ci.ToString () == "ja") && (RentaZo.Common.Activation.ActivationHandler.GetAuthCode (200) == 1 || uiLanguage =="ja"))
					{
						this.uiLanguagesCultureInfos.Add(ci);
					}
					else if (ci.ToString () != "ja") {
						this.uiLanguagesCultureInfos.Add(ci);
					}
				}
				catch (ArgumentException)
				{
				}
			}

			// Builds the combo items in the same order as uiLanguagesCultureInfos; an item skipped
			// here but kept in the list would shift every later index used by onApply.
			this.cmbUILanguage.Items.Clear();
			foreach(CultureInfo currCultureInfo in this.uiLanguagesCultureInfos)
			{
				string lng =currCultureInfo.ThreeLetterISOLanguageName;
				// Converts the three-letter codes German, French and Greek get from CultureInfo
				// into their alternative three-letter forms before constructing Language from
				// them.
				if (lng=="deu")	 {lng="ger";}
				if (lng=="fra")	 {lng="fre";}
				if (lng=="ell")	 {lng="gre";}

                // The English, German and other non-Japanese branches all add the language's long
                // name the same way.
                if (lng == "eng")
				{
					Language lang = new Language(lng);
					this.cmbUILanguage.Items.Add(lang.LongName);
				}
				else if (lng=="ger")
				{
					Language lang = new Language(lng);
					this.cmbUILanguage.Items.Add(lang.LongName);
				}
				else if (lng!="jpn")
				{
					Language lang = new Language(lng);
					this.cmbUILanguage.Items.Add(lang.LongName);
				}
				if (lng=="jpn")
                {
					// Repeats the Japanese condition used when building the culture list, so an
					// item is added exactly when its culture was added there.
					if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode (200) == 1 || uiLanguage =="ja")
					{
						Language lang = new Language(lng);
						this.cmbUILanguage.Items.Add(lang.LongName);
					}
				}
			}

			// With no stored UI language the first entry is selected.
			if(uiLanguage == null)
			{
				this.cmbUILanguage.SelectedIndex = 0;
			}
			else
			{
				CultureInfo ci;
				try
				{
					ci = new CultureInfo(uiLanguage);
					// Preselects the first entry so it stays selected when no offered culture
					// matches the stored language.
					this.cmbUILanguage.SelectedIndex = 0; // fallback for engine
					for(int i = 0; i < this.uiLanguagesCultureInfos.Count; i++)
					{	
						// Matches by culture name, so a stored "de" selects the entry whose
						// culture name is also "de".
						if(((CultureInfo)this.uiLanguagesCultureInfos[i]).ToString() == ci.ToString())
						{
							this.cmbUILanguage.SelectedIndex = i;
							break;
						}
					}
				}
				catch(System.ArgumentException)
				{
					this.cmbUILanguage.SelectedIndex = 0; // fallback for engine
				}
			}
			#endregion

			// Freshly loaded values count as valid, clearing any orange state left from an earlier
			// edit.
			this.isTextSizeValid = true;
			this.isCcjkTextSizeValid = true;
			this.isTranslationResultFontSizeValid = true;
			
			return true;
		}

		/// <summary>
		/// Combines the three font-size validity flags set by the Leave handlers.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				return this.isTextSizeValid && this.isCcjkTextSizeValid && isTranslationResultFontSizeValid;
			}
		}

		protected override bool onApply()
		{
			string confDir = UserApplicationData.ConfigPath;
			UserApplicationData appData = UserApplicationData.Instance;
            // Compared before the new size is stored, so the translation results are refreshed
            // only when that size actually changed.
            bool reloadTranslationPane = false;

			appData.NormalColor = this.textColor;
			appData.SymbolColor = this.symbolColor;
            appData.SpecialITagBgColor = specialITagBgColor;
			appData.TextFontFamily = this.cmbTextFontFamily.Text;
			appData.TextFontFamilyChinese = this.cmbChineseFontFamily.Text;
			appData.TextFontFamilyJapanese = this.cmbJapaneseFontFamily.Text;
			appData.TextFontFamilyKorean = this.cmbKoreanFontFamily.Text;
			appData.TextFontSize = this.textFontSize;
            if (appData.TranslationResultsFontSize != translationResultFontSize)
            {
                reloadTranslationPane = true;
            }

            appData.TranslationResultsFontSize = this.translationResultFontSize;

			appData.CcjkTextFontSize = this.ccjkTextFontSize;

			// Needs a selected UI language: the selected combo index picks the culture from the
			// parallel list, and its name is stored.
			string sCultInfo = ((CultureInfo)this.uiLanguagesCultureInfos[this.cmbUILanguage.SelectedIndex]).ToString();
			appData.CurrentUILanguage = sCultInfo;

			// Fonts are rebuilt from the newly stored values before the drawing objects are
			// reinitialised and the documents are redrawn.
			RichTextAdapter.CreateFonts(appData.TextFontFamily, appData.TextFontSize);
			RichTextAdapter.CreateCcjkFonts(appData.CcjkTextFontSize);
			RTFSegmentConverter.InitDrawingObjects();

			RegistryManager.ShowSplashScreen = this.cbSplashScreen.Checked;

			appData.AppendSpaceToTerm = this.cbAppendSpaceToTerm.Checked;

			// EnablePreview is called only when the checkbox differs from the value currently held
			// in UserApplicationData.
			if (appData.HtmlPreviewEnabled != this.cbEnablePreview.Checked)
			{
				RentaZoApp.Instance.EnablePreview(this.cbEnablePreview.Checked);
			}

			try
			{
				// The whole UserApplicationData instance is written as XML to the config path; a
				// failure is reported through ExceptionHandler and the method returns false before
				// any document is refreshed.
				SerializationHelper.SerializeXML(appData, confDir);
			}
			catch(Exception exc)
			{
				string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(),"Project.AppearenceControl.Apply");
				RentaZo.Common.Application.RentazoAppException e = new RentaZo.Common.Application.RentazoAppException(msg, exc);
				ExceptionHandler.Instance.Process(e);
				return false;
			}

			// Runs only after a successful save so open documents pick up the new colors and
			// fonts.
			RentaZoApp.Instance.UpdateAllDocUI();
            if (reloadTranslationPane)
            {
                RichTextAdapter.SignalTranslationResultsFontSizeChanged();
            }
			return true;
		}

		/// <summary>
		/// A typed size is parsed only when the focus leaves the combo, while SelectedIndexChanged
		/// only marks the page changed; "14" becomes 14.0, while text such as "abc" or empty text
		/// throws, flags the size invalid and turns the box orange.
		/// </summary>
		private void cmbTextFontSize_Leave(object sender, System.EventArgs e)
		{
			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				float fSize = System.Convert.ToSingle(this.cmbTextFontSize.Text);

				this.textFontSize = fSize;

				this.isTextSizeValid = true;
				this.cmbTextFontSize.BackColor = Color.White;
			}
			catch
			{
				this.isTextSizeValid = false;
				this.cmbTextFontSize.BackColor = Color.Orange;
			}
			// The cursor is restored on both the success and failure paths.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Same parsing and validity handling as the main font size, for the CCJK size.
		/// </summary>
		private void cmbCcjkTextFontSize_Leave(object sender, System.EventArgs e)
		{
			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				float fSize = System.Convert.ToSingle(this.cmbCcjkTextFontSize.Text);

				this.ccjkTextFontSize = fSize;

				this.isCcjkTextSizeValid = true;
				this.cmbCcjkTextFontSize.BackColor = Color.White;
			}
			catch
			{
				this.isCcjkTextSizeValid = false;
				this.cmbCcjkTextFontSize.BackColor = Color.Orange;
			}
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		string defaultUILanguageText;

		/// <summary>
		/// Designer-visible caption property whose default value is "Default", matching the
		/// constructor's initial value.
		/// </summary>
		[Description("Caption for the first item in the UI languages combobox")]
		[DefaultValue("Default")]
		public string DefaultUILanguageText
		{
			get
			{
				return this.defaultUILanguageText;
			}
			set
			{
				this.defaultUILanguageText = value;
			}
		}

		private void cmbTextFontFamily_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cmbTextFontSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cmbConverters_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cmbUILanguage_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cbSplashScreen_CheckedChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cmbCcjkTextFontSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cbShowIgnoredWarnings_CheckedChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cbAppendSpaceToTerm_CheckedChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cmbChineseFontFamily_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cmbJapaneseFontFamily_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cmbKoreanFontFamily_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		private void cmbTranslationResultsFontSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}

		/// <summary>
		/// Same parsing and validity handling as the main font size, for the translation-results
		/// size; onApply later compares the parsed value with the stored one.
		/// </summary>
		private void cmbTranslationResultsFontSize_Leave(object sender, System.EventArgs e)
		{
			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				float fSize = System.Convert.ToSingle(this.cmbTranslationResultFontSize.Text);

                translationResultFontSize = fSize;

                isTranslationResultFontSizeValid = true;
				this.cmbTranslationResultFontSize.BackColor = Color.White;
			}
			catch
			{
                isTranslationResultFontSizeValid = false;
				this.cmbTranslationResultFontSize.BackColor = Color.Orange;
			}
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		private void cbEnablePreview_CheckedChanged(object sender, System.EventArgs e)
		{
			this.setChanged();
		}
    }
}
