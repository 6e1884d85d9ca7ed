/*
 * Runs the dialog for creating, cloning, importing or viewing a chained filter configuration
 * resource made of two filters, each with an optional stored configuration. The first filter combo
 * lists only converters that can lead a chain and accept some follower, and choosing one rebuilds
 * the second filter combo from converters whose chaining rules fit after it. Two
 * ResourceListController instances fill separate binding lists of "FilterConfigs" resources. On
 * each InfoListChanged the matching list is narrowed to the chosen filter's name, sorted, and
 * copied into its config combo behind a blank entry that stands for default settings. The
 * Configuration property then builds the chained converter's default configuration and adds one
 * configuration per chosen filter, loading stored ones through ClientResourceManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.ResFx;

using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.Common.Data;
using RentaZo.Controls;
using RentaZo.Common;

using ResourceUI = RentaZo.Common.ResFx.ResourceUI;

namespace RentaZo.DocConverterConfiguration.ResFx
{
    /// <summary>
    /// Property form for filter config.
    /// </summary>
    [DesignerCategory("Form")]
    public class ChainedFilterConfigResourcePropertyForm : LightResourcePropertyFormBase, IFilterConfigCreatorForm
    {
        /// <summary>
        /// the resource list for the first filter
        /// </summary>
        SortableBindingList<ResourceInfoGui> firstResourceList = new SortableBindingList<ResourceInfoGui>();
        /// <summary>
        /// the filtered resource list for the first filter
        /// </summary>
        SortableBindingList<ResourceInfoGui> firstFilteredResourceList = new SortableBindingList<ResourceInfoGui>();
        /// <summary>
        /// the resource lists for the second filter
        /// </summary>
        SortableBindingList<ResourceInfoGui> secondResourceList = new SortableBindingList<ResourceInfoGui>();
        /// <summary>
        /// the filtered resource list for the second filter
        /// </summary>
        SortableBindingList<ResourceInfoGui> secondFilteredResourceList = new SortableBindingList<ResourceInfoGui>();

        /// <summary>
        /// first resource list controller
        /// </summary>
        private ResourceListController firstResourceListController;

        /// <summary>
        /// second resource list controller
        /// </summary>
        private ResourceListController secondResourceListController;

        /// <summary>
        /// the share remove mode
        /// </summary>
        private ShareRemoveModes shareRemoveMode = ShareRemoveModes.None;

        /// <summary>
        /// the fix and select mode
        /// </summary>
        private bool selectAndFixFilter = false;

        /// <summary>
        /// chained filter converter object
        /// </summary>
        private IDocumentConverter converter;

        /// <summary>
        /// No shown code assigns this container, so Dispose only disposes it if something else
        /// fills it in.
        /// </summary>
        private IContainer components = null;
        protected TableLayoutPanel tableLayoutPanel;
        protected CheckBox cbReadOnly;
        protected Label label1;
        protected TextBox tbDescription;
        protected Label label2;
        protected TextBox tbName;
        protected Label lblFirstFilter;
        /// <summary>
        /// Holds LocalizedConverter items; its selection drives both the second filter list and the
        /// first config list.
        /// </summary>
        private ComboBox listFirstFilters;
        protected Label lblSecondFilter;
        /// <summary>
        /// Holds LocalizedConverter items rebuilt by updateListSecondFilters; it is empty and
        /// disabled while no first filter is chosen.
        /// </summary>
        private ComboBox listSecondFilters;
        protected Label label3;
        protected Label label4;
        /// <summary>
        /// Once filled, index 0 is a blank placeholder meaning the first filter's default
        /// configuration, and later items wrap stored resources for that filter.
        /// </summary>
        private ComboBox listFirstFilterConfig;
        /// <summary>
        /// Same layout as the first config combo: blank default at index 0, then stored resources
        /// matching the second filter.
        /// </summary>
        private ComboBox listSecondFilterConfig;
        /// <summary>
        /// Static note shown under the table layout, outside the filter rows.
        /// </summary>
        private Label label5;

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="resInfo">The filter config resource resInfo.</param>
        /// <param name="handleCommit">The handle commit.</param>
        /// <param name="showMode">The show mode.</param>
        /// <param name="url">URL of the resource to use for remote access.</param>
        /// <param name="selectAndFixFilter">Whether to use the select and fix mode</param>
        public ChainedFilterConfigResourcePropertyForm(FilterConfigResourceInfo resInfo, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string url, bool selectAndFixFilter) :
            base("FilterConfigs", resInfo, handleCommit, showMode, url, false)
        {
            // Must run first, because every later step reads or changes the controls it creates.
            InitializeComponent();
            // Runs after InitializeComponent so that the controls it sets texts on already exist.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.selectAndFixFilter = selectAndFixFilter;

            // Caps the user input lengths: 50 characters for the name and 255 for the description.
            tbName.MaxLength = 50;
            tbDescription.MaxLength = 255;

            // Set up resource icon.
            ResourceIcon = ResourceIconProvider.GetResourceIcon("FilterConfigs");
            ResourceName = ResourceUI.GetResourceItemName("FilterConfigs");

            // The field keeps the chained converter itself; its FilterName is written into the
            // resource and its default configuration is the base that Configuration extends.
            converter = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName("RentaZo.DocConverters.ChainedConverter.ChainedConverter", null);

            // Each filter has its own controller and binding list so the two config combos can be
            // narrowed by different filter names independently.
            firstResourceListController = new ResourceListController("FilterConfigs", null, this, firstResourceList, true);
            firstResourceListController.ListOnlyPublishedForRemote = true;
            // The InfoListChanged handlers are the only place where the config combos are filled.
            firstResourceListController.InfoListChanged += new EventHandler(firstResourceListController_InfoListChanged);

            secondResourceListController = new ResourceListController("FilterConfigs", null, this, secondResourceList, true);
            secondResourceListController.ListOnlyPublishedForRemote = true;
            secondResourceListController.InfoListChanged += new EventHandler(secondResourceListController_InfoListChanged);

            // A leader must be able to be primary and accept at least one kind of follower; with
            // both follower flags false, the tests in updateListSecondFilters would reject every
            // candidate.
            List<LocalizedConverter> allConvertersThatCanBeThePrimaryConverter = new List<LocalizedConverter>();
            // Inside this loop the variable named converter hides the field, so the field still
            // holds the chained converter afterwards.
            foreach (IDocumentConverter converter in DocumentConverterFactoryProvider.Instance.GetAllConverters())
            {
                // The default configuration is built with null arguments only to read its
                // ChainingInformation.
                ChainingInformation chainingInformation = converter.GetDefaultConfiguration(null,null).ChainingInformation;
                if (chainingInformation.CanBePrimary)
                {
                    if ((chainingInformation.AllowsFollowingNonTagging) || chainingInformation.AllowsFollowingTagging)
                    {
                        allConvertersThatCanBeThePrimaryConverter.Add(new LocalizedConverter(converter));
                    }
                }
            }
            listFirstFilters.Items.AddRange(LocalizedConverter.SortForUiBasedOnName(allConvertersThatCanBeThePrimaryConverter));
            // No first filter is selected yet, so this empties and disables the second filter and
            // second config combos.
            updateListSecondFilters();

            // no selected filter
            listFirstFilters.SelectedIndex = -1;
            listSecondFilters.SelectedIndex = -1;

            // The title and the locked controls depend on the show mode; New also disables the
            // read-only checkbox.
            if (ShowMode == ShowModeEnum.New)
            {
                Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-New", "FilterConfigs");
                cbReadOnly.Enabled = false;
            }
            else if (ShowMode == ShowModeEnum.Clone)
            {
                Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", "FilterConfigs");
            }
            else if (ShowMode == ShowModeEnum.View)
            {
                Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources");
                // In View mode only the first filter combo is locked; name, description, the
                // config combos and the second filter stay editable.
                listFirstFilters.Enabled = false;
            }
            else if (ShowMode == ShowModeEnum.ReadOnlyView)
            {
                Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources");
                // ReadOnlyView locks every input: the text boxes, the checkbox and all four
                // combos.
                tbName.ReadOnly = tbDescription.ReadOnly = true;
                cbReadOnly.Enabled = false;

                listFirstFilters.Enabled = false;
                listFirstFilterConfig.Enabled = false;
                listSecondFilters.Enabled = false;
                listSecondFilterConfig.Enabled = false;
            }
            else if (ShowMode == ShowModeEnum.ImportNew)
            {
                // ImportNew leaves name and description editable but locks every filter and config
                // choice.
                Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-ImportNew", "FilterConfigs");
                listFirstFilters.Enabled = false;
                listFirstFilterConfig.Enabled = false;
                listSecondFilters.Enabled = false;
                listSecondFilterConfig.Enabled = false;
            }

            // Focus may have no effect while the form is not yet visible, which is why OnShown
            // repeats it.
            tbName.Focus();
        }

        /// <summary>
        /// Updates the list of the second filters.
        /// </summary>
        private void updateListSecondFilters()
        {
            // Without a first filter there are no valid followers, so the second filter and its
            // config combo are cleared and disabled.
            if (listFirstFilters.SelectedIndex == -1)
            {
                listSecondFilters.Items.Clear();
                listSecondFilters.Enabled = false;
                listSecondFilterConfig.Enabled = false;
                listSecondFilters.SelectedIndex = -1;
                // Still executed so the second config combo is rebuilt; applyFilter then yields an
                // empty list because no second filter is selected, leaving only the blank entry.
                secondResourceListController.Execute(ServerUrl);
                return;
            }
            // The previous choice is remembered by FilterName because the combo items are
            // recreated below, so object identity cannot be reused.
            string oldFilterName = listSecondFilters.SelectedIndex == -1 ? "" : (listSecondFilters.SelectedItem as LocalizedConverter).Converter.FilterName;
            listSecondFilters.Items.Clear();
            listSecondFilters.Enabled = true;
            listSecondFilterConfig.Enabled = true;

            // The first filter's chaining rules decide which converters may follow it.
            ChainingInformation chaningInformation = (listFirstFilters.SelectedItem as LocalizedConverter).Converter.GetDefaultConfiguration(null,null).ChainingInformation;
            List<LocalizedConverter> allConvertersThatCanBeTheNextConverter = new List<LocalizedConverter>();
            foreach (IDocumentConverter converter in DocumentConverterFactoryProvider.Instance.GetAllConverters())
            {
                ChainingInformation currentChainingInformation = converter.GetDefaultConfiguration(null,null).ChainingInformation;
                // A candidate must be allowed inside a chain at all before its tagging kind is
                // checked.
                if (currentChainingInformation.CanApperInsideChain)
                {
                    // With null rules every candidate passes. Example: a leader with
                    // AllowsFollowingNonTagging false and AllowsFollowingTagging true admits a
                    // tagging candidate (IsTagging passes this test, AllowsFollowingTagging passes
                    // the next) and rejects a non-tagging one here.
                    if (chaningInformation == null || chaningInformation.AllowsFollowingNonTagging || currentChainingInformation.IsTagging)
                    {
                        if (chaningInformation == null || chaningInformation.AllowsFollowingTagging || !currentChainingInformation.IsTagging)
                        {
                            allConvertersThatCanBeTheNextConverter.Add(new LocalizedConverter(converter));
                        }
                    }
                }
            }
            listSecondFilters.Items.AddRange(LocalizedConverter.SortForUiBasedOnName(allConvertersThatCanBeTheNextConverter));
            // The old filter is looked up after sorting, as the sort changes the positions.
            int newFilterIndex = -1;
            // Keeps the last match; with no match the index stays -1, leaving no second filter
            // selected, which ValidateContentOnChange rejects.
            for (int i = 0; i < listSecondFilters.Items.Count; i++)
            {
                if ((listSecondFilters.Items[i] as LocalizedConverter).Converter.FilterName == oldFilterName)
                {
                    newFilterIndex = i;
                }
            }
            listSecondFilters.SelectedIndex = newFilterIndex;
            // Called explicitly because setting SelectedIndex to the value it already has, such as
            // -1 to -1, raises no change event that would refresh the second config combo.
            secondResourceListController.Execute(ServerUrl);
        }

        /// <summary>
        /// Called when resource info list has been changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void firstResourceListController_InfoListChanged(object sender, EventArgs e)
        {
            // Index 0 selects the first filter's lists and combo.
            resourceListController_InfoListChanged(0);
        }

        /// <summary>
        /// Called when resource info list has been changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void secondResourceListController_InfoListChanged(object sender, EventArgs e)
        {
            // Index 1 selects the second filter's lists and combo.
            resourceListController_InfoListChanged(1);
        }
        /// <summary>
        /// Called when resource info list has been changed.
        /// </summary>
        /// <param name="filterIndex">The index of the filter whose list has changed.</param>
        private void resourceListController_InfoListChanged(int filterIndex)
        {
            // Filtering runs first so the loop below reads the current filtered list for this
            // filter.
            applyFilter(filterIndex);
            ComboBox resourceList = filterIndex == 0 ? listFirstFilterConfig : listSecondFilterConfig;
            resourceList.BeginUpdate();
            // Index 0 is the blank default and -1 means nothing is selected; otherwise the chosen
            // resource's Guid is kept so the choice survives the rebuild. Example: a resource at
            // index 3 that moves to position 5 is selected at 5 afterwards.
            Guid selectedGuid = resourceList.SelectedIndex <= 0 ? Guid.Empty : (resourceList.SelectedItem as ResourceInfoGuiInListbox).ResourceInfo.Guid;
            resourceList.Items.Clear();
            // Blank placeholder at index 0, which Configuration treats as "use the filter's
            // default configuration".
            resourceList.Items.Add(ResourceInfoGuiInListbox.CreateWithCustomText(""));
            int index = 1;
            int newlySelectedIndex = 0;
            foreach (ResourceInfoGui item in (filterIndex == 0 ? firstFilteredResourceList : secondFilteredResourceList))
            {
                if (item.ResourceInfo.Guid.Equals(selectedGuid))
                {
                    newlySelectedIndex = index;
                }
                resourceList.Items.Add(new ResourceInfoGuiInListbox(item.ResourceInfo));
                index++;
            }
            resourceList.EndUpdate();
            // Set after EndUpdate; if the remembered resource is gone, index 0 is chosen. A
            // changed index raises SelectedIndexChanged, which reaches ContentChanged and marks
            // the form changed.
            resourceList.SelectedIndex = newlySelectedIndex;
        }

        /// <summary>
        /// Applies the filter.
        /// </summary>
        private void applyFilter(int filterIndex)
        {
            // Index 0 means the first filter; any other value is handled as the second.
            if (filterIndex == 0)
            {
                if (listFirstFilters.SelectedItem == null)
                {
                    // With no filter chosen, an empty list replaces the filtered one, so the combo
                    // ends up with only the blank entry.
                    firstFilteredResourceList = new SortableBindingList<ResourceInfoGui>();
                    return;
                }
                ChainedFilterConfigResourcePropertyForm chainedFilterConfigResourcePropertyForm = this;
                ClientResourceManager clientResourceManager = ClientResourceManager.Instance;
                SortableBindingList<ResourceInfoGui> list = firstResourceList; 
                FilterConfigResourceFilterInfo filterInfo = new FilterConfigResourceFilterInfo();
                filterInfo.FilterName = (listFirstFilters.SelectedItem as LocalizedConverter).Converter.FilterName;
                // The controller's unfiltered list is left as is; the field receives whatever
                // ApplyFilterOnList returns for the chosen filter name.
                chainedFilterConfigResourcePropertyForm.firstFilteredResourceList = clientResourceManager.ApplyFilterOnList(list, filterInfo);
                
                // Order: local resources first, then remote ones grouped by PathURL, then by Name.
                // Example: local "Zeta" comes before remote "Alpha", and remote items from the
                // same URL are ordered by name.
                firstFilteredResourceList.CustomSort(delegate(ResourceInfoGui x, ResourceInfoGui y)
                {
                    //local resources go to the top
                    if (x.IsLocal() && !y.IsLocal())
                    {
                        return -1;
                    }
                    if (!x.IsLocal() && y.IsLocal())
                    {
                        return 1;
                    }
                    if (!x.IsLocal() && !y.IsLocal() && x.PathURL != y.PathURL)
                    {
                        return x.PathURL.CompareTo(y.PathURL);
                    }
                    return x.Name.CompareTo(y.Name);
                });
            }
            else
            {
                // Mirrors the first-filter branch using the second filter's selection and lists.
                if (listSecondFilters.SelectedItem == null)
                {
                    secondFilteredResourceList = new SortableBindingList<ResourceInfoGui>();
                    return;
                }
                ChainedFilterConfigResourcePropertyForm chainedFilterConfigResourcePropertyForm = this;
                ClientResourceManager clientResourceManager = ClientResourceManager.Instance;
                SortableBindingList<ResourceInfoGui> list = secondResourceList; 
                FilterConfigResourceFilterInfo filterInfo = new FilterConfigResourceFilterInfo();
                filterInfo.FilterName = (listSecondFilters.SelectedItem as LocalizedConverter).Converter.FilterName;
                chainedFilterConfigResourcePropertyForm.secondFilteredResourceList = clientResourceManager.ApplyFilterOnList(list, filterInfo);

                secondFilteredResourceList.CustomSort(delegate(ResourceInfoGui x, ResourceInfoGui y)
                {
                    //local resources go to the top
                    if (x.IsLocal() && !y.IsLocal())
                    {
                        return -1;
                    }
                    if (!x.IsLocal() && y.IsLocal())
                    {
                        return 1;
                    }
                    if (!x.IsLocal() && !y.IsLocal() && x.PathURL != y.PathURL)
                    {
                        return x.PathURL.CompareTo(y.PathURL);
                    }
                    return x.Name.CompareTo(y.Name);
                });
            }
        }

        #region Specific things only for filter config

        /// <summary>
        /// Sets the share remove mode
        /// </summary>
        public ShareRemoveModes ShareRemoveMode
        {
            // Only the Clone mode accepts a share or remove mode; in any other mode, setting
            // anything but None throws.
            set
            {
                // Can only be passed in clone dialog
                if (ShowMode != ShowModeEnum.Clone && value != ShareRemoveModes.None)
                    throw new InvalidOperationException("Share/remove only applicable to clone show mode");

                shareRemoveMode = value;

                // Outside Clone mode the value can only be None, so the title is left unchanged.
                if (ShowMode == ShowModeEnum.Clone)
                {
                    if (shareRemoveMode == ShareRemoveModes.None)
                        Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", "FilterConfigs");
                    else if (shareRemoveMode == ShareRemoveModes.Remove)
                        Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Remove", "AllResources");
                    else if (shareRemoveMode == ShareRemoveModes.Share)
                        Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Share", "AllResources");
                }
            }
        }

        #endregion

        #region Overriden functions
        /// <summary>
        /// update the data from the controls
        /// </summary>
        protected override void UpdateDataFromControls()
        {
            // Copies name, description, read-only flag, the chained converter's filter name and
            // the first filter's name into the resource; it dereferences the first filter
            // selection, which ValidateContentOnChange requires.
            ResourceInfo.Name = tbName.Text;
            ResourceInfo.Description = tbDescription.Text;
            ResourceInfo.IsReadonly = cbReadOnly.Checked;
            (ResourceInfo as FilterConfigResourceInfo).FilterName = converter.FilterName;
            (ResourceInfo as FilterConfigResourceInfo).FirstFilterConfigurationConverterName = ((LocalizedConverter)listFirstFilters.SelectedItem).Converter.FilterName;
        }

        /// <summary>
        /// called when the content has been changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        void ContentChanged(object sender, EventArgs e)
        {
            // Every wired input marks the form changed; only the two filter combos also trigger
            // reloads.
            SetChanged();
            if (sender == listFirstFilters)
            {
                // A new first filter refreshes its config list through the controller and rebuilds
                // the set of allowed second filters.
                firstResourceListController.Execute(ServerUrl);
                updateListSecondFilters();
                return;
            }
            if (sender == listSecondFilters)
            {
                // A new second filter only needs its own config list refreshed; the first side is
                // unaffected.
                secondResourceListController.Execute(ServerUrl);
                return;
            }
        }

        /// <summary>
        /// validates the content
        /// </summary>
        /// <returns>true if the content is valid, false otherwise</returns>
        protected override bool ValidateContentOnChange()
        {
            // The name must be non-empty and both filters chosen; the config combos are optional
            // because blank means the default configuration.
            if (tbName.Text.Length == 0)
            {
                return false;
            }
            if (listFirstFilters.SelectedItem == null)
            {
                return false;
            }
            if (listSecondFilters.SelectedItem == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Shown"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnShown(EventArgs e)
        {
            // Focus is set again here because the form is now visible and the call in the
            // constructor may have had no effect.
            base.OnShown(e);
            tbName.Focus();
        }
        #endregion

        /// <summary>
        /// Returns the config instance of the converter
        /// </summary>
        public DocumentConverterConfigurationBase Configuration
        {
            get
            {
                // Starts from the chained converter's default configuration, to which the two
                // filter configurations are added in order.
                DocumentConverterConfigurationBase config = converter.GetDefaultConfiguration(null,null);

                // Looks the converter up again by filter name through the factory instead of
                // reusing the combo item's instance.
                IDocumentConverter firstFilter = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName((listFirstFilters.SelectedItem as LocalizedConverter).Converter.FilterName, null);
                DocumentConverterConfigurationBase firstFilterConfig = null;
                // A SelectedIndex below 1 covers both the blank entry (0) and no selection (-1),
                // and both use the filter's default configuration.
                if (listFirstFilterConfig.SelectedIndex < 1)
                {
                    firstFilterConfig = firstFilter.GetDefaultConfiguration(null,null);
                }
                else
                {
                    // Tracks whether OpenResource succeeded so that the finally block closes only
                    // a resource that was opened.
                    bool opened = false;
                    ResourceInfo resInfo = (listFirstFilterConfig.SelectedItem as ResourceInfoGuiInListbox).ResourceInfo;
                    try
                    {
                        // Opens the stored resource before reading its data and closes it in
                        // finally.
                        ClientResourceManager.Instance.OpenResource(resInfo.Url, "FilterConfigs", resInfo.Guid);
                        opened = true;
                        firstFilterConfig = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(resInfo.Url, "FilterConfigs", resInfo.Guid);
                    }
                    catch (RemoteResourceMissingException)
                    {
                        // this should not be happening
                        bool updateSucceeded = ClientResourceManager.Instance.GetLatestWithAutoShownProgress(resInfo.Url, "FilterConfigs", resInfo.Guid, true);
                        // On RemoteResourceMissingException the latest version is fetched with
                        // progress shown; if that returns false, the original exception is
                        // rethrown to the caller.
                        if (!updateSucceeded)
                        {
                            // if there was a user cancellation which was opted to be disregarded from the update source wizard
                            // then it is not expected to get another exception again, since the filter cannot be excluded from the configuration
                            throw;
                        }

                        // After a successful update the data is read again under the same URL,
                        // kind and Guid.
                        firstFilterConfig = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(resInfo.Url, "FilterConfigs", resInfo.Guid);
                    }
                    finally
                    {
                        if (opened)
                        {
                            // Runs on success and on a propagating exception, so an opened
                            // resource is always closed.
                            ClientResourceManager.Instance.CloseResource(resInfo.Url, resInfo.Guid);
                        }
                    }
                }
                (config as IChainedConfig).AddFilterConfiguration(firstFilter.GetType().ToString(), firstFilterConfig);

                // Same steps as for the first filter, using the second filter combo and its config
                // combo.
                IDocumentConverter secondFilter = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName((listSecondFilters.SelectedItem as LocalizedConverter).Converter.FilterName, null);
                DocumentConverterConfigurationBase secondFilterConfig = null;
                if (listSecondFilterConfig.SelectedIndex < 1)
                {
                    secondFilterConfig = secondFilter.GetDefaultConfiguration(null,null);
                }
                else
                {
                    // Same open/close tracking as for the first filter configuration.
                    bool opened = false;
                    ResourceInfo resInfo = (listSecondFilterConfig.SelectedItem as ResourceInfoGuiInListbox).ResourceInfo;
                    try
                    {
                        ClientResourceManager.Instance.OpenResource(resInfo.Url, "FilterConfigs", resInfo.Guid);
                        opened = true;
                        secondFilterConfig = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(resInfo.Url, "FilterConfigs", resInfo.Guid);
                    }
                    catch (RemoteResourceMissingException)
                    {
                        // this should not be happening
                        bool updateSucceeded = ClientResourceManager.Instance.GetLatestWithAutoShownProgress(resInfo.Url, "FilterConfigs", resInfo.Guid, true);
                        // Same update-then-rethrow rule as for the first filter.
                        if (!updateSucceeded)
                        {
                            // if there was a user cancellation which was opted to be disregarded from the update source wizard
                            // then it is not expected to get another exception again, since the filter cannot be excluded from the configuration
                            throw;
                        }

                        secondFilterConfig = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(resInfo.Url, "FilterConfigs", resInfo.Guid);
                    }
                    finally
                    {
                        if (opened)
                        {
                            // Closes the second resource on every exit path once it was opened.
                            ClientResourceManager.Instance.CloseResource(resInfo.Url, resInfo.Guid);
                        }
                    }
                }
                (config as IChainedConfig).AddFilterConfiguration(secondFilter.GetType().ToString(), secondFilterConfig);
                // The result holds the first filter's configuration and then the second's, each
                // keyed by the full runtime type name of its converter.
                return config;
            }
        }

        /// <summary>
        /// shows the help
        /// </summary>
        protected override void ShowHelp()
        {
            // Opens the help page for creating a filter cascade.
            HelpHelper.ShowHelp("Create-new-filter-cascading.html");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only during explicit disposal, then lets the base
            // form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.tbName = new TextBox();
            this.label1 = new Label();
            this.tbDescription = new TextBox();
            this.lblFirstFilter = new Label();
            this.label2 = new Label();
            this.listFirstFilters = new ComboBox();
            this.cbReadOnly = new CheckBox();
            this.lblSecondFilter = new Label();
            this.listSecondFilters = new ComboBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.listFirstFilterConfig = new ComboBox();
            this.listSecondFilterConfig = new ComboBox();
            this.label5 = new Label();
            this.pnlButtons.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Location = new Point(0, 348);
            this.pnlButtons.Size = new Size(568, 36);
            // 
            // pnlTop
            // 
            this.pnlTop.Size = new Size(556, 52);
            this.pnlTop.TabIndex = 2;
            // 
            // BCancel
            // 
            this.BCancel.Location = new Point(336, 8);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new Point(452, 8);
            // 
            // bOK
            // 
            this.bOK.Location = new Point(220, 8);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.tbName, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.tbDescription, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.lblFirstFilter, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.listFirstFilters, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.cbReadOnly, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.lblSecondFilter, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.listSecondFilters, 1, 5);
            this.tableLayoutPanel.Controls.Add(this.label3, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.label4, 0, 6);
            this.tableLayoutPanel.Controls.Add(this.listFirstFilterConfig, 1, 4);
            this.tableLayoutPanel.Controls.Add(this.listSecondFilterConfig, 1, 6);
            this.tableLayoutPanel.Location = new Point(8, 68);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 7;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 43F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 43F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 43F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new Size(556, 249);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // tbName
            // 
            this.tbName.Anchor = AnchorStyles.Left;
            this.tbName.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.tbName.Location = new Point(130, 3);
            this.tbName.Margin = new Padding(0);
            this.tbName.Name = "tbName";
            this.tbName.Size = new Size(426, 24);
            this.tbName.TabIndex = 0;
            this.tbName.TextChanged += new EventHandler(this.ContentChanged);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Left;
            this.label1.Location = new Point(0, 5);
            this.label1.Margin = new Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(130, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "&Name";
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new Point(130, 30);
            this.tbDescription.Margin = new Padding(0);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new Size(426, 37);
            this.tbDescription.TabIndex = 1;
            this.tbDescription.TextChanged += new EventHandler(this.ContentChanged);
            // 
            // lblFirstFilter
            // 
            this.lblFirstFilter.Anchor = AnchorStyles.Left;
            this.lblFirstFilter.Location = new Point(0, 108);
            this.lblFirstFilter.Margin = new Padding(0);
            this.lblFirstFilter.Name = "lblFirstFilter";
            this.lblFirstFilter.Size = new Size(130, 20);
            this.lblFirstFilter.TabIndex = 3;
            this.lblFirstFilter.Text = "&First filter";
            // 
            // label2
            // 
            this.label2.Location = new Point(0, 30);
            this.label2.Margin = new Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(130, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "&Description";
            // 
            // listFirstFilters
            // 
            this.listFirstFilters.Anchor = AnchorStyles.Left;
            this.listFirstFilters.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listFirstFilters.FormattingEnabled = true;
            this.listFirstFilters.Location = new Point(130, 107);
            this.listFirstFilters.Margin = new Padding(0);
            this.listFirstFilters.Name = "listFirstFilters";
            this.listFirstFilters.Size = new Size(426, 21);
            this.listFirstFilters.TabIndex = 3;
            this.listFirstFilters.SelectedIndexChanged += new EventHandler(this.ContentChanged);
            // 
            // cbReadOnly
            // 
            this.cbReadOnly.Location = new Point(130, 73);
            this.cbReadOnly.Margin = new Padding(0);
            this.cbReadOnly.Name = "cbReadOnly";
            this.cbReadOnly.Size = new Size(426, 20);
            this.cbReadOnly.TabIndex = 2;
            this.cbReadOnly.Text = "R&ead-only";
            this.cbReadOnly.CheckedChanged += new EventHandler(this.ContentChanged);
            // 
            // lblSecondFilter
            // 
            this.lblSecondFilter.Anchor = AnchorStyles.Left;
            this.lblSecondFilter.Location = new Point(0, 181);
            this.lblSecondFilter.Margin = new Padding(0);
            this.lblSecondFilter.Name = "lblSecondFilter";
            this.lblSecondFilter.Size = new Size(130, 20);
            this.lblSecondFilter.TabIndex = 4;
            this.lblSecondFilter.Text = "&Second filter";
            // 
            // listSecondFilters
            // 
            this.listSecondFilters.Anchor = AnchorStyles.Left;
            this.listSecondFilters.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listSecondFilters.FormattingEnabled = true;
            this.listSecondFilters.Location = new Point(130, 180);
            this.listSecondFilters.Margin = new Padding(0);
            this.listSecondFilters.Name = "listSecondFilters";
            this.listSecondFilters.Size = new Size(426, 21);
            this.listSecondFilters.TabIndex = 5;
            this.listSecondFilters.SelectedIndexChanged += new EventHandler(this.ContentChanged);
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Left;
            this.label3.Location = new Point(0, 136);
            this.label3.Margin = new Padding(0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(130, 37);
            this.label3.TabIndex = 6;
            this.label3.Text = "First filter configuration (optional)";
            // 
            // label4
            // 
            this.label4.Anchor = AnchorStyles.Left;
            this.label4.Location = new Point(0, 209);
            this.label4.Margin = new Padding(0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(130, 37);
            this.label4.TabIndex = 7;
            this.label4.Text = "Second filter configuration (optional)";
            // 
            // listFirstFilterConfig
            // 
            this.listFirstFilterConfig.Anchor = AnchorStyles.Left;
            this.listFirstFilterConfig.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listFirstFilterConfig.FormattingEnabled = true;
            this.listFirstFilterConfig.Location = new Point(130, 144);
            this.listFirstFilterConfig.Margin = new Padding(0);
            this.listFirstFilterConfig.Name = "listFirstFilterConfig";
            this.listFirstFilterConfig.Size = new Size(426, 21);
            this.listFirstFilterConfig.TabIndex = 4;
            this.listFirstFilterConfig.SelectedIndexChanged += new EventHandler(this.ContentChanged);
            // 
            // listSecondFilterConfig
            // 
            this.listSecondFilterConfig.Anchor = AnchorStyles.Left;
            this.listSecondFilterConfig.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listSecondFilterConfig.FormattingEnabled = true;
            this.listSecondFilterConfig.Location = new Point(130, 217);
            this.listSecondFilterConfig.Margin = new Padding(0);
            this.listSecondFilterConfig.Name = "listSecondFilterConfig";
            this.listSecondFilterConfig.Size = new Size(426, 21);
            this.listSecondFilterConfig.TabIndex = 6;
            this.listSecondFilterConfig.SelectedIndexChanged += new EventHandler(this.ContentChanged);
            // 
            // label5
            // 
            this.label5.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(238)));
            this.label5.Location = new Point(5, 322);
            this.label5.Name = "label5";
            this.label5.Size = new Size(559, 23);
            this.label5.TabIndex = 3;
            this.label5.Text = "You can add more filters to the chain when you edit the resource later .";
            // 
            // ChainedFilterConfigResourcePropertyForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(572, 384);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ChainedFilterConfigResourcePropertyForm";
            this.ShowInTaskbar = false;
            this.Text = "Resource properties";
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.Controls.SetChildIndex(this.pnlButtons, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.pnlButtons.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
