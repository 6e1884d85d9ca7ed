/*
 * Builds, restores and applies the filter drop-downs of a resource grid, and handles the grid's
 * status, layout and disposal events. InitFilterBoxes saves each combo's current text, clears and
 * refills the combos from the active project's languages and from the distinct values of the
 * loaded records, then reselects the saved texts or falls back to index 0. ApplyFiltersOnDataList
 * reads the combos and text boxes into a HeavyResourceGUIFilter, copies matching records from
 * dataList into filteredSortedDataList under dataListCriticalSection, sorts them, rebinds the grid
 * and sets the project header checkbox. Both depend on the two date combos holding six fixed
 * items, with index 5 as the custom date-range slot.
 */
using RentaZo.CommonControls;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Controls.Grids;
using RentaZo.Controls.Utils;
using RentaZo.Controls.WPF.Common.DatePicker;
using RentaZo.Languages;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Language = RentaZo.Languages.Language;
using RentaZo.Common.Data;

namespace RentaZo.Controls.ResFx
{
	public partial class HeavyResourceControl : ResourceCenterPageBase
	{
        /// <summary>
        /// Looks up the resource's rank in the current project and derives its project state from
        /// that rank and its Guid, then passes both to AddNewRecord together with the control's
        /// primary and master Guid sets. A null usedInAnyProject is passed through, and
        /// matchesUsedInProjectsFilter lets such records pass any usage filter.
        /// </summary>
        private DisplayedRecordBaseTMTB AddNewRecordsWithRank(
            GlobalInfo gi,
            PublishState st,
            PinState pin,
            bool? usedInAnyProject = null)
        {
            int resourceRankInCurrentProject = this.GetResourceRankInCurrentProject(gi);
            ProjectState partOfProject = this.DefineProjectState(resourceRankInCurrentProject, gi.Guid);
            return this.AddNewRecord(
                gi,
                st,
                pin,
                partOfProject,
                this.primaryResourceGuids,
                resourceRankInCurrentProject,
                this.masterResourceGuids,
                usedInAnyProject);
        }

