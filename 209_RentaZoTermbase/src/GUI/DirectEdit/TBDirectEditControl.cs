/*
 * Hosts a Windows Forms grid for editing termbase entries directly, with an entry editor and a
 * history pane below it, in either a normal mode that counts entries through the document's
 * direct-edit handler or a duplicate mode that counts an in-memory list of duplicate wrappers. The
 * constructor builds and localizes the components, sets up commands and the duplicate panel, binds
 * a CurrencyManager to the entries view and creates the dictionaries that track deleted and
 * pending-deletion rows. OnLoad then selects the first row when entries exist, lays out the child
 * controls by hand, sets their anchors and sizes the vertical scroll bar from the entry count.
 * Toggling the image-download option can reload the current entry with its images loaded
 * synchronously.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.MTInterfaces;
using RentaZo.Security.Client;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Termbase.Common;
using RentaZo.Controls.Grids;
using RentaZo.ApplicationFramework;
using RentaZo.LightResources;
using RentaZo.LightResources.KeyboardShortcuts;
using RentaZo.Common;
using RentaZo.Common.Job;
using LanguageControl = RentaZo.Controls.LanguageControl;


namespace RentaZo.Termbase.GUI.DirectEdit
{
    public partial class TBDirectEditControl : DocumentControl
    {
        private bool initialized;

        protected VScrollBar vScrollBar;
        private int offset;

        //we keep track of the position of deleted rows (this dictionary holds the deleted entry IDs and their corresponting positions) in order to be able to
        //refresh the data table without actually commiting the deletion:
        private Dictionary<int, int> deletedEntryPositions;

        //we also keep track of the deletion of rows while saving (this dictionary holds the pending deletion entry IDs and their corresponting positions):
        private Dictionary<int, int> pendingDeletionEntryIds;

        //we keep track of the deleted rows at the row level as well (this dictionary holds the deleted entry IDs and their corresponting IDs):
        private Dictionary<int, int> deletedEntryIds;

        //we need to store new added rows temporarily:
        private int tempDeletedId;

        private bool calculateFirstPosition;

        private int firstPos;
        private int prevFirstPos;
        private int firstDisplayedEntryId;
        private int lastPos;
        private int prevLastPos;

        //at the first OnLoad, we need to keep track of the last selected position (or the first one, to be more precise)
        private SelectedPositionManager selectedPositionManager;

        private bool controlPressed;
        private bool shiftPressed;
        private bool canSelectRow;

        private int reviewableDeletedEntryId = -1;
        private bool historyVisible;
        private int entryWindowSize = 100;

        private int currentCellColumnIndex;

        private bool disableCellFormatting;

        private bool isLang1RTL;
        private bool isLang2RTL;

        /// <summary>
        /// Holds one background color for each of the four duplicate actions, so a duplicate
        /// entry's color follows from the action it is marked with.
        /// </summary>
        private Dictionary<DuplicatedTBEntryAction, Color> duplicatedEntryColorDictionary = new Dictionary<DuplicatedTBEntryAction, Color>()
        {
            { DuplicatedTBEntryAction.Master, Color.FromArgb(220, 255, 200) },
            { DuplicatedTBEntryAction.Merge, Color.FromArgb(255, 235, 204) },
            { DuplicatedTBEntryAction.Delete, Color.LightGray },
            { DuplicatedTBEntryAction.Skip, Color.White }
        };

        private ToolStripStatusLabel statusLabelForDuplicateMode = new ToolStripStatusLabelEx();

        private Random random = new Random();

        /// <summary>
        /// Never null: the SupportedLanguages setter always replaces it with a fresh collection.
        /// </summary>
        private StringCollection supportedLanguages = new StringCollection();

        /// <summary>
        /// Use TBDirectEditMode to turn on/off the duplicate functionality.
        /// Value TBEditControlMode.NormalMode presents direct edit based on the current TB selection;
        /// value TBEditControlMode.DuplicateMode shows the duplicate control panel and a list of duplicates that are ready to check.
        /// </summary>
        private TBEditControlMode TBEditMode;

        //we create a duplicate entry list for the Find Duplicates / Review Duplicates functionality:
        private List<DuplicatedTBEntryWrapper> duplicatedEntryList;
        private TBDuplicateFilterOptions duplicateFilterOptions;

        private string lang1 = "";
        private string lang2 = "";

        private int vScrollBarValue = -1;

        private bool keepLastModifyingInfoHistory;

        private bool keepMetadataHistory;

        private bool canClose = true;

        private Dictionary<int, DuplicatedTBEntryWrapper> entryGroupDict;

        private string prevFind = "";

        private LanguageControl languageControl1;
        private LanguageControl languageControl2;
        private EditTBEntryControl editTBEntryControl;
        private DataSet dataSet1;
        private DataTable dataTableEntries;
        private DataColumn colM;
        private DataColumn colID;
        private DataColumn colModAt;
        private DataColumn colModBy;
        private DataColumn colLang1;
        private DataColumn colLang2;
        private DataView dataViewEntries;
        private TBEntry curEntry;
        private TBEntry prevCurEntry;
        private bool prevCurEntryChanged;
        private DataRow curRow;
        private CurrencyManager currencyManager;
        private bool editing;
        private bool stopLangChanging;
        private Button btnHelp;
        private Label lblLangugae1;
        private Label lblLanguage2;
        private DisabledRichTextBox rtbHistory;
        private DataGridViewTextBoxColumn mDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn lang1DataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn lang2DataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn modifiedByDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn modifiedAtDataGridViewTextBoxColumn;
        private Label lblHistory;
        private Panel duplicateCommandPanel;
        private LinkLabelEx lnkMergeCurrent;
        private LinkLabelEx lnkMergeAll;
        private LinkLabelEx lnkMarkToSkip;
        private LinkLabelEx lnkMarkForDeletion;
        private LinkLabelEx lnkMarkForMerge;
        private LinkLabelEx lnkMarkAsMaster;
        private Label lblShortcutMarkSkip;
        private Label lblShortcutMarkDelete;
        private Label lblShortcutMarkMerge;
        private Label lblShortcutMarkMaster;
        private Label lblShortcutCommitAll;
        private Label lblShortcutCommitCurrent;
        private ToolBarEx toolBarEx1;
        private LinkLabelEx lnkBackToNormalMode;
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        /// <summary>
        /// Its ShouldDeferPaint callback is wired in the constructor, so whether painting is
        /// deferred depends on the current UI scope.
        /// </summary>
        private PaintDeferringDataGridView dataGridViewEx1;

        private bool closing;
        private bool disposed;

        private TBSearchResult firstResult;
        private TBSearchResult result;
        private int startIndex;
        private bool canReplace;
        private TBCaseMatchingPolicy findPrevCaseMatch;
        private TBManualMatchingPolicy findPrevMatchType;
        private bool findPrevSearchForward;
        private bool findPrevWrapAround;

        private bool wasThumb;
        private bool wasScroll;
        private bool filtered;
        private bool filtering;

        /// <summary>
        /// Explicit cast of the base document; a null document gives null, which is why OnLoad
        /// checks for null before using it.
        /// </summary>
        public TBDirectEditDocument Document
        {
            get { return (TBDirectEditDocument)this.document; }
        }

        public override string SelectedRibbonPageName
        {
            get
            {
                return "rpTBEditor";
            }
        }

        public override ShortcutContext ShortcutContext
        {
            get { return ShortcutContext.TermbaseEditor; }
        }

        /// <summary>
        /// Write-only; each assignment replaces the whole collection instead of appending to it,
        /// and null yields an empty collection, not a null field.
        /// </summary>
        public string[] SupportedLanguages
        {
            set
            {
                if (value == null)
                {
                    supportedLanguages = new StringCollection();
                    return;
                }
                supportedLanguages = new StringCollection();
                supportedLanguages.AddRange(value);
            }
        }

        /// <summary>
        /// The value must not be null, because both of its members are read without a check; source
        /// goes to the first language control and target to the second.
        /// </summary>
        public LanguagePair LanguagePair
        {
            set
            {
                languageControl1.SelectedLanguage = value.Source;
                languageControl2.SelectedLanguage = value.Target;
            }
        }

        private string selectedSourceTerm
        {
            get { return editTBEntryControl.SelectedSourceTerm; }
        }

        /// <summary>
        /// Normal mode asks the handler for its item count through the ITBExportHandler interface,
        /// and duplicate mode uses the duplicate list, which must be assigned before this is read
        /// in that mode; any other mode value throws.
        /// </summary>
        private int editedEntryCount
        {
            get
            {
                switch (TBEditMode)
                {
                    case TBEditControlMode.NormalMode:
                        return ((ITBExportHandler)Document.TBDirectEditHandler).ItemCount;
                    case TBEditControlMode.DuplicateMode:
                        return duplicatedEntryList.Count;
                    default:
                        throw new Exception("Unexpected tb edit mode");
                }
            }
        }

        /// <summary>
        /// Order matters here: components must exist before localization, commands and the
        /// duplicate panel are set up, and the tracking dictionaries and flags are set before
        /// setCommandStates reads the control state.
        /// </summary>
        public TBDirectEditControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            InitCommandTable();

            initDuplicateCommandPanelGUI();

            //Windows Forms CurrencyManager
            currencyManager = (CurrencyManager)this.BindingContext[dataViewEntries];

            // The lambda is evaluated each time the grid decides whether to paint, so painting is
            // held back only while a DisableThreadUIScope is active, not fixed once at
            // construction.
            dataGridViewEx1.ShouldDeferPaint = () => DisableThreadUIScope.IsInDisableThreadUIScope;

            //we need the Focus here, too:
            dataGridViewEx1.Focus();

            // -1 marks that no entry has been displayed at the top of the grid yet.
            firstDisplayedEntryId = -1;

            initialized = false;

            //we have to initialize the selectedPositionManager, as well:
            selectedPositionManager = new SelectedPositionManager(editTBEntryControl);

            // Created empty here so later deletion and refresh logic can rely on them being
            // non-null from the first load on.
            deletedEntryPositions = new Dictionary<int, int>();
            pendingDeletionEntryIds = new Dictionary<int, int>();
            deletedEntryIds = new Dictionary<int, int>();

            controlPressed = false;
            shiftPressed = false;
            canSelectRow = true;

            setCommandStates();

            editTBEntryControl.DownloadImagesCheckedChanged += this.editTBEntryControl_DownloadImagesCheckedChanged;
            this.dataGridViewEx1.CellMouseEnter += this.DataGridViewEx1_CellMouseEnter;

            // OJ-5216
            if (!SystemInformation.TerminalServerSession) // http://msdn.microsoft.com/en-us/library/system.windows.forms.systeminformation.terminalserversession.aspx
            {
                // DoubleBuffered is a protected member of DataGridView, so it is set through
                // reflection with non-public instance binding instead of directly.
                typeof(DataGridView).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty, null, this.dataGridViewEx1, new object[] { true });
            }

        }

        //this triggers reloading the datatable, or - more precisely - synchronizing the displayed info with the new settings:
        private void editTBEntryControl_DownloadImagesCheckedChanged(bool state, bool isImport)
        {
            if ((Document != null) && (Document.TBDirectEditHandler != null))
            {
                Document.TBDirectEditHandler.ReturnImages = state;
                if ((curEntry != null) && (!isImport))
                {
                    // The previous AsyncResources value is saved and written back after the
                    // reload, so only this one fetch is made synchronous and later loads keep
                    // their old behavior.
                    bool oldAsyncResources = Document.TBDirectEditHandler.AsyncResources;
                    Document.TBDirectEditHandler.AsyncResources = false; // we want the images loaded synchronously
                    // The entry is fetched again by the position that matches its ID, so the new
                    // copy reflects the changed image setting.
                    curEntry = getEntryByPosition(getEntryPosition(curEntry.ID));
                    Document.TBDirectEditHandler.AsyncResources = oldAsyncResources;
                    updateCurrent();
                    // The editor is handed the reloaded entry last, after updateCurrent has run on
                    // it.
                    editTBEntryControl.Entry = curEntry;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // A row-count mismatch between the grid and its table triggers AcceptChanges before
            // base.OnLoad, so the table is already committed when Load event handlers run.
            if (dataGridViewEx1.Rows.Count != dataViewEntries.Table.Rows.Count)
            {
                // Td-1854 - this removes the stray empty row.
                dataViewEntries.Table.AcceptChanges();
            }
            base.OnLoad(e);

            // Selection is rebuilt from scratch; with no entries nothing is added, so an empty
            // document loads with no selected position.
            selectedPositionManager.ClearSelectedPositions();

            if (Document != null)
            {
                // Equivalent to editedEntryCount > 0; row 0 is both selected in the grid and
                // recorded in the position manager before the grid's selection is synced.
                if (!(editedEntryCount <= 0))
                {
                    selectRow(0);
                    selectedPositionManager.AddSelectedPosition(0);
                    SetSelectedRowsInGrid();
                }
            }

            dataGridViewEx1.Width = this.Width;

            dataGridViewEx1.ColumnHeadersHeight = lblHistory.Height;

            // The editor is pinned to the bottom and the grid and history pane fill the space
            // above it with a 3-pixel gap; for example, a height of 600 with a 200-pixel editor
            // puts the editor at 400, and a grid starting at 30 gets a height of 367.
            editTBEntryControl.Top = this.Height - editTBEntryControl.Height;
            dataGridViewEx1.Height = editTBEntryControl.Top - dataGridViewEx1.Top - 3;

            rtbHistory.Top = lblHistory.Bottom;
            rtbHistory.Height = editTBEntryControl.Top - rtbHistory.Top - 3;

            btnHelp.Left = dataGridViewEx1.Right - btnHelp.Width;

            // The scroll area is widened only when it is narrower than the editor, so the editor
            // can always be scrolled fully into view.
            if (this.AutoScrollMinSize.Width < editTBEntryControl.Width)
            {
                this.AutoScrollMinSize = new Size(editTBEntryControl.Width, this.AutoScrollMinSize.Height);
            }

            //we have to place the duplicate command panel, too:
            duplicateCommandPanel.Left = editTBEntryControl.Right + 2;
            duplicateCommandPanel.Top = editTBEntryControl.Top + 2;

            //we anchor everything that should not behave well when we maximize the form:
            rtbHistory.Anchor = AnchorStyles.None;
            lblHistory.Anchor = AnchorStyles.None;
            dataGridViewEx1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            editTBEntryControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnHelp.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            duplicateCommandPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            // The resize handler is attached only after the initial layout above has been
            // computed.
            this.Resize += new EventHandler(TBDirectEditControl_Resize);

            fixHistory(true);//final call

            mDataGridViewTextBoxColumn.ToolTipText = RentaZoResourceManager.Instance.GetString("TBDirectEdit.DatagridColumnMTooltip");

            if (Document != null)
            {
                // The scroll bar is shown only when fewer rows fit on screen than there are
                // entries in the current mode.
                vScrollBar.Visible = dataGridViewEx1.DisplayedRowCount(false) < this.editedEntryCount ;

                // Maximum is the number of entries that do not fit, with a floor of 1; 250 entries
                // with 20 visible rows give 230, while 10 entries with 20 visible rows would give
                // -10 and fall back to 1 with the bar hidden.
                int maximum = editedEntryCount - dataGridViewEx1.DisplayedRowCount(false);
                vScrollBar.Maximum = (maximum) > 0 ? maximum : 1;

                //v1.9 the detailed grid is visible in both modes, so we need to call this method here, too
                UpdateGridStyle();

                // With a local handler, images are always displayed and the checkbox that toggles
                // them is disabled.
                if (Document.TBDirectEditHandler is LocalTBDirectEditHandler)
                {
                    editTBEntryControl.DisplayImagesCheckBoxAccessiblity = EditTBEntryControl.ControlAccessibility.Disabled;
                    editTBEntryControl.DisplayImages = true;
                }

                // Custom prefix editing in the editor follows what the current handler reports it
                // supports.
                editTBEntryControl.CustomPrefixEnabled = Document.TBDirectEditHandler.SupportsCustomPrefix;
            }
        }

        /// <summary>
        /// Only forwards to the base class; key handling beyond that does not happen in this
        /// override.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }
    }
}
