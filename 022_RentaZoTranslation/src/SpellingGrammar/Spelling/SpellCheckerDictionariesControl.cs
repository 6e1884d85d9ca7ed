/*
 * A WinForms control lists the spelling dictionaries available for one language and lets the user
 * tick which ones are active. The constructor picks the Hunspell or Word settings controller for
 * the chosen checker. Setting Language derives the code used as the controller key and fills the
 * list from that controller. Each tick or untick is passed to the controller at once. The change
 * is then either saved (AutoSave) or reported through Changed, so the host can call SaveChanges
 * later. For Hunspell, a download dialog can add dictionaries and tick them automatically.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Languages;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.SpellingGrammar.Spelling
{
    /// <summary>
    /// The list items are the controller's dictionary names, and their check marks mirror the
    /// controller's stored state. Language must be set before the list is filled or an online
    /// lookup is started, because both read the fields that setter fills.
    /// </summary>
    [NonLocalized]
    public class SpellCheckerDictionariesControl : UserControl
    {
        private readonly SpellChecker spellChecker;
        /// <summary>
        /// This is chosen once in the constructor and never changes afterwards, so one instance
        /// always talks to the same controller.
        /// </summary>
        private SpellSettingsControllerBase settingsController;
        private Language language;
        /// <summary>
        /// This is derived from the language's three-letter code in the Language setter and is the
        /// key passed to every controller call.
        /// </summary>
        private string nonIsoCode;

        private System.ComponentModel.IContainer components = null;
        private CheckedListBox clbDicts;
        private Label lblDicts;
        private Label lblEmptyDictsList;
        private Label lblWordNotInstalled;

        public event EventHandler Changed;
        public event EventHandler SettingsChangedAndSaved;

        /// <summary>
        /// This is raised with this control as sender when the info label should be enabled
        /// (Hunspell with a selected row), and with a null sender otherwise. Handlers tell the two
        /// cases apart by the sender.
        /// </summary>
        public event EventHandler LblInfoEnabled;

        public SpellCheckerDictionariesControl(SpellChecker spellChecker)
        {
            this.spellChecker = spellChecker;

            InitializeComponent();

            SetControllerAndLabelText();
        }

        public object SelectedItem => clbDicts.SelectedItem;

        public Language Language
        {
            set
            {
                language = value;
                // The three-letter code is converted to a two-letter code here, before the list is
                // refreshed, so the refresh and later check changes use the new language's key.
                this.nonIsoCode = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(this.language.LangCode);
                RefreshListBoxItems();
            }
        }

        public bool AutoSave { get; set; }

        private void SetControllerAndLabelText()
        {
            // Any checker other than Hunspell gets the Word controller and label text.
            if (spellChecker == SpellChecker.Hunspell)
            {
                settingsController = HunspellSettingsController.Instance;
                lblDicts.Text = RentaZoResourceManager.Instance.GetString("Spelling.LangDependentSettings.HunspellDictionaries");
            }
            else
            {
                settingsController = WordSettingsController.Instance;
                lblDicts.Text = RentaZoResourceManager.Instance.GetString("Spelling.LangDependentSettings.WordDictionaries");
            }
        }

        internal void LookForDictionariesOnlineClicked()
        {
            // Online lookup is only offered for Hunspell; for Word this returns without doing
            // anything.
            if (spellChecker != SpellChecker.Hunspell)
                return;

            using (DownloadHunspellDictionaryForm dlg = new DownloadHunspellDictionaryForm(language.LangCode, true))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The list is refreshed first so the newly downloaded dictionaries exist as
                    // rows before they are matched and ticked.
                    RefreshListBoxItems();

                    var downloadedFormattedDictionaries = dlg.DownloadedFiles.Keys;
                    for (int i = 0; i < clbDicts.Items.Count; ++i)
                    {
                        if (clbDicts.GetItemCheckState(i) != CheckState.Checked)
                        {
                            var dictionaryItemInCheckedListBox = clbDicts.Items[i].ToString();
                            // The dictionary name is the item text before the space that precedes
                            // "[", so "de_DE [x]" gives "de_DE". It is matched without regard to
                            // case against the downloaded names. SetItemChecked raises ItemCheck,
                            // which records and saves or reports the change.
                            var dictionary = dictionaryItemInCheckedListBox.Substring(0, dictionaryItemInCheckedListBox.IndexOf("[") - 1);
                            if (downloadedFormattedDictionaries.Contains(dictionary, StringComparer.OrdinalIgnoreCase))
                            {
                                clbDicts.SetItemChecked(i, true);
                            }
                        }
                    }
                }
            }
        }

        internal void RefreshListBoxItems()
        {
            // The list is rebuilt from scratch on every call, so check states always come from the
            // controller and not from earlier clicks.
            clbDicts.Items.Clear();
            Dictionary<string, bool> dictionaries;
            using (new CursorChanger(Cursors.WaitCursor))
            {
                dictionaries = settingsController.GetAvailableDictionaries(language, nonIsoCode);
            }
            if (dictionaries != null)
            {
                foreach (KeyValuePair<string, bool> item in dictionaries)
                {
                    clbDicts.Items.Add(item.Key);
                    // Items.Count - 1 is the index of the item just added, so each row gets the
                    // check state the controller returned for it.
                    clbDicts.SetItemChecked(clbDicts.Items.Count - 1, item.Value);
                }
                if (clbDicts.Items.Count > 0)
                {
                    lblEmptyDictsList.Visible = false;
                    lblWordNotInstalled.Visible = false;
                }
                else
                {
                    lblEmptyDictsList.Visible = true;
                    lblWordNotInstalled.Visible = false;
                }

                if (settingsController is HunspellSettingsController && clbDicts.SelectedIndex != -1)
                {
                    LblInfoEnabled?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    // The same rule is applied in clbDicts_SelectedIndexChanged.
                    LblInfoEnabled?.Invoke(null, EventArgs.Empty);
                }
            }
            else
            {
                lblEmptyDictsList.Visible = false;
                // A null result from the controller shows neither the list nor the empty hint;
                // only for Word is the not-installed message shown instead.
                lblWordNotInstalled.Visible = spellChecker == SpellChecker.MSWord;
            }
        }

        private void clbDicts_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Word allows one active dictionary, so the others are unticked. Each SetItemChecked
            // that changes a state raises this handler again for that row, which stores false for
            // it through the controller.
            if (spellChecker == SpellChecker.MSWord)
            {
                for (int i = 0; i < clbDicts.Items.Count; ++i)
                {
                    if (i != e.Index)
                        clbDicts.SetItemChecked(i, false);
                }
            }
            string item = clbDicts.Items[e.Index].ToString();
            string dictionary = item.Substring(0, item.IndexOf(' '));
            // ItemCheck fires before the new state is applied, so the new value has to come from
            // e.NewValue; reading the list would return the old state.
            var check = e.NewValue == CheckState.Checked;
            settingsController.SetDictionaryCheckState(nonIsoCode, dictionary, check);

            // Nothing is saved or raised when the controller reports no change. With AutoSave the
            // change is saved at once; without it, Changed tells the host that SaveChanges is
            // pending.
            if (settingsController.SettingsChanged)
            {
                if (this.AutoSave)
                {
                    settingsController.SaveChanges();
                    SettingsChangedAndSaved?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// This only persists pending changes and is a no-op when the controller has none.
        /// </summary>
        public void SaveChanges()
        {
            if (settingsController.SettingsChanged)
            {
                settingsController.SaveChanges();
            }
        }


        private void clbDicts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (settingsController is HunspellSettingsController &&
                clbDicts.SelectedIndex != -1)
            {
                LblInfoEnabled?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                LblInfoEnabled?.Invoke(null, EventArgs.Empty);
            }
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
        /// The two hint labels fill the same area as the list and cover it when they are made
        /// visible. RefreshListBoxItems toggles them.
        /// </summary>
        private void InitializeComponent()
        {
            this.clbDicts = new System.Windows.Forms.CheckedListBox();
            this.lblDicts = new System.Windows.Forms.Label();
            this.lblEmptyDictsList = new System.Windows.Forms.Label();
            this.lblWordNotInstalled = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // clbDicts
            // 
            this.clbDicts.CheckOnClick = true;
            this.clbDicts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbDicts.FormattingEnabled = true;
            this.clbDicts.IntegralHeight = false;
            this.clbDicts.Location = new System.Drawing.Point(0, 14);
            this.clbDicts.Margin = new System.Windows.Forms.Padding(0);
            this.clbDicts.Name = "clbDicts";
            this.clbDicts.Size = new System.Drawing.Size(150, 136);
            this.clbDicts.TabIndex = 1;
            this.clbDicts.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbDicts_ItemCheck);
            this.clbDicts.SelectedIndexChanged += new System.EventHandler(this.clbDicts_SelectedIndexChanged);
            // 
            // lblDicts
            // 
            this.lblDicts.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDicts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblDicts.Location = new System.Drawing.Point(0, 0);
            this.lblDicts.Margin = new System.Windows.Forms.Padding(0);
            this.lblDicts.Name = "lblDicts";
            this.lblDicts.Size = new System.Drawing.Size(150, 18);
            this.lblDicts.TabIndex = 0;
            this.lblDicts.Text = "dictionaries";
            // 
            // lblEmptyDictsList
            // 
            this.lblEmptyDictsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEmptyDictsList.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblEmptyDictsList.Location = new System.Drawing.Point(0, 14);
            this.lblEmptyDictsList.Margin = new System.Windows.Forms.Padding(0);
            this.lblEmptyDictsList.Name = "lblEmptyDictsList";
            this.lblEmptyDictsList.Padding = new System.Windows.Forms.Padding(6);
            this.lblEmptyDictsList.Size = new System.Drawing.Size(150, 136);
            this.lblEmptyDictsList.TabIndex = 2;
            this.lblEmptyDictsList.Text = "No dictionary is available for this language.";
            this.lblEmptyDictsList.Visible = false;
            // 
            // lblWordNotInstalled
            // 
            this.lblWordNotInstalled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWordNotInstalled.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblWordNotInstalled.Location = new System.Drawing.Point(0, 14);
            this.lblWordNotInstalled.Margin = new System.Windows.Forms.Padding(0);
            this.lblWordNotInstalled.Name = "lblEmptyDictsList";
            this.lblWordNotInstalled.Padding = new System.Windows.Forms.Padding(6);
            this.lblWordNotInstalled.Size = new System.Drawing.Size(150, 136);
            this.lblWordNotInstalled.TabIndex = 2;
            this.lblWordNotInstalled.Text = RentaZoResourceManager.Instance.GetString("Spelling.WordAPIError");
            this.lblWordNotInstalled.Visible = false;
            // 
            // SpellCheckerDictionariesControl
            // 
            this.Controls.Add(this.lblEmptyDictsList);
            this.Controls.Add(this.lblWordNotInstalled);
            this.Controls.Add(this.clbDicts);
            this.Controls.Add(this.lblDicts);
            this.Name = "SpellCheckerDictionariesControl";
            this.ResumeLayout(false);
        }
    }
}
