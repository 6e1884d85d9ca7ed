/*
 * Lets the user pick a source language, a target language and a Systran profile, and returns the
 * choice as a DisplayProfile in AssignedProfile. The combo boxes hold display names, and
 * LanguagesByDisplayName maps each back to a language code. The source box is filled once in the
 * constructor. Selecting a source fills the target box, and selecting a target fills the profile
 * box and SelectabelPorfiles. Each change re-evaluates IsAssigmentComplete to enable Assign. In
 * edit mode the constructor sets the boxes from ProfileForEdit, so these event handlers run during
 * construction.
 */
extern alias MiCore;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using RentaZo.SystranMT.Systran;

using IEnvironment = RentaZo.MTInterfaces.IEnvironment;

namespace RentaZo.SystranMT
{
    public partial class ProfilAssignDialog : Form
    {
        #region Attributes

        /// <summary>
        /// Set only by assignBtn_Click, just before DialogResult becomes OK; callers should read it
        /// only after an OK result.
        /// </summary>
        public DisplayProfile AssignedProfile;
        public DisplayProfile ProfileForEdit;
        /// <summary>
        /// Keyed by Systran source codes; each value lists the target codes offered for that
        /// source. The keys also serve as the candidate list when mapping a code to its Systran
        /// correspondent.
        /// </summary>
        private Dictionary<string, List<string>> SupportedLanguagesKeyedBySourceLang = new Dictionary<string, List<string>>();
        /// <summary>
        /// Keyed by "source-target", using Systran codes joined with a hyphen, as built in
        /// GetProfiles.
        /// </summary>
        private Dictionary<string, List<Profile>> ProfilesKeyedByLangCode = new Dictionary<string, List<Profile>>();
        private Dictionary<string, string> LanguagesByDisplayName = new Dictionary<string, string>();
        /// <summary>
        /// Maps a profile combo box index to a profile code. Keys start at 1 because index 0 is the
        /// placeholder item, so the placeholder never counts as a selection.
        /// </summary>
        private Dictionary<int, string> SelectabelPorfiles = new Dictionary<int, string>();
        private bool IsOpenForEdit;
        /// <summary>
        /// Entries are language-code pairs in "source-target" form, compared against the codes of
        /// the current selection in assignBtn_Click.
        /// </summary>
        private List<string> AlreadyAssignedLanguagePairs = new List<string>();
        private IEnvironment environment;

        private List<string> rentaZoSupportedSources;
        private List<string> rentaZoSupportedTargets;

        #endregion Attributes

        #region Constructors

        public ProfilAssignDialog(Dictionary<string, List<string>> supporteLanguagesKeyedBySourceLang,
            Dictionary<string, List<Profile>> profilesKeyedByLangCode,
            Dictionary<string, string> languagesByDisplayName,
            List<string> alreadyAssignedLanguagesPairs,
            IEnvironment environment,
            bool isOpenForEdit = false,
            DisplayProfile profileForEdit = null)
        {
            this.InitializeComponent();
            this.environment = environment;
            this.SetText();
            this.SupportedLanguagesKeyedBySourceLang = supporteLanguagesKeyedBySourceLang;
            this.ProfilesKeyedByLangCode = profilesKeyedByLangCode;
            this.LanguagesByDisplayName = languagesByDisplayName;
            this.AlreadyAssignedLanguagePairs = alreadyAssignedLanguagesPairs;
            this.ProfileForEdit = profileForEdit;

            // Must run before FillSourceCbx, which reads rentaZoSupportedSources.
            LoadRentaZoSupportedLanguages();
            this.IsOpenForEdit = isOpenForEdit;
            this.FillSourceCbx();
            // The placeholder is inserted after the sorted languages, so it always sits at index
            // 0.
            this.srcCbx.Items.Insert(0, "- choose language -");
            this.trgCbx.Enabled = false;
            // For a new assignment, selecting index 0 raises srcCbx_SelectedIndexChanged. When the
            // placeholder is not a key in LanguagesByDisplayName, the target box stays disabled
            // and Assign stays off.
            if (!isOpenForEdit)
            {
                this.profilCbx.Items.Insert(0, "- choose profile - ");
                srcCbx.SelectedIndex = 0;
                this.profilCbx.SelectedIndex = 0;
            }
            else
            {
                Text = "Reassign profile";
                if (profileForEdit != null)
                {
                    // Setting SelectedItem raises SelectedIndexChanged, so this line fills the
                    // target list and the next line fills the profile list and SelectabelPorfiles.
                    // That is why the profile lookup can follow right after. Nothing is selected
                    // if the stored display name is not among the items.
                    srcCbx.SelectedItem = profileForEdit.Source;
                    trgCbx.SelectedItem = profileForEdit.Target;
                    var dictionaryValue =
                        SelectabelPorfiles.FirstOrDefault(p => p.Value.Equals(profileForEdit.Code));
                       
                    // FirstOrDefault on a dictionary returns a default pair with a null Value when
                    // nothing matches, so a null check on Value detects "profile not found".
                    if (!string.IsNullOrEmpty(dictionaryValue.Value))
                    {
                        profilCbx.SelectedIndex = dictionaryValue.Key;
                    }
                }
            }
        }

