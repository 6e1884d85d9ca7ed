/*
 * Hosts an OccurrenceGrid inside a panel and presents it as a document control with command
 * bindings and a context menu. The constructor wires the grid's row, selection, column and format
 * events and registers the grid with an SBH helper. UpdateResultsControl splits the caller's items
 * into TB and non-TB offsets, loads each group from its own document storage and gives the grid a
 * new data binder built from them. OnMouseMsg records the wheel scroll target, raises
 * ActiveOccurrenceGridChanged and refreshes menu enablement for the row under the pointer. The
 * three "add" commands only raise public handler fields, so the host decides what they do.
 */
using RentaZo.Controls;
// using RentaZo.Controls.SortedMenuControlWithUI.UIStrip;
// using RentaZo.Controls.Grid;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using RentaZo.Controls.EditBox;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
// using RentaZo.Controls.Progress;
using RentaZo.Controls.Application.UserSettings;
using System.Drawing;
using Bridarix.Utils;
using RentaZo.Controls.Application;
using System.Collections.ObjectModel;
using RentaZo.CoreStructures;
using MouseSB;
using System.Data.SQLite;
using RentaZo.Utils.Gui;
// using RentaZo.ApplicationFramework.Localization;
// using RentaZo.ApplicationFramework.Localization.Settings;
// using RentaZo.Common.Model.Language;
// using RentaZo.Common.Framework.Logger;
// using RentaZo.Common.Framework.Files;
// using RentaZo.CommonControls.Dialogs;
using System.Xaml;
// using RentaZo.TranslationMemories.TM;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Documents;
// using LanguageID = RentaZo.Common.Code.LanguageID;
// using CanonicalCode;
// using RentaZo.ApplicationFramework.Factories;
// using RentaZo.Common.Framework.Types;
// using TranslationMemories.FullTextSearch;
// using RentaZo.Common.Rtf;
// using RentaZo.Core.DatabaseUtil;
// using Bridarix.Utils.Collections;
using RentaZo.Common.Framework;
// using RentaZo.Common.Framework.Strings;
// using RentaZo.Common.Locking;
using Bridarix.Utils.Serialization;
using System.Xml.Serialization;
using RentaZo.TEX.Data;
using DesignHelper = RentaZo.Common.DesignHelper;
using InlineTagShowState = RentaZo.Controls.InlineTagShowState;

namespace RentaZo.TEX
{
    [DesignerCategory("UserControl")]
    public class OccurrenceControl: DocumentControl, ISegmentPairSourceControlEx, IEditableControlEx, ISB
    {
        /// <summary>
        /// Owns the context menu strip, which is created with this container, and is disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private OccurrenceGrid grid;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Null until UpdateResultsControl runs, so GetActiveItem returns null before any results
        /// are loaded.
        /// </summary>
        private OccurrenceGridDataBinder dataBinder;
        /// <summary>
        /// Created only outside the designer, so at design time SBH stays null and no grid events
        /// are wired.
        /// </summary>
        private MouseSB.SBH _SBH;
        /// <summary>
        /// Set from the sender of the last sink Down message; the wheel is forwarded only when it
        /// equals the grid.
        /// </summary>
        private System.Windows.Forms.Control controlToScroll;
        private RentaZo.Controls.ContextMenuStripEx contextMenuStripOccurrenceGrid;
        /// <summary>
        /// Enablement of these items is set by UpdateMenu; the three "add" items are tied to
        /// commands in InitCommandTable, which keeps the item and the command binding in the same
        /// state.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem m_AddSourceAsExample;
        private System.Windows.Forms.ToolStripMenuItem m_AddTargetAsExample;
        private System.Windows.Forms.ToolStripMenuItem m_Copy;
        private System.Windows.Forms.ToolStripMenuItem m_GoTo;
        private System.Windows.Forms.ToolStripMenuItem m_AddAsTarget;

        /// <summary>
        /// Plain delegate fields rather than events, so any holder can assign or clear them; each
        /// is raised with this control as sender and null arguments.
        /// </summary>
        public EventHandler OnAddSourceAsExampleInvoked;
        public EventHandler OnAddTargetAsExampleInvoked;
        public EventHandler OnAddAsTargetInvoked;

