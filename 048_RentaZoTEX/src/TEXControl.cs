/*
 * Hosts a grid of term candidates next to an occurrence panel and a termbase results panel, and
 * ties them together through event handlers. The constructor loads the options first and then
 * builds the designer layout and the timers. After localization it stops early at design time;
 * otherwise it creates the grid and the occurrence control in code, registers commands and
 * shortcuts, and subscribes to the child controls' events. It then prepares the insert/overwrite
 * status item and the target-language list, and hides the link commands when ribbon links are
 * turned off. Dispose undoes these subscriptions, disposes the timers, the components and the
 * grid, and clears the references, so the grid-based properties return null afterwards.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Data;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.FancyControls;
using RentaZo.TEX.CustomControls;
using RentaZo.TEX.Data;
using RentaZo.Common.LightResources.KeyboardShortcuts;

namespace RentaZo.TEX
{
	/// <summary>
	/// The TEX control.
	/// </summary>
	[DesignerCategory("UserControl")]
	public partial class TEXControl : DocumentControl, IUndoable, RentaZo.Controls.ISegmentPairExampleSourceControlEx, RentaZo.Controls.ISegmentPairSourceControlEx, RentaZo.Controls.IEditableControlEx, MouseSB.ISB
	{
		#region Instance fields

		/// <summary>
		/// Exposed through DataBinder; Dispose sets it back to null, so callers reading it after
		/// disposal get null.
		/// </summary>
		private TEXCandidateGridDataBinder dataBinder = null;

		/// <summary>
		/// I control to focus when we are focusing the control (focusing is scrolling in some sense).
		/// </summary>
		private Control controlToScroll = null;
		
		/// <summary>
		/// Captured in the constructor from the language list's selection, which starts at the
		/// project's current target language.
		/// </summary>
		private string currentTargetLang;
		/// <summary>
		/// Whether we are working in the overwrite mode (otherwise insert).
		/// </summary>
        private bool overwriteMode = false;
        /// <summary>
        /// Starts true, and the constructor also sets OccurrenceActive to true after the commands
        /// are registered.
        /// </summary>
        private bool occurrenceActive = true;
        /// <summary>
        /// Readonly, so this list instance and the redo list below are never replaced; only their
        /// contents can change.
        /// </summary>
        private readonly List<IRowUndoRedoItem> rowUndoList = new List<IRowUndoRedoItem>();
		private readonly List<IRowUndoRedoItem> rowRedoList = new List<IRowUndoRedoItem>();

		/// <summary>
		/// Built in the constructor, with a tooltip that names the ToggleInsert shortcut when one
		/// exists; its Click subscription is removed in Dispose.
		/// </summary>
		private readonly ToolStripStatusLabel statusStripItemInsOvr;
		private readonly TEXStatusBarInfo texStatusBarInfo;
        /// <summary>
        /// Loaded before InitializeComponent, so it is available to everything that follows in the
        /// constructor; the same instance is later handed to tbResultsControl.
        /// </summary>
        internal TEXOptions options;
        private TEXCandidateStepper candidateStepper;
		private List<int> rowNumsToFlush = new List<int>();
        /// <summary>
        /// Assigned once in the constructor with this control as its owner; the grid is registered
        /// with it there and removed from it in Dispose.
        /// </summary>
        private readonly MouseSB.SBH _SBH;
		private bool prevMinimized = false;
		private bool minimized = false;
		#endregion

		#region Timers
		/// <summary>
		/// Delay before we flush a candidate to be dropped, in milliseconds.
		/// </summary>
		private const int rowFlushDelay = 1500;
		/// <summary>
		/// Delay before we change to new results after some change, in milliseconds.
		/// </summary>
		private const int resultUpdateDelay = 200;
		/// <summary>
		/// The timer that will flush the candidate to be dropped after the delay.
		/// </summary>
		private System.Windows.Forms.Timer rowFlusherTimer;
		/// <summary>
		/// The timer that will update results after the delay.
		/// </summary>
		private System.Windows.Forms.Timer resultUpdaterTimer;
		#endregion

		#region Screen controls

		#region UI
		/// <summary>
		/// Dispose runs its managed cleanup only when this container is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected RentaZo.Controls.GradientPanel gradientPanel;
		protected System.Windows.Forms.Panel panelMiddleCommands;
		protected System.Windows.Forms.Label lblShortcutGoTo;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkGoTo;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAddSourceAsExample;
		protected System.Windows.Forms.Label lblShortcutAddSourceAsExample;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAddTargetAsExample;
		protected System.Windows.Forms.Label lblShortcutAddTargetAsExample;
		protected System.Windows.Forms.Label lblTBResults;
		protected System.Windows.Forms.Label lblOccurrences;
		protected System.Windows.Forms.Label lblTBNavigation;
		protected System.Windows.Forms.Label lblOccurrencesNavigation;
		private System.Windows.Forms.SplitContainer splitterWholePage;
		private System.Windows.Forms.SplitContainer splitterBottom;
		protected System.Windows.Forms.Panel panelTopCommand;
		protected System.Windows.Forms.Label lblShortcutToggleOccurrenceTB;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkToggleOccurrenceTBResults;
		/// <summary>
		/// Filled with the project's target language codes; it is disabled when it offers exactly
		/// one language, because there is nothing to switch to.
		/// </summary>
		private RentaZo.Controls.LanguageControl targetLangList;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkAcceptedItemsLookup;
		protected System.Windows.Forms.Label lblShortcutAddAsStopword;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAddAsStopword;
		protected System.Windows.Forms.Label lblShortcutUnmerge;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkUnmerge;
		protected System.Windows.Forms.Label lblShortcutMergeCandidates;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkMergeCandidates;
		protected System.Windows.Forms.Label lblShortcutHideUnhideShorter;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkHideUnhideShorter;
		protected System.Windows.Forms.Label lblShortcutDrop;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkDrop;
		protected System.Windows.Forms.Label lblShortcutAcceptAsTerm;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAcceptAsTerm;
		protected System.Windows.Forms.Label lblShortcutSelectAllRows;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkSelectAllRows;
		/// <summary>
		/// TEX grid
		/// </summary>
		protected TEXCandidateGrid grid;
		/// <summary>
		/// Panel to hold concordance.
		/// </summary>
		private System.Windows.Forms.Panel pnlOccurrences;
		/// <summary>
		/// Briefly attached to the control itself during localization, then assigned to the grid as
		/// the grid's context menu.
		/// </summary>
		private RentaZo.Controls.ContextMenuStripEx contextMenuStripTEXCandidateGrid;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem m_MergeCandidates;
		private System.Windows.Forms.ToolStripMenuItem m_Unmerge;
		private System.Windows.Forms.ToolStripMenuItem m_SelectAllRows;
		private System.Windows.Forms.ToolStripMenuItem m_AcceptAsTerm;
		private System.Windows.Forms.ToolStripMenuItem m_Drop;
		private System.Windows.Forms.ToolStripMenuItem m_AddAsStopword;
		private System.Windows.Forms.ToolStripMenuItem m_Resort;
		private System.Windows.Forms.ToolStripMenuItem m_ToggleOccurrenceTBResults;
		private System.Windows.Forms.ToolStripMenuItem m_Concordance;
		private System.Windows.Forms.ToolStripMenuItem m_HideUnhideShorter;
		private System.Windows.Forms.ToolStripMenuItem m_PrefixMergeHide;
		private System.Windows.Forms.Integration.ElementHost filterHost;
		/// <summary>
		/// Its OnFiltering, OnResultFocusNeeded and OnResort handlers are removed in Dispose.
		/// </summary>
		private RentaZo.TEX.CustomControls.TEXFilterPanelControl filterPanelControl;
		private TBResultsControl tbResultsControl;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem m_RevertSource;
		private System.Windows.Forms.Panel header;
		/// <summary>
		/// These header buttons get localized tooltips from setHeaderTooltips, except the source
		/// and target column headers.
		/// </summary>
		private System.Windows.Forms.CustomButton headerCount;
		private System.Windows.Forms.CustomButton headerStatus;
		private System.Windows.Forms.CustomButton headerScore;
		private System.Windows.Forms.CustomButton headerHides;
		private System.Windows.Forms.CustomButton headerTarget;
		private System.Windows.Forms.CustomButton headerSource;
		private System.Windows.Forms.CustomButton headerLength;
		private System.Windows.Forms.CustomButton headerTargetExample;
		private System.Windows.Forms.CustomButton headerSourceExample;
		private System.Windows.Forms.ToolTip tooltipForHeaders;
		private Label lblWidthTest;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem m_Copy;
		private System.Windows.Forms.ToolStripMenuItem m_Cut;
		private System.Windows.Forms.ToolStripMenuItem m_Paste;
		private System.Windows.Forms.ToolStripMenuItem m_ToggleCase;
		private System.Windows.Forms.ToolStripMenuItem m_InsertSymbol;
		private System.Windows.Forms.ToolStripMenuItem m_SelectAll;
		protected System.Windows.Forms.Label lblShortcutPrefixMergeHide;
		protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkPrefixMergeHide;

		/// <summary>
		/// Parent of the grid; the header's starting width is taken from this panel's client width.
		/// </summary>
		private System.Windows.Forms.Panel pnlGrid;
		/// <summary>
		/// Created in code after the design-time check, so it does not exist while the control is
		/// shown in the designer.
		/// </summary>
		private OccurrenceControl occurrenceControl;
        private Panel pnlOccurrenceSource;
        private Label lblSourceVal;
        private Label lblSource;
		private ImageButton imgButtonRestartSession;
		private ImageButton imgButtonExportToTB;
		private ImageButton imgButtonLookupTermsNow;
		private System.Windows.Forms.ImageList imgSortUpDn;
		private ToolStripMenuItem m_CopySourceToTarget;
		private ToolStripMenuItem m_CopySelectionToTarget;
		private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ImageButton imgButtonExportToTaas;
        private TableLayoutPanel leftMiddleCommands;
        private FlowLayoutPanel leftCommands3;
        private FlowLayoutPanel leftCommands4;
        private FlowLayoutPanel leftCommands2;
        private FlowLayoutPanel leftCommands1;
        private TableLayoutPanel rightMiddleCommands;
        private FlowLayoutPanel rightCommands1;
		#endregion

		#endregion

		#region Instance properties

		/// <summary>
		/// Returns the instance built in the constructor; the constructor uses it to register the
		/// grid.
		/// </summary>
		public MouseSB.SBH SBH
		{
			get
			{
				return _SBH;
			}
		}

		/// <summary>
		/// Language pair, NOT to be confused with the source and target languages! This concerns which
		/// language pair to make searches in (in the TB, but later to the MT, dict, web linguist...).
		/// </summary>
		public LanguagePair LanguagePair
		{
			// Builds a new pair from the grid's source and target languages on every call. It
			// returns null while the grid does not exist, which is the case at design time and
			// after Dispose.
			get
			{
				if (grid != null)
					return new LanguagePair(grid.SrcLang, grid.TrgLang);
				else
					return null;
			}
		}

		/// <summary>
		/// Set active row behavior
		/// </summary>
		public ActiveRowBehaviors ActiveRowBehavior
		{
			// Write-only and forwarded straight to the grid, so the grid must already exist when
			// it is set.
			set { grid.ActiveRowBehavior = value; }
		}

		/// <summary>
		/// Data binder, no comments needed
		/// </summary>
		public TEXCandidateGridDataBinder DataBinder
		{
			get { return dataBinder; }
		}

		#endregion

		#region Construction and general control init

		/// <summary>
		/// Creates a new TEX control.
		/// </summary>
		public TEXControl()
			: base()
		{
            // Options must be loaded before anything below reads them, including the
            // tbResultsControl assignment further down.
            options = TEXOptions.Load();
            InitializeComponent();
			setupTimers();

			// manage overall header panel for resizing support
			header.Location = new Point(0, 0);
			// The header spans the full width of pnlGrid and is as tall as one header button;
			// anchoring it left and right makes it stretch when the panel resizes.
			header.Size = new Size(pnlGrid.ClientRectangle.Width, headerScore.Height);
			header.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			// Tooltips are set here, before localization and before the design-time return, so the
			// designer shows them too.
			setHeaderTooltips(header);

			// The menu is attached only for the SetAllTexts call and detached right after. The
			// localizer sees the menu, but the control itself ends up with no context menu; the
			// grid receives the menu later.
			this.ContextMenuStrip = this.contextMenuStripTEXCandidateGrid;
			
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.ContextMenuStrip = null;
      
			base.localizeAndGetIconsContextMenu();

			// At design time construction ends here, so the grid, the occurrence control, the SBH
			// instance, the commands and the event wiring are never created.
			if (Bridarix.Utils.DesignHelper.IsDesigning()) return;

			grid = new TEXCandidateGrid();
			// Uses the TEX-specific active-row setting when it has a value, and falls back to the
			// general layout setting when it is null.
			grid.ActiveRowBehavior = MQLayoutSettings.Instance.ActiveRowBehaviorInTEX ?? MQLayoutSettings.Instance.ActiveRowBehavior;
			this.pnlGrid.Controls.Add(this.grid);
			this.grid.BackColor = System.Drawing.SystemColors.Control;
			this.grid.ContextMenuStrip = this.contextMenuStripTEXCandidateGrid;
			this.grid.DisableAutoScroll = false;
			this.grid.Location = new System.Drawing.Point(34, 50);
			this.grid.Name = "grid";
			this.grid.ReadOnly = false;
			this.grid.Size = new System.Drawing.Size(618, 118);

			this.occurrenceControl = new OccurrenceControl();
			this.pnlOccurrences.Controls.Add(this.occurrenceControl);
            this.occurrenceControl.BackColor = System.Drawing.SystemColors.Window;
			// Docked to fill pnlOccurrences, so the fixed Location and Size set below only matter
			// until the first layout pass.
			this.occurrenceControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.occurrenceControl.Location = new System.Drawing.Point(0, 0);
			this.occurrenceControl.Margin = new System.Windows.Forms.Padding(0);
			this.occurrenceControl.Name = "occurrenceControl";
			this.occurrenceControl.OverwriteMode = false;
			this.occurrenceControl.Size = new System.Drawing.Size(320, 140);

			// Must be created before the grid is registered with it further down.
			this._SBH = new MouseSB.SBH(this);

			// hide the border of the grid
			grid.BorderStyle = BorderStyle.None;

			// Second localization pass, which covers the grid and the occurrence control that were
			// added after the first pass.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Commands are registered and the command table initialized before the context menu's
			// shortcut strings are refreshed, so the menu can show the current key bindings.
			CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this);

			this.InitCommandTable();
			CommandManager.Instance.CommandShortcutManager.UpdateContextMenuShortcutStrings(this.contextMenuStripTEXCandidateGrid);
			OccurrenceActive = true;
            
			this.tbResultsControl.Options = this.options;
			// The termbase results control and the occurrence control both report grid switches to
			// the same onOccurrenceGridChanged handler.
			this.tbResultsControl.ActiveOccurrenceGridChanged += new ActiveOccurrenceGridHandler(this.onOccurrenceGridChanged);
            this.occurrenceControl.ActiveRowChanged += new System.EventHandler(this.onOccurrenceActiveRowChanged);
			this.occurrenceControl.ActiveOccurrenceGridChanged += new ActiveOccurrenceGridHandler(this.onOccurrenceGridChanged);
            this.occurrenceControl.OnAddSourceAsExampleInvoked += onAddSourceAsExampleInvoked;
            this.occurrenceControl.OnAddTargetAsExampleInvoked += onAddTargetAsExampleInvoked;
            this.occurrenceControl.OnAddAsTargetInvoked += onAddAsTargetInvoked;
			// Registered after the grid has been created and added to pnlGrid.
			SBH.AddControlToSB(this.grid);

			// row enter & selection change are required for command handling, since calling these commands too late
			// will mess things up...
            this.grid.RowEnter += new RentaZo.Controls.GridContainer<RentaZo.TEX.Data.Candidate, TEXCandidateRow>.RowEnterEventHandler(this.onRowEnter);
            // Selection, column, undo/redo and hide/unhide changes in the grid are all routed to
            // handlers on this control.
            this.grid.SelectionChanged += new TEXCandidateGrid.SelectionChangedHandler(this.onSelectionChanged);
            this.grid.ColumnChanged += new TEXCandidateGrid.ColumnChangedHandler(this.onColumnChanged);
			this.grid.UndoRedoChanged += new TEXCandidateGrid.UndoRedoChangedHandler(this.onUndoRedoChanged);
			this.grid.HideUnhideClicked += new TEXCandidateGrid.HideUnhideClickedHandler(this.onHideUnhideClicked);

            this.grid.OrigLblDoubleClick += new EventHandler(this.grid_OrigLblDoubleClick);
			// A ToolStripStatusLabelEx with a right-hand border; clicking it calls
			// onStatusStripItemInsOvrClick.
			this.statusStripItemInsOvr = new ToolStripStatusLabelEx();
			this.statusStripItemInsOvr.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.statusStripItemInsOvr.Click += new EventHandler(this.onStatusStripItemInsOvrClick);
			string strScw = null;
			// Takes the first shortcut entry whose CommandId is ToggleInsert and stops searching.
			// The entry is cast to ShortcutItem, so a matching entry of any other type would throw
			// InvalidCastException.
			foreach (CommandShortcutItem item in CommandManager.Instance.CommandShortcutManager.CommandShortcutList.CommandItems)
			{
				if (item.CommandId == "ToggleInsert")
				{
					strScw = ((ShortcutItem)item).ShortcutKey.ToString();
					break;
				}
			}
			// With no shortcut found, the plain resource text is used. Otherwise the WithShortcut
			// resource serves as a format string whose placeholder receives the shortcut key text.
			if (string.IsNullOrEmpty(strScw)) 
				statusStripItemInsOvr.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.NoShortcut");
			else
			{
				string toolTip =  RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.WithShortcut");
				toolTip = string.Format(toolTip, strScw); 
				statusStripItemInsOvr.ToolTipText = toolTip;
			}
			
			// activating the insert/overwrite feature
			this.texStatusBarInfo = new RentaZo.TEX.TEXStatusBarInfo();

			// The list is initialized from the current project, so a project must be open at
			// construction time.
			this.targetLangList.Initialize(MQApp.Instance.CurrentProject.TargetLangCodes.ToArray(), false);
			this.targetLangList.SelectedLanguage = MQApp.Instance.CurrentProject.CurrentTargetLang;
			if (targetLangList.SupportedLanguages.Length == 1) this.targetLangList.Enabled = false;
			// Reads the selected language back from the list rather than from the project, so the
			// stored code matches what the list actually shows.
			currentTargetLang = this.targetLangList.SelectedLanguage.LangCode;
            // Each of the four header image buttons gets its own click handler.
            imgButtonRestartSession.Click += imgButtonRestartSession_Click;
			imgButtonLookupTermsNow.Click += imgButtonLookupTermsNow_Click;
			imgButtonExportToTB.Click += imgButtonExportToTB_Click;
			imgButtonExportToTaas.Click += imgButtonExportToTaas_Click;

			// With ribbon links off, the command links, their shortcut labels and the four image
			// buttons are hidden. The go-to and add-as-example links stay visible, and
			// doArrangeTopCommandPanel then lays out the top command panel again.
			if (!UserApplicationData.Instance.RibbonShowLinks)
			{
				this.lnkSelectAllRows.Visible = false;
				this.lnkAcceptAsTerm.Visible = false;
				this.lnkDrop.Visible = false;
				this.lnkMergeCandidates.Visible = false;
				this.lnkUnmerge.Visible = false;
				this.lnkPrefixMergeHide.Visible = false;
				this.lnkHideUnhideShorter.Visible = false;
				this.lnkAddAsStopword.Visible = false;
				this.lnkToggleOccurrenceTBResults.Visible = false;
				this.imgButtonExportToTB.Visible = false;
				this.imgButtonExportToTaas.Visible = false;
				this.imgButtonLookupTermsNow.Visible = false;
				this.imgButtonRestartSession.Visible = false;

				this.lblShortcutSelectAllRows.Visible = false;
				this.lblShortcutDrop.Visible = false;
				this.lblShortcutAcceptAsTerm.Visible = false;
				this.lblShortcutMergeCandidates.Visible = false;
				this.lblShortcutUnmerge.Visible = false;
				this.lblShortcutPrefixMergeHide.Visible = false;
				this.lblShortcutHideUnhideShorter.Visible = false;
				this.lblShortcutAddAsStopword.Visible = false;
				this.lblShortcutToggleOccurrenceTB.Visible = false;

				this.doArrangeTopCommandPanel();
			}
		}

		#endregion

		/// <summary>
		/// This function handles the tooltips of the headers.
		/// It finds and sets the tooltips of the header buttons, and gets their text from the RentaZoResourceManager.
		/// </summary>
		/// <param name="header"></param>
		private void setHeaderTooltips(Panel header) {
			// Looks only at the panel's direct children and only at those that are Buttons or
			// derive from Button. Each tooltip resource key is built from the button name, so
			// headerScore reads "TexControl.header.headerScore".
			foreach (Control c in header.Controls)
			{
				Button butt = c as Button;
				if (butt != null)
				{
					string[] noSetHeaders = { "headerSource", "headerSourceExample", "headerTarget", "headerTargetExample" };
					if (!noSetHeaders.Contains(butt.Name))
					{
						tooltipForHeaders.SetToolTip(butt, RentaZoResourceManager.Instance.GetString("TexControl.header." + butt.Name));
					}
				}
			}
		}

		#region Command handling

		/// <summary>
		/// Looks up the command by id and updates its shortcut text; it does nothing when no
		/// command has that id.
		/// </summary>
		private void setShortCutText(string commandId, string text)
		{
			Command cmd = CommandManager.Instance.GetCommand(commandId);
			if (cmd != null)
			{
				cmd.UpdateShortcutKeyText(text);
			}
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Cleanup runs only when disposing and when components is not null; base.Dispose is called
		/// in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				this.statusStripItemInsOvr.Click -= new EventHandler(this.onStatusStripItemInsOvrClick);
				this.occurrenceControl.ActiveRowChanged -= new System.EventHandler(this.onOccurrenceActiveRowChanged);
				this.occurrenceControl.ActiveOccurrenceGridChanged -= new ActiveOccurrenceGridHandler(this.onOccurrenceGridChanged);
				this.occurrenceControl.OnAddSourceAsExampleInvoked -= onAddSourceAsExampleInvoked;
				this.occurrenceControl.OnAddTargetAsExampleInvoked -= onAddTargetAsExampleInvoked;
				this.tbResultsControl.ActiveOccurrenceGridChanged -= new ActiveOccurrenceGridHandler(this.onOccurrenceGridChanged);
				this.filterPanelControl.OnFiltering -= filterPanelControl_OnFiltering;
				this.filterPanelControl.OnResultFocusNeeded -= filterPanelControl_OnResultFocusNeeded;
				this.filterPanelControl.OnResort -= filterPanelControl_OnResort;
				// The grid is removed from SBH and its handlers are detached before the grid
				// itself is disposed below.
				SBH.RemoveControlFromSB(this.grid);
				this.grid.RowEnter -= new RentaZo.Controls.GridContainer<RentaZo.TEX.Data.Candidate, TEXCandidateRow>.RowEnterEventHandler(this.onRowEnter);
				this.grid.SelectionChanged -= new TEXCandidateGrid.SelectionChangedHandler(this.onSelectionChanged);
				this.grid.ColumnChanged -= new TEXCandidateGrid.ColumnChangedHandler(this.onColumnChanged);
				this.grid.UndoRedoChanged -= new TEXCandidateGrid.UndoRedoChangedHandler(this.onUndoRedoChanged);
				this.grid.HideUnhideClicked -= new TEXCandidateGrid.HideUnhideClickedHandler(this.onHideUnhideClicked);
				this.grid.OrigLblDoubleClick -= new EventHandler(this.grid_OrigLblDoubleClick);
				// Timers are disposed before the components container and the grid.
				disposeTimers();
				components.Dispose();
				if (grid != null)
					grid.Dispose();
				// After these fields are cleared, LanguagePair returns null and DataBinder returns
				// null.
				document = null;
				dataBinder = null;
				grid = null;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
