using DevExpress.XtraBars;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using System;
using Bridarix.Utils;
using RentaZo.CommonControls;
using RentaZo.Languages;
using RentaZo.Networking.Common;
using RentaZo.Termbase.Common;
using RentaZo.Utils.Gui;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Summary description for HeavyResourceControl.
	/// </summary>
	public partial class HeavyResourceControl : RentaZo.Common.ResFx.ResourceCenterPageBase
	{

		#region Instance vars

		/// <summary>
		/// Determines if the filter row is visible or not
		/// </summary>
		protected bool filterVisible = true;

		private Dictionary<int, DisplayedRecordBaseTMTB> selectedRowsIndexes = new Dictionary<int, DisplayedRecordBaseTMTB>();
		private readonly object dataListCriticalSection = new object();
		protected RentaZo.Common.Data.SortableBindingList<DisplayedRecordBase> dataList
			= new SortableBindingList<DisplayedRecordBase>();

		protected RentaZo.Common.Data.SortableBindingList<DisplayedRecordBase> filteredSortedDataList
			= new SortableBindingList<DisplayedRecordBase>();

		protected ProjectHeavyResourceList resourcesInCurrentProject = new ProjectHeavyResourceList();

		// Latest sorting direction, so it can switch from ascending to descending
		private SortOrder lastSortingDir = SortOrder.Ascending;

		private readonly SafeBackgroundGUIComboTaskExecutor bgExecutor = new SafeBackgroundGUIComboTaskExecutor();

		#endregion

		#region Control construction, initialization

		public HeavyResourceControl()
		{
			InitializeComponent();
		}

		private readonly string hideFilters = RentaZoResourceManager.Instance
			.GetString("ResourceConsole.Corpus.DocumentManipulatorControl.HideFilters");

		private readonly string showFilters = RentaZoResourceManager.Instance
			.GetString("ResourceConsole.Corpus.DocumentManipulatorControl.ShowFilters");

		private IContainer components = new System.ComponentModel.Container();

		public override void OnInvalidServerSelected()
		{
			SetStatusDisplayControlStatus(ResourceListControllerStatus.ReadyError);
		}

		// Resets the state of the control when server has been changed.
		public override void OnServerUrlChanging()
		{
			dataGridView1.Rows.Clear();
			SetStatusDisplayControlStatus(ResourceListControllerStatus.Executing);
		}

		private void InitStatusDisplayControl()
		{
			int side = (this.tlpDescpritionPropListStatus.Height - 6);
			this.rdc = new ResourceListStatusDisplayControl
			{
				Size = new Size(side, side),
				Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right)
			};

			this.tlpDescpritionPropListStatus.Controls.Add(this.rdc, 1, 0);
			this.rdc.SetStatus(ResourceListControllerStatus.ReadyOk);
		}

		private void SetStatusDisplayControlStatus(ResourceListControllerStatus status)
		{
			this.rdc.SetStatus(status);
			this.SetStatusDisplayMessage(status);
		}

		private void SetStatusDisplayMessage(ResourceListControllerStatus status)
		{
			this.rdc.SetMessage(status.GetStatusMessage());
		}

		private bool isProjectMode
		{
			get { return activeProjectInfos != null; }
		}

		/// <summary>
		/// Sets active project to determines column types in grid view
		/// </summary>
		public ProjectSettingInfos ActiveProjectInfos
		{
			set
			{
				// A null value throws on the next line, so the isProject check below is always
				// true once this setter runs.
				activeProjectInfos = value;
				currentTargetLanguageCode = activeProjectInfos.CurrentTargetLangCode;

				if (activeProjectInfos.IsLocal)
				{
					// Local projects use no server list; buidDataListFromResources reads their
					// resources from the project manager instead.
					serverProjectResourceCollection = null;
				}
				else
				{
					if (myResourceType == HeavyResourceTypes.TM)
						serverProjectResourceCollection = activeProjectInfos.ProjectTMList;
					else if (myResourceType == HeavyResourceTypes.TB)
						serverProjectResourceCollection = activeProjectInfos.ProjectTBList;
					else {
						serverProjectResourceCollection = activeProjectInfos.ProjectMuseList;
					}

					ServerURL = activeProjectInfos.ServerURL;
				}

				bool isProject = (value != null);
				cbFilterSource.Enabled = !isProject;
				cbFilterTarget.Enabled = !isProject;

				if (myResourceType == HeavyResourceTypes.TM)
				{
					DisplayedRecordBase.AdaptGridViewColumns(this.dataGridView1, isProject,
						activeProjectInfos.IsSubvendorMode, "TM", false, ProjectWizardMode);
				}
				else if (myResourceType == HeavyResourceTypes.Muse)
				{
					DisplayedRecordBase.AdaptGridViewColumns(this.dataGridView1, isProject,
						activeProjectInfos.IsSubvendorMode, "Muse", false, ProjectWizardMode);
				}
				else
				{
					DisplayedRecordBase.AdaptGridViewColumns(this.dataGridView1, isProject,
						activeProjectInfos.IsSubvendorMode, "TB", false, ProjectWizardMode);
				}

				setCommandVisibility(ProjectWizardMode ? CommandVisibility.ResourceConsoleProject : CommandVisibility.ProjectSetting);
				//deactivate upload/refresh commands
				linkCommandControl1.Enabled = !activeProjectInfos.IsSubvendorMode;

				InitList(true);
			}
		}

		/// <summary>
		/// Returns GUID's of master resources
		/// </summary>
		/// <returns></returns>
		protected virtual List<Guid> GetMasterResourceGuids()
		{
			List<Guid> masterResourceGuids = new List<Guid>();
			// Outside a project the result is empty. Only TM resources have masters; other kinds
			// return an empty list.
			if (activeProjectInfos == null)
				return masterResourceGuids;

			if (myResourceType == HeavyResourceTypes.TM)
			{
				foreach (string langCode in activeProjectInfos.TargetLangCodes)
				{
					if (activeProjectInfos.AllLanguagesMode || activeProjectInfos.CurrentTargetLangCode == langCode)
					{
						ResourceProjectInfo tmInfo = ResourceProjectManager.GetMasterInfo(langCode);
						if (tmInfo != null)
							masterResourceGuids.Add(tmInfo.Guid);
					}
				}
			}

			return masterResourceGuids;
		}

		#region Refreshing
		/// <summary>
		/// Function provided to Muse Re-training mode
		/// </summary>
		public bool RetrainMuseMode
		{
			get { return retrainMuseMode; }
			set
			{
				retrainMuseMode = value;
				DisplayedRecordBase.AdaptGridViewColumns(dataGridView1, false, false, "TM", RetrainMuseMode, false);

				this.dataGridView1.ContextMenuStrip = (retrainMuseMode) ? null : commandBindingHelper.ContextMenu;
				if (retrainMuseMode)
				{
					linkCommandControl1.Visible = false;
					foreach (LinkCommandControl.Command c in linkCommandControl1.Commands )
					{
						if (c != null)
							c.Visible = false;
					}
					panelMuseOnly.Visible = true;
					dataGridView1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
				}
				else
				{
					panelMuseOnly.Visible = false;
					dataGridView1.Margin = new System.Windows.Forms.Padding(0);
				}
			}
		}

		public HeavyResourceControl(IHeavyResourceGlobalManager resGlobMan, IHeavyResourceProjectManager resProjMan, bool showLinks = true)
		{

			// The resource kind is derived from the manager's runtime type name. "Muse" is checked
			// first, so a name containing both words counts as Muse, and anything else falls back
			// to TM.
			if (resGlobMan.GetType().Name.IndexOf("Muse") >= 0)
				this.myResourceType = HeavyResourceTypes.Muse;
			else if (resGlobMan.GetType().Name.IndexOf("Termbase") >= 0)
				this.myResourceType = HeavyResourceTypes.TB;
			else
				this.myResourceType = HeavyResourceTypes.TM;

			myResourceGlobalManager = resGlobMan;
			ResourceProjectManager = resProjMan;
			InitializeComponent();

			// The designer never gets past this point, so event hooks, data binding and server
			// calls only happen in real runs.
			if (this.DesignMode)
				return;

			ShowAll = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ShowAll");
			Empty = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Empty");
			ShowProjectTargetLangs = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.ProjectTargetLanguages");

			this.dataGridView1.CellMouseDown += new DataGridViewCellMouseEventHandler(dataGridView1_CellMouseDown);
			this.dataGridView1.SelectionChanged += new EventHandler(DataGridView1_SelectionChanged);

			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			resGlobMan.UpdateIsIntactPropertiesOfLocalResources();

			// hook up the binding source
			bs = new BindingSource();
			bs.DataSource = filteredSortedDataList;
			bs.CurrencyManager.CurrentItemChanged += new EventHandler(CurrentItemChanged);
			this.dataGridView1.SelectionChanged += new EventHandler(CurrentItemChanged);
			this.dataGridView1.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(DataGridView1_DataBindingComplete);

			dataGridView1.AutoGenerateColumns = true;
			this.dataGridView1.DataSource = bs;
			DisplayedRecordBase.UpdateCoulumnIndices(this.dataGridView1);
			foreach(DataGridViewColumn dc in this.dataGridView1.Columns)
			{
				// Only the selection column stays editable; every other column is read-only.
				if (dc.Index != DisplayedRecordBase.SelectedResourceColumnIdx)
					dc.ReadOnly = true;
			}
			// The project and QA columns share one three-state template. Their values are
			// CheckState, not bool.
			DataGridViewDisableCheckBoxCell cell = new DataGridViewDisableCheckBoxCell();
			cell.Enabled = true;
			cell.ThreeState = true;
			cell.ValueType = typeof(CheckState);
			this.dataGridView1.Columns[DisplayedRecordBase.ProjectColumnIdx].CellTemplate = cell;
			this.dataGridView1.Columns[DisplayedRecordBase.UsedForQAColumnIdx].CellTemplate = cell;

			// do not show select all column in selector control
			if (!HeavyResourceTypeHelper.IsMuse(myResourceType))
			{
				DatagridViewCheckBoxHeaderCell chk = new DatagridViewCheckBoxHeaderCell();
				this.dataGridView1.Columns[DisplayedRecordBase.ProjectColumnIdx].HeaderCell = chk;
			}

			DataGridViewDisableCheckBoxCell cellSelection = new DataGridViewDisableCheckBoxCell();
			cellSelection.Enabled = true;
			this.dataGridView1.Columns[DisplayedRecordBase.SelectedResourceColumnIdx].CellTemplate = cellSelection;
			this.showLinks = showLinks;

			InitCommandTable();
			this.dataGridView1.ContextMenuStrip = commandBindingHelper.ContextMenu;
			setCommandVisibility(CommandVisibility.ResourceConsole);
			this.dataGridView1.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(OnColumnHeaderMouseClick);

			this.dataGridView1.CellClick += new DataGridViewCellEventHandler(dataGridView1_CellClick);

			DisplayedRecordBase.UpdateCoulumnIndices(this.dataGridView1);

			// init last sorting column index to locations, which is pre-sorted ascending
			lastSortingCol = DisplayedRecordBase.LocationColumnIdx;

			InitStatusDisplayControl();
			// Enable double buffering for the DataGridView. This drastically reduces flicker when scrolling rapidly (buy pressing
			// on the scroll bar), and does not slow things down when updating the list repeatedly (e.g. by pressing "filter").
			if (!SystemInformation.TerminalServerSession)
			{
				typeof(Control).InvokeMember("DoubleBuffered", BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
					null, this.dataGridView1, new object[] { true });
			}
		}

		private void DataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			// The previous selection is kept as a copy before the live dictionary is cleared, so
			// the earlier state survives this rebuild. Rows without a bound item, such as a
			// new-row placeholder, are skipped.
			prevSelectedRowsIndexes = new Dictionary<int, DisplayedRecordBaseTMTB>(selectedRowsIndexes);
			selectedRowsIndexes.Clear();
			foreach (DataGridViewRow dgvr in this.dataGridView1.SelectedRows)
			{
				if (dgvr.DataBoundItem != null)
					selectedRowsIndexes.Add(dgvr.Index, dgvr.DataBoundItem as DisplayedRecordBaseTMTB);
			}
		}

		public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
		{
			base.OnHandleUpdateGUIEvent(cat, eventArg);

			if (eventArg is string || eventArg == null)
			{
				string str = eventArg as string;
				if (Defines.IsMyComputerUrl(str))
				{
					InitList(false);
					return;
				}
				else if (str == this.ServerURL)
				{
					InitList(true);
					return;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.linkCommandControl1.SizeChanged += arrangeGrid;
			this.linkCommandControl1.LocationChanged += arrangeGrid;
			this.SizeChanged += arrangeGrid;
			arrangeGrid(null, null);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (this.Visible && this.anyPendingRefreshDuringInvisibility)
			{
				this.arrangeGrid(null, null);
			}
		}

		private void arrangeGrid(object sender, EventArgs e)
		{
			// A re-entrancy guard: changing row heights can raise size events that call
			// arrangeGrid again.
			if (doingLayout)
			{
				return;
			}

			this.doingLayout = true;
			this.pnlFilter.Visible = filterVisible;
			// The first row's images are taken as representative for sizing every row.
			if (dataGridView1.DataSource != null && filteredSortedDataList.Count > 0)
			{
				float screenDpiX, screenDpiY;
				using (Graphics g = this.CreateGraphics())
				{
					screenDpiX = g.DpiX;
					screenDpiY = g.DpiY;
				}
				// info is always 96DPI sized, so we must scale it accordingly:
				//    info->96DPI / screen dpi
				if (screenDpiX > 96)
				{
					int halfPinWidth = setNewWidth(filteredSortedDataList[0].PinStateImage.Width, DisplayedRecordBase.PinnedColumnIdx, screenDpiX);
					int opStateWidth = setNewWidth(filteredSortedDataList[0].OpStateImage.Width, DisplayedRecordBase.StatusColumnIdx, screenDpiX);
					int locWidth = setNewWidth(filteredSortedDataList[0].LocationImage.Width, DisplayedRecordBase.LocationColumnIdx, screenDpiX);
					int pubWidth = setNewWidth(filteredSortedDataList[0].PubStateImage.Width, DisplayedRecordBase.PublishedColumnIdx, screenDpiX);

					// how much is allocated to images, we find the max of them all
					int imgWidth = Math.Max(Math.Max(locWidth, halfPinWidth), Math.Max(pubWidth, opStateWidth));

					for (int i = 0; i < dataGridView1.RowCount; i++)
					{
						// Rows are only made taller, never shorter, so they are at least as tall
						// as the widest scaled image.
						if (dataGridView1.Rows[i].Height < imgWidth)
						{
							dataGridView1.Rows[i].Height = imgWidth;
						}
					}
				}
			}
			this.doingLayout = false;
		}

		private int setNewWidth(int oldWidth, int colIdx, float dpiX)
		{
			// This rounds to the nearest pixel. For example, a 16 px image at 144 DPI gives
			// 144/96*16 = 24.
			int width = (int)Math.Floor(dpiX / 96d * oldWidth + 0.5);
			this.dataGridView1.Columns[colIdx].Width = width;
			this.dataGridView1.Columns[colIdx].DefaultCellStyle.Padding = new Padding(3, 3, 3, 3);
			((DataGridViewImageColumn)this.dataGridView1.Columns[colIdx]).ImageLayout = DataGridViewImageCellLayout.Zoom;
			return width;
		}

		public new void ResumeLayout()
		{
			base.ResumeLayout();
			arrangeGrid(null, null);
		}

		public new void ResumeLayout(bool performLayout)
		{
			base.ResumeLayout(performLayout);
			arrangeGrid(null, null);
		}

		#endregion

		#region

		private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && e.RowIndex != -1)
			{
				// Right-clicking a row that is already part of the selection leaves the
				// multi-selection intact for the context menu. Only a click on an unselected row
				// moves the current cell.
				foreach (DataGridViewRow dataGridViewRow in this.dataGridView1.SelectedRows)
				{
					if (dataGridViewRow.Index == e.RowIndex)
						// do not make the selected row the current if it's a multiselection
						return;
				}
				this.dataGridView1.CurrentCell = this.dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex];
			}
		}

		/// <summary>
		/// The command executing (i.e. operational) code wants to know what record is currently selected in the dgw.
		/// We'll give him the bound item...
		/// </summary>
		protected DisplayedRecordBaseTMTB CurrentRecord
		{
			get { return (DisplayedRecordBaseTMTB)bs.Current; }
		}

		/// <summary>
		/// The command executing (i.e. operational) code wants to know what records are currently selected in the dgw.
		/// We'll give him the bound items...
		/// </summary>
		protected List<DisplayedRecordBaseTMTB> SelectedRecords
		{
			get
			{
				return getSelectedRecords(false);
			}
		}
		protected List<DisplayedRecordBaseTMTB> SelectedRecordsOrderedByIndex
		{
			get
			{
				return getSelectedRecords(true);
			}
		}
		private List<DisplayedRecordBaseTMTB> getSelectedRecords(bool orderByIndex)
		{
			List<DisplayedRecordBaseTMTB> list = new List<DisplayedRecordBaseTMTB>();
			// With no current item the result is an empty list, even if rows still look selected.
			// Rows are always taken in index order, whatever the flag passed in.
			if (bs.Current != null)
			{
				foreach (DataGridViewRow dataGridViewRow in dataGridView1.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index))
				{
					try
					{
						if (dataGridViewRow.DataBoundItem != null)
							list.Add(dataGridViewRow.DataBoundItem as DisplayedRecordBaseTMTB);
					}
					catch (IndexOutOfRangeException)
					{
						// On rare ocassions the DataBoundItem property might go beyond the scope of the array. When this happens, just ignore the element.
					}
				}
			}
			return list;
		}

		/// <summary>
		/// The command executing (i.e. operational) code wants to know what records are currently selected in the dgw.
		/// We'll tell it local and remote records (like: guid, url).
		/// </summary>
		/// <param name="localRecords"></param>
		/// <param name="remoteRecords"></param>
		protected void getSelectedRecords(out Dictionary<System.Guid, HeavyResourceRecordInfo> localRecords, out Dictionary<System.Guid, HeavyResourceRecordInfo> remoteRecords)
		{
			remoteRecords = new Dictionary<System.Guid, HeavyResourceRecordInfo>();
			localRecords = new Dictionary<System.Guid, HeavyResourceRecordInfo>();
			foreach (DisplayedRecordBaseTMTB allRecord in SelectedRecords)
			{
				GlobalInfo info = allRecord.GetInfo();
				// A server record counts as remote only when its URL differs from the server this
				// control shows.
				bool isRemote = allRecord.Location == LocationState.RemoteServer && info.Url != ServerURL;
				bool isQTerm = ((info as TBGlobalInfo) != null) ? ((TBGlobalInfo)info).IsQTerm : false;
				HeavyResourceRecordInfo recordInfo = new HeavyResourceRecordInfo(allRecord, !string.IsNullOrEmpty(info.MasterServerUrl), isRemote, isQTerm);
				// local or offline
				if (allRecord.Location == LocationState.Local || allRecord.Location == LocationState.Offline)
					localRecords.Add(info.Guid, recordInfo);
				// remote
				else
					remoteRecords.Add(info.Guid, recordInfo);
			}
		}

		/// <summary>
		/// The command executing (i.e. operational) code wants to get the server reference data.
		/// </summary>
		protected T getResourceInfo<T>(HeavyResourceRecordInfo record) where T : GlobalInfo
		{
			GlobalInfo info = (record.Info as DisplayedRecordBaseTMTB).GetInfo();
			return info as T;
		}

		/// <summary>
		/// Gets the established rank of this resource in the current project. Returns 1000 to indicate "irrelevant".
		/// Good for muse, termbase, and first mt engine list. Not for tm, tb, first mt engine (special).
		/// </summary>
		protected virtual int GetResourceRankInCurrentProject(GlobalInfo g)
		{
			// 1000 means "irrelevant". DefineProjectState treats any rank of 1000 or more as
			// not in the project.
			if (activeProjectInfos == null)
				return 1000;

			string languageCode = null;
			if (this.myResourceType == HeavyResourceTypes.TM || this.myResourceType == HeavyResourceTypes.TB)
				languageCode = activeProjectInfos.CurrentTargetLangCode;

			return resourcesInCurrentProject.GetResourceRank(languageCode, g);
		}

		protected virtual ProjectState DefineProjectState(int rank, Guid resourceGuid)
		{
			// not related?
			if (rank >= 1000)
				return ProjectState.NotAdded;

			return ProjectState.Added;
		}

		/// <summary>
		/// Decides if the heavy resource is part of the current project (current languages!!!,
		/// which would be affected by "Add *** (project)"). Good for tm and tb. Not for the others.
		/// Use GetResourceRankInCurrentProject when appropriate.
		/// </summary>
		protected bool IsResourcePartOfCurrentProject(GlobalInfo g)
		{
			if (activeProjectInfos == null)
				return false;

			string languageCode = null;
			if (this.myResourceType == HeavyResourceTypes.TM || this.myResourceType == HeavyResourceTypes.TB)
				languageCode = activeProjectInfos.CurrentTargetLangCode;

			return resourcesInCurrentProject.ContainsResource(languageCode, g);
		}

		#endregion

		public void SuspendListRefresh()
		{
			listRefreshSuspended = true;
		}

		public void CommitListRefresh()
		{
			listRefreshSuspended = false;
			InitList(false);
		}

		private void HeavyResourceControl_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible && this.anyPendingRefreshDuringInvisibility)
			{
				this.InitList(false);
			}

			this.arrangeGrid(sender, e);
		}

		/// <summary>
		/// Reloads the whole list, the server resources included (134's Muse list and 136's TM settings list call it after a change).
		/// </summary>
		public void InitList()
		{
			InitList(true);
		}

		/// <summary>
		/// Call this.
		/// </summary>
		public void InitList(bool reloadServerItems)
		{
			
			if (IsDisposed)
				return; // oh well
			
			// InitList may be called from a background thread; this re-enters it synchronously on
			// the UI thread, and every later step runs only there.
			if (Bridarix.Utils.InvokeHelper.SyncInvokeIfRequiredAndReturnTrueIfDone(this, () => this.InitList(reloadServerItems)))
				return;

			// While hidden, only the request is remembered and the reload flag is kept for when
			// the control is shown again. A server reload asked for by any hidden call is kept.
			if (!Visible)
			{
				this.reloadServerItemsAfterShow = (this.anyPendingRefreshDuringInvisibility && this.reloadServerItemsAfterShow) || reloadServerItems;
				this.anyPendingRefreshDuringInvisibility = true;
				return;
			}

			// A suspended refresh is dropped, not queued; CommitListRefresh clears the flag and
			// then triggers a local refresh.
			if (this.listRefreshSuspended)
				return;

			// The first visible refresh after hiding combines the caller's reload flag with the
			// stored one, so a pending server reload is not lost when a local-only refresh shows
			// up first.
			if (this.anyPendingRefreshDuringInvisibility)
			{
				this.anyPendingRefreshDuringInvisibility = false;
				reloadServerItems = reloadServerItems || this.reloadServerItemsAfterShow;
			}

			// The server URL is never null from this point on, so later comparisons against it and
			// calls to Defines.IsMyComputerUrl get a string.
			if (ServerURL == null)
			{
				ServerURL = "local client";
			}

			// The selection is captured before the background rebuild, because the rebuild clears
			// the list under the binding source. forceLastselection, when set, takes priority and
			// is cleared once the list is back.
			DisplayedRecordBase lastselection = CurrentRecord;
			if (forceLastselection != null)
				lastselection = forceLastselection;

			// The background half only rebuilds dataList under its lock. All grid, binding and
			// status work stays in the foreground half, which the executor runs afterwards.
			Action doInBackground = () => buidDataListFromResources(reloadServerItems);
			Action doInForeground = delegate
			{
				using (new CursorChanger(Cursors.WaitCursor))
				{
					try
					{
						this.SetStatusDisplayControlStatus(ResourceListControllerStatus.Executing);
						updateGUIbasedOnDataList(lastselection);
					}
					finally
					{
						this.SetStatusDisplayControlStatus(ResourceListControllerStatus.ReadyOk);
					}
				}
			};

			// The busy status is shown at once, not only when the foreground part starts. The
			// foreground finally block always sets it back to ReadyOk, even if the update throws.
			this.SetStatusDisplayControlStatus(ResourceListControllerStatus.Executing);

			bgExecutor.RunTaskPair(doInBackground, doInForeground);
		}

		private void updateGUIbasedOnDataList(DisplayedRecordBase lastselection)
		{
			InitFilterBoxes();

			// Binding is suspended while the filtered list is rebuilt, so the grid does not
			// repaint or fire currency events for every added row.
			bs.SuspendBinding();
			ApplyFiltersOnDataList();
			bs.ResumeBinding();

			forceLastselection = null;
			// An empty list raises no currency change of its own, so the handler is called
			// directly to clear whatever depends on the current record.
			if (filteredSortedDataList.Count == 0)
				CurrentItemChanged(this, null);
			else if (lastselection != null)
			{
				var i = 0;
				foreach (DisplayedRecordBase rb in bs)
				{
					// The old record is found again by name and location, not by reference,
					// because the rebuild creates new record objects. If it is not found, the
					// position stays where the binding source left it.
					if (rb.Name == lastselection.Name && rb.Location == lastselection.Location)
					{
						bs.Position = i;
						break;
					}
					++i;
				}
			}
			UpdateCommandUI();
			if (ListRefreshed != null)
				ListRefreshed(this, new EventArgs());

		}

		private void buidDataListFromResources(bool reloadServerItems)
		{
			List<GlobalInfo> infosInCurrentProject = null;
			// Collect the "primary" identifiers.
			HashSet<Guid> primales = new HashSet<Guid>();

			if (activeProjectInfos != null)
			{
				// The project membership table is rebuilt from scratch on every refresh, on the
				// background thread.
				this.resourcesInCurrentProject.Clear();

				if (activeProjectInfos.IsLocal)
				{
					// get the specific skeleton data
					infosInCurrentProject = new List<GlobalInfo>();
					foreach (ResourceProjectInfo rp in this.ResourceProjectManager.GetProjectinfos())
					{
						string key = null;
						int rank = -1;

						if (rp is TMProjectInfo)
						{
							var tmProjInfo = (TMProjectInfo)rp;
							key = tmProjInfo.LanguageCode;
							if (tmProjInfo.IsPrimary)
								primales.Add(rp.Guid);
						}
						else if (rp is TBProjectInfo)
						{
							var tbProjInfo = (TBProjectInfo)rp;
							key = tbProjInfo.TargetLanguage;
							rank = tbProjInfo.Rank;
							if (tbProjInfo.IsPrimary)
								primales.Add(rp.Guid);
						}
						this.resourcesInCurrentProject.AddResource(key, rp.GenericGlobalInfo, rank);
						// A resource with no language key, such as a Muse, is always shown. Keyed
						// ones are shown only in all-languages mode or when the key matches the
						// current target language.
						if (key == null || activeProjectInfos.AllLanguagesMode || key == activeProjectInfos.CurrentTargetLangCode)
							infosInCurrentProject.Add(rp.GenericGlobalInfo);
					}

					primaryResourceGuids = GetPrimaryResourceGuids();
					masterResourceGuids = GetMasterResourceGuids();
				}
				else
				{
					primaryResourceGuids = new List<Guid>();
					masterResourceGuids = new List<Guid>();

					HeavyResourceServerInfos serverInfos = null;
					foreach (RentaZo.Networking.Common.HeavyResourceInfo remoteInfo in this.serverProjectResourceCollection)
					{
						string key = null;

						if (myResourceType == HeavyResourceTypes.TM)
						{
							// Server info is fetched at most once per refresh, and only when some
							// remote entry lacks a language code.
							if (string.IsNullOrEmpty(remoteInfo.LanguageCode))
							{
								// Do an item-by-item checking
								if (serverInfos == null)
									serverInfos = ServerManager.GetServerInfos(new HeavyResourceFilterInfo { SourceLangCode = activeProjectInfos.SourceLangCode,
										TargetLangCode = "", LazyLanguageCheck = true, OnlyPublished = (activeProjectInfos != null)}, ServerProjectGuid);
								// The indexer result can be null; in that case the entry keeps its
								// empty code and gets no language key.
								TMGlobalInfo tmg = ((TMGlobalInfoCollection)serverInfos.GlobalInfos)[remoteInfo.Guid, ResourceType.TM];
								if (tmg != null)
								{// older servers contains only the resourceId
									remoteInfo.LanguageCode = tmg.LanguagePair.Target.LangCode;
									// If Spanish is configured at the server, and the project has Spanish(Spain), take the project's.
									if (activeProjectInfos.TargetLangCodes.Contains(remoteInfo.LanguageCode) == false)
									{
										foreach (string lan in activeProjectInfos.TargetLangCodes)
										{
											if (Language.GetMajorLang(lan) == Language.GetMajorLang(tmg.LanguagePair.Target.LangCode))
											{
												remoteInfo.LanguageCode = lan;
												break;
											}
										}
									}
								}
							}
							key = remoteInfo.LanguageCode;
						}
						else if (myResourceType == HeavyResourceTypes.TB)
						{
							key = remoteInfo.LanguageCode;
						}

						if (remoteInfo.IsPrimary)
							primales.Add(remoteInfo.Guid);
						// Every remote entry is registered as TM type, whatever this control's
						// resource kind is.
						this.resourcesInCurrentProject.AddResource(key, remoteInfo.Guid, ResourceType.TM, -1);
						if (myResourceType == HeavyResourceTypes.TM)
						{
							if (activeProjectInfos.AllLanguagesMode || activeProjectInfos.CurrentTargetLangCode == remoteInfo.LanguageCode)
							{
								if (remoteInfo.IsPrimary)
									primaryResourceGuids.Add(remoteInfo.Guid);
								if (remoteInfo.IsMaster)
									masterResourceGuids.Add(remoteInfo.Guid);
							}
						}
						else
						{
							if (activeProjectInfos.AllLanguagesMode || activeProjectInfos.CurrentTargetLangCode == remoteInfo.LanguageCode)
							{
								// Non-TM kinds guard against duplicate primaries; the TM branch
								// adds without checking.
								if (remoteInfo.IsPrimary && !primaryResourceGuids.Contains(remoteInfo.Guid))
									primaryResourceGuids.Add(remoteInfo.Guid);
							}
						}
					}
				}

			}
			else
			{
				primaryResourceGuids = new List<Guid>();
			}

			this.primaryResourcesCount = primales.Count;

			this.OnResourceListChanged();

			// The lock covers the whole rebuild. An early return on a too-old server leaves
			// dataList empty.
			lock (dataListCriticalSection)
			{
				// rebuild data list
				dataList.Clear();

				if (HeavyResourceTypeHelper.IsMuse(myResourceType) && !Defines.IsMyComputerUrl(ServerURL))
				{
					bool isVersionOk = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.OnlineMuse, ServerURL);
					if (!isVersionOk)
						return;
				}

				bool isLocalServerRetainMuse = !Defines.IsMyComputerUrl(ServerURL) && RetrainMuseMode;

				if (activeProjectInfos == null || activeProjectInfos.IsLocal)
				{
					if (!isLocalServerRetainMuse)
						AddLocalItems();
				}

				AddServerItems(reloadServerItems);

				// Order matters: local, server and pinned items are added first, then project
				// items only for Guids not already listed.
				if (activeProjectInfos == null || activeProjectInfos.IsLocal)
					AddPinnedItems();

				if (infosInCurrentProject != null)
					AddProjectItems(infosInCurrentProject);

				foreach (DisplayedRecordBaseTMTB t in dataList)
				{
					// Records already busy keep their state. Others still in use elsewhere
					// are shown as busy.
					if (t.OpState != OperationState.Busy && HeavyResourceUsageStatus.Instance.QueryResourceUse(t.GetInfo().Guid))
					{
						t.OpState = OperationState.Busy;
					}
				}
			}
		}

		/// <summary>
		/// Called from buidDataListFromResources. The default implementation does nothing - has no minimal version requirements.
		/// </summary>
		protected virtual void OnResourceListChanged()
		{
		}

		private void AddProjectItems(List<GlobalInfo> resourcesInCurrentProject)
		{
			foreach (GlobalInfo globalInfo in resourcesInCurrentProject)
			{
				bool exists = false;
				foreach (DisplayedRecordBaseTMTB item in dataList)
				{
					GlobalInfo g = item.GetInfo();
					if (g.Guid == globalInfo.Guid)
					{
						// A matching Guid with a different type is not treated as the same
						// resource. The listed item is only marked not in the project, and no project record
						// is added for it.
						if (g.Type == globalInfo.Type)
							exists = true;
						else
							item.PartOfProject = ProjectState.NotAdded;
						break;
					}
				}

				if (!exists)
				{
					PublishState initialPublish = PublishState.NotPublished;
					if (globalInfo.IsLocal())
					{
						initialPublish = PublishState.Local;
					}
					this.AddNewRecordsWithRank(globalInfo, initialPublish, PinState.Pinned, null);
				}
			}
		}

		#endregion
	}
}
