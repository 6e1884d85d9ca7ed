/*
 * Edits spell-checking settings one target language at a time. A language picker selects the
 * language. Two pairs of radio buttons choose whether Hunspell or MS Word serves the spelling
 * dialog and the as-you-type underlines, and two dictionary list controls show each engine's
 * dictionaries for that language. Engine choices go straight into the SpellSettingsController
 * singleton, and the list controls report their own edits through events. All changes come out
 * through the Changed event, which blockChanged can suppress. With AutoSave, engine choices are
 * saved at once; otherwise the host calls Save to persist the controller and both lists and to
 * reset LangCodesChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using LanguageControl = RentaZo.Controls.LanguageControl;
using RentaZo.Translation.SpellingGrammar.Spelling;
using RentaZo.Utils.Gui.CommonControls;

using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Translation
{
    [DesignerCategory("UserControl")]
    public class SpellingLanguageConfigControl : UserControl
    {
        /// <summary>
        /// Holds the selected language's LangCode, not the two-letter code passed to the
        /// controller. It is appended on every reported change, so duplicates are normal, and it is
        /// emptied only by Save.
        /// </summary>
        public List<string> LangCodesChanged { get; set; } = new List<string>();

        /// <summary>
        /// Set while the control updates its own inputs, so OnChanged stays silent. The
        /// CheckedChanged handlers still run and still write to the controller during that time.
        /// </summary>
        private bool blockChanged;

        private bool autoSave = false;
        /// <summary>
        /// The setter pushes the same mode into both dictionary controls so their saves follow this
        /// control's setting; the getter reads only the local field.
        /// </summary>
        public bool AutoSave
        {
            set
            {
                autoSave = value;
                hunspellDictionariesControl.AutoSave = value;
                wordDictionariesControl.AutoSave = value;
            }
            get
            {
                return autoSave;
            }
        }

        public bool DisplayedInSpellingForm { get; set; } = false;

        private IContainer components = null;
        private LanguageControl languageControl;
        private Panel panelSettingForLan;
        private Panel pnlDialogSettings;
        private Label lblCurly;
        private RadioButton rbCheckWord;
        private RadioButton rbCheckHunspell;
        private Panel pnlAsYouType;
        private RadioButton rbAsYouTypeHunspell;
        private RadioButton rbAsYouTypeWord;
        private Label lblSpellDialog;
        private GroupBox gbSettings;
        private TableLayoutPanel tlpSettings;
        private Panel pnlHunspellDictionaries;
        /// <summary>
        /// Built in InitializeComponent with SpellChecker.Hunspell; its selected item drives the
        /// Info link and the readme lookup.
        /// </summary>
        private SpellCheckerDictionariesControl hunspellDictionariesControl;
        private Panel pnlWordDictionaries;
        private SpellCheckerDictionariesControl wordDictionariesControl;
        private Panel pnlHunspellLinkCommands;
        private LinkLabelEx lblInstallManual;
        private LinkLabelEx lblInfo;
        private LinkLabelEx lblLookForDictionariesOnline;
        
        /// <summary>
        /// Returns early in the designer, before localization and LanguageData are touched.
        /// blockChanged covers the picker's Initialize call and the event wiring.
        /// </summary>
        public SpellingLanguageConfigControl()
        {
            InitializeComponent();

            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            blockChanged = true;
            languageControl.Initialize(LanguageData.TargetLanguages, false);

            hunspellDictionariesControl.Changed += spellSettingsControl_Changed;
            hunspellDictionariesControl.SettingsChangedAndSaved += spellSettingsControl_Changed;
            hunspellDictionariesControl.LblInfoEnabled += lblInfoEnabled_Changed;

            wordDictionariesControl.Changed += spellSettingsControl_Changed;
            wordDictionariesControl.SettingsChangedAndSaved += spellSettingsControl_Changed;
            wordDictionariesControl.LblInfoEnabled += lblInfoEnabled_Changed;

            blockChanged = false;
        }

        public event EventHandler Changed;

        /// <summary>
        /// Fixes both the picker and the dictionary lists to one language and hides the picker's
        /// panel so the user cannot switch.
        /// </summary>
        public void SetSingleLanguageMode(Language lang)
        {
            languageControl.SelectedLanguage = lang;
            hunspellDictionariesControl.Language = lang;
            wordDictionariesControl.Language = lang;
            panelSettingForLan.Visible = false;
        }

        /// <summary>
        /// Any value other than Hunspell selects the Word option. Checking one radio button
        /// unchecks its sibling in the same panel, so the Hunspell button's CheckedChanged handler
        /// runs and writes back to the controller. Because blockChanged is not set here, Changed
        /// may also be raised.
        /// </summary>
        public void SetSpellCheckerForCurrentLanguage(SpellChecker spellchecker, SpellChecker spellCheckerAsYouType)
        {
            if (spellchecker == SpellChecker.Hunspell)
                rbCheckHunspell.Checked = true;
            else
                rbCheckWord.Checked = true;

            if (spellCheckerAsYouType == SpellChecker.Hunspell)
                rbAsYouTypeHunspell.Checked = true;
            else
                rbAsYouTypeWord.Checked = true;
        }

        /// <summary>
        /// Leaves the language picker and the link labels enabled.
        /// </summary>
        public void DisableControls()
        {
            pnlDialogSettings.Enabled = false;
            pnlAsYouType.Enabled = false;
            hunspellDictionariesControl.Enabled = false;
            wordDictionariesControl.Enabled = false;
        }

        /// <summary>
        /// The child control signals through the sender: a non-null sender enables the Info link
        /// and null disables it.
        /// </summary>
        private void lblInfoEnabled_Changed(object sender, EventArgs e)
        {
            lblInfo.Enabled = sender != null;
        }

        /// <summary>
        /// Records the language even when blockChanged has suppressed the event, and expects
        /// SelectedLanguage to be non-null at this point.
        /// </summary>
        private void spellSettingsControl_Changed(object sender, EventArgs e)
        {
            OnChanged();
            LangCodesChanged.Add(languageControl.SelectedLanguage.LangCode);
        }
        
        private void OnChanged()
        {
            if (blockChanged)
                return;

            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A null language disables both engine choices, both lists and the install and online
        /// links, while lblInfo keeps its state. Otherwise the lists are pointed at the language
        /// and the stored engine choices are loaded. That load uses the two-letter code from
        /// LanguageData, the same key the CheckedChanged handlers write with. blockChanged keeps
        /// the resulting CheckedChanged calls from raising Changed.
        /// </summary>
        private void languageControl_SelectedLanguageChanged(object sender, Language newLanguage)
        {
            blockChanged = true;
            if (newLanguage == null)
            {
                rbCheckHunspell.Enabled = false;
                rbCheckWord.Enabled = false;

                rbAsYouTypeHunspell.Enabled = false;
                rbAsYouTypeWord.Enabled = false;

                hunspellDictionariesControl.Enabled = false;
                wordDictionariesControl.Enabled = false;

                lblInstallManual.Enabled = false;
                lblLookForDictionariesOnline.Enabled= false;
            }
            else
            {
                rbCheckHunspell.Enabled = true;
                rbCheckWord.Enabled = true;

                rbAsYouTypeHunspell.Enabled = true;
                rbAsYouTypeWord.Enabled = true;

                hunspellDictionariesControl.Enabled = true;
                wordDictionariesControl.Enabled = true;

                lblInstallManual.Enabled = true;
                lblLookForDictionariesOnline.Enabled = true;

                hunspellDictionariesControl.Language = newLanguage;
                wordDictionariesControl.Language = newLanguage;

                string lang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(newLanguage.LangCode);
                UpdateSpellingRadioButtons(lang);
                UpdateOnTheFlySpellingRadioButtons(lang);
            }
            blockChanged = false;
        }

        /// <summary>
        /// Receives the two-letter code from languageControl_SelectedLanguageChanged. An engine
        /// value other than MSWord or Hunspell leaves both buttons as they are.
        /// </summary>
        private void UpdateSpellingRadioButtons(string nonIsoCode)
        {
            switch (SpellSettingsController.Instance.GetSpellChecker(nonIsoCode))
            {
                case SpellChecker.MSWord:
                    rbCheckWord.Checked = true;
                    rbCheckHunspell.Checked = false;
                    break;
                case SpellChecker.Hunspell:
                    rbCheckWord.Checked = false;
                    rbCheckHunspell.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Same as UpdateSpellingRadioButtons, but it reads the as-you-type engine and sets the
        /// underline buttons.
        /// </summary>
        private void UpdateOnTheFlySpellingRadioButtons(string nonIsoCode)
        {
            switch (SpellSettingsController.Instance.GetAsYoutTypeSpellChecker(nonIsoCode))
            {
                case SpellChecker.MSWord:
                    rbAsYouTypeWord.Checked = true;
                    rbAsYouTypeHunspell.Checked = false;
                    break;
                case SpellChecker.Hunspell:
                    rbAsYouTypeWord.Checked = false;
                    rbAsYouTypeHunspell.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Only the Hunspell button has a CheckedChanged handler, so this one method records both
        /// choices: it runs on check (Hunspell) and on uncheck (MSWord). The dictionary lists are
        /// re-pointed only in the Hunspell case. After the write, the controller's SettingsChanged
        /// flag decides whether to save or to notify.
        /// </summary>
        private void rbCheckHunspell_CheckedChanged(object sender, EventArgs e)
        {
            string langCode = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(languageControl.SelectedLanguage.LangCode);
            if (rbCheckHunspell.Checked)
            {
                wordDictionariesControl.Language = languageControl.SelectedLanguage;
                hunspellDictionariesControl.Language = languageControl.SelectedLanguage;
                SpellSettingsController.Instance.SetSpellChecker(langCode, SpellChecker.Hunspell);
            }
            else
                SpellSettingsController.Instance.SetSpellChecker(langCode, SpellChecker.MSWord);

            if (SpellSettingsController.Instance.SettingsChanged)
                HunspellRadioButtonChanged();           
        }

        /// <summary>
        /// Mirrors rbCheckHunspell_CheckedChanged for the underline engine. It also adds the
        /// language to LangCodesChanged whenever the controller reports a change.
        /// </summary>
        private void rbAsYouTypeHunspell_CheckedChanged(object sender, EventArgs e)
        {
            string langCode = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(languageControl.SelectedLanguage.LangCode);

            if (rbAsYouTypeHunspell.Checked)
            {
                wordDictionariesControl.Language = languageControl.SelectedLanguage;
                hunspellDictionariesControl.Language = languageControl.SelectedLanguage;
                SpellSettingsController.Instance.SetAsYouTypeSpellChecker(langCode, SpellChecker.Hunspell);
            }
            else
            {
                SpellSettingsController.Instance.SetAsYouTypeSpellChecker(langCode, SpellChecker.MSWord);
            }

            if (SpellSettingsController.Instance.SettingsChanged)
            {
                HunspellRadioButtonChanged();
                LangCodesChanged.Add(languageControl.SelectedLanguage.LangCode);
            }

        }

        /// <summary>
        /// With AutoSave, the controller is saved immediately and no Changed event is raised;
        /// without it, Changed is raised unless blockChanged is set.
        /// </summary>
        private void HunspellRadioButtonChanged()
        {
            if (AutoSave)
                SpellSettingsController.Instance.SaveSettings();
            else
                OnChanged();
        }

        /// <summary>
        /// Saves the controller only when it reports changes, then both dictionary lists, and
        /// finally forgets the changed languages.
        /// </summary>
        public void Save()
        {
            if (SpellSettingsController.Instance.SettingsChanged)
                SpellSettingsController.Instance.SaveSettings();

            hunspellDictionariesControl.SaveChanges();
            wordDictionariesControl.SaveChanges();
            LangCodesChanged.Clear();
        }

        /// <summary>
        /// Looks up the readme by the selected Hunspell dictionary's string form and opens it
        /// through the shell's file association. A missing file produces a localized message box
        /// instead.
        /// </summary>
        private void lblInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (hunspellDictionariesControl.SelectedItem == null)
                return;
            string readmeFilePath = HunspellSettingsController.Instance.GetDictionaryReadmeFilePath(hunspellDictionariesControl.SelectedItem.ToString());
            if (File.Exists(readmeFilePath))
                Process.Start(readmeFilePath);
            else
            {
                string caption = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
                string message = RentaZoResourceManager.Instance.GetString("Spelling.DictionaryReadmeFileNotFoud");
                MessageBox.Show(this, message, caption);
            }
        }

        /// <summary>
        /// Opens the install dialog modally; the Hunspell list is reloaded only when the dialog
        /// returns OK.
        /// </summary>
        private void lblInstallManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (AddHunspellDictionaryForm form = new AddHunspellDictionaryForm(true))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    hunspellDictionariesControl.RefreshListBoxItems();
                }
            }
        }

        private void lblLookForDictionariesOnline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            hunspellDictionariesControl.LookForDictionariesOnlineClicked();
        }

        /// <summary>
        /// Disposes the designer container, if one exists, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a five-row, two-column table: the language picker, the underline engine choice,
        /// the dialog engine choice, the Hunspell and Word lists side by side in the row that takes
        /// 80 percent, and a 63-pixel row of links. Only the two Hunspell radio buttons get
        /// CheckedChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbCheckWord = new RadioButton();
            this.rbCheckHunspell = new RadioButton();
            this.languageControl = new LanguageControl();
            this.pnlDialogSettings = new Panel();
            this.lblSpellDialog = new Label();
            this.pnlAsYouType = new Panel();
            this.lblCurly = new Label();
            this.rbAsYouTypeHunspell = new RadioButton();
            this.rbAsYouTypeWord = new RadioButton();
            this.panelSettingForLan = new Panel();
            this.gbSettings = new GroupBox();
            this.tlpSettings = new TableLayoutPanel();
            this.pnlWordDictionaries = new Panel();
            this.wordDictionariesControl = new SpellCheckerDictionariesControl(SpellChecker.MSWord);
            this.pnlHunspellDictionaries = new Panel();
            this.hunspellDictionariesControl = new SpellCheckerDictionariesControl(SpellChecker.Hunspell);
            this.pnlHunspellLinkCommands = new Panel();
            this.lblLookForDictionariesOnline = new LinkLabelEx();
            this.lblInfo = new LinkLabelEx();
            this.lblInstallManual = new LinkLabelEx();
            this.pnlDialogSettings.SuspendLayout();
            this.pnlAsYouType.SuspendLayout();
            this.panelSettingForLan.SuspendLayout();
            this.gbSettings.SuspendLayout();
            this.tlpSettings.SuspendLayout();
            this.pnlWordDictionaries.SuspendLayout();
            this.pnlHunspellDictionaries.SuspendLayout();
            this.pnlHunspellLinkCommands.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbCheckWord
            // 
            this.rbCheckWord.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbCheckWord.Location = new Point(8, 44);
            this.rbCheckWord.Name = "rbCheckWord";
            this.rbCheckWord.Size = new Size(574, 20);
            this.rbCheckWord.TabIndex = 0;
            this.rbCheckWord.TabStop = true;
            this.rbCheckWord.Text = "Microsoft Word";
            this.rbCheckWord.UseVisualStyleBackColor = true;
            // 
            // rbCheckHunspell
            // 
            this.rbCheckHunspell.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbCheckHunspell.Location = new Point(8, 20);
            this.rbCheckHunspell.Name = "rbCheckHunspell";
            this.rbCheckHunspell.Size = new Size(574, 20);
            this.rbCheckHunspell.TabIndex = 1;
            this.rbCheckHunspell.TabStop = true;
            this.rbCheckHunspell.Text = "Hunspell";
            this.rbCheckHunspell.UseVisualStyleBackColor = true;
            this.rbCheckHunspell.CheckedChanged += new EventHandler(this.rbCheckHunspell_CheckedChanged);
            // 
            // languageControl
            // 
            this.languageControl.Location = new Point(12, 4);
            this.languageControl.Name = "languageControl";
            this.languageControl.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
            this.languageControl.Size = new Size(268, 24);
            this.languageControl.SupportPreferredLanguages = true;
            this.languageControl.TabIndex = 3;
            this.languageControl.SelectedLanguageChanged += new SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
            // 
            // pnlDialogSettings
            // 
            this.tlpSettings.SetColumnSpan(this.pnlDialogSettings, 2);
            this.pnlDialogSettings.Controls.Add(this.lblSpellDialog);
            this.pnlDialogSettings.Controls.Add(this.rbCheckWord);
            this.pnlDialogSettings.Controls.Add(this.rbCheckHunspell);
            this.pnlDialogSettings.Dock = DockStyle.Fill;
            this.pnlDialogSettings.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.pnlDialogSettings.Location = new Point(3, 103);
            this.pnlDialogSettings.Margin = new Padding(3, 0, 3, 0);
            this.pnlDialogSettings.Name = "pnlDialogSettings";
            this.pnlDialogSettings.Size = new Size(580, 72);
            this.pnlDialogSettings.TabIndex = 5;
            this.pnlDialogSettings.Text = "Spell checking dialog";
            // 
            // lblSpellDialog
            // 
            this.lblSpellDialog.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblSpellDialog.Location = new Point(4, 4);
            this.lblSpellDialog.Name = "lblSpellDialog";
            this.lblSpellDialog.Size = new Size(573, 13);
            this.lblSpellDialog.TabIndex = 2;
            this.lblSpellDialog.Text = "Spell checking dialog:";
            // 
            // pnlAsYouType
            // 
            this.tlpSettings.SetColumnSpan(this.pnlAsYouType, 2);
            this.pnlAsYouType.Controls.Add(this.lblCurly);
            this.pnlAsYouType.Controls.Add(this.rbAsYouTypeHunspell);
            this.pnlAsYouType.Controls.Add(this.rbAsYouTypeWord);
            this.pnlAsYouType.Dock = DockStyle.Fill;
            this.pnlAsYouType.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.pnlAsYouType.Location = new Point(3, 31);
            this.pnlAsYouType.Margin = new Padding(3, 0, 3, 0);
            this.pnlAsYouType.Name = "pnlAsYouType";
            this.pnlAsYouType.Size = new Size(580, 72);
            this.pnlAsYouType.TabIndex = 4;
            this.pnlAsYouType.Text = "Curly underlines";
            // 
            // lblCurly
            // 
            this.lblCurly.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCurly.Location = new Point(4, 4);
            this.lblCurly.Name = "lblCurly";
            this.lblCurly.Size = new Size(573, 13);
            this.lblCurly.TabIndex = 2;
            this.lblCurly.Text = "Curly underlines:";
            // 
            // rbAsYouTypeHunspell
            // 
            this.rbAsYouTypeHunspell.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbAsYouTypeHunspell.Location = new Point(8, 20);
            this.rbAsYouTypeHunspell.Name = "rbAsYouTypeHunspell";
            this.rbAsYouTypeHunspell.Size = new Size(564, 20);
            this.rbAsYouTypeHunspell.TabIndex = 0;
            this.rbAsYouTypeHunspell.TabStop = true;
            this.rbAsYouTypeHunspell.Text = "Hunspell";
            this.rbAsYouTypeHunspell.UseVisualStyleBackColor = true;
            this.rbAsYouTypeHunspell.CheckedChanged += new EventHandler(this.rbAsYouTypeHunspell_CheckedChanged);
            // 
            // rbAsYouTypeWord
            // 
            this.rbAsYouTypeWord.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rbAsYouTypeWord.Location = new Point(8, 44);
            this.rbAsYouTypeWord.Name = "rbAsYouTypeWord";
            this.rbAsYouTypeWord.Size = new Size(564, 20);
            this.rbAsYouTypeWord.TabIndex = 1;
            this.rbAsYouTypeWord.TabStop = true;
            this.rbAsYouTypeWord.Text = "Microsoft Word";
            this.rbAsYouTypeWord.UseVisualStyleBackColor = true;
            // 
            // panelSettingForLan
            // 
            this.tlpSettings.SetColumnSpan(this.panelSettingForLan, 2);
            this.panelSettingForLan.Controls.Add(this.languageControl);
            this.panelSettingForLan.Dock = DockStyle.Fill;
            this.panelSettingForLan.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.panelSettingForLan.Location = new Point(0, 0);
            this.panelSettingForLan.Margin = new Padding(0);
            this.panelSettingForLan.Name = "panelSettingForLan";
            this.panelSettingForLan.Size = new Size(586, 31);
            this.panelSettingForLan.TabIndex = 7;
            // 
            // gbSettings
            // 
            this.gbSettings.Controls.Add(this.tlpSettings);
            this.gbSettings.Dock = DockStyle.Fill;
            this.gbSettings.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.gbSettings.Location = new Point(0, 0);
            this.gbSettings.Name = "gbSettings";
            this.gbSettings.Size = new Size(592, 466);
            this.gbSettings.TabIndex = 7;
            this.gbSettings.TabStop = false;
            this.gbSettings.Text = "Language-dependent settings";
            // 
            // tlpSettings
            // 
            this.tlpSettings.ColumnCount = 2;
            this.tlpSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpSettings.Controls.Add(this.pnlWordDictionaries, 1, 3);
            this.tlpSettings.Controls.Add(this.pnlHunspellDictionaries, 0, 3);
            this.tlpSettings.Controls.Add(this.pnlDialogSettings, 0, 2);
            this.tlpSettings.Controls.Add(this.pnlAsYouType, 0, 1);
            this.tlpSettings.Controls.Add(this.panelSettingForLan, 0, 0);
            this.tlpSettings.Controls.Add(this.pnlHunspellLinkCommands, 0, 4);
            this.tlpSettings.Dock = DockStyle.Fill;
            this.tlpSettings.Location = new Point(3, 18);
            this.tlpSettings.Name = "tlpSettings";
            this.tlpSettings.RowCount = 5;
            this.tlpSettings.RowStyles.Add(new RowStyle());
            this.tlpSettings.RowStyles.Add(new RowStyle());
            this.tlpSettings.RowStyles.Add(new RowStyle());
            this.tlpSettings.RowStyles.Add(new RowStyle(SizeType.Percent, 80F));
            this.tlpSettings.RowStyles.Add(new RowStyle(SizeType.Absolute, 63F));
            this.tlpSettings.Size = new Size(586, 445);
            this.tlpSettings.TabIndex = 8;
            // 
            // pnlWordDictionaries
            // 
            this.pnlWordDictionaries.Controls.Add(this.wordDictionariesControl);
            this.pnlWordDictionaries.Dock = DockStyle.Fill;
            this.pnlWordDictionaries.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.pnlWordDictionaries.Location = new Point(296, 175);
            this.pnlWordDictionaries.Margin = new Padding(3, 0, 3, 0);
            this.pnlWordDictionaries.Name = "pnlWordDictionaries";
            this.pnlWordDictionaries.Size = new Size(287, 207);
            this.pnlWordDictionaries.TabIndex = 9;
            this.pnlWordDictionaries.Text = "Spell checking dialog";
            // 
            // wordDictionariesControl
            // 
            this.wordDictionariesControl.AutoSave = false;
            this.wordDictionariesControl.Dock = DockStyle.Fill;
            this.wordDictionariesControl.Location = new Point(0, 0);
            this.wordDictionariesControl.Margin = new Padding(0);
            this.wordDictionariesControl.Name = "wordDictionariesControl";
            this.wordDictionariesControl.Padding = new Padding(6, 0, 6, 0);
            this.wordDictionariesControl.Size = new Size(287, 207);
            this.wordDictionariesControl.TabIndex = 0;
            // 
            // pnlHunspellDictionaries
            // 
            this.pnlHunspellDictionaries.Controls.Add(this.hunspellDictionariesControl);
            this.pnlHunspellDictionaries.Dock = DockStyle.Fill;
            this.pnlHunspellDictionaries.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.pnlHunspellDictionaries.Location = new Point(3, 175);
            this.pnlHunspellDictionaries.Margin = new Padding(3, 0, 3, 0);
            this.pnlHunspellDictionaries.Name = "pnlHunspellDictionaries";
            this.pnlHunspellDictionaries.Size = new Size(287, 207);
            this.pnlHunspellDictionaries.TabIndex = 8;
            this.pnlHunspellDictionaries.Text = "Spell checking dialog";
            // 
            // hunspellDictionariesControl
            // 
            this.hunspellDictionariesControl.AutoSave = false;
            this.hunspellDictionariesControl.Dock = DockStyle.Fill;
            this.hunspellDictionariesControl.Location = new Point(0, 0);
            this.hunspellDictionariesControl.Margin = new Padding(0);
            this.hunspellDictionariesControl.Name = "hunspellDictionariesControl";
            this.hunspellDictionariesControl.Padding = new Padding(6, 0, 6, 0);
            this.hunspellDictionariesControl.Size = new Size(287, 207);
            this.hunspellDictionariesControl.TabIndex = 0;
            // 
            // pnlHunspellLinkCommands
            // 
            this.tlpSettings.SetColumnSpan(this.pnlHunspellLinkCommands, 2);
            this.pnlHunspellLinkCommands.Controls.Add(this.lblLookForDictionariesOnline);
            this.pnlHunspellLinkCommands.Controls.Add(this.lblInfo);
            this.pnlHunspellLinkCommands.Controls.Add(this.lblInstallManual);
            this.pnlHunspellLinkCommands.Dock = DockStyle.Fill;
            this.pnlHunspellLinkCommands.Location = new Point(3, 385);
            this.pnlHunspellLinkCommands.Name = "pnlHunspellLinkCommands";
            this.pnlHunspellLinkCommands.Size = new Size(580, 57);
            this.pnlHunspellLinkCommands.TabIndex = 10;
            // 
            // lblLookForDictionariesOnline
            // 
            this.lblLookForDictionariesOnline.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            this.lblLookForDictionariesOnline.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLookForDictionariesOnline.BackColor = Color.Transparent;
            this.lblLookForDictionariesOnline.Font = new Font("Verdana", 8.25F);
            this.lblLookForDictionariesOnline.ForeColor = Color.FromArgb(0, 0, 192);
            this.lblLookForDictionariesOnline.LinkArea = new LinkArea(0, 45);
            this.lblLookForDictionariesOnline.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lblLookForDictionariesOnline.LinkColor = Color.FromArgb(0, 0, 192);
            this.lblLookForDictionariesOnline.Location = new Point(4, 21);
            this.lblLookForDictionariesOnline.Name = "lblLookForDictionariesOnline";
            this.lblLookForDictionariesOnline.Size = new Size(570, 18);
            this.lblLookForDictionariesOnline.TabIndex = 8;
            this.lblLookForDictionariesOnline.TabStop = true;
            this.lblLookForDictionariesOnline.Text = "• Look for more Hunspell dictionaries online";
            this.lblLookForDictionariesOnline.UseCompatibleTextRendering = true;
            this.lblLookForDictionariesOnline.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            this.lblLookForDictionariesOnline.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblLookForDictionariesOnline_LinkClicked);
            // 
            // lblInfo
            // 
            this.lblInfo.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            this.lblInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblInfo.BackColor = Color.Transparent;
            this.lblInfo.Enabled = false;
            this.lblInfo.Font = new Font("Verdana", 8.25F);
            this.lblInfo.ForeColor = Color.FromArgb(0, 0, 192);
            this.lblInfo.LinkArea = new LinkArea(0, 7);
            this.lblInfo.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lblInfo.LinkColor = Color.FromArgb(0, 0, 192);
            this.lblInfo.Location = new Point(4, 38);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(570, 18);
            this.lblInfo.TabIndex = 7;
            this.lblInfo.TabStop = true;
            this.lblInfo.Text = "• Info";
            this.lblInfo.UseCompatibleTextRendering = true;
            this.lblInfo.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            this.lblInfo.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblInfo_LinkClicked);
            // 
            // lblInstallManual
            // 
            this.lblInstallManual.ActiveLinkColor = Color.FromArgb(0, 0, 192);
            this.lblInstallManual.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblInstallManual.BackColor = Color.Transparent;
            this.lblInstallManual.Font = new Font("Verdana", 8.25F);
            this.lblInstallManual.ForeColor = Color.FromArgb(0, 0, 192);
            this.lblInstallManual.LinkArea = new LinkArea(0, 44);
            this.lblInstallManual.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lblInstallManual.LinkColor = Color.FromArgb(0, 0, 192);
            this.lblInstallManual.Location = new Point(4, 4);
            this.lblInstallManual.Name = "lblInstallManual";
            this.lblInstallManual.Size = new Size(570, 18);
            this.lblInstallManual.TabIndex = 5;
            this.lblInstallManual.TabStop = true;
            this.lblInstallManual.Text = "• Install new Hunspell dictionary from file";
            this.lblInstallManual.UseCompatibleTextRendering = true;
            this.lblInstallManual.VisitedLinkColor = Color.FromArgb(0, 0, 192);
            this.lblInstallManual.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblInstallManual_LinkClicked);
            // 
            // SpellingLanguageConfigControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gbSettings);
            this.Name = "SpellingLanguageConfigControl";
            this.Size = new Size(592, 466);
            this.pnlDialogSettings.ResumeLayout(false);
            this.pnlAsYouType.ResumeLayout(false);
            this.panelSettingForLan.ResumeLayout(false);
            this.gbSettings.ResumeLayout(false);
            this.tlpSettings.ResumeLayout(false);
            this.pnlWordDictionaries.ResumeLayout(false);
            this.pnlHunspellDictionaries.ResumeLayout(false);
            this.pnlHunspellLinkCommands.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
