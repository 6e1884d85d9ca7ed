/*
 * Hosts an alignment editor: a grid that pairs the source and target segments of an
 * AlignmentDocument row by row, plus the commands that edit links and segmentation. UpdateRows
 * does the central work. It walks the document's segments and links and fills a DataTable with
 * hidden index columns. It also fills two parallel segment lists, using a placeholder segment for
 * an empty side, builds document-to-row maps, and gives the grid copies of the links expressed in
 * row numbers. Each editing command reads the active document indices, makes an undo checkpoint,
 * changes Document.Links or a segment collection, then calls UpdateRows and UpdateMenu so the grid
 * and the enabled commands follow the document. Grid rows and document indices differ, so the
 * helpers translate between them through the table's hidden columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Application;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using System.Drawing;
using System.Reflection;
using System.Data;

namespace RentaZo.Alignment
{
    [RentaZoLocalizedAttribute]
    public partial class AlignmentControl : DocumentControl,
    RentaZo.Controls.ISearchableControl
    {
        /// <summary>
        /// The grid reads its rows from GUISource and GUITarget and from the row-indexed link list
        /// that UpdateRows builds; it does not read the document directly.
        /// </summary>
        private AlignmentGrid grid;
        private System.Windows.Forms.Panel panelGrid;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripAlignmentGrid;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem m_SplitSegments;
        private System.Windows.Forms.ToolStripMenuItem m_JoinSegments;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem m_SynchroLink;
        private System.Windows.Forms.ToolStripMenuItem m_CrossLink;
        private System.Windows.Forms.ToolStripMenuItem m_Insertion;
        private System.Windows.Forms.ToolStripMenuItem m_RemoveLink;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem m_RunAligner;
        private System.Windows.Forms.ToolStripMenuItem m_Copy;
        private System.Windows.Forms.ToolStripMenuItem m_Cut;
        private System.Windows.Forms.ToolStripMenuItem m_Paste;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem m_SplitSegments_;
        private System.Windows.Forms.MenuItem m_JoinSegments_;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem m_Copy_;
        private System.Windows.Forms.MenuItem m_Cut_;
        private System.Windows.Forms.MenuItem m_Paste_;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem m_SynchroLink_;
        private System.Windows.Forms.MenuItem m_CrossLink_;
        private System.Windows.Forms.MenuItem m_Insertion_;
        private System.Windows.Forms.MenuItem m_RemoveLink_;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem m_RunAligner_;

        /// <summary>
        /// Casts the base class's document field on each access, so it assumes an AlignmentDocument
        /// is attached.
        /// </summary>
        public AlignmentDocument Document
        {
            get { return (AlignmentDocument)document; }
        }

        /// <summary>
        /// Created on the first findNext call, because it needs the document's language pair.
        /// </summary>
        SegmentSearcher segmentSearcher;

        // This DataTable serves as the data source for the grid.
        private DataTable table;

        /// <summary>
        /// Parallel lists with one entry per grid row, source side and target side. A side with no
        /// segment in that row holds DummySegment, so both lists always have the same length, equal
        /// to the table's row count.
        /// </summary>
        private SegmentCollection GUISource;
        private SegmentCollection GUITarget;
        /// <summary>
        /// Map a document segment index to the grid row that shows it. They are only valid for the
        /// segment counts in force at the last UpdateRows call.
        /// </summary>
        private int[] GUIRowFromSource;
        private int[] GUIRowFromTarget;
        /// <summary>
        /// One shared empty Segment used as the filler for every row side without a real segment.
        /// It is created before InitializeComponent so it exists before any UpdateRows call.
        /// </summary>
        private Segment DummySegment;

        // Grid interface:
        #region Grid Interface

        public DataRow CreateRow(AlignmentLink link, int si, int ti, bool targetView)
        {
            // Builds one table row. The si and ti arguments are the document indices shown on each
            // side of this row, with -1 for an empty side; link is the link attached to that side,
            // if any.
            DataRow row = table.NewRow();

            // The row number is recorded before the two Adds below, so GUISource.Count is the
            // index this new row is about to take.
            if(si >= 0)
                GUIRowFromSource[si] = GUISource.Count;
            if(ti >= 0)
                GUIRowFromTarget[ti] = GUITarget.Count;

            GUISource.Add(si < 0 ? DummySegment : Document.Source[si]);
            GUITarget.Add(ti < 0 ? DummySegment : Document.Target[ti]);

            // The hidden index columns keep the caller's si and ti, which describe what this row
            // shows. The text columns below are then taken from the link's own indices when a link
            // exists.
            row["SourceIndex"] = si;
            row["TargetIndex"] = ti;

            // From here on si and ti refer to the link's ends. For example, a source-only row for
            // source 2 with a cross link (2, 7) still gets Target 7's text in its Target column.
            if(link != null)
            {
                si = link.SourceIndex;
                ti = link.TargetIndex;
            }

            if(link != null)
                row["AlignmentLink"] = link;
            else
                row["AlignmentLink"] = DBNull.Value;

            if(si != -1)
                row["Source"] = Document.Source[si].Text;
            else
                row["Source"] = "";

            if(ti != -1)
                row["Target"] = Document.Target[ti].Text;
            else
                row["Target"] = "";

            // The Info column only carries a real marker for Unsynchronized links. Auto links,
            // Manual links, other types and rows without a link all show "---".
            if(link == null || link.Type == AlignmentLinkType.Auto)
            {
                row["Info"] = "---";
                return row;
            }

            if(link.Type == AlignmentLinkType.Unsynchronized)
            {
                // A one-sided Unsynchronized link marks an insertion, and the missing side's text
                // is replaced by "XXX". A two-sided one is a cross link; Info names the other end,
                // "[<-s]" in a target-side row and "[->t]" in a source-side row.
                if(link.SourceIndex == -1)
                {
                    row["Info"] = "---";
                    row["Source"] = "XXX";
                }
                else if(link.TargetIndex == -1)
                {
                    row["Info"] = "---";
                    row["Target"] = "XXX";
                }
                else
                {
                    if(targetView)
                        row["Info"] = "[<-" + link.SourceIndex + "]";
                    else
                        row["Info"] = "[->" + link.TargetIndex + "]";
                }
            }
            else
            {
                row["Info"] = "---";
            }

            return row;
        }

        public enum AlignmentScope
        {
            Document,
            Selected,
            FromCursor
        }

        /// <summary>
        /// Rebuilds the whole grid from the document. idx1 and idx2 are the document indices to
        /// reactivate; they are clamped to the last segment, and -1 (nothing selected, or an empty
        /// collection after clamping) activates row 0.
        /// </summary>
        public void UpdateRows(int idx1, int idx2)
        {
            if(idx1 >= Document.Source.Count)
                idx1 = Document.Source.Count - 1;
            if(idx2 >= Document.Target.Count)
                idx2 = Document.Target.Count - 1;

            GUISource = new SegmentCollection();
            GUITarget = new SegmentCollection();
            GUIRowFromSource = new int[Document.Source.Count];
            GUIRowFromTarget = new int[Document.Target.Count];
            int i;
            for(i = 0; i < Document.Source.Count; i++)
                GUIRowFromSource[i] = 0;
            for(i = 0; i < Document.Target.Count; i++)
                GUIRowFromTarget[i] = 0;

            // Indexes the links by their source and target segment. If several links share a
            // segment index, the one later in Document.Links wins.
            AlignmentLink[] sourceLinks = new AlignmentLink[Document.Source.Count];
            AlignmentLink[] targetLinks = new AlignmentLink[Document.Target.Count];
            foreach(AlignmentLink link in Document.Links)
            {
                if(link.SourceIndex != -1)
                    sourceLinks[link.SourceIndex] = link;
                if(link.TargetIndex != -1)
                    targetLinks[link.TargetIndex] = link;
            }

            table.Clear();

            int t = 0;
            int s = 0;
            AlignmentLink chosen;

            // The source side drives the layout. For a two-sided, non-cross link, every target
            // before the linked target gets its own target-only row, and then source and target
            // share one row. A source that is unlinked, one-sided or cross-linked gets a
            // source-only row. Example: 3 source and 3 target segments with the single link (0,1)
            // give the rows (-1,0), (0,1), (1,-1), (2,-1), (-1,2).
            for(s = 0; s < Document.Source.Count; s++)
            {
                chosen = sourceLinks[s];
                // Added check for link type when adding rows from top, because concatenated and confirmed
                // links were "jumping" when running the aligner
                // links only out of the screen was affected, since both were confirmed, Source tab appeared correctly
                if(chosen != null && chosen.TargetIndex != -1 && chosen.Type != AlignmentLinkType.Unsynchronized)
                {
                    int targetTo = chosen.TargetIndex;
                    for(; t < targetTo; t++)
                        table.Rows.Add(CreateRow(targetLinks[t], -1, t, true));
                    // This row pairs s with the current t. That equals chosen.TargetIndex when the
                    // linked target has not already been passed by an earlier row.
                    table.Rows.Add(CreateRow(chosen, s, t++, false));
                }
                else
                {
                    table.Rows.Add(CreateRow(chosen, s, -1, false));
                }
            }

            // Targets left after the last source get target-only rows. In the example above this
            // is target 2, so GUIRowFromSource becomes [1,2,3] and GUIRowFromTarget becomes
            // [0,1,4].
            for(; t < Document.Target.Count; t++)
                table.Rows.Add(CreateRow(targetLinks[t], -1, t, true));

            int index1, index2;
            AlignmentLinkCollection links = new AlignmentLinkCollection();
            // Builds a copy of each link with its segment indices turned into grid rows; -1 ends
            // stay -1. The document's links themselves are not changed.
            foreach(AlignmentLink orgLink in Document.Links)
            {
                index1 = orgLink.SourceIndex;
                index2 = orgLink.TargetIndex;
                if(index1 >= 0)
                    index1 = GUIRowFromSource[index1];
                if(index2 >= 0)
                    index2 = GUIRowFromTarget[index2];
                links.Add(new AlignmentLink(index1, index2, orgLink.Type, orgLink.Confidence));
            }

            grid.SetDataSources(GUISource, GUITarget, links, idx1 == -1 ? 0 : GIdx1(idx1), idx2 == -1 ? 0 : GIdx2(idx2));
        }

        #endregion

        #region Ctors and initializers

        /// <summary>
        /// Nothing is set up at design time beyond the designer layout. Localization, the command
        /// table, the DataTable and the grid event handlers only exist at run time.
        /// </summary>
        public AlignmentControl()
        {
            DummySegment = new Segment();
            InitializeComponent();

            if(DesignHelper.IsDesigning())
                return;

            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            InitCommandTable();

            InitGrid();

            // All three grid notifications lead to UpdateMenu, so the enabled commands follow the
            // selection.
            grid.ActiveRowChanged += new ActiveRowChangedEventHandler(OnActiveRowChanged);
            grid.SelectionChanged += new AlignmentGrid_SelectionChangedEventHandler(OnActiveRowChanged);
            grid.ActiveColumnChanged += new ActiveColumnChangedEventHandler(OnActiveRowChanged);
        }

        /// <summary>
        /// The result of IsEmpty is discarded; the call is made only for the document work it does.
        /// </summary>
        public void OnSavingDocument()
        {
            // Makes some document preprocessing
            Document.IsEmpty();
        }

        /// <summary>
        /// Called once a document is bound. It builds the first layout with the first rows active
        /// and then sets the command states.
        /// </summary>
        protected override void OnDocumentAttached()
        {
            UpdateRows(0, 0);
            UpdateMenu();
        }

        /// <summary>
        /// Designer-generated layout. The ContextMenuStrip is the menu attached to the grid. The
        /// MenuItem-based contextMenu1 lists the same commands in the same order, and UpdateMenu
        /// sets its items' Enabled in step with the command table.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlignmentControl));
            this.grid = new RentaZo.Controls.AlignmentGrid();
            this.contextMenuStripAlignmentGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_SplitSegments = new System.Windows.Forms.ToolStripMenuItem();
            this.m_JoinSegments = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_Copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Cut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Paste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_SynchroLink = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CrossLink = new System.Windows.Forms.ToolStripMenuItem();
            this.m_Insertion = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RemoveLink = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_RunAligner = new System.Windows.Forms.ToolStripMenuItem();
            this.panelGrid = new System.Windows.Forms.Panel();
            this.m_SplitSegments_ = new System.Windows.Forms.MenuItem();
            this.m_JoinSegments_ = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.m_Copy_ = new System.Windows.Forms.MenuItem();
            this.m_Cut_ = new System.Windows.Forms.MenuItem();
            this.m_Paste_ = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.m_SynchroLink_ = new System.Windows.Forms.MenuItem();
            this.m_CrossLink_ = new System.Windows.Forms.MenuItem();
            this.m_Insertion_ = new System.Windows.Forms.MenuItem();
            this.m_RemoveLink_ = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.m_RunAligner_ = new System.Windows.Forms.MenuItem();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.contextMenuStripAlignmentGrid.SuspendLayout();
            this.panelGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.ActiveColumn = 0;
            this.grid.ActiveRow = -1;
            this.grid.ActiveRow2 = -1;
            this.grid.BackColor = System.Drawing.SystemColors.Window;
            this.grid.BlockLayout = false;
            this.grid.ColorIndexActive = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.grid.ColorIndexInactive = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.grid.ColorTextBoxNotSelected = System.Drawing.SystemColors.Window;
            this.grid.ColorTextBoxSelected = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.grid.ContextMenuStrip = this.contextMenuStripAlignmentGrid;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.ForceLayoutFromTop = false;
            this.grid.Links = null;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.NewFirstVisibleRow = -1;
            this.grid.NewLastVisibleRow = -2;
            this.grid.ScrollToActiveRow = false;
            this.grid.Segments1 = null;
            this.grid.Segments2 = null;
            this.grid.Size = new System.Drawing.Size(236, 204);
            this.grid.TabIndex = 1;
            // 
            // contextMenuStripAlignmentGrid
            // 
            this.contextMenuStripAlignmentGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_SplitSegments,
            this.m_JoinSegments,
            this.toolStripMenuItem1,
            this.m_Copy,
            this.m_Cut,
            this.m_Paste,
            this.toolStripMenuItem2,
            this.m_SynchroLink,
            this.m_CrossLink,
            this.m_Insertion,
            this.m_RemoveLink,
            this.toolStripMenuItem3,
            this.m_RunAligner});
            this.contextMenuStripAlignmentGrid.Name = "contextMenuStripAlignmentGrid";
            this.contextMenuStripAlignmentGrid.Size = new System.Drawing.Size(233, 264);
            // 
            // m_SplitSegments
            // 
            this.m_SplitSegments.Image = ((System.Drawing.Image)(resources.GetObject("m_SplitSegments.Image")));
            this.m_SplitSegments.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_SplitSegments.Name = "m_SplitSegments";
            this.m_SplitSegments.ShortcutKeyDisplayString = "Ctrl+T";
            this.m_SplitSegments.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.m_SplitSegments.Size = new System.Drawing.Size(232, 22);
            this.m_SplitSegments.Text = "Split Segment";
            // 
            // m_JoinSegments
            // 
            this.m_JoinSegments.Image = ((System.Drawing.Image)(resources.GetObject("m_JoinSegments.Image")));
            this.m_JoinSegments.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_JoinSegments.Name = "m_JoinSegments";
            this.m_JoinSegments.ShortcutKeyDisplayString = "Ctrl+J";
            this.m_JoinSegments.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.J)));
            this.m_JoinSegments.Size = new System.Drawing.Size(232, 22);
            this.m_JoinSegments.Text = "Join Segments";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(229, 6);
            // 
            // m_Copy
            // 
            this.m_Copy.Image = ((System.Drawing.Image)(resources.GetObject("m_Copy.Image")));
            this.m_Copy.Name = "m_Copy";
            this.m_Copy.ShortcutKeyDisplayString = "Ctrl+C";
            this.m_Copy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.m_Copy.Size = new System.Drawing.Size(232, 22);
            this.m_Copy.Text = "Copy";
            // 
            // m_Cut
            // 
            this.m_Cut.Image = ((System.Drawing.Image)(resources.GetObject("m_Cut.Image")));
            this.m_Cut.Name = "m_Cut";
            this.m_Cut.ShortcutKeyDisplayString = "Ctrl+X";
            this.m_Cut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.m_Cut.Size = new System.Drawing.Size(232, 22);
            this.m_Cut.Text = "Cut";
            // 
            // m_Paste
            // 
            this.m_Paste.Image = ((System.Drawing.Image)(resources.GetObject("m_Paste.Image")));
            this.m_Paste.Name = "m_Paste";
            this.m_Paste.ShortcutKeyDisplayString = "Ctrl+V";
            this.m_Paste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.m_Paste.Size = new System.Drawing.Size(232, 22);
            this.m_Paste.Text = "Paste";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(229, 6);
            // 
            // m_SynchroLink
            // 
            this.m_SynchroLink.Image = ((System.Drawing.Image)(resources.GetObject("m_SynchroLink.Image")));
            this.m_SynchroLink.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_SynchroLink.Name = "m_SynchroLink";
            this.m_SynchroLink.ShortcutKeyDisplayString = "Ctrl+L";
            this.m_SynchroLink.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
            this.m_SynchroLink.Size = new System.Drawing.Size(232, 22);
            this.m_SynchroLink.Text = "Create Synchro Link";
            // 
            // m_CrossLink
            // 
            this.m_CrossLink.Image = ((System.Drawing.Image)(resources.GetObject("m_CrossLink.Image")));
            this.m_CrossLink.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_CrossLink.Name = "m_CrossLink";
            this.m_CrossLink.ShortcutKeyDisplayString = "Ctrl+O";
            this.m_CrossLink.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.m_CrossLink.Size = new System.Drawing.Size(232, 22);
            this.m_CrossLink.Text = "Create Cross Link";
            // 
            // m_Insertion
            // 
            this.m_Insertion.Image = ((System.Drawing.Image)(resources.GetObject("m_Insertion.Image")));
            this.m_Insertion.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_Insertion.Name = "m_Insertion";
            this.m_Insertion.ShortcutKeyDisplayString = "Ctrl+I";
            this.m_Insertion.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
            this.m_Insertion.Size = new System.Drawing.Size(232, 22);
            this.m_Insertion.Text = "Mark As Insertion";
            // 
            // m_RemoveLink
            // 
            this.m_RemoveLink.Image = ((System.Drawing.Image)(resources.GetObject("m_RemoveLink.Image")));
            this.m_RemoveLink.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_RemoveLink.Name = "m_RemoveLink";
            this.m_RemoveLink.ShortcutKeyDisplayString = "Ctrl+R";
            this.m_RemoveLink.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.m_RemoveLink.Size = new System.Drawing.Size(232, 22);
            this.m_RemoveLink.Text = "Remove Link or Insertion";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(229, 6);
            // 
            // m_RunAligner
            // 
            this.m_RunAligner.Image = ((System.Drawing.Image)(resources.GetObject("m_RunAligner.Image")));
            this.m_RunAligner.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_RunAligner.Name = "m_RunAligner";
            this.m_RunAligner.ShortcutKeyDisplayString = "Ctrl+Shift+R";
            this.m_RunAligner.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.R)));
            this.m_RunAligner.Size = new System.Drawing.Size(232, 22);
            this.m_RunAligner.Text = "Run Aligner";
            // 
            // panelGrid
            // 
            this.panelGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelGrid.Controls.Add(this.grid);
            this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGrid.Location = new System.Drawing.Point(0, 0);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(240, 208);
            this.panelGrid.TabIndex = 1;
            // 
            // m_SplitSegments_
            // 
            this.m_SplitSegments_.Index = 0;
            this.m_SplitSegments_.Text = "Split Segment\tCtrl+T";
            // 
            // m_JoinSegments_
            // 
            this.m_JoinSegments_.Index = 1;
            this.m_JoinSegments_.Text = "Join Segments";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "-";
            // 
            // m_Copy_
            // 
            this.m_Copy_.Index = 3;
            this.m_Copy_.Text = "Copy\tCtrl+C";
            // 
            // m_Cut_
            // 
            this.m_Cut_.Index = 4;
            this.m_Cut_.Text = "Cut\tCtrl+X";
            // 
            // m_Paste_
            // 
            this.m_Paste_.Index = 5;
            this.m_Paste_.Text = "Paste\tCtrl+V";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 6;
            this.menuItem1.Text = "-";
            // 
            // m_SynchroLink_
            // 
            this.m_SynchroLink_.Index = 7;
            this.m_SynchroLink_.Text = "Create Synchro Link\tCtrl+L";
            // 
            // m_CrossLink_
            // 
            this.m_CrossLink_.Index = 8;
            this.m_CrossLink_.Text = "Create Cross Link";
            // 
            // m_Insertion_
            // 
            this.m_Insertion_.Index = 9;
            this.m_Insertion_.Text = "Mark As Insertion";
            // 
            // m_RemoveLink_
            // 
            this.m_RemoveLink_.Index = 10;
            this.m_RemoveLink_.Text = "Remove Link or Insertion\tCtrl+R";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 11;
            this.menuItem2.Text = "-";
            // 
            // m_RunAligner_
            // 
            this.m_RunAligner_.Index = 12;
            this.m_RunAligner_.Text = "Run Aligner";
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_SplitSegments_,
            this.m_JoinSegments_,
            this.menuItem3,
            this.m_Copy_,
            this.m_Cut_,
            this.m_Paste_,
            this.menuItem1,
            this.m_SynchroLink_,
            this.m_CrossLink_,
            this.m_Insertion_,
            this.m_RemoveLink_,
            this.menuItem2,
            this.m_RunAligner_});
            // 
            // AlignmentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panelGrid);
            this.Name = "AlignmentControl";
            this.Size = new System.Drawing.Size(240, 208);
            this.contextMenuStripAlignmentGrid.ResumeLayout(false);
            this.panelGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Binds command names to handlers, each wrapped through handled. The three export and pin
        /// commands go to OnDummy and are also disabled in handleUpdateCommandUI.
        /// </summary>
        protected override void InitCommandTable()
        {
            base.addCommandBindingWithHandler("Insertion", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnInsertion)));
            base.addCommandBindingWithHandler("RemoveLink", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnRemoveLink)));
            base.addCommandBindingWithHandler("SynchroLink", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnSynchroLink)));
            base.addCommandBindingWithHandler("CrossLink", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnCrossLink)));
            base.addCommandBindingWithHandler("RunAligner", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnRunAligner)));
            base.addCommandBindingWithHandler("SplitSegments", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnSplitSegments)));
            base.addCommandBindingWithHandler("JoinSegments", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnJoinSegments)));
            base.addCommandBindingWithHandler("Copy", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnCopy)));
            base.addCommandBindingWithHandler("Cut", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnCut)));
            base.addCommandBindingWithHandler("Paste", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnPaste)));
            base.addCommandBindingWithHandler("ExportToTM", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnExportToTM)));
            base.addCommandBindingWithHandler("SelectAllSegments", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnSelectAll)));
            base.addCommandBindingWithHandler("SelectAll", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnSelectAllText)));
            base.addCommandBindingWithHandler("RemoveAllAutoLinks", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnRemoveAllAutoLinks)));
            base.addCommandBindingWithHandler("ConfirmAllAutoLinks", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnConfirmAllAutoLinks)));
            base.addCommandBindingWithHandler("Undo", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnUndo)));
            base.addCommandBindingWithHandler("ExportActiveDocument", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnDummy)));
            base.addCommandBindingWithHandler("ExportActiveDocAsText", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnDummy)));
            base.addCommandBindingWithHandler("PinEditedSegmentToTheMiddle", new RentaZo.ApplicationFramework.CommandBinding.CommandHandler(handled(this.OnDummy)));
            // Undo starts disabled; MakeUndoCheckPoint and OnUndo turn it on and off from then on.
            this.commandBindingTable["Undo"].IsEnabled = false;
        }

        /// <summary>
        /// Three read-only text columns are visible. SourceIndex, TargetIndex and AlignmentLink are
        /// hidden and carry each row's document indices and link object. CreateRow and the index
        /// helpers look these columns up by name, so their names must stay in step.
        /// </summary>
        private void InitGrid()
        {
            table = new DataTable("Alignment");

            DataColumn column;
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Source";
            column.Caption = "Source";
            column.ReadOnly = true;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Info";
            column.Caption = "Info";
            column.ReadOnly = true;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Target";
            column.Caption = "Target";
            column.ReadOnly = true;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.ColumnName = "SourceIndex";
            column.Caption = "SourceIndex";
            column.ColumnMapping = MappingType.Hidden;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.ColumnName = "TargetIndex";
            column.Caption = "TargetIndex";
            column.ColumnMapping = MappingType.Hidden;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = new AlignmentLink().GetType();
            column.ColumnName = "AlignmentLink";
            column.Caption = "AlignmentLink";
            column.ColumnMapping = MappingType.Hidden;
            table.Columns.Add(column);
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Document source index to grid row. The index must be in range for the arrays built by
        /// the last UpdateRows.
        /// </summary>
        private int GIdx1(int idx)
        {
            return GUIRowFromSource[idx];
        }

        private int GIdx2(int idx)
        {
            return GUIRowFromTarget[idx];
        }

        /// <summary>
        /// Document index of the segment in the active source row, or -1 when no row is active or
        /// that row has no source segment. Commands read it before editing so UpdateRows can
        /// restore the position.
        /// </summary>
        public int Idx1
        {
            get { return SourceIndex(grid.ActiveRow); }
        }

        /// <summary>
        /// Same as Idx1, but for the target side, read from ActiveRow2.
        /// </summary>
        public int Idx2
        {
            get { return TargetIndex(grid.ActiveRow2); }
        }

        /// <summary>
        /// True when either active row lacks a real segment on its own side; a two-sided link is
        /// then impossible.
        /// </summary>
        protected bool BadActiveRows
        {
            get { return SourceIndex(grid.ActiveRow) == -1 || TargetIndex(grid.ActiveRow2) == -1; }
        }

        /// <summary>
        /// Writes the active edit box's text back into the document segment. Column 1 means the
        /// source side and any other column the target side. A placeholder row side is skipped.
        /// </summary>
        private void SaveActiveCell()
        {
            string text = grid.ActiveTextBox.Text;
            int col = grid.ActiveColumn;
            int row = ReallyActiveGridRow;
            if(col == 1)
            {
                int index = SourceIndex(row);
                if(index < 0)
                    return;
                Document.Source[index].resetText(text);
            }
            else
            {
                int index = TargetIndex(row);
                if(index < 0)
                    return;
                Document.Target[index].resetText(text);
            }
        }

        /// <summary>
        /// Like BadActiveRows, but checks only the side of the active column.
        /// </summary>
        protected bool BadActiveRow
        {
            get
            {
                if(grid.ActiveColumn == 1)
                    return SourceIndex(grid.ActiveRow) == -1;
                else
                    return TargetIndex(grid.ActiveRow2) == -1;
            }
        }

        /// <summary>
        /// True when neither active row has a link, or when each link found reports Lonely.
        /// </summary>
        protected bool RowsLonely
        {
            get
            {
                AlignmentLink link1 = AlignmentLinkAt(grid.ActiveRow);
                AlignmentLink link2 = AlignmentLinkAt(grid.ActiveRow2);

                return (link1 == null || link1.Lonely) && (link2 == null || link2.Lonely);
            }
        }

        private bool DataExists(int col, int row)
        {
            if(col == 1)
                return SourceIndex(row) >= 0;
            else
                return TargetIndex(row) >= 0;
        }

        /// <summary>
        /// True only if every two-sided Manual link lies strictly before or strictly after the
        /// active pair on both sides. For an active pair (3,5), the links (2,4) and (4,6) allow it,
        /// while (2,6), (3,7) or (4,5) return false.
        /// </summary>
        private bool UserSynchroLinkAllowed
        {
            get
            {
                int a = SourceIndex(grid.ActiveRow);
                int b = TargetIndex(grid.ActiveRow2);
                foreach(AlignmentLink link in Document.Links)
                    if(link.SourceIndex != -1 && link.TargetIndex != -1 && link.Type == AlignmentLinkType.Manual)
                    {
                        if(link.SourceIndex < a && link.TargetIndex < b)
                            continue;
                        if(link.SourceIndex > a && link.TargetIndex > b)
                            continue;
                        return false;
                    }
                return true;
            }
        }

        /// <summary>
        /// The grid tracks a separate active row per side. Column 1 selects the source row;
        /// anything else selects the target row.
        /// </summary>
        protected int ReallyActiveGridRow
        {
            get
            {
                if(grid.ActiveColumn == 1)
                    return grid.ActiveRow;
                else
                    return grid.ActiveRow2;
            }
        }


        // UniGrid support:

        private int SourceIndex(int row)
        {
            // Returns -1 for no row, otherwise the hidden column value, which is also -1 for a row
            // that has no source segment.
            if(row < 0)
                return -1;
            else
                return (int)table.Rows[row]["SourceIndex"];
        }

        private int TargetIndex(int row)
        {
            if(row < 0)
                return -1;
            else
                return (int)table.Rows[row]["TargetIndex"];
        }

        /// <summary>
        /// Null for a negative row or an empty AlignmentLink cell; otherwise the original document
        /// link object stored by CreateRow.
        /// </summary>
        private AlignmentLink AlignmentLinkAt(int row)
        {
            AlignmentLink link = null;
            if(row < 0)
                return link;
            if(table.Rows[row]["AlignmentLink"] != DBNull.Value)
                link = (AlignmentLink)table.Rows[row]["AlignmentLink"];

            return link;
        }

        /// <summary>
        /// Removes the link from Document.Links only. The table row keeps its stale reference until
        /// the next UpdateRows.
        /// </summary>
        private void RemoveAlignmentLinkAt(int row)
        {
            AlignmentLink link = AlignmentLinkAt(row);
            if(link != null)
                Document.Links.Remove(link);
        }

        #endregion

        #region AlignmentControl Operations

        /// <summary>
        /// Only re-lays out the grid; it does not rebuild rows from the document.
        /// </summary>
        public void UpdateAlignmentGrid()
        {
            grid.UpdateLayout(true);
        }

        protected override void handleUpdateCommandUI()
        {
            commandBindingTable["ExportActiveDocument"].IsEnabled = false;
            commandBindingTable["ExportActiveDocAsText"].IsEnabled = false;
            commandBindingTable["PinEditedSegmentToTheMiddle"].IsEnabled = false;
            UpdateMenu();
            UpdateEditMenu();
        }

        /// <summary>
        /// Every shown caller passes -1, before changing anything, so the copy holds the state from
        /// before the edit. Undo is enabled from MakeCopy's result, and the document is flagged as
        /// changed even though the edit has not run yet.
        /// </summary>
        public void MakeUndoCheckPoint(int rowindex)
        {
            commandBindingTable["Undo"].IsEnabled = Document.MakeCopy(rowindex);
            Document.UpdatedSinceLastSave = true;
        }

        /// <summary>
        /// The indices are read before the links change, because UpdateRows recomputes every grid
        /// row from them.
        /// </summary>
        public void OnRemoveAllAutoLinks()
        {
            MakeUndoCheckPoint(-1);
            int idx1 = Idx1;
            int idx2 = Idx2;

            // Replaces the link list with a new collection that keeps every link whose type is not
            // Auto.
            AlignmentLinkCollection newList = new AlignmentLinkCollection();

            foreach(AlignmentLink link in Document.Links)
            {
                if(link.Type != AlignmentLinkType.Auto)
                    newList.Add(link);
            }

            Document.Links = newList;

            UpdateRows(idx1, idx2);
            UpdateMenu();
        }

        /// <summary>
        /// Two-sided Auto links become Manual, and one-sided ones become Unsynchronized, meaning
        /// insertions. The export path also calls this method as its confirmation callback.
        /// </summary>
        public void OnConfirmAllAutoLinks()
        {
            MakeUndoCheckPoint(-1);
            int idx1 = Idx1;
            int idx2 = Idx2;

            foreach(AlignmentLink link in Document.Links)
            {
                if(link.Type == AlignmentLinkType.Auto)
                {
                    if(link.SourceIndex != -1 && link.TargetIndex != -1)
                        link.Type = AlignmentLinkType.Manual;
                    else
                        link.Type = AlignmentLinkType.Unsynchronized;
                }
            }

            UpdateRows(idx1, idx2);
            UpdateMenu();
        }

        /// <summary>
        /// GUISource.Count equals the grid row count, so every row is checked, and only rows with a
        /// real segment in the active column are selected.
        /// </summary>
        public void OnSelectAll()
        {
            int col = grid.ActiveColumn;
            for(int i = 0; i < GUISource.Count; i++)
                if(DataExists(col, i))
                    grid.SelectRow(i, col, true);
        }

        public void OnSelectAllText()
        {
            RichTextBox tb = grid.ActiveTextBox;
            if(tb != null)
            {
                tb.SelectionStart = 0;
                tb.SelectionLength = tb.Text.Length;
            }
        }

        /// <summary>
        /// Export is gated on an activation check; when it fails, the activation prompt is shown
        /// and nothing is exported. Otherwise the segments, the links, the project store, the
        /// confirm callback and the language pair go to AlignmentExportController.
        /// </summary>
        public void OnExportToTM()
        {
            if(RentaZo.Common.Activation.ActivationHandler.GetAuthCode(87) != 1)
            {
                RentaZo.Controls.Application.NeedActivation.Show();
                return;
            }
            AlignmentExportController.Execute(ParentForm, currentSegments(Document.Source), currentSegments(Document.Target), Document.Links, RentaZo.TranslationMemory.ProjectTMManager.Instance, new AlignmentExportController.ConfirmAllUnconfirmedDelegate(OnConfirmAllAutoLinks), Document.TranslationEnv.LanguagePair);
        }

        /// <summary>
        /// With fewer than two selected rows, only the active row changes. Its link is removed, and
        /// a one-sided Unsynchronized link (an insertion) is added for its segment on the active
        /// side. With a multi-row selection, every selected row that has a segment on that side is
        /// treated the same way.
        /// </summary>
        protected void OnInsertion()
        {
            MakeUndoCheckPoint(-1);
            int col = grid.ActiveColumn;
            int idx1 = Idx1;
            int idx2 = Idx2;

            ArrayList rows = grid.ActiveColumn == 1 ? grid.SelectedRows1 : grid.SelectedRows2;
            if(rows.Count < 2)
            {
                RemoveAlignmentLinkAt(ReallyActiveGridRow);
                if(col == 1)
                    Document.Links.Add(new AlignmentLink(SourceIndex(grid.ActiveRow), -1, AlignmentLinkType.Unsynchronized));
                else
                    Document.Links.Add(new AlignmentLink(-1, TargetIndex(grid.ActiveRow2), AlignmentLinkType.Unsynchronized));
            }
            else
            {
                for(int i = 0; i < rows.Count; i++)
                    if(DataExists(grid.ActiveColumn, (int)rows[i]))
                    {
                        RemoveAlignmentLinkAt((int)rows[i]);
                        if(col == 1)
                            Document.Links.Add(new AlignmentLink(SourceIndex((int)rows[i]), -1, AlignmentLinkType.Unsynchronized));
                        else
                            Document.Links.Add(new AlignmentLink(-1, TargetIndex((int)rows[i]), AlignmentLinkType.Unsynchronized));
                    }
            }

            UpdateRows(idx1, idx2);
            UpdateMenu();
        }

        /// <summary>
        /// Same selection rules as OnInsertion, but the links are only removed and nothing replaces
        /// them.
        /// </summary>
        protected void OnRemoveLink()
        {
            MakeUndoCheckPoint(-1);
            int idx1 = Idx1;
            int idx2 = Idx2;

            ArrayList rows = grid.ActiveColumn == 1 ? grid.SelectedRows1 : grid.SelectedRows2;
            if(rows.Count < 2)
            {
                RemoveAlignmentLinkAt(ReallyActiveGridRow);
            }
            else
            {
                for(int i = 0; i < rows.Count; i++)
                    if(DataExists(grid.ActiveColumn, (int)rows[i]))
                        RemoveAlignmentLinkAt((int)rows[i]);
            }

            UpdateRows(idx1, idx2);
            UpdateMenu();
        }

        /// <summary>
        /// Splits the active segment at the caret. The caret position in the edit box counts extra
        /// non-letter items, so it must be converted to a plain-text position and a tag-list cut
        /// point first.
        /// </summary>
        protected void OnSplitSegments()
        {
            MakeUndoCheckPoint(-1);
            int idx1 = Idx1;
            int idx2 = Idx2;

            int col = grid.ActiveColumn;
            int row = ReallyActiveGridRow;

            int index;              // Index of the segment to split in the segments array of the document
            int cp_gui = 0;         // Caret position UI
            int skip = 0;           // Number of chars to skip -- because of extra chars in the RTF control
            int cp_org;             // Caret Position Original counter -- counts the chars in the original, undecorated plain text
            ClipboardSegment seg;   // This variable will be a copy of the segment containing all information
                                    // we need to obtain the caret position in the original, undecorated plain text.
            List<Tag> tags = null;  // Tags list of the splitting segment

            if(col == 1)
            {
                index = SourceIndex(row);
                cp_gui = cp_org = grid.SourceCharacterPosition;
                seg = ClipboardSegment.SegmentToClipboardSegment(Document.Source[index]);
                tags = Document.Source[index].Tags;
            }
            else
            {
                index = TargetIndex(row);
                cp_gui = cp_org = grid.TargetCharacterPosition;
                seg = ClipboardSegment.SegmentToClipboardSegment(Document.Target[index]);
                tags = Document.Target[index].Tags;
            }

            // Search for the caret position in the original segment:
            for (int scp = 0; scp < cp_gui; scp++)
            {
                if (!(seg.Items[scp] is ClipboardSegmentLetterItem))
                {
                    --cp_org;
                    ++skip;
                }
            }
            if (cp_org < 0)
                cp_org = 0;
            // Now we know where we should split in the undecorated segment text

            // Now see where we should cut the tags list:
            int ctp = -1;
            // ctp ends at the first tag placed after cp_org, or at the tag where skip reaches
            // zero. SegmentParts without a following object do not use up skip. If the loop never
            // breaks, ctp is the last tag; with no tags it stays -1.
            foreach(Tag tag in tags)
            {
                ctp++;
                if(tags[ctp].pos > cp_org)
                    break;
                if(tag is SegmentPart && !((SegmentPart)tag).HasFollowingObject)
                    continue;
                if(skip == 0)
                    break;
                --skip;
            }
            // now we have the list position of the item where we should cut

            // Here we split the segment at the appropriate position
            bool sp_ok = true;
            if(col == 1)
                sp_ok = Document.Source.SplitSegment(index, cp_org, ctp, out _);
            else
                sp_ok = Document.Target.SplitSegment(index, cp_org, ctp, out _);

            // We have to explicitly update the indices of changed segments in the alignment links list.

            if(!sp_ok)
                return;

            // Only after a successful split does the old row link go and the link list account for
            // the new segment. On failure the method returns before UpdateRows, but the undo
            // checkpoint has already been taken.
            RemoveAlignmentLinkAt(row);
            Document.Links.InsertSegmentBefore(col, index);
            grid.ClearSelection(col);

            UpdateRows(idx1, idx2);
            UpdateMenu();
        }

        /// <summary>
        /// Merges the selected segments of the active column. With nothing selected, it selects the
        /// active row and the next one. If the grid refuses to advance the active row, for example
        /// on the last row, nothing happens.
        /// </summary>
        protected void OnJoinSegments()
        {
            MakeUndoCheckPoint(-1);
            int idx1 = Idx1;
            int idx2 = Idx2;

            int col = grid.ActiveColumn;
            int lowest = -1;
            int highest = -1;

            ArrayList rows = col == 1 ? grid.SelectedRows1 : grid.SelectedRows2;
            if(rows.Count == 0)
            {
                if(col == 1)
                {
                    int lastrow = grid.ActiveRow;
                    ++grid.ActiveRow;
                    if(lastrow == grid.ActiveRow)
                        return;

                    grid.SelectRow(lastrow, 1, true);
                    grid.SelectRow(grid.ActiveRow, 1, true);
                }
                else
                {
                    int lastrow = grid.ActiveRow2;
                    ++grid.ActiveRow2;
                    if(lastrow == grid.ActiveRow2)
                        return;

                    grid.SelectRow(lastrow, 2, true);
                    grid.SelectRow(grid.ActiveRow2, 2, true);
                }
            }

            rows = col == 1 ? grid.SelectedRows1 : grid.SelectedRows2;
            if(rows.Count < 2)
                return;

            // lowest takes the index of the first selected row with data in list order, and
            // highest the largest index. lowest is the minimum only when the selection list is
            // ascending. Links of all these rows are removed along the way.
            for(int i = 0; i < rows.Count; i++)
            {
                int gridrow = (int)rows[i];
                if(DataExists(grid.ActiveColumn, gridrow))
                {
                    int index = col == 1 ? SourceIndex(gridrow) : TargetIndex(gridrow);

                    if(lowest == -1)
                        lowest = index;
                    if(index > highest)
                        highest = index;

                    RemoveAlignmentLinkAt(gridrow);
                }
            }

            // The merged segment keeps index lowest, so that becomes the position to reactivate.
            if(col == 1)
                idx1 = lowest;
            else
                idx2 = lowest;

            if(lowest == -1 || lowest >= highest)
                return;

            // Removal at lowest + 1 is repeated because each removal shifts the later segments
            // down. Example: lowest 4 and highest 6 remove segment 5 twice, then merge 3 segments
            // starting at 4. Any unselected segments inside that range are merged as well.
            for(int i = 0; i < highest - lowest; i++)
                Document.Links.RemoveSegment(col, lowest + 1);
            if(col == 1)
            {
                Document.Source.MergeSegments(lowest, highest - lowest + 1, out _);
                // maintaining additional info -- maintaining SplitPosList
                Document.Source[lowest].SplitPosList = null;
            }
            else
            {
                Document.Target.MergeSegments(lowest, highest - lowest + 1, out _);
                // maintaining additional info -- maintaining SplitPosList
                Document.Target[lowest].SplitPosList = null;
            }

            UpdateRows(idx1, idx2);
            UpdateMenu();
            Document.Links.CheckIndices(Document.Source.Count, Document.Target.Count);
        }

        /// <summary>
        /// The links on both active rows are removed before the check, so they are gone even when
        /// the method then returns. A synchro link needs a real segment on both sides.
        /// </summary>
        protected void OnSynchroLink()
        {
            MakeUndoCheckPoint(-1);
            int idx1 = Idx1;
            int idx2 = Idx2;

            RemoveAlignmentLinkAt(grid.ActiveRow);
            RemoveAlignmentLinkAt(grid.ActiveRow2);

            if(BadActiveRows)
                return;

            int o1 = SourceIndex(grid.ActiveRow);
            int o2 = TargetIndex(grid.ActiveRow2);

            ArrayList delLinks = new ArrayList();
            // Any two-sided link that is not strictly before or strictly after the new pair on
            // both sides is deleted, whatever its type. Example: for (3,5), the link (2,6) crosses
            // the pair and (3,8) shares its source, so both go.
            foreach(AlignmentLink link in Document.Links)
                if(link.SourceIndex != -1 && link.TargetIndex != -1)
                {
                    if(link.SourceIndex < o1 && link.TargetIndex < o2)
                        continue;
                    if(link.SourceIndex > o1 && link.TargetIndex > o2)
                        continue;
                    delLinks.Add(link);
                }

            foreach(AlignmentLink link in delLinks)
                Document.Links.Remove(link);

            Document.Links.Add(new AlignmentLink(SourceIndex(grid.ActiveRow), TargetIndex(grid.ActiveRow2), AlignmentLinkType.Manual));

            UpdateRows(idx1, idx2);
            UpdateMenu();
        }

        /// <summary>
        /// Only the active column's side is checked. If the other active row lacks a segment, the
        /// added Unsynchronized link has -1 on that side.
        /// </summary>
        protected void OnCrossLink()
        {
            MakeUndoCheckPoint(-1);
            int idx1 = Idx1;
            int idx2 = Idx2;

            RemoveAlignmentLinkAt(grid.ActiveRow);
            RemoveAlignmentLinkAt(grid.ActiveRow2);

            if(BadActiveRow)
                return;

            Document.Links.Add(new AlignmentLink(SourceIndex(grid.ActiveRow), TargetIndex(grid.ActiveRow2), AlignmentLinkType.Unsynchronized));

            UpdateRows(idx1, idx2);
            UpdateMenu();
        }

        /// <summary>
        /// Segments the user has not anchored, meaning those without a non-Auto link, first get
        /// back their segmentation from before any joins. Then the document runs the automatic
        /// aligner.
        /// </summary>
        protected void OnRunAligner()
        {
            MakeUndoCheckPoint(-1);
            int idx1 = Idx1;
            int idx2 = Idx2;

            bool found;
            // Document.Source.Count is re-read on each pass, so segments added by
            // RestoreOriginalSegments are also visited.
            for(int i = 0; i < Document.Source.Count; i++)
            {
                found = false;
                foreach(AlignmentLink link in Document.Links)
                    if(link.SourceIndex == i && link.Type != AlignmentLinkType.Auto)
                    {
                        found = true;
                        break;
                    }
                if(!found)
                    RestoreOriginalSegments(i, 1);
            }

            for(int i = 0; i < Document.Target.Count; i++)
            {
                found = false;
                foreach(AlignmentLink link in Document.Links)
                    if(link.TargetIndex == i && link.Type != AlignmentLinkType.Auto)
                    {
                        found = true;
                        break;
                    }
                if(!found)
                    RestoreOriginalSegments(i, 2);
            }

            // If the aligner throws, the rows are not rebuilt, and the error is wrapped with a
            // localized message and handed to the shared exception handler. UpdateMenu runs in
            // both cases.
            try
            {
                Document.RunAligner();
                UpdateRows(idx1, idx2);
            }
            catch(Exception e)
            {
                string message = RentaZo.Common.RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Alignment.AlignmentControl.OnRunAligner");
                RentazoAppException rentazoException = new RentazoAppException(message, e);
                ExceptionHandler.Instance.Process((Exception)rentazoException);
            }
            UpdateMenu();
        }

        protected void OnCopy()
        {
            RichTextBox tb = null;
            // Clipboard commands act only on the grid's active edit box, and only while the grid
            // holds focus.
            if(grid.ContainsFocus)
                tb = grid.ActiveTextBox;
            if(tb != null)
            {
                tb.Copy();
                UpdateEditMenu();
            }
        }

        protected void OnCut()
        {
            RichTextBox tb = null;
            if(grid.ContainsFocus)
                tb = grid.ActiveTextBox;
            if(tb != null)
            {
                if(tb.ReadOnly)
                    return;

                // The caret is remembered before Cut changes the selection. SaveActiveCell then
                // writes the shortened text into the document before the caret is put back.
                int c = tb.SelectionStart;
                tb.Cut();
                SaveActiveCell();
                UpdateEditMenu();
                tb.SelectionStart = c;
                tb.Focus();
            }
        }

        protected void OnPaste()
        {
            RichTextBox tb = null;
            if(grid.ContainsFocus)
                tb = grid.ActiveTextBox;
            if(tb != null)
            {
                if(tb.ReadOnly)
                    return;

                // Only Unicode text is pasted. It replaces the selection, the caret moves to the
                // end of the inserted text, and the cell is written back to the document.
                IDataObject obj = Clipboard.GetDataObject();
                if(obj.GetDataPresent(DataFormats.UnicodeText))
                {
                    string text = obj.GetData(DataFormats.UnicodeText).ToString();
                    int o = tb.SelectionStart;
                    tb.SelectedText = text;
                    tb.SelectionStart = o + text.Length;
                    tb.Focus();
                    SaveActiveCell();
                }
            }
        }

        private void OnDummy()
        {
            // Dummy method to quickly disable a function.
        }

        /// <summary>
        /// An edit box with its own undo history takes priority; otherwise the document's last copy
        /// is restored. The useless flag from UseLastCopy decides whether Undo stays enabled.
        /// </summary>
        private void OnUndo()
        {
            if(grid.ActiveTextBox != null && grid.ActiveTextBox.CanUndo)
            {
                grid.ActiveTextBox.Undo();
                return;
            }

            bool useless = true;
            int result = Document.UseLastCopy(ref useless);
            commandBindingTable["Undo"].IsEnabled = !useless;
            switch(result)
            {
                // A result of -2 means the document structure was restored. The rows are rebuilt,
                // and the active row of whichever column was active is put back by row number. A
                // result of -1 means the restore was canceled.
                case -2: //row
                    {
						int gr1 = -1;
						int gr2 = -1;

						if(grid.activeColumn == 1) gr1 = grid.ActiveRow;
						else if(grid.activeColumn == 2) gr2 = grid.ActiveRow2;

                        UpdateRows(0, 0);

						if(gr1 != -1)
							grid.ActiveRow = gr1;
						else
							if(gr2 != -1)
								grid.ActiveRow2 = gr2;
					}
                    break;
                case -1: // canceled
                    break;
                default:
                    return;
            }
        }



        public void UpdateEditMenu()
        {
        }


        /// <summary>
        /// Enables commands from the active row's link and the active column's selection.
        /// RemoveLink needs a link that is not OneAuto, or more than one selected row. Split needs
        /// a real segment and at most one selected row. Join is always enabled because
        /// OnJoinSegments checks its own preconditions.
        /// </summary>
        public void UpdateMenu()
        {
            AlignmentLink link1 = AlignmentLinkAt(ReallyActiveGridRow);

            ArrayList rows = grid.ActiveColumn == 1 ? grid.SelectedRows1 : grid.SelectedRows2;

            // && binds tighter than ||, so this reads as (a link exists and is not OneAuto) or
            // more than one row is selected. The MenuItem copy receives the same value through the
            // chained assignment.
            commandBindingTable["RemoveLink"].IsEnabled = m_RemoveLink_.Enabled = link1 != null && !link1.OneAuto || rows.Count > 1;
            commandBindingTable["Insertion"].IsEnabled = m_Insertion_.Enabled = rows.Count > 1 || link1 == null || (!link1.Lonely || link1.OneAuto);
            commandBindingTable["SynchroLink"].IsEnabled = m_SynchroLink_.Enabled = !BadActiveRows && grid.SelectedRows1.Count < 2 && grid.SelectedRows2.Count < 2;
            commandBindingTable["CrossLink"].IsEnabled = m_CrossLink_.Enabled = !BadActiveRows && grid.SelectedRows1.Count < 2 && grid.SelectedRows2.Count < 2;
            commandBindingTable["SplitSegments"].IsEnabled = m_SplitSegments_.Enabled = !BadActiveRow && rows.Count < 2;
            commandBindingTable["JoinSegments"].IsEnabled = m_JoinSegments_.Enabled = true;

            UpdateEditMenu();
        }


        public void OnActiveRowChanged(object o, EventArgs e)
        {
            UpdateMenu();
        }

        protected virtual void OnMouseWheelEvent(MouseEventArgs e)
        {
            grid.OnMouseWheelEvent(e);
        }


        #endregion

        // On-demand editing support

        /// <summary>
        /// Set/Get cursor position.
        /// </summary>
        public object Position
        {
            get
            {
                // The row is always read from ActiveRow, and charPos is an edit-box position. If
                // no edit box exists yet, the cell is activated and laid out with scrolling
                // briefly forced on, so ActiveTextBox is available to read.
                DocumentEditPosition position = new DocumentEditPosition();
                position.row = grid.ActiveRow;
                position.where = grid.ActiveColumn;

                if(grid.ActiveTextBox == null)
                {			
                    bool oldScrollSetting = grid.ScrollToActiveRow;
                    grid.SetActiveRowAndColumn(position.row, position.where);
                    grid.ScrollToActiveRow = true;
                    grid.UpdateLayout();
                    grid.ScrollToActiveRow = oldScrollSetting;
                }

                position.charPos = grid.ActiveTextBox.SelectionStart;

                return position;
            }
            set
            {
                DocumentEditPosition newPosition = (DocumentEditPosition)value;
                grid.SetActiveRowAndColumn(newPosition.row, newPosition.where);
                RichTextBox editbox = grid.ActiveTextBox;
                // Turns a plain-text position into an edit-box position. Each segment part at or
                // before charPos that has a following object adds 2 plus the number of digits of
                // its running count. Example: two such parts before position 10 add 3 + 3, so the
                // caret goes to 16; a tenth object adds 4.
                Segment segment = newPosition.where == 1 ? GUISource[newPosition.row] : GUITarget[newPosition.row];
                int charOffset = 0;
                int charPos = newPosition.charPos;
                int objectIndex = 0;
                // calculate offset as the character lengths of inserted indexes( in most cases eg. "21")
                // compare this to X.SplitPosList where X = source or target
                for(int ti = 0; ti < segment.SegmentParts.Length; ti++)
                {
                    if(charPos < segment.SegmentParts[ti].pos) break;
                    if(segment.SegmentParts[ti].HasFollowingObject)
                        charOffset = charOffset + 2 + (++objectIndex).ToString().Length;
                }
                editbox.Select(charPos + charOffset, 0);
            }
        }

        /// <summary>
        /// Re-splits a segment that was produced by joins, using its stored SplitPosList. The list
        /// is cleared first and the segment's link is removed. Positions are taken from the end of
        /// the list, each split at the same index followed by a link-index update. When the list is
        /// ascending, each split therefore falls in text that the earlier splits left untouched.
        /// </summary>
        public void RestoreOriginalSegments(int index, int col)
        {
            // Restores the previous segmentation, if any.

            int pos;
            Segment seg;
            if(col == 1)
            {
                seg = Document.Source[index];
                if(seg.SplitPosList == null)
                    return;

                this.Document.Links.RemoveLinkFor(col, index);

                ArrayList splitPosList = seg.SplitPosList;
                seg.SplitPosList = null;

                if(splitPosList.Count > 0)
                {
                    do
                    {
                        pos = (int)splitPosList[splitPosList.Count - 1];
                        Document.Source.SplitSegment(index, pos, out _);
                        splitPosList.RemoveAt(splitPosList.Count - 1);
                        Document.Links.InsertSegmentBefore(col, index);
                    } while(splitPosList.Count > 0);
                }
            }
            else
            {
                seg = Document.Target[index];
                if(seg.SplitPosList == null)
                    return;

                this.Document.Links.RemoveLinkFor(col, index);

                ArrayList splitPosList = seg.SplitPosList;
                seg.SplitPosList = null;

                if(splitPosList.Count > 0)
                {
                    do
                    {
                        pos = (int) splitPosList[splitPosList.Count - 1];
                        Document.Target.SplitSegment(index, pos, out _);
                        splitPosList.RemoveAt(splitPosList.Count - 1);
                        Document.Links.InsertSegmentBefore(col, index);
                    } while(splitPosList.Count > 0);
                }
            }
        }

        /// <summary>
        /// Highlights a search hit. The plain-text start and end are converted separately into
        /// edit-box positions, and the length is their difference, so decorations inside the match
        /// are counted.
        /// </summary>
        public void ShowMatch(DocumentEditPosition position, string text)
        {
            if(grid.ActiveTextBox != null)
                grid.ActiveTextBox.SelectionLength = 0;
            grid.SetActiveRowAndColumn(position.row, position.where);
            Segment segment = (position.where == 1) ? GUISource[position.row] : GUITarget[position.row];
            int rtfStart = segment.PlainTextPosition2RTFPosition(position.charPos);
            int rtfLength = segment.PlainTextPosition2RTFPosition2(position.charPos + text.Length) - rtfStart;
            grid.ActiveTextBox.Select(rtfStart, rtfLength);
        }

        /// <summary>
        /// Null both when there is no edit box and when the selection is empty, so callers never
        /// see an empty string from here.
        /// </summary>
        public string SelectedText
        {
            get
            {
                if(grid.ActiveTextBox == null)
                    return null;
                if(grid.ActiveTextBox.SelectionLength == 0)
                    return null;
                return grid.ActiveTextBox.SelectedText;
            }
        }

        public void SaveActualSegment()
        {
            grid.SaveData();
        }

        /// <summary>
        /// Finds the next match from searchSettings.StartSegment up to limit.row, or up to the last
        /// row when there is no limit. side 1 searches sources only, side 0 both sides, and any
        /// other value targets only. When both sides are searched, each row checks the source
        /// first, then the target from position 0. StartPosition is reset after each row without a
        /// match, so only the first row searched continues from the given offset.
        /// </summary>
        internal DocumentEditPosition findNext(SearchSettings searchSettings, DocumentEditPosition from, string text, int side, DocumentEditPosition limit)
        {
            // Lazy init.
            if(segmentSearcher == null)
                segmentSearcher = new SegmentSearcher(Document.TranslationEnv.LanguagePair.Source.LangCode, Document.TranslationEnv.LanguagePair.Target.LangCode);
            // Initialize search params.
            DocumentEditPosition result = null;
            SearchResult res = null;
            int lastRow = (limit == null) ? GUISource.Count - 1 : limit.row;
            // A start on the target side (where 2) sets doingSource to true, so the first row
            // skips its source and resumes on the target. Later rows search both sides again.
            bool doingSource = (from != null) ? (from.where == 2) : false;
            for(int k = searchSettings.StartSegment; res == null && k <= lastRow; k++)
            {
                if(side == 1 || (side == 0 && !doingSource))
                {
                    doingSource = true;
                    res = segmentSearcher.FindTextInSegment(GUISource[k], text, searchSettings, true);
                    if(res == null && side != 1)
                    {
                        doingSource = false;
                        searchSettings.StartPosition = 0;
                        res = segmentSearcher.FindTextInSegment(GUITarget[k], text, searchSettings, false);
                    }
                }
                else if(side != 1)
                {
                    // No point in saving/restoring doingSource variable, since doingSource will change to true,
                    // if there will be a next result that is on/after from on the source side.
                    doingSource = false;
                    res = segmentSearcher.FindTextInSegment(GUITarget[k], text, searchSettings, false);
                }
                if(res == null)
                    searchSettings.StartPosition = 0;
                else
                {
                    result = new DocumentEditPosition();
                    result.row = k;
                    result.where = doingSource ? 1 : 2;
                    result.charPos = res.RangeStart;
                }
            }
            // A match at or after limit's row and character position counts as no match.
            if(res == null)
                return null;
            if(limit == null)
                return result;
            if(res.ListPosition > limit.row ||
                (res.ListPosition == limit.row &&
                res.RangeStart >= limit.charPos)
                )
                return null;
            return result;
        }

        /// <summary>
        /// Acts only on a read-only active edit box. It switches the cell to editing and rebuilds
        /// its row, then restores the caret, which the rebuild would otherwise move.
        /// </summary>
        private void OnEditSource()
        {
            if(grid.ActiveTextBox == null)
                return;
            if(!grid.ActiveTextBox.ReadOnly)
                return;
            int currentSelectionStart = grid.ActiveTextBox.SelectionStart;
            grid.EditSource(grid.activeColumn, this.grid.ActiveRow);
            grid.UpdateActiveGUIRow();
            grid.ActiveTextBox.SelectionStart = currentSelectionStart;
        }
    }
}
