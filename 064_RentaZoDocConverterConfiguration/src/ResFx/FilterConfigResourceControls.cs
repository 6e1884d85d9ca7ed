/*
 * Lists filter-configuration resources of type "FilterConfigs" in a grid and wires their commands.
 * The static constructor registers a GUI factory, so each FilterConfigResourceInfo row is shown
 * through FilterConfigResourceInfoGui, whose FilterName property feeds the extra "Filter" column.
 * Creating a cascading or composite filter opens a wizard dialog. Its commit callback creates the
 * resource, opens it, writes the dialog's configuration and closes it again. Sharing is blocked
 * for two particular converters on servers older than 5.0.0.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using ShowModeEnum = RentaZo.Controls.ResFx.ShowModeEnum;
using ShareRemoveModes = RentaZo.Controls.ShareRemoveModes;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Security;

namespace RentaZo.DocConverterConfiguration.ResFx
{
	[DesignerCategory("UserControl")]
	public class FilterConfigResourceControls : BasicResourceControl
	{
		private IContainer components;
		private DataGridViewTextBoxColumn filterNameDataGridViewTextBoxColumn;

		#region properties

		/// <summary>
		/// Shows or hides the read-only "Filter" column; the constructor turns it on.
		/// </summary>
		public bool ShowFilterColumn
		{
			get { return filterNameDataGridViewTextBoxColumn.Visible; }
			set { filterNameDataGridViewTextBoxColumn.Visible = value; }
		}
		#endregion

		/// <summary>
		/// A new GUID is made once per type load and handed to every instance through
		/// myPreferredGuid. In the designer the GUI factory is not registered.
		/// </summary>
		static FilterConfigResourceControls()
		{
			globalPreferredGuid = Guid.NewGuid();
			if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			GuiFactory.RegisterGuiFactory(typeof(FilterConfigResourceInfo), new FilterConfigResourceInfoGuiFactory());
		}

		public static void Nothing() { }

		public FilterConfigResourceControls() : this(ResourceControlDisplayMode.MainWindow)
		{
		}

		/// <summary>
		/// Texts are localized before the designer check. At design time the filter column is never
		/// added and the display mode is not set.
		/// </summary>
		public FilterConfigResourceControls(ResourceControlDisplayMode displayMode)
			: base("FilterConfigs")
		{
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			if (Bridarix.Utils.DesignHelper.IsDesigning()) return;

			dataGridView1.Columns.Add(filterNameDataGridViewTextBoxColumn);
			
			SetDisplayMode(displayMode);

			ShowFilterColumn = true;
			myPreferredGuid = globalPreferredGuid;
		}

		#region implementation
		/// <summary>
		/// Commands are added in menu order, with separators between groups. Each command takes its
		/// link text and menu text from resources keyed by its name. The last five commands pass
		/// null link text and go in the Context column.
		/// </summary>
		protected override void AddCommands()
		{
			commandControl.ContextMenu = gridContextMenuStrip;

			commandControl.Commands.AddCommand(ResourceCommands.New,
				getLinkString("New"), getMenuString("New"), LinkCommandControl.CommandColumn.Left, false, null);
			commandControl.Commands.AddCommand(LightResourceCommands.NewUse,
				getLinkString("NewUse"), getMenuString("NewUse"), LinkCommandControl.CommandColumn.Left, false, null);
			commandControl.Commands.AddCommand("NewCascadingFilter",
				getLinkString("NewCascadingFilter"), getMenuString("NewCascadingFilter"), LinkCommandControl.CommandColumn.Left, false, null);
			commandControl.Commands.AddCommand("NewCompositeFilter",
				getLinkString("NewCompositeFilter"), getMenuString("NewCompositeFilter"), LinkCommandControl.CommandColumn.Left, false, null);
			commandControl.Commands.AddCommand(LightResourceCommands.Clone,
				getLinkString("Clone"), getMenuString("Clone"), LinkCommandControl.CommandColumn.Left, true, null);
			commandControl.Commands.AddCommand(LightResourceCommands.CloneUse,
				getLinkString("CloneUse"), getMenuString("CloneUse"), LinkCommandControl.CommandColumn.Left, true, null);
			commandControl.Commands.AddCommand(ResourceCommands.Delete,
				getLinkString("Delete"), getMenuString("Delete"), LinkCommandControl.CommandColumn.Left, true, null);
			commandControl.Commands.AddCommand(ResourceCommands.Edit,
				getLinkString("Edit"), getMenuString("Edit"), LinkCommandControl.CommandColumn.Left, true, null);
			commandControl.Commands.AddMenuSeparator();
			commandControl.Commands.AddCommand(ResourceCommands.Import,
				getLinkString("Import"), getMenuString("Import"), LinkCommandControl.CommandColumn.Right, true, null);
			commandControl.Commands.AddCommand(ResourceCommands.Export,
				getLinkString("Export"), getMenuString("Export"), LinkCommandControl.CommandColumn.Right, true, null);
			commandControl.Commands.AddCommand(ResourceCommands.Permissions,
				getLinkString("Permission"), getMenuString("Permission"), LinkCommandControl.CommandColumn.Right, true, null);
			commandControl.Commands.AddCommand(ResourceCommands.Properties,
				getLinkString("Properties"), getMenuString("Properties"), LinkCommandControl.CommandColumn.Right, true, null);
			commandControl.Commands.AddMenuSeparator();
			commandControl.Commands.AddCommand(ResourceCommands.RemoveFromServer,
				getLinkString("RemoveFromServer"), getMenuString("RemoveFromServer"), LinkCommandControl.CommandColumn.Context, true, null);
			commandControl.Commands.AddCommand(ResourceCommands.ShareOnServer,
				getLinkString("ShareOnServer"), getMenuString("ShareOnServer"), LinkCommandControl.CommandColumn.Context, true, null);
			commandControl.Commands.AddMenuSeparator();
			commandControl.Commands.AddCommand(ResourceCommands.GetLatest,
				null, getMenuString("GetLatest"), LinkCommandControl.CommandColumn.Context, true, null);
			commandControl.Commands.AddCommand(ResourceCommands.GetLatestForced,
				null, getMenuString("GetLatestForced"), LinkCommandControl.CommandColumn.Context, true, null);
			commandControl.Commands.AddMenuSeparator();
			commandControl.Commands.AddCommand(ResourceCommands.Publish,
				null, getMenuString("Publish"), LinkCommandControl.CommandColumn.Context, true, null);
			commandControl.Commands.AddCommand(ResourceCommands.Unpublish,
				null, getMenuString("Unpublish"), LinkCommandControl.CommandColumn.Context, true, null);
		}

		/// <summary>
		/// Builds the resource key from the command name and the resource type name. Example:
		/// "Clone" gives "BasicResourceControl.Link.Clone." followed by ResourceTypeName.
		/// </summary>
		string getLinkString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Link." + commandName + "." + ResourceTypeName);
		}

		string getMenuString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Menu." + commandName + "." + ResourceTypeName);
		}

		/// <summary>
		/// Both casts throw InvalidCastException if the base passes another resource info or data
		/// type. Editing goes through DocConverterConfigForm.
		/// </summary>
		protected override IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData, ResourceEditSaveDelegate handleEdit)
		{
			var outResDat = (DocumentConverterConfigurationBase)resourceData;
			return new DocConverterConfigForm((FilterConfigResourceInfo)info, outResDat, handleEdit);
		}

		protected override ILightResourcePropertyForm CreatePropertyForm(ResourceInfo info, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string url, ShareRemoveModes shareRemoveMode)
		{
			// ShareRemoveMode is set on the form after it is built, not through its constructor.
			var retVal = new FilterConfigResourcePropertyForm((FilterConfigResourceInfo)info, handleCommit, showMode, url, false);
			retVal.ShareRemoveMode = shareRemoveMode;
			return retVal;
		}

		protected override string GetProjectAssignmentObjectId()
		{
			return null;
		}

		protected override Type GetResourceInfoGuiType()
		{
			return typeof(FilterConfigResourceInfoGui);
		}

		/// <summary>
		/// Commit callback for both creation wizards. The resource is created first, so the steps
		/// after it work on a resource that already exists under the dialog's GUID.
		/// </summary>
		bool commitCreateCascadingOrCompositeFilter(IResourcePropertyForm<ResourceInfo> propDlg)
		{
			ClientResourceManager.Instance.CreateResource(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo);
			bool resourceIsOpened = false;
			try
			{
				// For any server other than the local one, the new resource's properties and data
				// are fetched before it is opened.
				if (!Defines.IsMyComputerUrl(propDlg.ServerUrl))
				{
					ClientResourceManager.Instance.GetLatestProps(propDlg.ServerUrl, "FilterConfigs", new System.Collections.Generic.List<Guid>() { propDlg.ResourceInfo.Guid });
					ClientResourceManager.Instance.GetLatestSync(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo.Guid, false, true);
				}
				ClientResourceManager.Instance.OpenResource(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo.Guid);
				// The flag is set only after OpenResource returns. If opening throws, the finally
				// block does not try to close it.
				resourceIsOpened = true;
				var d = ClientResourceManager.Instance.GetData(propDlg.ServerUrl, "FilterConfigs", propDlg.ResourceInfo.Guid);
				// The dialog must implement IFilterConfigCreatorForm; otherwise the as-cast gives
				// null and the next line throws.
				DocumentConverterConfigurationBase configurationData = (propDlg as IFilterConfigCreatorForm).Configuration;
				// The configuration written back carries the timestamp of the data just read from
				// the opened resource.
				configurationData.Timestamp = d.Timestamp;
				ClientResourceManager.Instance.SaveData(
					propDlg.ServerUrl, "FilterConfigs",
					propDlg.ResourceInfo.Guid, configurationData);
			}
			finally
			{
				if (resourceIsOpened) { ClientResourceManager.Instance.CloseResource(propDlg.ServerUrl, propDlg.ResourceInfo.Guid); };
			}
			// It always returns true, so any failure reaches the caller as an exception.
			return true;
		}

		/// <summary>
		/// If the wizard is confirmed, the list is reloaded with the new resource's GUID and server
		/// URL. A cancelled wizard changes nothing.
		/// </summary>
		private void handleNewCascadingFilter()
		{
			ResourceInfo info = this.CreateResourceInfo();
			using (var propDlg = new ChainedFilterConfigResourcePropertyForm((FilterConfigResourceInfo)info,
				commitCreateCascadingOrCompositeFilter, ShowModeEnum.InWizard, this.ServerURL, false))
			{
				propDlg.ShareRemoveMode = ShareRemoveModes.NeitherShare;
				if (propDlg.ShowDialog())
					this.InitList(propDlg.ResourceInfo.Guid, propDlg.ServerUrl);
			}
		}

		/// <summary>
		/// Same flow as the cascading case, but with the composite-filter property form.
		/// </summary>
		private void handleNewCompositeFilter()
		{
			ResourceInfo info = this.CreateResourceInfo();
			using (var propDlg = new CompositeFilterConfigResourcePropertyForm((FilterConfigResourceInfo)info,
				commitCreateCascadingOrCompositeFilter, ShowModeEnum.InWizard, this.ServerURL, false))
			{
				propDlg.ShareRemoveMode = ShareRemoveModes.NeitherShare;
				if (propDlg.ShowDialog())
					this.InitList(propDlg.ResourceInfo.Guid, propDlg.ServerUrl);
			}
		}

		/// <summary>
		/// Only the chained converter and the regex converter are checked. If ServerURL is set and
		/// the server is below 5.0.0, for example 4.9, a warning is shown and nothing is shared. A
		/// null ServerURL or any other filter goes straight to the base handler.
		/// </summary>
		protected override void handleShareOnServer()
		{
			string filterName = (CurrentItem.ResourceInfo as FilterConfigResourceInfo).FilterName;
			if (filterName == "RentaZo.DocConverters.ChainedConverter.ChainedConverter" ||
				filterName == "RentaZo.DocConverters.RegexTagger.RegexConverter")
			{
				if (ServerURL != null && !ClientSessionManager.Instance.IsServerVersionMinimum(5, 0, 0, ServerURL))
				{
					string title = RentaZoResourceManager.Instance.GetString("RegexTaggerChainedConverter.LegacyServer.Caption");
					string message = RentaZoResourceManager.Instance.GetString("RegexTaggerChainedConverter.LegacyServer.Text");
					System.Windows.Forms.MessageBox.Show(this.ParentForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			base.handleShareOnServer();
		}


		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Only adjusts controls owned by the base class and sets up the filter column. The
		/// constructor adds that column to the grid, outside the designer only. It binds to
		/// FilterName with a fill weight of 60.
		/// </summary>
		private void InitializeComponent()
		{
			this.filterNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
			((ISupportInitialize)(this.resourceInfoBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// nameLangFilterControl
			// 
			this.nameLangFilterControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.nameLangFilterControl.Location = new System.Drawing.Point(3, 0);
			this.nameLangFilterControl.Size = new System.Drawing.Size(719, 68);
			// 
			// commandControl
			// 
			this.commandControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.commandControl.Location = new System.Drawing.Point(3, 400);
			this.commandControl.Size = new System.Drawing.Size(719, 0);
			// 
			// filterNameDataGridViewTextBoxColumn
			// 
			this.filterNameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.filterNameDataGridViewTextBoxColumn.DataPropertyName = "FilterName";
			this.filterNameDataGridViewTextBoxColumn.FillWeight = 60F;
			this.filterNameDataGridViewTextBoxColumn.HeaderText = "Filter";
			this.filterNameDataGridViewTextBoxColumn.MinimumWidth = 20;
			this.filterNameDataGridViewTextBoxColumn.Name = "filterNameDataGridViewTextBoxColumn";
			this.filterNameDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// FilterConfigResourceControls
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "FilterConfigResourceControls";
			this.Controls.SetChildIndex(this.nameLangFilterControl, 0);
			this.Controls.SetChildIndex(this.commandControl, 0);
			((ISupportInitialize)(this.resourceInfoBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Shared by all instances and assigned once in the static constructor.
		/// </summary>
		protected static Guid globalPreferredGuid;
	}
}
