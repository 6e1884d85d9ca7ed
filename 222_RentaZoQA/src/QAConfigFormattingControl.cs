/*
 * Edits the formatting-related QA checks held in a QAConfigurations object through check boxes,
 * number spinners, a language picker and a codepage list. The caller sets qaConfiguration and
 * language, then calls Init, which fills the codepage list and copies the configuration into the
 * controls. Apply, which also runs when focus leaves the control, copies the values back. The
 * corrupt-character check and codepage are edited for one selected language at a time and are
 * written back only through ApplyLanguageSpec, keyed by oldLang and gated by
 * actualLangConfigHasChanged. Every edit raises ConfigChanged.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Text;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using Microsoft.Win32;
using Language = RentaZo.Languages.Language;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.QA
{
	public class QAConfigFormattingControl : UserControl
	{
		/// <summary>
		/// Must be assigned before Init; UpdateShowValueForLang reads it without a null check
		/// whenever a language is selected.
		/// </summary>
		public QAConfigurations qaConfiguration;
		/// <summary>
		/// Handed to the language picker in Init as its set of choices.
		/// </summary>
		public StringCollection language;

		/// <summary>
		/// To detect whether language changed
		/// </summary>
		private string oldLang;
		/// <summary>
		/// The Actual config was changed
		/// </summary>
		private bool actualLangConfigHasChanged;
		/// <summary>
		/// For saving actual chosed codepage
		/// </summary>
		private int[] encodingCodepages;

		private IContainer components;
		private CheckBox cbCheckConsecutiveWhitespaces;
		private CheckBox cbCheckConsecutivePunctuation;
		private CheckBox cbCheckConsecutivePunctuationIgnoreEllipsis;
		private CheckBox cbCheckConsecutivePunctuationIgnoreMorePeriods;
		private CheckBox cbCheckCorruptCharacters;
		private Label label1;
		private Label label2;
		private ComboBox listCorruptCharactersCodePage;
		private CheckBox cbCheckTargetEqualsSource;
		private CheckBox cbCheckEmptyTarget;
		private CheckBox cbCheckInitialCapitalization;
		private CheckBox cbCheckNumberOfCapitalizedWords;
		private CheckBox cbCheckIdenticalWordsCapitalization;
		private Label label3;
		private NumericUpDown updownCheckConsecutivePunctuationPeriods;
		private LanguageControl listCorruptCharactersLanguage;
		private NumericUpDown updownCheckIdenticalCapitalizationNumber;
		private CheckBox cbCheckEndingPunctuation;
		private HorizontalLine horizontalLine1;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private GroupBox groupBox3;

		/// <summary>
		/// Raised with null event arguments on each edit, including changes made while loading
		/// values, because setting Checked or Value fires the same handlers.
		/// </summary>
		public event QAConfig_ConfigControlChangedDelegate ConfigChanged;

		public QAConfigFormattingControl()
		{
			InitializeComponent();

            // Runs after InitializeComponent so that every child control exists when its text is
            // assigned.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Call once, after qaConfiguration and language are set; a second call would append the
		/// encodings to the list again.
		/// </summary>
		public void Init()
		{
			UpdateLayout();
			listCorruptCharactersLanguage.Initialize(language);
			EncodingInfo[] encodings = Encoding.GetEncodings();
			// Sorting before filling both the array and the combo box keeps encodingCodepages[i]
			// equal to the codepage of combo item i, an index mapping that UpdateShowValueForLang
			// and ApplyLanguageSpec rely on.
			Array.Sort(encodings, (x, y) => string.Compare(x.DisplayName, y.DisplayName, StringComparison.CurrentCulture));
			encodingCodepages = new int[encodings.Length];
			for (int i = 0; i < encodings.Length; i++)
			{
				encodingCodepages[i] = encodings[i].CodePage;
				listCorruptCharactersCodePage.Items.Add(encodings[i].DisplayName);
			}
			// Must follow the fill loop, since loading the language values looks up the stored
			// codepage in encodingCodepages.
			UpdateShowValue();
		}

		private void cbCheckConsecutivePunctuation_CheckedChanged(object sender, EventArgs e)
		{
			UpdateLayout();
			NotifyChanged();
		}

		private void cbCheckCorruptCharacters_CheckedChanged(object sender, EventArgs e)
		{
			UpdateLayout();
			// Marks the per-language settings as pending rather than only notifying, so a later
			// language switch asks whether to save them.
			LangConfigChanged();
		}

		private void cbCheckIdenticalWordsCapitalization_CheckedChanged(object sender, EventArgs e)
		{
			UpdateLayout();
			NotifyChanged();
		}

		/// <summary>
		/// Update the layout of control (adjust visibilty of controls)
		/// </summary>
		private void UpdateLayout()
		{
			cbCheckConsecutivePunctuationIgnoreMorePeriods.Enabled = cbCheckConsecutivePunctuation.Checked;
			cbCheckConsecutivePunctuationIgnoreEllipsis.Enabled = cbCheckConsecutivePunctuation.Checked;
			updownCheckConsecutivePunctuationPeriods.Enabled = cbCheckConsecutivePunctuation.Checked;
			// The corrupt-character check is usable only while a language is selected, and the
			// codepage list only when that check is also ticked.
			cbCheckCorruptCharacters.Enabled = (listCorruptCharactersLanguage.SelectedLanguage != null);
			listCorruptCharactersCodePage.Enabled = cbCheckCorruptCharacters.Enabled && cbCheckCorruptCharacters.Checked;
			updownCheckIdenticalCapitalizationNumber.Enabled = cbCheckIdenticalWordsCapitalization.Checked;
		}

		/// <summary>
		/// In case of new chooised language
		/// If Apply accepted then new language set aplied
		/// </summary>
		private void listCorruptCharactersLanguage_SelectedLanguageChanged(object sender, Language newLanguage)
		{
			// Runs before oldLang is reassigned, so on Yes the pending values are saved for the
			// previously selected language; on No they are dropped, because the new language's
			// values are loaded below.
			if (oldLang != null && actualLangConfigHasChanged)
			{
				string s = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAOptions.Caption");
				string s1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAOptions.SaveNewConfig");

				DialogResult messageBox = MessageBox.Show(s1, s, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (messageBox == DialogResult.Yes)
				{
					ApplyLanguageSpec();
				}
			}

			if (newLanguage != null)
			{
				oldLang = newLanguage.LangCode;
				listCorruptCharactersCodePage.Enabled = true;
				cbCheckCorruptCharacters.Enabled = true;
				UpdateShowValueForLang();
				// Reset after loading because loading sets Checked and SelectedIndex, whose
				// handlers mark the settings as changed; without it the next switch would prompt
				// even though the user edited nothing.
				actualLangConfigHasChanged = false;
			}
			else
			{
				oldLang = null;
				listCorruptCharactersCodePage.Enabled = false;
				cbCheckCorruptCharacters.Enabled = false;
			}
		}

		/// <summary>
		/// Update show value
		/// </summary>
		private void UpdateShowValue()
		{
			// With no configuration nothing is loaded and the designer defaults stay in place.
			if (qaConfiguration != null)
			{
				cbCheckConsecutiveWhitespaces.Checked = qaConfiguration.CheckConsecutiveWhitespaces;
				cbCheckConsecutivePunctuation.Checked = qaConfiguration.CheckConsecutivePunctuation;
				cbCheckConsecutivePunctuationIgnoreEllipsis.Checked = qaConfiguration.CheckConsecutivePunctuationIgnoreEllipsis;
				cbCheckConsecutivePunctuationIgnoreMorePeriods.Checked = qaConfiguration.CheckConsecutivePunctuationIgnoreMultiplePeriods;
				// NumericUpDown throws when assigned a value outside its range, which is 4 to 15
				// here and 1 to 5 for the identical-words count, so a stored 3 would fail on this
				// line.
				updownCheckConsecutivePunctuationPeriods.Value = qaConfiguration.CheckConsecutivePunctuationIgnorePeriodNum;
				cbCheckEndingPunctuation.Checked = qaConfiguration.CheckEndingPunctuation;
				cbCheckTargetEqualsSource.Checked = qaConfiguration.CheckTargetSegmentEqualSource;
				cbCheckEmptyTarget.Checked = qaConfiguration.CheckEmptyTargetSegments;
				cbCheckInitialCapitalization.Checked = qaConfiguration.CheckInitialCapitalization;
				cbCheckNumberOfCapitalizedWords.Checked = qaConfiguration.CheckNumberOfCapitalizedWords;
				cbCheckIdenticalWordsCapitalization.Checked = qaConfiguration.CheckIdenticalWordsCapitalization;
				updownCheckIdenticalCapitalizationNumber.Value = qaConfiguration.MinConsecutiveIdenticalWordsCapitalization;
				UpdateShowValueForLang();
				UpdateLayout();
			}
		}

		/// <summary>
		/// Update show value for current selected language
		/// </summary>
		private void UpdateShowValueForLang()
		{
			if (listCorruptCharactersLanguage.SelectedLanguage != null)
			{
				QALanguageSpecificConfiguration qalang = qaConfiguration.GetLanguageConfiguration(listCorruptCharactersLanguage.SelectedLanguage.LangCode);
				cbCheckCorruptCharacters.Checked = qalang.CheckForCorruptCharacter;
				// Array.IndexOf returns -1 for a codepage missing from the list, which clears the
				// selection; ApplyLanguageSpec then writes nothing until a codepage is picked.
				listCorruptCharactersCodePage.SelectedIndex = Array.IndexOf(encodingCodepages, qalang.CodePage);
			}
			UpdateLayout();
		}

		/// <summary>
		/// Apply the new language specific values
		/// </summary>
		private void ApplyLanguageSpec()
		{
			if (oldLang != null && listCorruptCharactersCodePage.SelectedIndex >= 0
				&& qaConfiguration != null && actualLangConfigHasChanged)
			{
				QALanguageSpecificConfiguration qalang = qaConfiguration.GetLanguageConfiguration(oldLang);
				// Maps the combo index back through the parallel array, so index 0 yields the
				// codepage of the encoding whose display name sorts first.
				qalang.CodePage = encodingCodepages[listCorruptCharactersCodePage.SelectedIndex];
				qalang.CheckForCorruptCharacter = cbCheckCorruptCharacters.Checked;
				qaConfiguration.SetLanguageConfiguration(qalang);
				actualLangConfigHasChanged = false;
			}
		}

		/// <summary>
		/// Apply current changed values (after leaving control)
		/// </summary>
		public void Apply()
		{
			if (qaConfiguration != null)
			{
				qaConfiguration.CheckConsecutiveWhitespaces = cbCheckConsecutiveWhitespaces.Checked;
				qaConfiguration.CheckConsecutivePunctuation = cbCheckConsecutivePunctuation.Checked;
				qaConfiguration.CheckConsecutivePunctuationIgnoreEllipsis = cbCheckConsecutivePunctuationIgnoreEllipsis.Checked;
				qaConfiguration.CheckConsecutivePunctuationIgnoreMultiplePeriods = cbCheckConsecutivePunctuationIgnoreMorePeriods.Checked;
				// The spinner ranges keep these casts between 4 and 15, and 1 and 5 for the
				// identical-words count below.
				qaConfiguration.CheckConsecutivePunctuationIgnorePeriodNum = (int)updownCheckConsecutivePunctuationPeriods.Value;
				qaConfiguration.CheckTargetSegmentEqualSource = cbCheckTargetEqualsSource.Checked;
				qaConfiguration.CheckEmptyTargetSegments = cbCheckEmptyTarget.Checked;
				qaConfiguration.CheckInitialCapitalization = cbCheckInitialCapitalization.Checked;
				qaConfiguration.CheckNumberOfCapitalizedWords = cbCheckNumberOfCapitalizedWords.Checked;
				qaConfiguration.CheckIdenticalWordsCapitalization = cbCheckIdenticalWordsCapitalization.Checked;
				qaConfiguration.MinConsecutiveIdenticalWordsCapitalization = (int)updownCheckIdenticalCapitalizationNumber.Value;
				qaConfiguration.CheckEndingPunctuation = cbCheckEndingPunctuation.Checked;

				// Language settings are written last and only when their own flag is set, so an
				// Apply with no language edit leaves them untouched.
				ApplyLanguageSpec();
			}
		}

		private void QAConfigFormattingControl_Leave(object sender, EventArgs e)
		{
			// Leaving the control commits every value, so the stored configuration is current
			// without a separate Apply call.
			Apply();
		}

		private void NotifyChanged()
		{
			if (ConfigChanged != null)
			{
				ConfigChanged(this, null);
			}
		}

		/// <summary>
		/// For Language sensitive options
		/// </summary>
		private void LangConfigChanged()
		{
			// The flag makes the next language switch or Apply write the language settings; only
			// ApplyLanguageSpec or a language switch clears it.
			actualLangConfigHasChanged = true;
			NotifyChanged();
		}

		private void cbCheckConsecutiveWhitespaces_CheckedChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void cbCheckConsecutivePunctuationIgnoreEllipsis_CheckedChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void cbCheckConsecutivePunctuationIgnoreMorePeriods_CheckedChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void updownCheckConsecutivePunctuationPeriods_ValueChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void cbCheckTargetEqualsSource_CheckedChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void cbCheckEmptyTarget_CheckedChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void cbCheckInitialCapitalization_CheckedChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void cbCheckNumberOfCapitalizedWords_CheckedChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void updownCheckIdenticalCapitalizationNumber_ValueChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		private void listCorruptCharactersCodePage_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Selection changes made while loading values also reach this handler and set the
			// pending flag.
			LangConfigChanged();
		}

		private void cbCheckEndingPunctuation_CheckedChanged(object sender, EventArgs e)
		{
			NotifyChanged();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls with their designer defaults and attaches all handlers; because the
		/// handlers are attached here, later changes made by UpdateShowValue also trigger
		/// NotifyChanged and LangConfigChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbCheckConsecutiveWhitespaces = new CheckBox();
			this.cbCheckConsecutivePunctuation = new CheckBox();
			this.cbCheckConsecutivePunctuationIgnoreEllipsis = new CheckBox();
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods = new CheckBox();
			this.cbCheckCorruptCharacters = new CheckBox();
			this.label1 = new Label();
			this.label2 = new Label();
			this.listCorruptCharactersCodePage = new ComboBox();
			this.cbCheckTargetEqualsSource = new CheckBox();
			this.cbCheckEmptyTarget = new CheckBox();
			this.cbCheckInitialCapitalization = new CheckBox();
			this.cbCheckNumberOfCapitalizedWords = new CheckBox();
			this.cbCheckIdenticalWordsCapitalization = new CheckBox();
			this.label3 = new Label();
			this.updownCheckConsecutivePunctuationPeriods = new NumericUpDown();
			this.listCorruptCharactersLanguage = new LanguageControl();
			this.updownCheckIdenticalCapitalizationNumber = new NumericUpDown();
			this.cbCheckEndingPunctuation = new CheckBox();
			this.horizontalLine1 = new HorizontalLine();
			this.groupBox1 = new GroupBox();
			this.groupBox2 = new GroupBox();
			this.groupBox3 = new GroupBox();
			((ISupportInitialize)(this.updownCheckConsecutivePunctuationPeriods)).BeginInit();
			((ISupportInitialize)(this.updownCheckIdenticalCapitalizationNumber)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbCheckConsecutiveWhitespaces
			// 
			this.cbCheckConsecutiveWhitespaces.AutoSize = true;
			this.cbCheckConsecutiveWhitespaces.Checked = true;
			this.cbCheckConsecutiveWhitespaces.CheckState = CheckState.Checked;
			this.cbCheckConsecutiveWhitespaces.Location = new Point(8, 56);
			this.cbCheckConsecutiveWhitespaces.Name = "cbCheckConsecutiveWhitespaces";
			this.cbCheckConsecutiveWhitespaces.Size = new Size(180, 17);
			this.cbCheckConsecutiveWhitespaces.TabIndex = 0;
			this.cbCheckConsecutiveWhitespaces.Text = "Check consecutive whitespaces";
			this.cbCheckConsecutiveWhitespaces.UseVisualStyleBackColor = true;
			this.cbCheckConsecutiveWhitespaces.CheckedChanged += new EventHandler(this.cbCheckConsecutiveWhitespaces_CheckedChanged);
			// 
			// cbCheckConsecutivePunctuation
			// 
			this.cbCheckConsecutivePunctuation.AutoSize = true;
			this.cbCheckConsecutivePunctuation.Checked = true;
			this.cbCheckConsecutivePunctuation.CheckState = CheckState.Checked;
			this.cbCheckConsecutivePunctuation.Location = new Point(8, 79);
			this.cbCheckConsecutivePunctuation.Name = "cbCheckConsecutivePunctuation";
			this.cbCheckConsecutivePunctuation.Size = new Size(208, 17);
			this.cbCheckConsecutivePunctuation.TabIndex = 1;
			this.cbCheckConsecutivePunctuation.Text = "Check consecutive punctuation marks";
			this.cbCheckConsecutivePunctuation.UseVisualStyleBackColor = true;
			this.cbCheckConsecutivePunctuation.CheckedChanged += new EventHandler(this.cbCheckConsecutivePunctuation_CheckedChanged);
			// 
			// cbCheckConsecutivePunctuationIgnoreEllipsis
			// 
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.AutoSize = true;
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.Checked = true;
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.CheckState = CheckState.Checked;
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.Location = new Point(27, 100);
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.Name = "cbCheckConsecutivePunctuationIgnoreEllipsis";
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.Size = new Size(89, 17);
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.TabIndex = 2;
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.Text = "Ignore ellipsis";
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.UseVisualStyleBackColor = true;
			this.cbCheckConsecutivePunctuationIgnoreEllipsis.CheckedChanged += new EventHandler(this.cbCheckConsecutivePunctuationIgnoreEllipsis_CheckedChanged);
			// 
			// cbCheckConsecutivePunctuationIgnoreMorePeriods
			// 
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.AutoSize = true;
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.Checked = true;
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.CheckState = CheckState.Checked;
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.Location = new Point(27, 124);
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.Name = "cbCheckConsecutivePunctuationIgnoreMorePeriods";
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.Size = new Size(146, 17);
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.TabIndex = 3;
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.Text = "Ignore more periods than ";
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.UseVisualStyleBackColor = true;
			this.cbCheckConsecutivePunctuationIgnoreMorePeriods.CheckedChanged += new EventHandler(this.cbCheckConsecutivePunctuationIgnoreMorePeriods_CheckedChanged);
			// 
			// cbCheckCorruptCharacters
			// 
			this.cbCheckCorruptCharacters.AutoSize = true;
			this.cbCheckCorruptCharacters.Location = new Point(8, 192);
			this.cbCheckCorruptCharacters.Name = "cbCheckCorruptCharacters";
			this.cbCheckCorruptCharacters.Size = new Size(161, 17);
			this.cbCheckCorruptCharacters.TabIndex = 4;
			this.cbCheckCorruptCharacters.Text = "Check for corrupt characters";
			this.cbCheckCorruptCharacters.UseVisualStyleBackColor = true;
			this.cbCheckCorruptCharacters.CheckedChanged += new EventHandler(this.cbCheckCorruptCharacters_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(8, 168);
			this.label1.Name = "label1";
			this.label1.Size = new Size(55, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Language";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(8, 216);
			this.label2.Name = "label2";
			this.label2.Size = new Size(56, 13);
			this.label2.TabIndex = 7;
			this.label2.Text = "Codepage";
			// 
			// listCorruptCharactersCodePage
			// 
			this.listCorruptCharactersCodePage.DropDownStyle = ComboBoxStyle.DropDownList;
			this.listCorruptCharactersCodePage.FormattingEnabled = true;
			this.listCorruptCharactersCodePage.Location = new Point(164, 212);
			this.listCorruptCharactersCodePage.Name = "listCorruptCharactersCodePage";
			this.listCorruptCharactersCodePage.Size = new Size(188, 21);
			this.listCorruptCharactersCodePage.TabIndex = 9;
			this.listCorruptCharactersCodePage.SelectedIndexChanged += new EventHandler(this.listCorruptCharactersCodePage_SelectedIndexChanged);
			// 
			// cbCheckTargetEqualsSource
			// 
			this.cbCheckTargetEqualsSource.AutoSize = true;
			this.cbCheckTargetEqualsSource.Checked = true;
			this.cbCheckTargetEqualsSource.CheckState = CheckState.Checked;
			this.cbCheckTargetEqualsSource.Location = new Point(8, 20);
			this.cbCheckTargetEqualsSource.Name = "cbCheckTargetEqualsSource";
			this.cbCheckTargetEqualsSource.Size = new Size(250, 17);
			this.cbCheckTargetEqualsSource.TabIndex = 10;
			this.cbCheckTargetEqualsSource.Text = "Check if target segment equals source segment";
			this.cbCheckTargetEqualsSource.UseVisualStyleBackColor = true;
			this.cbCheckTargetEqualsSource.CheckedChanged += new EventHandler(this.cbCheckTargetEqualsSource_CheckedChanged);
			// 
			// cbCheckEmptyTarget
			// 
			this.cbCheckEmptyTarget.AutoSize = true;
			this.cbCheckEmptyTarget.Checked = true;
			this.cbCheckEmptyTarget.CheckState = CheckState.Checked;
			this.cbCheckEmptyTarget.Location = new Point(8, 43);
			this.cbCheckEmptyTarget.Name = "cbCheckEmptyTarget";
			this.cbCheckEmptyTarget.Size = new Size(166, 17);
			this.cbCheckEmptyTarget.TabIndex = 11;
			this.cbCheckEmptyTarget.Text = "Check empty target segments";
			this.cbCheckEmptyTarget.UseVisualStyleBackColor = true;
			this.cbCheckEmptyTarget.CheckedChanged += new EventHandler(this.cbCheckEmptyTarget_CheckedChanged);
			// 
			// cbCheckInitialCapitalization
			// 
			this.cbCheckInitialCapitalization.AutoSize = true;
			this.cbCheckInitialCapitalization.Checked = true;
			this.cbCheckInitialCapitalization.CheckState = CheckState.Checked;
			this.cbCheckInitialCapitalization.Location = new Point(8, 21);
			this.cbCheckInitialCapitalization.Name = "cbCheckInitialCapitalization";
			this.cbCheckInitialCapitalization.Size = new Size(147, 17);
			this.cbCheckInitialCapitalization.TabIndex = 12;
			this.cbCheckInitialCapitalization.Text = "Check initial capitalization";
			this.cbCheckInitialCapitalization.UseVisualStyleBackColor = true;
			this.cbCheckInitialCapitalization.CheckedChanged += new EventHandler(this.cbCheckInitialCapitalization_CheckedChanged);
			// 
			// cbCheckNumberOfCapitalizedWords
			// 
			this.cbCheckNumberOfCapitalizedWords.AutoSize = true;
			this.cbCheckNumberOfCapitalizedWords.Checked = true;
			this.cbCheckNumberOfCapitalizedWords.CheckState = CheckState.Checked;
			this.cbCheckNumberOfCapitalizedWords.Location = new Point(8, 44);
			this.cbCheckNumberOfCapitalizedWords.Name = "cbCheckNumberOfCapitalizedWords";
			this.cbCheckNumberOfCapitalizedWords.Size = new Size(191, 17);
			this.cbCheckNumberOfCapitalizedWords.TabIndex = 13;
			this.cbCheckNumberOfCapitalizedWords.Text = "Check number of capitalized words";
			this.cbCheckNumberOfCapitalizedWords.UseVisualStyleBackColor = true;
			this.cbCheckNumberOfCapitalizedWords.CheckedChanged += new EventHandler(this.cbCheckNumberOfCapitalizedWords_CheckedChanged);
			// 
			// cbCheckIdenticalWordsCapitalization
			// 
			this.cbCheckIdenticalWordsCapitalization.AutoSize = true;
			this.cbCheckIdenticalWordsCapitalization.Location = new Point(8, 67);
			this.cbCheckIdenticalWordsCapitalization.Name = "cbCheckIdenticalWordsCapitalization";
			this.cbCheckIdenticalWordsCapitalization.Size = new Size(196, 17);
			this.cbCheckIdenticalWordsCapitalization.TabIndex = 14;
			this.cbCheckIdenticalWordsCapitalization.Text = "Check identical words' capitalization";
			this.cbCheckIdenticalWordsCapitalization.UseVisualStyleBackColor = true;
			this.cbCheckIdenticalWordsCapitalization.CheckedChanged += new EventHandler(this.cbCheckIdenticalWordsCapitalization_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.label3.Location = new Point(27, 87);
			this.label3.Name = "label3";
			this.label3.Size = new Size(245, 65);
			this.label3.TabIndex = 16;
			this.label3.Text = "Minimum number of consecutive words that differ in at least one capitalization";
			// 
			// updownCheckConsecutivePunctuationPeriods
			// 
			this.updownCheckConsecutivePunctuationPeriods.Location = new Point(296, 120);
			this.updownCheckConsecutivePunctuationPeriods.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
			this.updownCheckConsecutivePunctuationPeriods.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
			this.updownCheckConsecutivePunctuationPeriods.Name = "updownCheckConsecutivePunctuationPeriods";
			this.updownCheckConsecutivePunctuationPeriods.Size = new Size(57, 20);
			this.updownCheckConsecutivePunctuationPeriods.TabIndex = 17;
			this.updownCheckConsecutivePunctuationPeriods.Value = new decimal(new int[] { 5, 0, 0, 0 });
			this.updownCheckConsecutivePunctuationPeriods.ValueChanged += new EventHandler(this.updownCheckConsecutivePunctuationPeriods_ValueChanged);
			// 
			// listCorruptCharactersLanguage
			// 
			this.listCorruptCharactersLanguage.Location = new Point(164, 164);
			this.listCorruptCharactersLanguage.Name = "listCorruptCharactersLanguage";
			this.listCorruptCharactersLanguage.Size = new Size(189, 24);
			this.listCorruptCharactersLanguage.TabIndex = 31;
			this.listCorruptCharactersLanguage.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.listCorruptCharactersLanguage_SelectedLanguageChanged);
			// 
			// updownCheckIdenticalCapitalizationNumber
			// 
			this.updownCheckIdenticalCapitalizationNumber.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.updownCheckIdenticalCapitalizationNumber.Location = new Point(276, 88);
			this.updownCheckIdenticalCapitalizationNumber.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
			this.updownCheckIdenticalCapitalizationNumber.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.updownCheckIdenticalCapitalizationNumber.Name = "updownCheckIdenticalCapitalizationNumber";
			this.updownCheckIdenticalCapitalizationNumber.Size = new Size(50, 20);
			this.updownCheckIdenticalCapitalizationNumber.TabIndex = 32;
			this.updownCheckIdenticalCapitalizationNumber.Value = new decimal(new int[] { 3, 0, 0, 0 });
			this.updownCheckIdenticalCapitalizationNumber.ValueChanged += new EventHandler(this.updownCheckIdenticalCapitalizationNumber_ValueChanged);
			// 
			// cbCheckEndingPunctuation
			// 
			this.cbCheckEndingPunctuation.CheckAlign = ContentAlignment.TopLeft;
			this.cbCheckEndingPunctuation.Location = new Point(8, 20);
			this.cbCheckEndingPunctuation.Name = "cbCheckEndingPunctuation";
			this.cbCheckEndingPunctuation.Size = new Size(348, 32);
			this.cbCheckEndingPunctuation.TabIndex = 33;
			this.cbCheckEndingPunctuation.Text = "Check if source and target segments end with same punctuation";
			this.cbCheckEndingPunctuation.TextAlign = ContentAlignment.TopLeft;
			this.cbCheckEndingPunctuation.UseVisualStyleBackColor = true;
			this.cbCheckEndingPunctuation.CheckedChanged += new EventHandler(this.cbCheckEndingPunctuation_CheckedChanged);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.horizontalLine1.Location = new Point(4, 156);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new Size(348, 8);
			this.horizontalLine1.TabIndex = 34;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cbCheckConsecutivePunctuation);
			this.groupBox1.Controls.Add(this.cbCheckEndingPunctuation);
			this.groupBox1.Controls.Add(this.horizontalLine1);
			this.groupBox1.Controls.Add(this.cbCheckConsecutiveWhitespaces);
			this.groupBox1.Controls.Add(this.cbCheckConsecutivePunctuationIgnoreEllipsis);
			this.groupBox1.Controls.Add(this.cbCheckConsecutivePunctuationIgnoreMorePeriods);
			this.groupBox1.Controls.Add(this.listCorruptCharactersLanguage);
			this.groupBox1.Controls.Add(this.cbCheckCorruptCharacters);
			this.groupBox1.Controls.Add(this.updownCheckConsecutivePunctuationPeriods);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.listCorruptCharactersCodePage);
			this.groupBox1.Location = new Point(4, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(360, 240);
			this.groupBox1.TabIndex = 35;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Punctuation and whitespace";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox2.Controls.Add(this.cbCheckNumberOfCapitalizedWords);
			this.groupBox2.Controls.Add(this.cbCheckInitialCapitalization);
			this.groupBox2.Controls.Add(this.updownCheckIdenticalCapitalizationNumber);
			this.groupBox2.Controls.Add(this.cbCheckIdenticalWordsCapitalization);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Location = new Point(368, 4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(332, 164);
			this.groupBox2.TabIndex = 36;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Capitalization";
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox3.Controls.Add(this.cbCheckTargetEqualsSource);
			this.groupBox3.Controls.Add(this.cbCheckEmptyTarget);
			this.groupBox3.Location = new Point(368, 172);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(332, 72);
			this.groupBox3.TabIndex = 37;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Other";
			// 
			// QAConfigFormattingControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Name = "QAConfigFormattingControl";
			this.Size = new Size(700, 256);
			this.Leave += new EventHandler(this.QAConfigFormattingControl_Leave);
			((ISupportInitialize)(this.updownCheckConsecutivePunctuationPeriods)).EndInit();
			((ISupportInitialize)(this.updownCheckIdenticalCapitalizationNumber)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
