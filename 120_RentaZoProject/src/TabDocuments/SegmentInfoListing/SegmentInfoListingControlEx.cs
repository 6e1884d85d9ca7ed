/*
 * Shows a virtual-mode grid of segment info entries taken from the attached
 * SegmentInfoListDocument, with an editor row above it for the entry selected in the grid.
 * Document.IsTMResolve picks one of two modes: entries from translation documents are edited in a
 * TranslationRowControl, and translation memory entries are edited in a TMEditRow. When the grid
 * selection changes, onSegmentInfoSelected first writes the previous row's edits back
 * (flushTranslationRow or flushTMEditRow) and then reuses or rebuilds the editor for the new
 * entry. The loading flag keeps that path idle until TabPageChanged has filled the grid. Undo and
 * redo for the editor row live in two local lists, which are cleared whenever the editor is
 * rebuilt.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.GUI;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Project.LogicAndData;
using RentaZo.Termbase.Common;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using MouseSB;
using ISB = MouseSB.ISB;
using ToolTip = System.Windows.Forms.ToolTip;
using Image = System.Drawing.Image;
using DesignHelper = RentaZo.Common.DesignHelper;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

#endregion

// ReSharper disable InconsistentNaming
namespace RentaZo.Project.TabDocuments.SegmentInfoListing
{
    /// <summary>
    /// Acts for the command system as edit-box source, undo provider, change-tracking control and
    /// translation context. Most interface members forward to translationRow when it exists and to
    /// tmEditRow otherwise. When neither row exists they return null, false or a fixed value.
    /// </summary>
    [NonLocalized]
    [DesignerCategory("UserControl")]
    public class SegmentInfoListingControlEx : DocumentControl, 
        ISegmentPairSourceControlEx, IEditableControlEx, IUndoable, ISB, IChangeTrackerControl, ITranslationContext
    {
        #region Constructors

        /// <summary>
        /// Builds the designer layout and returns right after it when running in the designer.
        /// Otherwise it shows the loading overlay and keeps the grid hidden until TabPageChanged
        /// has populated it. It also subscribes to the static graphics and appearance events that
        /// Dispose unsubscribes from again.
        /// </summary>
        public SegmentInfoListingControlEx()
        {
            // The following is needed for MouseSB:
            _SBH = new SBH(this);
            InitializeComponent();

            if (DesignHelper.IsDesigning())
            {
                return;
            }

            // The overlay stays up until TabPageChanged calls LoadingControl.HideLoading, after
            // the first populate.
            LoadingControl.DisplayLoading(this);

            dgvInfoList.Visible = false;
            // CellMouseDoubleClick, SelectionChanged and Resize are wired here; the other grid
            // events are wired in InitializeComponent.
            dgvInfoList.CellMouseDoubleClick += dgvInfoList_CellMouseDoubleClick;
            dgvInfoList.SelectionChanged += dgvInfoList_SelectionChanged;
            dgvInfoList.Resize += DgvInfoList_Resize;

            // These are static events, so a subscription would keep this control reachable after
            // it closes; Dispose removes all three.
            TheGridGraphicsProvider.GridGraphicsChanged += onTranslationGridGraphicsChanged;
            TranslationGridAppearance.TranslationGridAppearanceChanged += onAppearanceChanged;
            TMEditAppearance.TMEditAppearanceChanged += onAppearanceChanged;

            // This is needed because of source-target copy:
            CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this);
            // Fills commandBindingTable so the command manager registered on the line above finds
            // handlers for this control's commands.
            InitCommandTable();
            enableDgvDoubleBuffer();
            // Seeds the cached page size used by onPageUp and onPageDown; DgvInfoList_Resize
            // refreshes it later.
            visibleDgvInfoListRows = dgvInfoList.DisplayedRowCount(false);
        }

        #endregion

        #region Members

        /// <summary>
        /// Stays true until the first TabPageChanged finishes; while it is set,
        /// onSegmentInfoSelected returns at once, so no editor row is built before the grid has
        /// rows.
        /// </summary>
        private bool loading = true;

        /// <summary>
        /// Format strings for the document-name context menu; the cell's absolute or relative path
        /// is put into them with string.Format.
        /// </summary>
        private readonly string copyAbsolute  = RentaZoResourceManager.Instance.GetString("PathContextControl.CopyAbsolutePathToClipboard");
        private readonly string copyRelative  = RentaZoResourceManager.Instance.GetString("PathContextControl.CopyRelativePathToClipboard");

        /// <summary>
        /// Guid.Empty means no translation segment is loaded; otherwise it holds the segment shown
        /// in translationRow, which belongs to currentTrDoc. It is only used when
        /// Document.IsTMResolve is false.
        /// </summary>
        protected Guid currentSegmentId = Guid.Empty;
        /// <summary>
        /// -1 means no TM entry is loaded; otherwise it holds the index computed from the selected
        /// info's RowId. It is only used in TM resolve mode.
        /// </summary>
        protected int currentTMEntryIX = -1;

        /// <summary>
        /// Defaults to Target; Tab presses, mouse downs and drops over the row toggle it, and
        /// TranslationRowControl reads it through its GetActiveColumn event.
        /// </summary>
        private SourceOrTarget activeColumn = SourceOrTarget.Target;

        /// <summary>
        /// A new edit is appended to rowUndoList and clears rowRedoList. UndoLast and RedoLast move
        /// the last item from one list to the other. Both lists are emptied whenever an editor row
        /// is created, refreshed or disposed, so an undo never reaches across segments.
        /// </summary>
        protected List<IRowUndoRedoItem>    rowUndoList         = new List<IRowUndoRedoItem>();
        protected List<IRowUndoRedoItem>    rowRedoList         = new List<IRowUndoRedoItem>();
        /// <summary>
        /// Each interface member tests translationRow before tmEditRow, so if both existed the
        /// translation row would win.
        /// </summary>
        protected TranslationRowControl     translationRow;
        protected TMEditRow                 tmEditRow;

        /// <summary>
        /// Maps a column Name to the direction its next sort will use; a column gets Ascending the
        /// first time it is looked up.
        /// </summary>
        private readonly Dictionary<string, SortOrder> sortDirections = new Dictionary<string, SortOrder>();
        /// <summary>
        /// While true, dgvInfoList_SelectionChanged ignores selection changes. It is set around
        /// grid repopulation and closing, so the editor row is not reloaded for transient
        /// selections.
        /// </summary>
        protected bool blockChangeEvent;
        protected bool committing;

        /// <summary>
        /// The document that owns currentSegmentId; flushTranslationRow, doConfirm and the
        /// change-tracking members read through it.
        /// </summary>
        protected TranslationDocument currentTrDoc;
        /// <summary>
        /// Reset to false on every new selection and every undo/redo change in the editor row.
        /// </summary>
        protected bool currentItemCorrectPossible;

        /// <summary>
        /// The language pair translationRow was created with; a different pair on the next
        /// selection makes doCreateOrUpdateTranslationRow recreate the control.
        /// </summary>
        private LanguagePair previousLangPair;
        /// <summary>
        /// Number of fully displayed grid rows; page up and page down use it as the page size and
        /// fall back to a fresh DisplayedRowCount while it is zero.
        /// </summary>
        private int visibleDgvInfoListRows;
        /// <summary>
        /// The most recently built context menu for a document name cell; it is disposed when
        /// replaced and in Dispose.
        /// </summary>
        private ContextMenuStrip documentNameMenu;

        /// <summary>
        /// Per-control change-tracking states; the public properties override them in TM resolve
        /// mode or while the minor-version diff is shown.
        /// </summary>
        protected ChangeTrackingEnabledStates changeTrackingEnabledState;
        protected TrackChangesViewStates changeTrackingViewState;

        private IContainer components;
        protected SplitContainer splitContainer;
        protected TableLayoutPanel tlpRow;
        protected GradientPanel gradientPanel;
        protected Panel panelRow;
        protected Label lblNoSegment;
        protected ImageList images;
        protected DataGridView dgvInfoList;
        protected Label lblLocationValue;
        protected Label lblLocation;
        protected Panel panelCommands;
        protected Panel panelItemActions;
        protected LinkLabelEx lnkNext;
        protected LinkLabelEx lnkPrevious;
        protected Label lblShortcutNext;
        protected Label lblShortcutPrevious;
        protected Label lblNoSegment2;
        protected Label lblShortcutConfirm;
        protected LinkLabelEx lnkConfirm;
        protected Label lblShortcutConfirmWithoutUpdate;
        protected LinkLabelEx lnkConfirmWithoutUpdate;
        protected Button btnCommitTM;
        protected DataGridViewImageColumn segmentInfoTypeDataGridViewImageColumn;
        protected DataGridViewTextBoxColumn dgvIndexTextBoxColumn;
        protected DataGridViewTextBoxColumn dgvDocumentNameTextBoxColumn;
        protected DataGridViewTextBoxColumn dgvRowNumberTextBoxColumn;
        protected DataGridViewTextBoxColumn dgwColumnDisplaySegmentTextWithTags;
        protected DataGridViewTextBoxColumn dgwColumnDisplaySegmentSourceOrTarget;
        protected DataGridViewTextBoxColumn dgvCodeTextBoxColumn;
        protected DataGridViewTextBoxColumn dgvDescriptionTextBoxColumn;
        protected DataGridViewDisableCheckBoxColumn ignoreDataGridViewCheckBoxColumn;
        protected TableLayoutPanel tlpContent;
        protected Panel pnlHeader;
        protected PathTrimmingLabel lblDocumentQualifiedName;
        protected PathContextControl lblDocumentQualifiedNameTooltipWithContext;

        #endregion

        #region Events
        #endregion

        #region Overrides

        private void DgvInfoList_Resize(object sender, EventArgs e)
        {
            // Keeps the cached page size in step with the grid height, since the displayed row
            // count changes whenever the grid is resized.
            visibleDgvInfoListRows = dgvInfoList.DisplayedRowCount(false);
        }

        /// <summary>
        /// On disposing, this releases the designer components, removes the three static event
        /// handlers from the constructor and tears down both editor rows without showing the
        /// no-segment labels. It also disposes the context menu and detaches the splitter handler
        /// before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                TheGridGraphicsProvider.GridGraphicsChanged -= onTranslationGridGraphicsChanged;
                TranslationGridAppearance.TranslationGridAppearanceChanged -= onAppearanceChanged;
                TMEditAppearance.TMEditAppearanceChanged -= onAppearanceChanged;

                // Passing false skips the no-segment labels, because the control is going away and
                // nothing should be redrawn.
                doDisposeTranslationRow(false);
                doDisposeTMEditRow(false);

                documentNameMenu?.Dispose();

                uninitSplitContainer();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Registers this control's own handlers for copying source to target, copying the
        /// selection and toggling non-printing characters, and default handlers for tag,
        /// formatting, clipboard, symbol and case commands. After that it adds the undo/redo
        /// handlers, sets full edit and view menus, force-hides the Translation menu and the
        /// document toolstrip, and refreshes the menu states.
        /// </summary>
        protected override void InitCommandTable()
        {
            commandBindingTable[AppCommands.CopySourceToTarget] = new CommandBinding(AppCommands.CopySourceToTarget, onCopySourceToTarget, false);
            commandBindingTable["CopySelectionToTarget"] = new CommandBinding("CopySelectionToTarget", onCopySelectionToTarget, false);

            addCommandBindingWithDefaultHandler(AppCommands.InsertAllTag);
            addCommandBindingWithDefaultHandler(AppCommands.RemoveAllTags);
            addCommandBindingWithDefaultHandler(AppCommands.ShortInlineTags);
            addCommandBindingWithDefaultHandler(AppCommands.MediumInlineTags);
            addCommandBindingWithDefaultHandler(AppCommands.FilteredInlineTags);
            addCommandBindingWithDefaultHandler(AppCommands.LongInlineTags);
            addCommandBindingWithDefaultHandler(AppCommands.ReorderTags);
            addCommandBindingWithDefaultHandler(AppCommands.CopyNextTagSequence);
            addCommandBindingWithDefaultHandler(AppCommands.InsertNewInlineTag);
            addCommandBindingWithDefaultHandler(AppCommands.InsertShortcutTag);
            addCommandBindingWithDefaultHandler(AppCommands.QuickInsertTag);
            addCommandBindingWithDefaultHandler(AppCommands.EditInlineTag);

            addFormatDefaultCommandBindings();
            addCutCopyPasteDefaultCommandBindings();
            addCommandBindingWithDefaultHandler(AppCommands.InsertSymbol);
            addCommandBindingWithDefaultHandler(AppCommands.InsertSpecialChar);
            addCommandBindingWithDefaultHandler(AppCommands.ToggleCase);
            addCommandBindingWithDefaultHandler(AppCommands.DeleteToEndOfSegment);

            commandBindingTable["ShowNonPrinting"] = new CommandBinding("ShowNonPrinting", onShowNonPrinting, false);
            // Starts the check mark from the global edit-box option, so the menu matches the
            // current setting before any toggle.
            commandBindingTable["ShowNonPrinting"].IsChecked = EditboxOptions.Instance.ShowNonPrintingCharacters;

            addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsLeft);
            addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsRight);

            setUndoRedoHandlers();

            MyEditMenuVisibility = MainWindowCommandControl.EditMenuVisibility.Full;
            MyViewMenuVisibility = MainWindowCommandControl.ViewMenuVisibility.Full;
            AddForceHideMenu("Translation");
            AddForceHideToolStrip("toolStripDocCommands");
            UpdateEditMenuStates();
        }

        /// <summary>
        /// A direct cast of the base document: a null document gives null, which
        /// doArrangeListActionPanel and onSegmentInfoSelected test for, and any other document type
        /// throws InvalidCastException.
        /// </summary>
        public SegmentInfoListDocument Document
        {
            get { return (SegmentInfoListDocument)base.document; }
        }

        /// <summary>
        /// Sets up the command bar for the document's mode, takes the document's default
        /// change-tracking state and fills the grid through UpdateShownData.
        /// </summary>
        protected override void OnDocumentAttached()
        {
            if (Document.IsTMResolve)
            {
                // The Commit button starts disabled and is enabled once an edit, a flush or
                // TabPageChanged finds pending TM changes.
                btnCommitTM.Visible = true;
                btnCommitTM.Enabled = false;
            }
            else
            {
                btnCommitTM.Visible = false;
            }

            // In TM resolve mode only the first no-segment label is meant to show;
            // doDisposeTMEditRow likewise turns on only lblNoSegment.
            if (Document.IsTMResolve)
            {
               lblNoSegment2.Visible = false;
            }

            // Stored in the field; the ChangeTrackingEnabledState getter reports On_ReadOnly in TM
            // resolve mode whatever this value is.
            changeTrackingEnabledState = Document.GetDefaultChangeTrackingEnabledState();
            UpdateShownData();
        }

        /// <summary>
        /// Writes pending edits back before the tab closes. In TM resolve mode it also asks whether
        /// to commit and shows an error if CommitTMChanges returns false. The method returns true
        /// on every path, so the close goes ahead even when the user declines or the commit fails.
        /// </summary>
        protected override bool OnClose(bool closeApp)
        {
            if (!Document.IsTMResolve)
            {
                if (currentSegmentId != Guid.Empty)
                {
                    flushTranslationRow(currentTrDoc, currentSegmentId);
                }
                currentSegmentId = Guid.Empty;
            }
            else
            {
                if (currentTMEntryIX != -1)
                {
                    flushTMEditRow(currentTMEntryIX);
                }

                if (Document.NeedToCommitTM)
                {
                    var commitChanges = RentaZoResourceManager.Instance.GetString("TMDirectEdit.CommitChanges");
                    // Short-circuit: CommitTMChanges runs only after a Yes, and the error box
                    // appears only when it then returns false.
                    if (MessageBox.Show(ParentForm, commitChanges, Document.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes
                        && !Document.CommitTMChanges())
                    {
                        string message = RentaZoResourceManager.Instance.GetString("TMDirectEdit.TMDirectEditControl.ErrorSave");
                        string caption = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.Caption", null);

                        MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                currentTMEntryIX = -1;

                // Disposed here only in TM resolve mode, after the last chance to commit.
                Document.tmDirectEditHandler.Dispose();
            }
            // Set before the grid is disposed, so any SelectionChanged raised during disposal
            // returns early instead of touching the editor rows.
            blockChangeEvent = true;
            this.dgvInfoList.Dispose();

            return true;
        }

        /// <summary>
        /// Flushes when focus leaves the control, so edits reach the document even if the user
        /// never selects another entry.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            flushCurrentRow();
        }

        /// <summary>
        /// Writes back whichever editor row belongs to the current mode, as long as it holds an
        /// item (non-empty segment id or TM index other than -1).
        /// </summary>
        private void flushCurrentRow()
        {
            if (!Document.IsTMResolve)
            {
                if (currentSegmentId != Guid.Empty)
                {
                    flushTranslationRow(currentTrDoc, currentSegmentId);
                }
            }
            else
            {
                if (currentTMEntryIX != -1)
                {
                    flushTMEditRow(currentTMEntryIX);
                }
            }
        }

        /// <summary>
        /// Returns at once if the overlay is already showing after the first load. Otherwise it
        /// reloads the grid behind the overlay: it keeps the selection, repopulates, reselects and
        /// clears loading. It then forces the editor row to rebuild and syncs the Commit button
        /// with NeedToCommitTM. The first call always runs, because loading is still true.
        /// </summary>
        public override void TabPageChanged()
        {
            if(LoadingControl.isCurrentlyShown() && !loading)
            {
                return;
            }
            LoadingControl.DisplayLoading(this); 
            dgvInfoList.Visible = false;
            if (UndoRedoListChanged != null)
            {
                UndoRedoListChanged();
            }
            UpdateEditMenuStates();

            // Read before repopulating, because populateGrid clears every row and loses the
            // selection.
            SegmentCheckDisplayInfo senselectedInfo = SelectedSegmentInfo;
            populateAndUpdateGrid();
            if (senselectedInfo != null)
            {
                showItem(senselectedInfo);
            }
            // Cleared before onSegmentInfoSelected, which would otherwise return without building
            // the editor row.
            loading = false;
            onSegmentInfoSelected(true);
            if (Document.IsTMResolve)
            {
                btnCommitTM.Enabled = Document.NeedToCommitTM;
            }

            dgvInfoList.Visible = true; 
            LoadingControl.HideLoading(this);
        }

        /// <summary>
        /// Lets the default handler set the shared edit states, then enables Undo and Redo only
        /// while the local lists hold items; UndoLast and RedoLast index the lists without
        /// checking.
        /// </summary>
        protected override void UpdateEditMenuStates()
        {
            DefaultCommandHandler.Instance.UpdateEditMenuStates(this);
            safeSetEnabledCommandBinding("Undo", UndoListLength > 0);
            safeSetEnabledCommandBinding("Redo", RedoListLength > 0);
            SetMenuVisibility();
        }

        /// <summary>
        /// In translation mode, asks the accessor of the selected entry's document about that
        /// entry's current row index. In TM mode it returns true, and with no editor row it returns
        /// false. A missing selection or document also gives false.
        /// </summary>
        public override bool SupportsBasicFormatting
        {
            get
            {
                if (translationRow != null)
                {
                    SegmentCheckDisplayInfo senselectedInfo = SelectedSegmentInfo;
                    if (senselectedInfo == null)
                    {
                        return false;
                    }

                    TranslationDocument doc = Document.GetDocById(senselectedInfo.DocumentId);
                    if (doc == null)
                    {
                        return false;
                    }

                    return doc.Accessor.SupportsBasicFormatting(doc.Accessor.GetCurrentIndex(senselectedInfo.RowId));
                }

                if (tmEditRow != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Works the same way as SupportsBasicFormatting, but asks SupportsSuperScriptSubScript for
        /// the selected entry's row.
        /// </summary>
        public override bool SupportsSuperSubScript
        {
            get
            {
                if (translationRow != null)
                {
                    SegmentCheckDisplayInfo senselectedInfo = SelectedSegmentInfo;
                    if (senselectedInfo == null)
                    {
                        return false;
                    }

                    TranslationDocument doc = Document.GetDocById(senselectedInfo.DocumentId);
                    if (doc == null)
                    {
                        return false;
                    }

                    return doc.Accessor.SupportsSuperScriptSubScript(doc.Accessor.GetCurrentIndex(senselectedInfo.RowId));
                }

                if (tmEditRow != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Works the same way as SupportsBasicFormatting, but asks SupportsXmlCommands for the
        /// selected entry's row.
        /// </summary>
        public override bool SupportsXmlCommands
        {
            get
            {
                if (translationRow != null)
                {
                    SegmentCheckDisplayInfo senselectedInfo = SelectedSegmentInfo;
                    if (senselectedInfo == null)
                    {
                        return false;
                    }

                    TranslationDocument doc = Document.GetDocById(senselectedInfo.DocumentId);
                    if (doc == null)
                    {
                        return false;
                    }

                    return doc.Accessor.SupportsXmlCommands(doc.Accessor.GetCurrentIndex(senselectedInfo.RowId));
                }
                if (tmEditRow != null)
                {
                    return true;
                }
                return false;
            }
        }

        public override bool SupportsAddTerm
        {
            get { return false; }
        }

        #endregion

        #region ISegmentPairSourceControlEx Members

        /// <summary>
        /// Returns the source edit box of translationRow when it exists and of tmEditRow otherwise.
        /// It is null with no editor row, which RowHasInsertionsDeletions and the copy commands
        /// check for.
        /// </summary>
        public IEditBox EbSource
        {
            get
            {
                if (translationRow != null)
                {
                    return translationRow.SourceCell;
                }
                if (tmEditRow != null)
                {
                    return tmEditRow.SourceCell;
                }
                return null;
            }
        }

        /// <summary>
        /// Same precedence as EbSource for the target edit box.
        /// </summary>
        public IEditBox EbTarget
        {
            get
            {
                if (translationRow != null)
                {
                    return translationRow.TargetCell;
                }
                if (tmEditRow != null)
                {
                    return tmEditRow.TargetCell;
                }
                return null;
            }
        }

        /// <summary>
        /// Only reads and writes the field; tmEditRow keeps its own ActiveColumn, which the TM undo
        /// path and onCopySelectionToTarget set directly.
        /// </summary>
        public SourceOrTarget ActiveColumn
        {
            get { return activeColumn; }
            set { activeColumn = value; }
        }

        /// <summary>
        /// Whichever edit box the current row reports as active, without checking focus;
        /// FocusedActiveEditBox adds that check.
        /// </summary>
        public IEditBox ActiveEditBox
        {
            get
            {
                if (translationRow != null)
                {
                    return translationRow.ActiveEB;
                }
                if (tmEditRow != null)
                {
                    return tmEditRow.ActiveEB;
                }
                return null;
            }
        }

        /// <summary>
        /// Overwrite mode is always reported off and any value assigned is discarded.
        /// </summary>
        public bool OverwriteMode
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Non-null only when the active edit box of an existing row actually has keyboard focus;
        /// that box is then returned.
        /// </summary>
        public IEditBox FocusedActiveEditBox
        {
            get
            {
                if (translationRow != null && translationRow.ActiveEB != null && (translationRow.ActiveEB as Control).Focused)
                {
                    return translationRow.ActiveEB;
                }
                if (tmEditRow != null && tmEditRow.ActiveEB != null && (tmEditRow.ActiveEB as Control).Focused)
                {
                    return tmEditRow.ActiveEB;
                }
                return null;
            }
        }

        /// <summary>
        /// Only translation mode supplies a tag list, read from the tag definition of the selected
        /// entry's row; TM mode, a missing selection or a missing document give null.
        /// </summary>
        public ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags
        {
            get
            {
                if (translationRow != null)
                {
                    SegmentCheckDisplayInfo selectedInfo = SelectedSegmentInfo;
                    if (selectedInfo == null)
                    {
                        return null;
                    }

                    TranslationDocument doc = Document.GetDocById(selectedInfo.DocumentId);
                    if (doc == null)
                    {
                        return null;
                    }

                    return doc.Accessor.GetTagDefinitionForRow(doc.Accessor.GetCurrentIndex(selectedInfo.RowId)).TagList;
                }
                return null;
            }
        }

        /// <summary>
        /// Raised after every change to rowUndoList or rowRedoList, and by TabPageChanged, so
        /// listeners can refresh their undo UI.
        /// </summary>
        public event Bridarix.Utils.Delegates.SimpleDelegate UndoRedoListChanged;

        public int UndoListLength
        {
            get
            {
                return rowUndoList.Count;
            }
        }

        /// <summary>
        /// Index into rowUndoList, where the newest item is last; an index outside
        /// 0..UndoListLength-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public IUndoRedoItem GetUndoListItem(int ix)
        {
            return rowUndoList[ix];
        }

        /// <summary>
        /// Precondition: rowUndoList is not empty, since the last item is read without a check; the
        /// Undo command is only enabled while UndoListLength is above zero. In TM mode the item
        /// carries the side it was recorded on, so tmEditRow is switched to that column before
        /// undoing in its edit box. Translation rows undo the item at row level. The item then
        /// moves to rowRedoList.
        /// </summary>
        public void UndoLast()
        {
            IRowUndoRedoItem op = rowUndoList[rowUndoList.Count - 1];
            if(Document.IsTMResolve)
            {
                TMDirectEditRowUndoRedoItem tmOp = op as TMDirectEditRowUndoRedoItem;
                var sourceOrTarget = tmOp.SourceOrTarget;
                // The column must be set first, because ActiveEB returns the box of the active
                // column, and undoing in the other box would apply the wrong edit list.
                tmEditRow.ActiveColumn = sourceOrTarget;
                var editbox = tmEditRow.ActiveEB;
                editbox.Undo(tmOp.EbUndoRedoList);
            }
            else
            {
                translationRow.RowLevelUndo(op);
            }
            rowUndoList.RemoveAt(rowUndoList.Count - 1);
            rowRedoList.Add(op);

            if (UndoRedoListChanged != null)
            {
                UndoRedoListChanged();
            }
        }

        public int RedoListLength
        {
            get
            {
                return rowRedoList.Count;
            }
        }

        public IUndoRedoItem GetRedoListItem(int ix)
        {
            return rowRedoList[ix];
        }

        /// <summary>
        /// Mirrors UndoLast: needs a non-empty rowRedoList, redoes the last item in the column it
        /// was recorded on (TM) or at row level, and moves it back to rowUndoList.
        /// </summary>
        public void RedoLast()
        {
            IRowUndoRedoItem op = rowRedoList[rowRedoList.Count - 1];
            if(Document.IsTMResolve)
            {
                TMDirectEditRowUndoRedoItem tmOp = op as TMDirectEditRowUndoRedoItem;
                var sourceOrTarget = tmOp.SourceOrTarget;
                tmEditRow.ActiveColumn = sourceOrTarget;
                var editbox = tmEditRow.ActiveEB;
                editbox.Redo(tmOp.EbUndoRedoList);
            }
            else
            {
                translationRow.RowLevelRedo(op);
            }
            rowRedoList.RemoveAt(rowRedoList.Count - 1);
            rowUndoList.Add(op);

            if (UndoRedoListChanged != null)
            {
                UndoRedoListChanged();
            }
        }

        /// <summary>
        /// Undo UI freezing is accepted and ignored.
        /// </summary>
        public void SetUndoUIFreeze(bool freezUpdate)
        { }

        /// <summary>
        /// Handles UndoRedoChanged from both editor rows. Every call refreshes the command UI. In
        /// TM mode it also enables Commit and records items from any sender; in translation mode
        /// only items from the current translationRow are recorded. A null item stops after the UI
        /// refresh. A recorded item clears the redo list, so redo only follows a chain of undos.
        /// </summary>
        private void onUndoRedoChanged(Control sender, IRowUndoRedoItem urItem)
        {
            currentItemCorrectPossible = false;
            UpdateCommandUI();

            if(Document.IsTMResolve)
            {
                btnCommitTM.Enabled = true;
            }
            else if (sender != translationRow)
                return;

            if (urItem == null)
                return;

            rowUndoList.Add(urItem);
            rowRedoList.Clear();

            if (UndoRedoListChanged != null)
            {
                UndoRedoListChanged();
            }
        }

        /// <summary>
        /// Empties both lists and notifies listeners; it is called whenever an editor row is
        /// created, refreshed or disposed.
        /// </summary>
        private void doClearUndoRedo()
        {
            rowUndoList.Clear();
            rowRedoList.Clear();

            if (UndoRedoListChanged != null)
            {
                UndoRedoListChanged();
            }
        }

        /// <summary>
        /// rowIndex is not used, because the control reports a single editor row (RowCount 1,
        /// ActiveRowIndex 0); the answer comes from the current source or target edit box and is
        /// false without one.
        /// </summary>
        public bool RowHasInsertionsDeletions(int rowIndex, SourceOrTarget side)
        {
            IEditBox control = side == SourceOrTarget.Source ? EbSource : EbTarget;
            if (control == null)
            {
                return false;
            }
            return control.Segment.HasInsertionsOrDeletions;
        }

        public void JumpToSegment(int rowIndex, SourceOrTarget side)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IChangeTrackingCommandHandler ChangeTrackingHandler { get; protected set; }

        /// <summary>
        /// In TM resolve mode the getter always reports On_ReadOnly. The setter ignores an
        /// unchanged value. For a new value it writes the current row back without marking it
        /// edited, stores the value and forces the editor to rebuild so the new state is used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChangeTrackingEnabledStates ChangeTrackingEnabledState
        {
            get { return Document.IsTMResolve ? ChangeTrackingEnabledStates.On_ReadOnly : changeTrackingEnabledState; }
            set
            {
                if (changeTrackingEnabledState == value) return;
                flushTranslationRow(currentTrDoc, currentSegmentId, false);
                changeTrackingEnabledState = value;
                onSegmentInfoSelected(true);
            }
        }

        /// <summary>
        /// These fixed values present the editor area to change tracking as one row at index 0 with
        /// no row selection.
        /// </summary>
        public int ActiveRowIndex
        {
            get { return 0; }
        }

        public int RowCount
        {
            get { return 1; }
        }

        public bool HasSelectedRows
        {
            get { return false; }
        }

        /// <summary>
        /// Accepting and rejecting changes are not handled here; these four members do nothing.
        /// </summary>
        public void AcceptAll()
        {

        }

        public void AcceptRange()
        {

        }

        public void RejectRange()
        {

        }

        public void RejectAll()
        {

        }

        /// <summary>
        /// While the current document's own TranslationControl shows the minor-version diff, the
        /// getter reports ShowMinorVersionDiff and the setter ignores every assignment. Otherwise a
        /// changed value flushes without marking the row edited and rebuilds the editor row.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TrackChangesViewStates ChangeTrackingViewState
        {
            get { return isMinorVersionDiffTurnedOn() ? TrackChangesViewStates.ShowMinorVersionDiff : changeTrackingViewState; }
            set
            {
                if (changeTrackingViewState == value || isMinorVersionDiffTurnedOn()) return;
                flushTranslationRow(currentTrDoc, currentSegmentId, false);
                changeTrackingViewState = value;
                onSegmentInfoSelected(true);
            }
        }

        public bool CanModifyChangeTrackingView => true;

        /// <summary>
        /// While the minor-version diff is shown this is a fixed literal name; otherwise it is the
        /// current document accessor's user name, or null when no document is loaded.
        /// </summary>
        public string ModifierUserName => ChangeTrackingViewState.ShowMinorVersionDiff() ? "__rentaZo__" : currentTrDoc?.Accessor.UserName;

        /// <summary>
        /// Looks up ModifierUserName in the current document's edit-time user indices; with no
        /// current document the null-conditional chain ends in null and the result is 0.
        /// </summary>
        public uint ModifierUserIndex => currentTrDoc?.UserIndiciesByEditTime.GetUserIndex(ModifierUserName) ?? 0;
        #endregion

        #region Private

        /// <summary>
        /// DoubleBuffered is a protected DataGridView property, so it is set through reflection.
        /// The call is skipped in remote (terminal server) sessions.
        /// </summary>
        private void enableDgvDoubleBuffer()
        {
            if (!SystemInformation.TerminalServerSession)
            {
                typeof(DataGridView).InvokeMember(
                                                   "DoubleBuffered",
                                                   System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                                                   null,
                                                   dgvInfoList,
                                                   new object[] { true }
                );
            }
        }

        /// <summary>
        /// Throws when no row is selected, because SelectedRows[0] is read unconditionally;
        /// SelectedSegmentInfo is the checked alternative.
        /// </summary>
        protected int selectedRowInList
        {
            get { return dgvInfoList.SelectedRows[0].Index; }
        }

        /// <summary>
        /// Null when the grid has no selection or when the selected index is not below
        /// ShownSegmentInfos.Count (see getInfoByRowIndex).
        /// </summary>
        protected SegmentCheckDisplayInfo SelectedSegmentInfo
        {
            get
            {
                if (dgvInfoList.SelectedRows.Count == 0)
                {
                    return null;
                }

                return getInfoByRowIndex(dgvInfoList.SelectedRows[0].Index);
            }
        }

        bool ITranslationContext.IsFirstInsertionOfTheSession
        {
            get { return false; }
        }

        /// <summary>
        /// Selects the row showing si, or the best match for it, and scrolls only when that row is
        /// not already displayed. An empty grid does nothing and a null si selects row 0. The
        /// search runs in three steps: the row whose SegmentCheckInfo is == to si's, then one that
        /// is EqualsDisregardingHash, then row 0.
        /// </summary>
        protected void showItem(SegmentCheckDisplayInfo si)
        {
            if (dgvInfoList.Rows.Count == 0)
                return;

            if (si == null)
            {
                dgvInfoList.Rows[0].Selected = true;
                if (!dgvInfoList.Rows[0].Displayed)
                {
                    dgvInfoList.FirstDisplayedScrollingRowIndex = 0;
                }
                return;
            }

            // try to select the same object as passed in
            for (int i = 0; i != dgvInfoList.Rows.Count; i++)
            {
                SegmentCheckDisplayInfo info = getInfoByRowIndex(i);
                if (info.SegmentCheckInfo == si.SegmentCheckInfo)
                {
                    dgvInfoList.Rows[i].Selected = true;
                    if (!dgvInfoList.Rows[i].Displayed)
                    {
                        dgvInfoList.FirstDisplayedScrollingRowIndex = i;
                    }
                    return;
                }
            }

            // try to select an object with same info, but which is not the same object exactly
            for (int i = 0; i != dgvInfoList.Rows.Count; i++)
            {
                SegmentCheckDisplayInfo info = getInfoByRowIndex(i);
                if (info.SegmentCheckInfo.EqualsDisregardingHash(si.SegmentCheckInfo))
                {
                    dgvInfoList.Rows[i].Selected = true;
                    if (!dgvInfoList.Rows[i].Displayed)
                    {
                        dgvInfoList.FirstDisplayedScrollingRowIndex = i;
                    }
                    return;
                }
            }

            // select first yielded item
            dgvInfoList.Rows[0].Selected = true;
            if (!dgvInfoList.Rows[0].Displayed)
            {
                dgvInfoList.FirstDisplayedScrollingRowIndex = 0;
            }
        }

        /// <summary>
        /// Header clicks (row -1) are ignored. Any button selects the clicked row, so a right click
        /// also moves the selection. A left click in the ignore column passes the cell's current
        /// value to onIgnoreBoxChanged, but only when that cell is enabled.
        /// </summary>
        private void dgvInfoList_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1)
                return;

            dgvInfoList.Rows[e.RowIndex].Selected = true;

            if (e.Button == MouseButtons.Left)
            {
                if (dgvInfoList.Columns[e.ColumnIndex].Name == ignoreDataGridViewCheckBoxColumn.Name)
                {
                    DataGridViewDisableCheckBoxCell cell = (DataGridViewDisableCheckBoxCell)dgvInfoList[e.ColumnIndex, e.RowIndex];

                    if (!cell.Enabled) return;
                    onIgnoreBoxChanged(e.RowIndex, (bool)cell.Value);
                }
            }
        }

        /// <summary>
        /// Empty in this class; it is the virtual hook that dgvInfoList_CellMouseClick calls for
        /// enabled ignore-box clicks, with the grid row index.
        /// </summary>
        protected virtual void onIgnoreBoxChanged(int rowIndex, bool ignore)
        {
        }

        /// <summary>
        /// Ignored while blockChangeEvent is set. Otherwise it moves CurrentCell to the first cell
        /// of the selected row when the two disagree, so the current cell and the selection point
        /// at the same row. It then loads the editor without forcing a rebuild, which reuses the
        /// row if the same segment is still selected.
        /// </summary>
        protected void dgvInfoList_SelectionChanged(object sender, EventArgs e)
        {
            if (blockChangeEvent)
            {
                return;
            }
            if (dgvInfoList.SelectedRows.Count > 0 && dgvInfoList.CurrentCell != null && dgvInfoList.CurrentCell.RowIndex != dgvInfoList.SelectedRows[0].Index)
            {
                dgvInfoList.CurrentCell = dgvInfoList.Rows[dgvInfoList.SelectedRows[0].Index].Cells[0];
            }
            onSegmentInfoSelected(false);
        }

        /// <summary>
        /// When the control becomes enabled again, focus goes back to the editor row,
        /// translationRow first.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Enabled)
            {
                if (translationRow != null)
                {
                    translationRow.FocusItem();
                }
                else if (tmEditRow != null)
                {
                    tmEditRow.FocusItem();
                }
            }
        }

        /// <summary>
        /// Opens the entry's document and moves its editor to the segment. Right-button clicks, the
        /// ignore column, header clicks and TM resolve mode are skipped. The grid is disabled while
        /// the document opens and re-enabled on each exit inside the wait-cursor block.
        /// </summary>
        protected void dgvInfoList_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            if (dgvInfoList.Columns[e.ColumnIndex].Name == "ignoreDataGridViewCheckBoxColumn")
            {
                return;
            }

            if (e.RowIndex == -1)
                return;

            if (Document.IsTMResolve)
                return;

            // Virtual hook, empty in this class, run before the related document is opened.
            onBeforeOpenRelatedDocument();

            SegmentCheckDisplayInfo senselectedInfo = SelectedSegmentInfo;
            if (senselectedInfo == null)
            {
                return;
            }

            // The segment must still exist in the listing's own copy of the document; otherwise
            // nothing is opened and the grid is never disabled.
            TranslationDocument doc = Document.GetDocById(senselectedInfo.DocumentId);
            TranslationRow trd = null;
            if (doc != null)
            {
                int rowIndex;
                trd = doc.GetRowBySegmentId(senselectedInfo.RowId, out rowIndex);
            }

            if (trd == null)
            {
                return;
            }

            dgvInfoList.Enabled = false;
            using (new CursorChanger(Cursors.WaitCursor))
            {
                RentaZo.Translation.TranslationDocument openDoc = ClientApplication.Instance.CurrentProjectDocument.GetDocumentOrViewById(senselectedInfo.DocumentId, true, true);
                if (openDoc == null || openDoc.DocumentControl == null)
                {
                    dgvInfoList.Enabled = true;
                    return;
                }

                RentaZo.Translation.TranslationControl translationControl = (RentaZo.Translation.TranslationControl)openDoc.DocumentControl;
                // -1 means the opened document does not list this segment, for example after a
                // split or join; the grid is re-enabled and the editor position is left unchanged.
                int index = openDoc.GetSegmentIndexBySegmentId(senselectedInfo.RowId);
                if (index == -1)
                {
                    Cursor = Cursors.Default;
                    dgvInfoList.Enabled = true;
                    return;
                }
                var ebDocumentEditPosition = new DocumentEditPosition();
                ebDocumentEditPosition.Row = index;
                ebDocumentEditPosition.Side = 2;
                ebDocumentEditPosition.CharPos = CharIndex.Zero;
                translationControl.EditPosition = ebDocumentEditPosition;
            }

            dgvInfoList.Enabled = true;
        }


        /// <summary>
        /// The editor rows are not docked, so whichever rows exist are resized by hand to the
        /// panel's client area whenever the panel size changes.
        /// </summary>
        protected void onPanelRowSizeChanged(object sender, EventArgs e)
        {
            if (translationRow != null)
            {
                translationRow.SetSize(panelRow.ClientSize.Width, panelRow.ClientSize.Height);
            }

            if (tmEditRow != null)
            {
                tmEditRow.SetSize(panelRow.ClientSize.Width, panelRow.ClientSize.Height);
            }
        }

        /// <summary>
        /// Splits the header in halves: the location text ends 4 pixels before the middle, and the
        /// previous/next panel is half the row width minus 4. Each link gets its preferred width,
        /// and its shortcut label follows it and is hidden if it would cross its half. Example:
        /// panelRow width 706 gives a half of 353, a panel width of 349 and a Next link starting at
        /// 174. With the location value at Left 116, its width is 353 - 4 - 116 = 233.
        /// </summary>
        protected virtual void doArrangeTopPanel()
        {
            Int32 panelWidth = panelRow.Width;
            Int32 panelHalf = panelWidth / 2;
            lblLocationValue.Width = panelHalf - 4 - lblLocationValue.Left;
            panelItemActions.Width = panelHalf - 4;
            Int32 halfNavPanelWidth = panelItemActions.Width / 2;

            lnkPrevious.Width = lnkPrevious.PreferredWidth;
            lblShortcutPrevious.Left = lnkPrevious.Right;
            lblShortcutPrevious.Width = lblShortcutPrevious.PreferredWidth;
            lblShortcutPrevious.Visible = lblShortcutPrevious.Right <= halfNavPanelWidth;

            lnkNext.Left = halfNavPanelWidth;
            lnkNext.Width = lnkNext.PreferredWidth;
            lblShortcutNext.Left = lnkNext.Right;
            lblShortcutNext.Width = lblShortcutNext.PreferredWidth;
            lblShortcutNext.Visible = lblShortcutNext.Right <= panelItemActions.Width;
        }

        /// <summary>
        /// Right-aligns the confirm links in panelCommands and keeps 16 pixels spare when checking
        /// fit. It falls back step by step: everything, links without shortcut labels, Confirm
        /// alone, nothing. Example with widths 60, 20, 148 and 20 on a 706 panel: the full layout
        /// needs 60+20+16+148+20 = 264 ≤ 690. The left edges become 686, 538, 502 and 442.
        /// </summary>
        protected virtual void doArrangeListActionPanel()
        {
            if (Document == null)
            {
                lblShortcutConfirm.Visible = lnkConfirm.Visible = false;
                lblShortcutConfirmWithoutUpdate.Visible = lnkConfirmWithoutUpdate.Visible = false;
                return;
            }
            if (Document.IsTMResolve)
            {
                // In TM resolve mode the confirm-without-update pair stays hidden; Confirm, with
                // or without its shortcut label, shows only if it fits.
                lblShortcutConfirmWithoutUpdate.Visible = lnkConfirmWithoutUpdate.Visible = false;
                lblShortcutConfirm.Visible = lnkConfirm.Visible = false;
                Int32 panelWidth = panelCommands.Width - 16;
                lnkConfirm.Width = lnkConfirm.PreferredWidth;
                lblShortcutConfirm.Width = lblShortcutConfirm.PreferredWidth;
                Int32 wShortcutConfirm = lnkConfirm.Width + lblShortcutConfirm.Width;
                Int32 wConfirm = lnkConfirm.Width;
                if (panelWidth >= wShortcutConfirm)
                {
                    lnkConfirm.Visible = lblShortcutConfirm.Visible = true;
                    lblShortcutConfirm.Left = panelCommands.Width - lblShortcutConfirm.Width;
                    lnkConfirm.Left = lblShortcutConfirm.Left - lnkConfirm.Width;
                }
                else if (panelWidth >= wConfirm)
                {
                    lnkConfirm.Visible = true;
                    lnkConfirm.Left = panelCommands.Width - lnkConfirm.Width;
                }
            }
            else
            {
                Int32 panelWidth = panelCommands.Width - 16;
                lnkConfirm.Width = lnkConfirm.PreferredWidth;
                lblShortcutConfirm.Width = lblShortcutConfirm.PreferredWidth;
                lnkConfirmWithoutUpdate.Width = lnkConfirmWithoutUpdate.PreferredWidth;
                lblShortcutConfirmWithoutUpdate.Width = lblShortcutConfirmWithoutUpdate.PreferredWidth;
                Int32 wShortcutConfirm = lnkConfirm.Width + lblShortcutConfirm.Width + 16 +
                                    lnkConfirmWithoutUpdate.Width + lblShortcutConfirmWithoutUpdate.Width;
                Int32 wConfirm = lnkConfirm.Width + 16 + lnkConfirmWithoutUpdate.Width;
                Int32 wNoShortcutConfirm = lnkConfirm.Width;
                if (panelWidth >= wShortcutConfirm)
                {
                    lblShortcutConfirm.Visible = lnkConfirm.Visible = true;
                    lblShortcutConfirmWithoutUpdate.Visible = lnkConfirmWithoutUpdate.Visible = true;
                    lblShortcutConfirmWithoutUpdate.Left = panelCommands.Width - lblShortcutConfirmWithoutUpdate.Width;
                    lnkConfirmWithoutUpdate.Left = lblShortcutConfirmWithoutUpdate.Left - lnkConfirmWithoutUpdate.Width;
                    lblShortcutConfirm.Left = lnkConfirmWithoutUpdate.Left - 16 - lblShortcutConfirm.Width;
                    lnkConfirm.Left = lblShortcutConfirm.Left - lnkConfirm.Width;
                }
                else if (panelWidth >= wConfirm)
                {
                    lblShortcutConfirm.Visible = lblShortcutConfirmWithoutUpdate.Visible = false;
                    lnkConfirm.Visible = lnkConfirmWithoutUpdate.Visible = true;
                    lnkConfirmWithoutUpdate.Left = panelCommands.Width - lnkConfirmWithoutUpdate.Width;
                    lnkConfirm.Left = lnkConfirmWithoutUpdate.Left - 16 - lnkConfirm.Width;
                }
                else if (panelWidth >= wNoShortcutConfirm)
                {
                    lblShortcutConfirm.Visible = lblShortcutConfirmWithoutUpdate.Visible = false;
                    lnkConfirmWithoutUpdate.Visible = false;
                    lnkConfirm.Visible = true;
                    lnkConfirm.Left = panelCommands.Width - lnkConfirm.Width;
                }
                else
                {
                    lblShortcutConfirm.Visible = lnkConfirm.Visible = false;
                    lblShortcutConfirmWithoutUpdate.Visible = lnkConfirmWithoutUpdate.Visible = false;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs after the handle exists, so preferred widths are known for the layout. The
            // saved splitter distance is applied before the SplitterMoved handler is attached, so
            // only later moves write to user data.
            base.OnLoad(e);
            doArrangeTopPanel();
            doArrangeListActionPanel();
            initSplitContainer();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Both layouts depend on panel widths, so they are redone on every resize.
            base.OnSizeChanged(e);
            doArrangeTopPanel();
            doArrangeListActionPanel();
        }

        /// <summary>
        /// Selects the previous row and scrolls it into view if needed; row 0 stays selected at the
        /// top. Returns true in every case.
        /// </summary>
        protected bool onMoveUpInList()
        {
            if (dgvInfoList.SelectedRows.Count == 0)
            {
                return true;
            }

            Int32 index = dgvInfoList.SelectedCells[0].RowIndex;
            if (index - 1 >= 0)
            {
                dgvInfoList.Rows[index - 1].Selected = true;
                if (!dgvInfoList.Rows[index - 1].Displayed)
                {
                    dgvInfoList.FirstDisplayedScrollingRowIndex = index - 1;
                }
            }

            return true;
        }

        /// <summary>
        /// Selects the next row and scrolls it into view if needed; the last row stays selected at
        /// the bottom. Returns false only when no row is selected.
        /// </summary>
        protected bool onMoveDownInList()
        {
            if (dgvInfoList.SelectedRows.Count == 0)
            {
                return false;
            }

            Int32 index = dgvInfoList.SelectedCells[0].RowIndex;
            if (index + 1 < dgvInfoList.RowCount)
            {
                dgvInfoList.Rows[index + 1].Selected = true;
                if (!dgvInfoList.Rows[index + 1].Displayed)
                {
                    dgvInfoList.FirstDisplayedScrollingRowIndex = index + 1;
                }
            }

            return true;
        }

        /// <summary>
        /// Page size is rowDisplayCount. A selection inside the view below its top jumps to the top
        /// row. A selection already at the top moves one page up and scrolls, clamped to row 0. A
        /// selection outside the view lands a page above it. Example with the top at 20 and 10 rows
        /// shown: index 25 selects 20; index 20 selects and scrolls to 10. Index 40 selects and
        /// scrolls to 31.
        /// </summary>
        protected bool onPageUp()
        {
            if (dgvInfoList.SelectedRows.Count == 0)
            {
                return false;
            }

            Int32 index = dgvInfoList.SelectedCells[0].RowIndex;

            Int32 firstDisplayedRowIndex = dgvInfoList.FirstDisplayedScrollingRowIndex;
            Int32 rowDisplayCount = visibleDgvInfoListRows > 0 ? visibleDgvInfoListRows : dgvInfoList.DisplayedRowCount(false);

            if (index > firstDisplayedRowIndex && index <= firstDisplayedRowIndex + rowDisplayCount - 1)
            {
                dgvInfoList.Rows[firstDisplayedRowIndex].Selected = true;
            }
            else if (index == firstDisplayedRowIndex)
            {
                if (firstDisplayedRowIndex - rowDisplayCount >= 0)
                {
                    dgvInfoList.Rows[firstDisplayedRowIndex - rowDisplayCount].Selected = true;
                    dgvInfoList.FirstDisplayedScrollingRowIndex = firstDisplayedRowIndex - rowDisplayCount;
                }
                else
                {
                    dgvInfoList.Rows[0].Selected = true;
                    dgvInfoList.FirstDisplayedScrollingRowIndex = 0;
                }
            }
            else
            {
                if (index - rowDisplayCount >= 0)
                {
                    dgvInfoList.Rows[index - rowDisplayCount + 1].Selected = true;
                    dgvInfoList.FirstDisplayedScrollingRowIndex = index - rowDisplayCount + 1;
                }
                else
                {
                    dgvInfoList.Rows[0].Selected = true;
                    dgvInfoList.FirstDisplayedScrollingRowIndex = 0;
                }
            }

            return true;
        }

        /// <summary>
        /// A selection above the view's last row jumps to that last row. A selection on the last
        /// row moves a full page down when one more page exists, and otherwise to the final row. A
        /// selection outside the view selects a page below it and scrolls so it sits at the top.
        /// Example with the top at 20, 10 rows shown and 100 rows: index 22 selects 29. Index 29
        /// selects 39 and scrolls to 30, and index 5 selects 14 and scrolls to 5.
        /// </summary>
        protected bool onPageDown()
        {
            if (dgvInfoList.SelectedRows.Count == 0)
            {
                return false;
            }

            Int32 index = dgvInfoList.SelectedCells[0].RowIndex;

            Int32 rowDisplayCount = visibleDgvInfoListRows > 0 ? visibleDgvInfoListRows : dgvInfoList.DisplayedRowCount(false);
            Int32 firstDisplayedRowIndex = dgvInfoList.FirstDisplayedScrollingRowIndex;

            if (index >= firstDisplayedRowIndex && index < firstDisplayedRowIndex + rowDisplayCount - 1)
            {
                dgvInfoList.Rows[firstDisplayedRowIndex + rowDisplayCount - 1].Selected = true;
            }
            else if (index == firstDisplayedRowIndex + rowDisplayCount - 1)
            {
                if (firstDisplayedRowIndex + 2 * rowDisplayCount <= dgvInfoList.Rows.Count)
                {
                    dgvInfoList.Rows[(firstDisplayedRowIndex + 2 * rowDisplayCount - 1)].Selected = true;
                    // this scrolls by at most as many lines as are displayed
                    dgvInfoList.FirstDisplayedScrollingRowIndex = firstDisplayedRowIndex + rowDisplayCount;
                }
                else
                {
                    dgvInfoList.Rows[dgvInfoList.Rows.Count - 1].Selected = true;
                    dgvInfoList.FirstDisplayedScrollingRowIndex = dgvInfoList.Rows.Count - rowDisplayCount;
                }
            }
            else
            {
                if (index + rowDisplayCount <= dgvInfoList.RowCount)
                {
                    dgvInfoList.Rows[index + rowDisplayCount - 1].Selected = true;
                }
                else
                {
                    dgvInfoList.Rows[dgvInfoList.RowCount - 1].Selected = true;
                }

                // this scrolls by at most as many lines as are displayed
                dgvInfoList.FirstDisplayedScrollingRowIndex = index;
            }

            return true;
        }

        /// <summary>
        /// Lets PageUp and PageDown page through the grid while the editor row has focus; keys
        /// pressed with Ctrl alone are left out. The test flag is not read, and the method returns
        /// false for every key.
        /// </summary>
        private bool TranslationRow_GridNavigationKey(KeyEventArgs e, bool test)
        {
            if (e.Modifiers == Keys.Control)
            {
                return false;
            }

            switch (e.KeyCode)
            {
                case Keys.PageUp:
                    onPageUp();
                    break;
                case Keys.PageDown:
                    onPageDown();
                    break;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Confirms the loaded segment in its document and optionally adds it to the primary TM. It
        /// first checks that a segment is loaded, its row exists and its target is editable. With
        /// updateTM it also needs a primary TM for the target language. The row is flushed before
        /// the empty-target check, so the check sees the edited text. Between OpenMergeBookMark and
        /// MergeFromBookMark all changes form one undo step.
        /// </summary>
        protected void doConfirm(bool updateTM)
        {
            if (currentTrDoc == null)
            {
                return;
            }

            Int32 index;
            currentTrDoc.GetRowBySegmentId(currentSegmentId, out index);
            if (index == -1)
            {
                return;
            }

            if (!currentTrDoc.Accessor.IsTargetEditable(index))
            {
                return;
            }

            if (updateTM &&
                TranslationMemory.ProjectTMManager.Instance.GetPrimaryInfo(
                                                    currentTrDoc.TranslationEnv.LanguagePair.Target.LangCode) == null)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("Translation.NoPrimaryTM.Text"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The flush happens before the bookmark is opened, so it is recorded as its own undo
            // step.
            flushTranslationRow(currentTrDoc, currentSegmentId);

            // This return comes before the bookmark is opened, so there is nothing to merge.
            if (updateTM && currentTrDoc.Accessor[index].Target.FinalView.IsEmpty)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("Translation.EmptyTranslation.Text"), AppDefines.AppName);
                return;
            }

            currentTrDoc.Accessor.OpenMergeBookMark();
            bool needsRollback = true;
            try
            {
                if (updateTM)
                {
                    TranslationMemory.ProjectTMManager.Instance.AddEntryToPrimary(
                        currentTrDoc.Accessor[index].Source,
                        currentTrDoc.Accessor[index].Target,
                        currentTrDoc.Accessor.GetPrecedingSource(index),
                        currentTrDoc.Accessor.GetFollowingSource(index),
                        currentTrDoc.Accessor[index].Meta.ContextId,
                        currentTrDoc.TranslationEnv.LanguagePair.Target.LangCode,
                        currentTrDoc.Accessor.GetDocumentFullPathForRow(index),
                        currentTrDoc.Accessor[index].Decoration.OriginalSource == null,
                        currentTrDoc.Accessor.UserRoleForTM(index));
                }

                currentTrDoc.ConfirmEntry(index, false, true, null);
                currentTrDoc.RefreshErrorsForRow(index);

                currentTrDoc.SaveDocument(null);

                string undoMessage = updateTM
                                         ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Confirm")
                                         : RentaZoResourceManager.Instance.GetString("UndoMessage.ConfirmNoUpdate");
                currentTrDoc.Accessor.MergeFromBookMark(undoMessage);
                // Cleared only after a successful merge, so the finally block merges with the same
                // message if anything earlier threw; the bookmark opened above is closed on every
                // path. If SyncToServer throws, the exception is caught without a second merge.
                needsRollback = false;
                currentTrDoc.SyncToServer(false);
            }
            catch (TMReadOnlyException)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMReadOnly"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (TBReadOnlyException)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TBReadOnly"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (TMExclusionException)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMExclusion"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (TBExclusionException)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TBExclusion"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                string msg = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.ConfirmSegment.Text");
                RentazoAppException error = new RentazoAppException(msg, ex);
                ExceptionHandler.Instance.ProcessException(error, true);
            }
            finally
            {
                if (needsRollback)
                {
                    string undoMessage = updateTM
                             ? RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Confirm")
                             : RentaZoResourceManager.Instance.GetString("UndoMessage.ConfirmNoUpdate");
                    currentTrDoc.Accessor.MergeFromBookMark(undoMessage);
                }
            }

            // Runs after both success and handled failures: the grid values are refreshed and the
            // editor row is rebuilt from the document's new state.
            updateGrid();
            onSegmentInfoSelected(true);
        }

        /// <summary>
        /// Returns false in TM resolve mode and true without doing anything when no translation row
        /// exists. Otherwise it confirms with a TM update, then restores the selection captured
        /// beforehand and forces the editor row to rebuild.
        /// </summary>
        protected virtual bool onConfirm()
        {
            if (Document.IsTMResolve)
            {
                return false;
            }

            if (translationRow == null)
            {
                return true;
            }
            SegmentCheckDisplayInfo sCDI = SelectedSegmentInfo;
            doConfirm(true);
            showItem(sCDI);
            onSegmentInfoSelected(true);
            return true;
        }

        /// <summary>
        /// Returns true in TM resolve mode without acting. Otherwise it confirms without a TM
        /// update, reselects the entry captured before and reloads the editor without forcing.
        /// </summary>
        protected bool onConfirmWithoutUpdate()
        {
            if (Document.IsTMResolve)
            {
                return true;
            }

            SegmentCheckDisplayInfo sCDI = SelectedSegmentInfo;
            doConfirm(false);
            showItem(sCDI);
            onSegmentInfoSelected(false);
            return true;
        }

        /// <summary>
        /// Reuses translationRow unless it is missing, a refresh is forced or the language pair
        /// changed; in the last two cases it is disposed and recreated. Event handlers are attached
        /// only to a new control, and doDisposeTranslationRow detaches the same set. The data,
        /// numbering and size are reset on every call, and the undo lists are cleared.
        /// </summary>
        protected void doCreateOrUpdateTranslationRow(TranslationRow trd, TranslationDocument doc, int rowIndexInDocument, bool forceRefreshSegmentPair, LanguagePair lp)
        {
            lblNoSegment.Visible = lblNoSegment2.Visible = false;

            bool isNew = false;
            if (translationRow == null)
            {
                createTranslationRowControl(lp);
                isNew = true;
            }
            else if (forceRefreshSegmentPair || previousLangPair != lp)
            {
                doDisposeTranslationRow(false);
                createTranslationRowControl(lp);
                isNew = true;
            }

            // Applied on every call so a reused control picks up the current appearance singleton.
            translationRow.AppearanceOptions = TranslationGridAppearance.Instance;

            if (isNew)
            {
                panelRow.Controls.Add(translationRow);
                translationRow.Location = new Point(0, 0);
                SBH.AddControlToSB(translationRow);

                translationRow.DragDropH += OnDragDrop;
                translationRow.DragOverH += OnDragOver;
                panelRow.SizeChanged += onPanelRowSizeChanged;

                translationRow.TabPressed += onTabPressed;
                translationRow.GetActiveColumn += onGetActiveColumn;
                translationRow.GridNavigationKey += TranslationRow_GridNavigationKey;
                translationRow.PosFormatChanged += onPosFormatChanged;
                translationRow.SelectionChanged += onSelectionChanged;
                translationRow.UndoRedoChanged += onUndoRedoChanged;
                translationRow.NotifyToggleLocked += row_NotifyToggleLocked;
                translationRow.TranslationContext = this;
            }
            translationRow.ClearTagNumberCache();
            translationRow.Data = new TranslationGridData(doc, rowIndexInDocument);
            // Reads the grid's selected row, so this needs a selection; onSegmentInfoSelected only
            // gets here after SelectedSegmentInfo returned non-null.
            translationRow.OriginalNumber = getInfoByRowIndex(dgvInfoList.SelectedRows[0].Index).DiplayedRowNumber - 1;
            translationRow.RowCount = rowIndexInDocument + 2;
            translationRow.Active = true;
            translationRow.SetSize(panelRow.ClientSize.Width, panelRow.ClientSize.Height);

            // The whole chain from this control to both edit boxes is re-enabled, in case an
            // earlier state left any of it disabled.
            Enabled = true;
            gradientPanel.Enabled = true;
            panelRow.Enabled = true;
            translationRow.Enabled = true;
            (translationRow.SourceCell as Control).Enabled = true;
            (translationRow.TargetCell as Control).Enabled = true;
            translationRow.FocusItem();

            doClearUndoRedo();
        }

        /// <summary>
        /// Records the pair the control was built with, which doCreateOrUpdateTranslationRow
        /// compares against on the next selection; error/warning editing is turned off on every new
        /// row.
        /// </summary>
        private void createTranslationRowControl(LanguagePair lp)
        {
            translationRow = new TranslationRowControl(lp);
            previousLangPair = lp;
            
            translationRow.ErrorWarningEditEnabled = false;
        }

        /// <summary>
        /// Virtual hook, empty in this class, given the row's data ID after its locked state
        /// toggles.
        /// </summary>
        protected virtual void onTranslationRowLockedStateChanged(Guid translationRowId)
        {

        }

        /// <summary>
        /// After a lock toggle, writes the row back without marking it edited and tells the hook.
        /// It then flags the document row for a UI update, if the segment is still found, and
        /// refreshes the commands.
        /// </summary>
        private void row_NotifyToggleLocked()
        {
            if (translationRow != null)
            {
                flushTranslationRow(currentTrDoc, currentSegmentId, false);
                onTranslationRowLockedStateChanged(translationRow.Data.ID);
                int rowIx = -1;
                this.currentTrDoc.GetRowBySegmentId(currentSegmentId, out rowIx);
                if (rowIx != -1)
                {
                    this.currentTrDoc.Accessor.SetUIUpdateNeededForRow(rowIx);
                }
            }
            UpdateCommandUI();
        }

        /// <summary>
        /// Detaches every handler that doCreateOrUpdateTranslationRow attached, so any event added
        /// there must also be removed here. It then disposes the control and sets the field to
        /// null. A null row makes this a no-op, and the undo lists are cleared only when a row
        /// existed.
        /// </summary>
        protected void doDisposeTranslationRow(bool showNoSegmentLabel)
        {
            if (translationRow != null)
            {
                translationRow.TabPressed -= onTabPressed;
                translationRow.GetActiveColumn -= onGetActiveColumn;
                translationRow.NotifyToggleLocked -= row_NotifyToggleLocked;
                translationRow.UndoRedoChanged -= onUndoRedoChanged;
                translationRow.SelectionChanged -= onSelectionChanged;
                translationRow.PosFormatChanged -= onPosFormatChanged;
                translationRow.GridNavigationKey -= TranslationRow_GridNavigationKey;
                panelRow.SizeChanged -= onPanelRowSizeChanged;
                translationRow.DragDropH -= OnDragDrop;
                translationRow.DragOverH -= OnDragOver;
                SBH.RemoveControlFromSB(translationRow);
                translationRow.TranslationContext = null;
                translationRow.Dispose();
                translationRow = null;

                if (showNoSegmentLabel)
                {
                    lblNoSegment.Visible = lblNoSegment2.Visible = true;
                }

                doClearUndoRedo();
            }
        }

        /// <summary>
        /// Unlike the translation row, tmEditRow is created once with the TM's language pair and
        /// then only gets new data; its minimum height is taken from the panel when it is created.
        /// Handlers are attached only on creation, and the undo lists are cleared on each call.
        /// </summary>
        protected void doCreateOrUpdateTMEditRow(EditedTMEntry tmEntry)
        {
            lblNoSegment.Visible = lblNoSegment2.Visible = false;

            LanguagePair languages = Document.tmInfo.LanguagePair;

            bool isNew = false;
            if (tmEditRow == null)
            {
                tmEditRow = new TMEditRow(languages);
                tmEditRow.SetMinimumHeight(panelRow.DisplayRectangle.Height);
                isNew = true;
            }

            tmEditRow.AppearanceOptions = TMEditAppearance.Instance;

            if (isNew)
            {
                panelRow.Controls.Add(tmEditRow);
                tmEditRow.Location = new Point(0, 0);
                panelRow.SizeChanged += onPanelRowSizeChanged;
                tmEditRow.PosFormatChanged += onPosFormatChanged;
                tmEditRow.SelectionChanged += onSelectionChanged;
                tmEditRow.UndoRedoChanged += onUndoRedoChanged;
                tmEditRow.GetTMEngineType += onGetTMEngineType;
            }

            tmEditRow.Data = tmEntry;
            tmEditRow.OriginalNumber = tmEntry.Entry.Key;
            tmEditRow.RowCount = 100000;
            tmEditRow.Active = true;
            tmEditRow.SetSize(panelRow.ClientSize.Width, panelRow.ClientSize.Height);

            doClearUndoRedo();
        }

        /// <summary>
        /// Detaches the handlers attached at creation, disposes the row and sets the field to null.
        /// Only lblNoSegment is shown, and the undo lists are cleared only when a row existed.
        /// </summary>
        protected void doDisposeTMEditRow(bool showNoSegmentLabel)
        {
            if (tmEditRow != null)
            {
                tmEditRow.UndoRedoChanged -= onUndoRedoChanged;
                tmEditRow.SelectionChanged -= onSelectionChanged;
                tmEditRow.PosFormatChanged -= onPosFormatChanged;
                tmEditRow.GetTMEngineType -= onGetTMEngineType;
                panelRow.SizeChanged -= onPanelRowSizeChanged;
                tmEditRow.Dispose();
                tmEditRow = null;

                if (showNoSegmentLabel)
                {
                    lblNoSegment.Visible = true;
                }

                doClearUndoRedo();
            }
        }

        /// <summary>
        /// Precondition: tmEditRow exists, since Dirty is read unchecked. A clean row writes
        /// nothing. A dirty one marks the document as needing a commit, enables Commit and passes a
        /// Clone() of the entry, with Modified set to the current UTC time, to the document at
        /// tmEntryIX. It then clears the dirty flag so the same edits are not flushed twice.
        /// </summary>
        protected void flushTMEditRow(int tmEntryIX)
        {
            if (!tmEditRow.Dirty)
            {
                return;
            }

            Document.NeedToCommitTM = true;
            btnCommitTM.Enabled = true;

            TMEntry modifiedEntry = tmEditRow.Data.Entry.Clone();
            modifiedEntry.Modified = DateTime.UtcNow;
            Document.TMEntryModified(modifiedEntry, tmEntryIX);
            tmEditRow.ClearDirty();
        }

        /// <summary>
        /// Precondition: translationRow exists. A clean row writes nothing. A dirty one writes the
        /// row's editable data into doc at the segment's index and, by default, marks the row not
        /// confirmed, all in one bookmark-merged undo step. It then saves, syncs and clears the
        /// dirty flag. Lock toggles and change-tracking switches pass false, so the translation
        /// state is kept.
        /// </summary>
        protected void flushTranslationRow(TranslationDocument doc, Guid segmendId, bool setRowStatusEdited = true)
        {
            if (!translationRow.Dirty)
            {
                return;
            }

            int rowIndex;
            doc.GetRowBySegmentId(segmendId, out rowIndex);
            TranslationGridData rowData = translationRow.Data;

            doc.Accessor.OpenMergeBookMark();
            doc.Accessor.SetTargetAndInfoFromView(rowIndex, rowData.EditableData, "", true);
            if (setRowStatusEdited)
            {
                doc.Accessor.SetTranslationStateNotConfirmed(rowIndex, 2000);
            }

            string undoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.RowEditedInResolve");
            doc.Accessor.MergeFromBookMark(undoMessage);
            doc.SaveDocument(null);
            doc.SyncToServer(false);
            translationRow.ClearDirty();
        }

        /// <summary>
        /// The central selection handler; it does nothing while loading. With no selection or no
        /// document it disposes both rows and resets the current ids. In translation mode it finds
        /// the entry's document row, updates the location header and flushes the previous segment.
        /// It then rebuilds or reuses translationRow. In TM resolve mode it does the same with a TM
        /// entry index taken from the RowId. An entry that can no longer be found disposes the
        /// editor and shows the no-segment labels.
        /// </summary>
        protected virtual void onSegmentInfoSelected(bool forceRefreshSegmentPair)
        {
            if (loading)
            {
                return;
            }

            currentItemCorrectPossible = false;

            SegmentCheckDisplayInfo info = SelectedSegmentInfo;

            if (info == null || Document == null)
            {
                doDisposeTMEditRow(true);
                doDisposeTranslationRow(true);
                currentSegmentId = Guid.Empty;
                currentTrDoc = null;
                currentTMEntryIX = -1;
                return;
            }

            if (!Document.IsTMResolve)
            {
                int rowIx = -1;
                TranslationDocument doc = Document.GetDocById(info.DocumentId);
                TranslationRow trd = null;
                if (doc != null)
                {
                    trd = doc.GetRowBySegmentId(info.RowId, out rowIx);
                }

                if (trd != null)
                {
                    string msgLocationDoc = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.ItemLocationDoc", null);
                    // Shows the one-based document row: document index 4 is formatted as 5.
                    lblLocationValue.Text = string.Format(msgLocationDoc, (rowIx + 1).ToString());
                    lblDocumentQualifiedName.Left = lblLocationValue.Right;
                    lblDocumentQualifiedName.Width = lblDocumentQualifiedName.Parent.Right - lblDocumentQualifiedName.Left;
                    // Without a project-qualified name only the entry's DocumentName is shown,
                    // with empty tooltip paths; otherwise the project's full path feeds the
                    // tooltip and context items.
                    if (doc.Environment.Project.GetDocumentQualifiedName(info.DocumentId) == null)
                    {
                        lblDocumentQualifiedName.Path = info.DocumentName;
                        lblDocumentQualifiedNameTooltipWithContext.SetDisplayItemsForRelativePath(lblDocumentQualifiedName, "", "");
                    }
                    else 
					{
						string fullPath = doc.Environment.Project.GetDocumentInfo(info.DocumentId).FullPath;
						setDocumentQualifiedNameAndTooltipWithContext(info.DocumentName, fullPath);
					}

                    // The editor is rebuilt only when the segment or the document changed, or when
                    // a refresh is forced. A forced refresh skips the flush, so a caller that
                    // needs the edits kept must flush first, as the change-tracking setters and
                    // the column sort do.
                    if (currentSegmentId != info.RowId || currentTrDoc != doc || forceRefreshSegmentPair)
                    {
                        if (currentSegmentId != Guid.Empty && !forceRefreshSegmentPair)
                        {
                            flushTranslationRow(currentTrDoc, currentSegmentId);
                        }

                        LanguagePair lp = doc.TranslationEnv.LanguagePair;
                        doCreateOrUpdateTranslationRow(trd, doc, rowIx, forceRefreshSegmentPair, lp);
                    }

                    currentSegmentId = info.RowId;
                    currentTrDoc = doc;
                    // Set on every selection, including a reused row, so autocorrect always
                    // follows the current document's translation environment.
                    translationRow.AutoCorrectEnvironment = currentTrDoc.TranslationEnv;

                    onSegmentInfoSelectedFillUI(trd, info);
                    UpdateEditMenuStates();
                    UpdateFormatMenuStates();
                    UpdateChangeTrackingStates();
                }
                else
                {
                    currentSegmentId = Guid.Empty;
                    currentTrDoc = null;
                    doDisposeTranslationRow(true);
                }
            }
            else
            {
                // The TM entry index is assembled from the first four bytes of the RowId's byte
                // array, with byte 0 as the lowest. Bytes 2A 01 00 00 (hex) give 0x012A = 298.
                byte[] segmentBytes = info.RowId.ToByteArray();
                int indexTM = ((Convert.ToInt32(segmentBytes[3]) << 24) +
                               (Convert.ToInt32(segmentBytes[2]) << 16) +
                               (Convert.ToInt32(segmentBytes[1]) << 8) +
                               Convert.ToInt32(segmentBytes[0]));

                EditedTMEntry item = Document.GetTMEntry(indexTM);
                if (item != null)
                {
                    string msgLocationTM = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.ItemLocationTM", null);
                    // Shows the entry's Key plus one; the same Key is used as
                    // tmEditRow.OriginalNumber.
                    lblLocationValue.Text = string.Format(msgLocationTM, (item.Entry.Key + 1).ToString());
                    setDocumentQualifiedNameAndTooltipWithContext("", "");

                    // Same rule as in translation mode: a changed index or a forced refresh
                    // rebuilds the row, and only an unforced change flushes the previous entry
                    // first.
                    if (currentTMEntryIX != indexTM || forceRefreshSegmentPair)
                    {
                        if (currentTMEntryIX != -1 && !forceRefreshSegmentPair)
                        {
                            flushTMEditRow(currentTMEntryIX);
                        }

                        doCreateOrUpdateTMEditRow(item);
                    }
                    currentTMEntryIX = indexTM;

                    onSegmentInfoSelectedFillUI(item, info);
                    UpdateEditMenuStates();
                    UpdateFormatMenuStates();
                    UpdateChangeTrackingStates();
                }
                else
                {
                    currentTMEntryIX = -1;
                    doDisposeTMEditRow(true);
                }
            }

            UpdateCommandUI();
        }

        /// <summary>
        /// Answers tmEditRow's GetTMEngineType request from the document's TM info.
        /// </summary>
        private TMEngineType onGetTMEngineType()
        {
            return Document.tmInfo.TMEngineType;
        }

        /// <summary>
        /// Virtual hook, empty in this class, called after a TM entry has been loaded into the
        /// editor row.
        /// </summary>
        protected virtual void onSegmentInfoSelectedFillUI(EditedTMEntry item, SegmentCheckDisplayInfo i)
        {
        }

        /// <summary>
        /// Virtual hook, empty in this class, called after a translation segment has been loaded
        /// into the editor row.
        /// </summary>
        protected virtual void onSegmentInfoSelectedFillUI(TranslationRow trd, SegmentCheckDisplayInfo i)
        {
        }

        /// <summary>
        /// Previous is disabled on the first row and Next on the last; both are disabled when the
        /// grid is empty or has no selection. Change-tracking states are refreshed as well.
        /// </summary>
        protected virtual void doUpdatePanelCommands()
        {
            SegmentCheckDisplayInfo sCDI = SelectedSegmentInfo;
            if (dgvInfoList.Rows.Count == 0 || dgvInfoList.SelectedRows.Count == 0)
            {
                lnkNext.Enabled = lnkPrevious.Enabled = false;
            }
            else
            {
                lnkPrevious.Enabled = (dgvInfoList.SelectedRows[0].Index != 0);
                lnkNext.Enabled = (dgvInfoList.SelectedRows[0].Index != (dgvInfoList.Rows.Count - 1));
            }

            UpdateChangeTrackingStates();
        }

        /// <summary>
        /// The command-UI refresh updates both the navigation links and the edit menu states.
        /// </summary>
        protected override void handleUpdateCommandUI()
        {
            doUpdatePanelCommands();
            UpdateEditMenuStates();
        }

        /// <summary>
        /// Caret or format changes in the editor row affect both the format menu and the
        /// change-tracking commands.
        /// </summary>
        private void onPosFormatChanged()
        {
            UpdateFormatMenuStates();
            UpdateChangeTrackingStates();
        }

        private void onSelectionChanged()
        {
            UpdateEditMenuStates();
        }

        /// <summary>
        /// Shared handler for both appearance events; it reapplies the current singletons to
        /// whichever editor rows exist, through this.SyncInvoke.
        /// </summary>
        private void onAppearanceChanged()
        {
            this.SyncInvoke(() =>
                            {
                                if (translationRow != null)
                                {
                                    translationRow.AppearanceOptions = TranslationGridAppearance.Instance;
                                }

                                if (tmEditRow != null)
                                {
                                    tmEditRow.AppearanceOptions = TMEditAppearance.Instance;
                                }
                            }
            );
        }

        /// <summary>
        /// Rebuilds the rows' graphics providers after a global change. The source provider uses
        /// (source, target) and the target provider the reversed pair. The translation row takes
        /// its pair from the selected entry's document and the TM row from the TM info. With no
        /// selection nothing changes.
        /// </summary>
        private void onTranslationGridGraphicsChanged()
        {
            this.SyncInvoke(() =>
                            {
                                SegmentCheckDisplayInfo cur = SelectedSegmentInfo;
                                if (cur == null)
                                {
                                    return;
                                }
                                if (translationRow != null)
                                {
                                    TranslationDocument doc = Document.GetDocById(cur.DocumentId);
                                    if (doc == null)
                                    {
                                        return;
                                    }

                                    LanguagePair lp = doc.TranslationEnv.LanguagePair;
                                    translationRow.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.Visual);
                                    translationRow.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.Visual);
                                }

                                if (tmEditRow != null)
                                {
                                    LanguagePair lp = Document.tmInfo.LanguagePair;
                                    tmEditRow.SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.Visual);
                                    tmEditRow.TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.Visual);
                                }
                            }
            );
        }

        /// <summary>
        /// Replaces the whole target with the source content of the current row. Returns true in
        /// every case, including when no editor row exists and nothing is copied.
        /// </summary>
        protected bool onCopySourceToTarget()
        {
            IEditBox ebSource = null;
            IEditBox ebTarget = null;
            if (translationRow != null)
            {
                ebSource = translationRow.SourceCell;
                ebTarget = translationRow.TargetCell;
            }
            else if (tmEditRow != null)
            {
                ebSource = tmEditRow.SourceCell;
                ebTarget = tmEditRow.TargetCell;
            }
            if (ebSource == null)
            {
                return true;
            }

            // The copied content replaces the whole target (this EditContent carries no right-to-left
            // indication; each edit box keeps its own RTL).
            EditContent data = ebSource.Content;
            ebTarget.ReplaceAll(data, false);
            return true;
        }

        /// <summary>
        /// Replaces the target's selection with the source's selected content, then activates the
        /// target column and focuses the row. The translation row reads this control's
        /// ActiveColumn; the TM row's column is set directly. Without a source selection nothing
        /// happens, and the method still returns true.
        /// </summary>
        protected bool onCopySelectionToTarget()
        {
            IEditBox ebSource = null;
            IEditBox ebTarget = null;
            if (translationRow != null)
            {
                ebSource = translationRow.SourceCell;
                ebTarget = translationRow.TargetCell;
            }
            else if (tmEditRow != null)
            {
                ebSource = tmEditRow.SourceCell;
                ebTarget = tmEditRow.TargetCell;
            }

            if (ebSource == null || !ebSource.HasSelection)
            {
                return true;
            }

            EditContent data = ebSource.SelectedContent;
            ebTarget.ReplaceSel(data);

            if (translationRow != null)
            {
                ActiveColumn = SourceOrTarget.Target;
                translationRow.FocusItem();
            }
            else
            {
                tmEditRow.ActiveColumn = SourceOrTarget.Target;
                tmEditRow.FocusItem();
            }
            return true;
        }

        protected bool onShowNonPrinting()
        {
            // The check mark is flipped first and then copied to the global option, so both always
            // agree. After that all graphics providers are reset and a change is signalled.
            commandBindingTable["ShowNonPrinting"].SwitchChecked();
            EditboxOptions.Instance.ShowNonPrintingCharacters = commandBindingTable["ShowNonPrinting"].IsChecked;
            TheGridGraphicsProvider.ResetAllProviders();
            TheGridGraphicsProvider.SignalChange();
            return true;
        }

        /// <summary>
        /// The four link handlers forward to the same methods the commands use and ignore their
        /// return values.
        /// </summary>
        protected void lnkPrevious_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onMoveUpInList();
        }

        protected void lnkNext_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onMoveDownInList();
        }

        protected void lnkConfirm_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onConfirm();
        }

        protected void lnkConfirmWithoutUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onConfirmWithoutUpdate();
        }

        /// <summary>
        /// Flushes the open TM entry first, so edits not yet written are part of the commit. It
        /// returns if nothing is pending, and disables the button only when CommitTMChanges
        /// succeeds, so a failed commit can be retried.
        /// </summary>
        private void btnCommitTM_Click(object sender, EventArgs e)
        {
            if (Document.IsTMResolve)
            {
                if (currentTMEntryIX != -1)
                {
                    flushTMEditRow(currentTMEntryIX);
                }

                if (!Document.NeedToCommitTM)
                {
                    return;
                }

                if (Document.CommitTMChanges())
                {
                    btnCommitTM.Enabled = false;
                }
            }
        }

        /// <summary>
        /// True only when the current document's DocumentControl is a TranslationControl whose view
        /// state shows the minor-version diff; no document or another control type gives false.
        /// </summary>
        private bool isMinorVersionDiffTurnedOn()
        {
            var translationControl = currentTrDoc?.DocumentControl as TranslationControl;
            return translationControl != null && translationControl.ChangeTrackingViewState.ShowMinorVersionDiff();
        }

        /// <summary>
        /// Forwards filtered wheel events. Over the translation row they go to the row's own wheel
        /// handling. Over the grid the position is converted to grid coordinates and the grid's
        /// protected OnMouseWheel is invoked through reflection. Returns false in every case.
        /// </summary>
        protected override bool OnFilteredMouseWheelEvent(MouseEventArgs e)
        {
            if (translationRow != null && !translationRow.IsDisposed)
            {
                if (translationRow.Bounds.Contains(translationRow.PointToClient(e.Location)))
                {
                    translationRow.OnMouseWheelEvent(e);
                    return false;
                }
            }

            if (dgvInfoList != null && !dgvInfoList.IsDisposed)
            {
                if (dgvInfoList.Bounds.Contains(PointToClient(e.Location)))
                {
                    Point pos = dgvInfoList.PointToClient(e.Location);
                    MouseEventArgs mea = new MouseEventArgs(e.Button, e.Clicks, pos.X, pos.Y, e.Delta);

                    System.Reflection.MethodInfo mi = typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    object[] param = new object[1];
                    param[0] = mea;
                    mi.Invoke(dgvInfoList, param);
                }
            }

            return false;
        }

        /// <summary>
        /// Tab in the translation row switches the active column between source and target.
        /// </summary>
        protected void onTabPressed(Control sender)
        {
            ActiveColumn = ActiveColumn == SourceOrTarget.Source
                               ? SourceOrTarget.Target
                               : SourceOrTarget.Source;
        }

        protected SourceOrTarget onGetActiveColumn()
        {
            return ActiveColumn;
        }

        /// <summary>
        /// On a mouse down delivered as sink, it makes the side under the cursor active. e.Location
        /// is taken as this control's client point and converted to the row's coordinates through
        /// screen space. Returns true when no translation row exists and false otherwise.
        /// </summary>
        public bool OnMouseMsg(Object sender, ref MouseEventArgs e, Msg m, Boolean sink)
        {
            if (translationRow == null)
            {
                return true;
            }

            SourceOrTargetSide side = translationRow.SideBelow(translationRow.PointToClient(this.PointToScreen(e.Location)));
            if (sink && m == Msg.Down)
            {
                columnChanged(side);
            }

            return false;
        }

        public bool OnMouseLeft(Object sender)
        {
            return false;
        }

        /// <summary>
        /// DragEventArgs carries screen coordinates, so the drop point is converted to row
        /// coordinates before the side below it is activated.
        /// </summary>
        protected virtual void OnDragDrop(Object sender, DragEventArgs drgevent, Boolean sink)
        {
            SourceOrTargetSide side = translationRow.SideBelow(translationRow.PointToClient(new Point(drgevent.X, drgevent.Y)));
            columnChanged(side);
        }

        protected void OnDragOver(Object sender, DragEventArgs drgevent, Boolean sink)
        { }

        /// <summary>
        /// Toggles only when the side under the cursor differs from the active column; then it
        /// refreshes commands and format states. Any other side value changes nothing.
        /// </summary>
        private void columnChanged(SourceOrTargetSide side)
        {
            if ((side == SourceOrTargetSide.Source && ActiveColumn == SourceOrTarget.Target) ||
                (side == SourceOrTargetSide.Target && ActiveColumn == SourceOrTarget.Source))
            {
                ActiveColumn = ActiveColumn == SourceOrTarget.Source
                                   ? SourceOrTarget.Target
                                   : SourceOrTarget.Source;
                UpdateCommandUI();
                onPosFormatChanged();
            }
        }

        /// <summary>
        /// Virtual hook, empty in this class, run before a double click opens the related document.
        /// </summary>
        protected virtual void onBeforeOpenRelatedDocument()
        {
        }

        /// <summary>
        /// The label shows the relative path, and the tooltip and context control get both paths;
        /// empty strings clear the header.
        /// </summary>
        protected void setDocumentQualifiedNameAndTooltipWithContext(string relativePath, string absolutePath)
        {
            lblDocumentQualifiedName.Path = relativePath;
            lblDocumentQualifiedNameTooltipWithContext.SetDisplayItemsForRelativePath(lblDocumentQualifiedName, relativePath, absolutePath);
        }

        /// <summary>
        /// The row count has to be set before updateGridAtRow runs for each index.
        /// </summary>
        protected void populateAndUpdateGrid()
        {
            populateGrid();
            updateGrid();
        }

        /// <summary>
        /// In virtual mode, setting RowCount creates empty rows whose values are fetched later
        /// through CellValueNeeded. Selection events are ignored while rows are cleared and
        /// recreated, and the flag is set back to false afterwards.
        /// </summary>
        private void populateGrid()
        {
            blockChangeEvent = true;
            dgvInfoList.Rows.Clear();
            dgvInfoList.RowCount = Document.ShownSegmentInfos.Count;
            blockChangeEvent = false;
        }

        /// <summary>
        /// Runs the per-row hook for every shown entry with selection events blocked, then restores
        /// the caller's blocking state.
        /// </summary>
        protected void updateGrid()
        {
            bool oldBlock = blockChangeEvent;
            blockChangeEvent = true;
            for (int c = 0; c < Document.ShownSegmentInfos.Count; ++c)
            {
                updateGridAtRow(c);
            }
            blockChangeEvent = oldBlock;
        }

        /// <summary>
        /// Virtual hook, empty in this class, called by updateGrid for each shown row index.
        /// </summary>
        protected virtual void updateGridAtRow(int index)
        {
        }

        /// <summary>
        /// Null when rowIndex is not below ShownSegmentInfos.Count; negative indexes are not
        /// expected.
        /// </summary>
        protected SegmentCheckDisplayInfo getInfoByRowIndex(Int32 rowIndex)
        {
            if (Document.ShownSegmentInfos.Count <= rowIndex)
            {
                return null;
            }

            return Document.ShownSegmentInfos[rowIndex];
        }

        /// <summary>
        /// The single mapping from column Name to entry value; CellValueNeeded and sorting both use
        /// it. The index column's Name is "Index". Any other name throws, so a new grid column
        /// needs a case here.
        /// </summary>
        private IComparable getInfoPropertyByColumnName(SegmentCheckDisplayInfo info, string columnName)
        {
            switch (columnName)
            {
                case "Index": return info.Index;
                case "dgvDocumentNameTextBoxColumn": return info.DocumentName;
                case "dgvRowNumberTextBoxColumn": return info.DiplayedRowNumber;
                case "dgwColumnDisplaySegmentSourceOrTarget": return info.SourceOrTarget;
                case "dgwColumnDisplaySegmentTextWithTags": return info.TextOfSegmentWithTags;
                case "dgvCodeTextBoxColumn": return info.Code;
                case "dgvDescriptionTextBoxColumn": return info.Description;
                case "ignoreDataGridViewCheckBoxColumn": return info.Ignore;
                case "segmentInfoTypeDataGridViewImageColumn": return info.InfoType;
                default:
                    throw new Exception("Unknown column name. Please extend the switch case as needed.");
            }
        }

        /// <summary>
        /// Clears the location header and numbers ShownSegmentInfos from 1 in list order, so three
        /// entries get 1, 2 and 3. It then repopulates the grid and tries to reselect the previous
        /// entry. A warning appears when the document has more entries than it shows, and row 0 is
        /// selected if nothing else is.
        /// </summary>
        public virtual void UpdateShownData()
        {
            lblLocationValue.Text = "";
            setDocumentQualifiedNameAndTooltipWithContext("", "");

            bool blockOld = blockChangeEvent;
            blockChangeEvent = true;

            SegmentCheckDisplayInfo siOld = SelectedSegmentInfo;
            int index = 1;
            foreach (SegmentCheckDisplayInfo si in Document.ShownSegmentInfos)
            {
                si.Index = index;
                index += 1;
            }

            populateAndUpdateGrid();

            if (siOld != null)
            {
                showItem(siOld);
            }

            blockChangeEvent = blockOld;

            if (Document.MoreUndisplayed)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.DisplayLimitReached", null), Document.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if (dgvInfoList.Rows.Count != 0 && dgvInfoList.SelectedRows.Count == 0)
            {
                dgvInfoList.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Supplies each cell value on demand. Rows without an entry stay empty. Document name
        /// cells also get trimming and a tooltip, and the image column's value is replaced by
        /// getRowImage.
        /// </summary>
        private void dgvInfoList_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            SegmentCheckDisplayInfo info = getInfoByRowIndex(e.RowIndex);
            if(info == null) return;

            string columnName = dgvInfoList.Columns[e.ColumnIndex].Name;
            e.Value = getInfoPropertyByColumnName(info, columnName);

            if (columnName == "dgvDocumentNameTextBoxColumn")
            {
                handleTrimmingAndTooltipping(e.RowIndex);
            }

            if (columnName == "segmentInfoTypeDataGridViewImageColumn")
            {
                e.Value = getRowImage(e.RowIndex);
            }
        }

        /// <summary>
        /// Skipped in TM resolve mode. Otherwise the entry's display name is trimmed to the cell's
        /// width and font. The tooltip with DocumentName is set only when the entry has a FullPath.
        /// </summary>
        private void handleTrimmingAndTooltipping(int rowIndex)
        {
            if(Document.IsTMResolve)
            {
                return;
            }

            SegmentCheckDisplayInfo info = getInfoByRowIndex(rowIndex);
            DataGridViewRow row = dgvInfoList.Rows[rowIndex];

            DataGridViewCell cell = row.Cells[dgvDocumentNameTextBoxColumn.Name];
            info.SetTrimmedName(cell.Size.Width, cell.Style.Font);
            if (info.FullPath != null)
                cell.ToolTipText = info.DocumentName;
        }

        /// <summary>
        /// Virtual hook that returns no image in this class, so the type column stays blank.
        /// </summary>
        protected virtual Image getRowImage(int rowIndex)
        {
            return null;
        }

        /// <summary>
        /// Builds a copy-path menu only for document name cells outside TM resolve mode and off the
        /// header row. The entry must have a FullPath, and a menu already provided is kept. A new
        /// menu replaces and disposes the previous one. The relative-path item appears only when
        /// the two paths differ.
        /// </summary>
        private void dgvInfoList_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            if (dgvInfoList.Columns[e.ColumnIndex].Name != dgvDocumentNameTextBoxColumn.Name)
            {
                return;
            }

            if (Document.IsTMResolve)
            {
                return;
            }

            if (e.RowIndex == -1)
                return;

            SegmentCheckDisplayInfo selectedInfo = getInfoByRowIndex(e.RowIndex);
            if (selectedInfo.FullPath == null || e.ContextMenuStrip != null)
                return;

            string absolutePath = selectedInfo.FullPath;
            string relativePath = selectedInfo.DocumentName;

            if (documentNameMenu != null)
            {
                documentNameMenu.Dispose();
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            documentNameMenu = menu;
            // Each click handler captures its own local path, so the menu copies the paths of the
            // row it was built for.
            menu.Items.Add(string.Format(copyAbsolute, absolutePath), null, (_, __) => { Clipboard.SetText(absolutePath); });

            if (absolutePath != relativePath)
            {
                menu.Items.Add(string.Format(copyRelative, relativePath), null, (_, __) => { Clipboard.SetText(relativePath); });
            }

            e.ContextMenuStrip = menu;
        }

        /// <summary>
        /// Adds Ascending for a column seen for the first time, so the first sort on any column
        /// ascends.
        /// </summary>
        private SortOrder getSortDirection(string columnName)
        {
            if (!sortDirections.ContainsKey(columnName))
            {
                sortDirections.Add(columnName, SortOrder.Ascending);
            }

            return sortDirections[columnName];
        }

        /// <summary>
        /// Precondition: the column already has an entry, which getSortDirection creates during
        /// compareInfos and setDataGridViewSortGlyph.
        /// </summary>
        private void toggleSortDirection(string columnName)
        {
            sortDirections[columnName] = sortDirections[columnName] == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
        }

        /// <summary>
        /// Set by each header click and read by compareInfos while CustomSort runs.
        /// </summary>
        private DataGridViewColumn sortColumn;

        /// <summary>
        /// Sorts both entry lists by the clicked column using its stored direction, refreshes the
        /// grid and sets the glyph to that direction. It then flips the direction for the next
        /// click. The image column is not sortable. Example: the first click on Code sorts
        /// ascending, shows an ascending glyph and stores Descending, so the second click sorts
        /// descending.
        /// </summary>
        private void dgvInfoList_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            sortColumn = dgvInfoList.Columns[e.ColumnIndex];
            if (sortColumn.Name == "segmentInfoTypeDataGridViewImageColumn")
            {
                return;
            }

            Document.ShownSegmentInfos.CustomSort<SegmentCheckDisplayInfo>((x, y) => { return compareInfos(x, y); });
            Document.SegmentCheckDiplayInfos.CustomSort<SegmentCheckDisplayInfo>((x, y) => { return compareInfos(x, y); });

            updateGrid();
            setDataGridViewSortGlyph(sortColumn);
            toggleSortDirection(sortColumn.Name);
            dgvInfoList.Refresh();
            // The current edits are flushed first, because the forced rebuild below skips its own
            // flush and would discard them.
            flushCurrentRow();
            onSegmentInfoSelected(true); // when one of the columns is sorted the TM/TERM main control must synchronize with the currently selected row e.g.
        }

        /// <summary>
        /// Compares the clicked column's values and multiplies the result by -1 when descending:
        /// Code "A" against "B" gives a negative value ascending and a positive one descending.
        /// </summary>
        private int compareInfos(SegmentCheckDisplayInfo x, SegmentCheckDisplayInfo y)
        {
            int direction = (getSortDirection(sortColumn.Name) == SortOrder.Ascending) ? 1 : -1;
            string columnName = sortColumn.Name;

            IComparable infoPropertyX = getInfoPropertyByColumnName(x, columnName);
            IComparable infoPropertyY = getInfoPropertyByColumnName(y, columnName);

            return infoPropertyX.CompareTo(infoPropertyY) * direction;
        }

        /// <summary>
        /// Only the sorted column shows a glyph, set to its current direction; every other column's
        /// glyph is cleared.
        /// </summary>
        private void setDataGridViewSortGlyph(DataGridViewColumn sortedColumn)
        {
            foreach (DataGridViewColumn column in dgvInfoList.Columns)
            {
                if (column.Name != sortedColumn.Name)
                {
                   column.HeaderCell.SortGlyphDirection = SortOrder.None;
                }
                else
                {
                    column.HeaderCell.SortGlyphDirection = getSortDirection(sortedColumn.Name);
                }
            }
        }

        /// <summary>
        /// Restores the user's saved splitter distance, then starts saving every later move.
        /// </summary>
        private void initSplitContainer()
        {
            splitContainer.SplitterDistance = UserApplicationData.Instance.SegmentInfoListingControlSplitterDistance;
            splitContainer.SplitterMoved += OnSplitContainerSplitterMoved;
        }

        /// <summary>
        /// Detached in Dispose so the splitter no longer writes to user data once the control is
        /// gone.
        /// </summary>
        private void uninitSplitContainer()
        {
            splitContainer.SplitterMoved -= OnSplitContainerSplitterMoved;
        }

        /// <summary>
        /// Saves each new splitter position at once, so the next control instance starts with it.
        /// </summary>
        private void OnSplitContainerSplitterMoved(object sender, SplitterEventArgs e)
        {
            UserApplicationData.Instance.SegmentInfoListingControlSplitterDistance = splitContainer.SplitterDistance;
        }

        #region Fields - public

        /// <summary>
        /// This is the Mouse Superbridge. It provides a fake Mouse Capture functionality.
        /// It listens to MouseDown, MouseMove and MouseUp messages, and then it forwards these messages to the
        /// control that has captured the mouse - this may not be the control where the mouse is currently hovering
        /// over.
        /// Use this object if your control may capture the mouse! If this is used, and you're not the one who captures
        /// the mouse, it does not matter - in this case the mouse messages will arrive as usual to your control.
        /// However, if someone else has fake-captured the mouse, then your control will not receive any MouseDown (Up, Move)
        /// messages if the mouse goes outside of your visible area, and then returns - if not using this object.
        /// Thus, you'll not be able to release the mouse capture, since you've never seen the button up message.
        /// Note that .NET does not allow more than one real capture at the same time, so we had to simulate it - thus
        /// the name "fake capture".
        /// Also - the event arguments of the mouse messages are not correct, but that still suffices for most usages.<br>
        /// The only exception to the above rule is when another app or a system control has explicitly captured the mouse. In
        /// this case, the mouse events are not being broadcasted. Also, mouse events from processes that are _not_ MouseSB enabled
        /// are not broadcasted. (Sorry about this.)
        /// </summary>
        public SBH                  SBH
        {
            get
            {
                return _SBH;
            }
        }
        #endregion

        #region Fields - private
        /// <summary>
        /// Created first in the constructor and exposed through the SBH property; translationRow is
        /// added to it in doCreateOrUpdateTranslationRow and removed in doDisposeTranslationRow.
        /// </summary>
        private SBH
                            _SBH;
        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout: a gradient panel filling the control holds a header row, with
        /// location, document name and previous/next links, above a horizontal split container. The
        /// top pane holds the editor panel and the command bar, and the bottom pane the grid. The
        /// grid runs in virtual mode with single full-row selection, programmatic editing and no
        /// row headers. Column Names set here must match the cases in getInfoPropertyByColumnName.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SegmentInfoListingControlEx));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tlpRow = new System.Windows.Forms.TableLayoutPanel();
            this.gradientPanel = new RentaZo.Controls.GradientPanel();
            this.tlpContent = new System.Windows.Forms.TableLayoutPanel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblDocumentQualifiedName = new RentaZo.Controls.PathTrimmingLabel();
            this.lblLocation = new System.Windows.Forms.Label();
            this.lblLocationValue = new System.Windows.Forms.Label();
            this.panelItemActions = new System.Windows.Forms.Panel();
            this.lblShortcutNext = new System.Windows.Forms.Label();
            this.lblShortcutPrevious = new System.Windows.Forms.Label();
            this.lnkNext = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkPrevious = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.panelRow = new System.Windows.Forms.Panel();
            this.lblNoSegment2 = new System.Windows.Forms.Label();
            this.lblNoSegment = new System.Windows.Forms.Label();
            this.dgvInfoList = new System.Windows.Forms.DataGridView();
            this.segmentInfoTypeDataGridViewImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.panelCommands = new System.Windows.Forms.Panel();
            this.btnCommitTM = new System.Windows.Forms.Button();
            this.lblShortcutConfirmWithoutUpdate = new System.Windows.Forms.Label();
            this.lnkConfirmWithoutUpdate = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutConfirm = new System.Windows.Forms.Label();
            this.lnkConfirm = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.lblDocumentQualifiedNameTooltipWithContext = new RentaZo.Controls.PathContextControl(this.components);
            this.dgvIndexTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvDocumentNameTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvRowNumberTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgwColumnDisplaySegmentTextWithTags = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgwColumnDisplaySegmentSourceOrTarget = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvCodeTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvDescriptionTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ignoreDataGridViewCheckBoxColumn = new RentaZo.Controls.DataGridViewDisableCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.tlpRow.SuspendLayout();
            this.gradientPanel.SuspendLayout();
            this.tlpContent.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.panelItemActions.SuspendLayout();
            this.panelRow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInfoList)).BeginInit();
            this.panelCommands.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1MinSize = 80;
            this.splitContainer.Panel2MinSize = 80;
            this.splitContainer.Size = new System.Drawing.Size(708, 500);
            this.splitContainer.SplitterDistance = 100;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tlpRow);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.dgvInfoList);
            // 
            // tlpRow
            // 
            this.tlpRow.ColumnCount = 1;
            this.tlpRow.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRow.Controls.Add(this.panelCommands, 0, 1);
            this.tlpRow.Controls.Add(this.panelRow, 0, 0);
            this.tlpRow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpRow.Location = new System.Drawing.Point(0, 0);
            this.tlpRow.Name = "tlpRow";
            this.tlpRow.RowCount = 2;
            this.tlpRow.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRow.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpRow.Size = new System.Drawing.Size(708, 80);
            // 
            // gradientPanel
            // 
            this.gradientPanel.BackEndColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.gradientPanel.BackStartColor = System.Drawing.Color.FromArgb(223, 228, 240);
            this.gradientPanel.Controls.Add(this.tlpContent);
            this.gradientPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
            this.gradientPanel.GradientOrientation = System.Windows.Forms.Orientation.Vertical;
            this.gradientPanel.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel.Name = "gradientPanel";
            this.gradientPanel.Size = new System.Drawing.Size(708, 500);
            this.gradientPanel.TabIndex = 0;
            // 
            // tlpContent
            // 
            this.tlpContent.BackColor = System.Drawing.Color.Transparent;
            this.tlpContent.ColumnCount = 1;
            this.tlpContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpContent.Controls.Add(this.pnlHeader, 0, 0);
            this.tlpContent.Controls.Add(this.splitContainer, 0, 1);
            this.tlpContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpContent.Location = new System.Drawing.Point(0, 0);
            this.tlpContent.Name = "tlpContent";
            this.tlpContent.RowCount = 2;
            this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpContent.Size = new System.Drawing.Size(708, 500);
            this.tlpContent.TabIndex = 53;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblDocumentQualifiedName);
            this.pnlHeader.Controls.Add(this.lblLocation);
            this.pnlHeader.Controls.Add(this.lblLocationValue);
            this.pnlHeader.Controls.Add(this.panelItemActions);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHeader.Location = new System.Drawing.Point(1, 1);
            this.pnlHeader.Margin = new System.Windows.Forms.Padding(1);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(706, 80);
            this.pnlHeader.TabIndex = 44;
            // 
            // lblDocumentQualifiedName
            // 
            this.lblDocumentQualifiedName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDocumentQualifiedName.BackColor = System.Drawing.Color.Transparent;
            this.lblDocumentQualifiedName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDocumentQualifiedName.Location = new System.Drawing.Point(359, 4);
            this.lblDocumentQualifiedName.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblDocumentQualifiedName.Name = "lblDocumentQualifiedName";
            this.lblDocumentQualifiedName.Path = null;
            this.lblDocumentQualifiedName.Size = new System.Drawing.Size(0, 16);
            this.lblDocumentQualifiedName.TabIndex = 53;
            this.lblDocumentQualifiedName.UseMnemonic = false;
            // 
            // lblLocation
            // 
            this.lblLocation.BackColor = System.Drawing.Color.Transparent;
            this.lblLocation.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLocation.Location = new System.Drawing.Point(0, 4);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(112, 20);
            this.lblLocation.TabIndex = 44;
            this.lblLocation.Text = "Location";
            // 
            // lblLocationValue
            // 
            this.lblLocationValue.AutoSize = true;
            this.lblLocationValue.BackColor = System.Drawing.Color.Transparent;
            this.lblLocationValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLocationValue.Location = new System.Drawing.Point(116, 4);
            this.lblLocationValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblLocationValue.Name = "lblLocationValue";
            this.lblLocationValue.Size = new System.Drawing.Size(0, 16);
            this.lblLocationValue.TabIndex = 46;
            // 
            // panelItemActions
            // 
            this.panelItemActions.BackColor = System.Drawing.Color.FromArgb(255, 247, 207);
            this.panelItemActions.Controls.Add(this.lblShortcutNext);
            this.panelItemActions.Controls.Add(this.lblShortcutPrevious);
            this.panelItemActions.Controls.Add(this.lnkNext);
            this.panelItemActions.Controls.Add(this.lnkPrevious);
            this.panelItemActions.Location = new System.Drawing.Point(0, 24);
            this.panelItemActions.Name = "panelItemActions";
            this.panelItemActions.Size = new System.Drawing.Size(352, 54);
            this.panelItemActions.TabIndex = 52;
            // 
            // lblShortcutNext
            // 
            this.lblShortcutNext.Location = new System.Drawing.Point(288, 0);
            this.lblShortcutNext.Name = "lblShortcutNext";
            this.lblShortcutNext.Size = new System.Drawing.Size(20, 15);
            this.lblShortcutNext.TabIndex = 58;
            this.lblShortcutNext.Text = "[no shortcut]";
            // 
            // lblShortcutPrevious
            // 
            this.lblShortcutPrevious.Location = new System.Drawing.Point(136, 0);
            this.lblShortcutPrevious.Name = "lblShortcutPrevious";
            this.lblShortcutPrevious.Size = new System.Drawing.Size(20, 15);
            this.lblShortcutPrevious.TabIndex = 57;
            this.lblShortcutPrevious.Text = "[no shortcut]";
            // 
            // lnkNext
            // 
            this.lnkNext.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkNext.BackColor = System.Drawing.Color.Transparent;
            this.lnkNext.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkNext.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkNext.LinkArea = new System.Windows.Forms.LinkArea(0, 18);
            this.lnkNext.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkNext.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkNext.Location = new System.Drawing.Point(176, 0);
            this.lnkNext.Name = "lnkNext";
            this.lnkNext.Size = new System.Drawing.Size(112, 18);
            this.lnkNext.TabIndex = 53;
            this.lnkNext.TabStop = true;
            this.lnkNext.Text = "Move to next item";
            this.lnkNext.UseCompatibleTextRendering = true;
            this.lnkNext.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkNext.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNext_LinkClicked);
            // 
            // lnkPrevious
            // 
            this.lnkPrevious.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkPrevious.BackColor = System.Drawing.Color.Transparent;
            this.lnkPrevious.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkPrevious.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkPrevious.LinkArea = new System.Windows.Forms.LinkArea(0, 22);
            this.lnkPrevious.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkPrevious.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkPrevious.Location = new System.Drawing.Point(0, 0);
            this.lnkPrevious.Name = "lnkPrevious";
            this.lnkPrevious.Size = new System.Drawing.Size(136, 18);
            this.lnkPrevious.TabIndex = 52;
            this.lnkPrevious.TabStop = true;
            this.lnkPrevious.Text = "Move to previous item";
            this.lnkPrevious.UseCompatibleTextRendering = true;
            this.lnkPrevious.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkPrevious.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkPrevious_LinkClicked);
            // 
            // panelRow
            // 
            this.panelRow.BackColor = System.Drawing.Color.Transparent;
            this.panelRow.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelRow.Controls.Add(this.lblNoSegment2);
            this.panelRow.Controls.Add(this.lblNoSegment);
            this.panelRow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRow.Location = new System.Drawing.Point(1, 83);
            this.panelRow.Margin = new System.Windows.Forms.Padding(1);
            this.panelRow.Name = "panelRow";
            this.panelRow.Size = new System.Drawing.Size(706, 106);
            this.panelRow.TabIndex = 42;
            // 
            // lblNoSegment2
            // 
            this.lblNoSegment2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoSegment2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNoSegment2.Location = new System.Drawing.Point(0, 44);
            this.lblNoSegment2.Name = "lblNoSegment2";
            this.lblNoSegment2.Size = new System.Drawing.Size(702, 44);
            this.lblNoSegment2.TabIndex = 1;
            this.lblNoSegment2.Text = "The segment may have been split or joined with another one, or the document's current filtering does not include it.";
            this.lblNoSegment2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblNoSegment
            // 
            this.lblNoSegment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoSegment.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNoSegment.Location = new System.Drawing.Point(0, 0);
            this.lblNoSegment.Name = "lblNoSegment";
            this.lblNoSegment.Size = new System.Drawing.Size(702, 44);
            this.lblNoSegment.TabIndex = 0;
            this.lblNoSegment.Text = "No segment to show.";
            this.lblNoSegment.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // dgvInfoList
            // 
            this.dgvInfoList.AllowUserToAddRows = false;
            this.dgvInfoList.AllowUserToDeleteRows = false;
            this.dgvInfoList.AllowUserToResizeRows = false;
            this.dgvInfoList.AutoGenerateColumns = false;
            this.dgvInfoList.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            this.dgvInfoList.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgvInfoList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvInfoList.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dgvInfoList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInfoList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvIndexTextBoxColumn,
            this.dgvDocumentNameTextBoxColumn,
            this.dgvRowNumberTextBoxColumn,
            this.dgwColumnDisplaySegmentSourceOrTarget,
            this.dgwColumnDisplaySegmentTextWithTags,
            this.dgvCodeTextBoxColumn,
            this.dgvDescriptionTextBoxColumn,
            this.ignoreDataGridViewCheckBoxColumn,
            this.segmentInfoTypeDataGridViewImageColumn});
            this.dgvInfoList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvInfoList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvInfoList.GridColor = System.Drawing.Color.Lavender;
            this.dgvInfoList.Location = new System.Drawing.Point(1, 221);
            this.dgvInfoList.Margin = new System.Windows.Forms.Padding(1);
            this.dgvInfoList.MultiSelect = false;
            this.dgvInfoList.Name = "dgvInfoList";
            this.dgvInfoList.RowHeadersVisible = false;
            this.dgvInfoList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvInfoList.Size = new System.Drawing.Size(706, 278);
            this.dgvInfoList.TabIndex = 43;
            this.dgvInfoList.CellContextMenuStripNeeded += new System.Windows.Forms.DataGridViewCellContextMenuStripNeededEventHandler(this.dgvInfoList_CellContextMenuStripNeeded);
            this.dgvInfoList.VirtualMode = true;
            this.dgvInfoList.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvInfoList_CellValueNeeded);
            this.dgvInfoList.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvInfoList_CellMouseClick);
            this.dgvInfoList.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvInfoList_ColumnHeaderMouseClick);
            // 
            // segmentInfoTypeDataGridViewImageColumn
            // 
            this.segmentInfoTypeDataGridViewImageColumn.FillWeight = 30F;
            this.segmentInfoTypeDataGridViewImageColumn.HeaderText = "";
            this.segmentInfoTypeDataGridViewImageColumn.Name = "segmentInfoTypeDataGridViewImageColumn";
            this.segmentInfoTypeDataGridViewImageColumn.ReadOnly = true;
            this.segmentInfoTypeDataGridViewImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.segmentInfoTypeDataGridViewImageColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.segmentInfoTypeDataGridViewImageColumn.Width = 30;
            // 
            // panelCommands
            // 
            this.panelCommands.BackColor = System.Drawing.Color.FromArgb(255, 247, 207);
            this.panelCommands.Controls.Add(this.btnCommitTM);
            this.panelCommands.Controls.Add(this.lblShortcutConfirmWithoutUpdate);
            this.panelCommands.Controls.Add(this.lnkConfirmWithoutUpdate);
            this.panelCommands.Controls.Add(this.lblShortcutConfirm);
            this.panelCommands.Controls.Add(this.lnkConfirm);
            this.panelCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCommands.Location = new System.Drawing.Point(1, 191);
            this.panelCommands.Margin = new System.Windows.Forms.Padding(1);
            this.panelCommands.Name = "panelCommands";
            this.panelCommands.Size = new System.Drawing.Size(706, 28);
            this.panelCommands.TabIndex = 49;
            // 
            // btnCommitTM
            // 
            this.btnCommitTM.BackColor = System.Drawing.SystemColors.Control;
            this.btnCommitTM.Location = new System.Drawing.Point(5, 3);
            this.btnCommitTM.Name = "btnCommitTM";
            this.btnCommitTM.Size = new System.Drawing.Size(110, 23);
            this.btnCommitTM.TabIndex = 65;
            this.btnCommitTM.Text = "Commit";
            this.btnCommitTM.UseVisualStyleBackColor = false;
            this.btnCommitTM.Click += new System.EventHandler(this.btnCommitTM_Click);
            // 
            // lblShortcutConfirmWithoutUpdate
            // 
            this.lblShortcutConfirmWithoutUpdate.Location = new System.Drawing.Point(681, 7);
            this.lblShortcutConfirmWithoutUpdate.Name = "lblShortcutConfirmWithoutUpdate";
            this.lblShortcutConfirmWithoutUpdate.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutConfirmWithoutUpdate.TabIndex = 64;
            this.lblShortcutConfirmWithoutUpdate.Text = "[no shortcut]";
            // 
            // lnkConfirmWithoutUpdate
            // 
            this.lnkConfirmWithoutUpdate.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkConfirmWithoutUpdate.BackColor = System.Drawing.Color.Transparent;
            this.lnkConfirmWithoutUpdate.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkConfirmWithoutUpdate.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkConfirmWithoutUpdate.LinkArea = new System.Windows.Forms.LinkArea(0, 23);
            this.lnkConfirmWithoutUpdate.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkConfirmWithoutUpdate.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkConfirmWithoutUpdate.Location = new System.Drawing.Point(533, 7);
            this.lnkConfirmWithoutUpdate.Name = "lnkConfirmWithoutUpdate";
            this.lnkConfirmWithoutUpdate.Size = new System.Drawing.Size(148, 18);
            this.lnkConfirmWithoutUpdate.TabIndex = 63;
            this.lnkConfirmWithoutUpdate.TabStop = true;
            this.lnkConfirmWithoutUpdate.Text = "Confirm without update";
            this.lnkConfirmWithoutUpdate.UseCompatibleTextRendering = true;
            this.lnkConfirmWithoutUpdate.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkConfirmWithoutUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkConfirmWithoutUpdate_LinkClicked);
            // 
            // lblShortcutConfirm
            // 
            this.lblShortcutConfirm.Location = new System.Drawing.Point(513, 7);
            this.lblShortcutConfirm.Name = "lblShortcutConfirm";
            this.lblShortcutConfirm.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutConfirm.TabIndex = 62;
            this.lblShortcutConfirm.Text = "[no shortcut]";
            // 
            // lnkConfirm
            // 
            this.lnkConfirm.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkConfirm.BackColor = System.Drawing.Color.Transparent;
            this.lnkConfirm.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkConfirm.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkConfirm.LinkArea = new System.Windows.Forms.LinkArea(0, 8);
            this.lnkConfirm.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkConfirm.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkConfirm.Location = new System.Drawing.Point(453, 7);
            this.lnkConfirm.Name = "lnkConfirm";
            this.lnkConfirm.Size = new System.Drawing.Size(60, 18);
            this.lnkConfirm.TabIndex = 61;
            this.lnkConfirm.TabStop = true;
            this.lnkConfirm.Text = "Confirm";
            this.lnkConfirm.UseCompatibleTextRendering = true;
            this.lnkConfirm.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkConfirm.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkConfirm_LinkClicked);
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Magenta;
            this.images.Images.SetKeyName(0, "resolved");
            this.images.Images.SetKeyName(1, "error");
            this.images.Images.SetKeyName(2, "warning");
            // 
            // dgvIndexTextBoxColumn
            // 
            this.dgvIndexTextBoxColumn.DataPropertyName = "Index";
            this.dgvIndexTextBoxColumn.HeaderText = "#";
            this.dgvIndexTextBoxColumn.Name = "Index";
            this.dgvIndexTextBoxColumn.ReadOnly = true;
            this.dgvIndexTextBoxColumn.Width = 30;
            // 
            // dgvDocumentNameTextBoxColumn
            // 
            this.dgvDocumentNameTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvDocumentNameTextBoxColumn.DataPropertyName = "TrimmedName";
            this.dgvDocumentNameTextBoxColumn.FillWeight = 35F;
            this.dgvDocumentNameTextBoxColumn.HeaderText = "Document";
            this.dgvDocumentNameTextBoxColumn.Name = "dgvDocumentNameTextBoxColumn";
            this.dgvDocumentNameTextBoxColumn.ReadOnly = true;
            // 
            // dgvRowNumberTextBoxColumn
            // 
            this.dgvRowNumberTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dgvRowNumberTextBoxColumn.DataPropertyName = "DiplayedRowNumber";
            this.dgvRowNumberTextBoxColumn.HeaderText = "Row";
            this.dgvRowNumberTextBoxColumn.Name = "dgvRowNumberTextBoxColumn";
            this.dgvRowNumberTextBoxColumn.ReadOnly = true;
            this.dgvRowNumberTextBoxColumn.Width = 40;
            // 
            // dgwColumnDisplaySegmentSourceOrTarget
            // 
            this.dgwColumnDisplaySegmentSourceOrTarget.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dgwColumnDisplaySegmentSourceOrTarget.DataPropertyName = "SourceOrTarget";
            this.dgwColumnDisplaySegmentSourceOrTarget.HeaderText = "Found in";
            this.dgwColumnDisplaySegmentSourceOrTarget.Name = "dgwColumnDisplaySegmentSourceOrTarget";
            this.dgwColumnDisplaySegmentSourceOrTarget.ReadOnly = true;
            this.dgwColumnDisplaySegmentSourceOrTarget.Width = 80;
            // 
            // dgwColumnDisplaySegmentTextWithTags
            // 
            this.dgwColumnDisplaySegmentTextWithTags.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgwColumnDisplaySegmentTextWithTags.DataPropertyName = "TextOfSegmentWithTags";
            this.dgwColumnDisplaySegmentTextWithTags.FillWeight = 120F;
            this.dgwColumnDisplaySegmentTextWithTags.HeaderText = "Context";
            this.dgwColumnDisplaySegmentTextWithTags.Name = "dgwColumnDisplaySegmentTextWithTags";
            this.dgwColumnDisplaySegmentTextWithTags.ReadOnly = true;
            // 
            // dgvCodeTextBoxColumn
            // 
            this.dgvCodeTextBoxColumn.DataPropertyName = "Code";
            this.dgvCodeTextBoxColumn.HeaderText = "Code";
            this.dgvCodeTextBoxColumn.Name = "dgvCodeTextBoxColumn";
            this.dgvCodeTextBoxColumn.ReadOnly = true;
            this.dgvCodeTextBoxColumn.Width = 70;
            // 
            // dgvDescriptionTextBoxColumn
            // 
            this.dgvDescriptionTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvDescriptionTextBoxColumn.DataPropertyName = "Description";
            this.dgvDescriptionTextBoxColumn.HeaderText = "Description";
            this.dgvDescriptionTextBoxColumn.Name = "dgvDescriptionTextBoxColumn";
            this.dgvDescriptionTextBoxColumn.ReadOnly = true;
            // 
            // ignoreDataGridViewCheckBoxColumn
            // 
            this.ignoreDataGridViewCheckBoxColumn.DataPropertyName = "Ignore";
            this.ignoreDataGridViewCheckBoxColumn.HeaderText = "Ignore";
            this.ignoreDataGridViewCheckBoxColumn.Name = "ignoreDataGridViewCheckBoxColumn";
            this.ignoreDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ignoreDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ignoreDataGridViewCheckBoxColumn.Width = 84;
            // 
            // SegmentInfoListingControlEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gradientPanel);
            this.Name = "SegmentInfoListingControlEx";
            this.Size = new System.Drawing.Size(708, 500);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.tlpRow.ResumeLayout(false);
            this.tlpRow.PerformLayout();
            this.ResumeLayout(false);
            this.gradientPanel.ResumeLayout(false);
            this.tlpContent.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.panelItemActions.ResumeLayout(false);
            this.panelRow.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInfoList)).EndInit();
            this.panelCommands.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
