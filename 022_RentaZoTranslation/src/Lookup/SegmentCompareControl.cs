using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls._Client_;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.WPF.Configuration.CompareBox;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.CoreStructures.DocElements.ChangeTracking;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Gui;
using MouseSB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Translation.Lookup
{
	[NonLocalized]
    /// <summary>
    /// This class is used to show the relatively short and simple compare view in the Lookup Results window.
    /// Note that although the complicated one in "Compare.exe" is derived from the same base class,
    /// this one isn't used by it.
    /// </summary>
    public class SegmentCompareControl : SegmentCompareControlBase, ISB
    {
        #region fields

        /// <summary>
        /// The current source edit box.
        /// </summary>
        private IEditBox ebCurrentSource;

        /// <summary>
        /// The hit source edit box.
        /// </summary>
        private IEditBox ebHitSource;

        /// <summary>
        /// The hit target edit box.
        /// </summary>
        private IEditBox ebHitTarget;

        /// <summary>
        /// Is the source segment RTL?
        /// </summary>
        private bool isSourceRTL;

        /// <summary>
        /// Is the target segment RTL?
        /// </summary>
        private bool isTargetRTL;

        /// <summary>
        /// The language pair.
        /// </summary>
        private LanguagePair languagePair;

        /// <summary>
        /// The control showing the meta data of the hit. Its owner actually.
        /// </summary>
        private HitMetaControl hitMeta;

        /// <summary>
        /// Maps hit type names to edit box highlight types.
        /// </summary>
        private Dictionary<string, int> hitNameHLTypeMapping;

        private SBH _sbh;

        private CommandControlMessageFilter messageFilter;
        private Orientation statusControlOrientation = Orientation.Vertical;

        private Timer customizeCompareBoxNotificationTimer = new Timer();

        private bool isBalloonVisible;
        private bool showBalloon;

        private ElementHost ehCustomizeCompareBoxMessage;
        private CustomizeCompareBoxMessageControl customizeCompareBoxMessage;

        private IContainer components = null;
        private Panel pnlTarget;
        private Panel pnlMatch;
        private Panel pnlCurrent;
        private Panel pnlMain;
        private TableLayoutPanel tlpHorizontal;
        private TableLayoutPanel tlpVertical;
        private Panel pnlHitMeta;
        #endregion

        #region ctor

        /// <summary>
        /// Constructor to create the control.
        /// </summary>
        public SegmentCompareControl(bool showPopup = true)
        {
            this.InitializeComponent();

            // In the designer no edit boxes, filter, timer or mapping are created, and later calls
            // rely on those fields.
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            this.showBalloon = showPopup;

            this.MouseMove += new MouseEventHandler(this.onMouseMove);

            // The stacked layout is the starting state, which matches the default value of
            // statusControlOrientation.
            this.setVerticalLayout();
            // Maps the creator type names of highlights to edit box highlight type numbers. The
            // three term hit kinds share 0, TMHit and LSCHit share 13, and AcronymHit uses 12.
            // createDummyHitForUnitedHit only creates types whose names appear here.
            this.hitNameHLTypeMapping = new Dictionary<string, int>
			{
				{
					"TBHit",
					0
				},
				{
					"TerminologyHit",
					0
				},
				{
					"EmbeddedTerminologyMatch",
					0
				},
				{
					"VeldeViklatableHit",
					1
				},
				{
					"NonTranslatableHit",
					2
				},
				{
					"TMHit",
					13
				},
				{
					"AcronymHit",
					12
				},
				{
					"LSCHit",
					13
				}
			};

            this._sbh = new SBH(this);
            // Mouse wheel messages are routed through onFilteredMouseWheelEvent so the edit box
            // under the cursor scrolls.
            this.messageFilter = new CommandControlMessageFilter(this, this.onFilteredMouseWheelEvent);
            this.configureCustomizeCompareBoxNotificationTimer();
        }

        #endregion

        #region public

        /// <summary>
        /// Component initialization.
        /// </summary>
        /// <param name="lp"></param>
        public override void Initialize(LanguagePair lp)
        {
            this.isSourceRTL = LanguageData.IsRTL(lp.Source);
            this.isTargetRTL = LanguageData.IsRTL(lp.Target);
            this.languagePair = lp;
            // init all the components required to show the digest control
            this.initializeEditBoxes(lp);

            // Initialize can run more than once, but only one message host is ever added to
            // pnlMain.
            if (this.ehCustomizeCompareBoxMessage == null)
            {
                // This depends on pnlMain and pnlMatch already having sizes, so it has to run
                // after InitializeComponent.
                configureCustomizeCompareBoxNotificationHost();
            }
        }


        /// <summary>
        /// Vertical orientation shows the segment compare panel. Horizontal shows hit meta info.
        /// </summary>
        public override Orientation Orientation
        {
            get
            {
                return this.statusControlOrientation;
            }
        }

        /// <summary>
        /// Hides the notifications when the user opens the configuration window.
        /// We don't want overlapping windows.
        /// </summary>
        internal override void CloseNotifications()
        {
            this.showBalloon = false;
            this.customizeCompareBoxMessage?.Close();
            this.isBalloonVisible = false;
        }

        /// <summary>
        /// Re-enables the notifications when the preferences are saved.
        /// </summary>
        internal override void ShowNotifications()
        {
            this.showBalloon = true;
            this.reopenMessage();
        }

        /// <summary>
        /// Sets the compare control orientation to vertical (ignoring parameters if any), a.k.a. shows the segment compare panel.
        /// </summary>
        public override void SetVerticalOrientation()
        {
            this.statusControlOrientation = Orientation.Vertical;

            // The old meta control is detached from the panel before the reference is dropped, so
            // it does not stay visible in the hidden side-by-side layout.
            if (this.hitMeta != null && this.pnlHitMeta.Contains(hitMeta))
            {
                this.pnlHitMeta.Controls.Remove(hitMeta);
            }
            this.hitMeta = null;

            this.setVerticalLayout();
        }

        /// <summary>
        /// Sets the compare control orientation to horizontal, a.k.a. shows the hit meta info.
        /// </summary>
        public override void SetHorizontalOrientation(HitMetaControl hitMeta)
        {
            this.statusControlOrientation = Orientation.Horizontal;

            // The previous meta control is removed before the new one is stored. Otherwise
            // setHorizontalLayout would add the new one next to it.
            if (this.pnlHitMeta.Contains(this.hitMeta))
            {
                this.pnlHitMeta.Controls.Remove(this.hitMeta);
            }
            this.hitMeta = hitMeta;
            this.setHorizontalLayout();
        }

        /// <summary>
        /// Update the display with the Source, HitSource, and HitTarget segments.
        /// </summary>
        /// <param name="currentSource"></param>
        /// <param name="hitSource"></param>
        /// <param name="hitTarget"></param>
        public void UpdateSegments(Segment currentSource, Segment hitSource, Segment hitTarget, bool showSourceDifferences = true)
        {
            Segment ncs = currentSource ?? Segment.Empty;
            Segment nhs = hitSource ?? Segment.Empty;
            Segment nht = hitTarget ?? Segment.Empty;

            // LSC hits and the empty/no-hit case pass false, so their hit source is shown without
            // diff markup.
            if (showSourceDifferences) // so we don't show differences for LSC hits
            {
                try
                {
                    // The diff is built from the hit source against the current source, and the
                    // result replaces the hit source. If it throws, the plain hit source is shown
                    // instead.
                    Segment nhsdiff = SegmentComparer.GenerateDiff(nhs, ncs);
                    nhs = nhsdiff;
                }
                catch (Exception ex)
                {
                    // It is not great but the compare control shouldn't crash because of an exception
                    // when generating segment diff
                    Log.WriteError("Failed to generate segment diff in compare control.", ex);
                }
            }

            // clear the segment compare highlight
            this.clearAllHighlights();

            this.setContent(this.ebCurrentSource, ncs, this.isSourceRTL);
            this.setContent(this.ebHitSource, nhs, this.isSourceRTL);
            this.setContent(this.ebHitTarget, nht, this.isTargetRTL);
        }

        /// <summary>
        /// Update the display with the specified hits as additional information.
        /// </summary>
        /// <param name="currentSource">The current source segment to show.</param>
        /// <param name="hit">The hit.</param>
        public override void UpdateHit(Segment currentSource, ITextPairProvider hit)
        {
            // A missing hit clears the match boxes but keeps the current source, and it does not
            // start the tip timer.
            if (hit == null)
            {
                this.UpdateSegments(currentSource, Segment.Empty, Segment.Empty, false);
            }
            else if (hit is LSCHit)
            {
                this.updateLSCContent(currentSource, hit as LSCHit);
            }
            else if (hit is FragmentAssemblerHit)
            {
                this.updateFragmentAssemblyContent(currentSource, hit as FragmentAssemblerHit);
            }
            else if (hit is PatchedHit)
            {
                this.updatePatchedMatchContent(currentSource, hit as PatchedHit);
            }
            else
            {
                // Any other hit shows its text pair, with the source diffed against the current
                // segment.
                this.UpdateSegments(currentSource, hit.GetText1, hit.GetText2, true);
            }

            // Start a timer if the balloon isn't already visible or the timer
            // isn't already running and we actually show a hit
            if (hit != null && !this.isBalloonVisible && !this.customizeCompareBoxNotificationTimer.Enabled)
            {
                this.customizeCompareBoxNotificationTimer.Start();
            }
        }

        /// <summary>
        /// Clears all edit boxes.
        /// </summary>
        public override void Clear()
        {
            UpdateSegments(Segment.Empty, Segment.Empty, Segment.Empty);
        }

        #endregion

        #region private

        /// <summary>
        /// Sets the content of an edit box.
        /// </summary>
        /// <param name="editBox"></param>
        /// <param name="content"></param>
        /// <param name="isRTL"></param>
        private void setContent(IEditBox editBox, Segment content, bool isRTL)
        {
            // A null user ordering is passed, and the remaining flags stay false because these
            // boxes are read-only views.
            editBox.SetContent(SegmentConverter.Segment2Content(content, (UsersOrderByEditTime)null), isRTL, false, false, false);
        }

        /// <summary>
        /// Updates the display with an LSC hit.
        /// </summary>
        private void updateLSCContent(Segment ls, LSCHit lscHit)
        {
            this.clearAllHighlights();
            // For LSC hits only the current source is shown, and both match boxes are emptied.
            this.UpdateSegments(ls, Segment.Empty, Segment.Empty, false);

            // If the current source is null, the current box is empty and there is no range to
            // mark.
            if (ls == null)
            {
                return; // nothing to do
            }

            // use an LSC highlight - pretend it is an "LSCHit" highlight
            Highlight srcHL = new Highlight(lscHit, lscHit.RangeInSource.Start, lscHit.RangeInSource.Length);
            this.ebCurrentSource.AppendHLList(SegmentConverter.GetNEHLArray(new Highlight[] { srcHL }, this.hitNameHLTypeMapping));
        }

        /// <summary>
        /// Updates the display with a fragment assembly.
        /// </summary>
        private void updateFragmentAssemblyContent(Segment current, FragmentAssemblerHit fh)
        {
            // clear the segment compare highlight
            this.clearAllHighlights();
            // The current segment is shown in the match source box too, because fragment ranges
            // refer to it. The target box shows the assembled segment.
            this.UpdateSegments(current, current, fh.AssembledSegment, false);

            List<Highlight> sourceHighlights = new List<Highlight>();
            List<Highlight> targetHighlights = new List<Highlight>();

            foreach (UnitedHit hit in fh.FragmentInfos)
            {
                // compute the source and target highlights
                Highlight hls = convertUnitedHitToHighlight(hit, true);
                Highlight hlt = convertUnitedHitToHighlight(hit, false);
                if (hls != null)
                {
                    sourceHighlights.Add(hls);
                }
                if (hlt != null)
                {
                    targetHighlights.Add(hlt);
                }
            }

            // go over the two highlight collections, map them to the change tracked state ranges if needed
            if (current != null)
            {
                // The fragment ranges refer to the final text. When the shown segment carries
                // tracked insertions or deletions, each range is converted to its change-tracked
                // position so it covers the same characters.
                if (this.ebHitSource.Segment.HasInsertionsOrDeletions)
                {
                    for (int i = 0; i < sourceHighlights.Count; i++)
                    {
                        Highlight hl = sourceHighlights[i];
                        CharRange mappedRange = this.ebHitSource.Segment.FinalRange2ChangeTrackedRange(IntRange.CreateFromStartLength(hl.Start.Value, hl.Length));
                        sourceHighlights[i] = new Highlight(hl.Creator, mappedRange.Start, mappedRange.Length);
                    }
                }
                this.ebHitSource.AppendHLList(SegmentConverter.GetNEHLArray(sourceHighlights.ToArray(), this.hitNameHLTypeMapping));
            }

            this.ebHitTarget.AppendHLList(SegmentConverter.GetNEHLArray(targetHighlights.ToArray(), this.hitNameHLTypeMapping));
        }

        /// <summary>
        /// Updates the display with a patched match.
        /// </summary>
        private void updatePatchedMatchContent(Segment ls, PatchedHit ph)
        {
            // clear the segment compare highlight is handled in the updateSegments method called here
            this.UpdateSegments(ls, ph.GetText1, ph.PatchedTarget, true);

            List<Highlight> targetReplacementHls = new List<Highlight>();

            // loop over options in "Options"
            foreach (KeyValuePair<int, List<PatchedHit.Option>> pair in ph.Options)
            {
                // loop over the hits in the alternatives list
                foreach (PatchedHit.Option opt in pair.Value)
                {
                    UnitedHit hit = opt.Hit;

                    // generate just the target highlights, ignore the source ones
                    if (hit.StartPosInAssembledSegment >= 0)
                    {
                        Highlight hlt = convertUnitedHitToHighlight(hit, false);
                        if (hlt != null)
                        {
                            targetReplacementHls.Add(hlt);
                        }
                    }
                }
            }

            this.ebHitTarget.AppendHLList(SegmentConverter.GetNEHLArray(targetReplacementHls.ToArray(), this.hitNameHLTypeMapping));
        }

        /// <summary>
        /// Converts an united hit info into an edit box highlight. Straightforward...
        /// </summary>
        /// <param name="hit">The united hit.</param>
        /// <param name="source">true to generate the source highlight, false to generate the target highlight.</param>
        private Highlight convertUnitedHitToHighlight(UnitedHit hit, bool source)
        {
            IHighlightSource hls = null;

            // Source highlights use positions in the source segment. Target highlights use
            // positions in the assembled segment.
            int posInSegment = source ? hit.StartPosInSourceSegment : hit.StartPosInAssembledSegment;
            int hlLenInSegment = source ? hit.LengthInSourceSegment : hit.LengthInAssembledSegment;

            // Non-translatable hits only ever get a source highlight.
            if (!source && hit.OriginalHitType == UnitedHit.HitType.NonTranslatable) // this has no target side so we don't need it
            {
                return null;
            }

            // Hit kinds without a matching dummy type return null, and their fragments get no
            // highlight.
            hls = createDummyHitForUnitedHit(hit, posInSegment, hlLenInSegment);
            if (hls != null)
            {
                return new Highlight(hls, posInSegment, hlLenInSegment);
            }
            return null;
        }

        /// <summary>
        /// Creates a dummy hit out of an an united hit entity.
        /// </summary>
        private IHighlightSource createDummyHitForUnitedHit(UnitedHit hit, int start, int length)
        {
            if (hit.OriginalHitType == UnitedHit.HitType.VeldeViklatable)
            {
                return new VeldeViklatableHit(hit.S1, hit.S2, start, length);
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.NonTranslatable)
            {
                return new NonTranslatableHit(hit.S2, start);
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.Term)
            {
                // Only hit.S1, hit.S2, the language codes, the match rate and the range carry
                // data. The other arguments are filler.
                return new TBHit(null, languagePair.Source.LangCode, 0, hit.S1, languagePair.Target.LangCode, 0, hit.S2, hit.MatchRate, start, length);
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.TMIdentical100 || hit.OriginalHitType == UnitedHit.HitType.TMIdenticalPerfect)
            {
                // No start or length is given here. The Highlight created by the caller supplies
                // the range, and the TMHit type selects the highlight type.
                return new TMHit(Guid.NewGuid(), false, string.Empty, new TMEntry(hit.GetText1, hit.GetText2, false, false, default(Roles), DateTime.UtcNow, "", "", "", "", ""), hit.MatchRate, 0, UnambiguityCheckResult.SegmentInTMHit);
            }
            else if (hit.OriginalHitType == UnitedHit.HitType.TMCustom || hit.OriginalHitType == UnitedHit.HitType.Acronym || hit.OriginalHitType == UnitedHit.HitType.TMFuzzy || hit.OriginalHitType == UnitedHit.HitType.TMContext)
            {
                // Custom, fuzzy, context and acronym hits are all shown as AcronymHit, so they
                // share one highlight type.
                return new AcronymHit(hit.GetText1, hit.GetText2, start, length);
            }
            else
            {
                return null;
            }
        }

        #region graphics

        private void clearAllHighlights()
        {
            this.clearHighlights(this.ebCurrentSource);
            this.clearHighlights(this.ebHitSource);
            this.clearHighlights(this.ebHitTarget);
        }

        private void clearHighlights(IEditBox editBox)
        {
            // An empty box holds nothing to remove. This check also means clearing never touches
            // the content of an empty box.
            if (editBox.Empty)
            {
                return; // nothing to do
            }
            // remove the specified highlights
            editBox.RemoveHL(NEHighLightType.TMHighlight);
            editBox.RemoveHL(NEHighLightType.CLHighlight);
            editBox.RemoveHL(NEHighLightType.ALHighlight);
            editBox.RemoveHL(NEHighLightType.ACHighlight);
            editBox.RemoveHL(NEHighLightType.NTHighlight);
            editBox.RemoveHL(NEHighLightType.LSCHighlight);
        }
        #endregion
        /// <summary>
        /// Re-arranges the edit boxes for a horizontal layout.
        /// </summary>
        private void setHorizontalLayout()
        {
            // A panel can sit in only one table at a time, so it is taken out of the stacked table
            // before it is placed in the side-by-side one.
            removeFromTableLayoutPanel(this.tlpVertical, this.pnlCurrent);
            removeFromTableLayoutPanel(this.tlpVertical, this.pnlMatch);
            removeFromTableLayoutPanel(this.tlpVertical, this.pnlTarget);

            // Side-by-side layout: current source at top left, match source at bottom left, hit
            // target at top right, and the meta panel (placed in the designer at column 1, row 1)
            // at bottom right.
            addToTableLayoutPanel(this.tlpHorizontal, this.pnlCurrent, 0, 0);
            addToTableLayoutPanel(this.tlpHorizontal, this.pnlMatch, 0, 1);
            addToTableLayoutPanel(this.tlpHorizontal, this.pnlTarget, 1, 0);

            if (this.hitMeta != null)
            {
                this.pnlHitMeta.Controls.Add(this.hitMeta);
                this.hitMeta.Dock = DockStyle.Fill;
                this.hitMeta.Invalidate();
            }

            this.tlpHorizontal.Dock = DockStyle.Fill;

            this.tlpHorizontal.Visible = true;
            this.tlpVertical.Visible = false;
        }

        /// <summary>
        /// Re-arranges the edit boxes for a vertical layout.
        /// </summary>
        private void setVerticalLayout()
        {
            removeFromTableLayoutPanel(this.tlpHorizontal, this.pnlCurrent);
            removeFromTableLayoutPanel(this.tlpHorizontal, this.pnlMatch);
            removeFromTableLayoutPanel(this.tlpHorizontal, this.pnlTarget);

            addToTableLayoutPanel(this.tlpVertical, this.pnlCurrent, 0, 0);
            addToTableLayoutPanel(this.tlpVertical, this.pnlMatch, 0, 1);
            addToTableLayoutPanel(this.tlpVertical, this.pnlTarget, 0, 2);

            this.tlpVertical.Dock = DockStyle.Fill;

            this.tlpVertical.Visible = true;
            this.tlpHorizontal.Visible = false;
        }

        private void removeFromTableLayoutPanel(TableLayoutPanel table, Control control)
        {
            if (table.Contains(control))
            {
                table.Controls.Remove(control);
            }
        }

        /// <summary>
        /// A control already in the table is left at its cell, so calling this again does not move
        /// or duplicate it.
        /// </summary>
        private void addToTableLayoutPanel(TableLayoutPanel table, Control control, int column, int row)
        {
            if (table.Contains(control))
            {
                return;
            }

            table.Controls.Add(control, column, row);
        }

        private void updateAppearance()
        {
            // The appearance events may be raised on another thread, so the boxes are updated on
            // the UI thread.
            InvokeHelper.SyncInvoke(this, delegate
            {
                this.ebCurrentSource.AppearanceOptions = SegmentCompareControlAppearance.Instance;
                this.ebHitSource.AppearanceOptions = SegmentCompareControlAppearance.Instance;
                this.ebHitTarget.AppearanceOptions = SegmentCompareControlAppearance.Instance;
                this.ebCurrentSource.GraphicsProvider = TheGridGraphicsProvider.GetProvider(languagePair.Source, languagePair.Target, TheGridGraphicsProvider.Targets.SegmentCompareForm);
                this.ebHitSource.GraphicsProvider = TheGridGraphicsProvider.GetProvider(languagePair.Source, languagePair.Target, TheGridGraphicsProvider.Targets.SegmentCompareForm);
                // The target box passes its languages in reverse order, the same way
                // initializeEditBoxes does.
                this.ebHitTarget.GraphicsProvider = TheGridGraphicsProvider.GetProvider(languagePair.Target, languagePair.Source, TheGridGraphicsProvider.Targets.SegmentCompareForm);
                this.Refresh();
            });
        }
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
            // These global event handlers are removed here. Otherwise the static events would keep
            // this control alive and keep calling updateAppearance.
            TranslationHitsAppearance.TranslationHitsAppearanceChanged -= new TranslationHitsAppearance.TranslationHitsAppearanceChangedHandler(this.updateAppearance);
            TheGridGraphicsProvider.GridGraphicsChanged -= new TheGridGraphicsProvider.GridGraphicsChangedHandler(this.updateAppearance);
            SegmentCompareControlAppearance.TranslationGridAppearanceChanged -= new SegmentCompareControlAppearance.SegmentCompareControlAppearanceChangedHandler(this.updateAppearance);
            this.disposeEditBoxes();
            this._sbh = null;
            if (this.messageFilter != null)
            {
                this.messageFilter.Release();
                this.messageFilter = null;
            }
            if (this.customizeCompareBoxNotificationTimer != null)
			{
				this.customizeCompareBoxNotificationTimer.Tick -= new EventHandler(this.customizeCompareBoxNotificationTimer_Tick);
				this.customizeCompareBoxNotificationTimer.Dispose();
				this.customizeCompareBoxNotificationTimer = null;
				// This detaches the parent-form handlers that showCustomizationWarning attached,
				// using the thread's current parent form.
				Form parentForm = ThreadParentFormHelper.CurrentThreadsParentForm.AsForm();
				parentForm.Activated -= new EventHandler(this.onWindowActivated);
				parentForm.Deactivate -= new EventHandler(this.onWindowDeactivated);
				parentForm.LocationChanged -= new EventHandler(this.onWindowLocationChange);
				parentForm.Resize -= new EventHandler(this.onWindowResize);
			}
        }

        private void InitializeComponent()
        {
            this.pnlTarget = new Panel();
            this.pnlMatch = new Panel();
            this.pnlCurrent = new Panel();
            this.pnlMain = new Panel();
            this.tlpHorizontal = new TableLayoutPanel();
            this.tlpVertical = new TableLayoutPanel();
            this.pnlHitMeta = new Panel();
            this.pnlMain.SuspendLayout();
            this.tlpHorizontal.SuspendLayout();
            this.tlpVertical.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTarget
            // 
            this.pnlTarget.Dock = DockStyle.Fill;
            this.pnlTarget.Location = new Point(1, 103);
            this.pnlTarget.Margin = new Padding(0);
            this.pnlTarget.Name = "pnlTarget";
            this.pnlTarget.Size = new Size(198, 52);
            this.pnlTarget.TabIndex = 0;
            // 
            // pnlMatch
            // 
            this.pnlMatch.Dock = DockStyle.Fill;
            this.pnlMatch.Location = new Point(1, 52);
            this.pnlMatch.Margin = new Padding(0);
            this.pnlMatch.Name = "pnlMatch";
            this.pnlMatch.Size = new Size(198, 50);
            this.pnlMatch.TabIndex = 1;
            // 
            // pnlCurrent
            // 
            this.pnlCurrent.Dock = DockStyle.Fill;
            this.pnlCurrent.Location = new Point(1, 1);
            this.pnlCurrent.Margin = new Padding(0);
            this.pnlCurrent.Name = "pnlCurrent";
            this.pnlCurrent.Size = new Size(198, 50);
            this.pnlCurrent.TabIndex = 2;
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.tlpHorizontal);
            this.pnlMain.Controls.Add(this.tlpVertical);
            this.pnlMain.Dock = DockStyle.Fill;
            this.pnlMain.Location = new Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new Size(434, 174);
            this.pnlMain.TabIndex = 0;
            this.pnlMain.Resize += new EventHandler(this.pnlMain_Resize);
            // 
            // tlpHorizontal
            // 
            this.tlpHorizontal.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.tlpHorizontal.ColumnCount = 2;
            this.tlpHorizontal.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpHorizontal.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpHorizontal.Controls.Add(this.pnlHitMeta, 1, 1);
            this.tlpHorizontal.Location = new Point(204, 4);
            this.tlpHorizontal.Name = "tlpHorizontal";
            this.tlpHorizontal.RowCount = 2;
            this.tlpHorizontal.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tlpHorizontal.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tlpHorizontal.Size = new Size(200, 100);
            this.tlpHorizontal.TabIndex = 0;
            // 
            // tlpVertical
            // 
            this.tlpVertical.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.tlpVertical.ColumnCount = 1;
            this.tlpVertical.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpVertical.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tlpVertical.Controls.Add(this.pnlCurrent, 0, 0);
            this.tlpVertical.Controls.Add(this.pnlMatch, 0, 1);
            this.tlpVertical.Controls.Add(this.pnlTarget, 0, 2);
            this.tlpVertical.Location = new Point(0, 4);
            this.tlpVertical.Name = "tlpVertical";
            this.tlpVertical.RowCount = 3;
            this.tlpVertical.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tlpVertical.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tlpVertical.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tlpVertical.Size = new Size(200, 156);
            this.tlpVertical.TabIndex = 0;
            // 
            // pnlHitMeta
            // 
            this.pnlHitMeta.Dock = DockStyle.Fill;
            this.pnlHitMeta.Location = new Point(100, 50);
            this.pnlHitMeta.Margin = new Padding(0);
            this.pnlHitMeta.Name = "pnlHitMeta";
            this.pnlHitMeta.Size = new Size(99, 49);
            this.pnlHitMeta.TabIndex = 0;
            // 
            // SegmentCompareControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Name = "SegmentCompareControl";
            this.Size = new Size(434, 174);
            this.pnlMain.ResumeLayout(false);
            this.tlpHorizontal.ResumeLayout(false);
            this.tlpVertical.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Creates the three edit boxes.
        /// </summary>
        /// <param name="lp"></param>
        private void initializeEditBoxes(LanguagePair lp)
        {
            this.disposeEditBoxes();
            this.ebCurrentSource = EditBoxFactory.Create(lp.Source, IMEStateHelper.GetCurrentIMEContext);
            this.ebHitSource = EditBoxFactory.Create(lp.Source, IMEStateHelper.GetCurrentIMEContext);
            this.ebHitTarget = EditBoxFactory.Create(lp.Target, IMEStateHelper.GetCurrentIMEContext);
            this.initializeAndAddEditBox(this.ebCurrentSource, "ebCurrentSource", 0, this.pnlCurrent);
            this.initializeAndAddEditBox(this.ebHitSource, "ebHitSource", 1, this.pnlMatch);
            this.initializeAndAddEditBox(this.ebHitTarget, "ebHitTarget", 2, this.pnlTarget);

            // For Chinese, Japanese or Korean language pairs, the configured editor font is
            // checked before the boxes are drawn.
            this.checkIfRequiredDefaultFontsAreInstalled(lp);

            this.ebCurrentSource.GraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.SegmentCompareForm);
            this.ebHitSource.GraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Source, lp.Target, TheGridGraphicsProvider.Targets.SegmentCompareForm);
            this.ebHitTarget.GraphicsProvider = TheGridGraphicsProvider.GetProvider(lp.Target, lp.Source, TheGridGraphicsProvider.Targets.SegmentCompareForm);
            // Any earlier subscription is removed first, so Dispose only has to unsubscribe once.
            TranslationHitsAppearance.TranslationHitsAppearanceChanged -= new TranslationHitsAppearance.TranslationHitsAppearanceChangedHandler(this.updateAppearance);
            TheGridGraphicsProvider.GridGraphicsChanged -= new TheGridGraphicsProvider.GridGraphicsChangedHandler(this.updateAppearance);
            SegmentCompareControlAppearance.TranslationGridAppearanceChanged -= new SegmentCompareControlAppearance.SegmentCompareControlAppearanceChangedHandler(this.updateAppearance);
            TranslationHitsAppearance.TranslationHitsAppearanceChanged += new TranslationHitsAppearance.TranslationHitsAppearanceChangedHandler(this.updateAppearance);
            TheGridGraphicsProvider.GridGraphicsChanged += new TheGridGraphicsProvider.GridGraphicsChangedHandler(this.updateAppearance);
            SegmentCompareControlAppearance.TranslationGridAppearanceChanged += new SegmentCompareControlAppearance.SegmentCompareControlAppearanceChangedHandler(this.updateAppearance);
        }

        private static bool isFontInstalled(string fontname)
        {
            using (var installed_fonts = new InstalledFontCollection())
            {
                return installed_fonts.Families.Any(f => f.Name == fontname);
            }
        }

        private void checkIfRequiredDefaultFontsAreInstalled(LanguagePair lp)
        {
            var editorOptions = EditboxOptions.Instance;

            if (LanguageData.IsChinese(lp.Source.LangCode) || LanguageData.IsChinese(lp.Target.LangCode))
            {
                if (!isFontInstalled(editorOptions.EditorFontFamilyChinese))
                {
                    TranslationAppearanceControl.InstallOrNotMissingFont(editorOptions.EditorFontFamilyChinese);
                }
            }

            if (LanguageData.IsJapanese(lp.Source.LangCode) || LanguageData.IsJapanese(lp.Target.LangCode))
            {
                if (!isFontInstalled(editorOptions.EditorFontFamilyJapanese))
                {
                    TranslationAppearanceControl.InstallOrNotMissingFont(editorOptions.EditorFontFamilyJapanese);
                }
            }

            if (LanguageData.IsKorean(lp.Source.LangCode) || LanguageData.IsKorean(lp.Target.LangCode))
            {
                if (!isFontInstalled(editorOptions.EditorFontFamilyKorean))
                {
                    TranslationAppearanceControl.InstallOrNotMissingFont(editorOptions.EditorFontFamilyKorean);
                }
            }
        }

        /// <summary>
        /// Initializes an edit box's layout-related properties and adds it to the SBH and to the owner panel.
        /// </summary>
        /// <param name="editBox"></param>
        /// <param name="name"></param>
        /// <param name="rowIndex"></param>
        /// <param name="owner"></param>
        private void initializeAndAddEditBox(IEditBox editBox, string name, int rowIndex, Panel owner)
        {
            Control control = editBox as Control;

            editBox.BGColor = EditBoxColors.Plain;
            editBox.Dirty = false;
            // This starting height is replaced by the panel height on each resize of pnlMain.
            editBox.MaxHeight = 10;
            editBox.ReadOnly = true;
            editBox.Test = false;
            editBox.VPos = 0;
            editBox.AppearanceOptions = SegmentCompareControlAppearance.Instance;
            control.AllowDrop = true;
            control.AutoSize = true;
            control.BackColor = SystemColors.Window;
            control.Location = new Point(0, 0);
            control.Margin = new Padding(0);
            control.TabIndex = rowIndex + 1;
            control.Name = name;
            control.PreviewKeyDown += new PreviewKeyDownEventHandler(this.editBox_PreviewKeyDown);

            // Each box is registered with the smart-border handler so right-clicks on it reach
            // OnMouseMsg.
            SBH.AddControlToSB(control);

            control.Size = owner.Size;
            owner.Controls.Add(control);
        }

        /// <summary>
        /// Disposes the three edit boxes.
        /// </summary>
        private void disposeEditBoxes()
        {
            this.disposeEditBox(this.ebCurrentSource);
            this.disposeEditBox(this.ebHitSource);
            this.disposeEditBox(this.ebHitTarget);
        }

        /// <summary>
        /// Removes the one edit box from the SB and disposes it.
        /// </summary>
        /// <param name="editBox"></param>
        private void disposeEditBox(IEditBox editBox)
        {
            // Without SBH the box is neither unregistered nor disposed.
            if (editBox == null || this.SBH == null)
            {
                return; // nothing to do
            }

            editBox.AppearanceOptions = null;
            (editBox as Control).PreviewKeyDown -= new PreviewKeyDownEventHandler(this.editBox_PreviewKeyDown);
            this.SBH.RemoveControlFromSB(editBox);
            ((IDisposable)editBox).Dispose();
        }

        /// <summary>
        /// Handler for various edit box key presses.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Only Ctrl+C with no other modifier copies. The boxes are read-only, so copying is
            // the only key action.
            if (e.Control && !e.Alt && !e.Shift && e.KeyCode == Keys.C)
            {
                (sender as IEditBox).CopyToClipBoard(false);
            }
        }
        #endregion

        #region mouse events

        /// <summary>
        /// False is always returned, so the wheel message is never swallowed, even after a box
        /// handled it. At most one box scrolls, checked top to bottom.
        /// </summary>
        protected bool onFilteredMouseWheelEvent(MouseEventArgs e)
        {
            if (this.tryHandleWheel(this.ebCurrentSource, e))
            {
                return false;
            }
            if (this.tryHandleWheel(this.ebHitSource, e))
            {
                return false;
            }
            this.tryHandleWheel(this.ebHitTarget, e);

            return false;
        }

        private bool tryHandleWheel(IEditBox editBox, MouseEventArgs e)
        {
            Control ctrl = editBox as Control;
            // The cursor point is converted to the box's client coordinates, then compared with
            // the box's Bounds.
            Point edPoint = ctrl.PointToClient(e.Location);
            if (ctrl.Bounds.Contains(edPoint))
            {
                editBox.HandleWheel(e);
                return true;
            }
            return false;
        }

        #endregion

        #region ISB Members

        /// <summary>
        /// Mouse smart borders -- these are used to show simple context menu on right mouse button.
        /// </summary>
        public SBH SBH
        {
            get
            {
                return this._sbh;
            }
        }

        /// <summary>
        /// Shows the right-click context menu.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Mouse event arguments</param>
        /// <param name="m">Mouse message</param>
        /// <param name="sink">true when there is more than one handlers is active, false otherwise</param>
        /// <returns></returns>
        public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink)
        {
            // The menu only opens on a right-button down in the sinking pass.
            if ((sender as Control) != null && sink && m == Msg.Down && e.Button == MouseButtons.Right)
            {
                Control senderControl = sender as Control;
                // The menu position is the cursor offset from the sender's on-screen location,
                // converted through the sender's own Location.
                Point senderLoc = senderControl.PointToScreen(senderControl.Location);
                Point cursorPosition = Cursor.Position;

                this.ContextMenuStrip.Show(sender as Control, new Point(cursorPosition.X - senderLoc.X, cursorPosition.Y - senderLoc.Y));
            }
            return false;
        }
        #endregion

        /// <summary>
        /// This is to force the layout to be updated (it should keep it fixed)
        /// after a change in the size of one of the edit boxes.
        /// </summary>
        private void pnlMain_Resize(object sender, EventArgs e)
        {
            // The boxes are null until Initialize runs, while resizes can happen earlier.
            if (this.ebCurrentSource != null)
            {
                // MaxHeight is tied to the panel height so a box cannot grow past its cell and
                // push the table layout.
                this.ebCurrentSource.MaxHeight = this.pnlCurrent.Height;
                this.ebCurrentSource.SetSize(this.pnlCurrent.Width, this.pnlCurrent.Height);
            }
            if (this.ebHitSource != null)
            {
                this.ebHitSource.MaxHeight = this.pnlMatch.Height;
                this.ebHitSource.SetSize(this.pnlMatch.Width, this.pnlMatch.Height);
            }
            if (this.ebHitTarget != null)
            {
                this.ebHitTarget.MaxHeight = this.pnlTarget.Height;
                this.ebHitTarget.SetSize(this.pnlTarget.Width, this.pnlTarget.Height);
            }
            this.recalculateCustomizationWarningLocation();
        }

        /// <summary>
        /// Mouse left out of this control region...
        /// </summary>
        public bool OnMouseLeft(object sender)
        {
            return false;
        }

        private void customizeCompareBoxNotificationTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so it fires once per start. UpdateHit restarts it only
            // while the balloon is not visible.
            this.customizeCompareBoxNotificationTimer.Stop();
            this.showCustomizationWarning();
        }

        /// <summary>
        /// Reopens the message when the parent window gets activated.
        /// (E.g. if the main window was maximized expanded back to the screen.)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onWindowActivated(object sender, EventArgs e)
        {
            this.closeOrReopenMessage(sender as Form);
        }

        /// <summary>
        /// Closes the window if the main window gets deactivated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onWindowDeactivated(object sender, EventArgs e)
        {
            this.customizeCompareBoxMessage?.Close();
        }

        /// <summary>
        /// Reopens the window if the parent form is moved to a different location.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onWindowLocationChange(object sender, EventArgs e)
        {
            this.reopenMessage();
        }

        /// <summary>
        /// Reopens the message, if parent window gets resized. Closes it, if the parent gets minimized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onWindowResize(object sender, EventArgs e)
        {
            this.closeOrReopenMessage(sender as Form);
        }

        #region CustomizeCompareBox Message

        /// <summary>
        /// Configures the timer that shows the customization message after three seconds if a hit is available.
        /// </summary>
        private void configureCustomizeCompareBoxNotificationTimer()
        {
            this.customizeCompareBoxNotificationTimer.Tick += new EventHandler(this.customizeCompareBoxNotificationTimer_Tick);
            // The interval is in milliseconds, so 3000 shows the tip three seconds after a hit is
            // first displayed.
            this.customizeCompareBoxNotificationTimer.Interval = 3000;
        }

        /// <summary>
        /// Configures the hosting WPF element to show the message.
        /// </summary>
        private void configureCustomizeCompareBoxNotificationHost()
        {
            // The host is placed at half the control's width, with its top at the main panel's
            // height minus the match panel's height. For example, with a width of 434, a main
            // panel height of 174 and a match panel height of 50, the point is (217, 124).
            Point notificationLocation = new Point(this.Width / 2, this.pnlMain.Height - this.pnlMatch.Height);

            this.ehCustomizeCompareBoxMessage = new ElementHost() { Location = notificationLocation };

            this.pnlMain.Controls.Add(this.ehCustomizeCompareBoxMessage);
        }

        /// <summary>
        /// Displays the "customize compare box?" message when the first hit is shown.
        /// </summary>
        private void showCustomizationWarning()
        {
            // CloseNotifications and the constructor's showPopup argument both clear showBalloon.
            // While it is false the timer still fires, but nothing is shown and the window
            // handlers are not attached.
            if (!this.showBalloon)
            {
                return;
            }

            // The animation only plays on the first display after the timer. Later rebuilds go
            // through reopenMessage and appear without it.
            this.addBalloon(animate: true);

            // isBalloonVisible is set even when addBalloon returned early because of the
            // preferences. Once set, UpdateHit stops restarting the timer, so the tip is tried at
            // most once until CloseNotifications clears the flag.
            this.isBalloonVisible = true;

            Form parentForm = ThreadParentFormHelper.CurrentThreadsParentForm.AsForm();
            // These parent-form handlers are detached before they are attached, so each is
            // subscribed once on the thread's parent form and Dispose detaches them once.
            parentForm.Activated -= new EventHandler(this.onWindowActivated);
            parentForm.Deactivate -= new EventHandler(this.onWindowDeactivated);
            parentForm.LocationChanged -= new EventHandler(this.onWindowLocationChange);
            parentForm.Resize -= new EventHandler(this.onWindowResize);
            parentForm.Activated += new EventHandler(this.onWindowActivated);
            parentForm.Deactivate += new EventHandler(this.onWindowDeactivated);
            parentForm.LocationChanged += new EventHandler(this.onWindowLocationChange);
            parentForm.Resize += new EventHandler(this.onWindowResize);
        }

        /// <summary>
        /// Checks the targeted layout settings key attribute (of compare view window) if the message needs to be shown again or not.
        /// previousMessageCloseAction - property to check if the previous close action permits to show the message again.
        /// lastTimeShown - property that addresses when the previous user confirmation in the message was performed.
        /// if user confirmation is performed today, the customization window will show up once.
        /// </summary>
        private bool checkIfMessageHasToBeShown()
        {
            CompareBoxLayoutSettings.NotificationPreferences persistedSettings
                = MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware.CustomizeCompareBoxMessagePreferences;

            // ShowNextTime set to false always suppresses the message, whatever LastTimeShown
            // holds.
            if (persistedSettings.ShowNextTime == false)
            {
                return false;
            }

            if (this.checkIfMessageHasBeenShownToday(persistedSettings))
            {
                return false;
            }

            return true;
        }

        private bool checkIfMessageHasBeenShownToday(CompareBoxLayoutSettings.NotificationPreferences persistedSettings)
        {
            DateTime lastTimeShown = persistedSettings.LastTimeShown;
            DateTime today = DateTime.Today;
            // Only the calendar date is compared, so a LastTimeShown at any time earlier today
            // counts as shown today. A default DateTime never matches today, so a message that was
            // never shown passes this check.
            if (lastTimeShown.Year == today.Year && lastTimeShown.Month == today.Month && lastTimeShown.Day == today.Day)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the customization message balloon.
        /// </summary>
        private void addBalloon(bool animate = false)
        {
            // Creating the balloon depends on the persisted preferences. If the user turned it
            // off, or it was already shown today, the host keeps its current child and nothing new
            // is built.
            if (this.checkIfMessageHasToBeShown() == false)
            {
                return;
            }

            CustomizeCompareViewWindow view = new CustomizeCompareViewWindow();
            CustomizeCompareBoxMessageViewModel viewmodel = new CustomizeCompareBoxMessageViewModel(view);
            this.customizeCompareBoxMessage = new CustomizeCompareBoxMessageControl(viewmodel, animate);

            this.ehCustomizeCompareBoxMessage.Child = this.customizeCompareBoxMessage;
        }

        /// <summary>
        /// Called if the parent recalculates it's layout.
        /// </summary>
        private void recalculateCustomizationWarningLocation()
        {
            if (this.ehCustomizeCompareBoxMessage == null)
            {
                return;
            }

            // Only Y is recalculated, by the same formula as
            // configureCustomizeCompareBoxNotificationHost. X keeps the value fixed when the host
            // was created.
            this.ehCustomizeCompareBoxMessage.Location = new Point(this.ehCustomizeCompareBoxMessage.Location.X, this.pnlMain.Height - this.pnlMatch.Height);
        }

        /// <summary>
        /// Closes or reopens the open balloon, if the parent window's state or position changes.
        /// </summary>
        /// <param name="form">The parent form window.</param>
        private void closeOrReopenMessage(Form form)
        {
            if (form.WindowState == FormWindowState.Minimized)
            {
                this.customizeCompareBoxMessage?.Close();
                return;
            }

            this.reopenMessage();
        }

        /// <summary>
        /// Reopens the compare control message balloon if the parent form changes it's position or size.
        /// </summary>
        private void reopenMessage()
        {
            // Only a balloon that is still up and hosted gets rebuilt. A balloon that was never
            // shown, was closed by CloseNotifications, or was suppressed by the settings check is
            // left alone, so moving or resizing the window cannot make it appear.
            if (!this.isBalloonVisible || this.customizeCompareBoxMessage == null || this.ehCustomizeCompareBoxMessage?.Child == null)
            {
                return;
            }

            try
            {
                // The old message is closed and detached from the host before a new one is
                // created, so the host never holds two children and the field never points at a
                // closed control.
                this.customizeCompareBoxMessage.Close();
                this.ehCustomizeCompareBoxMessage.Child = null;
                this.customizeCompareBoxMessage = null;
            }
            catch (NullReferenceException)
            {
                // we didn't actually had it no need to close.
            }

            // Rebuilt without animation so that repeated moves or resizes of the parent window do
            // not replay the entrance animation. addBalloon checks the persisted preferences
            // again, so the balloon can stay closed here if they changed in the meantime.
            this.addBalloon();
        }
        #endregion
    }
}
