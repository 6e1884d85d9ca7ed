/*
 * Runs a modal Windows Forms dialog where the user picks a document converter filter and one of
 * its stored configurations, edits it in a control built by a lazily created factory, and saves it
 * over the stored resource or as a new one. Init builds the filter list from the config wrapper,
 * may derive the starting filter and config from the selected import documents, fills both combo
 * boxes, and only then attaches the event handlers. Three fields carry the config state:
 * actualConfig is the selected base, editedConfig is a clone the Config getter fills from the
 * editor, and finalConfig freezes that result once the form has closed. The Lock flag keeps the
 * filter combo handler quiet while code changes its selection, and the cascade control reports
 * chained or switched configs back through its ChangeConfig event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Model;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF;
using RentaZo.DocConverterConfiguration.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverterConfiguration
{
    /// <summary>
    /// Dialog that implements both the filter-config form contract and the resource edit form
    /// contract. Both are served from the same Config snapshot.
    /// </summary>
    public class DocConverterConfigFormReused : Form, IFilterConfigForm, IResourceEditForm
    {
        /// <summary>
        /// Factory that turns a configuration object into its editor control. It is created on the
        /// first Value access, which happens in createControl.
        /// </summary>
        private readonly Lazy<IDocumentConverterControlFactory> controlFactory;

        /// <summary>
        /// Set by OnFormClosing to true only when the close was not cancelled. Once true, the
        /// Config getter stops reading the editor and returns finalConfig.
        /// </summary>
        private bool isFormClosed { get; set; }

        private ImportOptionsDisplayRecordBase displayRecords;

        /// <summary>
        /// Editor control currently hosted in the panel, or null when no config is loaded. Its
        /// Dirty flag drives IsDirty, and its state is copied into editedConfig by the Config
        /// getter.
        /// </summary>
        private IConfigurabelFilterObjectControl actualControl;

        /// <summary>
        /// Only filterBox_SelectedIndexChanged checks this flag. The config combo handler ignores
        /// it, so programmatic changes to that combo still reach SetConfig.
        /// </summary>
        private bool Lock;

        /// <summary>
        /// When non-null at Init, examineInput scans these items to preselect a filter and, if all
        /// items agree, a config.
        /// </summary>
        private List<HierarchicalListViewItemViewModelBase> importDocumentList;
        /// <summary>
        /// Converters from the config wrapper, leaving out multilingual ones unless
        /// allowMultilingualFilters is set. filterBox can show fewer items than this list because
        /// PopulateFilterList may hide one filter.
        /// </summary>
        private List<FilterContainer> filterList;

        /// <summary>
        /// Converter name of the current filter. Many branches compare it with the chained and
        /// composite converter names, because those filters have no placeholder entry and no
        /// default configs in the config combo.
        /// </summary>
        private string selectedFilter;

        /// <summary>
        /// Config chosen as the starting point. When a default config is chosen, this holds a clone
        /// of the default renamed "Custom" instead, so the stored default is never edited.
        /// </summary>
        private ImportConfigWithResourceInfo actualConfig;

        /// <summary>
        /// Clone of actualConfig. The Config getter overwrites its Config and resource info from
        /// the live editor state.
        /// </summary>
        private ImportConfigWithResourceInfo editedConfig;

        /// <summary>
        /// Snapshot cached on the first Config read after the form has closed, so later reads
        /// return the same object.
        /// </summary>
        private ImportConfigWithResourceInfo finalConfig;

        private FilterConfigResourceInfo dummyResourceInfo;

        /// <summary>
        /// Passed to each new editor through AddSampleFiles together with secondarySampleFiles.
        /// </summary>
        private string primarySampleFile;

        private string[] secondarySampleFiles;

        /// <summary>
        /// Called by btnOK_Click with this form, but only when IsDirty is true.
        /// </summary>
        private ResourceEditSaveDelegate handleEdit;

        /// <summary>
        /// Combo width captured in Init. The LockFilterAndConfig setter restores it when the save
        /// buttons reappear.
        /// </summary>
        private int configBoxWidth;

        /// <summary>
        ///     Gets the result of the form.
        /// </summary>
        public ImportOptionsDisplayRecordBase DisplayRecords
        {
            get { return displayRecords; }
            set { displayRecords = value; }
        }

        /// <summary>
        ///     Gets the config on the form as a custom config.
        /// </summary>
        public ImportConfigWithResourceInfo Config
        {
            // When nothing has changed, returns actualConfig itself. Otherwise it rebuilds
            // editedConfig from the editor's current state and marks the result as an unsaved
            // custom config.
            get
            {
                // A clean form hands back the selected config object as is, with no "Custom"
                // marking.
                if (actualConfig != null && !IsDirty)
                    return actualConfig;
                if (actualControl != null)
                {
                    // After a completed close, every read returns the frozen snapshot rather than
                    // re-reading a control that may be gone.
                    if (isFormClosed && finalConfig != null) return finalConfig;
                    // The editor state replaces the config. The base config's timestamp and
                    // resource info are then copied in, so the result still refers to the same
                    // stored resource.
                    editedConfig.Config = (DocumentConverterConfigurationBase)actualControl.ConfigurableObjectState;
                    editedConfig.Config.Timestamp = actualConfig.Config.Timestamp;
                    editedConfig.SetResourceInfo(actualConfig.GetResourceInfo());
                    editedConfig.GetResourceInfo().AdditionalProperty =
                        actualControl.ConfigurableObjectState.AdditionalResourceInfoProperty;
                    // Copies the extension list as new lists of lists, so later edits in the
                    // control do not alter the resource info through shared list references.
                    editedConfig.GetResourceInfo().AdditionalPropertyExtensions =
                        actualControl.ConfigurableObjectState.AdditionalResourceInfoPropertyExtensions == null
                            ? null
                            : actualControl.ConfigurableObjectState.AdditionalResourceInfoPropertyExtensions
                                .Select(x => x.ToList()).ToList();
                    // For a chained config, the name of its first filter's config converter is
                    // mirrored into the resource info.
                    if (editedConfig.Config is IChainedConfig)
                    {
                        editedConfig.GetResourceInfo().FirstFilterConfigurationConverterName =
                            ((IChainedConfig)editedConfig.Config).FirstFilterConfigurationConverterName;
                    }
                    editedConfig.IsDefault = false;
                    editedConfig.IsCustom = true;
                    editedConfig.Name = "Custom";
                    // The first read after closing caches the result. For example, Config read
                    // twice after OK returns the same instance both times.
                    if (isFormClosed && finalConfig == null)
                    {
                        finalConfig = editedConfig;
                    }
                    return editedConfig;
                }
                return null;
            }
        }

        /// <summary>
        ///     Gets the name of the selected filter.
        /// </summary>
        public string FilterName
        {
            get { return ((FilterContainer)filterBox.SelectedItem).FilterName; }
        }

        /// <summary>
        ///     Gets a value indicating if anything has been changed.
        /// </summary>
        public bool IsDirty
        {
            // False when no editor exists. For the chained filter, a pending change from the
            // cascade control (cascadeConfigDirty) also counts as dirty, even when the editor
            // itself is clean.
            get
            {
                if (actualControl == null)
                    return false;
                if (actualControl.Dirty || (cascadeConfigDirty && selectedFilter == "RentaZo.DocConverters.ChainedConverter.ChainedConverter"))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Server currently selected in the main window. SaveNewConfig passes it to the property
        /// dialog as the initial save target.
        /// </summary>
        private string SelectedServer
        {
            get { return GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow; }
        }
        
        /// <summary>
        ///     Gets the real converter.
        /// </summary>
        /// <value>The converter.</value>
        public IDocumentConverter ActualConverter
        {
            // Looks up the converter whose name matches the selected filter. First throws when
            // nothing matches, and FilterName needs filterBox to have a selected item.
            get
            {
                return
                    filterList.Where(f => f.FilterName == FilterName)
                        .First()
                        .Converter;
            }
        }

        /// <summary>
        /// Locking the filter disables the filter combo. The help button also uses this flag to
        /// choose between the general help page and a page for the specific filter.
        /// </summary>
        public bool LockFilter
        {
            get { return !filterBox.Enabled; }
            set { filterBox.Enabled = !value; }
        }

        public bool LockFilterAndConfig
        {
            get { return !filterBox.Enabled && !filterConfigResourcesCombo.Enabled; }
            // Locks or unlocks both combos. The getter is true only when both are disabled. The
            // cascade control, OK button and readOnly flag change only while an editor control
            // exists.
            set
            {
                filterBox.Enabled = !value;
                filterConfigResourcesCombo.Enabled = !value;
                if (actualControl != null)
                {
                    cascadeFilterControl.Enabled = !value;
                    btnOK.Enabled = !value;
                    readOnly = value;
                }
                // Locking hides the two save buttons and stretches the config combo to the full
                // filter-combo width over the space they used. Unlocking restores the width
                // captured in Init.
                if (value)
                {
                    btnSave.Visible = false;
                    btnSaveConfigAsNew.Visible = false;
                    filterConfigResourcesCombo.Width = filterBox.Width;
                }
                else
                {
                    btnSave.Visible = true;
                    btnSaveConfigAsNew.Visible = true;
                    filterConfigResourcesCombo.Width = configBoxWidth;
                }
            }
        }

        public bool FilterEditModeOnly
        {
            // Same value as LockFilterAndConfig. ChainingEnabled and the cascade handler use it to
            // detect the locked, edit-only mode.
            get { return LockFilterAndConfig; }
        }

        public string PrimarySampleFile
        {
            // Stores the path and pushes it at once to a live editor, with config modification
            // allowed. With no editor yet, setConfigControl applies the stored path when one is
            // created.
            set
            {
                primarySampleFile = value;
                if (actualControl != null)
                    actualControl.AddSampleFiles(primarySampleFile, secondarySampleFiles, true);
            }
        }

        /// <summary>
        /// Fills filterBox from filterList and selects the filter named in selectedFilter, falling
        /// back to the first item. It then rebuilds the config list. Lock keeps the filter handler
        /// from firing SetFilter during this.
        /// </summary>
        private void PopulateFilterList()
        {
            Lock = true;
            filterBox.Items.Clear();
            foreach (FilterContainer filter in filterList)
            {
                // The regex tagger filter is listed only when the current config or the
                // preselected filter already uses it. In every other case it is hidden from the
                // choice.
                if (filter.FilterName == "RentaZo.DocConverters.RegexTagger.RegexConverter" &&
                    (actualConfig == null || actualConfig.ConverterName != "RentaZo.DocConverters.RegexTagger.RegexConverter") &&
                     (selectedFilter == null || selectedFilter != "RentaZo.DocConverters.RegexTagger.RegexConverter"))
                {
                    continue;
                }
                filterBox.Items.Add(filter);
            }
            // With nothing preselected, the first listed filter becomes current.
            if (selectedFilter == null && filterBox.Items.Count != 0)
            {
                filterBox.SelectedIndex = 0;
                selectedFilter = ((FilterContainer)filterBox.SelectedItem).Name;
            }
            else
            {
                // One specific converter name is replaced by another before matching, so a config
                // of the first kind selects the second filter.
                if (selectedFilter == "RentaZo.DocConverters.WorldServerPB.WorldServerPBConverter")
                {
                    selectedFilter = "RentaZo.DocConverters.WorldServer.WorldServerConverter";
                }
                // Matches against the full filterList. A name with no match, or an empty box,
                // falls back to the first listed item.
                var match = filterList.Where(f => f.FilterName == selectedFilter);
                if (match.Count() != 0)
                    filterBox.SelectedItem = match.First();
                else if (filterBox.Items.Count != 0)
                {
                    filterBox.SelectedIndex = 0;
                    selectedFilter = ((FilterContainer)filterBox.SelectedItem).Name;
                }
            }

            // Rebuilds the config combo for whichever filter ended up selected.
            populateConfigList();

            Lock = false;
        }

        /// <summary>
        /// Makes name the current filter and reloads its configs. Chained and composite filters
        /// reset the cascade control; other filters select the placeholder entry. SetConfig(null)
        /// then loads the starting config.
        /// </summary>
        private void SetFilter(string name)
        {
            selectedFilter = name;
            populateConfigList();
            if (name == "RentaZo.DocConverters.ChainedConverter.ChainedConverter" ||
                name == "RentaZo.DocConverters.CompositeConverter.CompositeConverter")
            {
                cascadeFilterControl.ConfigChanged(null);
            }
            else filterConfigResourcesCombo.SelectedIndex = 0;
            SetConfig(null);
        }

        /// <summary>
        /// Refills the config combo for selectedFilter. With updateListOnly false, selection goes
        /// to index 0. With true, the previous selection is kept when a list item has the same
        /// resource GUID.
        /// </summary>
        private void populateConfigList(bool updateListOnly = false)
        {
            Lock = true;
            // Captured before the list is cleared, so an updateListOnly rebuild can restore the
            // user's current choice.
            ImportConfigWithResourceInfo referenceConfig = filterConfigResourcesCombo.SelectedItem as ImportConfigWithResourceInfo;
            filterConfigResourcesCombo.Items.Clear();
            foreach (ImportConfigWithResourceInfo config in ConfigInfoCollection.GetConfigListForFilter(selectedFilter))
            {
                // Default configs are never offered for the chained and composite filters. The
                // stored chained and composite configs are the only choices there.
                if ((selectedFilter == "RentaZo.DocConverters.ChainedConverter.ChainedConverter" || selectedFilter == "RentaZo.DocConverters.CompositeConverter.CompositeConverter") &&
                    config.IsDefault)
                {
                    continue;
                }
                // Unless multilingual filters are allowed, a chained config is skipped when any
                // filter in its chain is multilingual. One multilingual link is enough to drop it.
                if (selectedFilter == "RentaZo.DocConverters.ChainedConverter.ChainedConverter" && !allowMultilingualFilters && config.Config is IChainedConfig)
                {
                    var isMultilingual = false;
                    var chainedConfig = (IChainedConfig)config.Config;
                    foreach (var filterconfig in chainedConfig.GetFilterConfigurations())
                    {
                        if (filterconfig.IsMultilingual)
                        {
                            isMultilingual = true;
                            break;
                        }
                    }
                    if (isMultilingual)
                    {
                        continue;
                    }
                }
                filterConfigResourcesCombo.Items.Add(config);
                // The freshly loaded instance with the same non-empty resource GUID replaces the
                // reference, so a later SelectedItem assignment finds an object that is actually
                // in the list.
                if (referenceConfig != null && 
                    config.GetResourceInfo() != null && 
                    config.GetResourceInfo().Guid != Guid.Empty &&
                    config.GetResourceInfo().Guid == referenceConfig.GetResourceInfo().Guid)
                {
                    referenceConfig = config;
                }
            }
            // A full rebuild puts the localized "new configuration" placeholder string at index 0
            // for ordinary filters and selects index 0. Since the list was just cleared, this
            // raises the config combo handler once handlers are attached.
            if (!updateListOnly)
            {
                if (selectedFilter != "RentaZo.DocConverters.ChainedConverter.ChainedConverter" &&
                    selectedFilter != "RentaZo.DocConverters.CompositeConverter.CompositeConverter")
                {
                    filterConfigResourcesCombo.Items.Insert(0,
                        RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration"));
                }
                if (filterConfigResourcesCombo.Items.Count != 0)
                {
                    filterConfigResourcesCombo.SelectedIndex = 0;
                }
            }
            else
            {
                // A list-only rebuild reselects the remembered config when it survived. Otherwise
                // it falls back to the same placeholder-and-first-item choice as a full rebuild.
                if (referenceConfig != null && filterConfigResourcesCombo.Items.Contains(referenceConfig))
                {
                    filterConfigResourcesCombo.SelectedItem = referenceConfig;
                }
                else
                {
                    if (selectedFilter != "RentaZo.DocConverters.ChainedConverter.ChainedConverter" &&
                    selectedFilter != "RentaZo.DocConverters.CompositeConverter.CompositeConverter")
                    {
                        filterConfigResourcesCombo.Items.Insert(0,
                            RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration"));
                    }
                    if (filterConfigResourcesCombo.Items.Count != 0)
                    {
                        filterConfigResourcesCombo.SelectedIndex = 0;
                    }
                }
            }
            Lock = false;
        }

        /// <summary>
        /// Loads config as the base, clones it into editedConfig, rebuilds the editor, and informs
        /// the cascade control. A null config means the filter's default, or the first stored
        /// config for chained and composite filters.
        /// </summary>
        private void SetConfig(ImportConfigWithResourceInfo config, bool initial = false)
        {
            var resetConfigControl = false;
            if (config != null)
            {
                actualConfig = config;
                editedConfig = actualConfig.Clone();
                // The initial pass makes sure a custom, non-default config passed in from outside
                // is registered with the wrapper and listed in the combo, so it can be selected.
                if (initial)
                {
                    if (!ConfigInfoCollection.GetConfigListForFilter(FilterName).Contains(actualConfig) &&
                        actualConfig.IsCustom && !actualConfig.IsDefault)
                    {
                        ConfigInfoCollection.GetConfigWrapper().RegisterConfig(actualConfig, true);
                    }
                    if (!filterConfigResourcesCombo.Items.Contains(actualConfig) &&
                        actualConfig.IsCustom && !actualConfig.IsDefault)
                    {
                        filterConfigResourcesCombo.Items.Add(actualConfig);
                    }
                    // A default config is never edited directly. It is replaced by a fresh clone
                    // of the filter's default marked "Custom", and the combo goes to index 0.
                    if (actualConfig.IsDefault)
                    {
                        ImportConfigWithResourceInfo defaultConfig =
                            ConfigInfoCollection.GetConfigWrapper().GetDefaultConfigForFilter(FilterName);
                        if (defaultConfig == null)
                        {
                            // Both load paths throw when the wrapper has no default for the
                            // filter.
                            throw new Exception("Default config not found!");
                        }
                        actualConfig = defaultConfig.Clone();
                        actualConfig.IsCustom = true;
                        actualConfig.IsDefault = false;
                        actualConfig.Name = "Custom";
                        editedConfig = actualConfig.Clone();
                        filterConfigResourcesCombo.SelectedIndex = 0;
                        resetConfigControl = true;
                    }
                    else
                    {
                        // Once handlers are attached, changing the selection here raises the combo
                        // handler, which calls SetConfig again with initial false for the same
                        // config.
                        filterConfigResourcesCombo.SelectedItem = actualConfig;
                    }
                }
            }
            else
            {
                // For ordinary filters, a null config starts from a "Custom" clone of the default.
                // resetConfigControl allows the editor to adjust it to the sample files.
                if (selectedFilter != "RentaZo.DocConverters.ChainedConverter.ChainedConverter" &&
                    selectedFilter != "RentaZo.DocConverters.CompositeConverter.CompositeConverter")
                {
                    ImportConfigWithResourceInfo defaultConfig =
                        ConfigInfoCollection.GetConfigWrapper().GetDefaultConfigForFilter(FilterName);
                    if (defaultConfig == null)
                    {
                        throw new Exception("Default config not found!");
                    }
                    actualConfig = defaultConfig.Clone();
                    actualConfig.IsCustom = true;
                    actualConfig.IsDefault = false;
                    actualConfig.Name = "Custom";
                    resetConfigControl = true;
                    editedConfig = actualConfig.Clone();
                }
                else
                {
                    // Chained and composite filters have no default to fall back on. Both fields
                    // stay null when the combo is empty; otherwise the first stored config is
                    // used.
                    actualConfig = editedConfig = null;
                    if (filterConfigResourcesCombo.Items.Count != 0)
                    {
                        filterConfigResourcesCombo.SelectedIndex = 0;
                        actualConfig = (ImportConfigWithResourceInfo)filterConfigResourcesCombo.SelectedItem;
                        editedConfig = actualConfig.Clone();
                    }
                }
            }
            // Builds the editor for editedConfig. Passing true lets the editor modify the config
            // to suit the sample files.
            showControl(resetConfigControl);
            // An editor showing a default config is disabled, so it can only be viewed.
            if (actualControl != null && actualConfig.IsDefault)
            {
                ((Control)actualControl).Enabled = false;
            }
            // The cascade control gets the edited config, or null when no config is loaded.
            cascadeFilterControl.ConfigChanged(editedConfig != null ? editedConfig.Config : null);
        }

        /// <summary>
        /// OK needs a loaded config and no read-only state. The save buttons also need an editor, a
        /// converter that allows new config resources, and an unlocked form; otherwise both are
        /// disabled.
        /// </summary>
        private void setButtonsStates()
        {
            btnOK.Enabled = actualConfig != null && !readOnly;
            // ActualConverter is evaluated only after the editor and config checks pass, because
            // of short-circuit evaluation.
            if (actualControl != null && actualConfig != null && ActualConverter.AvailableForNewFilterConfigResourceCreation &&
                !LockFilterAndConfig && !readOnly)
            {
                // Custom and reimport configs can only be saved as new. Default configs cannot be
                // saved at all. A stored config enables overwrite only when IsDirty is true;
                // save-as-new stays enabled for it either way.
                if (actualConfig.IsCustom)
                {
                    btnSave.Enabled = false;
                    btnSaveConfigAsNew.Enabled = true;
                }
                else if (actualConfig.IsDefault)
                {
                    btnSave.Enabled = false;
                    btnSaveConfigAsNew.Enabled = false;
                }
                else if (actualConfig.IsReimport)
                {
                    btnSave.Enabled = false;
                    btnSaveConfigAsNew.Enabled = true;
                }
                else
                {
                    if (IsDirty)
                    {
                        btnSave.Enabled = true;
                        btnSaveConfigAsNew.Enabled = true;
                    }
                    else
                    {
                        btnSave.Enabled = false;
                        btnSaveConfigAsNew.Enabled = true;
                    }
                }
            }
            else
            {
                btnSave.Enabled = false;
                btnSaveConfigAsNew.Enabled = false;
            }
        }

        /// <summary>
        /// Overwrites the stored resource for the current config after the user confirms. Custom,
        /// default, and clean configs return without doing anything.
        /// </summary>
        private void SaveConfig()
        {
            if (actualConfig == null) return;

            if (actualConfig.IsCustom)
            {
                return;
            }
            if (actualConfig.IsDefault)
            {
                return;
            }
            if (IsDirty)
            {
                // Any answer other than Yes leaves the stored resource unchanged.
                if (MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveExisting.Message"),
                    RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveExisting.Caption"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                // Reading Config copies the editor state into editedConfig, which is the object
                // updated and saved here.
                ImportConfigWithResourceInfo tempConfig = Config;
                tempConfig.Update();
                ((ConverterConfiguratorControlBase)actualControl).OnConfigurationSaved();
                tempConfig.IsCustom = false;
                tempConfig.IsDefault = false;
                // Only the instance returned by the wrapper is used afterwards, so the form holds
                // the object that is now stored.
                tempConfig = ConfigInfoCollection.GetConfigWrapper().ReplaceConfig(tempConfig);
                // The full rebuild reselects the placeholder and may reload the default. SetConfig
                // with initial true then restores and selects the saved config.
                populateConfigList();
                SetConfig(tempConfig, true);
            }
        }

        /// <summary>
        /// Saves the current editor state as a new named resource through the property dialog. The
        /// dialog chooses the name and server.
        /// </summary>
        private void SaveNewConfig()
        {
            if (actualConfig == null) return;
            FilterConfigResourcePropertyForm dialog = null;
            string newName = "";
            // Works on a clone, so the property dialog's edits to resource info do not leak into
            // editedConfig if the user cancels.
            ImportConfigWithResourceInfo configToSave = Config.Clone();
            newName = configToSave.GetResourceInfo().Name;
            // The new resource is recorded under the currently selected filter.
            configToSave.GetResourceInfo().FilterName = selectedFilter;
            dialog = new FilterConfigResourcePropertyForm(configToSave.GetResourceInfo(), null, ShowModeEnum.Save, SelectedServer, true);
            if (dialog.ShowDialog())
            {
                newName = dialog.ResourceInfo.Name;
                // An empty name skips the conflict check. The third argument passes the negated
                // result of Defines.IsMyComputerUrl for the chosen server URL.
                if (newName != null && newName.Length != 0)
                {
                    if (ConfigInfoCollection.GetConfigWrapper().ConfigNameTaken(selectedFilter, newName, !Defines.IsMyComputerUrl(dialog.ServerUrl)))
                    {
                        MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveNewNameConflict.Message"),
                            RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveNewNameConflict.Caption"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                // The dialog's resource info, including the entered name, replaces the clone's
                // info before saving.
                configToSave.SetResourceInfo((FilterConfigResourceInfo)dialog.ResourceInfo);
                try
                {
                    // Only the missing-filter exception is shown to the user here and ends the
                    // save. Any other exception propagates out of the click handler.
                    configToSave.Save(dialog.ServerUrl);
                }
                catch (ResourceHandlerBase.FilterWasNotFoundException)
                {
                    MessageBox.Show(this,
                        RentaZoResourceManager.Instance.GetString("ResourcePropertyFormBase.FilterError.FilterWasNotFoundForConfig"),
                        RentaZoResourceManager.Instance.GetString("ResourcePropertyFormBase.FilterError.FilterWasNotFoundForConfig.MsgBoxCaption"), MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }

                ((ConverterConfiguratorControlBase)actualControl).OnConfigurationSaved();
                // The saved config is stored, not custom, and named after its resource.
                // Registering it before the rebuild lets populateConfigList list it.
                configToSave.IsCustom = false;
                configToSave.IsDefault = false;
                configToSave.Name = configToSave.GetResourceInfo().Name;
                ConfigInfoCollection.GetConfigWrapper().RegisterConfig(configToSave, true);

                populateConfigList();
                SetConfig(configToSave, true);
            }


        }

        /// <summary>
        /// Order matters here. The combo width is captured before any lock changes it, and the
        /// config source is ensured. Preselection from documents runs before the filter list is
        /// built. Event handlers are attached last, so the initial programmatic selections do not
        /// trigger SetFilter or SetConfig.
        /// </summary>
        private void Init()
        {
            isFormClosed = false;
            configBoxWidth = filterConfigResourcesCombo.Width;
            cascadeFilterControl.FilterConfigForm = this;

            // Without a supplied collection, one is created with a wrapper for the main window's
            // selected server. A collection without a wrapper gets one.
            if (ConfigInfoCollection == null)
            {
                ConfigInfoCollection = new ConfigInfoCollection(new ConfigWrapper(GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow, null));
            }
            else if (ConfigInfoCollection.GetConfigWrapper() == null)
            {
                ConfigInfoCollection.SetConfigWrapper(new ConfigWrapper(GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow, null));
            }

            if (importDocumentList != null)
            {
                examineInput(importDocumentList);
            }
            filterList = new List<FilterContainer>();
            // Each wrapper converter becomes a FilterContainer, unless it is multilingual and
            // multilingual filters are not allowed.
            foreach (var keyValuePair in ConfigInfoCollection.GetConfigWrapper().DocConverters)
            {
                if (allowMultilingualFilters || !keyValuePair.Value.IsMultilingual)
                {
                    filterList.Add(new FilterContainer(keyValuePair.Key, keyValuePair.Value));
                }
            }

            PopulateFilterList();

            // With actualConfig still null, SetConfig loads the default or the first stored config
            // for the filter chosen by PopulateFilterList.
            SetConfig(actualConfig, true);

            filterBox.SelectedIndexChanged += filterBox_SelectedIndexChanged;
            filterConfigResourcesCombo.SelectedIndexChanged += filterConfigResourcesCombo_SelectedIndexChanged;
            FormClosing += DocConverterConfigForm_FormClosing;
            btnSave.Click += btnSave_Click;
            btnSaveConfigAsNew.Click += btnNew_Click;
            btnOK.Click += btnOK_Click;
            btnHelp.Click += btnHelp_Click;
            cascadeFilterControl.ChangeConfig += cascadeFilterControl_ChangeConfig;
        }

        /// <summary>
        /// Sets selectedFilter and actualConfig from the selected import documents. If any document
        /// has bilingual import options, it throws instead of choosing.
        /// </summary>
        private void examineInput(List<HierarchicalListViewItemViewModelBase> importDocumentList)
        {
            // An empty selection clears any preselection.
            if (importDocumentList.Count == 0)
            {
                selectedFilter = null;
                actualConfig = null;
                return;
            }
            if (importDocumentList.Any(r => ((ImportDocumentListItemViewModel)r).ItemModel.ImportTask.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.None))
            {
                throw new ArgumentException("Inconsistent selection: Bilingual files in selection");
            }
            // If any document lacks a configuration GUID, nothing is preselected.
            if (importDocumentList.Any(r => ((ImportDocumentListItemViewModel)r).ConfigurationGuid == Guid.Empty))
            {
                selectedFilter = null;
                actualConfig = null;
                return;
            }
            // The first document's config is the candidate. A null, bilingual or binary candidate
            // returns without touching the current fields.
            ImportConfigWithResourceInfo conf = ((ImportDocumentListItemViewModel)importDocumentList[0]).FilterAndConfigController.GetSelectedConfig();
            if (conf == null || conf.IsBilingual || conf.IsBinary) return;
            // Preselection is all-or-nothing. For example, three documents sharing one filter name
            // but using two configuration GUIDs set only the filter, not the config.
            if (importDocumentList.All(r => ((ImportDocumentListItemViewModel)r).FilterAndConfigController.GetSelectedConfig().FilterName == conf.FilterName))
            {
                selectedFilter = conf.ConverterName;
                if (importDocumentList.All(r => ((ImportDocumentListItemViewModel)r).ConfigurationGuid == ((ImportDocumentListItemViewModel)importDocumentList[0]).ConfigurationGuid))
                {
                    actualConfig = conf;
                }
            }

        }

        /// <summary>
        /// Detaches the panel's children before the base load, then resizes the panel between the
        /// cascade control and the OK button and re-adds the children at panel size. With the
        /// designer ClientSize width of 522, the panel becomes 522 - 16 = 506 wide.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            var controls = new List<Control>();
            foreach (Control control in panel.Controls)
            {
                controls.Add(control);
            }
            panel.Controls.Clear();
            base.OnLoad(e);
            // The panel starts 4 px below the cascade control and ends 12 px above the OK button,
            // with 8 px side margins.
            panel.Location = new Point(8, cascadeFilterControl.Bottom + 4);
            panel.Size = new Size(ClientSize.Width - 2 * 8, btnOK.Top - panel.Top - 12);
            foreach (Control c in controls)
            {
                c.Size = panel.Size;
                c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
                panel.Controls.Add(c);
            }
            // The save buttons become squares of the combo's height. For example, a combo height
            // of 21 and filterBox width of 356 give 21x21 buttons and a config combo width of 356
            // - 42 - 8 = 306.
            btnSave.Size = new Size(filterConfigResourcesCombo.Height, filterConfigResourcesCombo.Height);
            btnSaveConfigAsNew.Size = new Size(filterConfigResourcesCombo.Height, filterConfigResourcesCombo.Height);
            filterConfigResourcesCombo.Width = filterBox.Width - btnSave.Width * 2 - 8;
            btnSaveConfigAsNew.Left = filterBox.Right - btnSaveConfigAsNew.Width;
            btnSaveConfigAsNew.Top = filterConfigResourcesCombo.Top;
            // The save button is centered in the gap between the combo's right edge and the
            // save-as-new button, which is right-aligned with filterBox.
            btnSave.Left = (filterConfigResourcesCombo.Right + btnSaveConfigAsNew.Left) / 2 - btnSave.Width / 2;
            btnSave.Top = btnSaveConfigAsNew.Top;
        }

        /// <summary>
        /// Builds the controls, applies localized texts from this assembly, and adds the tooltips
        /// only outside the designer.
        /// </summary>
        private void InitializeAndLocalizeComponent()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            if (RentaZo.Common.DesignHelper.IsDesigning())
            {
                return;
            }
            toolTip1.SetToolTip(btnSave, RentaZoResourceManager.Instance.GetString("DocConverterConfigForm.Save.Tooltip"));
            toolTip1.SetToolTip(btnSaveConfigAsNew, RentaZoResourceManager.Instance.GetString("DocConverterConfigForm.SaveAsNew.Tooltip"));
        }

        /// <summary>
        /// Creates a control for editedConfig and installs it in the panel. The second argument
        /// decides whether the editor may adjust the config for the sample files.
        /// </summary>
        private void showControl(bool configModificationAllowedIfNeeded)
        {
            createControl(editedConfig);
            setConfigControl(actualControl, configModificationAllowedIfNeeded);
        }

        /// <summary>
        /// Replaces the panel content with control sized to the panel. The control's state is set
        /// from editedConfig.Config, which is non-null here because the control was created from
        /// it.
        /// </summary>
        private void setConfigControl(IConfigurabelFilterObjectControl control, bool configModificationAllowedIfNeeded)
        {
            panel.Controls.Clear();
            if (control != null)
            {
                ((Control)control).Width = panel.Width;
                ((Control)control).Height = panel.Height;
                ((Control)control).Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
                panel.Controls.Add((Control)control);
                actualControl = control;
                actualControl.ConfigurableObjectState = (IConfigurableFilterObject)editedConfig.Config;
                // Sample files are applied after the state is set, so the editor adjusts the
                // loaded config rather than an empty one.
                actualControl.AddSampleFiles(primarySampleFile, secondarySampleFiles, configModificationAllowedIfNeeded);
                ((Control)control).Focus();
            }
            else
            {
                actualControl = null;
            }
        }

        /// <summary>
        ///     Creates control to display config.
        /// </summary>
        /// <param name="config">Config to display.</param>
        private void createControl(ImportConfigWithResourceInfo config)
        {
            // Detaching from the previous editor stops a replaced control from still updating the
            // buttons.
            if (actualControl != null)
            {
                actualControl.ConfigChanged -= actualControl_ConfigChanged;
            }
            if (config != null)
            {
                // Each call builds a new control for the config, and its change events keep the
                // save buttons current.
                actualControl = controlFactory.Value.GetControlForConfiguration(config.Config);
                actualControl.ConfigChanged += actualControl_ConfigChanged;
            }
            else
            {
                actualControl = null;
            }
            // Buttons are re-evaluated right after the control changes. At that point
            // actualControl already points to the new control.
            setButtonsStates();
        }

        #region GUI event handling functions

        #region Event functions

        /// <summary>
        /// For ordinary filters, index 0 is the placeholder string and loads the default. For
        /// chained and composite filters, index 0 is a real stored config. This handler does not
        /// check Lock.
        /// </summary>
        private void filterConfigResourcesCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (filterConfigResourcesCombo.SelectedItem != null)
            {
                if (filterConfigResourcesCombo.SelectedIndex == 0 &&
                    selectedFilter != "RentaZo.DocConverters.ChainedConverter.ChainedConverter" &&
                    selectedFilter != "RentaZo.DocConverters.CompositeConverter.CompositeConverter")
                {
                    SetConfig(null);
                }
                else
                {
                    SetConfig((ImportConfigWithResourceInfo)filterConfigResourcesCombo.SelectedItem);
                }
            }
        }

        private void filterBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the changes made while lists are rebuilt or the selection is set by code.
            if (Lock) return;
            if (filterBox.SelectedItem != null)
            {
                SetFilter(((FilterContainer)filterBox.SelectedItem).FilterName);
            }
        }

        #endregion

        #region Handling close form, from OK and Cancel

        /// <summary>
        /// Closing by any route other than OK with unsaved edits, and not in read-only mode, asks
        /// for confirmation. Choosing OK in the message lets the close go ahead; any other answer
        /// cancels it.
        /// </summary>
        private void DocConverterConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsDirty && DialogResult != DialogResult.OK && !readOnly)
            {
                string text = RentaZoResourceManager.Instance.GetString("DocConverterConfigForm.ChangesLost.Message");
                string caption = RentaZoResourceManager.Instance.GetString("DocConverterConfigForm.ChangesLost.Caption");
                if (MessageBox.Show(this, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) ==
                    DialogResult.OK)
                {
                    return;
                }
                e.Cancel = true;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveConfig();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            SaveNewConfig();
        }

        /// <summary>
        /// An unlocked filter shows the general filter-configuration page. A locked filter shows
        /// the page for its converter name, and unknown names fall back to the import settings
        /// page.
        /// </summary>
        protected virtual void btnHelp_Click(object sender, EventArgs e)
        {
            if (!LockFilter)
            {
                HelpHelper.ShowHelp("Edit-filter-configurations.html");
                return;
            }

            switch (((FilterContainer)(this.filterBox.SelectedItem)).FilterName)
            {
                case "RentaZo.DocConverters.WorldServer.WorldServerConverter":
                    HelpHelper.ShowHelp("WorldServer-XLF_XLZ-files.html");
                    break;
                case "RentaZo.DocConverters.Yaml.YamlConverter":
                    HelpHelper.ShowHelp("YAML-YAML-Aint-Markup-Language.html");
                    break;
                case "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter":
                    HelpHelper.ShowHelp("Bilingual-DOC-RTF-documents.html");
                    break;
                case "RentaZo.DocConverters.RegexTagger.RegexConverter":
                    HelpHelper.ShowHelp("Tag-current-document-Regex-tag.html");
                    break;
                case "RentaZo.DocConverters.RESXFlood.RESXConverter":
                    HelpHelper.ShowHelp("dotNET-Resource-files-XML.html");
                    break;
                case "RentaZo.DocConverters.XLSX.XLSXConverter":
                    HelpHelper.ShowHelp("Microsoft-Excel-2007-and-highe.html");
                    break;
                case "RentaZo.DocConverters.MSExcel.MSExcelConverter":
                    HelpHelper.ShowHelp("Microsoft-Excel-documents-XLS.html");
                    break;
                case "RentaZo.DocConverters.PPTX.PPTXConverter":
                    HelpHelper.ShowHelp("Microsoft-Powerpoint-2007-PPTX.html");
                    break;
                case "RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter":
                    HelpHelper.ShowHelp("Microsoft-Powerpoint-PPT.html");
                    break;
                case "RentaZo.DocConverters.DOCX.DOCXConverter":
                    HelpHelper.ShowHelp("Microsoft-Word-2007-and-higher.html");
                    break;
                case "RentaZo.DocConverters.MSWord.MSWordConverter":
                    HelpHelper.ShowHelp("Microsoft-Word-DOC.html");
                    break;
                case "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter":
                    HelpHelper.ShowHelp("Multilingual-Excel-and-delimit.html");
                    break;
                case "RentaZo.DocConverters.MuLiXML.MuLiXMLConverter":
                    HelpHelper.ShowHelp("Multilingual-XML-files.html");
                    break;
                case "RentaZo.DocConverters.XML.XMLConverter":
                    HelpHelper.ShowHelp("XML-eXtensible-Markup-Language.html");
                    break;
                case "RentaZo.DocConverters.INX.InxConverter":
                    HelpHelper.ShowHelp("Adobe-InDesign-Exchange-docume.html");
                    break;
                case "RentaZo.DocConverters.IDML.IdmlConverter":
                    HelpHelper.ShowHelp("Adobe-InDesign-Markup-Language.html");
                    break;
                case "RentaZo.DocConverters.ODT.ODTConverter":
                    HelpHelper.ShowHelp("OpenDocument-Format-ODT-docume.html");
                    break;
                case "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter":
                    HelpHelper.ShowHelp("PDF-Portable-Document-Format-files.html");
                    break;
                case "RentaZo.DocConverters.PSD.PSDConverter":
                    HelpHelper.ShowHelp("Photoshop-files-PSD.html");
                    break;
                case "RentaZo.DocConverters.PlainText.PlainTextConverter":
                    HelpHelper.ShowHelp("Plain-text-files-TXT.html");
                    break;
                case "RentaZo.DocConverters.POFilter.POFilter":
                    HelpHelper.ShowHelp("PO-Gettext-files.html");
                    break;
                case "RentaZo.DocConverters.RegexText.RegexTextConverter":
                    HelpHelper.ShowHelp("Regex-text-filter-Structured-text-files.html");
                    break;
                case "RentaZo.DocConverters.TTX.TTXConverter2":
                    HelpHelper.ShowHelp("SDL-Trados-TagEditor-files.html");
                    break;
                case "RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter":
                    HelpHelper.ShowHelp("SDLXLIFF-files.html");
                    break;
                case "RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter":
                    HelpHelper.ShowHelp("Java-properties-files.html");
                    break;
                case "RentaZo.DocConverters.Json.JsonConverter":
                    HelpHelper.ShowHelp("JavaScript-Object-Notation-JSON.html");
                    break;
                case "RentaZo.DocConverters.TMXFilter.TMXFilter":
                    HelpHelper.ShowHelp("Translation-Memory-Exchange-TMX-files.html");
                    break;
                case "RentaZo.DocConverters.TXML.TXMLConverter":
                    HelpHelper.ShowHelp("TXML-WordFast-XML-files.html");
                    break;
                case "RentaZo.DocConverters.XliffDoc.XliffDocConverter":
                    HelpHelper.ShowHelp("XLIFF-doc-TIPP.html");
                    break;
                case "RentaZo.DocConverters.XLIFF.XLIFFConverter":
                    HelpHelper.ShowHelp("XLIFF-files.html");
                    break;
                case "RentaZo.DocConverters.MIF.MifConverter":
                    HelpHelper.ShowHelp("Adobe-FrameMaker-documents-MIF.html");
                    break;
                case "RentaZo.DocConverters.MIF2.MIF2Converter":
                    HelpHelper.ShowHelp("Adobe-FrameMaker-documents-MI2.html");
                    break;
                case "RentaZo.DocConverters.HTML.HTMLConverter":
                    HelpHelper.ShowHelp("HTML-documents.html");
                    break;
                case "RentaZo.DocConverters.WPMLXLIFF.WPMLXLIFFConverter":
                    HelpHelper.ShowHelp("wpml-xliff-filter.html");
                    break;
                case "RentaZo.DocConverters.Visio.VisioConverter":
                    HelpHelper.ShowHelp("microsoft-visio-2013-vsdx.html");
                    break;
                default:
                    HelpHelper.ShowHelp("Document-import-settings.html");
                    break;
            }
        }

        /// <summary>
        /// The designer sets KeyPreview, so F1 reaches this handler even while a child control has
        /// focus.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

        /// <summary>
        /// OK's designer DialogResult closes the dialog unless validation fails. In that case
        /// DialogResult is set to None so the form stays open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!((ConverterConfiguratorControlBase) actualControl).ValidateContent())
            {
                DialogResult = DialogResult.None;
                return;
            }
            if (handleEdit != null && IsDirty)
            {
                handleEdit(this);
            }
            // Reading Config refreshes editedConfig from the editor before actualConfig.Config and
            // editedConfig.Config are compared for telemetry.
            if (Config != null) DocConverterTelemetryForFilterChange.HandleDocConverterTelemetryInformation(actualConfig.Config, editedConfig.Config);
        }
        #endregion

        /// <summary>
        /// Applies a config chosen in the cascade control. A chained config may switch the form to
        /// the chained filter or be inserted as an unsaved entry; any other config switches to its
        /// own converter and loads it.
        /// </summary>
        private void cascadeFilterControl_ChangeConfig(IConfigurableFilterObject obj)
        {
            // A chained config arriving while another filter is selected switches filterBox under
            // Lock, so its handler does not run a second time. The code then calls SetFilter
            // directly and inserts and selects the new entry.
            if (obj is IChainedConfig && selectedFilter != "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
            {
                ImportConfigWithResourceInfo newConfig = new ImportConfigWithResourceInfo(
                    (DocumentConverterConfigurationBase)obj,
                    RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration"),
                    (obj as DocumentConverterConfigurationBase).ConverterName)
                {
                    IsCustom = true,
                    IsDefault = false,
                    IsRemote = false
                };
                Lock = true;
                filterBox.SelectedItem = filterList.First(r => r.FilterName == "RentaZo.DocConverters.ChainedConverter.ChainedConverter");
                Lock = false;
                SetFilter("RentaZo.DocConverters.ChainedConverter.ChainedConverter");
                Lock = true;
                filterConfigResourcesCombo.Items.Insert(0, newConfig);
                Lock = false;
                // For the chained filter, the config combo has no placeholder, so selecting this
                // entry makes the combo handler load it through SetConfig.
                filterConfigResourcesCombo.SelectedItem = newConfig;
                cascadeConfigDirty = false;
            }
            else
            {
                // In locked edit mode, editedConfig is reused with the base resource info, so the
                // change stays tied to the same stored resource. The pending change is marked
                // dirty.
                if (obj is IChainedConfig && FilterEditModeOnly)
                {
                    ImportConfigWithResourceInfo newConfig = editedConfig;
                    newConfig.SetResourceInfo(actualConfig.GetResourceInfo());
                    newConfig.Config = (DocumentConverterConfigurationBase)obj;
                    // The list-only rebuild keeps the current selection before the new entry is
                    // placed on top.
                    populateConfigList(true);
                    Lock = true;
                    filterConfigResourcesCombo.Items.Insert(0, newConfig);
                    Lock = false;
                    filterConfigResourcesCombo.SelectedItem = newConfig;
                    cascadeConfigDirty = true;
                }
                else if (obj is IChainedConfig)
                {
                    ImportConfigWithResourceInfo newConfig = new ImportConfigWithResourceInfo(
                        (DocumentConverterConfigurationBase)obj,
                        RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration"),
                        (obj as DocumentConverterConfigurationBase).ConverterName)
                    {
                        IsCustom = true,
                        IsDefault = false,
                        IsRemote = false
                    };
                    populateConfigList(true);
                    Lock = true;
                    filterConfigResourcesCombo.Items.Insert(0, newConfig);
                    Lock = false;
                    filterConfigResourcesCombo.SelectedItem = newConfig;
                    cascadeConfigDirty = true;
                }
                else
                {
                    // A non-chained config switches to its own converter. First throws if that
                    // converter is not in filterList.
                    ImportConfigWithResourceInfo newConfig = new ImportConfigWithResourceInfo(
                        (DocumentConverterConfigurationBase)obj,
                        "<Unsaved config>",
                        (obj as DocumentConverterConfigurationBase).ConverterName)
                    {
                        IsCustom = true,
                        IsDefault = false,
                        IsRemote = false
                    };
                    Lock = true;
                    filterBox.SelectedItem = filterList.First(r => r.FilterName == newConfig.ConverterName);
                    Lock = false;
                    SetFilter(newConfig.ConverterName);
                    SetConfig(newConfig);
                    cascadeConfigDirty = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Any change in the editor can flip IsDirty, so the save buttons are re-evaluated.
        /// </summary>
        private void actualControl_ConfigChanged()
        {
            setButtonsStates();
        }

        /// <summary>
        /// The base call raises FormClosing, so the confirmation handler has already run and may
        /// have cancelled before isFormClosed is set.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            isFormClosed = !e.Cancel;
        }

        #region IFilterConfigForm Members

        /// <summary>
        ///     Configuration that is assigned to the current filter.
        /// </summary>
        public IConfigurableFilterObject Configuration
        {
            // Returns a clone, so callers cannot change the form's current config object.
            get { return Config.Config.Clone(); }
        }

        public ImportConfigRepository ConfigRepository
        {
            get { return null; }
        }

        public ConfigInfoCollection ConfigInfoCollection
        {
            get;
            private set;
        }


        /// <summary>
        ///     True if chaining is enabled.
        /// </summary>
        public bool ChainingEnabled
        {
            // Chaining is off only in locked edit mode with a non-chained filter.
            get
            {
                if (this.FilterEditModeOnly && selectedFilter != "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        ///     True if chained config removal is enabled.
        /// </summary>
        public bool ChainedConfigRemovalEnabled
        {
            // In locked edit mode on the chained filter, links can be removed only when the chain
            // has more than two configs. For example, a chain of 2 returns false and a chain of 3
            // returns true.
            get
            {
                if (!this.ChainingEnabled)
                {
                    return false;
                }
                if (this.FilterEditModeOnly && selectedFilter == "RentaZo.DocConverters.ChainedConverter.ChainedConverter")
                {
                    if (((IChainedConfig)Config.Config).ChaninedConfigCount <= 2)
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
        }

        #endregion

        public ResourceInfo ResourceInfo
        {
            // Goes through Config, so a dirty form reports the resource info copied into
            // editedConfig.
            get { return Config.GetResourceInfo(); }
        }

        public IDataWithTimestamp ResourceData
        {
            get { return Config.Config; }
        }

        public bool ResourceInfoChanged
        {
            // Any editor or cascade change counts as a resource change.
            get { return IsDirty; }
        }

        public void EnableExtraValidationOnEdit()
        {
        }

        public void AddConfigOption(string key, string value)
        {
            // Forwards the option to the current editor, so an editor must already be loaded.
            actualControl.AddConfigOption(key, value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Generated code

        private Panel panel;
        private Button btnOK;
        private Button btnCancel;
        private Label label;
        private ComboBox filterBox;
        private Button btnHelp;
        private Label lbConfigurarationPath;
        private Button btnSave;
        private ToolTip toolTip1;
        private ComboBox filterConfigResourcesCombo;
        private IContainer components;
        private Button btnSaveConfigAsNew;
        private CascadeFilterControl cascadeFilterControl;
        /// <summary>
        /// Set by the cascade handler when a chained config is inserted without switching filters.
        /// For the chained filter, IsDirty reads it.
        /// </summary>
        private bool cascadeConfigDirty;
        /// <summary>
        /// When false, multilingual converters are left out of filterList, and chained configs that
        /// contain a multilingual filter are left out of the config combo.
        /// </summary>
        private bool allowMultilingualFilters;
        /// <summary>
        /// Set through LockFilterAndConfig while an editor exists. It disables OK and the save
        /// buttons and suppresses the unsaved-changes prompt.
        /// </summary>
        private bool readOnly;

        /// <summary>
        /// Designer layout for the dialog's controls. OnLoad later recomputes the panel bounds, the
        /// square save buttons and the config combo width.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DocConverterConfigFormReused));
            this.panel = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label = new System.Windows.Forms.Label();
            this.filterBox = new System.Windows.Forms.ComboBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lbConfigurarationPath = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.filterConfigResourcesCombo = new System.Windows.Forms.ComboBox();
            this.btnSaveConfigAsNew = new System.Windows.Forms.Button();
            this.cascadeFilterControl = new CascadeFilterControl();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.panel.Location = new System.Drawing.Point(8, 80);
            this.panel.Margin = new System.Windows.Forms.Padding(0);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(504, 614);
            this.panel.TabIndex = 7;
            this.panel.TabStop = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(256, 697);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(82, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "&OK";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(344, 697);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "&Cancel";
            // 
            // label
            // 
            this.label.Location = new System.Drawing.Point(8, 8);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(148, 20);
            this.label.TabIndex = 0;
            this.label.Text = "&Filter";
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterBox
            // 
            this.filterBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.filterBox.ItemHeight = 13;
            this.filterBox.Location = new System.Drawing.Point(156, 8);
            this.filterBox.Name = "filterBox";
            this.filterBox.Size = new System.Drawing.Size(356, 21);
            this.filterBox.TabIndex = 1;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(432, 697);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(82, 23);
            this.btnHelp.TabIndex = 10;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // lbConfigurarationPath
            // 
            this.lbConfigurarationPath.Location = new System.Drawing.Point(8, 32);
            this.lbConfigurarationPath.Name = "lbConfigurarationPath";
            this.lbConfigurarationPath.Size = new System.Drawing.Size(148, 20);
            this.lbConfigurarationPath.TabIndex = 2;
            this.lbConfigurarationPath.Text = "Filter configuration";
            this.lbConfigurarationPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSave.BackgroundImage")));
            this.btnSave.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSave.Location = new System.Drawing.Point(463, 31);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(24, 24);
            this.btnSave.TabIndex = 4;
            this.btnSave.UseVisualStyleBackColor = true;
            // 
            // filterConfigResourcesCombo
            // 
            this.filterConfigResourcesCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterConfigResourcesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.filterConfigResourcesCombo.FormattingEnabled = true;
            this.filterConfigResourcesCombo.Location = new System.Drawing.Point(156, 32);
            this.filterConfigResourcesCombo.Name = "filterConfigResourcesCombo";
            this.filterConfigResourcesCombo.Size = new System.Drawing.Size(304, 21);
            this.filterConfigResourcesCombo.TabIndex = 3;
            // 
            // btnSaveConfigAsNew
            // 
            this.btnSaveConfigAsNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveConfigAsNew.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSaveConfigAsNew.BackgroundImage")));
            this.btnSaveConfigAsNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSaveConfigAsNew.Location = new System.Drawing.Point(489, 31);
            this.btnSaveConfigAsNew.Margin = new System.Windows.Forms.Padding(0);
            this.btnSaveConfigAsNew.Name = "btnSaveConfigAsNew";
            this.btnSaveConfigAsNew.Size = new System.Drawing.Size(24, 24);
            this.btnSaveConfigAsNew.TabIndex = 5;
            this.btnSaveConfigAsNew.UseVisualStyleBackColor = true;
            // 
            // cascadeFilterControl
            // 
            this.cascadeFilterControl.Location = new System.Drawing.Point(8, 59);
            this.cascadeFilterControl.Margin = new System.Windows.Forms.Padding(0);
            this.cascadeFilterControl.Name = "cascadeFilterControl";
            this.cascadeFilterControl.Size = new System.Drawing.Size(501, 15);
            this.cascadeFilterControl.TabIndex = 6;
            // 
            // DocConverterConfigForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(522, 725);
            this.Controls.Add(this.cascadeFilterControl);
            this.Controls.Add(this.btnSaveConfigAsNew);
            this.Controls.Add(this.filterConfigResourcesCombo);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lbConfigurarationPath);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.filterBox);
            this.Controls.Add(this.label);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panel);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(538, 764);
            this.Name = "DocConverterConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Document import settings";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Shows the dialog modally and returns the standard dialog result.
        /// </summary>
        DialogResult IResourceEditForm.ShowDialog()
        {
            return ShowDialog();
        }
    }
}
