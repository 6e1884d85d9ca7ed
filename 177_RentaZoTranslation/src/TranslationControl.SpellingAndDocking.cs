/*
 * Handles several jobs for the translation grid control: the comment and lookup-error items in the
 * status bar, spelling replacement and selection in the active row, the edit-position and
 * selection members used by search, active spell checking, filter and sort changes, and the two
 * docking layouts. Most members act on the grid tgrid and on Document.DataAccessor, which maps
 * display rows to stored segments. Filter and sort changes flush edits, detach the data binder,
 * rebuild the document's row set and then attach a new binder. Spelling is asynchronous: enabling
 * it requests a provider from ActiveSpellingServices, and the ready callback marshals back to the
 * UI thread to hand that provider to the grid.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections;
using System.Text;
using System.ComponentModel;


using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Termbase;
using RentaZo.TranslationMemory.Export;
using RentaZo.TMEngineWrapper;
using RentaZo.Controls;
using RentaZo.ApplicationFramework.Docking;
using DockLayout = RentaZo.ApplicationFramework.Docking.DockLayout;
using RentaZo.Activator.Common;
using RentaZo.Termbase.GUI;
using RentaZo.TranslationMemory.GUI;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.ApplicationFramework;

using RentaZo.Controls.EditBox;
using LSCHit = RentaZo.CoreStructures.LSCHit;
using CorpusHit = RentaZo.CoreStructures.CorpusHit;
using ITextPairProvider = RentaZo.CoreStructures.ITextPairProvider;

namespace RentaZo.Translation.Legacy {
    using RentaZo.DocConverterFramework;
    using RentaZo.TranslationMemory;
    using RentaZo.Framework;
    using RentaZo.MTInterfaces;
    using RentaZo.TranslationEnvironment.Common;
    using RentaZo.TranslationMemory.Common;
    using SegmentConverter = RentaZo.Translation.Legacy.LegacySegmentConverter;

    public partial class TranslationControl : DocumentControl, IUndoable, IComplexSearchable, ISegmentPairSourceControlEx, IEditableControlEx, MouseSB.ISB {

        private delegate void UpdateMTCacheDelegate( MTCache MTResult );

        /// <summary>
        /// Returns early on a disposed control or grid. With no active row, or an empty comment,
        /// the text stays empty and the status item is hidden.
        /// </summary>
        private void doUpdateCommentInStatusBar() {
            string text = "";
            if ( IsDisposed || tgrid.IsDisposed )
                return;
            if ( tgrid.ActiveRow != null )
                text = Document.DataAccessor.GetComment( tgrid.ActiveRowNum );

            if ( !string.IsNullOrEmpty( text ) ) {
                //remove new lines
                text = text.Replace( "\r\n", " " );
                // The CRLF pair was replaced first, so "a\r\nb" becomes "a b" rather than "a  b";
                // these two calls then catch any single CR or LF left over.
                text = text.Replace( '\n', ' ');
                text = text.Replace( '\r', ' ');
            }
			
            // Visibility is set before the text, and both come from the same flattened string.
            StatusbarHelper.UpdateStatusStripItemVisible( statusStripItemComment, !string.IsNullOrEmpty( text ) );
            StatusbarHelper.UpdateStatusStripItemTextExpand( statusStripItemComment, text );
        }

        /// <summary>
        /// Each call wraps the shared statusReadyMessageStack with the propagation icon and the
        /// localized propagating text; the save variant below differs only in icon and text.
        /// </summary>
        internal MessageChanger GetMessageChangerPropagate() {
            string description = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Propagating");
            return new MessageChanger( statusReadyMessageStack, autopropagateIcon, description );
        }
        internal MessageChanger GetMessageChangerSave() {
            string description = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Saving");
            return new MessageChanger( statusReadyMessageStack, saveIcon, description );
        }

        /// <summary>
        /// Builds the tooltip from the localized header plus one line per collected asynchronous
        /// exception, with CRLF between lines and none after the last. For two exceptions it gives
        /// "header\r\nmsg1\r\nmsg2". It then pushes the tooltip with the lookup-error icon onto the
        /// ready-message stack. It does nothing without a document or when no exception has been
        /// collected.
        /// </summary>
        private void addStatusError() {
            if ( Document == null ) return;
            if ( asyncExceptions.Count == 0 ) return;
            string message = string.Empty;
            message = RentaZoResourceManager.Instance.GetString( "Translation.TranslationControl.refreshErrorIcon.ToolTipText" );
            message += "\r\n";

            for ( int i = 0; i < asyncExceptions.Count; i++ ) {
                Exception ex = asyncExceptions[ i ];
                string fullMess;
                string detailMess;
                Exception inner;
                // Only the full message goes into the tooltip; the detailed message and the inner
                // exception are dropped.
                RentaZo.Common.Application.ExceptionHandler.Instance.GetMessageAndDetailedMessage( ex, out fullMess, out detailMess, out inner );
                message += fullMess;
                if ( i != asyncExceptions.Count - 1 ) {
                    message += "\r\n";
                }
            }
                       
            string progressDescr = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.LookupError");
            statusReadyMessageStack.Push(
                new RentaZo.Common.StatusbarHelper.PanelStackItem(
                    lookupErrorIcon, progressDescr, message) );
        }

        /// <summary>
        /// Returns null when the document has no valid XML configuration; otherwise it returns the
        /// inline tags of the filter configuration used during import.
        /// </summary>
        public XmlITag[] SupportedInlineTags {
            get {
                if ( Document.HasValidXMLConfig )
                    return Document.FilterConfigUsedDuringImport.GetInlineTagsInfo();
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns null when there is no grid or no active row, so callers must check the result
        /// before using it.
        /// </summary>
        internal IEditBox ActiveTargetCell {
            get {
                if ( tgrid == null || tgrid.ActiveRow == null )
                    return null;

                return tgrid.ActiveRow.TargetCell;
            }
        }

        /// <summary>
        /// Does nothing when no row is active, when the document marks the active target as not
        /// editable, or when the target selection is collapsed. Otherwise it overwrites the
        /// selection with newtext and refreshes the view.
        /// </summary>
        internal void ReplaceSpellingSelected( string newtext, ArrayList segmentsInWord, Segment activeSegment, int startpos ) {
            if ( tgrid.ActiveRowNum == -1 )
                return;

            if ( !Document.DataAccessor.IsTargetEditable( tgrid.ActiveRowNum ) )
                return;

            IEditBox cell = tgrid.ActiveRow.TargetCell;
            if ( cell.SelStart == cell.SelEnd )
                return;
            
            insertIntoCurrentTarget(newtext, false);
            // The active row is flushed and then all edited data, so the replacement reaches the
            // document before the view is refreshed.
            tgrid.FlushRow( tgrid.ActiveRowNum );
            tgrid.FlushAllEditedData();
            // Checked after flushing so that the active row is not touched and UpdateView does not
            // run on a disposed control.
            if ( IsDisposed )
                return;
            using ( new CaretSaver( tgrid.ActiveRow.SourceCell, tgrid.ActiveRow.TargetCell ) )
                UpdateView();
        }

        /// <summary>
        /// Selects, in the target of row segmentPos, the range from segment position fromChar
        /// spanning length characters, and activates and focuses that row. It returns a
        /// SpellingSegment for each segment part that starts strictly after fromChar, no later than
        /// the range's last character, and has a following object. For fromChar 10 and length 5,
        /// parts at positions 11 to 14 qualify, but parts at 10 or 15 do not. scstart and scend are
        /// always returned as (0,0).
        /// </summary>
        internal ArrayList SelectCorrectableWord( int segmentPos, int fromChar, int length, out Point scstart, out Point scend ) {
            ArrayList spellingSegments = new ArrayList();
            Segment target = Document.DataAccessor.GetTarget( segmentPos );
            // Segment character positions are converted to edit-box selection positions before
            // selecting, because the edit box is driven by selection indices and not by segment
            // positions.
            int selstartchar = SegmentConverter.SegmentPos2SelStart(target, fromChar, false );
            int selendchar = SegmentConverter.SegmentPos2SelEnd( target, fromChar + length, false );
            for ( int i = 0; i < target.SegmentParts.Length; i++ )
                if ( target.SegmentParts[ i ].pos > fromChar && target.SegmentParts[ i ].pos <= fromChar + length - 1 && target.SegmentParts[ i ].HasFollowingObject )
                    spellingSegments.Add( new SpellingSegment( i, target.SegmentParts[ i ].pos ) );

            // The row is activated and any multi-row selection cleared first, so that
            // ActiveTargetCell returns this row's target cell before the range is selected.
            tgrid.ActiveRowNum = segmentPos;
            tgrid.Sel1.ClearSelection();
            IEditBox eb = ActiveTargetCell;
            eb.SetSelection( selstartchar, selendchar );
            tgrid.FocusActiveRow();
            scstart = new Point( 0, 0 );
            scend = new Point( 0, 0 );
            return spellingSegments;
        }

        /// <summary>
        /// Returns null on an empty grid. The side comes from the active column. When rows are
        /// selected, the position is the first selected row at character 0; otherwise it is the
        /// active row at the active edit box's selection start.
        /// </summary>
        public DocumentEditPosition EditPosition {
            get {
                if ( tgrid.RowCount == 0 )
                    return null;

                DocumentEditPosition retval = new DocumentEditPosition();
                retval.@where = ( tgrid.ActiveColumn == SourceOrTarget.Source ) ? DocumentEditPosition.PosSide.Source : DocumentEditPosition.PosSide.Target;
                if ( GetSelectedRowIndexes() != null && GetSelectedRowIndexes().Length > 0 ) {
                    retval.row = GetSelectedRowIndexes()[ 0 ];
                    retval.charPos = 0;
                }
                else {
                    retval.row = tgrid.ActiveRowNum;
                    IEditBox eb = tgrid.ActiveRow.ActiveEB;
                    retval.charPos = eb.SelStart;
                }

                return retval;
            }
            // The column and row are set before ActiveEB is read, so the collapsed selection and
            // caret land in the requested cell. value must not be null.
            set {
                tgrid.ActiveColumn = ( value.@where == DocumentEditPosition.PosSide.Source ) ? SourceOrTarget.Source : SourceOrTarget.Target;
                tgrid.ActiveRowNum = value.row;
                tgrid.Sel1.ClearSelection();
                tgrid.FocusActiveRow();
                IEditBox eb = tgrid.ActiveRow.ActiveEB;
                eb.SetSelection( value.charPos, value.charPos );
                eb.SetCaret( value.charPos );
            }
        }

        /// <summary>
        /// Returns null when there is no grid or no active row; EbTarget below follows the same
        /// rule for the target cell.
        /// </summary>
        public IEditBox EbSource {
            get {
                if ( tgrid == null || tgrid.ActiveRow == null )
                    return null;

                return tgrid.ActiveRow.SourceCell;
            }
        }

        public IEditBox EbTarget {
            get {
                if ( tgrid == null || tgrid.ActiveRow == null )
                    return null;

                return tgrid.ActiveRow.TargetCell;
            }
        }

        /// <summary>
        /// Activates position.row and collapses both cells' selections to their insertion points,
        /// so only the match stays highlighted. It then selects text.Length characters from
        /// position.charPos on the requested side. For charPos 4 and text "cat", segment positions
        /// 4 to 7 are converted to selection indices against that cell's full content.
        /// </summary>
        public void ShowMatch( DocumentEditPosition position, string text ) {
            tgrid.ActiveRowNum = position.row;
            tgrid.Sel1.ClearSelection();

            IEditBox srcEb = tgrid.ActiveRow.SourceCell;
            IEditBox trgEb = tgrid.ActiveRow.TargetCell;
            srcEb.SetSelection( srcEb.InsPos, srcEb.InsPos );
            trgEb.SetSelection( trgEb.InsPos, trgEb.InsPos );

            IEditBox eb = ( position.@where == DocumentEditPosition.PosSide.Source ) ? srcEb : trgEb;
            Segment fullText = GridSegmentConverter.ToGridSegment( SegmentConverter.Content2Segment( eb.Content ) );
            int start = SegmentConverter.SegmentPos2SelStart( fullText, position.charPos, false );
            int end = SegmentConverter.SegmentPos2SelEnd( fullText, position.charPos + text.Length, false );
            eb.SetSelection( start, end );
        }

        /// <summary>
        /// Returns an empty string when the grid is empty or the active selection is collapsed.
        /// Otherwise it returns the Text of the selected content after converting it to a grid
        /// segment.
        /// </summary>
        public string SelectedText {
            get {
                if ( tgrid.RowCount == 0 )
                    return "";

                IEditBox eb = tgrid.ActiveRow.ActiveEB;
                if ( eb.SelStart == eb.SelEnd )
                    return "";
                Segment fullText = GridSegmentConverter.ToGridSegment( SegmentConverter.Content2Segment( eb.SelectedContent ) );
                return fullText.Text;
            }
        }

        /// <summary>
        /// Flushes the active row and then all pending edits into the document, in the same order
        /// as after a spelling replacement.
        /// </summary>
        public void SaveActiveRow() {
            tgrid.FlushRow( tgrid.ActiveRowNum );
            tgrid.FlushAllEditedData();
        }

        #region ISegmentPairSourceControlEx Members
        /// <summary>
        /// Enabling requests a provider for the target language and marks the binder as
        /// spelling-enabled at once; the provider reaches the grid later through
        /// onActiveSpellingProviderReady. Disabling releases the provider only if one is held,
        /// clears it and detaches it from the grid.
        /// </summary>
        public void SetActiveSpellingEnabled( bool enabled ) {
            if ( enabled ) {
                ActiveSpellingServices.Instance.GetActiveSpellingProvider( Document.TargetLangCode, Document, 2000, new ActiveSpellingServices.ActiveProviderReadyDelegate( this.onActiveSpellingProviderReady ) );
                dataBinder.SpellingEnabled = true;
            }
            else {
                if ( spellingProvider != null ) {
                    ActiveSpellingServices.Instance.ReleaseActiveSpellingProvider( Document.TargetLangCode );
                    spellingProvider = null;
                }
                dataBinder.SpellingEnabled = false;
                // spellingProvider is always null at this point, so this assignment removes any
                // provider from the grid.
                tgrid.SpellingProvider = spellingProvider;
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke; handing the provider to the grid is what starts
        /// spelling in the grid.
        /// </summary>
        private void doTriggerInitialSpelling() {
            tgrid.SpellingProvider = spellingProvider;
        }

        /// <summary>
        /// Receives the requested provider, possibly on another thread. A null provider is stored
        /// and true is returned without touching the grid. On a disposed control the provider is
        /// dropped and false is returned. Otherwise the grid assignment is marshalled to the UI
        /// thread.
        /// </summary>
        private bool onActiveSpellingProviderReady( ActiveSpellingProvider spellingProvider ) {
            this.spellingProvider = spellingProvider;
            if ( spellingProvider == null ) {
                return true;
            }

            if ( IsDisposed ) {
                this.spellingProvider = null;
                return false;
            }

            // Control.Invoke blocks until the grid has the provider. It can throw
            // InvalidOperationException when the window handle is unavailable even though
            // IsDisposed is false; in that case the exception is swallowed and true is still
            // returned.
            try {
                Invoke( new SimpleDelegate( doTriggerInitialSpelling ) );
            }
            catch ( InvalidOperationException ) {
                ///// okay, okay. IsDisposed is not enough.
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Skips a disposed control and the active row. For any other row, it stores the spelled
        /// target content in the document as that row's spelling errors.
        /// </summary>
        private void onTargetSpellingComplete( int displayRowNumber, bool isActive, IEditBox targetCell ) {
            if ( IsDisposed )
                return;
            if ( isActive )
                return;
            Segment spelledTarget = GridSegmentConverter.ToGridSegment( SegmentConverter.Content2Segment( targetCell.Content ) );
            // displayRowNumber is one-based here, so display row 3 is written to data row 2.
            Document.DataAccessor.SetSpellingErrors( displayRowNumber - 1, spelledTarget );
        }

        /// <summary>
        /// A null langCode applies to every language. When it matches the target language, the
        /// provider is restarted: it is released if held and requested again only if
        /// check-as-you-type is on.
        /// </summary>
        private void onActiveSpellSettingsChanged( string langCode, bool clearCache ) {
            if ( Document == null )
                return;
            if ( langCode == null || langCode == Document.TargetLangCode ) {
                if ( spellingProvider != null ) {
                    SetActiveSpellingEnabled( false );
                }
                if ( RentaZo.Common.Application.UserApplicationData.Instance.CheckSpellingAsYouType ) {
                    SetActiveSpellingEnabled( true );
                }
            }
        }

        /// <summary>
        /// Acts only when the accessor reports a filtered or sorted view. Each reset runs the same
        /// handler the filter panel triggers and then updates tfilter, so the panel shows the
        /// cleared settings.
        /// </summary>
        public void ResetFilterAndSorting() {
            if ( Document.DataAccessor.IsFilteredSorted ) {
                if ( Document.IsFiltered ) {
                    DocumentFilteringOptions noFilter = new DocumentFilteringOptions( false );
                    tfilter_FilteringSettingsChanged( noFilter );
                    tfilter.FilteringOptions = noFilter;
                }
                if ( Document.IsSorted ) {
                    tfilter_SortingSettingsChanged( DocumentSortingOptions.NoSorting );
                    tfilter.SortingOptions = DocumentSortingOptions.NoSorting;
                }
            }
        }

        /// <summary>
        /// Clears the filter through the normal handler but, unlike ResetFilterAndSorting, leaves
        /// tfilter.FilteringOptions as it was.
        /// </summary>
        internal void DropFilter() {
            DocumentFilteringOptions noFilter = new DocumentFilteringOptions( false );
            tfilter_FilteringSettingsChanged( noFilter );
        }

        /// <summary>
        /// Records the active row's original document index and flushes edits. It detaches the
        /// binder while Document.newFilter builds the filtered row set and returns that row's new
        /// display index. It then attaches a fresh binder and reactivates the row if it is still
        /// shown.
        /// </summary>
        private void tfilter_FilteringSettingsChanged( DocumentFilteringOptions dfo, bool silentReset = false ) {

            int active = tgrid.ActiveRowNum;
            int activeOrigIndex = -1;
            // Without a valid active row, activeOrigIndex stays -1.
            if ( active >= 0 && active < Document.DataAccessor.RowCount )
                activeOrigIndex = Document.DataAccessor.GetOriginalIndex( tgrid.ActiveRowNum );

            //  to avoid exceptions during the switch
            FlushAllEditedData();
            // Both the field and the grid drop the old binder, so nothing reads the old row set
            // while it is rebuilt; a new binder is created afterwards instead of reusing the old
            // one.
            dataBinder = null;
            tgrid.DataBinder = null;

            int newActiveIndex = Document.newFilter( dfo, activeOrigIndex );

            dataBinder = new TranslationGridDataBinder( Document );
            tgrid.DataBinder = dataBinder;

            // -1 means the row did not survive the filter, and the grid's active row is left as
            // the new binder set it.
            if ( newActiveIndex != -1 ) {
                tgrid.ActiveRowNum = newActiveIndex;
                tgrid.Sel1.ClearSelection();
            }
            UpdateView();
        }

        /// <summary>
        /// Follows the same flush, detach, rebuild and reattach steps as the filtering handler,
        /// with Document.reSort in place of newFilter.
        /// </summary>
        private void tfilter_SortingSettingsChanged( DocumentSortingOptions options ) {

            // Asking for no sorting on an unsorted document returns without rebuilding the binder;
            // the filtering handler has no such shortcut.
            if ( !Document.IsSorted && options == DocumentSortingOptions.NoSorting ) {
                //is already sorted
                return;
            }
            int active = tgrid.ActiveRowNum;
            int activeOrigIndex = -1;
            if ( active >= 0 && active < Document.DataAccessor.RowCount )
                activeOrigIndex = Document.DataAccessor.GetOriginalIndex( tgrid.ActiveRowNum );
            //  to avoid exceptions during the switch
            FlushAllEditedData();
            dataBinder = null;
            tgrid.DataBinder = null;

            int newActiveIndex = Document.reSort( options, activeOrigIndex );

            dataBinder = new TranslationGridDataBinder( Document );
            tgrid.DataBinder = dataBinder;

            if ( newActiveIndex != -1 ) {
                tgrid.ActiveRowNum = newActiveIndex;
                tgrid.Sel1.ClearSelection();
            }
            UpdateView();
        }

        public void SubscribeToRefreshTranslationInfoIfNotSubscribed( RefreshTranslationInfoEventHandler dlg ) {
        }


        #region -----  DockLayout stuff  ------

        /// <summary>
        /// Base for the two layouts, which share the same three docked contents: grid, preview and
        /// results. The preview gets its control when it is created; the grid and results get
        /// theirs only in SetContentControls and lose them in ClearContentControls, around each
        /// layout switch.
        /// </summary>
        public abstract class TranslationDockLayoutBase : DockLayout {
            protected Crownwood.DotNetMagic.Docking.Content translationGridContent;
            protected Crownwood.DotNetMagic.Docking.Content translationPreviewContent;
            protected Crownwood.DotNetMagic.Docking.Content translationResultsContent;

            public abstract void SetContentControls();

            protected int defaultTranslationResultsWidth = 390;
            protected Size defaultTranslationPreviewAutohideSize = new Size( 500, 500 );
            protected Size defaultTranslationPreviewDockSize = new Size( 200, 150 );

            public TranslationDockLayoutBase( string name, string text, Crownwood.DotNetMagic.Docking.DockingManager dockingManager, DocumentControl container ) : base( name, text, dockingManager, container ) {
            }

            /// <summary>
            /// Detaches the two panels from their contents and hides them, leaving the preview
            /// content untouched.
            /// </summary>
            public void ClearContentControls() {
                TranslationControl container = Container;
                if ( translationGridContent != null && translationGridContent.Control != null ) {
                    translationGridContent.Control = null;
                }
                if ( translationResultsContent != null && translationResultsContent.Control != null ) {
                    translationResultsContent.Control = null;
                }
                container.pnlResults.Visible = false;
                container.pnlFilterGrid.Visible = false;
            }

            /// <summary>
            /// The grid and results contents start with no control and no caption bar. Only the
            /// preview can be closed by the user, and it carries a fixed UniqueName.
            /// </summary>
            protected override void createContents() {
                TranslationControl container = Container;

                translationGridContent = DockingManager.Contents.Add( null, "Translation grid" );
                translationGridContent.CaptionBar = false;
                AddContent( translationGridContent );

                string previewHeader = RentaZoResourceManager.Instance.GetString( "TranslationControl.PreviewTitle" );
                translationPreviewContent = DockingManager.Contents.Add( container.tprev, previewHeader );
                translationPreviewContent.CloseButton = true;
                translationPreviewContent.CaptionBar = true;
                translationPreviewContent.UniqueName = "Translation Preview";
                translationPreviewContent.AutoHideSize = defaultTranslationPreviewAutohideSize;
                translationPreviewContent.DisplaySize = defaultTranslationPreviewDockSize;
                AddContent( translationPreviewContent );


                translationResultsContent = DockingManager.Contents.Add( null, "Translation results" );
                translationResultsContent.CloseButton = false;
                translationResultsContent.CaptionBar = false;
                // Only the width is forced to defaultTranslationResultsWidth (390); the heights
                // keep whatever the docking library assigned.
                translationResultsContent.AutoHideSize = new Size( defaultTranslationResultsWidth, translationResultsContent.AutoHideSize.Height );
                translationResultsContent.DisplaySize = new Size( defaultTranslationResultsWidth, translationResultsContent.DisplaySize.Height );
                AddContent( translationResultsContent );
            }

            protected override void OnBeforeApply() {
            }

            protected override void OnAfterApply() {
            }

            /// <summary>
            /// The cast throws InvalidCastException if the layout was built for a container that is
            /// not a TranslationControl.
            /// </summary>
            protected TranslationControl Container {
                get {
                    return (TranslationControl)base.Container;
                }
            }
        }


        public class TranslationDockLayout_ResultsRight : TranslationDockLayoutBase {
            public TranslationDockLayout_ResultsRight( string name, string text, Crownwood.DotNetMagic.Docking.DockingManager dockingManager, DocumentControl container ) : base( name, text, dockingManager, container ) {
            }

            /// <summary>
            /// Sets the results control to vertical orientation before placing pnlResults in the
            /// results content and pnlFilterGrid in the grid content, with a fixed RGB background.
            /// </summary>
            public override void SetContentControls() {
                TranslationControl container = Container;

                container.tres.Orientation = Orientation.Vertical;
                translationResultsContent.Control = container.pnlResults;
                container.pnlResults.BackColor = System.Drawing.Color.FromArgb( 223, 228, 240 );

                translationGridContent.Control = container.pnlFilterGrid;
            }

            /// <summary>
            /// Docks the results on the right and the grid on the left. newWindow is reused for the
            /// grid's window, which is docked to the top of its zone, and the preview is added to
            /// that same zone at index 1 and docked at the bottom. The result is the grid above the
            /// preview on the left.
            /// </summary>
            protected override void setupContents() {
                Crownwood.DotNetMagic.Docking.WindowContent newWindow;
                Crownwood.DotNetMagic.Docking.Window   newWindow2;

                newWindow = DockingManager.AddContentWithState(translationResultsContent, Crownwood.DotNetMagic.Docking.State.DockRight);
                newWindow = DockingManager.AddContentWithState(translationGridContent, Crownwood.DotNetMagic.Docking.State.DockLeft);
                
                newWindow.Dock = DockStyle.Top;
                newWindow2 = DockingManager.AddContentToZone(translationPreviewContent, newWindow.ParentZone, 1);
                newWindow2.Dock = DockStyle.Bottom;
            }

        }

        public class TranslationDockLayout_ResultsTop : TranslationDockLayoutBase {

            public TranslationDockLayout_ResultsTop( string name, string text, Crownwood.DotNetMagic.Docking.DockingManager dockingManager, DocumentControl container )
                : base( name, text, dockingManager, container ) {}

            /// <summary>
            /// Same as the right-hand layout except that the results control is oriented
            /// horizontally.
            /// </summary>
            public override void SetContentControls() {
                TranslationControl container = Container;

                container.tres.Orientation = Orientation.Horizontal;
                translationResultsContent.Control = container.pnlResults;
                container.pnlResults.BackColor = System.Drawing.Color.FromArgb( 223, 228, 240 );

                translationGridContent.Control = container.pnlFilterGrid;
            }

            /// <summary>
            /// Docks the results at the top with a window height of 400, then docks the grid at the
            /// bottom, where the preview shares the grid's window content.
            /// </summary>
            protected override void setupContents() {

                Crownwood.DotNetMagic.Docking.WindowContent newWindow =
                    DockingManager.AddContentWithState( translationResultsContent,
                        Crownwood.DotNetMagic.Docking.State.DockTop );
                newWindow.Height = 400;
                newWindow.ParentZone.Height = msMinDelay;

                Crownwood.DotNetMagic.Docking.WindowContent newSecondWindow =
                    DockingManager.AddContentWithState( translationGridContent, Crownwood.DotNetMagic.Docking.State.DockBottom );
                DockingManager.AddContentToWindowContent( translationPreviewContent, newSecondWindow );
            }
        }

        /// <summary>
        /// Owns the two layouts under the keys "Default" and "ResultsTop". The current layout is
        /// looked up by the name saved in user data and saved back by name. A layout change hides
        /// the results control and clears the panels before the switch, then fills the panels on
        /// the new layout and shows it again.
        /// </summary>
        public class BasicDockLayoutManager : DockLayoutManager {
            TranslationDockLayoutBase resrightLayout;
            TranslationDockLayoutBase restopLayout;


            public TranslationDockLayoutBase ResRightLayout {
                get {
                    return resrightLayout;
                }
            }


            public TranslationDockLayoutBase ResTopLayout {
                get {
                    return restopLayout;
                }
            }

            public BasicDockLayoutManager( Crownwood.DotNetMagic.Docking.DockingManager dockingManager, DocumentControl container, MainWindowCommandControl commandControl ) : base( dockingManager, container, commandControl ) {
            }

            public void ClearContentControls() {
                // Any current layout other than resrightLayout is treated as restopLayout;
                // SetContentControls below routes the same way.
                if ( currentDockLayout == resrightLayout ) {
                    resrightLayout.ClearContentControls();
                }
                else {
                    restopLayout.ClearContentControls();
                }
            }

            public override void SetContentControls() {
                if ( currentDockLayout == resrightLayout ) {
                    resrightLayout.SetContentControls();
                }
                else {
                    restopLayout.SetContentControls();
                }
            }

            protected override void createLayouts() {
                string resRightLayoutName = RentaZoResourceManager.Instance.GetString( "Layout.Default" );
                string resTopLayoutName = RentaZoResourceManager.Instance.GetString( "Layout.ResultsTop" );

                resrightLayout = new TranslationDockLayout_ResultsRight( "Default", resRightLayoutName, base.DockingManager, base.Container as DocumentControl );
                restopLayout = new TranslationDockLayout_ResultsTop( "ResultsTop", resTopLayoutName, base.DockingManager, base.Container as DocumentControl );
                base.addDockLayout( resrightLayout );
                base.addDockLayout( restopLayout );
            }

            protected override void initCurrentLayout() {
                // The saved name must match one of the keys passed to the layout constructors.
                currentDockLayout = dockLayouts[RentaZo.Common.Application.UserApplicationData.Instance.TranslationControlLayerName];
            }

            protected override void saveCurrentLayoutName() {
                RentaZo.Common.Application.UserApplicationData.Instance.TranslationControlLayerName = this.currentDockLayout.Name;
            }

            protected override void beforeLayoutChange() {
                ( base.Container as TranslationControl ).tres.Visible = false;
                ClearContentControls();
            }

            protected override void afterLayoutChange() {
                SetContentControls();
                ( base.Container as TranslationControl ).tres.Visible = true;
            }

        }
        #endregion

        /// <summary>
        /// Append is pinned to 0, so Overwrite is 1.
        /// </summary>
        enum HitInsertModes {
            Append = 0,
            Overwrite
        }
        
        enum LookupResultType {
            TranslationMemory,
            TermBase,
            VeldeVik,
            NonTrans,
            MachineTranslation,
            Corpus
        }

        /// <summary>
        /// Per-row, per-session readiness flags, one for each LookupResultType, so a fill can tell
        /// which kinds of lookup results have arrived for row RowToFill in session LookupSessionId.
        /// </summary>
        private class SegmentFillInfo {
            int rowToFill;
            public int lookupSessionId;
            public bool VeldeVikReady;
            public bool NonTransReady;
            public bool TMReady;
            public bool TBReady;
            public bool MTReady;
            public bool CorpusReady;

            public int RowToFill {
                get {
                    return rowToFill;
                }
            }

            public int LookupSessionId {
                get {
                    return lookupSessionId;
                }
            }

            public SegmentFillInfo( int rowToFill, int lookupSessionId ) {
                this.rowToFill = rowToFill;
                this.lookupSessionId = lookupSessionId;
            }
        }

        /// <summary>
        /// Holds the same readiness flags as SegmentFillInfo except MTReady, and carries no row or
        /// session.
        /// </summary>
        class LookupReadyInfo {
            public bool VeldeVikReady;
            public bool NonTransReady;
            public bool TMReady;
            public bool TBReady;
            public bool CorpusReady;
        }

        /// <summary>
        /// Callbacks keyed by lookup session id, so a finished lookup or a results update can be
        /// matched to the session that started it.
        /// </summary>
        delegate void LookupFinishedDelegate( int lookupSessionId, LookupResultType resultType );
        delegate void ResultsUpdatedDelegate( int lookupSessionId );
        public delegate void UpdateDocumentProgressStatusBarDelegate( int value );

    }
}
