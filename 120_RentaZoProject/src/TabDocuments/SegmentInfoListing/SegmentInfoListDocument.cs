/*
 * Abstract tab document that holds a bindable list of segment check rows and works in one of two
 * modes chosen by isTMResolve. In document mode, the translation document behind each row is
 * fetched, registered for listing and cached by id. In TM mode, the rows are stored as they are,
 * and edits to TM entries collect in tmHistory until CommitTMChanges pushes them through the
 * direct-edit handler. Setting SegmentCheckDiplayInfos routes to the reset method for the current
 * mode, so the mode has to be set before the list. A timer touches the handler every two minutes,
 * and CloseDocument stops the timer, can release the handler and empties the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.ApplicationFramework;
using RentaZo.Project.LogicAndData;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using RentaZo.Common.Data;
using RentaZo.Common;
using RentaZo.Translation;
using System.Windows.Forms;
using Bridarix.Utils.WCF;
using RentaZo.Networking.Common;
using RentaZo.Networking.Client;
using System.ServiceModel;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Application;

using errorHandling = Bridarix.Utils.Application.ErrorHandling;
using DevExpress.XtraEditors;

namespace RentaZo.Project.TabDocuments.SegmentInfoListing
	{
            public abstract class SegmentInfoListDocument : Document
            {
                /// <summary>
                /// Full list of rows, replaced as a whole by the SegmentCheckDiplayInfos setter; in
                /// document mode the replacement also decides which translation documents stay
                /// cached in currentTrDocs.
                /// </summary>
                protected SortableBindingList<SegmentCheckDisplayInfo> segmentcheckDisplayInfos;

                /// <summary>
                /// Only cleared to null here, by the setter and by CloseDocument; the
                /// ShownSegmentInfos property below returns segmentcheckDisplayInfos, not this
                /// field.
                /// </summary>
                protected SortableBindingList<SegmentCheckDisplayInfo> shownSegmentInfos;
                
                /// <summary>
                /// Mode flag read by both reset methods, each of which throws
                /// InvalidOperationException when called in the other mode.
                /// </summary>
                protected bool isTMResolve = false;

                /// <summary>
                /// CommitTMChanges sets this back to false; nothing in this class sets it to true.
                /// </summary>
                public bool NeedToCommitTM = false;

                /// <summary>
                /// Must be non-null for GetTMEntry and CommitTMChanges, is touched by the timer,
                /// and is released by CloseDocument when asked.
                /// </summary>
                public ITMDirectEditHandler tmDirectEditHandler = null;

                /// <summary>
                /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the touch can
                /// run alongside UI work on the handler.
                /// </summary>
                private System.Timers.Timer timerForTouchingDirectEditHandler;

                public TMGlobalInfo tmInfo;

                /// <summary>
                /// The filter, sort order and sort dimension are handed to CreateQueryWindow after
                /// each commit.
                /// </summary>
                public QueryFilter QueryFilter;

                public QueryWindowSortOrder SortOrder;

                public QueryWindowSortDimension SortDimension;

                protected bool moreUndisplayed = false;

                /// <summary>
                /// The keys match the rows' DocumentId values, and the cache is rebuilt on each
                /// document-mode reset.
                /// </summary>
                protected Dictionary<Guid, TranslationDocument> currentTrDocs = new Dictionary<Guid, TranslationDocument>(); // Contains the documents from where the current segments come

                /// <summary>
                /// Entries whose ModifiedForReal flag is set are queued on commit and the flag is
                /// cleared, but the entries stay in the map afterwards.
                /// </summary>
                protected Dictionary<int, QARunController.TMHistoryEntry> tmHistory = new Dictionary<int, QARunController.TMHistoryEntry>(); // key: entry index, value: TM entry
                /// <summary>
                /// Only read by GetCurrentSegmentInfo; this class never fills it.
                /// </summary>
                protected Dictionary<int, List<SegmentCheckDisplayInfo>> SegmentInfosForTMEntries = new Dictionary<int, List<SegmentCheckDisplayInfo>>(); // key: entry index dict key (!), value = all segments for this entry, kept for editing

                public SegmentInfoListDocument()
                {
                    // Two minutes gives an interval of 120000 ms.
                    timerForTouchingDirectEditHandler = new System.Timers.Timer(TimeSpan.FromMinutes(2).TotalMilliseconds);
                    timerForTouchingDirectEditHandler.Elapsed += new System.Timers.ElapsedEventHandler(timerForTouchingDirectEditHandler_Elapsed);
                    // The timer starts right away, before any handler is assigned, so the Elapsed
                    // handler has to check for null.
                    timerForTouchingDirectEditHandler.Enabled = true;
                }

                protected SegmentInfoListingControlEx DocumentControl
                {
                    // The cast throws InvalidCastException if the control is of another type.
                    get { return (SegmentInfoListingControlEx)this.documentControl; }
                }

                public override bool OnNewDocument(string name)
                {
                    return true;
                }

                public override void OnOpenDocument(object openParam)
                {
                }

                public override bool OnSaveDocument(string filePath)
                {
                    return true;
                }

                public override void OnCloseDocument()
                {
                    // Closing through the framework always releases the TM direct-edit handler as
                    // well.
                    CloseDocument(true);
                }

                public override void OnCleanup(string workingDirectory)
                {
                }

                public void CloseDocument(bool closeDirectEditHandler)
                {
                    // The timer is stopped first so that no touch fires while the handler is being
                    // released.
                    timerForTouchingDirectEditHandler.Stop();
                    timerForTouchingDirectEditHandler.Dispose();

                    if(closeDirectEditHandler)
                    {
                        TMDirectEditHelper.UnInitTMDirectEditHandler(tmInfo, tmDirectEditHandler);
                        tmDirectEditHandler = null;
                    }

                    // Assigning an empty list through the setter runs the reset for the current
                    // mode. In document mode, every cached document then has no incoming rows, so
                    // each one is unregistered, and closed if it has no DocumentControl. In TM
                    // mode, only the list is replaced.
                    this.SegmentCheckDiplayInfos = new SortableBindingList<SegmentCheckDisplayInfo>();
                    shownSegmentInfos = null;
                    base.OnCloseDocument();
                }

                /// <summary>
                /// Returns the full list, not shownSegmentInfos; subclasses can override it.
                /// </summary>
                internal virtual SortableBindingList<SegmentCheckDisplayInfo> ShownSegmentInfos { get { return segmentcheckDisplayInfos; } }

                public virtual bool IsTMResolve
                {
                    get { return isTMResolve; }
                    set { isTMResolve = value; }
                }

                protected void resetSegmentInfosDoc(SortableBindingList<SegmentCheckDisplayInfo> value)
                {
                    if (isTMResolve) throw new InvalidOperationException("Setting segment infos for Doc resolve, but isTMResolve=true");

                    // First, remove or open trDocs
                    Dictionary<Guid, TranslationDocument> comingDocsById = new Dictionary<Guid, TranslationDocument>();
                    // Collects only the documents that are already cached and are still used by
                    // the new rows; documents that are new to the list are fetched later, in the
                    // rebuild loop.
                    foreach (SegmentCheckDisplayInfo si in value)
                    {
                        if (currentTrDocs.ContainsKey(si.DocumentId) && !comingDocsById.ContainsKey(si.DocumentId))
                        {
                            comingDocsById.Add(si.DocumentId, currentTrDocs[si.DocumentId]);
                        }
                    }
                    // Used as a set of documents to drop, and the int value is ignored; it is
                    // filled before anything is removed so that currentTrDocs is not changed while
                    // it is being enumerated.
                    Dictionary<Guid, int> goingDocsById = new Dictionary<Guid, int>();
                    foreach (Guid goID in currentTrDocs.Keys)
                    {
                        if (!comingDocsById.ContainsKey(goID))
                        {
                            goingDocsById.Add(goID, 0);
                        }
                    }

                    foreach (Guid goID in goingDocsById.Keys)
                    {
                        ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.UnregisterFromListing(goID);
                        // Documents that have a DocumentControl stay open; only those without one
                        // are closed after being unregistered.
                        if (currentTrDocs[goID].DocumentControl == null)
                        {
                            ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.CloseDocument(currentTrDocs[goID]);
                        }
                        currentTrDocs.Remove(goID);
                    }

                    // Set up shown segment infos
                    segmentcheckDisplayInfos = value;

                    // Clearing also drops the documents that were kept, so the loop fetches and
                    // registers them again. For example, with A and B cached and new rows from B
                    // and C, A is unregistered, then B and C are each fetched and registered.
                    currentTrDocs.Clear();
                    foreach (SegmentCheckDisplayInfo si in segmentcheckDisplayInfos)
                    {
                        if (!currentTrDocs.ContainsKey(si.DocumentId))
                        {
                            // Registration comes before the null check, so an id whose document
                            // cannot be found is still registered before the exception is thrown.
                            TranslationDocument trd = ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.GetDocumentOrViewById(si.DocumentId, false, true);
                            ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.RegisterForListing(si.DocumentId);
                            if (trd == null)
                            {
                                throw new InvalidOperationException("Document where SegmentInfo comes from is null");
                            }
                            currentTrDocs.Add(si.DocumentId, trd);
                        }
                    }
                }

                protected void resetSegmentInfosTM(SortableBindingList<SegmentCheckDisplayInfo> value)
                {
                    if(!isTMResolve) throw new InvalidOperationException("Setting segment infos for TN resolve, but isTMResolve=false");

                    // Simply store the segments
                    segmentcheckDisplayInfos = value;
                }

                public SortableBindingList<SegmentCheckDisplayInfo> SegmentCheckDiplayInfos
                {
                    get
                    {
                        return segmentcheckDisplayInfos;
                    }
                    set
                    {
                        // Clears the shown subset and then dispatches by the current mode, which
                        // has to be set first.
                        shownSegmentInfos = null;
                        if (isTMResolve)
                        {
                            resetSegmentInfosTM(value);
                        }
                        else
                        {
                            resetSegmentInfosDoc(value);
                        }
                    }
                }

                public TranslationDocument GetDocById(Guid id)
                {
                    // Returns null for ids that are not cached; the TM-mode setter leaves this
                    // cache untouched.
                    if (currentTrDocs.ContainsKey(id))
                    {
                        return currentTrDocs[id];
                    }
                    return null;
                }

                public bool MoreUndisplayed
                {
                    get { return moreUndisplayed; }
                    set { moreUndisplayed = value; }
                }


                public ChangeTrackingEnabledStates GetDefaultChangeTrackingEnabledState()
                {
                    if (IsTMResolve)
                    {
                        // TM resolution never uses change tracking.
                        return ChangeTrackingEnabledStates.AlwaysOff;
                    }
                    else
                    {
                        // The set gathers the distinct state of each cached document, so
                        // duplicates collapse; when no documents are cached the set is empty, and
                        // the outcome is left to GetDefaultEnabledState.
                        var states = new HashSet<ChangeTrackingEnabledStates>();
                        foreach (var doc in this.currentTrDocs.Values)
                        {

                            ChangeTrackingEnabledStates state = doc.GetChangeTrackingEnabledStateForCurrentUserRole();
                            states.Add(state);
                        }

                        return RentaZo.Translation.ChangeTracking.ChangeTrackingCommandHandler.GetDefaultEnabledState(states);
                    }
                }

                public EditedTMEntry GetTMEntry(int idx)
                {
                    // Needs TM mode and an initialized handler.
                    if (!IsTMResolve || this.tmDirectEditHandler == null) throw new InvalidOperationException("Can not read TM entry if not TM resolve is pending, or if TM edit handler is not initialized!");

                    // Read out the current entry
                    EditedTMEntry o = null;
                    if (tmHistory.ContainsKey(idx))
                    {
                        // A locally edited entry takes precedence over the TM and is marked
                        // NeedsCommit; because the history is never cleared, this holds even after
                        // a successful commit.
                        o = new EditedTMEntry(tmHistory[idx].TMEntry, false, -1, EditedTMEntry.MergeStatuses.None, false);
                        o.NeedsCommit = true;
                    }
                    else
                    {
                        // Entries that have not been edited are read straight from the TM through
                        // the handler, by index.
                        o = new EditedTMEntry(TMDirectEditHelper.ReadTMEntry(this.tmDirectEditHandler, idx, true, true).Entry, false, -1, EditedTMEntry.MergeStatuses.None, false);
                    }

                    return o;
                }

                public bool CommitTMChanges()
                {
                    // In document mode there is nothing to commit, so the call counts as a
                    // success.
                    if (!IsTMResolve) return true;
                    if (this.tmDirectEditHandler == null) throw new InvalidOperationException("Can not commit if TM edit handler is not initialized!");

                    bool errorOccurred = false;
                    bool committable = false;
                    foreach (KeyValuePair<int, QARunController.TMHistoryEntry> kv in this.tmHistory)
                    {
                        if (kv.Value.ModifiedForReal)
                        {
                            try
                            {
                                this.tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Modify, kv.Value.TMEntry, kv.Key));
                                committable = true;
                                // The flag is cleared only after AddOperation succeeds, so an
                                // entry that failed stays pending for the next commit.
                                kv.Value.ModifiedForReal = false;
                            }
                            catch (Exception e)
                            {
                                errorOccurred = true;
                                Bridarix.Utils.Application.ContinueMode cm = default(Bridarix.Utils.Application.ContinueMode);
                                errorHandling.ErrorSeverity sev = errorHandling.ExceptionHandlerHelper.CheckIfHasCritical(e, null, ref cm, null);
                                // A non-critical error with ContinueBatch set is recorded and the
                                // loop goes on; otherwise it is rethrown, and the entries that
                                // come later are left unqueued.
                                if (sev == errorHandling.ErrorSeverity.Critical || !cm.ContinueBatch)
                                {
                                    throw;
                                }
                            }
                        }
                    }
                    // Commits only when at least one operation was queued.
                    if (committable)
                    {
                        try
                        {
                            TMDirectEditHelper.CommitOperationsSilent(this.tmDirectEditHandler);
                        }
                        catch (Exception e)
                        {
                            errorOccurred = true;
                            Bridarix.Utils.Application.ContinueMode cm = default(Bridarix.Utils.Application.ContinueMode);
                            errorHandling.ErrorSeverity sev = errorHandling.ExceptionHandlerHelper.CheckIfHasCritical(e, null, ref cm, null);
                            if (sev == errorHandling.ErrorSeverity.Critical || !cm.ContinueBatch)
                            {
                                throw;
                            }
                        }
                    }
                    // The query window is recreated with the stored filter and sort settings, even
                    // after errors that were swallowed.
                    tmDirectEditHandler.CreateQueryWindow(1, SortDimension, SortOrder, QueryFilter, 0);
                    this.NeedToCommitTM = false;

                    // True only when no exception was caught and swallowed.
                    return !errorOccurred;
                }

                public void TMEntryModified(TMEntry e, int idx)
                {
                    // Updates an existing history entry in place and marks it modified, or adds a
                    // new entry that is already marked modified.
                    if (this.tmHistory.ContainsKey(idx))
                    {
                        this.tmHistory[idx].TMEntry = e;
                        this.tmHistory[idx].ModifiedForReal = true;
                    }
                    else
                    {
                        this.tmHistory.Add(idx, new QARunController.TMHistoryEntry(e, true));
                    }
                }



                /// <summary>
                /// Since a TM segment info has changed, the translation may have changed in any other segment info concerning the same TM entry. Returns the updated info.
                /// If the entry is not tracked, returns the parameter's info; if the segment is not found among the entry's segments, returns null.
                /// </summary>
                public SegmentCheckInfo GetCurrentSegmentInfo(int entryKey, SegmentCheckDisplayInfo si)
                {
                    if (!SegmentInfosForTMEntries.ContainsKey(entryKey))
                    {
                        return si.SegmentCheckInfo;
                    }
                    List<SegmentCheckDisplayInfo> list = SegmentInfosForTMEntries[entryKey];
                    // If si itself is in the list, its own info is current; otherwise the loop
                    // below returns the info of a tracked row that equals it, which carries any
                    // later edits.
                    if (list.Contains(si))
                    {
                        return si.SegmentCheckInfo;
                    }
                    foreach (SegmentCheckDisplayInfo o in list)
                    {
                        if (o.Equals(si))
                        {
                            return o.SegmentCheckInfo;
                        }
                    }
                    return null;
                }

                private void timerForTouchingDirectEditHandler_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
                {
                    // The timer may fire before a handler is assigned, hence the null check.
                    if (this.tmDirectEditHandler != null)
                    {
                        this.tmDirectEditHandler.Touch();
                    }
                }

	}

}
