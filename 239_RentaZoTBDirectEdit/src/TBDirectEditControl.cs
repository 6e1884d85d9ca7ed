/*
 * Presents a termbase as a grid of entries with an entry editor below it, and lets the user
 * browse, edit, add, delete, approve, sort, filter, find, replace, import and export entries
 * through the document's direct-edit handler. The grid never holds the whole termbase: update
 * keeps a window of at most 50 handler positions, from firstPos to lastPos, in a DataTable, and
 * offset turns a grid row index into a handler position (position = row index + offset). Selection
 * is kept as handler positions by a SelectedPositionManager. SetSelectedRowsInGrid copies it onto
 * the visible rows, loads the editor and drives a separate vertical scroll bar that spans all
 * items. Items that have no entry get synthetic IDs below -1, kept in three dictionaries, so they
 * can still be shown as deleted or pending deletion. The editing flag works as a reentrancy guard:
 * event handlers do nothing while it is false, so methods clear it while they change the grid and
 * restore it afterwards.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Collections.Specialized;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.ApplicationFramework;
using RentaZo.Security;
using HelpHelper = RentaZo.Controls.HelpHelper;
using Language = RentaZo.Languages.Language;
using WindowManager = RentaZo.ApplicationFramework.MainWindowManager;
// The older entry model's names (032's TBEntryEx.cs, BridgeServiceObjects.cs, TBTermEx.cs) for the current classes,
// which the direct-edit handler, its item descriptors and 209's EditTBEntryControl hand over.
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using TBItemEx = RentaZo.Termbase.Common.TBItem;
using TBTermEx = RentaZo.Termbase.Common.TBTerm;

namespace RentaZo.TBDirectEdit
{
	/// <summary>
	/// Commands are registered by name in InitCommandTable and OnDocumentAttached, and the control
	/// stays disabled until OnDocumentAttached has connected it to its document.
	/// </summary>
	[RentaZoLocalized] 
	public class TBDirectEditControl : DocumentControl
	{
		/// <summary>
		/// Vertical scroll bar whose value is the handler position of the first displayed row. The
		/// grid itself shows only a horizontal bar, because its own vertical bar could only cover
		/// the loaded rows.
		/// </summary>
		protected VScrollBar vScrollBar;

        /// <summary>
        /// Maps a key to the handler position it marks as deleted. A negative key is a synthetic ID
        /// from reviewableDeletedEntryId; a positive key comes from tempDeletedId when a row
        /// outside the loaded window was deleted. ContainsValue on this map is how the rest of the
        /// code tests whether a position counts as deleted.
        /// </summary>
        private Dictionary<int, int> deletedEntryPositions;

        /// <summary>
        /// Maps a handler position to the synthetic ID of an item whose last change-log record
        /// deletes the whole entry in a reviewable document; these rows are drawn red, bold and
        /// italic.
        /// </summary>
        private Dictionary<int, int> pendingDeletionEntryIds;
	    
        /// <summary>
        /// Maps a handler position to the synthetic ID of any other item that has no entry; these
        /// rows are drawn light gray and italic.
        /// </summary>
        private Dictionary<int, int> deletedEntryIds;

	    /// <summary>
	    /// Counts up from zero to give each delete of a position outside the loaded window its own
	    /// positive key in deletedEntryPositions; update drops that key once the position is loaded
	    /// again.
	    /// </summary>
	    private int tempDeletedId;

	    /// <summary>
	    /// Handler positions of the first and last rows loaded into the table. prevFirstPos and
	    /// prevLastPos keep the last loaded window, so update can add or remove only the rows that
	    /// differ.
	    /// </summary>
	    private int firstPos;
        private int prevFirstPos;
        /// <summary>
        /// ID of the entry in the first displayed row, read before update changes the table and
        /// used afterwards to scroll that entry back to the top; -1 until one has been read.
        /// </summary>
        private int firstDisplayedEntryId;
        private int lastPos;
        private int prevLastPos;

	    /// <summary>
	    /// False until update has built the grid once through initGrid; filter clears it so that
	    /// the grid is rebuilt from position 0.
	    /// </summary>
	    private bool initialized;

	    /// <summary>
	    /// Handler position of grid row 0; every conversion between a row index and a handler
	    /// position adds or subtracts this value.
	    /// </summary>
	    private int offset;

        /// <summary>
        /// When true, update derives firstPos from the scroll position or the last selected
        /// position. Callers that set firstPos themselves clear it for one update call and set it
        /// again afterwards.
        /// </summary>
        private bool calculateFirstPosition;

        /// <summary>
        /// Last synthetic ID handed out. It starts at -1 and is decremented before each use, so the
        /// first synthetic ID is -2 and none can clash with real IDs or with -1, which marks an
        /// unsaved new entry.
        /// </summary>
        private int reviewableDeletedEntryId;

        /// <summary>
        /// Holds the selection as handler positions rather than grid rows, so a selection survives
        /// when the loaded window moves; it also keeps the anchor position used for Shift
        /// selection.
        /// </summary>
        private SelectedPositionManager selectedPositionManager;
        /// <summary>
        /// Set by KeyDown while Control or Shift is held and cleared by KeyUp; CellMouseDown reads
        /// them to toggle one row or extend a range instead of replacing the selection.
        /// </summary>
        private bool controlPressed;
        private bool shiftPressed;
        /// <summary>
        /// Cleared by newentry around its update call, so update does not move the current row
        /// before the new blank row exists.
        /// </summary>
        private bool canSelectRow;

        private StringCollection supportedLanguages;

        /// <summary>
        /// Whether the history panel was shown at the last fixHistory call; a call that is not
        /// forced redoes the layout only when this state changes.
        /// </summary>
        private bool historyVisible;
        /// <summary>
        /// Column of the current cell when a key or click changed the selection;
        /// SetSelectedRowsInGrid puts the current cell into this column of the newly selected row.
        /// </summary>
        private int currentCellColumnIndex;

        /// <summary>
        /// Scroll bar value this code last set. vScrollBar_ValueChanged forces the bar back to it,
        /// so only this code decides the bar's position; -1 until a first value is set.
        /// </summary>
        private int vScrollBarValue;
        /// <summary>
        /// Find text of the search in progress; FindNext starts a new handler search when the text
        /// or any find option differs.
        /// </summary>
        private string prevFind;
        /// <summary>
        /// wasThumb marks an update caused by dragging the thumb, so the bar value the user chose
        /// is kept. wasScroll tells update to place the window around the first displayed row
        /// instead of the last selected position.
        /// </summary>
        private bool wasThumb;
        private bool wasScroll;
		
		/// <summary>
		/// Typed view of the base class's document; its handler is the only source of entries, item
		/// counts, positions and moderation state.
		/// </summary>
		public TBDirectEditDocument Document { get { return (TBDirectEditDocument)document; } }
		private RentaZo.Common.LanguageControl languageControl1;
		private RentaZo.Common.LanguageControl languageControl2;		
		/// <summary>
		/// Editor for a single entry. It reports edits of one entry through TBEntryChanged and
		/// field changes meant for the whole selection through TBEntriesChanged.
		/// </summary>
		private EditTBEntryControl editTBEntryControl;
        private System.Data.DataSet dataSet1;
        /// <summary>
        /// Holds only the loaded window of rows. Its ID column is the primary key, so two rows can
        /// never share an ID, which is why every item without an entry needs a distinct synthetic
        /// ID.
        /// </summary>
        private System.Data.DataTable dataTableEntries;
        private System.Data.DataColumn colM;
        private System.Data.DataColumn colID;
        private System.Data.DataColumn colModAt;
        private System.Data.DataColumn colModBy;
        private System.Data.DataColumn colLang1;
        private System.Data.DataColumn colLang2;
        /// <summary>
        /// Data source of the grid; its ListChanged event syncs the current row again, and
        /// currencyManager moves through it.
        /// </summary>
        private System.Data.DataView dataViewEntries;

		
		/// <summary>
		/// Entry shown in the editor; ID -1 means a new entry that has not yet been stored through
		/// AddItem.
		/// </summary>
		private TBEntryEx curEntry;
		/// <summary>
		/// Entry that was current before the last change. entryChanged compares it with curEntry to
		/// notice when the user leaves an entry whose moderated edits still await a decision, and
		/// prevCurEntryChanged records whether such edits exist.
		/// </summary>
		private TBEntryEx prevCurEntry;
		private bool prevCurEntryChanged;
		/// <summary>
		/// Table row of curEntry, or null when no loaded row matches it.
		/// </summary>
		private System.Data.DataRow curRow;
		/// <summary>
		/// Binding position manager for dataViewEntries; setting its Position moves the grid's
		/// current row.
		/// </summary>
		private CurrencyManager currencyManager;

        /// <summary>
        /// Language codes of the first and second language columns; they are empty, never null,
        /// when no language is chosen.
        /// </summary>
        private string lang1;
        private string lang2;
		/// <summary>
		/// Several methods save this in a local wasEditing and restore it at the end, so nested
		/// calls hand back the caller's state.
		/// </summary>
		private bool editing;
		/// <summary>
		/// While true, languageControl_SelectedLanguageChanged ignores events, so filling or
		/// resetting the language lists does not rebuild the grid.
		/// </summary>
		private bool stopLangChanging;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Label lblLangugae1;
		private System.Windows.Forms.Label lblLanguage2;
        private RentaZo.Controls.DisabledRichTextBox rtbHistory;    
        private System.Windows.Forms.DataGridViewTextBoxColumn mDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn lang1DataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn lang2DataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn modifiedByDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn modifiedAtDataGridViewTextBoxColumn;
        private System.Windows.Forms.Label lblHistory;
        private RentaZo.Controls.Grids.DataGridViewEx dataGridViewEx1;				
		/// <summary>
		/// Write-only; null becomes an empty collection, so properties can pass it to the dialog
		/// without checking.
		/// </summary>
		public StringCollection SupportedLanguages  { 
			set 
			{
				if (value == null)
					this.supportedLanguages = new StringCollection();
				else
                    this.supportedLanguages = value;
			} 
		} 

		/// <summary>
		/// Write-only. Each assignment raises the language controls' change events, which set lang1
		/// and lang2 through languageControl_SelectedLanguageChanged and rebuild the grid when
		/// editing is on.
		/// </summary>
		public LanguagePair LanguagePair 
		{
			set 
			{
				this.languageControl1.SelectedLanguage = value.Source;
				this.languageControl2.SelectedLanguage = value.Target;			
			}
		}

		/// <summary>
		/// True only inside CanClose, while entryChanged may ask about approving changes, so that
		/// the answer can set canClose.
		/// </summary>
		private bool closing = false;

		/// <summary>
		/// Guards Dispose so that unsubscribing and UnInit run once, even though UnInitHandler,
		/// HandleException and the framework can all call it.
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// Source term currently selected in the editor; concordance runs only when it is not null.
		/// </summary>
		private string selectedSourceTerm 
		{
			get { return this.editTBEntryControl.SelectedSourceTerm; }
		}
		
		/// <summary>
		/// The order matters: InitializeComponent must create the controls before their texts are
		/// localized, commands are bound and the currency manager is taken from the binding context
		/// for dataViewEntries. The three deletion maps and the selection manager are created here;
		/// sorting and tidying later replace the maps with empty ones.
		/// </summary>
		public TBDirectEditControl()
		{
			reviewableDeletedEntryId = -1;
			supportedLanguages = new StringCollection();
            lang1 = "";
            lang2 = "";
            vScrollBarValue = -1;

            // canClose starts true, so a control that never met a pending moderated change can
            // always be closed.
            this.canClose = true;
            prevFind = "";

			InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);				
			
			this.InitCommandTable();
            // The currency manager must be the one for dataViewEntries, the grid's data source, so
            // that setting Position moves the grid's current row.
            this.currencyManager = this.BindingContext[this.dataViewEntries] as CurrencyManager;

            this.dataGridViewEx1.Focus();

            firstDisplayedEntryId = -1;
            initialized = false;

            selectedPositionManager = new SelectedPositionManager(editTBEntryControl);
            deletedEntryPositions = new Dictionary<int, int>();
            pendingDeletionEntryIds = new Dictionary<int, int>();
            this.deletedEntryIds = new Dictionary<int, int>();
            this.controlPressed = false;
            this.shiftPressed = false;
            canSelectRow = true;
            this.editTBEntryControl.DownloadImagesCheckedChanged += new EditTBEntryControl.DownloadImagesCheckedChangedHandler(editTBEntryControl_DownloadImagesCheckedChanged);
		}

        /// <summary>
        /// Switches whether the handler returns images, then reloads the current entry from the
        /// handler and gives it to the editor, so the new setting shows at once. AsyncResources is
        /// set to false only for the duration of the reload and then restored to its earlier value.
        /// </summary>
        private void editTBEntryControl_DownloadImagesCheckedChanged(bool state, bool isImport)
        {
            if (this.Document != null && this.Document.TBDirectEditHandler != null)
            {
                this.Document.TBDirectEditHandler.ReturnImages = state;
                if (this.curEntry != null)
                {
                    // The earlier setting is kept so it can be restored after GetItemEntry.
                    bool asyncRes = this.Document.TBDirectEditHandler.AsyncResources;
                    this.Document.TBDirectEditHandler.AsyncResources = false;
                    this.curEntry = this.Document.TBDirectEditHandler.GetItemEntry(this.Document.TBDirectEditHandler.GetEntryPosition(this.curEntry.ID));
                    this.Document.TBDirectEditHandler.AsyncResources = asyncRes;

                    this.updateCurrent();
                    this.editTBEntryControl.Entry = this.curEntry;
                }                
            }
        }

        /// <summary>
        /// Lays out the child controls from the final control size, selects the first item when
        /// there is one, and sizes the scroll bar.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Commits pending row changes in the table when the grid's row count and the table's
            // row count differ.
            if (this.dataGridViewEx1.Rows.Count != dataViewEntries.Table.Rows.Count)
                this.dataViewEntries.Table.AcceptChanges();

            base.OnLoad(e);

            // Starts with a single selection on position 0; with no items the selection stays
            // empty.
            this.selectedPositionManager.ClearSelectedPositions();
            if (this.Document.TBDirectEditHandler.ItemCount > 0)
            {
                this.selectRow(0);
                this.selectedPositionManager.AddSelectedPosition(0);
                this.SetSelectedRowsInGrid();
            }
            //Initialize component position
            this.dataGridViewEx1.Width = this.Width;
            // The column headers take the history label's height, so the grid's first row lines up
            // with the top of the history box, which starts right below that label.
            this.dataGridViewEx1.ColumnHeadersHeight = this.lblHistory.Height;
            // The editor is placed at the bottom edge, and the grid and history box fill the space
            // above it, each leaving a 3-pixel gap.
            this.editTBEntryControl.Top = this.Height - this.editTBEntryControl.Height;
            this.dataGridViewEx1.Height = this.editTBEntryControl.Top - this.dataGridViewEx1.Top - 3;
            this.rtbHistory.Top = this.lblHistory.Bottom;
            this.rtbHistory.Height = this.editTBEntryControl.Top - this.rtbHistory.Top - 3;
            this.btnHelp.Left = this.dataGridViewEx1.Right - this.btnHelp.Width;


            //Fix problem with width when using Large DPI
            if (this.AutoScrollMinSize.Width < this.editTBEntryControl.Width)
                this.AutoScrollMinSize = new Size(this.editTBEntryControl.Width, this.AutoScrollMinSize.Height);
            //---

            this.rtbHistory.Anchor = AnchorStyles.None;
            // The history label and box get no anchors because fixHistory positions them on every
            // resize; the grid stretches with the control, and the editor stays at the bottom
            // left.
            this.lblHistory.Anchor = AnchorStyles.None;

            this.dataGridViewEx1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.editTBEntryControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            // Forced, so that the history layout is applied even though historyVisible has not
            // changed yet.
            this.fixHistory(true);
            //Initialize scroll bar
            this.vScrollBar.Visible = this.dataGridViewEx1.DisplayedRowCount(false) < this.Document.TBDirectEditHandler.ItemCount;
            // The scroll bar maximum is the item count minus the displayed rows, and at least 1:
            // 200 items with 20 displayed rows give 180.
            int maxValue = this.Document.TBDirectEditHandler.ItemCount - this.dataGridViewEx1.DisplayedRowCount(false);
            this.vScrollBar.Maximum = maxValue > 0 ? maxValue : 1;

            this.UpdateGridStyle();
            // Showing images is offered and switched on only for a local handler.
            if (this.Document.TBDirectEditHandler is LocalTBDirectEditHandler)
            {
                this.editTBEntryControl.DisplayImagesCheckBoxAccessiblity = EditTBEntryControl.ControlAccessibility.Enabled;
                this.editTBEntryControl.DisplayImages = true;            
            }

            editTBEntryControl.CustomPrefixEnabled = Document.TBDirectEditHandler.SupportsCustomPrefix;
        }

		/// <summary>
		/// Designer setup. Grid columns in display order are marker, ID, Lang1, Lang2, Modified by
		/// and Modified at, and the rest of the code addresses cells by these indexes 0 to 5. The
		/// table's own column order differs, but ID is at index 1 in both. Cells are edited only
		/// through code (F2 or double click), the grid has only a horizontal scroll bar, and the
		/// whole control starts disabled.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.dataTableEntries = new System.Data.DataTable();
            this.colM = new System.Data.DataColumn();
            this.colID = new System.Data.DataColumn();
            this.colModAt = new System.Data.DataColumn();
            this.colModBy = new System.Data.DataColumn();
            this.colLang1 = new System.Data.DataColumn();
            this.colLang2 = new System.Data.DataColumn();
            this.dataSet1 = new System.Data.DataSet();
            this.languageControl2 = new RentaZo.Common.LanguageControl();
            this.languageControl1 = new RentaZo.Common.LanguageControl();
            this.dataViewEntries = new System.Data.DataView();
            this.editTBEntryControl = new RentaZo.Termbase.GUI.EditTBEntryControl();
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblLangugae1 = new System.Windows.Forms.Label();
            this.lblLanguage2 = new System.Windows.Forms.Label();
            this.dataGridViewEx1 = new RentaZo.Controls.Grids.DataGridViewEx();
            this.mDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.iDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lang1DataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lang2DataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.modifiedByDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.modifiedAtDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rtbHistory = new RentaZo.Controls.DisabledRichTextBox();
            this.lblHistory = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableEntries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataViewEntries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx1)).BeginInit();
            this.SuspendLayout();
            // 
            // vScrollBar
            // 
            this.vScrollBar.LargeChange = 1;
            this.vScrollBar.Location = new System.Drawing.Point(732, 40);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(17, 350);
            this.vScrollBar.TabIndex = 18;
            this.vScrollBar.Visible = false;
            this.vScrollBar.VisibleChanged += new System.EventHandler(this.vScrollBar_VisibleChanged);
            this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // dataTableEntries
            // 
            this.dataTableEntries.Columns.AddRange(new System.Data.DataColumn[] {
            this.colM,
            this.colID,
            this.colModAt,
            this.colModBy,
            this.colLang1,
            this.colLang2});
            this.dataTableEntries.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.UniqueConstraint("Constraint1", new string[] {
                        "ID"}, true)});
            this.dataTableEntries.PrimaryKey = new System.Data.DataColumn[] {
        this.colID};
            this.dataTableEntries.TableName = "dataTableEntries";
            // 
            // colM
            // 
            this.colM.ColumnName = "M";
            // 
            // colID
            // 
            this.colID.AllowDBNull = false;
            this.colID.ColumnName = "ID";
            this.colID.DataType = typeof(int);
            this.colID.DefaultValue = -1;
            // 
            // colModAt
            // 
            this.colModAt.ColumnName = "Modified at";
            this.colModAt.DataType = typeof(System.DateTime);
            // 
            // colModBy
            // 
            this.colModBy.ColumnName = "Modified by";
            // 
            // colLang1
            // 
            this.colLang1.ColumnName = "Lang1";
            // 
            // colLang2
            // 
            this.colLang2.ColumnName = "Lang2";
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Locale = new System.Globalization.CultureInfo("en-US");
            this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTableEntries});
            // 
            // languageControl2
            // 
            this.languageControl2.Location = new System.Drawing.Point(356, 2);
            this.languageControl2.Name = "languageControl2";
            this.languageControl2.Size = new System.Drawing.Size(160, 22);
            this.languageControl2.TabIndex = 8;
            this.languageControl2.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
            // 
            // languageControl1
            // 
            this.languageControl1.Location = new System.Drawing.Point(92, 2);
            this.languageControl1.Name = "languageControl1";
            this.languageControl1.Size = new System.Drawing.Size(160, 22);
            this.languageControl1.TabIndex = 7;
            this.languageControl1.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
            // 
            // dataViewEntries
            // 
            this.dataViewEntries.Table = this.dataTableEntries;
            this.dataViewEntries.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.dataViewEntries_ListChanged);
            // 
            // editTBEntryControl
            // 
            this.editTBEntryControl.DisplayImages = false;
            this.editTBEntryControl.EntryChanged = false;
            this.editTBEntryControl.Location = new System.Drawing.Point(0, 394);
            this.editTBEntryControl.Name = "editTBEntryControl";
            this.editTBEntryControl.Size = new System.Drawing.Size(989, 198);
            this.editTBEntryControl.TabIndex = 10;
            this.editTBEntryControl.ViewLayout = RentaZo.Termbase.GUI.EditTBEntryControl.ViewLayoutType.Horizontal;
            this.editTBEntryControl.ViewSize = RentaZo.Termbase.GUI.EditTBEntryControl.ViewSizeType.Large;
            this.editTBEntryControl.TBEntriesChanged += new RentaZo.Termbase.GUI.EditTBEntryControl.TBEntriesChangedEventHandler(this.editTBEntryControl_TBEntriesChanged);
            this.editTBEntryControl.TBEntryChanged += new RentaZo.Termbase.GUI.EditTBEntryControl.TBEntryChangedEventHandler(this.editTBEntryControl_TBEntryChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(936, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(61, 21);
            this.btnHelp.TabIndex = 12;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // lblLangugae1
            // 
            this.lblLangugae1.Location = new System.Drawing.Point(0, 2);
            this.lblLangugae1.Name = "lblLangugae1";
            this.lblLangugae1.Size = new System.Drawing.Size(92, 20);
            this.lblLangugae1.TabIndex = 13;
            this.lblLangugae1.Text = "Language 1";
            this.lblLangugae1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLanguage2
            // 
            this.lblLanguage2.Location = new System.Drawing.Point(264, 2);
            this.lblLanguage2.Name = "lblLanguage2";
            this.lblLanguage2.Size = new System.Drawing.Size(92, 20);
            this.lblLanguage2.TabIndex = 14;
            this.lblLanguage2.Text = "Language 2";
            this.lblLanguage2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dataGridViewEx1
            // 
            this.dataGridViewEx1.AllowUserToAddRows = false;
            this.dataGridViewEx1.AllowUserToDeleteRows = false;
            this.dataGridViewEx1.AllowUserToOrderColumns = true;
            this.dataGridViewEx1.AutoGenerateColumns = false;
            this.dataGridViewEx1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewEx1.ColumnHeadersHeight = 20;
            this.dataGridViewEx1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewEx1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mDataGridViewTextBoxColumn,
            this.iDDataGridViewTextBoxColumn,
            this.lang1DataGridViewTextBoxColumn,
            this.lang2DataGridViewTextBoxColumn,
            this.modifiedByDataGridViewTextBoxColumn,
            this.modifiedAtDataGridViewTextBoxColumn});
            this.dataGridViewEx1.DataSource = this.dataViewEntries;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewEx1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewEx1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridViewEx1.Location = new System.Drawing.Point(0, 26);
            this.dataGridViewEx1.Name = "dataGridViewEx1";
            this.dataGridViewEx1.RowHeadersVisible = false;
            this.dataGridViewEx1.RowHeadersWidth = 20;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dataGridViewEx1.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewEx1.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewEx1.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.dataGridViewEx1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewEx1.Size = new System.Drawing.Size(752, 365);
            this.dataGridViewEx1.TabIndex = 15;
            this.dataGridViewEx1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewEx1_CellBeginEdit);
            this.dataGridViewEx1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewEx1_CellDoubleClick);
            this.dataGridViewEx1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewEx1_ColumnHeaderMouseClick);
            this.dataGridViewEx1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewEx1_CellMouseDown);
            this.dataGridViewEx1.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewEx1_CellMouseMove);
            this.dataGridViewEx1.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridViewEx1_CellValidating);
            this.dataGridViewEx1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewEx1_CellEndEdit);
            this.dataGridViewEx1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewEx1_KeyDown);
            this.dataGridViewEx1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewEx1_CellEnter);
            this.dataGridViewEx1.Resize += new System.EventHandler(this.dataGridViewEx1_Resize);
            this.dataGridViewEx1.SelectionChanged += new System.EventHandler(this.dataGridViewEx1_SelectionChanged);
            this.dataGridViewEx1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGridViewEx1_KeyUp);
            // 
            // mDataGridViewTextBoxColumn
            // 
            this.mDataGridViewTextBoxColumn.DataPropertyName = "M";
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Red;
            this.mDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.mDataGridViewTextBoxColumn.HeaderText = "M";
            this.mDataGridViewTextBoxColumn.Name = "mDataGridViewTextBoxColumn";
            this.mDataGridViewTextBoxColumn.ReadOnly = true;
            this.mDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.mDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.mDataGridViewTextBoxColumn.Width = 20;
            // 
            // iDDataGridViewTextBoxColumn
            // 
            this.iDDataGridViewTextBoxColumn.DataPropertyName = "ID";
            this.iDDataGridViewTextBoxColumn.HeaderText = "ID";
            this.iDDataGridViewTextBoxColumn.Name = "iDDataGridViewTextBoxColumn";
            this.iDDataGridViewTextBoxColumn.ReadOnly = true;
            this.iDDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.iDDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.iDDataGridViewTextBoxColumn.Width = 53;
            // 
            // lang1DataGridViewTextBoxColumn
            // 
            this.lang1DataGridViewTextBoxColumn.DataPropertyName = "Lang1";
            this.lang1DataGridViewTextBoxColumn.HeaderText = "Lang1";
            this.lang1DataGridViewTextBoxColumn.Name = "lang1DataGridViewTextBoxColumn";
            this.lang1DataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lang2DataGridViewTextBoxColumn
            // 
            this.lang2DataGridViewTextBoxColumn.DataPropertyName = "Lang2";
            this.lang2DataGridViewTextBoxColumn.HeaderText = "Lang2";
            this.lang2DataGridViewTextBoxColumn.Name = "lang2DataGridViewTextBoxColumn";
            this.lang2DataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // modifiedByDataGridViewTextBoxColumn
            // 
            this.modifiedByDataGridViewTextBoxColumn.DataPropertyName = "Modified by";
            this.modifiedByDataGridViewTextBoxColumn.HeaderText = "Modified by";
            this.modifiedByDataGridViewTextBoxColumn.Name = "modifiedByDataGridViewTextBoxColumn";
            this.modifiedByDataGridViewTextBoxColumn.ReadOnly = true;
            this.modifiedByDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.modifiedByDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // modifiedAtDataGridViewTextBoxColumn
            // 
            this.modifiedAtDataGridViewTextBoxColumn.DataPropertyName = "Modified at";
            this.modifiedAtDataGridViewTextBoxColumn.HeaderText = "Modified at";
            this.modifiedAtDataGridViewTextBoxColumn.Name = "modifiedAtDataGridViewTextBoxColumn";
            this.modifiedAtDataGridViewTextBoxColumn.ReadOnly = true;
            this.modifiedAtDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.modifiedAtDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.modifiedAtDataGridViewTextBoxColumn.Width = 120;
            // 
            // rtbHistory
            // 
            this.rtbHistory.Location = new System.Drawing.Point(756, 44);
            this.rtbHistory.Name = "rtbHistory";
            this.rtbHistory.ReadOnly = true;
            this.rtbHistory.Size = new System.Drawing.Size(240, 347);
            this.rtbHistory.TabIndex = 17;
            this.rtbHistory.Text = "";
            this.rtbHistory.Visible = false;
            // 
            // lblHistory
            // 
            this.lblHistory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHistory.Location = new System.Drawing.Point(756, 24);
            this.lblHistory.Name = "lblHistory";
            this.lblHistory.Size = new System.Drawing.Size(240, 20);
            this.lblHistory.TabIndex = 19;
            this.lblHistory.Text = "Entry history";
            this.lblHistory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHistory.Visible = false;
            // 
            // TBDirectEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(1000, 360);
            this.Controls.Add(this.vScrollBar);
            this.Controls.Add(this.lblHistory);
            this.Controls.Add(this.dataGridViewEx1);
            this.Controls.Add(this.rtbHistory);
            this.Controls.Add(this.lblLanguage2);
            this.Controls.Add(this.lblLangugae1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.editTBEntryControl);
            this.Controls.Add(this.languageControl1);
            this.Controls.Add(this.languageControl2);
            this.Enabled = false;
            this.Name = "TBDirectEditControl";
            this.Size = new System.Drawing.Size(1000, 600);
            ((System.ComponentModel.ISupportInitialize)(this.dataTableEntries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataViewEntries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx1)).EndInit();
            this.ResumeLayout(false);

		}

        /// <summary>
        /// Applies one field change from the editor to every selected position that is not marked
        /// deleted. The key names the field. Keys ending in 1 or 2 set that attribute on every term
        /// of the first or second grid language, and the Image key only clears the image. Each
        /// changed entry is stamped with the current time and user, then stored with UpdateItem, or
        /// with ApproveItem when the document is reviewable and the item needs moderation. The grid
        /// is rebuilt once at the end.
        /// </summary>
        private void editTBEntryControl_TBEntriesChanged(object sender, KeyValuePair<string, object> property, object param = null)
        {
            Cursor prevCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            foreach (int position in this.selectedPositionManager.GetSelectedPositions())
            {
                // Deleted positions have no stored entry to change, so they are skipped.
                if (!this.deletedEntryPositions.ContainsValue(position))
                {
                    TBEntryEx entry = this.Document.TBDirectEditHandler.GetItemEntry(position);
                    switch (property.Key)
                    {
                        case "Note":
                            entry.Note = (string)property.Value;
                            break;
                        case "Project":
                            entry.ProjectID = (string)property.Value;
                            break;
                        case "Client":
                            entry.ClientID = (string)property.Value;
                            break;
                        case "Domain":
                            entry.Domain = (string)property.Value;
                            break;
                        case "Subject":
                            entry.Subject = (string)property.Value;
                            break;
                        case "PrefixMatching1":
                            // An entry that lacks the language is left alone; no language item is
                            // created for it.
                            if (!entry.Languages.ContainsStrict(this.lang1)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang1].Terms)
                                term.PartialMatch = (TBPartialMatch)property.Value;
                            break;
                        case "CaseSense1":
                            if (!entry.Languages.ContainsStrict(this.lang1)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang1].Terms)
                                term.CaseSense = (TBCaseSense)property.Value;
                            break;
                        case "IsForbidden1":
                            if (!entry.Languages.ContainsStrict(this.lang1)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang1].Terms)
                                term.IsForbidden = (bool)property.Value;
                            break;
                        case "PartOfSpeech1":
                            if (!entry.Languages.ContainsStrict(this.lang1)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang1].Terms)
                                term.GrammarPartOfSpeech = (string)property.Value;
                            break;
                        case "Gender1":
                            if (!entry.Languages.ContainsStrict(this.lang1)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang1].Terms)
                                term.GrammarGender = (string)property.Value;
                            break;
                        case "Number1":
                            if (!entry.Languages.ContainsStrict(this.lang1)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang1].Terms)
                                term.GrammarNumber = (string)property.Value;
                            break;
                        case "PrefixMatching2":
                            if (!entry.Languages.ContainsStrict(this.lang2)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang2].Terms)
                                term.PartialMatch = (TBPartialMatch)property.Value;
                            break;
                        case "CaseSense2":
                            if (!entry.Languages.ContainsStrict(this.lang2)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang2].Terms)
                                term.CaseSense = (TBCaseSense)property.Value;
                            break;
                        case "IsForbidden2":
                            if (!entry.Languages.ContainsStrict(this.lang2)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang2].Terms)
                                term.IsForbidden = (bool)property.Value;
                            break;
                        case "PartOfSpeech2":
                            if (!entry.Languages.ContainsStrict(this.lang2)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang2].Terms)
                                term.GrammarPartOfSpeech = (string)property.Value;
                            break;
                        case "Gender2":
                            if (!entry.Languages.ContainsStrict(this.lang2)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang2].Terms)
                                term.GrammarGender = (string)property.Value;
                            break;
                        case "Number2":
                            if (!entry.Languages.ContainsStrict(this.lang2)) break;
                            foreach (TBTermEx term in entry.Languages[this.lang2].Terms)
                                term.GrammarNumber = (string)property.Value;
                            break;
                        // For an image change only removal is carried out here; the property value
                        // is not used.
                        case "Image":
                            entry.Image = null;
                            break;
                    }
                    
                    // The stamp is applied for every key, including a key that matched no case.
                    entry.LastModified = DateTime.Now;
                    entry.Modifier = this.Document.TBDirectEditHandler.UserName;
                    // In a reviewable document, a change to an item that already needs moderation
                    // is stored through ApproveItem instead of UpdateItem.
                    if (!this.Document.Reviewable || !this.Document.TBDirectEditHandler.GetItemNeedsModeration(position))
                        this.Document.TBDirectEditHandler.UpdateItem(position, entry, true);
                    else
                        this.Document.TBDirectEditHandler.ApproveItem(position, entry);
                }
            }
            this.Cursor = prevCursor;
            // A forced rebuild lets every changed row show its new modifier and time; the
            // selection is then applied again to the rebuilt rows.
            this.update(true);
            this.SetSelectedRowsInGrid();
        }

		/// <summary>
		/// Finds the loaded row whose ID equals curEntry.ID by a linear scan and makes it current.
		/// A stored entry is placed by its handler position minus offset, while a new entry (ID -1)
		/// uses the row index directly because the handler has no position for it yet. When no row
		/// matches nothing moves, except that an empty view also clears curEntry and curRow and
		/// calls entryChanged.
		/// </summary>
		private void selectRowForCurrentEntry()
		{
			if (this.curEntry == null)
			{
				this.curRow = null;
				return;
			}

			int rowIndex = 0;
			while (rowIndex < this.dataViewEntries.Count && (int)this.dataViewEntries[rowIndex].Row[colID] != this.curEntry.ID) rowIndex++;
			if (rowIndex == this.dataViewEntries.Count)
			{
                // Only an empty view clears the current entry; an entry that is merely outside the
                // loaded window stays current.
                if (this.dataViewEntries.Count == 0)
                {
                    this.curEntry = null;
                    this.curRow = null;
                    this.entryChanged();
                }

                return;
			}

			this.curRow = this.dataViewEntries[rowIndex].Row;
            // -1 marks the unsaved blank entry, which has no handler position.
            if (curEntry.ID == -1)
                this.currencyManager.Position = rowIndex;
            else
                this.currencyManager.Position = this.Document.TBDirectEditHandler.GetEntryPosition(this.curEntry.ID) - this.offset;
		}

		/// <summary>
		/// Makes grid row idx current and loads its entry from handler position idx + offset; -1
		/// clears the current entry instead. Unsaved blank rows (ID -1) are removed first, so idx
		/// is read against the table after that removal.
		/// </summary>
		private void selectRow(int idx)
		{
            this.RemoveEmptyRows();
			if (idx == -1)
			{
				this.curEntry = null;
				this.curRow = null;
				this.entryChanged();
                return;
			}
            this.curRow = this.dataViewEntries[idx].Row;
            // A negative ID here is a synthetic row for an item without an entry, so nothing is
            // loaded for it and the current entry becomes null.
            int entryId = (int)curRow[colID];
            if (entryId < 0)
                this.curEntry = null;
            else
                this.curEntry = this.Document.TBDirectEditHandler.GetItemEntry(idx + this.offset);

            this.entryChanged();
            // The grid moves only after entryChanged, so any approval prompt for the previous
            // entry is answered first.
            this.currencyManager.Position = idx;
		}

        /// <summary>
        /// Deletes every table row whose ID column (index 1 of the table) holds -1, the mark of a
        /// new entry that was never stored.
        /// </summary>
        private void RemoveEmptyRows()
        {
            for (int i = 0; i < this.dataTableEntries.Rows.Count; i++)
            {
                // i steps back after each removal, so the row that moves into slot i is checked as
                // well.
                if ((int)this.dataTableEntries.Rows[i][1] == -1)
                {
                    this.dataTableEntries.Rows.RemoveAt(i);
                    i--;
                }
            }
        }

		/// <summary>
		/// Returns the view index of curEntry's row, or the view count when no row matches;
		/// curEntry must not be null.
		/// </summary>
		private int rowIndexForCurrentEntry()
		{
			int idx = 0;
			while (idx < this.dataViewEntries.Count && (int)this.dataViewEntries[idx].Row[colID] != this.curEntry.ID) idx++;
			return idx;
		}


		/// <summary>
		/// Rebuilds or shifts the loaded window of up to 50 rows, then restores the current row,
		/// the first displayed entry, the row styles and the scroll bar. With forceRefreshData, or
		/// when the new window does not overlap the previous one, the table is cleared and
		/// refilled; otherwise only the rows that left the window are removed and the new ones
		/// inserted at the top or appended at the bottom. It does nothing while editing is false,
		/// and its first call only builds the grid through initGrid.
		/// </summary>
		private void update(bool forceRefreshData)
		{

            if (!this.editing)
                return;

            if (!initialized)
            {
                initialized = true;
                this.initGrid();
                return;
            }

			// Editing is off during the rebuild, so the grid's list, cell and selection events do
			// not run their handlers on a half-built table.
			bool wasEditing = this.editing;
			this.editing = false;
            
            // The entry at the top of the display is remembered so that the view can be scrolled
            // back to it after the table changes.
            int rowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex;
            if (rowIndex >= 0)
                try
                {
                    firstDisplayedEntryId = int.Parse(this.dataGridViewEx1.Rows[this.dataGridViewEx1.FirstDisplayedScrollingRowIndex].Cells[1].Value.ToString());
                }
                catch (Exception)
                {
                    //No row selected in grid
                }

            // The window starts 18 positions above its anchor. After a scroll the anchor is the
            // first displayed row's handler position: with offset 82 and first displayed row 40,
            // firstPos is 40 - 18 + 82 = 104. Otherwise the anchor is the last selected position,
            // so 100 gives 82.
            if (this.calculateFirstPosition)
            {
                if (this.wasScroll)
                {
                    this.firstPos = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex - 18 + this.offset;
                }
                else
                    this.firstPos = this.selectedPositionManager.LastSelectedPosition - 18;
            }

            // offset follows firstPos, and the clamps below keep both inside the item range.
            offset = firstPos;
            // A start past the last item is pulled back to 50 before the end: with 60 items and
            // firstPos 82, firstPos and offset become 10.
            if (this.firstPos > this.Document.TBDirectEditHandler.ItemCount - 1)
            {
                this.firstPos = this.Document.TBDirectEditHandler.ItemCount - 50;
                this.offset = this.firstPos;
            }

            // A start above the first item, e.g. a selection at position 5 giving -13, becomes 0.
            if (this.firstPos < 0)
            {
                this.firstPos = 0;
                this.offset = 0;
            }

            // The window spans 50 positions or stops at the last item; when it is cut short, its
            // start moves back so it still holds up to 50 rows. With 200 items and firstPos 151,
            // lastPos becomes 199 and firstPos 150; with 30 items the window is 0 to 29.
            this.lastPos = this.firstPos + 49 > this.Document.TBDirectEditHandler.ItemCount - 1 ? this.Document.TBDirectEditHandler.ItemCount - 1 : this.firstPos + 49;
            if (this.lastPos != this.firstPos + 49)
            {
                this.firstPos = this.offset = this.lastPos - 49 < 0 ? 0 : this.lastPos - 49;
            }

            this.dataGridViewEx1.SuspendLayout();

            // Update dataset for DataGridView
            if (this.firstPos > this.prevLastPos || this.lastPos < this.prevFirstPos || forceRefreshData)
            {
                // The grid is unbound while the table is refilled and bound again after
                // AcceptChanges.
                this.dataGridViewEx1.DataSource = null;
                this.dataTableEntries.Clear();
                // Each position gets one row. A stored entry with a real ID is shown as it is. An
                // item without an entry gets a synthetic ID, reused from the maps when its
                // position already has one so the ID stays the same between rebuilds, otherwise
                // taken from reviewableDeletedEntryId and recorded in both directions.
                for (int i = this.firstPos; i <= this.lastPos; i++)
                {
                    int deletedEntryKey = 0;
                    // A positive key for this position comes from a delete outside the loaded
                    // window. Now that the position is loaded, that temporary mark is dropped, and
                    // the code below recognises the item by its missing entry instead.
                    foreach (KeyValuePair<int, int> pair in this.deletedEntryPositions)
                    {
                        if (pair.Value == i && pair.Key > 0)
                        {
                            deletedEntryKey = pair.Key;
                            break;
                        }
                    }

                    if (deletedEntryKey != 0)
                        this.deletedEntryPositions.Remove(deletedEntryKey);

                    ItemDescriptor item = this.Document.TBDirectEditHandler.GetItem(i);
                    TBEntryEx entry = item.Entry;
                    if (entry != null)
                    {
                        // An entry with ID -1 gets no row here; newentry adds the row for it.
                        if (entry.ID != -1)
                            this.dataTableEntries.Rows.Add(makeRow(item));
                    }
                    else if (Document.Reviewable)
                    {
                        // In a reviewable document, a last change-log record that deletes the
                        // whole entry marks the item as pending deletion, and its row shows who
                        // made that change and when.
                        TBEntryAtomicModificationEx[] changeLog = item.ChangeLog;
                        if (changeLog.Length > 0 && changeLog[changeLog.Length - 1].Action == TBModifAction.Delete
                            && changeLog[changeLog.Length - 1].Target == TBModifTarget.Entry)
                        {
                            int id;
                            if (deletedEntryPositions.ContainsValue(i))
                                id = this.pendingDeletionEntryIds[i];
                            else
                            {
                                this.reviewableDeletedEntryId--;
                                id = this.reviewableDeletedEntryId;
                                if (!this.pendingDeletionEntryIds.ContainsKey(i))
                                    this.pendingDeletionEntryIds.Add(i, this.reviewableDeletedEntryId);
                                this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                            }

                            TBEntryEx modifiedByEntry = new TBEntryEx(id);
                            modifiedByEntry.Modifier = changeLog[changeLog.Length - 1].Modifier;
                            modifiedByEntry.LastModified = changeLog[changeLog.Length - 1].ModifTime;

                            // The synthetic entry is put on the item descriptor, so makeRow reads
                            // its ID, modifier and time.
                            item.Entry = modifiedByEntry;
                            this.dataTableEntries.Rows.Add(makeRow(item));
                        }
                        else
                        {
                            int id;
                            if (deletedEntryPositions.ContainsValue(i))
                                id = this.deletedEntryIds[i];
                            else
                            {
                                this.reviewableDeletedEntryId--;
                                id = this.reviewableDeletedEntryId;
                                if (!this.deletedEntryIds.ContainsKey(i))
                                    this.deletedEntryIds.Add(i, this.reviewableDeletedEntryId);
                                this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                            }

                            TBEntryEx modifiedByEntry = new TBEntryEx(id);
                            item.Entry = modifiedByEntry;
                            this.dataTableEntries.Rows.Add(makeRow(item));
                        }
                    }
                    else
                    {
                        // Outside a reviewable document, an item without an entry is always shown
                        // as deleted.
                        int id;
                        if (this.deletedEntryPositions.ContainsValue(i))
                            id = this.deletedEntryIds[i];
                        else
                        {
                            this.reviewableDeletedEntryId--;
                            id = this.reviewableDeletedEntryId;
                            if (!this.deletedEntryIds.ContainsKey(i))
                                this.deletedEntryIds.Add(i, this.reviewableDeletedEntryId);
                            this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                        }

                        TBEntryEx modifiedByEntry = new TBEntryEx(id);
                        
                        item.Entry = modifiedByEntry;
                        this.dataTableEntries.Rows.Add(makeRow(item));
                    }
                }
            }
            else
            {
                // The windows overlap, so only rows that fell off either end are removed. With a
                // previous window of 82 to 131 and a new one of 90 to 139, eight rows go from the
                // top and none from the bottom.
                for (int i = 0; i < (this.firstPos - this.prevFirstPos); i++)
                    this.dataTableEntries.Rows.RemoveAt(0);

                for (int i = 0; i < (this.prevLastPos - this.lastPos); i++)
                    this.dataTableEntries.Rows.RemoveAt(dataTableEntries.Rows.Count - 1);

                // Positions above the old start are inserted at the top in their order, with
                // insertedCount giving each one its index.
                if (this.firstPos < this.prevFirstPos)
                {
                    int insertedCount = 0;
                    for (int i = this.firstPos; i < this.prevFirstPos; i++)
                    {
                        int deletedEntryKey = 0;
                        foreach (KeyValuePair<int, int> pair in this.deletedEntryPositions)
                        {
                            if (pair.Value == i && pair.Key > 0)
                            {
                                deletedEntryKey = pair.Key;
                                break;
                            }
                        }

                        if (deletedEntryKey != 0)
                            this.deletedEntryPositions.Remove(deletedEntryKey);

                        ItemDescriptor item = this.Document.TBDirectEditHandler.GetItem(i);
                        TBEntryEx entry = item.Entry;
                        if (entry != null)
                        {
                            if (entry.ID != -1)
                            {
                                this.dataTableEntries.Rows.InsertAt(this.makeRow(item), insertedCount);
                                insertedCount++;
                            }
                        }
                        else if (this.Document.Reviewable)
                        {
                            TBEntryAtomicModificationEx[] changeLog = item.ChangeLog;
                            if (changeLog.Length > 0 && changeLog[changeLog.Length - 1].Action == TBModifAction.Delete
                                && changeLog[changeLog.Length - 1].Target == TBModifTarget.Entry)
                            {
                                int id;
                                if (this.deletedEntryPositions.ContainsValue(i))
                                    id = this.pendingDeletionEntryIds[i];
                                else
                                {
                                    this.reviewableDeletedEntryId--;
                                    id = this.reviewableDeletedEntryId;
                                    if (!this.pendingDeletionEntryIds.ContainsKey(i))
                                        this.pendingDeletionEntryIds.Add(i, this.reviewableDeletedEntryId);
                                    this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                                }

                                TBEntryEx modifiedByEntry = new TBEntryEx(id);
                                modifiedByEntry.Modifier = changeLog[changeLog.Length - 1].Modifier;
                                modifiedByEntry.LastModified = changeLog[changeLog.Length - 1].ModifTime;

                                item.Entry = modifiedByEntry;
                                this.dataTableEntries.Rows.InsertAt(this.makeRow(item), insertedCount);
                                insertedCount++;
                            }
                            else
                            {
                                int id;
                                if (this.deletedEntryPositions.ContainsValue(i))
                                    id = this.deletedEntryIds[i];
                                else
                                {
                                    this.reviewableDeletedEntryId--;
                                    id = this.reviewableDeletedEntryId;
                                    if (!this.deletedEntryIds.ContainsKey(i))
                                        this.deletedEntryIds.Add(i, this.reviewableDeletedEntryId);
                                    this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                                }

                                TBEntryEx modifiedByEntry = new TBEntryEx(id);
                                item.Entry = modifiedByEntry;
                                this.dataTableEntries.Rows.InsertAt(this.makeRow(item), insertedCount);
                                insertedCount++;
                            }
                        }
                        else
                        {
                            int id;
                            if (this.deletedEntryPositions.ContainsValue(i))
                                id = this.deletedEntryIds[i];
                            else
                            {
                                this.reviewableDeletedEntryId--;
                                id = this.reviewableDeletedEntryId;
                                if (!this.deletedEntryIds.ContainsKey(i))
                                    this.deletedEntryIds.Add(i, this.reviewableDeletedEntryId);
                                this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                            }

                            TBEntryEx modifiedByEntry = new TBEntryEx(id);
                            item.Entry = modifiedByEntry;
                            this.dataTableEntries.Rows.InsertAt(this.makeRow(item), insertedCount);
                            insertedCount++;
                        }
                    }
                }

                // Positions past the old end are appended; for 90 to 139 after 82 to 131 these are
                // 132 to 139.
                if (this.lastPos > this.prevLastPos)
                {
                    for (int i = this.prevLastPos + 1; i <= this.lastPos; i++)
                    {
                        int deletedEntryKey = 0;
                        foreach (KeyValuePair<int, int> pair in this.deletedEntryPositions)
                        {
                            if (pair.Value == i && pair.Key > 0)
                            {
                                deletedEntryKey = pair.Key;
                                break;
                            }
                        }

                        if (deletedEntryKey != 0)
                            this.deletedEntryPositions.Remove(deletedEntryKey);

                        ItemDescriptor item = this.Document.TBDirectEditHandler.GetItem(i);
                        TBEntryEx entry = item.Entry;

                        if (entry != null)
                        {
                            if (entry.ID != -1)
                                this.dataTableEntries.Rows.Add(this.makeRow(item));
                        }
                        else if (this.Document.Reviewable)
                        {
                            TBEntryAtomicModificationEx[] changeLog = item.ChangeLog;
                            if (changeLog.Length > 0 && changeLog[changeLog.Length - 1].Action == TBModifAction.Delete
                                && changeLog[changeLog.Length - 1].Target == TBModifTarget.Entry)
                            {
                                int id;
                                if (this.deletedEntryPositions.ContainsValue(i))
                                    id = this.pendingDeletionEntryIds[i];
                                else
                                {
                                    this.reviewableDeletedEntryId--;
                                    id = this.reviewableDeletedEntryId;
                                    if (!this.pendingDeletionEntryIds.ContainsKey(i))
                                        this.pendingDeletionEntryIds.Add(i, this.reviewableDeletedEntryId);
                                    this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                                }

                                TBEntryEx modifiedByEntry = new TBEntryEx(id);
                                modifiedByEntry.Modifier = changeLog[changeLog.Length - 1].Modifier;
                                modifiedByEntry.LastModified = changeLog[changeLog.Length - 1].ModifTime;

                                item.Entry = modifiedByEntry;
                                this.dataTableEntries.Rows.Add(this.makeRow(item));
                            }
                            else
                            {
                                int id;
                                if (this.deletedEntryPositions.ContainsValue(i))
                                    id = this.deletedEntryIds[i];
                                else
                                {
                                    this.reviewableDeletedEntryId--;
                                    id = this.reviewableDeletedEntryId;
                                    if (!this.deletedEntryIds.ContainsKey(i))
                                        this.deletedEntryIds.Add(i, this.reviewableDeletedEntryId);
                                    this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                                }

                                TBEntryEx modifiedByEntry = new TBEntryEx(id);
                                item.Entry = modifiedByEntry;
                                this.dataTableEntries.Rows.Add(this.makeRow(item));
                            }
                        }
                        else
                        {
                            int id;
                            if (this.deletedEntryPositions.ContainsValue(i))
                                id = this.deletedEntryIds[i];
                            else
                            {
                                this.reviewableDeletedEntryId--;
                                id = this.reviewableDeletedEntryId;
                                if (!this.deletedEntryIds.ContainsKey(i))
                                    this.deletedEntryIds.Add(i, this.reviewableDeletedEntryId);
                                this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                            }

                            TBEntryEx modifiedByEntry = new TBEntryEx(id);
                            item.Entry = modifiedByEntry;
                            this.dataTableEntries.Rows.Add(this.makeRow(item));
                        }
                    }
                }
            }

            // Changes are committed before the view is bound to the grid again.
            this.dataViewEntries.Table.AcceptChanges();
            this.dataGridViewEx1.DataSource = this.dataViewEntries;
            // With an empty view, the previous window bounds stay as they were, so the next call
            // compares against the last window that had rows.
            if (this.dataViewEntries.Count > 0)
            {
                this.prevFirstPos = this.firstPos;
                this.prevLastPos = this.lastPos;
                // newentry clears canSelectRow, so the current row is not moved before its blank
                // row exists.
                if (this.canSelectRow)
                    this.selectRowForCurrentEntry();

                // Only when a row was displayed before the change: the remembered entry is
                // scrolled back to the top, and rows with synthetic IDs are styled by the map they
                // appear in.
                if (rowIndex >= 0)
                {
                    foreach (DataGridViewRow row in this.dataGridViewEx1.Rows)
                    {
                        if (row.Cells[1].Value != null)
                        {
                            int curId = int.Parse(row.Cells[1].Value.ToString());
                            if (curId == this.firstDisplayedEntryId)
                                this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = row.Index;

                            // Pending deletion is tested first, so a synthetic ID is styled by
                            // pendingDeletionEntryIds even if deletedEntryIds also holds it.
                            if (this.pendingDeletionEntryIds.ContainsValue(curId))
                            {
                                System.Drawing.Font font = new System.Drawing.Font(dataGridViewEx1.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);

                                row.Cells[1].Style.ForeColor = System.Drawing.Color.Red;
                                row.Cells[1].Style.Font = font;

                                row.Cells[2].Style.ForeColor = System.Drawing.Color.Red;
                                row.Cells[2].Style.Font = font;

                                row.Cells[3].Style.ForeColor = System.Drawing.Color.Red;
                                row.Cells[3].Style.Font = font;

                                row.Cells[4].Style.ForeColor = System.Drawing.Color.Red;
                                row.Cells[4].Style.Font = font;

                                row.Cells[5].Style.ForeColor = System.Drawing.Color.Red;
                                row.Cells[5].Style.Font = font;
                            }
                            else if (this.deletedEntryIds.ContainsValue(curId))
                            {
                                System.Drawing.Font font = new System.Drawing.Font(dataGridViewEx1.Font, System.Drawing.FontStyle.Italic);

                                row.Cells[1].Style.ForeColor = System.Drawing.Color.LightGray;
                                row.Cells[1].Style.Font = font;

                                row.Cells[2].Style.ForeColor = System.Drawing.Color.LightGray;
                                row.Cells[2].Style.Font = font;

                                row.Cells[3].Style.ForeColor = System.Drawing.Color.LightGray;
                                row.Cells[3].Style.Font = font;

                                row.Cells[4].Style.ForeColor = System.Drawing.Color.LightGray;
                                row.Cells[4].Style.Font = font;

                                row.Cells[5].Style.ForeColor = System.Drawing.Color.LightGray;
                                row.Cells[5].Style.Font = font;
                            }
                        }
                    }
                }

                // The maximum counts every handler item, not just the loaded rows, so the bar
                // spans the whole termbase.
                int maxValue = this.Document.TBDirectEditHandler.ItemCount - this.dataGridViewEx1.DisplayedRowCount(false);
                this.vScrollBar.Maximum = maxValue > 0 ? maxValue : 1;
                // After a thumb drag the first displayed row index read at the start of update is
                // set again.
                if (this.wasThumb)
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = rowIndex;
                this.vScrollBar.Visible = this.dataGridViewEx1.DisplayedRowCount(false) < this.Document.TBDirectEditHandler.ItemCount;

                if (this.vScrollBar.Visible)
                {
                    this.vScrollBar.SuspendLayout();
                    // The bar value is the handler position of the first displayed row, computed
                    // from the last displayed row: with offset 82, first displayed row 10 and 20
                    // displayed rows, the last row is 29 and the value 29 + 82 - 20 + 1 = 92, kept
                    // between 0 and Maximum.
                    DataGridViewRow firstDispRow = this.dataGridViewEx1.Rows[this.dataGridViewEx1.FirstDisplayedScrollingRowIndex];
                    if (firstDispRow.Index + this.offset == 0)
                    {
                        this.vScrollBarValue = 0;
                        this.vScrollBar.Value = 0;
                    }
                    else
                    {
                        //Find true first row in grid
                        DataGridViewRow lastDispRow = this.dataGridViewEx1.Rows[this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + this.dataGridViewEx1.DisplayedRowCount(false) - 1];
                        this.vScrollBarValue = lastDispRow.Index + this.offset - this.dataGridViewEx1.DisplayedRowCount(false) + 1;
                        if (this.vScrollBarValue > this.vScrollBar.Maximum)
                            this.vScrollBarValue = this.vScrollBar.Maximum;

                        if (this.vScrollBarValue < 0)
                            this.vScrollBarValue = 0;

                        this.vScrollBar.Value = this.vScrollBarValue;
                    }

                    this.vScrollBar.ResumeLayout();
                }
            }
            this.dataGridViewEx1.ResumeLayout();

            this.editing = wasEditing;
		}

		/// <summary>
		/// Builds the table for positions 0 to 49, or fewer for a smaller termbase, gives items
		/// without entries synthetic IDs as update does, and resets offset to 0. Unlike update, it
		/// adds to pendingDeletionEntryIds and deletedEntryIds without checking for an existing
		/// key, and Dictionary.Add throws on a duplicate, so a position must not be in those maps
		/// unless deletedEntryPositions also holds it.
		/// </summary>
		private void initGrid()
		{
            bool wasEditing = this.editing;
            this.editing = false;
            this.dataGridViewEx1.DataSource = null;
            this.dataTableEntries.Clear();
            this.firstPos = this.lastPos = 0;
			for (int i = 0; i < this.Document.TBDirectEditHandler.ItemCount && i < 50; i++)
			{
                ItemDescriptor item = this.Document.TBDirectEditHandler.GetItem(i);
                TBEntryEx entry = item.Entry;
				if (entry != null)
				{
                    if (entry.ID != -1)
                    {
                        this.dataTableEntries.Rows.Add(this.makeRow(item));
                        this.lastPos = i;
                    }
				}
                else if (Document.Reviewable)
                {
                    TBEntryAtomicModificationEx[] changeLog = item.ChangeLog;
                    if (changeLog.Length > 0 && changeLog[changeLog.Length - 1].Action == TBModifAction.Delete 
                        && changeLog[changeLog.Length - 1].Target == TBModifTarget.Entry)
                    {
                        int id;
                        if (this.deletedEntryPositions.ContainsValue(i))
                            id = this.pendingDeletionEntryIds[i];
                        else
                        {
                            this.reviewableDeletedEntryId--;
                            id = this.reviewableDeletedEntryId;
                            this.pendingDeletionEntryIds.Add(i, this.reviewableDeletedEntryId);
                            this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                        }

                        TBEntryEx modifiedByEntry = new TBEntryEx(id);
                        modifiedByEntry.Modifier = changeLog[changeLog.Length - 1].Modifier;
                        modifiedByEntry.LastModified = changeLog[changeLog.Length - 1].ModifTime;

                        item.Entry = modifiedByEntry;
                        this.dataTableEntries.Rows.Add(this.makeRow(item));
                        this.lastPos = i;
                    }
                    else
                    {
                        int id;
                        if (this.deletedEntryPositions.ContainsValue(i))
                            id = this.deletedEntryIds[i];
                        else
                        {
                            this.reviewableDeletedEntryId--;
                            id = this.reviewableDeletedEntryId;
                            this.deletedEntryIds.Add(i, this.reviewableDeletedEntryId);
                            this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                        }

                        TBEntryEx modifiedByEntry = new TBEntryEx(id);
                        item.Entry = modifiedByEntry;
                        this.dataTableEntries.Rows.Add(this.makeRow(item));
                        this.lastPos = i;
                    }
                }
                else
                {
                    int id;
                    if (this.deletedEntryPositions.ContainsValue(i))
                        id = this.deletedEntryIds[i];
                    else
                    {
                        this.reviewableDeletedEntryId--;
                        id = this.reviewableDeletedEntryId;
                        this.deletedEntryIds.Add(i, this.reviewableDeletedEntryId);
                        this.deletedEntryPositions.Add(this.reviewableDeletedEntryId, i);
                    }

                    TBEntryEx modifiedByEntry = new TBEntryEx(id);

                    item.Entry = modifiedByEntry;
                    this.dataTableEntries.Rows.Add(this.makeRow(item));
                    this.lastPos = i;
                }
			}

            // When lastPos is still 0 (no rows, or only position 0), prevLastPos becomes -1; the
            // next update then sees firstPos 0 past it and refills the whole table.
            if (this.firstPos == 0 && this.lastPos == 0)
            {
                this.prevFirstPos = this.firstPos;
                this.prevLastPos = -1;
            }
            else
            {
                this.prevFirstPos = this.firstPos;
                this.prevLastPos = this.lastPos;
            }
			this.dataViewEntries.Table.AcceptChanges();
			this.dataGridViewEx1.DataSource = this.dataViewEntries;
            this.selectRowForCurrentEntry();

            // offset is reset after selectRowForCurrentEntry, which still used the old offset to
            // place the current row.
            offset = 0;
                
            this.calculateFirstPosition = true;
            if (this.dataGridViewEx1.RowCount > 0)
                this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;

			this.editing = wasEditing;
		}

		/// <summary>
		/// Overwrites the current row's values with a row freshly built from curEntry, so edits
		/// show without rebuilding the table; curRow must be curEntry's row.
		/// </summary>
		private void updateCurrent()
		{
			if (this.curEntry == null) return;
			this.curRow.ItemArray = this.makeRow(this.curEntry).ItemArray;
		}

		/// <summary>
		/// Builds a row that is not attached to the table, from an item descriptor. A real ID fills
		/// the ID column, and the first column gets the marker ● when the item needs moderation. A
		/// synthetic ID below -1 always gets the marker and shows a localized pending-deletion or
		/// deleted message in both language columns instead of terms. ID -1 leaves the ID column at
		/// its default of -1 and the marker empty.
		/// </summary>
		private System.Data.DataRow makeRow(ItemDescriptor descriptor)
		{
            TBEntryEx txEntry = descriptor.Entry;
            System.Data.DataRow row = this.dataTableEntries.NewRow();
			if (txEntry.ID != -1)
			{
				if (txEntry.ID < -1 || descriptor.NeedsModeration)
					row[colM] = "●";
				else
					row[colM] = "";
				row[colID] = txEntry.ID;
			}
			// A LastModified with zero ticks leaves the date cell empty rather than showing the
			// minimum date.
			if (txEntry.LastModified.Ticks > 0) row[colModAt] = txEntry.LastModified;
			row[colModBy] = txEntry.Modifier;

            string pendingDeletionEntryMessage = RentaZoResourceManager.Instance.GetString("TBDirectEdit.EntryPendingDeletion");
            string deletedEntryMessage = RentaZoResourceManager.Instance.GetString("TBDirectEdit.EntryDeleted");
            if (txEntry.ID < -1)
            {
                if (this.pendingDeletionEntryIds.ContainsValue(txEntry.ID))
                    row[colLang1] = pendingDeletionEntryMessage;
                else if (this.deletedEntryIds.ContainsValue(txEntry.ID))
                    row[colLang1] = deletedEntryMessage;
            }
            else if (txEntry.Languages.ContainsStrict(this.lang1))
                row[colLang1] = this.listTerms(txEntry.Languages[this.lang1].Terms);

            if (txEntry.ID < -1)
            {
                if (this.pendingDeletionEntryIds.ContainsValue(txEntry.ID))
                    row[colLang2] = pendingDeletionEntryMessage;
                else if (this.deletedEntryIds.ContainsValue(txEntry.ID))
                    row[colLang2] = deletedEntryMessage;
            }
            else if (txEntry.Languages.ContainsStrict(this.lang2))
                row[colLang2] = this.listTerms(txEntry.Languages[this.lang2].Terms);

			return row;									
		}

        /// <summary>
        /// Same row layout as the descriptor overload, but the moderation state is asked from the
        /// handler by the entry's position; an entry with ID -1 skips that query.
        /// </summary>
        private System.Data.DataRow makeRow(TBEntryEx tbEntry)
        {
            System.Data.DataRow row = this.dataTableEntries.NewRow();
            if (tbEntry.ID != -1)
            {
                if (tbEntry.ID < -1 || this.Document.TBDirectEditHandler.GetItemNeedsModeration(this.Document.TBDirectEditHandler.GetEntryPosition(tbEntry.ID)))
                    row[colM] = "●";
                else
                    row[colM] = "";
                row[colID] = tbEntry.ID;
            }
            if (tbEntry.LastModified.Ticks > 0) row[colModAt] = tbEntry.LastModified;
            row[colModBy] = tbEntry.Modifier;

            string pendingDeletionEntryMessage = RentaZoResourceManager.Instance.GetString("TBDirectEdit.EntryPendingDeletion");
            string deletedEntryMessage = RentaZoResourceManager.Instance.GetString("TBDirectEdit.EntryDeleted");
            if (tbEntry.ID < -1)
            {
                if (this.pendingDeletionEntryIds.ContainsValue(tbEntry.ID))
                    row[colLang1] = pendingDeletionEntryMessage;
                else if (this.deletedEntryIds.ContainsValue(tbEntry.ID))
                    row[colLang1] = deletedEntryMessage;
            }
            else if (tbEntry.Languages.ContainsStrict(this.lang1))
                row[colLang1] = this.listTerms(tbEntry.Languages[this.lang1].Terms);

            if (tbEntry.ID < -1)
            {
                if (this.pendingDeletionEntryIds.ContainsValue(tbEntry.ID))
                    row[colLang2] = pendingDeletionEntryMessage;
                else if (this.deletedEntryIds.ContainsValue(tbEntry.ID))
                    row[colLang2] = deletedEntryMessage;
            }
            else if (tbEntry.Languages.ContainsStrict(this.lang2))
                row[colLang2] = this.listTerms(tbEntry.Languages[this.lang2].Terms);

            return row;
        }

		/// <summary>
		/// Joins the terms' WildText with the current culture's list separator and a space: terms a
		/// and b with separator "," give "a, b", and an empty list gives an empty string.
		/// </summary>
		private String listTerms(System.Collections.Generic.List<TBTermEx> termList)
		{			
			ArrayList list = new ArrayList(termList);
			string result = "";
			int numTerms = list.Count;
			for (int i = 0; i < numTerms - 1; i++)
				result += ((TBTermEx)list[i]).WildText + CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
			if (numTerms > 0) result += ((TBTermEx)list[numTerms - 1]).WildText;
			return result;
		}

		/// <summary>
		/// Fills both language lists again from the termbase's languages and selects the previous
		/// lang1 and lang2 again; the locals keep the old codes. Editing is left on at the end in
		/// every case, and the grid is refreshed only when either language changed.
		/// </summary>
		private void initLanguageControls()
		{
            string lang1 = this.lang1;
            string lang2 = this.lang2;
			this.editing = false;
			this.stopLangChanging = true;

			this.languageControl1.Initialize(Document.TBInfo.Languages);
			this.languageControl2.Initialize(Document.TBInfo.Languages);

            // A language that still exists is selected again without raising the handler. A
            // removed one lets the event through, so lang1 or lang2, the editor and the column
            // header follow the control's new choice.
            this.stopLangChanging = this.Document.TBInfo.Languages.Contains(lang1);
            this.languageControl1.SelectedLanguage = new Language(lang1);
            this.stopLangChanging = this.Document.TBInfo.Languages.Contains(lang2);
            this.languageControl2.SelectedLanguage = new Language(lang2);
			
			this.stopLangChanging = false;
			this.editing = true;

            // The fields now hold whatever the change handler stored, so a difference means a
            // language was dropped.
            if (this.lang1 != lang1 || this.lang2 != lang2)
                this.update(false);
		}

		/// <summary>
		/// Reacts to a change of curEntry, usually by showing it in the editor. In a reviewable
		/// document, when the user leaves an entry that needs moderation and has unsaved changes,
		/// or while closing or filtering, it asks whether to approve. Yes approves the previous
		/// entry and clears its marker; No discards the changes by putting the stored entry back
		/// into its row; Cancel returns to the previous entry. With no items it does nothing.
		/// </summary>
		private void entryChanged()
		{
            if (this.Document.TBDirectEditHandler.ItemCount == 0)
            {
                return;
            }

            bool wasEditing = this.editing;
			this.editing = false;
            // The prompt needs both entries, a reviewable document and either a move to another
            // entry or a close or filter in progress.
            if (this.curEntry != null && this.prevCurEntry != null && this.Document.Reviewable && 
                (this.prevCurEntry.ID != this.curEntry.ID || this.closing || this.filtering))
            {
                int pos = this.Document.TBDirectEditHandler.GetEntryPosition(this.prevCurEntry.ID);
                if (this.Document.TBDirectEditHandler.GetItemNeedsModeration(pos) && this.prevCurEntryChanged)
                {
                    string message = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantApproveEntry");
                    DialogResult result = MessageBox.Show(this.ParentForm, message, AppDefines.AppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (result)
                    {
                        case DialogResult.Yes:
                            if (closing)
                                this.canClose = true;
                            prevCurEntry.Modifier = this.Document.TBDirectEditHandler.UserName;
                            prevCurEntry.LastModified = DateTime.Now;
                            this.Document.TBDirectEditHandler.ApproveItem(pos, prevCurEntry);
                            // pos - offset must be a loaded row; its marker cell is cleared
                            // because the entry no longer needs moderation.
                            this.dataGridViewEx1.Rows[pos - this.offset].Cells[0].Value = "";
                            
                            this.prevCurEntry = this.curEntry;
                            this.prevCurEntryChanged = false;
                            this.editTBEntryControl.Entry = this.curEntry;
                            break;
                        case DialogResult.No:
                            if (closing)
                                this.canClose = true;
                            // The editor's changed flag is reset, and the stored copy replaces the
                            // edited row at the same index.
                            this.editTBEntryControl.EntryChanged = false;
                            TBEntryEx storedEntry = this.Document.TBDirectEditHandler.GetItemEntry(pos);
                            this.prevCurEntry = this.curEntry;
                            this.prevCurEntryChanged = false;
                            this.dataTableEntries.Rows.RemoveAt(pos - this.offset);
                            this.dataTableEntries.Rows.InsertAt(this.makeRow(storedEntry), pos - this.offset);
                            this.update(false);
                            break;
                        case DialogResult.Cancel:
                            if (closing)
                                this.canClose = false;
                            // Cancel goes back to the previous entry: its row is the only one
                            // selected, the selection manager holds only its position, and the
                            // editor stays marked as changed so the prompt can come again.
                            this.curEntry = this.prevCurEntry;
                            DataGridViewSelectedRowCollection rows = this.dataGridViewEx1.SelectedRows;
                            for (int i = 0; i < rows.Count; i++)
                                this.dataGridViewEx1.Rows[rows[i].Index].Selected = false;
                            int index = this.Document.TBDirectEditHandler.GetEntryPosition(this.curEntry.ID);
                            this.dataGridViewEx1.Rows[index - this.offset].Selected = true;
                            this.currencyManager.Position = index - this.offset;
                            this.selectedPositionManager.ClearSelectedPositions();
                            this.selectedPositionManager.AddSelectedPosition(index);
                            this.SetSelectedRowsInGrid();
                            this.editTBEntryControl.EntryChanged = true;
                            // Clearing filtering makes filter stop before it shows its dialog.
                            filtering = false;
                            break;
                    }

                    // The selection handler runs once with editing on, so the grid and editor
                    // follow the chosen entry; editing is then off again until the saved state is
                    // restored.
                    this.selectRowForCurrentEntry();
                    this.editing = true;
                    this.dataGridViewEx1_SelectionChanged(null, null);
                    this.editing = false;
                }
                else
                {
                    if (this.prevCurEntry.ID != curEntry.ID)
                        this.prevCurEntryChanged = false;
                    this.prevCurEntry = this.curEntry;
                    // With several rows selected the editor is left as it is.
                    if (!this.selectedPositionManager.MultiSelect)
                        this.editTBEntryControl.Entry = this.curEntry;
                }
            }
            else
            {
                if (this.curEntry != null && this.prevCurEntry != null && this.prevCurEntry.ID != curEntry.ID)
                    this.prevCurEntryChanged = false;
                this.prevCurEntry = this.curEntry;
                if (!this.selectedPositionManager.MultiSelect)
                    this.editTBEntryControl.Entry = this.curEntry;
            }

			this.editing = wasEditing;
		}

		/// <summary>
		/// Stores an edit made in the editor. A new entry (ID -1) is stamped with creator and time
		/// and appended with AddItem, and the stored copy at the last position becomes current and
		/// selected. A stored entry that does not need moderation, or any entry outside a
		/// reviewable document, is saved at once with UpdateItem. One that needs moderation is only
		/// marked as changed, and entryChanged later asks whether to approve it. Ignored while
		/// editing is false.
		/// </summary>
		private void editTBEntryControl_TBEntryChanged(object sender, TBEntryEx entry)
		{

            if (!this.editing || this.Document.TBDirectEditHandler == null)
                return;

			this.editing = false;

            if (entry.ID == -1)
            {
                entry.Created = DateTime.Now;
                entry.LastModified = DateTime.Now;
                entry.Creator = this.Document.TBDirectEditHandler.UserName;
                entry.Modifier = this.Document.TBDirectEditHandler.UserName;

                this.Document.TBDirectEditHandler.AddItem(entry);
                // The row for the new entry is already in the table, so the previous window end
                // moves up by one to include its position.
                this.prevLastPos++;
                this.curEntry = this.Document.TBDirectEditHandler.GetItemEntry(this.Document.TBDirectEditHandler.ItemCount - 1);
                this.prevCurEntry = this.curEntry;
                // AddItem appends, so the new entry's position is the last one.
                int curPos = this.Document.TBDirectEditHandler.ItemCount - 1;
                if(!this.selectedPositionManager.SelectedPositionContainsPosition(curPos))
                    this.selectedPositionManager.AddSelectedPosition(curPos);
            }
            else
            {
                int pos = this.Document.TBDirectEditHandler.GetEntryPosition(entry.ID);
                if (!this.Document.Reviewable || !this.Document.TBDirectEditHandler.GetItemNeedsModeration(pos))
                {
                    entry.LastModified = DateTime.Now;
                    entry.Modifier = this.Document.TBDirectEditHandler.UserName;

                    // A newly set image is reloaded from its original file after the update,
                    // because image return is turned off while updating.
                    bool wasReturnImages = this.Document.TBDirectEditHandler.ReturnImages;
                    string newImagePath = null;
                    if (entry.Image != null && entry.Image.Data != null)
                    {
                        this.Document.TBDirectEditHandler.ReturnImages = false;
                        newImagePath = entry.Image.Data.OriginalPath;                        
                    }
                    this.Document.TBDirectEditHandler.UpdateItem(pos, entry, true);
                    // curEntry is read again from the handler after the update, so it is the
                    // stored copy.
                    this.curEntry = this.Document.TBDirectEditHandler.GetItemEntry(pos);
                    if (newImagePath != null)
                    {
                        this.curEntry.Image.LoadResource(TBImage.FromFile(newImagePath));
                    }
                    this.Document.TBDirectEditHandler.ReturnImages = wasReturnImages;
                }
                else
                {
                    // The edit stays in the editor's entry; prevCurEntryChanged lets entryChanged
                    // ask about it when the user leaves this entry.
                    this.editTBEntryControl.EntryChanged = true;
                    this.prevCurEntryChanged = true;
                    this.curEntry = this.editTBEntryControl.Entry;
                }
            }

            this.updateCurrent();
            this.entryChanged();
			this.editing = true;

		}

		/// <summary>
		/// Records the chosen language for the column whose control raised the event, passes it to
		/// the editor as source or target, and renames the column header. A null language makes the
		/// column read-only and shows a generic header. The grid is rebuilt when editing is on, so
		/// the column shows the new language's terms.
		/// </summary>
		private void languageControl_SelectedLanguageChanged(object sender, RentaZo.Languages.Language newLanguage)
		{			
			if (this.stopLangChanging) return;
			string id = newLanguage != null ? newLanguage.LangCode : null;
			string lngName = newLanguage != null ? newLanguage.LongName : RentaZoResourceManager.Instance.GetString("TBDirectEdit.Language");

			int numColumns = this.dataTableEntries.Columns.Count;
			int languageColumnIdx = -1;
			if (sender == this.languageControl1)
			{
				this.lang1 = id == null ? "" : id;
				this.editTBEntryControl.SourceLanguage = id;
                // A column without a language cannot be typed into, because CellEndEdit would have
                // no language item to write the terms to.
                this.dataGridViewEx1.Columns[2].ReadOnly = id == null ? true : false;
				languageColumnIdx = 2;
			}
			else if (sender == this.languageControl2)
			{
				this.lang2 = id == null ? "" : id;
				this.editTBEntryControl.TargetLanguage = id;
                this.dataGridViewEx1.Columns[3].ReadOnly = id == null ? true : false;
				languageColumnIdx = 3;
				lngName += " ";
			}
            else return;

            // New entries are allowed only while at least one language is chosen.
            if (string.IsNullOrEmpty(lang1) && string.IsNullOrEmpty(lang2))
                this.commandBindingTable["TBNew"].IsEnabled = false;
            else
                this.commandBindingTable["TBNew"].IsEnabled = true;

			this.dataGridViewEx1.Columns[languageColumnIdx].HeaderText = lngName;
			this.dataGridViewEx1.Columns[4].HeaderText = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Header.ModifiedBy");
			this.dataGridViewEx1.Columns[5].HeaderText = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Header.ModifiedAt");

			if (this.editing)
				this.update(true);

            this.SetSelectedRowsInGrid();
		}

		/// <summary>
		/// Prepares a blank entry for typing. An unfilled new entry already present is dropped;
		/// otherwise pending editor changes are saved. The window moves to the end and the
		/// selection goes to position ItemCount, the slot the entry takes once stored: with 200
		/// items, firstPos 151 becomes the window 150 to 199, and the blank row goes to grid index
		/// 50, which is position 200.
		/// </summary>
		private bool newentry()
		{
			if (!this.editing) return true;
            
            // An entry with no language yet is an unfilled blank row, so its row is removed
            // instead of saving.
            if (this.curEntry != null && this.curEntry.Languages.Count < 1)
            {
                if (this.dataTableEntries.Rows.Count > 0)
                    this.dataTableEntries.Rows.Remove(this.curRow);
            }
            else
                this.editTBEntryControl.SaveChangesIfWasModification();

			this.editing = false;
            this.controlPressed = false;
            int itemCount = this.Document.TBDirectEditHandler.ItemCount;
            // update's clamp then ends the window on the last stored item.
            this.firstPos = itemCount - 49;
            this.calculateFirstPosition = false;
            this.selectedPositionManager.ClearSelectedPositions();
            this.selectedPositionManager.AddSelectedPosition(itemCount);
            this.editing = true;
            bool wasCanSelect = this.canSelectRow;
            // canSelectRow is off so update does not make the old current entry's row current
            // again.
            this.canSelectRow = false;
            this.update(false);
            this.canSelectRow = wasCanSelect;
            this.editing = false;
            
            this.calculateFirstPosition = true;

            // The blank entry takes client and project from the termbase info and keeps ID -1
            // until TBEntryChanged stores it through AddItem.
            this.curEntry = new TBEntryEx(-1);
            curEntry.ClientID = Document.TBInfo.ClientID;
            curEntry.ProjectID = Document.TBInfo.ProjectID;
            curEntry.Note = "";

            this.dataTableEntries.Rows.Add(this.makeRow(this.curEntry));
			this.dataViewEntries.Table.AcceptChanges();
            this.UpdateGridStyle();
			this.selectRowForCurrentEntry(); 
            // The bar is set to its maximum so that it matches the window at the end of the
            // termbase.
            this.vScrollBarValue = this.vScrollBar.Maximum;
            this.vScrollBar.Value = this.vScrollBarValue;
			this.entryChanged();
			this.editing = true;
			this.editTBEntryControl.Entry = this.curEntry;
			this.editTBEntryControl.FocusTerm(true);
            this.controlPressed = false;
			return true;
		}

		private bool quickAddTerm()
		{
            this.editTBEntryControl.QuickAddTerm();			
			return true;
		}

		/// <summary>
		/// Deletes every selected position after one confirmation. A stored item is removed with
		/// DeleteItem, or passed to ApproveItem with a null entry when it needs moderation in a
		/// reviewable document. A selected blank row (ID -1) is only taken out of the selection.
		/// Afterwards the editor is cleared and the grid rebuilt.
		/// </summary>
		private bool delete()
		{
			if (!this.editing) return true;
            
            string msgText;
            if (this.selectedPositionManager.SelectedRowCount == 0)
            {
                msgText = RentaZoResourceManager.Instance.GetString("TBDirectEdit.SelectRow");
                MessageBox.Show(this.ParentForm, msgText, AppDefines.AppName);
                return true;
            }

            this.editing = false;
            string message = "";
            if (this.selectedPositionManager.SelectedRowCount == 1)
                message = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantDelete");
            else
                message = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantDeleteSelectedEntries");
            string title = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Caption");
            if (MessageBox.Show(this.ParentForm, message, title, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                List<int> newEntRows = new List<int>();

                // for each selected position
                foreach (int position in this.selectedPositionManager.GetSelectedPositions())
                {
                    if (!this.deletedEntryPositions.ContainsValue(position))
                    {
                        // Only a loaded row can be checked for the blank ID.
                        if (position - offset >= 0 && position - offset < this.dataGridViewEx1.Rows.Count)
                        {
                            // A blank row has nothing stored, so it is only collected for removal
                            // from the selection.
                            if (this.dataGridViewEx1.Rows[position - offset].Cells[1].Value.ToString() != "-1")
                            {
                                if (!this.Document.TBDirectEditHandler.GetItemNeedsModeration(position))
                                    this.Document.TBDirectEditHandler.DeleteItem(position, this.Document.TBDirectEditHandler.UserName);
                                else if (this.Document.Reviewable)
                                    this.Document.TBDirectEditHandler.ApproveItem(position, null);
                                else
                                    this.Document.TBDirectEditHandler.DeleteItem(position, this.Document.TBDirectEditHandler.UserName);
                            }
                            else
                                newEntRows.Add(position);
                        }
                        else
                        {
                            // A position outside the loaded window is also marked in
                            // deletedEntryPositions with a new positive key, so it counts as
                            // deleted until update loads it.
                            this.tempDeletedId++;
                            this.deletedEntryPositions.Add(this.tempDeletedId, position);
                            if (!this.Document.TBDirectEditHandler.GetItemNeedsModeration(position))
                                this.Document.TBDirectEditHandler.DeleteItem(position, this.Document.TBDirectEditHandler.UserName);
                            else if (this.Document.Reviewable)
                                this.Document.TBDirectEditHandler.ApproveItem(position, null);
                            else
                                this.Document.TBDirectEditHandler.DeleteItem(position, this.Document.TBDirectEditHandler.UserName);
                        }
                    }
                }

                // Blank rows are taken out of the selection only after the loop over the selection
                // has finished.
                foreach (int position in newEntRows)
                    this.selectedPositionManager.RemoveSelectedPositionAt(position);

				this.editTBEntryControl.Entry = null;
                this.prevCurEntry = null;
                this.curEntry = null;
				this.editing = true;
				this.update(true);
                this.editing = false;
                this.SetSelectedRowsInGrid();
			}
			// Focus goes back to the grid and editing is switched on again whatever the answer
			// was.
			this.dataGridViewEx1.Focus();
			this.editing = true;
			return true;
		}

		/// <summary>
		/// Runs when the grid's current row changes; it makes the selection and the current entry
		/// match the currency manager's row.
		/// </summary>
		private void dataGridViewEx1_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (!this.editing) return;
			this.editing = false;
			// Nothing happens while the current row is already curRow.
			if (this.curRow != ((DataRowView)this.currencyManager.Current).Row)
			{
				int idx = this.currencyManager.Position;

				// If we arrived here after a curEntry deletion in the update() call, 
				// allow the automatically selected item to be selected here
				if (this.curRow == null)
				{
					idx = this.selectedPositionManager.LastSelectedPosition - offset;
					this.currencyManager.Position = idx;
				}

				// discard newly added but unfilled rows
				if (this.curEntry != null && this.curEntry.Languages.Count == 0)
				{					
					// Removing the blank row moves later rows up by one, so idx moves with them
					// when the blank row was above it.
					if (rowIndexForCurrentEntry() < idx) idx--;
					this.dataTableEntries.Rows.Remove(curRow);
				}

                // Only a multiple selection keeps its earlier positions.
                if (!this.selectedPositionManager.MultiSelect)
                    this.selectedPositionManager.ClearSelectedPositions();

                if (idx + offset >= 0)
                    this.selectedPositionManager.AddSelectedPosition(idx + offset);
				this.selectRow(idx);
				if (!this.selectedPositionManager.MultiSelect)
                    this.editTBEntryControl.Entry = this.curEntry;
				
			}
			this.editing = true;
		}	
	
		/// <summary>
		/// Column widths depend on the grid width, so they are computed again whenever it resizes.
		/// </summary>
		private void dataGridViewEx1_Resize(object sender, EventArgs e)
		{
			this.setColumnSizes();
		}

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.fixHistory(true);
        }

        /// <summary>
        /// Shows or hides the entry history panel to the right of the grid. Showing it narrows the
        /// grid by the panel width plus 8 pixels and lines the label and box up with the grid;
        /// hiding it gives the grid the full width. Unless forced, the layout is redone only when
        /// the visibility changes.
        /// </summary>
        private void fixHistory(bool forceFix)
        {
            // The panel appears when the user setting is on and the document is reviewable, or
            // when no document is attached.
            bool showHistory = RentaZo.Common.Application.UserApplicationData.Instance.ShowEntryHistory && (this.Document != null ? this.Document.Reviewable : true);
            this.dataGridViewEx1.Height = this.editTBEntryControl.Top - this.dataGridViewEx1.Top - 3;

            if (showHistory)
            {
                if (forceFix || !this.historyVisible)
                {
                    this.rtbHistory.Visible = true;
                    this.lblHistory.Visible = true;
                    this.dataGridViewEx1.Width = this.Width - this.rtbHistory.Width - 8;

                    this.lblHistory.Top = this.dataGridViewEx1.Top;
                    this.rtbHistory.Top = this.lblHistory.Bottom;
                    this.rtbHistory.Height = this.dataGridViewEx1.Bottom - this.rtbHistory.Top;
                    this.rtbHistory.Left = this.dataGridViewEx1.Right + 4;
                    this.lblHistory.Left = this.rtbHistory.Left;
                }
            }
            if (!showHistory)
            {
                if (forceFix || this.historyVisible)
                {
                    this.dataGridViewEx1.Width = this.Width;
                    this.rtbHistory.Visible = false;
                    this.lblHistory.Visible = false;
                }
            }
            this.historyVisible = showHistory;
        }

		/// <summary>
		/// Places the scroll bar along the grid's right edge, left of the history panel when that
		/// is shown, and splits the remaining width between the two language columns. With grid
		/// width 752 and the bar shown, 752 - 17 - 3 = 732 is left; the other columns take 20 + 53
		/// + 100 + 120 = 293 with the default width of 100 for Modified by, so each language column
		/// gets (732 - 293) / 2 = 219 pixels.
		/// </summary>
		private void setColumnSizes()
		{
            if (this.Document == null || this.Document.TBDirectEditHandler == null)
                return;

            bool showHistory = RentaZo.Common.Application.UserApplicationData.Instance.ShowEntryHistory && (this.Document != null ? this.Document.Reviewable : true);
            this.vScrollBar.Left = this.ClientSize.Width - this.vScrollBar.Width - (showHistory ? this.rtbHistory.Width + 5 : 0);
            this.vScrollBar.Top = this.dataGridViewEx1.Top;
            this.vScrollBar.Height = this.dataGridViewEx1.Height;
			int numCol = this.dataTableEntries.Columns.Count;
            // The scroll bar is drawn over the grid's right side, so its width is taken off only
            // while it is shown.
            int visibleWidth = this.dataGridViewEx1.Size.Width - (this.vScrollBar.Visible? this.vScrollBar.Width : 0) - 3; //-3 for row widths(cols)
			int constantWidth = this.dataGridViewEx1.Columns[0].Width + this.dataGridViewEx1.Columns[1].Width;
			for (int i = 4; i < numCol; i++)
				constantWidth += this.dataGridViewEx1.Columns[i].Width;
            this.dataGridViewEx1.Columns[2].Width = (visibleWidth - constantWidth) / 2;
            this.dataGridViewEx1.Columns[3].Width = (visibleWidth - constantWidth) / 2;
		}

		/// <summary>
		/// Keeps the current row on curEntry when the view's list changes, or on the first row when
		/// there is no current entry.
		/// </summary>
		private void dataViewEntries_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (!this.editing) return;
			this.editing = false;

            if (this.curEntry != null)
                this.selectRowForCurrentEntry();
            else if (this.dataViewEntries.Count > 0)
                this.selectRow(0);
			
			this.editing = true;
		}

		/// <summary>
		/// Opens the termbase properties dialog between BeginImport and EndImport and applies the
		/// result through the import handler when the user confirms. The dialog works on a clone of
		/// the termbase info, so cancelling changes nothing. If either call fails, the document is
		/// closed. Afterwards the language lists are filled again and the grid rebuilt, since the
		/// languages may have changed.
		/// </summary>
		private bool properties()
		{
            // Properties are not offered for CentralizedOnly termbases (Offline now).
            if (this.Document.TBInfo.Type == RentaZo.Common.ResFx.ResourceType.Offline)
                return true;

			if (!this.editing) return true;
			this.editTBEntryControl.SaveChangesIfWasModification();

            ITBImportHandler handler;
            
			// Without an import handler the termbase cannot be changed, so the document is closed
			// instead.
			if (!this.Document.TBDirectEditHandler.BeginImport(out handler))
			{
				WindowManager.Instance.OnCloseDocument(this.Document);
				return true;
			}
            
            try
            {
				TBCreateForm dlg = new TBCreateForm();
                // Only a confirmed dialog passes the cloned info to UpdateTb.
                TBGlobalInfo info = this.Document.TBInfo.Clone();
                
				DialogResult ph = dlg.ShowDialog(true, true, info, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<string>(this.supportedLanguages)), null);
				if (ph == DialogResult.OK)
                    handler.UpdateTb(info);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this.ParentForm, ex.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			if (!this.Document.TBDirectEditHandler.EndImport(ref handler))
			{
				WindowManager.Instance.OnCloseDocument(this.Document);
				return true;
			}

			initLanguageControls();
            this.update(true);
			this.selectRowForCurrentEntry();
			return true;
		}

		/// <summary>
		/// Exports the selected positions when more than one is selected, and the whole handler
		/// otherwise, after asking for confirmation of a multiple selection or of a single
		/// selection in a filtered view. Pending editor changes are saved first.
		/// </summary>
		private bool export()
		{
            if (this.selectedPositionManager.SelectedRowCount > 1)
            {
                string message = AppDefines.AppName;
                string title = RentaZoResourceManager.Instance.GetString("TBDirectEdit.ExportMultiSelectMessage");
                if (MessageBox.Show(this.ParentForm, title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return true;
            }

            // With a filter active the whole handler is exported, so the user confirms that first.
            if (this.selectedPositionManager.SelectedRowCount == 1 && this.filtered)
            {
                string message = AppDefines.AppName;
                string title = RentaZoResourceManager.Instance.GetString("TBDirectEdit.FilteredViewExportMessage");
                if (MessageBox.Show(this.ParentForm, title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return true;
            }

            this.editTBEntryControl.SaveChangesIfWasModification();
			// AsyncResources is off during the export. The finally block switches it on again and
			// resets ReturnImages to the editor's image setting, even when the export throws.
			this.Document.TBDirectEditHandler.AsyncResources = false;
            try
            {
                if(this.selectedPositionManager.SelectedRowCount > 1)
                {
                    SelectionExportHandler handler = new SelectionExportHandler(this.Document.TBDirectEditHandler, this.selectedPositionManager.GetSelectedPositions());
                    TBExporter.ExportTB(this.ParentForm, this.Document.TBInfo, handler);
                }
                else
                    TBExporter.ExportTB(this.ParentForm, this.Document.TBInfo, this.Document.TBDirectEditHandler);
            }
            finally
            {
                this.Document.TBDirectEditHandler.AsyncResources = true;
                this.Document.TBDirectEditHandler.ReturnImages = this.editTBEntryControl.DisplayImages;
            }
			return true;
		}

		/// <summary>
		/// Runs the importer between BeginImport and EndImport, then fills the language lists again
		/// and rebuilds the grid, since imported entries may add languages or items.
		/// </summary>
		private bool import()
		{
			if (!this.editing) return true;
			this.editTBEntryControl.SaveChangesIfWasModification();

            ITBImportHandler handler;
            
			if (!this.Document.TBDirectEditHandler.BeginImport(out handler))
			{
				WindowManager.Instance.OnCloseDocument(this.Document);
				return true;
			}

            try
            {
                TBImporter.Import(this.ParentForm, this.Document.TBInfo, handler);
            } 
            finally
            {
			    // EndImport runs in finally, so the handler is ended even when the importer
			    // throws; a failed end closes the document.
			    if (!this.Document.TBDirectEditHandler.EndImport(ref handler))
				    WindowManager.Instance.OnCloseDocument(this.Document); 
            }

			initLanguageControls();
			this.update(true);
			this.selectRowForCurrentEntry();
			return true;
		}

        /// <summary>
        /// Runs the concordance command for the editor's selected source term, and does nothing
        /// without one.
        /// </summary>
        private bool concordance()
        {
            if (this.selectedSourceTerm != null)
                DefaultCommandHandler.Instance.ExecuteCommand(this, AppCommands.Concordance, this.selectedSourceTerm);
            return true;
        }

		/// <summary>
		/// Binds command names to handlers, each of which returns true. The editor's quick-add
		/// shortcut uses the AddTermEntry binding. Export, import, history and approve are bound
		/// later, in OnDocumentAttached, because they depend on the document and on rights checks.
		/// </summary>
		protected override void InitCommandTable()
		{
            base.addCommandBindingWithHandler("TBNew", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.newentry));
			base.addCommandBindingWithHandler("TBDelete", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.delete));
			base.addCommandBindingWithHandler("AddTermEntry", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.quickAddTerm));
			base.addCommandBindingWithHandler("TBProperties", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.properties));
			// TBProperties starts disabled here and is not enabled anywhere in this class.
			this.commandBindingTable["TBProperties"].IsEnabled = false;

            base.addCommandBindingWithHandler(AppCommands.Concordance, new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.concordance));

            this.editTBEntryControl.ShortcutQuickAddTerm = this.commandBindingTable["AddTermEntry"];
			
			base.addCommandBindingWithHandler("TBFilter", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.filter));
            base.addCommandBindingWithHandler("TBTidyUpView", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.tidyUpView));
            base.addCommandBindingWithHandler("TBSelectAll", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.SelectAll));
            // These three commands are bound to OnDummy, and handleUpdateCommandUI keeps them
            // disabled.
            base.addCommandBindingWithHandler("ExportActiveDocument", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.OnDummy));
            base.addCommandBindingWithHandler("ExportActiveDocAsText", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.OnDummy));
            base.addCommandBindingWithHandler("PinEditedSegmentToTheMiddle", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.OnDummy));
            base.addCommandBindingWithHandler("Find", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.OnFind));
            base.addCommandBindingWithHandler("Replace", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.OnReplace));
		}

        private bool OnDummy()
        {
            return true;
        }

		/// <summary>
		/// Connects the control to its document. It subscribes to the application close and
		/// exception events, sets how the handler delivers images, binds the history and approval
		/// commands for reviewable documents, and binds export and import only when the rights
		/// checks pass. The grid is then built and the control enabled.
		/// </summary>
		protected override void OnDocumentAttached()
		{
			// Dispose removes both subscriptions again.
			RentaZo.Common.Application.ExceptionHandler.Instance.CloseApplication += new RentaZo.Common.Application.CloseApplicationDelegate(UnInitHandler);
			RentaZo.Common.Application.ExceptionHandler.Instance.ExceptionOccured += new RentaZo.Common.Application.ExceptionOccuredDelegate(HandleException);
			
			// The handler starts returning images only when the editor shows them.
			this.Document.TBDirectEditHandler.ReturnImages = this.editTBEntryControl.DisplayImages;
            Document.TBDirectEditHandler.AsyncResources = true;
            Document.TBDirectEditHandler.ItemUpdated += TBDirectEditHandler_ItemUpdated;
			if (this.Document.Reviewable)
			{
                base.addCommandBindingWithHandler("ShowEntryHistory", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.showEntryHistory));
                base.addCommandBindingWithHandler("ApproveCurrentEntry", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.approveCurrentEntry));
                if (RentaZo.Common.Application.UserApplicationData.Instance.ShowEntryHistory)
                {
                    this.commandBindingTable["ShowEntryHistory"].IsChecked = true;
                    this.rtbHistory.Visible = true;
                    this.lblHistory.Visible = true;
                }
                else
                {
                    this.commandBindingTable["ShowEntryHistory"].IsChecked = false;
                    this.rtbHistory.Visible = false;
                    this.lblHistory.Visible = false;
                }
                this.setColumnSizes();
			}

			try
			{
                // Either assertion failing with UnAuthorizedAccessException skips binding both
                // export and import.
                if (this.Document.TBInfo.Type == RentaZo.Common.ResFx.ResourceType.Offline)
                {
				    LocalTB.AssertOfflineRight(this.Document.TBInfo.Directory, (int)TermbasePCR.Permissions.SaveAndLoadFiles);
                }
				if (this.Document.TBDirectEditHandler is RemoteTBDirectEditHandler)
				{
					RemoteTBDirectEditHandler handler = this.Document.TBDirectEditHandler as RemoteTBDirectEditHandler;
					RentaZo.Security.SecurityHelper.AssertGlobalRight(this.Document.TBInfo.Url, this.Document.TBInfo.Guid, TermbasePCR.Permissions.SaveAndLoadFiles);
				}
				base.addCommandBindingWithHandler("TBExport", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.export));
				base.addCommandBindingWithHandler("TBImport", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(this.import));
			}
			catch (RentaZo.Security.UnAuthorizedAccessException)
			{ }

			// initLanguageControls leaves editing on, so the language selections below raise the
			// change handler and rebuild the grid for the new columns.
			this.initLanguageControls();

            if (this.Document.TBInfo.Languages.Count > 0)
            {
                // The termbase's first two languages start in the columns; a termbase with one
                // language shows it in both.
                this.languageControl1.SelectedLanguage = new RentaZo.Languages.Language(this.Document.TBInfo.Languages[0]);
                this.languageControl2.SelectedLanguage = new RentaZo.Languages.Language(this.Document.TBInfo.Languages[this.Document.TBInfo.Languages.Count > 1 ? 1 : 0]);
            }
			
			this.update(false);
			this.Enabled = true;
			
			this.editing = true;
        
		}

        /// <summary>
        /// Hands the entry of each item the handler reports as updated to the editor's ImageLoaded.
        /// </summary>
        private void TBDirectEditHandler_ItemUpdated(ItemUpdatedEventArgs args)
        {
            editTBEntryControl.ImageLoaded(args.Item.Entry);
        }

		/// <summary>
		/// Always allows closing; the real decision is made in CanClose.
		/// </summary>
		protected override bool OnClose(bool closeApp)
		{ return true; }

        /// <summary>
        /// Result of CanClose. entryChanged sets it from the approval answer while closing is true:
        /// Yes or No allows closing, Cancel refuses.
        /// </summary>
        private bool canClose;
        /// <summary>
        /// When the current stored entry needs moderation and the editor reports unsaved changes,
        /// it saves them into the editor's entry and runs entryChanged with closing set, so the
        /// user decides whether to approve; Cancel keeps the editor marked as changed and returns
        /// false. Otherwise pending editor changes are saved and canClose becomes true. With an
        /// empty termbase canClose is returned unchanged.
        /// </summary>
        public bool CanClose()
        {
            if (this.Document.TBDirectEditHandler.ItemCount != 0)
            {
                // An entry with ID -1 has no handler position, so it never takes the moderation
                // path.
                if (this.curEntry != null && this.curEntry.ID != -1 
                    && this.Document.TBDirectEditHandler.GetItemNeedsModeration(this.Document.TBDirectEditHandler.GetEntryPosition(curEntry.ID))
                    && editTBEntryControl.EntryChanged)
                {
                    this.closing = true;
                    this.prevCurEntryChanged = true;
                    this.editTBEntryControl.SaveChangesOnClose();
                    this.curEntry = this.prevCurEntry = this.editTBEntryControl.Entry;
                    this.entryChanged();
                    if (!this.canClose)
                        this.editTBEntryControl.EntryChanged = true;
                    this.closing = false;
                }
                else
                {
                    this.canClose = true;
                    this.editTBEntryControl.SaveChangesIfWasModification();
                }
            }

            return this.canClose;
        }

		/// <summary>
		/// Disposes the control when the application closes.
		/// </summary>
		private void UnInitHandler()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Disposes the control after an exception only when its document is no longer among the
		/// window manager's documents.
		/// </summary>
		private void HandleException(Exception e)
		{
			if (!WindowManager.Instance.Documents.Contains(this.Document))
			{
				this.Dispose(true);
			}
		}
		
		/// <summary>
		/// Runs its cleanup once: it unsubscribes from the application events and releases the
		/// document through UnInit while a handler is present, then always calls the base Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				disposed = true;
				RentaZo.Common.Application.ExceptionHandler.Instance.CloseApplication -= new RentaZo.Common.Application.CloseApplicationDelegate(UnInitHandler);
				RentaZo.Common.Application.ExceptionHandler.Instance.ExceptionOccured -= new RentaZo.Common.Application.ExceptionOccuredDelegate(HandleException);
				// UnInit is skipped when the document has no handler.
				if (this.Document.TBDirectEditHandler != null)
				{
					this.Document.UnInit();
				}
			}
			base.Dispose(disposing);
		}

		private void tbEntryDirectEditControl1_OnUpdate(object sender, EventArgs e)
		{
			this.UpdateCommandUI();
		}

		
		/// <summary>
		/// Keeps the three commands bound to OnDummy disabled and enables TBDelete, except when
		/// exactly one row is selected and its position counts as deleted.
		/// </summary>
		protected override void handleUpdateCommandUI()
		{
			this.commandBindingTable["ExportActiveDocument"].IsEnabled = false;
			this.commandBindingTable["ExportActiveDocAsText"].IsEnabled = false;
            this.commandBindingTable["PinEditedSegmentToTheMiddle"].IsEnabled = false;
            // With several rows selected delete stays enabled; delete itself skips the deleted
            // positions.
            if (this.selectedPositionManager.SelectedRowCount == 1)
            {
                if (this.deletedEntryPositions.ContainsValue(this.selectedPositionManager.GetSelectedPosition(0)))
                    this.commandBindingTable["TBDelete"].IsEnabled = false;
                else
                    this.commandBindingTable["TBDelete"].IsEnabled = true;
            }
            else
                this.commandBindingTable["TBDelete"].IsEnabled = true;

            this.SetMenuVisibility();
		}

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "TB_direct_edit.html");
        }

        /// <summary>
        /// Tints the cell being edited light green; CellEndEdit sets it back to white.
        /// </summary>
        private void dataGridViewEx1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridViewCell cell = this.dataGridViewEx1.Rows[e.RowIndex].Cells[e.ColumnIndex];
            cell.Style.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
        }

        /// <summary>
        /// Makes the item's terms match a semicolon-separated list and returns whether anything
        /// changed. When the handler supports custom prefixes, each term is parsed for wildcard
        /// boundaries first. Then missing terms are added, existing ones take the new boundaries,
        /// and terms that are not in the list are removed.
        /// </summary>
        private bool parseTermList(String termlist, TBItemEx item, bool complain, ref bool cancelled)
        {
            string[] terms = ParseData(termlist);
            bool changed = false;
            if (item == null)
                return false;

            // Empty input, including one with only semicolons and spaces, removes every term; the
            // result is true only if there were terms before.
            if (terms == null || terms.Length == 0)
            {
                changed = item.Terms.Count > 0;
                item.Terms.Clear();
                return changed;
            }

            string[] strippedTerms = new string[terms.Length];
            int[][] boundaries = new int[terms.Length][];

            for (int i = 0; i < terms.Length; i++)
            {
                string strippedTerm = terms[i];
                int[] boundaryIndex = null;
                // A term that fails parsing is kept as typed if the item already has it, if
                // complain is false, or if the user accepts the failure message; otherwise
                // cancelled is set and false is returned before anything in the item has changed.
                if (this.Document.TBDirectEditHandler.SupportsCustomPrefix && 
                    !CustomPrefixMatchingHelper.TryParseWildcards(terms[i], item.Language, out strippedTerm, out boundaryIndex))
                {
                    if (item.ContainsTerm(terms[i]) || !complain || CustomPrefixMatchingHelperGui.ShowMsgParseFailed())
                        strippedTerms[i] = terms[i];
                    else
                    {
                        cancelled = true;
                        return false; //error is shown already
                    }
                }
                else
                {
                    strippedTerms[i] = strippedTerm;
                    boundaries[i] = boundaryIndex;
                }
            }

            // add new terms
            for (int i = 0; i < strippedTerms.Length; i++)
            {
                // Terms are matched by their stripped text, so typing an existing term again with
                // different wildcards updates only its boundaries.
                if (!item.ContainsTerm(strippedTerms[i]))
                {
                    TBTermEx newterm = new TBTermEx();
                    newterm.Text = strippedTerms[i];
                    newterm.PrefixBoundaries = boundaries[i];
                    item.Terms.Add(newterm);
                    changed = true;
                }
                else
                {
                    // The boundaries are replaced only when the typed text differs from the term's
                    // current WildText.
                    foreach (TBTermEx term in item.Terms)
                    {
                        if (term.Text == strippedTerms[i])
                        {
                            if (term.WildText == terms[i])
                                break; //custom prefix parse not changed
                            term.PrefixBoundaries = boundaries[i];
                            break;
                        }
                    }
                }
            }

            // remove deleted terms
            for (int i = 0; i < item.Terms.Count; i++)
            {
                // A term whose text matches none of the stripped terms has left the list and is
                // removed, with i stepping back so the next term is not skipped. With terms a and
                // b and input "b; c", c is added above and a removed here.
                int idx = 0;
                for (idx = 0; idx < terms.Length; idx++)
                    if (item.Terms[i].Text == strippedTerms[idx]) break;

                if (idx == terms.Length)
                {
                    item.Terms.RemoveAt(i);
                    changed = true;
                    --i;
                }
            }

            return changed;
        }
        
        /// <summary>
        /// Checks an edited language cell before the edit is committed. Cells that are not in edit
        /// mode, rows without an ID and rows with a negative ID are not checked.
        /// </summary>
        private void dataGridViewEx1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridViewCell cell = this.dataGridViewEx1.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (!cell.IsInEditMode) return;

            if (this.dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value == null)
                return;

            int id = (int)this.dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value;
            if (id < 0)
                return;
            TBEntryEx txEntry = this.Document.TBDirectEditHandler.GetItemEntry(this.Document.TBDirectEditHandler.GetEntryPosition(id));
            TBItemEx item = null;
            string editedValue = e.FormattedValue.ToString();
            // The terms are parsed into a clone of the language item, or into a new item when the
            // entry lacks that language, so that validation never changes the stored entry.
            if (e.ColumnIndex == 2 && txEntry.Languages.ContainsStrict(this.lang1))
                item = txEntry.Languages[this.lang1].Clone(); 
            else if (e.ColumnIndex == 3 && txEntry.Languages.ContainsStrict(this.lang2))
                item = txEntry.Languages[lang2].Clone(); 
            else
                item = new TBItemEx(e.ColumnIndex == 2 ? lang1 : lang2);
            bool cancelled = false;
            parseTermList(editedValue, item, true, ref cancelled);
            // When the user rejects a term that cannot be parsed, the edit is cancelled and the
            // cell stays in edit mode.
            e.Cancel = cancelled;
        }

        /// <summary>
        /// Writes the committed cell text into the entry's first or second language, creating that
        /// language item when it is missing, and stores the entry through
        /// editTBEntryControl_TBEntryChanged only when parseTermList reports a change. Parse
        /// failures are not reported a second time here, because complain is false.
        /// </summary>
        private void dataGridViewEx1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = this.dataGridViewEx1.Rows[e.RowIndex].Cells[e.ColumnIndex];
            
            if (this.dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value == null)
                return;

            int id = (int)this.dataGridViewEx1.Rows[e.RowIndex].Cells[1].Value;
            TBEntryEx txEntry;
            // For a negative ID the current entry is edited instead of one read from the handler.
            if (id < 0)
                txEntry = this.curEntry;
            else
                txEntry = this.Document.TBDirectEditHandler.GetItemEntry(this.Document.TBDirectEditHandler.GetEntryPosition(id));
            TBItemEx item = null;
        
            string newValue = cell.Value.ToString();
            cell.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            if (e.ColumnIndex == 2)
            {
                if (!txEntry.Languages.ContainsStrict(this.lang1))
                    txEntry.Languages.Add(new TBItemEx(lang1));
                item = txEntry.Languages[this.lang1]; 
            }
            else if (e.ColumnIndex == 3)
            {
                if (!txEntry.Languages.ContainsStrict(this.lang2))
                    txEntry.Languages.Add(new TBItemEx(lang2));
                item = txEntry.Languages[this.lang2];
            }
            bool cancelled = false;
            bool changed = false;
            // The cell editor restores the white background before this point whether or not
            // anything changed.
            changed = this.parseTermList(newValue, item, false, ref cancelled);
            
            if (changed)
            {
                this.editTBEntryControl_TBEntryChanged(this, txEntry);
            }
        }

        /// <summary>
        /// Splits on ";", trims each piece and drops empty ones: " a; ;b " gives a and b. Returns
        /// null instead of an empty array when nothing is left, as for "" or " ; ".
        /// </summary>
        private string[] ParseData(string text)
        {

            char[] separator = { ';' };
            string[] terms = text.Split(separator);

            // remove leading/trailing whitespace and count empty strings
            int numEmptyStrings = 0;
            for (int i = 0; i < terms.Length; i++)
            {
                terms[i] = terms[i].Trim();
                if (terms[i].Length == 0) numEmptyStrings++;
            }

            // remove empty strings from the array, if there are any
            if (numEmptyStrings > 0)
            {
                string[] oldterms = terms;
                terms = new string[oldterms.Length - numEmptyStrings];
                int k = 0;
                for (int i = 0; i < oldterms.Length; i++)
                    if (oldterms[i].Length > 0)
                        terms[k++] = oldterms[i];
            }

            // Callers treat null and an empty array the same way.
            return terms.Length > 0 ? terms : null;
        }

        /// <summary>
        /// Flips the ShowEntryHistory command check and stores the new state in the user setting.
        /// </summary>
        private bool showEntryHistory()
        {
            this.commandBindingTable["ShowEntryHistory"].IsChecked = !this.commandBindingTable["ShowEntryHistory"].IsChecked;

            if (commandBindingTable["ShowEntryHistory"].IsChecked)
                RentaZo.Common.Application.UserApplicationData.Instance.ShowEntryHistory = true;
            else
                RentaZo.Common.Application.UserApplicationData.Instance.ShowEntryHistory = false;

            // Not forced, so the layout changes only when the visibility actually changed.
            this.fixHistory(false);
            return true;
        }

        /// <summary>
        /// Approves every selected item that needs moderation, asking first when several are
        /// selected, then rebuilds the grid and shows the history of the last selected item or
        /// clears the history when nothing is selected anymore.
        /// </summary>
        private bool approveCurrentEntry()
        {
            if (this.selectedPositionManager.SelectedRowCount > 1)
            {
                string message = AppDefines.AppName;
                string title = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantApproveSelectedEntries");
                if (MessageBox.Show(this.ParentForm, title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return true;
            }

            // The loop goes from the last index down, so RemoveSelectedPositionAt(i) does not
            // shift indexes still to be visited.
            for (int i = this.selectedPositionManager.SelectedRowCount - 1; i >= 0; i--)
            {
                int id = this.Document.TBDirectEditHandler.GetItemEntry(this.selectedPositionManager.GetSelectedPosition(i)).ID;
                // A negative ID is a synthetic row: it is dropped from the selection, and its
                // position is looked up in deletedEntryPositions.
                if (id < 0)
                    this.selectedPositionManager.RemoveSelectedPositionAt(i);
                if (id < 0)
                    this.ApproveItem(this.deletedEntryPositions[id]);
                else
                    this.ApproveItem(this.selectedPositionManager.GetSelectedPosition(i));
            }

            this.update(true);
            this.SetSelectedRowsInGrid();
            if (this.selectedPositionManager.SelectedRowCount > 0)
            {
                // The last selected position must be a loaded row, because it is read at position
                // minus offset.
                int id = int.Parse(this.dataGridViewEx1.Rows[this.selectedPositionManager.GetSelectedPosition(selectedPositionManager.SelectedRowCount - 1) - this.offset].Cells[1].Value.ToString());
                if (id < 0)
                    ShowHistory(this.deletedEntryPositions[id]);
                else
                    ShowHistory(this.selectedPositionManager.GetSelectedPosition(selectedPositionManager.SelectedRowCount - 1));
            }
            else
                this.rtbHistory.Clear();
            return true;
        }

        /// <summary>
        /// Approves the item at pos, but only in a reviewable document and only when it needs
        /// moderation.
        /// </summary>
        private void ApproveItem(int pos)
        {
            if (this.Document.Reviewable && this.Document.TBDirectEditHandler.GetItemNeedsModeration(pos))
            {
                this.Document.TBDirectEditHandler.ApproveItem(pos);
                // When pos held a synthetic row, its ID is removed from whichever map holds it and
                // from deletedEntryPositions, and prevCurEntry is cleared so that entryChanged has
                // no previous entry to compare.
                if (this.deletedEntryPositions.ContainsValue(pos))
                {
                    int key = 0;
                    if (this.deletedEntryIds.ContainsKey(pos))
                    {
                        key = this.deletedEntryIds[pos];
                        this.deletedEntryIds.Remove(pos);
                    }
                    else if (this.pendingDeletionEntryIds.ContainsKey(pos))
                    {
                        key = this.pendingDeletionEntryIds[pos];
                        this.pendingDeletionEntryIds.Remove(pos);
                    }
                    this.deletedEntryPositions.Remove(key);
                    this.prevCurEntry = null;
                }
            }
        }

		#region TBFindDialog stuff
        /// <summary>
        /// Moves to the next match in the two grid languages. The search ends with a message when
        /// there is no start position, no result, or a result equal to the first one, meaning the
        /// search has come back to where it began. A match outside the loaded window moves the
        /// window to start 18 positions above it, so a match at 400 gives firstPos 382.
        /// </summary>
        private void FindNext(TBFindOptions options, string text)
        {
            this.dataGridViewEx1.EndEdit();
            // startIndex is -1 when nothing was selected as the dialog opened.
            if (this.startIndex == -1)
            {
                this.ResetFindSettings();
                string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                MessageBox.Show(this.ParentForm, message, AppDefines.AppName);
                return;
            }

            this.Document.TBDirectEditHandler.SourceLanguage = this.lang1;
            this.Document.TBDirectEditHandler.TargetLanguage = this.lang2;
            // A new handler search starts when the text or any option differs from the previous
            // call; otherwise the handler's next result is taken.
            if (this.prevFind != text || this.findPrevCaseMatch != options.CaseMatch || this.findPrevMatchType != options.MatchType
                || this.findPrevSearchForward != options.SearchForward || this.findPrevWrapAround != options.WrapAround)
            {
                this.prevFind = text;
                this.findPrevCaseMatch = options.CaseMatch;
                this.findPrevMatchType = options.MatchType;
                this.findPrevSearchForward = options.SearchForward;
                this.findPrevWrapAround = options.WrapAround;
                this.result = null;
                // A zero return skips FindNext, so the search ends with a message.
                int resultInt = this.Document.TBDirectEditHandler.IssueNewSearch(text, this.startIndex, options);
                if (resultInt != 0)
                    this.result = this.firstResult = this.Document.TBDirectEditHandler.FindNext();
                if (this.result == null)
                {
                    
                    if (resultInt != 0)
                        this.Document.TBDirectEditHandler.FindPrevious();
                    this.ResetFindSettings();
                    string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                    MessageBox.Show(this.ParentForm, message, AppDefines.AppName);
                    return;
                }
            }
            else
            {
                this.result = this.Document.TBDirectEditHandler.FindNext();
                if (this.result == null)
                {
                    this.Document.TBDirectEditHandler.FindPrevious();
                    this.ResetFindSettings();
                    string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                    MessageBox.Show(this.ParentForm, message, AppDefines.AppName);
                    return;
                }

                // All five fields equal means the search has returned to its first match, so the
                // handler steps back one and the search ends.
                if (this.firstResult.ItemPosition == this.result.ItemPosition && this.firstResult.Language == this.result.Language
                    && this.firstResult.Length == this.result.Length && this.firstResult.StartPos == this.result.StartPos &&
                    this.firstResult.TermID == this.result.TermID)
                {
                    this.Document.TBDirectEditHandler.FindPrevious();
                    this.ResetFindSettings();
                    string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                    MessageBox.Show(this.ParentForm, message, AppDefines.AppName);
                    this.result = null;
                    return;
                }
            }

            

            // The window is moved only when the match lies outside the loaded positions.
            if (this.result.ItemPosition < this.firstPos || this.result.ItemPosition > this.lastPos)
            {
                this.firstPos = this.result.ItemPosition - 18;
                this.calculateFirstPosition = false;
                this.update(false);
                this.calculateFirstPosition = true;
            }

            this.selectFindResult();
        }

        /// <summary>
        /// Selects the row of the current match, makes its language cell current, opens the cell
        /// editor and highlights the match. Sets canReplace, so the next Replace acts on this
        /// match.
        /// </summary>
        private void selectFindResult()
        {
            if (this.result != null)
            {
                this.selectRow(this.result.ItemPosition - this.offset);
                if (this.result.Language == this.lang1)
                    this.dataGridViewEx1.CurrentCell = this.dataGridViewEx1.Rows[result.ItemPosition - this.offset].Cells[2];
                else if (this.result.Language == lang2)
                    this.dataGridViewEx1.CurrentCell = this.dataGridViewEx1.Rows[result.ItemPosition - this.offset].Cells[3];
                this.canReplace = true;
                this.dataGridViewEx1.BeginEdit(false);
                string text = string.Empty;
                TextBox tb = (TextBox)this.dataGridViewEx1.EditingControl;
                text = this.curEntry.Languages[result.Language].Terms[this.result.TermID].Text;
                // The selection starts where the matched term's text appears in the editor text,
                // plus StartPos, and spans Length characters.
                int index = tb.Text.IndexOf(text);
                tb.HideSelection = false;
                tb.Select(index + this.result.StartPos, this.result.Length);
            }
        }


        /// <summary>
        /// Replaces the current match and moves on to the next one; without a selected match it
        /// only finds the next one.
        /// </summary>
        private void Replace(TBFindOptions options, string text, string replaceWith)
        {
            // canReplace is false until selectFindResult has shown a match, so the first Replace
            // only finds.
            if (this.result == null || !this.canReplace)
            {
                this.FindNext(options, text);
                return;
            }
            this.dataGridViewEx1.EndEdit();
            this.Document.TBDirectEditHandler.ReplaceCurrent(replaceWith);
            this.update(true);
            this.curEntry = this.Document.TBDirectEditHandler.GetItemEntry(this.dataGridViewEx1.SelectedRows[0].Index + this.offset);
            this.entryChanged();
            this.FindNext(options, text);
        }

        /// <summary>
        /// Starts a new search from startIndex, replaces every match through the handler and
        /// reports the count, then rebuilds the grid and shows the first selected row's entry.
        /// </summary>
        private void ReplaceAll(TBFindOptions options, string text, string replaceWith)
        {
            this.Document.TBDirectEditHandler.SourceLanguage = this.lang1;
            this.Document.TBDirectEditHandler.TargetLanguage = this.lang2;
            int searchedFieldCount = this.Document.TBDirectEditHandler.IssueNewSearch(text, this.startIndex, options);
            // A zero from IssueNewSearch ends here with the no-match message.
            if (searchedFieldCount == 0)
            {
                string message = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
                MessageBox.Show(this.ParentForm, message, AppDefines.AppName);
                return;
            }
            int replacedFieldsCount = this.Document.TBDirectEditHandler.ReplaceAll(replaceWith, true);
            MessageBox.Show(this.ParentForm, String.Format(RentaZoResourceManager.Instance.GetString("FindReplace.ReplaceAll.StatusReport2"),
            replacedFieldsCount, replacedFieldsCount), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.update(true);
            this.curEntry = this.Document.TBDirectEditHandler.GetItemEntry(this.dataGridViewEx1.SelectedRows[0].Index + this.offset);
            this.entryChanged();
        }

        /// <summary>
        /// Opens the find dialog modally, in find mode 0 or replace mode 1, with its three events
        /// wired to FindNext, Replace and ReplaceAll, and ends the handler search after the dialog
        /// closes.
        /// </summary>
        public void OnFindOrReplace(int mode)
        {
            this.controlPressed = false;
            // Find and replace work only with at most one selected row.
            if (this.selectedPositionManager.SelectedRowCount > 1)
            {
                string message = AppDefines.AppName;
                string title = RentaZoResourceManager.Instance.GetString("TBDirectEdit.FindAndReplaceMultiSelectMessage");
                MessageBox.Show(this.ParentForm, title, message, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            this.ResetFindSettings();            
            
            // The search starts from the last selected position, or from -1 with no selection,
            // which makes FindNext stop at once.
            if (selectedPositionManager.SelectedRowCount == 0)
                startIndex = -1;
            else
                startIndex = this.selectedPositionManager.GetSelectedPosition(selectedPositionManager.SelectedRowCount - 1);

            TBFindForm tbFindForm = new TBFindForm(mode);
            tbFindForm.FindNext += new TBFindForm.FindNextDelegate(FindNext);
            tbFindForm.Replace += new TBFindForm.ReplaceDelegate(Replace);
            tbFindForm.ReplaceAll += new TBFindForm.ReplaceAllDelegate(ReplaceAll);
            // The dialog raises FindNext, Replace and ReplaceAll while it is open.
            tbFindForm.ShowDialog(this);
            this.dataGridViewEx1.EndEdit();
            // Any cell editor opened for a match is closed before the search ends.
            this.Document.TBDirectEditHandler.EndSearch();
        }

        /// <summary>
        /// Clearing prevFind forces the next FindNext to start a new search.
        /// </summary>
        private void ResetFindSettings()
        {
            this.canReplace = false;
            this.prevFind = "";
            this.firstResult = null;
        }
		#endregion

		#region RentaZo search stuff

        /// <summary>
        /// First match of the current search, compared with each later match to detect that the
        /// search came back to its start; result is the current match.
        /// </summary>
        private TBSearchResult firstResult;
        private TBSearchResult result;
        /// <summary>
        /// Handler position the search starts from: the last selected position, or -1 when nothing
        /// is selected.
        /// </summary>
        private int startIndex;
        /// <summary>
        /// True only after selectFindResult has shown a match that Replace may act on.
        /// </summary>
        private bool canReplace;
        /// <summary>
        /// Options of the previous search; a change in any of them forces a new search.
        /// </summary>
        private TBCaseMatchingPolicy findPrevCaseMatch;
        private TBManualMatchingPolicy findPrevMatchType;
        private bool findPrevSearchForward;
        private bool findPrevWrapAround;

        #endregion

        /// <summary>
        /// A double click in the marker column approves that row's item; anywhere else it opens the
        /// cell editor with its text selected.
        /// </summary>
        private void dataGridViewEx1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex != -1)
            {
                this.Document.TBDirectEditHandler.GetItemEntry(this.dataGridViewEx1.Rows[e.RowIndex].Index + this.offset);
               
                int pos = this.dataGridViewEx1.Rows[e.RowIndex].Index + this.offset;
                this.ApproveItem(pos);
                return;
            }
            this.dataGridViewEx1.BeginEdit(true);
        }

        /// <summary>
        /// Re-applies the position-based selection whenever the grid's own selection changes, with
        /// editing off so the call does not run again.
        /// </summary>
        private void dataGridViewEx1_SelectionChanged(object sender, EventArgs e)
        {
            if (!this.editing)
                return;
            this.editing = false;
            SetSelectedRowsInGrid();
            this.editing = true;
        }

        /// <summary>
        /// Shows the change log of the item at this handler position in the history box; only in a
        /// reviewable document.
        /// </summary>
        private void ShowHistory(int entryIndex)
        {
            if (this.Document.Reviewable)
            {
                TBEntryAtomicModificationEx[] modif = this.Document.TBDirectEditHandler.GetItemChangeLog(entryIndex);
                HistoryManager.CreateHistory(this.rtbHistory, modif);
            }
        }

        /// <summary>
        /// The bar's visibility changes the width left for the language columns, so the widths are
        /// computed again.
        /// </summary>
        private void vScrollBar_VisibleChanged(object sender, EventArgs e)
        {
            this.setColumnSizes();
        }

        /// <summary>
        /// Turns scroll bar actions into moves of the grid's first displayed row, then lets update
        /// move the window around it. Large steps move five rows and small steps one, each kept
        /// inside the loaded rows.
        /// </summary>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
                case ScrollEventType.LargeDecrement:
                    if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex > 4)
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex - 5;    
                    else
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                    break;
                case ScrollEventType.LargeIncrement:
                    if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex < this.dataGridViewEx1.RowCount - 6)
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + 5;
                    else
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.RowCount - 1;
                    break;
                case ScrollEventType.SmallDecrement:
                    if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex > 0)
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex - 1;
                    else
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                    break;
                case ScrollEventType.SmallIncrement:
                    if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex < this.dataGridViewEx1.RowCount - 2)
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + 1;
                    else
                        this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.RowCount - 1;
                    break;
                // Dragging the thumb sets firstPos to the bar value, which is a handler position,
                // and shows from grid row 0; wasThumb and calculateFirstPosition keep update from
                // computing another start.
                case ScrollEventType.ThumbPosition:
                    this.firstPos = e.NewValue;
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                    this.wasThumb = true;
                    this.calculateFirstPosition = false;
                    break;
            }
            // wasScroll makes update place the window around the new first displayed row; all
            // three flags are reset after the call.
            this.wasScroll = true;
            update(false);
            this.wasScroll = false;
            this.wasThumb = false;
            this.calculateFirstPosition = true;
            
            this.SetSelectedRowsInGrid();
        }

        /// <summary>
        /// Handles keyboard navigation by handler position, so it works past the loaded window. Up,
        /// Down, Page Up and Page Down move from the last selected position, kept inside the item
        /// range, and with Shift extend the range from the anchor. Ctrl+Home and Ctrl+End jump to
        /// the first or last item, with Shift extending the range. F2 opens the cell editor,
        /// Ctrl+Shift+A selects all, and a lone Control or Shift press is recorded for mouse
        /// selection.
        /// </summary>
        private void dataGridViewEx1_KeyDown(object sender, KeyEventArgs e)
        {
            // With no current cell the first language column is used.
            this.currentCellColumnIndex = this.dataGridViewEx1.CurrentCell == null ? 2 : this.dataGridViewEx1.CurrentCell.ColumnIndex;
            if (e.KeyCode == Keys.F2)
            {
                this.dataGridViewEx1.BeginEdit(true);
                return;
            }
            if (e.KeyCode == Keys.Down)
            {
                // Down does nothing at the last item.
                if (this.selectedPositionManager.LastSelectedPosition == this.Document.TBDirectEditHandler.ItemCount - 1)
                    return;
                bool oldValueWasDeletedRow = this.deletedEntryPositions.ContainsValue(this.selectedPositionManager.LastSelectedPosition);
                int newValue = this.selectedPositionManager.LastSelectedPosition + 1;
                if (newValue > this.Document.TBDirectEditHandler.ItemCount - 1)
                    newValue = this.Document.TBDirectEditHandler.ItemCount - 1;
                
                // Only Shift alone extends the range; any other modifier combination selects the
                // single new position.
                if (e.Modifiers == Keys.Shift)
                {
                    // When the anchor is no longer the first selected position, the old selection
                    // is dropped and the range is built again from the anchor alone.
                    if (this.selectedPositionManager.FirstPositionForShiftSelection != this.selectedPositionManager.FirstSelectedPosition)
                        this.selectedPositionManager.ClearSelectedPositions();
                    this.selectedPositionManager.AddSelectedPositions(this.selectedPositionManager.FirstPositionForShiftSelection, newValue);
                }
                else
                {
                    this.selectedPositionManager.ClearSelectedPositions();
                    this.selectedPositionManager.AddSelectedPosition(newValue);
                }
                this.update(false);
                if (oldValueWasDeletedRow && this.selectedPositionManager.SelectedRowCount == 1)
                    this.SetSelectedRowsInGrid();
            }
            else if (e.KeyCode == Keys.Up)
            {
                if (this.selectedPositionManager.LastSelectedPosition == 0)
                    return;
                bool oldValueWasDeletedRow = this.deletedEntryPositions.ContainsValue(this.selectedPositionManager.LastSelectedPosition);
                int newValue = this.selectedPositionManager.LastSelectedPosition - 1;
                if (newValue < 0)
                    newValue = 0;

                if (e.Modifiers == Keys.Shift)
                {
                    if (this.selectedPositionManager.FirstPositionForShiftSelection != this.selectedPositionManager.FirstSelectedPosition)
                        this.selectedPositionManager.ClearSelectedPositions();
                    this.selectedPositionManager.AddSelectedPositions(this.selectedPositionManager.FirstPositionForShiftSelection, newValue);
                }
                else
                {
                    this.selectedPositionManager.ClearSelectedPositions();
                    this.selectedPositionManager.AddSelectedPosition(newValue);
                }
                this.update(false);
                if (oldValueWasDeletedRow && this.selectedPositionManager.SelectedRowCount == 1)
                    this.SetSelectedRowsInGrid();
            }
            else if (e.KeyCode == Keys.Next)//PageDown)
            {
                if(this.selectedPositionManager.LastSelectedPosition == this.Document.TBDirectEditHandler.ItemCount - 1)
                    return;
                // Page Down moves by the number of displayed rows: last selected 100 with 20
                // displayed rows goes to 120.
                int newValue = this.selectedPositionManager.LastSelectedPosition + this.dataGridViewEx1.DisplayedRowCount(false);
                if (newValue > this.Document.TBDirectEditHandler.ItemCount - 1)
                    newValue = this.Document.TBDirectEditHandler.ItemCount - 1;

                // Page keys also extend the range when Control is held with Shift.
                if (e.Modifiers == Keys.Shift || e.Modifiers == (Keys.Shift | Keys.Control))
                {
                    if (this.selectedPositionManager.FirstPositionForShiftSelection != this.selectedPositionManager.FirstSelectedPosition)
                        this.selectedPositionManager.ClearSelectedPositions();
                    this.selectedPositionManager.AddSelectedPositions(this.selectedPositionManager.FirstPositionForShiftSelection, newValue);
                }
                else
                {
                    this.selectedPositionManager.ClearSelectedPositions();
                    this.selectedPositionManager.AddSelectedPosition(newValue);
                }
                this.update(false);
            }
            else if (e.KeyCode == Keys.Prior)//PageUp)
            {
                if (this.selectedPositionManager.LastSelectedPosition == 0) 
                    return;
                
                int newValue = this.selectedPositionManager.LastSelectedPosition - this.dataGridViewEx1.DisplayedRowCount(false);
                if (newValue < 0)
                    newValue = 0;

                if (e.Modifiers == Keys.Shift || e.Modifiers == (Keys.Shift | Keys.Control))
                {
                    if (this.selectedPositionManager.FirstPositionForShiftSelection != this.selectedPositionManager.FirstSelectedPosition)
                        this.selectedPositionManager.ClearSelectedPositions();
                    this.selectedPositionManager.AddSelectedPositions(this.selectedPositionManager.FirstPositionForShiftSelection, newValue);
                }
                else
                {
                    this.selectedPositionManager.ClearSelectedPositions();
                    this.selectedPositionManager.AddSelectedPosition(newValue);
                }
                this.update(false);
            }
            else if (e.KeyCode == Keys.End && e.Modifiers == Keys.Control)
            {
                controlPressed = false;
                // A start of ItemCount - 49 lets update's clamp end the window on the last item:
                // with 200 items the window becomes 150 to 199.
                this.firstPos = this.Document.TBDirectEditHandler.ItemCount - 49;
                this.calculateFirstPosition = false;
                this.selectedPositionManager.ClearSelectedPositions();
                this.selectedPositionManager.AddSelectedPosition(this.Document.TBDirectEditHandler.ItemCount - 1);
                this.update(false);
                this.calculateFirstPosition = true;
            }
            else if (e.KeyCode == Keys.End && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                controlPressed = false;
                shiftPressed = false;
                this.firstPos = this.Document.TBDirectEditHandler.ItemCount - 49;
                this.calculateFirstPosition = false;
                // The range runs from the anchor to the last item without clearing earlier
                // selected positions first.
                this.selectedPositionManager.AddSelectedPositions(this.selectedPositionManager.FirstPositionForShiftSelection, this.Document.TBDirectEditHandler.ItemCount - 1);
                this.update(false);
                this.calculateFirstPosition = true;
            }
            else if (e.KeyCode == Keys.Home && e.Modifiers == Keys.Control)
            {
                controlPressed = false;
                // The window and the display both go back to the start before update runs.
                this.firstPos = 0;
                this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                this.calculateFirstPosition = false;
                this.selectedPositionManager.ClearSelectedPositions();
                this.selectedPositionManager.AddSelectedPosition(0);
                this.update(false);
                this.selectRow(0);
                this.calculateFirstPosition = true;
            }
            else if (e.KeyCode == Keys.Home && e.Modifiers == (Keys.Shift | Keys.Control))
            {
                controlPressed = false;
                shiftPressed = false;
                this.firstPos = 0;
                this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;
                this.calculateFirstPosition = false;
                this.selectedPositionManager.AddSelectedPositions(this.selectedPositionManager.FirstPositionForShiftSelection, 0);
                this.update(false);
                this.selectRow(0);
                this.calculateFirstPosition = true;
            }
            else if (e.KeyCode == Keys.A && e.Modifiers == (Keys.Shift | Keys.Control))
                this.SelectAll();
            else if (e.Control)
            {
                controlPressed = true;
            }
            else if(e.Shift)
            {
                shiftPressed = true;
            }
        }

        /// <summary>
        /// Left empty so the base class does not scroll; wheel input is handled in
        /// OnFilteredMouseWheelEvent.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Scrolls the grid five rows per wheel event and lets update move the window, then applies
        /// the selection to the new rows again. It always returns true, so the event counts as
        /// handled even when it was ignored.
        /// </summary>
        protected override bool OnFilteredMouseWheelEvent(MouseEventArgs e)
        {
            if (this.dataGridViewEx1 == null || this.dataGridViewEx1.IsDisposed)
                return true;   // we handled it by doing nothing
            if (this.dataGridViewEx1.Rows.Count == 0)
                return true;   // we handled it by doing nothing
            // Wheel events outside the grid are swallowed without scrolling.
            if (!dataGridViewEx1.Bounds.Contains(this.dataGridViewEx1.PointToClient(e.Location)))
                return true;

            this.wasScroll = true;

            // A negative delta scrolls down, a positive one up; wasScroll makes update place the
            // window around the new first displayed row.
            if (e.Delta < 0)
            {
                if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex < this.dataGridViewEx1.RowCount - 6)
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + 5;
                else
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.RowCount - 1;

                this.update(false);
                this.dataGridViewEx1.Refresh();
            }
            else if (e.Delta > 0)
            {
                if (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex > 4)
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex - 5;
                else
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = 0;

                this.update(false);
                this.dataGridViewEx1.Refresh();
            }
            this.wasScroll = false;
            
            this.vScrollBar.SuspendLayout();
            this.SetSelectedRowsInGrid();
            this.vScrollBar.ResumeLayout();

            return true;
        }

        /// <summary>
        /// Clears the flags when Control or Shift alone is released.
        /// </summary>
        private void dataGridViewEx1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.ControlKey)
                controlPressed = false;

            if (e.KeyData == Keys.ShiftKey)
                shiftPressed = false;
        }

        /// <summary>
        /// Sorts by the clicked column through the handler and keeps the selected entry in view at
        /// its new position.
        /// </summary>
        private void dataGridViewEx1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // An unfilled blank row is dropped before sorting.
            if (this.curEntry != null && this.curEntry.Languages.Count < 1)
                this.dataTableEntries.Rows.Remove(curRow);

            Cursor prevCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            int id = 0;
            bool selectedRow = false;
            if (this.selectedPositionManager.SelectedRowCount > 0)
            {
                // Walks back from the last selected position to the first one that has a stored
                // entry, and remembers its ID.
                for (int i = this.selectedPositionManager.SelectedRowCount - 1; i > -1; i--)
                {
                    if (this.selectedPositionManager.GetSelectedPosition(i) >= 0)
                    {
                        TBEntryEx curEntry = this.Document.TBDirectEditHandler.GetItemEntry(this.selectedPositionManager.GetSelectedPosition(i));
                        if (curEntry != null && curEntry.ID >= 0)
                        {
                            id = curEntry.ID;
                            selectedRow = true;
                            break;
                        }
                    }
                }
            }

            // Marker sorts by moderation state, ID by internal order, the language columns by the
            // source or target language, then modifier and date. Clicking the column that is
            // already sorted reverses the order; another column starts ascending.
            switch (e.ColumnIndex)
            {
                case 0:
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.NeedsModeration)
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Ascending)
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Descending;
                        else
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.NeedsModeration;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    }
                    break;
                case 1:
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Internal)
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Ascending)
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Descending;
                        else
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Internal;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    }
                    break;
                case 2:
                   this.Document.TBDirectEditHandler.SourceLanguage = this.lang1;
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Source)
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Ascending)
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Descending;
                        else
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Source;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    }
                    break;
                case 3:
                    this.Document.TBDirectEditHandler.TargetLanguage = this.lang2;
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Target)
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Ascending)
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Descending;
                        else
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Target;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    }
                    break;
                case 4:
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.Modifier)
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Ascending)
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Descending;
                        else
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.Modifier;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    }
                    break;
                case 5:
                    if (this.Document.TBDirectEditHandler.SortDimension == TBSortDimension.LastModified)
                        if (this.Document.TBDirectEditHandler.SortOrder == TBSortOrder.Ascending)
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Descending;
                        else
                            this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    else
                    {
                        this.Document.TBDirectEditHandler.SortDimension = TBSortDimension.LastModified;
                        this.Document.TBDirectEditHandler.SortOrder = TBSortOrder.Ascending;
                    }
                    break;


            }
            // Positions change with the new order, so synthetic IDs keyed by position are
            // discarded and numbering starts again from -1.
            this.pendingDeletionEntryIds = new Dictionary<int,int>();
            this.deletedEntryIds = new Dictionary<int, int>();
            deletedEntryPositions = new Dictionary<int, int>();
            this.reviewableDeletedEntryId = -1;


            // Without the scroll bar every item is loaded, so the remembered entry is selected and
            // the table rebuilt.
            if (!this.vScrollBar.Visible)
            {
                this.selectedPositionManager.ClearSelectedPositions();
                this.selectedPositionManager.AddSelectedPosition(this.Document.TBDirectEditHandler.GetEntryPosition(id));
                this.update(true);
            }
            else if (this.selectedPositionManager.SelectedRowCount > 0)
            {
                int rowIndex = 0;

                this.selectedPositionManager.ClearSelectedPositions();
                if (selectedRow == true)
                    this.selectedPositionManager.AddSelectedPosition(this.Document.TBDirectEditHandler.GetEntryPosition(id));
                else
                    this.selectedPositionManager.AddSelectedPosition(0);
       
                        
            
                // The display position is kept so the entry can stay on its old screen row.
                int prevFirstDispRowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex;

                foreach (DataGridViewRow row in this.dataGridViewEx1.Rows)
                {
                    if (int.Parse(row.Cells[1].Value.ToString()) == id)
                        rowIndex = row.Index;
                }
                // The entry counts as visible when its row lies between the first displayed row
                // and the last.
                if (rowIndex >= this.dataGridViewEx1.FirstDisplayedScrollingRowIndex && rowIndex < (this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + this.dataGridViewEx1.DisplayedRowCount(false)))
                {
            
                    // Keeps the entry on its old grid row: if it was row 10 and its new position
                    // is 300, the window starts at 290 and row 10 shows it again.
                    this.firstPos = this.selectedPositionManager.GetSelectedPosition(selectedPositionManager.SelectedRowCount - 1) - rowIndex;
                    this.calculateFirstPosition = false;
                    this.update(true);
                    this.calculateFirstPosition = true;
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = prevFirstDispRowIndex;
                }
                else
                {
            
                    // An entry that was not visible becomes the start of the window and the top of
                    // the display.
                    this.firstPos = this.selectedPositionManager.GetSelectedPosition(selectedPositionManager.SelectedRowCount - 1);
                    this.calculateFirstPosition = false;
                    this.update(true);
                    this.calculateFirstPosition = true;
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = firstPos - this.offset;
                }

                foreach (DataGridViewRow row in this.dataGridViewEx1.Rows)
                {
                    if (int.Parse(row.Cells[1].Value.ToString()) == id)
                        rowIndex = row.Index;
                }
                // Scrolls only as far as needed to bring the entry's row into view.
                if (rowIndex < this.dataGridViewEx1.FirstDisplayedScrollingRowIndex)
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = rowIndex;

                else if (rowIndex > this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + this.dataGridViewEx1.DisplayedRowCount(false))
                    this.dataGridViewEx1.FirstDisplayedScrollingRowIndex = rowIndex - this.dataGridViewEx1.DisplayedRowCount(false) + 1;


            }
            else
                this.update(false);

            this.SetSelectedRowsInGrid();
            this.Cursor = prevCursor;
        }

        /// <summary>
        /// Forces the bar back to the value this code last set, once one has been set.
        /// </summary>
        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (this.vScrollBarValue != -1)
                this.vScrollBar.Value = this.vScrollBarValue;
        }

        /// <summary>
        /// True after the query dialog returned OK, so export asks for confirmation when one row is
        /// selected.
        /// </summary>
        private bool filtered;
        /// <summary>
        /// True while filter runs. entryChanged counts it as leaving the entry and clears it on
        /// Cancel, which makes filter stop before its dialog.
        /// </summary>
        private bool filtering;
        /// <summary>
        /// Lets the user change the handler's query and rebuilds the grid from the start for the
        /// result. Pending changes to the current entry are saved or put to the approval prompt
        /// first, and a Cancel there ends filter without the dialog.
        /// </summary>
        private bool filter()
        {
            this.filtering = true;
            Document.TBDirectEditHandler.SourceLanguage = this.lang1;
            Document.TBDirectEditHandler.TargetLanguage = this.lang2;
            TBQuerySettingsDialog dlg = new TBQuerySettingsDialog(this.Document.TBDirectEditHandler, Document.TBInfo.Languages);
            // With no items there is nothing to save before the dialog.
            if (this.Document.TBDirectEditHandler.ItemCount != 0)
            {
                if (this.curEntry != null && this.curEntry.ID != -1 
                    && this.Document.TBDirectEditHandler.GetItemNeedsModeration(this.Document.TBDirectEditHandler.GetEntryPosition(curEntry.ID))
                    && editTBEntryControl.EntryChanged)
                {
                    this.prevCurEntryChanged = true;
                    this.editTBEntryControl.SaveEntryFieldChanges();
                    this.curEntry = this.prevCurEntry = this.editTBEntryControl.Entry;
                    this.entryChanged();
                }
                else
                    this.editTBEntryControl.SaveChangesIfWasModification();
            }

            // entryChanged cleared filtering because the user cancelled the approval prompt.
            if (!this.filtering)
                return true;

            this.editTBEntryControl.EntrySaved();
            DialogResult res = dlg.ShowDialog();
            if (res == DialogResult.OK || res == DialogResult.Ignore)
            {
                // Ignore also rebuilds the grid but counts as no filter.
                this.filtered = res == DialogResult.OK;
                this.initialized = false;
                this.update(true);
                // An empty result clears the editor and leaves no current entry.
                if (this.Document.TBDirectEditHandler.ItemCount == 0)
                {
                    this.editTBEntryControl.Entry = null;
                    this.filtering = false;
                    return true;
                }
                // After the rebuild, the grid's first selected row gives the new current entry.
                this.curEntry = this.prevCurEntry = this.Document.TBDirectEditHandler.GetItemEntry(this.dataGridViewEx1.SelectedRows[0].Index + this.offset);
                this.editTBEntryControl.Entry = this.curEntry;
            }
            this.filtering = false;
            return true;
        }

        /// <summary>
        /// result is cleared first so the dialog starts fresh; after the dialog closes, the last
        /// match is highlighted again.
        /// </summary>
        private bool OnFind()
        {
            this.result = null;
            this.OnFindOrReplace(0);
            this.selectFindResult();
            return true;
        }

        /// <summary>
        /// Opens the same dialog in replace mode.
        /// </summary>
        private bool OnReplace()
        {
            this.OnFindOrReplace(1);
            return true;
        }

        /// <summary>
        /// Removes unfilled blank rows, lets the handler tidy its view, and rebuilds the grid with
        /// empty deletion maps and no selection.
        /// </summary>
        private bool tidyUpView()
        {
            this.RemoveEmptyRows();
            this.Document.TBDirectEditHandler.TidyUpView();
            // An empty termbase resets the previous window end, so the next update starts again
            // from a full refill.
            if (this.Document.TBDirectEditHandler.ItemCount == 0)
                this.prevLastPos = -1;

            // Synthetic IDs are keyed by position, and the tidied view has new positions.
            this.pendingDeletionEntryIds = new Dictionary<int,int>();
            this.deletedEntryIds = new Dictionary<int, int>();
            this.deletedEntryPositions = new Dictionary<int,int>();
            this.selectedPositionManager.ClearSelectedPositions();
            this.update(true);
            if (this.Document.TBDirectEditHandler.ItemCount == 0)
                this.editTBEntryControl.Entry = null;

            // The bar shows only when the items outnumber the displayed rows.
            this.vScrollBar.Visible = this.dataGridViewEx1.DisplayedRowCount(false) < this.Document.TBDirectEditHandler.ItemCount;
            this.SetSelectedRowsInGrid();

            return true;
        }

        /// <summary>
        /// Styles loaded rows by their ID: red, bold and italic for pending deletion, light gray
        /// and italic for deleted.
        /// </summary>
        private void UpdateGridStyle()
        {
            foreach (DataGridViewRow row in this.dataGridViewEx1.Rows)
            {
                if (row.Cells[1].Value != null)
                {
                    int curId = int.Parse(row.Cells[1].Value.ToString());
                    // Pending deletion is tested first, as in update.
                    if (this.pendingDeletionEntryIds.ContainsValue(curId))
                    {
                        System.Drawing.Font font = new System.Drawing.Font(dataGridViewEx1.Font, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);

                        row.Cells[1].Style.ForeColor = System.Drawing.Color.Red;
                        row.Cells[1].Style.Font = font;

                        row.Cells[2].Style.ForeColor = System.Drawing.Color.Red;
                        row.Cells[2].Style.Font = font;

                        row.Cells[3].Style.ForeColor = System.Drawing.Color.Red;
                        row.Cells[3].Style.Font = font;

                        row.Cells[4].Style.ForeColor = System.Drawing.Color.Red;
                        row.Cells[4].Style.Font = font;

                        row.Cells[5].Style.ForeColor = System.Drawing.Color.Red;
                        row.Cells[5].Style.Font = font;
                    }
                    else if (this.deletedEntryIds.ContainsValue(curId))
                    {
                        System.Drawing.Font font = new System.Drawing.Font(dataGridViewEx1.Font, System.Drawing.FontStyle.Italic);

                        row.Cells[1].Style.ForeColor = System.Drawing.Color.LightGray;
                        row.Cells[1].Style.Font = font;

                        row.Cells[2].Style.ForeColor = System.Drawing.Color.LightGray;
                        row.Cells[2].Style.Font = font;

                        row.Cells[3].Style.ForeColor = System.Drawing.Color.LightGray;
                        row.Cells[3].Style.Font = font;

                        row.Cells[4].Style.ForeColor = System.Drawing.Color.LightGray;
                        row.Cells[4].Style.Font = font;

                        row.Cells[5].Style.ForeColor = System.Drawing.Color.LightGray;
                        row.Cells[5].Style.Font = font;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the position-based selection onto the loaded rows and updates the editor, the
        /// scroll bar and the history box to match.
        /// </summary>
        private void SetSelectedRowsInGrid()
        {
            bool wasEditing = this.editing;
            this.editing = false;

            foreach (DataGridViewRow row in this.dataGridViewEx1.Rows)
            {
                // A row is selected when its handler position, row index plus offset, is in the
                // selection.
                if (this.selectedPositionManager.SelectedPositionContainsPosition(row.Index + this.offset))
                    row.Selected = true;
                else
                    row.Selected = false;
            }

            // One selected position loads its entry into the editor unless it counts as deleted or
            // lies past the last item; no selection clears the editor; several leave it as it is.
            if (this.selectedPositionManager.SelectedRowCount == 1)
            {
                if (!this.deletedEntryPositions.ContainsValue(this.selectedPositionManager.LastSelectedPosition) && this.selectedPositionManager.LastSelectedPosition < this.Document.TBDirectEditHandler.ItemCount)
                    this.editTBEntryControl.Entry = this.Document.TBDirectEditHandler.GetItemEntry(this.selectedPositionManager.LastSelectedPosition);
                else
                {
                    this.editTBEntryControl.Entry = null;
                }
            }
            else if (this.selectedPositionManager.SelectedRowCount == 0)
            {
                this.editTBEntryControl.Entry = null;
            }

            // The maximum is computed as in update: 200 items with 20 displayed rows give 180.
            int maxValue = this.Document.TBDirectEditHandler.ItemCount - this.dataGridViewEx1.DisplayedRowCount(false);
            this.vScrollBar.Maximum = maxValue > 0 ? maxValue : 1;
            // During a thumb drag the bar keeps the value the user chose, and the history and
            // current cell are not updated.
            if (this.wasThumb)
                return;
            this.vScrollBar.Visible = this.dataGridViewEx1.DisplayedRowCount(false) < this.Document.TBDirectEditHandler.ItemCount;
            
            if (this.vScrollBar.Visible)
            {
                this.vScrollBar.SuspendLayout();
                // Row indexes are kept inside the grid's rows, so an empty or shrunken grid does
                // not index past its end.
                int rowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex;
                if (rowIndex >= this.dataGridViewEx1.Rows.Count)
                    rowIndex = this.dataGridViewEx1.Rows.Count - 1;
                if (rowIndex < 0)
                    rowIndex = 0;
                DataGridViewRow firstDispRow = this.dataGridViewEx1.Rows[rowIndex];
                // When the first displayed row is handler position 0, the bar goes to 0 directly.
                if (firstDispRow.Index + this.offset == 0)
                {
                    this.vScrollBarValue = 0;
                    this.vScrollBar.Value = 0;
                }
                else
                {
                    //Find true first row in grid
                    rowIndex = this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + this.dataGridViewEx1.DisplayedRowCount(false) - 1;
                    if (rowIndex >= this.dataGridViewEx1.Rows.Count)
                        rowIndex = this.dataGridViewEx1.Rows.Count - 1;
                    if (rowIndex < 0)
                        rowIndex = 0;
                    DataGridViewRow lastDispRow = this.dataGridViewEx1.Rows[rowIndex];
                    
                    // As in update, the value is the first displayed row's handler position
                    // derived from the last displayed row: last row 29, offset 82 and 20 displayed
                    // rows give 92, kept between 0 and Maximum.
                    this.vScrollBarValue = lastDispRow.Index + this.offset - this.dataGridViewEx1.DisplayedRowCount(false) + 1;
                    if (this.vScrollBarValue > this.vScrollBar.Maximum)
                        this.vScrollBarValue = this.vScrollBar.Maximum;

                    if (this.vScrollBarValue < 0)
                        this.vScrollBarValue = 0;
                    this.vScrollBar.Value = this.vScrollBarValue;
                }
                       
                this.vScrollBar.ResumeLayout();
            }
            this.editing = wasEditing;

            // With one selected position its history is shown, and when its row is on screen the
            // current cell moves to the remembered column.
            if (this.selectedPositionManager.SelectedRowCount == 1)
            {
                this.ShowHistory(this.selectedPositionManager.LastSelectedPosition);
                if (this.dataGridViewEx1.SelectedRows.Count == 1 &&
                    this.dataGridViewEx1.SelectedRows[0].Index >= this.dataGridViewEx1.FirstDisplayedScrollingRowIndex &&
                    this.dataGridViewEx1.SelectedRows[0].Index < this.dataGridViewEx1.FirstDisplayedScrollingRowIndex + this.dataGridViewEx1.DisplayedRowCount(false))
                {
                    // currentCellColumnIndex must be a valid column index of the grid.
                    this.dataGridViewEx1.CurrentCell = this.dataGridViewEx1.SelectedRows[0].Cells[this.currentCellColumnIndex];
                }
            }
            else
                this.rtbHistory.Clear();
        }

        /// <summary>
        /// Left-button drag selection: extends the range from the anchor to the row under the
        /// pointer, capped at lastPos. Ignored while Control is held.
        /// </summary>
        private void dataGridViewEx1_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (this.controlPressed)
                return;

            if (e.Button == MouseButtons.Left)
            {
                Console.WriteLine(e.RowIndex + offset);

                // Within five rows of either end of the loaded window, update runs first so more
                // rows load, unless the window already reaches the first or last item.
                if ((e.RowIndex + offset > this.lastPos - 5 && this.lastPos != this.Document.TBDirectEditHandler.ItemCount - 1) ||
                    (e.RowIndex + offset < this.firstPos + 5 && this.firstPos != 0))                
                {
                    this.update(false);
                }
                
                // When the anchor is no longer the first selected position the old selection is
                // dropped first.
                if (this.selectedPositionManager.FirstPositionForShiftSelection != this.selectedPositionManager.FirstSelectedPosition)
                    this.selectedPositionManager.ClearSelectedPositions();
                this.selectedPositionManager.AddSelectedPositions(this.selectedPositionManager.FirstPositionForShiftSelection, Math.Min(e.RowIndex + offset, lastPos));
                this.SetSelectedRowsInGrid();
                this.dataGridViewEx1.Update();
            }
        }

        /// <summary>
        /// Selects by handler position: Control toggles one row, Shift extends the range from the
        /// anchor, and a plain click selects only the clicked row. Clicks on the header row are
        /// ignored.
        /// </summary>
        private void dataGridViewEx1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1)
                return;

            // The flags come from KeyDown and KeyUp, not from the mouse event's own modifier
            // state.
            if (controlPressed)
            {
                if (!this.selectedPositionManager.SelectedPositionContainsPosition(e.RowIndex + this.offset))
                    this.selectedPositionManager.AddSelectedPosition(e.RowIndex + this.offset);
                else
                    this.selectedPositionManager.RemoveSelectedPosition(e.RowIndex + this.offset);
            }
            else if (this.shiftPressed)
            {
                if (this.selectedPositionManager.FirstPositionForShiftSelection != this.selectedPositionManager.FirstSelectedPosition)
                    this.selectedPositionManager.ClearSelectedPositions();
                this.selectedPositionManager.AddSelectedPositions(this.selectedPositionManager.FirstPositionForShiftSelection, e.RowIndex + this.offset);
            }
            else
            {
                this.selectedPositionManager.ClearSelectedPositions();
                this.selectedPositionManager.AddSelectedPosition(e.RowIndex + this.offset);
            }
            this.currentCellColumnIndex = e.ColumnIndex;
            this.SetSelectedRowsInGrid();

        }

        /// <summary>
        /// Selects every handler position, including those outside the loaded window, and clears
        /// the modifier flags.
        /// </summary>
        private bool SelectAll()
        {
            controlPressed = false;
            shiftPressed = false;
            this.selectedPositionManager.ClearSelectedPositions();
            // The range runs from position 0 to the last item.
            this.selectedPositionManager.AddSelectedPositions(0, this.Document.TBDirectEditHandler.ItemCount - 1);
            this.SetSelectedRowsInGrid();
            return true;
        }

	}
}
