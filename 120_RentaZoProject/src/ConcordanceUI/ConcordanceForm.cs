/*
 * Runs a shared, modeless concordance window: InitCurrentContext binds it to the caller's editor
 * and language pair, doConcordance normalizes and checks the query and searches project memories,
 * plugins and reference corpora, and fillForm merges the hits into the grid. Row changes show the
 * unsearched side and hit metadata; header buttons, the filter box and view switch re-sort,
 * highlight and re-search. Option handlers write both the live ConcordanceSettings and the
 * persisted LookupSettings. It also forwards wheel scrolls, rebuilds its context menu per right
 * click and serves as a dictation target. InitCurrentContext must precede the first Show, as
 * OnLoad reads its settings.
 */
using System;
using System.Collections.Generic;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Utils.Gui;
using RentaZo.Languages;
using RentaZo.Common;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using System.Text;
using MouseSB;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.ApplicationFramework;
using Uniscribe;
using RentaZo.CoreStructures;
using System.Linq;
using RentaZo.Controls.GUIChangeTracking;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Async;
using RentaZo.TranslationMemory.Common;
using System.Threading.Tasks;
using System.Threading;
using static RentaZo.CoreStructures.ConcordanceSettings;
using RentaZo.Controls.Dictation.Entities;
using RentaZo.Controls.Dictation;
using RentaZo.Common.Framework;
using System.Runtime.InteropServices;
using Keys = System.Windows.Forms.Keys;
using ShortcutKeyCode = RentaZo.Common.LightResources.KeyboardShortcuts.Keys;
using DesignHelper = RentaZo.Common.DesignHelper;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project.ConcordanceUI {
    /// <summary>
    /// Summary description for ConcordanceForm.
    /// </summary>
    public partial class ConcordanceForm : System.Windows.Forms.Form, IDisposable, IMessageFilter, MouseSB.ISB, IDictationTarget {
        /// <summary>
        /// Splits a header tooltip into its fixed description and the current sort description:
        /// everything after the first occurrence is replaced when the sort changes, so a fixed
        /// tooltip text must not contain it.
        /// </summary>
        private const string ttSeparator = "\n";
        #region Privates

        /// <summary>
        /// Win32 GetFocus returns the handle of the window that has keyboard focus on the calling
        /// thread; OnKeyDown uses it to put focus back after moving the active row.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetFocus")]
        [System.Security.SecuritySafeCritical]
        public static extern nint GetFocus();
        /// <summary>
        /// Passed to every background search, cancelled in FormClosing and disposed with the form.
        /// A modeless form closed with Close is disposed by Windows Forms, so each window that
        /// getInstance builds afterwards gets a new token.
        /// </summary>
        private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();
        /// <summary>
        /// True when the caller supplied an editor to insert into; fillForm combines it with the
        /// hit count to enable Insert.
        /// </summary>
        private bool enableInsert = true;
        /// <summary>
        /// Current view: three columns with a separate other-side box and meta panel, or source
        /// plus target. Loaded from LookupSettings in OnLoad and changed only by
        /// rbView_CheckedChanged.
        /// </summary>
        private bool is3Column = true;
        /// <summary>
        /// These three remember the user's choice while a language rule forces a box off or on; the
        /// Refresh*Availability methods store the value only while the box is enabled and restore
        /// it once the rule no longer applies.
        /// </summary>
        private bool savedQuoteSelectionChecked = false;
        private bool savedAddWildcardsChecked = false;
        private bool savedCaseSensitiveChecked = false;
        /// <summary>
        /// Shared window for the whole application; getInstance replaces it whenever it is null or
        /// disposed.
        /// </summary>
        private static ConcordanceForm instance = null;
        /// <summary>
        /// Started in doConcordance and stopped in fillForm, so the shown time covers
        /// normalization, validation, the query and merging, but not binding the items to the grid.
        /// </summary>
        private System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Live query options for the current context, rebuilt by InitCurrentContext and then
        /// changed by the option handlers, header clicks and the filter box; the grid reads the
        /// side and the filter through callbacks.
        /// </summary>
        private ConcordanceSettings settings;
        /// <summary>
        /// Per-source results of the last search, kept apart from the merged items that fillForm
        /// builds from them.
        /// </summary>
        private List<CoreStructures.ConcordanceResult> concordanceResultList;
        /// <summary>
        /// Written through the out parameter of getConcordanceResultList inside the query delegate
        /// and read by the completion delegate; an empty query sets it to an empty array.
        /// </summary>
        private System.Exception[] concordanceExceptions;
        /// <summary>
        /// Read-only edit box that shows the side that was not searched for the active row;
        /// initializeEbFormOtherSide recreates it in the other-side language, and it is visible
        /// only in the three-column view.
        /// </summary>
        private IEditBox ebFormOtherSide;
        private System.Windows.Forms.CheckBox chkAddWildcards;
        private System.Windows.Forms.CheckBox chkQuoteSelection;
        /// <summary>
        /// Editor that opened the form and receives inserted text; null when the form was opened
        /// without one, which turns insertion off.
        /// </summary>
        private ISegmentPairSourceControlEx segmentPairSourceControl;
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent and placed in pnlGrid
        /// below the header panel.
        /// </summary>
        private ConcordanceGrid grid;
        /// <summary>
        /// Rebuilt by fillForm for every result set and handed to the grid.
        /// </summary>
        private ConcordanceGridDataBinder dataBinder;
        /// <summary>
        /// Mouse helper: controls registered with it report moves and presses to OnMouseMsg.
        /// </summary>
        private SBH _SBH;
        /// <summary>
        /// Control the mouse last moved over, as reported by OnMouseMsg; only the grid receives
        /// forwarded wheel scrolls.
        /// </summary>
        private Control controlToScroll;
        /// <summary>
        /// Mouse helper created in the constructor; it stays null in design mode.
        /// </summary>
        public SBH SBH
        {
            get { return _SBH; }
        }

        /// <summary>
        /// Declared here rather than among the other control fields; InitializeComponent still
        /// creates and fills it, and UpdateMenu clears and rebuilds its items on each right click.
        /// </summary>
        private ContextMenuStripEx contextMenuStripConcordanceGrid;

        /// <summary>
        /// Menu items that UpdateMenu adds back one by one, depending on where the click landed.
        /// </summary>
        private ToolStripMenuItem m_Copy;
        private ToolStripMenuItem m_ViewEditEntry;
        private ToolStripMenuItem m_DeleteEntry;
        private ToolStripMenuItem m_OpenDocument;
        private ToolStripMenuItem m_Insert;
        private ToolStripMenuItem m_InsertSelected;
        private ToolStripMenuItem m_InsertTranslation;

        /// <summary>
        /// Language codes of the current pair's source and target, set by InitCurrentContext; which
        /// one counts as searched depends on settings.TargetSideSearch.
        /// </summary>
        private string shortLangCodeSrc = null;
        private string shortLangCodeTrg = null;
        /// <summary>
        /// Row last shown in the other-side box; the static GetSelectedRowSource and
        /// GetSelectedRowTarget read it.
        /// </summary>
        private ConcordanceItem lastConcordanceItem;
        /// <summary>
        /// Side of the search that produced the rows on screen. Unlike settings.TargetSideSearch,
        /// which the radio buttons change at once, it changes only when a search starts, so insert
        /// and menu logic match the shown rows.
        /// </summary>
        private bool lastSearchWasTargetSide = false; //Last search was in target text?

        /// <summary>
        /// Sort state kept separately for the three-column and source-plus-target views;
        /// settings.SortData takes the active view's value, and header clicks store it back here.
        /// </summary>
        private RentaZo.CoreStructures.ConcordanceSettings.SortInfo sort3C = SortInfo.Default(true);
        private RentaZo.CoreStructures.ConcordanceSettings.SortInfo sortST = SortInfo.Default(false);
        /// <summary>
        /// Header button now showing the sort icon, so setHeaderSortInfo can reset it when another
        /// column takes over.
        /// </summary>
        private Button sortButton = null;

        /// <summary>
        /// Translation suggestions under the last right click, in menu order;
        /// m_InsertTranslation_Click indexes into it and then clears it.
        /// </summary>
        private string[] guesses;
        /// <summary>
        /// Dictation contexts for the source and target language, rebuilt for each context;
        /// DictationContext picks one by the search-side radio button.
        /// </summary>
        private DictationContext sourceDictationContext;
        private DictationContext targetDictationContext;
        /// <summary>
        /// Search or filter text box that last got focus; dictated text and text-editing commands
        /// go here.
        /// </summary>
        private TextBox activeTextBox;
        #endregion

        /// <summary>
        /// Builds the controls from InitializeComponent, then adds and wires the grid. In design
        /// mode it stops right after InitializeComponent, so the grid, mouse helper and event hooks
        /// exist only at run time.
        /// </summary>
        public ConcordanceForm()
		{
            InitializeComponent();
            if (DesignHelper.IsDesigning())
                return;

            grid = new ConcordanceGrid();
            grid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            grid.BackColor = SystemColors.Window;
            grid.ContextMenuStrip = contextMenuStripConcordanceGrid;
            grid.DisableAutoScroll = false;

            // Placed below the header panel; OnLoad recomputes position and size from the panel's
            // real client area.
            grid.Location = new System.Drawing.Point(0, 24);
            grid.Name = "grid";
            grid.Size = new System.Drawing.Size(888, 208);
            grid.TabIndex = 0;
            pnlGrid.Controls.Add(grid);

            // The grid context menu is attached to the form only while SetAllTexts runs over the
            // form and is detached again afterwards, so the form carries no menu of its own and
            // only the grid shows it.
            this.ContextMenuStrip = contextMenuStripConcordanceGrid;
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            this.ContextMenuStrip = null;

            // Registers PreFilterMessage for the messages of this thread's message loop, which is
            // how wheel scrolls reach the grid.
            System.Windows.Forms.Application.AddMessageFilter(this);

            if (DesignHelper.IsDesigning())
                return;

            // Mouse helper tied to this form; its reports come back to OnMouseMsg.
            _SBH = new MouseSB.SBH(this);
            
            // The changes of Grid Appearance
            TheGridGraphicsProvider.GridGraphicsChanged +=
                new RentaZo.Controls.TheGridGraphicsProvider.GridGraphicsChangedHandler(onGridGraphicsChanged);
            // Both appearance events are static, so Dispose removes these handlers; a static event
            // that still held them would keep the form referenced.
            TranslationGridAppearance.TranslationGridAppearanceChanged +=
                new RentaZo.Controls.TranslationGridAppearance.TranslationGridAppearanceChangedHandler(onTranslationGridAppearanceChanged);
            
            // The grid reports its mouse events through the helper to OnMouseMsg, which drives the
            // context menu and the wheel target.
            SBH.AddControlToSB(grid);
            grid.RowEnter += new ConcordanceGrid.RowEnterEventHandler(onRowEnter);
            grid.SelectionChanged += new SelectionChangedHandler(onSelectionChanged);
            grid.ColumnChanged += new ConcordanceGrid.ColumnChangedHandler(onColumnChanged);
            // The grid asks for the view mode, search side and other-side highlights through these
            // callbacks instead of holding its own values, so it always sees the current state.
            grid.Is3Column += new RentaZo.Project.ConcordanceUI.ConcordanceGrid.Is3ColumnHandler(grid_Is3Column);
            grid.SearchInTarget += new RentaZo.Project.ConcordanceUI.ConcordanceGrid.SearchInTargetHandler(grid_SearchInTarget);
            grid.ActualOtherSideHL += new RentaZo.Project.ConcordanceUI.ConcordanceGrid.ActualOtherSideHLHandler(GetActualOtherSideHL);
        }

        /// <summary>
        /// Explicit interface implementation that goes straight to the disposing path.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Finalizer path: Dispose(false) skips all managed cleanup and only reaches the base
        /// class.
        /// </summary>
        ~ConcordanceForm()
        {
            Dispose(false);
        }

        /// <summary>
        /// Managed cleanup runs only when disposing and only once, guarded by components being
        /// non-null and then set to null: it unregisters the grid and the other-side box from the
        /// mouse helper, detaches the handlers added in the constructor and
        /// initializeEbFormOtherSide, and drops the two static appearance subscriptions.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // FormClosing has already cancelled the token when the form closed normally.
                cancellationToken.Dispose();

                if (components != null)
                {
                    SBH.RemoveControlFromSB(ebFormOtherSide);
                    SBH.RemoveControlFromSB(grid);
                    grid.RowEnter -= new ConcordanceGrid.RowEnterEventHandler(onRowEnter);
                    grid.SelectionChanged -= new SelectionChangedHandler(onSelectionChanged);
                    ebFormOtherSide.SelectionChanged -= new SelectionChangedHandler(onSelectionChanged);
                    grid.ColumnChanged -= new ConcordanceGrid.ColumnChangedHandler(onColumnChanged);
                    grid.Is3Column -= new RentaZo.Project.ConcordanceUI.ConcordanceGrid.Is3ColumnHandler(grid_Is3Column);
                    grid.SearchInTarget -= new RentaZo.Project.ConcordanceUI.ConcordanceGrid.SearchInTargetHandler(grid_SearchInTarget);
                    grid.ActualOtherSideHL -= new RentaZo.Project.ConcordanceUI.ConcordanceGrid.ActualOtherSideHLHandler(GetActualOtherSideHL);

                    components.Dispose();

                    components = null;

                    TheGridGraphicsProvider.GridGraphicsChanged -=
                        new RentaZo.Controls.TheGridGraphicsProvider.GridGraphicsChangedHandler(onGridGraphicsChanged);
                    TranslationGridAppearance.TranslationGridAppearanceChanged -=
                        new RentaZo.Controls.TranslationGridAppearance.TranslationGridAppearanceChangedHandler(onTranslationGridAppearanceChanged);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Language of the searched side: the source code for a source search, the target code for
        /// a target search. Example with source eng and target ger: a target search looks up ger.
        /// Reads settings without a null check, so InitCurrentContext must have run.
        /// </summary>
        private string langCodeForLookup
        {
            get
            {
                if (!settings.TargetSideSearch)
                    return shortLangCodeSrc;

                return shortLangCodeTrg;
            }
        }

        /// <summary>
        /// Mirror of langCodeForLookup: with source eng and target ger, a source search gives ger
        /// and a target search eng.
        /// </summary>
        private string langCodeForOtherSide
        {
            get
            {
                // Without settings there is no side to mirror, so a fixed code is returned.
                if (settings == null)
                    return "eng"; //This should not normally happen

                if (!settings.TargetSideSearch)
                    return shortLangCodeTrg;

                return shortLangCodeSrc;
            }
        }

        /// <summary>
        /// Replaces the other-side edit box with a new one for the current other-side language, so
        /// a change of search side or language pair gets text handling and graphics for that
        /// language.
        /// </summary>
        private void initializeEbFormOtherSide()
        {
            //Create the other side editbox.
            if (ebFormOtherSide != null)
            {
                // The old box leaves the mouse helper and is disposed first, so its events stop
                // before the new box takes its place.
                SBH.RemoveControlFromSB(ebFormOtherSide);
                Controls.Remove(ebFormOtherSide as Control);
                ebFormOtherSide.Dispose();
            }


            // IMEStateHelper.GetCurrentIMEContext is passed as a method group, not called here.
            ebFormOtherSide = EditBoxFactory.Create(new Language(langCodeForOtherSide), IMEStateHelper.GetCurrentIMEContext);
            Control ebFormOtherSideControl = ebFormOtherSide as Control;

            ebFormOtherSide.BGColor = EditBoxColors.UseBackColor;
            ebFormOtherSide.Dirty = false;
            ebFormOtherSideControl.Name = "formOtherSide";
            ebFormOtherSide.ReadOnly = true;
            ebFormOtherSideControl.Size = new System.Drawing.Size(588, 23);
            ebFormOtherSideControl.TabIndex = 3;
            ebFormOtherSide.TextProvider = EditBoxTextProvider.Instance;
            ebFormOtherSide.MaxHeight = 10;
            ebFormOtherSide.Test = false;
            ebFormOtherSide.VPos = 0;
            ebFormOtherSideControl.AllowDrop = true;
            ebFormOtherSideControl.AutoSize = true;
            ebFormOtherSideControl.BackColor = System.Drawing.SystemColors.Window;
            ebFormOtherSideControl.Margin = new System.Windows.Forms.Padding( 0 );

            // The graphics provider gets the other-side language for both of its language
            // arguments.
            ebFormOtherSide.GraphicsProvider =
                TheGridGraphicsProvider.GetProvider(new Language(langCodeForOtherSide), new Language(langCodeForOtherSide), TheGridGraphicsProvider.Targets.ReferenceDoc);
            ebFormOtherSide.AppearanceOptions = TranslationGridAppearance.Instance;

            // Fills pnlOtherSide, so the panel's bounds decide the box's size.
            ebFormOtherSideControl.Dock = System.Windows.Forms.DockStyle.Fill;

            pnlOtherSide.Controls.Add(ebFormOtherSideControl);
            ebFormOtherSideControl.BringToFront();

            // Registered with the mouse helper so right clicks on it also build the context menu,
            // and its selection changes update Insert selected.
            SBH.AddControlToSB(ebFormOtherSide);
            ebFormOtherSide.SelectionChanged += new SelectionChangedHandler(onSelectionChanged);

            (ebFormOtherSide as Control).Visible = is3Column;
        }

        #region Properties

        /// <summary>
        /// Lets callers ask whether the shared window is showing without creating it.
        /// </summary>
        public static bool IsVisible
        {
            get
            {
                if (instance == null)
                    return false;
                return instance.Visible;
            }
        }

        #endregion

        #region Private methods and event handlers

        /// <summary>
        /// Creates the shared window on first use and again after it was disposed, which happens
        /// when the modeless form is closed.
        /// </summary>
        private static ConcordanceForm getInstance()
        {
            if (instance == null || instance.IsDisposed)
                instance = new ConcordanceForm();
            return instance;
        }

        /// <summary>
        /// Restores the saved window bounds. A stored width or height of -1 leaves point and size
        /// empty for the screen check; only when the checked rectangle lies on a screen does the
        /// form use manual placement with those bounds, otherwise Windows picks the place.
        /// </summary>
        private void loadStoredPosition()
        {
            Point point = Point.Empty;
            System.Drawing.Size sz = System.Drawing.Size.Empty;

            int width = LookupSettings.Instance.ConcW;
            int height = LookupSettings.Instance.ConcH;

            if (width != -1 && height != -1)
            {
                point = new Point(LookupSettings.Instance.ConcX, LookupSettings.Instance.ConcY);
                sz = new System.Drawing.Size(width, height);
            }

            if (Bridarix.Utils.GUI.Screens.IsOnAny(point, sz, true))
            {
                StartPosition = FormStartPosition.Manual;
                this.Location = point;
                this.Size = sz;
            }
            else
                StartPosition = FormStartPosition.WindowsDefaultLocation;
        }

        /// <summary>
        /// Stores the current bounds in LookupSettings; OnClosing calls it, so the next
        /// loadStoredPosition starts from them.
        /// </summary>
        private void saveStoredPosition()
        {
            LookupSettings.Instance.ConcX = this.Location.X;
            LookupSettings.Instance.ConcY = this.Location.Y;
            LookupSettings.Instance.ConcW = this.Size.Width;
            LookupSettings.Instance.ConcH = this.Size.Height;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Closes only an existing, undisposed window, so it never creates one just to close it.
        /// </summary>
        public static void CloseConcordance()
        {
            if (instance != null && !instance.IsDisposed)
                getInstance().Close();
        }

        /// <summary>
        /// Entry point for a lookup: prepares the shared form for the caller's editor and language
        /// pair, shows it at its saved position when hidden or activates it, then searches the
        /// string with quotes and wildcards applied as configured. A null sourceSide lets
        /// InitCurrentContext choose the side.
        /// </summary>
        public static void ShowConcordance(string concordanceString, ISegmentPairSourceControlEx controlEx, LanguagePair languagePair, bool? sourceSide)
        {
            ConcordanceForm form = getInstance();
            // Must come before Show: the first Show runs OnLoad, which reads the settings
            // InitCurrentContext creates.
            form.InitCurrentContext(controlEx, languagePair, sourceSide);

            if (!form.Visible)
            {
                form.loadStoredPosition();
                form.Show(ThreadParentFormHelper.ApplicationMainForm);
            }
            else
                form.Activate();

            // Processes pending messages, such as painting the newly shown form, before the search
            // disables its controls.
            System.Windows.Forms.Application.DoEvents();

            form.doConcordance(concordanceString, true);

            // Listeners learn that the window is showing; OnClosing raises the same event with
            // false.
            GuiEventSources.ConcordanceFormVisibleChanged.Raise(new ConcordanceFormVisibleChangedEventArgs( true ));
        }

        /// <summary>
        /// Saves the bounds, returns focus to the main window and announces that the window is no
        /// longer showing.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            saveStoredPosition();
            ThreadParentFormHelper.ApplicationMainForm.Focus(); //Focus back to the main window.
            GuiEventSources.ConcordanceFormVisibleChanged.Raise(new ConcordanceFormVisibleChangedEventArgs( false ));
        }


        /// <summary>
        /// Retrieves the source of the curerently selected row in the target list.
        /// </summary>
        /// <returns>The source of the current row.</returns>
        public static string GetSelectedRowSource()
        {
            // Null when no window exists, no row has been shown, or the row has no entry.
            if (instance == null || instance.IsDisposed)
                return null;

            ConcordanceItem ci = instance.lastConcordanceItem;

            if (ci == null || ci.Entry == null)
                return null;

            // Plain text of the stored row's source segment, whichever side was searched.
            return ci.Entry.SourceSegment.FinalPlainText;
        }

        /// <summary>
        /// Retrieves the target of the curerently selected row in the target list.
        /// </summary>
        /// <returns>The target of the current row.</returns>
        public static string GetSelectedRowTarget()
        {
            // Same checks as GetSelectedRowSource, returning the target segment's plain text.
            if (instance == null || instance.IsDisposed)
                return null;

            ConcordanceItem ci = instance.lastConcordanceItem;

            if (ci == null || ci.Entry == null)
                return null;

            return ci.Entry.TargetSegment.FinalPlainText;
        }
        #endregion

        #region Concordance context
        /// <summary>
        /// Reapplies the language rules for wildcards, case and quotes, rebuilds the other-side
        /// box, then registers this form as the dictation target. It relies on
        /// settings.TargetSideSearch already holding the new side; as an async void method its
        /// caller does not wait for the registration.
        /// </summary>
        private async void initLangSpecificContext()
        {
            RefreshWildCardAvailability();
            RefreshCaseSenseAvailability();
            RefreshQuoteSelectionAvailability();

            initializeEbFormOtherSide();

            var heyRentaZoService = DependencyCollector.GetDependency<IHeyRentaZoService>( "HeyRentaZoService" );
            await heyRentaZoService.SetDictationTarget( this );
        }
        
        /// <summary>
        /// Prepares the form for a new lookup context in this order: event hooks, insert
        /// availability, language codes, dictation contexts, a new ConcordanceSettings with the
        /// side decided, the controls, and last the language-specific context that needs all of
        /// these.
        /// </summary>
        public void InitCurrentContext(ISegmentPairSourceControlEx segmentPairSourceControl,
            LanguagePair languagePair, bool? sourceSide)
        {
            // Called each time the form is shown, so these handlers are removed first and then added once.
            Activated -= ConcordanceForm_Activated;
            Activated += ConcordanceForm_Activated;
            Deactivate -= ConcordanceForm_Deactivate;
            Deactivate += ConcordanceForm_Deactivate;
            this.FormClosing -= ConcordanceForm_FormClosing;
            this.FormClosing += ConcordanceForm_FormClosing;
            txtSource.GotFocus -= textBox_GotFocus;
            txtSource.GotFocus += textBox_GotFocus;
            txtOtherSideFilter.GotFocus -= textBox_GotFocus;
            txtOtherSideFilter.GotFocus += textBox_GotFocus;
            txtSource.LostFocus -= textBox_LostFocus;
            txtSource.LostFocus += textBox_LostFocus;
            txtOtherSideFilter.LostFocus -= textBox_LostFocus;
            txtOtherSideFilter.LostFocus += textBox_LostFocus;

            // Insert stays off without a target editor; Insert selected also needs a selection in
            // the active row.
            enableInsert = (segmentPairSourceControl != null);
            btnInsert.Enabled = enableInsert;
            btnInsertSelected.Enabled = HasInsertableSelection;
            shortLangCodeSrc = languagePair.Source.LangCode;
            shortLangCodeTrg = languagePair.Target.LangCode;

            var heyRentaZoService = DependencyCollector.GetDependency<IHeyRentaZoService>( "HeyRentaZoService" );
            // Each context lists the phrases of the commands in supportedDictationCommands for its
            // language.
            sourceDictationContext = new DictationContext( shortLangCodeSrc, heyRentaZoService.CommandManager.GetCommandPhrases( shortLangCodeSrc, supportedDictationCommands ) );
            targetDictationContext = new DictationContext( shortLangCodeTrg, heyRentaZoService.CommandManager.GetCommandPhrases( shortLangCodeTrg, supportedDictationCommands ) );

            //Init the new settings
            LookupSettings lookupSettings = LookupSettings.Instance;
            // A new settings object per context, seeded from the persisted limit, case and numeric
            // options; side, sort and translation settings are filled in below.
            settings = new ConcordanceSettings
            {
                Limit = lookupSettings.ConcLimitEx,
                CaseSensitive = lookupSettings.ConcCaseSensitive,
                NumericEquivalence = lookupSettings.ConcNumericEquivalence,
            };

            // An explicit side from the caller wins: sourceSide true means a source search, false
            // a target search.
            if (sourceSide != null)
            {
                settings.TargetSideSearch = !(bool)sourceSide;
            }
            else
            {
                // With auto-detect and an editor, the side follows the editor's active box: when a
                // source box exists, any other active box means target; with only a target box,
                // only that box means target; with neither the new settings keep their default.
                // Without auto-detect or an editor the persisted side is reused.
                if (lookupSettings.ConcAutoDetectSourceOrTarget && segmentPairSourceControl != null)
                {
                    if (segmentPairSourceControl.EbSource != null)
                    {
                        settings.TargetSideSearch = !object.ReferenceEquals(segmentPairSourceControl.EbSource,
                            segmentPairSourceControl.ActiveEditBox);
                    }
                    else if (segmentPairSourceControl.EbTarget != null)
                    {
                        settings.TargetSideSearch = object.ReferenceEquals(segmentPairSourceControl.EbTarget,
                            segmentPairSourceControl.ActiveEditBox);
                    }
                }
                else
                {
                    settings.TargetSideSearch = lookupSettings.TargetSideSearch;
                }
            }

            // The chosen side is persisted, so a later lookup without an explicit side starts from
            // it.
            if (settings.TargetSideSearch != lookupSettings.TargetSideSearch)
            {
                lookupSettings.TargetSideSearch = settings.TargetSideSearch;
            }

            // Sort data initialization
            settings.SortData = ConcordanceSettingsExtensions.InitSortInfoFromUserAppData(lookupSettings.ConcIs3ColumnView);
            // The score limits are the same as in chkTranslation_CheckedChanged; the two places
            // must stay in step.
            if (lookupSettings.ConcTranslation)
            {
                settings.TransSettings = new ConcTransSettings
                {
                    AbsScoreLimit = 51,
                    RelScoreLimit = 178
                };
            }

            txtOtherSideFilter.Enabled = labelTotalHitsVal.Enabled = true;
            labelTotalHitsVal.Text = "0";

            // The stored limit must lie within udLimit's 1 to 999 range, since NumericUpDown.Value
            // throws outside Minimum and Maximum. A changed value also raises
            // udLimit_ValueChanged, which writes the same value back.
            udLimit.Value = (decimal)settings.Limit;

            //Adjust controls
            this.segmentPairSourceControl = segmentPairSourceControl;

            // Assigning these check boxes raises their CheckedChanged handlers when the value
            // changes; they write the same values back to LookupSettings and, for quotes and
            // wildcards, re-normalize the text in txtSource.
            chkQuoteSelection.Checked = lookupSettings.ConcUseQuotes;
            chkAddWildcards.Checked = lookupSettings.ConcAddJokers;
            chkAutoDetectSourceOrTarget.Checked = lookupSettings.ConcAutoDetectSourceOrTarget;
            // Manual side choice is locked while auto-detect is on.
            rbSearchInSource.Enabled = !lookupSettings.ConcAutoDetectSourceOrTarget;
            rbSearchInTarget.Enabled = !lookupSettings.ConcAutoDetectSourceOrTarget;
            // When the value changes, the radio handlers pass the same side to
            // searchInSourceOrTargetChanged, so settings keep the side decided above.
            rbSearchInSource.Checked = !settings.TargetSideSearch;
            rbSearchInTarget.Checked = settings.TargetSideSearch;
            
            chkCaseSensitive.Checked = lookupSettings.ConcCaseSensitive;
            chkNumEq.Checked = lookupSettings.ConcNumericEquivalence;
            chkTranslation.Checked = lookupSettings.ConcTranslation;
            
            // The filter label names the side not being searched: a target search filters by
            // source text.
            lblOtherSideFilter.Text = settings.TargetSideSearch ?
                RentaZoResourceManager.Instance.GetString("Concordance.OtherSideFilterText.Source") :
                RentaZoResourceManager.Instance.GetString("Concordance.OtherSideFilterText.Target");

            initLangSpecificContext();
        }

        #endregion

        /// <summary>
        /// Runs on the first Show, after InitCurrentContext. It fits header and grid to the real
        /// panel, restores close-on-insert and the view, loads both views' sort data and draws the
        /// matching header, then sets layout and shortcuts. The close-on-insert and view handlers
        /// are attached only after their first values are set, so loading neither writes settings
        /// back nor starts a search.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignHelper.IsDesigning())
                return;

            // The header spans the panel's client width at a header button's height and the grid
            // fills the rest below; with the designer sizes the 20-pixel header puts the grid top
            // at 20.
            pnlHeader.Size = new Size(pnlGrid.ClientRectangle.Width, headerPrefix.Height);
            grid.Top = pnlHeader.Bottom;
            grid.Size = new Size(pnlGrid.ClientRectangle.Width, pnlGrid.ClientRectangle.Height - grid.Top);
            // Insert starts disabled; fillForm enables it once a search returns hits.
            btnInsert.Enabled = false;
            LookupSettings lookupSettings = LookupSettings.Instance;
            chkCloseOnInsert.Checked = lookupSettings.ConcCloseOnInsert;
            chkCloseOnInsert.CheckedChanged += chkCloseOnInsert_CheckedChanged;

            is3Column = lookupSettings.ConcIs3ColumnView;

            // Both views' sort data come from user settings; settings.SortData takes the active
            // view's value.
            sort3C = ConcordanceSettingsExtensions.InitSortInfoFromUserAppData(true);
            sortST = ConcordanceSettingsExtensions.InitSortInfoFromUserAppData(false);
            settings.SortData = is3Column ? sort3C : sortST;

            rb3Column.Checked = is3Column;
            rb2Column.Checked = !is3Column;
            rb3Column.CheckedChanged += rbView_CheckedChanged;

            setHeaderSortInfo(settings.SortData);
            grid.ActiveColumn = settings.SortData.Column;

            setLayout();
            arrangeHeaderButtons();

            RefreshShortcuts();
        }

        private void RefreshShortcuts()
        {
            //Copy shortcut is NOT implemented the standard way in ConcordanceForm (clipboard and shortcut is handled directly in EditBox object)):

            // but we still want a shortcut - display the standard one
            ShortcutKey sk = GetShortcut( AppCommands. Copy, new ShortcutKey( ShortcutKeyCode.C, ShortcutKeyCode.Control ) );
            // The shortcut's modifiers and key are combined and cast to Windows Forms Keys, which
            // relies on both enums sharing values, as the casts in this method assume.
            m_Copy.ShortcutKeys = (Keys)(sk.Modifiers | sk.Key);
            
            ShortcutKey sk2 = GetShortcut( AppCommands.Concordance, new ShortcutKey( (ShortcutKeyCode)Keys.K, ShortcutKeyCode.Control ) );
            m_Concordance.ShortcutKeys = (Keys)(sk2.Modifiers | sk2.Key);

            // The search info tooltip lists the current bindings of the three concordance
            // commands, with a quoted placeholder for any that is unassigned.
            string bindingToShowForBoth = GetShortcutText( AppCommands.Concordance );
            string bindingToShowForSource = GetShortcutText( AppCommands.ConcordanceSource );
            string bindingToShowForTarget = GetShortcutText( AppCommands.ConcordanceTarget );
            string searchInfoText = RentaZoResourceManager.Instance.GetString( "Concordance.Search.Info.Tooltip" );
            string toolTipText = String.Format( searchInfoText, bindingToShowForBoth, bindingToShowForSource, bindingToShowForTarget );
            
            HeaderButtonToolTip.SetToolTip( pbSearchInfoImage, toolTipText );
            HeaderButtonToolTip.AutoPopDelay = 20000; //default is 5s

            //AddTerm shortcut
            ShortcutKey sk3 = GetShortcut( AppCommands.AddTerm, new ShortcutKey( (ShortcutKeyCode)Keys.E, ShortcutKeyCode.Control ) );
            m_AddTerm.ShortcutKeys = (Keys)(sk3.Modifiers | sk3.Key);
        }

        /// <summary>
        /// Returns the user's binding for the command, or the given default when no key is
        /// assigned.
        /// </summary>
        private ShortcutKey GetShortcut( string commandId, ShortcutKey defaultShortcut )
        {
            ShortcutKey sk = CommandManager.Instance.CommandShortcutManager.GetShortcutForCommand( commandId );
            if( sk.Key == ShortcutKeyCode.None )
                sk = defaultShortcut;

            return sk;
        }

        /// <summary>
        /// Tooltip text of a binding: its own text, or the localized unassigned word in double
        /// quotes.
        /// </summary>
        private string GetShortcutText( string commandId )
        {
            ShortcutKey sk = CommandManager.Instance.CommandShortcutManager.GetShortcutForCommand( commandId );
            if( sk.Key == ShortcutKeyCode.None )
            {
                string appKeyUnassigned = RentaZoResourceManager.Instance.GetString( "Concordance.Search.Info.ShortcutUnassigned" );
                return "\"" + appKeyUnassigned + "\"";
            }
            return sk.ToString();
        }


        /// <summary>
        /// CCJK languages get no wildcards, no quotes and no case sensitivity in this form.
        /// </summary>
        private static bool isCCJK(string srcLang) {
            return LanguageData.IsCCJK(srcLang);
        }



        /// <summary>
        /// Languages without case are CCJK and any code whose first three characters are ara; for
        /// these the case option is forced off.
        /// </summary>
        private bool isNoCase( string srcLang ) {
            if( isCCJK( srcLang ) )
                return true;

            string si = GetLangBase(srcLang);
            if (si == "ara")
                return true;

            return false;
        }

        /// <summary>
        /// Cuts a code longer than three characters to its first three; shorter, null or empty
        /// codes come back unchanged. Example: a five-character code keeps characters 0 to 2.
        /// </summary>
        private static string GetLangBase( string srcLang ) 
        {
            if( !String.IsNullOrEmpty( srcLang ) && srcLang.Length > 3 )
            {
                return srcLang.Substring( 0, 3 );
            }

            return srcLang;
        }

        /// <summary>
        /// Turns merged per-source result errors into one information box: an intro, one line per
        /// error by type with its query part where known, then three closing paragraphs. Nothing is
        /// shown when no errors were merged.
        /// </summary>
        private void concordanceErrors( List<CoreStructures.ConcordanceResult> results ) {
            var errors = CoreStructures.ConcordanceResult.MergeErrors( results );
            if( errors.Count != 0 ) {
                string caption = RentaZoResourceManager.Instance.GetString( "Concordance.TooManyResults.Caption" );
                string txt = RentaZoResourceManager.Instance.GetString( "Concordance.TooManyResults.Text1" );
                txt += "\r\n\r\n";
                foreach( var e in errors ) {
                    if( e.ErrorType == CoreStructures.ConcordanceError.ErrorTypes.TooManyWords ) {
                        txt += String.Format( RentaZoResourceManager.Instance.GetString(
                                "Concordance.TooManyResults.TooManyWords" ), e.QueryPart );
                    }
                    else if( e.ErrorType == CoreStructures.ConcordanceError.ErrorTypes.TooManySegments ) {
                        txt += String.Format( RentaZoResourceManager.Instance.GetString(
                                "Concordance.TooManyResults.TooManySegs" ), e.QueryPart );
                    }
                    else if( e.ErrorType == CoreStructures.ConcordanceError.ErrorTypes.Unknown ) {
                        // Unknown errors name the query part only when one is present.
                        if( !String.IsNullOrEmpty( e.QueryPart ) ) {
                            txt += String.Format( RentaZoResourceManager.Instance.GetString(
                                "Concordance.TooManyResults.Unknown2" ), e.QueryPart );
                        }
                        else {
                            txt += RentaZoResourceManager.Instance.GetString(
                                "Concordance.TooManyResults.Unknown1" );
                        }
                    }

                    txt += "\r\n";
                }
                txt += "\r\n";

                txt += RentaZoResourceManager.Instance.GetString( "Concordance.TooManyResults.Text2" );
                txt += "\r\n";

                txt += RentaZoResourceManager.Instance.GetString( "Concordance.TooManyResults.Text3" );
                txt += "\r\n";

                txt += RentaZoResourceManager.Instance.GetString( "Concordance.TooManyResults.Text4" );

                MessageBox.Show( this, txt, caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
        }


        /// <summary>
        /// Validates the normalized query parts before searching and lists every problem in one
        /// box; returns false when any was found. CCJK lookups reject any * or +; other languages
        /// reject empty parts, bare * or + tokens, and wildcarded tokens with fewer than three
        /// other characters.
        /// </summary>
        private bool checkExpression( string[] concStrings ) {
            string errMsg = "";
            if( isCCJK( langCodeForLookup ) ) {
                bool wildcardsFound = false;
                foreach( string str in concStrings ) {
                    if( str.IndexOfAny( new char[] { '*', '+' } ) != -1 ) {
                        wildcardsFound = true;
                        break;
                    }
                }
                if( wildcardsFound ) {
                    errMsg = RentaZoResourceManager.Instance.GetString( "Concordance.ExpressionCheck.Check5" );
                    errMsg += "\r\n";
                }
            }
            else {
                if( concStrings.Length == 0 && txtSource.Text.Length != 0 ) {
                    errMsg += RentaZoResourceManager.Instance.GetString( "Concordance.ExpressionCheck.Check1" );
                    errMsg += "\r\n";
                }

                foreach( var str in concStrings ) {
                    if( string.IsNullOrEmpty( str ) || string.IsNullOrEmpty( str.Trim() ) ) {
                        errMsg += RentaZoResourceManager.Instance.GetString( "Concordance.ExpressionCheck.Check2" );
                        errMsg += "\r\n";
                    }
                    else {
                        // Tokens are split on single spaces; empty tokens from repeated spaces are
                        // skipped.
                        string[] ss = str.Split( new char[] { ' ' } );
                        foreach( var s in ss ) {
                            if( s.Length != 0 ) {
                                if( s == "*" || s == "+" ) {
                                    errMsg += RentaZoResourceManager.Instance.GetString( "Concordance.ExpressionCheck.Check3" );
                                    errMsg += "\r\n";
                                    continue;
                                }

                                // Counts the characters left after removing one leading and one
                                // trailing wildcard. Example: *ab leaves 2 and is reported, +abc*
                                // leaves 3 and passes, and a token without wildcards is never
                                // length-checked.
                                bool start = s[0] == '*' || s[0] == '+';
                                bool end = s[s.Length - 1] == '*' || s[s.Length - 1] == '+';
                                int l = s.Length;

                                if( start )
                                    l--;
                                if( end )
                                    l--;

                                if( (start | end) && l < 3 ) {
                                    errMsg += String.Format( RentaZoResourceManager.Instance.GetString( "Concordance.ExpressionCheck.Check4" ), s );
                                    errMsg += "\r\n";
                                }
                            }
                        }
                    }
                }
            }

            if( !String.IsNullOrEmpty( errMsg ) ) {
                string caption = RentaZoResourceManager.Instance.GetString( "Concordance.ExpressionCheck.Caption" );
                string txt = RentaZoResourceManager.Instance.GetString( "Concordance.ExpressionCheck.Text1" );
                txt += "\r\n\r\n";
                txt += errMsg;

                MessageBox.Show( this, txt, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
                return false;
            }

            return true;
        }


        /// <summary>
        /// Collects results from project memories, memory plugins and reference corpora in that
        /// order and unions their exceptions. Project memories get the languages as given, while
        /// plugins and corpora get them swapped for a target search, so the searched language comes
        /// first.
        /// </summary>
        private List<CoreStructures.ConcordanceResult> getConcordanceResultList(string[] texts,
               CoreStructures.ConcordanceSettings settings, string srcLang, string trgLang,
               out Exception[] exceptions )
        {
            List<CoreStructures.ConcordanceResult> results =
                TranslationMemory.ProjectTMManager.Instance.Concordance( texts, settings, srcLang, trgLang, out var exceptions1 );

            results.AddRange( TranslationEnvironment.TMPlugin.TMPluginManager.Instance.Concordance(
                new LanguagePair( settings.TargetSideSearch ? trgLang : srcLang, settings.TargetSideSearch ? srcLang : trgLang ), texts, settings, out var exceptions2 ) );

            results.AddRange( ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.Concordance( texts, settings, settings.TargetSideSearch ? trgLang : srcLang,
                settings.TargetSideSearch ? srcLang : trgLang, out var exceptions3 ) );

            // Union keeps each exception once, by the exceptions' equality.
            exceptions = exceptions1.Union( exceptions2 ).Union( exceptions3 ).ToArray( );
            
            return results;
        }

        /// <summary>
        /// Starts a search for the given text. applyQuotesAndWildcards is true for outside lookups
        /// and the context menu, and false for text already in the box: the Concordance button,
        /// view changes, sort clicks and entry edits.
        /// </summary>
        private void doConcordance( string concordanceString, bool applyQuotesAndWildcards )
        {
            stopWatch.Reset( );
            stopWatch.Start( );

            // Normalize splits the query into parts and returns the display form, which replaces
            // the box text.
            string[] texts = ConcordanceQuery.Normalize( concordanceString, isCCJK( shortLangCodeSrc ),
                    applyQuotesAndWildcards, LookupSettings.Instance.ConcUseQuotes, LookupSettings.Instance.ConcAddJokers, out var strDisp );
            txtSource.Text = strDisp;
            txtSource.Refresh( );

            // Recorded before the query runs, so later side changes do not alter how the shown
            // rows are treated.
            lastSearchWasTargetSide = settings.TargetSideSearch;

            // An empty query clears the stored results and returns before any search; the grid and
            // the hit count keep what they showed.
            if( texts == null || texts.Length == 0 )
            {
                concordanceResultList = new List<CoreStructures.ConcordanceResult>();
                concordanceExceptions = new Exception[0];
                return;
            }

            if( !checkExpression( texts ) ) {
                return;
            }

            startConcordance( texts, settings, shortLangCodeSrc, shortLangCodeTrg );
        }

        /// <summary>
        /// Disables the form and runs the query through AsyncHelper with the token and loading
        /// picture; on completion it stores the results, reports exceptions and per-source errors,
        /// re-enables the form, fills it and focuses the search box. The two delegates share
        /// concordanceExceptions through the out parameter.
        /// </summary>
        private Task startConcordance( string[] texts, ConcordanceSettings settings, string srcLang, string trgLang )
        {
            enableFormControls( false );
            return AsyncHelper
                .ExecuteAsyncWithUIUpdate(
                    () => getConcordanceResultList( texts, settings, srcLang, trgLang, out concordanceExceptions ),
                    ( Task<List<ConcordanceResult>> t ) =>
                     {
                         concordanceResultList = t.Result;
                         if( concordanceExceptions != null && concordanceExceptions.Length != 0 )
                         {
                             MessageBox.Show( this, RentaZoResourceManager.Instance.GetString( "Concordance.Error.Message" ),
                                RentaZoResourceManager.Instance.GetString( "Concordance.Error.Caption" ), MessageBoxButtons.OK, MessageBoxIcon.Error );
                         }

                         concordanceErrors( concordanceResultList );
                         enableFormControls( true );
                         fillForm();
                         txtSource.Focus();
                     },
                    cancellationToken.Token, pbLoading, true );
        }

        /// <summary>
        /// Switches all inputs at once; pbLoading sits inside grbSettings but is turned back on so
        /// the loading picture is never disabled. Enabling also turns on both insert buttons, which
        /// fillForm then sets from the real state.
        /// </summary>
        private void enableFormControls(bool enabled) {
            groupBox1.Enabled = pnlGrid.Enabled = hitMeta.Enabled = pnlOtherSide.Enabled = chkCloseOnInsert.Enabled =
                btnInsertSelected.Enabled = btnInsert.Enabled = enabled;
            foreach( Control c in grbSettings.Controls ) {
                c.Enabled = enabled;
            }
            pbLoading.Enabled = true;
        }

        /// <summary>
        /// Refreshes the options from settings and LookupSettings, then merges the results, shows
        /// total hits and elapsed time, binds the items to the grid and sets the insert buttons.
        /// The language rules run first, so the Enabled checks below see their state.
        /// </summary>
        private void fillForm()
        {
            if (chkTranslation.Enabled)
                chkTranslation.Checked = (settings.TransSettings != null);
            RefreshWildCardAvailability();
            RefreshCaseSenseAvailability();
            RefreshQuoteSelectionAvailability();
            udLimit.Value = settings.Limit;
            if (chkCaseSensitive.Enabled)
                chkCaseSensitive.Checked = settings.CaseSensitive;
            chkNumEq.Checked = settings.NumericEquivalence;
            LookupSettings lookupSettings = LookupSettings.Instance;
            if( chkAddWildcards.Enabled )
                chkAddWildcards.Checked = lookupSettings.ConcAddJokers;
            if (chkQuoteSelection.Enabled)
                chkQuoteSelection.Checked = lookupSettings.ConcUseQuotes;
            chkCloseOnInsert.Checked = lookupSettings.ConcCloseOnInsert;
            rbSearchInSource.Enabled = !lookupSettings.ConcAutoDetectSourceOrTarget;
            rbSearchInTarget.Enabled = !lookupSettings.ConcAutoDetectSourceOrTarget;

            var list = new List<CoreStructures.ConcordanceResult>();
            int totalCount = 0;
            bool anyConcTransArrNotNull = false;
            // Only results with hits are merged, but every result's total is counted. Example:
            // limit 50 with totals 30 and 43 shows 73 in red.
            foreach(var result in concordanceResultList) {
                if( result.ResultArr != null &&
                    result.ResultArr.Length != 0 ) {
                    list.Add( result );
                }
                totalCount += result.TotalResultsNum;

                if( result.TotalResultsNum > settings.Limit &&
                    result.ConcTransArr != null && result.ConcTransArr.Length != 0 ) {
                    anyConcTransArrNotNull = true;
                }
            }

            
            var concordanceItems = TranslationMemory.TranslationMemoryMgr.MergeConcordanceItems( list, settings, langCodeForLookup, langCodeForOtherSide );

            labelTotalHitsVal.Text = totalCount.ToString();
            if( totalCount > settings.Limit )
            {
                labelTotalHitsVal.ForeColor = Color.Red;
            }
            else
            {
                labelTotalHitsVal.ForeColor = SystemColors.WindowText;
            }
            
            stopWatch.Stop( );
            // Elapsed seconds with up to two decimals: 1234 ms shows 1.23 sec and 50 ms shows 0.05
            // sec.
            labelSearchTime.Text = string.Format( "{0:##0.##} sec", stopWatch.ElapsedMilliseconds / 1000f );
            // A null merge result is treated as no items.
            if( concordanceItems == null ) {
                concordanceItems = new ConcordanceItem[ 0 ];
            }

            dataBinder = new ConcordanceGridDataBinder( concordanceItems );
            grid.SrcLang = new Language( shortLangCodeSrc );
            grid.TrgLang = new Language( shortLangCodeTrg );
            grid.DataBinder = dataBinder;
            btnInsertSelected.Enabled = HasInsertableSelection;
            // Insert needs at least one hit and a target editor.
            btnInsert.Enabled = (concordanceItems.Length != 0) && enableInsert;

            // With no hits the other-side box and meta panel are cleared; otherwise onRowEnter
            // fills them.
            if( concordanceItems.Length == 0 )
            {
                updateOtherEBText( null );
                hitMeta.UpdateInfo( (TMHit)null, "" );
            }

            //If last query had conc. trans. and total hits are greater than the limit,
            //we want a notification about the limit.
            if( anyConcTransArrNotNull && settings.Limit < 999 ) {
                // The notice is skipped when the limit is already at udLimit's maximum of 999.
                string caption = RentaZoResourceManager.Instance.GetString( "Concordance.Conctrans.Limit.Caption" );
                string txt = RentaZoResourceManager.Instance.GetString( "Concordance.Conctrans.Limit.Text" );
                MessageBox.Show( this, txt, caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
        }

        /// <summary>
        /// Keeps the wildcard box in line with the lookup language: forced off and disabled for
        /// CCJK, otherwise back to the saved choice. Example: checked, then a CCJK side, saved
        /// stays true while the box shows off; back on a non-CCJK side it shows on. Changing
        /// Checked runs chkAddWildcards_CheckedChanged, which persists the shown value.
        /// </summary>
        private void RefreshWildCardAvailability()
        {
            if( chkAddWildcards.Enabled )
                savedAddWildcardsChecked = chkAddWildcards.Checked;

            if( isCCJK( langCodeForLookup ) )
            {
                chkAddWildcards.Checked = false;
                chkAddWildcards.Enabled = false;
            }
            else
            {
                chkAddWildcards.Checked = savedAddWildcardsChecked;
                chkAddWildcards.Enabled = true;
            }
        }

        /// <summary>
        /// Same scheme for case sensitivity, using isNoCase, so languages without case also lock it
        /// off.
        /// </summary>
        private void RefreshCaseSenseAvailability()
        {
            if (chkCaseSensitive.Enabled)
                savedCaseSensitiveChecked = chkCaseSensitive.Checked;

            if (isNoCase(langCodeForLookup))
            {
                chkCaseSensitive.Checked = false;
                chkCaseSensitive.Enabled = false;
            }
            else
            {
                chkCaseSensitive.Checked = savedCaseSensitiveChecked;
                chkCaseSensitive.Enabled = true;
            }
        }

        /// <summary>
        /// Quotes follow three rules in order: CCJK forces them off, guess translation forces them
        /// on, otherwise the saved choice returns. The saved value is taken only while the box is
        /// enabled, so a forced state never overwrites it.
        /// </summary>
        private void RefreshQuoteSelectionAvailability()
        {
            if (chkQuoteSelection.Enabled)
                savedQuoteSelectionChecked = chkQuoteSelection.Checked;

            if (isCCJK(langCodeForLookup))
            {
                chkQuoteSelection.Checked = false;
                chkQuoteSelection.Enabled = false;
            }
            else if( chkTranslation.Checked ) {
                chkQuoteSelection.Checked = true;
                chkQuoteSelection.Enabled = false;
            }
            else
            {
                chkQuoteSelection.Checked = savedQuoteSelectionChecked;
                chkQuoteSelection.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the hit's metadata: memory entries with a source GUID become project memory hits,
        /// those with an empty GUID plugin hits, and corpus rows corpus hits; other entry types
        /// leave the panel as it was.
        /// </summary>
        private void updateHitInfo(ConcordanceItem ci) {
            if( ci.Entry is TMEntry ) {
                TMHit hit;
                if( ci.SourceGuid != Guid.Empty ) {
                    hit = new TMHit( ci.SourceGuid, false, ci.SourceName, ci.Entry as TMEntry,
                                            -1, -1, UnambiguityCheckResult.OK );
                }
                else {
                    hit = TMHit.CreateTMPluginHit( false, ci.SourceName,
                            ci.Entry as TMEntry, -1, -1, UnambiguityCheckResult.OK );
                }
                if( hit != null )
                    hitMeta.UpdateInfo( hit, "" );
            }
            else if (ci.Entry is CorpusResultRow)
            {
                CorpusHit hit = new CorpusHit(-1, -1, ci.SourceName, Guid.Empty, ci.Entry as CorpusResultRow);
                hitMeta.UpdateInfo(hit);
            }
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Inserts the whole translation of the active row. In the three-column view the target
        /// text sits in the match column after a target search and in the other-side box after a
        /// source search; in the source-plus-target view it is the row's target box.
        /// </summary>
        private void InsertTargetToTranslationGrid()
        {
            //Normally, we will only insert translations, so we can insert the one on the the other side,
            //unless results are shown in the target text.
            IEditBox eb = is3Column?
                (lastSearchWasTargetSide? grid.ActiveRow.MiddleEB: this.ebFormOtherSide ) :
                grid.ActiveRow.TargetEB;

            if( eb != null ) {
                insertTextToTranslationGrid( eb.Content );
            }
        }

        //Ins event handlers...

        private void insertTextToTranslationGrid(EditContent c) {
            // Does nothing without a target editor or with empty content.
            if( segmentPairSourceControl == null || segmentPairSourceControl.EbTarget == null || c.Empty )
                return;

            EditContent ec = c;
            // Works on a clone, so stripping formatting below leaves the grid's own content
            // unchanged.
            ec = ec.Clone( ) as EditContent;

            // Basic and super/subscript formatting are kept only when the target is a
            // MainWindowCommandControl that supports them; any other control loses them.
            if( !( segmentPairSourceControl is MainWindowCommandControl ) ||
                !( segmentPairSourceControl as MainWindowCommandControl ).SupportsBasicFormatting )
                ec.ForgetBasicFormatting( );
            if( !( segmentPairSourceControl is MainWindowCommandControl ) ||
                !( segmentPairSourceControl as MainWindowCommandControl ).SupportsSuperSubScript )
                ec.ForgetSubSuperFormatting( );



            IEditBox eb = segmentPairSourceControl.EbTarget;
            // Replaces the target editor's selection with the content, then makes the target
            // column active.
            eb.ReplaceSel( ec );
            segmentPairSourceControl.ActiveColumn = SourceOrTarget.Target;

            //The source may become active here, so it needs a refresh as the target text may change
            (segmentPairSourceControl.EbSource as Control)?.Refresh();
            (eb as Control).Refresh();

            // Closes the shared window after inserting when the user chose to.
            if (chkCloseOnInsert.Checked) CloseConcordance();
        }




        private void btnInsert_Click(object sender, EventArgs e)
        {
            InsertTargetToTranslationGrid();
        }

        private void btnInsertSelected_Click(object sender, EventArgs e)
        {
            insertSelected();
        }

        /// <summary>
        /// Picks the selection to insert in this order: the active row's target, then the
        /// other-side box in the three-column view, then the row's source. Without a row or any
        /// selection nothing happens. Used by the button and the dictation command.
        /// </summary>
        private void insertSelected()
        {
            if (grid == null)
                return;
            ConcordanceRowControl row = grid.ActiveRow;
            if (row == null)
                return;
            EditContent c = row.TargetSelectedContent;
            if( c.Empty ) {
                if (is3Column && ebFormOtherSide != null) {
                    c = ebFormOtherSide.SelectedContent;
                }
                if( c.Empty ) {
                    c = row.SourceSelectedContent;
                }
            }

            if( !c.Empty ) {
                insertTextToTranslationGrid( c );
            }
        }



        private void btnGetConc_Click(object sender, System.EventArgs e)
        {
            // Searches the box text as it stands, without adding quotes or wildcards; view
            // changes, sort clicks and entry edits call this to refresh the results.
            doConcordance(txtSource.Text, false);
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            HelpHelper.ShowHelp("Concordance.html");
        }

        /// <summary>
        /// KeyPreview is on, so F1 reaches this handler even while a child control has focus.
        /// </summary>
        private void ConcordanceForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

        /// <summary>
        /// Splits the filter box into words for settings.TargetFilterStrings: separators end a word
        /// and quoted text stays together. Example, when space counts as a separator: foo "bar baz"
        /// qux gives foo, bar baz and qux. Only non-empty words are added, and text after an
        /// unclosed quote becomes one word at the end.
        /// </summary>
        private void fillReverseFilter()
        {
            int i = 0;
            bool quotationMode = false;
            StringBuilder sb = new StringBuilder();

            // The list is reused and cleared rather than replaced.
            if (settings.TargetFilterStrings == null)
                settings.TargetFilterStrings = new List<string>();
            else
                settings.TargetFilterStrings.Clear();
            while (i < txtOtherSideFilter.Text.Length)
            {
                char ch = txtOtherSideFilter.Text[i++];
                if (ch == '"')
                {
                    // A quote toggles quoted mode and is turned into a space, so it never becomes
                    // part of a word, and when space counts as a separator a closing quote ends
                    // the word.
                    quotationMode = !quotationMode;
                    ch = ' ';
                }
                else if (quotationMode || !CharType.IsSeparator(ch))
                    sb.Append(ch);

                // A word is flushed at a separator outside quotes and after the last character.
                if ((!quotationMode && CharType.IsSeparator(ch)) || i == txtOtherSideFilter.Text.Length)
                {
                    if (sb.Length > 0)
                    {
                        settings.TargetFilterStrings.Add(sb.ToString());
                        sb.Remove(0, sb.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a row's unsearched segment in the other-side box with filter highlights and the
        /// row's own highlights, and stores the row for the static getters. A null row clears the
        /// box and the stored row.
        /// </summary>
        private void updateOtherEBText(ConcordanceItem ci)
        {
            lastConcordanceItem = ci;
            EditContent content = ci == null || ci.NotSearchedSegment == null ? EditContent.EmptyContent :
                SegmentConverter.Segment2Content(ci.NotSearchedSegment, null);
            bool rtl = RentaZo.Languages.LanguageData.IsRTL(langCodeForOtherSide);

            ebFormOtherSide.SetContent(content, rtl, false, false, false);
            ebFormOtherSide.AppendHLList(GetActualOtherSideHL(content));
            
            // Row highlights are set only when there is text to highlight.
            if (!content.Empty)
                ebFormOtherSide.SetGrHL(ci.HL(ci.ReverseLookup));
        }

        /// <summary>
        /// Persists the quote option and re-normalizes the box text with the new options, so the
        /// box shows the query that the next search uses.
        /// </summary>
        private void chkQuoteSelection_CheckedChanged(object sender, System.EventArgs e)
        {
            LookupSettings.Instance.ConcUseQuotes = chkQuoteSelection.Checked;

            string strDisp;
            // Forced true so the quote and wildcard options take effect on the displayed text.
            const bool applyQuotesAndWildcardsIgnoredAsCheckedTrue = true;
            ConcordanceQuery.Normalize( txtSource.Text, isCCJK( shortLangCodeSrc ), applyQuotesAndWildcardsIgnoredAsCheckedTrue,
                LookupSettings.Instance.ConcUseQuotes, LookupSettings.Instance.ConcAddJokers, out strDisp );

            txtSource.Text = strDisp;
            txtSource.Refresh();
        }

        /// <summary>
        /// Case and numeric options go to both the persisted settings and the live query settings.
        /// </summary>
        private void chkCaseSensitive_CheckedChanged(object sender, System.EventArgs e)
        {
            LookupSettings.Instance.ConcCaseSensitive = chkCaseSensitive.Checked;
            settings.CaseSensitive = chkCaseSensitive.Checked;
        }

        /// <summary>
        /// Guess translation turns TransSettings on with fixed score limits, or off, and then
        /// re-applies the quote rule, which forces quotes on while it is checked.
        /// </summary>
        private void chkTranslation_CheckedChanged(object sender, System.EventArgs e)
        {
            LookupSettings.Instance.ConcTranslation = chkTranslation.Checked;
            if( LookupSettings.Instance.ConcTranslation ) {
                settings.TransSettings = new ConcTransSettings()
                {
                    AbsScoreLimit = 51,
                    RelScoreLimit = 178
                };
            }
            else {
                settings.TransSettings = null;
            }
            RefreshQuoteSelectionAvailability(); //refresh for forced selection of CONC-TRANS which is based on quote search
        }

        /// <summary>
        /// Same as chkQuoteSelection_CheckedChanged, for the wildcard option.
        /// </summary>
        private void chkAddWildcards_CheckedChanged(object sender, EventArgs e)
        {
            LookupSettings.Instance.ConcAddJokers = chkAddWildcards.Checked;

            string strDisp;
            const bool applyQuotesAndWildcardsIgnoredAsCheckedTrue = true;
            ConcordanceQuery.Normalize( txtSource.Text, isCCJK( shortLangCodeSrc ), applyQuotesAndWildcardsIgnoredAsCheckedTrue,
                LookupSettings.Instance.ConcUseQuotes, LookupSettings.Instance.ConcAddJokers, out strDisp );

            txtSource.Text = strDisp;
            txtSource.Refresh();
        }

        private void chkNumEq_CheckedChanged(object sender, System.EventArgs e)
        {
            LookupSettings.Instance.ConcNumericEquivalence = chkNumEq.Checked;
            settings.NumericEquivalence = chkNumEq.Checked;
        }

        /// <summary>
        /// Auto-detect is only persisted here and takes effect on the next InitCurrentContext;
        /// meanwhile it locks the side radio buttons.
        /// </summary>
        private void chkAutoDetectSourceOrTarget_CheckedChanged(object sender, EventArgs e)
        {
            bool autoDetect = chkAutoDetectSourceOrTarget.Checked;
            LookupSettings.Instance.ConcAutoDetectSourceOrTarget = autoDetect;
            rbSearchInSource.Enabled = !autoDetect;
            rbSearchInTarget.Enabled = !autoDetect;
        }


        /// <summary>
        /// Leave and ValueChanged store the same value into LookupSettings and the live settings,
        /// so the next search uses it.
        /// </summary>
        private void udLimit_Leave(object sender, System.EventArgs e)
        {
            LookupSettings.Instance.ConcLimitEx = (int)udLimit.Value;
            settings.Limit = (int)udLimit.Value;
        }

        private void udLimit_ValueChanged(object sender, System.EventArgs e)
        {
            LookupSettings.Instance.ConcLimitEx = (int)udLimit.Value;
            settings.Limit = (int)udLimit.Value;
        }

        private void chkCloseOnInsert_CheckedChanged(object sender, System.EventArgs e) {
            LookupSettings.Instance.ConcCloseOnInsert = chkCloseOnInsert.Checked;
        }

        #region IMessageFilter Members

        /// <summary>
        /// Forwards a wheel scroll to the grid only when the mouse was last over the grid and the
        /// grid is not disposed. Always returns false, so the message still goes on to normal
        /// processing.
        /// </summary>
        protected bool OnFilteredMouseWheelEvent( System.Windows.Forms.MouseEventArgs e ) {
            if( this.controlToScroll == null )
                return false;

            if( this.controlToScroll == this.grid && this.grid != null && !this.grid.IsDisposed )
                grid.OnMouseWheelEvent( e );

            return false;
        }

        /// <summary>
        /// High 16 bits of a message parameter. Example: 0x00780000 gives 0x0078, that is 120;
        /// PreFilterMessage casts to short, so 0xFF88 becomes -120.
        /// </summary>
        public static ushort HIWORD( IntPtr l )
        {
            return (ushort)(((ulong)l.ToInt64() >> 0x10) & 0xffff);
        }

        /// <summary>
        /// Low 16 bits of a message parameter.
        /// </summary>
        public static ushort LOWORD( IntPtr l )
        {
            return (ushort)(l.ToInt64() & 0xffff);
        }


        /// <summary>
        /// 0x20a is the Win32 mouse-wheel message: the wheel delta is in the high word of WParam
        /// and the pointer position in LParam, which the Point constructor splits into x from the
        /// low word and y from the high word.
        /// </summary>
        public bool PreFilterMessage( ref System.Windows.Forms.Message m ) {
            bool handled = false;
            if( m.Msg == 0x20a ) {
                Point pos = new Point( (int)m.LParam );
                int wheelDelta = (short)HIWORD( m.WParam );

                System.Windows.Forms.MouseEventArgs args = new System.Windows.Forms.MouseEventArgs( System.Windows.Forms.MouseButtons.None, 0, pos.X, pos.Y, wheelDelta );
                // The result is cleared, but the message is filtered only when handled is true,
                // which OnFilteredMouseWheelEvent never returns.
                m.Result = IntPtr.Zero;

                handled = OnFilteredMouseWheelEvent( args );
            }

            return handled; // true to filter all further pre-processing of the message.
        }

        #endregion

        /// <summary>
        /// Both radio buttons report here: picking a side unchecks one and checks the other, and
        /// each passes the same new side. Example: choosing target passes true from both, so the
        /// language context is rebuilt twice.
        /// </summary>
        private void rbSearchInSource_CheckedChanged(object sender, EventArgs e)
        {
            searchInSourceOrTargetChanged(!rbSearchInSource.Checked);
        }

        private void rbSearchInTarget_CheckedChanged(object sender, EventArgs e)
        {
            searchInSourceOrTargetChanged(rbSearchInTarget.Checked);
        }

        /// <summary>
        /// Persists and applies the new side, renames the filter label and rebuilds the language
        /// context. The change affects the next search only; shown rows keep
        /// lastSearchWasTargetSide.
        /// </summary>
        private void searchInSourceOrTargetChanged(bool targetSideSearch)
        {
            LookupSettings.Instance.TargetSideSearch = targetSideSearch;
            settings.TargetSideSearch = targetSideSearch;
            lblOtherSideFilter.Text = targetSideSearch ?
                RentaZoResourceManager.Instance.GetString("Concordance.OtherSideFilterText.Source") :
                RentaZoResourceManager.Instance.GetString("Concordance.OtherSideFilterText.Target");
            initLangSpecificContext();
        }

        /// <summary>
        /// Attached only to rb3Column, whose CheckedChanged fires on both check and uncheck, so it
        /// covers switching either way. It takes the view's sort info, rearranges headers and
        /// layout, disables Insert selected and searches again.
        /// </summary>
        private void rbView_CheckedChanged(object sender, System.EventArgs e)
        {
            is3Column = rb3Column.Checked;

            LookupSettings.Instance.ConcIs3ColumnView = is3Column;
            settings.SortData = is3Column ? sort3C : sortST;

            setHeaderSortInfo(settings.SortData);
            arrangeHeaderButtons();
            // The active column resets to the first column of the new view.
            grid.ActiveColumn = is3Column ? ConcordanceSettings.ColumnField.PrefixFP : ConcordanceSettings.ColumnField.SourceText;

            setLayout();

            btnInsertSelected.Enabled = false;
            btnGetConc_Click(this, null);
        }


        /// <summary>
        /// Callback that tells the grid the current view.
        /// </summary>
        public bool grid_Is3Column()
        {
            return is3Column;
        }
        /// <summary>
        /// Callback that tells the grid which side the current settings search.
        /// </summary>
        public bool grid_SearchInTarget()
        {
            return settings.TargetSideSearch;
        }

        /// <summary>
        /// Highlight array for other-side text built from the filter words, or null when no filter
        /// is set; the grid asks for it through its callback as well.
        /// </summary>
        public HLObject[] GetActualOtherSideHL( EditContent ec )
        {
            if( settings.TargetFilterStrings == null  || settings.TargetFilterStrings.Count == 0 )
            {
                return null;
            }
            return FindStringsHL( settings.TargetFilterStrings, ec, langCodeForOtherSide );            
        }
        
        /// <summary>
        /// In the three-column view the grid ends where the meta panel starts; otherwise the meta
        /// panel is hidden and the grid reaches its bottom. With the designer bounds, grid top 196,
        /// meta top 356 and bottom 464 give heights 160 and 268.
        /// </summary>
        private void setLayout()
        {
            (ebFormOtherSide as Control).Visible = is3Column;
            pnlMeta.Visible = is3Column;
            pnlGrid.Height = is3Column ? pnlMeta.Top - pnlGrid.Top : pnlMeta.Bottom - pnlGrid.Top;
        }

        /// <summary>
        /// Sizes and places the header buttons from the widths ConcordanceRowControl computes for
        /// the grid's client width, one pixel apart. Example, left to right from 0 with widths 100,
        /// 200 and 100: prefix at 0, match at 101, suffix at 302. An RTL lookup language puts the
        /// suffix first.
        /// </summary>
        private void arrangeHeaderButtons()
        {
            ConcordanceRowControl.CalculateFieldWidths(is3Column, grid.ClientWidth);
            if (is3Column)
            {
                headerPrefix.Visible = true;
                headerPrefix.Width = ConcordanceRowControl.ColumnWidths[ConcordanceSettings.ColumnField.PrefixFP];
                headerMiddle.Visible = true;
                headerMiddle.Width = ConcordanceRowControl.ColumnWidths[ConcordanceSettings.ColumnField.MiddleText];
                headerSuffix.Visible = true;
                headerSuffix.Width = ConcordanceRowControl.ColumnWidths[ConcordanceSettings.ColumnField.SuffixFP];

                bool rtl = RentaZo.Languages.LanguageData.IsRTL(langCodeForLookup);
                if( rtl)
                {
                    headerSuffix.Left = pnlHeader.Left;
                    headerMiddle.Left = headerSuffix.Right + 1;
                    headerPrefix.Left = headerMiddle.Right + 1;
                }
                else
                {
                    headerPrefix.Left = pnlHeader.Left;
                    headerMiddle.Left = headerPrefix.Right + 1;
                    headerSuffix.Left = headerMiddle.Right + 1;
                }
                headerSource.Visible = false;
                headerTarget.Visible = false;
                headerMeta.Visible = false;
            }
            else
            {
                headerPrefix.Visible = false;
                headerMiddle.Visible = false;
                headerSuffix.Visible = false;
                headerSource.Visible = true;
                headerSource.Width = ConcordanceRowControl.ColumnWidths[ConcordanceSettings.ColumnField.SourceText];
                headerSource.Left = pnlHeader.Left;
                headerTarget.Visible = true;
                headerTarget.Width = ConcordanceRowControl.ColumnWidths[ConcordanceSettings.ColumnField.TargetText];
                headerTarget.Left = headerSource.Right + 1;
                headerMeta.Visible = true;
                headerMeta.Width = ConcordanceRowControl.ColumnWidths[ConcordanceSettings.ColumnField.Meta];
                headerMeta.Left = headerTarget.Right + 1;
            }
        }

        /// <summary>
        /// InitializeComponent sets ClientSize before the grid exists, so the null check keeps that
        /// early call from arranging headers.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (grid != null)
            {
                arrangeHeaderButtons();
                grid.RecalcLayout();
            }
        }

        /// <summary>
        /// Clicking the sorted column flips its direction; clicking another selects it and keeps
        /// the other sort fields. For prefix and meta, a flip that lands on ascending also swaps
        /// the sub-field, giving the cycle First ascending, First descending, Last ascending, Last
        /// descending, and likewise Creator then modification time. The result is stored for the
        /// active view, saved and searched again.
        /// </summary>
        private void headerButton_Click(object sender, EventArgs e)
        {
            Button b = sender as Button;
            if (b == headerPrefix)
            {
                if (settings.SortData.Column == ColumnField.PrefixFP)
                {
                    settings.SortData.Ascending = !settings.SortData.Ascending;
                    if( settings.SortData.Ascending ) {
                        if( settings.SortData.FirstLast == FirstLastField.First )
                            settings.SortData.FirstLast = FirstLastField.Last;
                        else if( settings.SortData.FirstLast == FirstLastField.Last )
                            settings.SortData.FirstLast = FirstLastField.First;
                    }
                }
                else
                    settings.SortData.Column = ColumnField.PrefixFP;
            }
            else if (b == headerMiddle)
            {
                if (settings.SortData.Column == ColumnField.MiddleText)
                    settings.SortData.Ascending = !settings.SortData.Ascending;
                else
                    settings.SortData.Column = ColumnField.MiddleText;
            }
            else if (b == headerSuffix)
            {
                if (settings.SortData.Column == ColumnField.SuffixFP)
                    settings.SortData.Ascending = !settings.SortData.Ascending;
                else
                    settings.SortData.Column = ColumnField.SuffixFP;
            }
            else if (b == headerSource)
            {
                if (settings.SortData.Column == ColumnField.SourceText)
                    settings.SortData.Ascending = !settings.SortData.Ascending;
                else
                    settings.SortData.Column = ColumnField.SourceText;
            }
            else if (b == headerTarget)
            {
                if (settings.SortData.Column == ColumnField.TargetText)
                    settings.SortData.Ascending = !settings.SortData.Ascending;
                else
                    settings.SortData.Column = ColumnField.TargetText;
            }
            else if (b == headerMeta)
            {
                if (settings.SortData.Column == ColumnField.Meta)
                {
                    settings.SortData.Ascending = !settings.SortData.Ascending;
                    if (settings.SortData.Ascending)
                    {
                        if (settings.SortData.Meta == MetaField.Creator)
                            settings.SortData.Meta = MetaField.ModificationTime;
                        else if (settings.SortData.Meta == MetaField.ModificationTime)
                            settings.SortData.Meta = MetaField.Creator;
                    }
                }
                else
                    settings.SortData.Column = ColumnField.Meta;
            }
            
            setHeaderSortInfo(settings.SortData);
            if (is3Column)
                sort3C = settings.SortData;
            else
                sortST = settings.SortData;

            saveSortData();
            btnGetConc_Click(this, null);
        }

        /// <summary>
        /// Persists both views' sort info as integers, whichever view is active.
        /// </summary>
        private void saveSortData()
        {
            LookupSettings lookupSettings = LookupSettings.Instance;
            lookupSettings.Conc3CSortColumn = (int)sort3C.Column;
            lookupSettings.ConcSTSortColumn = (int)sortST.Column;
            lookupSettings.Conc3CSortFirstLast = (int)sort3C.FirstLast;
            lookupSettings.ConcSTSortFirstLast = (int)sortST.FirstLast;
            lookupSettings.Conc3CSortMeta = (int)sort3C.Meta;
            lookupSettings.ConcSTSortMeta = (int)sortST.Meta;
            lookupSettings.Conc3CSortAscending = sort3C.Ascending;
            lookupSettings.ConcSTSortAscending = sortST.Ascending;
        }

        /// <summary>
        /// Removes the current sorting description from a button's tooltip
        /// </summary>
        /// <param name="button">The button to set the tooltip of</param>
        private void RemoveCurrentSortText(Button button)
        {
            // Keeps only the text before the first separator, dropping the previous sort
            // description.
            string ttText = HeaderButtonToolTip.GetToolTip(button);
            int ix = ttText.IndexOf( ttSeparator );
            if( ix != -1 ) {
                ttText = ttText.Substring( 0, ix );
            }

            HeaderButtonToolTip.SetToolTip( button, ttText );
        }

        /// <summary>
        /// Adds a sorting description to the tooltip of a button
        /// </summary>
        /// <param name="button">The button to set the tooltip of</param>
        /// <param name="ttext">
        ///     The sorting description which will be added to the tooltip, and after a linefeed
        /// </param>
        private void AddCurrentSortText(Button button, string ttext)
        {
            // Example: Sort by match length becomes that text, a line break and the sort
            // description; a later call replaces only the part after the break.
            string ttText = HeaderButtonToolTip.GetToolTip(button);
            int ix = ttText.IndexOf( ttSeparator );
            if( ix != -1 ) {
                ttText = ttText.Substring( 0, ix );
            }
            ttText = ttText + ttSeparator + ttext;

            HeaderButtonToolTip.SetToolTip( button, ttText );
        }

        /// <summary>
        /// Marks the sorted column: picks its header button, resets the previous button's icon,
        /// alignment and tooltip, then sets icon and tooltip for the direction. Image indices
        /// follow imgSort: 0 and 1 plain descending and ascending, 2 to 5 first and last, 6 and 7
        /// user, 8 and 9 modification time.
        /// </summary>
        private void setHeaderSortInfo( SortInfo sortInfo )
        {
            Button b = null;
            switch (sortInfo.Column) {
            case ColumnField.PrefixFP:      b = headerPrefix; break;
            case ColumnField.MiddleText:    b = headerMiddle; break;
            case ColumnField.SuffixFP:      b = headerSuffix; break;
            case ColumnField.SourceText:    b = headerSource; break;
            case ColumnField.TargetText:    b = headerTarget; break;
            case ColumnField.Meta:          b = headerMeta; break;
            }

            //Reset the sorting icon and tooltip on the previously sorted-by column (if any)
            if( sortButton != b && sortButton != null ) {
                sortButton.ImageIndex = -1;
                sortButton.TextAlign = ContentAlignment.MiddleCenter;

                RemoveCurrentSortText(sortButton);
            }

            sortButton = b;
            if (sortButton == headerMeta)
            {
                switch (sortInfo.Meta)
                {
                    case MetaField.Creator:
                        if (sortInfo.Ascending){
                            sortButton.ImageIndex = 7;

                            AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString( "Concordance.Sort.HeaderTooltip.Meta.User.Ascending"));
                        }
                        else{
                            sortButton.ImageIndex = 6;

                            AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Meta.User.Descending"));
                        }
                        break;
                    case MetaField.ModificationTime:
                        if (sortInfo.Ascending){
                            sortButton.ImageIndex = 9;

                            AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Meta.Modification.Ascending"));
                        }
                        else{
                            sortButton.ImageIndex = 8;

                            AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Meta.Modification.Descending"));
                        }
                        break;
                }
            }
            else if (sortButton == headerPrefix)
            {
                switch (sortInfo.FirstLast)
                {
                    case FirstLastField.First:
                        if (sortInfo.Ascending){
                            sortButton.ImageIndex = 3;

                            AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Prefix.First.Ascending"));
                        }
                        else{
                            sortButton.ImageIndex = 2;

                            AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Prefix.First.Descending"));
                        }
                        break;
                    case FirstLastField.Last:
                        if (sortInfo.Ascending){
                            sortButton.ImageIndex = 5;

                            AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Prefix.Last.Ascending"));
                        }
                        else{
                            sortButton.ImageIndex = 4;

                            AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Prefix.Last.Descending"));
                        }
                        break;
                }
            }
            else if (sortButton == headerMiddle)
            {
                if (sortInfo.Ascending) {
                    sortButton.ImageIndex = 1;
                    AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Middle.Ascending"));
                }
                else {
                    sortButton.ImageIndex = 0;
                    AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Middle.Descending"));
                }
            }
            else if (sortButton == headerSuffix)
            {
                if (sortInfo.Ascending) {
                    sortButton.ImageIndex = 1;
                    AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Suffix.Ascending"));
                }
                else {
                    sortButton.ImageIndex = 0;
                    AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Suffix.Descending"));
                }
            }
            else if (sortButton == headerSource)
            {
                if (sortInfo.Ascending){
                    sortButton.ImageIndex = 1;
                    AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Source.Ascending"));
                }
                else{
                    sortButton.ImageIndex = 0;
                    AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Source.Descending"));
                }
            }
            else if (sortButton == headerTarget)
            {
                if (sortInfo.Ascending){
                    sortButton.ImageIndex = 1;
                    AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Target.Ascending"));
                }
                else{
                    sortButton.ImageIndex = 0;
                    AddCurrentSortText(sortButton, RentaZoResourceManager.Instance.GetString("Concordance.Sort.HeaderTooltip.Target.Descending"));
                }
            }

            // The sorted button is right-aligned; a reset button goes back to centered.
            sortButton.TextAlign = ContentAlignment.MiddleRight;
        }

        #region ISB Members

        /// <summary>
        /// Mouse reports from the helper: a move records the control to scroll, and a right press
        /// finds the column and row under the point, rebuilds the context menu and shows it at the
        /// screen point. Returns false so the control still gets the event.
        /// </summary>
        public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
        {
            if( sink ) {
                if( m == Msg.Move ) {
                    // Remembers the control under the mouse for wheel scrolling (SBH sends no enter message: the first move over a control stands for it).
                    this.controlToScroll = sender as Control;
                }
                else if( m == Msg.Down )
                {
                    // e.Location is taken as form client coordinates and converted through screen
                    // coordinates into grid coordinates.
                    ConcordanceSettings.ColumnField columnDest = grid.ColumnBelow(grid.PointToClient(this.PointToScreen(e.Location)));
                    int itemArrayIXDest = grid.ItemBelowIX( grid.PointToClient( this.PointToScreen( e.Location ) ) );
                    if( e.Button == MouseButtons.Right )
                    {
                        UpdateMenu( columnDest, itemArrayIXDest, this.PointToScreen( e.Location ), sender );
                        contextMenuStripConcordanceGrid?.Show( this.PointToScreen( e.Location ) );
                    }
                }
            }

            return false; // Do not steal the event
        }

        /// <summary>
        /// Leaving a control changes nothing here.
        /// </summary>
        public bool OnMouseLeft(object sender)
        {
            return false; // Do not steal the event
        }

        #endregion

        /// <summary>
        /// Adds a null, one, or multiple menu items named <m_InsertTranslation>
        /// with translation suggestions to the context menu
        /// </summary>
        /// <param name="sender">The IEditBox that hovered</param>
        /// <param name="screenPos">The screenpos ,where the user right clicked</param>
        private void addInsertTranlationMenuItem( IEditBox sender, Point screenPos ) {
            //Get translation suggestions:
            guesses = sender.GrHLList(screenPos);

            //Clear previous submenu items
            m_InsertTranslation.DropDownItems.Clear();
            // The click handler is detached first, so it is attached at most once and only in the
            // one-suggestion case.
            m_InsertTranslation.Click -= new EventHandler( m_InsertTranslation_Click );

            // Without suggestions the item is not added to the menu.
            if( guesses == null || guesses.Length == 0 ) {
                return;
            }

            // One suggestion: the item itself carries the text and inserts it. Several: the item
            // opens a submenu whose entries follow the order of guesses.
            if( guesses.Length == 1 ) {
                m_InsertTranslation.Text = string.Format( RentaZoResourceManager.Instance.GetTrickyString( "Concordance.TranslationOne" ), guesses[ 0 ] );
                m_InsertTranslation.Click += new EventHandler( m_InsertTranslation_Click );
                contextMenuStripConcordanceGrid.Items.Add( m_InsertTranslation );
            }
            else if( guesses.Length > 1 ) {
                m_InsertTranslation.Text = RentaZoResourceManager.Instance.GetTrickyString( "Concordance.TranslationMore" );
                ToolStripMenuItem[] submenus = new ToolStripMenuItem[ guesses.Length ];
                for( int i = 0; i < guesses.Length; i++ ) {
                    submenus[ i ] = new ToolStripMenuItem( guesses[ i ], null, m_InsertTranslation_Click );
                }

                m_InsertTranslation.DropDownItems.AddRange( submenus );
                contextMenuStripConcordanceGrid.Items.Add( m_InsertTranslation );
            }
        }

        /// <summary>
        /// Inserts the chosen translation suggestion: the only one when the item has no submenu,
        /// otherwise the one belonging to the clicked submenu item.
        /// </summary>
        private void m_InsertTranslation_Click( object sender, EventArgs e ) {
            ToolStripMenuItem b = sender as ToolStripMenuItem;
            if( b == null )
                return;

            string insert;
            // The item itself inserts the first suggestion only when it has no submenu; a submenu
            // entry's position in DropDownItems is its index in guesses.
            if( b == m_InsertTranslation && m_InsertTranslation.DropDownItems.Count == 0 ) {
                insert = guesses[ 0 ];
            }
            else {
                int translationIx = m_InsertTranslation.DropDownItems.IndexOf( b );
                insert = guesses[ translationIx ];
            }

            if( !String.IsNullOrEmpty( insert ) ) {
                insertTextToTranslationGrid( new EditContent( insert + " ", null, null, null ) ); //add a space since actually we are offering words
            }
            // Cleared so a later click cannot reuse an old list.
            guesses = null;
        }

        /// <summary>
        /// Rebuilds the context menu for the clicked place. Copy comes first and is enabled only by
        /// a selection; an empty other-side box or a click beside the rows returns with Copy alone.
        /// Otherwise items depend on what was clicked, and Add Term ends the menu.
        /// </summary>
        public void UpdateMenu(ConcordanceSettings.ColumnField column, int rowIX, Point screenPos, object sender)
        {
            contextMenuStripConcordanceGrid.Items.Clear();

            contextMenuStripConcordanceGrid.Items.Add(m_Copy);
            m_Copy.Enabled = false;

            // Other-side box: Insert is offered in the three-column view after a source search,
            // when this box holds the target text.
            if (sender == this.ebFormOtherSide) {
                if (ebFormOtherSide.Empty)
                    return;
                contextMenuStripConcordanceGrid.Items.Add(new ToolStripSeparator());
                m_Copy.Enabled = ebFormOtherSide.HasSelection;
                if (m_Copy.Enabled) {
                    contextMenuStripConcordanceGrid.Items.Add(m_Concordance);
                    m_Concordance.Enabled = true;
                }
                if (is3Column && !lastSearchWasTargetSide)
                    contextMenuStripConcordanceGrid.Items.Add(m_Insert);
                contextMenuStripConcordanceGrid.Items.Add(m_InsertSelected);
                m_InsertSelected.Enabled = ebFormOtherSide.HasSelection;
                addInsertTranlationMenuItem( ebFormOtherSide, screenPos );
            }
            else {
                if (rowIX == -1 || grid.RowCount == 0)
                    return;

                contextMenuStripConcordanceGrid.Items.Add(new ToolStripSeparator());

                ConcordanceRowControl row = grid.GetRow(rowIX);

                m_Copy.Enabled = row.ActiveEB.HasSelection;
                if (m_Copy.Enabled) {
                    contextMenuStripConcordanceGrid.Items.Add(m_Concordance);
                    m_Concordance.Enabled = true;
                }

                // Memory rows offer view/edit, enabled for project memories named by a GUID, and
                // delete, enabled by IsDeleteEntryEnabled; corpus rows offer opening the document.
                if (row.Data.Entry is TMEntry)
                {
                    contextMenuStripConcordanceGrid.Items.Add(m_ViewEditEntry);
                    contextMenuStripConcordanceGrid.Items.Add(m_DeleteEntry);
                    m_ViewEditEntry.Enabled = (row.Data.SourceGuid != Guid.Empty);
                    m_DeleteEntry.Enabled = IsDeleteEntryEnabled(row);
                }
                else if (row.Data.Entry is CorpusResultRow)
                {
                    contextMenuStripConcordanceGrid.Items.Add(m_OpenDocument);
                }
                if (column == ConcordanceSettings.ColumnField.TargetText || //true on 2c views, or clicked explicitly in the target column
                   (column == ConcordanceSettings.ColumnField.MiddleText && lastSearchWasTargetSide))
                {
                    contextMenuStripConcordanceGrid.Items.Add(new ToolStripSeparator());
                    contextMenuStripConcordanceGrid.Items.Add(m_Insert);
                }
                contextMenuStripConcordanceGrid.Items.Add(m_InsertSelected);
                m_InsertSelected.Enabled = row.ActiveEB.HasSelection;

                addInsertTranlationMenuItem( row.ActiveEB, screenPos );
            }

            contextMenuStripConcordanceGrid.Items.Add( new ToolStripSeparator());
            contextMenuStripConcordanceGrid.Items.Add(m_AddTerm);
            m_AddTerm.Enabled = true;
        }

        /// <summary>
        /// Deletion is allowed for the project memory matched by the row's source GUID when it is
        /// local, or remote with the required permission; &amp;&amp; binds tighter than ||. A GUID
        /// with no match gives false.
        /// </summary>
        private static bool IsDeleteEntryEnabled(ConcordanceRowControl row)
        {
            TMProjectInfoCollection collection = TranslationMemory.ProjectTMManager.Instance.GetProjectInfos();
            foreach (TMProjectInfo info in collection)
            {
                if (info.Guid == row.Data.SourceGuid)
                    return info.GlobalInfo.IsLocal() ||
                        info.GlobalInfo.IsRemote() && Security.PermissionHelper.IsAuthorized(info.Permission, 1000);
            }
            return false;
        }

        /// <summary>
        /// 0x100 and 0x104 are the Win32 key-down and system-key-down messages. Ctrl+C in the
        /// focused other-side box copies its selection here, and the key still goes on to the base
        /// class.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg,
                                          System.Windows.Forms.Keys keyData) {
            if (msg.Msg == 0x100 || msg.Msg == 0x104) {
                if (keyData == (System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)
                    && ( ebFormOtherSide as Control ).Focused && ebFormOtherSide.HasSelection ) {
                    ebFormOtherSide.CopyToClipBoard( false );
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Ctrl+Up and Ctrl+Down move the active row within bounds and mark the key handled. Focus
        /// is captured before and restored after, since onRowEnter calls grid.FocusActiveRow; focus
        /// that was on the grid itself is left as it is.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            IntPtr oldFocus = IntPtr.Zero;
            if( e.KeyCode == Keys.Up && e.Control ) {
                oldFocus = GetFocus();
                if( grid.ActiveRowNum > 0 )
                    grid.ActiveRowNum--;
                e.Handled = true;
            }
            else if( e.KeyCode == Keys.Down && e.Control ) {
                oldFocus = GetFocus();
                if( grid.ActiveRowNum < grid.RowCount - 1 )
                    grid.ActiveRowNum++;
                e.Handled = true;
            }

            if( oldFocus != IntPtr.Zero ) {
                Control ctrl = Control.FromHandle( oldFocus );
                if( ctrl != null && !ctrl.IsDisposed && ctrl != grid )
                    ctrl.Focus();
            }

            base.OnKeyDown( e );
        }

        /// <summary>
        /// Updates the content of the ebFormOtherSide on the new row after focus change
        /// </summary>
        /// <param name="oldRowNum">The previously active row</param>
        private void onRowEnter(int oldRowNum)
        {
            // Ignores reports where the active row did not change.
            if (oldRowNum == grid.ActiveRowNum)
                return;

            // A new row fills the other-side box and the meta panel; no active row clears only the
            // box.
            if (grid.ActiveRow != null) {
                updateOtherEBText(grid.ActiveRow.Data);
                updateHitInfo(grid.ActiveRow.Data);
            }
            else {
                updateOtherEBText(null);
            }

            grid.FocusActiveRow();
        }

        private void onColumnChanged() {
        }

        /// <summary>
        /// Whether Insert selected has something to insert: a selection in the active row's source
        /// or target, or in the other-side box in the three-column view. Every read also raises
        /// ConcordanceHitSelectionChanged, telling whether a row is active.
        /// </summary>
        private bool HasInsertableSelection
        {
            get 
            {
                bool hasData = (grid != null && grid.ActiveRow != null);
                GuiEventSources.ConcordanceHitSelectionChanged.Raise( new ConcordanceHitSelectionChangedEventArgs( hasData ) );

                if (grid == null)
                    return false;
                ConcordanceRowControl row = grid.ActiveRow;
                if (row == null)
                    return false;
                if (row.SourceHasSelection)
                    return true;
                if (row.TargetHasSelection)
                    return true;
                if (is3Column && ebFormOtherSide != null && ebFormOtherSide.HasSelection)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Hooked to the grid and the other-side box, so the button follows every selection change.
        /// </summary>
        private void onSelectionChanged()
        {
            btnInsertSelected.Enabled = HasInsertableSelection;
        }

        /// <summary>
        /// Edit box whose selection the menu actions use: the other-side box when focused, else the
        /// active row's active box only if it has focus, else null.
        /// </summary>
        private IEditBox focuseEditBox() {
            IEditBox eb = null;
            if( (ebFormOtherSide as Control).Focused ) {
                eb = ebFormOtherSide;
            }
            else {
                if( grid == null || grid.ActiveRow == null )
                    return null;

                eb = grid.ActiveRow.ActiveEB;
                if( eb == null || !( eb as Control ).Focused )
                    return null;
            }

            return eb;
        }

        /// <summary>
        /// Marks every occurrence of each needle in the haystack, comparing text lower-cased in the
        /// language's culture. The result has one slot per character, null where nothing matches;
        /// matches may overlap because the search resumes one past each hit. Example: aa in aaa
        /// marks slots 0 to 2, slot 1 twice. Needles from fillReverseFilter are never empty.
        /// </summary>
        private static HLObject[] FindStringsHL( List<string> needles, EditContent ecHaystack, string shortLangCode, string tooltip = "" )
        {
            string locale = LanguageData.GetLocaleCodeFromIsoCode3Letter( shortLangCode );
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.GetCultureInfo( locale );

            string haystack = ecHaystack.Text.ToLower( ci );
            HLObject[] result = new HLObject[ haystack.Length ];

            foreach( var needle in needles )
            {
                string lowerNeedle = needle.ToLower( ci );
                int index = 0;
                while( index != -1 )
                {
                    index = haystack.IndexOf( lowerNeedle, index );
                    if( index != -1 )
                    {
                        for( int i = 0; i < lowerNeedle.Length; i++ )
                        {
                            if( result[ index + i ] == null )
                                result[ index + i ] = new HLObject();

                            result[ index + i ].AddItem( 4, tooltip );
                        }
                        ++index;
                    }
                }
            }
            return result;
        }


        #region Context menu actions
        /// <summary>
        /// Copies only from a focused box that has a selection.
        /// </summary>
        private void m_Copy_Click( object sender, EventArgs e ) {
            IEditBox eb = focuseEditBox();
            if( eb == null || !eb.HasSelection )
                return;

            eb.CopyToClipBoard( false );
        }

        /// <summary>
        /// Searches the focused box's selection with quotes and wildcards applied. The side is set
        /// through the radio buttons, target when the selection came from the other-side box or the
        /// row's target box, and their handlers update settings before the search.
        /// </summary>
        private void m_Concordance_Click(object sender, EventArgs e)
        {
            IEditBox eb = focuseEditBox();

            this.rbSearchInTarget.Checked = eb == ebFormOtherSide || eb == grid.ActiveRow.TargetEB;
            this.rbSearchInSource.Checked = !(eb == ebFormOtherSide || eb == grid.ActiveRow.TargetEB);

            doConcordance(eb.SelectedContent.Text, true);
        }

        /// <summary>
        /// Opens the entry editor for the row's project memory when activation allows; after the
        /// dialog closes the search reruns so changes show. No matching memory does nothing.
        /// </summary>
        private void m_ViewEditEntry_Click(object sender, EventArgs e)
        {
            if (grid.ActiveRow == null)
                return;

            ConcordanceItem hi = grid.ActiveRow.Data;
            TMEntry entry = hi.Entry as TMEntry;

            if (entry != null)
            {
                if (RentaZo.Controls.Application.ActivationChecker.NeedsActivation(100, null))
                    return;

                TMProjectInfoCollection infos = TranslationMemory.ProjectTMManager.Instance.GetProjectInfos();
                foreach (TMProjectInfo info in infos)
                {
                    if (info.Guid == hi.SourceGuid)
                    {
                        using (TranslationMemory.GUI.EditTMEntryForm dlg = new TranslationMemory.GUI.EditTMEntryForm())
                        {
                            if (dlg.Init(entry, info, Roles.None))
                            {
                                dlg.ShowDialog();
                            }
                        }
                        btnGetConc_Click(this, null);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes the entry from the row's project memory and searches
        /// again.
        /// </summary>
        private void m_DeleteEntry_Click(object sender, EventArgs e)
        {
            if (grid.ActiveRow == null)
                return;

            ConcordanceItem hi = grid.ActiveRow.Data;
            TMEntry entry = hi.Entry as TMEntry;

            if (entry != null)
            {
                if (RentaZo.Controls.Application.ActivationChecker.NeedsActivation(100, null))
                    return;

                TMProjectInfoCollection infos = TranslationMemory.ProjectTMManager.Instance.GetProjectInfos();
                foreach (TMProjectInfo info in infos)
                {
                    if (info.Guid == hi.SourceGuid)
                    {
                        string question = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTMEntry.Text");
                        string caption = RentaZoResourceManager.Instance.GetString("Translation.ConfirmDeleteTMEntry.Caption");
                        MouseCursor.Show();
                        DialogResult answer = MessageBox.Show(ParentForm, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (answer == DialogResult.Yes)
                        {
                            TranslationMemory.ProjectTMManager.Instance.DeleteEntry(entry.Key, info);
                            btnGetConc_Click(this, null);
                        }
                        break;
                    }
                }
            }
        }

        private void m_OpenDocument_Click(object sender, EventArgs e)
        {
            if (grid.ActiveRow == null)
                return;

            ConcordanceItem hi = grid.ActiveRow.Data;
            CorpusResultRow corpusEntry = hi.Entry as CorpusResultRow;
            if (corpusEntry != null)
            {
                // Opens the corpus document at the hit's row.
                RentaZo.Application.ClientApplication.Instance.ShowCorpusEditDocument(hi.SourceGuid, corpusEntry.DocumentGuid, (int)corpusEntry.DocumentRowIndex);
            }
        }

        private void m_Insert_Click(object sender, EventArgs e)
        {
            InsertTargetToTranslationGrid();
        }

        private void m_InsertSelected_Click(object sender, EventArgs e)
        {
            IEditBox eb = focuseEditBox();
            insertTextToTranslationGrid(eb.SelectedContent);
        }

        /// <summary>
        /// Launches the "Add Term" dialog with preset source and target texts
        /// </summary>
        private void m_AddTerm_Click(object sender, EventArgs e)
        {
            //Get the selected source and target text
            EditContent srcContent = EditContent.EmptyContent;
            EditContent trgContent = EditContent.EmptyContent;
            // Row selections supply both texts; in the three-column view the other-side box's
            // selection replaces the target text.
            if (grid != null && grid.ActiveRow != null)
            {
                srcContent = grid.ActiveRow.SourceSelectedContent;
                trgContent = grid.ActiveRow.TargetSelectedContent;
            }

            if (is3Column && ebFormOtherSide != null)
            {
                trgContent = ebFormOtherSide.SelectedContent;
            }

            // Three-column terms use the lookup and other-side languages, so after a target search
            // the first text is in the target language; the source-plus-target view keeps the
            // pair's own order.
            if (is3Column)
            {
                RentaZoDefaultCommandHandler.AddTermPlain(srcContent.Text, langCodeForLookup, trgContent.Text, langCodeForOtherSide);
            }
            else
            {
                RentaZoDefaultCommandHandler.AddTermPlain(srcContent.Text, shortLangCodeSrc, trgContent.Text, shortLangCodeTrg);
            }
        }
        #endregion

        /// <summary>
        /// Graphics settings can change outside this form, so the update is marshalled to the
        /// form's thread and skipped once the form is disposing or disposed. The other-side box
        /// gets a new provider for its language.
        /// </summary>
        private void onGridGraphicsChanged( )
        {
            InvokeHelper.SyncInvoke( this, new Action( ( ) =>
            {
                if( Disposing || IsDisposed )
                    return;

                grid.onGridGraphicsChanged( );

                ebFormOtherSide.GraphicsProvider =
                    TheGridGraphicsProvider.GetProvider( new Language( langCodeForOtherSide ), new Language( langCodeForOtherSide ), TheGridGraphicsProvider.Targets.ReferenceDoc );
            } ) );
        }

        /// <summary>
        /// Pushes new appearance options to the grid and the other-side box on the form's thread.
        /// </summary>
        private void onTranslationGridAppearanceChanged()
        {
            InvokeHelper.SyncInvoke(this, new Action(()=>
            {
                grid.onTranslationGridAppearanceChanged();

                ebFormOtherSide.AppearanceOptions = TranslationGridAppearance.Instance;
            }));
        }

        /// <summary>
        /// Rebuilds the filter words on every keystroke; highlights use them the next time
        /// other-side text is shown.
        /// </summary>
        private void txtOtherSideFilter_TextChanged(object sender, EventArgs e)
        {
            fillReverseFilter();
        }

        /// <summary>
        /// Forgets the text box when it loses focus, unless the client dev configuration's
        /// web-socket dictation test flag is on; then dictation still targets the last box.
        /// </summary>
        private void textBox_LostFocus( object sender, EventArgs e )
        {
            if( GlobalServiceManager.Instance.BaseServices.ClientDevConfig.TestHeyRentaZoWithWebSocketClient )
                return;

            activeTextBox = null;
        }

        /// <summary>
        /// Remembers which text box dictation writes into.
        /// </summary>
        private void textBox_GotFocus( object sender, EventArgs e ) {
            activeTextBox = (TextBox)sender;
        }

        /// <summary>
        /// Stops being the dictation target when the window loses activation, again except under
        /// the web-socket test flag.
        /// </summary>
        private async void ConcordanceForm_Deactivate( object sender, EventArgs e )
        {
            if( GlobalServiceManager.Instance.BaseServices.ClientDevConfig.TestHeyRentaZoWithWebSocketClient )
                return;
            var heyRentaZoService = DependencyCollector.GetDependency<IHeyRentaZoService>( "HeyRentaZoService" );
            await heyRentaZoService.SetDictationTarget( null );
        }

        /// <summary>
        /// Cancels the token passed to running searches.
        /// </summary>
        private void ConcordanceForm_FormClosing( object sender, FormClosingEventArgs e )
        {
            cancellationToken.Cancel( );
        }

        /// <summary>
        /// Becomes the dictation target each time the window is activated.
        /// </summary>
        private async void ConcordanceForm_Activated( object sender, EventArgs e )
        {
            var heyRentaZoService = DependencyCollector.GetDependency<IHeyRentaZoService>( "HeyRentaZoService" );
            await heyRentaZoService.SetDictationTarget( this );
        }

        #region IDictationTarget implementation
        /// <summary>
        /// Dictation uses the language of the side chosen by the radio buttons.
        /// </summary>
        public DictationContext DictationContext => rbSearchInTarget.Checked ? targetDictationContext : sourceDictationContext;
        public RecognitionHints DictationHints => null;
        
        /// <summary>
        /// Dictated text goes into the remembered text box; with no text or no box it is dropped.
        /// </summary>
        public void InsertText( string text ) {
            if( String.IsNullOrEmpty( text ) )
                return;

            var textBox = activeTextBox;
            if( textBox == null )
                return;

            SpeechInserter.InsertRecognizedText( textBox, text );
        }

        public void DictationStatusChanged( HeyRentaZoDictationState dictationStatusChangedParams ) {
        }

        public void AsyncInvoke( Action action ) {
            InvokeHelper.AsyncInvoke( this, action );
        }
        
        /// <summary>
        /// Handles the command IDs listed in supportedDictationCommands; the text commands act on
        /// the remembered box, do nothing without one and still report true. Unknown IDs return
        /// false.
        /// </summary>
        public bool ExecuteCommand( DictationCommand command, object parameter = null )
        {
            switch( command.DictationCommandId )
            {
                case "ConcordanceInsertSelected":
                    insertSelected();
                    return true;

                case "Undo":
                    activeTextBox?.Undo();
                    return true;

                case "SelectAll":
                    activeTextBox?.SelectAll();
                    return true;

                case "GoToEnd":
                    if( activeTextBox != null )
                    {
                        activeTextBox.SelectionStart = activeTextBox.Text.Length;
                        activeTextBox.SelectionLength = 0;
                    }
                    return true;

                case "GoToStart":
                    if( activeTextBox != null )
                    {
                        activeTextBox.SelectionStart = 0;
                        activeTextBox.SelectionLength = 0;
                    }
                    return true;

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Insert selected follows the button's enabled state; the text commands need a remembered
        /// box, and select all also needs it to be selectable.
        /// </summary>
        public bool CanCommandExecute( DictationCommand command, object parameter = null )
        {
            switch( command.DictationCommandId )
            {
                case "ConcordanceInsertSelected":
                    return btnInsertSelected.Enabled;

                case "Undo":
                case "GoToEnd":
                case "GoToStart":
                    return activeTextBox != null;

                case "SelectAll":
                    return activeTextBox?.CanSelect ?? false;

                default:
                    return false;
            }
        }
        #endregion

    }
}
