/*
 * Provides the translation editor control's Antidote content source and its change-tracking
 * commands. Antidote addresses rows through content IDs that are 0-based row indexes. Reads return
 * the target's final plain text. Edits are mapped back to editor positions, applied through the
 * target edit box and flushed to the document. Read-only rows look empty to Antidote and refuse
 * edits. Change-tracking setters and accept/reject commands flush the active grid row before
 * changing document state, then refresh the view where the state changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.ApplicationFramework.Docking;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using Bridarix.Telemetry.Utils;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.CoreStructures;
using RentaZo.Translation.Antidote;
using RentaZo.Translation.ChangeTracking;
using RentaZo.Translation.Progress;
using RentaZo.Translation.Telemetry;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using Crownwood.DotNetMagic.Docking;
using MouseSB;
using Uniscribe;
using Segment = RentaZo.CoreStructures.Segment;
using Attr = Uniscribe.Attr;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Translation {
    
    [DesignerCategory("UserControl")]
    public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, 
            IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, 
            ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext {
        
        /// <summary>
        /// Usage event for the current Antidote session. It stays null until
        /// StartTelemetryMeasurement first runs, and is sent with the corrected-segment count by
        /// sendAntidoteTelemetryMeasurements or when the next measurement starts.
        /// </summary>
        private AntidoteUsageEvent antidoteUsageMeasurement;
        
        /// <summary>
        /// Content IDs (row indexes) that received at least one Antidote replacement. Because this
        /// is a set, several corrections in one row count once toward SegmentsCorrected.
        /// </summary>
        private HashSet<int> antidoteCorrectedSegmentIds;

        private TranslationGridDataBinder dataBinder;
        private const string GridSizePreferenceKey = "TranslationGrid";
        private PreviewHostControl tprev;
        private RowReviewControl rrev;
        private ActiveCommentsControl acomm;
        private IRentazoTelemetryLogger rentazoTelemetryLogger;
        internal INumberRecognizerFactory NumberRecognizerFactory;
        internal ImmersiveNumberSettings sourceNumberSettings;
        internal ImmersiveNumberSettings targetNumberSettings;
        internal IDocumentProgressCalculator progressCalculator;
        internal IDocumentProgressCountsService progressCountsService;
        private bool closing;
        /// <summary>
        /// Static, so one value is shared by every instance of the control.
        /// </summary>
        private static System.Drawing.Size tgridInitialSize;
        public event EmptyChangedHandler TargetCellEmptyChanged;
        private bool noSecondUpdateJustAfterInitialisingGrid;
        private bool overwriteMode;
        private DockLayoutManager dockLayoutManager;
        protected DockingManager dockingManager;
        private Crownwood.DotNetMagic.Docking.Content cachePreviewContent;
        private System.Windows.Forms.Control controlToScroll;
        private SBH _SBH;
        private bool resultsShown;
        private bool allLookupFinished;
        private TranslationRow lookupRow;
        private AutoCompleteSource acSource;
        private bool immediateShowResults;
        private long millisecCountAtLookupStart;
        private const int msMinAnimationDelay = 300;
        private int msecUntilImmediateShow;
        private int msecUntilAnyShow;
        /// <summary>
        /// Number of 100-nanosecond DateTime/TimeSpan ticks in one millisecond.
        /// </summary>
        private const int ticksInMillisecond = 10000;
        /// <summary>
        /// Static, so a single timer object is shared by all instances of the control.
        /// </summary>
        private static System.Windows.Forms.Timer diligentTimer;
        private bool tmAsyncLookupInProgress;
        private bool corpusAsyncLookupInProgress;
        private bool tbAsyncLookupInProgress;
        private bool mtAsyncLookupInProgress;
        private bool tbaddinAsyncLookupInProgress;
        private bool tmpluginAsyncLookupInProgress;
        /// <summary>
        /// These three flags are volatile, unlike the flags above, so a read sees the latest write
        /// made on any thread.
        /// </summary>
        private volatile bool museAsyncLookupInProgress;
        private volatile bool embeddedMatchLookupInProgress;
        private volatile bool matchPatchLookupInProgress;
        private int selectedMinorVersion;
        private SegmentFillInfo segmentFillInfo;
        private LookupReadyInfo lookupReadyInfo;
        private bool tagInsMode;
        private bool conflictResolutionPopopOpen;
        private ToolStripStatusLabel statusStripItemErrors;
        private ToolStripStatusLabel statusStripItemCounts;
        private ToolStripStatusLabel statusStripItemLookupError;
        private ToolStripStatusLabel statusStripItemInsOvr;
        private ToolStripStatusLabel statusStripItemCharPos;
        private ToolStripStatusLabel statusStripItemCharCount;
        private ToolStripStatusLabel statusStripItemComment;
        private static System.Drawing.Image errorIcon;
        private static System.Drawing.Image noErrorIcon;
        public event UpdateDocumentProgressStatusBarDelegate UpdateDocumentProgressStatusBar;
        private ActiveSpellingProvider spellingProvider;
        private MSWordSpeller msWordSpellCheckEngine;
        private IContainer components;
        protected TranslationResultsControl transResultControl;
        protected System.Windows.Forms.Panel pnlFilterGrid;
        private ContextMenuStripEx contextMenuStripTranslationGrid;
        private ToolStripMenuItem m_ToggleAutoPropagateEnable;
        private ToolStripMenuItem m_AutoPropagateDisable;
        private ToolStripSeparator menuItem7;
        private ToolStripMenuItem m_JoinSegments;
        private ToolStripMenuItem m_SplitSegments;
        private ToolStripSeparator menuItem1;
        private ToolStripMenuItem m_Copy;
        private ToolStripMenuItem m_Cut;
        private ToolStripMenuItem m_Paste;
        private ToolStripSeparator menuItem2;
        private ToolStripMenuItem m_CopySourceToTarget;
        private ToolStripMenuItem m_CopySelectionToTarget;
        private ToolStripMenuItem m_EditSource;
        private ToolStripMenuItem m_RevertSource;
        private ToolStripSeparator menuItem3;
        private ToolStripMenuItem m_Confirm;
        private ToolStripMenuItem m_ConfirmAndOverwrite;
        private ToolStripMenuItem m_ConfirmWithoutUpdate;
        private ToolStripMenuItem m_AddComment;
        private ToolStripSeparator menuItem4;
        private ToolStripMenuItem m_QuickAddTerm;
        private ToolStripMenuItem m_AddTerm;
        private ToolStripMenuItem m_ClearTranslations;
        private ToolStripMenuItem m_PreTranslateAll;
        private ToolStripMenuItem m_TranslateGenerativeAI;
        private ToolStripMenuItem m_XTranslate;
        private ToolStripMenuItem m_MTConcordance;
        private ToolStripMenuItem m_Concordance;
        private ToolStripMenuItem m_ClearFindReplaceMarks;
        private ToolStripMenuItem m_InsertAssembledHit;
        private ToolStripSeparator menuItem5;
        private ToolStripMenuItem m_CustomizeAppearance;
        private System.Windows.Forms.Panel pnlResults;
        private ToolStripSeparator menuItem6;
        private ToolStripMenuItem m_RowHistory;
        private ToolStripMenuItem m_RevertOldVersion;
        private ToolStripMenuItem m_WebSearch;
        private RowInfoStripControl rowInfoStripControl;
        private ToolStripMenuItem m_Reject;
        private ToolStripMenuItem m_MarkSelectedText;
        private ToolStripMenuItem m_CommentCategoryInformation;
        private ToolStripMenuItem m_CommentCategoryWarning;
        private ToolStripMenuItem m_CommentCategoryError;
        private ToolStripMenuItem m_CommentCategoryOther;
        private FloatingTabControl viewpane;
        private ToolStripMenuItem m_DeleteComment;
        private ToolStripMenuItem m_AddAbbreviation;
        private ToolStripMenuItem m_FindAbbreviations;
        private System.Windows.Forms.TableLayoutPanel tlpFilterGrid;
        private PathTrimmingLabel lblRelativePath;
        private DocumentFilterSortingControl transFilterControl;
        protected TranslationGridEx tgrid;
        private System.Windows.Forms.Label lblSourceFile;
        private System.Windows.Forms.TableLayoutPanel tlpRelativePath;
        private MinorVersionTrackBases currentMinVersionTrackBase;
        private TrackChangesViewStates ctViewStateBeforeMinVersionDiff;
        private ChangeTrackingEnabledStates ctEnabledStateBeforeMinVersionDiff;
        private bool undoListNotificationsSuppressed;
        private bool undoUIUpdateFrozen;

        /// <summary>
        /// Starts the antidote corrector <see cref="RentaZo.Translation.Antidote.AntidoteMediator" /> with the translation document as source.
        /// </summary>
        /// <returns>true if operation succeeded</returns>
        private bool onRunAntidoteCorrector() {
            // The event is tracked on every button press, before any early return.
            rentazoTelemetryLogger?.TrackEvent(new AntidoteButtonEvent());

            // Calls ACKill on the active edit box, if there is one, before the document content is
            // handed over.
            if (ActiveEditBox != null)
                ActiveEditBox.ACKill();

            // An empty document counts as success without opening Antidote.
            if (Document.IsEmpty)
                return true;

            // Writes pending edits into the document so Antidote reads the current target text,
            // not the last flushed one.
            FlushAllEditedData();

            // warning about ignoring locked segments if we have any
            if (Document.Accessor.Rows.Any(r => r.Decoration.Locked)) {
                // The user is only informed here; the run continues after the dialog closes.
                string caption = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.SkipLockedRows.Caption");
                string text = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.SkipLockedRows.Text");

                System.Windows.Forms.MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // warning about ignoring fix segments if we have any
            if (Enumerable.Range(0, Document.Accessor.RowCount).Any(i => Document.Accessor.IsReadonlyWithoutLocking(i)))
            {
                // Rows that are read-only for reasons other than locking get their own notice, so
                // both notices can appear in one run.
                string caption = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.SkipReadOnlyRows.Caption");
                string text = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.SkipReadOnlyRows.Text");

                System.Windows.Forms.MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // start antidote with this control as the content source
            AntidoteMediator.Instance.StartAntidote(this);

            // Always true; no step in this method reports failure.
            return true;
        }
        
        private void sendAntidoteTelemetryMeasurements() {
            // Nothing is sent until a measurement has been started.
            if (antidoteUsageMeasurement != null) {
                antidoteUsageMeasurement.SegmentsCorrected = antidoteCorrectedSegmentIds.Count.ToString();
                rentazoTelemetryLogger?.TrackEvent(antidoteUsageMeasurement);
            }
        }

        /// <inheritdoc />
        string IAntidoteContentSource.TargetLangCode {
            get {
                return Document.TargetLangCode;
            }
        }
        
        /// <summary>
        /// Activates the document associated with the content source, so that it can receive modifications. Flushes the latest
        /// changes as well.
        /// </summary>
        /// <param name="flushAllEditedData">should flush?</param>
        void IAntidoteContentSource.ActivateDocument(bool flushAllEditedData) {
            // Flushing is optional, so the caller can activate the document without writing
            // pending edits first.
            if (flushAllEditedData)
                FlushAllEditedData();
            
            MainWindowManager.Instance.OnActivateDocument(Document);
        }

        /// <summary>
        /// Returns the title of the document in this control.
        /// </summary>
        /// <returns>title of the document</returns>
        string IAntidoteContentSource.GetDocumentTitle() {
            return Document.DocumentInfo.Name;
        }

        /// <summary>
        /// Returns the number of contents (translation rows) in the document.
        /// </summary>
        /// <returns>number of contents</returns>
        int IAntidoteContentSource.GetContentNumber() {
            // retrieving RowCount counts readonly rows as well, but we will ignore those
            return Document.Accessor.RowCount;
        }

        /// <summary>
        /// Returns the identifier reported as the current content; always 1.
        /// </summary>
        /// <returns>current content ID</returns>
        int IAntidoteContentSource.GetCurrentContentId() {
            // A constant value, independent of the active row or the selection.
            return 1;
        }

        /// <summary>
        /// Gets the identifier of the content with the specified index.
        /// </summary>
        /// <param name="contentIndex">index</param>
        /// <returns>content ID</returns>
        int IAntidoteContentSource.GetContentId(int contentIndex) {
            // we use the row index as content ID; index is 1-based, while the row index is 0-based
            return contentIndex - 1;
        }

        /// <summary>
        /// Returns the length of the content, as plain text, without change tracking information, with tags removed.
        /// </summary>
        /// <param name="contentId">content ID</param>
        /// <returns>length</returns>
        int IAntidoteContentSource.GetContentLength(int contentId) {
            // Read-only rows report length 0, so they look empty to Antidote.
            if (Document.Accessor.IsReadonly(contentId))
                return 0;
            
            // This is the length of the same final plain text that GetContent slices, so offsets
            // agree between the two calls.
            return Document.Accessor[contentId].Target.FinalPlainText.Length;
        }

        /// <summary>
        /// This is currently unused, we always return 0.
        /// </summary>
        /// <param name="contentId">ignored</param>
        /// <returns>0</returns>
        int IAntidoteContentSource.GetSelectionStart(int contentId) {
            return 0;
        }

        /// <summary>
        /// This is currently unused, we always return 0.
        /// </summary>
        /// <param name="contentId">ignored</param>
        /// <returns>0</returns>
        int IAntidoteContentSource.GetSelectionEnd(int contentId) {
            return 0;
        }
        
        /// <summary>
        /// Returns the substring of the content with the designated content ID and boundaries, as plain text,
        /// without change tracking information, with tags removed.
        ///
        /// Callers can check the length of the returned string to determine whether the row is not readonly.
        /// </summary>
        /// <param name="contentId">content identifier</param>
        /// <param name="selectionStart">start position, included</param>
        /// <param name="selectionEnd">end position, excluded</param>
        /// <returns>text of the given range; or empty string if the row is readonly</returns>
        string IAntidoteContentSource.GetContent(int contentId, int selectionStart, int selectionEnd) {
            // Read-only rows give an empty string, matching their zero length.
            if (Document.Accessor.IsReadonly(contentId))
                return string.Empty;
            
            // The range is not clamped; Substring throws ArgumentOutOfRangeException if it falls
            // outside the plain text.
            return Document.Accessor[contentId].Target.FinalPlainText.Substring(selectionStart, selectionEnd - selectionStart);
        }

        /// <summary>
        /// Selects the given range. Also opens the row that contains the content with the given ID.
        /// </summary>
        /// <param name="contentId">content identifier</param>
        /// <param name="selectionStart">start position, included</param>
        /// <param name="selectionEnd">end position, excluded</param>
        void IAntidoteContentSource.SelectContent(int contentId, int selectionStart, int selectionEnd)
        {
            // do not select read-only content
            if (Document.Accessor.IsReadonly(contentId))
                return;
            
            //select text
            JumpToRow(contentId);
            // Antidote offsets refer to final plain text. In the Fix view the editor shows
            // change-tracked text, so offsets map to change-tracked positions there and to
            // final-text positions otherwise.
            int selStart = ChangeTrackingViewState == TrackChangesViewStates.Fix ? EbTarget.Segment.FinalPlainTextPos2ChangeTrackedPos(selectionStart).Value : EbTarget.Segment.FinalPlainTextPos2FinalPos(selectionStart);
            int selEnd = ChangeTrackingViewState == TrackChangesViewStates.Fix ? EbTarget.Segment.FinalPlainTextPos2ChangeTrackedPos(selectionEnd).Value : EbTarget.Segment.FinalPlainTextPos2FinalPos(selectionEnd);
            // Trailing marker characters are dropped so the selection stops before tags at its
            // end. The loop never moves the end below the start.
            while (selStart < selEnd && EbTarget.Segment[new CharIndex(selEnd - 1)].IsMarker)
                selEnd--;
            // The caret is placed at the end before the range is selected.
            EbTarget.SetCaret(selEnd);
            EbTarget.SetSelection(selStart, selEnd);
        }

        /// <summary>
        /// Replaces the given range with the replacement text.
        /// </summary>
        /// <param name="contentId">content identifier</param>
        /// <param name="selectionStart">start position, included</param>
        /// <param name="selectionEnd">end position, excluded</param>
        /// <param name="newContent">replacement text</param>
        void IAntidoteContentSource.ReplaceContent(int contentId, int selectionStart, int selectionEnd, string newContent) {
            // if the row is readonly, notify the user about the situation, because we will not find the row in the textedit: fixed rows are not loaded in the textbox
            if (Document.Accessor.IsReadonly(contentId)) {
                // Brings the main window forward before the message is shown.
                MainWindowManager.Instance.ActivateWindow();

                string caption = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.RowToBeEditedIsReadonly.Caption");
                string text = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.RowToBeEditedIsReadonly.Text");

                System.Windows.Forms.MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The row is recorded before the range adjustment, so any replacement on a
            // non-read-only row counts it as corrected.
            antidoteCorrectedSegmentIds.Add(contentId);

            // antidote sends back replacements in the form "a to b", eg. context "he loves" replacement "he loved"
            // meaning replace: selectionstart=2 end = 7, insert "love", selectionendtext=7 so we should not only replace
            // 1 character "s", but also "love" as insert
            if (selectionEnd - selectionStart == 1 && newContent.Length > 0) {
                // Example: in "he loves", Antidote replaces range 7..8 ("s") with "es". The first
                // character 'e' differs from 's' but the last matches, so the end becomes 7 and
                // only "e" is inserted before the kept "s". With "sd" the first character matches,
                // so the start becomes 8 and only "d" is inserted after it. Only one-character
                // ranges with non-empty replacements are adjusted.
                var plainText = Document.Accessor[contentId].Target.FinalPlainText;

                if (plainText[selectionStart] == newContent[0]) {
                    selectionStart++;
                    newContent = newContent.Substring(1);
                }
                else if (plainText[selectionStart] == newContent[newContent.Length - 1]) {
                    selectionEnd--;
                    newContent = newContent.Substring(0, newContent.Length - 1);
                }
            }
            
            // Opens the row so that EbTarget holds this row's segment. The position mapping below
            // reads EbTarget, so it must come after the jump.
            JumpToRow(contentId);

            // Uses the same offset mapping as SelectContent, chosen by the current change-tracking
            // view.
            int selStart = ChangeTrackingViewState == TrackChangesViewStates.Fix ? EbTarget.Segment.FinalPlainTextPos2ChangeTrackedPos(selectionStart).Value : EbTarget.Segment.FinalPlainTextPos2FinalPos(selectionStart);
            int selEnd = ChangeTrackingViewState == TrackChangesViewStates.Fix ? EbTarget.Segment.FinalPlainTextPos2ChangeTrackedPos(selectionEnd).Value : EbTarget.Segment.FinalPlainTextPos2FinalPos(selectionEnd);

            // leave trailing markers out of the replaced range
            while (selStart < selEnd && EbTarget.Segment[new CharIndex(selEnd - 1)].IsMarker)
                selEnd--;

            // Replace would drop tags inside the range. Each tag is therefore cloned here with its
            // attribute and inserted again after the new text.
            List<InlineObject> tags = new List<InlineObject>();
            List<Attr> attrs = new List<Attr>();
            string plainContent = string.Empty;
            // The marker test reads the change-tracked segment in the Fix view and the final text
            // otherwise, matching the positions computed above.
            for (var i = selStart; i < selEnd; i++)
            {
                bool isMarker;
                if (ChangeTrackingViewState == TrackChangesViewStates.Fix)
                {
                    var text = Document.Accessor[contentId].Target[new CharIndex(i)];
                    isMarker = text.IsMarker;
                }
                else
                {
                    var text = Document.Accessor[contentId].Target.FinalText[i];
                    isMarker = text.IsMarker;
                }

                if (!isMarker) continue;
                // Single throws unless exactly one tag sits at position i. The clone's position is
                // rebased to its index within plainContent, so the first kept tag gets 0, the next
                // 1, and so on.
                var tag = (EbTag) EbTarget.Content.Tags.Single(t => t.Pos == i).Clone();
                tag.Pos = plainContent.Length;
                tags.Add(tag);
                attrs.Add(EbTarget.Content.Attrs[i]);
                // One placeholder character stands for each tag, which keeps text, attribute and
                // tag positions aligned in the EditContent.
                plainContent += "￼";
            }

            //replace 
            EbTarget.Replace(selStart, selEnd, newContent);

            // Kept tags go back at the edit box's insertion position as it is after the
            // replacement. When the range held no tags, nothing extra is inserted.
            if (tags.Count > 0)
            {
                var ec = new EditContent(plainContent, attrs.ToArray(), tags.ToArray());
                EbTarget.Replace(EbTarget.InsPos, EbTarget.InsPos, ec);
            }

            // Commits the edit to the document so later GetContent and GetContentLength calls see
            // the corrected text.
            FlushAllEditedData();
        }

        /// <summary>
        /// Sends any measurement still pending from a previous session, then starts a fresh set and
        /// event. SegmentsSent counts every row, read-only ones included. The project GUID is sent
        /// only as a hash.
        /// </summary>
        void IAntidoteContentSource.StartTelemetryMeasurement() {
            if (antidoteUsageMeasurement != null) {
                antidoteUsageMeasurement.SegmentsCorrected = antidoteCorrectedSegmentIds.Count.ToString();
                rentazoTelemetryLogger?.TrackEvent(antidoteUsageMeasurement);
            }
            antidoteCorrectedSegmentIds = new HashSet<int>();
            antidoteUsageMeasurement = new AntidoteUsageEvent {
                ProjectIdHash = HashHelper.ComputeHash(GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid),
                TargetLangCode = Document.TargetLangCode,
                SegmentsSent = Document.Accessor.RowCount.ToString()
            };
        }
        
        private RentaZo.Controls.EditBox.TrackChangesViewStates changeTrackingViewState;

		private ChangeTrackingEnabledStates changeTrackingEnabledState;

        /// <summary>
        /// Setting the same value does nothing. Otherwise the active grid row is flushed first, if
        /// the grid exists, so pending edits are stored under the old state. A view writes the
        /// value for every enabled-state role; a plain document writes it only for the role that
        /// applies to the active row. The view is then refreshed.
        /// </summary>
        public ChangeTrackingEnabledStates ChangeTrackingEnabledState {
			get {
				return this.changeTrackingEnabledState;
			}
			set {
				if (this.changeTrackingEnabledState == value) return;

				if(this.tgrid != null) 
					this.tgrid.FlushRow(this.tgrid.ActiveRowNum);

				this.changeTrackingEnabledState = value;

				if(this.Document.IsView)
					this.setChangeTrackingEnabledStateForView(value);
				else
					this.Document.Accessor.DocumentInfo.DynamicInfo.SetChangeTrackingEnabledStateForRole(this.Document.Accessor.UserRoleForChangeTrackingSettings(ActiveRowIndex), value);
                
				this.UpdateView();
			}
		}

		/// <summary>
		/// Leaving the minor-version diff view first resets its base. The active row is flushed
		/// before the state changes, and the full view is redrawn rather than only the active row.
		/// </summary>
		public TrackChangesViewStates ChangeTrackingViewState {
			get {
				return this.changeTrackingViewState;
			}
			set {
				if(this.changeTrackingViewState == value) return;

				// If previous change tracking state was "diff with last version", forget minor version base
				// so we get a new state on next diff.
				if(this.changeTrackingViewState == TrackChangesViewStates.MinorVersionDiff)
					this.turnOffMinorVersionDiffingIfShowChangesSelected();

				this.tgrid.FlushRow(this.tgrid.ActiveRowNum);

				this.changeTrackingViewState = value;
                
				this.ForceUpdateFullView();
			}
		}

		public IChangeTrackingCommandHandler ChangeTrackingHandler { get; private set; }

		/// <summary>
		/// A read-only old version cannot have its change-tracking view changed.
		/// </summary>
		public bool CanModifyChangeTrackingView {
			get {
				return !this.Document.IsReadOnlyOldVersion;
			}
		}

		/// <summary>
		/// True when the grid's primary selection is not empty.
		/// </summary>
		public bool HasSelectedRows {
			get {
                return !tgrid.Sel1.EmptySelection;
			}
		}

		/// <summary>
		/// Flushing first means edits still in the editor are included. Without a selection, this
		/// method and RejectRange do nothing.
		/// </summary>
		public void AcceptRange() {
            if (!HasSelectedRows) return;
            tgrid.FlushRow(tgrid.ActiveRowNum);
            Document.AcceptAll(tgrid.Sel1.SelectionStart, tgrid.Sel1.SelectionLength);
		}

		/// <summary>
		/// Starts at row 0 and covers Sel1.Length rows, whatever the current selection is; the same
		/// holds for RejectAll.
		/// </summary>
		public void AcceptAll() {
            tgrid.FlushRow(tgrid.ActiveRowNum);
            Document.AcceptAll(0, tgrid.Sel1.Length);
        }

		public void RejectRange() {
            if (!HasSelectedRows) return;
            tgrid.FlushRow(tgrid.ActiveRowNum);
            Document.RejectAll(tgrid.Sel1.SelectionStart, tgrid.Sel1.SelectionLength);
		}

		public void RejectAll() {
            tgrid.FlushRow(tgrid.ActiveRowNum);
            Document.RejectAll(0, tgrid.Sel1.Length);
		}

		/// <summary>
		/// Return whether the source/target of the row contains insertions or deletions, for source and/or target changes.
		/// </summary>
		public bool RowHasInsertionsDeletions(int rowIndex, SourceOrTarget side) {
			// Returns false when there is no grid, the grid has no rows, or the index is past the
			// last row.
			if(this.tgrid == null || this.tgrid.RowCount <= 0 || rowIndex >= this.tgrid.RowCount) return false;

			Segment seg;
			// The active row is read from the edit boxes, which may hold edits not yet flushed to
			// the document.
			if(rowIndex == this.ActiveRowIndex) {
				seg = side == SourceOrTarget.Source ? this.EbSource.Segment : this.EbTarget.Segment;
			} else {
				TranslationRow row = this.Document.Accessor[rowIndex];
				seg = side == SourceOrTarget.Source ? row.Source : row.Target;
			}
			return seg.HasInsertionsOrDeletions;
		}

		/// <summary>
		/// Starts from the stored state for the current user role, and a plain document stops
		/// there. A view collects the distinct states of all member documents and derives a default
		/// from them. If either the current or the default state cannot be modified, the default is
		/// applied through the property setter, which also flushes, writes the state to every role
		/// and refreshes the view.
		/// </summary>
		private void initializeChangeTrackingState() {
			this.changeTrackingEnabledState = this.Document.GetChangeTrackingEnabledStateForCurrentUserRole();
			if(!this.Document.IsView) return;

			IProjectContext pc = this.Document.Accessor.ProjectContext;

			var result = new HashSet<ChangeTrackingEnabledStates>();
            foreach (DocumentInfo info in Document.Accessor.MemberDocumentInfos.GetAllViewMemebers()) {
                ushort memberUserRole = pc.UserRoleForChangeTrackingSettings(info.DocumentGuid);
                ChangeTrackingEnabledStates state = info.DynamicInfo.GetChangeTrackingEnabledStateForRole(memberUserRole);

                result.Add(state);
            }

            var defaultEnabledStateInView = ChangeTrackingCommandHandler.GetDefaultEnabledState(result);
                
			if(!this.changeTrackingEnabledState.IsModifiable() || !defaultEnabledStateInView.IsModifiable())
				this.ChangeTrackingEnabledState = defaultEnabledStateInView;
		}

		/// <summary>
		/// Has no effect unless the document is a view. In a view, every role in EnabledStateRoles
		/// receives the same state.
		/// </summary>
		private void setChangeTrackingEnabledStateForView(ChangeTrackingEnabledStates enabledState) {
			if(!this.Document.IsView) return;

			foreach(ushort role in ChangeTrackingDocumentSettings.EnabledStateRoles)
				this.Document.DocumentInfo.DynamicInfo.SetChangeTrackingEnabledStateForRole(role, enabledState);
		}

		/// <summary>
		/// While minor-version differences are shown, changes are attributed to a fixed pseudo user
		/// name instead of the document's user.
		/// </summary>
		public string ModifierUserName {
			get {
				return this.ChangeTrackingViewState.ShowMinorVersionDiff() ? "__rentaZo__" : this.Document.Accessor.UserName;
			}
		}

		/// <summary>
		/// Maps the current modifier name to its index in UserIndiciesByEditTime.
		/// </summary>
		public uint ModifierUserIndex {
			get {
				return this.Document.UserIndiciesByEditTime.GetUserIndex(this.ModifierUserName);
			}
		}
    }
}
