/*
 * Creates, fills and keeps selections for the suggest combo boxes that pick a client, subject,
 * domain and language pair in language terminal dialogs. InitializeComboBoxes builds the client,
 * subject and, when asked, language pair boxes. It sets their filter, order and display rules,
 * wires caller handlers and adds the boxes to a host UserControl, keeping them in the instance
 * fields that the private key and text handlers use. The static Update*Items methods rebuild a box
 * from a fetched list and reselect the earlier item by Id when it is still present.
 * UpdateLanguagePairItems also writes the list to the local language cache and, when no pair is
 * chosen, falls back to SearchBestEffortLanguagePair. AddNewLanguagePairSelected checks the user
 * role before opening the new pair dialog and starting an upload.
 */
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Common.LanguageTerminal.Client;
using Bridarix.Utils;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Project.Dialogs.LanguageTerminal.SuggestCombobox;
using RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestComboBox
{
    /// <summary>
    /// Helper methods for SuggestComboBox objects.
    /// </summary>
    public class SuggestComboBoxHelper
    {
        /// <summary>
        /// Set by InitializeComboBoxes and null until then; the private PreviewKeyDown and
        /// TextChanged handlers below read these fields rather than their sender argument.
        /// </summary>
        public SuggestComboBox<LTClient> cmbClient;
        public SuggestComboBox<LTSubject> cmbSubject;
        /// <summary>
        /// Only created when InitializeComboBoxes gets a non-empty language pair location, so a
        /// host without that box leaves this field unset.
        /// </summary>
        public SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair;

        /// <summary>
        /// Initialize the comboboxes.
        /// </summary>
        /// <param name="cmbLanguagePairLocation"></param>
        /// <param name="cmbClientLocation"></param>
        /// <param name="cmbSubjectLocation"></param>
        /// <param name="cmbLanguagePairSize"></param>
        /// <param name="cmbClientSize"></param>
        /// <param name="cmbSubjectSize"></param>
        /// <param name="cmbLanguagePair_SelectedIndexChanged"></param>
        /// <param name="cmbClient_SelectedIndexChanged"></param>
        /// <param name="cmbSubject_SelectedIndexChanged"></param>
        /// <param name="cmbClient_TextChanged"></param>
        /// <param name="cmbSubject_TextChanged"></param>
        /// <param name="control"></param>
        public void InitializeComboBoxes(Point cmbLanguagePairLocation,
            Point cmbClientLocation,
            Point cmbSubjectLocation,
            Size cmbLanguagePairSize,
            Size cmbClientSize,
            Size cmbSubjectSize,
            Action<object, EventArgs> cmbLanguagePair_SelectedIndexChanged,
            Action<object, EventArgs> cmbClient_SelectedIndexChanged,
            Action<object, EventArgs> cmbSubject_SelectedIndexChanged,
            Action<object, EventArgs> cmbClient_TextChanged,
            Action<object, EventArgs> cmbSubject_TextChanged,
            UserControl control,
            int langPairTabIndex,
            int clientTabIndex,
            int subjectTabIndex)
        {
            // Layout is suspended while the boxes are built and added, and resumed once at the
            // end, so the host lays out its children a single time.
            control.SuspendLayout();
            // An empty location, Point(0, 0), means the host has no language pair box; the
            // language pair size, tab index and handlers are then ignored.
            bool hasLanguagePair = !cmbLanguagePairLocation.IsEmpty;

            cmbClient = new SuggestComboBox<LTClient>("cmbClient");
            cmbSubject = new SuggestComboBox<LTSubject>("cmbSubject");
            if (hasLanguagePair)
            {
                cmbLanguagePair = new SuggestComboBox<LanguagePairDisplayed>("cmbLanguagePair");
                cmbLanguagePair.FormattingEnabled = true;
                cmbLanguagePair.Location = cmbLanguagePairLocation;
                cmbLanguagePair.Size = cmbLanguagePairSize;
                // A tab index of -1 takes the box out of the tab order instead of giving it a
                // position; the same rule is used for client and subject.
                if (langPairTabIndex != -1)
                {
                    cmbLanguagePair.TabIndex = langPairTabIndex;
                }
                else
                {
                    cmbLanguagePair.TabStop = false;
                }
                // The language pair box is added hidden; the client and subject boxes keep their
                // default visibility.
                cmbLanguagePair.Visible = false;
                // Case-insensitive substring match of the trimmed typed text against the display
                // name, so typing " de " tests whether the name contains "de" in any case.
                cmbLanguagePair.FilterRule = (lp, text) => lp.DisplayName.ToLower().Contains(text.Trim().ToLower());
                // Turns the box's untyped item sequence into a typed one by casting each item.
                cmbLanguagePair.PropertySelector = lp => lp.Cast<LanguagePairDisplayed>();
                cmbLanguagePair.SuggestListOrderRule = lp => lp.DisplayName;
                cmbLanguagePair.DisplayedProperty = "DisplayName";

                if (cmbLanguagePair_SelectedIndexChanged != null)
                {
                    cmbLanguagePair.SelectedIndexChanged += new EventHandler(cmbLanguagePair_SelectedIndexChanged);
                }

                // disable dropping down a list box when delete key was pressed to be able 
                // to update the list without the list box popping up
                cmbLanguagePair.PreviewKeyDown += new PreviewKeyDownEventHandler(cmbLanguagePair_PreviewKeyDown);

                // This handler is always attached, unlike the caller-supplied ones, so the
                // Guid.Empty entry stays in the filtered list while the user types.
                cmbLanguagePair.TextChanged += cmbLanguagePair_TextChanged;
            }
            // Client and subject boxes start as Simple style; the Update*Items methods switch them
            // to DropDown once items are loaded.
            cmbClient.DropDownStyle = ComboBoxStyle.Simple;
            cmbClient.FormattingEnabled = true;
            cmbClient.Location = cmbClientLocation;
            cmbClient.Size = cmbClientSize;
            if (clientTabIndex != -1)
            {
                cmbClient.TabIndex = clientTabIndex;
            }
            else
            {
                cmbClient.TabStop = false;
            }
            // Same trimmed, case-insensitive containment test as for language pairs, applied to
            // the client name.
            cmbClient.FilterRule = (c, text) => c.Name.ToLower().Contains(text.Trim().ToLower());
            cmbClient.PropertySelector = c => c.Cast<LTClient>();
            cmbClient.SuggestListOrderRule = c => c.Name;
            cmbClient.DisplayedProperty = "Name";

            // Caller handlers are optional; a null delegate simply leaves that event unsubscribed.
            if (cmbClient_TextChanged != null)
            {
                cmbClient.TextChanged += new EventHandler(cmbClient_TextChanged);
            }

            if (cmbClient_SelectedIndexChanged != null)
            {
                cmbClient.SelectedIndexChanged += new EventHandler(cmbClient_SelectedIndexChanged);
            }

            // disable dropping down a list box when delete key was pressed to be able 
            // to update the list without the list box popping up
            cmbClient.PreviewKeyDown += new PreviewKeyDownEventHandler(cmbClient_PreviewKeyDown);

            cmbSubject.DropDownStyle = ComboBoxStyle.Simple;
            cmbSubject.FormattingEnabled = true;
            cmbSubject.Location = cmbSubjectLocation;
            cmbSubject.Size = cmbSubjectSize;
            if (subjectTabIndex != -1)
            {
                cmbSubject.TabIndex = subjectTabIndex;
            }
            else
            {
                cmbSubject.TabStop = false;
            }
            // Subjects are filtered, ordered and displayed by their Value text.
            cmbSubject.FilterRule = (s, text) => s.Value.ToLower().Contains(text.Trim().ToLower());
            cmbSubject.PropertySelector = s => s.Cast<LTSubject>();
            cmbSubject.SuggestListOrderRule = s => s.Value;
            cmbSubject.DisplayedProperty = "Value";

            if (cmbSubject_TextChanged != null)
            {
                cmbSubject.TextChanged += new EventHandler(cmbSubject_TextChanged);
            }

            if (cmbSubject_SelectedIndexChanged != null)
            {
                cmbSubject.SelectedIndexChanged += new EventHandler(cmbSubject_SelectedIndexChanged);
            }

            // disable dropping down a list box when delete key was pressed to be able 
            // to update the list without the list box popping up
            cmbSubject.PreviewKeyDown += new PreviewKeyDownEventHandler(cmbSubject_PreviewKeyDown);

            // The host is set to font-based scaling from a 6 by 13 base size before the boxes are
            // added.
            control.AutoScaleDimensions = new SizeF(6F, 13F);
            control.AutoScaleMode = AutoScaleMode.Font;
            control.Controls.Add(cmbClient);
            control.Controls.Add(cmbSubject);
            if (hasLanguagePair)
            {
                control.Controls.Add(cmbLanguagePair);
                // Fixes the new boxes' positions among the host's children; a lower child index is
                // drawn in front, so the language pair box sits above subject, which sits above
                // client.
                control.Controls.SetChildIndex(cmbLanguagePair, 1);
            }

            control.Controls.SetChildIndex(cmbSubject, 2);
            control.Controls.SetChildIndex(cmbClient, 3);

            // ResumeLayout(false) skips the pending layout, and PerformLayout then runs one
            // explicit pass over all the added boxes.
            control.ResumeLayout(false);
            control.PerformLayout();
        }

        /// <summary>
        /// After each text change, checks that the filtered list still holds an entry whose Id is
        /// Guid.Empty and appends a new empty entry if filtering removed it, keeping the entry that
        /// SetCmbLanguagePairItems always adds. Nothing happens while FilteredItems is null.
        /// </summary>
        private void cmbLanguagePair_TextChanged(object sender, EventArgs e)
        {
            LanguagePairDisplayed emptyItem = null;
            if (cmbLanguagePair.FilteredItems != null)
            {
                foreach (LanguagePairDisplayed lp in cmbLanguagePair.FilteredItems)
                {
                    if (lp.Id == Guid.Empty)
                    {
                        emptyItem = lp;
                        break;
                    }
                }
                if (emptyItem == null)
                {
                    cmbLanguagePair.FilteredItems.Add(new LanguagePairDisplayed(Guid.Empty, null, null));
                }
            }
        }

        /// <summary>
        /// Closes the list on every key that reaches PreviewKeyDown, not only Delete, before the
        /// key is processed.
        /// </summary>
        private void cmbClient_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            cmbClient.DroppedDown = false;
        }

        private void cmbSubject_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            cmbSubject.DroppedDown = false;
        }

        private void cmbLanguagePair_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            cmbLanguagePair.DroppedDown = false;
        }

        /// <summary>
        /// Update the items of the client combobox.
        /// </summary>
        /// <param name="cmbClientID"></param>
        /// <param name="clients"></param>
        public static List<LTClient> UpdateClientItems(SuggestComboBox<LTClient> cmbClientID, List<LTClient> clients)
        {
            // The selected Id is captured first because clearing the items below drops the current
            // selection.
            Guid? selectedValue = null;
            if (cmbClientID.SelectedItem != null)
            {
                if (cmbClientID.SelectedItem is LTClient selectedItem)
                {
                    selectedValue = selectedItem.Id;
                }
            }

            // Switching to DropDown gives the box a list that can open, unlike the Simple style
            // set at initialization.
            cmbClientID.DropDownStyle = ComboBoxStyle.DropDown;
            cmbClientID.Items.Clear();
            cmbClientID.ValueMember = "Id";
            cmbClientID.DisplayMember = "Name";

            if (clients != null)
            {
                // Clients with a null or empty name are dropped, duplicates removed by the type's
                // own equality and the rest ordered by name, e.g. names "B", "" and "A" become
                // "A", "B".
                List<LTClient> orderedItems = clients.Where(c => !string.IsNullOrEmpty(c.Name)).Distinct().OrderBy(c => c.Name).ToList();
                cmbClientID.Items.AddRange(orderedItems.ToArray());

                // Reselects the client whose Id matches the captured one; if none matches, the box
                // is left with no selection.
                LTClient selectedObject = orderedItems.Where(l => l.Id == selectedValue).FirstOrDefault();
                if (selectedObject != null && orderedItems.Contains(selectedObject))
                {
                    cmbClientID.SelectedItem = selectedObject;
                }

                // The filtered, ordered list is returned so callers can reuse it; a null input
                // leaves the box empty and returns an empty list.
                return orderedItems;
            }
            return new List<LTClient>();
        }

        /// <summary>
        /// Update the items of the domain combobox.
        /// </summary>
        /// <param name="cmbDomain"></param>
        /// <param name="domains"></param>
        public static List<LTDomain> UpdateDomainItems(SuggestComboBox<LTDomain> cmbDomain, List<LTDomain> domains)
        {
            // Same flow as UpdateClientItems, but domains are keyed by Id and shown, filtered and
            // ordered by their Value text.
            Guid? selectedValue = null;
            if (cmbDomain.SelectedItem != null)
            {
                if (cmbDomain.SelectedItem is LTDomain selectedItem)
                {
                    selectedValue = selectedItem.Id;
                }
            }

            cmbDomain.DropDownStyle = ComboBoxStyle.DropDown;
            cmbDomain.Items.Clear();
            cmbDomain.ValueMember = "Id";
            cmbDomain.DisplayMember = "Value";

            if (domains != null)
            {
                // Domains with an empty Value are skipped, so they never appear in the box or in
                // the returned list.
                List<LTDomain> orderedItems = domains.Where(d => !string.IsNullOrEmpty(d.Value)).Distinct().OrderBy(d => d.Value).ToList();
                cmbDomain.Items.AddRange(orderedItems.ToArray());

                LTDomain selectedObject = orderedItems.Where(l => l.Id == selectedValue).FirstOrDefault();
                if (selectedObject != null && orderedItems.Contains(selectedObject))
                {
                    cmbDomain.SelectedItem = selectedObject;
                }

                return orderedItems;
            }
            return new List<LTDomain>();

        }

        /// <summary>
        /// Update the items of the subject combobox.
        /// </summary>
        /// <param name="cmbSubject"></param>
        /// <param name="subjects"></param>
        public static List<LTSubject> UpdateSubjectItems(SuggestComboBox<LTSubject> cmbSubject, List<LTSubject> subjects)
        {
            // Same flow as UpdateDomainItems, applied to subjects.
            Guid? selectedValue = null;
            if (cmbSubject.SelectedItem != null)
            {
                if (cmbSubject.SelectedItem is LTSubject selectedItem)
                {
                    selectedValue = selectedItem.Id;
                }
            }

            cmbSubject.DropDownStyle = ComboBoxStyle.DropDown;
            cmbSubject.Items.Clear();
            cmbSubject.ValueMember = "Id";
            cmbSubject.DisplayMember = "Value";

            if (subjects != null)
            {
                // Empty subject values are dropped, duplicates removed and the rest sorted by
                // Value before being added.
                List<LTSubject> orderedItems = subjects.Where(s => !string.IsNullOrEmpty(s.Value)).Distinct().OrderBy(s => s.Value).ToList();
                cmbSubject.Items.AddRange(orderedItems.ToArray());

                LTSubject selectedObject = orderedItems.Where(l => l.Id == selectedValue).FirstOrDefault();
                if (selectedObject != null && orderedItems.Contains(selectedObject))
                {
                    cmbSubject.SelectedItem = selectedObject;
                }

                return orderedItems;
            }
            return new List<LTSubject>();
        }

        /// <summary>
        /// Update the items of the language pair combobox.
        /// </summary>
        /// <param name="cmbLanguagePair"></param>
        /// <param name="languagePairs"></param>
        public static void UpdateLanguagePairItems(SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair,
            List<LTLanguagePair> languagePairs, LTLanguagePair newLanguagePair, Language selectedSource,
            Language selectedTarget, List<Language> selectedTargets, bool searchBestEffort)
        {
            // The local language cache is loaded first, and every path below writes the new pair
            // list, or null, back to it.
            LTLocalLanguageCache cache = LTLocalCacheManager.LoadLanguages();

            Guid? selectedValue = null;
            LanguagePairDisplayed languagePairBestEffort = null;
            // With searchBestEffort set, both the new pair and the current selection are ignored,
            // so selectedValue stays null and the best effort search below decides the selection.
            // Otherwise a newly created pair takes priority over the current selection.
            if (!searchBestEffort)
            {
                if (newLanguagePair != null)
                {
                    selectedValue = newLanguagePair.Id;
                }
                else if (cmbLanguagePair.SelectedItem != null)
                {
                    selectedValue = ((LanguagePairDisplayed)cmbLanguagePair.SelectedItem).Id;
                }
            }

            if (languagePairs != null)
            {
                // Only pairs with both a source and a target code are kept;
                // SetCmbLanguagePairItems then sorts again by display names.
                List<LTLanguagePair> orderedItems = languagePairs.Where(l => !string.IsNullOrEmpty(l.SourceLanguage) && !string.IsNullOrEmpty(l.TargetLanguage)).Distinct().OrderBy(c => c.SourceLanguage).ToList();
                SetCmbLanguagePairItems(cmbLanguagePair, orderedItems);
                // When a pair was chosen but its Id is no longer among the items, the loop finds
                // nothing, no best effort search runs and the box ends with no selection.
                if (selectedValue != null)
                {
                    foreach (LanguagePairDisplayed lp in cmbLanguagePair.Items)
                    {
                        if (lp.Id == selectedValue)
                        {
                            // On a match the cache is saved before the selection is set, and the
                            // method returns early.
                            cache.LanguagePairs = orderedItems;
                            LTLocalCacheManager.SaveLanguages(cache);
                            cmbLanguagePair.SelectedItem = lp;
                            return;
                        }
                    }
                }
                else
                { // No exact Language Pair was selected so far
                    // Runs over the items just added, so the search sees the fresh list including
                    // the trailing empty entry.
                    languagePairBestEffort = SearchBestEffortLanguagePair(cmbLanguagePair, selectedSource, selectedTarget, selectedTargets);
                }
                cache.LanguagePairs = orderedItems;
                LTLocalCacheManager.SaveLanguages(cache);
                if (languagePairBestEffort != null)
                {
                    cmbLanguagePair.SelectedItem = languagePairBestEffort;
                }
            }
            else
            {
                // A null list clears the cached pairs and leaves the box holding only the empty
                // entry.
                if (cache != null)
                {
                    cache.LanguagePairs = null;
                }
                LTLocalCacheManager.SaveLanguages(cache);
                SetCmbLanguagePairItems(cmbLanguagePair, null);
            }
        }

        /// <summary>
        /// Wraps each pair in a display item built from its language codes and always appends one
        /// Guid.Empty entry last, even for a null list, so the box never has fewer than one item.
        /// </summary>
        public static void SetCmbLanguagePairItems(SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair, List<LTLanguagePair> languagePairs)
        {
            cmbLanguagePair.Items.Clear();
            cmbLanguagePair.ValueMember = "Id";
            cmbLanguagePair.DisplayMember = "DisplayName";
            if (languagePairs != null)
            {
                List<LanguagePairDisplayed> languagePairsDisp = new List<LanguagePairDisplayed>();
                foreach (var lp in languagePairs)
                {
                    Language source = new Language(lp.SourceLanguage);
                    Language target = new Language(lp.TargetLanguage);
                    languagePairsDisp.Add(new LanguagePairDisplayed(lp.Id, source, target));
                }
                // Display items are deduplicated and sorted by source display name, then target
                // display name; the empty entry stays at the end because it is added after this
                // sort.
                cmbLanguagePair.Items.AddRange(languagePairsDisp.Distinct().OrderBy(lp => lp.SourceLanguage.DisplayName).ThenBy(lp => lp.TargetLanguage.DisplayName).ToArray());
            }
            cmbLanguagePair.Items.Add(new LanguagePairDisplayed(Guid.Empty, null, null));
        }

        public static void AddNewLanguagePairSelected(SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair,
            List<LTLanguagePair> LanguagePairs, Action<Task<LTLanguagePair>> uploadLanguagePairToLTCompleted, Form form)
        {
            // Only project managers and admins may create language pairs; other roles get a
            // warning and no dialog.
            LanguageTerminalUserData userData = (LanguageTerminalUserData)UserDataStore.Load();
            if (userData.Role != LTUserRoles.ProjectManager && userData.Role != LTUserRoles.Admin)
            {
                // When the items were filled by SetCmbLanguagePairItems, a count of one or less
                // means only the empty entry exists, so the missing pairs warning is shown and the
                // selection is left unchanged.
                if (cmbLanguagePair.Items.Count <= 1)
                {
                    var MissingLanguagePairsText = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.LanguageTerminal.MissingLanguagePairs.Text");
                    var MissingLanguagePairsCation = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.LanguageTerminal.MissingLanguagePairs.Caption");
                    MessageBox.Show(form, MissingLanguagePairsText, MissingLanguagePairsCation, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                var MissingPermissionText = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.LanguageTerminal.NewLanguagePair.MissingPermission.Text");
                var MissingPermissionCaption = RentaZoResourceManager.Instance.GetString("Project.NewProjectForm.LanguageTerminal.MissingPermission.Caption");
                MessageBox.Show(form, MissingPermissionText, MissingPermissionCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Clears the selection so the box does not stay on the entry that led here.
                cmbLanguagePair.SelectedIndex = -1;
            }
            else
            {
                // The dialog receives the known pairs; on OK the entered pair is passed to an
                // upload task whose completion calls uploadLanguagePairToLTCompleted, and on any
                // other result the selection is cleared.
                using (NewLanguagePairForm mlpf = new NewLanguagePairForm())
                {
                    mlpf.LanguagePairs = LanguagePairs;
                    mlpf.ShowDialog();
                    if (mlpf.DialogResult == DialogResult.OK)
                    {
                        Dialogs.LanguageTerminal.Communication.CommunicateWithLT.StartUploadLanguagePairTask(uploadLanguagePairToLTCompleted, mlpf.LanguagePair);
                    }
                    else
                    {
                        cmbLanguagePair.SelectedIndex = -1;
                    }
                }
            }
        }
        
        /// <summary>
        /// Search for best effort, only changing one language at a time.
        /// </summary>
        /// <param name="cmbLanguagePair"></param>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public static LanguagePairDisplayed SearchBestEffortLanguagePair(SuggestComboBox<LanguagePairDisplayed> cmbLanguagePair, Language source, Language target, List<Language> targets)
        {

            // A null language becomes an empty code, which turns off matching on that side.
            string selectedSrcLanguageCode = source?.LangCode ?? string.Empty;
            string selectedTargetLanguageCode = target?.LangCode ?? string.Empty;

            List<LanguagePairDisplayed> srcFullDupLanguage = new List<LanguagePairDisplayed>();
            List<LanguagePairDisplayed> targetFullDupLanguage = new List<LanguagePairDisplayed>();
            List<LanguagePairDisplayed> partialSrcDupLanguage = new List<LanguagePairDisplayed>();
            List<LanguagePairDisplayed> partialTargetDupLanguage = new List<LanguagePairDisplayed>();

            // The search only runs when a source, a target or a non-empty targets list is given;
            // otherwise null is returned.
            if (!string.IsNullOrEmpty(selectedSrcLanguageCode) || !string.IsNullOrEmpty(selectedTargetLanguageCode) || (targets != null && targets.Count > 0))
            {
                foreach (LanguagePairDisplayed pair in cmbLanguagePair.Items)
                {
                    bool isSrcEqualLanguage = false;
                    bool isSrcEqualPartialLanguage = false;
                    bool isTargetEqualLanguage = false;
                    bool isTargetEqualPartialLanguage = false;
                    // Each pair is classified per side as an exact code match or a prefix match on
                    // the first three characters.
                    if (pair.SourceLanguage != null && !string.IsNullOrEmpty(selectedSrcLanguageCode))
                    {
                        if (pair.SourceLanguage.LangCode == selectedSrcLanguageCode)
                        {
                            isSrcEqualLanguage = true;
                        }
                        else if (langPrefix(pair.SourceLanguage.LangCode) == langPrefix(selectedSrcLanguageCode))
                        {
                            isSrcEqualPartialLanguage = true;
                        }
                    }
                    // A single target code takes precedence; the targets list is only consulted
                    // when no target code is given.
                    if (pair.TargetLanguage != null)
                    {
                        if (!string.IsNullOrEmpty(selectedTargetLanguageCode))
                        {
                            if (pair.TargetLanguage.LangCode == selectedTargetLanguageCode)
                            {
                                isTargetEqualLanguage = true;
                            }
                            else if (langPrefix(pair.TargetLanguage.LangCode) == langPrefix(selectedTargetLanguageCode))
                            {
                                isTargetEqualPartialLanguage = true;
                            }
                        }
                        else if (targets != null && targets.Count > 0)
                        {
                            // Each language in the list is tested, so different entries can set
                            // both the exact and the prefix flag for the same pair.
                            foreach (Language language in targets)
                            {
                                if (pair.TargetLanguage.LangCode == language.LangCode)
                                {
                                    isTargetEqualLanguage = true;
                                }
                                else if (langPrefix(pair.TargetLanguage.LangCode) == langPrefix(language.LangCode))
                                {
                                    isTargetEqualPartialLanguage = true;
                                }
                            }
                        }
                    }
                    // A pair with exact source and exact target is returned at once. Otherwise
                    // pairs with an exact source or an exact target are kept, and those whose
                    // other side is a prefix match are inserted at the front, so the last such
                    // pair found ends up first.
                    if (isSrcEqualLanguage && isTargetEqualLanguage)
                    {
                        return pair;
                    }
                    else if (isSrcEqualLanguage)
                    {
                        if (isTargetEqualPartialLanguage)
                        {
                            srcFullDupLanguage.Insert(0, pair);
                        }
                        else
                        {
                            srcFullDupLanguage.Add(pair);
                        }
                    }
                    else if (isTargetEqualLanguage)
                    {
                        if (isSrcEqualPartialLanguage)
                        {
                            targetFullDupLanguage.Insert(0, pair);
                        }
                        else
                        {
                            targetFullDupLanguage.Add(pair);
                        }
                    }
                    else if (isSrcEqualPartialLanguage)
                    {
                        partialSrcDupLanguage.Add(pair);
                    }
                    else if (isTargetEqualPartialLanguage)
                    {
                        partialTargetDupLanguage.Add(pair);
                    }
                }
                // Priority order: exact source, then exact target, then prefix source, then prefix
                // target. For source "en-US" and target "de-DE", a pair en-US to de-AT beats en-US
                // to fr-FR, which beats en-GB to de-DE.
                if (srcFullDupLanguage.Count > 0)
                {
                    return srcFullDupLanguage[0];
                }
                else if (targetFullDupLanguage.Count > 0)
                {
                    return targetFullDupLanguage[0];
                }
                else if (partialSrcDupLanguage.Count > 0)
                {
                    return partialSrcDupLanguage[0];
                }
                else if (partialTargetDupLanguage.Count > 0)
                {
                    return partialTargetDupLanguage[0];
                }
            }
            return null;
        }

        /// <summary>The first three characters of a language code, or the whole code when it is shorter.</summary>
        private static string langPrefix(string langCode)
        {
            // Codes "en-US" and "en-GB" both give "en-" and count as a prefix match, while "en"
            // gives "en", which does not match "en-".
            return langCode.Substring(0, Math.Min(3, langCode.Length));
        }

        /// <summary>
        /// Follows ActiveControl down through nested containers and returns the innermost control
        /// reached. A control that is not a container is returned as is, and a container with no
        /// active control yields null.
        /// </summary>
        public static Control FindFocusedControl(Control control)
        {
            var container = control as IContainerControl;
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;
            }
            return control;
        }
    }
}
