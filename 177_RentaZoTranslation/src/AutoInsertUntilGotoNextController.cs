/*
 * Walks the rows of a translation document from a start row, fills each eligible row with the best
 * automatic suggestion, and stops at the first row that passes the go-to-next filter. Execute runs
 * the scan under a delayed progress form. execFunc goes from firstRow to the end, then wraps from
 * row 0 up to firstRow, leaving the found row in MatchedRowIndex, or -1 and a message when none
 * matches. For each row, doQueries starts up to five lookups on thread pool threads that write
 * into shared hit fields, waits on one reset event per lookup, and rethrows a captured exception.
 * The insert step then tries, in priority order, a TM or corpus hit, the most confident MT hit, a
 * fragment assembly, and a copy of the source.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.GUI;
using RentaZo.Framework;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Termbase.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.CoreStructures;
using AutoInsertSettings = RentaZo.Controls.Application.UserSettings.AutoInsertSettings;
using Segment = RentaZo.CoreStructures.Segment;
using TranslationState = RentaZo.Translation.Legacy.OlderTranslationState;
using MTManager = RentaZo.TranslationEnvironment.MT.Legacy.Older.MTManager;
using TranslationMemoryManager = RentaZo.TranslationMemory.ProjectTMManager;

namespace RentaZo.Translation.Legacy
{
    /// <summary>
    /// This controller class handles automatic insertion until goto next segment. Auto-inserts until certain segment is acceptable, and moves on to next after that.
    /// </summary>
    class AutoInsertUntilGotoNextController
    {
        /// <summary>
        /// Controller that handles the entire process.
        /// </summary>
        /// <param name="document">Document whose segments are to be filled.</param>
        /// <param name="firstRow">Start row.</param>
        public AutoInsertUntilGotoNextController( TranslationDocument document, int firstRow )
        {
            // The settings field is already filled here, because field initializers run before the
            // constructor body; both options must be on or construction fails.
            if ( !autoInsertSettings.InsertOnConfirm || !autoInsertSettings.AutoInsertFurtherUntilGotoNext )
                throw new InvalidOperationException();

            this.document = document;
            this.firstRow = firstRow;

            // One unsignalled event per lookup slot; asyncExec resets and sets them for every row,
            // and execFuncAndRelease closes them when the scan ends.
            for ( int i = 0 ; i < queryWaitHandles.Length ; i++ )
                queryWaitHandles[i] = new ManualResetEvent( false );
        }

        /// <summary>
        /// Goto next settings from application global settings.
        /// </summary>
        RowFilterOptions gotonextSettings = GotoNextOptions.Instance.GoToNextSettings;

        /// <summary>
        /// Auto insert settings from application global settings.
        /// </summary>
        AutoInsertSettings autoInsertSettings = UserApplicationData.Instance.AutoInsertSettings;

        /// <summary>
        /// Row where the first item matching the goto next options is stored after EvaluteRows is called.
        /// </summary>
        public int MatchedRowIndex { get; private set; }

        /// <summary>
        /// The document this controller is auto-inserting into.
        /// </summary>
        TranslationDocument document;

        /// <summary>
        /// The first row to try, starting with MatchedRowIndex in the beginning, and starting from 0, afterwards.
        /// </summary>
        int firstRow;

        ////////////////////////////////////
        // Query state variables:

        /// <summary>
        /// Exception from background queries.
        /// </summary>
        volatile Exception bgException = null;

        /// <summary>
        /// Wait handles for queries, one for each query. Because the queries run on thread pool threads, WaitHandle.WaitAll is used to wait until all of them are complete.
        /// </summary>
        ManualResetEvent[] queryWaitHandles = new ManualResetEvent[5];

        /// <summary>
        /// TM query hits.
        /// </summary>
        TranslationMemory.Common.TMHit[] tmHits = null;

        /// <summary>
        /// Auto translation query hits.
        /// </summary>
        List<VeldeViklatableHit> veldeVikHits = new List<VeldeViklatableHit>();

        /// <summary>
        /// Termbase query hits.
        /// </summary>
        List<TBHit> tbHits = new List<TBHit>();

        /// <summary>
        /// Corpus query hits.
        /// </summary>
        CorpusHit[] corpusHits = null;

        /// <summary>
        /// MT query hits.
        /// </summary>
        MachineTranslatableHit[] mtHits = null;

        /// <summary>
        /// Progress display form.
        /// </summary>
        DelayedProgressForm pForm;

        /// <summary>
        /// Executes the function by showing a cancellable progress form, and performing the action there.
        /// </summary>
        public void Execute()
        {
            // The title comes from resources; the form is owned by the main application window.
            pForm = new DelayedProgressForm( GlobalServiceManager.Instance.BaseServices.MainForm, RentaZoResourceManager.Instance.GetString( "Translation.AutoInsertUntilGotoNextController.Title" ) );
            // Do runs execFuncAndRelease under the progress form, whose Cancelled flag execFunc
            // polls before each row.
            pForm.Do( new SimpleDelegate( execFuncAndRelease ) );
        }

        /// <summary>
        /// Runs the main function and closes the query wait handles afterwards.
        /// </summary>
        void execFuncAndRelease()
        {
            try
            {
                execFunc();
            }
            finally
            {
                // Runs even when execFunc throws, for example when doQueries rethrows a lookup
                // exception.
                foreach ( ManualResetEvent handle in queryWaitHandles )
                    if ( handle != null )
                        handle.Close();
            }
        }

        /// <summary>
        /// The main function of the controller.
        /// </summary>
        void execFunc()
        {
            // The range is the row count, and each visited row takes one step, so a scan that
            // visits every row fills the bar exactly.
            pForm.ProgressForm.SafeSetAllProgresses( document.RowCount, 0, document.RowCount, 0 );

            bool autoInsertedMatchingRow = false;
            // First pass starts at the requested row. Example with 10 rows and firstRow 7: rows 7,
            // 8 and 9 are visited, then the wrap pass visits 0 to 6.
            MatchedRowIndex = firstRow;

            while ( MatchedRowIndex < document.Accessor.RowCount && MatchedRowIndex >= 0 )
            {
                // Cancelling returns at once and leaves MatchedRowIndex at the row being visited,
                // not -1.
                if ( pForm.Cancelled )
                        return;

                pForm.ProgressForm.SafeStepProgress( false );
                // The insert runs before the filter test, so the filter judges the row with any
                // newly inserted target; the returned flag is not used.
                doAutoInsertBestHit( this.MatchedRowIndex );

                if ( document.Accessor.RowMatchesFilter( this.MatchedRowIndex, this.gotonextSettings ) )
                {
                    autoInsertedMatchingRow = true;
                    break; // We have a matching row.
                }

                MatchedRowIndex++;
            }

            if ( !autoInsertedMatchingRow ) // If we haven't found a matching row yet.
            {
                // Wrap pass covers rows 0 to firstRow-1, because firstRow itself was already
                // visited. When firstRow is 0 this loop does not run.
                MatchedRowIndex = 0;

                while ( MatchedRowIndex != firstRow )
                {
                    if ( pForm.Cancelled )
                        return;

                    pForm.ProgressForm.SafeStepProgress( false );
                    doAutoInsertBestHit( this.MatchedRowIndex );

                    if ( document.Accessor.RowMatchesFilter( this.MatchedRowIndex, this.gotonextSettings ) )
                    {
                        autoInsertedMatchingRow = true;
                        break; // We have a matching row.
                    }

                    MatchedRowIndex++;
                }
            }

            if ( !autoInsertedMatchingRow )
            {
                string caption = RentaZoResourceManager.Instance.GetString( "Translation.TranslationControl.GotoNextSegment.NoMore.Caption" );
                string text = RentaZoResourceManager.Instance.GetString( "Translation.TranslationControl.GotoNextSegment.NoMore.Text" );
                // A visible progress form shows the message itself. Otherwise the delayed showing
                // is stopped first, and the box is raised through the main form's Invoke, which
                // runs it on that form's UI thread.
                if ( this.pForm.ProgressForm.Visible )
                    this.pForm.ProgressForm.ShowMessageBoxFromBackgroungThread( text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
                else
                {
                    this.pForm.StopDelayedShowing();
                    Form mainForm = GlobalServiceManager.Instance.BaseServices.MainForm;
                    mainForm.Invoke( new MethodInvoker( delegate ()
                        { MessageBox.Show( GlobalServiceManager.Instance.BaseServices.MainForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information ); } ) );
                }

                // -1 tells the caller that no row in the whole document matched the go-to-next
                // filter.
                this.MatchedRowIndex = -1;
            }
        }

        /// <summary>
        /// Do autoinsert best hit.
        /// </summary>
        /// <param name="index">Index to operate on</param>
        /// <returns>Whether an autoinsertion thas happened</returns>
        bool doAutoInsertBestHit( int index )
        {
            // Only untranslated rows and rows still holding an unconfirmed automatic result are
            // touched. Other states return before any query runs.
            TranslationState state = document.Accessor.GetTranslationState( index );

            if ( state != TranslationState.Untranslated && state != TranslationState.VeldeViklatedNotConfirmed
                && state != TranslationState.MachineTranslatedNotConfirmed )
                return false;

            // Rows whose target cannot be edited are skipped as well, so no lookups are spent on
            // them.
            if ( !document.Accessor.IsTargetEditable( index ) )
                return false; // We cannot insert into this row, go on to the next one

            bool insertedExact  = false;
            bool insertedMt     = false;
            bool insertedFragmentId = false;
            bool insertedCopyOfSource = false;

            // Fills the shared hit fields read below; it must finish before they are used.
            doQueries( index );

            List<ITextPairProvider> combinedHits = new List<ITextPairProvider>();
            combinedHits.AddRange( this.tmHits );
            combinedHits.AddRange( this.corpusHits );

            // TM and corpus hits compete as one pool, and the best is used only when its match
            // rate reaches the TM limit.
            var tmCorpusHit = MiscTools.AutoInsertHitHelper.GetBestTMCorpusHit( combinedHits, false );
            if ( tmCorpusHit != null && tmCorpusHit.BestHit.MatchRate >= this.autoInsertSettings.AutoInsertTMLimit )
            {
                // An earlier unconfirmed result is replaced only by an equal or better rate.
                // Example: stored 90, new 85 keeps the old text; new 95 replaces it.
                if ( state != TranslationState.VeldeViklatedNotConfirmed || document.Accessor.GetMatchRate( index ) <= tmCorpusHit.BestHit.MatchRate )
                {
                    document.Accessor.SetTarget( index, tmCorpusHit.BestHit.GetText2 );
                    document.Accessor.SetTranslationStateNotConfirmed( index, TranslationState.VeldeViklatedNotConfirmed );
                    document.Accessor.SetMatchRate( index, tmCorpusHit.BestHit.MatchRate );
                    document.Accessor.SetMultipleExactMatches( index, tmCorpusHit.IsMultiple );
                    document.RefreshErrorsForRowFast( index, false );
                    insertedExact = true;
                }
            }

            // MT is tried only on fully untranslated rows, so it never overwrites an earlier
            // automatic result.
            if ( !insertedExact && autoInsertSettings.AutoInsertMT && state == TranslationState.Untranslated )
            {
                MachineTranslatableHit mtToInsert = null;
                // mtHits stays null when MT lookup is disabled, because asyncExec then never runs
                // that query.
                if ( this.mtHits != null )
                {
                    foreach ( MachineTranslatableHit mt in this.mtHits )
                    {
                        // Keeps the highest confidence. Ties keep the earlier hit, because the
                        // comparison is strict.
                        if ( mtToInsert == null || mtToInsert.Confidence < mt.Confidence)
                            mtToInsert = mt;
                    }
                }
                if ( mtToInsert != null )
                {
                    document.Accessor.SetTarget( index, mtToInsert.GetText2 );
                    document.Accessor.SetTranslationStateNotConfirmed( index, TranslationState.MachineTranslatedNotConfirmed );
                    document.Accessor.SetMatchRate( index, 0 );
                    document.Accessor.SetMultipleExactMatches( index, false );
                    document.RefreshErrorsForRowFast( index, false );
                    insertedMt = true;
                }
            }

            // Fragment assembly may also replace an earlier MT result, since MT-unconfirmed rows
            // are accepted here.
            if ( !insertedExact && !insertedMt && autoInsertSettings.AutoInsertFragment && ( state == TranslationState.MachineTranslatedNotConfirmed || state == TranslationState.Untranslated ) )
            {
                FragmentAssemblerHit faHit = null;
                var faHitFragmentList = new List<UnitedHit>();
                List<IFuzzyHit> activeHits = new List<IFuzzyHit>();
                activeHits.AddRange( this.tmHits );
                activeHits.AddRange( this.corpusHits );
                double coverage;
                var faHitResult = FragmentAssembler.Instance.AssembleSegmentFromFragments( document.Accessor.GetSource( index ), this.veldeVikHits, activeHits, this.tbHits, new List<NumberHit>(), new List<NonTranslatableHit>(), RentaZo.Controls.Application.UserSettings.TheFragmentAssemblySettings.GetSettings(), document.GetSourceLanguageCode(), document.GetTargetLanguageCode(), out faHitFragmentList, out coverage, out _ );
                // An empty assembled text counts as no fragment hit.
                if ( faHitResult.FinalPlainText.Length > 0 )
                {
                    faHit = new FragmentAssemblerHit();
                    faHit.S1 = document.Accessor.GetSourceText( index );
                    faHit.S2 = faHitResult.FinalPlainText;
                    faHit.AssembledSegment = faHitResult;
                    faHit.FragmentInfos = faHitFragmentList.ToArray();
                    faHit.Coverage = coverage;
                }
                // The limit is a percentage and coverage is a fraction. Example: limit 70 becomes
                // 0.7, so coverage 0.65 is rejected and 0.72 is inserted.
                if ( faHit != null && faHit.Coverage >= this.autoInsertSettings.AutoInsertFragmentLimit/100.0 )
                {
                    document.Accessor.SetTarget( index, faHit.GetText2 );
                    document.Accessor.SetTranslationStateNotConfirmed( index, TranslationState.MachineTranslatedNotConfirmed );
                    document.Accessor.SetMatchRate( index, 0 );
                    document.Accessor.SetMultipleExactMatches( index, false );
                    document.RefreshErrorsForRowFast( index, false );
                    insertedFragmentId = true;
                }
            }

            // Copying the source is the last resort and applies only to untranslated rows.
            if ( !insertedExact && !insertedMt && !insertedFragmentId
                 && autoInsertSettings.AutoInsertCopySource && state == TranslationState.Untranslated )
            {
                document.Accessor.SetTarget( index, document.Accessor.GetSource( index ) );
                document.Accessor.SetTranslationStateNotConfirmed( index, TranslationState.PretranslateCopiedSource );
                document.Accessor.SetMatchRate( index, 0 );
                document.Accessor.SetMultipleExactMatches( index, false );
                document.RefreshErrorsForRowFast( index, false );
                insertedCopyOfSource = true;
            }

            // True when any one of the four steps wrote a target.
            return insertedExact || insertedCopyOfSource || insertedMt || insertedFragmentId;
        }

        void doQueries( int index )
        {
            // The preceding and following segments give context to the TM and corpus lookups.
            Segment actSeg = document.Accessor.GetSource( index ),
                prevSeg = document.Accessor.GetPrecedingSource( index ),
                nextSeg = document.Accessor.GetFollowingSource( index );

            // Results are cleared first so hits from the previous row cannot survive when a query
            // is disabled or fails. Disabled list queries stay empty, and disabled array queries
            // stay null.
            this.bgException = null;
            this.tmHits = null;
            this.veldeVikHits.Clear();
            this.tbHits.Clear();
            this.corpusHits = null;
            this.mtHits = null;

            // Slot numbers map to the event array: 0 TM, 1 auto translation, 2 termbase, 3 corpus,
            // 4 MT. TM and corpus always run; the others depend on the settings.
            asyncExec( 0, delegate()
                {
                    this.tmHits = TranslationMemoryManager.Instance.Lookup( new BasicLookupParams( actSeg, prevSeg, nextSeg, null, !UserApplicationData.Instance.AutoInsertSettings.AutoInsertFragment ), UserApplicationData.Instance.AutoInsertSettings.AutoInsertTMLimit, document.TranslationEnv.LanguagePair.Source.LangCode, document.TranslationEnv.LanguagePair.Target.LangCode );
                }
                , true );

            asyncExec( 1, delegate()
                {
                    this.veldeVikHits.AddRange( document.TranslationEnv.VeldeViklationManager.Lookup( actSeg, out _, new NonVeldeVikLookUpOptions( false, null, null, null ) ) );
                }
                , UserApplicationData.Instance.AutoInsertSettings.AutoInsertFragment );

            asyncExec( 2, delegate()
                {
                    this.tbHits.AddRange( document.TBLookupProvider.Lookup( actSeg, document.TranslationEnv.LanguagePair ) );
                }
                , UserApplicationData.Instance.AutoInsertSettings.AutoInsertFragment );

            asyncExec( 3, delegate()
                {

                    this.corpusHits = document.CorpusLookupProvider.Lookup( actSeg, prevSeg, nextSeg, null, new CorpusLookupSettings()
                    {
                        SrcLangCode = document.TranslationEnv.LanguagePair.Source.LangCode, TrgLangCode = document.TranslationEnv.LanguagePair.Target.LangCode,
                        FragmentLookup = true, LSCOptions = UserApplicationData.Instance.PerformLSCLookup ? UserApplicationData.Instance.LSCOptions : null,
                        PerformMonoLingLookup = false
                    } ).CorpusHits;
                }
                , true );

            asyncExec( 4, delegate()
                {
                    mtHits = MTManager.Instance.Lookup( document.TranslationEnv.LanguagePair, new[] { actSeg }, new Segment[] { null }, new Segment[] { null } );
                }
                , UserApplicationData.Instance.AutoInsertSettings.AutoInsertMT );


            // Blocks until every slot is signalled. Disabled slots are signalled at once, so only
            // running lookups are waited for.
            WaitHandle.WaitAll( this.queryWaitHandles );

            // If several lookups fail, whichever wrote bgException last is the one rethrown.
            if ( this.bgException != null )
                throw bgException;
        }

        void asyncExec( int waitHandleId, MethodInvoker action, bool actionEnabled )
        {
            // Reset comes first, so WaitAll cannot pass on a signal left over from the previous
            // row.
            this.queryWaitHandles[waitHandleId].Reset();

            if ( !actionEnabled )
            {
                // A disabled query is marked complete without queuing work.
                this.queryWaitHandles[waitHandleId].Set();
                return;
            }

            System.Threading.ThreadPool.QueueUserWorkItem( delegate( object param )
            {
                try
                {
                    action();
                }
                catch ( Exception ex )
                {
                    // The exception is stored for doQueries to rethrow on the calling thread
                    // instead of escaping the pool thread.
                    this.bgException = ex;
                }
                finally
                {
                    // Signalled in finally, so a failing lookup still releases WaitAll.
                    this.queryWaitHandles[waitHandleId].Set();
                }
            } );
        }
    }
}
