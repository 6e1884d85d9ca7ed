using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;

using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.Controls.ResFx;

using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverterConfiguration.ResFx;
using RentaZo.Project.ExportPath;
using RentaZo.Project.ProjectTemplate;
using RentaZo.Project.ProjectTemplate.ResourceEditor.Models;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	public partial class ProjectTemplateLangIndependentResEditorControl : UserControl
	{
        /// <summary>
        /// Set once Initialize has run; later calls return at once, even with a different server
        /// URL or resource set.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// True while Initialize fills the controls, so the selection handlers skip the changes
        /// made by code and do not overwrite projectLightResources with them.
        /// </summary>
        private bool initializing;

        private string serverUrl;
        private TemplateLightResources projectLightResources;

        /// <summary>
        /// Backs the FilterConfigColumn drop-down. onFilterConfigurationsChanged also reads it, and
        /// drops any grid row whose id is not in it.
        /// </summary>
        private List<TemplateResourceInfoGuiInListbox> availableFilterConfigs;
        /// <summary>
        /// Set while rows are moved or removed in code. The grid may then validate a half-filled
        /// row, and this stops it from cancelling the move or showing the warning.
        /// </summary>
        private bool blockFilterValidation;
        private bool blockDataBindingCompleteEvent;
        /// <summary>
        /// Set while removeEmptyRows deletes rows, so the current cell moving does not make
        /// CellEnter open the drop-down.
        /// </summary>
        private bool omitCellEnter;

        public ProjectTemplateLangIndependentResEditorControl()
		{
			InitializeComponent();

            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Fills the six combo boxes, the non-translatable list selector and the filter grid from
        /// projectLightResources. After that, user edits are written back into that same object.
        /// </summary>
        public void Initialize(string serverUrl, TemplateLightResources projectLightResources)
        {
            if (initialized)
                return;

            this.serverUrl = serverUrl;
            this.projectLightResources = projectLightResources;

            // Must be set before any populate call, because setting SelectedItem or SelectedIndex
            // raises cbResourceList_SelectedIndexChanged.
            initializing = true;

            populateResourceLists(cbTMSettings, getResourceInfos("TMSettings"), projectLightResources.TMSettings, true);
            populateResourceLists(cbLiveDocsSettings, getResourceInfos("CorpusSettings"), projectLightResources.CorpusSettings, true);
            populateResourceLists(cbLQASettings, getResourceInfos("LQA"), projectLightResources.LQASettings, false);
            populateResourceLists(cbFontSubstituionSettings, getResourceInfos("FontSubstitution"), projectLightResources.FontSubstitution, false);

            // export path rules
            var rules = getResourceInfos("PathRules");
            // The shared path rules are split by RuleType into the file combo and the folder
            // combo.
            populateResourceLists(cbFileExportPathRules, rules.Where(r => (r as ExportPathResourceInfo).RuleType == ExportPathResourceInfo.ExportPathRuleType.File),
                projectLightResources.FileExportPathRule, true);
            populateResourceLists(cbFolderExportPathRules, rules.Where(r => (r as ExportPathResourceInfo).RuleType == ExportPathResourceInfo.ExportPathRuleType.Folder),
                projectLightResources.FolderExportPathRule, true);

            // non-translatable lists
            List<LangIndependentResourceInfo> availableNonTranslatableLists = new List<LangIndependentResourceInfo>();
            List<LangIndependentResourceInfo> selectedNonTranslatableLists = new List<LangIndependentResourceInfo>();

            // ToDictionary throws if two resources share a Guid.
            var notTranslatableListsLcl = getResourceInfos("NonTrans").ToDictionary(r => r.Guid, r => r);

            foreach (ResourceInfo rsrc in notTranslatableListsLcl.Values)
            {
                availableNonTranslatableLists.Add(new LangIndependentResourceInfo(rsrc.Guid, rsrc.Name, false, rsrc.Url,
                    rsrc.Url != serverUrl));
            }

            foreach (TemplateLightResourceWithPrimaryInfo rsrcFromTemplate in projectLightResources.NonTranslatableLists)
            {
                // Entries are matched by Guid, and the current name replaces the stored one. This
                // changes the template entry in place.
                if (notTranslatableListsLcl.ContainsKey(rsrcFromTemplate.ResourceId))
                    rsrcFromTemplate.ResourceName = notTranslatableListsLcl[rsrcFromTemplate.ResourceId].Name;

                // The template stores a null Url for resources on the current server, so an empty
                // Url is not treated as a different location.
                selectedNonTranslatableLists.Add(new LangIndependentResourceInfo(rsrcFromTemplate.ResourceId, rsrcFromTemplate.ResourceName, rsrcFromTemplate.IsPrimary, rsrcFromTemplate.Url, 
                    !string.IsNullOrEmpty(rsrcFromTemplate.Url) && rsrcFromTemplate.Url != serverUrl));
            }

            System.Windows.Controls.Control nonTransListSelectorContent = null;
            LangIndependentResourceSelectorContentInfo vmInfo = new LangIndependentResourceSelectorContentInfo(availableNonTranslatableLists, selectedNonTranslatableLists, onNonTransListSelectionChanged);
            nonTransListSelectorContent = new LangIndependentResourceSelectorView(vmInfo);
            ehNonTranslatableLists.Child = nonTransListSelectorContent;

            // filter configurations
            populateFilterConfigurationGrid();

            // Reached only if every step succeeded; if one throws, initialized stays false.
            initializing = false;
            initialized = true;
        }

        /// <summary>
        /// After this call ehNonTranslatableLists is null.
        /// </summary>
        public void UnInit()
        {
            ElementHostHelper.DisposeElementHost(ehNonTranslatableLists);
            ehNonTranslatableLists = null;
        }

        #region Binding data to controls

        /// <summary>
        /// An empty serverUrl means the local client. Local resources are listed first, then
        /// client-side remote ones, and a Guid already present keeps the local entry. Example:
        /// local {A, B} plus client {B, C} gives {A, B, C}, with B taken from the local list.
        /// </summary>
        private IEnumerable<ResourceInfo> getResourceInfos(string resourceType)
        {
            if (string.IsNullOrEmpty(serverUrl))
            {
                // in LocalClient we fetch resources from local resource manager and the client one
                List<ResourceInfo> allResInfos = ResourceManager.Instance.ListResources(resourceType, (ResourceFilterInfo)null);
                HashSet<Guid> serverResIds = new HashSet<Guid>(allResInfos.Select(r => r.Guid));

                List<ResourceInfo> clientResInfos = ClientResourceManager.Instance.ListRemoteResources(resourceType);
                foreach (ResourceInfo clientResInfo in clientResInfos)
                {
                    if (serverResIds.Add(clientResInfo.Guid))
                        allResInfos.Add(clientResInfo);
                }

                return allResInfos;
            }
            else
            {
                List<ResourceInfo> resInfos = RemotingObjectFactory.GetServerServerResourceManager(serverUrl, RemotingGuiBehavior.NoShow)
                    .ListResources(resourceType, (ResourceFilterInfo)null, ListingAccessLevel.Management);
                // Every server result is tagged with the server it came from.
                resInfos.ForEach(r => r.RemoteInfo = new RemoteResourceInfo(serverUrl));
                return resInfos;
            }
        }

        /// <summary>
        /// A mandatory list has no placeholder, and with no template choice it preselects the
        /// resource marked default, but only if that resource is on the current server. A
        /// non-mandatory list falls back to the placeholder at index 0.
        /// </summary>
        private void populateResourceLists(ComboBox cbResourceList, IEnumerable<ResourceInfo> resources,
            TemplateLightResourceInfo templateResource, bool mandatory)
        {
            TemplateResourceInfoGuiInListbox defaultResourceInfo = null;
            TemplateResourceInfoGuiInListbox projectResourceInfo = null;
            List<TemplateResourceInfoGuiInListbox> items = new List<TemplateResourceInfoGuiInListbox>();

            foreach (ResourceInfo resourceInfo in resources)
            {
                TemplateResourceInfoGuiInListbox resourceInfoInCbList = new TemplateResourceInfoGuiInListbox(resourceInfo.Guid, resourceInfo.Name, resourceInfo.Url,
                    serverUrl);
                items.Add(resourceInfoInCbList);

                if (templateResource != null)
                {
                    // The template choice is matched by Guid only; its Url is not compared.
                    if (templateResource.ResourceId.Equals(resourceInfo.Guid))
                        projectResourceInfo = resourceInfoInCbList;
                }

                if (resourceInfo.IsDefault && serverUrl == resourceInfo.Url)
                    defaultResourceInfo = resourceInfoInCbList;
            }

            // if resource was removed from TM but we still have it in template, include it in the list so it can be unselected by user
            if (projectResourceInfo == null && templateResource != null)
            {
                projectResourceInfo = new TemplateResourceInfoGuiInListbox(templateResource.ResourceId, templateResource.ResourceName, templateResource.Url,
                    serverUrl);
                items.Add(projectResourceInfo);
            }

            cbResourceList.BeginUpdate();
            cbResourceList.Items.Clear();

            // The placeholder is added before the sorted items, so it always sits at index 0,
            // which the SelectedIndex = 0 fallback depends on.
            if (!mandatory)
                cbResourceList.Items.Add(new TemplateResourceInfoGuiInListbox(RentaZoResourceManager.Instance.GetString("ProjectTemplateLangIndependentResEditorControl.SelectResource")));

            // sorted by name alphabetically
            foreach (var item in items.OrderBy(i => i.Name))
                cbResourceList.Items.Add(item);

            cbResourceList.EndUpdate();

            // When neither a template choice nor a default exists, a mandatory list gets a null
            // SelectedItem, which leaves nothing selected.
            if (projectResourceInfo != null)
                cbResourceList.SelectedItem = projectResourceInfo;
            else if (mandatory)
                cbResourceList.SelectedItem = defaultResourceInfo;
            else
                cbResourceList.SelectedIndex = 0;
        }

        /// <summary>
        /// Shared by all six combo boxes; sender picks which template setting to replace.
        /// </summary>
        private void cbResourceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            TemplateLightResourceInfo selectedResourceInfo = null;
            TemplateResourceInfoGuiInListbox selectedInComboBox = (sender as ComboBox).SelectedItem as TemplateResourceInfoGuiInListbox;
            // An item whose Id is Guid.Empty clears the setting, and null is stored.
            if (!selectedInComboBox.Id.Equals(Guid.Empty))
            {
                selectedResourceInfo = new TemplateLightResourceInfo
                {
                    ResourceId = selectedInComboBox.Id,
                    ResourceName = selectedInComboBox.Name,
                    Url = selectedInComboBox.Url != serverUrl ? selectedInComboBox.Url : null  // we store null as indication that resource is on server
                };
            }

            if (sender == cbTMSettings)
                projectLightResources.TMSettings = selectedResourceInfo;
            else if (sender == cbLiveDocsSettings)
                projectLightResources.CorpusSettings = selectedResourceInfo;
            else if (sender == cbLQASettings)
                projectLightResources.LQASettings = selectedResourceInfo;
            else if (sender == cbFontSubstituionSettings)
                projectLightResources.FontSubstitution = selectedResourceInfo;
            else if (sender == cbFileExportPathRules)
                projectLightResources.FileExportPathRule = selectedResourceInfo;
            else if (sender == cbFolderExportPathRules)
                projectLightResources.FolderExportPathRule = selectedResourceInfo;
        }

        /// <summary>
        /// Replaces the whole list on each change, keeping the selector's order and IsPrimary
        /// flags.
        /// </summary>
        private void onNonTransListSelectionChanged(List<LangIndependentResourceInfo> projectResources)
        {
            if (initializing)
                return;

            projectLightResources.NonTranslatableLists = projectResources.Select
                (
                    r => new TemplateLightResourceWithPrimaryInfo() 
                    {
                        ResourceId = r.Id, 
                        ResourceName = r.Name, 
                        IsPrimary = r.IsPrimary, 
                        Url = r.Url != serverUrl ? r.Url : null // we store null as indication that resource is on server
                    }
                ).ToList();
        }

        #endregion

        #region Binding data to the filter configuration grid

        /// <summary>
        /// Column 1's drop-down holds two fixed entries at indexes 0 and 1, then every other config
        /// sorted by display name. Every id in the template must appear there, or the cell cannot
        /// show its value.
        /// </summary>
        private void populateFilterConfigurationGrid()
        {
            // this has to be set explicitly because the property is not used when loading from a DataSource
            // see details here: http://msdn.microsoft.com/en-us/library/7tas5c80(v=vs.100).aspx
            MoveDownColumn.DefaultCellStyle.NullValue = null;
            MoveUpColumn.DefaultCellStyle.NullValue = null;
            RemoveColumn.DefaultCellStyle.NullValue = null;

            availableFilterConfigs = new List<TemplateResourceInfoGuiInListbox>();
            foreach (ResourceInfo resourceInfo in getResourceInfos("FilterConfigs"))
            {
                FilterConfigResourceInfoGui filterConfigGui = new FilterConfigResourceInfoGui(resourceInfo as FilterConfigResourceInfo);
                // Display text is "(filter name) resource name", for example "(A) B". The sort
                // then groups the entries by filter name.
                availableFilterConfigs.Add(new TemplateResourceInfoGuiInListbox(resourceInfo.Guid, String.Format("({0}) {1}", 
                    filterConfigGui.FilterName, resourceInfo.Name), resourceInfo.Url, serverUrl));
            }

            SortableBindingList<TemplateFilterConfigResourceInfoGui> selectedFilterConfigs = new SortableBindingList<TemplateFilterConfigResourceInfoGui>();
            foreach (var filterConfig in projectLightResources.FilterConfigurations)
            {
                selectedFilterConfigs.Add(new TemplateFilterConfigResourceInfoGui(filterConfig, serverUrl));

                // if filter config was removed but we still have it in template, include it in the list so it can be removed by user
                if (!filterConfig.FilterConfig.ResourceId.Equals(Guid.Empty))
                {
                    // Guid.Empty and AutoPickedXmlConfigGuid are skipped because they are inserted
                    // below as fixed entries. A second entry with the same Id would make the
                    // SingleOrDefault in onFilterConfigurationsChanged throw.
                    if (!filterConfig.FilterConfig.ResourceId.Equals(TemplateFilterConfigResourceInfo.AutoPickedXmlConfigGuid)
                        && !availableFilterConfigs.Any(r => r.Id.Equals(filterConfig.FilterConfig.ResourceId)))
                    {
                        availableFilterConfigs.Add(new TemplateResourceInfoGuiInListbox(filterConfig.FilterConfig.ResourceId, filterConfig.FilterConfig.ResourceName,
                            filterConfig.FilterConfig.Url, serverUrl));
                    }
                }                    
            }

            // Sorted before the two inserts, so the fixed entries stay at the top.
            availableFilterConfigs = availableFilterConfigs.OrderBy(r => r.Name).ToList();
            // Giving serverUrl as the Url makes onFilterConfigurationsChanged store null for these
            // entries.
            availableFilterConfigs.Insert(0, new TemplateResourceInfoGuiInListbox(Guid.Empty, RentaZoResourceManager.Instance.GetString("ProjectTemplateLangIndependentResEditorControl.DefaultForExtension.ComboBoxItemText"),
                serverUrl, serverUrl));
            availableFilterConfigs.Insert(1, new TemplateResourceInfoGuiInListbox(TemplateFilterConfigResourceInfo.AutoPickedXmlConfigGuid, RentaZoResourceManager.Instance.GetString("ProjectTemplateLangIndependentResEditorControl.AutoPickedXmlConfig.ComboBoxItemText"),
                serverUrl, serverUrl));

            // Cell values are the FilterConfigId of the bound row, matched against each entry's
            // Id.
            FilterConfigColumn.ValueMember = "Id";
            FilterConfigColumn.DisplayMember = "DisplayName";
            FilterConfigColumn.DataSource = availableFilterConfigs;

            // Bound after the column's DataSource is set, so each row's id can be resolved as it
            // binds.
            bindingSource.DataSource = selectedFilterConfigs;

            dgvFilterConfigurations.DataSource = bindingSource;
            // Subscribed here, so each handler is added once per control; Initialize's guard keeps
            // this method from running twice.
            dgvFilterConfigurations.CellContentClick += dgvFilterConfigurations_CellContentClick;
            dgvFilterConfigurations.RowValidating += dgvFilterConfigurations_RowValidating;
            dgvFilterConfigurations.CellEndEdit += dgvFilterConfigurations_CellEndEdit;
            dgvFilterConfigurations.RowsRemoved += dgvFilterConfigurations_RowsRemoved;
            dgvFilterConfigurations.SelectionChanged += dgvFilterConfigurations_SelectionChanged;
            dgvFilterConfigurations.Leave += dgvFilterConfigurations_Leave;
            dgvFilterConfigurations.DataError += dgvFilterConfigurations_DataError;
        }

        /// <summary>
        /// Cells are addressed by index: 0 path rule, 1 filter config, 2 embedded images, 3
        /// embedded objects, 4 move up, 5 move down, 6 remove. Reordering the columns breaks this
        /// code and the CellContentClick handler.
        /// </summary>
        private void dgvFilterConfigurations_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // this event is needed because, among other events, it's raised when the sort icon is clicked on the dgvFilterConfigurations control
            // since we don't want to wipe out the image buttons in the last three columns when sorting, we update those images here upon each data binding event along with dependent control states

            // sometimes this event is fired *again* when we modify the FilterConfigColumn's DataSource (in particular, when the control is reloaded)
            // that's because one of the rows is missing the FilterConfigId value (which results in an inconsistent data state)
            // so we have to block the event here to prevent its infinite recursion...
            if (blockDataBindingCompleteEvent)
                return;

            blockDataBindingCompleteEvent = true;

            for (int i = 0; i < dgvFilterConfigurations.RowCount; i++)
            {
                // The last grid row is the blank new row, so the last data row is RowCount - 2.
                // Example: 3 data rows give RowCount 4. Rows 1 and 2 get the up arrow, and rows 0
                // and 1 get the down arrow.
                if (i == 0 || i == dgvFilterConfigurations.RowCount - 1)    // MOVE UP column
                    dgvFilterConfigurations.Rows[i].Cells[4].Value = null;
                else
                    dgvFilterConfigurations.Rows[i].Cells[4].Value = ImageProviderProxy.GetImage(ImageName.SortUp);

                if (i == dgvFilterConfigurations.RowCount - 1 || i == dgvFilterConfigurations.RowCount - 2)    // MOVE DOWN column
                    dgvFilterConfigurations.Rows[i].Cells[5].Value = null;
                else
                    dgvFilterConfigurations.Rows[i].Cells[5].Value = ImageProviderProxy.GetImage(ImageName.SortDown);

                if (dgvFilterConfigurations.Rows[i].IsNewRow) // set the default value to 'true' for the embedded images and objects checkboxes when the new, empty row is
                {                                             // available for input, and don't display any icons in the other column of the blank row under the grid's header
                    // A new row starts with both embedded-content boxes ticked.
                    dgvFilterConfigurations.Rows[i].Cells[2].Value = true;
                    dgvFilterConfigurations.Rows[i].Cells[3].Value = true;
                    dgvFilterConfigurations.Rows[i].Cells[6].Value = null;
                }
                else
                    dgvFilterConfigurations.Rows[i].Cells[6].Value = ImageProviderProxy.GetImage(ImageName.Remove);  // REMOVE column
            }

            blockDataBindingCompleteEvent = false;
        }

        private void dgvFilterConfigurations_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // both DataBindingComplete and RowsAdded events fire
            // but the latter first, so we need both this and the DataBindingComplete event
            // if the MOVEUP, MOVEDOWN, REMOVE columns could accept button columns, then we wouldn't need this
            dgvFilterConfigurations.Rows[dgvFilterConfigurations.RowCount - 1].Cells[4].Value = null;
            dgvFilterConfigurations.Rows[dgvFilterConfigurations.RowCount - 1].Cells[5].Value = null;
            dgvFilterConfigurations.Rows[dgvFilterConfigurations.RowCount - 1].Cells[6].Value = null;
        }

        private void dgvFilterConfigurations_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // e.RowIndex is -1 when we click on the column header
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex == 4) // move up
            {
                // Removing the current item moves the current row, which can raise RowValidating.
                // The flag keeps validation from cancelling the move.
                blockFilterValidation = true;

                object item = bindingSource[e.RowIndex];
                bindingSource.Remove(item);
                bindingSource.Insert(e.RowIndex - 1, item);
                // Moves the current row along with the item, so repeated clicks keep moving the
                // same rule.
                bindingSource.CurrencyManager.Position = e.RowIndex - 1;
                // Called directly because a move ends no cell edit. Remove also raises
                // RowsRemoved, so the rebuild runs more than once, which gives the same result.
                onFilterConfigurationsChanged();

                blockFilterValidation = false;
            }

            if (e.ColumnIndex == 5) // move down
            {
                blockFilterValidation = true;

                object item = bindingSource[e.RowIndex];
                bindingSource.Remove(item);
                bindingSource.Insert(e.RowIndex + 1, item);
                bindingSource.CurrencyManager.Position = e.RowIndex + 1;
                onFilterConfigurationsChanged();

                blockFilterValidation = false;
            }

            if (e.ColumnIndex == 6) // remove
            {
                string caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateLangIndependentResEditorControl.RemoveFilterConfigRule.Caption");
                string text = RentaZoResourceManager.Instance.GetString("ProjectTemplateLangIndependentResEditorControl.RemoveFilterConfigRule.Text");
                DialogResult sure = MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (sure == DialogResult.Yes)
                {
                    blockFilterValidation = true;

                    object item = bindingSource[e.RowIndex];
                    bindingSource.Remove(item);
                    onFilterConfigurationsChanged();

                    blockFilterValidation = false;
                }
            }
        }

        private void dgvFilterConfigurations_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (blockFilterValidation)
                return;

            // A row with a path rule but no filter config is held until it is completed. A row
            // with no path rule passes, and removeEmptyRows deletes it later.
            if (!dgvFilterConfigurations.Rows[e.RowIndex].IsNewRow && !String.IsNullOrEmpty(dgvFilterConfigurations.Rows[e.RowIndex].Cells[0].FormattedValue.ToString())
                && String.IsNullOrEmpty(dgvFilterConfigurations.Rows[e.RowIndex].Cells[1].FormattedValue.ToString()))
            {
                e.Cancel = true;
                string caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateLangIndependentResEditorControl.MissingFilterConfigProperties.Caption");
                string text = RentaZoResourceManager.Instance.GetString("ProjectTemplateLangIndependentResEditorControl.MissingFilterConfigProperties.Text");
                MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void dgvFilterConfigurations_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            onFilterConfigurationsChanged();
        }

        private void dgvFilterConfigurations_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            onFilterConfigurationsChanged();
        }

        private void dgvFilterConfigurations_SelectionChanged(object sender, EventArgs e)
        {
            removeEmptyRows();
        }

        private void dgvFilterConfigurations_Leave(object sender, EventArgs e)
        {
            removeEmptyRows();
        }

        private void dgvFilterConfigurations_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // http://msdn.microsoft.com/en-us/library/system.windows.forms.datagridview.dataerror.aspx
            // suppresses the popup error dialog that's raised if dgvFilterConfigurations encounters an exception when null data (the newly added empty row) is being committed
            // we don't want to do anything about the underlying event here
        }

        /// <summary>
        /// Column 0, the path or file name rule, decides whether a row is empty. A cell being
        /// edited is read through EditedFormattedValue, because its typed text is not committed
        /// yet. The new row is skipped.
        /// </summary>
        private void removeEmptyRows()
        {
            bool wasRowDeleted = false;

            // emptying filter configuration guid cell removes the entire row
            for (int i = 0; i < dgvFilterConfigurations.Rows.Count; i++)
            {
                if (!dgvFilterConfigurations.Rows[i].IsNewRow)
                {
                    if (dgvFilterConfigurations.Rows[i].Cells[0].IsInEditMode && String.IsNullOrEmpty(dgvFilterConfigurations.Rows[i].Cells[0].EditedFormattedValue.ToString())
                        || !dgvFilterConfigurations.Rows[i].Cells[0].IsInEditMode && String.IsNullOrEmpty(dgvFilterConfigurations.Rows[i].Cells[0].FormattedValue.ToString()))
                    {
                        try
                        {
                            omitCellEnter = true;
                            dgvFilterConfigurations.Rows.RemoveAt(i);
                        }
                        finally
                        {
                            omitCellEnter = false;
                        }

                        wasRowDeleted = true;
                        // The next row has shifted into index i, so i is decremented to check it
                        // too. Example: rows 2 and 3 both empty, so row 2 is removed, row 3
                        // becomes row 2, and it is removed as well.
                        i--;
                    }
                }
            }

            // we need this here to visually remove filter configurations that are not configured (i.e. empty rows) from the datagridview
            if (wasRowDeleted)
                dgvFilterConfigurations.Refresh();
        }

        /// <summary>
        /// Rebuilds the template list from scratch in grid order, so the rule order saved is the
        /// order shown. A row whose FilterConfigId has no entry in availableFilterConfigs is left
        /// out of the template.
        /// </summary>
        private void onFilterConfigurationsChanged()
        {
            // reset collection for filter configurations to store in project template
            projectLightResources.FilterConfigurations.Clear();

            // fill collection with current filter configurations
            foreach (TemplateFilterConfigResourceInfoGui item in bindingSource)
            {   
                // first we need to check if deleted filter configurations have been removed from the list
                // this check is now in control because it's holding the available filter config choices through the FilterConfigColumn.DataSource property
                var availableFilterConfigChoice = availableFilterConfigs.SingleOrDefault(r => r.Id.Equals(item.FilterConfigId));

                // second we can copy all the values stored in TemplateFilterConfigResourceInfoGui instance to the TemplateFilterConfigResourceInfo instance
                if (availableFilterConfigChoice != null)
                {
                    projectLightResources.FilterConfigurations.Add(new TemplateFilterConfigResourceInfo
                    {
                        PathOrFileNameRule = item.PathOrFileNameRule,
                        FilterConfig = new TemplateLightResourceInfo
                        {
                            ResourceId = availableFilterConfigChoice.Id,
                            ResourceName = availableFilterConfigChoice.Name,
                            Url = availableFilterConfigChoice.Url != serverUrl ? availableFilterConfigChoice.Url : null // we store null as indication that resource is on server
                        },
                        ImportEmbeddedImages = item.ImportEmbeddedImages,
                        ImportEmbeddedObjects = item.ImportEmbeddedObjects
                    });
                }
            }
        }

        private void dgvFilterConfigurations_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // for rapid input ("comfort mode") we automatically drop the combobox in the filter config column when the selected cell enters the column

            if (omitCellEnter || e.RowIndex == -1 || e.ColumnIndex != 1)
                return;

            // BeginEdit(true) selects the cell's contents; the cast below is checked because the
            // editing control may not be a combo box.
            dgvFilterConfigurations.BeginEdit(true);
            
            DataGridViewComboBoxEditingControl cb = dgvFilterConfigurations.EditingControl as DataGridViewComboBoxEditingControl;
            if (cb != null)
                cb.DroppedDown = true;
        }

        #endregion
	}
}
