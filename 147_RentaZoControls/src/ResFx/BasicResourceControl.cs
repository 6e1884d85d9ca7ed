/*
 * Shows the resources of one resource type in a grid, filters them by name and language, and runs
 * the commands on them: create, clone, import, export, delete, edit, properties, publish, pin,
 * share and permissions. ResourceListController fills dataList for ServerURL, and its
 * InfoListChanged event leads to ApplyFilter. ApplyFilter builds filteredList from dataList, marks
 * selection and pin states from projectRegistry, rebinds resourceInfoBindingSource and restores
 * the remembered row and scroll position. The display mode decides which areas around the grid,
 * which columns and which commands are visible; in project and defaults modes, ticking the
 * selection column adds a resource to projectRegistry or removes it. The first load needs both
 * OnLoad and OnActivated, since each one calls OnActivatedAndLoaded only after the other has run,
 * and OnDeactivated cancels the controller and drops the status subscription.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using Bridarix.Utils.Application;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Framework;
using RentaZo.Common.Data;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using Language = RentaZo.Languages.Language;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common.Remoting;

using RentaZo.Controls.CommonControls;
using RentaZo.ApplicationFramework;
using RentaZo.Controls.Job;
using RentaZo.Controls.Application;
using RentaZo.Controls.Telemetry;
using RentaZo.Controls.Grids;
using RentaZo.Controls.Security;

using RentaZo.Security;
using RentaZo.Activator.Common;
using RentaZo.Languages;
using RentaZo.Common.GUI;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.CustomerPortal;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Generic, data-dependendent operations are implemented in this class.
	/// The layout is defined by BasicResourceControl.
	/// </summary>
	[RentaZo.Utils.Gui.NonLocalized]
	[DesignerCategory("UserControl")]
	public partial class BasicResourceControl : RentaZo.Common.ResFx.ResourceCenterPageBase
	{
		/// <summary>
		/// Resolved once per instance from the shared service provider; GetService returns null
		/// when no logger is registered, which is why CollectSetPermissionTelemetryData calls it
		/// with the null-conditional operator.
		/// </summary>
		private readonly IRentazoTelemetryLogger telemetryLogger = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<IRentazoTelemetryLogger>(RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider);
		/// <summary>
		/// Maps the job id of a running share-on-server job to the Guid the shared resource gets on
		/// the server, so HandlerForShareFinished can select that new remote item once the job
		/// ends; handleShareOnServer adds an entry for each started job.
		/// </summary>
		private readonly Dictionary<Guid, Guid> sharedRemoteResourceGuidsInJobs = new Dictionary<Guid, Guid>();

		#region Constants

		protected const int ImageColWidth = 26; // twice 13 px-s the actual size of the images.
		protected const int CheckboxColWidth = 26; // twice the actual checkbox size.
		/// <summary>
		/// Marker returned by GetProjectAssignmentObjectId when a resource is assigned separately
		/// to every project target language; registry add, remove, count and primary lookups then
		/// loop over the languages instead of using one object id.
		/// </summary>
		protected const string ALL_LANG = "AllLang";

		#endregion

		#region Display option enums

		/// <summary>
		/// Bits for the optional areas around the grid, tested one by one in DisplayOptions. The
		/// named modes are preset combinations, and several share a numeric value: ProjectMode,
		/// ServerProjectMode and GlobalMode are all 1|2|4 = 7.
		/// </summary>
		[Flags]
		public enum ResourceControlDisplay : int
		{
			ShowFiltering = 1,
			ShowDescriptionBox = 2,
			ShowCommands = 4,
			ProjectMode = ShowFiltering | ShowDescriptionBox | ShowCommands,
			ServerProjectMode = ShowFiltering | ShowDescriptionBox | ShowCommands,
			GlobalMode = ShowFiltering | ShowDescriptionBox | ShowCommands,
			/// <summary>
			/// LocalDefaultsMode and ServerDefaultsMode are both 1|4 = 5, with no description box;
			/// because the values are equal, the exact comparison in DisplayOptions treats either
			/// one as the local defaults command set.
			/// </summary>
			LocalDefaultsMode = ShowFiltering | ShowCommands,
			ServerDefaultsMode = ShowFiltering | ShowCommands,
			/// <summary>
			/// Zero clears every bit, so the filter, the description box and the command area are
			/// all hidden.
			/// </summary>
			Minimal = 0,
		}

		/// <summary>
		/// One bit per optional grid column, mapped to column visibility in ListDisplayOptions; the
		/// language bit is further narrowed by the type's language mode.
		/// </summary>
		[Flags]
		public enum ResourceListDisplay : int
		{
			ShowLanguages = 1,
			ShowPathURL = 2,
			ShowPin = 4,
			ShowOperationState = 8,
			ShowPublishState = 16,
			ShowLocationImage = 32,
			ShowSelection = 64,
			ShowDescription = 128,
			ShowIsPrimary = 256,
			/// <summary>
			/// ProjectMode is 2+4+8+32+64+256 = 366: path, pin, state, location, selection and
			/// primary columns, but no language, publish or description columns.
			/// </summary>
			ProjectMode = ShowPathURL | ShowPin | ShowOperationState | ShowLocationImage | ShowSelection | ShowIsPrimary,
			ServerProjectMode = ShowPathURL | ShowPin | ShowOperationState | ShowLocationImage | ShowSelection | ShowIsPrimary,
			/// <summary>
			/// GlobalMode is 1+2+4+8+16+32 = 63; it is the only preset with the publish column, and
			/// it has no selection column.
			/// </summary>
			GlobalMode = ShowLanguages | ShowPathURL | ShowPin | ShowOperationState | ShowPublishState | ShowLocationImage,
			/// <summary>
			/// The defaults presets are 1+8+32+64+128+256 = 489: languages, description and primary
			/// flag are shown, but path, pin and publish state are not.
			/// </summary>
			LocalDefaultsMode = ShowLanguages | ShowOperationState | ShowLocationImage | ShowSelection | ShowDescription | ShowIsPrimary,
			ServerDefaultsMode = ShowLanguages | ShowOperationState | ShowLocationImage | ShowSelection | ShowDescription | ShowIsPrimary,
			/// <summary>
			/// Minimal is 32+64 = 96, which leaves only the location image and the selection
			/// checkbox.
			/// </summary>
			Minimal = ShowLocationImage | ShowSelection,
		}

		#endregion

		#region Static properties and methods

		/// <summary>
		/// Shared by every instance; the first instance built through the resource-type constructor
		/// creates it from the grid's default cell font, and OnGridRowPrePaint uses it for rows
		/// that are not selected.
		/// </summary>
		protected static Font NormalFont
		{
			get;
			private set;
		}

		/// <summary>
		/// Bold version of the grid font, created once in the same way and used for rows whose
		/// SelectionState is Selected.
		/// </summary>
		protected static Font BoldFont
		{
			get;
			private set;
		}

		#endregion // Static properties and methods

		#region Instance variables

		/// <summary>
		/// True except while ApplyFilter swaps and sorts the bound list; while it is false, the
		/// CurrentItemChanged and Scroll handlers leave selectableResourceRef and
		/// firstDisplayedResourceRef alone, so the row moves made during rebinding do not overwrite
		/// the selection and scroll position the user chose.
		/// </summary>
		private bool isUserScrollOrSelect = true;

		// this list filled with the data
		// All the changes maden to this list properties are reflected in the data base
		// This is the list is holding all the informations
		protected SortableBindingList<ResourceInfoGui> dataList;
		// list that is fed to the Gui
		// also here changes made remotely or locally to items of data list are reflected
		protected SortableBindingList<ResourceInfoGui> filteredList;
		/// <summary>
		/// Written only by SetDisplayMode; the constructor passes its initial default value to
		/// SetDisplayMode before any caller picks a mode.
		/// </summary>
		private ResourceControlDisplayMode displayMode;
		/// <summary>
		/// Copied from the resource type in the constructor; it decides which language columns are
		/// shown, which filter fields feed GetFilterCriteria and which GUI item type the lists
		/// hold.
		/// </summary>
		protected readonly LanguageMode languageMode;
		/// <summary>
		/// When this is Project, registry lookups use the project as a whole; otherwise they go
		/// through the object id from GetProjectAssignmentObjectId.
		/// </summary>
		private readonly ResourceAssociationType projectAssociationType;

		// \/ : These informations are there for the resource
		protected Language specialWorkingLanguage;
		/// <summary>
		/// Set by SetProjectLanguages; in Single language mode it is the filter language used when
		/// no target language is current.
		/// </summary>
		protected Language projectSourceLanguage;
		/// <summary>
		/// In LanguagePair mode UpdateLanguageFiltersInProjectMode reads element 0, so the list
		/// must not be empty there; SetDefaultsBehavior fills it with one entry per language in
		/// LanguageData.Languages.
		/// </summary>
		protected List<Language> projectTargetLanguages;

		/// <summary>
		/// Null unless a project, server-project, defaults or special-filter setup has run; when it
		/// is set, ApplyFilter marks selection states from it and InfoListChanged updates the names
		/// stored in it.
		/// </summary>
		protected ProjectResourceRegistry projectRegistry;
		/// <summary>
		/// When set, GetFilterCriteria returns it instead of building criteria from the name and
		/// language filter control.
		/// </summary>
		private ResourceFilterInfo specialFilterInfo;

		/// <summary>
		/// Created at the end of the resource-type constructor with dataList as the list it fills;
		/// Execute(ServerURL) reloads, BeginWork is raised before the refill and InfoListChanged
		/// after it.
		/// </summary>
		protected ResourceListController resourceListController;
		/// <summary>
		/// Set at the end of OnActivated and cleared in OnDeactivated; ApplyFilter and
		/// OnServerUrlChanged do nothing while it is false.
		/// </summary>
		private bool isActive;

		/// <summary>
		/// Item to put the binding position on after the next filter pass; the InitList overloads
		/// and user selection changes set it, and ApplyFilter applies it.
		/// </summary>
		private SimpleResourceRef selectableResourceRef;
		/// <summary>
		/// True when InitList was given a specific item; ApplyFilter then does not restore
		/// firstDisplayedResourceRef, so the scroll position set by moving to that item stays.
		/// </summary>
		private bool scrollToSelectable;
		/// <summary>
		/// Path of the file chosen in handleImport, held until CommitResourceImport runs from the
		/// property form and reads it back as a string.
		/// </summary>
		private object param;
		/// <summary>
		/// First visible row, recorded on user scrolls and in ResourceListController_BeginWork
		/// before a refill, and scrolled back into view by ApplyFilter when possible.
		/// </summary>
		private SimpleResourceRef firstDisplayedResourceRef;
		/// <summary>
		/// Set in OnLoad; until then ResizeTableLayout skips the manual layout.
		/// </summary>
		private bool isControlLoaded;
		/// <summary>
		/// Item given to the OnActivated overload; OnActivatedAndLoaded passes it to InitList so
		/// the first load selects it, and the parameterless OnActivated resets it to null.
		/// </summary>
		private SimpleResourceRef selectableOnActivation;
		/// <summary>
		/// Guards OnActivatedAndLoaded so the first load and the status subscription happen once
		/// per activation; OnDeactivated resets it and does nothing while it is false, which keeps
		/// subscribe and unsubscribe paired.
		/// </summary>
		private bool isOnActivatedHandled;
		/// <summary>
		/// Lets InitNastyLayout set the anchors only after its first manual placement, so later
		/// layout passes keep the anchors already set.
		/// </summary>
		private bool anchorsAreSet;

		/// <summary>
		/// While true, OnCurrentTargetLanguageChanged returns at once; SetSelected sets it around
		/// the short-lived changes it makes to CurrentTargetLanguageCode so they do not refilter
		/// the list.
		/// </summary>
		protected bool blockCurrentTargetLanguageChangedEvent;

		public delegate void SelectedResourceChangedDelegate(ResourceInfoGui resourceInfoGui);
		/// <summary>
		/// Raised from ResourceInfoBindingSource_CurrentChanged with the current item, or null when
		/// no grid row is selected.
		/// </summary>
		public event SelectedResourceChangedDelegate SelectedResourceChanged;
		/// <summary>
		/// Raised at the end of each ApplyFilter pass that runs, with a null EventArgs.
		/// </summary>
		public event EventHandler ListChanged;

		/// <summary>
		/// One tooltip for the operation-state column, shown by ShowTooltip from CellMouseEnter and
		/// hidden on the next cell enter or on leaving that column.
		/// </summary>
		private readonly ToolTip operationStateTooltip = new ToolTip();

		#endregion

		#region Constructors

		/// <summary>
		/// Builds the designer layout and makes the grid read-only; it creates no lists or list
		/// controller, and at design time it stops right after InitializeComponent.
		/// </summary>
		public BasicResourceControl()
		{
			InitializeComponent();

			if (DesignHelper.IsDesigning())
			{
				return;
			}
			dataGridView1.ReadOnly = true;
		}

		/// <summary>
		/// Main constructor; the order matters: ResourceTypeName must be set before AddCommands and
		/// the type lookups, and the lists and binding source must exist before the DPI pass,
		/// SetDisplayMode and the ResourceListController that fills dataList.
		/// </summary>
		public BasicResourceControl(string resourceTypeName)
			: this()
		{
			if (DesignHelper.IsDesigning())
			{
				return;
			}

			operationStateImageDataGridViewImageColumn.ImageLayout = DataGridViewImageCellLayout.Zoom;

			// Subscriptions
			dataGridView1.Scroll += new ScrollEventHandler(DataGridView1_Scroll);
			// Tracks the user's current row so the next reload can select the same resource again.
			resourceInfoBindingSource.CurrentItemChanged += new EventHandler(ResourceInfoBindingSource_CurrentItemChanged);

			// static variable values
			if (NormalFont == null)
			{
				// The first instance creates the shared fonts; later instances reuse them even
				// though they have their own grid.
				NormalFont = new Font(dataGridView1.DefaultCellStyle.Font, FontStyle.Regular);
			}

			if (BoldFont == null)
			{
				BoldFont = new Font(dataGridView1.DefaultCellStyle.Font, FontStyle.Bold);
			}

			// AddCommands builds resource string keys from this name and asks the type whether it
			// supports New, so the name has to be set first.
			ResourceTypeName = resourceTypeName;
			this.commandControl.CommandHandler = this;
			this.AddCommands();
			
			// The language mode and association type are read-only fields, so this is the only
			// place they can be taken from the resource type.
			ResourceTypeInfo resType = ResourceManager.Instance.GetResourceType(resourceTypeName);
			languageMode = resType.LanguageMode;
			projectAssociationType = resType.AssociationType;
			nameLangFilterControl.LanguageMode = languageMode;

			// Both lists are typed by the virtual GetResourceInfoGuiType, for example
			// ResourceInfoWithLangGui for a single-language type, so sorting and binding see the
			// properties of that type.
			dataList = new SortableBindingList<ResourceInfoGui>(GetResourceInfoGuiType());
			filteredList = new SortableBindingList<ResourceInfoGui>(GetResourceInfoGuiType());

			// Maps the three SelectionState values onto the checkbox so the bound property shows
			// as checked, unchecked or indeterminate; toggling itself is done in
			// DataGridView1_CellClick through InvertSelected.
			selectionStateDataGridViewCheckBoxColumn.FalseValue = SelectionState.Unselected;
			selectionStateDataGridViewCheckBoxColumn.TrueValue = SelectionState.Selected;
			selectionStateDataGridViewCheckBoxColumn.ValueType = typeof(SelectionState);
			selectionStateDataGridViewCheckBoxColumn.ReadOnly = false;

			// The data source before its sort: .NET keeps a sort set on an empty binding source, Mono throws.
			resourceInfoBindingSource.DataSource = filteredList;

			// Virtual so derived controls can choose their own first sort; the base sorts by
			// Location.
			SetDefaultSort();

			#region Image column DPI dependent resizing

			// Image column widths scale with the horizontal DPI: width = floor(26 * dpi / 96 +
			// 0.5), so 120 DPI gives floor(33.0) = 33 and 144 DPI gives 39, while 96 DPI or lower
			// keeps 26.
			float dpiX, dpiY;
			using (Graphics g = this.CreateGraphics())
			{
				dpiX = g.DpiX;
				dpiY = g.DpiY;
			}
			int imageColWidthMax = -1;
			foreach (DataGridViewColumn col in this.dataGridView1.Columns)
			{
				// Checkbox columns get the fixed width and minimum and skip DPI scaling.
				if (col is DataGridViewCheckBoxColumn)
				{
					col.Width = ImageColWidth;
					col.MinimumWidth = ImageColWidth;
					continue;
				}
				if (col is DataGridViewImageColumn)
				{
					col.Width = ImageColWidth;
					col.MinimumWidth = ImageColWidth;
					// A null NullValue makes cells with no image draw empty instead of the grid's
					// default placeholder image.
					col.DefaultCellStyle.NullValue = null;
					if (dpiX > 96)
					{
						col.Width = (int)Math.Floor((float)ImageColWidth * dpiX / 96.0f + 0.5);
						imageColWidthMax = Math.Max(imageColWidthMax, col.Width);
						((DataGridViewImageColumn)col).DefaultCellStyle.Padding = new Padding(3,3,3,3);
                        ((DataGridViewImageColumn)col).ImageLayout = DataGridViewImageCellLayout.Zoom;
					}
					continue;
				}
			}
			
			// Rows are then made as tall as the widest scaled image column, so the zoomed images
			// fit in each row.
			if (dpiX > 96 && imageColWidthMax > -1)
			{
				for (int ii = 0; ii < this.dataGridView1.RowCount; ii++)
				{
					this.dataGridView1.Rows[ii].Height = imageColWidthMax;
				}
			}

			#endregion // Image column DPI dependent resizing

			// Applies the field's initial mode so areas, columns and commands have a consistent
			// visibility before any SetProjectBehavior or SetDefaultsBehavior call.
			SetDisplayMode(displayMode);

			// Subscribes to the name or language filter changes
			nameLangFilterControl.NameOrLanguageChanged += new EventHandler(NameLangFilterControl_NameOrLanguageChanged);

			// The status display sits in the second column of the description table, as a square
			// whose side is the table height minus 6, which is 28 px for the 34 px designer
			// height.
			ResourceListStatusDisplayControl statusCtrl = new ResourceListStatusDisplayControl();
			statusCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			int maxsize = tlpDescpritionPropListStatus.Height - 6;

			statusCtrl.Size = new Size(maxsize, maxsize);
			tlpDescpritionPropListStatus.Controls.Add(statusCtrl, 1, 0);

			// The controller receives dataList itself to fill, and a project flag taken from
			// DisplayMode as it stands now.
			resourceListController = new ResourceListController(resourceTypeName, statusCtrl, this, dataList, this.DisplayMode == ResourceControlDisplayMode.Project);
			resourceListController.InfoListChanged += new EventHandler(ResourceListController_InfoListChanged);
			resourceListController.BeginWork += new EventHandler(ResourceListController_BeginWork);
			dataGridView1.DataError += new DataGridViewDataErrorEventHandler(DataGridView1_DataError);
			// Registers for light-resource refresh notices; OnHandleUpdateGUIEvent decides which
			// of them reload the list.
			this.StartListening(GUIRefreshCategories.LightResources, myPreferredGuid);
		}

		/// <summary>
		/// Reloads only for notices whose argument is a server URL string or null. A notice for the
		/// local computer reloads when this control shows the local computer or is in Global mode;
		/// a notice for another server reloads only when it equals ServerURL. Example: a local
		/// notice while a Project-mode control shows a remote server leaves the list alone.
		/// </summary>
		public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
		{
			base.OnHandleUpdateGUIEvent(cat, eventArg);
			if (eventArg is string || eventArg == null)
			{
				string serverUrl = (string)eventArg;
				if (Defines.IsMyComputerUrl(serverUrl))
				{
					if (Defines.IsMyComputerUrl(this.ServerURL))
					{
						this.InitList();
						return;
					}
					if (this.displayMode == ResourceControlDisplayMode.Global)
					{
						this.InitList();
						return;
					}
				}
				else if (serverUrl == this.ServerURL)
				{
					this.InitList();
				}
			}
		}

		/// <summary>
		/// Grid data errors go to the application exception handler.
		/// </summary>
		private void DataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(e.Exception, true);
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Set once in the resource-type constructor and used for every manager call and resource
		/// string lookup.
		/// </summary>
		public string ResourceTypeName
		{
			get;
			private set;
		}

		// These are the columns which should be visible in the gridView at the beginning
		// if the Resource control is added to a parent control then this method is called if display mode
		// has changed then it will also change the visibility of the columns
		public ResourceListDisplay ListDisplayOptions
		{
			// Write-only; each flag sets one column's visibility, and the language flag is routed
			// by languageMode: no language columns for None, one language column for Single,
			// source and target columns for LanguagePair. An unknown language mode throws.
			set
			{
				bool showLanguages = ((value & ResourceListDisplay.ShowLanguages) > 0);
				bool showLocationImage = ((value & ResourceListDisplay.ShowLocationImage) > 0);
				bool showOperationState = ((value & ResourceListDisplay.ShowOperationState) > 0);
				bool showPathURL = ((value & ResourceListDisplay.ShowPathURL) > 0);
				bool showDescription = ((value & ResourceListDisplay.ShowDescription) > 0);
				bool showPin = ((value & ResourceListDisplay.ShowPin) > 0);
				bool showPublishState = ((value & ResourceListDisplay.ShowPublishState) > 0);
				bool showSelection = ((value & ResourceListDisplay.ShowSelection) > 0);
				// The primary column needs both its flag and an Atomic sharing mode, so other
				// sharing modes never show it.
				bool showIsPrimary = ((value & ResourceListDisplay.ShowIsPrimary) > 0 && CurrentResourceType.ResourceSharingMode == ResourceSharingMode.Atomic);

				switch (this.languageMode)
				{
					case LanguageMode.None:
						languageDataGridViewTextBoxColumn.Visible = false;
						targetLanguageDataGridViewTextBoxColumn.Visible = false;
						sourceLanguageDataGridViewTextBoxColumn.Visible = false;
						break;	
					case LanguageMode.Single:
						languageDataGridViewTextBoxColumn.Visible = showLanguages;
						targetLanguageDataGridViewTextBoxColumn.Visible = false;
						sourceLanguageDataGridViewTextBoxColumn.Visible = false;
						break;
					case LanguageMode.LanguagePair:
						languageDataGridViewTextBoxColumn.Visible = false;
						targetLanguageDataGridViewTextBoxColumn.Visible = showLanguages;
						sourceLanguageDataGridViewTextBoxColumn.Visible = showLanguages;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				locationImageDataGridViewImageColumn.Visible = showLocationImage;
				operationStateImageDataGridViewImageColumn.Visible = showOperationState;
				pahUrlColumn.Visible = showPathURL;
				descriptionDataGridViewTextBoxColumn.Visible = showDescription;
				pinStateImageDataGridViewImageColumn.Visible = showPin;
				publishStateImageDataGridViewImageColumn.Visible = showPublishState;
				selectionStateDataGridViewCheckBoxColumn.Visible = showSelection;

				isPrimaryDefaultDataGridViewTextBoxColumn.Visible = showIsPrimary;
			}
		}

		// This are the display options of the control which can be show or hide some optional parts
		// like language filter, path url etc
		// there is more ResourceControlDisplayMode as style for the control which determine all the
		// optional parts of the control
		public ResourceControlDisplay DisplayOptions
		{
			// Write-only; shows or hides the filter, description and command areas, then lays out
			// again because the grid height depends on which areas are visible.
			set
			{
				bool showFiltering = ((value & ResourceControlDisplay.ShowFiltering) > 0);
				bool showDesc = ((value & ResourceControlDisplay.ShowDescriptionBox) > 0);
				bool showCommands = ((value & ResourceControlDisplay.ShowCommands) > 0);

				nameLangFilterControl.Visible = showFiltering;
				tlpDescpritionPropListStatus.Visible = showDesc;
				this.commandControl.Visible = showCommands;
				if (showCommands) this.commandControl.UpdateLayout();

				// The value matches LocalDefaultsMode exactly for both defaults presets, since
				// they are equal; all commands are hidden first and then only the listed ones are
				// shown again.
				if (value == ResourceControlDisplay.LocalDefaultsMode)
				{
					this.commandControl.HideCommands();
					this.commandControl.SafeSetVisible(ResourceCommands.Delete, true);
					this.commandControl.SafeSetVisible(ResourceCommands.Edit, true);
					this.commandControl.SafeSetVisible(ResourceCommands.Import, true);
					this.commandControl.SafeSetVisible(ResourceCommands.Export, true);
					this.commandControl.SafeSetVisible(ResourceCommands.New, true);
					this.commandControl.SafeSetVisible(LightResourceCommands.SetAsPrimary, true);
					this.commandControl.SafeSetVisible(LightResourceCommands.Clone, true);
				}

				// Does nothing until the control is loaded; after that it places the controls
				// again for the changed visibility.
				ResizeTableLayout();
			}
		}

		/// <summary>
		/// The setter returns early for an unchanged mode, so setting the same mode again does not
		/// reset columns or commands.
		/// </summary>
		public ResourceControlDisplayMode DisplayMode
		{
			get
			{
				return displayMode;
			}
			set
			{
				if (displayMode == value)
				{
					return;
				}
				// Sets selectionstate and description visibility.
				SetDisplayMode(value);
				displayMode = value;
			}
		}

		/// <summary>
		/// Searches filteredList first and then the full dataList, by Guid only, and returns the
		/// first match, or null when neither list holds it.
		/// </summary>
		public ResourceInfoGui GetItem(Guid guid)
		{
			if (this.dataList == null) return null;

			foreach (ResourceInfoGui item in this.filteredList)
			{
				if (item.Guid == guid) return item;
			}
			foreach (ResourceInfoGui item in this.dataList)
			{
				if (item.Guid == guid) return item;
			}
			return null;
		}
		
		#endregion // Properties

		#region Command handlers

		/// <summary>
		/// Opens the property form in New mode with CommitResourceCreate as the commit step;
		/// cancelling changes nothing. When makeNewSelected is true the new resource is also added
		/// to dataList and passed to SetSelected, which adds it to the project, before the list
		/// reloads with the new item selected and a change notice goes out for the form's server
		/// URL.
		/// </summary>
		public void CreateResource(bool makeNewSelected)
		{
			ResourceInfo info = CreateResourceInfo();
			using (ILightResourcePropertyForm propertyForm = CreatePropertyForm(info, new CommitPropertyChangesDelegate<ResourceInfo>(CommitResourceCreate), ShowModeEnum.New, ServerURL, ShareRemoveModes.None))
			{
				if (!propertyForm.ShowDialog())
				{
					return;
				}
				if (makeNewSelected)
				{
					ResourceInfoGui newItem = GuiFactory.ConvertToGui<ResourceInfoGui>(propertyForm.ResourceInfo);
					// For a resource created on a server, the form's ResourceInfo gets a
					// RemoteInfo for that server, and its properties are fetched from the server
					// after the item is added.
					if (!Defines.IsMyComputerUrl(propertyForm.ServerUrl))
					{
						propertyForm.ResourceInfo.RemoteInfo = new RemoteResourceInfo(propertyForm.ServerUrl);
					}
					dataList.Add(newItem);
					if (!Defines.IsMyComputerUrl(propertyForm.ServerUrl))
					{
						ClientResourceManager.Instance.GetLatestProps(propertyForm.ServerUrl, ResourceTypeName, new List<Guid>() { propertyForm.ResourceInfo.Guid });
					}
					SetSelected(newItem, true);
				}
				// Reloads with the new Guid and URL so ApplyFilter selects the created item and
				// scrolls to it.
				InitList(propertyForm.ResourceInfo.Guid, propertyForm.ServerUrl);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, propertyForm.ServerUrl);
			}
		}

		public void EditResource()
		{
			handleResourceEdit();
		}

		public void DeleteResource()
		{
			handleDelete();
		}

		private void handleNew()
		{
			CreateResource(false);
		}

		private void handleNewUse()
		{
			CreateResource(true);
		}

		/// <summary>
		/// Runs in two passes. The first pass groups the names of the selected items by location
		/// and blocks project templates that services still use; the second pass deletes the items
		/// that are not blocked. Example: local A and B and C on server S give {this computer: "A,
		/// B", S: "C"} for the confirmation text.
		/// </summary>
		private void handleDelete()
		{
			List<ResourceInfoGui> itemsToDelete = new List<ResourceInfoGui>(SelectedItems);
			List<ResourceInfoGui> blockedItems = new List<ResourceInfoGui>();
			Dictionary<string, string> resourceNamesByLocation = new Dictionary<string, string>();

			foreach (ResourceInfoGui item in itemsToDelete)
			{
				string location = item.IsLocal() ? RentaZoResourceManager.Instance.GetResFxString("Location.ThisComputer") : item.PathURL;
				// The server is asked for the services that use a remote item only for the
				// ProjectTemplate type, and only when the server at ServerURL meets the minimum
				// version.
				if (!item.ResourceInfo.IsLocal()
					&& ((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(new RentaZoVersion(8, 2, 0), ServerURL)
					&& ResourceTypeName == "ProjectTemplate")
				{
					IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(item.ResourceInfo.PathUrl, RemotingGuiBehavior.Default);
					CustomerPortalService[] services = serverProjectManager.ListServicesUsingTemplate(item.ResourceInfo.Guid);
					if (services.Length != 0)
					{
						HandleTemplateUsedByServicesExceptionForDelete(services, location);
						blockedItems.Add(item);
						continue;
					}
				}

				if (!resourceNamesByLocation.ContainsKey(location))
				{
					resourceNamesByLocation[location] = item.Name;
				}
				else
				{
					resourceNamesByLocation[location] = resourceNamesByLocation[location] + ", " + item.Name;
				}
			}

			// Returns without a dialog when nothing was selected or every selected item was
			// blocked.
			if (resourceNamesByLocation.Count == 0)
			{
				return;
			}

			// The singular message is chosen from the count of selected items, before blocked
			// items are taken out.
			string message = getMessageOnConfirmDeleteDialog(resourceNamesByLocation, itemsToDelete.Count == 1);
			string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteCaption, "AllResources");
			DialogResult result = MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (result != DialogResult.Yes)
			{
				return;
			}

			// Deletion walks itemsToDelete, skipping the blocked templates. After each item the list is
			// reloaded and a change notice is sent for that item's location.
			foreach (ResourceInfoGui item in itemsToDelete)
			{
				if (blockedItems.Contains(item))
				{
					continue;
				}
				string location = item.IsLocal() ? RentaZoResourceManager.Instance.GetResFxString("Location.ThisComputer") : item.PathURL;
				try
				{
					ClientResourceManager.Instance.DeleteResource(ResourceTypeName, item.ResourceInfo);
				}
				catch (TemplateUsedByServicesException ex)
				{
					HandleTemplateUsedByServicesExceptionForDelete(ex.Services, location);
				}
				// The list reloads and a notice goes out after each single deletion, not once
				// after the whole batch.
				InitList();
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, location);
			}
		}

		/// <summary>
		/// For one resource, the single message is formatted with the first location and its name.
		/// For a batch, the text up to and including the first CRLF is the heading, and the rest of
		/// each message is a line template formatted once per location. Example: {S: "A, B"} gives
		/// heading + the batch line template for S and "A, B" + CRLF, because the names contain a
		/// comma.
		/// </summary>
		private string getMessageOnConfirmDeleteDialog(Dictionary<string, string> serverUrlWithResourceNames, bool isSingleResourceSelected)
		{
			string singleMessage = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteLightResource, ResourceTypeName);
			if (isSingleResourceSelected)
			{
				KeyValuePair<string, string> first = serverUrlWithResourceNames.First();
				return string.Format(singleMessage, first.Key, first.Value);
			}

			// The per-location line for a single name is the second part of the single-resource
			// message, after its first CRLF.
			string singleLine = singleMessage.Substring(singleMessage.IndexOf("\r\n") + 2);
			string message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteBatch, ResourceTypeName);
			string multipleLine = message.Substring(message.IndexOf("\r\n") + 2);
			message = message.Substring(0, message.IndexOf("\r\n") + 2);

			foreach (KeyValuePair<string, string> pair in serverUrlWithResourceNames)
			{
				// A comma in the joined names means that more than one resource is deleted at that
				// location, so the plural line template is used for it.
				if (pair.Value.Contains(","))
				{
					message += string.Format(multipleLine, pair.Key, pair.Value);
				}
				else
				{
					message += string.Format(singleLine, pair.Key, pair.Value);
				}
				message += "\r\n";
			}
			return message;
		}

		/// <summary>
		/// Default resources offer a clone instead of an edit, and read-only ones show a notice.
		/// Remote resources are brought up to date first, and a failed or cancelled update stops
		/// the edit. Then the resource is opened, its data is loaded into the edit form and it is
		/// always closed afterwards. Missing, corrupt and exclusion errors are shown to the user,
		/// an unloaded AppDomain is ignored, and any other exception is thrown on.
		/// </summary>
		protected virtual void handleResourceEdit()
		{
			ResourceInfo info = CurrentItem.ResourceInfo;
			try
			{
				if (info.IsDefault)
				{
					DialogResult cloneResult = MessageBox.Show(this.ParentForm,
						RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.CloneInsteadOfEdit"),
						RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.CannotEdit.Caption"),
						MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (cloneResult != DialogResult.Yes)
					{
						return;
					}
					CloneResource(false);
					return;
				}

				if (info.IsReadonly)
				{
					MessageBox.Show(this.ParentForm,
						RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.CanNotEditReadonly"),
						RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.CannotEdit.Caption"),
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				if (!Defines.IsMyComputerUrl(info.Url))
				{
					// Project templates have their own update call; a false result from either
					// update ends the edit.
					if (ResourceTypeName == "ProjectTemplate")
					{
						if (!ClientResourceManager.Instance.GetLatestProjectTemplateWithAutoShownProgress(info.Url, info.Guid, true, true))
						{
							return;
						}
					}
					else if (!ClientResourceManager.Instance.GetLatestWithAutoShownProgress(info.Url, ResourceTypeName, info.Guid, true))
					{
						return;
					}
				}

				// OpenResource is paired with CloseResource in the finally block, so the resource
				// is closed even when loading the data or the edit form throws.
				ClientResourceManager.Instance.OpenResource(info.Url, ResourceTypeName, info.Guid);
				try
				{
					object resourceData = ClientResourceManager.Instance.GetData(info.Url, ResourceTypeName, CurrentItem.Guid);
					using (IResourceEditForm editForm = CreateEditForm(info, resourceData, new ResourceEditSaveDelegate(this.CommitResourceEdit)))
					{
						// A selected LQA resource gets the edit form's extra validation.
						if (ResourceTypeName == "LQA" && CurrentItem.SelectionState == SelectionState.Selected)
						{
							editForm.EnableExtraValidationOnEdit();
						}
						editForm.ShowDialog();
						// After the edit dialog closes, a resource with a URL is fetched again so
						// the list reflects what was saved.
						if (info.Url != null)
						{
							ClientResourceManager.Instance.GetLatestWithAutoShownProgress(info.Url, ResourceTypeName, info.Guid, true);
						}
					}
				}
				finally
				{
					ClientResourceManager.Instance.CloseResource(info.Url, info.Guid);
				}
			}
			catch (AppDomainUnloadedException)
			{
			}
			catch (Exception ex)
			{
				if (ex is ResourceMissingException
					|| ex is RemoteResourceMissingException
					|| ex is ResourceNotFoundException
					|| ex is RemoteResourceNotFoundException
					|| ex is ExclusionException
					|| ex is ResourceCorruptException)
				{
					Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Needs a current item; a placeholder for a missing registry entry only shows a warning.
		/// Defaults open read-only with no commit step; others open in Update mode, or Readonly
		/// when the info is read-only, and after a confirmed dialog the item's info is read back
		/// and its row, description and commands are refreshed.
		/// </summary>
		private void handleProperties()
		{
			if (CurrentItem == null)
			{
				return;
			}

			if (CurrentItem.IsResourceInfoMissing)
			{
				string msg = ResourceUI.GetMessageRT(ResourceUI.Msgs.ResourceInfoMissing, "AllResources");
				MessageBox.Show(this.ParentForm, msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			ResourceInfo info = CurrentItem.ResourceInfo;
			if (info.IsDefault)
			{
				using (ILightResourcePropertyForm readonlyForm = CreatePropertyForm(info, null, ShowModeEnum.Readonly, info.Url, ShareRemoveModes.None))
				{
					readonlyForm.ShowDialog();
				}
			}
			else
			{
				ShowModeEnum showMode = info.IsReadonly ? ShowModeEnum.Readonly : ShowModeEnum.Update;
				using (ILightResourcePropertyForm propertyForm = CreatePropertyForm(info, new CommitPropertyChangesDelegate<ResourceInfo>(CommitResourceUpdate), showMode, info.Url, ShareRemoveModes.None))
				{
					if (!propertyForm.ShowDialog())
					{
						return;
					}
					// Replaces the item's info with the one read back from the manager, so the row
					// shows the committed values.
					CurrentItem.ResourceInfo = ClientResourceManager.Instance.GetResourceInfo(CurrentItem.ResourceInfo.Url, ResourceTypeName, CurrentItem.Guid, true);
					resourceInfoBindingSource.ResetCurrentItem();
					UpdateDescriptionBox();
					UpdateLinkButtonActiveness();
				}
			}
			// Reached after the read-only defaults form and after a confirmed update, but not
			// after a cancelled update, which returns earlier.
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, CurrentItem.ResourceInfo.Url);
		}

		/// <summary>
		/// The chosen file's header fills the property form in Import mode, and its path is stored
		/// in param so CommitResourceImport can import the file when the form commits.
		/// </summary>
		private void handleImport()
		{
			ResourceInfo info;
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				openFileDialog.Multiselect = false;
				openFileDialog.CheckFileExists = true;
				openFileDialog.CheckPathExists = true;
				openFileDialog.RestoreDirectory = true;
				openFileDialog.ShowHelp = false;
				openFileDialog.DereferenceLinks = true;
				openFileDialog.Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.mqres") + "(*.mqres)|*.mqres|"
					+ RentaZoResourceManager.Instance.GetString("FileNameFilters.All") + "(*.*)|*.*";
				if (openFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				info = ClientResourceManager.Instance.GetImportFileHeader(ResourceTypeName, openFileDialog.FileName);
				param = openFileDialog.FileName;
			}

			using (ILightResourcePropertyForm propertyForm = CreatePropertyForm(info, new CommitPropertyChangesDelegate<ResourceInfo>(CommitResourceImport), ShowModeEnum.Import, ServerURL, ShareRemoveModes.None))
			{
				if (!propertyForm.ShowDialog())
				{
					return;
				}
				// For a remote target, fresh properties are fetched only when the form produced a
				// non-empty Guid.
				if (!Defines.IsMyComputerUrl(propertyForm.ServerUrl) && propertyForm.ResourceInfo.Guid != Guid.Empty)
				{
					ClientResourceManager.Instance.GetLatestProps(propertyForm.ServerUrl, ResourceTypeName, new List<Guid>() { propertyForm.ResourceInfo.Guid });
				}
				// Reloads with the imported resource selected and tells other listeners about the
				// change on that server.
				InitList(propertyForm.ResourceInfo.Guid, propertyForm.ServerUrl);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, propertyForm.ServerUrl);
			}
		}

		/// <summary>
		/// Proposes the file name that the type's handler reports for the resource; the dialog adds
		/// the mqres extension when the user types none and asks before overwriting.
		/// </summary>
		private void handleExport()
		{
			if (CurrentItem == null)
			{
				return;
			}

			ResourceInfo info = CurrentItem.ResourceInfo;
			string directory, fileName;
			ResourceManager.Instance.GetHandler(ResourceTypeName).GetPathInfo(info, out directory, out fileName);

			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.DefaultExt = "mqres";
				saveFileDialog.AddExtension = true;
				saveFileDialog.Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.mqres") + "(*.mqres)|*.mqres|"
					+ RentaZoResourceManager.Instance.GetString("FileNameFilters.All") + "(*.*)|*.*";
				saveFileDialog.OverwritePrompt = true;
				saveFileDialog.FileName = fileName;
				if (saveFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				ClientResourceManager.Instance.ExportResource(ResourceTypeName, info.Url, info.Guid, saveFileDialog.FileName);
			}
		}

		/// <summary>
		/// Collects Guid and name of each selected item, with the server URL taken from the first
		/// item; a local item among the selection ends the method without opening the form.
		/// Telemetry is sent only when the permission form closes with OK.
		/// </summary>
		private void handlePermissions()
		{
			Dictionary<Guid, string> resources = new Dictionary<Guid, string>(SelectedItems.Count);
			string serverUrl = null;
			foreach (ResourceInfoGui item in SelectedItems)
			{
				resources.Add(item.ResourceInfo.Guid, item.ResourceInfo.Name);
				if (item.ResourceInfo.IsLocal())
				{
					return;
				}
				if (serverUrl == null)
				{
					serverUrl = item.ResourceInfo.Url;
				}
			}

			if (resources.Count > 0)
			{
				using (PermissionForm permissionForm = new PermissionForm(serverUrl, resources, PCREnum.Resource, false))
				{
					if (permissionForm.ShowDialog() == DialogResult.OK)
					{
						CollectSetPermissionTelemetryData();
					}
				}
			}
		}

		private void CollectSetPermissionTelemetryData()
		{
			telemetryLogger?.TrackEvent(new SetPermissionOnResourceEvent() { ResourceTypeName = ResourceTypeName });
		}

		/// <summary>
		/// Works only on a current item located on a remote server, and not when the client runs
		/// locally; the caller's permission is checked before the removal controller runs.
		/// </summary>
		private void handleRemoveFromServer()
		{
			if (CurrentItem == null || CurrentItem.Location != LocationState.RemoteServer || IsLocalClientInURL)
			{
				return;
			}

			RemoveLightResourceFromServerController.AssertCallerHasPermission(CurrentItem.ResourceInfo.RemoteInfo.Url, CurrentItem.Guid);
			RemoveLightResourceFromServerController controller = new RemoveLightResourceFromServerController(ResourceTypeName, CurrentItem.ResourceInfo,
				new RemoveLightResourceFromServerController.CreatePropertyFormDelegate(CreatePropertyForm));
			if (controller.ExecuteRemoveResourceFromServer())
			{
				// A started removal job is followed through its finished event, which reloads the
				// list.
				ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, new ClientJobManager.JobChangedDelegate(HandlerForRemoveFinished));
			}
		}

		/// <summary>
		/// Unsubscribes first so the handler runs once per job; a disposed control does nothing
		/// more, and only a job with finished execution reloads the list and sends a notice.
		/// </summary>
		private void HandlerForRemoveFinished(JobInfo jobInfo)
		{
			ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, new ClientJobManager.JobChangedDelegate(HandlerForRemoveFinished));
			if (this.IsDisposed)
			{
				return;
			}
			if (jobInfo.IsExecutionFinished)
			{
				InitList();
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, ServerURL);
			}
		}

		private void handleClone()
		{
			CloneResource(false);
		}

		private void handleCloneUse()
		{
			CloneResource(true);
		}

		/// <summary>
		/// Clones the current item on a copy of its info with a copy name, read-only cleared and an
		/// empty description, shown in Clone mode. A remote item can be cloned only on the
		/// currently selected server, otherwise it throws. makeNewSelected adds the clone to the
		/// project in the same way as CreateResource.
		/// </summary>
		private void CloneResource(bool makeNewSelected)
		{
			if (CurrentItem == null)
			{
				return;
			}
			if (!CurrentItem.ResourceInfo.IsLocal() && !IsSelectedOnCurrentServer())
			{
				throw new NotSupportedException("Cloning a resource on remote server that is not the selected server is not supported.");
			}

			ResourceInfo clonedInfo = CurrentItem.ResourceInfo.Clone();
			clonedInfo.Name = ResourceUI.GetCopyName(clonedInfo.Name);
			clonedInfo.IsReadonly = false;
			clonedInfo.Description = string.Empty;

			using (ILightResourcePropertyForm propertyForm = CreatePropertyForm(clonedInfo, new CommitPropertyChangesDelegate<ResourceInfo>(CommitResourceClone), ShowModeEnum.Clone, clonedInfo.Url, ShareRemoveModes.None))
			{
				if (!propertyForm.ShowDialog())
				{
					return;
				}
				if (makeNewSelected)
				{
					ResourceInfoGui newItem = GuiFactory.ConvertToGui<ResourceInfoGui>(propertyForm.ResourceInfo);
					if (!Defines.IsMyComputerUrl(propertyForm.ServerUrl))
					{
						propertyForm.ResourceInfo.RemoteInfo = new RemoteResourceInfo(propertyForm.ServerUrl);
					}
					dataList.Add(newItem);
					if (!Defines.IsMyComputerUrl(propertyForm.ServerUrl))
					{
						ClientResourceManager.Instance.GetLatestProps(propertyForm.ServerUrl, ResourceTypeName, new List<Guid>() { propertyForm.ResourceInfo.Guid });
					}
					SetSelected(newItem, true);
				}
				InitList(propertyForm.ResourceInfo.Guid, propertyForm.ResourceInfo.Url);
			}
			// Reached only when the form was confirmed, since a cancel returns from inside the
			// using block.
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, clonedInfo.Url);
		}

		/// <summary>
		/// Shares only a local current item, and not when the client runs locally; on a started job
		/// the expected server Guid is stored so the finished handler can select it.
		/// </summary>
		protected virtual void handleShareOnServer()
		{
			if (CurrentItem == null || CurrentItem.Location != LocationState.Local || IsLocalClientInURL)
			{
				return;
			}

			ShareLightResourceOnServerController controller = new ShareLightResourceOnServerController(ResourceTypeName, CurrentItem.ResourceInfo, ServerURL);
			if (controller.ExecuteShareOnServer())
			{
				sharedRemoteResourceGuidsInJobs.Add(controller.JobInfo.JobId, controller.RemoteResourceGuid);
				ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, new ClientJobManager.JobChangedDelegate(HandlerForShareFinished));
			}
		}

		/// <summary>
		/// Unsubscribes first so the handler runs once per job; on a live control a finished job
		/// reloads the list with the shared resource on ServerURL selected, and the job's map entry
		/// is removed whatever the result.
		/// </summary>
		private void HandlerForShareFinished(JobInfo jobInfo)
		{
			ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, new ClientJobManager.JobChangedDelegate(HandlerForShareFinished));
			if (this.IsDisposed)
			{
				return;
			}
			if (jobInfo.IsExecutionFinished)
			{
				InitList(sharedRemoteResourceGuidsInJobs[jobInfo.JobId], ServerURL);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, ServerURL);
			}
			sharedRemoteResourceGuidsInJobs.Remove(jobInfo.JobId);
		}

		private void handleGetLatest()
		{
			GetLatest(false);
		}

		private void handleGetLatestForced()
		{
			GetLatest(true);
		}

		/// <summary>
		/// Requires a remote current item and throws otherwise; the update is started
		/// asynchronously against the item's own server URL, and isForced is passed on unchanged.
		/// </summary>
		private void GetLatest(bool isForced)
		{
			if (CurrentItem == null)
			{
				throw new InvalidOperationException("CurrentItem is null");
			}
			if (CurrentItem.IsLocal())
			{
				throw new InvalidOperationException("CurrentItem is not remote");
			}
			ClientResourceManager.Instance.GetLatestAsync(CurrentItem.ResourceInfo.RemoteInfo.Url, ResourceTypeName, CurrentItem.ResourceInfo.Guid, isForced);
		}

		/// <summary>
		/// A remote resource first needs the change-sharing-settings right or an admin or service
		/// package manager role; when the primary flag changes, ApplyFilter runs again so the
		/// Primary flags are recomputed.
		/// </summary>
		private void handleSetAsPrimary()
		{
			if (CurrentItem.ResourceInfo.RemoteInfo != null)
			{
				CheckResourceBeforeSetPrimary(CurrentItem.ResourceInfo.Url, CurrentItem.Guid);
			}
			if (SetDefaultProjectPrimaryResource(CurrentItem))
			{
				ApplyFilter();
			}
		}

		private void handlePublish()
		{
			if (CurrentItem != null)
			{
				PublishResource(CurrentItem);
			}
		}

		private void handleUnpublish()
		{
			if (CurrentItem != null)
			{
				UnpublishResource(CurrentItem);
			}
		}

		/// <summary>
		/// Pins a published remote resource: it is registered locally, brought up to date and
		/// marked Pinned. GetLatest works on CurrentItem, and the callers pass CurrentItem here.
		/// </summary>
		private void RegisterRemote(ResourceInfoGui resourceInfoGui)
		{
			if (resourceInfoGui == null)
			{
				throw new ArgumentNullException("resourceInfoGui");
			}
			if (!resourceInfoGui.ResourceInfo.IsPublished)
			{
				throw new ArgumentException("RegisterRemote should be called only for remote published resources.");
			}

			ClientResourceManager.Instance.RegisterRemote(ResourceTypeName, resourceInfoGui);
			GetLatest(false);
			resourceInfoGui.PinState = PinState.Pinned;
			resourceInfoBindingSource.ResetCurrentItem();
		}

		/// <summary>
		/// With confirmation, local resources throw and the default button is No. With reloadList
		/// the whole list reloads; without it, only this item is marked Unpinned and its row
		/// refreshed.
		/// </summary>
		private void UnregisterRemote(ResourceInfoGui resourceInfoGui, bool askForConfirmation, bool reloadList)
		{
			if (resourceInfoGui == null)
			{
				throw new ArgumentNullException("resourceInfoGui");
			}

			if (askForConfirmation)
			{
				string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpinCaption, "AllResources");
				if (resourceInfoGui.ResourceInfo.IsLocal())
				{
					throw new InvalidOperationException("Cannot unpin local light resources");
				}
				string message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpinRemote, ResourceTypeName);
				message = string.Format(message, resourceInfoGui.ResourceInfo.Name, resourceInfoGui.ResourceInfo.Url);
				if (MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				{
					return;
				}
			}

			ClientResourceManager.Instance.UnregisterRemote(ResourceTypeName, resourceInfoGui);
			if (reloadList)
			{
				InitList();
				return;
			}
			resourceInfoGui.PinState = PinState.Unpinned;
			resourceInfoBindingSource.ResetCurrentItem();
		}

		/// <summary>
		/// Publishes on the server, then updates the item, its row, the command states and the
		/// other listeners.
		/// </summary>
		private void PublishResource(ResourceInfoGui resourceInfoGui)
		{
			ClientResourceManager.Instance.PublishResource(ResourceTypeName, resourceInfoGui.ResourceInfo);
			resourceInfoGui.ResourceInfo.IsPublished = true;
			resourceInfoBindingSource.ResetCurrentItem();
			UpdateLinkButtonActiveness();
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, ServerURL);
		}

		/// <summary>
		/// Unpublishing is refused for deployed defaults and for project templates that services
		/// use. The confirmation wording depends on whether a server project uses the resource, and
		/// its default button is No. A pinned item is unregistered without a further prompt or
		/// reload, and the item always ends as unpublished and Unpinned.
		/// </summary>
		private void UnpublishResource(ResourceInfoGui resourceInfoGui)
		{
			if (resourceInfoGui.ResourceInfo.IsDefault)
			{
				MessageBox.Show(this.ParentForm, ResourceUI.GetMessageRT(ResourceUI.Msgs.DeployedDefaultsCanNotBeUnpublished, "AllResources"), AppDefines.AppName);
				return;
			}

			// Unlike the delete path, this check does not test whether the resource is local
			// before asking the server.
			if (((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(new RentaZoVersion(8, 2, 0), ServerURL)
				&& ResourceTypeName == "ProjectTemplate")
			{
				IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(resourceInfoGui.ResourceInfo.PathUrl, RemotingGuiBehavior.Default);
				CustomerPortalService[] services = serverProjectManager.ListServicesUsingTemplate(resourceInfoGui.ResourceInfo.Guid);
				if (services.Length != 0)
				{
					HandleTemplateUsedByServicesExceptionForUnpublish(services, resourceInfoGui);
					return;
				}
			}

			string message;
			if (ClientResourceManager.Instance.IsRemoteResourceUsedInServerProject(ResourceTypeName, resourceInfoGui.ResourceInfo))
			{
				message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpublishLightUsed, "AllResources");
			}
			else
			{
				message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpublishLight, "AllResources");
			}
			message = string.Format(message, resourceInfoGui.ResourceInfo.Name);
			string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpublishCaption, "AllResources");
			if (MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				return;
			}

			try
			{
				ClientResourceManager.Instance.UnpublishResource(ResourceTypeName, resourceInfoGui.ResourceInfo);
			}
			catch (TemplateUsedByServicesException ex)
			{
				HandleTemplateUsedByServicesExceptionForUnpublish(ex.Services, resourceInfoGui);
				return;
			}

			resourceInfoGui.ResourceInfo.IsPublished = false;
			if (resourceInfoGui.PinState == PinState.Pinned)
			{
				UnregisterRemote(resourceInfoGui, false, false);
			}
			resourceInfoGui.PinState = PinState.Unpinned;
			resourceInfoBindingSource.ResetCurrentItem();
			UpdateLinkButtonActiveness();
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.LightResources, myPreferredGuid, ServerURL);
		}

		/// <summary>
		/// Lists each blocking service by name and id under the template's path or URL, with an OK
		/// button and an error icon.
		/// </summary>
		private void HandleTemplateUsedByServicesExceptionForUnpublish(CustomerPortalService[] services, ResourceInfoGui resourceInfoGui)
		{
			string text = RentaZoResourceManager.Instance.GetString("ServerResourceManager.TemplateCannotBeUnpublished.CPDependency.Text");
			string caption = RentaZoResourceManager.Instance.GetString("ServerResourceManager.TemplateCannotBeUnpublished.CPDependency.Caption");
			string details = RentaZoResourceManager.Instance.GetString("ServerResourceManager.TemplateCannotBeUnpublished.CPDependency.Details");
			SuspiciousCPServiceDisplayHelper[] serviceHelpers = services
				.Select(service => new SuspiciousCPServiceDisplayHelper() { Name = service.Name, Id = service.Id })
				.ToArray();
			ExtendedDialog.Show(this.ParentForm, text, caption, resourceInfoGui.ResourceInfo.PathUrl, serviceHelpers, details,
				System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, System.Windows.MessageBoxResult.None);
		}

		/// <summary>
		/// Same dialog as for unpublishing, with the delete texts and the location string shown in
		/// place of the template path.
		/// </summary>
		private void HandleTemplateUsedByServicesExceptionForDelete(CustomerPortalService[] services, string serverURL)
		{
			string text = RentaZoResourceManager.Instance.GetString("ServerResourceManager.TemplateCannotBeDeleted.CPDependency.Text");
			string caption = RentaZoResourceManager.Instance.GetString("ServerResourceManager.TemplateCannotBeDeleted.CPDependency.Caption");
			string details = RentaZoResourceManager.Instance.GetString("ServerResourceManager.TemplateCannotBeDeleted.CPDependency.Details");
			SuspiciousCPServiceDisplayHelper[] serviceHelpers = services
				.Select(service => new SuspiciousCPServiceDisplayHelper() { Name = service.Name, Id = service.Id })
				.ToArray();
			ExtendedDialog.Show(this.ParentForm, text, caption, serverURL, serviceHelpers, details,
				System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, System.Windows.MessageBoxResult.None);
		}

		#endregion // Command handlers

		#region Methods

		/// <summary>
		/// Order matters: the registry must be set before SetProjectLanguages, which throws without
		/// it. The controller then lists only published remote resources, applies no URL filter to
		/// pinned ones and works in project mode for the given project id.
		/// </summary>
		public void SetProjectBehavior(Language projectSourceLanguage, List<Language> projectTargetLanguages,  ProjectResourceRegistry projectResourceRegistry, Guid projectId)
		{
			projectRegistry = projectResourceRegistry ?? throw new ArgumentNullException("projectResourceRegistry");
			SetProjectLanguages(projectSourceLanguage, projectTargetLanguages);

			this.DisplayMode = ResourceControlDisplayMode.Project;
			if (resourceListController != null)
			{
				resourceListController.ListOnlyPublishedForRemote = true;
				resourceListController.UrlFilterForPinned = null;
				resourceListController.IsProjectMode = true;
				resourceListController.CurrentProjectGuid = projectId;
			}
		}

		/// <summary>
		/// Needs a non-empty server URL; the controller lists only that server's resources, with
		/// published ones only for remote and pinned ones limited to the same URL.
		/// </summary>
		public void SetServerProjectBehavior(Language projectSourceLanguage, List<Language> projectTargetLanguages, ProjectResourceRegistry projectResourceRegistry, string serverUrl)
		{
			if (String.IsNullOrEmpty(serverUrl)) throw new ArgumentNullException("serverUrl");

			projectRegistry = projectResourceRegistry ?? throw new ArgumentNullException("projectResourceRegistry");
			SetProjectLanguages(projectSourceLanguage, projectTargetLanguages);
			ServerURL = serverUrl;
			DisplayMode = ResourceControlDisplayMode.ServerProject;
			if (resourceListController != null)
			{
				resourceListController.ListOnlyPublishedForRemote = true;
				resourceListController.UrlFilterForPinned = serverUrl;
				resourceListController.ListOnlyServerResources = true;
			}
		}

		/// <summary>
		/// Target languages become every known language. Server defaults also force the filter's
		/// language lists and need both lists to be non-null. The controller must exist, so this
		/// needs the resource-type constructor.
		/// </summary>
		public void SetDefaultsBehavior(ProjectResourceRegistry resourceRegistry, DefaultResourcesMode defaultsMode, List<string> supportedSrcLangs = null, List<string> supportedTargLangs = null)
		{
			projectRegistry = resourceRegistry;
			var supportedLangs = new List<Language>();
			foreach(var lang in LanguageData.Languages)
			{
				supportedLangs.Add(new Language(lang));
			}
			projectTargetLanguages = supportedLangs;

			this.DisplayMode = GetDisplayModeForDefaults(defaultsMode);

			this.resourceListController.ListOnlyServerResources = defaultsMode == DefaultResourcesMode.Server;
			if (defaultsMode == DefaultResourcesMode.Server)
			{
				if (supportedSrcLangs == null) throw new ArgumentNullException("supportedSrcLangs");
				if (supportedTargLangs == null) throw new ArgumentNullException("supportedTargLangs");
				this.nameLangFilterControl.ForceLanguages(supportedSrcLangs, supportedTargLangs);
			}
		}

		/// <summary>
		/// Client maps to LocalDefaults; any other value maps to ServerDefaults.
		/// </summary>
		private ResourceControlDisplayMode GetDisplayModeForDefaults(DefaultResourcesMode defaultsMode)
		{
			if (defaultsMode == DefaultResourcesMode.Client)
				return ResourceControlDisplayMode.LocalDefaults;
			else
				return ResourceControlDisplayMode.ServerDefaults;
		}

		/// <summary>
		/// Requires projectRegistry to be set, since UpdateLanguageFiltersInProjectMode throws when
		/// it is null.
		/// </summary>
		public void SetProjectLanguages(Language projectSourceLanguage, List<Language> projectTargetLanguages)
		{
			this.projectSourceLanguage = projectSourceLanguage;
			this.projectTargetLanguages = projectTargetLanguages;
			UpdateLanguageFiltersInProjectMode();
		}

		/// <summary>
		/// Fixes the filter criteria and the registry for a special listing, then reloads with the
		/// current item kept.
		/// </summary>
		public void SetSpecialFilteredWithProjectRegistry(ResourceFilterInfo filterInfo, ProjectResourceRegistry projectResourceRegistry, Language workingLanguage)
		{
			projectRegistry = projectResourceRegistry;
			specialFilterInfo = filterInfo;
			specialWorkingLanguage = workingLanguage;

			InitList();
		}

		/// <summary>
		/// Remembers the row the user moves to as the one to select after the next reload; changes
		/// made during ApplyFilter are ignored, and an empty grid clears the reference.
		/// </summary>
		private void ResourceInfoBindingSource_CurrentItemChanged(object sender, EventArgs e)
		{
			if (isUserScrollOrSelect)
			{
				if (dataGridView1.RowCount > 0)
					selectableResourceRef = new SimpleResourceRef(CurrentItem.ResourceInfo);
				else
					selectableResourceRef = null;
			}
		}

		/// <summary>
		/// Each registry entry whose Guid and URL match a loaded item takes that item's current
		/// name. The filter is then applied again, and the current-item handler refreshes the
		/// description and the commands for the rebuilt list.
		/// </summary>
		private void ResourceListController_InfoListChanged(object sender, EventArgs e)
		{
			// update the project registry based on the names of the changed ResourceInfoGui
			if (projectRegistry != null)
			{
				foreach (ResourceRef resRef in projectRegistry.EasyIterator())
				{
					foreach (ResourceInfoGui item in this.dataList)
					{
						if (item.Guid == resRef.Guid && item.ResourceInfo.Url == resRef.Url)
						{
							resRef.UpdateName(item.ResourceInfo);
							break;
						}
					}
				}
			}

			ApplyFilter();

			// The first displayed row and the sorting does not change.
			ResourceInfoBindingSource_CurrentChanged(this, null);
		}

		/// <summary>
		/// Creates on the form's server and always reports success; an exception from the manager
		/// goes back to the property form.
		/// </summary>
		protected bool CommitResourceCreate(IResourcePropertyForm<ResourceInfo> propDlg)
		{
			ClientResourceManager.Instance.CreateResource(propDlg.ServerUrl, ResourceTypeName, propDlg.ResourceInfo);
			return true;
		}

		/// <summary>
		/// Empty hook for derived controls, called only when the import returned data.
		/// </summary>
		virtual protected void OnSuccessfulImport(RentaZo.Common.IDataWithTimestamp data){}
		
		/// <summary>
		/// A false server-version check leaves the form uncommitted. The file path comes from param
		/// set in handleImport, and only a local import shows the success message.
		/// </summary>
		private bool CommitResourceImport(IResourcePropertyForm<ResourceInfo> propDlg)
		{
			if(! CheckServerVersionBeforeImport(propDlg.ServerUrl)) return false;

			IDataWithTimestamp data = ClientResourceManager.Instance.ImportNewResource(this.ParentForm, this.ResourceTypeName, propDlg.ServerUrl, propDlg.ResourceInfo, (string) param);

			if (propDlg.ServerUrl == null || Defines.IsMyComputerUrl(propDlg.ServerUrl))
			{
				string msg = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.SuccessfulImport");
				string caption = AppDefines.AppName;
				MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			if (data != null)
				this.OnSuccessfulImport(data);

			return true;
		}

		/// <summary>
		/// The base allows every server version; derived controls can override it to block imports.
		/// </summary>
		virtual protected bool CheckServerVersionBeforeImport(string serverUrl)
		{
			return true;
		}

		private bool CommitResourceClone(IResourcePropertyForm<ResourceInfo> propDlg)
		{
			ClientResourceManager.Instance.CloneResource(ResourceTypeName, propDlg.ResourceInfo);
			return true;
		}

		private bool CommitResourceUpdate(IResourcePropertyForm<ResourceInfo> propDlg)
		{
			ClientResourceManager.Instance.UpdateResourceProperties(ResourceTypeName, propDlg.ResourceInfo);
			return true;
		}

		/// <summary>
		/// Forwards to the static overload with this control's type name and parent form.
		/// </summary>
		protected virtual bool CommitResourceEdit(IResourceEditForm editDlg)
		{
			return CommitResourceEdit(editDlg, this.ResourceTypeName, this.ParentForm);
		}

		/// <summary>
		/// Properties are saved only when the edit changed them, then the data is saved; a
		/// version-up result shows a notice. Any exception is reported and turned into false, so
		/// the edit form learns that the save failed.
		/// </summary>
		public static bool CommitResourceEdit(IResourceEditForm editDlg, string resourceTypeName, Form parentForm)
		{
			try
			{
				if (editDlg.ResourceInfoChanged)
				{
					ClientResourceManager.Instance.UpdateResourceProperties(resourceTypeName, editDlg.ResourceInfo);
				}

				SaveResult saveResult = ClientResourceManager.Instance.SaveData(editDlg.ResourceInfo.Url, resourceTypeName, editDlg.ResourceInfo.Guid, editDlg.ResourceData);
				if (saveResult == SaveResult.VersionUpDone)
				{
					string msg = ResourceUI.GetMessageRT(ResourceUI.Msgs.EditSaveSuccessButUpdateVersion, "AllResources");
					string caption = AppDefines.AppName;
					MessageBox.Show(parentForm, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				return true;
			}
			catch(Exception exception)
			{
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(exception, "BasicResourceControl.Messages.EditSaveFailed", true);
			}
			return false;
		}

		#region Internal operations

		/// <summary>
		/// An Unselected item is selected; a Selected or Indeterminate item is deselected.
		/// </summary>
		private void InvertSelected(ResourceInfoGui resourceInfoGui)
		{
			SetSelected(resourceInfoGui, resourceInfoGui.SelectionState == SelectionState.Unselected);
		}

		/// <summary>
		/// Base always allows the change; derived controls can veto a selection change here.
		/// </summary>
		virtual protected bool CanChangeSettings(ResourceInfoGui resourceInfoGui, bool isSelected)
		{
			return true;
		}

		/// <summary>
		/// Outside defaults mode, the item is added to or removed from the project as isSelected
		/// says, and removal marks it Unselected only when RemoveResourceFromProject returns true.
		/// In defaults mode the confirmation from SetDefaultProjectResource comes first, and then
		/// the item toggles by its own current state. Either way its row is refreshed and the
		/// current sort applied again, so the bold selected row moves to its sorted place.
		/// </summary>
		private void SetSelected(ResourceInfoGui resourceInfoGui, bool isSelected)
		{
			if (!CanChangeSettings(resourceInfoGui, isSelected)) return;

			// Selection and resource settings
			if (this.displayMode != ResourceControlDisplayMode.LocalDefaults && this.displayMode != ResourceControlDisplayMode.ServerDefaults)
			{
				if (isSelected)
				{
					AddResourceToProject(resourceInfoGui);
					resourceInfoGui.SelectionState = SelectionState.Selected;
				}
				else
				{
					if (RemoveResourceFromProject(resourceInfoGui))
					{
						resourceInfoGui.SelectionState = SelectionState.Unselected;
					}
				}
				resourceInfoBindingSource.ResetItem(GetPositionInList(new SimpleResourceRef(resourceInfoGui.ResourceInfo), true));
				ReapplyCurrentSort();
			}
			else
			{
				if (SetDefaultProjectResource(resourceInfoGui))
				{
					bool forceLangNull = false;
					string currTargetLangCode = this.CurrentTargetLanguageCode;
					
					// With a single-language type and no current target language, the target is
					// briefly set to the item's language, or null for a neutral one, so the
					// registry calls below store the default under that language; the event stays
					// blocked and the old code is restored afterwards.
					if ((this.CurrentResourceType.LanguageMode == LanguageMode.Single) && (this.CurrentTargetLanguageCode == null))
					{
						Language lang = new Language((resourceInfoGui.ResourceInfo as ResourceInfoWithLang).LanguageCode);
						this.blockCurrentTargetLanguageChangedEvent = true;
						
						if (!lang.LangCode.Equals(Language.NeutralLanguageCode))
							CurrentTargetLanguageCode = lang.LangCode;
						else
							CurrentTargetLanguageCode = null;

						blockCurrentTargetLanguageChangedEvent = false;
						forceLangNull = true;
					}

					if (resourceInfoGui.SelectionState == SelectionState.Unselected)
					{
						AddResourceToProject(resourceInfoGui);
						resourceInfoGui.SelectionState = SelectionState.Selected;
					}
					else
					{
						RemoveResourceFromProject(resourceInfoGui);
						resourceInfoGui.SelectionState = SelectionState.Unselected;
					}
					
					if (forceLangNull)
					{
						this.blockCurrentTargetLanguageChangedEvent = true;
						this.CurrentTargetLanguageCode = currTargetLangCode;
						blockCurrentTargetLanguageChangedEvent = false;
					}

					resourceInfoBindingSource.ResetItem(GetPositionInList(new SimpleResourceRef(resourceInfoGui.ResourceInfo), true));
					ReapplyCurrentSort();

					// Checking the primers for the items which can have more than one
					if (CurrentResourceType.AssociationMultiplicity == ResourceAssociationMultiplicity.OnePerObjectModeratedWithPrimary
						|| CurrentResourceType.AssociationMultiplicity == ResourceAssociationMultiplicity.OnePerObject)
					{
						// Types with one resource per object, with or without a primary, need the
						// selection and primary flags of all rows recomputed, because one change
						// can affect the others.
						SetSelectionStateOnDefaultResources();
					}
				}
			}
		}

		/// <summary>
		/// Fetches fresh properties of the current remote item and reports each outcome in a plain
		/// message box.
		/// </summary>
		private void GetLatestPropsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (CurrentItem == null)
			{
				MessageBox.Show(this.ParentForm, "No current item", AppDefines.AppName);
				return;
			}

			if (CurrentItem.IsLocal())
			{
				MessageBox.Show(this.ParentForm, "Not a remote item", AppDefines.AppName);
				return;
			}

			ClientResourceManager.Instance.GetLatestProps(CurrentItem.ResourceInfo.RemoteInfo.Url, ResourceTypeName, new List<System.Guid>() { CurrentItem.Guid });

			MessageBox.Show(this.ParentForm, "Done.", AppDefines.AppName);
		}

		private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
		}

		/// <summary>
		/// In defaults mode with a single-language type, the current target language follows the
		/// filter language before the list is filtered again.
		/// </summary>
		private void NameLangFilterControl_NameOrLanguageChanged(object sender, EventArgs e)
		{
			//if the name or language of the filter changed then we should check if we are in a default mode
			//and we have only one selectable primary item for each language
			if (this.displayMode == ResourceControlDisplayMode.LocalDefaults || this.displayMode == ResourceControlDisplayMode.ServerDefaults)
			{
				if (this.languageMode == LanguageMode.Single)
				{
					CurrentTargetLanguageCode = nameLangFilterControl.Language?.LangCode;
				}
			}
			ApplyFilter();
		}

		/// <summary>
		/// Records the first visible row before the controller refills the list, so ApplyFilter can
		/// scroll back to the same resource.
		/// </summary>
		private void ResourceListController_BeginWork(object sender, EventArgs e)
		{
			if (dataGridView1.RowCount > 0)
				firstDisplayedResourceRef = new SimpleResourceRef(((ResourceInfoGui)dataGridView1.Rows[dataGridView1.FirstDisplayedScrollingRowIndex].DataBoundItem).ResourceInfo);
			else
				firstDisplayedResourceRef = null;
		}

		#endregion // Internal operations

		#region Event handlers

		/// <summary>
		/// Clears or fills the description box, updates the commands and then tells
		/// SelectedResourceChanged subscribers about the new item, which may be null.
		/// </summary>
		private void ResourceInfoBindingSource_CurrentChanged(object sender, EventArgs e)
		{
			ResourceInfoGui item = CurrentItem;
			if (item == null)
				rtbDescription.Text = "";
			else
				UpdateDescriptionBox();

			UpdateLinkButtonActiveness();

			SelectedResourceChanged?.Invoke(item);
		}

		#region DataGridView related methods

		// Before paint the row background make it like this
		virtual protected void OnGridRowPrePaint(DataGridViewCellFormattingEventArgs e, DataGridViewRow row, ResourceInfoGui paintedItem)
		{
			// Bold marks a selected row; the background is light goldenrod yellow for a remote
			// item of the selected server and light cyan for a remote item of another server,
			// while local items keep the default color. The checkbox is disabled for items with
			// SelectionDisabled.
			if (paintedItem.SelectionState == SelectionState.Selected)
			{
				row.DefaultCellStyle.Font = BoldFont;
			}
			else
			{
				row.DefaultCellStyle.Font = NormalFont;
			}

			if (IsRemoteResourceOfSelectedServer(paintedItem))
			{
				row.DefaultCellStyle.BackColor = Color.LightGoldenrodYellow;
			}
			else if (IsRegisteredRemoteResourceOfUnselectedServer(paintedItem))
			{
				row.DefaultCellStyle.BackColor = Color.LightCyan;
			}

			// The selection column's cells must be DataGridViewDisableCheckBoxCell, or this cast
			// throws.
			DataGridViewDisableCheckBoxCell checkBoxCell = (DataGridViewDisableCheckBoxCell)row.Cells[this.selectionStateDataGridViewCheckBoxColumn.Index];
			checkBoxCell.Enabled = !(paintedItem.SelectionDisabled);

			this.SetResourceLocation(e, row);
		}

		/// <summary>
		/// Sets the location image cell's Description to the name of the state; header rows are
		/// skipped, and a location other than Local, Offline or RemoteServer throws.
		/// </summary>
		virtual protected void SetResourceLocation(DataGridViewCellFormattingEventArgs e, DataGridViewRow row)
		{
			if (e.RowIndex < 0)
			{
				return;
			}

			ResourceInfoGui resourceInfoGui = row.DataBoundItem as ResourceInfoGui;

			// Location overrides row's background, after this it might be updated.
			switch (resourceInfoGui.Location)
			{
				case LocationState.Local:
					(row.Cells[locationImageDataGridViewImageColumn.Index] as DataGridViewImageCell).Description =
						LocationState.Local.ToString();
						
					break;
				case LocationState.Offline:
					(row.Cells[locationImageDataGridViewImageColumn.Index] as DataGridViewImageCell).Description =
						LocationState.Offline.ToString();
					break;
				case LocationState.RemoteServer:
					(row.Cells[locationImageDataGridViewImageColumn.Index] as DataGridViewImageCell).Description =
						LocationState.RemoteServer.ToString();
					break;
				default:
					throw new NotSupportedException("the resource must be local, offline or remoteServer");
			}
		}

		/// <summary>
		/// Runs for every cell that is formatted, so the row styling is applied again once per cell
		/// of the row.
		/// </summary>
		private void DataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			ResourceInfoGui paintedItem = (ResourceInfoGui)dataGridView1.Rows[e.RowIndex].DataBoundItem;

			DataGridViewRow row = dataGridView1.Rows[e.RowIndex];
			OnGridRowPrePaint(e, row, paintedItem);
		}

		/// <summary>
		/// Tooltip text depends on the column: pin state only for remote items; for the selection
		/// column, in-project wording outside defaults mode and default wording in defaults mode,
		/// where Indeterminate also counts as default; location for local and remote items, the
		/// remote one saying whether data is present; publish state only for remote items.
		/// </summary>
		private void DataGridView1_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			DataGridView dgv = (DataGridView)sender;
			if (e.RowIndex < 0)
			{
				return;
			}

			ResourceInfoGui resourceInfoGui = (ResourceInfoGui)dgv.Rows[e.RowIndex].DataBoundItem;

			if (e.ColumnIndex == pinStateImageDataGridViewImageColumn.Index)
			{
				if (!resourceInfoGui.IsLocal())
				{
					if (resourceInfoGui.PinState == PinState.Pinned)
					{
                        e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourcePinned");
					}
					else if (resourceInfoGui.ResourceInfo.IsPublished)
					{
						e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceNotPinnedPinnable");
					}
					else
					{
						e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceNotPinnedNotPinnable");
					}
				}
			}
			if (e.ColumnIndex == selectionStateDataGridViewCheckBoxColumn.Index)
			{
				if (displayMode != ResourceControlDisplayMode.LocalDefaults && displayMode != ResourceControlDisplayMode.ServerDefaults)
				{
					if (resourceInfoGui.SelectionState == SelectionState.Selected)
					{
						e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceInProject");
					}
					else
					{
						e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceNotInProject");
					}
				}
				else
				{
					if ((resourceInfoGui.SelectionState == SelectionState.Selected) || (resourceInfoGui.SelectionState == SelectionState.Indeterminate))
					{
						e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceIsDefault");
					}
					else
					{
						e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceIsNotDefault");
					}
				}
			}
			if (e.ColumnIndex == operationStateImageDataGridViewImageColumn.Index)
			{
				// Kept empty because CellMouseEnter shows its own balloon for this column.
				e.ToolTipText = string.Empty;
			}
			if (e.ColumnIndex == locationImageDataGridViewImageColumn.Index)
			{
				if (resourceInfoGui.Location == LocationState.Local)
				{
					e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.LocalResource");
				}
				else if (resourceInfoGui.Location == LocationState.RemoteServer)
				{
					if (resourceInfoGui.ResourceInfo.IsDataAvailable())
					{
						e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.RemoteResourceDataPresent");
					}
					else
					{
						e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.RemoteResourceNoData");
					}
				}
			}
			else if (e.ColumnIndex == publishStateImageDataGridViewImageColumn.Index)
			{
				if(resourceInfoGui.ResourceInfo.IsLocal())
				{
					e.ToolTipText = "";
				}
				else if (resourceInfoGui.ResourceInfo.IsPublished)
				{
					e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourcePublished");
				}
				else
				{
					e.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceNotPublished");
				}
			}
		}

		/// <summary>
		/// Acts on CurrentItem, not on the clicked row index. In the pin column: a pinned copy from
		/// another server and a pinned remote item of another server are unpinned after
		/// confirmation with a full reload, a pinned item of the selected server is unpinned
		/// silently, and a published unpinned item is pinned. The publish column toggles only on
		/// the selected server, the selection column toggles unless disabled, and the primary
		/// column sets the primary.
		/// </summary>
		private void DataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				return;
			}

			ResourceInfoGui resourceInfoGui = CurrentItem;
			if (resourceInfoGui == null)
			{
				return;
			}

			if (e.ColumnIndex == pinStateImageDataGridViewImageColumn.Index)
			{
				if (IsPinnedRemoteResourceFromUnselectedServer(resourceInfoGui))
				{
					UnregisterRemote(resourceInfoGui, true, true);
				}
				else if (IsRegisteredRemoteResourceOfUnselectedServer(resourceInfoGui))
				{
					if (resourceInfoGui.PinState == PinState.Pinned)
					{
						UnregisterRemote(resourceInfoGui, true, true);
					}
					else if (resourceInfoGui.ResourceInfo.IsPublished)
					{
						RegisterRemote(resourceInfoGui);
					}
				}
				else if (IsRemoteResourceOfSelectedServer(resourceInfoGui))
				{
					if (resourceInfoGui.PinState == PinState.Pinned)
					{
						UnregisterRemote(resourceInfoGui, false, false);
					}
					else if (resourceInfoGui.ResourceInfo.IsPublished)
					{
						RegisterRemote(resourceInfoGui);
					}
				}
			}
			else if (e.ColumnIndex == publishStateImageDataGridViewImageColumn.Index)
			{
				if (IsRemoteResourceOfSelectedServer(resourceInfoGui))
				{
					if (resourceInfoGui.ResourceInfo.IsPublished)
					{
						UnpublishResource(resourceInfoGui);
					}
					else
					{
						PublishResource(resourceInfoGui);
					}
				}
			}
			else if (e.ColumnIndex == selectionStateDataGridViewCheckBoxColumn.Index)
			{
				if ((!resourceInfoGui.SelectionDisabled))
				{
					InvertSelected(resourceInfoGui);
					SetPrimaryStateOnProjectResources();
				}
			}
			else if(e.ColumnIndex == isPrimaryDefaultDataGridViewTextBoxColumn.Index)
			{
				handleSetAsPrimary();
			}
		}

		private void DataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				return;
			}
			// The Edit command's visibility and enabled state gate double-click editing too, so a
			// double-click never edits what the command area would not allow.
			if (!commandControl.Commands[ResourceCommands.Edit].Visible || !commandControl.Commands[ResourceCommands.Edit].Enabled)
			{
				return;
			}

			ResourceInfoGui resourceInfoGui = CurrentItem;
			if (resourceInfoGui == null)
			{
				return;
			}

			// The action columns are excluded so that double-clicking them does not open the
			// editor on top of the action CellClick already ran.
			if (e.ColumnIndex != pinStateImageDataGridViewImageColumn.Index
				&& e.ColumnIndex != publishStateImageDataGridViewImageColumn.Index
				&& e.ColumnIndex != selectionStateDataGridViewCheckBoxColumn.Index
				&& e.ColumnIndex != isPrimaryDefaultDataGridViewTextBoxColumn.Index)
			{
				handleResourceEdit();
			}
		}

		private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
		}

		/// <summary>
		/// A right click moves the current cell to the row under the mouse, so the context menu
		/// commands act on that row; clicks on the header row (index -1) are ignored.
		/// </summary>
		private void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if ((e.Button == MouseButtons.Right) && (e.RowIndex != -1))
			{
				//select the row
				dataGridView1.CurrentCell = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex];
			}
		}

		private void DataGridView1_RowContextMenuStripNeeded(object sender, DataGridViewRowContextMenuStripNeededEventArgs e)
		{
			e.ContextMenuStrip = gridContextMenuStrip;
		}

		private void DataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			UpdateLinkButtonActiveness();
		}
		#endregion //DataGridView related Methods

		/// <summary>
		/// Remembers the first visible row after scrolls the user makes, but not during
		/// ApplyFilter's own repositioning.
		/// </summary>
		private void DataGridView1_Scroll(object sender, ScrollEventArgs e)
		{
			if (isUserScrollOrSelect)
			{
				if (dataGridView1.RowCount > 0)
					firstDisplayedResourceRef = new SimpleResourceRef(((ResourceInfoGui)dataGridView1.Rows[dataGridView1.FirstDisplayedScrollingRowIndex].DataBoundItem).ResourceInfo);
				else
					firstDisplayedResourceRef = null;
			}
		}

		/// <summary>
		/// Hides the operation-state balloon on entering any data cell, then shows it again only
		/// for that column: a busy text, a not-available error with an extra line for non-local
		/// items, or the last operation result for ready items. The bound item is read inside a try
		/// block, since the lookup can throw IndexOutOfRangeException.
		/// </summary>
		private void DataGridView1_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			DataGridView dgv = (DataGridView)sender;
			if (e.RowIndex < 0)
			{
				return;
			}

			ResourceInfoGui ris = null;
			try
			{
				ris = (ResourceInfoGui)dgv.Rows[e.RowIndex].DataBoundItem;
			}
			catch (IndexOutOfRangeException)
			{
				//thrown arbitrary after deleting the resources. 
			}

			if (ris == null)
			{
				return;
			}

			operationStateTooltip.Hide(this);

			if (e.ColumnIndex != operationStateImageDataGridViewImageColumn.Index)
			{
				return;
			}

			// The cell rectangle is shifted by the grid's location because the balloon is shown
			// relative to this control, not the grid.
			Rectangle cellRectangle = dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
			Rectangle screenRectangle = cellRectangle;
			screenRectangle.Offset(PointToScreen(cellRectangle.Location));
			cellRectangle.Offset(dgv.Location);
			if (ris.OperationState == OperationState.Busy)
			{
				ShowTooltip(RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceBusy"), null, ToolTipIcon.Info, cellRectangle.Left, cellRectangle.Bottom);
			}
			else if (ris.OperationState == OperationState.NotExists)
			{
				if (ris.Location == LocationState.Local) //local
				{
					ShowTooltip(
						RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceNotAvailableTitle"), " ", ToolTipIcon.Error, cellRectangle.Left, cellRectangle.Bottom);
				}
				else
				{
					ShowTooltip(
						RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceNotAvailableTitle"), RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceNotAvailableInfo"), ToolTipIcon.Error, cellRectangle.Left, cellRectangle.Bottom);
				}				
			}
			if (ris.OperationState == OperationState.Ready)
			{
				string title = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceReadyTitle");
				// A success appends its detail only when the display string is not empty, while
				// warnings and errors always append one detail line; errors also use the warning
				// icon.
				if (ris.ResourceInfo.LastOperationResult.ResultStatus == ResultStatus.Success)
				{
					string info = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceStatusInfoLastSuccess");
					if(!String.IsNullOrEmpty(ris.ResourceInfo.LastOperationResult.GetDisplayString())) info +="\r\n  * " + ris.ResourceInfo.LastOperationResult.GetDisplayString();
					ShowTooltip(title, info, ToolTipIcon.Info, cellRectangle.Left, cellRectangle.Bottom);
				}
				else if (ris.ResourceInfo.LastOperationResult.ResultStatus == ResultStatus.Warning)
				{
					string info = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceStatusInfoLastWarnings");
					info += "\r\n  * "+ ris.ResourceInfo.LastOperationResult.GetDisplayString();
					ShowTooltip(title, info, ToolTipIcon.Warning, cellRectangle.Left, cellRectangle.Bottom);
				}
				else if (ris.ResourceInfo.LastOperationResult.ResultStatus == ResultStatus.Error)
				{
					string info = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.ResourceStatusInfoLastError");
					info += "\r\n  * " + ris.ResourceInfo.LastOperationResult.GetDisplayString();
					ShowTooltip(title, info , ToolTipIcon.Warning, cellRectangle.Left, cellRectangle.Bottom);
				}
			}
		}

		/// <summary>
		/// Hides the balloon only when the mouse leaves a cell of the operation-state column.
		/// </summary>
		private void DataGridView1_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
		{
			if (DesignHelper.IsDesigning())
			{
				return ;
			}
			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex != operationStateImageDataGridViewImageColumn.Index)
			{
				return;
			}
			this.operationStateTooltip.Hide(this);
		}

		/// <summary>
		/// Status events can come from another thread, so the call is repeated on the UI thread
		/// first. The item is looked up in dataList by URL and Guid, gets the new info and
		/// operation state, and its row is reset only when it is in the filtered view; Update then
		/// repaints the grid at once.
		/// </summary>
		private void ResourceStatusChanged(string urlOfServer, Guid resourceGuid, ResourceInfo resourceInfoChanged)
		{
			if(InvokeHelper.SyncInvokeIfRequiredAndReturnTrueIfDone(this, new Action(
				() => ResourceStatusChanged(urlOfServer, resourceGuid, resourceInfoChanged)))) return;

			ResourceInfoGui resourceInfoGui = GetResourceInfoInList(new SimpleResourceRef(urlOfServer, resourceGuid), false);
			if (resourceInfoGui == null)
			{
				return;
			}			

			// Refresh item
			resourceInfoGui.ResourceInfo = resourceInfoChanged;
			int position = GetPositionInList(new SimpleResourceRef(urlOfServer, resourceGuid), true);
			if (position != -1)
				resourceInfoBindingSource.ResetItem(position);

			// Images are dependent on this value
			resourceInfoGui.OperationState = resourceInfoChanged.OperationState;

			dataGridView1.Update();
		}
		
		/// <summary>
		/// Layout the table-layouts Size/Location so Anchored controls would work.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			// Every layout pass also places the controls by hand, once the control is loaded.
			ResizeTableLayout();
		}

		// rentaZo 7.22 81530 Resize is occurring before onload event, and because of this some components are unnecessarily repositioned or not repositioned
		private void ResizeTableLayout()
		{
			if (isControlLoaded == false ||
				(this.ParentForm != null && this.ParentForm.WindowState == FormWindowState.Minimized))
			{ return; }
			commandControl.UpdateLayout();
			//member vars have been initialized here
			InitNastyLayout();
		}

		private void TestSelectModeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Toggles between Project and Global mode from a checked menu item.
			ToolStripMenuItem item = ((ToolStripMenuItem)sender);
			item.Checked = !item.Checked;
			DisplayMode = item.Checked ? ResourceControlDisplayMode.Project : ResourceControlDisplayMode.Global;
		}

		/// <summary>
		/// Marks the current item busy on ServerURL and in the grid row.
		/// </summary>
		private void TestMakeBusyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (CurrentItem == null)
			{
				return;
			}
			ClientResourceManager.Instance.SetBusyStatus(ServerURL, ResourceTypeName, CurrentItem.Guid, true);
			CurrentItem.OperationState = OperationState.Busy;
			resourceInfoBindingSource.ResetCurrentItem();
		}

		/// <summary>
		/// Clears the busy mark on ServerURL and marks the current grid row ready.
		/// </summary>
		private void TestMakeReadyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (CurrentItem == null)
			{
				return;
			}
			ClientResourceManager.Instance.SetBusyStatus(ServerURL, ResourceTypeName, CurrentItem.Guid, false);
			CurrentItem.OperationState = OperationState.Ready;
			resourceInfoBindingSource.ResetCurrentItem();
		}

		#endregion // Event handlers

		#region Helper methods and properties

		protected ResourceInfoGui CurrentItem
		{
			get
			{
				// Returns null when no grid row is selected, even if the binding source still has
				// a current position.
				if (dataGridView1.SelectedRows.Count == 0)
				{
					return null;
				}
				return (ResourceInfoGui)resourceInfoBindingSource.Current;
			}
		}

		protected List<ResourceInfoGui> SelectedItems
		{
			get
			{
				List<ResourceInfoGui> items = new List<ResourceInfoGui>();
				// Empty when the binding source has no current item; an IndexOutOfRangeException
				// while reading a row is swallowed and that row is left out.
				if (resourceInfoBindingSource.Current != null)
				{
					foreach (DataGridViewRow dgvr in dataGridView1.SelectedRows)
					{
						try
						{
							if (dgvr.DataBoundItem != null)
							{
								items.Add((dgvr.DataBoundItem as ResourceInfoGui));
							}
						}
						catch (IndexOutOfRangeException)
						{
							//arbitrary error, after deleting the second resource
						}
					}
				}
				return items;
			}
		}

		/// <summary>
		/// Sorts again by the same property and direction, so rows whose values changed move into
		/// order, then puts the position back on the same resource.
		/// </summary>
		protected void ReapplyCurrentSort()
		{
			if (CurrentItem == null)
			{
				return;
			}

			ResourceInfoGui currItem = CurrentItem;

			PropertyDescriptor sortProperty = resourceInfoBindingSource.SortProperty;
			ListSortDirection sortDirection = resourceInfoBindingSource.SortDirection;

			resourceInfoBindingSource.ApplySort(sortProperty, sortDirection);

			SetPositionInFilteredList(new SimpleResourceRef(currItem.ResourceInfo));
		}

		/// <summary>
		/// Linear search by Guid and URL through the filtered or the full list; returns the
		/// zero-based index, or -1 for a null reference or no match.
		/// </summary>
		private int GetPositionInList(SimpleResourceRef resourceRef, bool isFilteredList)
		{
			if (resourceRef == null)
			{
				return -1;
			}

			Guid guid = resourceRef.Guid;
			string url = resourceRef.Url;

			int position = 0;
			SortableBindingList<ResourceInfoGui> listToUse = isFilteredList ? filteredList : dataList;
			foreach (ResourceInfoGui item in listToUse)
			{
				if (ResourceInfoGui.IsResourceOf(item, guid, url))
				{
					return position;
				}
				position++;
			}
			return -1;
		}

		/// <summary>
		/// Returns the item at the found index, or null when the reference is null or not in the
		/// chosen list.
		/// </summary>
		private ResourceInfoGui GetResourceInfoInList(SimpleResourceRef resourceRef, bool isFilteredList)
		{
			int position = GetPositionInList(resourceRef, isFilteredList);
			if (position == -1)
			{
				return null;
			}
			SortableBindingList<ResourceInfoGui> listToUse = isFilteredList ? filteredList : dataList;
			return listToUse[position];
		}

		/// <summary>
		/// Leaves the position unchanged when the resource is not in the filtered list.
		/// </summary>
		protected void SetPositionInFilteredList(SimpleResourceRef resourceRef)
		{
			int pos = GetPositionInList(resourceRef, true);
			if (pos == -1)
			{
				return;
			}
			resourceInfoBindingSource.Position = pos;
		}

		// Create ResourceInfo assigned to the given ResourceType
		protected ResourceInfo CreateResourceInfo()
		{
			// Activator.CreateInstance needs a public parameterless constructor on the type's
			// ResourceInfoType.
			return (ResourceInfo)System.Activator.CreateInstance(ResourceManager.Instance.GetResourceType(ResourceTypeName).ResourceInfoType);
		}

		protected Language SelectedLanguage
		{
			get
			{
				// Valid only for single-language types; other modes throw
				// InvalidOperationException.
				if (this.languageMode != LanguageMode.Single)
				{
					throw new InvalidOperationException();
				}
				return nameLangFilterControl.Language;
			}
		}

		protected LanguagePair SelectedLanguagePair
		{
			get
			{
				// Valid only for language-pair types; the pair is built from the filter's current
				// source and target languages.
				if (this.languageMode != LanguageMode.LanguagePair)
				{
					throw new InvalidOperationException();
				}
				return new LanguagePair(nameLangFilterControl.SourceLanguage, nameLangFilterControl.TargetLanguage);
			}
		}

		protected void InitList(Guid resourceGuidOfSelectable, string urlOfSelectable)
		{
			// Wraps the Guid and URL so the reload selects and scrolls to that resource.
			InitList(new SimpleResourceRef(urlOfSelectable, resourceGuidOfSelectable));
		}

		protected void InitList(SimpleResourceRef selectableResourceRef)
		{
			// A null reference falls back to the plain reload that keeps the current item.
			if (selectableResourceRef == null)
			{
				InitList();
				return;
			}

			scrollToSelectable = true;
			this.selectableResourceRef = selectableResourceRef;
			resourceListController.Execute(ServerURL);
		}

		public void InitList()
		{
			// Keeps the current item as the one to select again, without forcing a scroll to it.
			scrollToSelectable = false;
			selectableResourceRef = CurrentItem == null ? null : new SimpleResourceRef(CurrentItem.ResourceInfo);
			resourceListController.Execute(ServerURL);
			
		}
		/// <summary>
		/// Throws when there is no current item; otherwise compares the item's PathURL with
		/// ServerURL as an exact string match.
		/// </summary>
		protected bool IsSelectedOnCurrentServer()
		{
			if (CurrentItem == null)
			{
				throw new InvalidOperationException();
			}
			return CurrentItem.PathURL == ServerURL;
		}

		/// <summary>
		/// Does nothing while inactive. The current sort is saved, user tracking is paused and
		/// binding suspended; filteredList is rebuilt with the comparer, selection and pin states
		/// are reset and marked from the registry and dataList, and the source is swapped with the
		/// sort applied again. The position then goes to the remembered item and, unless scrolling
		/// to it was requested, the first visible row is restored.
		/// </summary>
		protected virtual void ApplyFilter()
		{
			if (!isActive) // isActive is the last assigned variable.
			{
				return;
			}

			//get the previous sort settings	
			PropertyDescriptor sortProperty = resourceInfoBindingSource.SortProperty;
			ListSortDirection sortDirection = resourceInfoBindingSource.SortDirection;

			isUserScrollOrSelect = false;
			resourceInfoBindingSource.SuspendBinding();
			ResourceFilterInfo filterCriteria = GetFilterCriteria();

			HashSet<Guid> pinnedItems = GetPinnedItems();

			// The manager returns a new filtered list; the comparer delegate makes later sorts of
			// it use GetComparer.
			filteredList = ClientResourceManager.Instance.ApplyFilterOnList(dataList, filterCriteria);
			filteredList.SetComparerProviderDelegate(new SortableBindingList<ResourceInfoGui>.ComparerProviderDelegate(GetComparer));

			// Every item starts unselected and enabled, so only the registry pass below decides
			// its selection state.
			foreach (ResourceInfoGui item in filteredList)
			{
				item.SelectionState = SelectionState.Unselected; // reset to nonselected first.
				item.SelectionDisabled = false;
			}

			// Set selections for new filters.
			if (projectRegistry != null)
			{
				if (this.displayMode == ResourceControlDisplayMode.LocalDefaults || this.displayMode == ResourceControlDisplayMode.ServerDefaults)
				{
					SetSelectionStateOnDefaultResources();
				}
				else
				{
					SetSelectionStateOnProjectResources();
				}
			}

			// Pin state is carried by Guid from remote pinned items in dataList onto the filtered
			// items.
			foreach (ResourceInfoGui item in filteredList)
			{
				if (pinnedItems.Contains(item.Guid))
				{
					item.PinState = PinState.Pinned;
				}
			}

			// The sort is cleared before the swap, and the saved property and direction are
			// applied again to the new list.
			resourceInfoBindingSource.Sort = null;
			resourceInfoBindingSource.DataSource = filteredList;		//if we are in foreach, we should not modify these! It will throw exception.
			resourceInfoBindingSource.ApplySort(sortProperty, sortDirection);
			resourceInfoBindingSource.ResumeBinding();

			//position after the sorting (while the control is invisible we should use firstDisplayedResourceRef, otherwise we got messed up sorting.)
			SetPositionInFilteredList(selectableResourceRef);
			if (!scrollToSelectable && dataGridView1.Visible && firstDisplayedResourceRef != null)
			{
				int pos = GetPositionInList(firstDisplayedResourceRef, true);
				if (pos != -1)
				{
					dataGridView1.FirstDisplayedScrollingRowIndex = pos;
				}
			}
			isUserScrollOrSelect = true;

			UpdateLinkButtonActiveness();

			ListChanged?.Invoke(this, null);
		}

		/// <summary>
		/// Guids of the items in dataList that sit on a remote server and are pinned.
		/// </summary>
		private HashSet<Guid> GetPinnedItems()
		{
			HashSet<Guid> pinnedItems = new HashSet<Guid>();
			foreach (ResourceInfoGui item in dataList)
			{
				if(item.Location == LocationState.RemoteServer && item.PinState == PinState.Pinned)
				{
					pinnedItems.Add(item.Guid);
				}
			}
			return pinnedItems;
		}

		/// <summary>
		/// Throws outside project use. In Single mode the filter language is the current target
		/// language, or the project source when there is none; in pair mode it is the project
		/// source and the first target language.
		/// </summary>
		protected void UpdateLanguageFiltersInProjectMode()
		{
			if (projectRegistry == null)
				throw new InvalidOperationException("This operation is valid only in project mode.");

			if (languageMode != LanguageMode.None)
				this.nameLangFilterControl.RestrictToProjectLanguages(projectSourceLanguage, projectTargetLanguages);

			if (languageMode == LanguageMode.Single)
				nameLangFilterControl.Language = CurrentTargetLanguageCode != null ? new Language(CurrentTargetLanguageCode) : projectSourceLanguage;
			else if (languageMode == LanguageMode.LanguagePair)
			{
				nameLangFilterControl.SourceLanguage = projectSourceLanguage;
				nameLangFilterControl.TargetLanguage = projectTargetLanguages[0];
			}
		}

		protected bool IsPinnedRemoteResourceFromUnselectedServer(ResourceInfoGui resInfo)
		{
			// Matches a pinned item whose info is not local but whose location is Local, and which
			// belongs to a server other than ServerURL.
			return !resInfo.IsLocal()
				&& resInfo.Location == LocationState.Local
				&& resInfo.PinState == PinState.Pinned
				&& resInfo.PathURL != ServerURL;
		}

		/// <summary>
		/// Matches any item located on a remote server other than ServerURL, pinned or not.
		/// </summary>
		protected bool IsRegisteredRemoteResourceOfUnselectedServer(ResourceInfoGui resInfo)
		{
			return resInfo.Location == LocationState.RemoteServer
				&& resInfo.PathURL != ServerURL;
		}

		/// <summary>
		/// Matches items on a remote server whose PathURL equals ServerURL; the pin and publish
		/// actions in CellClick use this test.
		/// </summary>
		protected bool IsRemoteResourceOfSelectedServer(ResourceInfoGui resInfo)
		{
			return resInfo.Location == LocationState.RemoteServer
				&& resInfo.PathURL == ServerURL;
		}

		protected ResourceTypeInfo CurrentResourceType
		{
			get
			{
				// Looked up through the handler on every read, not cached.
				return ResourceManager.Instance.GetHandler(ResourceTypeName).ResourceType;
			}
		}

		// Sometimes a remote resource is stored in the registry which does not appear in the list.
		// This lets us know if it is registered at least.
		protected virtual ResourceInfoGui CreateResourceInfoGuiForMissingRemote(ResourceRef resRefInProjectReg)
		{
			// The placeholder keeps the registry's name, Guid and URL, with an empty path and a
			// generic description; it is marked missing and NotExists, and is Local only when the
			// reference has no URL.
			ResourceInfo ri = CreateResourceInfo();
			ri.Name = resRefInProjectReg.Name;
			ri.Guid = resRefInProjectReg.Guid;
			ri.RemoteInfo = resRefInProjectReg.Url == null ? null : new RemoteResourceInfo(resRefInProjectReg.Url);
			ri.Directory = "";
			ri.FileName = "";
			ri.Description = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.UnknownDescription");

			ResourceInfoGui ris = (ResourceInfoGui)GuiFactory.GetFactory(ri.GetType()).CreateGuiObject(ri);
			ris.IsResourceInfoMissing = true;
			ris.OperationState = OperationState.NotExists;
			ris.Location = ri.RemoteInfo == null ? LocationState.Local : LocationState.RemoteServer;
			return ris;
		}

		protected virtual void SetDefaultSort()
		{
			// Location is the base default sort property.
			resourceInfoBindingSource.Sort = "Location";
		}

		virtual protected ILightResourcePropertyForm CreatePropertyForm(ResourceInfo info, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode,
						string urlOfServer, ShareRemoveModes shareRemoveMode)
		{
			// The property form also learns whether the control is in ServerProject mode; in
			// single-language mode a chosen filter language is offered as the source language.
			BasicResourcePropertyForm propertyForm = new BasicResourcePropertyForm(ResourceTypeName, info, handleCommit, showMode, urlOfServer, null, DisplayMode == ResourceControlDisplayMode.ServerProject);
			if ((languageMode == LanguageMode.Single) && (nameLangFilterControl.Language != null))
			{
				propertyForm.SelectableSourceLangCode = nameLangFilterControl.Language.LangCode;
			}

			propertyForm.ShareRemoveMode = shareRemoveMode;
			return propertyForm;
		}


		virtual protected IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData, ResourceEditSaveDelegate handleEdit)
		{
			// The base has no editor, so derived controls whose type supports Edit must override
			// this.
			throw new NotSupportedException();
		}


		virtual protected IComparer<ResourceInfoGui> GetComparer(PropertyDescriptor property, ListSortDirection sortDirection)
		{
			// The comparer gets ServerURL, so it can order items in relation to the selected
			// server.
			return new ResourceiInfoGuiComparer<ResourceInfoGui>(ServerURL, property, sortDirection);
		}

		// Although these might not be in the resource list. they should be in the filteredList.
		protected List<ResourceRef> AddMissingResources()
		{
			// Takes the registry's references for the project, for every language, or for one
			// object id, and appends to filteredList each one that is not yet there by Guid and
			// URL: first from dataList, then from freshly read info as Unpinned, and last as a
			// missing placeholder. Returns the references, which may be null.
			List<ResourceRef> resourcesInRegistry;
			if (projectAssociationType == ResourceAssociationType.Project)
			{
				resourcesInRegistry = projectRegistry.GetResources();
			}
			else
			{
				string projAssignmentObjId = GetProjectAssignmentObjectId();
				if (projAssignmentObjId == ALL_LANG)
				{
					resourcesInRegistry = new List<ResourceRef>(projectRegistry.EasyIterator());
				}
				else if (projAssignmentObjId != null)
				{
					resourcesInRegistry = projectRegistry.GetResources(projAssignmentObjId);
				}
				else
				{
					// A non-project association needs a derived control whose
					// GetProjectAssignmentObjectId returns an id, because the base returns null
					// and this branch would throw.
					throw new ApplicationException("This should not happen, if the resource is associated with objects in the resource it should not return null in GetProjectAssignmentObjectId().");
				}
			}

			if (resourcesInRegistry != null)
			{
				foreach (ResourceRef registryRef in resourcesInRegistry)
				{
					bool found = false;
					foreach (ResourceInfoGui infoGui in filteredList)
					{
						if (infoGui.Guid == registryRef.Guid && infoGui.ResourceInfo.Url == registryRef.Url)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						foreach (ResourceInfoGui ot in dataList)
						{
							if (ot.Guid == registryRef.Guid && ot.ResourceInfo.Url == registryRef.Url)
							{
								filteredList.Add(ot);
								found = true;
								break;
							}
						}
						if (!found)
						{
							ResourceInfoGui ris;
							ResourceInfo ri = ClientResourceManager.Instance.GetResourceInfo(registryRef.Url, ResourceTypeName, registryRef.Guid, false);
							if (ri != null)
							{
								ris = GuiFactory.ConvertToGui<ResourceInfoGui>(ri);
								ris.Location = ri.RemoteInfo == null ? LocationState.Local : LocationState.RemoteServer;
								ris.PinState = PinState.Unpinned;
							}
							else
							{
								ris = CreateResourceInfoGuiForMissingRemote(registryRef);
							}
							filteredList.Add(ris);
						}
					}
				}
			}
			return resourcesInRegistry;
		}

		/// <summary>
		/// Items found in the registry are marked Selected. For an ALL_LANG assignment an item is
		/// disabled when it is assigned to some but not all target languages, counting only
		/// languages that have any resources: with three targets, two gives disabled, while zero or
		/// three keep it enabled.
		/// </summary>
		virtual protected void SetSelectionStateOnProjectResources()
		{
			List<ResourceRef> resourcesInRegistry = AddMissingResources();

			if (resourcesInRegistry != null)
			{
				//matches the items
				//umarking missing (e.g. the TM on Server2 is added, but is deleted from Server)
				foreach (ResourceInfoGui resInfoInFilteredList in filteredList)
				{
					foreach (ResourceRef registryRef in resourcesInRegistry)
					{
						if (resInfoInFilteredList.Guid == registryRef.Guid && resInfoInFilteredList.ResourceInfo.Url == registryRef.Url)
						{
							resInfoInFilteredList.SelectionState = SelectionState.Selected;
							break;
						}
					}
					if (GetProjectAssignmentObjectId() == ALL_LANG)
					{
						int nOfLangsWithRes = 0;
						foreach (Language lang in projectTargetLanguages)
						{
							if (projectRegistry.Count(lang.LangCode) > 0)
							{
								if (projectRegistry.GetResources(lang.LangCode).Find(
									r => resInfoInFilteredList.Guid == r.Guid && resInfoInFilteredList.ResourceInfo.Url == r.Url) != null)
								{
									nOfLangsWithRes++;
								}
							}
						}
						if (nOfLangsWithRes < projectTargetLanguages.Count && nOfLangsWithRes > 0)
						{
							resInfoInFilteredList.SelectionDisabled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Empty hook, called after each selection toggle in the grid.
		/// </summary>
		virtual protected void SetPrimaryStateOnProjectResources()
		{}

		/// <summary>
		/// Collects the primary Guids, for every language or for the object id, only for
		/// moderated-with-primary types. With a current target language every Guid registered for
		/// it counts once; without one, the count is the number of registry entries for that Guid.
		/// Missing registry items are added to filteredList, then each item's Primary and
		/// SelectionState are set from those lists.
		/// </summary>
		virtual protected void SetSelectionStateOnDefaultResources()
		{
			List<Guid> guidsForPrimaries = new List<Guid>();

			if (CurrentResourceType.AssociationMultiplicity == ResourceAssociationMultiplicity.OnePerObjectModeratedWithPrimary)
			{
				if (GetProjectAssignmentObjectId() == ALL_LANG)
				{
					foreach (string lang in LanguageData.Languages)
					{
						ResourceRef primaryRef = projectRegistry.GetPrimaryResource(lang);
						if (primaryRef != null)
						{
							guidsForPrimaries.Add(primaryRef.Guid);
						}
					}
				}
				else
				{
					ResourceRef primaryRef = projectRegistry.GetPrimaryResource(GetProjectAssignmentObjectId());
					if (primaryRef != null)
					{
						guidsForPrimaries.Add(primaryRef.Guid);
					}
				}
			}

			Dictionary<Guid, int> countOfPossibleLangs = new Dictionary<Guid, int>();

			if (CurrentTargetLanguageCode != null)
			{
				List<ResourceRef> refsForLang = projectRegistry.GetResources(CurrentTargetLanguageCode);
				if (refsForLang != null)
				{
					foreach (ResourceRef rr in refsForLang)
					{
						if (!countOfPossibleLangs.ContainsKey(rr.Guid))
						{
							countOfPossibleLangs.Add(rr.Guid, 1);
						}
					}
				}
			}
			else
			{
				foreach (ResourceRef rr in projectRegistry.EasyIterator())
				{
					if (!countOfPossibleLangs.ContainsKey(rr.Guid))
					{
						countOfPossibleLangs.Add(rr.Guid, 1);
					}
					else
					{
						countOfPossibleLangs[rr.Guid]++;
					}
				}
			}

			AddMissingResources();
			foreach (ResourceInfoGui infoGui in filteredList)
			{
				//check if our resource is a primer or not
				if (guidsForPrimaries.Contains(infoGui.Guid))
				{
					infoGui.Primary = (true);
				}
				else
				{
					infoGui.Primary = (false);
				}

				// Check if the item is in the registry and how many times.
				// This only happens for the default resources.
				if (countOfPossibleLangs.ContainsKey(infoGui.Guid))
				{
					// For these two resource types with no current target language, a default that
					// does not cover every one of the N known languages (count != N) is disabled,
					// although it stays Selected.
					if (this.ResourceTypeName == "QASettings" || this.ResourceTypeName == "VeldeVik")
					{
						if (CurrentTargetLanguageCode == null && countOfPossibleLangs[infoGui.Guid] != LanguageData.Languages.Length)
						{
							infoGui.SelectionDisabled = true;
						}
					}
					infoGui.SelectionState = SelectionState.Selected;
				}
				else
				{
					infoGui.SelectionState = (SelectionState.Unselected);
					infoGui.SelectionDisabled = false;
				}
			}
		}

		virtual protected void SetDisplayMode(ResourceControlDisplayMode newMode)
		{
			// The field is set first, because the command logic below reads both the field and the
			// DisplayMode property.
			displayMode = newMode;

			bool isProject = (newMode == ResourceControlDisplayMode.Project);
			bool isServerProject = (newMode == ResourceControlDisplayMode.ServerProject);

			switch (newMode)
			{
				case ResourceControlDisplayMode.Global:
					DisplayOptions = ResourceControlDisplay.GlobalMode;
					ListDisplayOptions = ResourceListDisplay.GlobalMode;
					break;
				case ResourceControlDisplayMode.Project:
					DisplayOptions = ResourceControlDisplay.ProjectMode;
					ListDisplayOptions = ResourceListDisplay.ProjectMode;
					break;
					case ResourceControlDisplayMode.ServerProject:
					DisplayOptions = ResourceControlDisplay.ProjectMode;
					ListDisplayOptions = ResourceListDisplay.ProjectMode;
					break;
				case ResourceControlDisplayMode.Minimal:
					DisplayOptions = ResourceControlDisplay.Minimal;
					ListDisplayOptions = ResourceListDisplay.Minimal;
					break;
				case ResourceControlDisplayMode.LocalDefaults:
					DisplayOptions = ResourceControlDisplay.LocalDefaultsMode;
					ListDisplayOptions = ResourceListDisplay.LocalDefaultsMode;
					break;
				case ResourceControlDisplayMode.ServerDefaults:
					DisplayOptions = ResourceControlDisplay.LocalDefaultsMode;
					ListDisplayOptions = ResourceListDisplay.LocalDefaultsMode;
					break;

			}

			// Outside defaults mode, project modes show the new-and-use and clone-and-use commands
			// and hide share, remove, permissions, new and clone; the other modes do the reverse.
			if (displayMode != ResourceControlDisplayMode.LocalDefaults && displayMode != ResourceControlDisplayMode.ServerDefaults)
			{
				this.commandControl.SafeSetVisible(ResourceCommands.ShareOnServer, !isProject && !isServerProject);
				this.commandControl.SafeSetVisible(ResourceCommands.RemoveFromServer, !isProject && !isServerProject);
				this.commandControl.SafeSetVisible(ResourceCommands.Permissions, !isProject && !isServerProject);
				this.commandControl.SafeSetVisible(ResourceCommands.New, !isProject && !isServerProject);
				this.commandControl.SafeSetVisible(LightResourceCommands.Clone, !isProject && !isServerProject);

				this.commandControl.SafeSetVisible(LightResourceCommands.NewUse, isProject | isServerProject);
				this.commandControl.SafeSetVisible(LightResourceCommands.CloneUse, isProject | isServerProject);

				selectionStateDataGridViewCheckBoxColumn.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.SelectionColumn.Project");
			}
			else
			{
				selectionStateDataGridViewCheckBoxColumn.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.SelectionColumn.Default");
			}

			pinStateImageDataGridViewImageColumn.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.Pinned");
			operationStateImageDataGridViewImageColumn.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.Status");
			publishStateImageDataGridViewImageColumn.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.Published");
			locationImageDataGridViewImageColumn.ToolTipText = RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.Location");


			// Publish and Unpublish are offered only in Global mode.
			this.commandControl.SafeSetVisible(ResourceCommands.Publish, displayMode == ResourceControlDisplayMode.Global);
			this.commandControl.SafeSetVisible(ResourceCommands.Unpublish, displayMode == ResourceControlDisplayMode.Global);

			// SetAsPrimary is hidden in every mode except Project, LocalDefaults and
			// ServerProject.
			if (this.DisplayMode != ResourceControlDisplayMode.Project && this.DisplayMode != ResourceControlDisplayMode.LocalDefaults && this.DisplayMode != ResourceControlDisplayMode.ServerProject)
			{
				this.commandControl.SafeSetVisible(LightResourceCommands.SetAsPrimary, false);
			}

			this.commandControl.UpdateLayout();

			if (resourceListController != null)
			{
				// Remote listings are limited to published resources in both project modes and in
				// server defaults.
				resourceListController.ListOnlyPublishedForRemote = isProject || isServerProject || displayMode == ResourceControlDisplayMode.ServerDefaults;
			}
		}

		protected override void OnServerUrlChanged()
		{
			// A changed server reloads only an active control; an inactive one loads on
			// activation.
			if (isActive)
			{
				InitList();
			}
		}

		protected override void OnCurrentTargetLanguageChanged()
		{
			// Ignored while SetSelected changes the language for a moment. Outside the defaults
			// and Minimal modes the language filters are reset from the project languages first,
			// then the list is filtered again.
			if (this.blockCurrentTargetLanguageChangedEvent) return;

			if (this.DisplayMode != ResourceControlDisplayMode.LocalDefaults && 
				this.DisplayMode != ResourceControlDisplayMode.ServerDefaults && 
				this.DisplayMode != ResourceControlDisplayMode.Minimal)
			{
				UpdateLanguageFiltersInProjectMode();
			}

			ApplyFilter();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The flag is set before the layout pass so ResizeTableLayout runs from now on.
			isControlLoaded = true;

			// rentaZo 7.22 81530 Resize is occurring before onload event, and because of this some components are unnecessarily repositioned/resized 
			InitNastyLayout();

			// Covers activation that happened before the load: the first load and the status
			// subscription start here.
			if (isActive && !isOnActivatedHandled)
			{
				OnActivatedAndLoaded();
			}
		}

		/// <summary>
		/// Places the filter at the top, the command area at the bottom and the description table
		/// just above it, and gives the grid the rest. Example with a 403 px client area, a 68 px
		/// filter, a 34 px description and a 0 px command area: commands at top 400, description at
		/// 363, grid top 71 and grid height 403-0-68-34-15 = 286.
		/// </summary>
		private void InitNastyLayout()
		{
            this.nameLangFilterControl.Top = 0;
            this.nameLangFilterControl.Left = 3;
            this.nameLangFilterControl.Width = this.ClientSize.Width - 6;

			this.commandControl.Top = this.ClientSize.Height - this.commandControl.Height - 3;
			this.commandControl.Left = 3;
            this.commandControl.Width = this.ClientSize.Width - 6;

			this.tlpDescpritionPropListStatus.Left = 3;
			this.tlpDescpritionPropListStatus.Width = this.ClientSize.Width - 6;
			// rentaZo 6.7.6 BugID 78227 Controls overlap each other in some cases
			this.tlpDescpritionPropListStatus.Top = this.commandControl.Top - this.tlpDescpritionPropListStatus.Height - 3;

			this.dataGridView1.Width = this.ClientSize.Width - 6;
			this.dataGridView1.Height = this.ClientSize.Height - (this.commandControl.Visible ? this.commandControl.Height : 0) - (this.nameLangFilterControl.Visible ? this.nameLangFilterControl.Height : 0) - (this.tlpDescpritionPropListStatus.Visible ? this.tlpDescpritionPropListStatus.Height : 0) - 15;

			int dataGridTop = this.nameLangFilterControl.Visible ? this.nameLangFilterControl.Bottom : 0;
			this.dataGridView1.Top = dataGridTop + 3;
			this.dataGridView1.Left = 3;

			// Anchors are set once, after the first placement, so the controls keep their
			// positions as the control resizes.
			if (!anchorsAreSet)
			{
				this.nameLangFilterControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
				this.tlpDescpritionPropListStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				this.commandControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				this.rtbDescription.Dock = DockStyle.Fill;
				
				anchorsAreSet = true;
			}
		}

		public override void OnActivated()
		{
			// Clears any item left from an earlier activation; the first load is started here only
			// when OnLoad has already run.
			selectableOnActivation = null;
			if (isControlLoaded && !isOnActivatedHandled)
			{
				OnActivatedAndLoaded();
			}
			isActive = true;
		}
		public void OnActivated(SimpleResourceRef selectableOnActivation)
		{
			// Same as OnActivated, but the first load selects the given resource.
			this.selectableOnActivation = selectableOnActivation;
			if (isControlLoaded && !isOnActivatedHandled)
			{
				OnActivatedAndLoaded();
			}
			isActive = true;
		}

		private void OnActivatedAndLoaded()
		{
			// The guard is set before InitList so a second activation path does not start another
			// load or add a duplicate status subscription.
			isOnActivatedHandled = true;
			InitList(selectableOnActivation);

			ClientResourceManager.Instance.ResourceStatusChanged += new ResourceStatusChangedDelegate(ResourceStatusChanged);
			// The  DataGridView1 will be focused.
			dataGridView1.Focus();
		}

		/// <summary>
		/// Pairs with OnActivatedAndLoaded: it stops the list controller and removes the status
		/// subscription; removing a new delegate for the same method and target detaches the one
		/// added there.
		/// </summary>
		public override void OnDeactivated()
		{
			if (!isOnActivatedHandled)
			{
				return;
			}
			isOnActivatedHandled = false;

			isActive = false;

			resourceListController.CancelAndWaitExit();
			ClientResourceManager.Instance.ResourceStatusChanged -= new ResourceStatusChangedDelegate(ResourceStatusChanged);
		}
		#endregion // Helper methods

		#region Commands data settings

		private string GetLinkString(string commandName)
		{
			// The key ends in the resource type name, so each type has its own texts, for example
			// "BasicResourceControl.Link.Delete.LQA" for the LQA type.
			return RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Link." + commandName + "." + ResourceTypeName);
		}

		private string GetMenuString(string commandName)
		{
			// Same key pattern as GetLinkString, with "Menu" instead of "Link".
			return RentaZo.Common.RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Menu." + commandName + "." + ResourceTypeName);
		}

		/// <summary>
		/// New and New-and-use exist only for types that support creating new resources, and
		/// SetAsPrimary only for atomic types moderated with a primary; GetLatest, GetLatestForced,
		/// Publish and Unpublish get null link text. SafeSetVisible and SafeSetEnabled are used
		/// elsewhere for the commands that may not exist.
		/// </summary>
		protected virtual void AddCommands()
		{
			this.commandControl.ContextMenu = this.gridContextMenuStrip;

			if (ResourceManager.Instance.GetResourceType(ResourceTypeName).SupportsCreateNew)
			{
				this.commandControl.Commands.AddCommand(ResourceCommands.New, GetLinkString("New"), GetMenuString("New"), LinkCommandControl.CommandColumn.Left, false);
				this.commandControl.Commands.AddCommand(LightResourceCommands.NewUse, GetLinkString("NewUse"), GetMenuString("NewUse"), LinkCommandControl.CommandColumn.Left, false);
			}

			this.commandControl.Commands.AddCommand(LightResourceCommands.Clone, GetLinkString("Clone"), GetMenuString("Clone"), LinkCommandControl.CommandColumn.Left, true);
			this.commandControl.Commands.AddCommand(LightResourceCommands.CloneUse, GetLinkString("CloneUse"), GetMenuString("CloneUse"), LinkCommandControl.CommandColumn.Left, true);

			this.commandControl.Commands.AddCommand(ResourceCommands.Delete, GetLinkString("Delete"), GetMenuString("Delete"), LinkCommandControl.CommandColumn.Left, true);
			this.commandControl.Commands.AddCommand(ResourceCommands.Edit, GetLinkString("Edit"), GetMenuString("Edit"), LinkCommandControl.CommandColumn.Left, true);
			this.commandControl.Commands.AddCommand(ResourceCommands.Properties, GetLinkString("Properties"), GetMenuString("Properties"), LinkCommandControl.CommandColumn.Left, true);

			this.commandControl.Commands.AddMenuSeparator();

			if (CurrentResourceType.ResourceSharingMode == ResourceSharingMode.Atomic &&
				CurrentResourceType.AssociationMultiplicity == ResourceAssociationMultiplicity.OnePerObjectModeratedWithPrimary)
			{
				this.commandControl.Commands.AddCommand(LightResourceCommands.SetAsPrimary, GetLinkString("SetAsPrimary"), GetMenuString("SetAsPrimary"), LinkCommandControl.CommandColumn.Middle, true);
			}
			
			// rentaZo 7.2.419 88237
			this.commandControl.Commands.AddCommand(ResourceCommands.Import, GetLinkString("Import"), this.GetMenuString("Import"), LinkCommandControl.CommandColumn.Middle, true);
			this.commandControl.Commands.AddCommand(ResourceCommands.Export, GetLinkString("Export"), GetMenuString("Export"), LinkCommandControl.CommandColumn.Middle, true);
			this.commandControl.Commands.AddCommand(ResourceCommands.Permissions, GetLinkString("Permission"), GetMenuString("Permission"), LinkCommandControl.CommandColumn.Middle, true);

			this.commandControl.Commands.AddMenuSeparator();
			this.commandControl.Commands.AddCommand(ResourceCommands.RemoveFromServer, GetLinkString("RemoveFromServer"), GetMenuString("RemoveFromServer"), LinkCommandControl.CommandColumn.Right, true);
			this.commandControl.Commands.AddCommand(ResourceCommands.ShareOnServer, GetLinkString("ShareOnServer"), GetMenuString("ShareOnServer"), LinkCommandControl.CommandColumn.Right, true);
			this.commandControl.Commands.AddMenuSeparator();
			this.commandControl.Commands.AddCommand(ResourceCommands.GetLatest, null, GetMenuString("GetLatest"), LinkCommandControl.CommandColumn.Right, true);
			this.commandControl.Commands.AddCommand(ResourceCommands.GetLatestForced, null, GetMenuString("GetLatestForced"), LinkCommandControl.CommandColumn.Right, true);

			this.commandControl.Commands.AddMenuSeparator();
			this.commandControl.Commands.AddCommand(ResourceCommands.Publish, null, GetMenuString("Publish"), LinkCommandControl.CommandColumn.Right, true);
			this.commandControl.Commands.AddCommand(ResourceCommands.Unpublish, null, GetMenuString("Unpublish"), LinkCommandControl.CommandColumn.Right, true);
		}



		/// <summary>
		/// Sets enabled states for the current selection. Multiple rows allow Delete only when none
		/// is selected, read-only or default, and Permissions only for items of one server. A
		/// single local item allows edit and export when its data exists; a single remote item
		/// depends on publishing and on being on the selected server. With no current item, the
		/// item commands are disabled.
		/// </summary>
		protected virtual void UpdateLinkButtonActiveness()
		{
			ResourceInfoGui item = CurrentItem;
			bool itemIsSelected = item != null;

			this.commandControl.SafeSetEnabled(ResourceCommands.New, true);
			this.commandControl.Commands[ResourceCommands.Import].Enabled = true;
			this.commandControl.SafeSetEnabled(LightResourceCommands.NewUse, true);
			this.commandControl.SafeSetEnabled(ResourceCommands.Properties, itemIsSelected);
			this.commandControl.SafeSetEnabled(LightResourceCommands.SetAsPrimary, (item != null && !item.SelectionDisabled
				&& (item.SelectionState == SelectionState.Selected) && (!item.Primary)));
			if (itemIsSelected)
			{
				LocationState loc = item.Location;
				bool isMultiSelected = dataGridView1.SelectedRows.Count > 1;
				bool isReadOnly = item.ResourceInfo.IsReadonly || item.ResourceInfo.IsDefault;
				bool canDelete = item.SelectionState == SelectionState.Unselected && !isReadOnly;

				bool isItemReady = !(item.OperationState == OperationState.NotExists);

				bool isRestrictedToProject = item.ResourceInfo.IsRestrictedToProject();

				if (isMultiSelected)
				{
					// True when no selected item has a PathURL different from the current item's.
					bool selectedResourcesAreFromTheSameServer = !SelectedItems.Any(x => x != null && !x.PathURL.Equals(CurrentItem.PathURL));
					// True only when no selected item is selected in the project or defaults,
					// read-only or a deployed default.
					bool selectedResourcesAreNotLightweightRes = !SelectedItems.Any(x => x.SelectionState != SelectionState.Unselected || x.ResourceInfo.IsReadonly || x.ResourceInfo.IsDefault);

					// rentaZo 7.2.419 88237
					this.commandControl.Commands[ResourceCommands.Edit].Enabled = false;
					this.commandControl.Commands[ResourceCommands.Export].Enabled = false;

					this.commandControl.Commands[ResourceCommands.Properties].Enabled = false;
					this.commandControl.Commands[ResourceCommands.Delete].Enabled = selectedResourcesAreNotLightweightRes;
					this.commandControl.Commands[ResourceCommands.ShareOnServer].Enabled = false;
					this.commandControl.Commands[ResourceCommands.RemoveFromServer].Enabled = false;
					this.commandControl.Commands[LightResourceCommands.Clone].Enabled = false;

					if (loc == LocationState.Local)
					{

						this.commandControl.Commands[ResourceCommands.Permissions].Enabled = selectedResourcesAreFromTheSameServer;
					}
					else if (loc == LocationState.RemoteServer)
					{
						// Remote multi-selections get Permissions only when every selected item is
						// published and all come from one server.
						bool forcePCR = SelectedItems.All(i => i.ResourceInfo.IsPublished);

						this.commandControl.Commands[ResourceCommands.Permissions].Enabled = forcePCR && selectedResourcesAreFromTheSameServer;

					}
				}
				else
				{
					if (loc == LocationState.Local)
					{
						this.commandControl.SafeSetEnabled(LightResourceCommands.Clone, !isRestrictedToProject);
						this.commandControl.SafeSetEnabled(LightResourceCommands.CloneUse, !isRestrictedToProject);

						this.commandControl.Commands[ResourceCommands.Delete].Enabled = canDelete;
						this.commandControl.Commands[ResourceCommands.Edit].Enabled = isItemReady;
						// rentaZo 7.2.419 88237
						this.commandControl.Commands[ResourceCommands.Export].Enabled = isItemReady && !isRestrictedToProject;

						this.commandControl.Commands[ResourceCommands.Permissions].Enabled = false;
						this.commandControl.Commands[ResourceCommands.RemoveFromServer].Enabled = false;
						this.commandControl.Commands[ResourceCommands.ShareOnServer].Enabled = !IsLocalClientInURL && !isRestrictedToProject;

						this.commandControl.SafeSetEnabled(ResourceCommands.Publish, false);
						this.commandControl.SafeSetEnabled(ResourceCommands.Unpublish, false);

						this.commandControl.SafeSetEnabled(ResourceCommands.GetLatest, false);
						this.commandControl.SafeSetEnabled(ResourceCommands.GetLatestForced, false);
					}
					else if (loc == LocationState.RemoteServer)
					{
						bool onCurrentServer = IsSelectedOnCurrentServer();
						bool isResourcePublished = item.ResourceInfo.IsPublished;

						this.commandControl.SafeSetEnabled(LightResourceCommands.Clone, isResourcePublished && onCurrentServer && !isRestrictedToProject);
						this.commandControl.SafeSetEnabled(LightResourceCommands.CloneUse, isResourcePublished && onCurrentServer && !isRestrictedToProject);

						this.commandControl.Commands[ResourceCommands.Delete].Enabled = onCurrentServer && canDelete;
						this.commandControl.Commands[ResourceCommands.Permissions].Enabled = isResourcePublished;
						this.commandControl.Commands[ResourceCommands.ShareOnServer].Enabled = false;

						this.commandControl.SafeSetEnabled(ResourceCommands.Publish, !isResourcePublished);
						this.commandControl.SafeSetEnabled(ResourceCommands.Unpublish, isResourcePublished);

						this.commandControl.SafeSetEnabled(ResourceCommands.GetLatest, itemIsSelected && isResourcePublished);
						this.commandControl.SafeSetEnabled(ResourceCommands.GetLatestForced, itemIsSelected && isResourcePublished);

						if (isItemReady)
						{
							this.commandControl.Commands[ResourceCommands.Edit].Enabled = isResourcePublished && onCurrentServer;
							this.commandControl.Commands[ResourceCommands.Export].Enabled = isResourcePublished && !isRestrictedToProject;
                            this.commandControl.Commands[ResourceCommands.RemoveFromServer].Enabled = isResourcePublished && !isReadOnly;
                        }
						else
						{
							this.commandControl.Commands[ResourceCommands.Edit].Enabled = false;
							this.commandControl.Commands[ResourceCommands.Export].Enabled = false;
                            this.commandControl.Commands[ResourceCommands.RemoveFromServer].Enabled = false;
						}
					}
				}
			}
			else // no itemIsSelected, disable all
			{
				this.commandControl.Commands[ResourceCommands.Permissions].Enabled
					= this.commandControl.Commands[ResourceCommands.RemoveFromServer].Enabled
						= false;
				this.commandControl.Commands[ResourceCommands.ShareOnServer].Enabled
					 = this.commandControl.Commands[ResourceCommands.Properties].Enabled
					 = this.commandControl.Commands[ResourceCommands.Delete].Enabled 
					 = false;

				// rentaZo 7.2.419 88237
				this.commandControl.Commands[ResourceCommands.Export].Enabled = false;
				this.commandControl.Commands[ResourceCommands.Edit].Enabled = false;
				this.commandControl.SafeSetEnabled(LightResourceCommands.Clone, false);
				this.commandControl.SafeSetEnabled(ResourceCommands.Publish, false);
				this.commandControl.SafeSetEnabled(ResourceCommands.Unpublish, false);
				this.commandControl.SafeSetEnabled(ResourceCommands.GetLatest, false);
				this.commandControl.SafeSetEnabled(ResourceCommands.GetLatestForced, false);
			}

		}

		virtual protected void UpdateDescriptionBox()
		{
			// Shows "Name : Description" for the current item, or clears the box when there is
			// none.
			ResourceInfoGui ris = CurrentItem;
			if (ris == null)
			{
				rtbDescription.Text = "";
				return;
			}
			string description = ris.Name + " : ";
			description += ris.ResourceInfo.Description;
			rtbDescription.Text = description;
		}


		virtual protected Type GetResourceInfoGuiType()
		{
			// Chooses the GUI item type from the resource type's language mode; an unknown mode
			// throws.
			switch (ResourceManager.Instance.GetResourceType(ResourceTypeName).LanguageMode)
			{
				case LanguageMode.None:
					return typeof(ResourceInfoGui);
				case LanguageMode.Single:
					return typeof(ResourceInfoWithLangGui);
				case LanguageMode.LanguagePair:
					return typeof(ResourceInfoWithLangPairGui);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// This is the same in BasicResourceControl and ProjectResourceControl but is overriden in DefaultResourceFilter which has a special filter
		/// </summary>
		virtual protected ResourceFilterInfo GetFilterCriteria()
		{
			// A special filter replaces the control's filter. Otherwise the criteria take the name
			// text and, as the language mode allows, the single language or the source and target
			// codes, and always include language-independent resources.
			if (specialFilterInfo != null)
			{
				return specialFilterInfo;
			}
			return new BasicResourceFilterInfo()
			{
				Name = nameLangFilterControl.NameDesc,
				LangCode = nameLangFilterControl.LanguageMode == LanguageMode.Single ? nameLangFilterControl.Language?.LangCode : null,
				SourceLangCode = nameLangFilterControl.LanguageMode == LanguageMode.LanguagePair ? nameLangFilterControl.SourceLanguage?.LangCode : null,
				TargetLangCode = nameLangFilterControl.LanguageMode == LanguageMode.LanguagePair ? nameLangFilterControl.TargetLanguage?.LangCode : null,
				ListLanguageIndependentResources = true,
			};
		}

		virtual protected string GetProjectAssignmentObjectId()
		{
			// The base returns null, which the registry calls read as one slot for the whole
			// project.
			return null; //null means we don't care about this, defaults project for all languages
		}

		virtual protected void AddResourceToProject(ResourceInfoGui resourceInfoGui)
		{
			// Derived controls can override this to wrap the add in their own rules.
			DoAddResourceToProject(resourceInfoGui);
		}

		virtual protected void DoAddResourceToProject(ResourceInfoGui resourceInfoGui)
		{
			// In project modes a remote non-sharable resource is brought up to date before it is
			// added, and a failed or cancelled update skips the add.
			if (this.DisplayMode == ResourceControlDisplayMode.Project || this.DisplayMode == ResourceControlDisplayMode.ServerProject)
			{
				//we should call autoget latest for non sharedable resources				
				if (!resourceInfoGui.IsLocal() && ResourceManager.Instance.GetResourceType(ResourceTypeName).ResourceSharingMode == ResourceSharingMode.NonSharable)
				{
					if (!this.PerformGetLatestOnAddToProject(resourceInfoGui))
					{
						return; //only return when real error or cancel					
					}
				}
			}

			PerformAddToProject(resourceInfoGui);
		}

		protected bool PerformGetLatestOnAddToProject(ResourceInfoGui resourceInfoGui)
		{
			//we only reach this part if we are in project mode
			return ClientResourceManager.Instance.GetLatestWithAutoShownProgress(resourceInfoGui.ResourceInfo.Url, this.ResourceTypeName,
				resourceInfoGui.Guid, false); 
		}

		// We are here:
		// 1. After we clicked an uncheked Resource
		// 2. This is calls AddToProjectRegistry
		protected void PerformAddToProject(ResourceInfoGui resourceInfoGui)
		{
			// A null or empty id adds the resource to the project as a whole, ALL_LANG adds it
			// once per target language, and any other id adds it under that id.
			if (string.IsNullOrEmpty(GetProjectAssignmentObjectId())) //one textualquery, one termbase, etc...
			{
				projectRegistry.AddToProject(resourceInfoGui.ResourceInfo);
			}
			else if (GetProjectAssignmentObjectId() == ALL_LANG)
			{
				foreach (Language lang in projectTargetLanguages)
				{
					projectRegistry.AddToProject(resourceInfoGui.ResourceInfo, lang.LangCode);
				}
			}
			else
			{
				projectRegistry.AddToProject(resourceInfoGui.ResourceInfo, GetProjectAssignmentObjectId());
			}
		}

		/// <summary>
		/// Clears the previous single resource before adding the new one. The first selected item
		/// in dataList and filteredList that matches the old default is removed and unselected, or
		/// any selected item when there is no old default. If the add throws, that item is selected
		/// and added back and the exception is thrown on.
		/// </summary>
		virtual protected void AddResourceToProjectWhenOnlyOneSelectionIsAllowed(ResourceInfoGui resourceInfoGui)
		{
			ResourceInfoGui oldDefaultResourceGui = null;
			ResourceRef oldDefault;

			if (this.projectAssociationType == ResourceAssociationType.Project)
			{
				oldDefault = projectRegistry.GetSingleResource();
			}
			else if (GetProjectAssignmentObjectId() == ALL_LANG)
			{
				oldDefault = null;
			}
			else
			{
				oldDefault = projectRegistry.GetSingleResource(GetProjectAssignmentObjectId());
			}
			int pos = -1;

			// Union drops items that are in both lists, so each item is checked once.
			foreach (ResourceInfoGui temp in dataList.Union(filteredList))
			{
				if (temp.SelectionState == SelectionState.Selected)
				{
					if (oldDefault == null || temp.Guid == oldDefault.Guid)
					{
						oldDefaultResourceGui = temp;
						DoRemoveResourceFromProject(temp); //unclicked here
						temp.SelectionState = SelectionState.Unselected;

						pos = filteredList.IndexOf(temp);
						if (pos == -1)
							break;

						resourceInfoBindingSource.ResetItem(pos);
						break;
					}
				}
			}

			try
			{
				DoAddResourceToProject(resourceInfoGui);
			}
			catch
			{
				if (oldDefaultResourceGui != null)
				{
					oldDefaultResourceGui.SelectionState = SelectionState.Selected;
					DoAddResourceToProject(oldDefaultResourceGui);
					if (pos != -1)
					{
						resourceInfoBindingSource.ResetItem(pos);
					}
				}
				throw;
			}
		}

		virtual protected bool SetDefaultProjectResource(ResourceInfoGui resourceInfoGui)
		{
			string message = String.Empty;

			// A neutral-language item cannot become a default until a target language is chosen;
			// this shows a message and returns false.
			if (resourceInfoGui.Language == Language.NeutralLanguageCode && this.CurrentTargetLanguageCode == null)
			{
				string msg = RentaZoResourceManager.Instance.GetResFxString( "BasicResourceControl.Messages.PickLangToSelectResource");
				MessageBox.Show(this.ParentForm, msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			// Asks for confirmation only for wide-reaching changes: a language-independent type,
			// other than the listed ones, without a target language, applies to all languages, and
			// a single-language type without a filter language applies to the item's language. No
			// message means the change goes ahead without a prompt.
			if (resourceInfoGui.SelectionState == SelectionState.Unselected || resourceInfoGui.SelectionState == SelectionState.Indeterminate)
			{
				if (this.languageMode == LanguageMode.None && this.ResourceTypeName != "PathRules"
					&& this.ResourceTypeName != "TMSettings" && this.ResourceTypeName != "CorpusSettings" 
					&& this.ResourceTypeName != "LQA" && this.CurrentTargetLanguageCode == null)
				{
					if (this.CurrentResourceType.AssociationMultiplicity == ResourceAssociationMultiplicity.OnePerObject)
					{
						message = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.ConfirmSetDefaultForAllLangs");
						message = string.Format(message, resourceInfoGui.Name);
					}
					else
					{
						message = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.ConfirmAddToDefaultForAllLangs");
						message = string.Format(message, resourceInfoGui.Name);
					}
				}
				if (this.languageMode == LanguageMode.Single && nameLangFilterControl.Language == null)
				{
					if (this.CurrentResourceType.AssociationMultiplicity == ResourceAssociationMultiplicity.OnePerObject)
					{
						message = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.ConfirmSetDefaultForOneLang");
						message = string.Format(message, resourceInfoGui.Name, (resourceInfoGui as ResourceInfoWithLangGui).Language);
					}
					else
					{
						message = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.ConfirmAddToDefaultForOneLang");
						message = string.Format(message, resourceInfoGui.Name, (resourceInfoGui as ResourceInfoWithLangGui).Language);
					}
				}
			}
			else //(resourceInfoGui.SelectionState == SelectionState.Selected)
			{
				if (this.languageMode == LanguageMode.None && this.ResourceTypeName != "PathRules"
					&& this.ResourceTypeName != "TMSettings" && this.ResourceTypeName != "CorpusSettings" 
					&& this.CurrentTargetLanguageCode == null && this.CurrentResourceType.AssociationMultiplicity != ResourceAssociationMultiplicity.OnePerObject)
				{
                    message = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.ConfirmRemoveFromDefaultForAllLangs");
                    message = string.Format(message, resourceInfoGui.Name);
				}
			}
			// Only an explicit Yes returns true.
			if (message != string.Empty)
			{
				DialogResult result = MessageBox.Show(this.ParentForm, message, AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if (result == DialogResult.Yes) return true;
				else return false;
			}
			return true;
		}

		virtual protected bool SetDefaultProjectPrimaryResource(ResourceInfoGui resourceInfoGui)
		{
			// Same neutral-language rule as SetDefaultProjectResource.
			if (resourceInfoGui.Language == Language.NeutralLanguageCode && this.CurrentTargetLanguageCode == null)
			{
				string msg = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.PickLangToSelectResource");
				MessageBox.Show(this.ParentForm, msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			// Only a selected item that is not yet primary can become primary, under the current
			// target language or, without one, under its own language code; the true result lets
			// the caller refilter.
			if (resourceInfoGui.SelectionState == SelectionState.Selected && (!resourceInfoGui.Primary))
			{
				if (this.CurrentTargetLanguageCode == null)
				{
					string lang = ((resourceInfoGui as ResourceInfoWithLangGui).ResourceInfo as ResourceInfoWithLang).LanguageCode;
					projectRegistry.SetResourcePrimary(lang, resourceInfoGui.Guid);
				}
				else
				{
					projectRegistry.SetResourcePrimary(CurrentTargetLanguageCode, resourceInfoGui.Guid);
				}
				return true;
			}
			return false;
		}

		protected void CheckResourceBeforeSetPrimary(string serverUrl, Guid resourceGuid)
		{
			// Requires the change-sharing-settings right on the resource, or the admin or service
			// package manager role.
			RentaZo.Controls.Security.SecurityHelper.AssertHasGlobalRightOrInRole(serverUrl, resourceGuid, ResourcePCR.Permissions.ChangeSharingSettings, Role.Admin, Role.ServicePackageManager);
		}

		virtual protected bool RemoveResourceFromProject(ResourceInfoGui resourceInfoGui)
		{
			// The base always reports success; derived controls can return false to keep the item
			// selected.
			DoRemoveResourceFromProject(resourceInfoGui);
			return true;
		}

		virtual protected void DoRemoveResourceFromProject(ResourceInfoGui resourceInfoGui)
		{
			// One global TM or similar, always for AssociationType.Project
			if (string.IsNullOrEmpty(GetProjectAssignmentObjectId()))
			{
				projectRegistry.RemoveFromProject(resourceInfoGui.ResourceInfo.Url, resourceInfoGui.ResourceInfo.Guid);
			}
			else if (GetProjectAssignmentObjectId() == ALL_LANG)
			{
				// One resource for every language.
				foreach (Language lang in projectTargetLanguages)
				{
					// When a language does not list this exact resource, the language's single
					// entry is removed instead, whatever resource it holds.
					if (ResourceRef.ListContains(projectRegistry.GetResources(lang.LangCode), resourceInfoGui.ResourceInfo.Url, resourceInfoGui.ResourceInfo.Guid))
						projectRegistry.RemoveFromProject(resourceInfoGui.ResourceInfo.Url, resourceInfoGui.ResourceInfo.Guid, lang.LangCode);
					else
					{
						// Special case for: ProjectTrackerSettings because of the embedded languages
						ResourceRef valid = projectRegistry.GetSingleResource(lang.LangCode);
						if (valid != null)
							projectRegistry.RemoveFromProject(valid.Url, valid.Guid, lang.LangCode);
					}
				}
			}
			else
			{
				projectRegistry.RemoveFromProject(resourceInfoGui.ResourceInfo.Url, resourceInfoGui.ResourceInfo.Guid, GetProjectAssignmentObjectId());
			}
		}

		private void ShowTooltip(string toolTipTitle, string toolTipMessage, System.Windows.Forms.ToolTipIcon toolTipIcon, int cellTopLeftX, int cellBottomLeftY)
		{
			this.operationStateTooltip.ToolTipIcon = toolTipIcon;
			this.operationStateTooltip.ToolTipTitle = toolTipTitle;
			// Shown 3 px below the cell for 20,000,000 ms, about 5.5 hours, so it stays until it
			// is hidden on mouse enter or leave.
			this.operationStateTooltip.Show(toolTipMessage, this, cellTopLeftX, cellBottomLeftY + 3, 20000000);
		}

		#endregion // Commands data settings

		#endregion // Methods

		#region Help functions
		/// <summary>
		/// Any exception from the version query, such as an unreachable server, is reported as not
		/// meeting the version.
		/// </summary>
		public bool CheckServerMinVersion(string serverAddress, RentaZoVersion requiredVersion)
		{
			try
			{
				return ((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(requiredVersion, serverAddress);
			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}