        #endregion Constructors

        #region Localization

        private void SetText()
        {
            this.srcLbl.Text = LocalizationHelper.Instance.GetResourceString("AssignProfilDialog.SrcLang");
            this.trgLbl.Text = LocalizationHelper.Instance.GetResourceString("AssignProfilDialog.TrgLang");
            this.profilNameLbl.Text = LocalizationHelper.Instance.GetResourceString("AssignProfilDialog.Profile");
        }


        #endregion Localization

        #region Load Combo Boxes

        /// <summary>
        /// Builds the source list from the Systran source codes. Codes RentaZo supports directly
        /// are shown as they are. Unsupported ones are remapped: "zh…" becomes zh-CN and zh-SG,
        /// "zt…" becomes zh-TW, zh-MO and zh-HK, and ha, bs and me become Latin-script variants.
        /// Any other unsupported code is dropped. AddLanguage skips duplicate display names.
        /// </summary>
        private void FillSourceCbx()
        {
            List<string> sourceLanguages = new List<string>();
            foreach (string lang in this.SupportedLanguagesKeyedBySourceLang.Keys)
            {
                if (!rentaZoSupportedSources.Contains(lang)) {
                    if (lang.StartsWith("zh"))
                    {
                        AddSimplifiedChineseLanguages(sourceLanguages);
                    }
                    else if (lang.StartsWith("zt"))
                    {
                        AddTraditionalChineseLanguages(sourceLanguages);
                    }
                    else if (lang.Equals("ha"))
                    {
                        AddLanguage("ha-Latn", sourceLanguages);
                    }
                    else if (lang.Equals("bs"))
                    {
                        AddLanguage("bs-Latn", sourceLanguages);
                    }
                    else if (lang.Equals("me"))
                    {
                        AddLanguage("cg-Latn", sourceLanguages);
                    }
                }
                else {
                    AddLanguage(lang, sourceLanguages);
                }
            }            

            // Sorting by display name keeps the list alphabetical for the user. The item order has
            // nothing to do with code order.
            sourceLanguages.Sort();
            this.srcCbx.Items.AddRange(sourceLanguages.ToArray());
        }

        private void AddSimplifiedChineseLanguages(List<string> languages)
        {
            AddLanguage("zh-CN", languages);
            AddLanguage("zh-SG", languages);
        }

        private void AddTraditionalChineseLanguages(List<string> languages)
        {
            AddLanguage("zh-TW", languages);
            AddLanguage("zh-MO", languages);
            AddLanguage("zh-HK", languages);
        }

        private void AddLanguage(string langCode, List<string> languages)
        {
            // The 2-letter code is converted to a 3-letter code to build the Language whose
            // DisplayName is shown. This display name must match a key in LanguagesByDisplayName
            // for the selection to be usable later.
            string displayName = new RentaZo.Addins.Common.Utils.Language(LanguageHelper.GetIsoCode3LetterFromIsoCode2Letter(langCode)).DisplayName;
            if (!languages.Contains(displayName))
            {
                languages.Add(displayName);
            }
        }

        private void srcCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RefreshTargetLanguagesList();
        }