        public OccurrenceGrid Grid
        {
            get { return grid; }
        }

        public MouseSB.SBH SBH { get { return _SBH; } }

        public void InitLangPair(LanguagePair lp)
        {
            grid.LanguagePair = lp;
        }

        /// <summary>
        /// Handler fields are cleared and grid and panel handlers removed before the grid is
        /// disposed, so no callback reaches this control during teardown. This cleanup runs only
        /// when disposing and the components container exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (ActiveRowChanged != null)
                    ActiveRowChanged = null;
                if (ActiveOccurrenceGridChanged != null)
                    ActiveOccurrenceGridChanged = null;
                
                SBH.RemoveControlFromSB(grid);
                grid.RowEnter -= onRowEnter;
                grid.PosFormatChanged -= onPosFormatChanged;
                grid.SelectionChanged -= onSelectionChanged;
                grid.ColumnChanged -= onColumnChanged;                
                panel1.SizeChanged -= panel1_SizeChanged;
                components.Dispose();
                if (grid != null)
                    grid.Dispose();
                document = null;
                dataBinder = null;
                grid = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The context menu is attached to the control only for the first SetAllTexts call and
        /// detached right after, so the control itself shows no menu while the grid keeps the
        /// reference set in InitializeComponent.
        /// </summary>
        public OccurrenceControl()
        {
            InitializeComponent();

            ContextMenuStrip = this.contextMenuStripOccurrenceGrid;
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            ContextMenuStrip = null; ;

            // In the designer construction stops here, leaving no helper, no event wiring and no
            // commands.
            if (DesignHelper.IsDesigning())
                return;

            _SBH = new SBH(this);

            SetupWindowLayout();
            panel1.SizeChanged += panel1_SizeChanged;

            SBH.AddControlToSB(grid);
            grid.RowEnter += onRowEnter;
            grid.PosFormatChanged += onPosFormatChanged;
            grid.SelectionChanged += onSelectionChanged;
            grid.ColumnChanged += onColumnChanged;

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);            
            // Commands are registered first, InitCommandTable then fills the bindings, and only
            // after that are the shortcut strings written into the context menu, because they are
            // read from those bindings.
            CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this);
            InitCommandTable();
            CommandManager.Instance.CommandShortcutManager.UpdateContextMenuShortcutStrings(this.contextMenuStripOccurrenceGrid);
        }

        /// <summary>
        /// Docking both to fill replaces the design-time positions (panel at 8,8 and grid at 36,20)
        /// so the grid covers the whole control.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            panel1.Location = new System.Drawing.Point(0,0);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            grid.Location = new System.Drawing.Point(0, 0);
            grid.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        public OccurrenceGridDataBinder DataBinder
        {
            get { return dataBinder; }
        }

        /// <summary>
        /// Intentionally does nothing; TabPageChanged still calls it before refreshing edit menu
        /// states.
        /// </summary>
        public override void UpdateView()
        {
        }

        /// <summary>
        /// The four tag-size bindings must exist before updateTagSizeMenu indexes them by name. The
        /// final UpdateMenu call for row 0 sets the initial enabled state of the context items;
        /// with an empty grid every "add" item starts disabled.
        /// </summary>
        protected override void InitCommandTable()
        {
            addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.ShortInlineTags, false);
            addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.MediumInlineTags, false);
            addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.FilteredInlineTags, false);
            addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.LongInlineTags, false);
            updateTagSizeMenu();

            addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.Copy, false);

            // Created directly under a string key; its checked state mirrors the editbox option
            // only when the table is built, and its handler changes nothing.
            commandBindingTable["ShowNonPrinting"] = new CommandBinding("ShowNonPrinting", onShowNonPrinting, false);
            commandBindingTable["ShowNonPrinting"].IsChecked = EditboxOptions.Instance.ShowNonPrintingCharacters;

            addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.MoveSelectedWordsLeft, false);
            addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.MoveSelectedWordsRight, false);

            addCommandBindingWithContextMenu(RentaZo.ApplicationFramework.AppCommands.TEXAddSourceAsExample, onAddSourceAsExample, m_AddSourceAsExample);
            addCommandBindingWithContextMenu(RentaZo.ApplicationFramework.AppCommands.TEXAddTargetAsExample, onAddTargetAsExample, m_AddTargetAsExample);
            addCommandBindingWithContextMenu(RentaZo.ApplicationFramework.AppCommands.TEXAddAsTarget, onAddAsTarget, m_AddAsTarget);

            this.MyEditMenuVisibility = EditMenuVisibility.TEX;
            this.MyViewMenuVisibility = ViewMenuVisibility.Full;

            this.AddForceHideMenu("Translation");

            this.UpdateEditMenuStates();
            UpdateMenu(SourceOrTargetSide.Source, 0);

        }

        /// <summary>
        /// Each of these three handlers raises its matching field only when a subscriber exists and
        /// reports success in every case.
        /// </summary>
        private bool onAddTargetAsExample()
        {
            if (OnAddTargetAsExampleInvoked != null)
            {
                OnAddTargetAsExampleInvoked(this, null);
            }
            return true;
        }

        private bool onAddSourceAsExample()
        {
            if (OnAddSourceAsExampleInvoked != null)
            {
                OnAddSourceAsExampleInvoked(this, null);
            }
            return true;
        }

        private bool onAddAsTarget()
        {
            if (OnAddAsTargetInvoked != null)
            {
                OnAddAsTargetInvoked(this, null);
            }
            return true;
        }

        /// <summary>
        /// All four checks are cleared first so exactly one matches the current option; a state
        /// outside the four cases leaves none checked.
        /// </summary>
        private void updateTagSizeMenu()
        {
            InlineTagShowState mode = EditboxOptions.Instance.InlineTagShowState;

            CommandBindingTable["ShortInlineTags"].IsChecked = false;
            CommandBindingTable["MediumInlineTags"].IsChecked = false;
            CommandBindingTable["FilteredInlineTags"].IsChecked = false;
            CommandBindingTable["LongInlineTags"].IsChecked = false;

            switch (mode)
            {
                case InlineTagShowState.Short:
                    CommandBindingTable["ShortInlineTags"].IsChecked = true;
                    break;
                case InlineTagShowState.Medium:
                    CommandBindingTable["MediumInlineTags"].IsChecked = true;
                    break;
                case InlineTagShowState.Filtered:
                    CommandBindingTable["FilteredInlineTags"].IsChecked = true;
                    break;
                case InlineTagShowState.Long:
                    CommandBindingTable["LongInlineTags"].IsChecked = true;
                    break;
            }
        }

        protected override void handleUpdateCommandUI()
        {
            UpdateEditMenuStates();
        }

        /// <summary>
        /// Keeps the grid filling the panel after every panel resize.
        /// </summary>
        private void panel1_SizeChanged(object sender, System.EventArgs e)
        {
            grid.Location = new System.Drawing.Point(0, 0);
            grid.Size = new System.Drawing.Size(panel1.Width, panel1.Height);
        }

        /// <summary>
        /// A row is fetched only when the grid has rows. GoTo needs a row whose data is not a TB
        /// match. Example: a non-TB row with source text and an empty target enables only GoTo and
        /// "Add source as example". "Add as Target" ignores the TB flag and needs a non-empty
        /// target with selected content.
        /// </summary>
        public void UpdateMenu(SourceOrTargetSide side, int rowIX)
        {
            OccurrenceRow row = Grid.RowCount > 0 ? Grid.GetRow(rowIX) : null;
            bool isTBMatch = row != null && !row.Data.IsTBMatch;

            m_GoTo.Enabled = isTBMatch;
            bool b;
            m_AddSourceAsExample.Enabled = b = row != null && row.SourceCell?.Empty == false && row.Data?.IsTBMatch == false;
            CommandBindingTable[AppCommands.TEXAddSourceAsExample].IsEnabled = b;
            m_AddTargetAsExample.Enabled = b = row != null && row.TargetCell?.Empty == false && row.Data?.IsTBMatch == false;
            CommandBindingTable[AppCommands.TEXAddTargetAsExample].IsEnabled = b;
            m_AddAsTarget.Enabled = b = row != null && row.TargetCell?.Empty == false && row.TargetCell.SelectedContent.Length > 0;
            CommandBindingTable[AppCommands.TEXAddAsTarget].IsEnabled = b;
        }

        private bool onShowNonPrinting()
        {
            return true;
        }

        /// <summary>
        /// Menu order is Copy, GoTo, separator, the two example items, separator, "Add as Target";
        /// the grid receives this menu as its own ContextMenuStrip.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStripOccurrenceGrid = new RentaZo.Controls.ContextMenuStripEx(this.components);
            this.m_AddSourceAsExample = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddTargetAsExample = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddAsTarget = new System.Windows.Forms.ToolStripMenuItem();
            m_Copy = new System.Windows.Forms.ToolStripMenuItem();
            m_GoTo = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grid = new RentaZo.TEX.OccurrenceGrid();
            this.contextMenuStripOccurrenceGrid.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripOccurrenceGrid
            // 
            this.contextMenuStripOccurrenceGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            m_Copy,
            m_GoTo,
            new System.Windows.Forms.ToolStripSeparator(),
            m_AddSourceAsExample,
            m_AddTargetAsExample,
            new System.Windows.Forms.ToolStripSeparator(),
            m_AddAsTarget});
            this.contextMenuStripOccurrenceGrid.Name = "contextMenuStripOccurrenceGrid";
            this.contextMenuStripOccurrenceGrid.Size = new System.Drawing.Size(153, 70);

            this.m_AddSourceAsExample.ImageTransparentColor = Color.Magenta;
            this.m_AddSourceAsExample.Name = "m_AddSourceAsExample";
            this.m_AddSourceAsExample.ShortcutKeyDisplayString = "";
            this.m_AddSourceAsExample.Size = new System.Drawing.Size(152, 22);
            this.m_AddSourceAsExample.Text = "Add source as example";

            this.m_AddTargetAsExample.ImageTransparentColor = Color.Magenta;
            this.m_AddTargetAsExample.Name = "m_AddTargetAsExample";
            this.m_AddTargetAsExample.ShortcutKeyDisplayString = "";
            this.m_AddTargetAsExample.Size = new System.Drawing.Size(152, 22);
            this.m_AddTargetAsExample.Text = "Add target as example";

            this.m_AddAsTarget.ImageTransparentColor = Color.Magenta;
            this.m_AddAsTarget.Name = "m_AddAsTarget";
            this.m_AddAsTarget.ShortcutKeyDisplayString = "";
            this.m_AddAsTarget.Size = new System.Drawing.Size(152, 22);
            this.m_AddAsTarget.Text = "Add as Target";

            m_Copy.ImageTransparentColor = Color.Magenta;
            m_Copy.Name = "m_Copy";
            m_Copy.ShortcutKeyDisplayString = "";
            m_Copy.Size = new System.Drawing.Size(152, 22);
            m_Copy.Text = "Copy";

            m_GoTo.ImageTransparentColor = Color.Magenta;
            m_GoTo.Name = "m_GoTo";
            m_GoTo.ShortcutKeyDisplayString = "";
            m_GoTo.Size = new System.Drawing.Size(152, 22);
            m_GoTo.Text = "GoTo";

            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.grid);
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(284, 180);
            this.panel1.TabIndex = 2;
            // 
            // grid
            // 
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.ContextMenuStrip = this.contextMenuStripOccurrenceGrid;
            this.grid.DisableAutoScroll = false;
            this.grid.Location = new System.Drawing.Point(36, 20);
            this.grid.Margin = new System.Windows.Forms.Padding(0);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(216, 136);
            this.grid.TabIndex = 1;
            // 
            // OccurrenceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panel1);
            this.Name = "OccurrenceControl";
            this.Size = new System.Drawing.Size(300, 200);
            this.contextMenuStripOccurrenceGrid.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns false on every path, and only forwards the wheel to the grid when the last
        /// pressed control was the grid.
        /// </summary>
        protected override bool OnFilteredMouseWheelEvent(System.Windows.Forms.MouseEventArgs e)
        {
            if (controlToScroll == null)
                return false;
            if (controlToScroll == grid)
                grid.OnMouseWheelEvent(e);
            return false;
        }


        /// <summary>
        /// An ActiveRowNum of -1 means no row is active; otherwise the number indexes the binder
        /// directly.
        /// </summary>
        public OccurrenceRowData GetActiveItem()
        {
            if (dataBinder == null)
                return null;

            if (grid.ActiveRowNum != -1)
                return dataBinder[grid.ActiveRowNum];

            return null;

        }

        /// <summary>
        /// A null list returns early, leaving the current binder and grid contents in place.
        /// Example: items at offsets 10 (TB), 20 and 30 give TB offsets [10] and occurrence offsets
        /// [20, 30]; each list is read from its own storage with its own deserializer into a
        /// dictionary keyed by offset. doc must be non-null.
        /// </summary>
        public void UpdateResultsControl(TEXDocument doc, List<CandidateOccurrenceItem> manualItems)
        {
            if (manualItems == null)
                return;

            List<long> tbItemOffsetList = new List<long>();
            List<long> occurrencesItemOffsetList = new List<long>();

            foreach (CandidateOccurrenceItem item in manualItems)
            {
                if (item.IsTBMatch)
                {
                    tbItemOffsetList.Add(item.Offset);
                }
                else
                    occurrencesItemOffsetList.Add(item.Offset);
            }

            Dictionary<long, TBOccurrence> tbItems = doc.Data.TBHitsStorage.GetOccurrences(tbItemOffsetList, TBOccurrence.Deserializer);
            Dictionary<long, CandidateOccurrence> occurrenceItems = doc.Data.OccurrencesStorage.GetOccurrences(occurrencesItemOffsetList, CandidateOccurrence.Deserializer);

            List<CandidateOccurrenceItem> items = manualItems;

            // The binder receives the full item list in its original order plus both lookup maps,
            // replacing any earlier binder.
            dataBinder = new OccurrenceGridDataBinder(items, occurrenceItems, tbItems);

            grid.DataBinder = dataBinder;
        }

        /// <summary>
        /// Raised with null arguments whenever the grid enters a row; the previous row number is
        /// not passed on.
        /// </summary>
        public EventHandler ActiveRowChanged;

        private void onRowEnter(int oldRowNum)
        {
            if (ActiveRowChanged != null)
                ActiveRowChanged(this, null);
        }

        /// <summary>
        /// Raised on each sink Up message, which the host can use to learn which occurrence grid
        /// was clicked last.
        /// </summary>
        public ActiveOccurrenceGridHandler ActiveOccurrenceGridChanged;

        /// <summary>
        /// Only sink messages are acted on. Down records the scroll target for
        /// OnFilteredMouseWheelEvent, Up raises ActiveOccurrenceGridChanged, and Move refreshes the
        /// menu for the row under the pointer. Always returns false.
        /// </summary>
        public bool OnMouseMsg(object sender, ref System.Windows.Forms.MouseEventArgs e, Msg m, bool sink)
        {
            if (sink)
            {
                if (m == Msg.Down)
                    controlToScroll = sender as System.Windows.Forms.Control;
                else if (m == Msg.Up)
                {
                    if (ActiveOccurrenceGridChanged != null)
                        ActiveOccurrenceGridChanged(this, null);
                }
                else if (m == Msg.Move)
                {
                    // The event location is read in this control's coordinates, mapped to screen
                    // and then into the grid's client space before hit-testing the column and row.
                    SourceOrTargetSide side = Grid.SideBelow(Grid.PointToClient(PointToScreen(e.Location)));
                    int rowIX = Grid.ItemBelowIX(Grid.PointToClient(PointToScreen(e.Location))); ;

                    // Pointer positions outside both columns or below the last row leave the menu
                    // unchanged.
                    if (side != SourceOrTargetSide.None && rowIX != -1)
                    {
                        UpdateMenu(side, rowIX);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Takes no action and reports the message as not handled.
        /// </summary>
        public bool OnMouseLeft(object sender)
        {
            return false;
        }


        /// <summary>
        /// Skipped once the grid is gone or disposed, so a late flush after teardown is a no-op.
        /// </summary>
        public void FlushAllEditedData()
        {
            if (grid == null || grid.IsDisposed)
                return;

            grid.FlushAllEditedData();
        }

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
        }

        private void onPosFormatChanged()
        {
            this.UpdateFormatMenuStates();
        }

        private void onSelectionChanged()
        {
            UpdateCommandUI();
        }

        /// <summary>
        /// A column switch changes both what commands apply and the formatting position, so both
        /// refreshes run.
        /// </summary>
        private void onColumnChanged()
        {
            UpdateCommandUI();
            onPosFormatChanged();
        }

        /// <summary>
        /// Guards against calls that arrive after this control or its grid has been disposed.
        /// </summary>
        public override void TabPageChanged()
        {
            if (IsDisposed || grid == null || grid.IsDisposed)
                return;

            UpdateView();
            UpdateEditMenuStates();
        }

        /// <summary>
        /// Overwrite mode is always off here; assignments are ignored.
        /// </summary>
        public bool OverwriteMode
        {
            get
            {
                return false;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Null when the grid is gone or has no active row; otherwise the active row's current edit
        /// box.
        /// </summary>
        public RentaZo.Controls.EditBox.IEditBox ActiveEditBox
        {
            get
            {
                if (grid == null || grid.ActiveRow == null)
                    return null;

                return grid.ActiveRow.ActiveEB;
            }
        }

        /// <summary>
        /// Same as ActiveEditBox, but returns null unless that edit box control currently has
        /// keyboard focus.
        /// </summary>
        public RentaZo.Controls.EditBox.IEditBox FocusedActiveEditBox
        {
            get
            {
                if (grid == null || grid.ActiveRow == null)
                    return null;
                RentaZo.Controls.EditBox.IEditBox eb = grid.ActiveRow.ActiveEB;
                if (!(eb as Control).Focused)
                    return null;
                return eb;
            }
        }


        /// <summary>
        /// Always null; this control reports no supported inline tag list.
        /// </summary>
        public ReadOnlyCollection<RentaZo.CoreStructures.TagDefinitionElement> SupportedInlineTags
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Needs a live grid with an active row; returns the row's source cell as an edit box.
        /// </summary>
        public RentaZo.Controls.EditBox.IEditBox EbSource
        {
            get
            {
                DesignHelper.IsDesigning();
                return grid.ActiveRow.SourceCell;
            }
        }

        /// <summary>
        /// Needs a live grid with an active row; returns the row's target cell as an edit box.
        /// </summary>
        public RentaZo.Controls.EditBox.IEditBox EbTarget
        {
            get
            {
                DesignHelper.IsDesigning();
                return grid.ActiveRow.TargetCell;
            }
        }


        /// <summary>
        /// Reads as Source once the grid is gone. Setting it without an active row does nothing;
        /// otherwise the column changes, the row's item takes focus and format menus refresh.
        /// </summary>
        public RentaZo.Common.SourceOrTarget ActiveColumn
        {
            get
            {
                if (grid == null)
                    return SourceOrTarget.Source;
                return grid.ActiveColumn;
            }
            set
            {
                if (grid != null && grid.ActiveRow != null)
                {
                    grid.ActiveColumn = value;
                    grid.ActiveRow.FocusItem();
                    UpdateFormatMenuStates();
                }
            }
        }

        /// <summary>
        /// Basic formatting is not offered in this view.
        /// </summary>
        public override bool SupportsBasicFormatting { get { return false; } }

        /**
         * XML COMMANDS ARE ALWAYS SUPPORTED.
         */
        public override bool SupportsXmlCommands { get { return true; } }

        /// <summary>
        /// Adding terms is not offered from this view.
        /// </summary>
        public override bool SupportsAddTerm { get { return false; } }
    }
}
