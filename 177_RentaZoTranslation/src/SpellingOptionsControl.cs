/*
 * Provides a configuration page for spelling: a check-as-you-type switch, a per-language choice
 * between Word and Hunspell, and an embedded Hunspell dictionary editor. Picking a language loads
 * that language's checker choice from SpellSettingsController into the radio buttons. Toggling a
 * radio button writes the choice back to the controller at once. The change is then either saved
 * immediately, when SavePresently is true, or left pending and the page is marked changed. onApply
 * saves the pending settings and then discards spelling providers: all of them if the as-you-type
 * flag flipped, otherwise only those for languages whose dictionaries were edited.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;

using RentaZo.Controls;
using RentaZo.Utils.Gui.CommonControls;
using Language = RentaZo.Languages.Language;
using LanguageControl = RentaZo.Common.LanguageControl;
using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;
namespace RentaZo.Translation.Legacy
{
    [System.ComponentModel.DesignerCategory("UserControl")]
    [RentaZoLocalizedAttribute]
    public class SpellingOptionsControl : ConfigPageBase2
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblCurrentLang;
        private System.Windows.Forms.RadioButton rbCheckWord;
        private System.Windows.Forms.RadioButton rbCheckHunspell;
        private HunspellSettingsControl hunspellSettingsControl1;
        private LanguageControl languageControl1;
        private HorizontalLine horizontalLine1;
        private System.Windows.Forms.CheckBox cbOnTheFlySpelling;
        private System.Windows.Forms.Label lblOnTheFlyRemark;
        private System.Windows.Forms.GroupBox gbDialogSettings;
        private System.Windows.Forms.GroupBox gbHunspellSettings;
        
        /// <summary>
        /// Indicates whether the settings have been changed in this form
        /// </summary>
        public bool settingsChanged = false;

        // See the SavePresently property below.
        private bool savePresently = false;

        /// <summary>
        /// Acts like the Dispose method.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Designer
        /// <summary>
        /// Designer.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCurrentLang = new System.Windows.Forms.Label();
            this.rbCheckWord = new System.Windows.Forms.RadioButton();
            this.rbCheckHunspell = new System.Windows.Forms.RadioButton();
            this.languageControl1 = new RentaZo.Common.LanguageControl();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.cbOnTheFlySpelling = new System.Windows.Forms.CheckBox();
            this.lblOnTheFlyRemark = new System.Windows.Forms.Label();
            this.gbDialogSettings = new System.Windows.Forms.GroupBox();
            this.gbHunspellSettings = new System.Windows.Forms.GroupBox();
            this.hunspellSettingsControl1 = new RentaZo.Translation.HunspellSettingsControl();
            this.gbDialogSettings.SuspendLayout();
            this.gbHunspellSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCurrentLang
            // 
            this.lblCurrentLang.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentLang.Location = new System.Drawing.Point(4, 76);
            this.lblCurrentLang.Name = "lblCurrentLang";
            this.lblCurrentLang.Size = new System.Drawing.Size(276, 20);
            this.lblCurrentLang.TabIndex = 3;
            this.lblCurrentLang.Text = "&Settings for language...";
            // 
            // rbCheckWord
            // 
            this.rbCheckWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbCheckWord.Location = new System.Drawing.Point(8, 20);
            this.rbCheckWord.Name = "rbCheckWord";
            this.rbCheckWord.Size = new System.Drawing.Size(568, 20);
            this.rbCheckWord.TabIndex = 0;
            this.rbCheckWord.TabStop = true;
            this.rbCheckWord.Text = "Use MS &Word for spelling in this language";
            this.rbCheckWord.UseVisualStyleBackColor = true;
            // 
            // rbCheckHunspell
            // 
            this.rbCheckHunspell.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbCheckHunspell.Location = new System.Drawing.Point(8, 44);
            this.rbCheckHunspell.Name = "rbCheckHunspell";
            this.rbCheckHunspell.Size = new System.Drawing.Size(568, 20);
            this.rbCheckHunspell.TabIndex = 1;
            this.rbCheckHunspell.TabStop = true;
            this.rbCheckHunspell.Text = "Use H&unspell for spelling in this language";
            this.rbCheckHunspell.UseVisualStyleBackColor = true;
            this.rbCheckHunspell.CheckedChanged += new System.EventHandler(this.rbCheckHunspell_CheckedChanged);
            // 
            // languageControl1
            // 
            this.languageControl1.Location = new System.Drawing.Point(280, 76);
            this.languageControl1.Name = "languageControl1";
            this.languageControl1.Size = new System.Drawing.Size(268, 24);
            this.languageControl1.TabIndex = 4;
            this.languageControl1.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl1_SelectedLanguageChanged);
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(4, 64);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(584, 4);
            this.horizontalLine1.TabIndex = 2;
            // 
            // cbOnTheFlySpelling
            // 
            this.cbOnTheFlySpelling.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbOnTheFlySpelling.Location = new System.Drawing.Point(4, 4);
            this.cbOnTheFlySpelling.Name = "cbOnTheFlySpelling";
            this.cbOnTheFlySpelling.Size = new System.Drawing.Size(580, 20);
            this.cbOnTheFlySpelling.TabIndex = 0;
            this.cbOnTheFlySpelling.Text = "C&heck spelling as you type";
            this.cbOnTheFlySpelling.UseVisualStyleBackColor = true;
            // 
            // lblOnTheFlyRemark
            // 
            this.lblOnTheFlyRemark.Location = new System.Drawing.Point(24, 28);
            this.lblOnTheFlyRemark.Name = "lblOnTheFlyRemark";
            this.lblOnTheFlyRemark.Size = new System.Drawing.Size(560, 32);
            this.lblOnTheFlyRemark.TabIndex = 1;
            this.lblOnTheFlyRemark.Text = "rentaZo uses Hunspell for on-the-fly spelling; this feature is only available if yo" +
                "u configure a Hunspell dictionary for your target language below.";
            // 
            // gbDialogSettings
            // 
            this.gbDialogSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbDialogSettings.Controls.Add(this.rbCheckWord);
            this.gbDialogSettings.Controls.Add(this.rbCheckHunspell);
            this.gbDialogSettings.Location = new System.Drawing.Point(4, 108);
            this.gbDialogSettings.Name = "gbDialogSettings";
            this.gbDialogSettings.Size = new System.Drawing.Size(584, 72);
            this.gbDialogSettings.TabIndex = 5;
            this.gbDialogSettings.TabStop = false;
            this.gbDialogSettings.Text = "Spelling through the Spell checking dialog";
            // 
            // gbHunspellSettings
            // 
            this.gbHunspellSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbHunspellSettings.Controls.Add(this.hunspellSettingsControl1);
            this.gbHunspellSettings.Location = new System.Drawing.Point(4, 188);
            this.gbHunspellSettings.Name = "gbHunspellSettings";
            this.gbHunspellSettings.Size = new System.Drawing.Size(584, 276);
            this.gbHunspellSettings.TabIndex = 6;
            this.gbHunspellSettings.TabStop = false;
            this.gbHunspellSettings.Text = "Hunspell dictionaries";
            // 
            // hunspellSettingsControl1
            // 
            this.hunspellSettingsControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hunspellSettingsControl1.Location = new System.Drawing.Point(8, 20);
            this.hunspellSettingsControl1.Name = "hunspellSettingsControl1";
            this.hunspellSettingsControl1.Size = new System.Drawing.Size(568, 248);
            this.hunspellSettingsControl1.TabIndex = 0;
            // 
            // SpellingOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbHunspellSettings);
            this.Controls.Add(this.lblCurrentLang);
            this.Controls.Add(this.gbDialogSettings);
            this.Controls.Add(this.lblOnTheFlyRemark);
            this.Controls.Add(this.languageControl1);
            this.Controls.Add(this.cbOnTheFlySpelling);
            this.Controls.Add(this.horizontalLine1);
            this.Name = "SpellingOptionsControl";
            this.Size = new System.Drawing.Size(592, 466);
            this.gbDialogSettings.ResumeLayout(false);
            this.gbHunspellSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Write-only. The same flag also goes to the Hunspell control's AutoSave, so the checker
        /// choice and that control share one save mode.
        /// </summary>
        public bool SavePresently
        {
            set
            {
                this.savePresently = value;
                this.hunspellSettingsControl1.AutoSave = this.savePresently;
            }
        }

        /// <summary>
        /// ISO codes collected by setChangedFromHunspell and consumed by onApply. A code is added
        /// on every change without a duplicate check, so the same code can appear several times and
        /// onApply raises its event once per entry.
        /// </summary>
        List<string> langCodesWhereDictionarySettingsChanged = new List<string>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public SpellingOptionsControl()
        {
            InitializeComponent();
            Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // The checkbox is filled before its CheckedChanged handler is attached (below), so
            // loading the stored value does not mark the page changed.
            this.cbOnTheFlySpelling.Checked = Common.Application.UserApplicationData.Instance.CheckSpellingAsYouType;

            this.languageControl1.Initialize(Bridarix.Utils.LanguageCodes.TargetLanguages);
            this.hunspellSettingsControl1.Changed += (s, e) => this.setChangedFromHunspell();

            this.cbOnTheFlySpelling.CheckedChanged += new EventHandler(cbOnTheFlySpelling_CheckedChanged);

            // Clears any flag that handlers fired during setup may have set, so a freshly built
            // page starts unchanged.
            this.settingsChanged = false; 
        }

        /// <summary>
        /// Set the current language.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="newLanguage"></param>
        private void languageControl1_SelectedLanguageChanged(object sender, Language newLanguage)
        {
            // With no language selected, every per-language control is disabled and the radio
            // buttons keep their old state.
            if ( newLanguage == null )
            {
                this.rbCheckHunspell.Enabled = false;
                this.rbCheckWord.Enabled = false;
                this.hunspellSettingsControl1.Enabled = false;
                return;
            }
            this.rbCheckHunspell.Enabled = true;
            this.rbCheckWord.Enabled = true;
            this.hunspellSettingsControl1.Enabled = true;

            // Checker choices are keyed by the non-ISO code, while the Hunspell control takes a
            // Language built from the ISO code.
            string pseudoCode = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(newLanguage.LangCode);

            SpellChecker usesSpellChecker = SpellSettingsController.Instance.GetSpellChecker(pseudoCode);
            this.hunspellSettingsControl1.Language = new Bridarix.Utils.Language(newLanguage.LangCode);

            // Any other enum value leaves the radio buttons untouched. Assigning Checked raises
            // rbCheckHunspell_CheckedChanged whenever the state flips, which writes the same
            // choice back to the controller.
            switch (usesSpellChecker)
            {
                case SpellChecker.MSWord:
                    this.rbCheckWord.Checked = true;
                    this.rbCheckHunspell.Checked = false;
                    break;
                case SpellChecker.Hunspell:
                    this.rbCheckWord.Checked = false;
                    this.rbCheckHunspell.Checked = true;
                    break;
            }
            if (SpellSettingsController.Instance.SettingsChanged)
            {
                this.setChanged();
            }
        }

        /// <summary>
        /// Runs on both checking and unchecking. The two radios share a group box, so unchecking
        /// Hunspell means Word was chosen.
        /// </summary>
        private void rbCheckHunspell_CheckedChanged(object sender, EventArgs e)
        {
            string pseudoCode = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(languageControl1.SelectedLanguage.LangCode);
            if (this.rbCheckHunspell.Checked)
            {
                this.hunspellSettingsControl1.Language = new Bridarix.Utils.Language(this.languageControl1.SelectedLanguage.LangCode);
                SpellSettingsController.Instance.SetSpellChecker(pseudoCode, SpellChecker.Hunspell);
            }
            else
            {
                SpellSettingsController.Instance.SetSpellChecker(pseudoCode, SpellChecker.MSWord);
            }

            // Pending controller changes are either saved now or left for onApply with the page
            // marked changed; settingsChanged is set in both cases.
            if (SpellSettingsController.Instance.SettingsChanged)
            {
                if (savePresently)
                {
                    SpellSettingsController.Instance.SaveSettings();
                    this.settingsChanged = true;
                }
                else
                {
                    this.setChanged();
                    this.settingsChanged = true;
                }
            }
        }
    
        /// <summary>
        /// Every toggle marks the page changed, even a toggle back; onApply compares against the
        /// stored value before writing.
        /// </summary>
        private void cbOnTheFlySpelling_CheckedChanged(object sender, EventArgs e)
        {
            this.setChanged();
            this.settingsChanged = true;
        }

        /// <summary>
        /// lang must not be null, because its LangCode is read directly.
        /// </summary>
        public void SetLanguage(Language lang)
        {
            this.languageControl1.SelectedLanguage = lang;
            this.hunspellSettingsControl1.Language = new Bridarix.Utils.Language(lang.LangCode);
        }
    
        protected override bool onApply()
        {
            // Captured before saving so that a flip of the as-you-type setting can be detected
            // afterwards.
            bool oldCheckSpellingAsYouType = Common.Application.UserApplicationData.Instance.CheckSpellingAsYouType;
            if (SpellSettingsController.Instance.SettingsChanged )
            {
                SpellSettingsController.Instance.SaveSettings();
            }
            if ( HunspellSettingsController.Instance.SettingsChanged )
            {
                HunspellSettingsController.Instance.SaveChanges();
            }

            if (cbOnTheFlySpelling.Checked != Common.Application.UserApplicationData.Instance.CheckSpellingAsYouType)
            {
                Common.Application.UserApplicationData.Instance.CheckSpellingAsYouType = cbOnTheFlySpelling.Checked;
                Common.Application.UserApplicationData.Instance.saveUserAppData();
            }

            // A flip affects every language, so all providers are discarded and the event is
            // raised with null. Otherwise only the languages whose dictionaries changed are
            // rebuilt, one event per collected code.
            if (oldCheckSpellingAsYouType != Common.Application.UserApplicationData.Instance.CheckSpellingAsYouType)
            {
                ActiveSpellingServices.Instance.DestroyProviders(false);
                ActiveSpellingServices.Instance.RaiseActiveSpellSettingsChanged(null);
            }
            else
            {
                ActiveSpellingServices.Instance.ForceDestroyProviders(langCodesWhereDictionarySettingsChanged);
                foreach (string lc in langCodesWhereDictionarySettingsChanged)
                {
                    ActiveSpellingServices.Instance.RaiseActiveSpellSettingsChanged(lc);
                }
            }
            // Emptied so the next apply sees only edits made after this one.
            langCodesWhereDictionarySettingsChanged.Clear();

            return true;
        }

        protected override bool onInit()
        {
          return true;
        }

        /// <summary>
        /// Wired to the Hunspell control's Changed event in the constructor; it records the
        /// selected language's ISO code for onApply.
        /// </summary>
        public void setChangedFromHunspell()
        {
            this.setChanged();
            this.settingsChanged = true;
            this.langCodesWhereDictionarySettingsChanged.Add(this.languageControl1.SelectedLanguage.LangCode);
        }

        /// <summary>
        /// Any value other than Hunspell selects Word. Radio grouping unchecks the other button,
        /// and the handler then stores the choice.
        /// </summary>
        public void SetSpellChecker(SpellChecker spellchecker)
        {
            if (spellchecker == SpellChecker.Hunspell)
            {
                this.rbCheckHunspell.Checked = true;
            }
            else
            {
                this.rbCheckWord.Checked = true;
            }
        }

        /// <summary>
        /// Hides the top part of the page, moves the Word/Hunspell box to the top, and stretches
        /// the dictionary box 4 pixels below it down to the page's bottom edge.
        /// </summary>
        public void HideLanguageList()
        {
            cbOnTheFlySpelling.Visible = false;
            lblOnTheFlyRemark.Visible = false;
            horizontalLine1.Visible = false;
            languageControl1.Visible = false;
            lblCurrentLang.Visible = false;
            gbDialogSettings.Top = 0;
            gbHunspellSettings.Top = gbDialogSettings.Bottom + 4;
            gbHunspellSettings.Height = this.Height - gbHunspellSettings.Top;
        }
    }
}
