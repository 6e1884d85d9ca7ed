/*
 * Holds the list of QA errors and warnings a user resolves, either for translation documents or
 * for translation memory (TM) entries edited directly, chosen by IsTMResolve. Assigning
 * SegmentInfoCollection runs a Doc or TM reset picked by that flag, so the flag must be set first.
 * ShownSegmentInfos is a filtered view built on demand and cached until the collection or a filter
 * flag changes. In TM mode, TMEntryModified records edits in tmHistory, GetTMEntry reads them
 * back, RecheckTMEntry reruns QA on one entry, and CommitTMChanges writes pending edits to the TM.
 * UpdateContentWithNewData copies another instance's state into this one and redraws its control.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.QA;
using System.Windows.Forms;
using RentaZo.Controls;
using Bridarix.EditBox;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Common.Application;
using RentaZo.TranslationMemory;
using RentaZo.Translation.GUI.QA;
using ResolveErrorWarningControlEx = RentaZo.Project.TabDocuments.SegmentInfoListing.ResolveErrorWarningControlEx;

namespace RentaZo.Project.Legacy
{
	/// <summary>
	/// A tab document with no backing file whose content is the set of segment infos and, in TM
	/// mode, the TM edit state held by its fields.
	/// </summary>
	public class ResolveErrorWarningDocument : Document
	{
		#region ...Construction...

		public ResolveErrorWarningDocument()
		{
		}

		#endregion

		#region ...Properties...

        protected ResolveErrorWarningControlEx DocumentControl
        {
            // The cast returns null while no control is attached, which UpdateContentWithNewData
            // checks before redrawing.
            get { return (ResolveErrorWarningControlEx)documentControl; }
        }

        public override bool OnNewDocument( string name)
        {
            return true;
        }

        public override void OnOpenDocument( object openParam)
        {
        }

        /// <summary>
        /// Nothing is written; the content exists only in memory, so saving reports success.
        /// </summary>
        public override bool OnSaveDocument( string filePath)
        {
            return true;
        }

        public override void OnCloseDocument()
        {
            // Going through the setter matters: in Doc mode an empty collection makes
            // resetSegmentInfosDoc unregister every tracked translation document and close those
            // without an open control; in TM mode it only replaces the collection.
            this.SegmentInfoCollection = new SegmentInfoCollection();
            this.shownSegmentInfos = null;

            base.OnCloseDocument ();
        }

        public override void OnCleanup( string workingDirectory)
        {
        }

        public override string DisplayName
        {
            get
            {
                // The caption is a fixed localized string, which is why the setter below ignores
                // its value.
                return RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.Caption");
            }
            set
            {
                // not changeable --> do not set.
            }
        }

        private bool onlyErrors = false;
        /// <summary>
        /// Stored and exposed only; no member here reads it to filter.
        /// </summary>
        public bool OnlyErrors
        {
            get { return this.onlyErrors; }
            set { this.onlyErrors = value; }
        }
        
        /// <summary>
        /// Both filter flags default to showing everything and are applied only when
        /// ShownSegmentInfos rebuilds its cache.
        /// </summary>
        private bool showIgnored = true;
        private bool showWarnings = true;

        
        protected SegmentInfoCollection segmentInfoCollection;
        /// <summary>
        /// Cache for ShownSegmentInfos; null means it must be rebuilt on the next read.
        /// </summary>
        private SegmentInfoCollection shownSegmentInfos;
        
        /// <summary>
        /// Translation documents referenced by the current collection, keyed by document id; each
        /// id in it has been registered for listing with the project.
        /// </summary>
        private Dictionary<Guid, TranslationDocument> currentTrDocs = new Dictionary<Guid,TranslationDocument>();

        private bool isTMResolve = false;
        public bool IsTMResolve
        {
            get { return this.isTMResolve; }
            set { this.isTMResolve = value; }
        }

        /// <summary>
        /// Keeps the tracked documents the new collection still uses and releases the rest. The
        /// first loop finds ids in both the new collection and currentTrDocs; the second lists the
        /// others, which are unregistered and closed if they have no control. The dictionary is
        /// then cleared and rebuilt: every distinct id in the new collection, kept ones included,
        /// is looked up and registered once. Example: tracked {A,B}, new infos from B and C, so A
        /// is released and the dictionary becomes {B,C}.
        /// </summary>
        private void resetSegmentInfosDoc( SegmentInfoCollection value)
        {
            if ( isTMResolve )
            {
                throw new InvalidOperationException("Setting segment infos for Doc resolve, but isTMResolve=true");
            }

            Dictionary<Guid, TranslationDocument> docsToDelete = new Dictionary<Guid,TranslationDocument>();
            foreach ( SegmentInfo si in value )
            {
                if ( currentTrDocs.ContainsKey(si.TranslationDocId) && !docsToDelete.ContainsKey(si.TranslationDocId) )
                {
                    docsToDelete.Add(si.TranslationDocId, currentTrDocs[si.TranslationDocId]);
                }
            }             

            Dictionary<Guid, int> trDocsToDelete = new Dictionary<Guid,int>();
            foreach ( Guid id in currentTrDocs.Keys )
            {
                if ( !docsToDelete.ContainsKey(id) )
                {
                    trDocsToDelete.Add(id,0);                    
                }
            }                        

            // kihagytuk a gond nelkul atvehetoket.
            foreach ( Guid id in trDocsToDelete.Keys )
            {
                RentaZoApp.Instance.CurrentProject.UnregisterFromListing(id);
                if ( currentTrDocs[id].DocumentControl == null )
                {
                    RentaZoApp.Instance.CurrentProject.CloseDocument(currentTrDocs[id]);
                }
                currentTrDocs.Remove(id);
            }               

            this.segmentInfoCollection = value;
            currentTrDocs.Clear();
            foreach ( SegmentInfo si in this.segmentInfoCollection )
            {                
                if ( !currentTrDocs.ContainsKey(si.TranslationDocId) ) // minden dokumentumbol csak egyszer
                {
                    // Looks the document up by id; the flags passed are taken as they stand.
                    TranslationDocument doc = RentaZoApp.Instance.CurrentProject.GetDocumentOrViewById( si.TranslationDocId, false, true);
                    RentaZoApp.Instance.CurrentProject.RegisterForListing(si.TranslationDocId);
                    // Registration comes before this check, so a missing document throws with its
                    // id already registered; ids later in the collection are neither looked up nor
                    // registered.
                    if ( doc == null )
                    {
                        throw new InvalidOperationException("Document where SegmentInfo comes from is null");
                    }
                    currentTrDocs.Add(si.TranslationDocId,doc);                    
                }
            }
        }

        /// <summary>
        /// TM entries edited in this session, keyed by entry index; modifiedForReal marks entries
        /// not yet sent to the TM.
        /// </summary>
        private Dictionary<int, SegmentInfoProviderService.TMHistoryEntry> tmHistory = new Dictionary<int, SegmentInfoProviderService.TMHistoryEntry>();

        /// <summary>
        /// Latest QA results per TM entry Key, filled by RecheckTMEntry and read by
        /// GetCurrentSegmentInfo.
        /// </summary>
        private Dictionary<int, List<SegmentInfo>> SegmentInfosForTMEntries = new Dictionary<int, List<SegmentInfo>>();

        /// <summary>
        /// Makes UpdateContentWithNewData ask whether to commit; CommitTMChanges clears it after a
        /// commit.
        /// </summary>
        public bool needtToCommitTM = false;

        public ITMDirectEditHandler tmDirectEditHandler = null;
        public TMGlobalInfo tmInfo;
        /// <summary>
        /// The query filter and sort settings are reused by CommitTMChanges to recreate the TM
        /// query window after committing.
        /// </summary>
        public QueryFilter QueryFilter;
        public QueryWindowSortOrder SortOrder;
        public QueryWindowSortDimension SortDimension;
        
        private void resetSegmentInfosTM( SegmentInfoCollection value)
        {
            if ( !isTMResolve )
            {
                throw new InvalidOperationException("Setting segment infos for TN resolve, but isTMResolve=false");
            }

            // TM mode keeps no document references, so the collection is only stored.
            this.segmentInfoCollection = value;
        }
        
        public SegmentInfoCollection SegmentInfoCollection
        {
            get { return segmentInfoCollection;}
            // Dispatches on IsTMResolve as it is at assignment time, so switching modes needs the
            // flag changed first, as UpdateContentWithNewData does.
            set
            {
                this.shownSegmentInfos = null;
                if ( this.isTMResolve)
                {
                    resetSegmentInfosTM(value);
                }
                else
                {
                    resetSegmentInfosDoc(value);
                }
            }
        }

        internal bool ShowIgnored
        {
            // Setting either flag drops the cache so the next read of ShownSegmentInfos filters
            // again.
            set 
            { 
                showIgnored = value;
                shownSegmentInfos = null;
            }
        }

        internal bool ShowWarnings
        {
            set 
            { 
                showWarnings = value;
                shownSegmentInfos = null;
            }
        }

        internal SegmentInfoCollection ShownSegmentInfos
        {
            get
            {
                // An info is left out when it is ignored and showIgnored is false, or is a Warning
                // and showWarnings is false; the rest keep their order. Example: with showWarnings
                // false, [error, warning, ignored error] gives [error, ignored error].
                if (this.shownSegmentInfos == null)
                {
                    this.shownSegmentInfos = new SegmentInfoCollection();
                    foreach (SegmentInfo si in segmentInfoCollection)
                    {
                        bool skip = false;
                        if (!showIgnored && si.Ignore)
                        {
                            skip = true;
                        }
                        if (!showWarnings && si.DisplayData.type == SegmentInfo.SegmentInfoType.Warning)
                        {
                            skip = true;
                        }
                        if (!skip)
                        {
                            this.shownSegmentInfos.Add(si);
                        }
                    }
                }

                return this.shownSegmentInfos;
            }
        }

        #endregion

        #region ...Public methods...

        public TranslationDocument GetDocById(Guid id)
        {
            // The dictionary indexer throws KeyNotFoundException for an id not referenced by the
            // current collection.
            return this.currentTrDocs[id];
        }

        private bool moreUndisplayed = false;
        public bool MoreUndisplayed
        {
            get { return moreUndisplayed; }
            set { moreUndisplayed = value; }
        }

        /// <summary>
        /// Replaces this document's content with newDoc's. Returns false only when the user chose
        /// to commit pending TM edits and the commit failed; nothing is changed then. Answering No
        /// goes on without committing.
        /// </summary>
        public bool UpdateContentWithNewData(ResolveErrorWarningDocument newDoc)
        {

            if ( this.IsTMResolve && this.needtToCommitTM )
            {
                string msg = RentaZoResourceManager.Instance.GetString("TMDirectEdit.CommitChanges");
                if (MessageBox.Show(msg
                    , this.DisplayName
                    , MessageBoxButtons.YesNo
                    , MessageBoxIcon.Question
                    , MessageBoxDefaultButton.Button1
                    ) == DialogResult.Yes)
                {
                    if (!CommitTMChanges())
                    {
                        return false;
                    }
                }
            }

            // 1. ha uj tm kell, akkor uj fogpiszkalodest inicializalni.
            if (this.IsTMResolve && newDoc.tmDirectEditHandler != this.tmDirectEditHandler)
            {
                TMDirectEditHelper.UnInitTMDirectEditHandler(this.tmInfo, this.tmDirectEditHandler);
            }

            // 2. adatok frissitese
            this.IsTMResolve = newDoc.IsTMResolve;
            this.SegmentInfoCollection = newDoc.SegmentInfoCollection;
            this.shownSegmentInfos = null;
            this.MoreUndisplayed = newDoc.MoreUndisplayed;
            // TM fields are copied only for a TM resolve; in Doc mode the earlier handler, query
            // settings and history stay as they were.
            if ( this.IsTMResolve)
            {
                this.tmDirectEditHandler = newDoc.tmDirectEditHandler;
                this.tmInfo = newDoc.tmInfo;
                this.QueryFilter = newDoc.QueryFilter;
                this.SortDimension = newDoc.SortDimension;
                this.SortOrder = newDoc.SortOrder;
                this.tmHistory = newDoc.tmHistory;
            }

            // 3 kirajzolas
            if ( this.DocumentControl != null )
            {
                DocumentControl.UpdateShownData();
            }

            return true;
        }

        /// <summary>
        /// Requires TM mode and an initialized handler. An entry edited in this session comes from
        /// tmHistory and is flagged NeedsCommit; any other is read from the TM through the handler.
        /// </summary>
        public EditedTMEntry GetTMEntry(int idx)
        {
            if (!this.isTMResolve || this.tmDirectEditHandler == null)
            {
                throw new InvalidOperationException("Can not read TM entry if not TM resolve is pending, or if TM edit handler is not initialized!");
            }
            EditedTMEntry e = null;
            if (this.tmHistory.ContainsKey(idx))
            {
                e = new EditedTMEntry(this.tmHistory[idx].tmEntry, false);
                e.NeedsCommit = true;
            }
            else
            {
                e = new EditedTMEntry(TMDirectEditHelper.ReadTMEntry(this.tmDirectEditHandler, idx, true).Entry, false);
            }
            return e;
        }

        /// <summary>
        /// Does nothing and reports success outside TM mode. Returns false, leaving every history
        /// flag unchanged, when the switch to a build session fails.
        /// </summary>
        public bool CommitTMChanges()
        {
            if (!this.IsTMResolve)
            {
                return true;
            }
            if (this.tmDirectEditHandler == null)
            {
                throw new InvalidOperationException("Can not commit if TM edit handler is not initialized!");
            }
            
            if (!TMDirectEditHelper.SwitchToTMBuildSession(this.tmDirectEditHandler, this.tmInfo.Name))
            {
                return false;
            }

            // Each entry still flagged gets one Modify operation keyed by its index and its flag
            // cleared; entries stay in tmHistory, so GetTMEntry keeps serving them from there.
            foreach (int key in this.tmHistory.Keys)
            {
                if (this.tmHistory[key].modifiedForReal)
                {
                    this.tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Modify, this.tmHistory[key].tmEntry, key));
                    this.tmHistory[key].modifiedForReal = false;
                }
            }
            TMDirectEditHelper.CommitOperationsSilent(this.tmDirectEditHandler);
            // Recreates the query window with the stored sort and filter so it shows the committed
            // data.
            this.tmDirectEditHandler.CreateQueryWindow(1, this.SortDimension, this.SortOrder, this.QueryFilter, 0);
            this.needtToCommitTM = false;
            return true;
        }

        /// <summary>
        /// Inserts or updates the history entry for idx and marks it as needing a commit.
        /// </summary>
        public void TMEntryModified(TMEntry e, int idx)
        {
            if (this.tmHistory.ContainsKey(idx))
            {
                this.tmHistory[idx].tmEntry = e;
                this.tmHistory[idx].modifiedForReal = true;
            }
            else
            {
                this.tmHistory.Add(idx, new SegmentInfoProviderService.TMHistoryEntry(e, true));
            }
        }

        /// <summary>
        /// Reruns QA on one TM entry, checking the edited version from GetTMEntry, with a single QA
        /// provider configured for the TM's target language. History is keyed by idx, while results
        /// and DisplayRowNumber use the entry's Key. Returns true only when it inserted infos not
        /// already listed for that entry; infos that no longer occur are not removed.
        /// </summary>
        public bool RecheckTMEntry(int idx)
        {
            ProjectDocument project = RentaZoApp.Instance.CurrentProject;
            QAConfigurations qaConfigForTM = QARunController.GetQAConfigForTM(project, this.tmInfo.LanguagePair.Target);
            ISegmentInfoProvider[] providers = new ISegmentInfoProvider[] { new QASegmentInfoProvider(project.ProjectDirectory, UserApplicationData.Instance.CurrentUILanguage) };
            ISegmentInfoProviderConfig[] configs = new ISegmentInfoProviderConfig[] { qaConfigForTM };

            EditedTMEntry e = this.GetTMEntry(idx);
            RentaZo.CoreStructures.Segment src = e.Entry.SourceSegment;
            RentaZo.CoreStructures.Segment trg = e.Entry.TargetSegment;
            SegmentInfoCollection errors, warnings;
            SegmentInfoProviderService.Instance.CheckTMEntry(src, trg, idx, e.Entry.Key, this.tmInfo.Name, this.tmInfo.LanguagePair, providers, configs, out errors, out warnings);

            List<SegmentInfo> newCollection = new List<SegmentInfo>();
            newCollection.AddRange(errors);
            newCollection.AddRange(warnings);
            this.SegmentInfosForTMEntries[e.Entry.Key] = newCollection;
                      
            
            // go to proper element in the collection
            int start = -1;
            int end = -1;
            int i;
            // Finds the run of infos whose DisplayRowNumber equals the Key: start is the first
            // match, end the first non-match after it. This assumes one entry's infos are
            // contiguous. Example: row numbers [3,5,5,7] and Key 5 give start 1 and end 3.
            for (i = 0; i != this.segmentInfoCollection.Count; i++)
            {
                if (start == -1 && this.segmentInfoCollection[i].DisplayRowNumber == e.Entry.Key)
                {
                    start = i;
                }
                if (start != -1 && this.segmentInfoCollection[i].DisplayRowNumber != e.Entry.Key)
                {
                    end = i;
                    break;
                }
            }
            // If the run reaches the last row, or the key is not present at all, end becomes
            // Count. With no match start is also set to Count, so new items are appended.
            if (end == -1)
            {
                end = this.segmentInfoCollection.Count;
            }
            if (start == -1)
            {
                start = end;
            }

            // if there are new segment infos update collection...
            SegmentInfoCollection newErrors = new SegmentInfoCollection();
            SegmentInfoCollection newWarnings = new SegmentInfoCollection();
            // A new info counts as known if it Equals one in the run; unknown errors and warnings
            // are gathered separately, with the flag true for errors and false for warnings.
            foreach (SegmentInfo noob in errors)
            {
                bool found = false;
                for (i=start; i != end; i++)
                {
                    if (this.segmentInfoCollection[i].Equals(noob))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    ResolveErrorsWarningsController.AddToSegmentInfoCollection(noob, true, newErrors);
                }
            }
            foreach (SegmentInfo noob in warnings)
            {
                bool found = false;
                for (i = start; i != end; i++)
                {
                    if (this.segmentInfoCollection[i].Equals(noob))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    ResolveErrorsWarningsController.AddToSegmentInfoCollection(noob, false, newWarnings);
                }
            }

            // Nothing new, so the collection and the cached view are left untouched.
            if (newErrors.Count == 0 && newWarnings.Count == 0)
            {
                return false;
            }

            // add new entries to the end of list belonging to this TMEntry (ignore display order)
            foreach (SegmentInfo si in newErrors)
            {
                this.segmentInfoCollection.Insert(end, si);
                end++;
            }
            foreach (SegmentInfo si in newWarnings)
            {
                this.segmentInfoCollection.Insert(end, si);
                end++;
            }

            // The inserts changed the collection, so the filtered view must be rebuilt.
            this.shownSegmentInfos = null;
            return true;
        }

        /// <summary>
        /// Returns si itself when no recheck result exists for entryKey or the result list contains
        /// it. Otherwise it returns the first list element for which Equals matches si, or null
        /// when none matches.
        /// </summary>
        public SegmentInfo GetCurrentSegmentInfo(int entryKey, SegmentInfo si)
        {
            if (!this.SegmentInfosForTMEntries.ContainsKey(entryKey))
            {
                return si;
            }
            List<SegmentInfo> l = this.SegmentInfosForTMEntries[entryKey];
            if (l.Contains(si))
            {
                return si;
            }

            SegmentInfo noob = null;
            foreach (SegmentInfo newSi in l)
            {
                if (newSi.Equals(si))
                {
                    noob = newSi;
                    break;
                }
            }
            return noob;
        }

        #endregion
    }
}
