using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.ApplicationFramework;
using RentaZo.ApplicationFramework.Controls.Delayer;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Framework;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Discussion;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Remoting;
using RentaZo.Controls.WPF.Discussion;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Languages;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.Translation.Lookup;
using RentaZo.Translation.Termbase;
using RentaZo.Translation.Termbase.Interfaces;
using RentaZo.Translation.Termbase.Services;
using RentaZo.TranslationEnvironment.AutoInsert;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using Language = RentaZo.Languages.Language;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Translation
{
    public class TranslationResultsControl : UserControl
    {
        #region Members

        /// <summary>
        /// Cap on corpus hits without a target translation that filterTMTBHits appends after the TM
        /// rows when showMonoLingCorpusHits is on. With 2, a third such hit is never shown, even
        /// when it passes its match threshold.
        /// </summary>
        private const int maxVisibleMonoLingCorpusCount = 2;

        public delegate void ScanSegmentDelegate();

        public ScanSegmentDelegate ScanSegment;


        /// <summary>
        /// Id of the lookup round the stored hits belong to. ClearAllHits sets it, and every batch
        /// Add method compares its argument with it and returns without storing anything on a
        /// mismatch, so late results from an earlier round cannot mix into the current list. It
        /// starts at -1, which is also the id TermbasePriorityTest passes.
        /// </summary>
        private int lookupSessionId = -1;

        private TranslationControl translationControl;
        /// <summary>
        /// Source list for the TM area, holding TM, corpus, patched and embedded fuzzy hits, plus
        /// TM plugin hits once filterTMTBHits has merged them in. ClearAllHits empties it type by
        /// type, and filterTMTBHits sorts it in place by descending match rate before filtering.
        /// </summary>
        private readonly List<IFuzzyHit> translationTMCorpusHits = new List<IFuzzyHit>();
        /// <summary>
        /// Termbase hits accepted by AddTBHits. filterTMTBHits reads them on every rebuild, and
        /// updateFragmentAssemblerHits passes their TBHit parts to the fragment assembler.
        /// </summary>
        private readonly List<TBHitWithTopics> translationTBHits = new List<TBHitWithTopics>();
        /// <summary>
        /// The raw list and its de-duplicated companion on the next line work as a pair. The
        /// filtered list keeps the first hit of each source/target text pair and is the one
        /// filterTMTBHits copies into the display; filterTranslationHits rebuilds it from the raw
        /// list on each call.
        /// </summary>
        private readonly List<NonTranslatableHit> translationNonTranslatableHits = new List<NonTranslatableHit>();
        private readonly List<NonTranslatableHit> translationNonTranslatableHitsFiltered = new List<NonTranslatableHit>();
        /// <summary>
        /// Same raw/filtered pairing as the non-translatable lists, filled by AddAutoHits. The raw
        /// list is the one handed to the fragment assembler.
        /// </summary>
        private readonly List<VeldeViklatableHit> translationVeldeViklatableHits = new List<VeldeViklatableHit>();
        private readonly List<VeldeViklatableHit> translationVeldeViklatableHitsFiltered = new List<VeldeViklatableHit>();
        /// <summary>
        /// MT hits from AddMTHits. They are kept here so that filterTMTBHits can put them back
        /// after clearing the displayed collection, and GetBestMTHit reads them.
        /// </summary>
        private readonly List<MachineTranslatableHit> translationMachineTranslatableHits = new List<MachineTranslatableHit>();
        /// <summary>
        /// TM plugin hits collect here first. filterTMTBHits copies each one into
        /// translationTMCorpusHits, unless the same object is already there, so they are ranked
        /// together with TM hits.
        /// </summary>
        private readonly List<RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit> translationTMPluginHits = new List<RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit>();
        /// <summary>
        /// Add-in terminology hits. They are trimmed by position and text only when TB filtering is
        /// on.
        /// </summary>
        private readonly List<TerminologyHit> translationTerminologyHits = new List<TerminologyHit>();
        /// <summary>
        /// Holds at most one hit: updateFragmentAssemblerHits clears the list at the start of every
        /// attempt and adds a single hit on success.
        /// </summary>
        private readonly List<FragmentAssemblerHit> fragmentAssemblerHits = new List<FragmentAssemblerHit>();
        /// <summary>
        /// LSC hits gathered by AddTMHits, from each source info, and by AddCorpusHits. filterLSC
        /// decides which of them are shown.
        /// </summary>
        private readonly List<LSCHit> lscHits = new List<LSCHit>();
        /// <summary>
        /// Number hits are never shown as rows; they only feed the fragment assembler.
        /// </summary>
        private readonly List<NumberHit> numberHits = new List<NumberHit>();
        /// <summary>
        /// URL and acronym hits are collected by AddURLAcronymHits and emptied by ClearAllHits;
        /// none of the methods here put them into the displayed collection.
        /// </summary>
        private readonly List<URLHit> urlHits = new List<URLHit>();
        private readonly List<AcronymHit> acronymHits = new List<AcronymHit>();
        /// <summary>
        /// Hits from the embedded match lookup. Embedded MT and terminology hits go into the
        /// display on each rebuild, and embedded terminology hits also get source highlights when
        /// TB filtering is on.
        /// </summary>
        private readonly List<EmbeddedMTHit> embeddedMTHits = new List<EmbeddedMTHit>();
        private readonly List<EmbeddedTerminologyHit> embeddedTerminologyHits = new List<EmbeddedTerminologyHit>();

        /// <summary>
        /// Set by the Resize handler when the header label reaches the progress picture; while it
        /// is set, ShowTMInProgressPicture keeps the picture hidden.
        /// </summary>
        private bool hideTMInProgress;
        /// <summary>
        /// True while the mouse is over the filter icon, so updateLimitTranslationHitsImage picks
        /// the hover image and the hand cursor.
        /// </summary>
        private bool pictureDisplayAllHitsOver;
        /// <summary>
        /// Guard shared by the click and double-click handlers of the filter icon, used to tell a
        /// single click from a double click.
        /// </summary>
        private bool clicked;

        /// <summary>
        /// Current layout. The constructor sets it through assumeVerticalOrentation; later only the
        /// Orientation setter changes it.
        /// </summary>
        private System.Windows.Forms.Orientation orientation = System.Windows.Forms.Orientation.Vertical;

        /// <summary>
        /// The collection shown in the hit grid. filterTMTBHits clears and refills it, while
        /// several Add methods also append to it directly through addTranslationHit.
        /// </summary>
        private TranslationHitCollection translationHits;

        /// <summary>
        /// Each flag is set when the last filtering pass hid something of that category. Any set
        /// flag, unless showAllHits is on, switches the filter icon to its filtered image, and the
        /// flags together decide whether a double-click re-runs the filter.
        /// </summary>
        private bool translationTMHitListIsFiltered = false;
        private bool translationTBHitListIsFiltered = false;
        private bool translationLSCHitListFiltered = false;
        private bool translationAutoHitListFiltered = false;
        private bool translationNonTransHitListFiltered = false;
        /// <summary>
        /// When true, OnDisplayAllHits re-runs filterTMTBHits with every filter switched off.
        /// </summary>
        private bool showAllHits = false;
        /// <summary>
        /// Cache of TB details view models. It is invalidated in ClearAllHits and Dispose and
        /// updated hit by hit in UpdateTBHits.
        /// </summary>
        private readonly ITBDetailsViewModelCache tbDetailsViewModelCache = new TBDetailsViewModelCache();
        /// <summary>
        /// Per-termbase cache of QTerm definition settings, filled the first time a QTerm hit from
        /// that termbase is displayed. A null result is stored too, so a missing setting is not
        /// fetched again, and ClearAllHits does not empty the cache.
        /// </summary>
        private readonly Dictionary<Guid, QTermDefinitionSetting> cachedDefinitionSettings = new Dictionary<Guid, QTermDefinitionSetting>();
        /// <summary>
        /// Created by the public constructor and placed on top of the hit grid; DisplayHint and
        /// HideHint show and hide it.
        /// </summary>
        private readonly Label lblHint;
        /// <summary>
        /// Builds the HTML shown in wbHitDetails for termbase entries. Its empty frame is written
        /// into the browser first, so that updateEntryHtml has a document to fill.
        /// </summary>
        private readonly TBEntryHtmlFormatter tbEntryHtmlFormatter;
        /// <summary>
        /// Replaced by selectCompareControl whenever the compare-view setting changes, so code here
        /// always reads the field anew rather than keeping a reference.
        /// </summary>
        private SegmentCompareControlBase compareControl;
        private bool isTraditionalCompareViewDisplayed;
        /// <summary>
        /// Remembered by InitLangPair, so that a compare control created later by
        /// selectCompareControl can be initialised with the same pair.
        /// </summary>
        private LanguagePair languagePair;
        /// <summary>
        /// Used by placeHtmlPanel to defer positioning of the detail controls; created with 200 and
        /// true, and disposed in Dispose.
        /// </summary>
        private readonly RepeatedCallDelayer delayer = new RepeatedCallDelayer(200, true);

        #endregion

        internal TranslationHitsControl TranslationHitsControl => translationHitsControl;

        /// <summary>
        /// The picture appears only when asked for and when the header is wide enough;
        /// hideTMInProgress comes from the Resize handler.
        /// </summary>
        public void ShowTMInProgressPicture(bool pictureVisible)
        {
            pbTMInProgress.Visible = pictureVisible && !hideTMInProgress;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TranslationControl TranslationControl
        {
            get { return translationControl; }
            set { translationControl = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal TranslationHitCollection TranslationHits
        {
            get { return translationHits; }
            // Setting the collection also binds it as the grid's Source, so both always refer to
            // the same object.
            set
            {
                translationHits = value;
                translationHitsControl.Source = translationHits;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipLayout
        {
            set
            {
                this.translationHitsControl.SkipLayout = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowAllHits
        {
            get { return showAllHits; }
            set
            {
                // Changing the flag only updates the icon and does not re-filter; OnDisplayAllHits
                // does both.
                showAllHits = value;
                this.updateLimitTranslationHitsImage();
            }
        }

        /// <summary>
        /// Delegates to AutoInsertHitHelper over the displayed collection, so it sees only hits
        /// that survived the last filtering pass.
        /// </summary>
        public BestFuzzyHit GetBestTMCorpusHit(bool includeTMPlugin)
        {
            return AutoInsertHitHelper.GetBestTMCorpusHit(translationHits, includeTMPlugin);
        }

        public MachineTranslatableHit GetBestMTHit()
        {
            return GetBestMTHit(translationMachineTranslatableHits);
        }

        /// <summary>
        /// Picks the hit with the highest Confidence. The strict comparison keeps the first of
        /// equal values, so confidences 0.7, 0.9, 0.9 return the second hit. Null or empty input
        /// returns null.
        /// </summary>
        public static MachineTranslatableHit GetBestMTHit(IEnumerable<MachineTranslatableHit> mtHits)
        {
            MachineTranslatableHit best = null;

            if (mtHits != null)
            {
                foreach (MachineTranslatableHit h in mtHits)
                {
                    if (best == null || best.Confidence < h.Confidence)
                        best = h;
                }
            }

            return best;
        }


        /// <summary>
        /// Starts a new lookup round. It records the session id, empties every per-type list and
        /// the TB details cache, and gives the grid a new data binder. The displayed collection
        /// itself is only cleared and rebuilt when filterTMTBHits next runs.
        /// </summary>
        public void ClearAllHits(int lookupSessionId)
        {
            this.lookupSessionId = lookupSessionId;

            // Each of the type passes walks backwards, so RemoveAt never shifts an unvisited item
            // into the index just checked.
            for (int i = translationTMCorpusHits.Count - 1; i > -1; i--)
            {
                if (translationTMCorpusHits[i] is TMHit)
                    translationTMCorpusHits.RemoveAt(i);
            }

            for (int i = translationTMCorpusHits.Count - 1; i > -1; i--)
            {
                if (translationTMCorpusHits[i] is CorpusHit)
                    translationTMCorpusHits.RemoveAt(i);
            }

            for (int i = translationTMCorpusHits.Count - 1; i > -1; i--)
            {
                if (translationTMCorpusHits[i] is RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit)
                    translationTMCorpusHits.RemoveAt(i);
            }

            for (int i = translationTMCorpusHits.Count - 1; i > -1; i--)
            {
                if (translationTMCorpusHits[i] is RentaZo.CoreStructures.EmbeddedFuzzyHit)
                    translationTMCorpusHits.RemoveAt(i);
            }

            for (int i = translationTMCorpusHits.Count - 1; i > -1; i--)
            {
                if (translationTMCorpusHits[i] is RentaZo.TranslationEnvironment.Common.PatchedHit)
                    translationTMCorpusHits.RemoveAt(i);
            }

            translationTMPluginHits.Clear();
            translationMachineTranslatableHits.Clear();
            translationTerminologyHits.Clear();
            translationTBHits.Clear();
            translationVeldeViklatableHits.Clear();
            translationVeldeViklatableHitsFiltered.Clear();
            translationNonTranslatableHits.Clear();
            translationNonTranslatableHitsFiltered.Clear();
            fragmentAssemblerHits.Clear();
            lscHits.Clear();
            embeddedMTHits.Clear();
            embeddedTerminologyHits.Clear();
            numberHits.Clear();
            acronymHits.Clear();
            urlHits.Clear();
            tbDetailsViewModelCache.Invalidate();

            // A new binder over the same collection object; TranslationHits must already have been
            // set.
            translationHitsControl.DataBinder = new TranslationHitsDataBinder(this.TranslationHits);
        }

        /// <summary>
        /// Pushes the current state to the screen: it refreshes the filter icon, rebinds the grid
        /// and redraws the details of the selected row. Call it after the displayed collection has
        /// changed.
        /// </summary>
        public void UpdateResultsControl()
        {
            updateLimitTranslationHitsImage();
            translationHitsControl.DataBinder = new TranslationHitsDataBinder(this.TranslationHits);
            RefreshSelectedHit();
        }

        /// <summary>
        /// These single-hit adders only append to a source list; nothing is shown until
        /// filterTMTBHits runs.
        /// </summary>
        public void AddTMHit(TMHitClient tmHit)
        {
            this.translationTMCorpusHits.Add(tmHit);
        }

        public void AddCorpusHit(CorpusHit corpusHit)
        {
            this.translationTMCorpusHits.Add(corpusHit);
        }

        /// <summary>
        /// Accepts any IFuzzyHit. filterTMTBHits keeps only TMHit, EmbeddedFuzzyHit, TM plugin,
        /// CorpusHit and PatchedHit types and leaves out hits of any other type.
        /// </summary>
        public void AddPatchedHit(IFuzzyHit patchedHit)
        {
            this.translationTMCorpusHits.Add(patchedHit);
        }

        /// <summary>
        /// Plugin hits go to their own list and are merged into the TM list by filterTMTBHits.
        /// </summary>
        public void AddTMPluginHit(RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit tmPluginHit)
        {
            this.translationTMPluginHits.Add(tmPluginHit);
        }

        public void AddEmbeddedFuzzyMatchHit(EmbeddedFuzzyHit hit)
        {
            this.translationTMCorpusHits.Add(hit);
        }

        #region limiting translation hits re TranslationResultsControl.Resize

        /// <summary>
        /// When any category was trimmed and showAllHits is off, the icon shows the filtered image:
        /// index 1, or index 2 with a hand cursor while hovered. Otherwise it shows the base image
        /// at index 0 with the arrow cursor and the second tooltip. The indexes follow the key
        /// order set in InitializeComponent.
        /// </summary>
        private void updateLimitTranslationHitsImage()
        {
            bool filtered = (this.translationTBHitListIsFiltered || this.translationTMHitListIsFiltered || this.translationLSCHitListFiltered
                || this.translationAutoHitListFiltered || this.translationNonTransHitListFiltered)
                && !this.showAllHits;

            if (filtered)
            {
                if (this.pictureDisplayAllHitsOver)
                {
                    pictureDisplayAllHits.Image = this.imagListLimitHits.Images[2];
                    this.Cursor = RentaZo.Utils.Gui.CursorsEx.Hand;
                }
                else
                {
                    pictureDisplayAllHits.Image = this.imagListLimitHits.Images[1];
                    this.Cursor = System.Windows.Forms.Cursors.Arrow;
                }

                setToolTipForDisplayAllHits(RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DisplayAllHitsPic.ToolTip1"));
            }
            else
            {
                pictureDisplayAllHits.Image = this.imagListLimitHits.Images[0];
                setToolTipForDisplayAllHits(RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DisplayAllHitsPic.ToolTip2"));

                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
        }

        /// <summary>
        /// The tooltip text gets the current shortcut of the DisplayAllHits command appended.
        /// </summary>
        private void setToolTipForDisplayAllHits(string tooltipMessage)
        {
            string displayText = CommandManager.Instance.CommandShortcutManager.AppendShortcutKeyToTooltip(tooltipMessage, AppCommands.DisplayAllHits);
            toolTip.SetToolTip(pictureDisplayAllHits, displayText);
        }

        #endregion

        #region manual layout support
        /// <summary>
        /// Keeps the hit-meta panel at a fixed height while the area above it resizes, with a 20 px
        /// minimum. It also sizes the header row to the filter picture plus 4 px, so a 20 px
        /// picture gives a 24 px header.
        /// </summary>
        private void adjustLayout()
        {
            vertSplitCont2.FixedPanel = FixedPanel.Panel2;
            vertSplitCont2.Panel2MinSize = 20; // just enough to show the picture

            int headerMin = pictureDisplayAllHits.Height + 4;
            vertSplitCont3.SplitterDistance = headerMin;
        }

        /// <summary>
        /// Default split. For a Height of 432 and two 4 px splitters, the first splitter goes to
        /// (432 - 4 - 4 - 130) / 2 = 147. The second is placed 130 px above the bottom of
        /// vertSplitCont2, and the horizontal splitter at 30% of the width, which is 126 px for a
        /// width of 420. A non-positive result leaves that vertical splitter where it was.
        /// </summary>
        public void AssumeDefaultRatios()
        {
            int hitAreaHeightMin = 130;
            double horizRatio = 0.3;

            int vertSplitterDistance = (this.Height - vertSplitCont.SplitterWidth - vertSplitCont2.SplitterWidth - hitAreaHeightMin) / 2;
            if (vertSplitterDistance > 0)
                vertSplitCont.SplitterDistance = vertSplitterDistance;

            if (vertSplitCont2.Height - hitAreaHeightMin > 0)
                vertSplitCont2.SplitterDistance = vertSplitCont2.Height - hitAreaHeightMin;

            horizSplitCont.SplitterDistance = (int)(horizRatio * this.Width);
            adjustLayout();
        }

        /// <summary>
        /// Ratios are stored as fractions of the control's height or width, and a zero in any of
        /// them means nothing was saved, so all defaults are used. Both vertical ratios are
        /// multiplied by this.Height, matching SavePanelRatios, which divides both by this.Height.
        /// </summary>
        public void LoadPanelRatios()
        {
            if (DesignHelper.IsDesigning()) return;

            MQLayoutSettings mqSettings = MQLayoutSettings.Instance;

            if (mqSettings.ResultsPanelVerticalSplitRatio == 0 ||
                mqSettings.ResultsPanelVerticalSplit2Ratio == 0 ||
                mqSettings.ResultsPanelHorizontalSplitRatio == 0)
                this.AssumeDefaultRatios();
            else
            {
                // A ratio of 0.4 on a Height of 300 gives 120. A restored distance that the
                // SplitContainer rejects raises an exception, and any exception here falls back to
                // the defaults.
                try
                {
                    vertSplitCont.SplitterDistance = (int)(mqSettings.ResultsPanelVerticalSplitRatio * this.Height);
                    vertSplitCont2.SplitterDistance = (int)(mqSettings.ResultsPanelVerticalSplit2Ratio * this.Height);
                    horizSplitCont.SplitterDistance = (int)(mqSettings.ResultsPanelHorizontalSplitRatio * this.Width);
                }
                catch
                {
                    this.AssumeDefaultRatios();
                }
            }
            // Runs after both branches, so the header and meta panel sizes are reapplied however
            // the distances were set.
            adjustLayout();
        }

        internal void CloseNotifications()
        {
            // Both notification methods forward to whichever compare control is current.
            this.compareControl.CloseNotifications();
        }

        internal void ShowNotifications()
        {
            this.compareControl.ShowNotifications();
        }

        /// <summary>
        /// Saving is suspended while the three values are written and resumed with a single save,
        /// so they are stored together. A splitter at 150 in a control 600 px high saves 0.25.
        /// </summary>
        public void SavePanelRatios()
        {
            if (DesignHelper.IsDesigning()) return;

            MQLayoutSettings mqSettings = MQLayoutSettings.Instance;
            mqSettings.SuspendSaving();
            mqSettings.ResultsPanelVerticalSplitRatio = (double)vertSplitCont.SplitterDistance / this.Height;
            mqSettings.ResultsPanelVerticalSplit2Ratio = (double)vertSplitCont2.SplitterDistance / this.Height;
            mqSettings.ResultsPanelHorizontalSplitRatio = (double)horizSplitCont.SplitterDistance / this.Width;
            mqSettings.ResumeSavingAndSave();
        }

        #endregion

        #region resize, appearance

        /// <summary>
        /// The compare control must exist before assumeVerticalOrentation, which calls into it, and
        /// the browser needs a document before its Click handler can be attached. In the designer
        /// the constructor stops after InitializeComponent.
        /// </summary>
        public TranslationResultsControl()
        {
            this.InitializeComponent();

            this.wbHitDetails.WebBrowserShortcutsEnabled = true;

            if (DesignHelper.IsDesigning()) return;

            this.ContextMenuStrip = contextMenuStrip; // set context menu during localization to disable warning when menu strip is set
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.ContextMenuStrip = null;


            // The header panel and the hit grid are taken off the root so the orientation methods
            // can place them in the split containers; Fill docking makes them fill whichever panel
            // they land in.
            this.Controls.Remove(this.headerPanel);
            this.headerPanel.Dock = DockStyle.Top;
            this.Controls.Remove(this.translationHitsControl);
            this.translationHitsControl.Dock = DockStyle.Fill;
            vertSplitCont.Dock = DockStyle.Fill;
            horizSplitCont.Dock = DockStyle.Fill;
            // The HtmlPanel is hidden here, and displayDetailsControl only ever hides it; details
            // appear in wbHitDetails or elementHost.
            this.htmlHitDetails.Visible = false;

            // Picks TextCompareCtrl or SegmentCompareControl from the current compare-view
            // setting.
            selectCompareControl(MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware.ShowTraditionalCompareView);

            this.assumeVerticalOrentation();


            #region subscribe eventhandlers

            vertSplitCont.SplitterMoved += new SplitterEventHandler(vertSplitCont_SplitterMoved);
            horizSplitCont.SplitterMoved += new SplitterEventHandler(horizSplitCont_SplitterMoved);

            // Moving to another grid row shows that row's details.
            this.translationHitsControl.RowEnter += new GridContainer<ITextPairProvider, TranslationHitRow>.RowEnterEventHandler(onRowEnter);


            #endregion

            this.headerPanel.BackColor = Color.FromArgb(240, 240, 240);

            // The progress animation is loaded from an embedded resource of the assembly that
            // contains TranslationDocument.
            this.pbTMInProgress.Image = Image.FromStream(Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.lookup_progress.gif"));

            // The same context menu is shared by the grid, the compare control and, during
            // localisation, this control; Dispose detaches it from all of them before disposing
            // it.
            this.translationHitsControl.ContextMenuStrip = contextMenuStrip;
            this.translationHitsControl.OnCustomizeAppearance = new TranslationHitsControl.CustomizeAppearanceDelegate(onCustomizeAppearance);

            this.pictureDisplayAllHits.Image = this.imagListLimitHits.Images[0];
            this.toolTip.SetToolTip(this.pictureDisplayAllHits, RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DisplayAllHitsPic.ToolTip2"));            

            this.MouseMove += new MouseEventHandler(onMouseMove);

            this.tbEntryHtmlFormatter = new TBEntryHtmlFormatter(new TbEntryHtmlStringProvider(), false, "../ShowImage.ashx?id={0}", true);
            // Setting DocumentText creates the document object that the Click subscription below
            // needs; OpenNew then replaces its content with the formatter's empty frame.
            this.wbHitDetails.DocumentText = "";
            this.wbHitDetails.Document.Click += new HtmlElementEventHandler(wbHitDetails_Document_Click);
            this.wbHitDetails.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wbHitDetails_DocumentCompleted);
            // Every navigation is cancelled in wbHitDetails_Navigating, and link clicks are
            // handled by the document Click handler instead.
            this.wbHitDetails.Navigating += new WebBrowserNavigatingEventHandler(wbHitDetails_Navigating);
            var doc = wbHitDetails.Document.OpenNew(false);
            doc.Write(tbEntryHtmlFormatter.EmptyHtmlFrame());

            // The hint label lives inside the grid control, so DisplayHint can position it
            // relative to the grid.
            lblHint = new Label();
            translationHitsControl.Controls.Add(lblHint);
            lblHint.Visible = false;

            // This handler is attached to a singleton, so Dispose removes it; otherwise the
            // settings object would keep calling a disposed control.
            MQLayoutSettings.Instance.MQLayoutSettingsChanged += mqLayout_MQLayoutSettingsChanged;
        }

        private void mqLayout_MQLayoutSettingsChanged()
        {
            // The check runs through InvokeHelper.SyncInvoke on this control, because it may
            // replace child controls.
            Bridarix.Utils.InvokeHelper.SyncInvoke(this, () => reInitializeCompareViewIfNeeded());
        }

        /// <summary>
        /// Only a change of the traditional compare-view setting rebuilds the compare control; the
        /// selected hit is then redrawn in the new one.
        /// </summary>
        private void reInitializeCompareViewIfNeeded()
        {
            if (this.isTraditionalCompareViewDisplayed == MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware.ShowTraditionalCompareView)
            {
                return;
            }

            selectCompareControl(MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware.ShowTraditionalCompareView);
            RefreshSelectedHit();
        }

        /// <summary>
        /// Removes, unhooks and disposes the old compare control, then creates and hooks the new
        /// one with the shared context menu. If the language pair is not known yet, initialisation
        /// is left to InitLangPair.
        /// </summary>
        private void selectCompareControl(bool isTraditionalView)
        {
            this.isTraditionalCompareViewDisplayed = isTraditionalView;

            this.pnlCompareControl.SuspendLayout();

            if (this.compareControl != null)
            {
                this.pnlCompareControl.Controls.Remove(this.compareControl);

                this.compareControl.MouseOverControl -= onMouseOverControl;

                this.compareControl.Dispose();
            }

            if (isTraditionalView)
            {
                this.compareControl = new TextCompareCtrl();
            }
            else
            {
                this.compareControl = new SegmentCompareControl(true);
            }

            this.compareControl.Dock = DockStyle.Fill;

            this.compareControl.MouseOverControl += onMouseOverControl;
            this.compareControl.ContextMenuStrip = this.contextMenuStrip;

            this.pnlCompareControl.Controls.Add(this.compareControl);

            if (this.languagePair != null)
            {
                this.compareControl.Initialize(this.languagePair);
            }

            this.pnlCompareControl.ResumeLayout();
        }

        /// <summary>
        /// Stores the pair for compare controls created later and passes it to the current compare
        /// control and to the grid.
        /// </summary>
        public void InitLangPair(LanguagePair lp)
        {
            this.languagePair = lp;
            this.compareControl.Initialize(lp);
            this.translationHitsControl.LanguagePair = lp;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Detaches the shared context menu from its owners before disposing it, removes the
        /// handler from the MQLayoutSettings singleton, and disposes the compare control, the grid
        /// and the delayer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                #region unsubscribe eventhandlers

                this.compareControl.ContextMenuStrip = null;

                this.translationHitsControl.ContextMenuStrip = null;

                this.ContextMenuStrip = null;

                this.contextMenuStrip.Renderer = null;
                this.contextMenuStrip.Opening -= contextMenuStrip_Opening;
                this.contextMenuStrip.Dispose();
                this.contextMenuStrip = null;

                this.components?.Dispose();

                MQLayoutSettings.Instance.MQLayoutSettingsChanged -= mqLayout_MQLayoutSettingsChanged;

                this.compareControl.MouseOverControl -= onMouseOverControl;
                this.compareControl.Dispose();

                this.MouseMove -= onMouseMove;

                this.pictureDisplayAllHits.MouseLeave -= pictureDisplayAllHits_MouseLeave;
                this.translationHitsControl.RowEnter -= onRowEnter;
                this.TranslationHitsControl.Dispose();

                // The browser's document can be null here, so the Click handler is removed only
                // when a document exists.
                if (wbHitDetails.Document != null)
                {
                    wbHitDetails.Document.Click -= wbHitDetails_Document_Click;
                }

                tbDetailsViewModelCache?.Invalidate();

                delayer.Dispose();

                #endregion
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// label2 is sized to its localised text so the Resize check sees its real right edge. The
        /// hover handlers on the filter icon are attached here rather than in the constructor.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.label2.Width = this.label2.PreferredWidth;

            this.pictureDisplayAllHits.MouseEnter += pictureDisplayAllHits_MouseEnter;
            this.pictureDisplayAllHits.MouseLeave += pictureDisplayAllHits_MouseLeave;
        }

        #region MouseOverControl eventhandler-related members

        /// <summary>
        /// Raised with this control as sender whenever the mouse moves over this control or over
        /// the current compare control.
        /// </summary>
        public event MouseOverControlEventHandler MouseOverControl;

        private void onMouseMove(object sender, MouseEventArgs e)
        {
            if (MouseOverControl != null)
                MouseOverControl(this);
        }

        private void onMouseOverControl(Control sender)
        {
            if (MouseOverControl != null)
                MouseOverControl(this);
        }

        #endregion

        #region separate HTML panel for hit details (TM metadata + MT hits)

        /// <summary>
        /// The three detail controls share one rectangle, placed 4 px below the vertical splitter
        /// in vertical layout or 4 px right of the horizontal splitter in horizontal layout. With
        /// SplitterDistance 150 and Height 432, vertical layout gives Top 154 and height 278. The
        /// work is handed to the delayer instead of being done at once.
        /// </summary>
        private void placeHtmlPanel()
        {
            delayer.Delay(this, () =>
            {
                Control[] c = new Control[] { this.wbHitDetails, this.htmlHitDetails, this.elementHost };
                foreach (Control control in c)
                {
                    if (this.orientation == System.Windows.Forms.Orientation.Vertical)
                    {
                        control.Location = new System.Drawing.Point(0, this.vertSplitCont.SplitterDistance + 4);
                        control.Size = new System.Drawing.Size(this.Width, this.Height - control.Top);
                    }
                    else
                    {
                        control.Location = new System.Drawing.Point(this.horizSplitCont.SplitterDistance + 4, 0);
                        control.Size = new System.Drawing.Size(this.Width - control.Left, this.Height);
                    }
                }
            });
        }

        #endregion

        #region split panel resizes

        /// <summary>
        /// Both splitter handlers reposition the detail controls so they keep following the moved
        /// splitter.
        /// </summary>
        private void horizSplitCont_SplitterMoved(object sender, SplitterEventArgs e)
        {
            placeHtmlPanel();
        }

        private void vertSplitCont_SplitterMoved(object sender, SplitterEventArgs e)
        {
            placeHtmlPanel();
        }

        #endregion

        #region layout management and reflow

        /// <summary>
        /// Moves the header, grid, compare panel and meta panel out of the horizontal containers
        /// and into the vertical ones. ControlCollection.Remove leaves a collection unchanged when
        /// the control is not in it, so this works from either starting layout.
        /// </summary>
        private void assumeVerticalOrentation()
        {
            this.SuspendLayout();

            this.orientation = System.Windows.Forms.Orientation.Vertical;
            this.hitMeta.Dock = DockStyle.Fill;
            this.compareControl.SetVerticalOrientation();

            this.horizSplitCont3.Panel1.Controls.Remove(this.headerPanel);
            this.horizSplitCont3.Panel2.Controls.Remove(this.translationHitsControl);
            this.horizSplitCont2.Panel1.Controls.Remove(this.pnlCompareControl);
            // In horizontal layout hitMeta belongs to the compare control, so it is taken back
            // from there before being docked into vertSplitCont2.
            this.compareControl.Controls.Remove(this.hitMeta);

            this.vertSplitCont3.Panel1.Controls.Add(this.headerPanel);
            this.vertSplitCont3.Panel2.Controls.Add(this.translationHitsControl);
            this.vertSplitCont2.Panel1.Controls.Add(this.pnlCompareControl);
            this.vertSplitCont2.Panel2.Controls.Add(this.hitMeta);

            // Both split trees stay in Controls; the active one is brought in front of the other.
            this.vertSplitCont.BringToFront();

            this.placeHtmlPanel();

            this.ResumeLayout(true);
        }

        /// <summary>
        /// hitMeta is undocked and handed to the compare control, and the right-hand inner panel is
        /// collapsed, so the compare panel has that side to itself.
        /// </summary>
        private void assumeHorizontalOrientation()
        {
            this.SuspendLayout();

            this.orientation = System.Windows.Forms.Orientation.Horizontal;
            this.hitMeta.Dock = DockStyle.None;

            this.compareControl.SetHorizontalOrientation(this.hitMeta);

            this.vertSplitCont3.Panel1.Controls.Remove(this.headerPanel);
            this.vertSplitCont3.Panel2.Controls.Remove(this.translationHitsControl);
            this.vertSplitCont2.Panel1.Controls.Remove(this.pnlCompareControl);
            this.vertSplitCont2.Panel2.Controls.Remove(this.hitMeta);

            this.horizSplitCont3.Panel1.Controls.Add(this.headerPanel);
            this.horizSplitCont3.Panel2.Controls.Add(this.translationHitsControl);
            this.horizSplitCont2.Panel1.Controls.Add(this.pnlCompareControl);
            this.horizSplitCont2.Panel2Collapsed = true;

            this.horizSplitCont.BringToFront();

            this.placeHtmlPanel();

            this.ResumeLayout();
        }

        /// <summary>
        /// Layout is skipped while the parent form is minimised and for the first size change after
        /// it is restored. Minimising sets minimized; on restore, prevMinimized is still true, so
        /// that call skips too; only the next change runs base.OnSizeChanged and placeHtmlPanel.
        /// Skipping the base call means SizeChanged subscribers are not notified for those changes.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (DesignHelper.IsDesigning()) return;

            this.prevMinimized = this.minimized;
            this.minimized = ThreadParentFormHelper.CurrentThreadsParentForm.WindowState == System.Windows.Forms.FormWindowState.Minimized;
            if (!this.minimized && !this.prevMinimized)
            {
                base.OnSizeChanged(e);
                this.placeHtmlPanel();
            }
        }

        private bool prevMinimized;
        private bool minimized;

        #endregion


        /// <summary>
        /// Setting the current value does nothing; any value other than Horizontal means vertical
        /// layout.
        /// </summary>
        public Orientation Orientation
        {
            get { return this.orientation; }
            set
            {
                if (this.orientation != value)
                {
                    if (value == System.Windows.Forms.Orientation.Horizontal)
                        this.assumeHorizontalOrientation();
                    else
                        this.assumeVerticalOrentation();
                }
            }
        }

        #region loading and resizing

        /// <summary>
        /// Static switch used by TermbasePriorityTest. While it is true, the steps that need
        /// translationControl are bypassed, and because it is static it applies to every instance
        /// at once.
        /// </summary>
        private static bool testing;

        /// <summary>
        /// Builds an instance that has only the hit collection; InitializeComponent is not called,
        /// so no child controls exist.
        /// </summary>
        private TranslationResultsControl(TBHitWithTopics[] hits)
        {
            this.translationHits = new TranslationHitCollection();
        }

        /// <summary>
        /// Runs the TB filtering and sorting of filterTMTBHits on the given hits with no UI and
        /// returns the surviving TBHits in display order. It passes -1, the initial session id, so
        /// AddTBHits accepts the hits. The result depends on LookupSettings.Instance and on the
        /// current project, which sortTranslationHits reads.
        /// </summary>
        public static List<TBHit> TermbasePriorityTest(TBHitWithTopics[] hits)
        {
            testing = true;

            TranslationResultsControl trc = new TranslationResultsControl(hits);
            trc.AddTBHits(hits, -1, false);

            List<TBHit> returnHits = new List<TBHit>();

            foreach (ITextPairProvider item in trc.translationHits)
            {
                returnHits.Add((item as TBHitWithTopics).TBHit);
            }

            testing = false;
            return returnHits;
        }

        /// <summary>
        /// Shows the message in a label 40 px narrower than the grid and 80 px high, centred
        /// horizontally and 10 px above the grid's bottom edge. A 400 by 300 grid gives a 360 px
        /// label at (20, 210). Unlike HideHint it does not marshal, so call it on the UI thread.
        /// </summary>
        public void DisplayHint(string message)
        {
            this.lblHint.Text = message;
            this.lblHint.TextAlign = ContentAlignment.MiddleCenter;
            this.lblHint.BackColor = Color.BlanchedAlmond;
            this.lblHint.Width = this.translationHitsControl.Width - 40;
            this.lblHint.Height = 80;
            this.lblHint.Location = new Point((this.translationHitsControl.Width - this.lblHint.Width) / 2, this.translationHitsControl.Height - this.lblHint.Height - 10);
            this.lblHint.Visible = true;
        }

        public void HideHint()
        {
            // Marshals to the label's thread, so callers on other threads can hide the hint.
            InvokeHelper.SyncInvoke(this.lblHint, () => { this.lblHint.Visible = false; });
        }

        /// <summary>
        /// Hides the progress picture once the header label's right edge passes the picture's left
        /// edge; the picture is anchored right, so it moves left as the control narrows. This
        /// handler only hides the picture; ShowTMInProgressPicture shows it again later.
        /// </summary>
        private void TranslationResultsControl_Resize(object sender, EventArgs e)
        {
            this.hideTMInProgress = this.label2.Right > (this.pbTMInProgress.Left);
            if (this.hideTMInProgress)
                this.pbTMInProgress.Visible = false;
        }

        /// <summary>
        /// Rebuilds the displayed collection from the per-type lists in fixed stages.
        /// Non-translatable, auto, fragment, MT and embedded hits come first. TM-area hits follow
        /// after threshold, duplicate and count filtering, then termbase, add-in terminology and
        /// LSC hits. Finally term highlights go to the active row, the list is sorted and the
        /// screen is refreshed if asked. With tmfilteringEnabled or tbfilteringEnabled false, that
        /// stage adds everything that passes its basic checks.
        /// </summary>
        private void filterTMTBHits(
            bool tmfilteringEnabled, int tmnumberOfHitsToShow, bool showMonoLingCorpusHits,
            bool tbfilteringEnabled,
            bool updateResultsControl )
        {
            // The TM flag is reset here and set again below, while the TB flag is reset only
            // inside the TB filtering branch.
            this.translationTMHitListIsFiltered = false;
            this.translationHits.Clear();
            this.translationHits.AddRange(translationNonTranslatableHitsFiltered);
            this.translationHits.AddRange(translationVeldeViklatableHitsFiltered);
            this.translationHits.AddRange(fragmentAssemblerHits);
            this.translationHits.AddRange(translationMachineTranslatableHits);
            this.translationHits.AddRange(embeddedMTHits);
            this.translationHits.AddRange(embeddedTerminologyHits);

            // TMPlugin - TM hits

            List<string> tmPlugins = new List<string>();

            // Plugin hits are merged into the TM list, with Contains preventing the same object
            // from being added twice on repeated runs. The distinct plugin ids are recorded so
            // that each plugin can later be given a row.
            foreach (RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit tmpHit in translationTMPluginHits)
            {
                if (!translationTMCorpusHits.Contains(tmpHit))
                    translationTMCorpusHits.Add(tmpHit);

                if (!tmPlugins.Contains(tmpHit.PluginID))
                    tmPlugins.Add(tmpHit.PluginID);
            }

            // One flag per plugin id, at the same index as in tmPlugins.
            bool[] tmPluginsAdded = new bool[tmPlugins.Count];
            for (int i = 0; i < tmPluginsAdded.Length; i++) tmPluginsAdded[i] = false;

            // Sorts the shared source list itself, not a copy, by descending match rate; the count
            // limit below takes rows in this order.
            translationTMCorpusHits.Sort(compareFuzzyHitsByMatchRate);

            // Filtering out TM entries that are below the match threshold or to be masked manually
            // filter corpushits that are still in the list after this
            List<IFuzzyHit> hitCandidates = new List<IFuzzyHit>();
            List<CorpusHit> firstCorpusHits = new List<CorpusHit>();
            hitCandidates.Capacity = translationTMCorpusHits.Count;
            firstCorpusHits.Capacity = translationTMCorpusHits.Count;

            // Counts embedded exact matches that pass their threshold. The count raises the TM
            // limit below, so these matches do not use up the configured number of rows: a limit
            // of 3 with one such match allows 4 rows.
            uint givenNumOfEmbEM = 0; // max number of hits added
            foreach (IFuzzyHit hit in translationTMCorpusHits)
            {
                bool addHit = false;

                // A TM hit for the original segment version bypasses the threshold. Every other TM
                // or embedded fuzzy hit needs MatchRate at or above the threshold, so a threshold
                // of 75 keeps 75 and drops 74.
                if (hit is TMHit || hit is EmbeddedFuzzyHit)
                {
                    TMHit tmHit = hit as TMHit;
                    if (tmHit != null && tmHit.HitForOriginalSegementVersion)
                    {
                        addHit = true;
                    }
                    else
                    {
                        addHit = GetMatchTreshold(hit) <= hit.MatchRate;
                    }

                    if (hit is EmbeddedFuzzyExactMatch && addHit)
                        givenNumOfEmbEM++;
                }
                else if (hit is RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit)
                {
                    // Plugin hits are not checked against a threshold.
                    addHit = true;
                }
                else if (hit is CorpusHit)
                {
                    // With TM filtering on, corpus hits without target text never become
                    // candidates. Those above their threshold are collected in firstCorpusHits and
                    // may be appended after the TM rows.
                    byte threshold = GetMatchTreshold(hit);
                    if (tmfilteringEnabled)
                    {
                        if (hit.TargetSegment == null || hit.TargetSegment.FinalView.IsEmpty)
                        {
                            if (threshold <= hit.MatchRate)
                            {
                                firstCorpusHits.Add(hit as CorpusHit);
                            }
                            addHit = false;
                        }
                        else
                        {
                            addHit = threshold <= hit.MatchRate;
                        }
                    }
                    else
                    {
                        addHit = threshold <= hit.MatchRate;
                    }
                }
                else if (hit is PatchedHit)
                {
                    addHit = GetMatchTreshold(hit) <= hit.MatchRate;
                }

                if (addHit)
                {
                    hitCandidates.Add(hit);
                }
            }

            // Filtering privileged TM Hits from the TM Targets area
            if (tmfilteringEnabled)
            {
                // Hashes of the effective targets are computed once, so the pairwise loop can skip
                // the costlier Equals when they differ. Patched hits are compared by their patched
                // target.
                List<int> hashes = new List<int>();
                foreach (IFuzzyHit hitCandidate in hitCandidates)
                {
                    Segment hitCandidateTargetSegment = (hitCandidate is PatchedHit) ? (hitCandidate as PatchedHit).PatchedTarget : hitCandidate.TargetSegment;
                    hashes.Add(hitCandidateTargetSegment.GetHashCode());
                }

                int numberOfPotentialHits = 0;
                // A candidate is dropped as soon as another candidate with an equal target beats
                // it. Ties are broken in this order: higher match rate, higher Role value, TM rank
                // via compareByRank, later LastModified, resource name alphabetically, user name
                // alphabetically, then list position. The same target from two TMs at 100 and 95
                // keeps only the 100 hit.
                for (int currIdx = 0; currIdx < hitCandidates.Count; currIdx++)
                {
                    IFuzzyHit hit = hitCandidates[currIdx];
                    Segment hitTarget = (hit is PatchedHit) ? (hit as PatchedHit).PatchedTarget : hit.TargetSegment;
                    int matchRate = hit.MatchRate;
                    bool add = true;

                    for (int i = 0; i < hitCandidates.Count; i++)
                    {
                        IFuzzyHit compareToHit = hitCandidates[i];
                        Segment targetCompareTo = (compareToHit is PatchedHit) ? (compareToHit as PatchedHit).PatchedTarget : compareToHit.TargetSegment;
                        int compareMatchRate = compareToHit.MatchRate;

                        if (!object.ReferenceEquals(hit, compareToHit))
                        {
                            // Hash and string compare to limit the number of hits to be compared
                            if (hashes[currIdx] == hashes[i] && hitTarget.Equals(targetCompareTo))
                            {
                                if (matchRate != compareMatchRate)
                                {
                                    add = matchRate > compareMatchRate;
                                }
                                else
                                {
                                    if (hit.Role != compareToHit.Role)
                                        add = (int)hit.Role > (int)compareToHit.Role;
                                    else
                                    {
                                        bool orderRankCompareResult = false;

                                        // if both are TM hits or one is a TMHit...
                                        if (hit is TMHit || compareToHit is TMHit)
                                        {
                                            orderRankCompareResult = compareByRank(hit, compareToHit, ref add);
                                        }

                                        if (!orderRankCompareResult)
                                        {
                                            // last modified
                                            if (hit.LastModified != compareToHit.LastModified)
                                                add = hit.LastModified > compareToHit.LastModified;
                                            else
                                            {
                                                // Alphabetical ordering by TM name
                                                string srcRes = hit.SourceResourceName;
                                                string cmpRes = compareToHit.SourceResourceName;

                                                if (srcRes != cmpRes)
                                                {
                                                    add = string.Compare(srcRes, cmpRes) < 0;
                                                }
                                                // Alphabetical ordering by UserName
                                                // EM has special ordering at the top
                                                else if (!(hit is EmbeddedFuzzyExactMatch) && !(compareToHit is EmbeddedFuzzyExactMatch))
                                                {
                                                    int comp = string.Compare(hit.UserName, compareToHit.UserName);
                                                    add = comp < 0 || (comp == 0 && currIdx < i);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (!add)
                                break;
                        }
                    }

                    // An added plugin hit marks its plugin as represented, so the fallback below
                    // skips that plugin.
                    if (add)
                    {
                        this.addTranslationHit(hit);
                        if (hit is RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit)
                        {
                            RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit tmpHit = hit as RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit;
                            int idx = tmPlugins.IndexOf(tmpHit.PluginID);
                            tmPluginsAdded[idx] = true;
                        }

                        numberOfPotentialHits++;
                    }
                    else
                        this.translationTMHitListIsFiltered = true;

                    // The limit counts only added rows. With a limit of 3 and no embedded exact
                    // matches, the loop stops when the third row is added, and the list is marked
                    // filtered only if candidates remain after that point.
                    if (numberOfPotentialHits >= tmnumberOfHitsToShow + givenNumOfEmbEM)
                    {
                        if (currIdx == hitCandidates.Count - 1)
                            break;
                        else
                        {
                            this.translationTMHitListIsFiltered = true;
                            break;
                        }
                    }
                }

                // TMPlugin - TM hits

                bool allTMPluginsAdded = true;
                // A plugin that got no row, because of the limit or duplicate filtering, still
                // gets its single best candidate: highest match rate, then latest LastModified.
                // These go into the collection through AddRange, not through addTranslationHit.
                foreach (var tmpa in tmPluginsAdded)
                    if (tmpa == false)
                    {
                        allTMPluginsAdded = false;
                        break;
                    }

                if (!allTMPluginsAdded)
                {
                    List<string> remainingTMPlugins = new List<string>();
                    for (int i = 0; i < tmPluginsAdded.Length; i++)
                        if (tmPluginsAdded[i] == false)
                            remainingTMPlugins.Add(tmPlugins[i]);

                    List<RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit> potetntialHits = new List<RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit>();

                    foreach (string tmp in remainingTMPlugins)
                    {
                        RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit potentialHit = null;
                        foreach (IFuzzyHit hit in hitCandidates)
                        {
                            RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit tmpHit = hit as RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit;
                            if (tmpHit != null && tmpHit.PluginID == tmp)
                            {
                                if (potentialHit == null)
                                {
                                    potentialHit = tmpHit;
                                }
                                else
                                {
                                    if (potentialHit.MatchRate < tmpHit.MatchRate || (potentialHit.MatchRate == tmpHit.MatchRate && potentialHit.LastModified < tmpHit.LastModified))
                                    {
                                        potentialHit = tmpHit;
                                    }
                                }
                            }
                        }
                        potetntialHits.Add(potentialHit);
                    }
                    this.translationHits.AddRange(potetntialHits);
                }

                // Up to maxVisibleMonoLingCorpusCount target-less corpus hits are appended, and
                // only when showMonoLingCorpusHits is set. With TM filtering off they were already
                // added as ordinary candidates.
                int corpusCounter = 0;
                foreach (CorpusHit hit in firstCorpusHits)
                {
                    if (showMonoLingCorpusHits && corpusCounter < maxVisibleMonoLingCorpusCount)
                    {
                        this.addTranslationHit(hit);
                        corpusCounter++;
                    }
                }
            }
            else
            {
                foreach (IFuzzyHit hit in hitCandidates)
                {
                    this.addTranslationHit(hit);
                }
            }

            // Filtering TB hits
            List<Highlight> highlightHits = new List<Highlight>();
            // The active editor row receives the highlights; in the test path there is none.
            TranslationRow activeRow = testing ? null : this.translationControl.ActiveRow;

            if (tbfilteringEnabled)
            {
                this.translationTBHitListIsFiltered = false;

                List<TBHitWithTopics> nonforbiddenTerms = new List<TBHitWithTopics>();
                List<TBHitWithTopics> forbiddenTerms = new List<TBHitWithTopics>();

                foreach (TBHitWithTopics hit in this.translationTBHits)
                {
                    // A hit without a target language cannot be checked for forbidden status and
                    // is treated as allowed.
                    if (hit.TBHit.TargetLanguage == null)
                    {
                        nonforbiddenTerms.Add(hit);
                    }
                    else
                    {
                        if (hit.TBHit.Entry.Languages[hit.TBHit.TargetLanguage].Terms[hit.TBHit.TargetTermIndex].IsForbidden)
                        {
                            forbiddenTerms.Add(hit);
                        }
                        else
                        {
                            nonforbiddenTerms.Add(hit);
                        }
                    }
                }

                List<TBHitWithTopics> formerRemovedWarnings = new List<TBHitWithTopics>();

                // First nesting pass over allowed terms, building the list used for highlights. A
                // term is blocked when a kept term strictly covers its span and has a Rank not
                // above its own; otherwise, kept terms it strictly covers with a Rank not below
                // its own are dropped. An exact (100) term is never blocked by a fuzzy kept term,
                // and an exact kept term is never dropped for a fuzzy one. Kept "red car" at 0,
                // length 7, blocks "car" at 4, length 3, of equal rank, since 0 < 4 and 7 >= 7.
                foreach (TBHitWithTopics hi in nonforbiddenTerms)
                {
                    bool blockInsert = false;
                    foreach (TBHit h in
                        from hit in formerRemovedWarnings
                        select hit.TBHit)
                    {
                        if (!(h.MatchRate < 100 && hi.TBHit.MatchRate == 100) &&
                            ((h.StartPosInSegment < hi.TBHit.StartPosInSegment
                             && h.StartPosInSegment + h.LengthInSegment >= hi.TBHit.StartPosInSegment + hi.TBHit.LengthInSegment
                             && h.Rank <= hi.TBHit.Rank)
                            ||
                            (h.StartPosInSegment <= hi.TBHit.StartPosInSegment
                             && h.StartPosInSegment + h.LengthInSegment > hi.TBHit.StartPosInSegment + hi.TBHit.LengthInSegment
                             && h.Rank <= hi.TBHit.Rank)))
                        {
                            blockInsert = true;
                            break;
                        }
                    }
                    if (!blockInsert)
                    {
                        List<TBHitWithTopics> formerRemovedWarningsCopy = new List<TBHitWithTopics>();
                        foreach (TBHitWithTopics h in formerRemovedWarnings)
                        {
                            if (
                                !(h.TBHit.MatchRate == 100 && hi.TBHit.MatchRate < 100) &&
                                ((h.TBHit.StartPosInSegment > hi.TBHit.StartPosInSegment
                                 && h.TBHit.StartPosInSegment + h.TBHit.LengthInSegment <= hi.TBHit.StartPosInSegment + hi.TBHit.LengthInSegment
                                 && h.TBHit.Rank >= hi.TBHit.Rank)
                                ||
                                (h.TBHit.StartPosInSegment >= hi.TBHit.StartPosInSegment
                                 && h.TBHit.StartPosInSegment + h.TBHit.LengthInSegment < hi.TBHit.StartPosInSegment + hi.TBHit.LengthInSegment
                                 && h.TBHit.Rank >= hi.TBHit.Rank)))
                            {
                                formerRemovedWarningsCopy.Add(h);
                            }
                        }

                        foreach (TBHitWithTopics h in formerRemovedWarningsCopy)
                        {
                            formerRemovedWarnings.Remove(h);
                        }

                        formerRemovedWarnings.Add(hi);
                    }
                }

                // Embedded terminology highlights are added before the TB ones, one for each
                // allowed embedded term, without nesting checks.
                foreach (EmbeddedTerminologyHit hit in embeddedTerminologyHits)
                {
                    if (!hit.EmbeddedMatch.IsForbidden)
                    {
                        Highlight h = ProjectTBManager.CreateHighlightsInSegment(activeRow, hit, true);
                        if (h != null)
                            highlightHits.Add(h);
                    }
                }

                List<TBHitWithTopics> removedWarnings = new List<TBHitWithTopics>();

                // removed duplicated hits (nested hits are removed in the GridContainer and in this char based method)
                foreach (TBHitWithTopics hi in nonforbiddenTerms)
                {
                    bool blockInsert = false;
                    foreach (TBHit h in
                        from hit in removedWarnings
                        select hit.TBHit)
                    {
                        if (!(h.MatchRate < 100 && hi.TBHit.MatchRate == 100) &&
                            ((h.StartPosInSegment < hi.TBHit.StartPosInSegment
                             && h.StartPosInSegment + h.LengthInSegment >= hi.TBHit.StartPosInSegment + hi.TBHit.LengthInSegment
                             && h.Rank <= hi.TBHit.Rank)
                            ||
                            (h.StartPosInSegment <= hi.TBHit.StartPosInSegment
                             && h.StartPosInSegment + h.LengthInSegment > hi.TBHit.StartPosInSegment + hi.TBHit.LengthInSegment
                             && h.Rank <= hi.TBHit.Rank)))
                        {
                            blockInsert = true;
                            break;
                        }
                    }
                    if (!blockInsert)
                    {
                        List<TBHitWithTopics> removedWarningsCopy = new List<TBHitWithTopics>();
                        foreach (TBHitWithTopics h in removedWarnings)
                        {
                            if (
                                !(h.TBHit.MatchRate == 100 && hi.TBHit.MatchRate < 100) &&
                                ((h.TBHit.StartPosInSegment > hi.TBHit.StartPosInSegment
                                 && h.TBHit.StartPosInSegment + h.TBHit.LengthInSegment <= hi.TBHit.StartPosInSegment + hi.TBHit.LengthInSegment
                                 && h.TBHit.Rank >= hi.TBHit.Rank)
                                ||
                                (h.TBHit.StartPosInSegment >= hi.TBHit.StartPosInSegment
                                 && h.TBHit.StartPosInSegment + h.TBHit.LengthInSegment < hi.TBHit.StartPosInSegment + hi.TBHit.LengthInSegment
                                 && h.TBHit.Rank >= hi.TBHit.Rank)))
                            {
                                removedWarningsCopy.Add(h);
                            }
                        }

                        foreach (TBHitWithTopics h in removedWarningsCopy)
                        {
                            removedWarnings.Remove(h);
                        }

                        removedWarnings.Add(hi);
                    }
                }
                // and remove hits with the same parameters

                // pass 2 - select all, not including duplicated hits, but compare each in both directions...
                // mapping and removing identical hits
                List<TBHitWithTopics> removedHi = new List<TBHitWithTopics>();
                // Among shown terms with identical source and target text, a later term whose Rank
                // is not lower than that of an earlier one is removed. Ranks 1 then 2 keep only
                // the first; if the rank 2 term comes first and the rank 1 term later, both stay.
                for (int outer = 0; outer != removedWarnings.Count; outer++)
                {
                    TBHitWithTopics o = removedWarnings[outer];

                    for (int inner = 0; inner != outer; inner++)
                    {
                        TBHitWithTopics i = removedWarnings[inner];

                        if (FormattedString.Equals(i.GetText1.FinalText, o.GetText1.FinalText) &&
                            FormattedString.Equals(i.GetText2.FinalText, o.GetText2.FinalText) &&
                            o.TBHit.Rank >= i.TBHit.Rank)
                        {
                            removedHi.Add(o);
                            break;
                        }
                    }
                }
                // we have mapped out which hits are smaller and the same
                foreach (TBHitWithTopics h in removedHi)
                {
                    removedWarnings.Remove(h);
                }

                // select the remaining and replace results
                foreach (TBHitWithTopics remHit in removedWarnings)
                {
                    this.addTranslationHit(remHit);
                }

                List<TBHitWithTopics> addedForbiddenTexts = new List<TBHitWithTopics>();
                // Forbidden terms skip the nesting rules. Every one of them gets a highlight, and
                // of those with identical text pairs only the first is shown.
                for (int outer = 0; outer != forbiddenTerms.Count; outer++)
                {
                    TBHitWithTopics fItem2 = forbiddenTerms[outer];
                    bool remove = false;
                    for (int inner = 0; inner < outer; inner++)
                    {
                        if (FormattedString.Equals(forbiddenTerms[inner].GetText1.FinalText, fItem2.GetText1.FinalText))
                        {
                            if (FormattedString.Equals(forbiddenTerms[inner].GetText2.FinalText, fItem2.GetText2.FinalText))
                            {
                                remove = true;
                            }
                        }
                    }
                    formerRemovedWarnings.Add(forbiddenTerms[outer]);
                    if (!remove)
                    {
                        this.addTranslationHit(forbiddenTerms[outer]);
                        addedForbiddenTexts.Add(forbiddenTerms[outer]);
                    }
                }

                // Highlights are created in the order given by GetOrderedTBHighlightHits, and a
                // null result from CreateHighlightsInSegment is skipped.
                IOrderedEnumerable<TBHitWithTopics> hither = this.GetOrderedTBHighlightHits(formerRemovedWarnings);
                foreach (TBHitWithTopics h in hither)
                {
                    Highlight decor = ProjectTBManager.CreateHighlightsInSegment(activeRow, h.TBHit, true);
                    if (decor != null)
                        highlightHits.Add(decor);
                }

                // TB counts as filtered if nesting or duplicate removal dropped an allowed term,
                // or if duplicate forbidden terms were hidden.
                this.translationTBHitListIsFiltered = (nonforbiddenTerms.Count != removedWarnings.Count) ||
                                                      (addedForbiddenTexts.Count != forbiddenTerms.Count);

                List<TerminologyHit> formerRemovedWarningsAddin = new List<TerminologyHit>();
                // removed duplicated hits (nested hits are removed in the GridContainer and in this char based method)
                foreach (TerminologyHit hi in translationTerminologyHits)
                {
                    bool blockInsert = false;
                    foreach (TerminologyHit h in formerRemovedWarningsAddin)
                    {
                        if (h.StartPosInSegment < hi.StartPosInSegment
                            && h.StartPosInSegment + h.LengthInSegment >= hi.StartPosInSegment + hi.LengthInSegment)
                        {
                            blockInsert = true;
                            break;
                        }
                        else if (h.StartPosInSegment <= hi.StartPosInSegment
                                 && h.StartPosInSegment + h.LengthInSegment > hi.StartPosInSegment + hi.LengthInSegment)
                        {
                            blockInsert = true;
                            break;
                        }
                    }
                    if (!blockInsert)
                    {
                        List<TerminologyHit> formerRemovedWarningsCopy = new List<TerminologyHit>();
                        foreach (TerminologyHit h in formerRemovedWarningsAddin)
                        {
                            if (h.StartPosInSegment > hi.StartPosInSegment
                                && h.StartPosInSegment + h.LengthInSegment <= hi.StartPosInSegment + hi.LengthInSegment)
                            {
                                formerRemovedWarningsCopy.Add(h);
                            }
                            else if (h.StartPosInSegment >= hi.StartPosInSegment
                                     && h.StartPosInSegment + h.LengthInSegment < hi.StartPosInSegment + hi.LengthInSegment)
                            {
                                formerRemovedWarningsCopy.Add(h);
                            }
                        }

                        foreach (TerminologyHit h in formerRemovedWarningsCopy)
                        {
                            formerRemovedWarningsAddin.Remove(h);
                        }

                        formerRemovedWarningsAddin.Add(hi);
                    }
                }
                foreach (TerminologyHit h in formerRemovedWarningsAddin)
                {
                    Highlight decor = ProjectTBManager.CreateHighlightsInSegment(activeRow, h, true);
                    if (decor != null)
                        highlightHits.Add(decor);
                }

                List<TerminologyHit> removedWarningsAddin = new List<TerminologyHit>();

                // A later add-in hit with the same source and target text as an earlier one is
                // removed.
                for (int outer = 0; outer != formerRemovedWarningsAddin.Count; outer++)
                {
                    TerminologyHit o = formerRemovedWarningsAddin[outer];
                    for (int inner = 0; inner != outer; inner++)
                    {
                        TerminologyHit i = formerRemovedWarningsAddin[inner];
                        if (FormattedString.Equals(i.GetText1.FinalText, o.GetText1.FinalText) &&
                            FormattedString.Equals(i.GetText2.FinalText, o.GetText2.FinalText))
                        {
                            removedWarningsAddin.Add(o);
                            break;
                        }
                    }
                }

                foreach (TerminologyHit h in removedWarningsAddin)
                {
                    formerRemovedWarningsAddin.Remove(h);
                }

                foreach (TerminologyHit remHit in formerRemovedWarningsAddin)
                {
                    this.addTranslationHit(remHit);
                }

                // The compound assignment keeps a flag already set by the TB stage.
                this.translationTBHitListIsFiltered |= formerRemovedWarningsAddin.Count != this.translationTerminologyHits.Count;

                // filter LSC
                filterLSC(ref this.translationLSCHitListFiltered, this.lscHits, removedWarnings, this.addTranslationHit);
            }
            else
            {
                // Without TB filtering every TB, add-in and LSC hit is shown and highlighted, with
                // TB hits taken in highlight order.
                IOrderedEnumerable<TBHitWithTopics> hither = this.GetOrderedTBHighlightHits(this.translationTBHits);
                foreach (TBHitWithTopics h in hither)
                {
                    Highlight decor = ProjectTBManager.CreateHighlightsInSegment(activeRow, h.TBHit, true);
                    if (decor != null)
                        highlightHits.Add(decor);

                    this.addTranslationHit(h);
                }

                foreach (TerminologyHit h in this.translationTerminologyHits)
                {
                    Highlight decor = ProjectTBManager.CreateHighlightsInSegment(activeRow, h, true);
                    if (decor != null)
                        highlightHits.Add(decor);

                    this.addTranslationHit(h);
                }

                // addTranslationHit LSC hits straight
                foreach (LSCHit h in this.lscHits)
                {
                    addTranslationHit(h);
                }
            }

            // Outside the test path, highlights are always pushed to the active row number, even
            // if the list is empty, which replaces earlier highlights for that row.
            if (!testing)
                translationControl.Document.Accessor.AddHighlights(
                    this.translationControl.ActiveRowNum,
                    highlightHits);


            // Redraws the active row's highlights from its decoration.
            if (activeRow != null)
            {
                this.translationControl.ShowHighlightsInCurrentRow(
                    activeRow.Decoration.SourceHighlights);
            }

            // Sorting runs on every rebuild because the stages above append in their own order.
            sortTranslationHits();

            if (updateResultsControl)
            {
                UpdateResultsControl();
            }
        }

        /// <summary>
        /// Reads the threshold from the corpus or TM settings for the hit's source resource, or
        /// their defaults. Any other hit type throws, so callers pass only the listed types, and
        /// the lookup needs translationControl and its document.
        /// </summary>
        private byte GetMatchTreshold( IFuzzyHit hit )
        {
            byte treshold;
            if ( hit is CorpusHit || hit is PatchedCorpusHit)
            {
                treshold = this.translationControl.Document.CorpusLookupProvider
                    .GetCorpusSettingsForCorpusOrDefault(hit.SourceResourceGuid).MatchThreshold;
            }
            else if ( hit is TMHit || hit is EmbeddedFuzzyHit || hit is PatchedTMHit )
            {
                treshold = this.translationControl.Document.TMLookupProvider
                    .GetTMSettingsForTMOrDefault(hit.SourceResourceGuid).MatchThreshold;
            }
            else
            {
                throw new ArgumentOutOfRangeException("hit", hit.GetType(), "Hit type does not support match treshold.");
            }
            return treshold;
        }

        /// <summary>
        /// Keeps one LSC hit per source text and target, in first-seen order. A hit that overlaps a
        /// shown TB term with a target language is dropped; it also hides the target-less entry of
        /// its source and clears SourceTM on that source's other entries. A hit with a target hides
        /// the target-less entry of its source, and a repeated source/target pair is merged into
        /// the first by clearing its SourceTM. The ref flag reports whether any hit was dropped or
        /// merged.
        /// </summary>
        public static void filterLSC(ref bool translationLSCHitListFiltered, List<LSCHit> lscHits, List<TBHitWithTopics> shownPositiveTBHits, Action<LSCHit> addTranslationHit)
        {
            translationLSCHitListFiltered = false;
            List<KeptLSCHit> lscHitsOrdered = new List<KeptLSCHit>();
            var stringEqHit = new FormattedStringEquals<FormattedString>();
            var stringEqPlainString = new FormattedStringEquals<String>();
            var map = new Dictionary<FormattedString, Dictionary<String, KeptLSCHit>>(stringEqHit);
            bool someHitFilteredOut = false;
            // Null and empty targets both map to this one key, so all target-less hits of a source
            // share one slot.
            String nullTarget = "";
            foreach (LSCHit origLSCHit in lscHits)
            {
                FormattedString source = origLSCHit.GetText1.FinalText;
                String target = String.IsNullOrEmpty(origLSCHit.Target) ? nullTarget : origLSCHit.Target;

                bool hitIsInRange = shownPositiveTBHits.Any(th =>
                    // every TB hit has some target language
                    th.TBHit.TargetLanguage != null
                    && origLSCHit.IsInRange(th.TBHit.StartPosInSegment, th.TBHit.LengthInSegment)
                );
                if (hitIsInRange)
                {
                    // Nem maradhat LSC range-be belógó TB
                    if (map.ContainsKey(source))
                    {
                        foreach (String key in map[source].Keys)
                        {
                            if (key == nullTarget)
                                map[source][key].Kept = false;
                            else
                                map[source][key].MyHit.SourceTM = null;
                        }
                    }
                    someHitFilteredOut = true;
                    continue;
                }

                KeptLSCHit hit = new KeptLSCHit(origLSCHit);

                // A target-less hit is stored only when its source has no entry yet. If a
                // target-less entry already exists, it absorbs this hit's HitCount; if only
                // entries with targets exist, the hit is dropped without setting the filtered
                // flag.
                if (target == nullTarget)
                {
                    // LSC hits with unknown target are always kept, unless there is an LSC hit with known target,
                    // which hides them
                    if (!map.ContainsKey(source))
                        map[source] = new Dictionary<String, KeptLSCHit>(stringEqPlainString);

                    if (map[source].ContainsKey(nullTarget))
                    {
                        // merge TMs and filter out
                        map[source][nullTarget].MyHit.SourceTM = null;
                        map[source][nullTarget].MyHit.HitCount += origLSCHit.HitCount;
                        someHitFilteredOut = true;
                    }
                    else if (map[source].Count < 1)
                    {
                        // only add if it's the first hit of its kind, and there isn't any known one
                        lscHitsOrdered.Add(hit);
                        map[source][target] = hit;
                    }
                }
                else
                {
                    // A hit with a known target creates the source's map on first use, hides any
                    // target-less entry of that source, and is stored unless the same target is
                    // already present.
                    if (!map.ContainsKey(source))
                        map[source] = new Dictionary<String, KeptLSCHit>(stringEqPlainString);
                    if (map[source].ContainsKey(nullTarget))
                        map[source][nullTarget].Kept = false;
                    if (map[source].ContainsKey(target))
                    {
                        // merge TMs and filter out
                        map[source][target].MyHit.SourceTM = null;
                        someHitFilteredOut = true;
                    }
                    else
                    {
                        lscHitsOrdered.Add(hit);
                        map[source][target] = hit;
                    }
                }
            }

            translationLSCHitListFiltered = someHitFilteredOut;

            // Output keeps first-seen order and skips entries that later hits marked as not kept.
            foreach (KeptLSCHit el in lscHitsOrdered)
            {
                if (el.Kept)
                    addTranslationHit(el.MyHit);
            }
        }

        /// <summary>
        /// Sort keys in order: start position ascending, higher match rate first, shorter span
        /// first, then allowed before forbidden, since false sorts before true. Two terms at
        /// position 5 with rates 100 and 80 put the 100 term first.
        /// </summary>
        private IOrderedEnumerable<TBHitWithTopics> GetOrderedTBHighlightHits(List<TBHitWithTopics> tbHighlightHits)
        {
            // order is very important, otherwise nested highlights are not made upon each other
            return
                tbHighlightHits.OrderBy(h => h.TBHit.StartPosInSegment)
                    .ThenByDescending(h => h.TBHit.MatchRate)
                    .ThenBy(h => h.TBHit.LengthInSegment)
                    .ThenBy(h => h.TBHit.TargetLanguage != null && h.TBHit.Entry.Languages[h.TBHit.TargetLanguage].Terms[h.TBHit.TargetTermIndex].IsForbidden);

        }

        /// <summary>
        /// Pairs an LSC hit with a keep flag that later hits of the same source can clear.
        /// </summary>
        private class KeptLSCHit
        {
            public KeptLSCHit(LSCHit lscHit)
            {
                MyHit = lscHit;
            }
            public readonly LSCHit MyHit;
            public bool Kept = true;
        }

        public class BestHitInfo
        {
            public IFuzzyHit BestHit;
            public bool IsMultiple;
        }

        /// <summary>
        /// Delegates to the key type's own Equals and GetHashCode, so the dictionaries in filterLSC
        /// match keys only as far as those overrides define equality.
        /// </summary>
        private class FormattedStringEquals<StringType> : IEqualityComparer<StringType>
        {
            public bool Equals(StringType x, StringType y)
            {
                return Object.Equals(x, y);
            }

            public int GetHashCode(StringType obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Returns true when TM rank decides the pair and sets add accordingly; false leaves add
        /// untouched, so the caller falls back to LastModified. Two TM hits are ordered by
        /// CompareTmsByRank on their master and primary flags, where a negative result means the
        /// current hit wins. When only one hit is a TM hit, it wins only if its TM is master or
        /// primary.
        /// </summary>
        private bool compareByRank(IFuzzyHit currentHit, IFuzzyHit otherHit, ref bool add)
        {
            if (currentHit is TMHit && otherHit is TMHit)
            {
                TMProjectInfoCollection tmProjectInfos = this.translationControl.Document.TMLookupProvider.GetProjectInfos();
                TMProjectInfo firstInfo = tmProjectInfos.FindByGuid((currentHit as TMHit).SourceResourceGuid);
                TMProjectInfo otherInfo = tmProjectInfos.FindByGuid((otherHit as TMHit).SourceResourceGuid);

                if (firstInfo != null && otherInfo != null) // It should never be null, but just for safety reasons
                {
                    var compareRankResult =
                        TranslationEnvironment.FuzzyHitComparer.FuzzyHitComparer.CompareTmsByRank(firstInfo.IsMaster,
                            firstInfo.IsPrimary, otherInfo.IsMaster, otherInfo.IsPrimary);
                    if (compareRankResult != 0)
                    {
                        add = (compareRankResult < 0);
                        return true;
                    }
                }
            }
            else if (currentHit is TMHit)
            {
                if (isPrimaryOrMasterTMHit(currentHit as TMHit))
                {
                    add = true;
                    return true;
                }
            }
            else if (otherHit is TMHit)
            {
                if (isPrimaryOrMasterTMHit(otherHit as TMHit))
                {
                    add = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the TM's project info by the hit's resource guid; an unknown TM counts as
        /// neither master nor primary.
        /// </summary>
        private bool isPrimaryOrMasterTMHit(TMHit hit)
        {
            TMProjectInfoCollection tmProjectInfos = this.translationControl.Document.TMLookupProvider.GetProjectInfos();
            TMProjectInfo firstInfo = tmProjectInfos.FindByGuid(hit.SourceResourceGuid);

            return firstInfo != null && (firstInfo.IsMaster || firstInfo.IsPrimary);
        }

        /// <summary>
        /// The comparison is reversed to sort in descending order. For 95 and 80, 80.CompareTo(95)
        /// is negative, so 95 comes first.
        /// </summary>
        private int compareFuzzyHitsByMatchRate(IFuzzyHit x, IFuzzyHit y)
        {
            int mr1 = x.MatchRate;
            return y.MatchRate.CompareTo(mr1);
        }

        /// <summary>
        /// When the first row goes in, the current-hit commands are enabled, except in the test
        /// path where there is no translationControl.
        /// </summary>
        private void addTranslationHit(ITextPairProvider item)
        {
            if (this.translationHits.Count == 0 && !testing)
                translationControl.enableCurrentHitCommands(true);
            this.translationHits.Add(item);
        }

        /// <summary>
        /// First fragment-assembler row of the displayed collection, or null.
        /// </summary>
        public FragmentAssemblerHit AssembledHit
            => this.translationHits.FirstOrDefault(hit => hit is FragmentAssemblerHit) as FragmentAssemblerHit;

        private void onRowEnter(int oldRowNum)
        {
            this.RefreshSelectedHit();
        }

        /// <summary>
        /// Swaps in the updated TBHit for each displayed TB row whose termbase, entry, terms and
        /// languages all match. It then updates the details cache for every new hit and redraws the
        /// selection.
        /// </summary>
        public void UpdateTBHits(TBHit[] tbHits)
        {
            for (int i = 0; i < this.TranslationHitsControl.RowCount; i++)
            {
                TBHitWithTopics hit = this.translationHitsControl.Source[i] as TBHitWithTopics;
                if (hit != null)
                {
                    foreach (TBHit newHit in tbHits)
                    {
                        if (hit.TBHit.ProjectInfo.Guid == newHit.ProjectInfo.Guid &&
                            hit.TBHit.Entry.ID == newHit.Entry.ID &&
                            hit.TBHit.SourceTerm == newHit.SourceTerm &&
                            hit.TBHit.TargetTerm == newHit.TargetTerm &&
                            hit.TBHit.SourceLanguage == newHit.SourceLanguage &&
                            hit.TBHit.TargetLanguage == newHit.TargetLanguage)
                        {
                            hit.TBHit = newHit;
                        }
                    }
                }
            }

            foreach (TBHit newHit in tbHits)
            {
                tbDetailsViewModelCache.UpdateTBHit(newHit);
            }

            this.RefreshSelectedHit();
        }

        /// <summary>
        /// The first matching type check wins and decides which details control is visible and what
        /// the compare and meta controls show. A row number past the end of the collection returns
        /// early, without updating command states. No selection (-1) clears the compare and meta
        /// controls.
        /// </summary>
        public void RefreshSelectedHit()
        {
            int currentActiveRowNum = this.translationHitsControl.ActiveRowNum;

            if (this.translationHits.Count <= currentActiveRowNum)
                return;

            // Passed to the meta panel for TM and plugin hits.
            string translationSetup = this.translationControl.Document.Environment.Project.RelativePathBase;

            if (currentActiveRowNum > -1 && currentActiveRowNum < this.translationHitsControl.Source.Count)
            {
                ITextPairProvider hit = this.translationHitsControl.Source[currentActiveRowNum];
                if (hit is EmbeddedFuzzyHit)
                {
                    displayDetailsControl(DetailsControlType.None);
                    var fmh = hit as EmbeddedFuzzyHit;
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, fmh);
                    hitMeta.UpdateInfo(fmh);
                }
                else if (hit is FragmentAssemblerHit)
                {
                    displayDetailsControl(DetailsControlType.None);
                    var fah = hit as FragmentAssemblerHit;
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, fah);
                    hitMeta.UpdateInfo((TMHit)null, "");
                }
                else if (hit is LSCHit)
                {
                    displayDetailsControl(DetailsControlType.None);
                    var lscHit = hit as LSCHit;
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, lscHit);
                    this.hitMeta.UpdateInfo(lscHit);
                }
                else if (hit is TMHitClient)
                {
                    displayDetailsControl(DetailsControlType.None);
                    var tmHit = hit as TMHitClient;
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, tmHit);
                    hitMeta.UpdateInfo(tmHit, translationSetup);
                }
                else if (hit is CorpusHit)
                {
                    displayDetailsControl(DetailsControlType.None);
                    var corpusHit = hit as CorpusHit;
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, corpusHit);
                    hitMeta.UpdateInfo(corpusHit);
                }
                else if (hit is MachineTranslatableHit)
                {
                    displayDetailsControl(DetailsControlType.None);
                    var mtHit = hit as MachineTranslatableHit;
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, mtHit);
                    hitMeta.UpdateInfoMT(mtHit, this.translationControl.Document.MTHandler.GetPluginIcon(mtHit.PluginID));
                }
                else if (hit is ManualMachineTranslatableHit)
                {
                    displayDetailsControl(DetailsControlType.None);
                    var mtHit = hit as ManualMachineTranslatableHit;
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, mtHit);
                    hitMeta.UpdateInfoManualMT(mtHit, this.translationControl.Document.MTHandler.GetPluginIcon(mtHit.PluginID));
                }
                else if (hit is TranslationEnvironment.Common.AddinAdapters.TMPluginHit)
                {
                    displayDetailsControl(DetailsControlType.None);
                    TranslationEnvironment.Common.AddinAdapters.TMPluginHit tpHit = hit as TranslationEnvironment.Common.AddinAdapters.TMPluginHit;
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, tpHit);
                    hitMeta.UpdateInfo(tpHit, TranslationEnvironment.TMPlugin.TMPluginManager.Instance.GetProviderLogo(tpHit.PluginID), translationSetup);
                }
                else if (hit is TBHitWithTopics)
                {
                    TBHitWithTopics thw = hit as TBHitWithTopics;
                    // QTerm termbases render HTML in the browser, with discussion links only when
                    // discussions are enabled on that server. Other termbases use the WPF details
                    // panel through the view-model cache.
                    if (thw.TBHit.ProjectInfo.GlobalInfo.IsQTerm)
                    {
                        bool qtDiscussionsDisabled = GlobalServiceManager.Instance.BaseServices.Application
                            .CurrentProject.ProjectDiscussionContext.QTermDiscussionsAreDisabled(thw.TBHit.ProjectInfo.GlobalInfo.Url);
                        var qTermGuid = thw.TBHit.TBGuid;

                        // Definition settings are fetched from the server once per termbase guid
                        // and cached, including a null result.
                        if (!cachedDefinitionSettings.TryGetValue(qTermGuid, out var definitionSetting))
                        {
                            ValueTuple<Guid?, Guid?, Guid?> idArgs = new ValueTuple<Guid?, Guid?, Guid?>();
                            QTermDefinitionSettings qTermDefinitionSettings =
                                ServerRememberedSettingsHelper.Get<QTermDefinitionSettings>(thw.TBHit.ProjectInfo.GlobalInfo.Url,
                                    QTermDefinitionSettings.DBKey, idArgs.Item1, idArgs.Item2, idArgs.Item3);
                            qTermDefinitionSettings?.DefinitionSettingsByGuid.TryGetValue(qTermGuid, out definitionSetting);
                            cachedDefinitionSettings[qTermGuid] = definitionSetting;
                        }

                        updateEntryHtml(tbEntryHtmlFormatter.EmitHtml(thw.TBHit.Entry, thw.TBHit.SourceTBName,
                            thw.TBHit.SourceLanguage, thw.TBHit.SourceTermIndex, thw.TBHit.TargetLanguage,
                            thw.TBHit.TargetTermIndex, "showImage",
                            thw.TBHit.ProjectInfo.GlobalInfo.Description.Equals("##TEX##") ? null : "editEntry",
                            thw.TBHit.ProjectInfo.GlobalInfo.IsQTerm && !qtDiscussionsDisabled ? "showTopics" : null,
                            thw.TBHit.ProjectInfo.GlobalInfo.IsQTerm && !qtDiscussionsDisabled ? "addTopic" : null,
                            thw.Topics, definitionSetting));
                        // Topics are loaded in the background only when they are missing;
                        // getEntryTopics re-renders the HTML when they arrive.
                        if (thw.TBHit.ProjectInfo.GlobalInfo.IsQTerm && !qtDiscussionsDisabled && thw.Topics == null)
                            getEntryTopics(thw);
                        displayDetailsControl(DetailsControlType.WebBrowser);
                    }
                    else
                    {
                        TBDetailsPanelViewModel viewModel =
                            tbDetailsViewModelCache.FetchOrCreate(thw.TBHit, translationControl.Document);
                        viewModel.Activated();
                        tbDetailsPanel.ViewModel = viewModel;
                        displayDetailsControl(DetailsControlType.ElementHost);
                    }
                }
                else if (hit is TerminologyHit)
                {
                    TerminologyHit th = hit as TerminologyHit;
                    // An add-in's own HTML is used when it provides one.
                    if (string.IsNullOrEmpty(th.PrettyPrintHtml))
                        updateEntryHtml(tbEntryHtmlFormatter.EmitHtml(th));
                    else
                        updateEntryHtml(th.PrettyPrintHtml);
                    displayDetailsControl(DetailsControlType.WebBrowser);
                }
                else if (hit is EmbeddedTerminologyHit)
                {
                    updateEntryHtml(tbEntryHtmlFormatter.EmitHtml(hit as EmbeddedTerminologyHit, this.translationControl.Document.GetSourceLanguageCode(), this.translationControl.Document.GetTargetLanguageCode()));
                    displayDetailsControl(DetailsControlType.WebBrowser);
                }
                else if (hit is PatchedTMHit || hit is PatchedCorpusHit)
                {
                    // Meta info uses the TM or corpus variant of the patched hit, and the compare
                    // control gets it as a PatchedHit.
                    displayDetailsControl(DetailsControlType.None);
                    PatchedHit ph = hit as PatchedHit;
                    if (hit is PatchedTMHit)
                    {
                        ph = hit as PatchedTMHit;
                        hitMeta.UpdateInfo(hit as PatchedTMHit, translationSetup);
                    }
                    else if (hit is PatchedCorpusHit)
                    {
                        ph = hit as PatchedCorpusHit;
                        hitMeta.UpdateInfo(hit as PatchedCorpusHit);
                    }
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, ph);
                }
                else
                {
                    displayDetailsControl(DetailsControlType.None);
                    compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, hit);
                    hitMeta.UpdateInfo((TMHit)null, "");
                }
            }
            else
            {
                compareControl.UpdateHit(this.translationControl.ActiveSourceSegment, null);
                hitMeta.UpdateInfo((TMHit)null, "");
                displayDetailsControl(DetailsControlType.None);
            }
            translationControl.UpdateTranslationHitsCommandStates();
        }

        private enum DetailsControlType
        {
            WebBrowser,
            ElementHost,
            None
        }

        /// <summary>
        /// Shows either the browser or the WPF host and brings it to the front; None hides all
        /// three detail controls.
        /// </summary>
        private void displayDetailsControl(DetailsControlType controlType)
        {
            switch (controlType)
            {
                case DetailsControlType.WebBrowser:
                    this.wbHitDetails.Visible = true;
                    this.elementHost.Visible = false;
                    this.wbHitDetails.BringToFront();
                    break;
                case DetailsControlType.ElementHost:
                    this.elementHost.Visible = true;
                    this.wbHitDetails.Visible = false;
                    this.elementHost.BringToFront();
                    break;
                case DetailsControlType.None:
                    this.elementHost.Visible = false;
                    this.htmlHitDetails.Visible = false;
                    this.wbHitDetails.Visible = false;
                    break;
            }
        }


        /// <summary>
        /// Queries the server for entry and term topics in a task started with
        /// Task.Factory.StartNew, then continues on the scheduler captured here, so call it on the
        /// UI thread. The HTML is rebuilt only if the selected row still shows a TB hit of the same
        /// termbase and entry. A failed query is logged and changes nothing.
        /// </summary>
        private void getEntryTopics(TBHitWithTopics hit)
        {
            TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task.Factory.StartNew(() =>
            {
                var initialLoadResult = RemotingObjectFactory.GetDiscussionManager(hit.TBHit.ProjectInfo.GlobalInfo.Url,
                        RemotingGuiBehavior.Sync)
                    .ListTbEntryTopics(new ListTbEntryTopicsParam(hit.TBHit.ProjectInfo.GlobalInfo.Guid,
                        hit.TBHit.Entry.ID, new SelectTopicParam()));
                // Union merges entry and term topics without repeating equal items before mapping
                // them to TBTopic.
                List<TBTopic> topics = initialLoadResult.EntryTopics.Union(initialLoadResult.TermTopics)
                    .Select(t => new TBTopic()
                    {
                        TopicGuid = t.Guid,
                        Summary = t.Summary,
                        Problem = t.Problem,
                        Answer = t.Answer,
                        StatusInt = t.StatusInt,
                        LastModifiedDateUtc = t.LastModifiedDateUtc
                    }).ToList();
                return Tuple.Create(hit.TBHit, topics);
            }).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Log.WriteError("There was an error during querying the TB entry topics.", t.Exception);
                    return;
                }

                try
                {
                    TBHitWithTopics activeHit = null;
                    // The user may have selected another row while the query ran, so the active
                    // row is read again here.
                    if (translationHitsControl.ActiveRowNum >= 0)
                        activeHit = translationHitsControl.Source[translationHitsControl.ActiveRowNum] as TBHitWithTopics;
                    if (activeHit != null)
                    {
                        if (activeHit.TBHit.TBGuid.Equals(t.Result.Item1.TBGuid))
                        {
                            if (activeHit.TBHit.Entry.ID.Equals(t.Result.Item1.Entry.ID))
                            {
                                Guid qTermGuid = activeHit.TBHit.TBGuid;
                                QTermDefinitionSetting definitionSetting = null;
                                if (activeHit.TBHit.ProjectInfo.GlobalInfo.IsQTerm && !cachedDefinitionSettings.TryGetValue(qTermGuid, out definitionSetting))
                                {
                                    ValueTuple<Guid?, Guid?, Guid?> idArgs = new ValueTuple<Guid?, Guid?, Guid?>();
                                    QTermDefinitionSettings qTermDefinitionSettings =
                                        ServerRememberedSettingsHelper.Get<QTermDefinitionSettings>(activeHit.TBHit.ProjectInfo.GlobalInfo.Url, QTermDefinitionSettings.DBKey, idArgs.Item1, idArgs.Item2, idArgs.Item3);
                                    qTermDefinitionSettings?.DefinitionSettingsByGuid.TryGetValue(qTermGuid, out definitionSetting);
                                    cachedDefinitionSettings[qTermGuid] = definitionSetting;
                                }

                                activeHit.Topics = t.Result.Item2.ToArray();
                                updateEntryHtml(tbEntryHtmlFormatter.EmitHtml(activeHit.TBHit.Entry, activeHit.TBHit.SourceTBName, activeHit.TBHit.SourceLanguage, activeHit.TBHit.SourceTermIndex, activeHit.TBHit.TargetLanguage, activeHit.TBHit.TargetTermIndex, "showImage", "editEntry", activeHit.TBHit.ProjectInfo.GlobalInfo.IsQTerm ? "showTopics" : null, activeHit.TBHit.ProjectInfo.GlobalInfo.IsQTerm ? "addTopic" : null, activeHit.Topics, definitionSetting));
                            }
                        }
                    }
                }
                catch { } // an exception can occur if the list is empty
            }, uiScheduler);
        }

        /// <summary>
        /// Puts the HTML into the div whose id is "TBHit". If the browser has a URL, an empty frame
        /// is written first; if no such div exists, nothing changes.
        /// </summary>
        private void updateEntryHtml(string html)
        {
            if (wbHitDetails.Url != null)
            {
                wbHitDetails.Document.Write(tbEntryHtmlFormatter.EmptyHtmlFrame());
            }

            HtmlElementCollection interestingTags = wbHitDetails.Document.GetElementsByTagName("div");
            foreach (HtmlElement c in interestingTags)
            {
                if (c.Id == "TBHit")
                {
                    c.InnerHtml = html;
                    break;
                }
            }
        }

        /// <summary>
        /// Walks from the clicked element up through its parents to the nearest anchor and returns
        /// if there is none. For TB rows the anchor id selects the action; for add-in terminology
        /// rows only external links are opened.
        /// </summary>
        private void wbHitDetails_Document_Click(object sender, HtmlElementEventArgs e)
        {
            HtmlDocument doc = (HtmlDocument)sender;
            HtmlElement element = doc.GetElementFromPoint(e.ClientMousePosition);
            while (true)
            {
                if (element == null)
                    return;

                if (element.TagName.ToUpper(CultureInfo.InvariantCulture) == "A")
                    break;

                element = element.Parent;
            }

            var id = element.GetAttribute("id");
            var href = element.GetAttribute("href").Replace("about:", string.Empty);
            // TB row actions: showImage loads the entry image on demand and shows it, and
            // editEntry opens the local editor or the QTerm web page and rescans the segment after
            // a change. addTopic, showTopics and showTopic_ ids open discussion forms. Any other
            // link with an external scheme is started with the default handler.
            if (translationHitsControl.Source[translationHitsControl.ActiveRowNum] is TBHitWithTopics)
            {
                TBHit hit = (translationHitsControl.Source[translationHitsControl.ActiveRowNum] as TBHitWithTopics).TBHit;
                switch (id)
                {
                    case "showImage":
                        if (hit.Entry.Image != null)
                        {
                            if (!hit.Entry.Image.IsLoaded)
                                hit.Entry.Image.LoadResource(ProjectTBManager.Instance.GetSatelliteResource(hit.Entry.Image.ID, hit.ProjectInfo));

                            var image = Image.FromStream(hit.Entry.Image.Data.ImageBytes);
                            using (var frm = new RentaZo.Termbase.GUI.ShowImageForm(image))
                                frm.ShowDialog();
                        }
                        break;
                    case "editEntry":
                        // Refreshes the remote registration of the hit's termbase before editing.
                        ProjectTBManager.Instance.UpdateRemoteRegistrations(new[] { hit.ProjectInfo.GlobalInfo.Guid }, false, true);
                        if (!hit.ProjectInfo.GlobalInfo.IsQTerm)
                        {
                            using (var editTBEntryForm = RentaZo.Termbase.GUI.EditTBEntryForm.CreateForEdit(hit.Entry, hit.GetText1.FinalView.PlainText, hit.GetText2.FinalView.PlainText, hit.SourceLanguage, hit.TargetLanguage, hit.ProjectInfo, null, this.TranslationControl.Document.GetSourceLanguageCode(), this.TranslationControl.Document.GetTargetLanguageCode()))
                            {
                                if (editTBEntryForm.ShowDialog() == DialogResult.OK)
                                    translationControl.DoScanSegment();
                            }
                        }
                        else
                        {
                            // we are in a TEX or local copy project, send an info that we are editing a TEX doc's or local copy doc's qTerm
                            Guid? docGuidInProject = null;
                            // For a local copy project, the online document's project guid is
                            // passed along.
                            if (translationControl.Document.Accessor.ProjectContext.IsLocalCopyProject)
                                docGuidInProject = translationControl.Document.Accessor.ProjectContext.OnlineDocumentProjectGuid;
                            if (RentaZo.Termbase.GUI.QTermWebBrowserForm.ShowEditEntryPage(hit.QTermWebAddress, hit.ProjectInfo.Guid,
                                hit.SourceTBName, hit.Entry.ID, hit.SourceLanguage, hit.TargetLanguage, hit.ProjectInfo.GlobalInfo.Url, docGuidInProject))
                            {
                                translationControl.DoScanSegment();
                            }
                        }
                        break;
                    case "addTopic":
                        // Every term of every language in the entry is offered for the new topic.
                        List<RentaZo.Controls.Discussion.StartTopicForm.TermDisplayInfo> termList = new List<StartTopicForm.TermDisplayInfo>();
                        foreach (RentaZo.Termbase.Common.TBItem item in hit.Entry.Languages)
                        {
                            foreach (RentaZo.Termbase.Common.TBTerm term in item.Terms)
                            {
                                termList.Add(new StartTopicForm.TermDisplayInfo { TermId = term.ID, Term = term.Text, LanguageName = Language.GetLongName(item.Language) });
                            }
                        }
                        using (var topicForm = new StartTopicForm(RelationType.TBEntry, hit.ProjectInfo.GlobalInfo.Url, hit.TBGuid, termList))
                        {
                            if (topicForm.ShowDialog() == DialogResult.OK)
                            {
                                IServerDiscussionManager discussionManager = RemotingObjectFactory.GetDiscussionManager(hit.ProjectInfo.GlobalInfo.Url, RemotingGuiBehavior.Sync);
                                // A chosen term links the topic to that term; otherwise it is
                                // linked to the whole entry.
                                if (topicForm.TermId.HasValue)
                                {
                                    discussionManager.AddTopic(new NewTopic()
                                        {
                                            ForumGuid = BuiltInForumGuids.Termbases,
                                            Summary = topicForm.Summary,
                                            Problem = topicForm.Problem,
                                            Answer = topicForm.Answer,
                                            AssignedToUserSID = topicForm.AssignedToUserSID,
                                            PrimaryRelationType = RelationType.TBEntryTermPostponed,
                                            PrimaryRelationCreateInfo = new TBTermRelationCreateInfo(new TBTermReference(hit.TBGuid, hit.Entry.ID, topicForm.TermId.Value))
                                        }
                                    );
                                }
                                else
                                {
                                    discussionManager.AddTopic(new NewTopic()
                                        {
                                            ForumGuid = BuiltInForumGuids.Termbases,
                                            Summary = topicForm.Summary,
                                            Problem = topicForm.Problem,
                                            Answer = topicForm.Answer,
                                            AssignedToUserSID = topicForm.AssignedToUserSID,
                                            PrimaryRelationType = RelationType.TBEntry,
                                            PrimaryRelationCreateInfo = new TBEntryRelationCreateInfo(new TBEntryReference(hit.TBGuid, hit.Entry.ID))
                                        }
                                    );
                                }
                                translationControl.DoScanSegment();
                            }
                        }
                        break;
                    default:
                        switch (id)
                        {
                            case "showTopics":
                                IProjectDiscussionContext context;
                                // Outside local copy projects, a discussion context is built from
                                // the termbase server URL and the user SID of its server session.
                                // In local copy projects the current project's context is used.
                                if (!GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.IsLocalCopyProject)
                                {
                                    context = new LocalProjectDiscussionContext(hit.ProjectInfo.GlobalInfo.Url,
                                        ClientSessionManager.Instance.GetServerInfo(hit.ProjectInfo.GlobalInfo.Url)
                                            .UserSid);
                                }
                                else
                                {
                                    context = GlobalServiceManager.Instance.BaseServices.Application
                                        .CurrentProject.ProjectDiscussionContext;
                                }
                                using (var topicsForm = new TopicsViewForm(new EntryOrTermTopicsViewModel(
                                    new EntryOrTermDiscussionContext(context, RelationType.TBEntry, hit.TBGuid,
                                        hit.Entry.ID))))
                                {
                                    topicsForm.ShowDialog();
                                }
                                break;
                            default:
                                if (id.StartsWith("showTopic_"))
                                {
                                    // The text after the prefix must parse as a Guid; new Guid
                                    // throws on any other format.
                                    int topicIdx = "showTopic_".Length;
                                    Guid topicGuid = new Guid(id.Substring(topicIdx));
                                    IProjectDiscussionContext context2;
                                    if (!GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.IsLocalCopyProject)
                                    {
                                        context2 = new LocalProjectDiscussionContext(hit.ProjectInfo.GlobalInfo.Url,
                                            ClientSessionManager.Instance.GetServerInfo(hit.ProjectInfo.GlobalInfo.Url)
                                                .UserSid);
                                    }
                                    else
                                    {
                                        context2 = GlobalServiceManager.Instance.BaseServices.Application
                                            .CurrentProject.ProjectDiscussionContext;
                                    }
                                    using (var topicsForm = new TopicsViewForm(new SingleTopicTopicsViewModel(
                                            new SingleTopicDiscussionContext(context2, RelationType.PrimaryThreadOfDiscussion, hit.TBGuid, topicGuid))))
                                    {
                                        topicsForm.ShowDialog();
                                    }
                                }
                                else if (!string.IsNullOrEmpty(href))
                                {
                                    if (isExternalWebLink(href))
                                        Process.Start(href);
                                    // Setting ReturnValue to false stops the browser's own
                                    // handling of the link click.
                                    e.ReturnValue = false;
                                    return;
                                }
                                break;
                        }
                        break;
                }
            }
            else if (translationHitsControl.Source[translationHitsControl.ActiveRowNum] is TerminologyHit)
            {
                if (!string.IsNullOrEmpty(href) && isExternalWebLink(href))
                {
                    Process.Start(href);
                }
            }
        }

        /// <summary>
        /// Accepts only absolute http, https and mailto URIs; relative links and any other scheme
        /// return false.
        /// </summary>
        private static bool isExternalWebLink(string href)
        {
            Uri uri;
            return Uri.TryCreate(href, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto);
        }

        /// <summary>
        /// Refreshes the selection once a page with a URL has finished loading.
        /// </summary>
        private void wbHitDetails_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (wbHitDetails.Url != null)
            {
                RefreshSelectedHit();
            }
        }

        private void wbHitDetails_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            e.Cancel = true;
        }

        #endregion

        #region Noauto and veldevik hits
        /// <summary>
        /// Copies hits into filteredHits, keeping only the first of each source/target text pair,
        /// appends those to the displayed collection, and returns true if any were dropped. Each
        /// hit is compared with all kept ones, so time grows with the square of the count.
        /// </summary>
        private bool filterTranslationHits<THit>(List<THit> hits, List<THit> filteredHits)
            where THit : ITextPairProvider
        {
            filteredHits.Clear();
            foreach (THit tmHit in hits)
            {
                bool found = false;

                foreach (THit fThit in filteredHits)
                {
                    if (FormattedString.Equals(tmHit.GetText1.FinalText, fThit.GetText1.FinalText)
                        && FormattedString.Equals(tmHit.GetText2.FinalText, fThit.GetText2.FinalText))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    filteredHits.Add(tmHit);
                }
            }

            foreach (THit t in filteredHits)
            {
                addTranslationHit(t);
            }

            return filteredHits.Count != hits.Count;
        }

        /// <summary>
        /// Returns false for a stale session. New hits go into the display and the raw list, the
        /// de-duplicated list is rebuilt, and the fragment assembler reruns when hits arrived and a
        /// source segment is active.
        /// </summary>
        public bool AddNoTrHits(NonTranslatableHit[] noTrHits, int lookupSessionId, bool updateResultsControl)
        {
            if (lookupSessionId != this.lookupSessionId)
            {
                return false;
            }

            foreach (NonTranslatableHit ntrHit in noTrHits)
            {
                if (translationHits.IndexOf(ntrHit) == -1)
                {
                    addTranslationHit(ntrHit);
                    translationNonTranslatableHits.Add(ntrHit);
                }
            }
            translationNonTransHitListFiltered = this.filterTranslationHits<NonTranslatableHit>(translationNonTranslatableHits, translationNonTranslatableHitsFiltered);

            sortTranslationHits();

            if (noTrHits.Length > 0)
                if (translationControl?.ActiveSourceSegment != null)
                    updateFragmentAssemblerHits(translationControl.ActiveSourceSegment);

            if (updateResultsControl)
            {
                UpdateResultsControl();
            }
            return true;
        }
        #endregion

        #region Corpus and TM hits

        /// <summary>
        /// Comparison data is computed for all hits in one call and assigned by index, so the
        /// comparer must return exactly one item per hit, or an exception is thrown. Hits with
        /// MatchRate 0 are dropped before filtering runs.
        /// </summary>
        public void AddPatchedHits(Segment text, IFuzzyHit[] patchedhits, int lookupSessionId, bool updateResultsControl)
        {
            if (lookupSessionId != this.lookupSessionId)
                return;

            if (patchedhits != null)
            {
                var comp = new TextComparer();
                TextCompareData[] textCompareDataItems = comp.Compare(text, patchedhits);
                if (textCompareDataItems.Length != patchedhits.Length)
                    throw new Exception("textCompareDataItems.Length != patchedHits.Length");

                for (int i = 0; i < textCompareDataItems.Length; i++)
                {
                    patchedhits[i].TextCompareData = textCompareDataItems[i];
                }

                foreach (IFuzzyHit hit in patchedhits)
                {
                    if (hit.MatchRate > 0)
                        this.AddPatchedHit(hit);
                }
            }

            this.filterTMTBHits(
                LookupSettings.Instance.LimitTMHitsEnabled,
                LookupSettings.Instance.LimitTMHitsLimitNumber,
                LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                updateResultsControl);
        }

        /// <summary>
        /// Works like AddPatchedHits, except that a TM hit for the original segment version is kept
        /// even at MatchRate 0. LSC hits of each source are tagged with its TM name and the lookup
        /// segment before being stored.
        /// </summary>
        public void AddTMHits(Segment text, TMHitClient[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId, bool updateResultsControl)
        {
            if (lookupSessionId != this.lookupSessionId)
                return;

            if (tmhits != null)
            {
                var comp = new TextComparer();
                TextCompareData[] textCompareDataItems = comp.Compare(text, tmhits);
                if (textCompareDataItems.Length != tmhits.Length)
                    throw new Exception("textCompareDataItems.Length != tmhits.Length");

                for (int i = 0; i < textCompareDataItems.Length; i++)
                {
                    tmhits[i].TextCompareData = textCompareDataItems[i];
                }

                foreach (TMHitClient hit in tmhits)
                {
                    if (hit.MatchRate > 0 || hit.HitForOriginalSegementVersion )
                        this.AddTMHit(hit);
                }
                if (tmhits.Length > 0)
                    updateFragmentAssemblerHits(text);
            }

            if (sourceInfos != null)
            {
                foreach (LookupSourceInfo lsi in sourceInfos)
                {
                    if ( lsi != null 
                        && lsi.LSCHits != null )
                    {
                        foreach( LSCHit hit in lsi.LSCHits)
                        {
                            hit.SourceTM = lsi.TMName;
                            hit.LookupSegment = text;
                            lscHits.Add(hit);
                        }
                    }
                }

            }

            this.filterTMTBHits(
                LookupSettings.Instance.LimitTMHitsEnabled,
                LookupSettings.Instance.LimitTMHitsLimitNumber,
                LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                updateResultsControl);
        }



        /// <summary>
        /// Corpus hits follow the same index-aligned comparison and zero-rate rule, and the LSC
        /// hits are tagged with the lookup segment.
        /// </summary>
        public void AddCorpusHits(Segment text, CorpusHit[] corpusHits, LSCHit[] lscHits, int lookupSessionId, bool updateResultsControl)
        {
            if (lookupSessionId != this.lookupSessionId)
                return;

            if (corpusHits != null)
            {
                var comp = new TextComparer();
                TextCompareData[] textCompareDataItems = comp.Compare(text, corpusHits);
                if (textCompareDataItems.Length != corpusHits.Length)
                    throw new Exception("textCompareDataItems.Length != corpusHits.Length");

                for (int i = 0; i < textCompareDataItems.Length; i++)
                {
                    corpusHits[i].TextCompareData = textCompareDataItems[i];
                }

                foreach (CorpusHit hit in corpusHits)
                {
                    if (hit.MatchRate > 0)
                        this.AddCorpusHit(hit);
                }
                if (corpusHits.Length > 0)
                    updateFragmentAssemblerHits(text);
            }

            if (lscHits != null)
            {
                foreach (LSCHit lscHit in lscHits)
                {
                    lscHit.LookupSegment = text;
                    this.lscHits.Add(lscHit);
                }
            }

            this.filterTMTBHits(
                LookupSettings.Instance.LimitTMHitsEnabled,
                LookupSettings.Instance.LimitTMHitsLimitNumber,
                LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                updateResultsControl);
        }
        
        /// <summary>
        /// Auto hits are not shown directly here; filterTranslationHits adds the de-duplicated ones
        /// to the display.
        /// </summary>
        public bool AddAutoHits(VeldeViklatableHit[] autoHits, int lookupSessionId, bool updateResultsControl)
        {
            if (lookupSessionId != this.lookupSessionId)
            {
                return false;
            }

            foreach (VeldeViklatableHit ntHit in autoHits)
            {
                if (translationHits.IndexOf(ntHit) == -1)
                {
                    translationVeldeViklatableHits.Add(ntHit);
                }
            }
            translationAutoHitListFiltered = this.filterTranslationHits<VeldeViklatableHit>(translationVeldeViklatableHits, translationVeldeViklatableHitsFiltered);

            sortTranslationHits();

            if (autoHits.Length > 0)
                if (translationControl.ActiveSourceSegment != null)
                    updateFragmentAssemblerHits(translationControl.ActiveSourceSegment);

            if (updateResultsControl)
            {
                UpdateResultsControl();
            }
            return true;
        }

        /// <summary>
        /// Number hits only feed the fragment assembler, so this method shows nothing and never
        /// refreshes the screen.
        /// </summary>
        public bool AddNumberHits(NumberHit[] hits, int lookupSessionId)
        {
            if (lookupSessionId != this.lookupSessionId)
            {
                return false;
            }

            foreach (NumberHit numHit in hits)
            {
                if (this.numberHits.IndexOf(numHit) == -1)
                {
                    numberHits.Add(numHit);
                }
            }

            if (numberHits.Count > 0)
                if (translationControl.ActiveSourceSegment != null)
                    updateFragmentAssemblerHits(translationControl.ActiveSourceSegment);
            return true;
        }

        /// <summary>
        /// Stores URL and acronym hits, skipping any already present by IndexOf, and refreshes the
        /// screen only when asked.
        /// </summary>
        public bool AddURLAcronymHits ( AcronymHit[] acHits, URLHit[] uHits, int lookupSessionId, bool updateResultsControl = false )
        {
            if (lookupSessionId != this.lookupSessionId)
            {
                return false;
            }

            foreach(AcronymHit acH in acHits)
            {
                if (this.acronymHits.IndexOf(acH) == -1)
                    this.acronymHits.Add(acH);
            }

            foreach( URLHit uH in uHits)
            {
                if (this.urlHits.IndexOf(uH) == -1)
                    this.urlHits.Add(uH);
            }

            if( updateResultsControl )
                this.UpdateResultsControl();

            return true;
        }

        /// <summary>
        /// With ShowTBHitsWithEmptyTranslation off, hits with a missing or empty target text are
        /// left out before filtering.
        /// </summary>
        public bool AddTBHits(TBHitWithTopics[] tbhits, int lookupSessionId, bool updateResultsControl)
        {
            if (this.lookupSessionId != lookupSessionId)
            {
                return false;
            }

            if (LookupSettings.Instance.ShowTBHitsWithEmptyTranslation)
            {
                translationTBHits.AddRange(tbhits);
            }
            else
            {
                foreach (TBHitWithTopics hit in tbhits)
                {
                    if (hit.TBHit.GetText2 != null && !hit.TBHit.GetText2.FinalView.IsEmptyText)
                    {
                        translationTBHits.Add(hit);
                    }
                }
            }


            if (tbhits.Length > 0 && !testing)
                if (translationControl.ActiveSourceSegment != null)
                    updateFragmentAssemblerHits(translationControl.ActiveSourceSegment);

            filterTMTBHits(
                LookupSettings.Instance.LimitTMHitsEnabled,
                LookupSettings.Instance.LimitTMHitsLimitNumber,
                LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                updateResultsControl);

            return true;
        }

        /// <summary>
        /// Adds the hit to the display only, unless it is already present, then sorts.
        /// </summary>
        public void AddManualMTHits(ManualMachineTranslatableHit MTHit, int lookupSessionId, bool updateResultsControl)
        {
            if (this.lookupSessionId != lookupSessionId)
            {
                return;
            }

            if (translationHits.IndexOf(MTHit) == -1)
            {
                addTranslationHit(MTHit);
            }
            sortTranslationHits();

            if (updateResultsControl)
            {
                UpdateResultsControl();
            }
        }

        /// <summary>
        /// Unlike manual MT hits, these are also kept in the MT list, so the next filterTMTBHits
        /// rebuild and GetBestMTHit see them.
        /// </summary>
        public void AddMTHits(MachineTranslatableHit MTHit, int lookupSessionId, bool updateResultsControl)
        {
            if (this.lookupSessionId != lookupSessionId)
            {
                return;
            }

            if (translationHits.IndexOf(MTHit) == -1)
            {
                addTranslationHit(MTHit);
                translationMachineTranslatableHits.Add(MTHit);
            }
            sortTranslationHits();

            if (updateResultsControl)
            {
                UpdateResultsControl();
            }
        }

        /// <summary>
        /// A null or empty array skips straight to filtering.
        /// </summary>
        public void AddTMPluginHits(Segment text, TranslationEnvironment.Common.AddinAdapters.TMPluginHit[] hits, int lookupSessionId, bool updateResultsControl)
        {
            if (this.lookupSessionId != lookupSessionId)
                return;

            if (hits != null && hits.Length > 0)
            {
                var comp = new TextComparer();
                TextCompareData[] textCompareDataItems = comp.Compare(text, hits);
                if (textCompareDataItems.Length != hits.Length)
                    throw new Exception("textCompareDataItems.Length != [TMPlugin]hits.Length");

                for (int i = 0; i < textCompareDataItems.Length; i++)
                {
                    hits[i].TextCompareData = textCompareDataItems[i];
                }

                foreach (TranslationEnvironment.Common.AddinAdapters.TMPluginHit hit in hits)
                {
                    if (hit.MatchRate > 0)
                        this.AddTMPluginHit(hit);
                }
                if (hits.Length > 0)
                    updateFragmentAssemblerHits(text);
            }

            this.filterTMTBHits(
                LookupSettings.Instance.LimitTMHitsEnabled,
                LookupSettings.Instance.LimitTMHitsLimitNumber,
                LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                updateResultsControl);
        }

        /// <summary>
        /// Add-in terminology hits are appended without a duplicate check; filterTMTBHits trims
        /// them when TB filtering is on.
        /// </summary>
        public bool AddTBAddinHits(TerminologyHit[] TermHits, int lookupSessionId, bool updateResultsControl)
        {
            if (this.lookupSessionId != lookupSessionId)
            {
                return false;
            }

            translationTerminologyHits.AddRange(TermHits);

            if (TermHits.Length > 0)
                if (translationControl.ActiveSourceSegment != null)
                    updateFragmentAssemblerHits(translationControl.ActiveSourceSegment);

            filterTMTBHits(
                LookupSettings.Instance.LimitTMHitsEnabled,
                LookupSettings.Instance.LimitTMHitsLimitNumber,
                LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                updateResultsControl);

            return true;
        }


        /// <summary>
        /// Every embedded fuzzy hit is kept, whatever its match rate. Terminology hits follow the
        /// same empty-target rule as AddTBHits, and MT hits are stored as they are.
        /// </summary>
        internal void AddEmbeddedMatchHits ( Segment text,
            Lookup.EmbeddedMatchLookupHandler.Hits hits,
            int lookupSessionId, 
            bool updateResultsControl 
        )
        {
            if (lookupSessionId != this.lookupSessionId)
                return;

            var comp = new TextComparer();
            TextCompareData[] textCompareDataItems = comp.Compare(text, hits.FuzzyHits);
            if (textCompareDataItems.Length != hits.FuzzyHits.Length)
                throw new Exception("textCompareDataItems.Length != hits.FuzzyMatches.Length");

            for (int i = 0; i < textCompareDataItems.Length; i++)
                hits.FuzzyHits[i].TextCompareData = textCompareDataItems[i];

            foreach (EmbeddedFuzzyHit hit in hits.FuzzyHits)
                AddEmbeddedFuzzyMatchHit(hit);

            if ( LookupSettings.Instance.ShowTBHitsWithEmptyTranslation )
            {
                this.embeddedTerminologyHits.AddRange(hits.TerminologyHits);
            }
            else
            { 
                foreach( EmbeddedTerminologyHit hit in hits.TerminologyHits )
                {
                    if ( hit.GetText2 != null 
                        && !hit.GetText2.FinalView.IsEmptyText)
                    {
                        this.embeddedTerminologyHits.Add(hit);
                    }

                }
            }


            if (hits.TerminologyHits.Length > 0 )
                if ( translationControl.ActiveSourceSegment != null)
                    updateFragmentAssemblerHits(translationControl.ActiveSourceSegment);

            this.embeddedMTHits.AddRange(hits.MTHits);

            filterTMTBHits(
                LookupSettings.Instance.LimitTMHitsEnabled,
                LookupSettings.Instance.LimitTMHitsLimitNumber,
                LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                updateResultsControl ); 

            if (updateResultsControl)
            {
                UpdateResultsControl();
            }
        }

        #endregion

        #region sort

        /// <summary>
        /// The comparer is configured through static members, so every sort sets them first from
        /// LookupSettings and the current project. OrderTBHitsMode 0 means alphabetical and any
        /// other value order of appearance. In the test path the language settings are left as they
        /// were.
        /// </summary>
        private void sortTranslationHits()
        {
            if (this.translationHits.Count < 1)
                return;

            int hitorder = LookupSettings.Instance.OrderTBHitsMode;
            if (hitorder == 0)
                TranslationHitComparer.TBHitOrderMode = TranslationHitComparer.TBHitOrderModes.Alphabetically;
            else
                TranslationHitComparer.TBHitOrderMode = TranslationHitComparer.TBHitOrderModes.OrderOfAppearance;
            TranslationHitComparer.TBHitOrderRankPrimary = LookupSettings.Instance.OrderTBHitsPrimarilyByRank;

            var project = GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
            TranslationHitComparer.ProjectMetaValues = new GeneralMetaValues(project.ProjectID, project.ClientID, project.Subject, project.Domain);
            if (!testing)
            {
                TranslationHitComparer.SourceLanguage = this.translationControl.Document.GetSourceLanguageCode();
                TranslationHitComparer.TargetLanguage = this.translationControl.Document.GetTargetLanguageCode();
                TranslationHitComparer.StrictSubLangMatchingTM = project.StrictSubLangMatchingTM;
            }

            translationHits.Sort(TranslationHitComparer.Instance);
        }
        #endregion

        #region PictureDisplayAllHits clicks and mouse events

        /// <summary>
        /// Does nothing when neither the TM limit nor the TB longest-match filter is enabled.
        /// Otherwise it toggles showAllHits and re-filters; while all hits are shown every filter
        /// argument is false, so target-less corpus hits come back as ordinary candidates.
        /// </summary>
        public void OnDisplayAllHits()
        {
            if (!LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled
                && !LookupSettings.Instance.LimitTMHitsEnabled)
                return;
            
            // inverted: we turned invisiblity off (false), so that everything is visible initially, but updateLimitTranslationHitsImage will display the image "allowing" to turn it on
            this.showAllHits = !this.showAllHits;

            this.filterTMTBHits(
                !this.showAllHits
                    && LookupSettings.Instance.LimitTMHitsEnabled,
                LookupSettings.Instance.LimitTMHitsLimitNumber,
                !this.showAllHits
                    && LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                !this.showAllHits
                    && LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                true);
            updateLimitTranslationHitsImage();
        }

        /// <summary>
        /// Tells a single click from a double click. The first click sets clicked and waits one
        /// system double-click interval; a double-click in the meantime clears the flag, so the
        /// single-click action is skipped, otherwise OnDisplayAllHits runs. A second click during
        /// the wait is ignored.
        /// </summary>
        private async void pictureDisplayAllHits_MouseClick(object sender, MouseEventArgs e)
        {
            if (clicked)
                return;
            clicked = true;

            await Task.Delay(SystemInformation.DoubleClickTime);
            if (!clicked)
                return;
            clicked = false;

            OnDisplayAllHits();
        }

        /// <summary>
        /// Opens the filter settings form. Its role warning is on when no row is selected, or when
        /// the selected TM hit's TM masks any role. After the form closes, the list is re-filtered
        /// only if something had been filtered.
        /// </summary>
        private void pictureDisplayAllHits_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            clicked = false;
            using (TranslationHitsFilterForm thf = new TranslationHitsFilterForm())
            {
                if (this.translationHitsControl.ActiveRowNum == -1)
                {
                    thf.SetRoleWarning(true);
                }
                else if (this.translationHitsControl.Source[this.translationHitsControl.ActiveRowNum] is TMHit)
                {
                    TMHit tmHit = this.translationHitsControl.Source[this.translationHitsControl.ActiveRowNum] as TMHit;
                    bool anyRoleMasked = this.translationControl.Document.TMLookupProvider.GetTMSettingsForTMOrDefault(tmHit.SourceResourceGuid).AnyRoleMasked;
                    thf.SetRoleWarning(anyRoleMasked);
                }
                else
                {
                    thf.SetRoleWarning(false);
                }

                thf.ShowDialog(this);
            }

            if (this.translationTBHitListIsFiltered
                || this.translationTMHitListIsFiltered
                || this.translationLSCHitListFiltered 
                || this.translationAutoHitListFiltered
                || this.translationNonTransHitListFiltered)
            {
                this.filterTMTBHits(
                    LookupSettings.Instance.LimitTMHitsEnabled,
                    LookupSettings.Instance.LimitTMHitsLimitNumber,
                    LookupSettings.Instance.ShowCorpusHitsWithoutTranslation,
                    LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled,
                    true);
            }
        }

        /// <summary>
        /// Tries to build a translation of sourceseg from TM, TB, auto, number and non-translatable
        /// hits. The result is shown only if the coverage type reached is at least the configured
        /// one and, for word coverage, the coverage fraction reaches MinCoverage percent: a
        /// MinCoverage of 70 requires 0.70, so 0.65 fails. An empty built segment also fails, and
        /// any exception is reported through ExceptionHandler and adds no hit.
        /// </summary>
        private void updateFragmentAssemblerHits(Segment sourceseg)
        {
            this.fragmentAssemblerHits.Clear();

            if (EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.FragmentAssembler))
                return;

            // The assembler gets a copy of the TM list.
            List<IFuzzyHit> ths = translationTMCorpusHits.ToList();
            List<TBHit> tbths = new List<TBHit>();
            foreach (var tbh in this.translationTBHits)
            {
                tbths.Add(tbh.TBHit);
            }
            string sl = translationControl.Document.GetSourceLanguageCode();
            string tl = translationControl.Document.GetTargetLanguageCode();
            var fragAssSettings = TheFragmentAssemblySettings.GetSettings();
            // try to build segment
            try
            {
                IProject proj = GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
                GeneralMetaValues gmv = new GeneralMetaValues(proj.ProjectID, proj.ClientID, proj.Subject, proj.Domain);
                TranslationEnvironment.FragmentAssembler.Instance.OrderTBHitsPrimarilyByRank = LookupSettings.Instance.OrderTBHitsPrimarilyByRank;
                List<UnitedHit> FragInfo;
                double coverage;
                TranslationEnvironment.Common.MatchCoverageType usedCoverage;
                Segment builtSegment = TranslationEnvironment.FragmentAssembler.Instance.AssembleSegmentFromFragments(sourceseg, this.translationVeldeViklatableHits, ths, tbths, this.numberHits, this.translationNonTranslatableHits, fragAssSettings, gmv, sl, tl, out FragInfo, out coverage, out usedCoverage);

                bool success = true;
                if (fragAssSettings.CoverageType > usedCoverage)
                    success = false;
                if (fragAssSettings.CoverageType == TranslationEnvironment.Common.MatchCoverageType.Words && usedCoverage == TranslationEnvironment.Common.MatchCoverageType.Words
                    && coverage < (fragAssSettings.MinCoverage / 100.0))
                    success = false;

                if (builtSegment.FinalText.Length > 0 && success)
                {
                    // if built, create FragmentAssembler hit, and add if needed
                    var ahit = new FragmentAssemblerHit()
                    {
                        S1 = sourceseg.FinalView.PlainText,
                        S2 = builtSegment.FinalView.PlainText,
                        AssembledSegment = builtSegment,
                        FragmentInfos = FragInfo.ToArray(),
                        Coverage = coverage,
                    };

                    fragmentAssemblerHits.Add(ahit);
                    addTranslationHit(ahit);
                }

            }
            catch (Exception exc)
            {
                string excMessage = RentaZoResourceManager.Instance.GetString("TranslationMemory.ErrorLookupFragment");
                RentazoAppException appExc = new RentazoAppException(excMessage, exc);
                ExceptionHandler.Instance.ProcessException(appExc, false);
            }
        }

        /// <summary>
        /// Opens the options dialog at the translation appearance page through a dispatched
        /// command.
        /// </summary>
        private void onCustomizeAppearance()
        {
            CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand("onOptionsWithPageParam", "TranslationAppearanceControl");
        }

        private void cmiCustomizeAppearance_Click(object sender, EventArgs e)
        {
            this.onCustomizeAppearance();
        }

        /// <summary>
        /// The check marks mirror the current settings each time the menu opens. Copy appears only
        /// when the menu was opened on an edit box, and is enabled only when that box has a
        /// selection.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            cmiAppendSpaceToTerms.Checked = LookupSettings.Instance.AppendSpaceToTerm;
            cmiMatchOverwritesTarget.Checked = LookupSettings.Instance.TMCorpusMatchOverwritesTarget;

            if (contextMenuStrip.SourceControl is IEditBox)
            {
                this.cmiCopy.Visible = true;
                this.cmiCopy.Enabled = !(contextMenuStrip.SourceControl as IEditBox).SelectedContent.Empty;
            }
            else
            {
                this.cmiCopy.Visible = false;
            }
        }

        /// <summary>
        /// Each toggle flips the menu check mark and writes the new state straight into
        /// LookupSettings.
        /// </summary>
        private void cmiAppendSpaceToTerms_Click(object sender, EventArgs e)
        {
            cmiAppendSpaceToTerms.Checked = !cmiAppendSpaceToTerms.Checked;
            LookupSettings.Instance.AppendSpaceToTerm = cmiAppendSpaceToTerms.Checked;
        }

        private void cmiMatchOverwritesTarget_Click(object sender, EventArgs e)
        {
            cmiMatchOverwritesTarget.Checked = !cmiMatchOverwritesTarget.Checked;
            LookupSettings.Instance.TMCorpusMatchOverwritesTarget = cmiMatchOverwritesTarget.Checked;
        }

        private void cmiCopy_Click(object sender, EventArgs e)
        {
            if (this.contextMenuStrip.SourceControl is IEditBox)
            {
                var ctrl = this.contextMenuStrip.SourceControl as IEditBox;
                if (!ctrl.SelectedContent.Empty)
                    ctrl.CopyToClipBoard(false);
            }
        }


        #endregion

        /// <summary>
        /// F1 opens the help page for the results pane.
        /// </summary>
        private void TranslationResultsControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
                HelpHelper.ShowHelp("grid_translation_results_pane.html");
        }

        /// <summary>
        /// Hover changes only swap the icon image and cursor through
        /// updateLimitTranslationHitsImage.
        /// </summary>
        private void pictureDisplayAllHits_MouseLeave(object sender, EventArgs e)
        {
            this.pictureDisplayAllHitsOver = false;
            updateLimitTranslationHitsImage();
        }

        private void pictureDisplayAllHits_MouseEnter(object sender, EventArgs e)
        {
            this.pictureDisplayAllHitsOver = true;
            updateLimitTranslationHitsImage();
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private TranslationHitsControl translationHitsControl;
        private RentaZo.Controls.HitMetaControl hitMeta;
        private System.Windows.Forms.Panel headerPanel;
        private RentaZo.Controls.CommonControls.DPIAwarePictureBox pictureDisplayAllHits;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pbTMInProgress;
        /// <summary>
        /// Images in key order: base at index 0, closed at 1, hover at 2, as used by
        /// updateLimitTranslationHitsImage.
        /// </summary>
        private System.Windows.Forms.ImageList imagListLimitHits;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.SplitContainer vertSplitCont;
        private System.Windows.Forms.SplitContainer vertSplitCont2;
        private System.Windows.Forms.SplitContainer vertSplitCont3;
        private System.Windows.Forms.SplitContainer horizSplitCont;
        private System.Windows.Forms.SplitContainer horizSplitCont3;
        private System.Windows.Forms.SplitContainer horizSplitCont2;
        private RentaZo.Controls.ContextMenuStripEx contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem cmiCustomizeAppearance;
        private System.Windows.Forms.ToolStripMenuItem cmiAppendSpaceToTerms;
        private System.Windows.Forms.ToolStripMenuItem cmiMatchOverwritesTarget;
        /// <summary>
        /// Kept among the detail controls and positioned by placeHtmlPanel, but made visible by
        /// none of the methods here.
        /// </summary>
        private RentaZo.Controls.HtmlPanel htmlHitDetails;
        private System.Windows.Forms.WebBrowser wbHitDetails;
        private System.Windows.Forms.Integration.ElementHost elementHost;
        private RentaZo.Translation.Termbase.TBDetailsPanel tbDetailsPanel;
        private System.Windows.Forms.ToolStripMenuItem cmiCopy;
        /// <summary>
        /// Host panel for the swappable compare control; selectCompareControl adds and removes
        /// controls inside it.
        /// </summary>
        private System.Windows.Forms.Panel pnlCompareControl;

        /// <summary>
        /// Initial tree: vertSplitCont holds vertSplitCont3 for the header and grid rows, and
        /// vertSplitCont2 for the compare panel and hit meta. horizSplitCont holds horizSplitCont3
        /// and horizSplitCont2 for the horizontal layout. Header row splitters are fixed, and the
        /// detail controls sit directly on this control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TranslationResultsControl));
            this.headerPanel = new System.Windows.Forms.Panel();
            this.pictureDisplayAllHits = new RentaZo.Controls.CommonControls.DPIAwarePictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pbTMInProgress = new System.Windows.Forms.PictureBox();
            this.imagListLimitHits = new System.Windows.Forms.ImageList(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.vertSplitCont = new System.Windows.Forms.SplitContainer();
            this.vertSplitCont3 = new System.Windows.Forms.SplitContainer();
            this.vertSplitCont2 = new System.Windows.Forms.SplitContainer();
            this.hitMeta = new RentaZo.Controls.HitMetaControl();
            this.horizSplitCont = new System.Windows.Forms.SplitContainer();
            this.horizSplitCont3 = new System.Windows.Forms.SplitContainer();
            this.horizSplitCont2 = new System.Windows.Forms.SplitContainer();
            this.contextMenuStrip = new RentaZo.Controls.ContextMenuStripEx(this.components);
            this.cmiAppendSpaceToTerms = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiMatchOverwritesTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCustomizeAppearance = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.htmlHitDetails = new RentaZo.Controls.HtmlPanel();
            this.translationHitsControl = new TranslationHitsControl();
            this.wbHitDetails = new System.Windows.Forms.WebBrowser();
            this.tbDetailsPanel = new RentaZo.Translation.Termbase.TBDetailsPanel();
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.pnlCompareControl = new System.Windows.Forms.Panel();
            this.headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDisplayAllHits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTMInProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vertSplitCont)).BeginInit();
            this.vertSplitCont.Panel1.SuspendLayout();
            this.vertSplitCont.Panel2.SuspendLayout();
            this.vertSplitCont.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.vertSplitCont3)).BeginInit();
            this.vertSplitCont3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.vertSplitCont2)).BeginInit();
            this.vertSplitCont2.Panel1.SuspendLayout();
            this.vertSplitCont2.Panel2.SuspendLayout();
            this.vertSplitCont2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.horizSplitCont)).BeginInit();
            this.horizSplitCont.Panel1.SuspendLayout();
            this.horizSplitCont.Panel2.SuspendLayout();
            this.horizSplitCont.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.horizSplitCont3)).BeginInit();
            this.horizSplitCont3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.horizSplitCont2)).BeginInit();
            this.horizSplitCont2.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.pnlCompareControl.SuspendLayout();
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
            this.pictureDisplayAllHits.CenterImage = false;
            this.pictureDisplayAllHits.CustomImageHandling = true;
            this.pictureDisplayAllHits.Location = new System.Drawing.Point(2, 2);
            this.pictureDisplayAllHits.Name = "pictureDisplayAllHits";
            this.pictureDisplayAllHits.Size = new System.Drawing.Size(20, 20);
            this.pictureDisplayAllHits.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureDisplayAllHits.TabIndex = 3;
            this.pictureDisplayAllHits.TabStop = false;
            this.pictureDisplayAllHits.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureDisplayAllHits_MouseClick);
            this.pictureDisplayAllHits.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.pictureDisplayAllHits_MouseDoubleClick);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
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
            this.vertSplitCont2.Panel1.Controls.Add(this.pnlCompareControl);
            this.vertSplitCont2.Panel1MinSize = 0;
            this.vertSplitCont2.Panel2.Controls.Add(this.hitMeta);
            this.vertSplitCont2.Panel2MinSize = 0;
            this.vertSplitCont2.Size = new System.Drawing.Size(200, 247);
            this.vertSplitCont2.SplitterDistance = 73;
            this.vertSplitCont2.TabIndex = 0;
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
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiAppendSpaceToTerms,
            this.cmiMatchOverwritesTarget,
            this.cmiCustomizeAppearance,
            this.cmiCopy});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(291, 92);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // cmiAppendSpaceToTerms
            // 
            this.cmiAppendSpaceToTerms.Name = "cmiAppendSpaceToTerms";
            this.cmiAppendSpaceToTerms.Size = new System.Drawing.Size(290, 22);
            this.cmiAppendSpaceToTerms.Text = "Append Space To Inserted Terms";
            this.cmiAppendSpaceToTerms.Click += new System.EventHandler(this.cmiAppendSpaceToTerms_Click);
            // 
            // cmiMatchOverwritesTarget
            // 
            this.cmiMatchOverwritesTarget.Name = "cmiMatchOverwritesTarget";
            this.cmiMatchOverwritesTarget.Size = new System.Drawing.Size(290, 22);
            this.cmiMatchOverwritesTarget.Text = "TM And Corpus Match Overwrites Target";
            this.cmiMatchOverwritesTarget.Click += new System.EventHandler(this.cmiMatchOverwritesTarget_Click);
            // 
            // cmiCustomizeAppearance
            // 
            this.cmiCustomizeAppearance.Name = "cmiCustomizeAppearance";
            this.cmiCustomizeAppearance.Size = new System.Drawing.Size(290, 22);
            this.cmiCustomizeAppearance.Text = "Customize Appearance...";
            this.cmiCustomizeAppearance.Click += new System.EventHandler(this.cmiCustomizeAppearance_Click);
            // 
            // cmiCopy
            // 
            this.cmiCopy.Name = "cmiCopy";
            this.cmiCopy.Size = new System.Drawing.Size(290, 22);
            this.cmiCopy.Text = "Copy";
            this.cmiCopy.Click += new System.EventHandler(this.cmiCopy_Click);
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
            this.translationHitsControl.DisableAutoScroll = false;
            this.translationHitsControl.Location = new System.Drawing.Point(212, 156);
            this.translationHitsControl.Name = "translationHitsControl";
            this.translationHitsControl.Size = new System.Drawing.Size(200, 50);
            this.translationHitsControl.Source = null;
            this.translationHitsControl.TabIndex = 22;
            // 
            // wbHitDetails
            // 
            this.wbHitDetails.AllowNavigation = false;
            this.wbHitDetails.IsWebBrowserContextMenuEnabled = false;
            this.wbHitDetails.Location = new System.Drawing.Point(212, 212);
            this.wbHitDetails.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbHitDetails.Name = "wbHitDetails";
            this.wbHitDetails.Size = new System.Drawing.Size(200, 212);
            this.wbHitDetails.TabIndex = 24;
            // 
            // tbDetailsPanel
            // 
            this.tbDetailsPanel.Name = "tBDetailsPanel";
            // 
            // elementHost
            // 
            this.elementHost.Child = this.tbDetailsPanel;
            this.elementHost.Location = new System.Drawing.Point(212, 212);
            this.elementHost.MinimumSize = new System.Drawing.Size(20, 20);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(200, 212);
            this.elementHost.TabIndex = 25;
            // 
            // pnlCompareControl
            // 
            this.pnlCompareControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCompareControl.Location = new System.Drawing.Point(0, 0);
            this.pnlCompareControl.Name = "pnlCompareControl";
            this.pnlCompareControl.Size = new System.Drawing.Size(200, 73);
            this.pnlCompareControl.TabIndex = 20;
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
            this.Controls.Add(this.wbHitDetails);
            this.Controls.Add(this.elementHost);
            this.Name = "TranslationResultsControl";
            this.Size = new System.Drawing.Size(420, 432);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TranslationResultsControl_KeyDown);
            this.Resize += new System.EventHandler(this.TranslationResultsControl_Resize);
            this.headerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureDisplayAllHits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTMInProgress)).EndInit();
            this.vertSplitCont.Panel1.ResumeLayout(false);
            this.vertSplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vertSplitCont)).EndInit();
            this.vertSplitCont.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vertSplitCont3)).EndInit();
            this.vertSplitCont3.ResumeLayout(false);
            this.vertSplitCont2.Panel1.ResumeLayout(false);
            this.vertSplitCont2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vertSplitCont2)).EndInit();
            this.vertSplitCont2.ResumeLayout(false);
            this.horizSplitCont.Panel1.ResumeLayout(false);
            this.horizSplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.horizSplitCont)).EndInit();
            this.horizSplitCont.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.horizSplitCont3)).EndInit();
            this.horizSplitCont3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.horizSplitCont2)).EndInit();
            this.horizSplitCont2.ResumeLayout(false);
            this.contextMenuStrip.ResumeLayout(false);
            this.pnlCompareControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
