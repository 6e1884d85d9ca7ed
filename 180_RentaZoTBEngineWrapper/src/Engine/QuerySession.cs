// The members of the query session wrapper that the part lacks (written from its callers) on the C# engine of TBEngine.
using System;
using System.Collections.Generic;
using Bridarix.Utils.Threading;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;

namespace RentaZo.TBEngineWrapper
{
    public partial class QuerySession
    {
        internal unsafe QuerySession(IQuerySession engine, ThreadGuard parentThreadGuard, TBSatelliteManager satellites)
        {
            m_QuerySessionImpl = TBEngine.New<TBEngine.cQuerySession>(engine);
            m_ThreadGuard = new ThreadGuard();
            m_ParentActivityScope = parentThreadGuard.GetActivityScope();
            m_Guid = Guid.NewGuid();
            // Registered as the first commit's MaintenanceSession is, so TryDispose through the lifecycle service disposes it.
            RentaZo.Common.ResFx.Heavy.GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, RentaZo.Common.ResFx.Heavy.ResourceOwnershipLevel.One,
                RentaZo.Common.ResFx.Heavy.ResourceDisposalConditions.ConditionForSessions, RentaZo.Common.ResFx.HeavyResourceTypes.TB);
            m_SatelliteManager = satellites;
        }

        private unsafe IQuerySession Engine => (IQuerySession)TBEngine.Get(m_QuerySessionImpl);

        private unsafe void dispose()
        {
            TBEngine.Release(m_QuerySessionImpl);
            m_QuerySessionImpl = null;
        }

        public TBEntry GetEntry(int entryId, string user, bool loadImage) => Engine.GetEntry(entryId, user, loadImage);
        public TBTermExtract[] GetTermList(string pattern, string primaryLanguage, string secondaryLanguage, TBFilterCriterion<TBFilterContext.Entry> filter, bool lazy, bool exact, string user) =>
            Engine.GetTermList(pattern, primaryLanguage, secondaryLanguage, filter, lazy, exact, user);
        public TBHit[] LookupSegment(Segment segment, string srcLang, string trgLang, TBFilterCriterion<TBFilterContext.Entry> filter, bool lazy, string user) =>
            Engine.LookupSegment(segment, srcLang, trgLang, filter, lazy, user);
        public TBHit[] LookupManual(string term, string srcLang, string trgLang, TBFilterCriterion<TBFilterContext.Entry> filter, bool lazy, bool onlyExact, string user, bool allowAsterisk = false) =>
            Engine.LookupManual(term, srcLang, trgLang, filter, lazy, onlyExact, user, allowAsterisk);
        public TBTermExtract[] LookupManualLite(string pattern, string srcLang, string trgLang, TBFilterCriterion<TBFilterContext.Entry> filter, bool lazy, bool onlyExact, string user) =>
            Engine.LookupManualLite(pattern, srcLang, trgLang, filter, lazy, onlyExact, user);
        public TBEntryAtomicModificationEx[] GetEntryHistory(int entryId, string user) => Engine.GetEntryHistory(entryId, user);
        public List<TBEntryRelationshipInfo> ListEntryRelationships(int entryId) => Engine.ListEntryRelationships(entryId);
    }
}
