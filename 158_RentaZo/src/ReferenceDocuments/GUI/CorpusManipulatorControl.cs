/*
 * Lists reference-document corpora from the local machine, pinned entries and the current server
 * in a sortable, filterable grid, and runs create, delete, export, publish, share, permission and
 * project-membership commands on the selected rows. InitList is the one refresh path: a build step
 * refills dataList from the sources that suit the open project and mode, then
 * updateGUIbasedOnDataList rebuilds the filter combo boxes, copies the matching records into
 * filteredSortedDataList (shown through the BindingSource bs) and restores the selection. Many
 * commands end with InitList, and forceLastselection lets a command pick the row selected
 * afterwards. Refreshes requested while hidden or suspended are deferred and replayed on
 * OnVisibleChanged or CommitListRefresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Data;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Security;
using RentaZo.Controls.Telemetry;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common.DatePicker;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Networking.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.GUI.Transport;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;
using CorpusInfo = RentaZo.ReferenceDocuments.Common.CorpusInfo;
using Document = RentaZo.ApplicationFramework.Document;
using Task = System.Threading.Tasks.Task;
using Language = RentaZo.Languages.Language;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.ReferenceDocuments.GUI
{
	public partial class CorpusManipulatorControl : MainWindowCommandControl
	{
		#region Members

		/// <summary>
		/// Backs FilterVisible. It starts false, which matches pnlFilter being created hidden in
		/// InitializeComponent.
		/// </summary>
		private bool filterVisible;

		/// <summary>
		/// Resolved from the dependency container when the control is constructed. It may be null,
		/// so CollectSetPermissionTelemetryData calls it through a null-conditional.
		/// </summary>
		private readonly IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
		/// <summary>
		/// Starts true, and the CommandsVisible setter acts only on a real change. Toggling it
		/// first to true therefore does nothing until it has been set false once.
		/// </summary>
		private bool commandsVisible = true;

		/// <summary>
		/// Snapshot of the selection as it was before the latest SelectionChanged, keyed by grid
		/// row index. By the time CellClick runs, the click has already changed the selection, so
		/// dataGridView1_CellClick reads the earlier set from here. It stays null until the first
		/// SelectionChanged.
		/// </summary>
		private Dictionary<int, CorpusDisplayedRecord> prevSelectedRowsIndexes;
		/// <summary>
		/// Selection after the latest SelectionChanged, keyed by grid row index and holding the
		/// bound record of each row. DataGridView_SelectionChanged rebuilds it on every change.
		/// </summary>
		private Dictionary<int, CorpusDisplayedRecord> selectedRowsIndexes = new Dictionary<int, CorpusDisplayedRecord>();

		/// <summary>
		/// Context menu attached in the constructor. Initialize replaces the grid's menu with the
		/// command helper's menu, so this one is only used until then.
		/// </summary>
		private ContextMenuStripEx gridContextMenu;
		private ContextMenuStripEx cmHeader;
		/// <summary>
		/// Connects filteredSortedDataList to the grid. Its Current item is what CurrentRecord
		/// returns, and its Position is what updateGUIbasedOnDataList sets to restore a selection.
		/// </summary>
		private BindingSource bs;

		/// <summary>
		/// Every record produced by the last build, before filtering. The project, client, domain,
		/// subject and language combo boxes are filled from it, so they offer values that the
		/// current filter may hide.
		/// </summary>
		protected SortableBindingList<DisplayedRecordBase> dataList = new SortableBindingList<DisplayedRecordBase>();
		/// <summary>
		/// The records from dataList that pass the current filters, in display order. It is cleared
		/// and refilled by ApplyFiltersOnDataList and re-sorted when a column header is clicked.
		/// </summary>
		protected SortableBindingList<DisplayedRecordBase> filteredSortedDataList = new SortableBindingList<DisplayedRecordBase>();

		/// <summary>
		/// Null when no project is open. Most command and list logic branches on null, on IsLocal
		/// (local or server project) and on IsSubvendorMode.
		/// </summary>
		protected ProjectSettingInfos activeProjectInfos;
		public string currentTargetLanguageCode;

		/// <summary>
		/// Passed to the server query in AddServerItems along with the filter.
		/// </summary>
		public Guid? ServerProjectGuid { get; set; }

		// Resources used in currently open server project.
		private ServerHeavyResourceInfoCollection serverProjectResourceCollection;
		/// <summary>
		/// Only handed to the corpus settings form in handleSettings.
		/// </summary>
		private ProjectResourceRegistry projectsCorpusSettingsResourceReg;
		/// <summary>
		/// Corpora of the open local project. buidDataListFromResources reloads it on each build,
		/// isPartOfCurrentProject searches it, and AddProjectItems lists the entries that were not
		/// already listed.
		/// </summary>
		private List<CorpusInfo> projectItems = new List<CorpusInfo>();

		private string serverURL;
		private bool retrainMuseMode;

		/// <summary>
		/// True only while the constructor runs. It stops the ServerURL assignment there from
		/// starting a refresh through OnServerUrlChanged.
		/// </summary>
		private bool isInitialising;
		private bool layoutSuspended;
		/// <summary>
		/// Re-entrancy guard for doLayout. Setting linkCommandControl.Width raises its SizeChanged,
		/// whose handler calls doLayout again, and this flag makes that nested call return at once.
		/// </summary>
		private bool doingLayout;

		/// <summary>
		/// Set by SuspendListRefresh and cleared by CommitListRefresh. While it is set, InitList
		/// only notes whether a server reload was asked for.
		/// </summary>
		private bool listRefreshSuspended;
		/// <summary>
		/// Set when InitList is called while the control is hidden. OnVisibleChanged then runs a
		/// full refresh with a server reload when the control is shown.
		/// </summary>
		private bool anyPendingRefreshDuringInvisibility;

		/// <summary>
		/// Runs the list build and the GUI update for each refresh. Its WorkerTask is what InitList
		/// and CommitListRefresh hand back to callers, and it is disposed in Dispose.
		/// </summary>
		private readonly SafeBackgroundGUIComboTaskExecutor bgExecutor = new SafeBackgroundGUIComboTaskExecutor();
		/// <summary>
		/// Cached server corpora. AddServerItems reuses it when no reload is asked for, and
		/// handleProperties patches an entry after an edit so the cache keeps the new properties.
		/// </summary>
		private List<CorpusInfo> remoteList;
		/// <summary>
		/// Guids of server corpora used in any project, from the same query as remoteList. A record
		/// built with null here gets a null used-in value and passes the used-in-projects filter.
		/// </summary>
		private HashSet<Guid> usedInProject;

		/// <summary>
		/// One-shot selection target for the next refresh. InitList takes it in place of the
		/// current record and clears it; matching is by Name and Location, so a freshly built
		/// record object can stand for a listed one.
		/// </summary>
		protected DisplayedRecordBase forceLastselection;

		/// <summary>
		/// Set while updateGUIbasedOnDataList rebuilds the grid, so dataGridView1_SelectionChanged
		/// does not raise SelectedCorpusChanged for each intermediate selection.
		/// </summary>
		private bool SuspendSelectionChangedEvent;

		/// <summary>
		/// Raised by dataGridView1_SelectionChanged with the first selected record, or with null
		/// when nothing is selected.
		/// </summary>
		public event SelectedCorpusChangedEventHandler SelectedCorpusChanged;

		/// <summary>
		/// Localized texts that also act as sentinel values: filter code compares combo text with
		/// them, so they must be loaded before the first refresh builds the filters.
		/// </summary>
		protected string ShowAll;
		protected string Empty;
		protected string ShowProjectTargetLangs;
		protected string ShowAllProjectLangs;
		#endregion

		#region Construction and layout

		/// <summary>
		/// Sets up localization, the binding chain and the grid columns. The order matters: the
		/// data source is set before the column indices are read, and isInitialising brackets the
		/// ServerURL assignment.
		/// </summary>
		public CorpusManipulatorControl()
		{
			InitializeComponent();
			// In the designer the control stops after InitializeComponent, so no resources,
			// binding or server access are touched.
			if (DesignHelper.IsDesigning())
			{
				return;
			}

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			ShowAll = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ShowAll");
			Empty = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Empty");
			ShowProjectTargetLangs = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ProjectTargetLanguages");
			ShowAllProjectLangs = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ProjectLanguages");

			gridContextMenu = new ContextMenuStripEx();
			gridContextMenu.Name = "gridContextMenu";
			gridContextMenu.Size = new Size(153, 26);
			dataGridView.ContextMenuStrip = gridContextMenu;

			cmHeader = new ContextMenuStripEx();
			cmHeader.Name = "gridHeaderContextMenu";
			cmHeader.Size = new Size(153, 26);

			isInitialising = true;

			// The grid binds to bs, not to the list itself, so CurrentItemChanged follows both the
			// currency manager and grid selection changes.
			bs = new BindingSource();
			bs.DataSource = filteredSortedDataList;
			bs.CurrencyManager.CurrentItemChanged += CurrentItemChanged;
			dataGridView.SelectionChanged += CurrentItemChanged;
			dataGridView.AutoGenerateColumns = true;
			dataGridView.DataSource = bs;

			// Runs after DataSource is set with AutoGenerateColumns on, so the stored column
			// indices refer to the generated columns that every later index lookup uses.
			DisplayedRecordBase.UpdateCoulumnIndices(dataGridView);
			// Every column except the selection checkbox column becomes read-only, so only that
			// column can be edited in the grid.
			foreach (DataGridViewColumn column in dataGridView.Columns)
			{
				if (column.Index != DisplayedRecordBase.SelectedResourceColumnIdx)
				{
					column.ReadOnly = true;
				}
			}

			// The project column gets a checkbox cell and a checkbox header cell.
			// ApplyFiltersOnDataList sets the header's tri-state and
			// dataGridView1_ColumnHeaderMouseClick reads it to add or remove all rows.
			var checkBoxCell = new DataGridViewDisableCheckBoxCell { Enabled = true };
			dataGridView.Columns[DisplayedRecordBase.ProjectColumnIdx].CellTemplate = checkBoxCell;
			var checkBoxHeaderCell = new DatagridViewCheckBoxHeaderCell();
			dataGridView.Columns[DisplayedRecordBase.ProjectColumnIdx].HeaderCell = checkBoxHeaderCell;
			// The columns of the list outside a project, as the TM, termbase and Muse lists start; a project or the Muse
			// retraining sets its own.
			DisplayedRecordBase.AdaptGridViewColumns(dataGridView, false, false, "RD");

			// Together with the handler from InitializeComponent and CurrentItemChanged,
			// SelectionChanged now has three subscribers, and DataGridView_SelectionChanged keeps
			// the selection snapshots used by CellClick.
			dataGridView.CellMouseDown += dataGridView1_CellMouseDown;
			dataGridView.CellClick += dataGridView1_CellClick;
			dataGridView.SelectionChanged += DataGridView_SelectionChanged;

			// This fires OnServerUrlChanged, which does nothing while isInitialising is true, so
			// construction never triggers a list load.
			ServerURL = "local client";
			isInitialising = false;

			// DoubleBuffered is a protected Control property, so it is set through reflection.
			// Remote desktop sessions are skipped.
			if (!SystemInformation.TerminalServerSession)
			{
				typeof(Control).InvokeMember("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty, null, dataGridView, new object[] { true });
			}
		}

		/// <summary>
		/// Must run before anything that uses commandBindingHelper, such as the ActiveProjectInfos
		/// setter through SetCommandVisibility or RetrainMuseMode. InitCommandTable creates the
		/// helper that both depend on.
		/// </summary>
		public void Initialize(bool showLinks)
		{
			this.showLinks = showLinks;
			InitCommandTable();
			dataGridView.ContextMenuStrip = commandBindingHelper.ContextMenu;
			SetCommandVisibility(CommandVisibility.StandAlone);
		}

		/// <summary>
		/// Size handlers are attached here rather than in the constructor, so layout starts only
		/// once the control is loaded and outside the designer.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			base.OnLoad(e);
			linkCommandControl.SizeChanged += linkCommandControl_SizeChanged;
			SizeChanged += CorpusManipulatorControl_SizeChanged;
			doLayout();
		}

		private void CorpusManipulatorControl_SizeChanged(object sender, EventArgs e)
		{
			doLayout();
		}

		private void linkCommandControl_SizeChanged(object sender, EventArgs e)
		{
			doLayout();
		}

		/// <summary>
		/// Example: rows 2 and 3 are selected and the user clicks row 5; afterwards the previous
		/// set holds rows 2 and 3 and the current set holds row 5. Rows with no bound item are left
		/// out of the current set.
		/// </summary>
		private void DataGridView_SelectionChanged(object sender, EventArgs e)
		{
			prevSelectedRowsIndexes = new Dictionary<int, CorpusDisplayedRecord>(selectedRowsIndexes);
			selectedRowsIndexes.Clear();
			foreach (DataGridViewRow row in dataGridView.SelectedRows)
			{
				if (row.DataBoundItem != null)
				{
					selectedRowsIndexes.Add(row.Index, row.DataBoundItem as CorpusDisplayedRecord);
				}
			}
		}

		/// <summary>
		/// Scales the four icon columns and raises row heights only when the screen DPI is above
		/// 96, and only when at least one record is shown, because the first record's images are
		/// the size reference.
		/// </summary>
		private void doLayout()
		{
			if (doingLayout)
			{
				return;
			}
			doingLayout = true;

			// Changing this width raises linkCommandControl.SizeChanged, which calls doLayout
			// again; doingLayout turns that nested call into a no-op.
			linkCommandControl.Width = Width;

			if (dataGridView.DataSource != null && filteredSortedDataList.Count > 0)
			{
				float dpiX;
				using (Graphics graphics = CreateGraphics())
				{
					dpiX = graphics.DpiX;
				}

				if (dpiX > 96f)
				{
					int pinnedWidth = setNewWidth(filteredSortedDataList[0].PinStateImage.Width, DisplayedRecordBase.PinnedColumnIdx, dpiX);
					int statusWidth = setNewWidth(filteredSortedDataList[0].OpStateImage.Width, DisplayedRecordBase.StatusColumnIdx, dpiX);
					int locationWidth = setNewWidth(filteredSortedDataList[0].LocationImage.Width, DisplayedRecordBase.LocationColumnIdx, dpiX);
					int publishedWidth = setNewWidth(filteredSortedDataList[0].PubStateImage.Width, DisplayedRecordBase.PublishedColumnIdx, dpiX);
					// Rows are raised, never lowered, to the largest scaled icon width, so a
					// zoomed icon fits the row. Rows already taller keep their height.
					int minRowHeight = Math.Max(Math.Max(locationWidth, pinnedWidth), Math.Max(publishedWidth, statusWidth));

					for (int i = 0; i < dataGridView.RowCount; i++)
					{
						if (dataGridView.Rows[i].Height < minRowHeight)
						{
							dataGridView.Rows[i].Height = minRowHeight;
						}
					}
				}
			}

			doingLayout = false;
		}

		/// <summary>
		/// Scales the width to the DPI, rounding half up, and sets a 3-pixel padding with Zoom
		/// layout on the column. Example: dpiX 144 and oldWidth 15 give 144/96*15 = 22.5, plus 0.5
		/// floored = 23; dpiX 120 and oldWidth 16 give exactly 20. The column at colIdx must be an
		/// image column, or the cast throws.
		/// </summary>
		private int setNewWidth(int oldWidth, int colIdx, float dpiX)
		{
			int newWidth = (int)Math.Floor(dpiX / 96d * oldWidth + 0.5);
			dataGridView.Columns[colIdx].Width = newWidth;
			dataGridView.Columns[colIdx].DefaultCellStyle.Padding = new Padding(3, 3, 3, 3);
			((DataGridViewImageColumn)dataGridView.Columns[colIdx]).ImageLayout = DataGridViewImageCellLayout.Zoom;
			return newWidth;
		}

		/// <summary>
		/// Hides the base method, so the flag is set only when called through a
		/// CorpusManipulatorControl reference, not through a Control reference.
		/// </summary>
		public new void SuspendLayout()
		{
			layoutSuspended = true;
			base.SuspendLayout();
		}

		/// <summary>
		/// After the base resume, doLayout re-applies DPI scaling to the columns and rows.
		/// </summary>
		public new void ResumeLayout()
		{
			layoutSuspended = false;
			base.ResumeLayout();
			doLayout();
		}

		public new void ResumeLayout(bool performLayout)
		{
			layoutSuspended = false;
			base.ResumeLayout(performLayout);
			doLayout();
		}

		/// <summary>
		/// Empties the grid's rows while the server address is changing; the list is rebuilt on
		/// OnServerUrlChanged.
		/// </summary>
		public void OnServerUrlChanging()
		{
			dataGridView.Rows.Clear();
		}

		/// <summary>
		/// updateNeeded records that a server reload is wanted, so a refresh deferred by suspension
		/// or invisibility still reloads server items later.
		/// </summary>
		public void OnServerUrlChanged()
		{
			if (!isInitialising)
			{
				updateNeeded = true;
				InitList(true);
			}
		}

		public void OnActivated()
		{
			UpdateCommandUI();
		}

		/// <summary>
		/// Only showing the control does anything: a pending or needed refresh runs with a full
		/// server reload, and updateNeeded is then cleared.
		/// </summary>
		private void OnVisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				if (anyPendingRefreshDuringInvisibility || updateNeeded)
				{
					InitList(true);
					updateNeeded = false;
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Null when bs has no current item. Command handlers that dereference it rely on
		/// handleUpdateCommandUI having disabled them when there is no current record.
		/// </summary>
		protected CorpusDisplayedRecord CurrentRecord => (CorpusDisplayedRecord)bs.Current;

		/// <summary>
		/// Builds a new list on every access, so callers that read it several times each walk the
		/// selected rows again. It is empty whenever bs has no current item, even if rows are
		/// selected, and a row whose bound item cannot be read is skipped.
		/// </summary>
		protected List<CorpusDisplayedRecord> SelectedRecords
		{
			get
			{
				var list = new List<CorpusDisplayedRecord>();
				if (bs.Current != null)
				{
					foreach (DataGridViewRow row in dataGridView.SelectedRows)
					{
						try
						{
							if (row.DataBoundItem != null)
							{
								list.Add(row.DataBoundItem as CorpusDisplayedRecord);
							}
						}
						catch (IndexOutOfRangeException)
						{
						}
					}
				}
				return list;
			}
		}

		/// <summary>
		/// Switching the project re-targets the whole control: it sets the server address and
		/// target language, chooses the server-project resource collection, adapts the columns and
		/// commands, then reloads. Setting the server address can already start a refresh before
		/// the final InitList.
		/// </summary>
		public ProjectSettingInfos ActiveProjectInfos
		{
			set
			{
				activeProjectInfos = value;
				ServerURL = value?.ServerURL;
				currentTargetLanguageCode = activeProjectInfos?.CurrentTargetLangCode;

				// For no project or a local project there is no server collection, so
				// isPartOfCurrentProject falls back to projectItems or returns false.
				if (activeProjectInfos == null || activeProjectInfos.IsLocal)
				{
					serverProjectResourceCollection = null;
				}
				else
				{
					serverProjectResourceCollection = activeProjectInfos.ProjectRDList;
					ServerURL = activeProjectInfos.ServerURL;
				}

				bool activeProjectIsOpen = value != null;

				// With a project open the source combo only offers the project-languages entry
				// (see InitFilterBoxes), so it is disabled.
				cbFilterSource.Enabled = !activeProjectIsOpen;

				DisplayedRecordBase.AdaptGridViewColumns(dataGridView, activeProjectIsOpen, activeProjectIsOpen && activeProjectInfos.IsSubvendorMode, "RD", false, false);
				SetCommandVisibility(activeProjectIsOpen ? CommandVisibility.ProjectReferenceDocuments : CommandVisibility.StandAlone);

				// In subvendor mode the command links are disabled, and dataGridView1_CellClick
				// also ignores project-column clicks then.
				linkCommandControl.Enabled = !activeProjectIsOpen || !activeProjectInfos.IsSubvendorMode;

				InitList(true);
			}
		}

		public ProjectResourceRegistry ProjectsCorpusSettingsResourceReg
		{
			set { projectsCorpusSettingsResourceReg = value; }
		}

		/// <summary>
		/// A null value is ignored and keeps the previous address. Any non-null value, even an
		/// unchanged one, triggers OnServerUrlChanged and a reload.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ServerURL
		{
			get => serverURL;
			set
			{
				if (value == null)
				{
					return;
				}
				serverURL = value;
				OnServerUrlChanged();
			}
		}

		public bool FilterVisible
		{
			get { return filterVisible; }
			set
			{
				if (filterVisible == value)
				{
					return;
				}
				filterVisible = value;
				pnlFilter.Visible = value;
			}
		}

		/// <summary>
		/// The links are shown only while commands are visible, and then when there is no project,
		/// the project is on a server, or the user setting RibbonShowLinks is on.
		/// </summary>
		public bool CommandsVisible
		{
			get { return commandsVisible; }
			set
			{
				if (commandsVisible == value)
				{
					return;
				}
				commandsVisible = value;
				var isProject = activeProjectInfos != null;
				linkCommandControl.Visible = commandsVisible && (!isProject || !activeProjectInfos.IsLocal || RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.RibbonShowLinks);
			}
		}

		/// <summary>
		/// Walks every grid row, not just the highlighted ones, and collects those whose record has
		/// its Selected flag set. RemoteInfo uses the control's ServerURL, so every returned ref
		/// points at the server being browsed unless it is the local computer.
		/// </summary>
		public List<ResourceRef> SelectedCorpora
		{
			get
			{
				List<ResourceRef> resList = new List<ResourceRef>();
				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					var corpusRec = row.DataBoundItem as CorpusDisplayedRecord;
					if (corpusRec.Selected)
					{
						var resInfo = new ResourceInfo(corpusRec.GetInfo().Guid, corpusRec.Name, corpusRec.GetInfo().Description, corpusRec.GetInfo().ReadOnly, corpusRec.IsPrimary);
						if (!Defines.IsMyComputerUrl(ServerURL))
							resInfo.RemoteInfo = new RemoteResourceInfo(ServerURL);
						resList.Add(new ResourceRef(resInfo));
					}
				}
				return resList;
			}
		}

		/// <summary>
		/// Sets the Selected flag on rows whose Guid and server URL both match a given ref, and
		/// returns the given refs that are not equal to any ref built from the displayed rows,
		/// under ResourceRef's own equality. Example: refs A and B are given and only A is listed,
		/// so A is flagged and [B] comes back.
		/// </summary>
		public List<ResourceRef> SetSelectedCorpora(List<ResourceRef> resList)
		{
			List<ResourceRef> missingRes = new List<ResourceRef>();
			List<ResourceRef> currentlySelectedInProj = new List<ResourceRef>();
			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				var corpusRec = row.DataBoundItem as CorpusDisplayedRecord;
				currentlySelectedInProj.Add(new ResourceRef(corpusRec.GetInfo().ServerURL, corpusRec.GetInfo().Guid, corpusRec.IsPrimary, corpusRec.Name, false, false, null));
			}

			foreach (ResourceRef resRef in resList)
			{
				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					var corpusRec = row.DataBoundItem as CorpusDisplayedRecord;
					if (corpusRec.GetInfo().Guid == resRef.Guid && corpusRec.GetInfo().ServerURL == resRef.Url)
					{
						corpusRec.Selected = true;
					}
				}

				if (!currentlySelectedInProj.Contains(resRef))
				{
					missingRes.Add(resRef);
				}
			}
			return missingRes;
		}

		/// <summary>
		/// Re-adapts the columns and removes the context menu while retraining, but does not
		/// reload. The next InitList picks up the mode: local and pinned items are left out and the
		/// server is asked only for published corpora.
		/// </summary>
		public bool RetrainMuseMode
		{
			get { return retrainMuseMode; }
			set
			{
				retrainMuseMode = value;
				DisplayedRecordBase.AdaptGridViewColumns(dataGridView, false, false, "RD", retrainMuseMode, false);
				dataGridView.ContextMenuStrip = retrainMuseMode ? null : commandBindingHelper?.ContextMenu;
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// The resource key is "HeavyResourceControl.Link." plus the command name plus ".RD",
		/// looked up with a null culture.
		/// </summary>
		protected override string getLinkString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetResFxString("HeavyResourceControl.Link." + commandName + ".RD", (CultureInfo)null);
		}

		/// <summary>
		/// Menu captions may hold line breaks, which are replaced by spaces so each entry stays on
		/// a single line.
		/// </summary>
		protected override string getMenuString(string commandName)
		{
			string menuString = RentaZoResourceManager.Instance.GetTrickyString("Commands." + commandName + ".RD", (CultureInfo)null);
			return menuString.Replace(Environment.NewLine, " ");
		}

		/// <summary>
		/// showLinks decides whether the commands bind to the command table or to
		/// linkCommandControl. The order of the addCommand calls and separators sets the order and
		/// grouping in the context menu; Settings gets no context-menu entry.
		/// </summary>
		protected override void InitCommandTable()
		{
			if (!showLinks)
			{
				commandBindingHelper = new CommandBindingHelper(commandBindingTable, HeavyResourceTypes.Corpus);
			}
			else
			{
				commandBindingHelper = new CommandBindingHelper(linkCommandControl, HeavyResourceTypes.Corpus);
			}

			addCommand(HeavyResourceCommands.SelectAll, LinkCommandControl.CommandColumn.First, () => executeCommand(selectAll), true);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(ResourceCommands.New, LinkCommandControl.CommandColumn.First, () => executeCommand(handleNew), false);
			addCommand(HeavyResourceCommands.UseNew, LinkCommandControl.CommandColumn.First, () => executeCommand(handleUseNew), false);
			addCommand(ResourceCommands.Delete, LinkCommandControl.CommandColumn.First, () => executeCommand(handleDelete), false);
			addCommand(ResourceCommands.Properties, LinkCommandControl.CommandColumn.First, () => executeCommand(handleProperties), false);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(ResourceCommands.ProjectUse, LinkCommandControl.CommandColumn.Second, () => executeCommand(handleProjectUse), false);
			addCommand(ResourceCommands.ProjectRemove, LinkCommandControl.CommandColumn.Second, () => executeCommand(handleProjectRemove), false);
			addCommand(ResourceCommands.Export, LinkCommandControl.CommandColumn.Second, () => executeCommand(handleExport), false);
			addCommand(ResourceCommands.Permissions, LinkCommandControl.CommandColumn.Second, () => executeCommand(handlePermissions), false);
			addCommand(ResourceCommands.RemoveFromServer, LinkCommandControl.CommandColumn.Second, () => executeCommand(handleRemoveFromServer), false);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(HeavyResourceCommands.RegisterLocal, LinkCommandControl.CommandColumn.Third, () => executeCommand(handleRegisterLocal), false);
			addCommand(ResourceCommands.ShareOnServer, LinkCommandControl.CommandColumn.Third, () => executeCommand(handleShareOnServer), false);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(ResourceCommands.Publish, LinkCommandControl.CommandColumn.Third, () => executeCommand(handlePublish), true);
			addCommand(ResourceCommands.Unpublish, LinkCommandControl.CommandColumn.Third, () => executeCommand(handleUnpublish), true);
			addCommandWithoutContextMenu(HeavyResourceCommands.Settings, LinkCommandControl.CommandColumn.Third, () => executeCommand(handleSettings));
		}

		/// <summary>
		/// Stand-alone mode shows New, RemoveFromServer, ShareOnServer, Permissions, Publish and
		/// Unpublish; project modes show UseNew, ProjectUse and ProjectRemove instead. Settings
		/// shows only in the project reference-documents mode, and RegisterLocal is hidden for a
		/// server project. Delete is visible but starts disabled until handleUpdateCommandUI
		/// enables it.
		/// </summary>
		protected void SetCommandVisibility(CommandVisibility viz)
		{
			bool serverProject = false;
			if (activeProjectInfos != null && !activeProjectInfos.IsLocal)
			{
				serverProject = true;
			}

			commandBindingHelper.SetVisible(ResourceCommands.New, viz == CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(ResourceCommands.RemoveFromServer, viz == CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(ResourceCommands.ShareOnServer, viz == CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(ResourceCommands.Permissions, viz == CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(HeavyResourceCommands.UseNew, viz != CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(ResourceCommands.ProjectUse, viz != CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(ResourceCommands.ProjectRemove, viz != CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(ResourceCommands.Delete, true);
			commandBindingHelper.SetVisible(ResourceCommands.Properties, true);
			commandBindingHelper.SetVisible(ResourceCommands.Export, true);
			commandBindingHelper.SetVisible(HeavyResourceCommands.RegisterLocal, !serverProject);
			commandBindingHelper.SetVisible(ResourceCommands.Publish, viz == CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(ResourceCommands.Unpublish, viz == CommandVisibility.StandAlone);
			commandBindingHelper.SetVisible(HeavyResourceCommands.Settings, viz == CommandVisibility.ProjectReferenceDocuments);
			commandBindingHelper.SetEnabled(ResourceCommands.Delete, false);

			// The link layout is rebuilt after the visibility changes, and the handler is set
			// again so the rebuilt links call back into this control.
			linkCommandControl.UpdateLayout();
			linkCommandControl.CommandHandler = this;
		}

		/// <summary>
		/// First refreshes captions and tooltips of the shared commands with the RD text variants,
		/// then sets the enabled states from the current record. With no current record every
		/// record-dependent command is disabled and the method returns early.
		/// </summary>
		protected override void handleUpdateCommandUI()
		{
			foreach (string command in HeavyResourceCommands.CommonResourceCommands)
			{
				commandBindingHelper.SetCaption(command, RentaZoResourceManager.Instance.GetTrickyString(string.Format("Commands.{0}.{1}", command, "RD"), (CultureInfo)null), "");
				commandBindingHelper.SetRibbonTooltip(command, RentaZoResourceManager.Instance.GetTrickyString(string.Format("Commands.{0}.{1}.Tooltip", command, "RD"), (CultureInfo)null), "");
			}

			CorpusDisplayedRecord current = CurrentRecord;
			bool hasCurrent = current != null;

			commandBindingHelper.SetEnabled(HeavyResourceCommands.UseNew, true);
			commandBindingHelper.SetEnabled(HeavyResourceCommands.RegisterLocal, Defines.IsMyComputerUrl(serverURL));
			commandBindingHelper.SetEnabled(ResourceCommands.New, true);
			commandBindingHelper.SetEnabled(ResourceCommands.ProjectUse, hasCurrent);
			// SelectAll stays enabled until every row is selected. Example: 5 rows with 5 selected
			// disable it; 5 rows with 3 selected leave it on.
			commandBindingHelper.SetEnabled(HeavyResourceCommands.SelectAll, dataGridView.RowCount != dataGridView.SelectedRows.Count);

			if (!hasCurrent)
			{
				commandBindingHelper.SetEnabled(ResourceCommands.ShareOnServer, false);
				commandBindingHelper.SetEnabled(ResourceCommands.Permissions, false);
				commandBindingHelper.SetEnabled(ResourceCommands.Export, false);
				commandBindingHelper.SetEnabled(ResourceCommands.ProjectUse, false);
				commandBindingHelper.SetEnabled(ResourceCommands.ProjectRemove, false);
				commandBindingHelper.SetEnabled(ResourceCommands.Publish, false);
				commandBindingHelper.SetEnabled(ResourceCommands.Unpublish, false);
				commandBindingHelper.SetEnabled(HeavyResourceCommands.Settings, false);
				commandBindingHelper.SetEnabled(ResourceCommands.Properties, false);
				commandBindingHelper.SetEnabled(ResourceCommands.Delete, false);
				commandBindingHelper.SetEnabled(ResourceCommands.RemoveFromServer, false);
				return;
			}

			LocationState location = current.Location;
			bool multipleSelected = dataGridView.SelectedRows.Count > 1;
			bool notBusy = current.OpState != OperationState.Processing;
			bool notInProject = current.PartOfProject == ProjectState.NotMember;
			bool projectOpen = activeProjectInfos != null;
			bool restrictedToProject = current.GetInfo().IsRestrictedToProject();
			bool remoteServer = !Defines.IsMyComputerUrl(ServerURL);
			bool inProject = current.PartOfProject != ProjectState.NotMember;

			// For a multi-selection, Delete requires that no selected record is a project member,
			// Properties and RemoveFromServer are off, and ProjectUse or ProjectRemove need at
			// least one selected record that is not busy and can be added or removed.
			if (multipleSelected)
			{
				// Compares each selected record with the current one by PathURL. Permissions for
				// several corpora are only offered when all of them live at the same place.
				bool sameLocation = !SelectedRecords.Any(x => x != null && !x.PathURL.Equals(CurrentRecord.PathURL));
				bool noneInProject = !SelectedRecords.Any(x => x != null && x.PartOfProject == ProjectState.Member);
				bool anyToAdd = SelectedRecords.Any(r => r != null && r.OpState != OperationState.Processing && r.PartOfProject == ProjectState.NotMember);
				bool anyToRemove = SelectedRecords.Any(r => r != null && r.OpState != OperationState.Processing && r.PartOfProject != ProjectState.NotMember);

				commandBindingHelper.SetEnabled(ResourceCommands.Delete, noneInProject);
				commandBindingHelper.SetRibbonTooltip(ResourceCommands.Delete, ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteButtonTooltip, HeavyResourceTypeHelper.GetResourceTypeName(HeavyResourceTypes.Corpus)), "");
				commandBindingHelper.SetEnabled(ResourceCommands.Export, true);
				commandBindingHelper.SetRibbonTooltip(ResourceCommands.Export, ResourceUI.GetMessageRT(ResourceUI.Msgs.MultiExportButtonTooltip, HeavyResourceTypeHelper.GetResourceTypeName(HeavyResourceTypes.Corpus)), "");
				commandBindingHelper.SetEnabled(ResourceCommands.Properties, false);
				commandBindingHelper.SetEnabled(ResourceCommands.RemoveFromServer, false);
				commandBindingHelper.SetEnabled(ResourceCommands.ProjectUse, anyToAdd);
				commandBindingHelper.SetEnabled(ResourceCommands.ProjectRemove, anyToRemove);

				if (location == LocationState.Local)
				{
					commandBindingHelper.SetEnabled(ResourceCommands.Permissions, sameLocation);
				}
				else if (location == LocationState.Server)
				{
					// Server corpora also need every selected record published before permissions
					// can be set.
					bool allPublished = SelectedRecords.All(r => r.PubState == PublishState.Published);
					commandBindingHelper.SetEnabled(ResourceCommands.Permissions, allPublished & sameLocation);
				}
			}
			else
			{
				// A single local or project-located corpus can be deleted only outside the
				// project, exported or edited only when not busy, and exported only when not
				// restricted to a project. Permissions, RemoveFromServer and Unpublish do not
				// apply to it.
				if (location == LocationState.Local || location == LocationState.Project)
				{
					commandBindingHelper.SetEnabled(ResourceCommands.Delete, notInProject);
					commandBindingHelper.SetEnabled(ResourceCommands.Export, notBusy && !restrictedToProject);
					commandBindingHelper.SetEnabled(ResourceCommands.Permissions, false);
					commandBindingHelper.SetEnabled(ResourceCommands.ProjectUse, notBusy && !inProject);
					commandBindingHelper.SetEnabled(ResourceCommands.ProjectRemove, notBusy & inProject);
					commandBindingHelper.SetEnabled(ResourceCommands.Properties, notBusy);
					if (projectOpen)
					{
						commandBindingHelper.SetEnabled(ResourceCommands.Publish, false);
					}
					commandBindingHelper.SetEnabled(ResourceCommands.RemoveFromServer, false);
					// Sharing needs a local corpus that is not busy and not project-restricted,
					// while a real server (not the local computer) is being browsed.
					commandBindingHelper.SetEnabled(ResourceCommands.ShareOnServer, location == LocationState.Local & notBusy & remoteServer && !restrictedToProject);
					commandBindingHelper.SetEnabled(ResourceCommands.Unpublish, false);
				}
				else if (location == LocationState.Server)
				{
					// A single server corpus can be deleted only from the server currently browsed
					// and only outside the project. Publish and Unpublish follow its publish
					// state, and Export, RemoveFromServer and Permissions require it to be
					// published.
					bool onCurrentServer = current.PathURL == ServerURL;
					commandBindingHelper.SetEnabled(ResourceCommands.Delete, onCurrentServer & notInProject);
					bool published = current.PubState == PublishState.Published;
					commandBindingHelper.SetEnabled(ResourceCommands.ShareOnServer, false);
					commandBindingHelper.SetEnabled(ResourceCommands.Publish, !published);
					commandBindingHelper.SetEnabled(ResourceCommands.Unpublish, published);
					commandBindingHelper.SetEnabled(ResourceCommands.Permissions, published);
					if (notBusy)
					{
						commandBindingHelper.SetEnabled(ResourceCommands.Export, published);
						commandBindingHelper.SetEnabled(ResourceCommands.RemoveFromServer, published);
						if (projectOpen)
						{
							commandBindingHelper.SetEnabled(ResourceCommands.ProjectUse, !inProject);
							commandBindingHelper.SetEnabled(ResourceCommands.ProjectRemove, inProject);
						}
					}
					else
					{
						commandBindingHelper.SetEnabled(ResourceCommands.Export, false);
						commandBindingHelper.SetEnabled(ResourceCommands.RemoveFromServer, false);
						if (projectOpen)
						{
							commandBindingHelper.SetEnabled(ResourceCommands.ProjectUse, false);
							commandBindingHelper.SetEnabled(ResourceCommands.ProjectRemove, false);
						}
					}
					commandBindingHelper.SetEnabled(ResourceCommands.ShareOnServer, false);
					commandBindingHelper.SetEnabled(ResourceCommands.Properties, true);
				}
				// Settings is enabled for any single selected record, whatever its location.
				commandBindingHelper.SetEnabled(HeavyResourceCommands.Settings, true);
			}
		}

		private void selectAll()
		{
			dataGridView.SelectAll();
		}

		protected void handleNew()
		{
			createCorpus(false);
		}

		protected void handleUseNew()
		{
			createCorpus(true);
		}

		/// <summary>
		/// Configures the create dialog for the browsed server or the local client and, with a
		/// project open, prefills the project defaults. The dialog calls handleCommit to create the
		/// corpus; on OK the new corpus becomes the forced selection, and server items are reloaded
		/// only when the corpus is not local.
		/// </summary>
		private void createCorpus(bool addToProject)
		{
			using (var form = new CreateNewCorpusForm())
			{
				form.LocalMode = Defines.IsMyComputerUrl(serverURL);
				if (form.LocalMode)
				{
					form.ServerUrl = "local client";
				}
				else
				{
					form.ServerUrl = serverURL;
				}

				if (activeProjectInfos != null)
				{
					// When both the dialog and the project are on a server, the user may not
					// change the server selection in the dialog.
					if (!form.LocalMode && !activeProjectInfos.IsLocal)
					{
						form.UserCanChangeSelection = false;
					}
					form.ProjectID = activeProjectInfos.DefProjectID;
					form.ClientID = activeProjectInfos.DefClientID;
					form.DefaultDomain = activeProjectInfos.DefDomain;
					form.DefaultSubject = activeProjectInfos.DefSubject;
				}

				form.AddToProject = addToProject;
				form.HandleCommit = handleCommit;

				if (form.ShowDialog() == DialogResult.OK)
				{
					CorpusInfo corpusInfo = form.CorpusInfo;
					forceLastselection = new CorpusDisplayedRecord(corpusInfo, PublishState.Local, PinState.Pinned, false, null);
					InitList(!form.CorpusInfo.IsLocal());
				}
			}
		}

		/// <summary>
		/// Creates and registers the corpus, then adds it to the project when asked, using the
		/// returned info rather than the form's. Any exception is reported and false is returned;
		/// AddToProject needs an open project.
		/// </summary>
		private bool handleCommit(CreateNewCorpusForm form)
		{
			try
			{
				CorpusInfo corpusInfo = form.CorpusInfo;
				corpusInfo = CorpusFunctions.CreateAndRegisterCorpus(corpusInfo.ServerURL, corpusInfo, null);
				if (form.AddToProject)
				{
					AddCorpusToProject(corpusInfo);
				}
				return true;
			}
			catch (Exception ex)
			{
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "", true);
			}
			return false;
		}

		/// <summary>
		/// A multi-selection goes to handleDeleteMultiple. A single corpus in the current project
		/// is refused with a message; otherwise the confirmation text depends on whether the corpus
		/// is remote, offline or local, and No is the default button.
		/// </summary>
		protected void handleDelete()
		{
			if (SelectedRecords.Count > 1)
			{
				handleDeleteMultiple();
				return;
			}

			CorpusInfo corpusInfo = CurrentRecord.GetInfo();
			string message = "";
			string format;

			if (ProjectCorpusManager.Instance.IsPartOfCurrentProject(corpusInfo))
			{
				format = string.Format(ResourceUI.GetMessageRT(ResourceUI.Msgs.CannotDeleteUsedHeavy, "RD"), corpusInfo.Name);
				MessageBox.Show(ParentForm, format, corpusInfo.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			if (corpusInfo.GetResourceType() == ResourceType.Remote)
			{
				if (CorpusFunctions.IsRemoteCorpusUsedInServerProject(corpusInfo))
				{
					format = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteRemoteUsedHeavy, "RD");
				}
				else
				{
					format = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteRemoteHeavy, "RD");
				}
				message = string.Format(format, corpusInfo.Name, corpusInfo.ServerURL);
			}
			if (corpusInfo.GetResourceType() == ResourceType.Offline)
			{
				format = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteOfflineHeavy, "RD");
				message = string.Format(format, corpusInfo.Name, corpusInfo.ServerURL);
			}
			if (corpusInfo.GetResourceType() == ResourceType.Local)
			{
				format = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteLocalHeavy, "RD");
				message = string.Format(format, corpusInfo.Name, corpusInfo.FullPath);
			}

			string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteCaption, "AllResources");
			DialogResult result = MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (result == DialogResult.Yes)
			{
				// The neighbour row is chosen before deleting, so the refresh selects it instead
				// of trying to find the deleted record.
				MakeNextItemActiveAfterOperation();
				CorpusFunctions.DeleteCorpus(corpusInfo);
				InitList(!corpusInfo.IsLocal());
			}
		}

		/// <summary>
		/// Splits the selection into local and remote records, lets the batch helper confirm and
		/// possibly shrink the remote set, then either exports and deletes in one batch or deletes
		/// remote and local corpora directly. Records that could not be deleted are shown in one
		/// dialog before the list refresh and change notification.
		/// </summary>
		protected void handleDeleteMultiple()
		{
			getSelectedRecords(out Dictionary<Guid, HeavyResourceRecordInfo> localRecords, out Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords);
			// Deferred LINQ: the local infos are only built when the export union or the local
			// delete enumerates them.
			IEnumerable<CorpusInfo> localInfos = localRecords.Select(r => getResourceInfo(r.Value));

			var batchHelper = new HeavyResourceBatchOperationsHelper(HeavyResourceTypes.Corpus, ServerURL, remoteRecords, localRecords.Values.ToList());
			if (!batchHelper.PrepareToDeleteMultipleRemoteResources(ParentForm))
			{
				return;
			}

			Dictionary<Guid, HeavyResourceRecordInfo> remoteForDeletion = batchHelper.GetRemoteRecordsForDeletion();
			// Nothing left to delete: the user declined every remote record and no local ones were
			// selected.
			if (remoteForDeletion.Count == 0 && localRecords.Count == 0)
			{
				return;
			}

			var notDeletedRecords = new List<HeavyResourceRecordInfo>();
			if (batchHelper.NeedExport)
			{
				IEnumerable<CorpusInfo> toExport = remoteForDeletion.Select(r => getResourceInfo(r.Value)).Union(localInfos);
				// Returning false means the batch was cancelled or failed before it ran, so no
				// error dialog or refresh follows.
				if (!CorpusFunctions.ExportCorporaInBatch(ParentForm, toExport, out BatchExportJobBaseResult exportResult, true))
				{
					return;
				}

				if (exportResult?.FailedToDeleteResources != null)
				{
					// Resources that failed to delete and resources that were not exported both
					// count as not deleted; the union lists each Guid once, looked up first among
					// remote and then among local records.
					foreach (Guid guid in exportResult.FailedToDeleteResources.Union(exportResult.NotExportedResources))
					{
						HeavyResourceRecordInfo record;
						if (remoteRecords.TryGetValue(guid, out record) || localRecords.TryGetValue(guid, out record))
						{
							notDeletedRecords.Add(record);
						}
					}
				}
			}
			else
			{
				if (remoteForDeletion.Count > 0)
				{
					// Failures come back keyed by Guid and are mapped back to their display
					// records for the error dialog.
					Dictionary<Guid, string> failedRemote = CorpusFunctions.DeleteMulipleRemoteCorpora(ServerURL, remoteForDeletion).ResourceList;
					if (failedRemote != null && failedRemote.Count > 0)
					{
						foreach (KeyValuePair<Guid, string> item in failedRemote)
						{
							notDeletedRecords.Add(remoteRecords[item.Key]);
						}
					}
				}

				if (localRecords.Any())
				{
					Dictionary<Guid, string> failedLocal = CorpusFunctions.DeleteMultipleLocalCorpus(localInfos.ToList()).ResourceList;
					if (failedLocal != null && failedLocal.Count > 0)
					{
						foreach (KeyValuePair<Guid, string> item in failedLocal)
						{
							notDeletedRecords.Add(localRecords[item.Key]);
						}
					}
				}
			}

			if (notDeletedRecords.Count > 0)
			{
				var errorViewModel = new CoudNotBeDeletedErrorViewModel(notDeletedRecords);
				var errorView = new CoudNotBeDeletedErrorView(errorViewModel);
				errorView.ShowDialog();
			}

			// Server items are reloaded only when remote records were part of the selection.
			InitList(remoteRecords.Any());
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.CorpusDocument, myPreferredGuid, ServerURL);
		}

		/// <summary>
		/// Local and project-located records go into the local dictionary and all others into the
		/// remote one. fromOtherServer marks server records whose server differs from the one
		/// browsed. Each Guid may appear only once, because Dictionary.Add throws on a repeat.
		/// </summary>
		protected void getSelectedRecords(out Dictionary<Guid, HeavyResourceRecordInfo> localRecords, out Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords)
		{
			remoteRecords = new Dictionary<Guid, HeavyResourceRecordInfo>();
			localRecords = new Dictionary<Guid, HeavyResourceRecordInfo>();
			foreach (CorpusDisplayedRecord record in SelectedRecords)
			{
				CorpusInfo info = record.GetInfo();
				bool fromOtherServer = record.Location == LocationState.Server && info.ServerURL != ServerURL;
				var recordInfo = new HeavyResourceRecordInfo(record, fromOtherServer, false, false);
				if (record.Location == LocationState.Local || record.Location == LocationState.Project)
				{
					localRecords.Add(info.Guid, recordInfo);
				}
				else
				{
					remoteRecords.Add(info.Guid, recordInfo);
				}
			}
		}

		/// <summary>
		/// The batch record's Info must be a CorpusDisplayedRecord; otherwise the cast gives null
		/// and GetInfo throws.
		/// </summary>
		protected CorpusInfo getResourceInfo(HeavyResourceRecordInfo record)
		{
			return (record.Info as CorpusDisplayedRecord).GetInfo();
		}

		/// <summary>
		/// Single export asks for a zip file named after the corpus in the user's document folder
		/// and then starts the export job; several selected records go to handleExportMultiple.
		/// </summary>
		protected void handleExport()
		{
			if (SelectedRecords.Count > 1)
			{
				handleExportMultiple();
				return;
			}

			using (var dialog = new SaveFileDialog())
			{
				dialog.FileName = CurrentRecord.Name + ".zip";
				dialog.Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.Corpora") + " (*.zip)|*.zip|" + RentaZoResourceManager.Instance.GetString("FileNameFilters.All") + " (*.*)|*.*";
				dialog.DefaultExt = ".zip";
				dialog.InitialDirectory = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.DocumentPath;
				dialog.OverwritePrompt = true;
				if (dialog.ShowDialog(ParentForm) == DialogResult.OK)
				{
					ExportReferenceDocsJob.CreateAndExecuteExporter(ParentForm, CurrentRecord.GetInfo(), dialog.FileName);
				}
			}
		}

		/// <summary>
		/// The batch helper decides which remote records may be exported; those are merged with all
		/// local records into one batch export, whose result is not used here.
		/// </summary>
		protected void handleExportMultiple()
		{
			getSelectedRecords(out Dictionary<Guid, HeavyResourceRecordInfo> localRecords, out Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords);
			var batchHelper = new HeavyResourceBatchOperationsHelper(HeavyResourceTypes.Corpus, ServerURL, remoteRecords, localRecords.Values.ToList());
			if (!batchHelper.PrepareToExportMultipleRemoteResources(ParentForm))
			{
				return;
			}

			Dictionary<Guid, HeavyResourceRecordInfo> exportableRemote = batchHelper.GetExportableRemoteRecords();
			IEnumerable<CorpusInfo> toExport = exportableRemote.Union(localRecords).Select(r => getResourceInfo(r.Value));
			CorpusFunctions.ExportCorporaInBatch(ParentForm, toExport, out BatchExportJobBaseResult exportResult, false);
		}

		/// <summary>
		/// Registers a corpus chosen by its Corpus.xml file. A corpus already registered is skipped
		/// silently. Otherwise the code reads its properties by opening it or, for a legacy
		/// version, from the XML file, then registers it, makes it the forced selection and
		/// refreshes without reloading server items.
		/// </summary>
		protected void handleRegisterLocal()
		{
			using (var dialog = new OpenFileDialog())
			{
				dialog.InitialDirectory = RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.CorpusPath;
				dialog.Multiselect = false;
				dialog.CheckFileExists = true;
				dialog.CheckPathExists = true;
				dialog.RestoreDirectory = true;
				dialog.ShowHelp = false;
				dialog.DereferenceLinks = true;
				dialog.Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.Corpora") + " (Corpus.xml)|Corpus.xml|" + RentaZoResourceManager.Instance.GetString("FileNameFilters.All") + " (*.*)|*.*";

				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				if (CorpusFunctions.IsCorpusRegistered(dialog.FileName))
				{
					return;
				}

				Corpus corpus = null;
				var corpusInfo = new CorpusInfo();
				// The corpus path is the folder holding the chosen file, not the file itself.
				corpusInfo.FullPath = Path.GetDirectoryName(dialog.FileName);
				try
				{
					CorpusProperties existingProperties = Corpus.GetCorpusProperties(corpusInfo.FullPath, false);
					if (existingProperties != null)
					{
						// A registration left in deleted state for the same Guid is cleared first,
						// so registering the same corpus again can succeed.
						HrLifecycleManager.Instance.UnregisterResourceIfInDeletedState(existingProperties.Guid);
					}
					corpus = Corpus.Open(Path.GetDirectoryName(dialog.FileName));
					CorpusProperties properties = corpus.Properties;
					corpusInfo.Guid = properties.Guid;
					corpusInfo.UpdateMutableProperties(properties);
				}
				catch (Corpus.CorpusVersionException ex)
				{
					// A version exception that is not legacy means a corpus from a newer format;
					// the user is told and nothing is registered.
					if (!ex.Legacy)
					{
						string caption = RentaZoResourceManager.Instance.GetString("Corpus.ResourceFromFuture.Caption");
						string text = RentaZoResourceManager.Instance.GetString("Corpus.ResourceFromFuture.Text");
						MessageBoxEx.ShowFromUIThread(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

					string corpusDirectory = Path.GetDirectoryName(dialog.FileName);
					var legacyProperties = (CorpusProperties)SerializationHelper.DeserializeXML(typeof(CorpusProperties), Corpus.GetFullXMLFileName(corpusDirectory));
					corpusInfo.DataVersion = legacyProperties.DataVersion;
					corpusInfo.Guid = legacyProperties.Guid;
					corpusInfo.UpdateMutableProperties(legacyProperties);
					Log.WriteWarning("This corpus was created in an older version of rentaZo, and cannot be migrated to the current version.", ex);
				}
				finally
				{
					if (corpus != null)
					{
						corpus.TryDisposeDirect();
						corpus = null;
					}
				}

				// Set after both branches, so it also overwrites the DataVersion read from a
				// legacy file.
				corpusInfo.DataVersion = 3;
				CorpusFunctions.RegisterCorpus(corpusInfo);
				// Null when the used-in-projects list is unavailable; a record with a null value
				// passes every used-in-projects filter.
				bool? usedInAnyProject = CorpusFunctions.GetCorporaUsedInProjects()?.Contains(corpusInfo.Guid);
				forceLastselection = new CorpusDisplayedRecord(corpusInfo, PublishState.Local, PinState.Pinned, false, usedInAnyProject);
				InitList(false);
			}
		}

		protected void handlePublish()
		{
			handlePublishUnpublish();
		}

		protected void handleUnpublish()
		{
			handlePublishUnpublish();
		}

		/// <summary>
		/// Publish, Unpublish and a click in the published column all land here and toggle the
		/// current corpus. A local corpus is left alone; a published one is unpublished after
		/// confirmation, using a warning text when a server project uses it; any other state is
		/// published without asking.
		/// </summary>
		protected void handlePublishUnpublish()
		{
			CorpusInfo corpusInfo = CurrentRecord.GetInfo();
			if (CurrentRecord.PubState == PublishState.Local)
			{
				return;
			}

			if (CurrentRecord.PubState == PublishState.Published)
			{
				string format;
				if (CorpusFunctions.IsRemoteCorpusUsedInServerProject(corpusInfo))
				{
					format = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpublishHeavyUsed, "AllResources");
				}
				else
				{
					format = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpublishHeavy, "AllResources");
				}
				string message = string.Format(format, corpusInfo.Name);
				string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpublishCaption, "AllResources");
				DialogResult result = MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if (result == DialogResult.Yes)
				{
					IServerCorpusManager corpusManager = CorpusRemotingObjectFactory.GetServerCorpusManager(ServerURL, RemotingGuiBehavior.Default);
					corpusManager.SetPublished(corpusInfo.Guid, false);
				}
			}
			else
			{
				IServerCorpusManager corpusManager = CorpusRemotingObjectFactory.GetServerCorpusManager(ServerURL, RemotingGuiBehavior.Default);
				corpusManager.SetPublished(corpusInfo.Guid, true);
			}
			InitList(true);
		}

		/// <summary>
		/// Only records that are not busy and are currently in the project are removed.
		/// </summary>
		protected void handleProjectRemove()
		{
			List<CorpusDisplayedRecord> records = SelectedRecords.Where(r => r != null && r.OpState != OperationState.Processing && r.PartOfProject != ProjectState.NotMember).ToList();
			removeFromProject(records);
		}

		/// <summary>
		/// A local project goes through the project corpus manager; a server project edits the
		/// resource collection and raises the project-settings-changed notification. An open
		/// project is required.
		/// </summary>
		private void removeFromProject(List<CorpusDisplayedRecord> recordsToRemove)
		{
			if (activeProjectInfos.IsLocal)
			{
				ProjectCorpusManager.Instance.RemoveCorpusesFromProject(activeProjectInfos.ProjectId, recordsToRemove.Select(r => r.GetInfo()).ToList());
			}
			else
			{
				serverProjectResourceCollection.Remove(recordsToRemove.Select(r => r.GetInfo().Guid).ToList(), null, null);
				activeProjectInfos.FireProjectSettingsChanged(this);
			}
			InitList(false);
		}

		/// <summary>
		/// Only records that are not busy and not yet in the project are added.
		/// </summary>
		protected void handleProjectUse()
		{
			List<CorpusDisplayedRecord> records = SelectedRecords.Where(r => r != null && r.OpState != OperationState.Processing && r.PartOfProject == ProjectState.NotMember).ToList();
			AddCorpusesToProject(records.Select(r => r.GetInfo()).ToList());
		}

		private void AddCorpusToProject(CorpusInfo ci)
		{
			AddCorpusesToProject(new List<CorpusInfo> { ci });
		}

		/// <summary>
		/// A local project receives the whole list through the project corpus manager; a server
		/// project gets one resource entry per Guid followed by a single settings-changed
		/// notification. Both paths refresh without reloading server items.
		/// </summary>
		private void AddCorpusesToProject(List<CorpusInfo> corpuses)
		{
			if (activeProjectInfos.IsLocal)
			{
				var corpusesToAdd = new List<CorpusInfo>();
				for (int i = 0; i < corpuses.Count; i++)
				{
					CorpusInfo corpus = corpuses[i];
					try
					{
						corpusesToAdd.Add(corpus);
					}
					catch (ExclusionException)
					{
						string message = RentaZoResourceManager.Instance.GetString("HeavyResource.AddToProject.AlreadyInUse");
						if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.TerminalServer)
						{
							message = RentaZoResourceManager.Instance.GetString("HeavyResource.AddToProject.AlreadyInUseTS");
						}
						MessageBox.Show(ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
				ProjectCorpusManager.Instance.AddCorpusesToProject(activeProjectInfos.ProjectId, corpusesToAdd);
			}
			else
			{
				foreach (CorpusInfo corpus in corpuses)
				{
					serverProjectResourceCollection.Add(new HeavyResourceInfo(corpus.Guid));
				}
				activeProjectInfos.FireProjectSettingsChanged(this);
			}
			InitList(false);
		}

		/// <summary>
		/// Opens the corpus form in read-only display mode and lets handlePropertyEditCommit save
		/// any edit. On OK the new info is pushed into the project list, the displayed record and
		/// the server cache, selection listeners are notified, and the list is reloaded.
		/// </summary>
		protected void handleProperties()
		{
			if (CurrentRecord == null)
			{
				return;
			}

			CorpusInfo corpusInfo = CurrentRecord.GetInfo();
			var form = new CreateNewCorpusForm(corpusInfo);
			form.HandleUpdate = handlePropertyEditCommit;
			if (form.ShowDialogReadonly() == DialogResult.OK)
			{
				if (ProjectCorpusManager.Instance.ProjectCorpusList[corpusInfo.Guid] != null)
				{
					ProjectCorpusManager.Instance.ProjectCorpusList.AddOrModifyCorpus(form.CorpusInfo);
				}
				CurrentRecord.SetInfo(form.CorpusInfo);

				// SingleOrDefault throws if the cache holds two entries with the same Guid.
				CorpusInfo remoteInfo = remoteList?.SingleOrDefault(c => c.Guid == form.CorpusInfo.Guid);
				if (remoteInfo != null)
				{
					remoteList[remoteList.IndexOf(remoteInfo)] = form.CorpusInfo;
				}

				// Calling the selection handlers directly lets listeners see the edited info at
				// once, before the refresh that follows replaces the records.
				CurrentItemChanged(this, null);
				dataGridView1_SelectionChanged(this, null);
				dataGridView.Invalidate();
				InitList(!corpusInfo.IsLocal());
			}
		}

		/// <summary>
		/// Saves the edited properties; any exception is reported and false tells the form the save
		/// failed.
		/// </summary>
		private bool handlePropertyEditCommit(CreateNewCorpusForm form)
		{
			try
			{
				CorpusFunctions.ModifyCorpus(form.CorpusInfo);
				return true;
			}
			catch (Exception ex)
			{
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "", true);
				return false;
			}
		}

		/// <summary>
		/// Without a current record a message asks the user to select an item first. The form needs
		/// an open project, because it is told whether the project is on a server; the command is
		/// only visible in the project reference-documents mode.
		/// </summary>
		protected void handleSettings()
		{
			CorpusDisplayedRecord current = CurrentRecord;
			if (current == null)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Text");
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Caption");
				MessageBox.Show(ParentForm, text, caption);
				return;
			}

			using (var form = new SelectCorpusSettingsForCorpusForm(projectsCorpusSettingsResourceReg, current.GetInfo().Guid, !activeProjectInfos.IsLocal, ServerURL))
			{
				form.ShowDialog();
			}
		}

		/// <summary>
		/// Shares a local corpus on the browsed server. Open documents of the corpus must be closed
		/// first, so the user confirms once for all of them; cancelling aborts before anything is
		/// shared. The transfer runs as a job, and the list refreshes when it finishes.
		/// </summary>
		private void handleShareOnServer()
		{
			CorpusDisplayedRecord current = CurrentRecord;
			CorpusInfo corpusInfo = current.GetInfo();
			if (!corpusInfo.IsLocal())
			{
				throw new InvalidOperationException("Only local corpus can be shared on server.");
			}
			if (Defines.IsMyComputerUrl(ServerURL))
			{
				throw new InvalidOperationException("Cannot share corpus on local machine.");
			}

			bool closeConfirmed = false;
			CorpusProxy corpus = CorpusFunctions.GetCorpus(corpusInfo);
			// Document IDs of the corpus, used to find its monolingual, bilingual and alignment
			// documents among the open ones.
			var documentIds = new HashSet<Guid>(corpus.ListDocuments().Select(d => d.ID));

			// Walks from the end, so if closing a document removes it from OpennedDocuments, the
			// entries still to visit keep their indices.
			for (int i = MainWindowManager.Instance.OpennedDocuments.Length - 1; i >= 0; i--)
			{
				Document openedDocument = MainWindowManager.Instance.OpennedDocuments[i];
				if (openedDocument is MonoLingDocument monoLingDocument && documentIds.Contains(monoLingDocument.DocInfo.ID)
					|| openedDocument is BiLingDocument biLingDocument && documentIds.Contains(biLingDocument.DocInfo.ID)
					|| openedDocument is AlignmentDocument alignmentDocument && documentIds.Contains(alignmentDocument.DocInfo.ID))
				{
					if (!closeConfirmed)
					{
						string caption = RentaZoResourceManager.Instance.GetString("CorpusManipulatorControl.CorpusCurrentlyInUser.Caption");
						string text = string.Format(RentaZoResourceManager.Instance.GetString("CorpusManipulatorControl.CorpusCurrentlyInUser.Text"), corpusInfo.Name);
						if (MessageBox.Show(this, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
						{
							closeConfirmed = true;
						}
						else
						{
							return;
						}
					}

					if (closeConfirmed)
					{
						// Each document is closed on its own control's thread through a
						// synchronous invoke.
						InvokeHelper.SyncInvoke((UserControl)openedDocument.DocumentControl, () => MainWindowManager.Instance.OnCloseDocument(openedDocument, false));
					}
				}
			}

			var controller = new RentaZo.ReferenceDocuments.Transport.ShareCorpusOnServerController(corpusInfo, ServerURL);
			if (controller.ExecuteShareOnServer())
			{
				ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, handlerForShareFinished);
			}
		}

		/// <summary>
		/// Unsubscribes first so the handler runs once per job. A disposed control is left alone,
		/// and the list reloads only when the job reports its execution finished.
		/// </summary>
		private void handlerForShareFinished(JobInfo jobInfo)
		{
			ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, handlerForShareFinished);
			if (IsDisposed)
			{
				return;
			}
			if (jobInfo.IsExecutionFinished)
			{
				InitList(true);
			}
		}

		/// <summary>
		/// A read-only corpus is refused with a message. Otherwise the record is marked Pending and
		/// the removal starts as a job; the refresh after the job rebuilds the records from the
		/// server.
		/// </summary>
		private void handleRemoveFromServer()
		{
			CorpusDisplayedRecord current = CurrentRecord;
			CorpusInfo corpusInfo = current.GetInfo();
			if (corpusInfo.IsLocal())
			{
				throw new InvalidOperationException("Only remote corpus can be removed from server.");
			}

			if (corpusInfo.ReadOnly)
			{
				string message = string.Format(RentaZoResourceManager.Instance.GetString("Corpus.RemoveFromServer.Readonly"), corpusInfo.Name);
				MessageBox.Show(ParentForm, message, AppDefines.AppName);
				return;
			}

			current.OpState = OperationState.Pending;
			var controller = new RentaZo.ReferenceDocuments.Transport.RemoveCorpusFromServerController(corpusInfo);
			if (controller.ExecuteRemoveResourceFromServer())
			{
				ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, handlerForRemoveFinished);
			}
		}

		private void handlerForRemoveFinished(JobInfo jobInfo)
		{
			ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, handlerForRemoveFinished);
			if (IsDisposed)
			{
				return;
			}
			if (jobInfo.IsExecutionFinished)
			{
				InitList(true);
			}
		}

		/// <summary>
		/// Every selected corpus must be remote, or an InvalidOperationException is thrown. The
		/// server URL of the first one is used for all, which matches the same-location rule
		/// handleUpdateCommandUI applies before enabling Permissions. Telemetry is sent only when
		/// the form closes with OK.
		/// </summary>
		private void handlePermissions()
		{
			var corpora = new Dictionary<Guid, string>(SelectedRecords.Count);
			string corporaServerUrl = null;
			foreach (CorpusDisplayedRecord record in SelectedRecords)
			{
				CorpusInfo corpusInfo = record.GetInfo();
				if (corpusInfo.IsLocal())
				{
					throw new InvalidOperationException("Permissions can only be set on remote corpora.");
				}
				corpora.Add(corpusInfo.Guid, corpusInfo.Name);
				if (corporaServerUrl == null)
				{
					corporaServerUrl = corpusInfo.ServerURL;
				}
			}

			if (corpora.Count > 0)
			{
				using (var form = new PermissionForm(corporaServerUrl, corpora, PCREnum.Corpus, false))
				{
					if (form.ShowDialog() == DialogResult.OK)
					{
						CollectSetPermissionTelemetryData();
					}
				}
			}
		}

		private void CollectSetPermissionTelemetryData()
		{
			telemetryLogger?.TrackEvent(new SetPermissionOnResourceEvent { ResourceTypeName = "Corpus" });
		}

		/// <summary>
		/// Unpins a corpus after the activation check and a confirmation whose text depends on
		/// remote or local type, with No as the default. With askForConfirmation false the box is
		/// still shown but the answer is ignored. Returns true only when unregistering succeeded;
		/// errors are reported and yield false.
		/// </summary>
		protected bool Unregister(CorpusInfo SelectedItem, bool askForConfirmation)
		{
			if (ActivationChecker.NeedsActivation(18, null))
			{
				return false;
			}

			if (SelectedItem != null)
			{
				MakeNextItemActiveAfterOperation();
				string message;
				if (SelectedItem.GetResourceType() == ResourceType.Remote)
				{
					string format = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpinRemote, "RD");
					message = string.Format(format, SelectedItem.Name, SelectedItem.ServerURL);
				}
				else
				{
					string format = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpinLocal, "RD");
					message = string.Format(format, SelectedItem.Name, SelectedItem.FullPath);
				}
				string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmUnpinCaption, "AllResources");
				DialogResult result = MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if (!askForConfirmation || result == DialogResult.Yes)
				{
					try
					{
						CorpusFunctions.UnregisterCorpus(SelectedItem);
						return true;
					}
					catch (Exception ex)
					{
						RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.OperationFailed", false);
					}
				}
			}
			return false;
		}

		#endregion

		#region Grid events

		private void dataGridView1_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			DisplayedRecordBase.dgv_ColorLines(sender as DataGridView, e, ServerURL);
			DisplayedRecordBase.dgv_SetResourceLocation(sender as DataGridView, e);
		}

		/// <summary>
		/// A right click moves the current cell to the clicked row, so the context menu acts on
		/// that row. Clicks on the header row (index -1) are ignored.
		/// </summary>
		private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && e.RowIndex != -1)
			{
				dataGridView.CurrentCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
			}
		}

		/// <summary>
		/// Handles clicks in the icon columns. Pinned column: a local corpus or one from another
		/// server is unregistered and the list reloaded; a pinned corpus on this server is unpinned
		/// in place; a published unpinned one is registered and pinned. The published column
		/// toggles publishing, and the project column, outside subvendor mode, adds or removes
		/// project membership.
		/// </summary>
		private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			CorpusDisplayedRecord current = CurrentRecord;
			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex == DisplayedRecordBase.PinnedColumnIdx)
			{
				if (current.PubState == PublishState.Local || current.PathURL != ServerURL)
				{
					if (Unregister(current.GetInfo(), true))
					{
						InitList(true);
					}
				}
				else if (current.Pinned == PinState.Pinned)
				{
					// For a corpus on the browsed server the record stays listed, so only its pin
					// state and the bindings are refreshed instead of a full reload.
					if (Unregister(current.GetInfo(), true))
					{
						current.Pinned = PinState.NotPinned;
						bs.ResetBindings(false);
					}
				}
				else if (current.PubState == PublishState.Published && CorpusFunctions.RegisterCorpus(current.GetInfo()))
				{
					current.Pinned = PinState.Pinned;
					bs.ResetBindings(false);
				}
			}
			else if (e.ColumnIndex == DisplayedRecordBase.PublishedColumnIdx)
			{
				handlePublishUnpublish();
			}
			else if (e.ColumnIndex == DisplayedRecordBase.ProjectColumnIdx && !activeProjectInfos.IsSubvendorMode)
			{
				CorpusDisplayedRecord clickedRecord = dataGridView.Rows[e.RowIndex].DataBoundItem as CorpusDisplayedRecord;
				// The clicked row decides the direction for the whole selection. Example: three
				// rows are selected and the clicked one is not a member, so the non-members among
				// the three are added.
				if (selectedRowsIndexes.Count > 1)
				{
					if (clickedRecord.PartOfProject == ProjectState.NotMember)
					{
						List<CorpusInfo> toAdd = selectedRowsIndexes.Values.Where(sr => sr.PartOfProject == ProjectState.NotMember).Select(sr => sr.GetInfo()).ToList();
						AddCorpusesToProject(toAdd);
					}
					else
					{
						List<CorpusDisplayedRecord> toRemove = selectedRowsIndexes.Values.Where(sr => sr.PartOfProject != ProjectState.NotMember).ToList();
						removeFromProject(toRemove);
					}
				}
				else if (!prevSelectedRowsIndexes.ContainsKey(e.RowIndex))
				{
					if (clickedRecord.PartOfProject == ProjectState.NotMember)
					{
						AddCorpusesToProject(new List<CorpusInfo> { clickedRecord.GetInfo() });
					}
					else
					{
						removeFromProject(new List<CorpusDisplayedRecord> { clickedRecord });
					}
				}
				else
				{
					if (clickedRecord.PartOfProject == ProjectState.NotMember)
					{
						List<CorpusInfo> toAdd = prevSelectedRowsIndexes.Values.Where(sr => sr.PartOfProject == ProjectState.NotMember).Select(sr => sr.GetInfo()).ToList();
						AddCorpusesToProject(toAdd);
					}
					else
					{
						List<CorpusDisplayedRecord> toRemove = prevSelectedRowsIndexes.Values.Where(sr => sr.PartOfProject != ProjectState.NotMember).ToList();
						removeFromProject(toRemove);
					}
				}
			}
		}

		/// <summary>
		/// Picks the row after the current one, or the current one when it is last, as the forced
		/// selection for the next refresh. Example: position 4 of 5 rows gives 5, which equals the
		/// count, so position 4 is kept.
		/// </summary>
		protected void MakeNextItemActiveAfterOperation()
		{
			int nextPosition = bs.Position + 1;
			if (nextPosition == bs.Count)
			{
				nextPosition--;
			}
			forceLastselection = bs[nextPosition] as DisplayedRecordBase;
		}

		/// <summary>
		/// In a local project a corpus is a member when projectItems holds one with the same Guid
		/// and resource type; in a server project a matching Guid in the resource collection is
		/// enough. With no project open both sources are empty or null, so the result is false.
		/// </summary>
		protected bool isPartOfCurrentProject(CorpusInfo ci)
		{
			if (activeProjectInfos != null && activeProjectInfos.IsLocal)
			{
				foreach (CorpusInfo projectItem in projectItems)
				{
					if (projectItem.Guid == ci.Guid && projectItem.GetResourceType() == ci.GetResourceType())
					{
						return true;
					}
				}
			}
			else if (serverProjectResourceCollection != null)
			{
				foreach (HeavyResourceInfo resourceInfo in serverProjectResourceCollection)
				{
					if (resourceInfo.Guid == ci.Guid)
					{
						return true;
					}
				}
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Raised at the end of updateGUIbasedOnDataList, after the grid, selection and command
		/// states are updated.
		/// </summary>
		public event System.EventHandler ListRefreshed;

		#region Display data list and apply filters

		public void SuspendListRefresh()
		{
			listRefreshSuspended = true;
		}

		/// <summary>
		/// Ends the suspension and refreshes with a server reload if any suspended call asked for
		/// one. The returned task is the executor's worker task, or null when InitList returned
		/// early, for example because the control is hidden or disposed.
		/// </summary>
		public Task CommitListRefresh()
		{
			listRefreshSuspended = false;
			InitList(updateNeeded, out Task startedTask);
			return startedTask;
		}

		/// <summary>
		/// Local corpora from the local client are listed unless they are restricted to a project
		/// other than the open one. Pinned corpora from other servers are added as published and
		/// pinned; pinned ones on the browsed server are skipped here because AddServerItems marks
		/// them.
		/// </summary>
		protected void AddLocalItems(bool addLocal, bool addPinned)
		{
			if (addLocal)
			{
				var localCorpora = CorpusFunctions.GetCorpusInfosWithMetaData("local client", null, null);
				foreach (CorpusInfo corpus in localCorpora.Corpora)
				{
					// A corpus with no restriction (Guid.Empty) always qualifies; a restricted one
					// only when no project is open or it belongs to the open project.
					if (activeProjectInfos == null || corpus.RestrictedProjectId == Guid.Empty || corpus.RestrictedProjectId == activeProjectInfos.ProjectId)
					{
						bool? usedInAnyProject = localCorpora.UsedInProject?.Contains(corpus.Guid);
						var record = new CorpusDisplayedRecord(corpus, PublishState.Local, PinState.Pinned, isPartOfCurrentProject(corpus), usedInAnyProject);
						dataList.Add(record);
					}
				}
			}

			if (addPinned)
			{
				foreach (CorpusInfo corpus in CorpusFunctions.GetPinnedList(null))
				{
					if (corpus.ServerURL != serverURL)
					{
						var record = new CorpusDisplayedRecord(corpus, PublishState.Published, PinState.Pinned, isPartOfCurrentProject(corpus), null);
						dataList.Add(record);
					}
				}
			}
		}

		/// <summary>
		/// Adds project corpora that are not yet in dataList, compared with CorpusInfo.Equals. A
		/// local corpus qualifies only while the local computer is browsed; a remote one when it
		/// lives on the browsed server or the local computer is browsed. Added items are marked as
		/// project members and pinned.
		/// </summary>
		protected void AddProjectItems()
		{
			var itemsToAdd = new List<CorpusInfo>();
			foreach (CorpusInfo projectItem in projectItems)
			{
				bool alreadyListed = false;
				foreach (CorpusDisplayedRecord record in dataList)
				{
					if (record.GetInfo().Equals(projectItem))
					{
						alreadyListed = true;
						break;
					}
				}

				if (!alreadyListed)
				{
					if (projectItem.IsLocal() && Defines.IsMyComputerUrl(ServerURL) || !projectItem.IsLocal() && (projectItem.ServerURL == ServerURL || Defines.IsMyComputerUrl(ServerURL)))
					{
						itemsToAdd.Add(projectItem);
					}
				}
			}

			foreach (CorpusInfo item in itemsToAdd)
			{
				PublishState publishState = PublishState.Local;
				if (!item.IsLocal())
				{
					publishState = PublishState.Published;
				}
				var record = new CorpusDisplayedRecord(item, publishState, PinState.Pinned, true, null);
				dataList.Add(record);
			}
		}

		/// <summary>
		/// Nothing is added while the local computer is browsed. The server is queried only on a
		/// requested reload or an empty cache; with a project open or in retrain mode only
		/// published corpora are asked for, on a clone so the caller's filter is left unchanged.
		/// Pin state comes from matching Guids in the pinned list.
		/// </summary>
		protected void AddServerItems(bool reloadServerItems, bool addPinned, CorpusListFilter filter)
		{
			if (Defines.IsMyComputerUrl(ServerURL))
			{
				return;
			}

			if (reloadServerItems || remoteList == null)
			{
				CorpusListFilter serverFilter = filter.Clone();
				if (activeProjectInfos != null || RetrainMuseMode)
				{
					serverFilter.IsPublished = true;
				}
				using (new CursorChanger(Cursors.WaitCursor))
				{
					var serverCorpora = CorpusFunctions.GetCorpusInfosWithMetaData(ServerURL, serverFilter, ServerProjectGuid);
					remoteList = serverCorpora.Corpora;
					usedInProject = serverCorpora.UsedInProject;
				}
			}

			List<CorpusInfo> pinnedList = null;
			if (addPinned)
			{
				pinnedList = CorpusFunctions.GetPinnedList(null);
			}

			foreach (CorpusInfo corpus in remoteList)
			{
				PublishState publishState = PublishState.NotPublished;
				if (corpus.IsPublished)
				{
					publishState = PublishState.Published;
				}

				PinState pinState = PinState.NotPinned;
				if (addPinned)
				{
					foreach (CorpusInfo pinned in pinnedList)
					{
						if (pinned.Guid == corpus.Guid)
						{
							pinState = PinState.Pinned;
							break;
						}
					}
				}

				var record = new CorpusDisplayedRecord(corpus, publishState, pinState, isPartOfCurrentProject(corpus), usedInProject?.Contains(corpus.Guid));
				dataList.Add(record);
			}
		}

		public void InitList(bool reloadServerItems)
		{
			InitList(reloadServerItems, out Task startedTask);
		}

		/// <summary>
		/// The single refresh path. It returns early when disposed, when another thread's call has
		/// been run on the UI thread, when hidden (marking a pending refresh), or when suspended
		/// (remembering whether a reload was asked). Otherwise it captures the selection and filter
		/// and hands the build and GUI update actions to bgExecutor.
		/// </summary>
		public void InitList(bool reloadServerItems, out Task startedTask)
		{
			startedTask = null;

			if (IsDisposed)
			{
				return;
			}

			Task test = null;
			// When called off the UI thread the whole call runs again on the UI thread, and the
			// task it started is copied out to the caller.
			if (InvokeHelper.SyncInvokeIfRequiredAndReturnTrueIfDone(this, () => InitList(reloadServerItems, out test)))
			{
				startedTask = test;
				return;
			}

			// The deferred refresh does not remember reloadServerItems; OnVisibleChanged always
			// refreshes with a server reload.
			if (!Visible)
			{
				anyPendingRefreshDuringInvisibility = true;
				return;
			}

			if (listRefreshSuspended)
			{
				// OR-ing keeps a reload request alive across several suspended calls, even if a
				// later one asks for none.
				updateNeeded |= reloadServerItems;
				return;
			}
			anyPendingRefreshDuringInvisibility = false;

			// Captured before the build replaces the records, so the same corpus can be selected
			// again by name and location.
			DisplayedRecordBase lastselection = CurrentRecord;
			if (forceLastselection != null)
			{
				lastselection = forceLastselection;
				forceLastselection = null;
			}

			// This filter feeds the server query in the build; the grid filter is read again after
			// the combo boxes are rebuilt.
			var filter = GetFilterObjectFromGUISettings();

			// The second action works on the dataList that the first one fills.
			Action doTaskActionGUIThread = () => buidDataListFromResources(reloadServerItems, filter.CorpusListFilter);
			Action anteProcessor = () => updateGUIbasedOnDataList(lastselection);

			bgExecutor.RunTaskPair(doTaskActionGUIThread, anteProcessor);
			startedTask = bgExecutor.WorkerTask;
		}

		/// <summary>
		/// Rebuilds the filter boxes from the new dataList, filters it into the grid, and restores
		/// the selection by Name and Location (the first match wins), all with the selection event
		/// suppressed. It then raises one selection change, updates the commands and raises
		/// ListRefreshed.
		/// </summary>
		private void updateGUIbasedOnDataList(DisplayedRecordBase lastselection)
		{
			SuspendSelectionChangedEvent = true;

			InitFilterBoxes();

			bs.SuspendBinding();
			// The filter is read after InitFilterBoxes has restored or reset the selections, so
			// values that vanished from the new data fall back to the first entry.
			ApplyFiltersOnDataList(GetFilterObjectFromGUISettings());
			bs.ResumeBinding();

			if (lastselection != null)
			{
				for (int i = 0; i < bs.Count; i++)
				{
					var corpusRecord = (DisplayedRecordBase)bs[i];
					if (corpusRecord.Name == lastselection.Name && corpusRecord.Location == lastselection.Location)
					{
						bs.Position = i;
						break;
					}
				}
			}

			SuspendSelectionChangedEvent = false;

			dataGridView1_SelectionChanged(this, null);
			UpdateCommandUI();

			if (ListRefreshed != null)
			{
				ListRefreshed(this, new EventArgs());
			}
		}

		/// <summary>
		/// Clears projectItems and dataList, then adds the sources that fit the mode. When a remote
		/// server is older than version 4.5.0 the list stays empty. Without a project or with a
		/// local project, local items are added unless a remote retrain catalog is shown and pinned
		/// items unless in retrain mode; a server project gets server items only.
		/// </summary>
		private void buidDataListFromResources(bool reloadServerItems, CorpusListFilter filter)
		{
			projectItems.Clear();
			if (activeProjectInfos != null && activeProjectInfos.IsLocal)
			{
				projectItems = new List<CorpusInfo>(ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList);
			}

			dataList.Clear();

			// Didn't exists earlier:
			if (!Defines.IsMyComputerUrl(ServerURL) &&
				!ClientSessionManager.Instance.IsServerVersionMinimum(4, 5, 0, ServerURL))
			{
				return;
			}

			bool addLocal = false;
			bool addPinned = false;

			bool isRetrainMuseCatalog = !Defines.IsMyComputerUrl(ServerURL) && RetrainMuseMode;

			if (activeProjectInfos == null || activeProjectInfos.IsLocal)
			{
				if (!isRetrainMuseCatalog)
				{
					addLocal = true;
				}
			}

			if (activeProjectInfos == null || activeProjectInfos.IsLocal)
			{
				if (!RetrainMuseMode)
				{
					addPinned = true;
				}
			}

			AddLocalItems(addLocal, addPinned);
			AddServerItems(reloadServerItems, addPinned, filter);

			if (activeProjectInfos != null && activeProjectInfos.IsLocal)
			{
				AddProjectItems();
			}
		}

		/// <summary>
		/// Reads every filter control into one filter object. Combo text equal to ShowAll becomes
		/// null, meaning no restriction. With a project open its source and target language codes
		/// go into the list filter, and the two language combos become codes or sentinel strings
		/// through getFilterString.
		/// </summary>
		private CorpusGUIFilter GetFilterObjectFromGUISettings()
		{
			List<string> projLangs = new List<string>();
			if (activeProjectInfos != null)
			{
				projLangs.Add(activeProjectInfos.SourceLangCode);
				foreach (var lang in activeProjectInfos.TargetLangCodes)
				{
					projLangs.Add(lang);
				}
			}

			var filterObject = new CorpusListFilter(
				cbFilterProject.Text != ShowAll ? cbFilterProject.Text : null,
				cbFilterClient.Text != ShowAll ? cbFilterClient.Text : null,
				cbFilterDomain.Text != ShowAll ? cbFilterDomain.Text : null,
				cbFilterSubject.Text != ShowAll ? cbFilterSubject.Text : null,
				txtNameDescFilter.Text != "" ? txtNameDescFilter.Text : null,
				projLangs);

			Language selectedLang = null;
			if (cbFilterSource.SelectedIndex >= 0)
			{
				selectedLang = cbFilterSource.Items[cbFilterSource.SelectedIndex] as Language;
			}
			var sourceLanguage = getFilterString(cbFilterSource.Text, selectedLang);

			Language selectedTargetLang = null;
			if (cbFilterTarget.SelectedIndex >= 0)
			{
				selectedTargetLang = cbFilterTarget.Items[cbFilterTarget.SelectedIndex] as Language;
			}
			var targetLanguage = getFilterString(cbFilterTarget.Text, selectedTargetLang);

			// Text that does not parse, or that starts with "0" after trimming, means no limit.
			// Example: "25" gives 25, "05" gives -1, an empty maximum gives int.MaxValue.
			int entriesMin = int.TryParse(tbFilterEntriesMin.Text, out entriesMin) && !tbFilterEntriesMin.Text.Trim().StartsWith("0") ? entriesMin : -1;
			int entriesMax = int.TryParse(tbFilterEntriesMax.Text, out entriesMax) && !tbFilterEntriesMax.Text.Trim().StartsWith("0") ? entriesMax : int.MaxValue;
			var LastModified = getDateFromToFromLastModifiedOrUsed(cbFilterLastModified.SelectedIndex, datePickerViewModelLastModified);
			var LastUsed = getDateFromToFromLastModifiedOrUsed(cbFilterLastUsed.SelectedIndex, datePickerViewModelLastUsed);

			// Index 0 is ShowAll; index 1 maps to Used and index 2 to NotUsed, following the item
			// order in InitFilterBoxes.
			UsedInProjects usedInProjects = UsedInProjects.None;
			if (cbFilterUsedInProject.SelectedIndex > 0)
			{
				usedInProjects = cbFilterUsedInProject.SelectedIndex == 1 ? UsedInProjects.Used : UsedInProjects.NotUsed;
			}

			var guiFilter = new CorpusGUIFilter(filterObject, sourceLanguage, targetLanguage, entriesMin, entriesMax, LastModified, LastUsed, usedInProjects);
			return guiFilter;
		}

		/// <summary>
		/// Maps the combo index to a date range: index 0 or unknown means all dates, indexes 1 to 4
		/// mean up to one, three and six months or one year before now, and index 5 takes the
		/// custom picker's range. Example: index 2 keeps records dated at least three months before
		/// the current moment.
		/// </summary>
		private DateFromTo getDateFromToFromLastModifiedOrUsed(int selectedIndex, DatePickerViewModel datePickerViewModel)
		{
			DateTime from = new DateTime();
			DateTime to = new DateTime();
			switch (selectedIndex)
			{
				case 1:
				{
					from = new DateTime(1, 1, 1);
					to = DateTime.Now.AddMonths(-1);
					break;
				}
				case 2:
				{
					from = new DateTime(1, 1, 1);
					to = DateTime.Now.AddMonths(-3);
					break;
				}
				case 3:
				{
					from = new DateTime(1, 1, 1);
					to = DateTime.Now.AddMonths(-6);
					break;
				}
				case 4:
				{
					from = new DateTime(1, 1, 1);
					to = to = DateTime.Now.AddYears(-1);
					break;
				}
				case 5:
				{
					from = datePickerViewModel.DateFrom;
					to = datePickerViewModel.DateTo;
					break;
				}
				default:
				{
					from = new DateTime(1, 1, 1);
					to = new DateTime(9999, 12, 31);
					break;
				}
			}

			return new DateFromTo(from, to);
		}

		/// <summary>
		/// Empty text and ShowAll both give ShowAll, the two project sentinels pass through
		/// unchanged, and anything else yields the language code of the selected item, which must
		/// then be a Language.
		/// </summary>
		private string getFilterString(string text, RentaZo.Languages.Language l)
		{
			if (string.IsNullOrEmpty(text) || text == ShowAll)
				return ShowAll;
			if (text == ShowAllProjectLangs || text == ShowProjectTargetLangs)
				return text;
			return l.LangCode;
		}

		/// <summary>
		/// A sortable header sorts the filtered list: Ascending becomes Descending and any other
		/// state becomes Ascending, and every other column's glyph is cleared. A click on the
		/// project column header also adds or removes all listed rows.
		/// </summary>
		private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (dataGridView.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.NotSortable)
			{
				//Get sortorder we will apply.
				SortOrder sortOrder = dataGridView.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;

				if (sortOrder == SortOrder.Ascending)
					sortOrder = SortOrder.Descending;
				else
					sortOrder = SortOrder.Ascending;

				//Set sortorder for every column to none.
				for (int i = 0; i < dataGridView.ColumnCount; i++)
					dataGridView.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;

				filteredSortedDataList.CustomSort(new DisplayedRecordComparer<DisplayedRecordBase>(this.ServerURL, e.ColumnIndex, sortOrder));
				dataGridView.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = sortOrder;
			}

			if (e.ColumnIndex == DisplayedRecordBase.ProjectColumnIdx)
			{
				List<CorpusDisplayedRecord> currentRecords = new List<CorpusDisplayedRecord>();
				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					currentRecords.Add(row.DataBoundItem as CorpusDisplayedRecord);
				}

				var notProjectRecords = currentRecords.Where(sr => sr.PartOfProject == ProjectState.NotMember).ToList();
				// Unless the header is checked, and as long as a non-member exists, every
				// non-member row is added; otherwise all members are removed. Example: an
				// indeterminate header with two of five rows in the project adds the other three.
				if (((DatagridViewCheckBoxHeaderCell)(dataGridView.Columns[e.ColumnIndex].HeaderCell)).IsChecked != CheckState.Checked && notProjectRecords.Count > 0)
				{
					List<CorpusInfo> records = currentRecords.Where(sr => sr.PartOfProject != ProjectState.Member).Select(sr => sr.GetInfo()).ToList();
					AddCorpusesToProject(records);
				}
				else
				{
					List<CorpusDisplayedRecord> records = currentRecords.Where(sr => !(sr.PartOfProject == ProjectState.NotMember)).ToList();
					removeFromProject(records);
				}
			}
		}

		/// <summary>
		/// Selects the first item whose text equals the saved text. Returns false when none
		/// matches, so the caller picks index 0.
		/// </summary>
		private bool RestoreSettings(ComboBox cb, string oldselection)
		{
			foreach (object o in cb.Items)
			{
				if (o.ToString() == oldselection)
				{
					cb.SelectedItem = o;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Saves the selection by its text, or "" when nothing is selected, because the items are
		/// recreated before RestoreSettings runs.
		/// </summary>
		private string StoreSettings(ComboBox cb)
		{
			if (cb.SelectedItem == null)
				return "";

			return cb.SelectedItem.ToString();
		}

		/// <summary>
		/// Saves the nine filter selections by text, clears and refills every combo box from
		/// dataList and the project mode, then restores each saved selection or falls back to index
		/// 0. The used-in-projects filter is disabled and reset to its first entry when the server
		/// cannot support it.
		/// </summary>
		protected void InitFilterBoxes()
		{
			string[] oldSel = new string[9];
			oldSel[0] = StoreSettings(cbFilterProject);
			oldSel[1] = StoreSettings(cbFilterClient);
			oldSel[2] = StoreSettings(cbFilterDomain);
			oldSel[3] = StoreSettings(cbFilterSubject);
			oldSel[4] = StoreSettings(cbFilterSource);
			oldSel[5] = StoreSettings(cbFilterTarget);
			oldSel[6] = StoreSettings(cbFilterLastModified);
			oldSel[7] = StoreSettings(cbFilterLastUsed);
			oldSel[8] = StoreSettings(cbFilterUsedInProject);

			cbFilterProject.Items.Clear();
			cbFilterClient.Items.Clear();
			cbFilterDomain.Items.Clear();
			cbFilterSubject.Items.Clear();
			cbFilterSource.Items.Clear();
			cbFilterTarget.Items.Clear();
			cbFilterLastModified.Items.Clear();
			cbFilterLastUsed.Items.Clear();
			cbFilterUsedInProject.Items.Clear();

			// Without a project both language combos start with ShowAll, and InitLanguageFilters
			// appends the languages found in dataList.
			if (activeProjectInfos == null)
			{
				cbFilterSource.Items.Add(ShowAll);
				cbFilterTarget.Items.Add(ShowAll);
			}
			else
			{
				// With a project the source combo holds only the project-languages entry, which
				// MatchesLanguageFilters treats as any project language.
				cbFilterSource.Items.Add(ShowAllProjectLangs);
				if (activeProjectInfos.IsMultilingual)
				{
					cbFilterTarget.Items.Add(ShowAll);
					if (activeProjectInfos.AllLanguagesMode)
					{
						cbFilterTarget.Items.Add(ShowProjectTargetLangs);
						// In all-languages mode the saved target is overridden. The current
						// project target language is preselected when it is in the list; otherwise
						// the fallback is the "project target languages" text.
						oldSel[5] = ShowProjectTargetLangs;

						foreach (var item in activeProjectInfos.TargetLangCodes)
						{
							var itemLang = new Language(item);
							cbFilterTarget.Items.Add(itemLang);
							if (item == activeProjectInfos.CurrentTargetLangCode)
							{
								oldSel[5] = itemLang.ToString();
							}
						}
					}
					else
					{
						var il = new Language(activeProjectInfos.CurrentTargetLangCode);
						cbFilterTarget.Items.Add(il);
						oldSel[5] = il.ToString();
					}
				}
				else
				{
					// A monolingual project lists its single target first, so the index 0 fallback
					// selects that language rather than ShowAll.
					cbFilterTarget.Items.Add(new Language(activeProjectInfos.TargetLangCodes[0]));
					cbFilterTarget.Items.Add(ShowAll);
				}
			}

			List<string> projects = new List<string>();
			List<string> clients = new List<string>();
			List<string> domains = new List<string>();
			List<string> subjects = new List<string>();

			foreach (CorpusDisplayedRecord item in dataList)
			{
				CorpusInfo m = item.GetInfo();
				if (m.Project != "" && !projects.Contains(m.Project))
					projects.Add(m.Project);
				if (m.Client != "" && !clients.Contains(m.Client))
					clients.Add(m.Client);
				if (m.Domain != "" && !domains.Contains(m.Domain))
					domains.Add(m.Domain);
				if (m.Subject != "" && !subjects.Contains(m.Subject))
					subjects.Add(m.Subject);

				InitLanguageFilters(m);
			}

			addOrderedListShowAllAndEmpty(cbFilterProject, projects);
			addOrderedListShowAllAndEmpty(cbFilterClient, clients);
			addOrderedListShowAllAndEmpty(cbFilterDomain, domains);
			addOrderedListShowAllAndEmpty(cbFilterSubject, subjects);

			// ShowAll goes to index 0 ahead of the five range entries, so the custom-date entry
			// ends at index 5, which updateCbLastModified_LastUsedDateFields rewrites and
			// cbDateLastModifiedUsed_SelectionChangeCommitted checks.
			cbFilterLastModified.Items.Insert(0, ShowAll);
			cbFilterLastUsed.Items.Insert(0, ShowAll);
			cbFilterUsedInProject.Items.Insert(0, ShowAll);
			addLastModified_LastUsedItems();
			cbFilterUsedInProject.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.UsedInProjects.UsedInProjects"));
			cbFilterUsedInProject.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.UsedInProjects.NotUsedInProjects"));

			updateCbLastModified_LastUsedDateFields();

			if (!RestoreSettings(cbFilterProject, oldSel[0]))
				cbFilterProject.SelectedIndex = 0;
			if (!RestoreSettings(cbFilterClient, oldSel[1]))
				cbFilterClient.SelectedIndex = 0;
			if (!RestoreSettings(cbFilterDomain, oldSel[2]))
				cbFilterDomain.SelectedIndex = 0;
			if (!RestoreSettings(cbFilterSubject, oldSel[3]))
				cbFilterSubject.SelectedIndex = 0;

			if (!RestoreSettings(cbFilterSource, oldSel[4]))
				cbFilterSource.SelectedIndex = 0;
			if (!RestoreSettings(cbFilterTarget, oldSel[5]))
				cbFilterTarget.SelectedIndex = 0;
			if (!RestoreSettings(cbFilterLastModified, oldSel[6]))
				cbFilterLastModified.SelectedIndex = 0;
			if (!RestoreSettings(cbFilterLastUsed, oldSel[7]))
				cbFilterLastUsed.SelectedIndex = 0;
			if (!RestoreSettings(cbFilterUsedInProject, oldSel[8]))
				cbFilterUsedInProject.SelectedIndex = 0;

			// The used-in-projects filter works on the local computer, or on a server with an
			// active session that meets the minimum version for the resource console revamp.
			bool activeSessionHasCorrectVersionToUseUsedInProjectsFilter = Defines.IsMyComputerUrl(ServerURL) ||
				ClientSessionManager.Instance.HasValidActiveSession(ServerURL) &&
				ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ResourceConsoleRevamp, ServerURL);
			cbFilterUsedInProject.Enabled = activeSessionHasCorrectVersionToUseUsedInProjectsFilter;
			if (!activeSessionHasCorrectVersionToUseUsedInProjectsFilter)
				cbFilterUsedInProject.SelectedIndex = 0;
		}

		/// <summary>
		/// The order must match the cases of getDateFromToFromLastModifiedOrUsed: one month, three
		/// months, six months, one year, then the custom date entry.
		/// </summary>
		private void addLastModified_LastUsedItems()
		{
			cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.1MonthAgo"));
			cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.1MonthAgo"));

			cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.3MonthsAgo"));
			cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.3MonthsAgo"));

			cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.6MonthsAgo"));
			cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.6MonthsAgo"));

			cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.1YearAgo"));
			cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.1YearAgo"));

			cbFilterLastModified.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.DateDefault"));
			cbFilterLastUsed.Items.Add(RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.DateDefault"));
		}

		/// <summary>
		/// A picker whose end date has a year below 1000 (for example the default year 1) counts as
		/// unset and shows the default text; otherwise the entry shows the chosen range in short
		/// date format.
		/// </summary>
		private void updateCbLastModified_LastUsedDateFields()
		{
			var lastModifiedText = datePickerViewModelLastModified.DateTo.Year < 1000 ? RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.DateDefault") :
				RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.Date") + datePickerViewModelLastModified.DateFrom.ToShortDateString() + " - " + datePickerViewModelLastModified.DateTo.ToShortDateString();
			var lastUsedText = datePickerViewModelLastUsed.DateTo.Year < 1000 ? RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.DateDefault") :
				RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ModifiedUsed.Date") + datePickerViewModelLastUsed.DateFrom.ToShortDateString() + " - " + datePickerViewModelLastUsed.DateTo.ToShortDateString();

			cbFilterLastModified.Items[5] = lastModifiedText;
			cbFilterLastUsed.Items[5] = lastUsedText;
		}

		/// <summary>
		/// Sorting is turned off so ShowAll stays at index 0 and Empty at index 1; the values
		/// themselves are sorted beforehand with the default string comparison.
		/// </summary>
		private void addOrderedListShowAllAndEmpty(ComboBox comboBox, List<string> list)
		{
			comboBox.Sorted = false;
			list.Sort();
			comboBox.Items.Add(ShowAll);
			comboBox.Items.Add(Empty);
			comboBox.Items.AddRange(list.ToArray());
		}

		/// <summary>
		/// With a project open, project members always stay visible. Every other record must pass
		/// the metadata, language, size, last-modified, last-used and used-in-projects filters in
		/// turn, and the first failure excludes it.
		/// </summary>
		private bool MatchesCurrentFilterSettings(CorpusDisplayedRecord rec, CorpusGUIFilter guiFilter)
		{
			if (activeProjectInfos != null && rec.PartOfProject == ProjectState.Member)
			{
				return true;
			}

			var m = rec.GetInfo();
			if (!guiFilter.CorpusListFilter.Matches(m, null, Empty))
			{
				return false;
			}

			if (!MatchesLanguageFilters(m, guiFilter))
			{
				return false;
			}

			if (!MatchesSizeFilter(rec.Entries.Size, guiFilter.EntriesMin, guiFilter.EntriesMax))
			{
				return false;
			}

			if (!MatchesLastUsedOrModifiedFilterFilter(rec.LastModified.Date, guiFilter.LastModified))
			{
				return false;
			}

			if (!MatchesLastUsedOrModifiedFilterFilter(rec.LastUsed.Date, guiFilter.LastUsed))
			{
				return false;
			}

			if (!matchesUsedInProjectsFilter(rec.UsedInAnyProjects, guiFilter.UsedInProjects))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// An unknown usage (null) or no filter lets the record through. Example: Used with a
		/// record value of false fails; NotUsed with false passes.
		/// </summary>
		private bool matchesUsedInProjectsFilter(bool? usedInAnyProjects, UsedInProjects usedInProject)
		{
			if (!usedInAnyProjects.HasValue || usedInProject == UsedInProjects.None)
				return true;

			return usedInProject == UsedInProjects.NotUsed && (!usedInAnyProjects.Value) ||
					usedInProject == UsedInProjects.Used && usedInAnyProjects.Value;
		}

		/// <summary>
		/// Both bounds are inclusive. Example: minimum 10 and maximum 100 keep records with 10 or
		/// 100 entries and drop one with 101.
		/// </summary>
		private bool MatchesSizeFilter(int recEntries, int entriesMin, int entriesMax)
		{
			if (recEntries < entriesMin || recEntries > entriesMax)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both ends are inclusive, but the record's date part (midnight) is compared with bounds
		/// that carry the time of day from DateTime.Now.
		/// </summary>
		private bool MatchesLastUsedOrModifiedFilterFilter(DateTime recDate, DateFromTo filterDate)
		{
			if (recDate < filterDate.From ||
				recDate > filterDate.To)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the filtered list with list-change events off, sorts it by location ascending,
		/// rebinds, and sets the project header checkbox. That default sort replaces any header
		/// sort the user chose.
		/// </summary>
		private void ApplyFiltersOnDataList(CorpusGUIFilter guiFilter)
		{
			// ResetBindings(true) signals a metadata change, which can make the auto-generating
			// grid reapply its columns, so column 0's visibility is saved here and restored
			// afterwards.
			var oldColumnVisibility = dataGridView.Columns[0].Visible;

			bs.SuspendBinding();
			bs.RaiseListChangedEvents = false;

			filteredSortedDataList.Clear();
			foreach (CorpusDisplayedRecord item in dataList)
			{
				if (MatchesCurrentFilterSettings(item, guiFilter))
				{
					filteredSortedDataList.Add(item);
				}
			}
			filteredSortedDataList.CustomSort(new DisplayedRecordComparer<DisplayedRecordBase>(this.ServerURL, DisplayedRecordBase.LocationColumnIdx, SortOrder.Ascending));

			bs.RaiseListChangedEvents = true;
			bs.ResumeBinding();
			bs.ResetBindings(true);

			dataGridView.Columns[0].Visible = oldColumnVisibility;

			// All non-members, which includes an empty list since 0 equals 0, unchecks the header;
			// all members checks it; any mix makes it indeterminate.
			if (filteredSortedDataList.Where(sr => sr.PartOfProject == ProjectState.NotMember).ToList().Count == filteredSortedDataList.Count)
			{
				((DatagridViewCheckBoxHeaderCell)(dataGridView.Columns[DisplayedRecordBase.ProjectColumnIdx].HeaderCell)).SetState(CheckState.Unchecked);
			}
			else if (filteredSortedDataList.Where(sr => sr.PartOfProject == ProjectState.Member).ToList().Count == filteredSortedDataList.Count)
			{
				((DatagridViewCheckBoxHeaderCell)(dataGridView.Columns[DisplayedRecordBase.ProjectColumnIdx].HeaderCell)).SetState(CheckState.Checked);
			}
			else
			{
				((DatagridViewCheckBoxHeaderCell)(dataGridView.Columns[DisplayedRecordBase.ProjectColumnIdx].HeaderCell)).SetState(CheckState.Indeterminate);
			}
		}

		/// <summary>
		/// Only used without a project. Each language of the corpus is appended once to both the
		/// source and the target combo; the ShowAll entry is skipped by its text before items are
		/// read as Language.
		/// </summary>
		private void InitLanguageFilters(CorpusInfo info)
		{
			if (activeProjectInfos != null)
				return;

			List<string> source = new List<string>();
			List<string> target = new List<string>();

			foreach (var item in info.Languages)
			{
				if (!source.Contains(item))
					source.Add(item);
				if (!target.Contains(item))
					target.Add(item);
			}

			foreach (var item in source)
			{
				bool found = false;
				foreach (object o in cbFilterSource.Items)
				{
					if (o.ToString() != ShowAll && (o as Language).LangCode == item)
					{
						found = true;
						break;
					}
				}
				if (!found)
					cbFilterSource.Items.Add(new Language(item));
			}

			foreach (var item in target)
			{
				bool found = false;
				foreach (object o in cbFilterTarget.Items)
				{
					if (o.ToString() != ShowAll && (o as Language).LangCode == item)
					{
						found = true;
						break;
					}
				}
				if (!found)
					cbFilterTarget.Items.Add(new Language(item));
			}
		}

		/// <summary>
		/// A corpus with no languages always matches. The project-languages source entry accepts a
		/// corpus when any of its languages equals, or is a sub-language of, the project source or
		/// any target. Any other source code is reduced to its main code, except Chinese, before
		/// the lookup.
		/// </summary>
		private bool MatchesLanguageFilters(CorpusInfo info, CorpusGUIFilter guiFilter)
		{
			if (info.Languages.Count == 0)
			{
				return true;
			}

			if (guiFilter.SourceLanguage != ShowAll)
			{
				if (guiFilter.SourceLanguage == ShowAllProjectLangs)
				{
					bool found = false;
					if (activeProjectInfos == null)
					{
						return false;
					}
					foreach (var l in info.Languages)
					{
						if (Language.EqualOrSubLangOfTheOther(activeProjectInfos.SourceLangCode, l))
						{
							found = true;
							break;
						}

						foreach (var t in activeProjectInfos.TargetLangCodes)
						{
							if (Language.EqualOrSubLangOfTheOther(t, l))
							{
								found = true;
								break;
							}
						}
					}
					if (!found)
					{
						return false;
					}
				}
				else
				{
					string s = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(guiFilter.SourceLanguage);

					if (!info.ContainsLanguage(s))
					{
						return false;
					}
				}
			}

			if (guiFilter.TargetLanguage == ShowAll)
			{
				return true;
			}

			// The project-target entry needs an exact match with a project target code in a
			// multilingual project; in a non-multilingual project it lets every record through.
			if (guiFilter.TargetLanguage == ShowProjectTargetLangs)
			{
				if (activeProjectInfos != null && activeProjectInfos.IsMultilingual)
				{
					bool found = false;
					foreach (var l in info.Languages)
					{
						if (activeProjectInfos.TargetLangCodes.Contains(l))
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						return false;
					}
					return true;
				}
			}
			else
			{
				if (!info.ContainsLanguage(guiFilter.TargetLanguage))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Filter changes act only on the already-loaded dataList; the server query filter is
		/// applied again only on the next InitList.
		/// </summary>
		private void cbFilter_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			ApplyFiltersOnDataList(GetFilterObjectFromGUISettings());
		}

		/// <summary>
		/// Choosing the custom date entry (index 5) opens the matching date picker, then updates
		/// that entry's text before the filter is applied.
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
			ApplyFiltersOnDataList(GetFilterObjectFromGUISettings());
		}

		/// <summary>
		/// Restarting the timer debounces typing in the name box and in both entry-count boxes.
		/// Example: typing "abc" quickly filters once, 750 ms after the last key, as set on
		/// filterTimer in InitializeComponent.
		/// </summary>
		private void txtNameDescFilter_TextChanged(object sender, System.EventArgs e)
		{
			filterTimer.Stop();
			filterTimer.Start();
		}

		private void filterTimer_Tick(object sender, EventArgs e)
		{
			// Stopping first makes each tick fire only once.
			filterTimer.Stop();
			ApplyFiltersOnDataList(GetFilterObjectFromGUISettings());
		}

		/// <summary>
		/// Raises SelectedCorpusChanged for the first selected row and starts listening for
		/// preference changes of that corpus's Guid. Nothing happens while
		/// SuspendSelectionChangedEvent is set or nobody is subscribed.
		/// </summary>
		private void dataGridView1_SelectionChanged(object sender, System.EventArgs e)
		{
			if (SuspendSelectionChangedEvent)
			{
				return;
			}
			if (SelectedCorpusChanged != null)
			{
				//Get what item is selected in datagridview
				if (dataGridView.SelectedRows.Count != 0)
				{
					CorpusDisplayedRecord row = dataGridView.SelectedRows[0].DataBoundItem as CorpusDisplayedRecord;

					SelectedCorpusChanged(row);

					StartListening(GUIRefreshCategories.Preferences, row.GetInfo().Guid);
				}
				else
				{
					SelectedCorpusChanged(null);
				}
			}
		}

		#endregion

		/// <summary>
		/// Any GUI change category triggers a full reload while visible; while hidden it only sets
		/// updateNeeded, which OnVisibleChanged acts on.
		/// </summary>
		public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
		{
			if (Visible)
			{
				InitList(true);
			}
			else
			{
				updateNeeded = true;
			}
		}
		/// <summary>
		/// Gets the CorpusInfo of the gui selected record.
		/// </summary>
		public CorpusInfo SelectedCorpus
		{
			// Returns null when no row is selected; otherwise the info of the grid's first
			// selected row.
			get
			{
				if (dataGridView.SelectedRows.Count == 0)
					return null;

				return (dataGridView.SelectedRows[0].DataBoundItem as CorpusDisplayedRecord).GetInfo();
			}
		}

		/// <summary>
		/// Handlers are detached whether or not disposing is true; components and the background
		/// executor are disposed only when disposing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
				bgExecutor?.Dispose();
			}
			bs.CurrencyManager.CurrentItemChanged -= CurrentItemChanged;
			dataGridView.CellMouseDown -= dataGridView1_CellMouseDown;
			dataGridView.CellClick -= dataGridView1_CellClick;
			dataGridView.SelectionChanged -= CurrentItemChanged;
			base.Dispose(disposing);
		}
	}
}