        /// <summary>
        /// Matches by ToString text rather than by object, selecting the first item whose text
        /// equals the saved one. Returns false when no item matches, and the caller then selects
        /// index 0.
        /// </summary>
        private bool RestoreSettings(ComboBox cb, string oldselection)
        {
            foreach (object item in cb.Items)
            {
                if (item.ToString() == oldselection)
                {
                    cb.SelectedItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the selection as text because the combos are refilled with new objects, such as
        /// new Language instances, which an object reference could not find again. Returns "" when
        /// nothing is selected.
        /// </summary>
        private string StoreSettings(ComboBox cb)
        {
            if (cb.SelectedItem == null)
            {
                return "";
            }
            return cb.SelectedItem.ToString();
        }
        /// <summary>
        /// Rebuilds every filter combo and keeps the user's choices where the same text still
        /// exists. The selections must be saved before the Clear calls, because clearing Items
        /// drops the selection.
        /// </summary>
        protected void InitFilterBoxes()
        {
            // The order of this array must match the indexes used by the RestoreSettings calls
            // further down: 0 is project, 5 is target, 8 is usage.
            string[] storedSelections = new string[]
            {
                StoreSettings(cbFilterProject),
                StoreSettings(cbFilterClient),
                StoreSettings(cbFilterDomain),
                StoreSettings(cbFilterSubject),
                StoreSettings(cbFilterSource),
                StoreSettings(cbFilterTarget),
                StoreSettings(cbFilterLastModified),
                StoreSettings(cbFilterLastUsed),
                StoreSettings(cbFilterUsedInProject)
            };
            this.cbFilterProject.Items.Clear();
            this.cbFilterClient.Items.Clear();
            this.cbFilterDomain.Items.Clear();
            this.cbFilterSubject.Items.Clear();
            this.cbFilterSource.Items.Clear();
            this.cbFilterTarget.Items.Clear();
            this.cbFilterLastModified.Items.Clear();
            this.cbFilterLastUsed.Items.Clear();
            this.cbFilterUsedInProject.Items.Clear();
            bool targetFilterEnabled = true;
            bool targetFilterHidden = false;
            // With no active project, the source and target combos offer only ShowAll.
            if (this.activeProjectInfos == null)
            {
                this.cbFilterSource.Items.Add(this.ShowAll);
                this.cbFilterTarget.Items.Add(this.ShowAll);
            }
            else
            {
                this.cbFilterSource.Items.Add(new Language(this.activeProjectInfos.SourceLangCode));
                // Term bases in a multilingual project keep the target combo enabled. In
                // all-languages mode it lists ShowAll, the project-target-languages entry and each
                // target language. Otherwise it lists ShowAll and the current target language.
                if (this.myResourceType == HeavyResourceTypes.TermBase && this.activeProjectInfos.IsMultilingual)
                {
                    if (this.activeProjectInfos.AllLanguagesMode)
                    {
                        this.cbFilterTarget.Items.Add(this.ShowAll);
                        this.cbFilterTarget.Items.Add(this.ShowProjectTargetLangs);
                        foreach (string text in this.activeProjectInfos.TargetLangCodes)
                        {
                            Language item = new Language(text);
                            this.cbFilterTarget.Items.Add(item);
                        }
                    }
                    else
                    {
                        this.cbFilterTarget.Items.Add(this.ShowAll);
                        Language item = new Language(this.activeProjectInfos.CurrentTargetLangCode);
                        this.cbFilterTarget.Items.Add(item);
                    }
                }
                else
                {
                    // In every other case the target combo is disabled and holds one fixed entry.
                    // For Muse or translation memory in multilingual all-languages mode, that
                    // entry is ShowAll and the combo is hidden. Otherwise it is the current or the
                    // first project target language.
                    targetFilterEnabled = false;
                    if ((this.myResourceType == HeavyResourceTypes.Muse || this.myResourceType == HeavyResourceTypes.TranslationMemory) && this.activeProjectInfos.IsMultilingual)
                    {
                        if (this.activeProjectInfos.AllLanguagesMode)
                        {
                            this.cbFilterTarget.Items.Add(this.ShowAll);
                            targetFilterHidden = true;
                        }
                        else
                        {
                            this.cbFilterTarget.Items.Add(new Language(this.activeProjectInfos.CurrentTargetLangCode));
                        }
                    }
                    else
                    {
                        this.cbFilterTarget.Items.Add(new Language(this.activeProjectInfos.TargetLangCodes[0]));
                    }
                }
            }

            // Retrain mode locks both language combos. The source combo is disabled directly, and
            // the target combo is disabled through targetFilterEnabled below.
            if (RetrainMuseMode)
            {
                targetFilterEnabled = false;
                cbFilterSource.Enabled = false;
            }
            // The label and the combo share one visibility flag, so hiding the target filter
            // removes both.
            this.cbFilterTarget.Visible = (this.lblFilterTarget.Visible = !targetFilterHidden);
            this.cbFilterTarget.Enabled = targetFilterEnabled;
            // In project wizard mode no record values are collected, so the project, client,
            // domain and subject combos end up with only ShowAll and Empty.
            if (!this.ProjectWizardMode)
            {
                // Distinct, non-empty, sorted values per column come from the record infos. The
                // per-record InitSpecificFilters pass and the AddRange calls run inside the data
                // list lock.
                GlobalInfo[] infos = dataList.Cast<DisplayedRecordBaseTMTB>().Select(o => o.GetInfo()).ToArray();
                string[] projectIds = this.GetDistinctOrderedNonEmptryItems(infos, o => o.ProjectID);
                string[] clientIds = this.GetDistinctOrderedNonEmptryItems(infos, o => o.ClientID);
                string[] domains = this.GetDistinctOrderedNonEmptryItems(infos, o => o.DefaultDomain);
                string[] subjects = this.GetDistinctOrderedNonEmptryItems(infos, o => o.DefaultSubject);
                lock (this.dataListCriticalSection)
                {
                    foreach (DisplayedRecordBaseTMTB record in this.dataList)
                    {
                        GlobalInfo info = record.GetInfo();
                        this.InitSpecificFilters(info);
                    }
                    this.cbFilterProject.Items.AddRange(projectIds);
                    this.cbFilterClient.Items.AddRange(clientIds);
                    this.cbFilterDomain.Items.AddRange(domains);
                    this.cbFilterSubject.Items.AddRange(subjects);
                }
            }
            // ShowAll goes first and Empty second, ahead of the sorted values, so index 0 is
            // always the fallback "no filter". Empty lets matchesFilterContainingEmptyValue keep
            // only records with a blank value. The date and usage combos get ShowAll but not
            // Empty.
            this.cbFilterProject.Items.Insert(0, this.ShowAll);
            this.cbFilterClient.Items.Insert(0, this.ShowAll);
            this.cbFilterDomain.Items.Insert(0, this.ShowAll);
            this.cbFilterSubject.Items.Insert(0, this.ShowAll);
            this.cbFilterLastModified.Items.Insert(0, this.ShowAll);
            this.cbFilterLastUsed.Items.Insert(0, this.ShowAll);
            this.cbFilterUsedInProject.Items.Insert(0, this.ShowAll);
            this.cbFilterProject.Items.Insert(1, this.Empty);
            this.cbFilterClient.Items.Insert(1, this.Empty);
            this.cbFilterDomain.Items.Insert(1, this.Empty);
            this.cbFilterSubject.Items.Insert(1, this.Empty);

            // After ShowAll at index 0, this adds four period entries at indexes 1 to 4 and a
            // custom-range slot at index 5. These indexes line up with the cases in
            // getDateFromToFromLastModifiedOrUsed.
            this.addLastModified_LastUsedItems();

            // Index 1 is "used" and index 2 is "not used", which is the mapping
            // ApplyFiltersOnDataList relies on.
            this.cbFilterUsedInProject.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.UsedInProjects.UsedInProjects"));
            this.cbFilterUsedInProject.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.UsedInProjects.NotUsedInProjects"));

            // This must run after the date items exist, because it overwrites Items[5] of both
            // date combos.
            updateCbLastModified_LastUsedDateFields();

            // For the project, client, domain, subject, date and usage combos, the fallback index
            // 0 is ShowAll. For source and target it is whatever entry was added first.
            if (!this.RestoreSettings(this.cbFilterProject, storedSelections[0]))
            {
                this.cbFilterProject.SelectedIndex = 0;
            }
            if (!this.RestoreSettings(this.cbFilterClient, storedSelections[1]))
            {
                this.cbFilterClient.SelectedIndex = 0;
            }
            if (!this.RestoreSettings(this.cbFilterDomain, storedSelections[2]))
            {
                this.cbFilterDomain.SelectedIndex = 0;
            }
            if (!this.RestoreSettings(this.cbFilterSubject, storedSelections[3]))
            {
                this.cbFilterSubject.SelectedIndex = 0;
            }
            if (!this.RestoreSettings(this.cbFilterSource, storedSelections[4]))
            {
                this.cbFilterSource.SelectedIndex = 0;
            }
            if (!this.RestoreSettings(this.cbFilterTarget, storedSelections[5]))
            {
                this.cbFilterTarget.SelectedIndex = 0;
            }
            if (!this.RestoreSettings(this.cbFilterLastModified, storedSelections[6]))
            {
                this.cbFilterLastModified.SelectedIndex = 0;
            }
            if (!this.RestoreSettings(this.cbFilterLastUsed, storedSelections[7]))
            {
                this.cbFilterLastUsed.SelectedIndex = 0;
            }
            if (!this.RestoreSettings(this.cbFilterUsedInProject, storedSelections[8]))
            {
                this.cbFilterUsedInProject.SelectedIndex = 0;
            }
            // A pending source or target language overrides the restored choice. It is added when
            // Items.Contains does not find it and is then cleared, so it applies to this rebuild
            // only.
            if (this.FilterSourceLanguage != null)
            {
                if (!this.cbFilterSource.Items.Contains(this.FilterSourceLanguage))
                {
                    this.cbFilterSource.Items.Add(this.FilterSourceLanguage);
                }
                this.cbFilterSource.SelectedItem = this.FilterSourceLanguage;
            }
            if (this.FilterTargetLanguage != null)
            {
                if (!this.cbFilterTarget.Items.Contains(this.FilterTargetLanguage))
                {
                    this.cbFilterTarget.Items.Add(this.FilterTargetLanguage);
                }
                this.cbFilterTarget.SelectedItem = this.FilterTargetLanguage;
            }
            this.FilterSourceLanguage = null;
            this.FilterTargetLanguage = null;
            // Drop-down widths of the value combos only ever grow to fit their longest item, and
            // are never reduced.
            ComboBox[] resizedComboBoxes = new ComboBox[]
            {
                this.cbFilterProject,
                this.cbFilterSubject,
                this.cbFilterDomain,
                this.cbFilterClient
            };
            foreach (ComboBox cb in resizedComboBoxes)
            {
                int preferredDropDownWidth = cb.GetPreferredDropDownWidth();
                if (preferredDropDownWidth > cb.DropDownWidth)
                {
                    cb.DropDownWidth = preferredDropDownWidth;
                }
            }

            // The usage filter stays enabled only for a URL that Defines.IsMyComputerUrl accepts,
            // or for a server with a valid session and at least the ResourceConsoleRevamp version.
            // Otherwise it is forced back to index 0, so a saved usage choice cannot stay in
            // effect.
            bool canExpectMuse74FeaturesToBeAvailableAtServer = Defines.IsMyComputerUrl(this.ServerURL) || (ClientSessionManager.Instance.HasValidActiveSession(this.ServerURL) && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ResourceConsoleRevamp, ServerURL));
            this.cbFilterUsedInProject.Enabled = canExpectMuse74FeaturesToBeAvailableAtServer;

            if (!canExpectMuse74FeaturesToBeAvailableAtServer)
            {
                cbFilterUsedInProject.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Example: selected values "B", "", "A", "B", null give ["A", "B"]. Null and empty values
        /// are dropped before Distinct, and ordering uses the default string comparer.
        /// </summary>
        private string[] GetDistinctOrderedNonEmptryItems(GlobalInfo[] items, Func<GlobalInfo, string> selector)
        {
            return items.Select(selector)
                .Where(o => !string.IsNullOrEmpty(o))
                .Distinct()
                .OrderBy(i => i)
                .ToArray();
        }

        /// <summary>
        /// Adds the same labels in the same order to both date combos. The last label is a
        /// placeholder at index 5 that updateCbLastModified_LastUsedDateFields replaces with the
        /// chosen range.
        /// </summary>
        private void addLastModified_LastUsedItems()
        {
            this.cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.1MonthAgo"));
            this.cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.1MonthAgo"));

            this.cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.3MonthsAgo"));
            this.cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.3MonthsAgo"));

            this.cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.6MonthsAgo"));
            this.cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.6MonthsAgo"));

            this.cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.1YearAgo"));
            this.cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.1YearAgo"));

            this.cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.DateDefault"));
            this.cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.DateDefault"));
        }

        /// <summary>
        /// A DateTo year below 1000, such as the year 1 of an unset DateTime, shows the default
        /// label. Otherwise it shows the Date label followed by "from - to" in short date format,
        /// for example the label then "1/2/2020 - 3/4/2020" depending on culture.
        /// </summary>
        private void updateCbLastModified_LastUsedDateFields()
        {
            string dateDefaultString = datePickerViewModelLastModified.DateTo.Year < 1000 ? RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.DateDefault") :
                RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.Date") + datePickerViewModelLastModified.DateFrom.ToShortDateString() + " - " + datePickerViewModelLastModified.DateTo.ToShortDateString();

            string dateDefaultStringLastUsed = datePickerViewModelLastUsed.DateTo.Year < 1000 ? RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.DateDefault") :
                RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.Date") + datePickerViewModelLastUsed.DateFrom.ToShortDateString() + " - " + datePickerViewModelLastUsed.DateTo.ToShortDateString();

            // Replacing slot 5 in place keeps the combo's selected index, so a selected custom
            // range stays selected with its new text.
            cbFilterLastModified.Items[5] = dateDefaultString;
            cbFilterLastUsed.Items[5] = dateDefaultStringLastUsed;
        }

        /// <summary>
        /// Checks run in a fixed order: the all-languages project shortcut, then the specific
        /// filters, then the project shortcut, then project, client, domain and subject, then
        /// entries, dates, usage and finally the name or description. The first failing check
        /// returns false.
        /// </summary>
        private bool MatchesCurrentFilterSettings(DisplayedRecordBaseTMTB rec, HeavyResourceGUIFilter guiFilter)
        {
            // In all-languages mode, resources in the project are always listed, skipping
            // every filter, including the specific ones.
            if (activeProjectInfos != null && activeProjectInfos.AllLanguagesMode && rec.PartOfProject == ProjectState.Added)
            {
                return true;
            }

            GlobalInfo info = rec.GetInfo();
            if (!MatchesSpecificFilters(info, guiFilter))
            {
                return false;
            }

            // Outside all-languages mode, resources in the project only have to pass the
            // specific filters.
            if (activeProjectInfos != null && rec.PartOfProject == ProjectState.Added)
            {
                return true;
            }

            if (!matchesFilterContainingEmptyValue(guiFilter.Project, info.ProjectID))
            {
                return false;
            }
            if (!matchesFilterContainingEmptyValue(guiFilter.Client, info.ClientID))
            {
                return false;
            }
            if (!matchesFilterContainingEmptyValue(guiFilter.Domain, info.DefaultDomain))
            {
                return false;
            }
            if (!matchesFilterContainingEmptyValue(guiFilter.Subject, info.DefaultSubject))
            {
                return false;
            }
            
            // Lifted comparisons with a null Size are false, so records without Entries pass both
            // bounds. The defaults of -1 and int.MaxValue let every size through.
            if (rec.Entries?.Size < guiFilter.EntriesMin || rec.Entries?.Size > guiFilter.EntriesMax)
            {
                return false;
            }
            // Records with no date pass, because the lifted comparison is false. Example: with "1
            // month ago", To is now minus one month, so a record modified last week has a date
            // greater than To and is dropped. Records last changed at least a month ago are kept.
            if (rec.LastModified?.Date < guiFilter.LastModified.From ||
                rec.LastModified?.Date > guiFilter.LastModified.To)
            {
                return false;
            }
            if (rec.LastUsed?.Date < guiFilter.LastUsed.From ||
                rec.LastUsed?.Date > guiFilter.LastUsed.To)
            {
                return false;
            }
            if (!matchesUsedInProjectsFilter(rec.UsedInAnyProjects, guiFilter.UsedInProjects))
            {
                return false;
            }

            // The name or description check is a case-insensitive substring match against either
            // Name or Description, using ToLower on both sides. Empty filter text accepts every
            // record.
            if (guiFilter.NameOrDescription == "")
            {
                return true;
            }
            string text = guiFilter.NameOrDescription.ToLower();
            return info.Name.ToLower().IndexOf(text) >= 0 || info.Description.ToLower().IndexOf(text) >= 0;
        }

        /// <summary>
        /// ShowAll accepts any value. Empty accepts only resources whose value is "", and a null
        /// value fails it. Any other filter value needs exact, case-sensitive equality.
        /// </summary>
        private bool matchesFilterContainingEmptyValue(string filterValue, string resourceValue)
        {
            if (filterValue != ShowAll)
            {
                if (filterValue == Empty)
                {
                    if (resourceValue != "")
                    {
                        return false;
                    }
                }
                else if (resourceValue != filterValue)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A record whose usage is unknown (null) passes whatever is selected. None accepts all
        /// records. Used and NotUsed compare against the record's flag.
        /// </summary>
        private bool matchesUsedInProjectsFilter(bool? usedInAnyProjects, UsedInProjects usedInProject)
        {
            if (!usedInAnyProjects.HasValue)
            {
                return true;
            }
            if (usedInProject == UsedInProjects.None)
            {
                return true;
            }
            return (usedInProject == UsedInProjects.NotUsed && !usedInAnyProjects.Value) || (usedInProject == UsedInProjects.Used && usedInAnyProjects.Value);
        }

        /// <summary>
        /// The base version clears the reverse flag. ApplyFiltersOnDataList calls it for every
        /// record on each pass, including records the filter drops.
        /// </summary>
        protected virtual void SetReverseFlag(DisplayedRecordBaseTMTB rec, HeavyResourceGUIFilter guiFilter)
        {
            rec.ReverseItem = false;
        }

        /// <summary>
        /// Rebuilds filteredSortedDataList from the current filter controls and refreshes the grid
        /// with a single bindings reset.
        /// </summary>
        private void ApplyFiltersOnDataList()
        {
            // InitFilterBoxes always adds at least one source item, so an empty source combo means
            // the filters have not been built yet and there is nothing to apply.
            if (this.cbFilterSource.Items.Count == 0)
            {
                return;
            }
            // List-change events stay off while the list is rebuilt, so the grid does not redraw
            // for each item. Every exit after this point must turn them back on, as the early
            // return below does.
            this.bs.RaiseListChangedEvents = false;
            DataGridViewColumn pinnedColumn = null;
            DataGridViewColumn sortingColumn = null;
            try
            {
                // If the grid lacks the pinned column or the last sort column, the sort column is
                // reset to 0 and the pass ends without filtering. Any exception while reading the
                // columns leaves both references null, and the steps that use them are then
                // skipped.
                if (this.dataGridView1.Columns.Count <= DisplayedRecordBase.PinnedColumnIdx || this.dataGridView1.Columns.Count <= this.lastSortingCol)
                {
                    this.lastSortingCol = 0;
                    this.bs.RaiseListChangedEvents = true;
                    return;
                }
                pinnedColumn = this.dataGridView1.Columns[DisplayedRecordBase.PinnedColumnIdx];
                sortingColumn = this.dataGridView1.Columns[this.lastSortingCol];
            }
            catch
            {
            }
            // The pinned column's visibility is captured here and reapplied after sorting.
            bool pinnedColumnVisible = false;
            if (pinnedColumn != null)
            {
                pinnedColumnVisible = this.dataGridView1.Columns[DisplayedRecordBase.PinnedColumnIdx].Visible;
            }
            this.filteredSortedDataList.Clear();
            // A bound counts only if the text parses and, after trimming, does not start with "0".
            // Example: "250" gives 250, while "0", "050" or "abc" give -1 for the minimum and
            // int.MaxValue for the maximum, meaning no bound.
            int entriesMin;
            entriesMin = (int.TryParse(this.tbFilterEntriesMin.Text, out entriesMin) && !this.tbFilterEntriesMin.Text.Trim().StartsWith("0"))
                        ? entriesMin
                        : -1;

            int entriesMax;
            entriesMax = (int.TryParse(this.tbFilterEntriesMax.Text, out entriesMax) && !this.tbFilterEntriesMax.Text.Trim().StartsWith("0"))
                        ? entriesMax
                        : int.MaxValue;

            DateFromTo lastModified = getDateFromToFromLastModifiedOrUsed(this.cbFilterLastModified.SelectedIndex, datePickerViewModelLastModified);
            DateFromTo lastUsed = getDateFromToFromLastModifiedOrUsed(this.cbFilterLastUsed.SelectedIndex, datePickerViewModelLastUsed);

            UsedInProjects usedInProject = UsedInProjects.None;
            // Index 0 means no usage filter; the other two indices map to Used and NotUsed.
            if (cbFilterUsedInProject.SelectedIndex != 0)
            {
                usedInProject = cbFilterUsedInProject.SelectedIndex == 1 ? UsedInProjects.Used : UsedInProjects.NotUsed;
            }

            // The source and target fields carry either the ShowAll or ShowProjectTargetLangs
            // text, or the LangCode of the selected item. When the text is neither label, the
            // selected item is cast to Language.
            HeavyResourceGUIFilter guiFilter = new HeavyResourceGUIFilter(
                this.cbFilterProject.Text,
                this.cbFilterClient.Text,
                this.cbFilterDomain.Text,
                this.cbFilterSubject.Text,
                (this.cbFilterSource.Text == this.ShowAll) ? this.ShowAll : ((Language)this.cbFilterSource.Items[this.cbFilterSource.SelectedIndex]).LangCode,
                (this.cbFilterTarget.Text == this.ShowAll) ? this.ShowAll : ((this.cbFilterTarget.Text == this.ShowProjectTargetLangs) ? this.ShowProjectTargetLangs : ((Language)this.cbFilterTarget.Items[this.cbFilterTarget.SelectedIndex]).LangCode),
                this.txtNameDescFilter.Text,
                entriesMin,
                entriesMax,
                lastModified,
                lastUsed,
                usedInProject
            );

            // Records are tested under the same lock that InitFilterBoxes and
            // resourceUsageStatusChanged use, so the list is not read while it is being changed.
            lock (this.dataListCriticalSection)
            {
                foreach (DisplayedRecordBaseTMTB record in this.dataList)
                {
                    if (this.MatchesCurrentFilterSettings(record, guiFilter))
                    {
                        this.filteredSortedDataList.Add(record);
                    }
                    this.SetReverseFlag(record, guiFilter);
                }
            }
            // Sorts by the remembered column and direction, then restores that column's sort
            // glyph, which the rebuild does not set.
            this.filteredSortedDataList.CustomSort(new DisplayedRecordComparer<DisplayedRecordBase>(this.ServerURL, this.lastSortingCol, this.lastSortingDir));
            if (sortingColumn != null)
            {
                sortingColumn.HeaderCell.SortGlyphDirection = this.lastSortingDir;
            }
            if (pinnedColumn != null)
            {
                this.dataGridView1.Columns[DisplayedRecordBase.PinnedColumnIdx].Visible = pinnedColumnVisible;
            }
            // Events are turned back on before ResetBindings(false), so the grid refreshes exactly
            // once with the new list.
            this.bs.RaiseListChangedEvents = true;
            this.bs.ResetBindings(false);
            if (!HeavyResourceTypeHelper.IsMuse(this.myResourceType))
            {
                // Sets the project header checkbox: Unchecked when no shown row is part of the
                // project, Checked when all are, Indeterminate when mixed. An empty result counts
                // as none in the project, so the header shows Unchecked.
                if ((from sr in this.filteredSortedDataList
                     where sr.PartOfProject == ProjectState.NotAdded
                     select sr).ToList<DisplayedRecordBase>().Count == this.filteredSortedDataList.Count)
                {
                    (this.dataGridView1.Columns[DisplayedRecordBase.ProjectColumnIdx].HeaderCell as DatagridViewCheckBoxHeaderCell).SetState(CheckState.Unchecked);
                    return;
                }
                if ((from sr in this.filteredSortedDataList
                     where sr.PartOfProject == ProjectState.Added
                     select sr).ToList<DisplayedRecordBase>().Count == this.filteredSortedDataList.Count)
                {
                    (this.dataGridView1.Columns[DisplayedRecordBase.ProjectColumnIdx].HeaderCell as DatagridViewCheckBoxHeaderCell).SetState(CheckState.Checked);
                    return;
                }
                (this.dataGridView1.Columns[DisplayedRecordBase.ProjectColumnIdx].HeaderCell as DatagridViewCheckBoxHeaderCell).SetState(CheckState.Indeterminate);
            }
        }
        /// <summary>
        /// Maps a date combo index to a range. Indexes 1 to 4 run from 0001-01-01 to now minus 1, 3
        /// or 6 months or 1 year. Index 5 uses the picker's range. Index 0, or -1 when nothing is
        /// selected, covers every date. Example: index 2 on a given day gives To equal to that
        /// moment three months earlier.
        /// </summary>
        private DateFromTo getDateFromToFromLastModifiedOrUsed(int selectedIndex, DatePickerViewModel datePickerViewModel)
        {
            DateTime dateFrom = new DateTime();
            DateTime dateTo = new DateTime();
            switch (selectedIndex)
            {
                case 1:
                    dateFrom = new DateTime(1, 1, 1);
                    dateTo = DateTime.Now.AddMonths(-1);
                    break;
                case 2:
                    dateFrom = new DateTime(1, 1, 1);
                    dateTo = DateTime.Now.AddMonths(-3);
                    break;
                case 3:
                    dateFrom = new DateTime(1, 1, 1);
                    dateTo = DateTime.Now.AddMonths(-6);
                    break;
                case 4:
                    dateFrom = new DateTime(1, 1, 1);
                    dateTo = dateTo = DateTime.Now.AddYears(-1);
                    break;
                case 5:
                    dateFrom = datePickerViewModel.DateFrom;
                    dateTo = datePickerViewModel.DateTo;
                    break;
                default:
                    dateFrom = new DateTime(1, 1, 1);
                    dateTo = new DateTime(9999, 12, 31);
                    break;
            }

            return new DateFromTo(dateFrom, dateTo);
        }

        /// <summary>
        /// Each committed change to a filter combo reruns the whole filter pass.
        /// </summary>
        private void cbFilter_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.ApplyFiltersOnDataList();
        }

        /// <summary>
        /// Choosing index 5 opens the matching date picker as a modal dialog, chosen by comparing
        /// the sender's Name, and any sender other than the last-modified combo gets the last-used
        /// picker. Slot 5 is then relabelled before the list is filtered.
        /// </summary>
        private void cbDateLastModifiedUsed_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if ((sender as ComboBox).SelectedIndex == 5)
            {
                if ((sender as ComboBox).Name == cbFilterLastModified.Name)
                {
                    datePickerViewLastModified.ShowDialog();
                }
                else
                {
                    datePickerViewLastUsed.ShowDialog();
                }
                updateCbLastModified_LastUsedDateFields();
            }
            ApplyFiltersOnDataList();
        }
        /// <summary>
        /// Every keystroke in the filter text box reruns the full filter and sort.
        /// </summary>
        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            this.ApplyFiltersOnDataList();
        }

        /// <summary>
        /// Called with a resource Guid and its busy state. Off the UI thread, InvokeHelper reruns
        /// this method on the UI thread and the current call returns. The rerun checks IsDisposed
        /// again and updates only the first record with that Guid. An unknown Guid changes nothing.
        /// </summary>
        private void resourceUsageStatusChanged(Guid resourceId, bool beingUsed)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (InvokeHelper.SyncInvokeIfRequiredAndReturnTrueIfDone(this, delegate
            {
                this.resourceUsageStatusChanged(resourceId, beingUsed);
            }))
            {
                return;
            }
            lock (this.dataListCriticalSection)
            {
                foreach (DisplayedRecordBaseTMTB record in this.dataList)
                {
                    if (record.GetInfo().Guid == resourceId)
                    {
                        if (beingUsed)
                        {
                            record.OpState = OperationState.Busy;
                        }
                        else
                        {
                            record.OpState = OperationState.Ready;
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A change of the current target language reloads the list through InitList(true).
        /// </summary>
        protected override void OnCurrentTargetLanguageChanged()
        {
            this.InitList(true);
        }

        /// <summary>
        /// Returns null rather than an empty list when no rows are selected. Otherwise it returns
        /// one info per selected row, in SelectedRows order.
        /// </summary>
        public List<GlobalInfo> GetSelected()
        {
            if (this.dataGridView1.SelectedRows.Count == 0)
            {
                return null;
            }
            List<GlobalInfo> list = new List<GlobalInfo>();
            foreach (DataGridViewRow dataGridViewRow in this.dataGridView1.SelectedRows)
            {
                list.Add((dataGridViewRow.DataBoundItem as DisplayedRecordBaseTMTB).GetInfo());
            }
            return list;
        }

        /// <summary>
        /// Switches the link text between the show and hide labels and toggles filterVisible. It
        /// then re-anchors the link 4 pixels from the panel's right edge, because the new text can
        /// change its width, and calls arrangeGrid to lay out again.
        /// </summary>
        private void lblExShowHideDocumentsOrCorpora_Click(object sender, EventArgs e)
        {
            if (this.linkLabelExShowHideFilters.Text == this.showFilters)
            {
                this.linkLabelExShowHideFilters.Text = this.hideFilters;
            }
            else
            {
                this.linkLabelExShowHideFilters.Text = this.showFilters;
            }
            this.linkLabelExShowHideFilters.Left = this.panelMuseOnly.Width - this.linkLabelExShowHideFilters.Width - 4;
            this.filterVisible = !this.filterVisible;
            this.arrangeGrid(sender, e);
        }

        /// <summary>
        /// Keeps the link 4 pixels from the panel's right edge and vertically centred on the header
        /// label. Example: a 30-pixel label and a 16-pixel link put the link 7 pixels below the
        /// label's top.
        /// </summary>
        private void HeavyResourceControl_SizeChanged(object sender, EventArgs e)
        {
            this.linkLabelExShowHideFilters.Left = this.panelMuseOnly.Width - this.linkLabelExShowHideFilters.Width - 4;
            this.linkLabelExShowHideFilters.Top = this.lblHeaderText.Top + (this.lblHeaderText.Height - this.linkLabelExShowHideFilters.Height) / 2;
        }

        /// <summary>
        /// Managed parts (components and bgExecutor) are disposed only when disposing is true. The
        /// grid and currency-manager handlers are unhooked on both paths, before base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                bgExecutor?.Dispose();
            }
            this.bs.CurrencyManager.CurrentItemChanged -= this.CurrentItemChanged;
            this.dataGridView1.CellMouseDown -= this.dataGridView1_CellMouseDown;
            this.dataGridView1.SelectionChanged -= this.CurrentItemChanged;
            base.Dispose(disposing);
        }
    }
}