        /// <summary>
        /// Rebuilds the target list for the current source. If the selected source has no code, for
        /// example when the placeholder is selected, the target box is disabled and the list stays
        /// empty.
        /// </summary>
        private void RefreshTargetLanguagesList()
        {
            this.trgCbx.Items.Clear();
            if (!this.LanguagesByDisplayName.ContainsKey(this.srcCbx.SelectedItem.ToString()))
            {
                this.trgCbx.Enabled = false;
                this.assignBtn.Enabled = this.IsAssigmentComplete();
                return;
            }
            string selectedSrc = LanguagesByDisplayName[this.srcCbx.SelectedItem.ToString()];
            // The selected code is first mapped to its Systran correspondent, because the
            // dictionary is keyed by Systran codes, not by the remapped codes shown to the user.
            List<string> targetLanguagesFromSystran = GetTargetLanguagesFromSystran(selectedSrc);

            List<string> targetList = new List<string>();
            foreach (string targetLanguage in targetLanguagesFromSystran)
            {
             AddTargetLanguageToTargetList(targetLanguage, targetList);
            }
            
            targetList.Sort();
            this.trgCbx.Items.AddRange(targetList.ToArray());
            this.trgCbx.Enabled = true;
            this.assignBtn.Enabled = this.IsAssigmentComplete();
        }

        private List<string> GetTargetLanguagesFromSystran(string selectedSrc) {
            // The correspondent must be a key of SupportedLanguagesKeyedBySourceLang, or the
            // indexer on the next line throws.
            string systranCorrespondent = LanguageCodeHelper_v8.GetSystranCorrespondent(selectedSrc, SupportedLanguagesKeyedBySourceLang.Keys.ToList());

            return this.SupportedLanguagesKeyedBySourceLang[systranCorrespondent];
        }

        /// <summary>
        /// Applies the same remapping as FillSourceCbx, but checks against the RentaZo target list.
        /// For example, a Systran target "zt" adds the display names for zh-TW, zh-MO and zh-HK.
        /// </summary>
        private void AddTargetLanguageToTargetList(string targetLanguage, List<string> targetList) {
            if (!rentaZoSupportedTargets.Contains(targetLanguage))
            {
                if (targetLanguage.StartsWith("zh"))
                {
                    AddSimplifiedChineseLanguages(targetList);
                }
                else if (targetLanguage.StartsWith("zt"))
                {
                    AddTraditionalChineseLanguages(targetList);
                }
                else if (targetLanguage.Equals("ha"))
                {
                    AddLanguage("ha-Latn", targetList);
                }
                else if (targetLanguage.Equals("bs"))
                {
                    AddLanguage("bs-Latn", targetList);
                }
                else if (targetLanguage.Equals("me"))
                {
                    AddLanguage("cg-Latn", targetList);
                }
            }
            else
            {
                AddLanguage(targetLanguage, targetList);
            }
        }
        
        #endregion Load Combo Boxes

        #region EventHandlers

