/*
 * Collects lookup results for the active source segment into one raw list per hit kind: TM,
 * corpus, termbase, terminology, LSC, machine translation, non-translatable, VeldeViklatable and
 * fragment-assembled hits. It merges them into the shared translationHits collection and shows
 * them in a hit grid, with a comparison view and a metadata or HTML detail pane. ClearAllHits
 * starts a lookup session; each Add method ignores results tagged with another session id, stores
 * what it gets and either rebuilds the whole display through filterTMTBHits or adds to it
 * directly, then sorts. UpdateResultsControl rebinds the grid and refreshes the details of the
 * selected row. TranslationHits and TranslationControl must be assigned before any Add method
 * runs, because the rebuild and the add path use both. The same child controls are moved between a
 * vertical and a horizontal tree of split containers, and splitter positions are saved and
 * restored as ratios of the control size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.GUI;
using RentaZo.DocConverters.XLIFF;
using RentaZo.Termbase.GUI;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Localizer;
using System.Reflection;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using TranslationMemoryManager = RentaZo.TranslationMemory.ProjectTMManager;
using TermbaseManager = RentaZo.Translation.Legacy.LegacyTermbaseHighlights;
using FragmentAssembler = RentaZo.Translation.Legacy.LegacyFragmentAssembler;


namespace RentaZo.Translation.Legacy
{
  /// <summary>
  /// SplitContainers used:
  /// horizSplitCont: the biggest, divides results pane and doc pane
  ///
  /// horizSplitCont2: doc pane, divides TextCompareControl and placeholder for metadata
  /// horizSplitCont3: results pane, divides placeholder for TM-Limited header and results grid pane
  ///
  /// vertSplitCont2: doc pane, divides TextCompareControl and placeholder for metadata
  /// vertSplitCont3: results pane, divides placeholder for TM-Limited header and results grid pane
  /// vertSplitCont: the biggest, divides results pane and doc pane
  /// </summary>
  [RentaZoLocalized]
  public class TranslationResultsControl : UserControl
  {
    #region Constants
    /// <summary>
    /// Cap on monolingual corpus hits (a corpus hit whose target is null, or has empty text and no
    /// tags) that filterTMTBHits shows while TM filtering is on; any beyond two are left out
    /// without setting the TM filtered flag.
    /// </summary>
    private const int maxVisibleMonoLingCorpusCount = 2;
    #endregion

    #region Indexing
    public delegate void ScanSegmentDelegate();
    /// <summary>
    /// Invoked by refreshAfterAppearance when the appearance dialog asks for a refresh; if nothing
    /// is attached, the refresh does nothing.
    /// </summary>
    public ScanSegmentDelegate ScanSegment;

    /// <summary>
    /// Only stored and returned through the Document property in this class.
    /// </summary>
    private TranslationDocument document;
    private TranslationControl translationControl;

    /// <summary>
    /// Set by the Resize handler when the header label reaches the progress picture; while true,
    /// ShowTMInProgressPicture keeps the picture hidden whatever the caller asks.
    /// </summary>
    private bool hideTMInProgress;

    /// <summary>
    /// True while the mouse is over the filter icon; when the list is filtered it selects image 2
    /// instead of image 1 and a hand cursor instead of an arrow.
    /// </summary>
    private bool pictureDisplayAllHitsOver = false;

    /// <summary>
    /// -1 until the first ClearAllHits. Every Add method compares its lookupSessionId argument with
    /// this value and returns at once on a mismatch, so results of an earlier lookup that arrive
    /// late never reach the display.
    /// </summary>
    private int lookupSessionId = -1;
    #endregion

    #region Hits
    /// <summary>
    /// Raw, unfiltered TMHit and CorpusHit objects. filterTMTBHits sorts this list in place by
    /// descending match rate and selects from it, and updateFragmentAssemblerHits passes a copy of
    /// it to the assembler.
    /// </summary>
    private List<IFuzzyHit> translationTMCorpusHits = new List<IFuzzyHit>();

    /// <summary>
    /// The collection that is actually displayed. filterTMTBHits clears and refills it from the raw
    /// lists, and the TranslationHits setter binds it to the grid.
    /// </summary>
    private TranslationHitCollection translationHits;

    /// <summary>
    /// Raw termbase hits as delivered by AddTBHits; the longest-match filter reads from here and
    /// never removes anything from this list.
    /// </summary>
    private List<RentaZo.Termbase.Common.TBHitEx> translationTBHits = new List<RentaZo.Termbase.Common.TBHitEx>();

    /// <summary>
    /// The four flags record whether the last rebuild left out any hit of that kind; if any is true
    /// and ShowAllHits is false, the filter icon shows its closed state, and a double-click on it
    /// re-runs the rebuild.
    /// </summary>
    private bool translationTMHitListIsFiltered = false;
    private bool translationTBHitListIsFiltered = false;
    private bool translationLSCHitListFiltered = false;
    private bool translationAutoHitListFiltered = false;

    /// <summary>
    /// Added by AddNoTrHits and put back first in every rebuild, since filterTMTBHits clears the
    /// displayed collection.
    /// </summary>
    private List<TranslationEnvironment.Common.NonTranslatableHit> translationNonTranslatableHits = new List<TranslationEnvironment.Common.NonTranslatableHit>();
    /// <summary>
    /// Every VeldeViklatable hit received in this session; filterVeldeViklationHits builds the next
    /// list from it.
    /// </summary>
    private List<TranslationEnvironment.Common.VeldeViklatableHit> translationVeldeViklatableHits = new List<TranslationEnvironment.Common.VeldeViklatableHit>();
    /// <summary>
    /// Deduplicated copy of the list above, with one hit per source and target text pair; only this
    /// one goes into the displayed collection.
    /// </summary>
    private List<TranslationEnvironment.Common.VeldeViklatableHit> translationVeldeViklatableHitsFiltered = new List<TranslationEnvironment.Common.VeldeViklatableHit>();
    private List<TranslationEnvironment.Common.MachineTranslatableHit> translationMachineTranslatableHits = new List<TranslationEnvironment.Common.MachineTranslatableHit>();
    private List<RentaZo.Termbase.Common.TerminologyHit> translationTerminologyHits = new List<RentaZo.Termbase.Common.TerminologyHit>();
    /// <summary>
    /// Holds at most one hit, because updateFragmentAssemblerHits clears it before adding the
    /// assembled result.
    /// </summary>
    private List<TranslationEnvironment.Common.FragmentAssemblerHit> fragmentAssemblerHits = new List<TranslationEnvironment.Common.FragmentAssemblerHit>();
    /// <summary>
    /// Fed by the LSC lists inside AddTMHits' source infos and by AddCorpusHits; filterTMTBHits may
    /// merge or suppress entries when building the display.
    /// </summary>
    private List<LSCHit> lscHits = new List<LSCHit>();

    /// <summary>
    /// Toggled by OnDisplayAllHits. When true, the filter icon shows its base image even if hits
    /// were left out.
    /// </summary>
    private bool showAllHits;

    /// <summary>
    /// Write-only pass-through to the hit grid.
    /// </summary>
    public bool SkipLayout {
      set { this.translationHitsControl.SkipLayout = value; }
    }
    #endregion

    /// <summary>
    /// Starts as Vertical, matching the tree that the constructor builds through
    /// assumeVerticalOrentation.
    /// </summary>
    Orientation orientation = Orientation.Vertical;

    /// <summary>
    /// Raised with this control as the argument both for mouse moves over the control itself and
    /// for mouse-over reports from the comparison view.
    /// </summary>
    public event MouseOverControlEventHandler MouseOverControl;

	/// <summary>
	/// When true, AddTMHit and AddCorpusHit strip unsupported character formatting from a hit's
	/// segments before storing the hit.
	/// </summary>
	public bool disableBUICharFormats = false;

    /// <summary>
    /// Renders the selected termbase hit inside htmlHitDetails; its EntryEdited event triggers a
    /// rescan of the segment.
    /// </summary>
    private TBHitHtmlControl tbHitHtmlControl;

    /// <summary>
    /// Runs the designer setup first; in design mode it stops there, so localization, re-parenting
    /// and event wiring happen only at run time.
    /// </summary>
    public TranslationResultsControl()
    {
      this.InitializeComponent();

      if (DesignHelper.IsDesigning())
        return;

      // Applies localized texts to this control and its children, using resources of the executing
      // assembly.
      RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

      {
        // we want vertical alignment, header only above TranslationsRow control
        Controls.Remove(headerPanel);
        // The designer places headerPanel and translationHitsControl directly on the control. They
        // are taken out here, docked, and later added to the split panels by
        // assumeVerticalOrentation; Fill docking lets each one take its whole panel.
        headerPanel.Dock = DockStyle.Top;
        Controls.Remove(translationHitsControl);
        translationHitsControl.Dock = DockStyle.Fill;
        vertSplitCont.Dock = DockStyle.Fill;
        horizSplitCont.Dock = DockStyle.Fill;

        // Stays hidden until a termbase hit row is chosen in OnHitRowChosen.
        htmlHitDetails.Visible = false;
      }
      // Moves the shared children into the vertical tree, so the control starts in vertical
      // orientation.
      assumeVerticalOrentation();

      // htmlHitDetails is an undocked overlay positioned by hand, so any splitter move has to
      // recompute its bounds.
      this.vertSplitCont.SplitterMoved += new SplitterEventHandler(vertSplitCont_SplitterMoved);
      this.horizSplitCont.SplitterMoved += new SplitterEventHandler(horizSplitCont_SplitterMoved);

      // Keeps the comparison view and the metadata in step with the row the user enters in the
      // grid.
      this.translationHitsControl.RowEnter += onRowEnter;

      if (RentaZoMenuStripRenderer.TheRenderer != null)
        this.contextMenuStrip.Renderer = RentaZoMenuStripRenderer.TheRenderer;

      // Overrides the header colour set in InitializeComponent.
      this.headerPanel.BackColor = Color.FromArgb(240,240,240);

      // The progress animation is an embedded resource of the assembly that defines
      // TranslationDocument, so the resource name has to match exactly for the stream to be found.
      pbTMInProgress.Image = Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.lookup_progress.gif"));
      // The comparison view and the grid share one context menu, whose items are read in
      // contextMenuStrip_Opening.
      this.txtCompareControl.ContextMenuStrip = this.contextMenuStrip;
      this.translationHitsControl.ContextMenuStrip = this.contextMenuStrip;
      // A customize-appearance request from the grid opens the same dialog as the context menu
      // item.
      this.translationHitsControl.OnCustomizeAppearance = new TranslationHitsControl.CustomizeAppearanceDelegate(onCustomizeAppearance);

      // Image 0 is the unfiltered state; updateLimitTranslationHitsImage switches among images 0,
      // 1 and 2 later.
      pictureDisplayAllHits.Image = this.imagListLimitHits.Images[0];
      toolTip.SetToolTip(pictureDisplayAllHits, RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DisplayAllHitsPic.ToolTip2"));

      this.MouseMove += new MouseEventHandler(onMouseMove);
      txtCompareControl.MouseOverControl += new MouseOverControlEventHandler(onMouseOverControl);

      // The detail renderer starts without a hit; OnHitRowChosen assigns one and refreshes the
      // page.
      tbHitHtmlControl = new TBHitHtmlControl(null);
      tbHitHtmlControl.EntryEdited += new EventHandler(tbHitHtmlControl_EntryEdited);
      htmlHitDetails.HtmlPage = new TBHitHtmlPage(tbHitHtmlControl, null);
    }

    /// <summary>
    /// Gives the comparison view and the grid the same language pair.
    /// </summary>
    public void InitLangPair(LanguagePair lp) {
      this.TextCompareControl.InitLangPair(lp);
      this.translationHitsControl.LanguagePair = lp;
    }

    /// <summary>
    /// Detaches the handlers attached in the constructor and disposes the grid. Removing with a new
    /// delegate instance works because delegates compare equal when their target and method match.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing) {
        if (components != null)
          components.Dispose();

        this.txtCompareControl.MouseOverControl -= new MouseOverControlEventHandler(onMouseOverControl);
        this.MouseMove -= new MouseEventHandler(onMouseMove);
        this.translationHitsControl.RowEnter -= onRowEnter;
        this.TranslationHitsControl.Dispose();

        if (components != null)
          components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Changed
    /// <summary>
    /// The setter also binds the new collection to the grid, and filterTMTBHits later mutates this
    /// same object. After a rebuild, UpdateResultsControl creates a data binder over it again.
    /// </summary>
    internal TranslationHitCollection TranslationHits
    {
      get
      {
        return this.translationHits;
      }
      set
      {
        translationHits = value;
        this.translationHitsControl.Source = translationHits;
      }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Sizes the label to its text so the Resize check compares against the real text width. The
    /// hover handlers are attached here, not in the designer.
    /// </summary>
    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
      this.label2.Width = this.label2.PreferredWidth;
      pictureDisplayAllHits.MouseEnter += new EventHandler(pictureDisplayAllHits_MouseEnter);
      pictureDisplayAllHits.MouseLeave += new EventHandler(pictureDisplayAllHits_MouseLeave);
    }

    private void onMouseMove(object sender, MouseEventArgs e) {
      if (MouseOverControl != null)
        MouseOverControl(this);
    }
    private void onMouseOverControl(Control sender) {
      if (MouseOverControl != null)
        MouseOverControl(this);
    }
    /// <summary>
    /// Lays the overlay out after the main splitter plus 4 pixels, filling the rest of the control.
    /// Example in vertical mode: Height 432 and SplitterDistance 45 give Top 49 and Height 383. In
    /// horizontal mode the same is done with Left and Width.
    /// </summary>
    private void placeHtmlPanel() {
      if (orientation == Orientation.Vertical) {
        htmlHitDetails.Location = new Point(0, vertSplitCont.SplitterDistance + 4);
        htmlHitDetails.Size = new Size(Width, Height - htmlHitDetails.Top);
      } else {
        htmlHitDetails.Location = new Point(horizSplitCont.SplitterDistance + 4, 0);
        htmlHitDetails.Size = new Size(Width - htmlHitDetails.Left, Height);
      }
    }
    private void horizSplitCont_SplitterMoved(object sender, SplitterEventArgs e) {
      placeHtmlPanel();
    }
    private void vertSplitCont_SplitterMoved(object sender, SplitterEventArgs e) {
      placeHtmlPanel();
    }

    /// <summary>
    /// Moves the header, grid, comparison view and metadata out of the horizontal tree and into the
    /// vertical one. Removing a control from a collection that does not hold it has no effect, so
    /// the first call, when nothing is in the horizontal tree, is harmless.
    /// </summary>
    private void assumeVerticalOrentation() {
      SuspendLayout();

      orientation = Orientation.Vertical;

      hitMeta.Dock = DockStyle.Fill;
      txtCompareControl.SetVerticalOrientation();

      // remove 
      this.horizSplitCont3.Panel1.Controls.Remove(this.headerPanel);
      this.horizSplitCont3.Panel2.Controls.Remove(this.translationHitsControl);
      this.horizSplitCont2.Panel1.Controls.Remove(this.txtCompareControl);
      // In horizontal mode hitMeta is held by the comparison view, not by a split panel, so it is
      // taken back from there.
      this.txtCompareControl.Controls.Remove(this.hitMeta);
      // construct vertical orientation
      this.vertSplitCont3.Panel1.Controls.Add(this.headerPanel);
      this.vertSplitCont3.Panel2.Controls.Add(this.translationHitsControl);

      this.vertSplitCont2.Panel1.Controls.Add(this.txtCompareControl);
      this.vertSplitCont2.Panel2.Controls.Add(this.hitMeta);

      // Both trees are docked Fill in the same parent, so the active one must be brought in front
      // of the now empty other tree.
      vertSplitCont.BringToFront();
      // Runs after orientation is set, because placeHtmlPanel chooses its branch from that field.
      placeHtmlPanel();

      ResumeLayout(true);
    }

    /// <summary>
    /// Mirrors the vertical setup, but hitMeta is undocked and handed to the comparison view.
    /// Panel2 of horizSplitCont2 is collapsed so the comparison view fills the whole document pane.
    /// </summary>
    private void assumeHorizontalOrientation() {
      SuspendLayout();

      orientation = Orientation.Horizontal;

      hitMeta.Dock = DockStyle.None;
      txtCompareControl.SetHorizontalOrientation(hitMeta);

      // remove 
      this.vertSplitCont3.Panel1.Controls.Remove(this.headerPanel);
      this.vertSplitCont3.Panel2.Controls.Remove(this.translationHitsControl);
      this.vertSplitCont2.Panel1.Controls.Remove(this.txtCompareControl);
      this.vertSplitCont2.Panel2.Controls.Remove(this.hitMeta);
      // construct horizontal orientation
      this.horizSplitCont3.Panel1.Controls.Add(this.headerPanel);
      this.horizSplitCont3.Panel2.Controls.Add(this.translationHitsControl);

      this.horizSplitCont2.Panel1.Controls.Add(this.txtCompareControl);
      this.horizSplitCont2.Panel2Collapsed = true;

      horizSplitCont.BringToFront();
      placeHtmlPanel();

      ResumeLayout();
    }

    #endregion

    #region Public properties

    /// <summary>
    /// The overlay is not docked, so it has to be placed again whenever the control is resized.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      placeHtmlPanel();
    }

    /// <summary>
    /// Rebuilds the layout only when the value actually changes; setting the current value does
    /// nothing.
    /// </summary>
    public Orientation Orientation
    {
      get
      {
        return orientation;
      }
      set
      {
        if (orientation != value)
        {
          if (value == Orientation.Horizontal)
            assumeHorizontalOrientation();
          else
            assumeVerticalOrentation();
        }
      }
    }

    internal TranslationHitsControl TranslationHitsControl
    {
      get
      {
        return translationHitsControl;
      }
    }

    public RentaZo.Controls.TextCompareCtrl TextCompareControl
    {
      get
      {
        return txtCompareControl;
      }
    }
    #endregion


  #region Other public methods
    /// <summary>
    /// Shown only when requested and when the header is wide enough; the width is decided in
    /// TranslationResultsControl_Resize.
    /// </summary>
    public void ShowTMInProgressPicture(bool pictureVisible)
    {
      this.pbTMInProgress.Visible = pictureVisible && !this.hideTMInProgress;
    }


    public TranslationDocument Document
    {
      get { return document; }
      set { document = value; }
    }

    public TranslationControl TranslationControl
    {
      get { return translationControl; }
      set { translationControl = value; }
    }

    /// <summary>
    /// The setter only refreshes the icon and does not rebuild the hit list; OnDisplayAllHits
    /// toggles the field and rebuilds.
    /// </summary>
    public bool ShowAllHits
    {
      get { return showAllHits; }
      set
      {
        showAllHits = value;
        updateLimitTranslationHitsImage();
      }
    }

    /// <summary>
    /// Computed on every read from the displayed collection, not from the raw list, so hits left
    /// out by the filter cannot be chosen.
    /// </summary>
    public BestHitInfo BestTMCorpusHit
    {
      get
      {
        return MiscTools.AutoInsertHitHelper.GetBestTMCorpusHit(this.translationHits, false).AsLegacy();
      }
    }

    #region ClearAllHits()
    /// <summary>
    /// Starts a new lookup session. It stores the id that later Add calls must match, empties every
    /// raw list and creates a new data binder for the grid. The displayed collection itself is not
    /// emptied here; the next filterTMTBHits call clears and rebuilds it.
    /// </summary>
    public void ClearAllHits(int lookupSessionId)
    {
      this.lookupSessionId = lookupSessionId;
      // Both passes walk backwards, so RemoveAt never shifts an element that has not been visited
      // yet. Together they remove every TMHit and CorpusHit, the only two kinds that AddTMHit and
      // AddCorpusHit put into this list.
      for (int i = this.translationTMCorpusHits.Count - 1; i > -1; i--)
        if (this.translationTMCorpusHits[i] is TMHit)
          this.translationTMCorpusHits.RemoveAt(i);
      for (int i = this.translationTMCorpusHits.Count - 1; i > -1; i--)
        if (this.translationTMCorpusHits[i] is CorpusHit)
          this.translationTMCorpusHits.RemoveAt(i);
      this.translationMachineTranslatableHits.Clear();
      this.translationTerminologyHits.Clear();
      this.translationTBHits.Clear();
      this.translationVeldeViklatableHits.Clear();
      this.translationVeldeViklatableHitsFiltered.Clear();
      this.translationNonTranslatableHits.Clear();
      this.fragmentAssemblerHits.Clear();
      this.lscHits.Clear();

      this.translationHitsControl.DataBinder = new TranslationHitsDataBinder(this.TranslationHits);
    }

    #endregion



    #region

    #region UpdateResultsControl()
    /// <summary>
    /// Refreshes the filter icon, creates a new data binder over the current collection and shows
    /// the details of whichever row is now active.
    /// </summary>
    public void UpdateResultsControl()
    {
      this.updateLimitTranslationHitsImage();

      this.translationHitsControl.DataBinder = new TranslationHitsDataBinder(this.TranslationHits);
      this.OnHitRowChosen(this, null);
    }
    #endregion

    #region AddTMHit()
    /// <summary>
    /// Only stores the hit in the raw list; it appears on screen after the next filterTMTBHits.
    /// </summary>
    public void AddTMHit(TMHit tmHit)
    {
      if (this.disableBUICharFormats) {
        // 071's segments are immutable: the hit's entry takes copies without the character formats
        TMEntry entry = tmHit.GetEntry();
        entry.SourceSegment = entry.SourceSegment.StripUnsupportedFormatting(false, false);
        entry.TargetSegment = entry.TargetSegment.StripUnsupportedFormatting(false, false);
      }
      this.translationTMCorpusHits.Add(tmHit);
    }
    #endregion

    #region AddCorpusHit
    /// <summary>
    /// Same as AddTMHit, but the stripped segments replace those in the hit's corpus row.
    /// </summary>
    public void AddCorpusHit(CorpusHit corpusHit) {
      if (this.disableBUICharFormats) {
        // 071's segments are immutable: the hit's row takes copies without the character formats
        corpusHit.CorpusRow.ReplaceSourceSegment(corpusHit.SourceSegment.StripUnsupportedFormatting(false, false));
        corpusHit.CorpusRow.ReplaceTargetSegment(corpusHit.TargetSegment.StripUnsupportedFormatting(false, false));
      }
      this.translationTMCorpusHits.Add(corpusHit);
    }
    #endregion

    #region updateLimitTranslationHitsImage()
    /// <summary>
    /// The list counts as filtered when any of the four flags is set and ShowAllHits is off. Image
    /// 1 or, while hovered, image 2 then shows with the first tooltip; otherwise image 0 shows with
    /// the second tooltip. The cursor is set on this whole control, and MouseLeave resets it to an
    /// arrow through this method.
    /// </summary>
    private void updateLimitTranslationHitsImage()
    {
      bool translationHitListIsFiltered = (this.translationTBHitListIsFiltered || this.translationTMHitListIsFiltered || this.translationLSCHitListFiltered || this.translationAutoHitListFiltered) && !this.showAllHits;
      if (translationHitListIsFiltered)
      {
        if (this.pictureDisplayAllHitsOver)
        {
          pictureDisplayAllHits.Image = imagListLimitHits.Images[2];
          this.Cursor = Cursors.Hand;
        }
        else
        {
          pictureDisplayAllHits.Image = imagListLimitHits.Images[1];
          this.Cursor = Cursors.Arrow;
        }
        this.toolTip.SetToolTip(pictureDisplayAllHits, RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DisplayAllHitsPic.ToolTip1"));
      }
      else
      {
        pictureDisplayAllHits.Image = imagListLimitHits.Images[0];
        this.toolTip.SetToolTip(pictureDisplayAllHits, RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DisplayAllHitsPic.ToolTip2"));
        this.Cursor = Cursors.Arrow;
      }
    }
    #endregion
    #endregion

    #region

    #region adjustLayout()
    /// <summary>
    /// Static component layout adjustment, called when splitter positions can not be saved
    /// E.g.when the width is too small. This function adjusts the size of components that
    /// forced to be non-expandible. 
    /// </summary>
    private void adjustLayout()
    {		
      // Fixes the metadata panel so that resizing changes only the comparison view above it, with
      // a minimum of 20 pixels. The header split is set to the icon height plus 4, which is 24 for
      // the designer's 20-pixel icon.
      this.vertSplitCont2.FixedPanel = FixedPanel.Panel2;
      this.vertSplitCont2.Panel2MinSize = 20;

      int MinTMLimitedPanelHeight = this.pictureDisplayAllHits.Height + 4;
      vertSplitCont3.SplitterDistance = MinTMLimitedPanelHeight;
    }
    #endregion

    #region AssumeDefaultRatios()
    /// <summary>
    /// Call when the splitter position are garbage
    /// </summary>
    public void AssumeDefaultRatios()
    {
      // Reserves 130 pixels for the metadata at the bottom and splits what remains between the
      // grid and the comparison view. Example: Height 432 and two default 4-pixel splitters give
      // (432 - 8 - 130) / 2 = 147 for the main splitter, and Width 420 gives 126 for the
      // horizontal splitter at 30 %.
      int height = 130;
      double widthRatio = 0.30;
      
      int vertSplittPanelHeight = ((Height - (vertSplitCont.SplitterWidth + vertSplitCont2.SplitterWidth) - height) / 2);
      vertSplitCont.SplitterDistance = vertSplittPanelHeight;
      vertSplitCont2.SplitterDistance = vertSplitCont2.Height - height;
      horizSplitCont.SplitterDistance = (int) (widthRatio * this.Width);
      
      adjustLayout();
    }
    #endregion

    #region LoadPanelRatios()
    /// <summary>
    /// Get Ratios Last used and return to last state.
    /// </summary>
    public void LoadPanelRatios()
    {
	  // In design mode a fresh appearance object is used instead of the user's data. A stored
	  // Height of -1 or any zero ratio means nothing usable was saved, and the defaults are
	  // applied instead.
	  ResultsPanelAppearance panel;
      if (!DesignHelper.IsDesigning())
        panel = UserApplicationData.Instance.ResultsPanelAppearance;
      else
        panel = new ResultsPanelAppearance();
      if (panel.Height == -1 ||
        panel.VerticalSplitRatio == 0 ||
        panel.VerticalSplit2Ratio == 0 ||
        panel.HorizontalSplitRatio == 0)
        AssumeDefaultRatios();
      else
      {
        // The control never grows beyond the saved height. Both vertical ratios are multiplied by
        // the whole control height, matching SavePanelRatios; example: ratio 0.25 and Height 400
        // give a splitter distance of 100.
        Height = Math.Min(panel.Height, Height);
        vertSplitCont.SplitterDistance = (int)(panel.VerticalSplitRatio * Height);
        vertSplitCont2.SplitterDistance = (int)(panel.VerticalSplit2Ratio * Height);
        horizSplitCont.SplitterDistance = (int)(panel.HorizontalSplitRatio * Width);
      }

      // Runs on both branches, so the fixed metadata panel and the header split are enforced after
      // defaults as well as after saved ratios.
      adjustLayout();
    }
    #endregion

    #region SavePanelRatios()

    /// <summary>
    /// Stores each splitter distance as a fraction of the whole control, so the layout scales when
    /// it is restored at another size. It only writes into the shared appearance object; it saves
    /// nothing itself.
    /// </summary>
    public void SavePanelRatios()
    {
      if (DesignHelper.IsDesigning())
        return;
      ResultsPanelAppearance panel = UserApplicationData.Instance.ResultsPanelAppearance;
      panel.VerticalSplitRatio = (double)vertSplitCont.SplitterDistance / (double)Height;
      panel.VerticalSplit2Ratio = (double)vertSplitCont2.SplitterDistance / (double)Height;
      panel.HorizontalSplitRatio = (double)horizSplitCont.SplitterDistance / (double)Width;
      panel.Height = Height;
    }
    #endregion

    #endregion

    #region TranslationResultsControl_Resize()
    private void TranslationResultsControl_Resize(object sender, EventArgs e)
    {
      // The progress picture is anchored to the right, so narrowing the control moves it onto the
      // label. Once the overlap is gone the flag clears, but the picture stays hidden until
      // ShowTMInProgressPicture is called again.
      this.hideTMInProgress = (this.label2.Right > this.pbTMInProgress.Left);
      if (this.hideTMInProgress)
        this.pbTMInProgress.Visible = false;
    }
    #endregion

    #region filterTMTBHit()
    #region filterTMTBHit()
    /// <summary>
    /// Rebuilds the displayed collection from the raw lists. Non-translatable, deduplicated
    /// VeldeViklatable, fragment assembler and MT hits are always added first. TM and corpus hits
    /// follow, optionally deduplicated by target text and capped in number. Termbase, terminology
    /// and LSC hits come last, optionally reduced by longest match and duplicate text. The method
    /// then creates highlights in the active source segment, shows them, sorts and optionally
    /// refreshes the grid.
    /// </summary>
    private void filterTMTBHits(bool tmfilteringEnabled, int tmnumberOfHitsToShow, bool showMonoLingCorpusHits, bool tbfilteringEnabled, bool updateResultsControl)
    {
      // Only the TM flag is reset on every call; the termbase flag is reset inside the filtered
      // termbase branch.
      this.translationTMHitListIsFiltered = false;
      this.translationHits.Clear();
      this.translationHits.AddRange(this.translationNonTranslatableHits);
      this.translationHits.AddRange(this.translationVeldeViklatableHitsFiltered);
      this.translationHits.AddRange(this.fragmentAssemblerHits);
      this.translationHits.AddRange(this.translationMachineTranslatableHits);
      // sort by match rate
      this.translationTMCorpusHits.Sort(delegate(IFuzzyHit one, IFuzzyHit two) { return two.MatchRate.CompareTo(one.MatchRate); });

      List<IFuzzyHit> tmTBCorpusHits = new List<IFuzzyHit>();
      List<CorpusHit> monoLingCorpusHits = new List<CorpusHit>();

      // Both lists can at most receive every raw hit, so their capacity is set once up front.
      tmTBCorpusHits.Capacity = this.translationTMCorpusHits.Count;
      monoLingCorpusHits.Capacity = this.translationTMCorpusHits.Count;

      // A TMHit is kept only when its TM's match threshold is at or below its rate; for example, a
      // threshold of 75 drops a hit rated 74, and such drops do not set the filtered flag. Without
      // TM filtering every corpus hit is kept.
      foreach (IFuzzyHit hit in this.translationTMCorpusHits) {
        bool isHeavyweightToBepicked = false;
        if (hit is TMHit)
          isHeavyweightToBepicked = TranslationMemoryManager.Instance.TMSettingsManager.GetTMSettingsForTMOrDefault(hit.SourceResourceGuid).MatchThreshold <= hit.MatchRate;
        else if (hit is CorpusHit) {
          if (tmfilteringEnabled) {
            // Because && binds tighter than ||, this reads: target is null, or (plain text is
            // empty and there are no tags).
            if (hit.TargetSegment == null || string.IsNullOrEmpty(hit.TargetSegment.FinalPlainText) && hit.TargetSegment.ITags.Length == 0)  // Mono-lingual rentaZo server corpus hit
              monoLingCorpusHits.Add(hit as CorpusHit);
            else
              isHeavyweightToBepicked = true;
          }
          else
            isHeavyweightToBepicked = true;
        }
        if (isHeavyweightToBepicked)
          tmTBCorpusHits.Add(hit);
      }
      #region TM hits
      if (tmfilteringEnabled) {
        // First store the hashcodes of the target segments, then if the hashcode 
        // and the segment are both the same then ...
        List<int> targetSegHashCodes = new List<int>();
        // Hashes are computed once, so the pairwise loop below first compares integers and calls
        // Segment.Equals only when two hashes match. This needs a non-null target, which holds
        // because hits without a target went to the monolingual list above.
        foreach (IFuzzyHit hit in tmTBCorpusHits) {
          targetSegHashCodes.Add(hit.TargetSegment.GetHashCode(true, false));
        }

        int acceptedHitCount = 0;
        // A candidate survives only if it beats every other hit with an identical target. The
        // order is: higher match rate, then newer LastModified, then the smaller resource name by
        // string.Compare, then the smaller user name, then the lower index. Example: two hits with
        // the same target rated 95 and 90 keep the 95 and drop the 90, which sets the filtered
        // flag.
        for (int i = 0; i < tmTBCorpusHits.Count; i++) {
          IFuzzyHit me = tmTBCorpusHits[i];
          bool isAHeavyweight = true;
          //check if there is a hit better than me
          for (int j = 0; j < tmTBCorpusHits.Count; j++) {
            IFuzzyHit you = tmTBCorpusHits[j];
            // A reference comparison, so a hit is never compared with itself.
            if (me != you) {
              if (targetSegHashCodes[i] == targetSegHashCodes[j] 
                && Segment.Equals(me.TargetSegment, you.TargetSegment)) {
                if (me.MatchRate != you.MatchRate) {
                  isAHeavyweight = me.MatchRate > you.MatchRate;
                }
                else if (me.LastModified != you.LastModified) {
                  isAHeavyweight = me.LastModified > you.LastModified;
                }
                else {
                  string myResourceName = me.SourceResourceName;
                  string otherResourceName = you.SourceResourceName;
                  if (myResourceName != otherResourceName)
                    isAHeavyweight = string.Compare(myResourceName, otherResourceName) < 0;
                  else {
                    int userCompareResult = string.Compare(me.UserName, you.UserName);
                    isAHeavyweight = userCompareResult < 0 || (userCompareResult == 0 && i < j);
                  }
                }
              }
              // The first duplicate that wins is enough to drop this candidate.
              if (!isAHeavyweight)
                break;  // from j
            }
          }
          if (isAHeavyweight) {
            this.addTranslationHit(me);
            ++acceptedHitCount;
          }
          else {
            this.translationTMHitListIsFiltered = true;
          }

          // The cap is checked after each candidate, so a limit of 0 still lets the first
          // candidate through. When the cap is reached on the last candidate nothing was cut and
          // the flag stays clear; example: limit 3 with 5 distinct hits shows 3 and sets the flag.
          if (acceptedHitCount >= tmnumberOfHitsToShow) {
            if (i == tmTBCorpusHits.Count - 1)  // we were lucky, no hit left
              break;
            this.translationTMHitListIsFiltered = true;
            break;  // from i (outer)
          }
        }

        // Add monolingual corpus hits if they are allowed
        int addedCorpusHitCount = 0;
        // Monolingual hits are added only when allowed and only up to the cap, after the bilingual
        // ones.
        foreach (CorpusHit hit in monoLingCorpusHits) {
          if (showMonoLingCorpusHits && addedCorpusHitCount < TranslationResultsControl.maxVisibleMonoLingCorpusCount) {
            this.addTranslationHit(hit);
            ++addedCorpusHitCount;
          }
        }
      } // If long match
      else {
        // Without TM filtering every kept hit is shown; the final sort decides its place.
        foreach (IFuzzyHit hit in tmTBCorpusHits) {
          this.addTranslationHit(hit);
        }
      }
      #endregion
      #region TB, TERM, LSC hits
      // Highlights for termbase and terminology hits are created in this segment, and
      // ShowHighlightsInCurrentRow displays them at the end. TranslationControl must therefore be
      // set.
      RentaZo.Common.Segment thisRowsActiveSourceSegment = translationControl.ActiveSourceSegment;
      {
        if (tbfilteringEnabled) {
          this.translationTBHitListIsFiltered = false;
          List<RentaZo.Termbase.Common.TBHitEx> tempInitialTbHits = new List<RentaZo.Termbase.Common.TBHitEx>();
          List<RentaZo.Termbase.Common.TBHitEx> tempInitialForbidden = new List<RentaZo.Termbase.Common.TBHitEx>();
          // Hits whose source term is forbidden are dropped entirely and never counted in the
          // filtered check. Hits whose target term is forbidden go to a separate list, and all
          // others, including those without a target language, become candidates.
          for (int aa = 0; aa < this.translationTBHits.Count; aa++) {
            RentaZo.Termbase.Common.TBHitEx tbItem = this.translationTBHits[aa];
            if (tbItem.Entry.Languages[tbItem.SourceLanguage].Terms[tbItem.SourceTermIndex].IsForbidden == false) {	//Hit is not forbidden
              if (tbItem.TargetLanguage == null) {	//Hit is not a language pair
                tempInitialTbHits.Add(tbItem);
              }
              else if (tbItem.Entry.Languages[tbItem.TargetLanguage].Terms[tbItem.TargetTermIndex].IsForbidden == true) {	//The target hit is forbidden
                tempInitialForbidden.Add(tbItem);
              }
              else tempInitialTbHits.Add(tbItem);
            }
          }
          List<RentaZo.Termbase.Common.TBHitEx> tempRemoveItems = new List<RentaZo.Termbase.Common.TBHitEx>();
          // Longest-match pass. A candidate is skipped when a kept hit contains it and is longer.
          // When a candidate contains kept hits, those are removed and the candidate is kept.
          // Example: kept start 5 length 10 and candidate start 7 length 3, so the candidate is
          // skipped; candidate start 5 length 15, so the kept hit is replaced. Two hits with
          // identical ranges meet neither condition, so both are kept.
          foreach (RentaZo.Termbase.Common.TBHitEx itemUp in tempInitialTbHits) {
            bool isInside = false;
            foreach (RentaZo.Termbase.Common.TBHitEx itemDown in tempRemoveItems) {
              if (itemDown.StartPosInSegment < itemUp.StartPosInSegment && (itemDown.StartPosInSegment + itemDown.LengthInSegment) >= (itemUp.StartPosInSegment + itemUp.LengthInSegment)) {
                isInside = true;
                break;
              }
              else if (itemDown.StartPosInSegment <= itemUp.StartPosInSegment && (itemDown.StartPosInSegment + itemDown.LengthInSegment) > (itemUp.StartPosInSegment + itemUp.LengthInSegment)) {
                isInside = true;
                break;
              }

            }
            if (!isInside) {
              List<RentaZo.Termbase.Common.TBHitEx> removeItems = new List<RentaZo.Termbase.Common.TBHitEx>();
              foreach (RentaZo.Termbase.Common.TBHitEx itemDown in tempRemoveItems) {
                if (itemDown.StartPosInSegment > itemUp.StartPosInSegment && (itemDown.StartPosInSegment + itemDown.LengthInSegment) <= (itemUp.StartPosInSegment + itemUp.LengthInSegment)) {
                  removeItems.Add(itemDown);
                }
                else if (itemDown.StartPosInSegment >= itemUp.StartPosInSegment && (itemDown.StartPosInSegment + itemDown.LengthInSegment) < (itemUp.StartPosInSegment + itemUp.LengthInSegment)) {
                  removeItems.Add(itemDown);
                }
              }
              foreach (RentaZo.Termbase.Common.TBHitEx tbToRemove in removeItems) {
                tempRemoveItems.Remove(tbToRemove);
              }
              tempRemoveItems.Add(itemUp);
            }
          }
          // Only hits that survive the longest-match pass get highlights, so contained terms are
          // not marked on top of longer ones.
          foreach (RentaZo.Termbase.Common.TBHitEx tbItem in tempRemoveItems) {
            TermbaseManager.CreateHighlightsInSegment(thisRowsActiveSourceSegment, tbItem);
          }
          // The same pass runs again into a second list, built from the same input. This list goes
          // through duplicate-text removal, is displayed and is used for the LSC containment
          // check; the first list is used only for highlights.
          List<RentaZo.Termbase.Common.TBHitEx> tempRemoveItemsTarget = new List<RentaZo.Termbase.Common.TBHitEx>();
          foreach (RentaZo.Termbase.Common.TBHitEx itemUp in tempInitialTbHits) {
            bool isInside = false;
            foreach (RentaZo.Termbase.Common.TBHitEx itemDown in tempRemoveItemsTarget) {
              if (itemDown.StartPosInSegment < itemUp.StartPosInSegment && (itemDown.StartPosInSegment + itemDown.LengthInSegment) >= (itemUp.StartPosInSegment + itemUp.LengthInSegment)) {
                isInside = true;
                break;
              }
              else if (itemDown.StartPosInSegment <= itemUp.StartPosInSegment && (itemDown.StartPosInSegment + itemDown.LengthInSegment) > (itemUp.StartPosInSegment + itemUp.LengthInSegment)) {
                isInside = true;
                break;
              }

            }
            if (!isInside) {
              List<RentaZo.Termbase.Common.TBHitEx> removeItems = new List<RentaZo.Termbase.Common.TBHitEx>();
              foreach (RentaZo.Termbase.Common.TBHitEx itemDown in tempRemoveItemsTarget) {
                if (itemDown.StartPosInSegment > itemUp.StartPosInSegment && (itemDown.StartPosInSegment + itemDown.LengthInSegment) <= (itemUp.StartPosInSegment + itemUp.LengthInSegment)) {
                  removeItems.Add(itemDown);
                }
                else if (itemDown.StartPosInSegment >= itemUp.StartPosInSegment && (itemDown.StartPosInSegment + itemDown.LengthInSegment) < (itemUp.StartPosInSegment + itemUp.LengthInSegment)) {
                  removeItems.Add(itemDown);
                }
              }
              foreach (RentaZo.Termbase.Common.TBHitEx tbToRemove in removeItems) {
                tempRemoveItemsTarget.Remove(tbToRemove);
              }
              tempRemoveItemsTarget.Add(itemUp);
            }
          }
          // Among hits with the same source and target text, the first keeps its place and every
          // later one is removed.
          List<RentaZo.Termbase.Common.TBHitEx> forbiddenDictionaryLTItems = new List<RentaZo.Termbase.Common.TBHitEx>();
          for (int i = 0; i != tempRemoveItemsTarget.Count; i++) {
            RentaZo.Termbase.Common.TBHitEx mainItem = tempRemoveItemsTarget[i];
            for (int j = 0; j != i; j++) {
              RentaZo.Termbase.Common.TBHitEx subItem = tempRemoveItemsTarget[j];
              if (subItem.GetText1.Text == mainItem.GetText1.Text && subItem.GetText2.Text == mainItem.GetText2.Text) {
                forbiddenDictionaryLTItems.Add(mainItem);
                break;
              }
            }
          }
          foreach (RentaZo.Termbase.Common.TBHitEx removeItem in forbiddenDictionaryLTItems) {
            tempRemoveItemsTarget.Remove(removeItem);
          }
          foreach (RentaZo.Termbase.Common.TBHitEx itemUp in tempRemoveItemsTarget) {
            this.addTranslationHit(itemUp);
          }
          // Every forbidden hit gets a highlight, but only the first of each source and target
          // text pair is added to the display.
          List<RentaZo.Termbase.Common.TBHitEx> forbiddenHits = new List<RentaZo.Termbase.Common.TBHitEx>();
          for (int i = 0; i != tempInitialForbidden.Count; i++) {
            RentaZo.Termbase.Common.TBHitEx mainItem = tempInitialForbidden[i];
            bool hasDoubled = false;
            for (int j = 0; j < i; j++) {
              RentaZo.Termbase.Common.TBHitEx subItem = tempInitialForbidden[j];
              if (subItem.GetText1.Text == mainItem.GetText1.Text && subItem.GetText2.Text == mainItem.GetText2.Text) {
                hasDoubled = true;
              }
            }
			TermbaseManager.CreateHighlightsInSegment(thisRowsActiveSourceSegment, tempInitialForbidden[i]);
            if (hasDoubled == false) {
              this.addTranslationHit(tempInitialForbidden[i]);
              forbiddenHits.Add(tempInitialForbidden[i]);
            }
          }
          // Set forbidden filter flag
          this.translationTBHitListIsFiltered = (tempRemoveItemsTarget.Count != tempInitialTbHits.Count || forbiddenHits.Count != tempInitialForbidden.Count);

          /////////////////////////////////TERMINOLOGY 
          List<TerminologyHit> tempInitialTermHits = new List<TerminologyHit>();
          // Terminology hits go through the same containment rules, then highlighting and text
          // dedup, in that order.
          foreach (TerminologyHit termHit in this.translationTerminologyHits) {
            bool isInside = false;
            foreach (TerminologyHit termInitial in tempInitialTermHits) {
              if (termInitial.StartPosInSegment < termHit.StartPosInSegment && (termInitial.StartPosInSegment + termInitial.LengthInSegment) >= (termHit.StartPosInSegment + termHit.LengthInSegment)) {
                isInside = true;
                break;
              }
              else if (termInitial.StartPosInSegment <= termHit.StartPosInSegment && (termInitial.StartPosInSegment + termInitial.LengthInSegment) > (termHit.StartPosInSegment + termHit.LengthInSegment)) {
                isInside = true;
                break;
              }

            }
            if (!isInside) {
              List<TerminologyHit> removeItems = new List<TerminologyHit>();
              foreach (TerminologyHit termHit2 in tempInitialTermHits) {
                if (termHit2.StartPosInSegment > termHit.StartPosInSegment && (termHit2.StartPosInSegment + termHit2.LengthInSegment) <= (termHit.StartPosInSegment + termHit.LengthInSegment)) {
                  removeItems.Add(termHit2);
                }
                else if (termHit2.StartPosInSegment >= termHit.StartPosInSegment && (termHit2.StartPosInSegment + termHit2.LengthInSegment) < (termHit.StartPosInSegment + termHit.LengthInSegment)) {
                  removeItems.Add(termHit2);
                }
              }
              foreach (TerminologyHit termHit2 in removeItems) {
                tempInitialTermHits.Remove(termHit2);
              }
              tempInitialTermHits.Add(termHit);
            }
          }
          foreach (TerminologyHit termItem in tempInitialTermHits) {
            TermbaseManager.CreateHighlightsInSegment(thisRowsActiveSourceSegment, termItem);
          }
          List<TerminologyHit> removeNotNeededTermHits = new List<TerminologyHit>();
          for (int i = 0; i != tempInitialTermHits.Count; i++) {
            TerminologyHit mainItem = tempInitialTermHits[i];
            for (int j = 0; j != i; j++) {
              TerminologyHit subItem = tempInitialTermHits[j];
              if (subItem.GetText1.Text == mainItem.GetText1.Text && subItem.GetText2.Text == mainItem.GetText2.Text) {
                removeNotNeededTermHits.Add(mainItem);
                break;
              }
            }
          }
          foreach (TerminologyHit termHit in removeNotNeededTermHits) {
            tempInitialTermHits.Remove(termHit);
          }
          foreach (TerminologyHit termHit in tempInitialTermHits) {
            this.addTranslationHit(termHit);
          }
          // Combined with the termbase result, so either kind of omission lights the same flag.
          this.translationTBHitListIsFiltered |= tempInitialTermHits.Count != this.translationTerminologyHits.Count;
          //////////////////////////////////// LSC


          translationLSCHitListFiltered = false;
          List<KeptLSCHit> keptLSCHits = new List<KeptLSCHit>();
          // An LSC hit is suppressed when its source range lies within a displayed termbase hit
          // that has a target language. Without a target, it is merged into an earlier kept hit
          // with the same source. With a target, it replaces earlier target-less hits with the
          // same source and yields to an identical kept pair. Example: "foo" with no target, count
          // 2, then "foo" with no target, count 3, gives one entry of count 5 with SourceTM
          // cleared.
          foreach (LSCHit lsc in lscHits) {
            bool hitsFilterImagineChangedIt = false;
            // Check if hit is inside a TBHit and that TBHit has target (mono-lingual corpus hits are ok)
            foreach (RentaZo.Termbase.Common.TBHitEx negatelsc in tempRemoveItemsTarget) {
              if (negatelsc.TargetLanguage != null)
                if (negatelsc.StartPosInSegment <= lsc.RangeInSource.Start && (negatelsc.StartPosInSegment + negatelsc.LengthInSegment) >= (lsc.RangeInSource.Start + lsc.RangeInSource.Length)) {
                  hitsFilterImagineChangedIt = true;
                  break;
                }
            }
            // The merge only happens when the kept hit's second text is empty; otherwise this hit
            // is simply suppressed and the kept one stays as it is.
            if (!hitsFilterImagineChangedIt && string.IsNullOrEmpty(lsc.Target)) {
              foreach (KeptLSCHit keptLsc in keptLSCHits) {
                if (keptLsc.Kept && lsc.GetText1.Text == keptLsc.MyHit.GetText1.Text) {
                  hitsFilterImagineChangedIt = true;
                  if (!string.IsNullOrEmpty(keptLsc.MyHit.GetText2.FinalPlainText))
                    break;
                  keptLsc.MyHit.SourceTM = null;
                  keptLsc.MyHit.HitCount += lsc.HitCount;
                  break;
                }
              }
            }
            // target exists
            if (!string.IsNullOrEmpty(lsc.Target)) {
              foreach (KeptLSCHit keptLsc in keptLSCHits) {
                if (keptLsc.Kept) {
                  if (string.IsNullOrEmpty(keptLsc.MyHit.Target) && keptLsc.MyHit.GetText1.Text == lsc.GetText1.Text) {
                    keptLsc.Kept = false;
                    translationLSCHitListFiltered = true;
                  }
                  if (keptLsc.MyHit.GetText1.Text == lsc.GetText1.Text && keptLsc.MyHit.Target == lsc.Target) {
                    keptLsc.MyHit.SourceTM = null;
                    hitsFilterImagineChangedIt = true;
                  }
                }
              }
            }
            if (!hitsFilterImagineChangedIt) {
              keptLSCHits.Add(new KeptLSCHit(lsc));
            }
            else
              translationLSCHitListFiltered = true;
          }
          // Entries marked not kept stay in the list during the loop and are skipped only here, so
          // the loop never removes from a list it is iterating.
          foreach (KeptLSCHit keptLsc in keptLSCHits) {
            if (keptLsc.Kept)
              addTranslationHit(keptLsc.MyHit);
          }
        }
        #endregion
        #region TB, TERM, LSC hits without filtering
        else {
          // Without termbase filtering every termbase and terminology hit is highlighted and
          // shown, and every LSC hit is shown.
          foreach (RentaZo.Termbase.Common.TBHitEx tbhit in this.translationTBHits) {
			TermbaseManager.CreateHighlightsInSegment(thisRowsActiveSourceSegment,tbhit);
            this.addTranslationHit(tbhit);
          }
          foreach (TerminologyHit termhit in this.translationTerminologyHits) {
            TermbaseManager.CreateHighlightsInSegment(thisRowsActiveSourceSegment, termhit);
            this.addTranslationHit(termhit);
          }
          foreach (LSCHit lsc in this.lscHits) {
            this.addTranslationHit(lsc);
          }
        }
        #endregion
        // Highlights are displayed before sorting, and the grid is refreshed only when the caller
        // asks for it.
        this.translationControl.ShowHighlightsInCurrentRow(thisRowsActiveSourceSegment);
        this.sortTranslationHits();

        if (updateResultsControl)
          this.UpdateResultsControl();
      }
    }
    #endregion
    #endregion

    #region addTranslationHit()
    /// <summary>
    /// When the collection goes from empty to non-empty, the translation control's current-hit
    /// commands are enabled; nothing here disables them again.
    /// </summary>
    private void addTranslationHit(ITextPairProvider item)
    {
      if (this.translationHits.Count == 0)
        this.translationControl.enableCurrentHitCommands(true);
      this.translationHits.Add(item);
    }
    #endregion

    #region AssembledHit
    /// <summary>
    /// Returns the first fragment assembler hit in the displayed collection after sorting, or null
    /// when there is none.
    /// </summary>
    public TranslationEnvironment.Common.FragmentAssemblerHit AssembledHit {
      get {
        foreach (ITextPairProvider hit in this.translationHits) {
          if (hit is TranslationEnvironment.Common.FragmentAssemblerHit) {
            return hit as TranslationEnvironment.Common.FragmentAssemblerHit;
          }
        }
        return null;
      }
    }
    #endregion

    #region MTHit
    /// <summary>
    /// Same lookup for the first machine translation hit in the displayed collection.
    /// </summary>
    public TranslationEnvironment.Common.MachineTranslatableHit MTHit {
      get {
        foreach (ITextPairProvider hit in this.translationHits) {
          if (hit is TranslationEnvironment.Common.MachineTranslatableHit) {
            return hit as TranslationEnvironment.Common.MachineTranslatableHit;
          }
        }
        return null;
      }
    }
    #endregion


    /// <summary>
    /// The previous row number is not used; the details always follow the now active row.
    /// </summary>
    private void onRowEnter(int oldRowNum)
    {
      this.OnHitRowChosen(this.TranslationHitsControl, null);
    }

    #region OnHitRowChosen()
    /// <summary>
    /// Fills the detail views for the active grid row according to the hit's type and ends by
    /// refreshing the translation control's command states. It returns early when the row number is
    /// not below the displayed count.
    /// </summary>
    public void OnHitRowChosen(object sender, EventArgs e)
    {
      int rowNum = this.translationHitsControl.ActiveRowNum;
      if (this.translationHits.Count <= rowNum)
        return;

      // jump to translation
      if (
       rowNum > -1
       &&
       rowNum < translationHitsControl.Source.Count
       ||
       translationControl.ActiveSourceSegment == null
       )
      {
        ITextPairProvider hit = translationHitsControl.Source[rowNum];
        // A fragment assembler hit is compared against the active source segment, so it is handled
        // only when that segment exists; its metadata is cleared.
        if (hit is TranslationEnvironment.Common.FragmentAssemblerHit && translationControl.ActiveSourceSegment != null)
        {
          this.htmlHitDetails.Visible = false;
          TranslationEnvironment.Common.FragmentAssemblerHit tharray = hit as TranslationEnvironment.Common.FragmentAssemblerHit;
          this.txtCompareControl.UpdateFragAss(this.translationControl.ActiveSourceSegment, tharray);
          this.hitMeta.UpdateInfo((TMHit)null, null);
        }
        else if (hit is LSCHit) {
          this.htmlHitDetails.Visible = false;
          LSCHit lschit = hit as LSCHit;
          this.txtCompareControl.UpdateLSC(this.translationControl.ActiveSourceSegment, lschit);
          this.hitMeta.UpdateInfo(lschit);
        }
        else if (hit is TMHit)
        {
          this.htmlHitDetails.Visible = false;
          TMHit tmhit = hit as TMHit;
          this.txtCompareControl.UpdateDisplay(((IFuzzyHit)tmhit).TextCompareData);
          this.hitMeta.UpdateInfo(tmhit, null);
        }
        else if (hit is CorpusHit) {
          this.htmlHitDetails.Visible = false;
          CorpusHit cphit = hit as CorpusHit;
          this.txtCompareControl.UpdateDisplay(cphit.TextCompareData);
          this.hitMeta.UpdateInfo(cphit);
        }
        else if (hit is TranslationEnvironment.Common.MachineTranslatableHit) {
          this.htmlHitDetails.Visible = false;
          TranslationEnvironment.Common.MachineTranslatableHit mthit = hit as TranslationEnvironment.Common.MachineTranslatableHit;
          if (this.translationControl.ActiveSourceSegment == null) {
            this.txtCompareControl.SimpleUpdate(string.Empty, string.Empty, string.Empty);
          }
          else {
            var translation = mthit.GetText2;
            this.txtCompareControl.SimpleUpdate(this.translationControl.ActiveSourceSegment.TextWithTags, this.translationControl.ActiveSourceSegment.TextWithTags, translation.TextWithTags());
          }
          this.hitMeta.UpdateInfoMT(mthit, TranslationEnvironment.MT.MTManager.Instance.GetProviderLogo(mthit.PluginID));
        }
        else if (hit is RentaZo.Termbase.Common.TBHitEx) {
          this.htmlHitDetails.Visible = true;
          this.htmlHitDetails.BringToFront();
          this.tbHitHtmlControl.TBHit = RentaZo.Termbase.Common.TBHitEx.ConvertToLegacy(hit as RentaZo.Termbase.Common.TBHitEx, false);
          this.tbHitHtmlControl.RefreshInPage();
        }
        else
        {
          this.htmlHitDetails.Visible = false;
          this.txtCompareControl.SimpleUpdate(
             (this.translationControl.ActiveSourceSegment == null ? string.Empty : this.translationControl.ActiveSourceSegment.TextWithTags),
             hit.GetText1.FinalPlainText, hit.GetText2.FinalPlainText);
        }

      }
      else
      {
        // With no valid row, every view is cleared and the termbase renderer loses its hit.
        this.txtCompareControl.SimpleUpdate(
          (this.translationControl.ActiveSourceSegment == null ? string.Empty : this.translationControl.ActiveSourceSegment.TextWithTags),
          string.Empty, string.Empty);
        this.hitMeta.UpdateInfo((TMHit)null, null);
        this.htmlHitDetails.Visible = false;
        this.tbHitHtmlControl.TBHit = null;
        this.tbHitHtmlControl.RefreshInPage();
      }
      this.translationControl.UpdateTranslationHitsCommandStates();

    }
    #endregion

    #region AddNoTrHits()
    /// <summary>
    /// Skips hits already in the displayed collection. Each new one goes both to the display and to
    /// the raw list, so later rebuilds in filterTMTBHits keep it. There is no full rebuild here,
    /// only a sort.
    /// </summary>
    public void AddNoTrHits(TranslationEnvironment.Common.NonTranslatableHit[] noTrHits, int lookupSessionId, bool updateResultsControl)
    {
      if (lookupSessionId != this.lookupSessionId)
        return;
      List<NonTranslatableHit> intcols = new List<NonTranslatableHit>();
      foreach (TranslationEnvironment.Common.NonTranslatableHit hit in noTrHits) {
        if (this.translationHits.IndexOf(hit) == -1) {
          this.addTranslationHit(hit);
          this.translationNonTranslatableHits.Add(hit);
          intcols.Add(hit);
        }
      }

      this.sortTranslationHits();
      if (updateResultsControl)
        this.UpdateResultsControl();
    }
    #endregion

    #region OnTMHitsReceived()
    /// <summary>
    /// After the session check, the lookup segment is compared with the hits and hits rated 0 are
    /// dropped. The fragment assembler is recomputed, LSC hits from the source infos are stored
    /// with their TM name and lookup segment, and a full rebuild follows using the user's filter
    /// settings.
    /// </summary>
    public void AddTMHits(Segment text, TMHit[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId, bool updateResultsControl)
    {
      if (lookupSessionId != this.lookupSessionId)
        return;

      if (tmhits != null) {
        new TextComparer().Compare(text, tmhits);

        Segment targetSegment;
        foreach (TMHit tmhit in tmhits) {
          // TM hit targets are dereferenced here, so they must be non-null. The local variable
          // only aliases the hit's own target segment.
          if (tmhit.TargetSegment.NumberOfTags == 0) {
            targetSegment = tmhit.TargetSegment;
            targetSegment.ResetTags();
          }
          if (tmhit.MatchRate > 0)
            this.AddTMHit(tmhit);
        }

        // Runs after the new hits are stored, so the assembler sees them. An empty array leaves
        // the previous fragment hit in place.
        if (tmhits.Length > 0) {
          this.updateFragmentAssemblerHits(text);
        }
      }
      // Null source infos and source infos without LSC hits are skipped.
      if (sourceInfos != null) {
        foreach (LookupSourceInfo sourceInfo in sourceInfos) {
          if (sourceInfo != null && sourceInfo.LSCHits != null) {
            foreach (LSCHit lsc in sourceInfo.LSCHits) {
              lsc.SourceTM = sourceInfo.TMName;
              lsc.LookupSegment = text;
              this.lscHits.Add(lsc);
            }
          }
        }
      }

      // The full rebuild also puts back the hits that updateFragmentAssemblerHits added directly,
      // since it clears the display and re-adds them from fragmentAssemblerHits.
      this.filterTMTBHits(
        UserApplicationData.Instance.LimitTMHitsEnabled,
        UserApplicationData.Instance.LimitTMHitsLimitNumber,
        UserApplicationData.Instance.ShowCorpusHitsWithoutTranslation,
        UserApplicationData.Instance.LimitTBHitsLongestMatchFilterEnabled,
        updateResultsControl
        );
    }

    /// <summary>
    /// Same flow as AddTMHits. Corpus targets may be null here (monolingual hits), and LSC hits
    /// from this path get a lookup segment but no TM name.
    /// </summary>
    public void AddCorpusHits(Segment text, CorpusHit[] corpusHits, LSCHit[] lscHits, int lookupSessionId, bool updateResultsControl)
    {
      if (lookupSessionId != this.lookupSessionId)
        return;

      if (corpusHits != null) {
        new TextComparer().Compare(text, corpusHits);

        Segment targetSegment;
        foreach (CorpusHit corpusHit in corpusHits) {
          if (corpusHit.TargetSegment != null && corpusHit.TargetSegment.NumberOfTags == 0) {
            targetSegment = corpusHit.TargetSegment;
            targetSegment.ResetTags();
          }
          if (corpusHit.MatchRate > 0)
            this.AddCorpusHit(corpusHit);
        }

        if (corpusHits.Length > 0) {
          this.updateFragmentAssemblerHits(text);
        }
      }
      if (lscHits != null) {
        foreach (LSCHit lsc in lscHits) {
          lsc.LookupSegment = text;
          this.lscHits.Add(lsc);
        }
      }

      this.filterTMTBHits(
        UserApplicationData.Instance.LimitTMHitsEnabled,
        UserApplicationData.Instance.LimitTMHitsLimitNumber,
        UserApplicationData.Instance.ShowCorpusHitsWithoutTranslation,
        UserApplicationData.Instance.LimitTBHitsLongestMatchFilterEnabled,
        updateResultsControl
        );
    }
    #endregion

    #region filterVeldeViklationHits()
    /// <summary>
    /// Builds the filtered list from scratch each time, keeping the first hit of each source and
    /// target text pair. The auto-hit flag is set when any duplicate was dropped, and the survivors
    /// are added straight to the displayed collection.
    /// </summary>
    private void filterVeldeViklationHits()
    {
      this.translationVeldeViklatableHitsFiltered.Clear();
      foreach (TranslationEnvironment.Common.VeldeViklatableHit currHit in this.translationVeldeViklatableHits) {
        bool hitAlreadyExists = false;
        foreach (TranslationEnvironment.Common.VeldeViklatableHit hit in this.translationVeldeViklatableHitsFiltered) {
          if (currHit.GetText1.Text == hit.GetText1.Text && currHit.GetText2.Text == hit.GetText2.Text) {
            hitAlreadyExists = true;
            break;
          }
        }
        if (!hitAlreadyExists)
          this.translationVeldeViklatableHitsFiltered.Add(currHit);
      }
      if (this.translationVeldeViklatableHitsFiltered.Count != this.translationVeldeViklatableHits.Count) {
        translationAutoHitListFiltered = true;
      }
      else {
        translationAutoHitListFiltered = false;
      }
      foreach (TranslationEnvironment.Common.VeldeViklatableHit autoHit in this.translationVeldeViklatableHitsFiltered)
        this.addTranslationHit(autoHit);
    }
    #endregion

    #region AddAutoHit()
    /// <summary>
    /// The existence check runs against the displayed collection, not the raw list. The
    /// deduplicated hits are then added, sorted and followed by a new fragment assembly against the
    /// active segment; there is no full rebuild.
    /// </summary>
    public void AddAutoHits(TranslationEnvironment.Common.VeldeViklatableHit[] autoHits, int lookupSessionId, bool updateResultsControl)
    {
      if (lookupSessionId != this.lookupSessionId)
        return;

      foreach (TranslationEnvironment.Common.VeldeViklatableHit autoHit in autoHits) {
        if (this.translationHits.IndexOf(autoHit) == -1)
          this.translationVeldeViklatableHits.Add(autoHit);
      }
      filterVeldeViklationHits();

      this.sortTranslationHits();
      // The grid segment is converted to a core segment for the assembler, which happens only when
      // an active segment exists.
      if (autoHits.Length > 0 && this.translationControl.ActiveSourceSegment != null) {
        this.updateFragmentAssemblerHits(GridSegmentConverter.ToCoreSegment(this.translationControl.ActiveSourceSegment));
      }

      if (updateResultsControl)
        this.UpdateResultsControl();
    }
    #endregion

    #region AddTBHit
    /// <summary>
    /// Appends the termbase hits without any check, recomputes the fragment assembly when hits
    /// arrived and an active segment exists, then rebuilds the display with the user's settings.
    /// </summary>
    public void AddTBHits(RentaZo.Termbase.Common.TBHitEx[] tbhits, int lookupSessionId, bool updateResultsControl) {
      if (this.lookupSessionId != lookupSessionId)
        return;

      this.translationTBHits.AddRange(tbhits);
      if (tbhits.Length > 0 && this.translationControl.ActiveSourceSegment != null) {
        this.updateFragmentAssemblerHits(GridSegmentConverter.ToCoreSegment(this.translationControl.ActiveSourceSegment));
      }
      this.filterTMTBHits(
        UserApplicationData.Instance.LimitTMHitsEnabled,
        UserApplicationData.Instance.LimitTMHitsLimitNumber,
        UserApplicationData.Instance.ShowCorpusHitsWithoutTranslation,
        UserApplicationData.Instance.LimitTBHitsLongestMatchFilterEnabled,
        updateResultsControl
        );
    }
    #endregion

    #region AddMTHit()
    /// <summary>
    /// Takes a single hit. It is added only if not already displayed and is kept in the raw list
    /// for later rebuilds.
    /// </summary>
    public void AddMTHits(MachineTranslatableHit MTHit, int lookupSessionId, bool updateResultsControl)
    {
      if (this.lookupSessionId != lookupSessionId)
        return;

      if (this.translationHits.IndexOf(MTHit) == -1) {
        this.addTranslationHit(MTHit);
        this.translationMachineTranslatableHits.Add(MTHit);
      }

      this.sortTranslationHits();

      if (updateResultsControl)
        this.UpdateResultsControl();
    }
    #endregion

    #region AddTBAddinHit
    /// <summary>
    /// Terminology hits follow the same path as AddTBHits.
    /// </summary>
    public void AddTBAddinHits(TerminologyHit[] TermHits, int lookupSessionId, bool updateResultsControl) {
      if (this.lookupSessionId != lookupSessionId)
        return;

      this.translationTerminologyHits.AddRange(TermHits);
      if (TermHits.Length > 0 && this.translationControl.ActiveSourceSegment != null) {
        this.updateFragmentAssemblerHits(GridSegmentConverter.ToCoreSegment(this.translationControl.ActiveSourceSegment));
      }
      this.filterTMTBHits(
        UserApplicationData.Instance.LimitTMHitsEnabled,
        UserApplicationData.Instance.LimitTMHitsLimitNumber,
        UserApplicationData.Instance.ShowCorpusHitsWithoutTranslation,
        UserApplicationData.Instance.LimitTBHitsLongestMatchFilterEnabled,
        updateResultsControl
        );
    }
    #endregion

    #region sortTranslationHits()
    /// <summary>
    /// An OrderTBHitsMode of 0 selects alphabetical order and any other value selects order of
    /// appearance. The mode is set on the shared comparer before every sort, so it applies to all
    /// sorts.
    /// </summary>
    private void sortTranslationHits()
    {
      if (this.translationHits.Count < 1)
        return;
      int tbHitOrderMode = UserApplicationData.Instance.OrderTBHitsMode;
      if (tbHitOrderMode == 0)
        TranslationHitComparer.TBHitOrderMode = TranslationHitComparer.TBHitOrderModes.Alphabetically;
      else
        TranslationHitComparer.TBHitOrderMode = TranslationHitComparer.TBHitOrderModes.OrderOfAppearance;
      this.translationHits.Sort(TranslationHitComparer.Instance);
    }
    #endregion

    #region pictureDisplayAllHits_MouseClick()
    /// <summary>
    /// Does nothing when both limiting settings are off. Turning ShowAllHits on rebuilds with all
    /// filtering off. Turning it off rebuilds with TM and termbase filtering both on and
    /// monolingual hits allowed, whatever the individual user settings are.
    /// </summary>
    public void OnDisplayAllHits() {
      if ((!UserApplicationData.Instance.LimitTBHitsLongestMatchFilterEnabled) && (!UserApplicationData.Instance.LimitTMHitsEnabled))
        return;
      this.showAllHits = !this.showAllHits;
      this.filterTMTBHits(
          !this.showAllHits,	//Disable long match filtering for TM hits
        UserApplicationData.Instance.LimitTMHitsLimitNumber,
        !this.showAllHits, 	//Show monolingual corpus hits
        !this.showAllHits,	//Disable long match filtering for TB hits
        true                //Update results control
      );
      // Runs after the rebuild, because the rebuild changes the filtered flags that choose the
      // image.
      this.updateLimitTranslationHitsImage();
    }

    #endregion

    #region double click - filter setting dialog
    /// <summary>
    /// A single click toggles between the filtered list and the full list.
    /// </summary>
    private void pictureDisplayAllHits_MouseClick(object sender, MouseEventArgs e)
    {
      this.OnDisplayAllHits();
    }

    /// <summary>
    /// Opens the filter settings modally. If the current display had left anything out, the list is
    /// rebuilt with the settings as they are after the dialog closes.
    /// </summary>
    private void pictureDisplayAllHits_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      new TranslationHitsFilterForm().ShowDialog(this);
      if (this.translationTBHitListIsFiltered || this.translationTMHitListIsFiltered || this.translationLSCHitListFiltered || this.translationAutoHitListFiltered)
      {
        this.filterTMTBHits(
         UserApplicationData.Instance.LimitTMHitsEnabled,
         UserApplicationData.Instance.LimitTMHitsLimitNumber,
         UserApplicationData.Instance.ShowCorpusHitsWithoutTranslation,
         UserApplicationData.Instance.LimitTBHitsLongestMatchFilterEnabled,
         true
         );
      }
    }
    #endregion

    #region horizSplitCont2_Resize()
    private void horizSplitCont2_Resize(object sender, EventArgs e)
    {

    }

    #endregion

    #region updateFragmentAssemblerHits
    /// <summary>
    /// Replaces the fragment hit. The raw VeldeViklatable list, a copy of the TM and corpus hits,
    /// and the raw termbase hits go to the assembler, which fills the fragment infos and the
    /// coverage. A hit is created only when the assembled segment has text, and it is added
    /// straight to the displayed collection.
    /// </summary>
    private void updateFragmentAssemblerHits(Segment sourceseg) {
      fragmentAssemblerHits.Clear();
      List<TranslationEnvironment.Common.UnitedHit> ass = new List<TranslationEnvironment.Common.UnitedHit>();

      double coverage;

      // The assembler receives a separate list, so the membership of the raw TM and corpus list
      // does not depend on what the assembler does with its argument.
      List<IFuzzyHit> iffharray = new List<IFuzzyHit>();
      foreach (IFuzzyHit hit in translationTMCorpusHits) {
        iffharray.Add(hit);
      }
      Segment sh = FragmentAssembler.AssembleSegmentFromFragments(sourceseg, this.translationVeldeViklatableHits, iffharray, this.translationTBHits, ass, out coverage);

      if (sh.Text.Length > 0) {
        TranslationEnvironment.Common.FragmentAssemblerHit newFaHit = new TranslationEnvironment.Common.FragmentAssemblerHit();
        newFaHit.S1 = sourceseg.FinalPlainText;
        newFaHit.S2 = sh.FinalPlainText;
        newFaHit.AssembledSegment = sh;
        newFaHit.FragmentInfos = ass.ToArray();
        newFaHit.Coverage = coverage;
        fragmentAssemblerHits.Add(newFaHit);
        this.addTranslationHit(newFaHit);
      }
    }
    #endregion

    #region refreshAfterAppearance
    private void refreshAfterAppearance() {
      if (ScanSegment != null)
        ScanSegment();
    }
    #endregion

    #region onCustomizeAppearance()
    private void onCustomizeAppearance() {
      // Opens the appearance dialog modally and gives it refreshAfterAppearance as its callback.
      TranslationAppearanceForm frm = new TranslationAppearanceForm();
      frm.InvokeLocation = TranslationAppearanceForm.InvokeLocationValues.TranslationGridCustomizeAppearance;
      frm.RefreshResultsAfterAppearance = refreshAfterAppearance;
      frm.ShowDialog(this);
    }
    #endregion

    private void cmiCustomizeAppearance_Click(object sender, EventArgs e)
    {
      onCustomizeAppearance();
    }

    private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // The checkbox is read from the user setting each time the menu opens, so a change made
      // elsewhere shows up.
      cmiAppendSpaceToTerms.Checked = UserApplicationData.Instance.AppendSpaceToTerm;
    }

    private void cmiAppendSpaceToTerms_Click(object sender, EventArgs e)
    {
      // Toggles the checkbox and writes the new state straight back to the user setting.
      this.cmiAppendSpaceToTerms.Checked = !this.cmiAppendSpaceToTerms.Checked;
      UserApplicationData.Instance.AppendSpaceToTerm = this.cmiAppendSpaceToTerms.Checked;

    }

    private void tbHitHtmlControl_EntryEdited(object sender, EventArgs e)
    {
      // An edit of the termbase entry in the HTML view makes the translation control scan the
      // segment again.
      this.translationControl.DoScanSegment();
    }

    private void TranslationResultsControl_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyData == Keys.F1)
      {
        // F1 opens the help topic for the translation results pane.
        HelpHelper.ShowHelp(AppDefines.HelpFileName, "Grid_Translation_results_pane.html");
      }
    }

    #region KeptLSCHit
    /// <summary>
    /// Wraps an LSC hit, so the LSC filter can mark an earlier accepted hit as replaced without
    /// removing it from the list it is iterating.
    /// </summary>
    private class KeptLSCHit {
      public KeptLSCHit(LSCHit lscHit) {
        this.MyHit = lscHit;
      }
      public readonly LSCHit MyHit;
      public bool Kept = true;
    }
    #endregion

    private void pictureDisplayAllHits_MouseLeave(object sender, EventArgs e)
    {
      // Leaving the icon resets hover state, which restores the closed image and the arrow cursor
      // when the list is filtered.
      this.pictureDisplayAllHitsOver = false;
      this.updateLimitTranslationHitsImage();
    }

    private void pictureDisplayAllHits_MouseEnter(object sender, EventArgs e)
    {
      // Entering the icon switches to the hover image and a hand cursor, but only while the list
      // is filtered.
      this.pictureDisplayAllHitsOver = true;
      this.updateLimitTranslationHitsImage();
    }

    #region BestHitInfo
    /// <summary>
    /// Pairs the best fuzzy hit with a flag for whether it is multiple; filled in by whatever
    /// converts the helper's result.
    /// </summary>
    public class BestHitInfo
    {
      public IFuzzyHit BestHit;
      public bool IsMultiple;
    }
    #endregion

    #region Component Designer generated code

    private System.ComponentModel.IContainer components;
    private TranslationHitsControl translationHitsControl;
    private RentaZo.Controls.TextCompareCtrl txtCompareControl;
    private HitMetaControl hitMeta;
    private System.Windows.Forms.Panel headerPanel;
    private RentaZoPictureBox pictureDisplayAllHits;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.PictureBox pbTMInProgress;
    private System.Windows.Forms.ImageList imagListLimitHits;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.SplitContainer vertSplitCont;
    private System.Windows.Forms.SplitContainer vertSplitCont2;
    private System.Windows.Forms.SplitContainer vertSplitCont3;
    private System.Windows.Forms.SplitContainer horizSplitCont;
    private System.Windows.Forms.SplitContainer horizSplitCont3;
    private System.Windows.Forms.SplitContainer horizSplitCont2;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem cmiCustomizeAppearance;
    private System.Windows.Forms.ToolStripMenuItem cmiAppendSpaceToTerms;
    private HtmlPanel htmlHitDetails;

    /// <summary>
    /// Creates both split container trees and places the header, grid and overlay directly on the
    /// control; the constructor then re-parents them. The overlay is added first, so it sits at the
    /// front of the z-order.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TranslationResultsControl));
      this.headerPanel = new System.Windows.Forms.Panel();
      this.pictureDisplayAllHits = new RentaZo.Controls.RentaZoPictureBox();
      this.label2 = new System.Windows.Forms.Label();
      this.pbTMInProgress = new System.Windows.Forms.PictureBox();
      this.imagListLimitHits = new System.Windows.Forms.ImageList(this.components);
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.vertSplitCont = new System.Windows.Forms.SplitContainer();
      this.vertSplitCont3 = new System.Windows.Forms.SplitContainer();
      this.vertSplitCont2 = new System.Windows.Forms.SplitContainer();
      this.txtCompareControl = new RentaZo.Controls.TextCompareCtrl();
      this.hitMeta = new RentaZo.Controls.HitMetaControl();
      this.horizSplitCont = new System.Windows.Forms.SplitContainer();
      this.horizSplitCont3 = new System.Windows.Forms.SplitContainer();
      this.horizSplitCont2 = new System.Windows.Forms.SplitContainer();
      this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.cmiAppendSpaceToTerms = new System.Windows.Forms.ToolStripMenuItem();
      this.cmiCustomizeAppearance = new System.Windows.Forms.ToolStripMenuItem();
      this.htmlHitDetails = new RentaZo.Controls.HtmlPanel();
      this.translationHitsControl = new TranslationHitsControl();
      this.headerPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureDisplayAllHits)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbTMInProgress)).BeginInit();
      this.vertSplitCont.Panel1.SuspendLayout();
      this.vertSplitCont.Panel2.SuspendLayout();
      this.vertSplitCont.SuspendLayout();
      this.vertSplitCont3.SuspendLayout();
      this.vertSplitCont2.Panel1.SuspendLayout();
      this.vertSplitCont2.Panel2.SuspendLayout();
      this.vertSplitCont2.SuspendLayout();
      this.horizSplitCont.Panel1.SuspendLayout();
      this.horizSplitCont.Panel2.SuspendLayout();
      this.horizSplitCont.SuspendLayout();
      this.horizSplitCont3.SuspendLayout();
      this.horizSplitCont2.SuspendLayout();
      this.contextMenuStrip.SuspendLayout();
      this.translationHitsControl.SuspendLayout();
      this.SuspendLayout();
      // 
      // headerPanel
      // 
      this.headerPanel.BackColor = System.Drawing.Color.FromArgb(223, 228, 240);
      this.headerPanel.Controls.Add(this.pictureDisplayAllHits);
      this.headerPanel.Controls.Add(this.label2);
      this.headerPanel.Controls.Add(this.pbTMInProgress);
      this.headerPanel.Location = new System.Drawing.Point(212, 128);
      this.headerPanel.Name = "headerPanel";
      this.headerPanel.Size = new System.Drawing.Size(200, 25);
      this.headerPanel.TabIndex = 21;
      // 
      // pictureDisplayAllHits
      // 
      this.pictureDisplayAllHits.ImeMode = System.Windows.Forms.ImeMode.On;
      this.pictureDisplayAllHits.Location = new System.Drawing.Point(2, 2);
      this.pictureDisplayAllHits.Name = "pictureDisplayAllHits";
      this.pictureDisplayAllHits.Size = new System.Drawing.Size(20, 20);
      this.pictureDisplayAllHits.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictureDisplayAllHits.TabIndex = 3;
      this.pictureDisplayAllHits.TabStop = false;
      this.pictureDisplayAllHits.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureDisplayAllHits_MouseDoubleClick);
      this.pictureDisplayAllHits.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureDisplayAllHits_MouseClick);
      // 
      // label2
      // 
      this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
      this.label2.Location = new System.Drawing.Point(24, 4);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(124, 20);
      this.label2.TabIndex = 0;
      this.label2.Text = "Translation results";
      // 
      // pbTMInProgress
      // 
      this.pbTMInProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.pbTMInProgress.BackColor = System.Drawing.Color.Transparent;
      this.pbTMInProgress.ImeMode = System.Windows.Forms.ImeMode.On;
      this.pbTMInProgress.Location = new System.Drawing.Point(178, 2);
      this.pbTMInProgress.Name = "pbTMInProgress";
      this.pbTMInProgress.Size = new System.Drawing.Size(20, 20);
      this.pbTMInProgress.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pbTMInProgress.TabIndex = 1;
      this.pbTMInProgress.TabStop = false;
      this.pbTMInProgress.Visible = false;
      // 
      // imagListLimitHits
      // 
      this.imagListLimitHits.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagListLimitHits.ImageStream")));
      this.imagListLimitHits.TransparentColor = System.Drawing.Color.Transparent;
      this.imagListLimitHits.Images.SetKeyName(0, "resfilter_base.png");
      this.imagListLimitHits.Images.SetKeyName(1, "resfilter_closed.png");
      this.imagListLimitHits.Images.SetKeyName(2, "resfilter_hover.png");
      // 
      // toolTip
      // 
      this.toolTip.AutomaticDelay = 0;
      this.toolTip.AutoPopDelay = 5000;
      this.toolTip.InitialDelay = 500;
      this.toolTip.ReshowDelay = 500;
      // 
      // vertSplitCont
      // 
      this.vertSplitCont.BackColor = System.Drawing.Color.FromArgb(223, 228, 240);
      this.vertSplitCont.Location = new System.Drawing.Point(8, 128);
      this.vertSplitCont.Name = "vertSplitCont";
      this.vertSplitCont.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.vertSplitCont.Panel1.Controls.Add(this.vertSplitCont3);
      this.vertSplitCont.Panel1MinSize = 0;
      this.vertSplitCont.Panel2.Controls.Add(this.vertSplitCont2);
      this.vertSplitCont.Panel2MinSize = 0;
      this.vertSplitCont.Size = new System.Drawing.Size(200, 296);
      this.vertSplitCont.SplitterDistance = 45;
      this.vertSplitCont.TabIndex = 0;
      // 
      // vertSplitCont3
      // 
      this.vertSplitCont3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.vertSplitCont3.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.vertSplitCont3.IsSplitterFixed = true;
      this.vertSplitCont3.Location = new System.Drawing.Point(0, 0);
      this.vertSplitCont3.Name = "vertSplitCont3";
      this.vertSplitCont3.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.vertSplitCont3.Panel1MinSize = 0;
      this.vertSplitCont3.Panel2MinSize = 0;
      this.vertSplitCont3.Size = new System.Drawing.Size(200, 45);
      this.vertSplitCont3.SplitterDistance = 25;
      this.vertSplitCont3.TabIndex = 23;
      // 
      // vertSplitCont2
      // 
      this.vertSplitCont2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.vertSplitCont2.Location = new System.Drawing.Point(0, 0);
      this.vertSplitCont2.Name = "vertSplitCont2";
      this.vertSplitCont2.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.vertSplitCont2.Panel1.Controls.Add(this.txtCompareControl);
      this.vertSplitCont2.Panel1MinSize = 0;
      this.vertSplitCont2.Panel2.Controls.Add(this.hitMeta);
      this.vertSplitCont2.Panel2MinSize = 0;
      this.vertSplitCont2.Size = new System.Drawing.Size(200, 247);
      this.vertSplitCont2.SplitterDistance = 73;
      this.vertSplitCont2.TabIndex = 0;
      // 
      // txtCompareControl
      // 
      this.txtCompareControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.txtCompareControl.Location = new System.Drawing.Point(0, 0);
      this.txtCompareControl.Name = "txtCompareControl";
      this.txtCompareControl.Size = new System.Drawing.Size(200, 73);
      this.txtCompareControl.TabIndex = 20;
      // 
      // hitMeta
      // 
      this.hitMeta.Dock = System.Windows.Forms.DockStyle.Fill;
      this.hitMeta.Location = new System.Drawing.Point(0, 0);
      this.hitMeta.Name = "hitMeta";
      this.hitMeta.Size = new System.Drawing.Size(200, 170);
      this.hitMeta.TabIndex = 0;
      // 
      // horizSplitCont
      // 
      this.horizSplitCont.Location = new System.Drawing.Point(8, 8);
      this.horizSplitCont.Name = "horizSplitCont";
      this.horizSplitCont.Panel1.Controls.Add(this.horizSplitCont3);
      this.horizSplitCont.Panel1MinSize = 0;
      this.horizSplitCont.Panel2.Controls.Add(this.horizSplitCont2);
      this.horizSplitCont.Panel2MinSize = 0;
      this.horizSplitCont.Size = new System.Drawing.Size(404, 112);
      this.horizSplitCont.SplitterDistance = 133;
      this.horizSplitCont.TabIndex = 1;
      // 
      // horizSplitCont3
      // 
      this.horizSplitCont3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.horizSplitCont3.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.horizSplitCont3.IsSplitterFixed = true;
      this.horizSplitCont3.Location = new System.Drawing.Point(0, 0);
      this.horizSplitCont3.Name = "horizSplitCont3";
      this.horizSplitCont3.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.horizSplitCont3.Panel1MinSize = 0;
      this.horizSplitCont3.Panel2MinSize = 0;
      this.horizSplitCont3.Size = new System.Drawing.Size(133, 112);
      this.horizSplitCont3.SplitterDistance = 25;
      this.horizSplitCont3.TabIndex = 0;
      // 
      // horizSplitCont2
      // 
      this.horizSplitCont2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.horizSplitCont2.IsSplitterFixed = true;
      this.horizSplitCont2.Location = new System.Drawing.Point(0, 0);
      this.horizSplitCont2.Name = "horizSplitCont2";
      this.horizSplitCont2.Panel1MinSize = 0;
      this.horizSplitCont2.Panel2MinSize = 0;
      this.horizSplitCont2.Size = new System.Drawing.Size(267, 112);
      this.horizSplitCont2.SplitterDistance = 133;
      this.horizSplitCont2.TabIndex = 0;
      this.horizSplitCont2.Resize += new System.EventHandler(this.horizSplitCont2_Resize);
      // 
      // contextMenuStrip
      // 
      this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiAppendSpaceToTerms,
            this.cmiCustomizeAppearance});
      this.contextMenuStrip.Name = "contextMenuStrip";
      this.contextMenuStrip.Size = new System.Drawing.Size(235, 48);
      this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
      // 
      // cmiAppendSpaceToTerms
      // 
      this.cmiAppendSpaceToTerms.Name = "cmiAppendSpaceToTerms";
      this.cmiAppendSpaceToTerms.Size = new System.Drawing.Size(234, 22);
      this.cmiAppendSpaceToTerms.Text = "Append Space To Inserted Terms";
      this.cmiAppendSpaceToTerms.Click += new System.EventHandler(this.cmiAppendSpaceToTerms_Click);
      // 
      // cmiCustomizeAppearance
      // 
      this.cmiCustomizeAppearance.Name = "cmiCustomizeAppearance";
      this.cmiCustomizeAppearance.Size = new System.Drawing.Size(234, 22);
      this.cmiCustomizeAppearance.Text = "Customize Appearance...";
      this.cmiCustomizeAppearance.Click += new System.EventHandler(this.cmiCustomizeAppearance_Click);
      // 
      // htmlHitDetails
      // 
      this.htmlHitDetails.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.htmlHitDetails.BrowserScrollbarsEnabled = true;
      this.htmlHitDetails.Location = new System.Drawing.Point(212, 212);
      this.htmlHitDetails.Name = "htmlHitDetails";
      this.htmlHitDetails.Size = new System.Drawing.Size(200, 212);
      this.htmlHitDetails.TabIndex = 23;
      // 
      // translationHitsControl
      // 
      this.translationHitsControl.BackColor = System.Drawing.SystemColors.Window;
      this.translationHitsControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.translationHitsControl.HorizontalEdit = false;
      this.translationHitsControl.HorizontalEditHeight = 1;
      this.translationHitsControl.Location = new System.Drawing.Point(212, 156);
      this.translationHitsControl.Name = "translationHitsControl";
      this.translationHitsControl.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.translationHitsControl.Panel2Collapsed = true;
      this.translationHitsControl.PinTM = false;
      this.translationHitsControl.Size = new System.Drawing.Size(200, 50);
      this.translationHitsControl.Source = null;
      this.translationHitsControl.TabIndex = 22;
      // 
      // TranslationResultsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(223, 228, 240);
      this.Controls.Add(this.htmlHitDetails);
      this.Controls.Add(this.translationHitsControl);
      this.Controls.Add(this.headerPanel);
      this.Controls.Add(this.horizSplitCont);
      this.Controls.Add(this.vertSplitCont);
      this.Name = "TranslationResultsControl";
      this.Size = new System.Drawing.Size(420, 432);
      this.Resize += new System.EventHandler(this.TranslationResultsControl_Resize);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TranslationResultsControl_KeyDown);
      this.headerPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureDisplayAllHits)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbTMInProgress)).EndInit();
      this.vertSplitCont.Panel1.ResumeLayout(false);
      this.vertSplitCont.Panel2.ResumeLayout(false);
      this.vertSplitCont.ResumeLayout(false);
      this.vertSplitCont3.ResumeLayout(false);
      this.vertSplitCont2.Panel1.ResumeLayout(false);
      this.vertSplitCont2.Panel2.ResumeLayout(false);
      this.vertSplitCont2.ResumeLayout(false);
      this.horizSplitCont.Panel1.ResumeLayout(false);
      this.horizSplitCont.Panel2.ResumeLayout(false);
      this.horizSplitCont.ResumeLayout(false);
      this.horizSplitCont3.ResumeLayout(false);
      this.horizSplitCont2.ResumeLayout(false);
      this.contextMenuStrip.ResumeLayout(false);
      this.translationHitsControl.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

  }
  #endregion
}
