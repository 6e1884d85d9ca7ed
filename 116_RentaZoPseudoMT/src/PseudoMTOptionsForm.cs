/*
 * Edits the pseudo-translation configurations held by Settings.ConfigManager in a modal dialog.
 * Selecting an entry in lbConf clones the stored configuration into currentViewStateConfig, copies
 * its values into the controls and renders a live preview of the sample text. Edits flow back the
 * other way: most control events set ConfigManager.unsavedChanges and call transformSampleText,
 * which rebuilds a configuration from the controls and runs the sample through
 * ConfigManager.TransformSegment. The manager's unsavedChanges and newConfigCreated flags are
 * shared by the selection, new, import and closing handlers, which use them to decide whether to
 * prompt, discard a just-created entry or write originalConfiguration back. Save, save as, import,
 * export and the draft buttons persist through the manager or to XML files, then rebuild lbConf
 * and reselect by name through goToConfig.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using Bridarix.Utils;
using DesignHelper = Bridarix.Utils.DesignHelper;
using Language = RentaZo.Addins.Common.Utils.Language;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.PseudoMT
{
    /// <summary>
    /// Settings is the only public member; child dialogs receive it as well, so they work against
    /// the same ConfigManager and GeneralSettings as this form.
    /// </summary>
    public class PseudoMTOptionsForm : Form
    {
        /// <summary>
        /// Outcome of importSettingsFromFile. handleImportResult turns each value into a message
        /// box, except Cancelled, which shows nothing.
        /// </summary>
        private enum ImportResult
        { 
            SavedAsConfig,
            LoadedAsDraft,
            Error,
            Cancelled
        }

        /// <summary>
        /// Tells importSettingsFromFile whether a valid imported file may become a regular saved
        /// configuration (ImportConfig) or must always stay an unsaved draft (LoadDraft).
        /// </summary>
        private enum ImportType 
        {
            ImportConfig,
            LoadDraft
        }
        /// <summary>
        /// Created in the constructor after the design-mode check. The expansion trackbar, the four
        /// word length changers (through InitializeWLC) and the read-only hint over btnSave all
        /// share it; its Tag records the control the hint is currently shown for.
        /// </summary>
        private ToolTip toolTip;
        /// <summary>
        /// Kept apart from toolTip so the hover text for lbLang items never replaces the trackbar
        /// or read-only hints.
        /// </summary>
        private ToolTip languagePairToolTip = new System.Windows.Forms.ToolTip();

        public PseudoMTSettings Settings { get; private set; }

        /// <summary>
        /// Working copy of the selected configuration, cloned from the manager so the stored entry
        /// stays untouched until a save. Language pairs are edited directly on this object's list,
        /// because fillConfigurationsFromControls never reads lbLang.
        /// </summary>
        private PseudoMTConfiguration currentViewStateConfig;
        /// <summary>
        /// Snapshot cloned when a configuration is selected. When the user declines to keep unsaved
        /// edits while switching or closing, this is written back through SaveConfiguration.
        /// </summary>
        private PseudoMTConfiguration originalConfiguration;

        /// <summary>
        /// Index that was selected before the current selection change. -1 means nothing has been
        /// selected yet, and in that case lbConf_SelectedIndexChanged drops the dirty flag left
        /// over from setup. It is also the index restored when the user chooses to stay on the
        /// edited entry.
        /// </summary>
        private int lastSelectedIndex = -1;

        /// <summary>
        /// Raised while code itself sets cbFallback.Checked, so cbFallback_CheckedChanged skips its
        /// confirmation prompts for that change.
        /// </summary>
        private bool checkedManually;

        /// <summary>
        /// Works with toolTip.Tag so the read-only hint over btnSave is shown once per hover, not
        /// again on every mouse move.
        /// </summary>
        bool isToolTipShown = false;

        /// <summary>
        /// Two BindingSources over the same supportedScripts list give the two combo boxes
        /// independent current positions. With one shared source, choosing a script in one combo
        /// would move the other.
        /// </summary>
        private BindingSource sourceBinding = new BindingSource();
        private BindingSource targetBinding = new BindingSource();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.GroupBox gbConfiguration;
        private System.Windows.Forms.TextBox txtAddToEndOfText;
        private System.Windows.Forms.TextBox txtAddToStartOfText;
        private System.Windows.Forms.CheckBox cbAddToEndOfText;
        private System.Windows.Forms.CheckBox cbAddToStartOfText;
        private System.Windows.Forms.TextBox txtTarget;
        private System.Windows.Forms.TextBox txtSource;
        private System.Windows.Forms.CheckBox cbSubstituteCharacters;
        private System.Windows.Forms.CheckBox cbSpellWordsBackwards;
        private System.Windows.Forms.GroupBox gbPreview;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtSampleText;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox cbReverseWordOrder;
        private System.Windows.Forms.GroupBox gbMarkingSegment;
        private System.Windows.Forms.GroupBox gbCustomReplace;
        private System.Windows.Forms.GroupBox gbReversing;
        private System.Windows.Forms.GroupBox gbSplitJoin;
        private System.Windows.Forms.GroupBox gbChangeLength;
        private System.Windows.Forms.Label lblMore;
        private System.Windows.Forms.CheckBox cbJoinWords;
        private System.Windows.Forms.CheckBox cbSplitWords;
        private System.Windows.Forms.Button btnSaveAs;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnExportSettings;
        private System.Windows.Forms.Button btnImportSettings;
        private System.Windows.Forms.Button btnCopySettingsFrom;
        private System.Windows.Forms.Button btnDeleteConfiguration;
        private System.Windows.Forms.GroupBox gbConfSettings;
        private System.Windows.Forms.ComboBox cmbTargetScript;
        private System.Windows.Forms.ComboBox cmbSourceScript;
        private System.Windows.Forms.Label lblTargetScript;
        private System.Windows.Forms.Label lblSourceScript;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Button btnAddLangPair;
        private System.Windows.Forms.Button btnDeleteLangPair;
        private System.Windows.Forms.Label lblMax;
        /// <summary>
        /// Expansion rate for words longer than the last enabled changer's maximum. Its 0–100 value
        /// is a normalized rate that getToolTipTextForExpansionRatio converts into a percentage,
        /// and fillConfigurationsFromControls stores it in WordLengthChangerConfigs[4].
        /// </summary>
        private System.Windows.Forms.TrackBar tbMoreThanCharsEpansionRatio;
        private System.Windows.Forms.Label lblMin;
        /// <summary>
        /// The four changers are linked to their neighbours in initWordLengthChangers and read and
        /// written in order as WordLengthChangerConfigs[0..3] (changer 1 to changer 4).
        /// </summary>
        private PseudoMTWordLengthChangerControl wordLengthChanger3;
        private PseudoMTWordLengthChangerControl wordLengthChanger2;
        private PseudoMTWordLengthChangerControl wordLengthChanger1;
        private System.Windows.Forms.TextBox txtConvertedText;
        private System.Windows.Forms.CheckBox cbFallback;
        private System.Windows.Forms.TextBox txtConfigurationName;
        private NoFlickeringListBox lbConf;
        private NoFlickeringListBox lbLang;
        private System.Windows.Forms.TabControl tcControls;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private PseudoMTWordLengthChangerControl wordLengthChanger4;
        private System.Windows.Forms.Label lblWithThese;
        private System.Windows.Forms.Label lblReplaceThese;
        private System.Windows.Forms.Label lblTargetCharNr;
        private System.Windows.Forms.Label lblSourceCharNr;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnNewConfiguration;
        private System.Windows.Forms.Button btnSaveDraft;
        private System.Windows.Forms.Button btnLoadDraft;
        private System.Windows.Forms.Label lbMoreCharsActualValue;
        private System.Windows.Forms.CheckBox cbAvoidAccentedCharacters;
        private System.Windows.Forms.GroupBox gbExpansionCharacters;
        private System.Windows.Forms.GroupBox gbChangeLengthOf;
        private System.Windows.Forms.RadioButton rbWords;
        private System.Windows.Forms.RadioButton rbSegments;
        private System.Windows.Forms.Label lblExpansionCharacters;
        private System.Windows.Forms.TextBox txtExpansionCharacters;


        #region "C'tor"

        public PseudoMTOptionsForm(PseudoMTSettings settings)
        {            
            // Settings is assigned before InitializeComponent, because every handler reaches
            // Settings.ConfigManager and so needs it set if raised during setup.
            Settings = settings;

            InitializeComponent();

            // Texts are localized before the design-mode check, so they are applied in the
            // designer too.
            ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // In design mode nothing below runs, so ConfigManager and the tooltips are never
            // touched.
            if (DesignHelper.IsDesigning())
                return;

            // The tooltip must exist before initWordLengthChangers hands it to the changers and
            // trackBar_Scroll sets text on it.
            toolTip = new ToolTip();
            refreshConfigurationsList();
            // initComboBoxSources clears unsavedChanges afterwards. Binding the combos can raise
            // SelectedIndexChanged, and those handlers mark the configuration dirty.
            initComboBoxSources();

            // dummy configuration object
            initWordLengthChangers(new PseudoMTConfiguration(settings.GeneralSettings.FallbackConfigurationName));

            // With no selection, updateControlStates leaves the buttons as they are.
            // disableControls then greys out the editors until an entry is picked, and clears the
            // dirty flag raised by the events above.
            updateControlStates();
            disableControls();
        }

        /// <summary>
        /// Delete is enabled only for a non-read-only selection. Without a selection, or with an
        /// empty list, the button keeps its current state.
        /// </summary>
        private void updateControlStates()
        {
            if (lbConf.Items.Count > 0 && lbConf.SelectedIndex != -1)
            {
                btnDeleteConfiguration.Enabled = !((lbConf.SelectedItem as PseudoMTConfiguration).ReadOnly);
            }
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Shared handler for most checkboxes, text boxes and changer value events. It marks the
        /// configuration dirty and refreshes the preview. Filling the controls from a configuration
        /// also raises it, which is why lbConf_SelectedIndexChanged resets the flag after loading.
        /// </summary>
        private void somethingChanged(object sender, EventArgs e)
        {
            Settings.ConfigManager.unsavedChanges = true;
            transformSampleText();
        }

        #region "Substitution handler"

        /// <summary>
        /// Handles both txtSource and txtTarget. The box being edited shows a plain count in black;
        /// the other box turns red and shows a too-many or too-few message. Example: txtSource
        /// "abc" edited while txtTarget is "xy". The source label shows 3 in black; because 3 is
        /// not less than 2, the target label uses CharactersTooFew with 2, in red. Save and Save as
        /// stay disabled until the lengths match.
        /// </summary>
        private void substitutionChanged(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (!SubstitutionOK)
            {
                btnSave.Enabled = false;
                btnSaveAs.Enabled = false;

                if (tb.Name.Equals("txtSource"))
                {
                    lblSourceCharNr.Text = string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Characters"), tb.Text.Length);
                    lblTargetCharNr.ForeColor = System.Drawing.Color.Red;
                    lblSourceCharNr.ForeColor = System.Drawing.Color.Black;

                    if (txtSource.Text.Length < txtTarget.Text.Length)
                    {
                        lblTargetCharNr.Text = string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.CharactersTooMuch"), txtTarget.Text.Length);
                    }
                    else
                    {
                        lblTargetCharNr.Text = string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.CharactersTooFew"), txtTarget.Text.Length);
                    }
                }
                else
                {
                    lblTargetCharNr.Text = string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Characters"), tb.Text.Length);
                    lblSourceCharNr.ForeColor = System.Drawing.Color.Red;
                    lblTargetCharNr.ForeColor = System.Drawing.Color.Black;

                    if (txtSource.Text.Length < txtTarget.Text.Length)
                    {
                        lblSourceCharNr.Text = string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.CharactersTooFew"), txtSource.Text.Length);
                    }
                    else
                    {
                        lblSourceCharNr.Text = string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.CharactersTooMuch"), txtSource.Text.Length);
                    }

                }
            }
            else
            {
                // Lengths are equal. Save comes back only for a writable configuration, while Save
                // as always does. This branch dereferences lbConf.SelectedItem, so it requires a
                // selection.
                if (!((lbConf.SelectedItem as PseudoMTConfiguration).ReadOnly))
                {
                    btnSave.Enabled = true;
                }
                btnSaveAs.Enabled = true;
                lblSourceCharNr.ForeColor = System.Drawing.Color.Black;
                lblTargetCharNr.ForeColor = System.Drawing.Color.Black;
                lblSourceCharNr.Text = string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Characters"), txtSource.Text.Length);
                lblTargetCharNr.Text = string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Characters"), txtTarget.Text.Length);
            }

            Settings.ConfigManager.unsavedChanges = true;
            transformSampleText();
        }

        #endregion

        #region "Save, Save as..."

        /// <summary>
        /// Validates first, then warns when a non-fallback configuration has no language pairs.
        /// After that it takes one of three paths by trimmed name: unchanged name saves in place,
        /// an unused name renames, and a name owned by another configuration asks to overwrite it.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!SettingsAreCorrect)
            {
                // The message starts with the main error and adds one line per failed check,
                // joined with "\n".
                string message = RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ErrorInConfigurationMain");
                if (!SubstitutionOK) message = string.Join("\n", message, RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ErrorInConfigurationCustomReplace"));
                if (cmbSourceScript.SelectedIndex == -1) message = string.Join("\n", message, RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ErrorInConfigurationSourceScript"));
                if (cmbTargetScript.SelectedIndex == -1) message = string.Join("\n", message, RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ErrorInConfigurationTargetScript"));
                if (string.IsNullOrWhiteSpace(txtConfigurationName.Text)) message = string.Join("\n", message, RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ErrorInConfigurationName"));
                MessageBox.Show(this, message, RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ErrorInConfigurationCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Answering No stops the save; Yes continues without any language pair.
            if (!cbFallback.Checked && lbLang.Items.Count == 0)
            {
                DialogResult result = MessageBox.Show(this, RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.NoLangPairWarningText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.NoLangPairWarningCaption"), MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                {
                    return;
                }
            }

            // Remembered so the same row can be reselected after the list is rebuilt. The name is
            // unchanged, so the entry keeps its place in the sorted list.
            int lastConfigIndex = lbConf.SelectedIndex;
            PseudoMTConfiguration config = fillConfigurationsFromControls();
            // Trimmed, so the text "Draft " is compared and saved as "Draft".
            config.Name = config.Name.Trim();
            // Pairs come from the working copy because the configuration built from the controls
            // carries none of them.
            List<LangCodePair> pairs = currentViewStateConfig.LanguageCodePairs;
            
            if (config.Name == currentViewStateConfig.Name)
            {
                // The stored object is a clone, so currentViewStateConfig is a separate object
                // from config.
                currentViewStateConfig = config.Clone();
                currentViewStateConfig.LanguageCodePairs = pairs;
                Settings.ConfigManager.SaveConfiguration(currentViewStateConfig);
                refreshConfigurationsList();
                lbConf.SelectedIndex = lastConfigIndex;
            }
            else
            {
                if (!Settings.ConfigManager.ExistsConfiguration(config.Name))
                {
                    string newConfigName = config.Name;
                    string oldConfigName = currentViewStateConfig.Name;
                    currentViewStateConfig = config.Clone();
                    // The object keeps the old name; the new name is passed separately, so the
                    // manager can still locate the entry being renamed.
                    currentViewStateConfig.Name = oldConfigName;
                    currentViewStateConfig.LanguageCodePairs = pairs;
                    // The fallback follows the rename. It is updated before the save and restored if
                    // the save fails.
                    string oldFallbackName = Settings.GeneralSettings.FallbackConfigurationName;
                    if (oldConfigName.Equals(Settings.GeneralSettings.FallbackConfigurationName))
                    {
                        Settings.GeneralSettings.FallbackConfigurationName = newConfigName;
                    }

                    bool success = Settings.ConfigManager.SaveConfigurationWithNewName(currentViewStateConfig, newConfigName);
                    if (!success)
                    {
                        Settings.GeneralSettings.FallbackConfigurationName = oldFallbackName;
                    }
                    refreshConfigurationsList();

                    if (success)
                    {
                        goToConfig(currentViewStateConfig);
                    }
                    else
                    {
                        // reset config name
                        currentViewStateConfig.Name = oldConfigName;
                        goToConfig(currentViewStateConfig);
                    }
                }
                else
                {
                    // Overwrite path. The control values are read again and carry the old name,
                    // while config carries the target name. Both go to
                    // SaveConfigurationWithExistingName, the fallback follows to the target name,
                    // and the list then selects the target entry.
                    DialogResult result = MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.OverwriteConfigurationText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.OverwriteConfigurationCaption"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (result == DialogResult.Yes)
                    {
                        string oldConfigName = currentViewStateConfig.Name;
                        currentViewStateConfig = fillConfigurationsFromControls();
                        currentViewStateConfig.Name = oldConfigName;
                        currentViewStateConfig.LanguageCodePairs = pairs;
                        Settings.ConfigManager.SaveConfigurationWithExistingName(currentViewStateConfig, config);
                        if (oldConfigName.Equals(Settings.GeneralSettings.FallbackConfigurationName))
                        {
                            Settings.GeneralSettings.FallbackConfigurationName = config.Name;
                        }
                        refreshConfigurationsList();
                        goToConfig(config);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// The base call raises FormClosing first, so the unsaved-changes prompt in
        /// PseudoMTOptionsForm_FormClosing runs before DialogResult is set to OK.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        #region "Close"

        /// <summary>
        /// Close raises FormClosing, so the unsaved-changes prompt also runs for this button, which
        /// is the form's CancelButton as well.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {

            Close();
        }
        #endregion

        #region "Methods of method execution modification."
        #region "trackBar_Scroll"
        /// <summary>
        /// Snaps the value to the nearest multiple of SmallChange, rounding halves up. Example with
        /// SmallChange 5: 13 becomes (13+2)/5*5 = 15, and 12 becomes (12+2)/5*5 = 10.
        /// initWordLengthChangers also calls this with a null EventArgs just to refresh the label
        /// and tooltip; only sender is read.
        /// </summary>
        private void trackBar_Scroll(object sender, EventArgs e)
        {
            TrackBar trackBar = sender as TrackBar;
            if (trackBar.Value % trackBar.SmallChange != 0)
            {
                trackBar.Value = (trackBar.SmallChange * ((trackBar.Value + (trackBar.SmallChange / 2)) / trackBar.SmallChange));
            }

            string tipText = getToolTipTextForExpansionRatio(trackBar.Value);
            this.toolTip.SetToolTip(trackBar, tipText);
            lbMoreCharsActualValue.Text = tipText;
        }

        /// <summary>
        /// Converts the normalized slider value to the effective rate and truncates the percentage
        /// through the int cast, so a rate of 1.257 is shown as "125%".
        /// </summary>
        private static string getToolTipTextForExpansionRatio(int normalizedValue)
        {
            int percentToDisplay = (int)(WordLengthChangerConfig.GetEffectiveExpansionRateFromNormalizedRate(normalizedValue) * 100);
            string retVal = percentToDisplay.ToString() + "%";
            return retVal;
        }

        #endregion

        #region "trackBar_MouseEnter"
        /// <summary>
        /// Also wired to the word length changers. For those, sender is not a TrackBar, the cast
        /// yields null and nothing is shown.
        /// </summary>
        private void trackBar_MouseEnter(object sender, EventArgs e)
        {
            TrackBar trackBar = sender as TrackBar;
            if (trackBar == null)
                return;
            this.toolTip.SetToolTip(trackBar, getToolTipTextForExpansionRatio(trackBar.Value));
        }

        #endregion
        #endregion

        #region "wordLengthChanger_ChangeMaxNrOfChar"
        /// <summary>
        /// Rewrites lblMore only when the changer that raised the event is the last active one in
        /// the chain, meaning it has no next changer or its next changer is disabled. A change on
        /// an earlier changer leaves the label alone.
        /// </summary>
        private void wordLengthChanger_ChangeMaxNrOfChar(object sender, EventArgs e)
        {
            PseudoMTWordLengthChangerControl WLC = sender as PseudoMTWordLengthChangerControl;
            if (WLC.NextWordLengthChanger != null)
            {
                if (WLC.NextWordLengthChanger.IsEnabled == false)
                {
                    this.lblMore.Text = String.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LastWordLengthChanger"), WLC.MaxNrOfChar);
                }
            }
            else
            {
                this.lblMore.Text = String.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LastWordLengthChanger"), WLC.MaxNrOfChar);
            }
        }
        #endregion

        #region "Language pair membering"

        /// <summary>
        /// Shows the language dialog, turns the chosen languages into short codes and rejects a
        /// pair already assigned to this configuration. Otherwise it adds the pair to the working
        /// copy and to lbLang. Adding a pair also drops it from the manager's pending-deletion
        /// list, so re-adding a pair removed earlier in the session cancels that deletion.
        /// </summary>
        private void btnAddLangPair_Click(object sender, EventArgs e)
        {
            using (PseudoMTLanguageDialogBox langBox = new PseudoMTLanguageDialogBox())
            {
                if (langBox.ShowDialog(this) == DialogResult.OK)
                {
                    List<Language> langs = new List<Language>();
                    langs.Add(langBox.SrcLang);
                    langs.Add(langBox.TrgLang);
                    // The short names come back in the order the languages were added: source at
                    // [0], target at [1].
                    List<string> shortnames = Language.GetShortNames(langs);
                    LangCodePair codePair = new LangCodePair(shortnames[0], shortnames[1]);

                    foreach (LangCodePair cp in currentViewStateConfig.LanguageCodePairs)
                    {
                        if (codePair.EqualsExtension(cp))
                        {
                            MessageBox.Show(String.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LanguagePair.AlreadyAssignedHere"), codePair.ToStringExtension()),
                                    RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LanguagePair.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }  
                    currentViewStateConfig.LanguageCodePairs.Add(codePair);

                    // The loop runs over a copy because RemoveAll on languagePairsToBeDeleted
                    // while enumerating that same list would throw InvalidOperationException.
                    List<LangCodePair> pairs = new List<LangCodePair>();
                    pairs.AddRange(Settings.ConfigManager.languagePairsToBeDeleted);
                    foreach (LangCodePair cp in pairs)
                    {
                        if (cp.EqualsExtension(codePair))
                        {
                            Settings.ConfigManager.languagePairsToBeDeleted.RemoveAll(c => c.EqualsExtension(codePair));
                        }
                    }
                    lbLang.Items.Add(codePair.ToStringExtension());
                    Settings.ConfigManager.unsavedChanges = true;
                }
            }
        }

        #endregion

        #region "Configuration removement"

        /// <summary>
        /// Both flags are cleared before deleting, so the selection changes raised by rebuilding
        /// the list do not ask about unsaved edits to the deleted entry. The row above the deleted
        /// one is selected next: deleting row 3 selects row 2, and deleting row 0 assigns -1, which
        /// leaves nothing selected.
        /// </summary>
        private void btnDeleteConfiguration_Click(object sender, EventArgs e)
        {
            if (lbConf.SelectedIndex != -1)
            {
                Settings.ConfigManager.unsavedChanges = false;
                Settings.ConfigManager.newConfigCreated = false;
                PseudoMTConfiguration confToBeDeleted = lbConf.SelectedItem as PseudoMTConfiguration;
                int toBeDeletedIndex = lbConf.SelectedIndex;
                Settings.ConfigManager.DeleteConfigurationByName(confToBeDeleted.Name);
                refreshConfigurationsList();
                if (toBeDeletedIndex != -1)
                {
                    lbConf.SelectedIndex = toBeDeletedIndex - 1;
                }

                if (lbConf.SelectedIndex == -1) //nincs már config
                {
                    // Assigning -1 to a list that was just cleared may raise no
                    // SelectedIndexChanged, so the handler is called directly to disable the
                    // editors.
                    lbConf_SelectedIndexChanged(this, EventArgs.Empty);
                }
            }
            else
            {
                MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.DeleteConfigurationErrorText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.DeleteConfigurationCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region "Selection of configuration"

        /// <summary>
        /// Central selection handler. Setting SelectedIndex back to lastSelectedIndex inside the
        /// prompt re-enters this method. On that pass the index equals lastSelectedIndex and the
        /// configuration is still dirty, so the early return stops it and the user stays on the
        /// edited entry.
        /// </summary>
        private void lbConf_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateControlStates();
            // The first selection after opening discards the dirty state left by constructor
            // setup.
            if (lastSelectedIndex == -1)
                Settings.ConfigManager.unsavedChanges = false;

            if (lbConf.SelectedIndex == lastSelectedIndex && Settings.ConfigManager.unsavedChanges == true)
            {
                return;
            }

            if (lbConf.SelectedIndex == -1 || lbConf.Items.Count == 0)
            {
                disableControls();
            }
            else
            {
                enableControls();
            }

            // Yes keeps the user on the previous entry and restores its button states. No on a
            // never-saved new entry deletes that entry and reselects the clicked one by name. Any
            // other No writes originalConfiguration back before the new selection is loaded.
            if (Settings.ConfigManager.unsavedChanges)
            {


                DialogResult result = MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UnsavedChanges.Text"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UnsavedChanges.Caption"), MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    lbConf.SelectedIndex = lastSelectedIndex;
                    PseudoMTConfiguration conf = lbConf.SelectedItem as PseudoMTConfiguration;
                    if (conf.ReadOnly == true)
                    {
                        btnSave.Enabled = false;
                        btnDeleteConfiguration.Enabled = false;
                    }
                    else
                    {

                        btnSave.Enabled = true;
                        btnDeleteConfiguration.Enabled = true;
                    }

                    return;
                }
                else if (Settings.ConfigManager.newConfigCreated && result == DialogResult.No)
                {
                    // Read before the list is rebuilt, because rebuilding clears the selection;
                    // goToConfig finds the entry again by name.
                    PseudoMTConfiguration selectedConfig = lbConf.SelectedItem as PseudoMTConfiguration;

                    Settings.ConfigManager.DeleteConfigurationByName(currentViewStateConfig.Name);
                    refreshConfigurationsList();

                    Settings.ConfigManager.newConfigCreated = false;
                    Settings.ConfigManager.unsavedChanges = false;
                    goToConfig(selectedConfig);
                }
                else if (result == DialogResult.No)
                {
                    Settings.ConfigManager.SaveConfiguration(originalConfiguration);
                }
            }

            // Updated before loading, so re-entrant calls raised while the controls are filled see
            // the new index.
            lastSelectedIndex = lbConf.SelectedIndex;
            if (lbConf.SelectedIndex != -1)
            {
                PseudoMTConfiguration conf = lbConf.SelectedItem as PseudoMTConfiguration;
                if (conf.ReadOnly == true)
                {
                    btnSave.Enabled = false;
                    btnDeleteConfiguration.Enabled = false;
                }
                else
                {
                    btnSave.Enabled = true;
                    btnDeleteConfiguration.Enabled = true;
                }
                // A fresh clone from the manager, not the list item, becomes the working copy, and
                // a second clone becomes the snapshot used to restore.
                currentViewStateConfig = Settings.ConfigManager.GetConfigurationByName(conf.Name).Clone();
                originalConfiguration = currentViewStateConfig.Clone();                

                // Filling the controls raises change events that set unsavedChanges, so the flag
                // is recomputed right after.
                fillControlsFromConfigurations();

                // A newly created entry stays dirty, so leaving it triggers the keep-or-discard
                // prompt.
                if (!Settings.ConfigManager.newConfigCreated)
                    Settings.ConfigManager.unsavedChanges = false;
                else
                    Settings.ConfigManager.unsavedChanges = true;                
            }
        }

        /// <summary>
        /// btnSave is enabled here even for read-only entries; lbConf_SelectedIndexChanged corrects
        /// it right after for the selected entry.
        /// </summary>
        private void enableControls()
        {
            gbConfSettings.Enabled = true;
            tcControls.Enabled = true;
            gbPreview.Enabled = true;
            btnExportSettings.Enabled = true;
            btnSaveDraft.Enabled = true;
            btnSave.Enabled = true;
            btnSaveAs.Enabled = true;
            btnCopySettingsFrom.Enabled = true;
        }

        /// <summary>
        /// Clearing txtSampleText raises TextChanged, and through somethingChanged that marks the
        /// configuration dirty. unsavedChanges is therefore reset last.
        /// </summary>
        private void disableControls()
        {
            gbConfSettings.Enabled = false;
            tcControls.Enabled = false;
            gbPreview.Enabled = false;
            btnSave.Enabled = false;
            btnSaveAs.Enabled = false;
            btnCopySettingsFrom.Enabled = false;
            btnExportSettings.Enabled = false;
            btnSaveDraft.Enabled = false;
            txtSampleText.Text = string.Empty;
            txtConvertedText.Text = string.Empty;
            Settings.ConfigManager.unsavedChanges = false;
        }
 
        #endregion

        #region "Import settings"

        /// <summary>
        /// Any value outside the four members throws ArgumentException.
        /// </summary>
        private void handleImportResult(ImportResult result)
        {
            switch (result)
            {
                case ImportResult.SavedAsConfig:
                    MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ImportesAndSavedText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ImportesAndSavedCaption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case ImportResult.LoadedAsDraft:
                    MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ImportesAsDraftText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ImportesAsDraftCaption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case ImportResult.Error:
                    MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ImportErrorText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ImportErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case ImportResult.Cancelled:
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        #region "Copy settings from..."
        /// <summary>
        /// Replaces the transformation settings with a copy of the configuration picked in the
        /// dialog. Name, language pairs, scripts and description of the current entry are kept.
        /// Nothing happens if the dialog is not confirmed with OK or returns no name. Refilling the
        /// controls raises somethingChanged, which marks the result as unsaved.
        /// </summary>
        private void btnCopySettingsFrom_Click(object sender, EventArgs e)
        {
            PseudoMTConfiguration confToModify = lbConf.SelectedItem as PseudoMTConfiguration;
            using (PseudoMTCopySettingsForm dlgCopy = new PseudoMTCopySettingsForm(Settings, confToModify))
            {

                if (dlgCopy.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (dlgCopy.CopiedConfigName != null)
                    {
                        string IncomingName = currentViewStateConfig.Name;
                        List<LangCodePair> LangPairs = currentViewStateConfig.LanguageCodePairs;
                        PseudoMTConfiguration.Script SourceScript = currentViewStateConfig.SourceScript;
                        PseudoMTConfiguration.Script TargetScript = currentViewStateConfig.TargetScript;
                        string Description = currentViewStateConfig.Description;
                        currentViewStateConfig = Settings.ConfigManager.CopyConfigurationByName(dlgCopy.CopiedConfigName);
                        currentViewStateConfig.Name = IncomingName;
                        currentViewStateConfig.LanguageCodePairs = LangPairs;
                        currentViewStateConfig.SourceScript = SourceScript;
                        currentViewStateConfig.TargetScript = TargetScript;
                        currentViewStateConfig.Description = Description; 
                        fillControlsFromConfigurations();
                    }
                }
            }
        }

        #endregion
        #region "Save as"
        /// <summary>
        /// Asks for a name, then saves the control values under it. The dialog's OK means a new
        /// name. Yes leads to a path that first removes the target entry's language pairs from
        /// languageCodePairConfigName and then saves over it. A blank name from the dialog does
        /// nothing, whatever its result.
        /// </summary>
        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            if (!SettingsAreCorrect)
            {
                MessageBox.Show(this,
                    RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("PseudoMT.ErrorInSettings.Text", null),
                    RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("PseudoMT.ErrorInSettings.Caption", null), MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            string saveAsName = txtConfigurationName.Text;
            string oldName = currentViewStateConfig.Name;
            // The stored version under the current name, read before the dialog, so it can be
            // dropped if the manager considers it invalid.
            PseudoMTConfiguration unsavedConf = Settings.ConfigManager.GetConfigurationByName(oldName);

            using (PseudoMTSaveAsForm frmSaveAs = new PseudoMTSaveAsForm(Settings, saveAsName))
            {
                frmSaveAs.Owner = this;
				DialogResult result = frmSaveAs.ShowDialog();
				
				if (!string.IsNullOrWhiteSpace(frmSaveAs.ConfigName))
                {
                    PseudoMTConfiguration config = this.fillConfigurationsFromControls();
                    // A new list, so the saved configuration does not share its pair list object
                    // with currentViewStateConfig.
                    config.LanguageCodePairs = new List<LangCodePair>();
                    config.LanguageCodePairs.AddRange(currentViewStateConfig.LanguageCodePairs);
                    config.Name = frmSaveAs.ConfigName;

                    if (result == DialogResult.OK)
                    {
                        if (!Settings.ConfigManager.isConfigValid(unsavedConf))
                        {
                            Settings.ConfigManager.DeleteConfigurationByName(unsavedConf.Name);
                        }
                        Settings.ConfigManager.SaveConfiguration(config);
                        refreshConfigurationsList();

                        Settings.ConfigManager.unsavedChanges = false;

                        // goToConfig matches by name, so setting oldName selects the entry under
                        // the old name instead of the new one; if no such entry exists, the
                        // selection does not change.
                        if (Settings.ConfigManager.newConfigCreated)
                        {
                            config.Name = oldName;
                            goToConfig(config);
                        }
                        else
                        {
                            goToConfig(config);
                        }
                    }
                    else if (result == DialogResult.Yes)
                    {
                        List<LangCodePair> pairs = Settings.ConfigManager.GetConfigurationByName(config.Name).LanguageCodePairs;
                        foreach (LangCodePair pair in pairs)
                        {
                            Settings.ConfigManager.languageCodePairConfigName.Remove(pair);
                        }
                        Settings.ConfigManager.SaveConfiguration(config);
                        refreshConfigurationsList();

                        Settings.ConfigManager.unsavedChanges = false;

                        if (Settings.ConfigManager.newConfigCreated)
                        {
                            config.Name = oldName;
                            goToConfig(config);
                        }
                        else
                        {
                            goToConfig(config);
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region "Language pair membership removement"
        /// <summary>
        /// The manager removes the pair from the working copy by its display text, so the removal
        /// lasts only if the configuration is saved.
        /// </summary>
        private void btnDeleteLangPair_Click(object sender, EventArgs e)
        {
            if (lbLang.SelectedIndex != -1)
            {
                Settings.ConfigManager.DeleteLanguagePairFromConfig(lbLang.SelectedItem.ToString(), currentViewStateConfig);
                lbLang.Items.Remove(lbLang.SelectedItem);
                Settings.ConfigManager.unsavedChanges = true;
            }
        }
        #endregion      

        #region "CheckedChanged handlers"

        /// <summary>
        /// Shared by the trackbar and the changers. Releasing the mouse marks the configuration
        /// dirty and refreshes the preview once per drag.
        /// </summary>
        private void trackBar_MouseUp(object sender, MouseEventArgs e)
        {
            this.somethingChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Checking or unchecking asks for confirmation. No flips the box back with checkedManually
        /// raised, so the nested call skips the prompts. Yes sets the fallback name to this entry,
        /// or clears it. The list rebuild and reselection at the end also run when checkedManually
        /// is set, so each programmatic change of the box rebuilds lbConf as well.
        /// </summary>
        private void cbFallback_CheckedChanged(object sender, EventArgs e)
        {
            if (cbFallback.Checked && !checkedManually)
            {
                DialogResult result = MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UseAsFallbackText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UseAsFallbackCaption"),
                    MessageBoxButtons.YesNo);

                if (result == DialogResult.No)
                {
                    checkedManually = true;
                    cbFallback.Checked = false;
                    checkedManually = false;
                }
                else
                {
                    Settings.GeneralSettings.FallbackConfigurationName = currentViewStateConfig.Name;
                }
            }

            else if (!checkedManually)
            {
                DialogResult result = MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.DontUseAsFallbackText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UseAsFallbackCaption"),
                    MessageBoxButtons.YesNo);

                if (result == DialogResult.No)
                {
                    checkedManually = true;
                    cbFallback.Checked = true;
                    checkedManually = false;
                }
                else
                {
                    Settings.GeneralSettings.FallbackConfigurationName = "";
                }
            }

            this.refreshConfigurationsList();
            this.goToConfig(Settings.ConfigManager.GetConfigurationByName(currentViewStateConfig.Name));
        }

        /// <summary>
        /// Drops a typed character that txtSource already contains, so each source character
        /// appears at most once. Example: with "abc", typing 'b' is ignored and typing 'd' is
        /// accepted.
        /// </summary>
        private void txtSource_KeyPress(object sender, KeyPressEventArgs e)
        {
            string keypressed = e.KeyChar.ToString();

            if (txtSource.Text.Contains(keypressed))
            {
                e.Handled = true;
            }
        }

        private void wordLengthChanger_CheckboxEnabledChanged(object sender, EventArgs e)
        {
            updateMoreThanTextBasedOnLengthChangerStates();
            this.somethingChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Searches from changer 4 down to changer 1 for the last enabled one. Example: with 1 and
        /// 3 enabled and 4 disabled, lblMore shows changer 3's maximum. With none enabled, a text
        /// without a number is used.
        /// </summary>
        private void updateMoreThanTextBasedOnLengthChangerStates()
        {
            PseudoMTWordLengthChangerControl lastWordLengthChanger;
            if (wordLengthChanger4.IsEnabled) lastWordLengthChanger = wordLengthChanger4;
            else if (wordLengthChanger3.IsEnabled) lastWordLengthChanger = wordLengthChanger3;
            else if (wordLengthChanger2.IsEnabled) lastWordLengthChanger = wordLengthChanger2;
            else if (wordLengthChanger1.IsEnabled) lastWordLengthChanger = wordLengthChanger1;
            else lastWordLengthChanger = null;

            if (lastWordLengthChanger == null)
            {
                this.lblMore.Text = String.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LastWordLengthChangerActiveOnly"));
            }
            else
            {
                this.lblMore.Text = String.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.LastWordLengthChanger"), lastWordLengthChanger.MaxNrOfChar);
            }
            
        }

        #endregion

        #region "Click events"

        private void btnHelp_Click(object sender, EventArgs e)
        {
            RentaZo.Common.Application.HelpHelperService.ShowHelp("pseudo-translation-plugin-sett.html");
        }

        /// <summary>
        /// Also wired to txtDescription. It marks the configuration dirty but does not refresh the
        /// preview, because name and description do not affect the transformation.
        /// </summary>
        private void txtConfigurationName_TextChanged(object sender, EventArgs e)
        {
            Settings.ConfigManager.unsavedChanges = true;
        }

        /// <summary>
        /// If there are unsaved edits, Yes keeps them and cancels; No discards a never-saved new
        /// entry or just clears the flag. The new entry has no scripts and a name from
        /// NewConfigName, and it is registered with the manager. refreshConfigurationsList then
        /// rebuilds lbConf from the manager, and goToConfig selects the entry by name. Because
        /// newConfigCreated is set, the selection handler leaves it marked unsaved.
        /// </summary>
        private void btnNewConfiguration_Click(object sender, EventArgs e)
        {
            if (Settings.ConfigManager.unsavedChanges == true)
            {
                DialogResult result = MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UnsavedChanges.Text"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UnsavedChanges.Caption"), MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    return;
                }
                else if (Settings.ConfigManager.newConfigCreated)
                {

                    Settings.ConfigManager.DeleteConfigurationByName(currentViewStateConfig.Name);
                    refreshConfigurationsList();

                    Settings.ConfigManager.newConfigCreated = false;
                    Settings.ConfigManager.unsavedChanges = false;
                }
                else
                {
                    Settings.ConfigManager.unsavedChanges = false;
                }
            }

            Settings.ConfigManager.newConfigCreated = true;
            PseudoMTConfiguration newConfiguration = new PseudoMTConfiguration(Settings.GeneralSettings.FallbackConfigurationName);
            newConfiguration.SourceScript = PseudoMTConfiguration.Script.None;
            newConfiguration.TargetScript = PseudoMTConfiguration.Script.None;
            string newConfigName = Settings.ConfigManager.NewConfigName();
            newConfiguration.Name = newConfigName;
            lbConf.Items.Add(newConfiguration);
            Settings.ConfigManager.SaveConfigurationToNewListItem(newConfiguration);
            refreshConfigurationsList();
            goToConfig(newConfiguration);
        }

        /// <summary>
        /// Yes cancels the close. No deletes a never-saved new entry, or otherwise writes the
        /// selection-time snapshot back, so unsaved edits are discarded.
        /// </summary>
        private void PseudoMTOptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Settings.ConfigManager.unsavedChanges == true)
            {
                DialogResult result = MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UnsavedChanges.CloseText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UnsavedChanges.Caption"), MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
                else if (Settings.ConfigManager.newConfigCreated && result == DialogResult.No)
                {

                    Settings.ConfigManager.DeleteConfigurationByName(currentViewStateConfig.Name);
                    refreshConfigurationsList();

                    Settings.ConfigManager.newConfigCreated = false;
                    Settings.ConfigManager.unsavedChanges = false;
                }
                else if (result == DialogResult.No)
                {
                    Settings.ConfigManager.SaveConfiguration(originalConfiguration);
                }
            }
        }

        #endregion

        #region "SelectedValueChanged handlers"

        /// <summary>
        /// Disables the editors once the list has become empty.
        /// </summary>
        private void lbConf_SelectedValueChanged(object sender, EventArgs e)
        {
            if (lbConf.Items.Count == 0)
            {
                disableControls();
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// lbConf is sorted, so positions cannot be known in advance and the entry is located by a
        /// case-sensitive name comparison. Selecting it raises lbConf_SelectedIndexChanged, which
        /// loads it. If no entry matches, the selection is left unchanged.
        /// </summary>
        private void goToConfig(PseudoMTConfiguration config)
        {
            int i = 0;
            bool found = false;
            foreach (object o in lbConf.Items)
            {
                PseudoMTConfiguration conf = o as PseudoMTConfiguration;
                if (conf.Name.Equals(config.Name))
                {
                    found = true;
                    break;
                }
                i++;
            }

            if (found)
                lbConf.SelectedIndex = i;
        }

        #region EventHandlers for the TextBoxes

        /// <summary>
        /// Arabic sample text is right-aligned. The sample is replaced by the script's built-in
        /// sample, and that TextChanged refreshes the preview before somethingChanged runs again
        /// below.
        /// </summary>
        private void cmbSourceScript_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbSourceScript.SelectedIndex != -1)
            {
                if (ScriptHelper.GetNonLocalizedScriptName(cmbSourceScript.SelectedItem.ToString()) == PseudoMTConfiguration.Script.Arabic)
                {
                    txtSampleText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                }
                else
                {
                    txtSampleText.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
                }

                txtSampleText.Text = ScriptSpecification.LoadScriptSpecs(ScriptHelper.GetNonLocalizedScriptName(cmbSourceScript.SelectedItem.ToString())).SampleText;
            }
            somethingChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the alignment of the pseudo-translated preview depends on the target script; the
        /// text itself comes from transformSampleText.
        /// </summary>
        private void cmbTargetScript_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTargetScript.SelectedIndex != -1)
            {
                if (ScriptHelper.GetNonLocalizedScriptName(cmbTargetScript.SelectedItem.ToString()) == PseudoMTConfiguration.Script.Arabic)
                {
                    txtConvertedText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                }
                else
                {
                    txtConvertedText.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
                }
            }
            somethingChanged(this, EventArgs.Empty);
        }        

        #endregion

        /// <summary>
        /// Also raised when initWordLengthChangers sets Value while loading, which marks the
        /// configuration dirty during a load.
        /// </summary>
        private void tbMoreThanCharsEpansionRatio_ValueChanged(object sender, EventArgs e)
        {
            somethingChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The tooltip text is updated only when the hovered item changes, so it is not reset on
        /// every move. Outside any item (IndexFromPoint returns -1) it is hidden.
        /// </summary>
        private void lbLang_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender is ListBox)
            {
                ListBox lb = (ListBox)sender;
                int hoveredIndex = lb.IndexFromPoint(e.Location);
                if (hoveredIndex >= 0 && hoveredIndex < lb.Items.Count)
                {
                    string itemText = lb.Items[hoveredIndex].ToString();
                    if (languagePairToolTip.GetToolTip(lb) != itemText)
                    {
                        languagePairToolTip.SetToolTip(lb, itemText);
                    }
                }
                else
                {
                      languagePairToolTip.Hide(lb);
                }
            }
        }

        /// <summary>
        /// A disabled button raises no mouse events of its own, so the hint for a read-only btnSave
        /// is driven from the form's MouseMove through GetChildAtPoint. The hint is hidden once the
        /// pointer is over no child control.
        /// </summary>
        private void PseudoMTOptionsForm_MouseMove(object sender, MouseEventArgs e)
        {
            Control c = sender as Control;
            if (c == null)
                return;

            Control child = c.GetChildAtPoint(e.Location);
            if (child != null)
            {
                if (child == btnSave && lbConf.SelectedIndex != -1 && (lbConf.SelectedItem as PseudoMTConfiguration).ReadOnly && toolTip.Tag == null && !isToolTipShown)
                {
                    string text = RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ReadOnlyConfiguration");
                    toolTip.Show(text, child, child.Width / 2, child.Height / 2);
                    toolTip.Tag = child;
                    isToolTipShown = true;

                }
            }
            else
            {
                Control tooltipControl = toolTip.Tag as Control;
                if (tooltipControl != null)
                {
                    toolTip.Hide(tooltipControl);
                    toolTip.Tag = null;
                    isToolTipShown = false;
                }
            }
        }
        
        private void cbAvoidAccentedCharacters_CheckedChanged(object sender, EventArgs e)
        {
            somethingChanged(this, EventArgs.Empty);
        }

        private void txtExpansionCharacters_TextChanged(object sender, EventArgs e)
        {
            somethingChanged(this, EventArgs.Empty);
        }

        private void rbSegments_CheckedChanged(object sender, EventArgs e)
        {
            somethingChanged(this, EventArgs.Empty);
        }

        #region "Export settings"

        /// <summary>
        /// Writes currentViewStateConfig, the last loaded or saved state, to XML. Control edits not
        /// yet saved are not included. New entries are refused until they are saved.
        /// </summary>
        private void btnExportSettings_Click(object sender, EventArgs e)
        {
            if (!Settings.ConfigManager.newConfigCreated)
            {

                SaveFileDialog dialog = new SaveFileDialog();
                // The localized description gets "|*.xml" inserted into its placeholder, forming a
                // description|pattern filter pair.
                dialog.Filter = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.XMLFile"), "|*.xml");
                dialog.FileName = txtConfigurationName.Text;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string fileName = dialog.FileName;
                    currentViewStateConfig.SaveConfiguration(fileName);
                }
            }
            else
            {
                MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ExportNewConfigErrorText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ExportNewConfigErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region "Save draft"

        /// <summary>
        /// Writes the current control values plus the working pairs to XML without validation, so
        /// incomplete settings can also be stored. Building the configuration goes through
        /// fillConfigurationsFromControls and so also applies its fallback-name update.
        /// </summary>
        private void btnSaveDraft_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.XMLFile"), "|*.xml");
            dialog.FileName = txtConfigurationName.Text;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                PseudoMTConfiguration config = this.fillConfigurationsFromControls();
                config.LanguageCodePairs = currentViewStateConfig.LanguageCodePairs;
                config.SaveConfiguration(fileName);
            }
        }

        #endregion

        #region "Import settings & load draft"

        private void btnImportSettings_Click(object sender, EventArgs e)
        {
            // Runs the import as a regular configuration; the message for the outcome is shown
            // before the flag is adjusted.
            ImportResult result = importSettingsFromFile(ImportType.ImportConfig);
            handleImportResult(result);

            // Error also clears the flag; a cancelled import leaves it as it is, and a loaded draft
            // stays unsaved.
            if (result != ImportResult.LoadedAsDraft && result != ImportResult.Cancelled)
                Settings.ConfigManager.unsavedChanges = false;
        }

        /// <summary>
        /// If edits are unsaved, Yes cancels and No discards them. Then a file is picked and loaded
        /// (any exception gives Error), and the name is made unique. Language pairs already used
        /// elsewhere are resolved through a dialog. The result is saved, listed and selected. Edits
        /// discarded at the start stay discarded even if the file dialog is then cancelled.
        /// </summary>
        private ImportResult importSettingsFromFile(ImportType importType)
        {
                    #region "Unsaved changes"

                    if (Settings.ConfigManager.unsavedChanges == true)
                    {
                        DialogResult exitResult = MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UnsavedChanges.ImportText"), RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.UnsavedChanges.Caption"), MessageBoxButtons.YesNo);
                        if (exitResult == DialogResult.Yes)
                        {
                            return ImportResult.Cancelled;
                        }
                        else if (Settings.ConfigManager.newConfigCreated)
                        {
                            Settings.ConfigManager.DeleteConfigurationByName(currentViewStateConfig.Name);
                            refreshConfigurationsList();

                            Settings.ConfigManager.newConfigCreated = false;
                            Settings.ConfigManager.unsavedChanges = false;
                        }
                        else
                        {
                            Settings.ConfigManager.unsavedChanges = false;
                        }
                    }

                    #endregion

                    #region "Import"

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.XMLFile"), "|*.xml");
            dialog.Multiselect = false;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                PseudoMTConfiguration newConfig;
                try
                {
                    newConfig = PseudoMTConfiguration.LoadConfiguration(dialog.FileName, Settings);
                }
                catch
                {
                    return ImportResult.Error;
                }

                // The format is reapplied until the name is free, so an existing X becomes
                // Format(X), then Format(Format(X)), and so on.
                while (Settings.ConfigManager.ExistsConfiguration(newConfig.Name))
                {
                    newConfig.Name = string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.ImportedConfig"), newConfig.Name);
                }

                List<LangCodePair> conflicts = Settings.ConfigManager.GetCodeConflicts(newConfig);
                if (conflicts.Count > 0)
                {

                    // Conflicting pairs are taken out before the resolver sees the configuration.
                    // Cancelling the resolver returns Cancelled and nothing is saved.
                    foreach (LangCodePair lcp in conflicts)
                    {
                        newConfig.LanguageCodePairs.Remove(lcp);
                    }

                    using (PseudoMTLanguageConflictResolverForm resolveConflict = new PseudoMTLanguageConflictResolverForm(Settings, newConfig, conflicts, true))
                    {
                        resolveConflict.ShowDialog();
                        if (resolveConflict.DialogResult == System.Windows.Forms.DialogResult.OK)
                        {
                            newConfig = resolveConflict.ModifiedConfig;
                            Settings.ConfigManager.SaveConfiguration(newConfig);
                        }
                        else 
                        {
                            return ImportResult.Cancelled;
                        }
                    }
                }
                else
                {
                    // Without conflicts, every pair is registered to the new name before the
                    // configuration is saved.
                    foreach (LangCodePair code in newConfig.LanguageCodePairs)
                    {
                        Settings.ConfigManager.AddLanguagePairToList(newConfig.Name, code);
                    }
                    Settings.ConfigManager.SaveConfiguration(newConfig);
                }
                refreshConfigurationsList();
                goToConfig(newConfig);
                // SettingsAreCorrect reads the controls, which goToConfig has just filled from the
                // imported entry. An invalid import, or any draft load, stays flagged as new and
                // unsaved, so leaving it triggers the discard prompt.
                if (importType == ImportType.ImportConfig && SettingsAreCorrect)
                {
                    Settings.ConfigManager.newConfigCreated = false;
                    Settings.ConfigManager.unsavedChanges = false;
                    return ImportResult.SavedAsConfig;
                }
                else
                {
                    Settings.ConfigManager.newConfigCreated = true;
                    Settings.ConfigManager.unsavedChanges = true;
                    return ImportResult.LoadedAsDraft;
                }
            }
            return ImportResult.Cancelled;
                    #endregion            
        }

        private void btnLoadDraft_Click(object sender, EventArgs e)
        {
            // A successful load always ends as LoadedAsDraft, so the flags set by
            // importSettingsFromFile are left as they are.
            ImportResult result = importSettingsFromFile(ImportType.LoadDraft);
            handleImportResult(result);
        }

        #endregion

        #region "Configuration <-> controls"

        /// <summary>
        /// Rebuilds the items from the manager's list between BeginUpdate and EndUpdate, so there
        /// is one repaint instead of one per item. Clearing the items drops the selection, so
        /// callers reselect afterwards by index or through goToConfig.
        /// </summary>
        private void refreshConfigurationsList()
        {
            lbConf.BeginUpdate();
            lbConf.Items.Clear();
            object[] configurations = Settings.ConfigManager.GetConfigurationsList().ToArray();
            lbConf.Items.AddRange(configurations);
            lbConf.EndUpdate();
        }

        private void initComboBoxSources()
        {
            sourceBinding.DataSource = Settings.ConfigManager.supportedScripts;
            targetBinding.DataSource = Settings.ConfigManager.supportedScripts;
            cmbSourceScript.DataSource = sourceBinding;
            cmbTargetScript.DataSource = targetBinding;
            Settings.ConfigManager.unsavedChanges = false;
        }

        /// <summary>
        /// Config slots 0–3 feed changers 1–4. Each changer receives its neighbours and the shared
        /// tooltip. Slot 4 is the band above the last changer and drives only the trackbar.
        /// trackBar_Scroll is called last to snap the value and refresh the percentage label.
        /// </summary>
        private void initWordLengthChangers(PseudoMTConfiguration config)
        {
            wordLengthChanger4.InitializeWLC(config.WordLengthChangerConfigs[3].IsEnabled, config.WordLengthChangerConfigs[3].UIExpansionRatio, config.WordLengthChangerConfigs[3].MinNrOfChars, config.WordLengthChangerConfigs[3].MaxNrOfChars, 4, 100, null, wordLengthChanger3, toolTip);
            wordLengthChanger3.InitializeWLC(config.WordLengthChangerConfigs[2].IsEnabled, config.WordLengthChangerConfigs[2].UIExpansionRatio, config.WordLengthChangerConfigs[2].MinNrOfChars, config.WordLengthChangerConfigs[2].MaxNrOfChars, 3, 99, wordLengthChanger4, wordLengthChanger2, toolTip);
            wordLengthChanger2.InitializeWLC(config.WordLengthChangerConfigs[1].IsEnabled, config.WordLengthChangerConfigs[1].UIExpansionRatio, config.WordLengthChangerConfigs[1].MinNrOfChars, config.WordLengthChangerConfigs[1].MaxNrOfChars, 2, 98, wordLengthChanger3, wordLengthChanger1, toolTip);
            wordLengthChanger1.InitializeWLC(config.WordLengthChangerConfigs[0].IsEnabled, config.WordLengthChangerConfigs[0].UIExpansionRatio, config.WordLengthChangerConfigs[0].MinNrOfChars, config.WordLengthChangerConfigs[0].MaxNrOfChars, 1, 97, wordLengthChanger2, null, toolTip);

            tbMoreThanCharsEpansionRatio.Value = config.WordLengthChangerConfigs[4].UIExpansionRatio;
            updateMoreThanTextBasedOnLengthChangerStates();
            trackBar_Scroll(tbMoreThanCharsEpansionRatio, null);
        }

        private void fillControlsFromConfigurations()
        {
            // lbLang is cleared first because setCommonConfigurationsToControls only appends
            // pairs. The preview runs last, so it sees every filled value.
            lbLang.Items.Clear();
            setCommonConfigurationsToControls(currentViewStateConfig);
            transformSampleText();
        }

        /// <summary>
        /// Assigning values raises the control events, so the fallback box is set inside
        /// checkedManually to avoid its prompts. The sample text is assigned after the script
        /// combos, so the saved sample replaces the script sample that
        /// cmbSourceScript_SelectedIndexChanged puts in. A script of None clears the combo
        /// selection.
        /// </summary>
        private void setCommonConfigurationsToControls(PseudoMTConfiguration config)
        {
            txtConfigurationName.Text = config.Name;
            txtDescription.Text = config.Description;

            checkedManually = true;
            if (Settings.GeneralSettings.FallbackConfigurationName.Equals(config.Name))
            {
                cbFallback.Checked = true;
            }
            else
            {
                cbFallback.Checked = false;
            }
            checkedManually = false;

            if (config.SourceScript != PseudoMTConfiguration.Script.None)
            {
                cmbSourceScript.SelectedItem = ScriptHelper.GetLocalizedScriptName(config.SourceScript);
            }
            else
            {
                cmbSourceScript.SelectedIndex = -1;
            }

            if (config.TargetScript != PseudoMTConfiguration.Script.None)
            {
                cmbTargetScript.SelectedItem = ScriptHelper.GetLocalizedScriptName(config.TargetScript);
            }
            else
            {
                cmbTargetScript.SelectedIndex = -1;
            }

            foreach (LangCodePair pair in config.LanguageCodePairs)
            {
                lbLang.Items.Add(pair.ToStringExtension());
            }

            cbSplitWords.Checked = config.SplitJoin.SplitWords;
            cbJoinWords.Checked = config.SplitJoin.JoinWords;
            cbSpellWordsBackwards.Checked = config.Reverse.SpellWordsBackwards;
            cbReverseWordOrder.Checked = config.Reverse.ReverseWordOrder;
            cbSubstituteCharacters.Checked = config.CustomReplace.SubstituteCharacters;
            txtSource.Text = config.CustomReplace.SourceChars;
            txtTarget.Text = config.CustomReplace.TargetChars;
            cbAvoidAccentedCharacters.Checked = config.CustomReplace.AvoidAccentedCharacters;

            // Exactly one radio button is set, so the pair always reflects ChangeSegmentLength.
            if (config.LengthChangerSetting.ChangeSegmentLength)
            {
                rbSegments.Checked = true;
            }
            else
            {
                rbWords.Checked = true;
            }
            txtExpansionCharacters.Text = config.LengthChangerSetting.ExpansionCharacters;

            cbAddToStartOfText.Checked = config.MarkPseudoTransSeg.AddToStartOfSegment;
            txtAddToStartOfText.Text = config.MarkPseudoTransSeg.TextToAddToStart;
            cbAddToEndOfText.Checked = config.MarkPseudoTransSeg.AddToEndOfSegment;
            txtAddToEndOfText.Text = config.MarkPseudoTransSeg.TextToAddToEnd;
            txtSampleText.Text = config.SampleText;

            initWordLengthChangers(config);
        }

        /// <summary>
        /// Character replacement maps by position, so both strings need the same length. "ab"/"xy"
        /// passes, "ab"/"x" fails, and two empty boxes pass because 0 equals 0.
        /// </summary>
        private bool SubstitutionOK
        {
            get
            {
                return txtSource.Text.Length == txtTarget.Text.Length;
            }
        }

        /// <summary>
        /// Used by Save, Save as and import. It requires equal-length substitution text, both
        /// scripts chosen and a name that is not blank.
        /// </summary>
        private bool SettingsAreCorrect
        {
            get
            {
                return SubstitutionOK && cmbSourceScript.SelectedIndex != -1 && cmbTargetScript.SelectedIndex != -1 && !string.IsNullOrWhiteSpace(txtConfigurationName.Text);
            }
        }

        /// <summary>
        /// Builds a new configuration from the controls without language pairs; callers copy those
        /// from currentViewStateConfig. It also updates the fallback name as a side effect: checked
        /// sets it to currentViewStateConfig.Name, and unchecked clears it when the typed name
        /// matches. transformSampleText calls this, so every preview refresh applies that update.
        /// </summary>
        private PseudoMTConfiguration fillConfigurationsFromControls()
        {
            PseudoMTConfiguration config = new PseudoMTConfiguration(Settings.GeneralSettings.FallbackConfigurationName);
            config.Name = txtConfigurationName.Text;

            if (cbFallback.Checked)
            {
                Settings.GeneralSettings.FallbackConfigurationName = currentViewStateConfig.Name;
            }
            else if (config.Name.Equals(Settings.GeneralSettings.FallbackConfigurationName))
            {
                Settings.GeneralSettings.FallbackConfigurationName = "";
            }

            config.Description = txtDescription.Text;

            // Scripts are taken only when both combos have a selection; otherwise the constructor
            // defaults stay.
            if (cmbSourceScript.SelectedIndex != -1 && cmbTargetScript.SelectedIndex != -1)
            {
                config.SourceScript = ScriptHelper.GetNonLocalizedScriptName(cmbSourceScript.SelectedItem.ToString());
                config.TargetScript = ScriptHelper.GetNonLocalizedScriptName(cmbTargetScript.SelectedItem.ToString());
            }

            config.SplitJoin.SplitWords = cbSplitWords.Checked;
            config.SplitJoin.JoinWords = cbJoinWords.Checked;
            config.Reverse.SpellWordsBackwards = cbSpellWordsBackwards.Checked;
            config.Reverse.ReverseWordOrder = cbReverseWordOrder.Checked;

            config.WordLengthChangerConfigs[0].IsEnabled = wordLengthChanger1.IsEnabled;
            config.WordLengthChangerConfigs[0].UIExpansionRatio = wordLengthChanger1.ExpansionRate;
            config.WordLengthChangerConfigs[0].MinNrOfChars = wordLengthChanger1.MinNrOfChar;
            config.WordLengthChangerConfigs[0].MaxNrOfChars = wordLengthChanger1.MaxNrOfChar;

            config.WordLengthChangerConfigs[1].IsEnabled = wordLengthChanger2.IsEnabled;
            config.WordLengthChangerConfigs[1].UIExpansionRatio = wordLengthChanger2.ExpansionRate;
            config.WordLengthChangerConfigs[1].MinNrOfChars = wordLengthChanger2.MinNrOfChar;
            config.WordLengthChangerConfigs[1].MaxNrOfChars = wordLengthChanger2.MaxNrOfChar;

            config.WordLengthChangerConfigs[2].IsEnabled = wordLengthChanger3.IsEnabled;
            config.WordLengthChangerConfigs[2].UIExpansionRatio = wordLengthChanger3.ExpansionRate;
            config.WordLengthChangerConfigs[2].MinNrOfChars = wordLengthChanger3.MinNrOfChar;
            config.WordLengthChangerConfigs[2].MaxNrOfChars = wordLengthChanger3.MaxNrOfChar;

            config.WordLengthChangerConfigs[3].IsEnabled = wordLengthChanger4.IsEnabled;
            config.WordLengthChangerConfigs[3].UIExpansionRatio = wordLengthChanger4.ExpansionRate;
            config.WordLengthChangerConfigs[3].MinNrOfChars = wordLengthChanger4.MinNrOfChar;
            config.WordLengthChangerConfigs[3].MaxNrOfChars = wordLengthChanger4.MaxNrOfChar;

            // Slot 4 starts one past the largest maximum among the enabled changers on the second
            // tab page. Example: enabled maximums 5, 10 and 20 give 21; with none enabled it is 1.
            int maxNrOfChars = 0;
            foreach (GroupBox groupBox in tcControls.TabPages[1].Controls.OfType<GroupBox>())
            {
                foreach (PseudoMTWordLengthChangerControl wordLengthChanger in groupBox.Controls.OfType<PseudoMTWordLengthChangerControl>())
                {
                    if (wordLengthChanger.IsEnabled && wordLengthChanger.MaxNrOfChar > maxNrOfChars)
                    {
                        maxNrOfChars = wordLengthChanger.MaxNrOfChar;
                    }
                }
            }
            config.WordLengthChangerConfigs[4].MinNrOfChars = maxNrOfChars + 1;
            config.WordLengthChangerConfigs[4].UIExpansionRatio = tbMoreThanCharsEpansionRatio.Value;

            config.CustomReplace.SubstituteCharacters = cbSubstituteCharacters.Checked;
            config.CustomReplace.SourceChars = txtSource.Text;
            config.CustomReplace.TargetChars = txtTarget.Text;
            config.CustomReplace.AvoidAccentedCharacters = cbAvoidAccentedCharacters.Checked;

            config.LengthChangerSetting.ChangeSegmentLength = rbSegments.Checked;
            config.LengthChangerSetting.ExpansionCharacters = txtExpansionCharacters.Text;

            config.MarkPseudoTransSeg.AddToStartOfSegment = cbAddToStartOfText.Checked;
            config.MarkPseudoTransSeg.TextToAddToStart = txtAddToStartOfText.Text;
            config.MarkPseudoTransSeg.AddToEndOfSegment = cbAddToEndOfText.Checked;
            config.MarkPseudoTransSeg.TextToAddToEnd = txtAddToEndOfText.Text;

            config.SampleText = txtSampleText.Text;
            return config;
        }

        /// <summary>
        /// An empty sample clears the preview. Otherwise the text is fed character by character
        /// into a SegmentBuilder and transformed with the configuration currently shown in the
        /// controls, including unsaved edits. The change-tracked stored text is displayed.
        /// </summary>
        private void transformSampleText()
        {
            if (string.IsNullOrEmpty(txtSampleText.Text))
            {
                txtConvertedText.Text = string.Empty;
                return;
            }

            PseudoMTConfiguration config = fillConfigurationsFromControls();
            SegmentBuilder builder = new SegmentBuilder();
            for (int i = 0; i < txtSampleText.Text.Length; i++)
            {
                builder.AppendChar(txtSampleText.Text[i]);
            }
            Segment segment = builder.ToSegment();
            segment = Settings.ConfigManager.TransformSegment(segment, config);
            txtConvertedText.Text = segment.ChangeTrackedText.StoredText;
        }

        #endregion

        #region "Designer"

        /// <summary>
        /// Standard designer disposal: the components container is disposed when present, then the
        /// base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and event wiring. Most editors report to somethingChanged, txtSource and
        /// txtTarget to substitutionChanged, and txtDescription shares the name handler. Initial
        /// values such as Checked and Value are assigned before the handlers are attached, so those
        /// defaults raise no events. rbWords has no handler because toggling it also changes
        /// rbSegments, whose handler covers both.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.gbConfiguration = new System.Windows.Forms.GroupBox();
            this.btnNewConfiguration = new System.Windows.Forms.Button();
            this.btnDeleteConfiguration = new System.Windows.Forms.Button();
            this.btnImportSettings = new System.Windows.Forms.Button();
            this.btnExportSettings = new System.Windows.Forms.Button();
            this.cbReverseWordOrder = new System.Windows.Forms.CheckBox();
            this.txtAddToEndOfText = new System.Windows.Forms.TextBox();
            this.txtAddToStartOfText = new System.Windows.Forms.TextBox();
            this.cbAddToEndOfText = new System.Windows.Forms.CheckBox();
            this.cbAddToStartOfText = new System.Windows.Forms.CheckBox();
            this.txtTarget = new System.Windows.Forms.TextBox();
            this.txtSource = new System.Windows.Forms.TextBox();
            this.cbSubstituteCharacters = new System.Windows.Forms.CheckBox();
            this.cbSpellWordsBackwards = new System.Windows.Forms.CheckBox();
            this.gbPreview = new System.Windows.Forms.GroupBox();
            this.txtConvertedText = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtSampleText = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.gbMarkingSegment = new System.Windows.Forms.GroupBox();
            this.gbCustomReplace = new System.Windows.Forms.GroupBox();
            this.cbAvoidAccentedCharacters = new System.Windows.Forms.CheckBox();
            this.lblTargetCharNr = new System.Windows.Forms.Label();
            this.lblSourceCharNr = new System.Windows.Forms.Label();
            this.lblWithThese = new System.Windows.Forms.Label();
            this.lblReplaceThese = new System.Windows.Forms.Label();
            this.gbReversing = new System.Windows.Forms.GroupBox();
            this.gbSplitJoin = new System.Windows.Forms.GroupBox();
            this.cbJoinWords = new System.Windows.Forms.CheckBox();
            this.cbSplitWords = new System.Windows.Forms.CheckBox();
            this.gbChangeLength = new System.Windows.Forms.GroupBox();
            this.lbMoreCharsActualValue = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.lblMin = new System.Windows.Forms.Label();
            this.tbMoreThanCharsEpansionRatio = new System.Windows.Forms.TrackBar();
            this.lblMore = new System.Windows.Forms.Label();
            this.btnSaveAs = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCopySettingsFrom = new System.Windows.Forms.Button();
            this.gbConfSettings = new System.Windows.Forms.GroupBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblSourceScript = new System.Windows.Forms.Label();
            this.lblTargetScript = new System.Windows.Forms.Label();
            this.cmbSourceScript = new System.Windows.Forms.ComboBox();
            this.cmbTargetScript = new System.Windows.Forms.ComboBox();
            this.txtConfigurationName = new System.Windows.Forms.TextBox();
            this.cbFallback = new System.Windows.Forms.CheckBox();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.btnAddLangPair = new System.Windows.Forms.Button();
            this.btnDeleteLangPair = new System.Windows.Forms.Button();
            this.tcControls = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.gbExpansionCharacters = new System.Windows.Forms.GroupBox();
            this.lblExpansionCharacters = new System.Windows.Forms.Label();
            this.txtExpansionCharacters = new System.Windows.Forms.TextBox();
            this.gbChangeLengthOf = new System.Windows.Forms.GroupBox();
            this.rbWords = new System.Windows.Forms.RadioButton();
            this.rbSegments = new System.Windows.Forms.RadioButton();
            this.btnSaveDraft = new System.Windows.Forms.Button();
            this.btnLoadDraft = new System.Windows.Forms.Button();
            this.lbConf = new NoFlickeringListBox();
            this.wordLengthChanger4 = new PseudoMTWordLengthChangerControl();
            this.wordLengthChanger3 = new PseudoMTWordLengthChangerControl();
            this.wordLengthChanger2 = new PseudoMTWordLengthChangerControl();
            this.wordLengthChanger1 = new PseudoMTWordLengthChangerControl();
            this.lbLang = new NoFlickeringListBox();
            this.gbConfiguration.SuspendLayout();
            this.gbPreview.SuspendLayout();
            this.gbMarkingSegment.SuspendLayout();
            this.gbCustomReplace.SuspendLayout();
            this.gbReversing.SuspendLayout();
            this.gbSplitJoin.SuspendLayout();
            this.gbChangeLength.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbMoreThanCharsEpansionRatio)).BeginInit();
            this.gbConfSettings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.tcControls.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.gbExpansionCharacters.SuspendLayout();
            this.gbChangeLengthOf.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(409, 668);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(125, 26);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(409, 637);
            this.btnSave.Margin = new System.Windows.Forms.Padding(2);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(125, 26);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "&Save";
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // gbConfiguration
            // 
            this.gbConfiguration.Controls.Add(this.btnNewConfiguration);
            this.gbConfiguration.Controls.Add(this.lbConf);
            this.gbConfiguration.Controls.Add(this.btnDeleteConfiguration);
            this.gbConfiguration.Controls.Add(this.btnImportSettings);
            this.gbConfiguration.Controls.Add(this.btnExportSettings);
            this.gbConfiguration.Location = new System.Drawing.Point(6, 8);
            this.gbConfiguration.Margin = new System.Windows.Forms.Padding(2);
            this.gbConfiguration.Name = "gbConfiguration";
            this.gbConfiguration.Padding = new System.Windows.Forms.Padding(2);
            this.gbConfiguration.Size = new System.Drawing.Size(660, 136);
            this.gbConfiguration.TabIndex = 0;
            this.gbConfiguration.TabStop = false;
            this.gbConfiguration.Text = "Configurations";
            // 
            // btnNewConfiguration
            // 
            this.btnNewConfiguration.Location = new System.Drawing.Point(530, 17);
            this.btnNewConfiguration.Margin = new System.Windows.Forms.Padding(3, 2, 2, 2);
            this.btnNewConfiguration.Name = "btnNewConfiguration";
            this.btnNewConfiguration.Size = new System.Drawing.Size(125, 24);
            this.btnNewConfiguration.TabIndex = 1;
            this.btnNewConfiguration.Text = "&New";
            this.btnNewConfiguration.UseVisualStyleBackColor = true;
            this.btnNewConfiguration.Click += new System.EventHandler(this.btnNewConfiguration_Click);
            // 
            // btnDeleteConfiguration
            // 
            this.btnDeleteConfiguration.Location = new System.Drawing.Point(530, 100);
            this.btnDeleteConfiguration.Margin = new System.Windows.Forms.Padding(3, 2, 2, 2);
            this.btnDeleteConfiguration.Name = "btnDeleteConfiguration";
            this.btnDeleteConfiguration.Size = new System.Drawing.Size(125, 24);
            this.btnDeleteConfiguration.TabIndex = 4;
            this.btnDeleteConfiguration.Text = "&Delete";
            this.btnDeleteConfiguration.UseVisualStyleBackColor = true;
            this.btnDeleteConfiguration.Click += new System.EventHandler(this.btnDeleteConfiguration_Click);
            // 
            // btnImportSettings
            // 
            this.btnImportSettings.Location = new System.Drawing.Point(530, 45);
            this.btnImportSettings.Margin = new System.Windows.Forms.Padding(2);
            this.btnImportSettings.Name = "btnImportSettings";
            this.btnImportSettings.Size = new System.Drawing.Size(125, 24);
            this.btnImportSettings.TabIndex = 2;
            this.btnImportSettings.Text = "&Import...";
            this.btnImportSettings.UseVisualStyleBackColor = true;
            this.btnImportSettings.Click += new System.EventHandler(this.btnImportSettings_Click);
            // 
            // btnExportSettings
            // 
            this.btnExportSettings.Location = new System.Drawing.Point(530, 72);
            this.btnExportSettings.Margin = new System.Windows.Forms.Padding(2);
            this.btnExportSettings.Name = "btnExportSettings";
            this.btnExportSettings.Size = new System.Drawing.Size(125, 24);
            this.btnExportSettings.TabIndex = 3;
            this.btnExportSettings.Text = "&Export...";
            this.btnExportSettings.UseVisualStyleBackColor = true;
            this.btnExportSettings.Click += new System.EventHandler(this.btnExportSettings_Click);
            // 
            // cbReverseWordOrder
            // 
            this.cbReverseWordOrder.Checked = true;
            this.cbReverseWordOrder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbReverseWordOrder.Location = new System.Drawing.Point(191, 16);
            this.cbReverseWordOrder.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.cbReverseWordOrder.Name = "cbReverseWordOrder";
            this.cbReverseWordOrder.Size = new System.Drawing.Size(179, 20);
            this.cbReverseWordOrder.TabIndex = 1;
            this.cbReverseWordOrder.Text = "Reverse word &order";
            this.cbReverseWordOrder.UseVisualStyleBackColor = true;
            this.cbReverseWordOrder.CheckedChanged += new System.EventHandler(this.somethingChanged);
            // 
            // txtAddToEndOfText
            // 
            this.txtAddToEndOfText.Location = new System.Drawing.Point(190, 47);
            this.txtAddToEndOfText.Name = "txtAddToEndOfText";
            this.txtAddToEndOfText.Size = new System.Drawing.Size(179, 20);
            this.txtAddToEndOfText.TabIndex = 3;
            this.txtAddToEndOfText.TextChanged += new System.EventHandler(this.somethingChanged);
            // 
            // txtAddToStartOfText
            // 
            this.txtAddToStartOfText.Location = new System.Drawing.Point(190, 22);
            this.txtAddToStartOfText.Name = "txtAddToStartOfText";
            this.txtAddToStartOfText.Size = new System.Drawing.Size(179, 20);
            this.txtAddToStartOfText.TabIndex = 2;
            this.txtAddToStartOfText.TextChanged += new System.EventHandler(this.somethingChanged);
            // 
            // cbAddToEndOfText
            // 
            this.cbAddToEndOfText.Checked = true;
            this.cbAddToEndOfText.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAddToEndOfText.Location = new System.Drawing.Point(5, 47);
            this.cbAddToEndOfText.Name = "cbAddToEndOfText";
            this.cbAddToEndOfText.Size = new System.Drawing.Size(173, 20);
            this.cbAddToEndOfText.TabIndex = 1;
            this.cbAddToEndOfText.Text = "Add to e&nd of text";
            this.cbAddToEndOfText.UseVisualStyleBackColor = true;
            this.cbAddToEndOfText.CheckedChanged += new System.EventHandler(this.somethingChanged);
            // 
            // cbAddToStartOfText
            // 
            this.cbAddToStartOfText.Checked = true;
            this.cbAddToStartOfText.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAddToStartOfText.Location = new System.Drawing.Point(5, 22);
            this.cbAddToStartOfText.Name = "cbAddToStartOfText";
            this.cbAddToStartOfText.Size = new System.Drawing.Size(173, 20);
            this.cbAddToStartOfText.TabIndex = 0;
            this.cbAddToStartOfText.Text = "Add to s&tart of text";
            this.cbAddToStartOfText.UseVisualStyleBackColor = true;
            this.cbAddToStartOfText.CheckedChanged += new System.EventHandler(this.somethingChanged);
            // 
            // txtTarget
            // 
            this.txtTarget.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtTarget.Location = new System.Drawing.Point(116, 90);
            this.txtTarget.Name = "txtTarget";
            this.txtTarget.Size = new System.Drawing.Size(141, 19);
            this.txtTarget.TabIndex = 2;
            this.txtTarget.TextChanged += new System.EventHandler(this.substitutionChanged);
            // 
            // txtSource
            // 
            this.txtSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSource.Location = new System.Drawing.Point(116, 49);
            this.txtSource.Name = "txtSource";
            this.txtSource.Size = new System.Drawing.Size(141, 19);
            this.txtSource.TabIndex = 1;
            this.txtSource.TextChanged += new System.EventHandler(this.substitutionChanged);
            this.txtSource.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSource_KeyPress);
            // 
            // cbSubstituteCharacters
            // 
            this.cbSubstituteCharacters.Checked = true;
            this.cbSubstituteCharacters.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSubstituteCharacters.Location = new System.Drawing.Point(8, 12);
            this.cbSubstituteCharacters.Name = "cbSubstituteCharacters";
            this.cbSubstituteCharacters.Size = new System.Drawing.Size(248, 36);
            this.cbSubstituteCharacters.TabIndex = 0;
            this.cbSubstituteCharacters.Text = "&Replace the following source characters with those below them:";
            this.cbSubstituteCharacters.UseVisualStyleBackColor = true;
            this.cbSubstituteCharacters.CheckedChanged += new System.EventHandler(this.somethingChanged);
            // 
            // cbSpellWordsBackwards
            // 
            this.cbSpellWordsBackwards.Checked = true;
            this.cbSpellWordsBackwards.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSpellWordsBackwards.Location = new System.Drawing.Point(6, 16);
            this.cbSpellWordsBackwards.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.cbSpellWordsBackwards.Name = "cbSpellWordsBackwards";
            this.cbSpellWordsBackwards.Size = new System.Drawing.Size(173, 20);
            this.cbSpellWordsBackwards.TabIndex = 0;
            this.cbSpellWordsBackwards.Text = "Spell words &backwards";
            this.cbSpellWordsBackwards.UseVisualStyleBackColor = true;
            this.cbSpellWordsBackwards.CheckedChanged += new System.EventHandler(this.somethingChanged);
            // 
            // gbPreview
            // 
            this.gbPreview.Controls.Add(this.txtConvertedText);
            this.gbPreview.Controls.Add(this.label5);
            this.gbPreview.Controls.Add(this.txtSampleText);
            this.gbPreview.Controls.Add(this.label4);
            this.gbPreview.Location = new System.Drawing.Point(6, 511);
            this.gbPreview.Name = "gbPreview";
            this.gbPreview.Size = new System.Drawing.Size(660, 121);
            this.gbPreview.TabIndex = 3;
            this.gbPreview.TabStop = false;
            this.gbPreview.Text = "Preview";
            // 
            // txtConvertedText
            // 
            this.txtConvertedText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtConvertedText.Location = new System.Drawing.Point(314, 37);
            this.txtConvertedText.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.txtConvertedText.Multiline = true;
            this.txtConvertedText.Name = "txtConvertedText";
            this.txtConvertedText.ReadOnly = true;
            this.txtConvertedText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtConvertedText.Size = new System.Drawing.Size(340, 74);
            this.txtConvertedText.TabIndex = 0;
            this.txtConvertedText.TabStop = false;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.Location = new System.Drawing.Point(313, 12);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(332, 20);
            this.label5.TabIndex = 0;
            this.label5.Text = "Pseudo-translated text";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSampleText
            // 
            this.txtSampleText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtSampleText.Location = new System.Drawing.Point(6, 37);
            this.txtSampleText.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.txtSampleText.Multiline = true;
            this.txtSampleText.Name = "txtSampleText";
            this.txtSampleText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSampleText.Size = new System.Drawing.Size(302, 74);
            this.txtSampleText.TabIndex = 0;
            this.txtSampleText.TextChanged += new System.EventHandler(this.somethingChanged);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.Location = new System.Drawing.Point(6, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(294, 20);
            this.label4.TabIndex = 0;
            this.label4.Text = "Sa&mple text";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gbMarkingSegment
            // 
            this.gbMarkingSegment.Controls.Add(this.cbAddToStartOfText);
            this.gbMarkingSegment.Controls.Add(this.txtAddToEndOfText);
            this.gbMarkingSegment.Controls.Add(this.txtAddToStartOfText);
            this.gbMarkingSegment.Controls.Add(this.cbAddToEndOfText);
            this.gbMarkingSegment.Location = new System.Drawing.Point(5, 85);
            this.gbMarkingSegment.Margin = new System.Windows.Forms.Padding(2);
            this.gbMarkingSegment.Name = "gbMarkingSegment";
            this.gbMarkingSegment.Padding = new System.Windows.Forms.Padding(2);
            this.gbMarkingSegment.Size = new System.Drawing.Size(375, 73);
            this.gbMarkingSegment.TabIndex = 2;
            this.gbMarkingSegment.TabStop = false;
            this.gbMarkingSegment.Text = "Marking pseudo-translated segments";
            // 
            // gbCustomReplace
            // 
            this.gbCustomReplace.Controls.Add(this.cbAvoidAccentedCharacters);
            this.gbCustomReplace.Controls.Add(this.lblTargetCharNr);
            this.gbCustomReplace.Controls.Add(this.lblSourceCharNr);
            this.gbCustomReplace.Controls.Add(this.lblWithThese);
            this.gbCustomReplace.Controls.Add(this.lblReplaceThese);
            this.gbCustomReplace.Controls.Add(this.cbSubstituteCharacters);
            this.gbCustomReplace.Controls.Add(this.txtTarget);
            this.gbCustomReplace.Controls.Add(this.txtSource);
            this.gbCustomReplace.Location = new System.Drawing.Point(383, 3);
            this.gbCustomReplace.Margin = new System.Windows.Forms.Padding(2);
            this.gbCustomReplace.Name = "gbCustomReplace";
            this.gbCustomReplace.Padding = new System.Windows.Forms.Padding(2);
            this.gbCustomReplace.Size = new System.Drawing.Size(263, 155);
            this.gbCustomReplace.TabIndex = 3;
            this.gbCustomReplace.TabStop = false;
            this.gbCustomReplace.Text = "Custom replacement rules";
            // 
            // cbAvoidAccentedCharacters
            // 
            this.cbAvoidAccentedCharacters.AutoSize = true;
            this.cbAvoidAccentedCharacters.Location = new System.Drawing.Point(8, 131);
            this.cbAvoidAccentedCharacters.Margin = new System.Windows.Forms.Padding(2);
            this.cbAvoidAccentedCharacters.Name = "cbAvoidAccentedCharacters";
            this.cbAvoidAccentedCharacters.Size = new System.Drawing.Size(195, 17);
            this.cbAvoidAccentedCharacters.TabIndex = 3;
            this.cbAvoidAccentedCharacters.Text = "Avoid accented characters in target";
            this.cbAvoidAccentedCharacters.UseVisualStyleBackColor = true;
            this.cbAvoidAccentedCharacters.CheckedChanged += new System.EventHandler(this.cbAvoidAccentedCharacters_CheckedChanged);
            // 
            // lblTargetCharNr
            // 
            this.lblTargetCharNr.Location = new System.Drawing.Point(116, 112);
            this.lblTargetCharNr.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTargetCharNr.Name = "lblTargetCharNr";
            this.lblTargetCharNr.Size = new System.Drawing.Size(126, 16);
            this.lblTargetCharNr.TabIndex = 0;
            this.lblTargetCharNr.Text = "Characters: 0";
            // 
            // lblSourceCharNr
            // 
            this.lblSourceCharNr.Location = new System.Drawing.Point(116, 71);
            this.lblSourceCharNr.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSourceCharNr.Name = "lblSourceCharNr";
            this.lblSourceCharNr.Size = new System.Drawing.Size(126, 16);
            this.lblSourceCharNr.TabIndex = 0;
            this.lblSourceCharNr.Text = "Characters: 0";
            // 
            // lblWithThese
            // 
            this.lblWithThese.Location = new System.Drawing.Point(24, 92);
            this.lblWithThese.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblWithThese.Name = "lblWithThese";
            this.lblWithThese.Size = new System.Drawing.Size(80, 19);
            this.lblWithThese.TabIndex = 0;
            this.lblWithThese.Text = "With these";
            // 
            // lblReplaceThese
            // 
            this.lblReplaceThese.Location = new System.Drawing.Point(24, 50);
            this.lblReplaceThese.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblReplaceThese.Name = "lblReplaceThese";
            this.lblReplaceThese.Size = new System.Drawing.Size(80, 19);
            this.lblReplaceThese.TabIndex = 0;
            this.lblReplaceThese.Text = "Replace these";
            // 
            // gbReversing
            // 
            this.gbReversing.Controls.Add(this.cbReverseWordOrder);
            this.gbReversing.Controls.Add(this.cbSpellWordsBackwards);
            this.gbReversing.Location = new System.Drawing.Point(4, 44);
            this.gbReversing.Margin = new System.Windows.Forms.Padding(2);
            this.gbReversing.Name = "gbReversing";
            this.gbReversing.Padding = new System.Windows.Forms.Padding(2);
            this.gbReversing.Size = new System.Drawing.Size(375, 39);
            this.gbReversing.TabIndex = 1;
            this.gbReversing.TabStop = false;
            this.gbReversing.Text = "Reversing";
            // 
            // gbSplitJoin
            // 
            this.gbSplitJoin.Controls.Add(this.cbJoinWords);
            this.gbSplitJoin.Controls.Add(this.cbSplitWords);
            this.gbSplitJoin.Location = new System.Drawing.Point(4, 3);
            this.gbSplitJoin.Margin = new System.Windows.Forms.Padding(2);
            this.gbSplitJoin.Name = "gbSplitJoin";
            this.gbSplitJoin.Padding = new System.Windows.Forms.Padding(2);
            this.gbSplitJoin.Size = new System.Drawing.Size(375, 39);
            this.gbSplitJoin.TabIndex = 0;
            this.gbSplitJoin.TabStop = false;
            this.gbSplitJoin.Text = "Split and join";
            // 
            // cbJoinWords
            // 
            this.cbJoinWords.Checked = true;
            this.cbJoinWords.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbJoinWords.Location = new System.Drawing.Point(191, 16);
            this.cbJoinWords.Margin = new System.Windows.Forms.Padding(2, 8, 2, 2);
            this.cbJoinWords.Name = "cbJoinWords";
            this.cbJoinWords.Size = new System.Drawing.Size(173, 20);
            this.cbJoinWords.TabIndex = 1;
            this.cbJoinWords.Text = "&Join some words";
            this.cbJoinWords.UseVisualStyleBackColor = true;
            this.cbJoinWords.CheckedChanged += new System.EventHandler(this.somethingChanged);
            // 
            // cbSplitWords
            // 
            this.cbSplitWords.Checked = true;
            this.cbSplitWords.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSplitWords.Location = new System.Drawing.Point(6, 16);
            this.cbSplitWords.Margin = new System.Windows.Forms.Padding(2, 8, 2, 2);
            this.cbSplitWords.Name = "cbSplitWords";
            this.cbSplitWords.Size = new System.Drawing.Size(173, 20);
            this.cbSplitWords.TabIndex = 0;
            this.cbSplitWords.Text = "Split some &words";
            this.cbSplitWords.UseVisualStyleBackColor = true;
            this.cbSplitWords.CheckedChanged += new System.EventHandler(this.somethingChanged);
            // 
            // gbChangeLength
            // 
            this.gbChangeLength.Controls.Add(this.lbMoreCharsActualValue);
            this.gbChangeLength.Controls.Add(this.wordLengthChanger4);
            this.gbChangeLength.Controls.Add(this.lblMax);
            this.gbChangeLength.Controls.Add(this.lblMin);
            this.gbChangeLength.Controls.Add(this.tbMoreThanCharsEpansionRatio);
            this.gbChangeLength.Controls.Add(this.wordLengthChanger3);
            this.gbChangeLength.Controls.Add(this.wordLengthChanger2);
            this.gbChangeLength.Controls.Add(this.wordLengthChanger1);
            this.gbChangeLength.Controls.Add(this.lblMore);
            this.gbChangeLength.Location = new System.Drawing.Point(140, 5);
            this.gbChangeLength.Margin = new System.Windows.Forms.Padding(2);
            this.gbChangeLength.Name = "gbChangeLength";
            this.gbChangeLength.Padding = new System.Windows.Forms.Padding(2);
            this.gbChangeLength.Size = new System.Drawing.Size(511, 149);
            this.gbChangeLength.TabIndex = 0;
            this.gbChangeLength.TabStop = false;
            this.gbChangeLength.Text = "Expansion/shrink rates";
            // 
            // lbMoreCharsActualValue
            // 
            this.lbMoreCharsActualValue.Location = new System.Drawing.Point(213, 128);
            this.lbMoreCharsActualValue.Name = "lbMoreCharsActualValue";
            this.lbMoreCharsActualValue.Size = new System.Drawing.Size(44, 18);
            this.lbMoreCharsActualValue.TabIndex = 28;
            this.lbMoreCharsActualValue.Text = "0%";
            // 
            // lblMax
            // 
            this.lblMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblMax.Location = new System.Drawing.Point(471, 128);
            this.lblMax.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(36, 15);
            this.lblMax.TabIndex = 0;
            this.lblMax.Text = "1200%";
            // 
            // lblMin
            // 
            this.lblMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblMin.Location = new System.Drawing.Point(263, 129);
            this.lblMin.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(28, 18);
            this.lblMin.TabIndex = 0;
            this.lblMin.Text = "20%";
            // 
            // tbMoreThanCharsEpansionRatio
            // 
            this.tbMoreThanCharsEpansionRatio.AutoSize = false;
            this.tbMoreThanCharsEpansionRatio.LargeChange = 10;
            this.tbMoreThanCharsEpansionRatio.Location = new System.Drawing.Point(295, 124);
            this.tbMoreThanCharsEpansionRatio.Margin = new System.Windows.Forms.Padding(2, 8, 2, 2);
            this.tbMoreThanCharsEpansionRatio.Maximum = 100;
            this.tbMoreThanCharsEpansionRatio.Name = "tbMoreThanCharsEpansionRatio";
            this.tbMoreThanCharsEpansionRatio.Size = new System.Drawing.Size(169, 21);
            this.tbMoreThanCharsEpansionRatio.TabIndex = 4;
            this.tbMoreThanCharsEpansionRatio.TickFrequency = 10;
            this.tbMoreThanCharsEpansionRatio.Value = 50;
            this.tbMoreThanCharsEpansionRatio.Scroll += new System.EventHandler(this.trackBar_Scroll);
            this.tbMoreThanCharsEpansionRatio.ValueChanged += new System.EventHandler(this.tbMoreThanCharsEpansionRatio_ValueChanged);
            this.tbMoreThanCharsEpansionRatio.MouseEnter += new System.EventHandler(this.trackBar_MouseEnter);
            this.tbMoreThanCharsEpansionRatio.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
            // 
            // lblMore
            // 
            this.lblMore.Location = new System.Drawing.Point(4, 129);
            this.lblMore.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMore.Name = "lblMore";
            this.lblMore.Size = new System.Drawing.Size(178, 18);
            this.lblMore.TabIndex = 0;
            this.lblMore.Text = "More than 31 characters:";
            this.lblMore.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Location = new System.Drawing.Point(538, 637);
            this.btnSaveAs.Margin = new System.Windows.Forms.Padding(2);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(125, 26);
            this.btnSaveAs.TabIndex = 9;
            this.btnSaveAs.Text = "Sa&ve as...";
            this.btnSaveAs.UseVisualStyleBackColor = true;
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(538, 668);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(125, 26);
            this.btnHelp.TabIndex = 10;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCopySettingsFrom
            // 
            this.btnCopySettingsFrom.Location = new System.Drawing.Point(8, 637);
            this.btnCopySettingsFrom.Margin = new System.Windows.Forms.Padding(2);
            this.btnCopySettingsFrom.Name = "btnCopySettingsFrom";
            this.btnCopySettingsFrom.Size = new System.Drawing.Size(125, 26);
            this.btnCopySettingsFrom.TabIndex = 4;
            this.btnCopySettingsFrom.Text = "&Copy settings from...";
            this.btnCopySettingsFrom.UseVisualStyleBackColor = true;
            this.btnCopySettingsFrom.Click += new System.EventHandler(this.btnCopySettingsFrom_Click);
            // 
            // gbConfSettings
            // 
            this.gbConfSettings.Controls.Add(this.lblDescription);
            this.gbConfSettings.Controls.Add(this.lblName);
            this.gbConfSettings.Controls.Add(this.txtDescription);
            this.gbConfSettings.Controls.Add(this.groupBox1);
            this.gbConfSettings.Controls.Add(this.txtConfigurationName);
            this.gbConfSettings.Controls.Add(this.cbFallback);
            this.gbConfSettings.Controls.Add(this.groupBox9);
            this.gbConfSettings.Location = new System.Drawing.Point(6, 148);
            this.gbConfSettings.Margin = new System.Windows.Forms.Padding(2);
            this.gbConfSettings.Name = "gbConfSettings";
            this.gbConfSettings.Padding = new System.Windows.Forms.Padding(2);
            this.gbConfSettings.Size = new System.Drawing.Size(660, 173);
            this.gbConfSettings.TabIndex = 1;
            this.gbConfSettings.TabStop = false;
            this.gbConfSettings.Text = "Configuration settings";
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(280, 19);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(254, 12);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Description";
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(6, 19);
            this.lblName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(254, 12);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name";
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(283, 38);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(2);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(368, 50);
            this.txtDescription.TabIndex = 2;
            this.txtDescription.TextChanged += new System.EventHandler(this.txtConfigurationName_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblSourceScript);
            this.groupBox1.Controls.Add(this.lblTargetScript);
            this.groupBox1.Controls.Add(this.cmbSourceScript);
            this.groupBox1.Controls.Add(this.cmbTargetScript);
            this.groupBox1.Location = new System.Drawing.Point(4, 91);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(272, 76);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Transformation";
            // 
            // lblSourceScript
            // 
            this.lblSourceScript.Location = new System.Drawing.Point(15, 21);
            this.lblSourceScript.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSourceScript.Name = "lblSourceScript";
            this.lblSourceScript.Size = new System.Drawing.Size(107, 16);
            this.lblSourceScript.TabIndex = 0;
            this.lblSourceScript.Text = "Source script:";
            // 
            // lblTargetScript
            // 
            this.lblTargetScript.Location = new System.Drawing.Point(15, 51);
            this.lblTargetScript.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTargetScript.Name = "lblTargetScript";
            this.lblTargetScript.Size = new System.Drawing.Size(105, 16);
            this.lblTargetScript.TabIndex = 0;
            this.lblTargetScript.Text = "Target script:";
            // 
            // cmbSourceScript
            // 
            this.cmbSourceScript.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbSourceScript.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbSourceScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSourceScript.FormattingEnabled = true;
            this.cmbSourceScript.Location = new System.Drawing.Point(130, 20);
            this.cmbSourceScript.Margin = new System.Windows.Forms.Padding(2, 16, 2, 2);
            this.cmbSourceScript.Name = "cmbSourceScript";
            this.cmbSourceScript.Size = new System.Drawing.Size(136, 21);
            this.cmbSourceScript.Sorted = true;
            this.cmbSourceScript.TabIndex = 0;
            this.cmbSourceScript.SelectedIndexChanged += new System.EventHandler(this.cmbSourceScript_SelectedIndexChanged);
            // 
            // cmbTargetScript
            // 
            this.cmbTargetScript.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbTargetScript.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbTargetScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTargetScript.FormattingEnabled = true;
            this.cmbTargetScript.Location = new System.Drawing.Point(130, 49);
            this.cmbTargetScript.Margin = new System.Windows.Forms.Padding(2, 10, 2, 2);
            this.cmbTargetScript.Name = "cmbTargetScript";
            this.cmbTargetScript.Size = new System.Drawing.Size(136, 21);
            this.cmbTargetScript.Sorted = true;
            this.cmbTargetScript.TabIndex = 1;
            this.cmbTargetScript.SelectedIndexChanged += new System.EventHandler(this.cmbTargetScript_SelectedIndexChanged);
            // 
            // txtConfigurationName
            // 
            this.txtConfigurationName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtConfigurationName.Location = new System.Drawing.Point(8, 38);
            this.txtConfigurationName.Margin = new System.Windows.Forms.Padding(2);
            this.txtConfigurationName.Name = "txtConfigurationName";
            this.txtConfigurationName.Size = new System.Drawing.Size(262, 21);
            this.txtConfigurationName.TabIndex = 0;
            this.txtConfigurationName.TextChanged += new System.EventHandler(this.txtConfigurationName_TextChanged);
            // 
            // cbFallback
            // 
            this.cbFallback.Location = new System.Drawing.Point(8, 68);
            this.cbFallback.Margin = new System.Windows.Forms.Padding(2, 10, 2, 2);
            this.cbFallback.Name = "cbFallback";
            this.cbFallback.Size = new System.Drawing.Size(254, 22);
            this.cbFallback.TabIndex = 1;
            this.cbFallback.Text = "Use this as the fallback";
            this.cbFallback.UseVisualStyleBackColor = true;
            this.cbFallback.CheckedChanged += new System.EventHandler(this.cbFallback_CheckedChanged);
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.lbLang);
            this.groupBox9.Controls.Add(this.btnAddLangPair);
            this.groupBox9.Controls.Add(this.btnDeleteLangPair);
            this.groupBox9.Location = new System.Drawing.Point(279, 91);
            this.groupBox9.Margin = new System.Windows.Forms.Padding(2, 2, 5, 5);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox9.Size = new System.Drawing.Size(377, 76);
            this.groupBox9.TabIndex = 4;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Assigned language pairs";
            // 
            // btnAddLangPair
            // 
            this.btnAddLangPair.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddLangPair.Location = new System.Drawing.Point(246, 16);
            this.btnAddLangPair.Margin = new System.Windows.Forms.Padding(3, 2, 2, 2);
            this.btnAddLangPair.Name = "btnAddLangPair";
            this.btnAddLangPair.Size = new System.Drawing.Size(125, 26);
            this.btnAddLangPair.TabIndex = 1;
            this.btnAddLangPair.Text = "&Add";
            this.btnAddLangPair.UseVisualStyleBackColor = true;
            this.btnAddLangPair.Click += new System.EventHandler(this.btnAddLangPair_Click);
            // 
            // btnDeleteLangPair
            // 
            this.btnDeleteLangPair.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteLangPair.Location = new System.Drawing.Point(246, 45);
            this.btnDeleteLangPair.Margin = new System.Windows.Forms.Padding(3, 2, 2, 2);
            this.btnDeleteLangPair.Name = "btnDeleteLangPair";
            this.btnDeleteLangPair.Size = new System.Drawing.Size(125, 26);
            this.btnDeleteLangPair.TabIndex = 2;
            this.btnDeleteLangPair.Text = "De&lete";
            this.btnDeleteLangPair.UseVisualStyleBackColor = true;
            this.btnDeleteLangPair.Click += new System.EventHandler(this.btnDeleteLangPair_Click);
            // 
            // tcControls
            // 
            this.tcControls.Controls.Add(this.tabPage1);
            this.tcControls.Controls.Add(this.tabPage2);
            this.tcControls.Location = new System.Drawing.Point(6, 324);
            this.tcControls.Margin = new System.Windows.Forms.Padding(2);
            this.tcControls.Name = "tcControls";
            this.tcControls.SelectedIndex = 0;
            this.tcControls.Size = new System.Drawing.Size(660, 184);
            this.tcControls.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.gbSplitJoin);
            this.tabPage1.Controls.Add(this.gbReversing);
            this.tabPage1.Controls.Add(this.gbCustomReplace);
            this.tabPage1.Controls.Add(this.gbMarkingSegment);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Margin = new System.Windows.Forms.Padding(2);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(2);
            this.tabPage1.Size = new System.Drawing.Size(652, 158);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Replacement rules";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.gbExpansionCharacters);
            this.tabPage2.Controls.Add(this.gbChangeLengthOf);
            this.tabPage2.Controls.Add(this.gbChangeLength);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Margin = new System.Windows.Forms.Padding(2);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(2);
            this.tabPage2.Size = new System.Drawing.Size(652, 158);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Expand/shrink";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // gbExpansionCharacters
            // 
            this.gbExpansionCharacters.Controls.Add(this.lblExpansionCharacters);
            this.gbExpansionCharacters.Controls.Add(this.txtExpansionCharacters);
            this.gbExpansionCharacters.Location = new System.Drawing.Point(4, 72);
            this.gbExpansionCharacters.Margin = new System.Windows.Forms.Padding(2);
            this.gbExpansionCharacters.Name = "gbExpansionCharacters";
            this.gbExpansionCharacters.Padding = new System.Windows.Forms.Padding(2);
            this.gbExpansionCharacters.Size = new System.Drawing.Size(130, 81);
            this.gbExpansionCharacters.TabIndex = 2;
            this.gbExpansionCharacters.TabStop = false;
            this.gbExpansionCharacters.Text = "Expansion characters";
            // 
            // lblExpansionCharacters
            // 
            this.lblExpansionCharacters.Location = new System.Drawing.Point(4, 37);
            this.lblExpansionCharacters.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblExpansionCharacters.Name = "lblExpansionCharacters";
            this.lblExpansionCharacters.Size = new System.Drawing.Size(116, 49);
            this.lblExpansionCharacters.TabIndex = 1;
            this.lblExpansionCharacters.Text = "These characters will be added at the end in case of expansion";
            // 
            // txtExpansionCharacters
            // 
            this.txtExpansionCharacters.Location = new System.Drawing.Point(4, 17);
            this.txtExpansionCharacters.Margin = new System.Windows.Forms.Padding(2);
            this.txtExpansionCharacters.Name = "txtExpansionCharacters";
            this.txtExpansionCharacters.Size = new System.Drawing.Size(122, 20);
            this.txtExpansionCharacters.TabIndex = 0;
            this.txtExpansionCharacters.TextChanged += new System.EventHandler(this.txtExpansionCharacters_TextChanged);
            // 
            // gbChangeLengthOf
            // 
            this.gbChangeLengthOf.Controls.Add(this.rbWords);
            this.gbChangeLengthOf.Controls.Add(this.rbSegments);
            this.gbChangeLengthOf.Location = new System.Drawing.Point(2, 6);
            this.gbChangeLengthOf.Margin = new System.Windows.Forms.Padding(2);
            this.gbChangeLengthOf.Name = "gbChangeLengthOf";
            this.gbChangeLengthOf.Padding = new System.Windows.Forms.Padding(2);
            this.gbChangeLengthOf.Size = new System.Drawing.Size(133, 62);
            this.gbChangeLengthOf.TabIndex = 1;
            this.gbChangeLengthOf.TabStop = false;
            this.gbChangeLengthOf.Text = "Change length of";
            // 
            // rbWords
            // 
            this.rbWords.AutoSize = true;
            this.rbWords.Location = new System.Drawing.Point(8, 37);
            this.rbWords.Margin = new System.Windows.Forms.Padding(2);
            this.rbWords.Name = "rbWords";
            this.rbWords.Size = new System.Drawing.Size(53, 17);
            this.rbWords.TabIndex = 1;
            this.rbWords.TabStop = true;
            this.rbWords.Text = "words";
            this.rbWords.UseVisualStyleBackColor = true;
            // 
            // rbSegments
            // 
            this.rbSegments.AutoSize = true;
            this.rbSegments.Location = new System.Drawing.Point(8, 15);
            this.rbSegments.Margin = new System.Windows.Forms.Padding(2);
            this.rbSegments.Name = "rbSegments";
            this.rbSegments.Size = new System.Drawing.Size(70, 17);
            this.rbSegments.TabIndex = 0;
            this.rbSegments.TabStop = true;
            this.rbSegments.Text = "segments";
            this.rbSegments.UseVisualStyleBackColor = true;
            this.rbSegments.CheckedChanged += new System.EventHandler(this.rbSegments_CheckedChanged);
            // 
            // btnSaveDraft
            // 
            this.btnSaveDraft.Location = new System.Drawing.Point(277, 637);
            this.btnSaveDraft.Margin = new System.Windows.Forms.Padding(2);
            this.btnSaveDraft.Name = "btnSaveDraft";
            this.btnSaveDraft.Size = new System.Drawing.Size(125, 26);
            this.btnSaveDraft.TabIndex = 5;
            this.btnSaveDraft.Text = "Save draft...";
            this.btnSaveDraft.UseVisualStyleBackColor = true;
            this.btnSaveDraft.Click += new System.EventHandler(this.btnSaveDraft_Click);
            // 
            // btnLoadDraft
            // 
            this.btnLoadDraft.Location = new System.Drawing.Point(277, 668);
            this.btnLoadDraft.Name = "btnLoadDraft";
            this.btnLoadDraft.Size = new System.Drawing.Size(125, 26);
            this.btnLoadDraft.TabIndex = 6;
            this.btnLoadDraft.Text = "Load draft...";
            this.btnLoadDraft.UseVisualStyleBackColor = true;
            this.btnLoadDraft.Click += new System.EventHandler(this.btnLoadDraft_Click);
            // 
            // lbConf
            // 
            this.lbConf.FormattingEnabled = true;
            this.lbConf.Location = new System.Drawing.Point(9, 16);
            this.lbConf.Margin = new System.Windows.Forms.Padding(2);
            this.lbConf.Name = "lbConf";
            this.lbConf.Size = new System.Drawing.Size(517, 108);
            this.lbConf.Sorted = true;
            this.lbConf.TabIndex = 0;
            this.lbConf.SelectedIndexChanged += new System.EventHandler(this.lbConf_SelectedIndexChanged);
            this.lbConf.SelectedValueChanged += new System.EventHandler(this.lbConf_SelectedValueChanged);
            // 
            // wordLengthChanger4
            // 
            this.wordLengthChanger4.IsEnabled = false;
            this.wordLengthChanger4.Location = new System.Drawing.Point(4, 90);
            this.wordLengthChanger4.Margin = new System.Windows.Forms.Padding(2, 6, 2, 2);
            this.wordLengthChanger4.MaxNrOfChar = 0;
            this.wordLengthChanger4.MinNrOfChar = 0;
            this.wordLengthChanger4.Name = "wordLengthChanger4";
            this.wordLengthChanger4.Size = new System.Drawing.Size(508, 24);
            this.wordLengthChanger4.TabIndex = 3;
            this.wordLengthChanger4.MaxNrOfCharChanged += new System.EventHandler(this.wordLengthChanger_ChangeMaxNrOfChar);
            this.wordLengthChanger4.CheckboxEnabledChanged += new System.EventHandler(this.wordLengthChanger_CheckboxEnabledChanged);
            this.wordLengthChanger4.MouseEnter += new System.EventHandler(this.trackBar_MouseEnter);
            this.wordLengthChanger4.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
            this.wordLengthChanger4.ValueChanged += new System.EventHandler(this.somethingChanged);
            // 
            // wordLengthChanger3
            // 
            this.wordLengthChanger3.IsEnabled = false;
            this.wordLengthChanger3.Location = new System.Drawing.Point(4, 64);
            this.wordLengthChanger3.Margin = new System.Windows.Forms.Padding(2, 6, 2, 2);
            this.wordLengthChanger3.MaxNrOfChar = 0;
            this.wordLengthChanger3.MinNrOfChar = 0;
            this.wordLengthChanger3.Name = "wordLengthChanger3";
            this.wordLengthChanger3.Size = new System.Drawing.Size(508, 24);
            this.wordLengthChanger3.TabIndex = 2;
            this.wordLengthChanger3.MaxNrOfCharChanged += new System.EventHandler(this.wordLengthChanger_ChangeMaxNrOfChar);
            this.wordLengthChanger3.CheckboxEnabledChanged += new System.EventHandler(this.wordLengthChanger_CheckboxEnabledChanged);
            this.wordLengthChanger3.MouseEnter += new System.EventHandler(this.trackBar_MouseEnter);
            this.wordLengthChanger3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
            this.wordLengthChanger3.ValueChanged += new System.EventHandler(this.somethingChanged);
            // 
            // wordLengthChanger2
            // 
            this.wordLengthChanger2.IsEnabled = false;
            this.wordLengthChanger2.Location = new System.Drawing.Point(4, 38);
            this.wordLengthChanger2.Margin = new System.Windows.Forms.Padding(2, 6, 2, 2);
            this.wordLengthChanger2.MaxNrOfChar = 0;
            this.wordLengthChanger2.MinNrOfChar = 0;
            this.wordLengthChanger2.Name = "wordLengthChanger2";
            this.wordLengthChanger2.Size = new System.Drawing.Size(508, 24);
            this.wordLengthChanger2.TabIndex = 1;
            this.wordLengthChanger2.MaxNrOfCharChanged += new System.EventHandler(this.wordLengthChanger_ChangeMaxNrOfChar);
            this.wordLengthChanger2.CheckboxEnabledChanged += new System.EventHandler(this.wordLengthChanger_CheckboxEnabledChanged);
            this.wordLengthChanger2.MouseEnter += new System.EventHandler(this.trackBar_MouseEnter);
            this.wordLengthChanger2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
            this.wordLengthChanger2.ValueChanged += new System.EventHandler(this.somethingChanged);
            // 
            // wordLengthChanger1
            // 
            this.wordLengthChanger1.IsEnabled = false;
            this.wordLengthChanger1.Location = new System.Drawing.Point(4, 12);
            this.wordLengthChanger1.Margin = new System.Windows.Forms.Padding(2, 6, 2, 2);
            this.wordLengthChanger1.MaxNrOfChar = 0;
            this.wordLengthChanger1.MinNrOfChar = 0;
            this.wordLengthChanger1.Name = "wordLengthChanger1";
            this.wordLengthChanger1.Size = new System.Drawing.Size(508, 24);
            this.wordLengthChanger1.TabIndex = 0;
            this.wordLengthChanger1.MaxNrOfCharChanged += new System.EventHandler(this.wordLengthChanger_ChangeMaxNrOfChar);
            this.wordLengthChanger1.CheckboxEnabledChanged += new System.EventHandler(this.wordLengthChanger_CheckboxEnabledChanged);
            this.wordLengthChanger1.MouseEnter += new System.EventHandler(this.trackBar_MouseEnter);
            this.wordLengthChanger1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
            this.wordLengthChanger1.ValueChanged += new System.EventHandler(this.somethingChanged);
            // 
            // lbLang
            // 
            this.lbLang.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbLang.FormattingEnabled = true;
            this.lbLang.Location = new System.Drawing.Point(4, 16);
            this.lbLang.Margin = new System.Windows.Forms.Padding(2);
            this.lbLang.Name = "lbLang";
            this.lbLang.Size = new System.Drawing.Size(239, 56);
            this.lbLang.Sorted = true;
            this.lbLang.TabIndex = 0;
            this.lbLang.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbLang_MouseMove);
            // 
            // PseudoMTOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(674, 701);
            this.Controls.Add(this.btnLoadDraft);
            this.Controls.Add(this.btnSaveDraft);
            this.Controls.Add(this.gbConfiguration);
            this.Controls.Add(this.tcControls);
            this.Controls.Add(this.gbConfSettings);
            this.Controls.Add(this.btnCopySettingsFrom);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnSaveAs);
            this.Controls.Add(this.gbPreview);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PseudoMTOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Pseudo-translation plugin settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PseudoMTOptionsForm_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PseudoMTOptionsForm_MouseMove);
            this.gbConfiguration.ResumeLayout(false);
            this.gbPreview.ResumeLayout(false);
            this.gbPreview.PerformLayout();
            this.gbMarkingSegment.ResumeLayout(false);
            this.gbMarkingSegment.PerformLayout();
            this.gbCustomReplace.ResumeLayout(false);
            this.gbCustomReplace.PerformLayout();
            this.gbReversing.ResumeLayout(false);
            this.gbSplitJoin.ResumeLayout(false);
            this.gbChangeLength.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbMoreThanCharsEpansionRatio)).EndInit();
            this.gbConfSettings.ResumeLayout(false);
            this.gbConfSettings.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.tcControls.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.gbExpansionCharacters.ResumeLayout(false);
            this.gbExpansionCharacters.PerformLayout();
            this.gbChangeLengthOf.ResumeLayout(false);
            this.gbChangeLengthOf.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
