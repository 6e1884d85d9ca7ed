/*
 * Dialog that lets the user pick a document converter for a file and edit, load or save its
 * settings as stored FilterConfigs resources. OnLoad fills the converter combo and sets its
 * selection, which reloads the resource list through ResourceListController. Each refresh lands in
 * resourceListController_InfoListChanged, which filters and sorts the list for
 * converterForListing, rebuilds the configuration combo and, when its placeholder entry is chosen,
 * shows the converter's config control in the panel. Two block flags stop code-driven selection
 * changes from re-entering the combo handlers, and selectableResourceRef carries which saved
 * configuration to reselect after the next refresh. Each resource access here is bracketed by
 * OpenResource and a guarded CloseResource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.ResFx;
using RentaZo.DocConverterConfiguration.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.ResFx;
using RentaZo.Common.Data;
using RentaZo.Framework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverterFramework.Sdk.UI;
using ShowModeEnum = RentaZo.Controls.ResFx.ShowModeEnum;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// Summary description for ConverterConfigForm.
	/// </summary>
	public class ConverterConfigForm : System.Windows.Forms.Form
	{
		#region locals
		/// <summary>
		/// Fetches the FilterConfigs resource list for a server into resourceList; it is created in
		/// OnLoad, so no handler that reloads the list may run before then.
		/// </summary>
		RentaZo.Controls.ResFx.ResourceListController resourceListController;

		/// <summary>Control containing converterspecific options.
		/// </summary>
		private System.Windows.Forms.Panel panel;
		/// <summary>Ok button.
		/// </summary>
		private System.Windows.Forms.Button btnOK;
		/// <summary>Cancel button.
		/// </summary>
		private System.Windows.Forms.Button btnCancel;

		private System.Windows.Forms.Label label;
		/// <summary>Combobox containing the available filters.
		/// </summary>
		private System.Windows.Forms.ComboBox filterBox;
		/// <summary>Help button.
		/// </summary>
		private System.Windows.Forms.Button btnHelp;

		private System.Windows.Forms.Label lbConfigurarationPath;

		private System.Windows.Forms.Button btnLoad;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Item 0 is the new-configuration placeholder and item k+1 is entry k of
		/// filteredResourceList, as built in resourceListController_InfoListChanged.
		/// </summary>
		private System.Windows.Forms.ComboBox filterConfigResourcesCombo;
		/// <summary>Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		static ConverterConfigForm()
		{
			// need this call to insure that the assembly containing the editor forms is loaded:
			FilterConfigResourceControls.Nothing();
		}

		/// <summary>
		/// The configured converter.
		/// </summary>
		public IDocumentConverter ConfiguredConverter {
			// Set by displayConfigControl; null until a refresh first shows a config control.
			get { return configuredConverter; }
		}

		private string SelectedServer {
			// Read on each use, so loads, saves and refreshes follow the server currently selected
			// in the main window.
			get { return GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow; }
		}

		#region constructor and clean up


		/// <summary>
		/// Constructor without additional file names.
		/// </summary>
		public ConverterConfigForm(string fileName, IDocumentConverter documentConverter, IProjectNameProvider projNameProvider) : this(fileName, documentConverter, projNameProvider, new string[0])
		{
		}

		/// <summary>
		/// Parameterised constructor, we also have the filename here
		/// </summary>
		public ConverterConfigForm(string fileName, IDocumentConverter documentConverter, IProjectNameProvider projNameProvider, string[]fileNames)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Localizes control texts from this assembly; the tooltips below are fetched from the
			// resource manager separately.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			toolTip1.SetToolTip(this.btnLoad, RentaZoResourceManager.Instance.GetString("ConverterConfigForm.LoadButton"));
			toolTip1.SetToolTip(this.btnSave, RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveButton"));

			// Both are passed on when config controls are created and when a saved configuration
			// is tried for auto-configuration.
			this.fileName = fileName;
			this.fileNames = fileNames;

			//documentConverter hasn't set yet
			documentConverterForOnLoad = documentConverter;
			projNameProviderForOnLoad = projNameProvider;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Form loading

		/// <summary>
		/// Override of the OnLoad method the shows the window.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// Allow base class processing.
			base.OnLoad(e);;

			// True when the caller passed a converter, meaning its configuration is carried over
			// to the matching listed converter.
			bool filterFromConfig = false;
			if (documentConverterForOnLoad == null)
			{
				filterFromConfig = false;
				// Create a converter controller.
				IDocumentConverterFactory converterController = DocumentConverterFactoryProvider.Instance;
				
				// Get the converter that can handle the file.
				documentConverterForOnLoad = converterController.GetConverter(fileName);
			}
			else
			{
				filterFromConfig = true;
			}

			// List all available converters in the filter box and
			// search for the converter that can handle the file.

			int selectIndex = 0;
			// Selection used when no listed converter matches; it stays 4 unless a type match
			// overwrites it.
			int converterFromConfigIndex = 4;
			
			foreach (IDocumentConverter filter in DocumentConverterFactoryProvider.Instance.GetAllConverters())
			{
				// Add the localized converter to the combo box.
				filterBox.Items.Add(new LocalizedConverter(filter));

				// Every listed converter gets the project name provider, not only the one that
				// ends up selected.
				filter.SetProjectNameProvider(projNameProviderForOnLoad);

				// Matching is by runtime type, not by reference; if several listed converters
				// share a type, the last one's index is kept.
				if ((documentConverterForOnLoad != null) && filter.GetType() == documentConverterForOnLoad.GetType())
				{
					if (filterFromConfig)
					{
						// Builds a config control on the listed instance and gives it the
						// configuration of the converter passed in.
						ConverterConfiguratorControlBase ccb = filter.CreateConfigControl(this.fileName);
						ccb.Configuration = documentConverterForOnLoad.Configuration;
					}

					converterFromConfigIndex = selectIndex;
				}

				++selectIndex;
			}

			// The controller must exist before the selection below is set, because setting it
			// raises filterBox_SelectedIndexChanged, which calls initResourceList2.
			resourceListController = new ResourceListController("FilterConfigs", null, this, resourceList, true);
			resourceListController.ListOnlyPublishedForRemote = true;
			resourceListController.InfoListChanged += new EventHandler(this.resourceListController_InfoListChanged);
			filterBox.SelectedIndex = converterFromConfigIndex;

			// Unsubscribed again in OnClosing.
			GlobalServiceManager.Instance.BaseServices.Application.SelectedServerChanged += Application_SelectedServerChanged;
		}

		private void Application_SelectedServerChanged(string serverUrl)
		{
			// Keeps the list filtered for the converter currently shown, then reloads it for the
			// newly selected server.
			converterForListing = configuredConverter;
			initResourceList2(SelectedServer);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			GlobalServiceManager.Instance.BaseServices.Application.SelectedServerChanged -= Application_SelectedServerChanged;
			// Cancels any running list fetch and waits for it to end before the form closes.
			resourceListController.CancelAndWaitExit();
			base.OnClosing(e);
		}

		#endregion

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConverterConfigForm));
			this.panel = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label = new System.Windows.Forms.Label();
			this.filterBox = new System.Windows.Forms.ComboBox();
			this.btnHelp = new System.Windows.Forms.Button();
			this.lbConfigurarationPath = new System.Windows.Forms.Label();
			this.btnLoad = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.filterConfigResourcesCombo = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.Location = new System.Drawing.Point(8, 66);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(504, 548);
			this.panel.TabIndex = 3;
			this.panel.TabStop = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnOK.Location = new System.Drawing.Point(256, 620);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(82, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnCancel.Location = new System.Drawing.Point(344, 620);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(82, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			// 
			// label
			// 
			this.label.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label.Location = new System.Drawing.Point(8, 8);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(148, 20);
			this.label.TabIndex = 1;
			this.label.Text = "&Filter";
			this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// filterBox
			// 
			this.filterBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.filterBox.ItemHeight = 13;
			this.filterBox.Location = new System.Drawing.Point(156, 8);
			this.filterBox.Name = "filterBox";
			this.filterBox.Size = new System.Drawing.Size(356, 21);
			this.filterBox.TabIndex = 2;
			this.filterBox.SelectedIndexChanged += new System.EventHandler(this.filterBox_SelectedIndexChanged);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(432, 620);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(82, 23);
			this.btnHelp.TabIndex = 6;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// lbConfigurarationPath
			// 
			this.lbConfigurarationPath.Location = new System.Drawing.Point(8, 38);
			this.lbConfigurarationPath.Name = "lbConfigurarationPath";
			this.lbConfigurarationPath.Size = new System.Drawing.Size(148, 20);
			this.lbConfigurarationPath.TabIndex = 7;
			this.lbConfigurarationPath.Text = "Filter configuration";
			this.lbConfigurarationPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnLoad
			// 
			this.btnLoad.Image = ((System.Drawing.Image)(resources.GetObject("btnLoad.Image")));
			this.btnLoad.Location = new System.Drawing.Point(462, 36);
			this.btnLoad.Margin = new System.Windows.Forms.Padding(0);
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.Size = new System.Drawing.Size(24, 24);
			this.btnLoad.TabIndex = 10;
			this.btnLoad.UseVisualStyleBackColor = true;
			this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
			// 
			// btnSave
			// 
			this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
			this.btnSave.Location = new System.Drawing.Point(488, 36);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(24, 24);
			this.btnSave.TabIndex = 11;
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// filterConfigResourcesCombo
			// 
			this.filterConfigResourcesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.filterConfigResourcesCombo.FormattingEnabled = true;
			this.filterConfigResourcesCombo.Location = new System.Drawing.Point(156, 39);
			this.filterConfigResourcesCombo.Name = "filterConfigResourcesCombo";
			this.filterConfigResourcesCombo.Size = new System.Drawing.Size(303, 21);
			this.filterConfigResourcesCombo.TabIndex = 12;
			this.filterConfigResourcesCombo.SelectedIndexChanged += new System.EventHandler(this.filterConfigResourcesCombo_SelectedIndexChanged);
			// 
			// ConverterConfigForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(522, 648);
			this.Controls.Add(this.filterConfigResourcesCombo);
			this.Controls.Add(this.btnLoad);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.lbConfigurarationPath);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.filterBox);
			this.Controls.Add(this.label);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.panel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConverterConfigForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Document import settings";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConverterConfigForm_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		
		/// <summary>
		/// Narrows resourceList to configurations whose FilterName matches converterForListing,
		/// then orders local entries first, remote entries by PathURL, and entries at the same
		/// location by Name. For example, local "Zeta" precedes remote "Alpha", and two remotes on
		/// the same PathURL compare by name.
		/// </summary>
		private void applyFilter()
		{
			filteredResourceList = ClientResourceManager.Instance.ApplyFilterOnList(resourceList, new FilterConfigResourceFilterInfo() { FilterName = converterForListing.FilterName });

			filteredResourceList.CustomSort<ResourceInfoGui>((info, info2) =>
												{
													if (info.IsLocal() && !info2.IsLocal())
														return -1;
													if (!info.IsLocal() && info2.IsLocal())
														return 1;
													if (!info.IsLocal() && !info2.IsLocal())
														if (info.PathURL != info2.PathURL)
															return info.PathURL.CompareTo(info2.PathURL);
													return info.Name.CompareTo(info2.Name);
												});
		}

		#region Filter box selection changed


		/// <summary>
		/// The current control associated with this form
		/// </summary>
		private ConverterConfiguratorControlBase currentConverterControl;

		/// <summary>
		/// While the filterConfigResourcesCombo is filled or selected from code, its selection change must not load a configuration
		/// </summary>
		private bool blockFilterConfigResourcesComboSelectedIndexChanged;

		/// <summary>
		/// Called when the converter is changed.
		/// 
		/// Reloads the list of configurations for the selected converter
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event args for the method.</param>
		private void filterBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Set while displayConfigControl syncs this combo from code, so that sync does not
			// trigger a second list reload.
			if(blockFilterBoxSelectedIndexChanged) return;
			
			using (new CursorChanger(Cursors.WaitCursor))
			{
				IDocumentConverter actualConverter = ((LocalizedConverter)(filterBox.SelectedItem)).Converter;

				converterForListing = actualConverter;
				// Clearing the reference makes the coming refresh select the placeholder, which
				// shows the new converter's control with auto-configuration.
				selectableResourceRef = null;
				
				initResourceList2(SelectedServer);
			}
		}

		/// <summary>
		/// Walks filteredResourceList in display order, skips pinned entries and applies the first
		/// configuration the control accepts for the file; later candidates are not tried, even if
		/// loading that one throws.
		/// </summary>
		private void trySelectAutoConfig(IDocumentConverter documentConverter, ConverterConfiguratorControlBase control)
		{
			if (control.SupportsAutomaticConfigSelection)
				for (int i = 0; i < filteredResourceList.Count; i++)
				{
					if (filteredResourceList[i].PinState == PinState.Pinned)
						continue;
					if (control.TryAutoConfigure(fileName, (FilterConfigResourceInfo)filteredResourceList[i].ResourceInfo, fileNames))
					{
						bool guiOpen = false;
						try
						{
							ClientResourceManager.Instance.OpenResource(filteredResourceList[i].ResourceInfo.Url, "FilterConfigs", filteredResourceList[i].Guid);
							guiOpen = true;
							DocumentConverterConfigurationBase configuration = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(filteredResourceList[i].ResourceInfo.Url, "FilterConfigs", filteredResourceList[i].Guid);
							blockFilterConfigResourcesComboSelectedIndexChanged = true;
							// i+1 because combo item 0 is the placeholder; the block flag keeps
							// this selection from loading the configuration a second time through
							// the handler.
							filterConfigResourcesCombo.SelectedIndex = i+1;
							selectableResourceRef = new SimpleResourceRef(filteredResourceList[i].ResourceInfo);
							blockFilterConfigResourcesComboSelectedIndexChanged = false;
							documentConverter.Configuration = configuration;
						}
						catch
						{
						}
						finally
						{
							if (guiOpen)
								ClientResourceManager.Instance.CloseResource(filteredResourceList[i].ResourceInfo.Url, filteredResourceList[i].Guid);
						}

						return;
					}
				}
		}

		/// <summary>
		/// Displays the control appropriate for the given converter in the empty panel in the window.
		/// </summary>
		/// <param name="actualConverter"></param>
		/// <param name="tryAutoConfiguration"></param>
		private void displayConfigControl(IDocumentConverter actualConverter, bool tryAutoConfiguration)
		{
			// Switching to the same converter instance leaves the current control and
			// configuration untouched.
			if (configuredConverter == actualConverter)
				return; // nothing to do

			configuredConverter = actualConverter;

			ConverterConfiguratorControlBase newConfigControl = actualConverter.GetConfigControl();
			// A control the converter already holds is reused as is; only a newly created one is
			// offered auto-configuration.
			if (newConfigControl == null)
			{
				newConfigControl = actualConverter.CreateConfigControl(fileName, fileNames);

				// see if there's a config that can work
				if (tryAutoConfiguration)
					trySelectAutoConfig(actualConverter, newConfigControl);
			}
			// Uses the shared placeholder info until loadAndSetResourceForEdit binds a saved
			// resource; btnSave_Click copies its AdditionalProperty into a new resource.
			newConfigControl.ResourceInfo = dummyResourceInfo;

			btnOK.Enabled = true;

			// search the configuration panel for other configuration controls
			panel.Controls.Clear();
			// put the control that corresponds to the current converter.
			panel.Controls.Add(newConfigControl);
			newConfigControl.Width = panel.Width;

			currentConverterControl = newConfigControl;

			// Selects the converter item by FilterName; the flag stops this selection change from
			// reloading the list again.
			blockFilterBoxSelectedIndexChanged = true;
			foreach(LocalizedConverter item in this.filterBox.Items)
			{
				if(item.Converter.FilterName == actualConverter.FilterName)
				{
					this.filterBox.SelectedItem = item;
					break;
				}
			}

			blockFilterBoxSelectedIndexChanged = false;
		}

		#endregion

		#region Button pusheds
		/// <summary>
		/// Called when the user selects the load resources button.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event args for the method.</param>
		private void btnLoad_Click(object sender, System.EventArgs e)
		{

			// show the appropriate dialog to select a config			
			LoadFilterConfigForm form = new LoadFilterConfigForm();
			// Index 0 is the placeholder and -1 means nothing selected, so only a real saved entry
			// is preselected in the dialog.
			if (filterConfigResourcesCombo.SelectedIndex > 0)
			{
				form.SelectableResourceRef = new SimpleResourceRef(((ResourceInfoGuiInListbox)filterConfigResourcesCombo.SelectedItem).ResourceInfo);
			}

			if (form.ShowDialog(this) == DialogResult.OK)
			{
				selectableResourceRef = new SimpleResourceRef(form.SelectedFilterConfig);
				loadAndSetResourceForEdit(form.SelectedFilterConfig);

				// loadAndSetResourceForEdit may have switched configuredConverter, so the list is
				// rebuilt for the loaded filter on the configuration's own server;
				// selectableResourceRef reselects it, and since its index is not 0 no control is
				// redisplayed.
				converterForListing = configuredConverter;
				initResourceList2(form.SelectedFilterConfig.Url);
			}
		}

		/// <summary>
		/// Called when the user selects the save resources button.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event args for the method.</param>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			FilterConfigResourceInfo filterResInfo = null;

			int index = filterConfigResourcesCombo.SelectedIndex;
			FilterConfigResourcePropertyForm form = null;

			string curServer = SelectedServer;

			// An existing entry is updated on its own server; otherwise a new resource for the
			// selected converter's filter is created on the current server.
			if (index > 0)
			{
				filterResInfo = (FilterConfigResourceInfo)((ResourceInfoGuiInListbox)filterConfigResourcesCombo.SelectedItem).ResourceInfo;
				form = new FilterConfigResourcePropertyForm(
					filterResInfo, handleExistingConfigUpdated, ShowModeEnum.Update, filterResInfo.Url, true);
			}
			else
			{
				filterResInfo = new FilterConfigResourceInfo() { FilterName = ((LocalizedConverter)(filterBox.SelectedItem)).Converter.FilterName };
				filterResInfo.AdditionalProperty = dummyResourceInfo.AdditionalProperty;
				form = new FilterConfigResourcePropertyForm(
					filterResInfo, handlerNewResourceCreated, ShowModeEnum.New, curServer, true);
			}


			if (form.ShowDialog())
			{
				// The user may choose another server in the form, so reselection and reload use
				// its ServerUrl.
				curServer = form.ServerUrl;
				selectableResourceRef = new SimpleResourceRef(curServer, form.ResourceInfo.Guid);
				
				initResourceList2(curServer);
			}
		}

		/// <summary>
		/// Callback delegate appropriate for the property form.
		/// </summary>
		/// <param name="propDlg"></param>
		/// <returns></returns>
		private bool handleExistingConfigUpdated(IResourcePropertyForm<ResourceInfo> propDlg)
		{
			// Properties are always written; the configuration data only when the control reports
			// changes.
			ClientResourceManager.Instance.UpdateResourceProperties("FilterConfigs", propDlg.ResourceInfo);

			if (currentConverterControl.HasChanges)
			{
				bool guiOpen = false;
				try
				{
					// then save the config itself
					ClientResourceManager.Instance.OpenResource(propDlg.ResourceInfo.Url, "FilterConfigs", propDlg.ResourceInfo.Guid);
					guiOpen = true;
					ClientResourceManager.Instance.SaveData(propDlg.ResourceInfo.Url, "FilterConfigs", propDlg.ResourceInfo.Guid, currentConverterControl.Configuration);
				}
				finally
				{
					if (guiOpen)
						ClientResourceManager.Instance.CloseResource(propDlg.ResourceInfo.Url, propDlg.ResourceInfo.Guid);
				}
			}
			return true;
		}

		/// <summary>
		/// Callback delegate appropriate for the property form.
		/// </summary>
		/// <param name="propDlg"></param>
		/// <returns></returns>
		private bool handlerNewResourceCreated(IResourcePropertyForm<ResourceInfo> propDlg)
		{
			// create the resource first
			ClientResourceManager.Instance.CreateResource(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo);

			// Lets the finally block close the resource only after OpenResource succeeded.
			bool guiOpen = false;
			try
			{
				// when remote, need to get the created resource
				if (!Defines.IsMyComputerUrl(propDlg.ServerUrl))
				{
					// For a remote server the new resource's properties and data are fetched to
					// this machine before it is opened.
					ClientResourceManager.Instance.GetLatestProps(propDlg.ServerUrl, "FilterConfigs", new List<Guid>() { propDlg.ResourceInfo.Guid });
					ClientResourceManager.Instance.GetLatestSync(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo.Guid, false, true);
				}

				ClientResourceManager.Instance.OpenResource(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo.Guid);
				guiOpen = true;

				IDataWithTimestamp refreshedData = ClientResourceManager.Instance.GetData(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo.Guid);
				{
					DocumentConverterConfigurationBase config = currentConverterControl.Configuration;
					// The saved data takes the timestamp of the freshly created resource instead
					// of whatever the control's configuration carried.
					config.Timestamp = refreshedData.Timestamp;

					ClientResourceManager.Instance.SaveData(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo.Guid, config);
				}
			}
			finally
			{
				if (guiOpen)
					ClientResourceManager.Instance.CloseResource(propDlg.ServerUrl, propDlg.ResourceInfo.Guid);
			}
			return true;
		}
		#endregion


		#region ResourceList handlings

		private void initResourceList2(string url)
		{
			// The result is handled by resourceListController_InfoListChanged through the
			// controller's InfoListChanged event.
			resourceListController.Execute(url);
		}

		/// <summary>
		/// Raw list filled by the controller; filteredResourceList is rebuilt from it on each
		/// refresh.
		/// </summary>
		protected RentaZo.Common.Data.SortableBindingList<ResourceInfoGui> resourceList = new RentaZo.Common.Data.SortableBindingList<ResourceInfoGui>();
		protected SortableBindingList<ResourceInfoGui> filteredResourceList = new SortableBindingList<ResourceInfoGui>();

		/// <summary>
		/// Converter whose FilterName selects the listed configurations and which is shown when the
		/// placeholder ends up selected.
		/// </summary>
		IDocumentConverter converterForListing;

		private void resourceListController_InfoListChanged(object sender, EventArgs e)
		{
			// Blocks the selection handler while the combo is rebuilt and reselected, so these
			// code-driven changes load no configuration.
			blockFilterConfigResourcesComboSelectedIndexChanged = true;
			applyFilter();

			filterConfigResourcesCombo.BeginUpdate();

			filterConfigResourcesCombo.Items.Clear();

			string newSelectableName = RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration");
			filterConfigResourcesCombo.Items.Add(ResourceInfoGuiInListbox.CreateWithCustomText(newSelectableName));

			foreach (var i in filteredResourceList)
			{
				filterConfigResourcesCombo.Items.Add(new ResourceInfoGuiInListbox(i.ResourceInfo));
			}

			filterConfigResourcesCombo.EndUpdate();

			

			// Reselects the entry matching both Url and Guid; if none matches, Clear left the
			// index at -1, so nothing is selected and no control is displayed below.
			if (selectableResourceRef != null)
			{
				foreach (ResourceInfoGuiInListbox ri in filterConfigResourcesCombo.Items)
				{
					if (ri.ResourceInfo != null && ri.ResourceInfo.Url == selectableResourceRef.Url && ri.ResourceInfo.Guid == selectableResourceRef.Guid)
					{
						filterConfigResourcesCombo.SelectedItem = ri;
						break;
					}
				}
			}
			else
			{
				filterConfigResourcesCombo.SelectedIndex = 0;
			}
			blockFilterConfigResourcesComboSelectedIndexChanged = false;
			
			// Only the placeholder shows a control here; auto-configuration inside
			// displayConfigControl may then move the selection to a saved entry.
			if (filterConfigResourcesCombo.SelectedIndex == 0)
			{
				displayConfigControl(converterForListing, true);
			}
		}

		/// <summary>
		/// Called when the user selects a saved configuration.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Event args for the method.</param>
		private void filterConfigResourcesCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (blockFilterConfigResourcesComboSelectedIndexChanged)
				return;

			// the first item stands for a new configuration
			if (filterConfigResourcesCombo.SelectedIndex < 1)
				return;

			FilterConfigResourceInfo filterResInfo = (FilterConfigResourceInfo)((ResourceInfoGuiInListbox)filterConfigResourcesCombo.SelectedItem).ResourceInfo;
			// Remembered so later list refreshes keep this entry selected.
			selectableResourceRef = new SimpleResourceRef(filterResInfo);
			loadAndSetResourceForEdit(filterResInfo);
		}

		#endregion

		/// <summary>
		/// Opens the resource, reads its configuration and pushes it into the control and the
		/// converter, first switching the shown converter when the configuration belongs to another
		/// filter. On RemoteResourceMissingException the latest copy is fetched and the whole load
		/// runs again.
		/// </summary>
		private void loadAndSetResourceForEdit(FilterConfigResourceInfo filterResInfo)
		{
			bool guiOpen = false;
			try
			{
				ClientResourceManager.Instance.OpenResource(filterResInfo.Url, "FilterConfigs", filterResInfo.Guid);
				guiOpen = true;

				DocumentConverterConfigurationBase configuration = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(filterResInfo.Url, "FilterConfigs", filterResInfo.Guid);

				// if the filter has changed, need to display the new config type, and then continue as normal
				if (configuredConverter.FilterName != filterResInfo.FilterName)
					foreach (LocalizedConverter converter in this.filterBox.Items)
						if (converter.Converter.FilterName == filterResInfo.FilterName)
						{
							// Passing false keeps auto-configuration from selecting another saved
							// configuration over the one being loaded.
							displayConfigControl(converter.Converter, false);
							break;
						}

				// Set after any switch above, so the configuration goes to the control that
				// matches its filter.
				currentConverterControl.ResourceInfo = filterResInfo;
				currentConverterControl.Configuration = configuration;
				configuredConverter.Configuration = configuration;

			}
			catch (RemoteResourceMissingException)
			{
				ClientResourceManager.Instance.GetLatestWithAutoShownProgress(filterResInfo.Url, "FilterConfigs", filterResInfo.Guid, true);
				loadAndSetResourceForEdit(filterResInfo);
			}
			finally
			{
				if (guiOpen)
					ClientResourceManager.Instance.CloseResource(filterResInfo.Url, filterResInfo.Guid);
			}
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			RentaZo.Controls.HelpHelper.ShowHelp("document_import_settings_dialo.html");
		}

		/// <summary>
		/// KeyPreview on the form lets F1 reach this handler while a child control has focus.
		/// </summary>
		private void ConverterConfigForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				// help key pressed
				btnHelp_Click(null, null);
			}
		}


		string fileName;

		/// <summary>
		/// Defaults to empty rather than null; the shorter constructor also passes an empty array.
		/// </summary>
		string[] fileNames = new string[0];

		/// <summary>
		/// The configured converter instance.
		/// </summary>
		IDocumentConverter configuredConverter;

		/// <summary>
		/// Shared placeholder info given to every freshly displayed config control.
		/// </summary>
		FilterConfigResourceInfo dummyResourceInfo = new FilterConfigResourceInfo();

		/// <summary>
		/// Set by displayConfigControl while it selects the matching converter in filterBox.
		/// </summary>
		bool blockFilterBoxSelectedIndexChanged;

		IDocumentConverter documentConverterForOnLoad;
		IProjectNameProvider projNameProviderForOnLoad;

		/// <summary>
		/// Url and Guid of the saved configuration to select after the next list refresh; null
		/// selects the placeholder instead.
		/// </summary>
		SimpleResourceRef selectableResourceRef;
	}
}