        /// <summary>
        /// Runs only when IsAssigmentComplete has enabled the button, so both language boxes hold
        /// items that map to codes.
        /// </summary>
        private void assignBtn_Click(object sender, EventArgs e)
        {
            string selectedSrc = LanguagesByDisplayName[this.srcCbx.SelectedItem.ToString()];
            string selectedTrg = LanguagesByDisplayName[this.trgCbx.SelectedItem.ToString()];

            // In edit mode, keeping the edited profile's own pair skips the duplicate check. This
            // lets the user change only the profile. ProfileForEdit stores display names, so the
            // comparison uses the combo box text rather than codes.
            bool secondCheck = true;
            if (IsOpenForEdit)
            {
                if (ProfileForEdit != null && ProfileForEdit.Source.Equals((srcCbx.SelectedItem.ToString())) && ProfileForEdit.Target.Equals(trgCbx.SelectedItem.ToString()))
                {
                    secondCheck = false;
                }
            }
            // For example, with source "en" and target "fr", the pair "en-fr" already in the list
            // blocks the assignment.
            if (secondCheck && this.AlreadyAssignedLanguagePairs.Contains(selectedSrc + "-" + selectedTrg))
            {
                string title = this.IsOpenForEdit ? LocalizationHelper.Instance.GetResourceString("AlreadyReassignedErrorTitle") : LocalizationHelper.Instance.GetResourceString("AlreadyAssignedErrorTitle");
                string content = LocalizationHelper.Instance.GetResourceString("AssignErrorContent");
                string errorTitle = LocalizationHelper.Instance.GetResourceString("ErrorDialog.Title");
             
                // The using block disposes the warning dialog after it closes.
                using (WarningDialog warningDlg = new WarningDialog("RentaZo.SystranMT.Error_64.png", errorTitle, title, content, "OK", ""))
                {
                    warningDlg.ShowDialog();
                }
              
                // After the warning, the target list is rebuilt and the profile box is reset to
                // just the placeholder, so the user has to choose again.
                this.RefreshTargetLanguagesList();
                this.profilCbx.Items.Clear();
                this.profilCbx.Items.Insert(0, "- choose profile - ");
                this.profilCbx.SelectedIndex = 0;
                return;
            }
            // Code is looked up by combo box index, relying on the index-to-code mapping built in
            // trgCbx_SelectedIndexChanged.
            this.AssignedProfile = new DisplayProfile
            {
                Code = SelectabelPorfiles[this.profilCbx.SelectedIndex],
                Target = this.trgCbx.SelectedItem.ToString(),
                Source = this.srcCbx.SelectedItem.ToString(),
                Name = this.profilCbx.SelectedItem.ToString()
            };
            // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to the
            // caller.
            this.DialogResult = DialogResult.OK;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void trgCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both the profile map and its combo box are cleared together, which keeps their
            // indices aligned.
            this.SelectabelPorfiles.Clear();
            this.profilCbx.Items.Clear();
            string src = this.LanguagesByDisplayName[this.srcCbx.SelectedItem.ToString()];
            string trg = this.LanguagesByDisplayName[this.trgCbx.SelectedItem.ToString()];

            src = LanguageCodeHelper_v8.GetSystranCorrespondent(src, SupportedLanguagesKeyedBySourceLang.Keys.ToList());
            // The target correspondent is resolved against the targets listed for the source's
            // Systran correspondent. The source is therefore mapped first, on the line above.
            trg = LanguageCodeHelper_v8.GetSystranCorrespondent(trg, SupportedLanguagesKeyedBySourceLang[src]);

            List<Profile> profiles = GetProfiles(src, trg);

            // When no profiles exist for the pair, the profile box stays empty with no selection,
            // so IsAssigmentComplete returns false.
            if (profiles == null || profiles.Count < 1)
            {
                this.assignBtn.Enabled = this.IsAssigmentComplete();
                return;
            }
            this.profilCbx.Items.Insert(0, "- choose profile - ");
            // For example, two profiles A and B give the items placeholder, A, B and the map {1:
            // code of A, 2: code of B}.
            int iterator = 1;
            foreach (var profile in profiles)
            {
                this.profilCbx.Items.Insert(iterator, profile.Name);
                this.SelectabelPorfiles.Add(iterator, profile.Code);
                iterator++;
            }
            this.profilCbx.SelectedIndex = 0;
            this.assignBtn.Enabled = this.IsAssigmentComplete();
        }

        /// <summary>
        /// Returns null rather than an empty list when the pair has no entry; the caller treats
        /// both the same.
        /// </summary>
        private List<Profile> GetProfiles(string src, string trg)
        {
            if (!this.ProfilesKeyedByLangCode.ContainsKey(src + "-" + trg))
            {
                return null;
            }
            return this.ProfilesKeyedByLangCode[src + "-" + trg];
        }

        private void profilCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.assignBtn.Enabled = this.IsAssigmentComplete();
        }

        /// <summary>
        /// True only when both languages map to codes and the profile index is a key in
        /// SelectabelPorfiles. Index 0 (the placeholder) and -1 (no selection) therefore both fail.
        /// </summary>
        private bool IsAssigmentComplete()
        {
            return this.LanguagesByDisplayName.ContainsKey(srcCbx.SelectedItem.ToString())
                                   && this.trgCbx.SelectedItem != null
                                   && this.LanguagesByDisplayName.ContainsKey(trgCbx.SelectedItem.ToString())
                                   && this.SelectabelPorfiles.ContainsKey(this.profilCbx.SelectedIndex);
        }

        #endregion EventHandlers

        /// <summary>
        /// Help is shown only when the environment also implements IEnvironment2; otherwise the
        /// click does nothing.
        /// </summary>
        private void helpBtn_Click(object sender, EventArgs e)
        {
            (environment as IEnvironment2)?.ShowHelp("systran-plugin-settings.html");
        }

        /// <summary>
        /// Converts RentaZo's 3-letter source and target codes to 2-letter codes, so they can be
        /// compared with the Systran codes in the dictionaries.
        /// </summary>
        private void LoadRentaZoSupportedLanguages()
        {
            rentaZoSupportedSources = new List<string>();
            foreach (string sourceCode in LanguageHelper.SourceLanguagesStr) {
                rentaZoSupportedSources.Add(LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(sourceCode));
            }
            rentaZoSupportedTargets = new List<string>();
            foreach (string targetCode in LanguageHelper.TargetLanguagesStr)
            {
                rentaZoSupportedTargets.Add(LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(targetCode));
            }
        }
    }
}
