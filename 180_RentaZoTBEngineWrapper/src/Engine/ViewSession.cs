// The members of the view session wrapper that the part lacks (written from its callers) on the C# engine of TBEngine.
using System;
using System.Collections.Generic;
using Bridarix.Utils.Threading;
using RentaZo.Termbase.Common;

namespace RentaZo.TBEngineWrapper
{
    public partial class ViewSession
    {
        internal unsafe ViewSession(IViewSession engine, ThreadGuard parentThreadGuard, TBSatelliteManager satellites)
        {
            m_ViewSessionImpl = TBEngine.New<TBEngine.cViewSession>(engine);
            m_ThreadGuard = new ThreadGuard();
            m_ParentActivityScope = parentThreadGuard.GetActivityScope();
            m_Guid = Guid.NewGuid();
            // Registered as the first commit's MaintenanceSession is, so TryDispose through the lifecycle service disposes it.
            RentaZo.Common.ResFx.Heavy.GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, RentaZo.Common.ResFx.Heavy.ResourceOwnershipLevel.One,
                RentaZo.Common.ResFx.Heavy.ResourceDisposalConditions.ConditionForSessions, RentaZo.Common.ResFx.HeavyResourceTypes.TB);
            m_SatelliteManager = satellites;
            m_SortDimension = engine.SortDimension;
            m_SortOrder = engine.SortOrder;
            m_SourceLang = engine.SourceLanguage;
            m_TargetLang = engine.TargetLanguage;
        }

        private unsafe IViewSession Engine => (IViewSession)TBEngine.Get(m_ViewSessionImpl);

        private unsafe void dispose()
        {
            TBEngine.Release(m_ViewSessionImpl);
            m_ViewSessionImpl = null;
        }

        TBSortDimension IViewSession.SortDimension { get => SortDimension; set => ChangeFilterSort(value, m_SortOrder, null); }

        TBSortOrder IViewSession.SortOrder { get => SortOrder; set => ChangeFilterSort(m_SortDimension, value, null); }

        public Dictionary<string, int> MaximumTermCounts => Engine.MaximumTermCounts;

        /// <summary>The view's languages (set on this wrapper) go to the engine with the new filter and order.</summary>
        public void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter)
        {
            IViewSession engine = Engine;
            engine.SourceLanguage = m_SourceLang;
            engine.TargetLanguage = m_TargetLang;
            engine.ChangeFilterSort(sortDimension, sortOrder, filter);
            m_SortDimension = sortDimension;
            m_SortOrder = sortOrder;
        }

        public int GetEntryPosition(int entryID) => Engine.GetEntryPosition(entryID);
        public ItemDescriptor GetItem(int itemPos) => Engine.GetItem(itemPos);
        public TBEntry GetItemEntry(int itemPos) => Engine.GetItemEntry(itemPos);
        public bool GetItemNeedsModeration(int itemPos) => Engine.GetItemNeedsModeration(itemPos);
        public void AddItem(TBEntry entry) => Engine.AddItem(entry);
        public void UpdateItem(int itemPos, TBEntry entry, bool updateModifUser) => Engine.UpdateItem(itemPos, entry, updateModifUser);
        public void DeleteItem(int itemPos, string user) => Engine.DeleteItem(itemPos, user);
        public int IssueNewSearch(string text, int startPos, TBFindOptions options) => Engine.IssueNewSearch(text, startPos, options);
        public void EndSearch() => Engine.EndSearch();
        public TBSearchResult FindNext() => Engine.FindNext();
        public TBSearchResult FindPrevious() => Engine.FindPrevious();
        public TBSearchResult FindCurrent() => Engine.FindCurrent();
        public int ReplaceCurrent(string text) => Engine.ReplaceCurrent(text);
        public int ReplaceAll(string text, bool approvePending) => Engine.ReplaceAll(text, approvePending);
        public TBEntryAtomicModificationEx[] GetItemChangeLog(int itemPos) => Engine.GetItemChangeLog(itemPos);
        public void ApproveItem(int itemPos) => Engine.ApproveItem(itemPos);
        public void ApproveItem(int itemPos, bool approveEntryLevel, string[] approveLanguages) => Engine.ApproveItem(itemPos, approveEntryLevel, approveLanguages);
        public void ApproveItem(int itemPos, TBEntry entry) => Engine.ApproveItem(itemPos, entry);
        public void ApproveItem(int itemPos, TBEntry entry, bool approveEntryLevel, string[] approveLanguages) => Engine.ApproveItem(itemPos, entry, approveEntryLevel, approveLanguages);
        public void RevertItem(int itemPos) => Engine.RevertItem(itemPos);
    }
}
