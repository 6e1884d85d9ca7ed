/*
 * Shows an image-localization document as an editable grid of image items, with a zoomable preview
 * of the active row's image file below it. The grid is bound through a data binder that is created
 * once the document attaches. Entering a row flushes and saves the previous row, then loads the
 * new image on a worker task, and a version counter drops any load that finishes late. Commands
 * reach the same handlers from the command table, the link labels and a context menu, and each
 * flushes grid edits first. Lock/unlock flips an item's flag and adds or strips a localized line
 * in its instruction.
 */
using Bridarix.Utils.Delegates;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.Properties;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Project;
using MouseSB;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Project.ImageLocalization;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.ImageLocalization
{
    [System.ComponentModel.DesignerCategory("UserControl")]
    public class ImageLocalizationControl :
        DocumentControl, ISegmentPairSourceControlEx, IEditableControlEx, ISB
    {

        /// <summary>
        /// Pairs a decoded image with the memory stream it was read from. Image.FromStream needs
        /// its stream to stay open for as long as the image is used, so the two are created
        /// together and released together.
        /// </summary>
        private class DisplayedImage
        {
            public MemoryStream Stream { get; set; }
            public Image Image { get; set; }

            /// <summary>
            /// Disposes the stream and then the image. Both calls tolerate null, so an instance
            /// with only one member set can still be released.
            /// </summary>
            public void Release()
            {
                Stream?.Dispose();
                Image?.Dispose();
            }
        }

        /// <summary>
        /// Created in InitImageTranscribingGrid, so it is null until the document attaches.
        /// UpdateView checks for that null; FlushAndSave and the row handlers use the binder
        /// directly.
        /// </summary>
        private ImageTranscribingGridDataBinder dataBinder;

        /// <summary>
        /// The image currently shown in pbImage. Only setImageAndDisposePrevious replaces it, and
        /// it releases the old instance when it does.
        /// </summary>
        private DisplayedImage displayedImage;

        /// <summary>
        /// Incremented at the start of every image load. A load whose captured value no longer
        /// matches when it completes is thrown away. Example: row A is entered and gets version 1,
        /// then row B gets version 2; if A's file finishes reading last, 1 != 2, so A's image is
        /// released and B's stays on screen.
        /// </summary>
        private int imageLoadVersion;

        /// <summary>
        /// The last control the mouse moved over, as seen by OnMouseMsg in the tunnelling phase.
        /// OnFilteredMouseWheelEvent forwards wheel input only when this is the grid.
        /// </summary>
        private Control controlToScroll = null;

        #region ISB
        private SBH _SBH;
        #endregion
        /// <summary>
        /// Natural pixel size of the loaded image, used as the base for zooming. Both are zero
        /// until the first image loads, and btnResize_Click checks for zero before dividing by
        /// them.
        /// </summary>
        private int imageWidth;
        private int imageHeight;
        /// <summary>
        /// False while resizeAndAlignImage is changing pbImage's size, so the resulting SizeChanged
        /// events do not call it again. It also starts false, so size changes during designer setup
        /// are ignored.
        /// </summary>
        private bool resize = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlImage;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.Panel pnlZoom;
        private System.Windows.Forms.TrackBar tbZoom;
        private System.Windows.Forms.Panel pnlTranscriptions;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Button btnResize;
        private System.Windows.Forms.Panel pnlScroll;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Panel pnlCommands;
        private System.Windows.Forms.CheckBox cbHideLockedRows;
        private ImageTranscribingGrid grid;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.TableLayoutPanel tblHeader;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.Label lblTranscript;
        private System.Windows.Forms.Label lblInstructions;
        protected System.Windows.Forms.Label lblShortcutLockUnlock;
        protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkLockUnlock;
        protected System.Windows.Forms.Label lblShortcutSelectAllRows;
        protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkSelectAllRows;
        protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkOpen;
        protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkImport;
        protected RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkExport;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripTranscribingGrid;
        private System.Windows.Forms.ToolStripMenuItem m_Copy;
        private System.Windows.Forms.ToolStripMenuItem m_Cut;
        private System.Windows.Forms.ToolStripMenuItem m_Paste;
        private System.Windows.Forms.ToolStripMenuItem m_SelectAll;
        private System.Windows.Forms.ToolStripMenuItem m_SelectAllSegments;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem m_LockUnlock;
        private System.Windows.Forms.ToolStripMenuItem m_ExportPackage;
        private System.Windows.Forms.ToolStripMenuItem m_ImportPackage;
        private System.Windows.Forms.ToolStripMenuItem m_OpenTranslationDocument;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Order matters here. The SBH helper is created first, InitializeComponent builds the
        /// child controls, and only then can texts be localized, the grid registered with SBH and
        /// the grid's events wired. Binding the grid to data waits for OnDocumentAttached, because
        /// no document exists yet.
        /// </summary>
        public ImageLocalizationControl()
        {
            _SBH = new MouseSB.SBH(this);

            this.InitializeComponent();

            // Replaces the designer's literal texts with localized ones, which is why this call
            // comes after InitializeComponent.
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            btnResize.BackgroundImage = RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.Fit);
            toolTip1.SetToolTip(btnResize, RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.ZoomToFit.ToolTip"));

            grid.ContextMenuStrip = contextMenuStripTranscribingGrid;

            // The control is registered with the window's command manager before InitCommandTable
            // fills this control's own binding table.
            CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this);
            this.InitCommandTable();

            SBH.AddControlToSB(grid);
            grid.RowEnter += this.onRowEnter;
            grid.GridNavigationKey += this.onGridNavigationKey;
            grid.PosFormatChanged += this.onPosFormatChanged;
            grid.SelectionChanged += this.onSelectionChanged;
            grid.ColumnChanged += this.onColumnChanged;
            grid.ForceSaveActiveRow += this.onForceSaveActiveRow;
            grid.LockedChanged += this.grid_LockedChanged;
        }

        /// <summary>
        /// Expects the document to hold at least one image. First() throws
        /// InvalidOperationException on an empty list, and the grid's source language is taken from
        /// that first image.
        /// </summary>
        protected override void OnDocumentAttached()
        {
            base.OnDocumentAttached();
            
            grid.SrcLang = new Language(Document.Images.First().SourceLangCode);

            Document.SetImageLocalizationControl(this);

            // Runs last so the binder is built against a document that already knows this control.
            InitImageTranscribingGrid();
        }

        /// <summary>
        /// Builds a new binder on every call. It is called on attach, and again when hiding locked
        /// rows changes an empty list. The grid starts with the transcription (source) column
        /// active.
        /// </summary>
        private void InitImageTranscribingGrid()
        {
            this.dataBinder = new ImageTranscribingGridDataBinder(this.Document);
            this.dataBinder.ItemSaved += this.dataBinder_ItemSaved;
            grid.DataBinder = this.dataBinder;
            grid.ActiveColumn = SourceOrTarget.Source;
        }

        /// <summary>
        /// Raised by the binder after it saves. Edits still sitting in grid cells are pushed into
        /// the items before the view is redrawn, so the redraw does not overwrite them with stale
        /// values.
        /// </summary>
        private void dataBinder_ItemSaved()
        {
            FlushAllEditedData();
            UpdateView();
        }

        /// <summary>
        /// Restores the saved splitter position only if it leaves more than Panel2MinSize for the
        /// image panel; otherwise the image panel is clamped to its minimum. Example: Height 520,
        /// Panel2MinSize 25. A saved value of 480 leaves 40, which is more than 25, so 480 is used.
        /// A saved value of 500 leaves 20, so the distance becomes 495.
        /// </summary>
        private void ImageLocalizationControl_Load(object sender, EventArgs e)
        {
            int normalLocationY = UserApplicationData.Instance.ImageLocaControlSplitterLocation;
            if (splitContainer.Height - normalLocationY > splitContainer.Panel2MinSize)
            {
                splitContainer.SplitterDistance = UserApplicationData.Instance.ImageLocaControlSplitterLocation;
            }
            else
            {
                splitContainer.SplitterDistance = splitContainer.Height - splitContainer.Panel2MinSize;
            }

            // Subscribed only after the distance is restored, so the restore itself is not written
            // back as a user move.
            splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(splitContainer_SplitterMoved);

            // Setting Checked raises CheckedChanged when the value differs from the designer
            // default, and that handler applies the hide-locked filter.
            cbHideLockedRows.Checked = UserApplicationData.Instance.ImageLocaControlHideLockedImages;

            // Runs on Load, after the shortcut labels were filled in InitCommandTable and the
            // texts were localized, so the preferred widths it uses match the final text.
            doArrangeTopCommandPanel();
        }

        /// <summary>
        /// The tag insertion and tag management commands are bound to the default handler and then
        /// disabled straight away, because this view offers no inline tags (SupportedInlineTags is
        /// null). The view's own commands are bound by string id to its handlers.
        /// </summary>
        protected override void InitCommandTable()
        {
            // do not call base

            // formatting commands
            base.addFormatDefaultCommandBindings();

            // cut/copy/paste
            base.addCutCopyPasteDefaultCommandBindings();
            
            // tag insertion
            base.addCommandBindingWithDefaultHandler(AppCommands.ShortInlineTags, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.MediumInlineTags, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.FilteredInlineTags, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.LongInlineTags, false);

            // tag management commands
            base.addCommandBindingWithDefaultHandler(AppCommands.ReorderTags, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.CopyNextTagSequence, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.InsertNewInlineTag, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.InsertShortcutTag, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.QuickInsertTag, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.EditInlineTag, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.TagInsertionMode, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.InsertAllTag, false);

            safeSetEnabledCommandBinding(AppCommands.ShortInlineTags, false);
            safeSetEnabledCommandBinding(AppCommands.MediumInlineTags, false);
            safeSetEnabledCommandBinding(AppCommands.FilteredInlineTags, false);
            safeSetEnabledCommandBinding(AppCommands.LongInlineTags, false);
            safeSetEnabledCommandBinding(AppCommands.ReorderTags, false);
            safeSetEnabledCommandBinding(AppCommands.CopyNextTagSequence, false);
            safeSetEnabledCommandBinding(AppCommands.InsertNewInlineTag, false);
            safeSetEnabledCommandBinding(AppCommands.InsertShortcutTag, false);
            safeSetEnabledCommandBinding(AppCommands.QuickInsertTag, false);
            safeSetEnabledCommandBinding(AppCommands.EditInlineTag, false);
            safeSetEnabledCommandBinding(AppCommands.TagInsertionMode, false);
            safeSetEnabledCommandBinding(AppCommands.InsertAllTag, false);


            base.addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsLeft, false);
            base.addCommandBindingWithDefaultHandler(AppCommands.MoveSelectedWordsRight, false);
            // "SelectAllSegments" selects grid rows, while AppCommands.SelectAll below selects the
            // text inside the active edit box.
            this.commandBindingTable["SelectAllSegments"] = new CommandBinding("SelectAllSegments", new CommandBinding.CommandHandler(this.onSelectAllRows), false);

            // other
            this.commandBindingTable[AppCommands.SelectAll] = new CommandBinding(AppCommands.SelectAll, new CommandBinding.CommandHandler(this.onSelectAllText), false);

            // These ids are the same strings the shortcut loop below matches to update the labels
            // and menu items.
            this.commandBindingTable["LockUnlock"] = new CommandBinding("LockUnlock", new CommandBinding.CommandHandler(this.onLockUnlock), false);
            this.commandBindingTable["ExportPackage"] = new CommandBinding("ExportPackage", new CommandBinding.CommandHandler(this.onExportPackage), false);
            this.commandBindingTable["ImportPackage"] = new CommandBinding("ImportPackage", new CommandBinding.CommandHandler(this.onImportPackage), false);

            this.commandBindingTable["OpenTranslationDocument"] = new CommandBinding("OpenTranslationDocument", new CommandBinding.CommandHandler(this.onOpenDocument), false);

            // update the shortcuts now (late binding)
            KeyboardShortcutDataEx shortcutDataEx = CommandManager.Instance.CommandShortcutManager.CommandShortcutList;
            // Copies the user's current shortcut keys onto the link labels and the context-menu
            // items. A command with no entry in the list keeps the designer's defaults, for
            // example the "[no shortcut]" label text.
            foreach (CommandShortcutItem shortcutItem in shortcutDataEx.CommandItems)
            {
                if (shortcutItem.CommandId == "LockUnlock")
                {
                    lblShortcutLockUnlock.Text = "[" + shortcutItem.ShortcutKey.ToString() + "]"; ;
                    m_LockUnlock.ShortcutKeys = (System.Windows.Forms.Keys)shortcutItem.ShortcutKey.CombinedKeys;
                }
                else if (shortcutItem.CommandId == "SelectAllSegments")
                {
                    lblShortcutSelectAllRows.Text = "[" + shortcutItem.ShortcutKey.ToString() + "]"; ;
                    m_SelectAllSegments.ShortcutKeys = (System.Windows.Forms.Keys)shortcutItem.ShortcutKey.CombinedKeys;
                }
                else if (shortcutItem.CommandId == "Copy")
                {
                    m_Copy.ShortcutKeys = (System.Windows.Forms.Keys)shortcutItem.ShortcutKey.CombinedKeys;
                }
                else if (shortcutItem.CommandId == "Cut")
                {
                    m_Cut.ShortcutKeys = (System.Windows.Forms.Keys)shortcutItem.ShortcutKey.CombinedKeys;
                }
                else if (shortcutItem.CommandId == "Paste")
                {
                    m_Paste.ShortcutKeys = (System.Windows.Forms.Keys)shortcutItem.ShortcutKey.CombinedKeys;
                }
                else if (shortcutItem.CommandId == "OpenTranslationDocument")
                {
                    m_OpenTranslationDocument.ShortcutKeys = (System.Windows.Forms.Keys)shortcutItem.ShortcutKey.CombinedKeys;
                }
            }

            // Reapplies the edit menu states, which also disables the tag commands once more.
            this.UpdateEditMenuStates();
        }

        /// <summary>
        /// Basic formatting is offered only while the transcription (source) column is active; the
        /// instruction column gets none.
        /// </summary>
        public override bool SupportsBasicFormatting
        {
            get
            {
                return this.grid.ActiveColumn == SourceOrTarget.Source;

            }
        }

        /// <summary>
        /// Same rule as SupportsBasicFormatting: super/subscript is available only in the source
        /// column.
        /// </summary>
        public override bool SupportsSuperSubScript
        {
            get
            {
                return this.grid.ActiveColumn == SourceOrTarget.Source;
            }
        }

        /// <summary>
        /// Runs the default handler first and then turns the tag commands off again, so they stay
        /// disabled in this view on every update.
        /// </summary>
        protected override void UpdateEditMenuStates()
        {
            DefaultCommandHandler.Instance.UpdateEditMenuStates(this);

            this.SetMenuVisibility();

            // disable other stuff
            safeSetEnabledCommandBinding(AppCommands.ShortInlineTags, false);
            safeSetEnabledCommandBinding(AppCommands.MediumInlineTags, false);
            safeSetEnabledCommandBinding(AppCommands.FilteredInlineTags, false);
            safeSetEnabledCommandBinding(AppCommands.LongInlineTags, false);
            safeSetEnabledCommandBinding(AppCommands.InsertShortcutTag, false);
            safeSetEnabledCommandBinding(AppCommands.QuickInsertTag, false);
            safeSetEnabledCommandBinding(AppCommands.ReorderTags, false);
            safeSetEnabledCommandBinding(AppCommands.CopyNextTagSequence, false);
            safeSetEnabledCommandBinding(AppCommands.InsertNewInlineTag, false);
            safeSetEnabledCommandBinding(AppCommands.EditInlineTag, false);
            safeSetEnabledCommandBinding(AppCommands.TagInsertionMode, false);
            safeSetEnabledCommandBinding(AppCommands.InsertAllTag, false);
        }

        /// <summary>
        /// Builds a new list of seven page names on each get, so a caller that changes the list
        /// does not affect later calls.
        /// </summary>
        public override List<string> ForceHiddenRibbonPageName
        {
            get
            {
                return new List<string>() { "rpTranslation", "rpTermExtraction", "rpReview", "rpTB", "rpTM", "rpMuses", "rpLiveDocs" };
            }
        }

        /// <summary>
        /// Clears the picture box and releases the displayed image and its stream before the base
        /// class closes the document.
        /// </summary>
        protected override bool OnClose(bool closeApp)
        {
            this.setImageAndDisposePrevious(null);

            return base.OnClose(closeApp);
        }

        /// <summary>
        /// A direct cast of the base document, so it throws InvalidCastException if a document of
        /// another type is attached.
        /// </summary>
        public ImageLocalizationDocument Document
        {
            get
            {
                return (ImageLocalizationDocument)base.document;
            }
        }

        /// <summary>
        /// With no grid the getter reports Source. The setter does nothing without an active row;
        /// otherwise it moves focus into that row's cell and refreshes the format menus, because
        /// formatting support depends on the active column.
        /// </summary>
        public SourceOrTarget ActiveColumn
        {
            get
            {
                return (grid == null) ? SourceOrTarget.Source : grid.ActiveColumn;
            }
            set
            {
                if (grid != null && grid.ActiveRow != null)
                {
                    grid.ActiveColumn = value;
                    grid.ActiveRow.FocusItem();
                    this.UpdateFormatMenuStates();
                }
            }
        }

        /// <summary>
        /// Does nothing before the binder exists, that is, before the document attaches.
        /// </summary>
        public override void UpdateView()
        {
            if (dataBinder == null)
            {
                return;
            }
            dataBinder.UpdateView();
        }

        /// <summary>
        /// Order matters: cell edits are pushed into the items first so that the binder's save
        /// includes them.
        /// </summary>
        public void FlushAndSave()
        {
            FlushAllEditedData();
            dataBinder.ForceSaveData();
        }

        /// <summary>
        /// Returns without action once the grid is gone or disposed, for example during teardown.
        /// </summary>
        public void FlushAllEditedData()
        {
            if (grid == null || grid.IsDisposed)
            {
                return;
            }
            grid.FlushAllEditedData();
        }

        /// <summary>
        /// Rebuilds the grid and keeps the active row index within range. Example: 5 images with
        /// row 4 active, one removed, gives min(3, 4) = 3. With no images left the index is -1 and
        /// the preview is cleared.
        /// </summary>
        internal void RefreshTranscribingGrid()
        {
            grid.Rebuild(Math.Min(Document.Images.Count - 1, grid.ActiveRowNum));

            if (!Document.Images.Any())
            {
                setImageAndDisposePrevious(null);
            }
        }

        /// <summary>
        /// Returns the selected rows' items with the active row's item appended last unless it is
        /// already selected. An ActiveRowNum of -1 means there is no active row, so only the
        /// selection counts. Example: rows 1 and 3 selected, row 2 active, gives items 1, 3, 2.
        /// </summary>
        List<ImageItem> getSelectedImages()
        {
            var result = new List<ImageItem>();
            foreach (int selectedRow in grid.Sel1.SelectedRowIndexes())
            {
                result.Add(dataBinder[selectedRow]);
            }
            if (grid.ActiveRowNum >= 0)
            {
                ImageItem activeImage = this.dataBinder[grid.ActiveRowNum];
                if (!result.Contains(activeImage))
                {
                    result.Add(activeImage);
                }
            }

            return result;
        }

        #region ISB Members

        public SBH SBH
        {
            get
            {
                return this._SBH;
            }
        }

        /// <summary>
        /// Reacts to mouse events.
        /// </summary>
        /// <param name="sender">The control that the event is related to.</param>
        /// <param name="e">The event arguments.</param>
        /// <param name="m">Describes the event.</param>
        /// <param name="sink">True, if the event is handled in tunnelling direction.</param>
        public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
        {
            // Records only mouse moves in the tunnelling phase. Returning false lets every message
            // continue to its normal handling.
            if (sink)
            {
                if (m == Msg.Move)
                {
                    this.controlToScroll = sender as Control;
                }
            }
            return false;
        }

        /// <summary>
        /// Reacts to the MouseLeave event.
        /// </summary>
        /// <param name="sender">The control that the event is related to.</param>
        /// <returns>always returns false</returns>
        public bool OnMouseLeft(object sender)
        {
            return false;
        }

        /// <summary>
        /// Forwards the wheel only when the mouse last moved over the grid control itself. It
        /// always returns false.
        /// </summary>
        protected override bool OnFilteredMouseWheelEvent(MouseEventArgs e)
        {
            if (this.controlToScroll == null)
            {
                return false;
            }

            if (this.controlToScroll == this.grid)
            {
                this.grid.OnMouseWheelEvent(e);
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Leaving the control commits all pending edits. This is skipped while disposing, when the
        /// grid may already be torn down.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            if (!this.Disposing)
            {
                this.FlushAndSave();
            }
        }

        private void onPosFormatChanged()
        {
            this.UpdateFormatMenuStates();
        }



        /// <summary>
        /// Handles no navigation keys; returning false leaves every key to the grid's own handling.
        /// </summary>
        private bool onGridNavigationKey(KeyEventArgs e, bool test)
        {
            return false;
        }

        private void onSelectionChanged()
        {
            base.UpdateCommandUI();
        }

        /// <summary>
        /// Switching between the transcription and instruction cells saves the active row, but only
        /// when FlushRow reports that the content changed.
        /// </summary>
        private async void onColumnChanged()
        {
            base.UpdateCommandUI();

            onPosFormatChanged();

            if (grid.FlushRow(grid.ActiveRowNum))
            {
                await dataBinder.ForceSaveDataAsync(grid.ActiveRowNum);
            }
        }

        /// <summary>
        /// Ignores re-entry into the same row. An oldRowNum of -1 means no row was active before,
        /// so nothing is flushed. The old row's save is awaited before the new image starts
        /// loading.
        /// </summary>
        private async void onRowEnter(int oldRowNum)
        {
            if (oldRowNum == grid.ActiveRowNum)
            {
                return;
            }

            // storing the edited content in the grid to the datasource
            bool changedContent = false;
            if (oldRowNum != -1 && (oldRowNum != grid.ActiveRowNum))
            {
                changedContent = grid.FlushRow(oldRowNum);
            }

            base.UpdateCommandUI();

            onPosFormatChanged();

            if (changedContent)
            {
                await dataBinder.ForceSaveDataAsync(oldRowNum);
            }

            // Loads the image for the row that is now active; a later row change supersedes this
            // load through imageLoadVersion.
            await loadAndDisplayImage();
        }

        /// <summary>
        /// Reads the active row's path on the UI thread and then awaits the file read. Missing or
        /// unreadable files and data that is not an image (Image.FromStream throws
        /// ArgumentException) give null, which clears the preview rather than failing.
        /// </summary>
        private async Task loadAndDisplayImage()
        {
            int version = ++imageLoadVersion;
            DisplayedImage image;
            try
            {
                image = await getImageFromFile(dataBinder[grid.ActiveRowNum].FilePath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                image = null;
            }
            // A newer load has started meanwhile, so this result no longer belongs to the active row.
            if (version != imageLoadVersion)
            {
                image?.Release();
                return;
            }
            setImageAndDisposePrevious(image);
            if (image == null)
            {
                return;
            }

            // pbImage.Image is image.Image at this point, so these are the new image's natural
            // dimensions, which feed the zoom calculation.
            imageHeight = pbImage.Image.Height;
            imageWidth = pbImage.Image.Width;
            resizeAndAlignImage();
        }

        /// <summary>
        /// Reads the whole file into memory on a pool thread, so the UI thread does not block on
        /// disk access. The stream stays open inside the result for the image's lifetime.
        /// Exceptions come back through the await to the catch in loadAndDisplayImage.
        /// </summary>
        private async Task<DisplayedImage> getImageFromFile(string path)
        {
            DisplayedImage res = await Task.Factory.StartNew<DisplayedImage>(() =>
            {
                DisplayedImage result = new DisplayedImage();
                var bytes = File.ReadAllBytes(path);
                result.Stream = new MemoryStream(bytes);
                result.Image = Image.FromStream(result.Stream);
                return result;
            });

            return res;
        }

        /// <summary>
        /// Saves the active row and only then refreshes the command UI, so command states reflect
        /// the saved data.
        /// </summary>
        private async void onForceSaveActiveRow()
        {
            await SaveActiveRowAsync();

            base.UpdateCommandUI();
        }

        /// <summary>
        /// Toggles the lock on the active row's item, not on the sender. When hide-locked is on,
        /// the sender is removed from the visible list.
        /// </summary>
        private void grid_LockedChanged(ImageItem sender, bool locked)
        {
            grid.FlushRow(grid.ActiveRowNum);
            ImageItem activeItem = grid.ActiveRow.Data;

            string lockedString = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.LockedDoNotLocalize");

            // setting instruction
            if (!activeItem.Locked)
            {
                if (activeItem.Instruction != null && activeItem.Instruction.FinalView.Length > 0)
                {
                    activeItem.Instruction = SegmentBuilder.InsertString(activeItem.Instruction,
                        "\r\n" + lockedString, activeItem.Instruction.FinalView.Length, false, false, false, false, false);
                }
                else
                {
                    activeItem.Instruction = SegmentBuilder.CreateFromString(lockedString);
                }
            }
            else
            {
                // Unlocking keeps the text before the last line break, dropping whatever follows
                // it. Example: "Keep logo\r\nLOCKED" has the break at 9, so the result is "Keep
                // logo". An index of 0 or -1 (no earlier text) empties the instruction.
                int index = activeItem.Instruction.FinalText.StoredText.LastIndexOf("\r\n");
                if (index > 0)
                {
                    activeItem.Instruction = SegmentBuilder.Subsegment(activeItem.Instruction, 0, index);
                }
                else
                {
                    activeItem.Instruction = Segment.Empty;
                }
            }

            // The flag is flipped after the text edit, because the branch above was chosen from
            // the old value.
            activeItem.Locked = !activeItem.Locked;

            // With hide-locked on, the row leaves the list immediately. The rebuild keeps the
            // active index within range, and the preview is cleared if no rows remain.
            if (cbHideLockedRows.Checked)
            {
                Document.Images.Remove(sender);
                grid.Rebuild(Math.Min(Document.Images.Count - 1, grid.ActiveRowNum));
                if (!Document.Images.Any())
                {
                    setImageAndDisposePrevious(null);
                }
            }

            UpdateView();
            UpdateCommandUI();
            UpdateEditMenuStates();
            // Forces a full redraw after the normal view and command refresh, so the lock state
            // and the instruction text show at once.
            dataBinder.ForceUpdateView();
        }

        #region commands

        /// <summary>
        /// Flushes first so the active cell's edits are kept when the selection changes. It returns
        /// true to report the command as handled.
        /// </summary>
        private bool onSelectAllRows()
        {
            this.FlushAllEditedData();
            this.grid.Sel1.SelectAll();
            this.onSelectionChanged();

            return true;
        }

        /// <summary>
        /// Calls ACKill on the active edit box and then selects all of its text. It returns true
        /// even when no edit box is active.
        /// </summary>
        private bool onSelectAllText()
        {
            if (this.ActiveEditBox != null)
            {
                this.ActiveEditBox.ACKill();
                this.ActiveEditBox.SelectAllText();
            }

            return true;
        }

        /// <summary>
        /// Accepts one existing .zip file; cancelling returns false. The dialog is disposed before
        /// the import job runs with a progress form owned by the parent form, and the view is
        /// refreshed afterwards.
        /// </summary>
        private bool onImportPackage()
        {
            this.FlushAllEditedData();

            string fileName;
            using (var fileOpenDialog = new OpenFileDialog())
            {
                fileOpenDialog.Multiselect = false;
                fileOpenDialog.CheckFileExists = true;
                fileOpenDialog.CheckPathExists = true;
                fileOpenDialog.RestoreDirectory = true;
                fileOpenDialog.ShowHelp = false;
                fileOpenDialog.DereferenceLinks = true;
                fileOpenDialog.Filter = "*.zip|*.zip";

                if (fileOpenDialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                fileName = fileOpenDialog.FileName;
            }

            LocalImageLocalizationPackImportJob packImportJob = new LocalImageLocalizationPackImportJob(fileName, this.Document.ProjectDocument);
            ClientJobExecuter.ExecuteWithProgressForm(packImportJob, this.ParentForm);

            dataBinder.UpdateView();

            return true;
        }

        /// <summary>
        /// Gathers the DocumentInfos of every selected image, plus the active one, into a single
        /// list for the package job.
        /// </summary>
        private bool onExportPackage()
        {
            this.FlushAllEditedData();

            var selectedImages = getSelectedImages();
            var selectedDocs = new List<DocumentInfo>();
            selectedImages.ForEach(image => selectedDocs.AddRange(image.DocumentInfos));
            LocalImageLocalizationPackExportJob.CreateLocalizationPackage(selectedDocs, Document.ProjectDocument, this.ParentForm);

            dataBinder.UpdateView();

            return true;
        }

        /// <summary>
        /// Applies the same instruction edit and flag flip as grid_LockedChanged to each selected
        /// image independently, so a mixed selection swaps states: locked images unlock and
        /// unlocked ones lock. Rows are not removed here even with hide-locked on. An empty
        /// selection returns false.
        /// </summary>
        private bool onLockUnlock()
        {
            this.FlushAllEditedData();
            var selectedImages = getSelectedImages();
            if (!selectedImages.Any())
            {
                return false;
            }

            foreach (var image in selectedImages)
            {
                string lockedString = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.LockedDoNotLocalize");

                // setting instruction
                if (!image.Locked)
                {
                    if (image.Instruction != null && image.Instruction.FinalView.Length > 0)
                    {
                        image.Instruction = SegmentBuilder.InsertString(image.Instruction,
                            "\r\n" + lockedString, image.Instruction.FinalView.Length, false, false, false, false, false);
                    }
                    else
                    {
                        image.Instruction = SegmentBuilder.CreateFromString(lockedString);
                    }
                }
                else
                {
                    int index = image.Instruction.FinalText.StoredText.LastIndexOf("\r\n");
                    if (index > 0)
                    {
                        image.Instruction = SegmentBuilder.Subsegment(image.Instruction, 0, index);
                    }
                    else
                    {
                        image.Instruction = Segment.Empty;
                    }
                }

                image.Locked = !image.Locked;
            }

            UpdateView();
            UpdateCommandUI();
            UpdateEditMenuStates();
            dataBinder.ForceUpdateView();

            return true;
        }

        /// <summary>
        /// Saves before opening other documents, then opens the translation document for every
        /// DocumentInfo of each selected image. It returns true even when nothing is selected.
        /// </summary>
        private bool onOpenDocument()
        {
            FlushAndSave();
            var selectedImages = getSelectedImages();
            if (selectedImages.Count <= 0)
            {
                return true;
            }
            
            foreach (var image in selectedImages)
            {
                foreach (var docInfo in image.DocumentInfos)
                {
                    Document.ProjectDocument.ShowTranslationDocument(Document.ProjectDocument.TranslationInfos[docInfo.DocumentGuid]);
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// The link labels call the command handlers directly and ignore their return values.
        /// </summary>
        private void lnkSelectAllRows_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onSelectAllRows();
        }

        private void lnkLockUnlock_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onLockUnlock();
        }

        private void lnkExport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onExportPackage();
        }

        private void lnkImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onImportPackage();
        }

        private void lnkOpen_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            onOpenDocument();
        }

        /// <summary>
        /// Flushes and saves the active row whether or not FlushRow reports a change, unlike
        /// onColumnChanged.
        /// </summary>
        public async Task SaveActiveRowAsync()
        {
            // storing the edited content in the grid to the datasource
            grid.FlushRow(grid.ActiveRowNum);
            await dataBinder.ForceSaveDataAsync(grid.ActiveRowNum);
        }

        /// <summary>
        /// Changing the zoom value re-lays out the image at the new scale.
        /// </summary>
        private void tbZoom_ValueChanged(object sender, EventArgs e)
        {
            resizeAndAlignImage();
        }

        /// <summary>
        /// A new viewport size changes the centering offsets, so the image is re-aligned.
        /// </summary>
        private void pnlScroll_SizeChanged(object sender, EventArgs e)
        {
            resizeAndAlignImage();
        }

        /// <summary>
        /// Reacts only to size changes made from outside resizeAndAlignImage; its own Width and
        /// Height assignments happen while resize is false.
        /// </summary>
        private void pbImage_SizeChanged(object sender, EventArgs e)
        {
            if (resize)
            {
                resizeAndAlignImage();
            }
        }

        /// <summary>
        /// Computes the fit percentage for each axis and takes the smaller one. Example: a 688x232
        /// panel and a 1376x464 image give 50 and 50, so the zoom is 50. A 200x100 image gives 344
        /// and 232, which caps at 150. Setting Value raises ValueChanged, which redraws when the
        /// value changes.
        /// </summary>
        private void btnResize_Click(object sender, EventArgs e)
        {
            if (imageWidth == 0 || imageHeight == 0)
            {
                return;
            }

            int resizeWidth = 100 * pnlScroll.Width / imageWidth;
            int resizeHeight = 100 * pnlScroll.Height / imageHeight;

            // TrackBar.Value throws when set outside Minimum..Maximum, so the fit value is capped
            // at 150 and raised to the trackbar minimum.
            tbZoom.Value = Math.Max(tbZoom.Minimum, Math.Min(resizeWidth, resizeHeight) > 150 ? 150 : Math.Min(resizeWidth, resizeHeight));
        }

        /// <summary>
        /// Scales the image by the zoom percentage using integer division and centers it in
        /// pnlScroll. Offsets are clamped at 0 when the image is larger than the panel, so
        /// AutoScroll can reach the whole image. Example: an 800x600 image at 50 becomes 400x300;
        /// in a 688x232 panel Left = 144 and Top = -34, which clamps to 0.
        /// </summary>
        private void resizeAndAlignImage()
        {
            resize = false;

            pbImage.Height = imageHeight * tbZoom.Value / 100;
            pbImage.Width = imageWidth * tbZoom.Value / 100;
            pbImage.Left = (pnlScroll.Width - pbImage.Width) / 2;
            pbImage.Top = (pnlScroll.Height - pbImage.Height) / 2;
            if (pbImage.Top < 0)
            {
                pbImage.Top = 0;
            }
            if (pbImage.Left < 0)
            {
                pbImage.Left = 0;
            }

            resize = true;
        }

        /// <summary>
        /// Persists the option, then records whether any locked images exist and whether the list
        /// had rows, before HideLockedRows is set. Without locked images nothing needs rebuilding.
        /// An empty list gets a fresh binder; otherwise the selection is cleared and the grid
        /// rebuilt with the active index kept in range.
        /// </summary>
        private void cbHideLockedRows_CheckedChanged(object sender, EventArgs e)
        {
            UserApplicationData.Instance.ImageLocaControlHideLockedImages = cbHideLockedRows.Checked;

            var hasLockedImages = Document.OriginalImages.Any(i => i.Locked);
            var hadImages = Document.Images.Any();
            
            Document.HideLockedRows = cbHideLockedRows.Checked;
           
            if (hasLockedImages)
            {
                if (!hadImages)
                {
                    InitImageTranscribingGrid();
                }
                else
                {
                    grid.Sel1.ClearSelection();
                    grid.Rebuild(Math.Min(Document.Images.Count - 1, grid.ActiveRowNum));
                }

                if (!Document.Images.Any())
                {
                    // Clears the preview when the filter leaves no rows, so no image of a hidden
                    // item stays on screen.
                    setImageAndDisposePrevious(null);
                }
            }
        }

        /// <summary>
        /// Sizes each link to its text and places each shortcut label directly after its link. The
        /// three right-hand links then start 20 px past the widest left-hand item. Example: rights
        /// of 126, 150 and 120 give startX 170.
        /// </summary>
        private void doArrangeTopCommandPanel()
        {
            lnkSelectAllRows.Width = lnkSelectAllRows.PreferredWidth;
            lblShortcutSelectAllRows.Left = lnkSelectAllRows.Right;
            lblShortcutSelectAllRows.Width = lblShortcutSelectAllRows.PreferredWidth;

            lnkLockUnlock.Width = lnkLockUnlock.PreferredWidth;
            lblShortcutLockUnlock.Left = lnkLockUnlock.Right;
            lblShortcutLockUnlock.Width = lblShortcutLockUnlock.PreferredWidth;

            int startX = Math.Max(Math.Max(cbHideLockedRows.Right, lblShortcutLockUnlock.Right), lblShortcutSelectAllRows.Right);
            startX += 20;

            lnkExport.Left = startX;
            lnkExport.Width = lnkExport.PreferredWidth;

            lnkImport.Left = startX;
            lnkImport.Width = lnkImport.PreferredWidth;

            lnkOpen.Left = startX;
            lnkOpen.Width = lnkOpen.PreferredWidth;
        }

        /// <summary>
        /// Stores SplitY, the value Load restores.
        /// </summary>
        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            UserApplicationData.Instance.ImageLocaControlSplitterLocation = e.SplitY;
        }

        /// <summary>
        /// Also wired to pnlTranscriptions.SizeChanged. With rows, the header columns follow the
        /// first row's widths minus border offsets, and both text columns use the transcript width.
        /// With no rows, the two text columns split the remaining width equally. Example: 745 wide
        /// with column 0 at 139 gives (745 - 20 - 139) / 2 = 293 each.
        /// </summary>
        private void pnlHeader_SizeChanged(object sender, EventArgs e)
        {
            if (grid.RowCount > 0)
            {
                var row = grid.GetRow(0);
                tblHeader.ColumnStyles[0].Width = row.FileNameColumnWidth - 1;
                tblHeader.ColumnStyles[1].Width = row.TranscriptColumnWidth - 2;
                tblHeader.ColumnStyles[2].Width = row.TranscriptColumnWidth - 1;
            }
            else
            {
                int thirsOfExceptStartingColumnLength = (pnlHeader.Width - 20 - System.Convert.ToInt32(tblHeader.ColumnStyles[0].Width)) / 2;
                tblHeader.ColumnStyles[1].Width = thirsOfExceptStartingColumnLength;
                tblHeader.ColumnStyles[2].Width = thirsOfExceptStartingColumnLength;
            }
        }

        /// <summary>
        /// Returns early for the same instance so the image on display is not released. The picture
        /// box is switched to the new image before the old one is released, so it never holds a
        /// disposed image. Passing null clears the preview.
        /// </summary>
        private void setImageAndDisposePrevious(DisplayedImage newImage)
        {
            if (displayedImage == newImage)
            {
                return;
            }

            pbImage.Image = newImage?.Image;

            displayedImage?.Release();
            displayedImage = newImage;
        }

        public bool OverwriteMode { get; set; }

        // -----------------------
        // ISegmentPairSourceControlEx Members
        // -----------------------
        public IEditBox ActiveEditBox
        {
            get
            {
                return (this.grid == null || this.grid.ActiveRow == null) ? null : this.grid.ActiveRow.ActiveEB;
            }
        }

        /// <summary>
        /// Returns the active edit box only while it has keyboard focus, and null otherwise.
        /// </summary>
        public IEditBox FocusedActiveEditBox
        {
            get
            {
                if (grid == null || grid.ActiveRow == null)
                {
                    return null;
                }
                IEditBox result = grid.ActiveRow.ActiveEB;
                return (result as Control).Focused ? result : null;
            }
        }

        /// <summary>
        /// Null means this view offers no inline tags, which matches the tag commands being
        /// disabled.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<RentaZo.CoreStructures.TagDefinitionElement> SupportedInlineTags
        {
            get { return null; }
        }

        /// <summary>
        /// Requires an active row; the transcription cell serves as the source edit box.
        /// </summary>
        public IEditBox EbSource
        {
            get
            {
                return this.grid.ActiveRow.TranscriptCell;
            }
        }

        /// <summary>
        /// Requires an active row; the instruction cell serves as the target edit box.
        /// </summary>
        public IEditBox EbTarget
        {
            get
            {
                return this.grid.ActiveRow.InstructionCell;
            }
        }

        /// <summary>
        /// components owns the context menu and the tooltip, so disposing it releases both along
        /// with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: a horizontal split with the command panel, header and grid
        /// above, and the scrollable image with a vertical zoom trackbar (1 to 150, starting at
        /// 100) below. It also wires the size, link and load events used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageLocalizationControl));
            this.pnlImage = new System.Windows.Forms.Panel();
            this.pnlScroll = new System.Windows.Forms.Panel();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlZoom = new System.Windows.Forms.Panel();
            this.btnResize = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbZoom = new System.Windows.Forms.TrackBar();
            this.pnlTranscriptions = new System.Windows.Forms.Panel();
            this.grid = new RentaZo.Project.ImageLocalization.ImageTranscribingGrid();
            this.pnlCommands = new System.Windows.Forms.Panel();
            this.lnkOpen = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkImport = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkExport = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutLockUnlock = new System.Windows.Forms.Label();
            this.lnkLockUnlock = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lblShortcutSelectAllRows = new System.Windows.Forms.Label();
            this.lnkSelectAllRows = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.cbHideLockedRows = new System.Windows.Forms.CheckBox();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.tblHeader = new System.Windows.Forms.TableLayoutPanel();
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblTranscript = new System.Windows.Forms.Label();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.contextMenuStripTranscribingGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SelectAllSegments = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_LockUnlock = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ExportPackage = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ImportPackage = new System.Windows.Forms.ToolStripMenuItem();
            this.m_OpenTranslationDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlImage.SuspendLayout();
            this.pnlScroll.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnlZoom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbZoom)).BeginInit();
            this.pnlTranscriptions.SuspendLayout();
            this.pnlCommands.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.tblHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.contextMenuStripTranscribingGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlImage
            // 
            this.pnlImage.Controls.Add(this.pnlScroll);
            this.pnlImage.Controls.Add(this.panel1);
            this.pnlImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlImage.Location = new System.Drawing.Point(0, 0);
            this.pnlImage.Name = "pnlImage";
            this.pnlImage.Size = new System.Drawing.Size(745, 232);
            this.pnlImage.TabIndex = 1;
            // 
            // pnlScroll
            // 
            this.pnlScroll.AutoScroll = true;
            this.pnlScroll.Controls.Add(this.pbImage);
            this.pnlScroll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlScroll.Location = new System.Drawing.Point(0, 0);
            this.pnlScroll.Name = "pnlScroll";
            this.pnlScroll.Size = new System.Drawing.Size(688, 232);
            this.pnlScroll.TabIndex = 2;
            this.pnlScroll.SizeChanged += new System.EventHandler(this.pnlScroll_SizeChanged);
            // 
            // pbImage
            // 
            this.pbImage.Location = new System.Drawing.Point(3, 3);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(661, 245);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbImage.TabIndex = 1;
            this.pbImage.TabStop = false;
            this.pbImage.SizeChanged += new System.EventHandler(this.pbImage_SizeChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnlZoom);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(688, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(57, 232);
            this.panel1.TabIndex = 3;
            // 
            // pnlZoom
            // 
            this.pnlZoom.Controls.Add(this.btnResize);
            this.pnlZoom.Controls.Add(this.label2);
            this.pnlZoom.Controls.Add(this.label1);
            this.pnlZoom.Controls.Add(this.tbZoom);
            this.pnlZoom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlZoom.Location = new System.Drawing.Point(0, 0);
            this.pnlZoom.Name = "pnlZoom";
            this.pnlZoom.Size = new System.Drawing.Size(57, 232);
            this.pnlZoom.TabIndex = 0;
            // 
            // btnResize
            // 
            this.btnResize.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnResize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnResize.Location = new System.Drawing.Point(8, 4);
            this.btnResize.Name = "btnResize";
            this.btnResize.Size = new System.Drawing.Size(32, 29);
            this.btnResize.TabIndex = 3;
            this.toolTip1.SetToolTip(this.btnResize, "Fit to available size");
            this.btnResize.UseVisualStyleBackColor = true;
            this.btnResize.Click += new System.EventHandler(this.btnResize_Click);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "150 %";
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 210);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(24, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "0 %";
            // 
            // tbZoom
            // 
            this.tbZoom.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tbZoom.LargeChange = 15;
            this.tbZoom.Location = new System.Drawing.Point(4, 58);
            this.tbZoom.Maximum = 150;
            this.tbZoom.Minimum = 1;
            this.tbZoom.Name = "tbZoom";
            this.tbZoom.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tbZoom.Size = new System.Drawing.Size(45, 148);
            this.tbZoom.SmallChange = 5;
            this.tbZoom.TabIndex = 0;
            this.tbZoom.TickFrequency = 10;
            this.tbZoom.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.tbZoom.Value = 100;
            this.tbZoom.ValueChanged += new System.EventHandler(this.tbZoom_ValueChanged);
            // 
            // pnlTranscriptions
            // 
            this.pnlTranscriptions.Controls.Add(this.grid);
            this.pnlTranscriptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTranscriptions.Location = new System.Drawing.Point(0, 88);
            this.pnlTranscriptions.Name = "pnlTranscriptions";
            this.pnlTranscriptions.Size = new System.Drawing.Size(745, 188);
            this.pnlTranscriptions.TabIndex = 2;
            this.pnlTranscriptions.SizeChanged += new System.EventHandler(this.pnlHeader_SizeChanged);
            // 
            // grid
            // 
            this.grid.ActiveRowBehavior = RentaZo.Controls.Application.UserSettings.ActiveRowBehaviors.Stretching;
            this.grid.BackColor = System.Drawing.Color.White;
            this.grid.DisableAutoScroll = false;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(745, 188);
            this.grid.TabIndex = 2;
            // 
            // pnlCommands
            // 
            this.pnlCommands.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(228)))), ((int)(((byte)(240)))));
            this.pnlCommands.Controls.Add(this.lnkOpen);
            this.pnlCommands.Controls.Add(this.lnkImport);
            this.pnlCommands.Controls.Add(this.lnkExport);
            this.pnlCommands.Controls.Add(this.lblShortcutLockUnlock);
            this.pnlCommands.Controls.Add(this.lnkLockUnlock);
            this.pnlCommands.Controls.Add(this.lblShortcutSelectAllRows);
            this.pnlCommands.Controls.Add(this.lnkSelectAllRows);
            this.pnlCommands.Controls.Add(this.cbHideLockedRows);
            this.pnlCommands.Controls.Add(this.pnlHeader);
            this.pnlCommands.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCommands.Location = new System.Drawing.Point(0, 0);
            this.pnlCommands.Name = "pnlCommands";
            this.pnlCommands.Size = new System.Drawing.Size(745, 88);
            this.pnlCommands.TabIndex = 1;
            // 
            // lnkOpen
            // 
            this.lnkOpen.BackColor = System.Drawing.Color.Transparent;
            this.lnkOpen.Location = new System.Drawing.Point(204, 44);
            this.lnkOpen.Name = "lnkOpen";
            this.lnkOpen.Size = new System.Drawing.Size(220, 18);
            this.lnkOpen.TabIndex = 69;
            this.lnkOpen.TabStop = true;
            this.lnkOpen.Text = "Open document for translation";
            this.lnkOpen.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOpen_LinkClicked);
            // 
            // lnkImport
            // 
            this.lnkImport.BackColor = System.Drawing.Color.Transparent;
            this.lnkImport.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkImport.Location = new System.Drawing.Point(204, 24);
            this.lnkImport.Name = "lnkImport";
            this.lnkImport.Size = new System.Drawing.Size(220, 18);
            this.lnkImport.TabIndex = 68;
            this.lnkImport.TabStop = true;
            this.lnkImport.Text = "Import localized images";
            this.lnkImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkImport_LinkClicked);
            // 
            // lnkExport
            // 
            this.lnkExport.BackColor = System.Drawing.Color.Transparent;
            this.lnkExport.Location = new System.Drawing.Point(204, 4);
            this.lnkExport.Name = "lnkExport";
            this.lnkExport.Size = new System.Drawing.Size(220, 18);
            this.lnkExport.TabIndex = 67;
            this.lnkExport.TabStop = true;
            this.lnkExport.Text = "Prepare image localization pack";
            this.lnkExport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkExport_LinkClicked);
            // 
            // lblShortcutLockUnlock
            // 
            this.lblShortcutLockUnlock.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutLockUnlock.Location = new System.Drawing.Point(115, 22);
            this.lblShortcutLockUnlock.Name = "lblShortcutLockUnlock";
            this.lblShortcutLockUnlock.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutLockUnlock.TabIndex = 63;
            this.lblShortcutLockUnlock.Text = "[no shortcut]";
            // 
            // lnkLockUnlock
            // 
            this.lnkLockUnlock.BackColor = System.Drawing.Color.Transparent;
            this.lnkLockUnlock.Location = new System.Drawing.Point(4, 24);
            this.lnkLockUnlock.Name = "lnkLockUnlock";
            this.lnkLockUnlock.Size = new System.Drawing.Size(105, 18);
            this.lnkLockUnlock.TabIndex = 62;
            this.lnkLockUnlock.TabStop = true;
            this.lnkLockUnlock.Text = "Lock / unlock";
            this.lnkLockUnlock.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLockUnlock_LinkClicked);
            // 
            // lblShortcutSelectAllRows
            // 
            this.lblShortcutSelectAllRows.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblShortcutSelectAllRows.Location = new System.Drawing.Point(75, 2);
            this.lblShortcutSelectAllRows.Name = "lblShortcutSelectAllRows";
            this.lblShortcutSelectAllRows.Size = new System.Drawing.Size(20, 18);
            this.lblShortcutSelectAllRows.TabIndex = 61;
            this.lblShortcutSelectAllRows.Text = "[no shortcut]";
            // 
            // lnkSelectAllRows
            // 
            this.lnkSelectAllRows.BackColor = System.Drawing.Color.Transparent;
            this.lnkSelectAllRows.Location = new System.Drawing.Point(4, 4);
            this.lnkSelectAllRows.Name = "lnkSelectAllRows";
            this.lnkSelectAllRows.Size = new System.Drawing.Size(65, 18);
            this.lnkSelectAllRows.TabIndex = 60;
            this.lnkSelectAllRows.TabStop = true;
            this.lnkSelectAllRows.Text = "Select all";
            this.lnkSelectAllRows.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSelectAllRows_LinkClicked);
            // 
            // cbHideLockedRows
            // 
            this.cbHideLockedRows.AutoSize = true;
            this.cbHideLockedRows.Location = new System.Drawing.Point(4, 44);
            this.cbHideLockedRows.Name = "cbHideLockedRows";
            this.cbHideLockedRows.Size = new System.Drawing.Size(122, 17);
            this.cbHideLockedRows.TabIndex = 1;
            this.cbHideLockedRows.Text = " Hide locked images";
            this.cbHideLockedRows.UseVisualStyleBackColor = true;
            this.cbHideLockedRows.CheckedChanged += new System.EventHandler(this.cbHideLockedRows_CheckedChanged);
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.pnlHeader.Controls.Add(this.tblHeader);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlHeader.Location = new System.Drawing.Point(0, 64);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(745, 24);
            this.pnlHeader.TabIndex = 2;
            // 
            // tblHeader
            // 
            this.tblHeader.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Inset;
            this.tblHeader.ColumnCount = 4;
            this.tblHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 139F));
            this.tblHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 265F));
            this.tblHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 265F));
            this.tblHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblHeader.Controls.Add(this.lblFileName, 0, 0);
            this.tblHeader.Controls.Add(this.lblTranscript, 1, 0);
            this.tblHeader.Controls.Add(this.lblInstructions, 2, 0);
            this.tblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblHeader.Location = new System.Drawing.Point(0, 0);
            this.tblHeader.Name = "tblHeader";
            this.tblHeader.RowCount = 1;
            this.tblHeader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblHeader.Size = new System.Drawing.Size(745, 24);
            this.tblHeader.TabIndex = 0;
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.lblFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFileName.Location = new System.Drawing.Point(2, 2);
            this.lblFileName.Margin = new System.Windows.Forms.Padding(0);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(139, 20);
            this.lblFileName.TabIndex = 0;
            this.lblFileName.Text = "File";
            this.lblFileName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTranscript
            // 
            this.lblTranscript.AutoSize = true;
            this.lblTranscript.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.lblTranscript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTranscript.Location = new System.Drawing.Point(143, 2);
            this.lblTranscript.Margin = new System.Windows.Forms.Padding(0);
            this.lblTranscript.Name = "lblTranscript";
            this.lblTranscript.Size = new System.Drawing.Size(265, 20);
            this.lblTranscript.TabIndex = 1;
            this.lblTranscript.Text = "Transcription";
            this.lblTranscript.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblInstructions
            // 
            this.lblInstructions.AutoSize = true;
            this.lblInstructions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.lblInstructions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInstructions.Location = new System.Drawing.Point(410, 2);
            this.lblInstructions.Margin = new System.Windows.Forms.Padding(0);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(265, 20);
            this.lblInstructions.TabIndex = 2;
            this.lblInstructions.Text = "Instructions";
            this.lblInstructions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // splitContainer
            // 
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.pnlTranscriptions);
            this.splitContainer.Panel1.Controls.Add(this.pnlCommands);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.pnlImage);
            this.splitContainer.Size = new System.Drawing.Size(749, 520);
            this.splitContainer.SplitterDistance = 280;
            this.splitContainer.TabIndex = 1;
            // 
            // contextMenuStripTranscribingGrid
            // 
            this.contextMenuStripTranscribingGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_Copy,
            this.m_Cut,
            this.m_Paste,
            this.m_SelectAll,
            this.m_SelectAllSegments,
            this.toolStripSeparator2,
            this.m_LockUnlock,
            this.m_ExportPackage,
            this.m_ImportPackage,
            this.m_OpenTranslationDocument});
            this.contextMenuStripTranscribingGrid.Name = "contextMenuStripTEXCandidateGrid";
            this.contextMenuStripTranscribingGrid.Size = new System.Drawing.Size(260, 208);
            // 
            // m_Copy
            // 
            this.m_Copy.Image = ((System.Drawing.Image)(resources.GetObject("m_Copy.Image")));
            this.m_Copy.Name = "m_Copy";
            this.m_Copy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.m_Copy.Size = new System.Drawing.Size(259, 22);
            this.m_Copy.Text = "Copy";
            // 
            // m_Cut
            // 
            this.m_Cut.Image = ((System.Drawing.Image)(resources.GetObject("m_Cut.Image")));
            this.m_Cut.Name = "m_Cut";
            this.m_Cut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.m_Cut.Size = new System.Drawing.Size(259, 22);
            this.m_Cut.Text = "Cut";
            // 
            // m_Paste
            // 
            this.m_Paste.Image = ((System.Drawing.Image)(resources.GetObject("m_Paste.Image")));
            this.m_Paste.Name = "m_Paste";
            this.m_Paste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.m_Paste.Size = new System.Drawing.Size(259, 22);
            this.m_Paste.Text = "Paste";
            // 
            // m_SelectAll
            // 
            this.m_SelectAll.Name = "m_SelectAll";
            this.m_SelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.m_SelectAll.Size = new System.Drawing.Size(259, 22);
            this.m_SelectAll.Text = "Select All Text";
            // 
            // m_SelectAllSegments
            // 
            this.m_SelectAllSegments.Name = "m_SelectAllSegments";
            this.m_SelectAllSegments.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                        | System.Windows.Forms.Keys.A)));
            this.m_SelectAllSegments.Size = new System.Drawing.Size(263, 22);
            this.m_SelectAllSegments.Text = "Select All Rows";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(256, 6);
            // 
            // m_LockUnlock
            // 
            this.m_LockUnlock.Name = "m_LockUnlock";
            this.m_LockUnlock.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                        | System.Windows.Forms.Keys.L)));
            this.m_LockUnlock.Size = new System.Drawing.Size(259, 22);
            this.m_LockUnlock.Text = "Lock/Unlock Rows";
            // 
            // m_ExportPackage
            // 
            this.m_ExportPackage.Name = "m_ExportPackage";
            this.m_ExportPackage.Size = new System.Drawing.Size(259, 22);
            this.m_ExportPackage.Text = "Prepare Image Localization Package";
            // 
            // m_ImportPackage
            // 
            this.m_ImportPackage.Name = "m_ImportPackage";
            this.m_ImportPackage.Size = new System.Drawing.Size(259, 22);
            this.m_ImportPackage.Text = "Import Localized Images";
            // 
            // m_OpenTranslationDocument
            // 
            this.m_OpenTranslationDocument.Name = "m_OpenTranslationDocument";
            this.m_OpenTranslationDocument.Size = new System.Drawing.Size(263, 22);
            this.m_OpenTranslationDocument.Text = "Open Document For Translation";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "FileName";
            this.dataGridViewTextBoxColumn1.HeaderText = "File name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 149;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Transcription";
            this.dataGridViewTextBoxColumn2.FillWeight = 200F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Transcription";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 299;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Instruction";
            this.dataGridViewTextBoxColumn3.FillWeight = 200F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Instruction";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Width = 298;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "FilePath";
            this.dataGridViewTextBoxColumn4.HeaderText = "FilePath";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Visible = false;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.DataPropertyName = "Locked";
            this.dataGridViewTextBoxColumn5.HeaderText = "Locked";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Width = 124;
            // 
            // ImageLocalizationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "ImageLocalizationControl";
            this.Size = new System.Drawing.Size(749, 520);
            this.Load += new System.EventHandler(this.ImageLocalizationControl_Load);
            this.pnlImage.ResumeLayout(false);
            this.pnlScroll.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.panel1.ResumeLayout(false);
            this.pnlZoom.ResumeLayout(false);
            this.pnlZoom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbZoom)).EndInit();
            this.pnlTranscriptions.ResumeLayout(false);
            this.pnlCommands.ResumeLayout(false);
            this.pnlCommands.PerformLayout();
            this.pnlHeader.ResumeLayout(false);
            this.tblHeader.ResumeLayout(false);
            this.tblHeader.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.contextMenuStripTranscribingGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }

}
