/*
 * Fills the client, subject and language-pair suggest combo boxes and keeps the user's choice
 * across refills. Client and subject lists are rebuilt the same way: the selected Id is read
 * first, the list is cleared, blank entries are dropped, the rest is deduplicated and sorted, and
 * the item with the old Id is selected again. Language pairs follow the same pattern, but they are
 * also written to the language preferences. When no Id is known, the pair is chosen by matching
 * the given source and target languages. SetCmbLanguagePairItems always ends the list with an
 * entry that has Guid.Empty as its Id and no languages, and the TextChanged handler puts that
 * entry back into FilteredItems when it is missing.
 */
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector;
using Bridarix.Utils;
using RentaZo.Project.Dialogs.LanguageTerminal.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestCombobox
{
    /// <summary>
    /// The instance fields hold the three combo boxes that the private handlers act on. The static
    /// methods take their combo box as an argument instead.
    /// </summary>
    public class SuggestComboBoxHelper
    {
        public SuggestComboBox<LTClient> cmbClient;
        public SuggestComboBox<LTSubject> cmbSubject;
        public SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair;

        /// <summary>
        /// Looks for an entry with Guid.Empty as its Id among the filtered items and appends a new
        /// one only if none is found, so each filtered list has exactly one such entry at most.
        /// Nothing happens while FilteredItems is null.
        /// </summary>
        private void cmbLanguagePair_TextChanged(object sender, EventArgs e)
        {
            if (this.cmbLanguagePair.FilteredItems != null)
            {
                LanguagePairDisplayed newPair = null;
                foreach (LanguagePairDisplayed display in this.cmbLanguagePair.FilteredItems)
                {
                    if (display.Id == Guid.Empty)
                    {
                        newPair = display;
                        break;
                    }
                }

                if (newPair == null)
                    this.cmbLanguagePair.FilteredItems.Add(new LanguagePairDisplayed(Guid.Empty, null, null));
            }
        }

        /// <summary>
        /// Any key press closes this box's drop-down before the key is handled. The two handlers
        /// below do the same for the other boxes.
        /// </summary>
        private void cmbClient_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.cmbClient.DroppedDown = false;
        }

        private void cmbSubject_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.cmbSubject.DroppedDown = false;
        }

        private void cmbLanguagePair_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.cmbLanguagePair.DroppedDown = false;
        }

        /// <summary>
        /// Returns the list that was placed in the combo box, or an empty list when clients is
        /// null. In that case the combo box is left cleared. The DropDownList style means the user
        /// cannot type free text.
        /// </summary>
        public static List<LTClient> UpdateClientItems(SuggestComboBox<LTClient> cmbClientID, List<LTClient> clients)
        {
            LTClient selectedClient = null;
            Guid? selectedValue = null;
            // The Id must be captured before Items.Clear, because clearing the items also drops
            // the current selection.
            if (cmbClientID.SelectedItem != null)
            {
                selectedValue = ((LTClient)cmbClientID.SelectedItem).Id;
            }

            cmbClientID.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbClientID.Items.Clear();
            cmbClientID.ValueMember = "Id";
            cmbClientID.DisplayMember = "Name";
            if (clients != null)
            {
                // Drops clients with a null or empty Name, removes duplicates using LTClient's own
                // equality, and orders the rest by Name. For example, "Beta", "" and "Alpha"
                // become "Alpha" then "Beta".
                var sorted = clients.Where(c => !String.IsNullOrEmpty(c.Name)).Distinct().OrderBy(c => c.Name).ToList();
                cmbClientID.Items.AddRange(sorted.ToArray());
                // If the previously selected client is not in the new list, no match is found and
                // the combo box stays without a selection.
                selectedClient = sorted.Where(l => l.Id == selectedValue).FirstOrDefault();
                if (selectedClient != null && sorted.Contains(selectedClient))
                    cmbClientID.SelectedItem = selectedClient;

                return sorted;
            }

            return new List<LTClient>();
        }

        /// <summary>
        /// Works like UpdateClientItems, but it filters and sorts subjects by Value and shows Value
        /// as the display text.
        /// </summary>
        public static List<LTSubject> UpdateSubjectItems(SuggestComboBox<LTSubject> cmbSubject, List<LTSubject> subjects)
        {
            LTSubject selectedSubject = null;
            Guid? selectedValue = null;
            if (cmbSubject.SelectedItem != null)
            {
                selectedValue = ((LTSubject)cmbSubject.SelectedItem).Id;
            }

            cmbSubject.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSubject.Items.Clear();
            cmbSubject.ValueMember = "Id";
            cmbSubject.DisplayMember = "Value";
            if (subjects != null)
            {
                var sorted = subjects.Where(s => !String.IsNullOrEmpty(s.Value)).Distinct().OrderBy(c => c.Value).ToList();
                cmbSubject.Items.AddRange(sorted.ToArray());
                selectedSubject = sorted.Where(l => l.Id == selectedValue).FirstOrDefault();
                if (selectedSubject != null && sorted.Contains(selectedSubject))
                    cmbSubject.SelectedItem = selectedSubject;
                return sorted;
            }
            return new List<LTSubject>();
        }

        /// <summary>
        /// Without searchBestEffort, newLanguagePair takes priority over the current selection.
        /// With searchBestEffort, both are ignored and the pair is picked by matching languages
        /// through SearchBestEffortLanguagePair.
        /// </summary>
        public static void UpdateLanguagePairItems(SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair, List<LTLanguagePair> languagePairs, LTLanguagePair  newLanguagePair, Language selectedSource, Language selectedTarget, List<Language> selectedTargets, bool searchBestEffort = false)
        {
            // The preferences are loaded up front because every path through the method saves
            // them.
            var preferencesLanguages = LanguageTerminalPreferencesManager.LoadLanguages();
            Guid? selectedLanguagePair = null;

            if (!searchBestEffort)
            {
                if (newLanguagePair != null)
                {
                    selectedLanguagePair = newLanguagePair.Id;
                }
                else
                {
                    if (cmbLanguagePair.SelectedItem != null)
                    {
                        selectedLanguagePair = ((LanguagePairDisplayed)cmbLanguagePair.SelectedItem).Id;
                    }
                }
            }

            if (languagePairs != null)
            {
                // Pairs missing either language code are dropped, and the rest are ordered by
                // source code. This list, not the display order built by SetCmbLanguagePairItems,
                // is what gets saved to the preferences.
                var sorted = languagePairs.Where(l => !String.IsNullOrEmpty(l.SourceLanguage) && !String.IsNullOrEmpty(l.TargetLanguage)).Distinct().OrderBy(c => c.SourceLanguage).ToList();

                SetCmbLanguagePairItems(cmbLanguagePair, sorted);

                LanguagePairDisplayed bestPair = null;
                // If an Id is known but no rebuilt item has it, the loop finds nothing. The list
                // is still saved, bestPair stays null, and nothing is selected. The best-effort
                // search runs only when no Id was known.
                if (selectedLanguagePair != null)
                {
                    LanguagePairDisplayed selectedPair = null;

                    // The match is taken from the freshly rebuilt Items, so SelectedItem points at
                    // an object that is actually in the list. Saving is repeated inside the loop
                    // because of the early return.
                    foreach (LanguagePairDisplayed display in cmbLanguagePair.Items)
                    {
                        if (display.Id == selectedLanguagePair)
                        {
                            selectedPair = display;

                            preferencesLanguages.LanguagePairs = sorted;
                            LanguageTerminalPreferencesManager.SaveLanguages(preferencesLanguages);

                            cmbLanguagePair.SelectedItem = selectedPair;
                            return;
                        }
                    }
                }
                else
                {
                    bestPair = SearchBestEffortLanguagePair(cmbLanguagePair, selectedSource, selectedTarget, selectedTargets);
                }

                preferencesLanguages.LanguagePairs = sorted;
                LanguageTerminalPreferencesManager.SaveLanguages(preferencesLanguages);

                if (bestPair != null)
                {
                    cmbLanguagePair.SelectedItem = bestPair;
                }
            }
            else
            {
                // With no pairs supplied, the stored pairs are cleared and the combo box keeps
                // only the Guid.Empty entry.
                if (preferencesLanguages != null)
                    preferencesLanguages.LanguagePairs = null;
                
                LanguageTerminalPreferencesManager.SaveLanguages(preferencesLanguages);

                SetCmbLanguagePairItems(cmbLanguagePair, null);
            }
        }

        /// <summary>
        /// Each pair's code strings are turned into Language objects and wrapped in
        /// LanguagePairDisplayed. The pairs are deduplicated and ordered by source display name,
        /// then by target display name.
        /// </summary>
        public static void SetCmbLanguagePairItems(SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair, List<LTLanguagePair> languagePairs)
        {
            cmbLanguagePair.Items.Clear();
            cmbLanguagePair.ValueMember = "Id";
            cmbLanguagePair.DisplayMember = "DisplayName";             

            if (languagePairs != null)
            {
                var list = new List<LanguagePairDisplayed>();
                foreach(var pair in languagePairs)
                {
                    var sourceLanguage = new Language(pair.SourceLanguage);
                    var targetLanguage = new Language(pair.TargetLanguage);
                    list.Add(new LanguagePairDisplayed(pair.Id, sourceLanguage, targetLanguage));
                }

                cmbLanguagePair.Items.AddRange(list.Distinct().OrderBy(lp => lp.SourceLanguage.DisplayName).ThenBy(lp => lp.TargetLanguage.DisplayName).ToArray());
            }

            // This entry is added after sorting, even for null input, so it is always last and
            // Items.Count is at least one. AddNewLanguagePairSelected relies on this when it
            // treats a count of one or less as having no real pairs.
            cmbLanguagePair.Items.Add(new LanguagePairDisplayed(Guid.Empty, null, null));            
        }

        /// <summary>
        /// Only the ProjectManager and Admin roles may request a new pair. OK starts the upload task
        /// and hands its result to uploadLanguagePairToLTCompleted. Cancelling leaves no item
        /// selected.
        /// </summary>
        public static void AddNewLanguagePairSelected(SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair, List<LTLanguagePair> LanguagePairs, Action<System.Threading.Tasks.Task<LTLanguagePair>> uploadLanguagePairToLTCompleted, Form form)
        {
            var preferences = LanguageTerminalPreferencesManager.LoadUserData();
            if (preferences.Role == LTUserRoles.ProjectManager || preferences.Role == LTUserRoles.Admin)
            {
                using (var newLanguagePairForm = new NewLanguagePairForm())
                {
                    newLanguagePairForm.LanguagePairs = LanguagePairs;
                    newLanguagePairForm.ShowDialog();

                    if (newLanguagePairForm.DialogResult == DialogResult.OK)
                    {
                        // On OK this method does not change the combo box itself. It passes
                        // uploadLanguagePairToLTCompleted on, together with the pair entered in
                        // the dialog.
                        CommunicateWithLT.StartUploadLanguagePairTask(uploadLanguagePairToLTCompleted, newLanguagePairForm.LanguagePair);
                    }
                    else
                    {
                        cmbLanguagePair.SelectedIndex = -1;
                    }
                }
            }
            else
            {
                // A count of one or less means only the Guid.Empty entry is present. The user is
                // told that pairs are missing, and unlike in the permission case below, the
                // selection is left as it is.
                if (cmbLanguagePair.Items.Count <= 1)
                {
                    string text = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.LanguageTerminal.MissingLanguagePairs.Text");
                    string caption = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.LanguageTerminal.MissingLanguagePairs.Caption");
                    MessageBox.Show((IWin32Window)form, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    string text = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.LanguageTerminal.NewLanguagePair.MissingPermission.Text");
                    string caption = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.LanguageTerminal.MissingPermission.Caption");
                    MessageBox.Show((IWin32Window)form, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    cmbLanguagePair.SelectedIndex = -1;
                }
            }
        }

		/// <summary>
		/// Ranks every item by how well it matches. An exact match means the same code; a loose
		/// match means the same first three characters. Exact source plus exact target is returned
		/// at once. After that the tiers are: exact source (loose target first), then exact target
		/// (loose source first), then loose source only, then loose target only. The first item of
		/// the first non-empty tier wins. For example, with source "de-DE" and target "en-US", an
		/// item "de-DE"→"en-GB" goes to the front of the first tier and beats "de-AT"→"en-US",
		/// which lands in the second tier.
		/// </summary>
		public static LanguagePairDisplayed SearchBestEffortLanguagePair(SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair, Language source, Language target, List<Language> targets)
		{
			string sourceLangCode = source != null ? source.LangCode : string.Empty; 
			string targetLangCode = target != null ? target.LangCode : string.Empty;

			var bothMatchesList = new List<LanguagePairDisplayed>();

			var sourceMatchOneTargetMatch = new List<LanguagePairDisplayed>();

			var sourceMatchesList = new List<LanguagePairDisplayed>();
			var targetMatchesList = new List<LanguagePairDisplayed>();

            // When neither a source, a single target nor a target list is given, no item is
            // scanned and the result is null.
            if (!String.IsNullOrEmpty(sourceLangCode) || !String.IsNullOrEmpty(targetLangCode) || (targets != null && targets.Count > 0))
            {
                // The Guid.Empty entry has null languages, so it sets no flags and is never
                // ranked.
                foreach (LanguagePairDisplayed item in cmbLanguagePair.Items)
                {
                    bool sourceExactMatch = false;
                    bool sourceMatch = false;
                    bool targetExactMatch = false;
                    bool targetMatch = false;

                    if (item.SourceLanguage != null && !String.IsNullOrEmpty(sourceLangCode))
                    {
                        if (item.SourceLanguage.LangCode == sourceLangCode)
                        {
                            sourceExactMatch = true;
                        }
                        else
                        {
                            if (langPrefix(item.SourceLanguage.LangCode) == langPrefix(sourceLangCode))
                            {
                                sourceMatch = true;
                            }
                        }
                    }

                    // The single target takes precedence. The targets list is consulted only when
                    // targetLangCode is empty.
                    if (item.TargetLanguage != null)
                    {
                        // single target selected
                        if (!String.IsNullOrEmpty(targetLangCode))
                        {
                            if (item.TargetLanguage.LangCode == targetLangCode)
                            {
                                targetExactMatch = true;
                            }
                            else
                            {
                                if (langPrefix(item.TargetLanguage.LangCode) == langPrefix(targetLangCode))
                                {
                                    targetMatch = true;
                                }
                            }
                        }
                        else if (targets != null && targets.Count > 0)  // multiple targets
                        {
                            // One item can set both flags against different targets. Because
                            // targetExactMatch is tested first in the ranking, the exact result
                            // wins. For example, with targets "fr-FR" and "fr-CA", an item
                            // targeting "fr-CA" counts as exact.
                            foreach (var selectedTarget in targets)
                            {
                                if (item.TargetLanguage.LangCode == selectedTarget.LangCode)
                                {
                                    targetExactMatch = true;
                                }
                                else
                                {
                                    if (langPrefix(item.TargetLanguage.LangCode) == langPrefix(selectedTarget.LangCode))
                                    {
                                        targetMatch = true;
                                    }
                                }
                            }
                        }
                    }

                    // add to list 
                    if (sourceExactMatch && targetExactMatch)
                    {
                        return item;
                    }
                    else if (sourceExactMatch && targetMatch)
                    {
                        // Insert(0) puts items that also match loosely on the other side ahead of
                        // one-sided matches. Among several such items, the one scanned last ends
                        // up first.
                        bothMatchesList.Insert(0, item);
                    }
                    else if (sourceExactMatch)
                    {
                        bothMatchesList.Add(item);
                    }
                    else if (targetExactMatch && sourceMatch)
                    {
                        sourceMatchOneTargetMatch.Insert(0, item);
                    }
                    else if (targetExactMatch)
                    {
                        sourceMatchOneTargetMatch.Add(item);
                    }
                    else if (sourceMatch)
                    {
                        sourceMatchesList.Add(item);
                    }
                    else if (targetMatch)
                    {
                        targetMatchesList.Add(item);
                    }
                }

                // Items with only a source match always outrank items with only a target match.
                if (bothMatchesList.Count > 0)
                {
                    return bothMatchesList[0];
                }
                else if (sourceMatchOneTargetMatch.Count > 0)
                {
                    return sourceMatchOneTargetMatch[0];
                }
                else if (sourceMatchesList.Count > 0)
                {
                    return sourceMatchesList[0];
                }
                else if (targetMatchesList.Count > 0)
                {
                    return targetMatchesList[0];
                }
            }

			return null;
		}

        /// <summary>The first three characters of a language code, or the whole code when it is shorter.</summary>
        private static string langPrefix(string langCode)
        {
            // For example, "en-GB" and "en-US" both give "en-", so they count as a loose match.
            return langCode.Substring(0, Math.Min(3, langCode.Length));
        }

        /// <summary>
        /// Follows ActiveControl down through nested containers and returns the innermost control.
        /// A control that is not a container is returned unchanged. A container without an active
        /// control makes the result null.
        /// </summary>
        public static Control FindFocusedControl(Control control)
        {
            IContainerControl container = control as IContainerControl;

            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;
            }

            return control;
        }
    }
}
