/*
 * Provides the editor document control that hosts a translation grid, a filter/sort bar, a preview
 * pane and a results pane, and wires them to one another and to the application. The constructor
 * builds the designer layout, localizes the grid's context menu, creates the status bar labels,
 * loads status icons, lays out the windows, and subscribes to grid, results and preview events. It
 * then registers commands and listens for preference changes. Highlight display follows a
 * preference: it is applied at once when the control is visible, or flagged and applied on the
 * next VisibleChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RentaZo.Controls.EditBox;
using LSCHit = RentaZo.CoreStructures.LSCHit;
using CorpusHit = RentaZo.CoreStructures.CorpusHit;
using ITextPairProvider = RentaZo.CoreStructures.ITextPairProvider;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.GUI;
using RentaZo.Common.Localizer;
using RentaZo.Common.StatusbarHelper;
using RentaZo.Controls;
using RentaZo.ApplicationFramework.Docking;
using RentaZo.Framework;
using RentaZo.Termbase.Common;
using MouseSB;

namespace RentaZo.Translation.Legacy
{
    /// <summary>
    /// User control representing a Translation (rentaZo "Editor" document).
    /// </summary>
    [RentaZoLocalizedAttribute]
    [DesignerCategory("UserControl")]
    public partial class TranslationControl : DocumentControl, IUndoable, IComplexSearchable, ISegmentPairSourceControlEx, IEditableControlEx, ISB
    {
        private IContainer components;

        protected TranslationGridEx tgrid;
        protected TranslationResultsControl tres;

        DocumentFilterSortingControl tfilter;
        protected Panel pnlFilterGrid;
        protected RentaZo.Controls.PreviewControl tprev;

        ContextMenuStrip contextMenuStripTranslationGrid; // Context menu for the target grid
        ToolStripMenuItem m_JoinSegments;
        ToolStripMenuItem m_SplitSegments;
        ToolStripSeparator menuItem1;
        ToolStripMenuItem m_Copy;
        ToolStripMenuItem m_Cut;
        ToolStripMenuItem m_Paste;
        ToolStripSeparator menuItem2;
        ToolStripMenuItem m_CopySourceToTarget;
        ToolStripMenuItem m_CopySelectionToTarget;
        ToolStripMenuItem m_EditSource;
        ToolStripMenuItem m_RevertSource;
        ToolStripSeparator menuItem3;
        ToolStripMenuItem m_Confirm;
        ToolStripMenuItem m_ConfirmAndOverwrite;
        ToolStripMenuItem m_ConfirmWithoutUpdate;
        ToolStripMenuItem m_AddComment;
        ToolStripSeparator menuItem4;
        ToolStripMenuItem m_QuickAddTerm;
        ToolStripMenuItem m_AddTerm;
        ToolStripMenuItem m_ClearTranslations;
        ToolStripMenuItem m_PreTranslateAll;
        ToolStripMenuItem m_Concordance;
        ToolStripMenuItem m_ClearFindReplaceMarks;
        ToolStripMenuItem m_InsertAssembledHit;
        ToolStripSeparator menuItem5;
        ToolStripMenuItem m_CustomizeAppearance;
        
        Panel pnlResults;

        #region Data binding

        TranslationGridDataBinder dataBinder;

        #endregion

        #region Variables



        Crownwood.DotNetMagic.Common.VisualStyle visualStyle;	
        int tfilterHeight;

        bool closing;
        bool firstEnter;

        private bool overwriteMode;		

        /// <summary>
        /// Translation model.
        /// </summary>
        internal TranslationHitCollection translationHits;
        private int rowToFillWhenLookupFinished;
        private Bridarix.Utils.Delegates.SimpleDelegate az = null;
        bool undoListNotificationsSuppressed = false;
        bool undoUIUpdateFrozen = false;
        
        DockLayoutManager dockLayoutManager = null;
        protected Crownwood.DotNetMagic.Docking.DockingManager dockingManager;
        Crownwood.DotNetMagic.Docking.Content cachePreviewContent;
        Control controlToScroll = null;

        private List<Exception> asyncExceptions = new List<Exception>();

        private MouseSB.SBH _SBH;

        #endregion // Variables

        /// <summary>
        /// Builds the designer layout: the filter bar and grid share pnlFilterGrid, the results
        /// control sits in pnlResults, and the preview sits below the grid. The menu texts set here
        /// are overwritten by the localizer in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TranslationControl));
            this.pnlFilterGrid = new System.Windows.Forms.Panel();
            this.tfilter = new RentaZo.Translation.DocumentFilterSortingControl();
            this.tgrid = new TranslationGridEx();
            this.contextMenuStripTranslationGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_JoinSegments = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SplitSegments = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_CopySourceToTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CopySelectionToTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.m_EditSource = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RevertSource = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_Confirm = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ConfirmAndOverwrite = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ConfirmWithoutUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddComment = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ClearFindReplaceMarks = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_QuickAddTerm = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddTerm = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ClearTranslations = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PreTranslateAll = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Concordance = new System.Windows.Forms.ToolStripMenuItem();
            this.m_InsertAssembledHit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.m_CustomizeAppearance = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlResults = new System.Windows.Forms.Panel();
            this.tres = new TranslationResultsControl();
            this.tprev = new RentaZo.Controls.PreviewControl();
            this.pnlFilterGrid.SuspendLayout();
            this.tgrid.SuspendLayout();
            this.contextMenuStripTranslationGrid.SuspendLayout();
            this.pnlResults.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFilterGrid
            // 
            this.pnlFilterGrid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(228)))), ((int)(((byte)(240)))));
            this.pnlFilterGrid.Controls.Add(this.tfilter);
            this.pnlFilterGrid.Controls.Add(this.tgrid);
            this.pnlFilterGrid.Location = new System.Drawing.Point(8, 8);
            this.pnlFilterGrid.Name = "pnlFilterGrid";
            this.pnlFilterGrid.Size = new System.Drawing.Size(452, 176);
            this.pnlFilterGrid.TabIndex = 4;
            this.pnlFilterGrid.Text = "Anchor: Top ix: -1";
            // 
            // tfilter
            // 
            this.tfilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.tfilter.Location = new System.Drawing.Point(8, 8);
            this.tfilter.Name = "tfilter";
            this.tfilter.Size = new System.Drawing.Size(436, 32);
            this.tfilter.TabIndex = 3;
            // 
            // tgrid
            // 
            this.tgrid.BackColor = System.Drawing.SystemColors.Window;
            this.tgrid.HorizontalEdit = false;
            this.tgrid.HorizontalEditHeight = 1;
            this.tgrid.Location = new System.Drawing.Point(8, 44);
            this.tgrid.Name = "tgrid";
            this.tgrid.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.tgrid.Panel2Collapsed = true;
            this.tgrid.PinTM = false;
            this.tgrid.Size = new System.Drawing.Size(52, 50);
            this.tgrid.TabIndex = 0;
            // 
            // contextMenuStripTranslationGrid
            // 
            this.contextMenuStripTranslationGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_JoinSegments,
            this.m_SplitSegments,
            this.menuItem1,
            this.m_Copy,
            this.m_Cut,
            this.m_Paste,
            this.menuItem2,
            this.m_CopySourceToTarget,
            this.m_CopySelectionToTarget,
            this.m_EditSource,
            this.m_RevertSource,
            this.menuItem3,
            this.m_Confirm,
            this.m_ConfirmAndOverwrite,
            this.m_ConfirmWithoutUpdate,
            this.m_AddComment,
            this.m_ClearFindReplaceMarks,
            this.menuItem4,
            this.m_QuickAddTerm,
            this.m_AddTerm,
            this.m_ClearTranslations,
            this.m_PreTranslateAll,
            this.m_Concordance,
            this.m_InsertAssembledHit,
            this.menuItem5,
            this.m_CustomizeAppearance});
            this.contextMenuStripTranslationGrid.Name = "contextMenuStrip1";
            this.contextMenuStripTranslationGrid.Size = new System.Drawing.Size(327, 496);
            // 
            // m_JoinSegments
            // 
            this.m_JoinSegments.Image = ((System.Drawing.Image)(resources.GetObject("m_JoinSegments.Image")));
            this.m_JoinSegments.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_JoinSegments.Name = "m_JoinSegments";
            this.m_JoinSegments.ShortcutKeyDisplayString = "";
            this.m_JoinSegments.Size = new System.Drawing.Size(326, 22);
            this.m_JoinSegments.Text = "Join Segments";
            // 
            // m_SplitSegments
            // 
            this.m_SplitSegments.Image = ((System.Drawing.Image)(resources.GetObject("m_SplitSegments.Image")));
            this.m_SplitSegments.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_SplitSegments.Name = "m_SplitSegments";
            this.m_SplitSegments.ShortcutKeyDisplayString = "";
            this.m_SplitSegments.Size = new System.Drawing.Size(326, 22);
            this.m_SplitSegments.Text = "Split Segment";
            // 
            // menuItem1
            // 
            this.menuItem1.Name = "menuItem1";
            this.menuItem1.Size = new System.Drawing.Size(323, 6);
            // 
            // m_Copy
            // 
            this.m_Copy.Image = ((System.Drawing.Image)(resources.GetObject("m_Copy.Image")));
            this.m_Copy.Name = "m_Copy";
            this.m_Copy.Size = new System.Drawing.Size(326, 22);
            this.m_Copy.Text = "Copy";
            // 
            // m_Cut
            // 
            this.m_Cut.Image = ((System.Drawing.Image)(resources.GetObject("m_Cut.Image")));
            this.m_Cut.Name = "m_Cut";
            this.m_Cut.Size = new System.Drawing.Size(326, 22);
            this.m_Cut.Text = "Cut";
            // 
            // m_Paste
            // 
            this.m_Paste.Image = ((System.Drawing.Image)(resources.GetObject("m_Paste.Image")));
            this.m_Paste.Name = "m_Paste";
            this.m_Paste.Size = new System.Drawing.Size(326, 22);
            this.m_Paste.Text = "Paste";
            // 
            // menuItem2
            // 
            this.menuItem2.Name = "menuItem2";
            this.menuItem2.Size = new System.Drawing.Size(323, 6);
            // 
            // m_CopySourceToTarget
            // 
            this.m_CopySourceToTarget.Image = ((System.Drawing.Image)(resources.GetObject("m_CopySourceToTarget.Image")));
            this.m_CopySourceToTarget.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_CopySourceToTarget.Name = "m_CopySourceToTarget";
            this.m_CopySourceToTarget.ShortcutKeyDisplayString = "";
            this.m_CopySourceToTarget.Size = new System.Drawing.Size(326, 22);
            this.m_CopySourceToTarget.Text = "Copy Source To Target";
            // 
            // m_CopySelectionToTarget
            // 
            this.m_CopySelectionToTarget.Name = "m_CopySelectionToTarget";
            this.m_CopySelectionToTarget.ShortcutKeyDisplayString = "";
            this.m_CopySelectionToTarget.Size = new System.Drawing.Size(326, 22);
            this.m_CopySelectionToTarget.Text = "Copy Selection To Target";
            // 
            // m_EditSource
            // 
            this.m_EditSource.Image = ((System.Drawing.Image)(resources.GetObject("m_EditSource.Image")));
            this.m_EditSource.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_EditSource.Name = "m_EditSource";
            this.m_EditSource.ShortcutKeyDisplayString = "F2";
            this.m_EditSource.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.m_EditSource.Size = new System.Drawing.Size(326, 22);
            this.m_EditSource.Text = "Edit Source";
            // 
            // m_RevertSource
            // 
            this.m_RevertSource.Name = "m_RevertSource";
            this.m_RevertSource.Size = new System.Drawing.Size(326, 22);
            this.m_RevertSource.Text = "Revert Source To Original";
            // 
            // menuItem3
            // 
            this.menuItem3.Name = "menuItem3";
            this.menuItem3.Size = new System.Drawing.Size(323, 6);
            // 
            // m_Confirm
            // 
            this.m_Confirm.Image = ((System.Drawing.Image)(resources.GetObject("m_Confirm.Image")));
            this.m_Confirm.ImageTransparentColor = System.Drawing.Color.White;
            this.m_Confirm.Name = "m_Confirm";
            this.m_Confirm.ShortcutKeyDisplayString = "Ctrl+Enter";
            this.m_Confirm.Size = new System.Drawing.Size(326, 22);
            this.m_Confirm.Text = "Confirm";
            // 
            // m_ConfirmAndOverwrite
            // 
            this.m_ConfirmAndOverwrite.Name = "m_ConfirmAndOverwrite";
            this.m_ConfirmAndOverwrite.ShortcutKeyDisplayString = "Alt+Enter";
            this.m_ConfirmAndOverwrite.Size = new System.Drawing.Size(326, 22);
            this.m_ConfirmAndOverwrite.Text = "Confirm and Overwrite";
            // 
            // m_ConfirmWithoutUpdate
            // 
            this.m_ConfirmWithoutUpdate.Name = "m_ConfirmWithoutUpdate";
            this.m_ConfirmWithoutUpdate.ShortcutKeyDisplayString = "Ctrl+Shift+Enter";
            this.m_ConfirmWithoutUpdate.Size = new System.Drawing.Size(326, 22);
            this.m_ConfirmWithoutUpdate.Text = "Confirm Without Update";
            // 
            // m_AddComment
            // 
            this.m_AddComment.Image = ((System.Drawing.Image)(resources.GetObject("m_AddComment.Image")));
            this.m_AddComment.Name = "m_AddComment";
            this.m_AddComment.ShortcutKeyDisplayString = "";
            this.m_AddComment.Size = new System.Drawing.Size(326, 22);
            this.m_AddComment.Text = "Add Comment...";
            // 
            // m_ClearFindReplaceMarks
            // 
            this.m_ClearFindReplaceMarks.Name = "m_ClearFindReplaceMarks";
            this.m_ClearFindReplaceMarks.Size = new System.Drawing.Size(326, 22);
            this.m_ClearFindReplaceMarks.Text = "Clear Find/Replace Marks...";
            // 
            // menuItem4
            // 
            this.menuItem4.Name = "menuItem4";
            this.menuItem4.Size = new System.Drawing.Size(323, 6);
            // 
            // m_QuickAddTerm
            // 
            this.m_QuickAddTerm.Name = "m_QuickAddTerm";
            this.m_QuickAddTerm.ShortcutKeyDisplayString = "";
            this.m_QuickAddTerm.Size = new System.Drawing.Size(326, 22);
            this.m_QuickAddTerm.Text = "Quick Add Term";
            // 
            // m_AddTerm
            // 
            this.m_AddTerm.Image = ((System.Drawing.Image)(resources.GetObject("m_AddTerm.Image")));
            this.m_AddTerm.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_AddTerm.Name = "m_AddTerm";
            this.m_AddTerm.ShortcutKeyDisplayString = "";
            this.m_AddTerm.Size = new System.Drawing.Size(326, 22);
            this.m_AddTerm.Text = "Add Term...";
            // 
            // m_ClearTranslations
            // 
            this.m_ClearTranslations.Image = ((System.Drawing.Image)(resources.GetObject("m_ClearTranslations.Image")));
            this.m_ClearTranslations.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ClearTranslations.Name = "m_ClearTranslations";
            this.m_ClearTranslations.Size = new System.Drawing.Size(326, 22);
            this.m_ClearTranslations.Text = "Clear Translations...";
            // 
            // m_PreTranslateAll
            // 
            this.m_PreTranslateAll.Image = ((System.Drawing.Image)(resources.GetObject("m_PreTranslateAll.Image")));
            this.m_PreTranslateAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PreTranslateAll.Name = "m_PreTranslateAll";
            this.m_PreTranslateAll.Size = new System.Drawing.Size(326, 22);
            this.m_PreTranslateAll.Text = "Pre-Translate...";
            // 
            // m_Concordance
            // 
            this.m_Concordance.Image = ((System.Drawing.Image)(resources.GetObject("m_Concordance.Image")));
            this.m_Concordance.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_Concordance.Name = "m_Concordance";
            this.m_Concordance.ShortcutKeyDisplayString = "";
            this.m_Concordance.Size = new System.Drawing.Size(326, 22);
            this.m_Concordance.Text = "Concordance...";
            // 
            // m_InsertAssembledHit
            // 
            this.m_InsertAssembledHit.Name = "m_InsertAssembledHit";
            this.m_InsertAssembledHit.Size = new System.Drawing.Size(326, 22);
            this.m_InsertAssembledHit.Text = "Insert Assembled Hit";
            // 
            // menuItem5
            // 
            this.menuItem5.Name = "menuItem5";
            this.menuItem5.Size = new System.Drawing.Size(323, 6);
            // 
            // m_CustomizeAppearance
            // 
            this.m_CustomizeAppearance.Name = "m_CustomizeAppearance";
            this.m_CustomizeAppearance.Size = new System.Drawing.Size(326, 22);
            this.m_CustomizeAppearance.Text = "Customize Appearance...";
            // 
            // pnlResults
            // 
            this.pnlResults.Controls.Add(this.tres);
            this.pnlResults.Location = new System.Drawing.Point(468, 8);
            this.pnlResults.Name = "pnlResults";
            this.pnlResults.Size = new System.Drawing.Size(204, 284);
            this.pnlResults.TabIndex = 6;
            // 
            // tres
            // 
            this.tres.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(228)))), ((int)(((byte)(240)))));
            this.tres.Document = null;
            this.tres.Location = new System.Drawing.Point(8, 8);
            this.tres.Name = "tres";
            this.tres.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tres.ShowAllHits = false;
            this.tres.Size = new System.Drawing.Size(188, 268);
            this.tres.TabIndex = 2;
            this.tres.TranslationControl = null;
            this.tres.TranslationHits = null;
            // 
            // tprev
            // 
            this.tprev.Location = new System.Drawing.Point(8, 192);
            this.tprev.MenuCheck = false;
            this.tprev.Name = "tprev";
            this.tprev.Size = new System.Drawing.Size(452, 100);
            this.tprev.TabIndex = 5;
            // 
            // TranslationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlResults);
            this.Controls.Add(this.tprev);
            this.Controls.Add(this.pnlFilterGrid);
            this.Name = "TranslationControl";
            this.Size = new System.Drawing.Size(676, 297);
            this.VisibleChanged += new System.EventHandler(this.TranslationControl_VisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TranslationControl_KeyDown);
            this.pnlFilterGrid.ResumeLayout(false);
            this.tgrid.ResumeLayout(false);
            this.contextMenuStripTranslationGrid.ResumeLayout(false);
            this.pnlResults.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Field defaults are set before InitializeComponent. Everything after the designer check
        /// needs runtime services, so the designer stops at that point.
        /// </summary>
        public TranslationControl()
        {
            visualStyle = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;

            tfilterHeight = -1;

            firstEnter = true;

            translationHits = new TranslationHitCollection();
            // Starts at -1 here, before any lookup has run.
            rowToFillWhenLookupFinished = -1;

            // The helper is created with this control before the child controls exist; the grid is
            // added to it only after layout and localization.
            _SBH = new MouseSB.SBH(this);

            InitializeComponent();
            // The context menu is attached to this control only for the SetAllTexts call, so its
            // items can be reached while texts are set. It is detached right after; the grid
            // receives it further down.
            ContextMenuStrip = contextMenuStripTranslationGrid;
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            ContextMenuStrip = null;

            tgrid.BackColor = Color.FromArgb(175, 190, 205);
            tgrid.BackColor = SystemColors.Window;
            tgrid.BackColor = SystemColors.Window;

            // Designer instances return here with the plain layout and no services, events or
            // status items.
            if (DesignHelper.IsDesigning()) return; // Don't initialize the editor stuff here

            // Meniket rajzolo kell ra
            if (RentaZoMenuStripRenderer.TheRenderer != null)
                contextMenuStripTranslationGrid.Renderer = RentaZoMenuStripRenderer.TheRenderer;


            // The panes start hidden; SetupWindowLayout decides what becomes visible.
            pnlResults.Visible = false;
            pnlFilterGrid.Visible = false;
            tres.Visible = false;

            // statusbar
            statusStripItemCounts = new ToolStripStatusLabelEx();
            // Every label except the comment label gets a right border as a separator.
            statusStripItemCounts.BorderSides = ToolStripStatusLabelBorderSides.Right;
            statusStripItemErrors = new ToolStripStatusLabelEx();
            statusStripItemErrors.BorderSides = ToolStripStatusLabelBorderSides.Right;
            statusStripItemReady = new ToolStripStatusLabelEx();
            statusStripItemReady.BorderSides = ToolStripStatusLabelBorderSides.Right;
            statusStripItemInsOvr = new ToolStripStatusLabelEx();
            statusStripItemInsOvr.BorderSides = ToolStripStatusLabelBorderSides.Right;
            statusStripItemInsOvr.Click += new EventHandler(onStatusStripItemInsOvrClick);
            statusStripItemCharCount = new ToolStripStatusLabelEx();
            statusStripItemCharCount.BorderSides = ToolStripStatusLabelBorderSides.Right;
            statusStripItemComment = new ToolStripStatusLabelEx();
            statusStripItemComment.BorderSides = ToolStripStatusLabelBorderSides.None;
            // With AutoSize off, the comment label keeps a fixed 200-pixel width whatever its
            // text.
            statusStripItemComment.AutoSize = false;
            statusStripItemComment.Width = 200;
            statusStripItemComment.TextAlign = ContentAlignment.MiddleLeft;
            // -- statusbar

            // readyMessage panel stack
            string defaultReady = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Ready");
            // The stack drives the Ready label and falls back to the localized default text.
            statusReadyMessageStack = new PanelStack(this.statusStripItemReady, null, defaultReady, null);

            // insert-overwriting
            string overwriteShortcut = null;
            var shortcuts = CommandManager.Instance.CommandShortcutManager.CommandShortcutList.CommandItems;
            // Takes the first command bound to ToggleInsert. If there is none, or its key string
            // is empty, the no-shortcut tooltip is used instead.
            foreach (var cs in shortcuts)
            {
                if (cs.CommandId == "ToggleInsert")
                {
                    overwriteShortcut = cs.ShortcutKey.ToString();
                    break;
                }
            }
            if (string.IsNullOrEmpty(overwriteShortcut))
            {
                this.statusStripItemInsOvr.ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.NoShortcut");

            }
            else
            {
                string temp = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.InsOvrToolTip.WithShortcut");
                // The localized text serves as a format string, and the shortcut text is inserted
                // as its argument.
                temp = string.Format(temp, overwriteShortcut);
                this.statusStripItemInsOvr.ToolTipText = temp;
            }


            // Both icons come from the assembly that defines TranslationDocument, with magenta
            // made transparent. The stream is not closed, as Image.FromStream needs it for the
            // image's lifetime.
            autopropagateIcon = Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.status_propagating.bmp"));
            (autopropagateIcon as Bitmap).MakeTransparent(Color.Magenta);
            saveIcon = Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.status_saving.bmp"));
            (saveIcon as Bitmap).MakeTransparent(Color.Magenta);

            // Only an exact TranslationControl does this, not a subclass. The window layout is set
            // up while the control is hidden and parented to the main form; afterwards it is
            // detached and shown again.
            if (this.GetType() == typeof(TranslationControl))
            {
                this.Parent = RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.MainForm;
                this.Visible = false;
                SetupWindowLayout();
                this.Parent = null;
                this.Visible = true;
            }



            this.CreatedOnTabPage += new EventHandler(createdOnTabPage);


            this.pnlFilterGrid.SizeChanged += new EventHandler(pnlFilterGrid_SizeChanged);

            tfilter.FilteringSettingsChanged += new FilterSettingsChangedDelegate(tfilter_FilteringSettingsChanged);
            tfilter.SortingSettingsChanged += new SortingSettingsChangedDelegate(tfilter_SortingSettingsChanged);

            SBH.AddControlToSB(tgrid);

            // Routes the grid's editing, navigation, selection, undo and spelling events into this
            // control's handlers.
            tgrid.RowEnter += new TranslationGridEx.RowEnterEventHandler(this.onRowEnter);
            tgrid.ForceSaveActiveRow += new TranslationGridEx.ForceSaveActiveRowHandler(this.onForceSaveActiveRow);
            tgrid.InsertionShortcut += new TranslationGridEx.InsertionShortcutPressedHandler(this.onInsertionShortcut);
            tgrid.GridNavigationKey += new TranslationGridEx.GridNavigationKeyHandler(this.onGridNavigationKey);
            tgrid.PosFormatChanged += new TranslationGridEx.PosFormatChangedHandler(this.onPosFormatChanged);
            tgrid.SelectionChanged += new TranslationGridEx.SelectionChangedHandler(this.onSelectionChanged);
            tgrid.TargetUndoRedoChanged += new TranslationGridEx.TargetUndoRedoChangedHandler(this.onTargetUndoRedoChanged);
            tgrid.StateChangedToEdited += new TranslationGridEx.StateChangedToEditedHandler(this.onRowStateChangedToEdited);
            tgrid.ColumnChanged += new TranslationGridEx.ColumnChangedHandler(this.onColumnChanged);
            tgrid.EscPressed += new TranslationGridEx.EscPressedHandler(this.onTGridEscPressed);
            tgrid.ForceFlushFromData += new TranslationGridEx.ForceFlushFromDataHandler(this.onForceFlushFromData);
            tgrid.TargetSpellingComplete += new TranslationGridEx.TargetSpellingCompleteHandler(this.onTargetSpellingComplete);
            tgrid.SignalHighlightDoubleClick += new TranslationGridEx.SignalHighlightDoubleClickHandler(this.onHighlightDoubleClick);

            tgrid.ContextMenuStrip = contextMenuStripTranslationGrid;

            // diligentTimer is static, so each instance adds its own handler to the same timer,
            // and every live control's handler runs on each tick.
            diligentTimer.Tick += new EventHandler(onDiligentTimerTick);

            // Hover events from the results control, its hits list and the preview all go to the
            // same handler. The back reference lets the results pane reach this control.
            tres.MouseOverControl += new MouseOverControlEventHandler(onMouseOverControl);
            tres.TranslationControl = this;
            tres.TranslationHitsControl.RowChosen += new TranslationHitsControl.HitChosenEventHandler(onHitRowInsert);
            tres.TranslationHitsControl.MouseOverControl += new MouseOverControlEventHandler(onMouseOverControl);

            tprev.MouseOverControl += new MouseOverControlEventHandler(onMouseOverControl);

            // Commands are registered before the command table is built. Shortcut strings are
            // copied into the context menu last, once all commands are known.
            CommandManager.Instance.AddCommands(this);
            CommandManager.Instance.AddCommands(tres.TranslationHitsControl);

            InitCommandTable();

            tprev.Init(this.tgrid, AppModel.Instance.MainWindow);

            // Subscribes to Preferences refreshes, which reach OnHandleUpdateGUIEvent.
            GUIChangeTracker.Instance.AddListener(GUIRefreshCategories.Preferences, this);

            CommandManager.Instance.CommandShortcutManager.UpdateContextMenuShortcutStrings(this.contextMenuStripTranslationGrid);
        }

        public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
        {
            // The command's checked state is updated even when the control is hidden; only the
            // grid's highlight display is deferred.
            commandBindingTable["Highlights"].IsChecked = UserApplicationData.Instance.ShowHighlightsInTranslationGrid;

            if (this.Visible)
            {
                SimpleDelegate d = null;
                // When called off the UI thread, the grid property is set through a synchronous
                // Invoke.
                if (InvokeRequired)
                {
                    if (d == null)
                        d = delegate
                        {
                            this.tgrid.ShowHilites = UserApplicationData.Instance.ShowHighlightsInTranslationGrid;
                        };
                    Invoke(d);
                }
                else
                    this.tgrid.ShowHilites = UserApplicationData.Instance.ShowHighlightsInTranslationGrid;
            }
            else
                updateNeeded = true;
        }

        private void TranslationControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (updateNeeded)
                {
                    // Re-reads the current preference instead of a cached value, so several
                    // changes made while hidden result in one update with the latest setting.
                    this.tgrid.ShowHilites = UserApplicationData.Instance.ShowHighlightsInTranslationGrid;
                    updateNeeded = false;
                }
            }
        }


        private int lookupSessionId;
        private RentaZo.Common.Segment lookupSegment;
        private bool showNewIncomingHits;

        private long millisecCountAtLookupStart;

        /// <summary>
        /// Shared by all instances, because the field is static.
        /// </summary>
        static System.Windows.Forms.Timer diligentTimer;

        


        /// <summary>
        /// One flag per lookup source, so each asynchronous lookup is tracked on its own.
        /// </summary>
        private bool tmAsyncLookupInProgress;
        private bool corpusAsyncLookupInProgress;
        private bool tbAsyncLookupInProgress;
        private bool mtAsyncLookupInProgress;
        private bool tbaddinAsyncLookupInProgress;

        private Common.Segment activeSourceSegment;

        private SegmentFillInfo segmentFillInfo;

        private LookupReadyInfo lookupReadyInfo;

        /// <summary>
        /// A public mutable field, readable and writable by any caller.
        /// </summary>
        public bool QuickAddTermWasSucceful = false;

        #region Status Strip items
        private ToolStripStatusLabel statusStripItemErrors;
        private ToolStripStatusLabel statusStripItemCounts;
        private ToolStripStatusLabel statusStripItemReady;
        private ToolStripStatusLabel statusStripItemInsOvr;
        private ToolStripStatusLabel statusStripItemCharCount;
        private ToolStripStatusLabel statusStripItemComment;
        private PanelStack statusReadyMessageStack;
        /// <summary>
        /// The lookup error icon and the error icons are static and shared by all instances. The
        /// propagate and save icons are loaded per instance in the constructor.
        /// </summary>
        private static Image lookupErrorIcon;
        private static Image errorIcon;
        private static Image noErrorIcon;
        private Image autopropagateIcon;
        private Image saveIcon;
        #endregion

        public UpdateDocumentProgressStatusBarDelegate UpdateDocumentProgressStatusBar;

        private ActiveSpellingProvider spellingProvider = null;

        const int msMinDelay = 300;

        const int minResultsWait = 1000;

        /// <summary>
        /// This matches the 100-nanosecond tick used by DateTime and TimeSpan. For example,
        /// 30,000,000 ticks divided by 10,000 gives 3,000 milliseconds.
        /// </summary>
        const int ticksInMillisecond = 10000;
    }
}
