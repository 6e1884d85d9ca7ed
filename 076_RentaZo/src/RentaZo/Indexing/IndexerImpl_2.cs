// The wrapper's members that are in no part (its index lifetime, session creation, indexing and lookup), written from
// their callers (016's LegacyCorpusIndexEngine and sessions) over the C# engine in src/TMEngine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Bridarix.Utils.Threading;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using TMEngine;

namespace RentaZo.Indexing
{
    public partial class Indexer
    {
        private unsafe Indexer(string path, string combinedCode, bool create)
        {
            NativeStringBuffer dir = default;
            getAbsolutePath(path, combinedCode, &dir);
            string dirPath = dir.Take();
            m_CombinedCode = combinedCode;
            LangCodeHelper.SplitCombinedCode(combinedCode, out string src, out string trg);
            m_SrcCulture = CultureOf(src);
            m_RtlSource = m_SrcCulture.TextInfo.IsRightToLeft;
            if (trg != null)
            {
                m_TrgCulture = CultureOf(trg);
                m_RtlTarget = m_TrgCulture.TextInfo.IsRightToLeft;
            }
            m_IndexLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            m_LookupSessionsLock = new ReaderWriterLockSlim();
            m_LookupSessions = new List<LookupSession>();
            m_Impl = Engine.New<cIndexer>(create ? IndexStore.Create(dirPath) : IndexStore.Open(dirPath));
        }

        /// <summary>The culture of a language code of the program ("eng", "ger-AT").</summary>
        private static CultureInfo CultureOf(string langCode)
        {
            string name = LanguageData.GetWindowsLocaleNameFromIsoCode3Letter(langCode);
            return name != null ? CultureInfo.GetCultureInfo(name) : CultureInfo.InvariantCulture;
        }

        internal unsafe IndexStore Store => (IndexStore)Engine.Get(m_Impl);

        private unsafe void ReleaseResources()
        {
            if (m_Impl == null) return;
            Engine.Delete(m_Impl);
            m_Impl = null;
        }

        private static unsafe string DirOf(string path, string combinedCode)
        {
            NativeStringBuffer dir = default;
            getAbsolutePath(path, combinedCode, &dir);
            return dir.Take();
        }

        private static bool GetCorrupt(string path, string combinedCode)
        {
            try { IndexStore.Open(DirOf(path, combinedCode), true); return false; }
            catch (IndexerException) { return true; }
        }

        public int IndexedEntryCount { get { using (new ReadLockScope(m_IndexLock, -1)) return Store.EntryCount; } }

        /// <summary>Lookups mark the index used; the time is saved at the next commit.</summary>
        public DateTime LastUsed => Store.LastUsed;

        public DateTime LastModified => Store.LastModified;

        public static int GetIndexedEntryCount(string path, string combinedCode) => IndexStore.Open(DirOf(path, combinedCode), true).EntryCount;

        public static DateTime GetLastUsed(string path, string combinedCode) => IndexStore.Open(DirOf(path, combinedCode), true).LastUsed;

        public static DateTime GetLastModified(string path, string combinedCode) => IndexStore.Open(DirOf(path, combinedCode), true).LastModified;

        /// <summary>The hash of a neighbouring segment's text, which context matching compares.</summary>
        public static uint GetContextHash(Segment segment)
        {
            uint h = 2166136261;
            foreach (char c in segment?.FinalPlainText ?? "")
                h = (h ^ c) * 16777619;
            return h;
        }

        public unsafe IndexingSession GetIndexingSession(ISessionLifetimeNotifier sln)
        {
            return new IndexingSession(sln, this, m_IndexLock, Engine.New<cIndexingSession>(new List<SegmentToIndex>()), m_SrcCulture, m_RtlSource);
        }

        public unsafe LookupSession GetLookupSession(ISessionLifetimeNotifier sln, CorpusLookupSettings stgs, IContentRetriever contentRetriever)
        {
            sQuerySettingsBase* qs = (sQuerySettingsBase*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(sQuerySettingsBase));
            qs->MatchThreshold = stgs.MatchThreshold;
            qs->MaxHitCount = stgs.MaxHitCount;
            var session = new LookupSession(sln, this, m_IndexLock, stgs, contentRetriever, Engine.New<cLookupSession>(Store), m_SrcCulture, m_TrgCulture, m_RtlSource, m_RtlTarget, qs);
            using (new WriteLockScope(m_LookupSessionsLock, -1))
                m_LookupSessions.Add(session);
            return session;
        }

        internal void RemoveLookupSession(LookupSession session)
        {
            using (new WriteLockScope(m_LookupSessionsLock, -1))
                m_LookupSessions.Remove(session);
        }
    }

    public partial class IndexingSession
    {
        private unsafe List<SegmentToIndex> Pending => (List<SegmentToIndex>)Engine.Get(m_Impl);

        private void pIndexOne(SegmentToIndex s) => Pending.Add(s);

        private void pUpdateContext(uint segmentId, uint hash, bool fSetPre) => Pending.Add(new SegmentToIndex(segmentId, hash, fSetPre));

        /// <summary>Writes the queued changes into the index and saves it.</summary>
        public void Commit()
        {
            m_Indexer.CommitStarts();
            using (new WriteLockScope(m_IndexLock, -1))
            {
                IndexStore store = m_Indexer.Store;
                foreach (SegmentToIndex s in Pending)
                {
                    store.Entries.TryGetValue(s.SegmentId, out var e);
                    switch (s.Action)
                    {
                        case SegmentToIndex.Actions.Index:
                            store.Put(s.SegmentId, new IndexStore.Entry { ContextID = s.ContextID, LastModified = s.LastModified, PreHash = s.ContextHashPre, PostHash = s.ContextHashPost, Words = IndexStore.Words(s.Segment.FinalPlainText, m_SrcCulture) });
                            break;
                        case SegmentToIndex.Actions.Unindex:
                            store.Remove(s.SegmentId);
                            break;
                        case SegmentToIndex.Actions.UpdateContextPre when e != null:
                            e.PreHash = s.ContextHashPre;
                            break;
                        case SegmentToIndex.Actions.UpdateContextPost when e != null:
                            e.PostHash = s.ContextHashPost;
                            break;
                        case SegmentToIndex.Actions.UpdateLastModified when e != null:
                            e.LastModified = s.LastModified;
                            break;
                    }
                }
                Pending.Clear();
                store.LastModified = DateTime.UtcNow;
                try { store.Save(); }
                catch (IOException ex) { throw new IndexerException(ex.Message, NativeModule.ErrIO); }
            }
        }

        private unsafe void pRelease()
        {
            if (m_Impl == null) return;
            Engine.Delete(m_Impl);
            m_Impl = null;
            m_SLN.SessionDisposed(this);
        }
    }

    public partial class LookupSession
    {
        private unsafe IndexStore Store => (IndexStore)Engine.Get(m_Impl);

        /// <summary>The session reads the index directly, so it holds no tokens to drop.</summary>
        internal void DropTokens() { }

        /// <summary>
        /// Finds the indexed segments whose words come close to the looked-up segment's, has the corpus give their rows
        /// and scores each row against the segment (100 for the same text, 101 where the context also matches).
        /// </summary>
        public unsafe CorpusSegmentLookupResult LookupOne(SegmentFinalView lookupSegment, string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment)
        {
            string[] words = IndexStore.Words(lookupSegment.PlainText, m_SrcCulture);
            var infos = new List<RetrievalInfo>();
            var contexts = new List<string>();
            using (new ReadLockScope(m_IndexLock, -1))
            {
                IndexStore store = Store;
                store.LastUsed = DateTime.UtcNow;
                var common = new Dictionary<uint, int>();
                foreach (string w in words.Distinct())
                    if (store.Postings.TryGetValue(w, out var ids))
                        foreach (uint id in ids) common[id] = common.TryGetValue(id, out int n) ? n + 1 : 1;
                foreach (var kv in common)
                {
                    int estimate = 200 * kv.Value / (words.Length + store.Entries[kv.Key].Words.Length);
                    if (estimate >= m_QuerySettings->MatchThreshold)
                    {
                        infos.Add(new RetrievalInfo(kv.Key, estimate));
                        contexts.Add(store.Entries[kv.Key].ContextID);
                    }
                }
            }
            var result = new CorpusSegmentLookupResult();
            if (infos.Count == 0) return result;
            var hits = new List<CorpusHit>();
            foreach (IndexedRow row in m_ContentRetriever.RetrieveIndexedRows(infos.ToArray(), m_QuerySettings->MatchThreshold))
            {
                int rate = row.SourceSeg.FinalPlainText == lookupSegment.PlainText ? 100 : Math.Min(99, IndexStore.Similarity(words, IndexStore.Words(row.SourceSeg.FinalPlainText, m_SrcCulture)));
                rate -= row.MetaPenalty;
                if (rate < m_QuerySettings->MatchThreshold) continue;
                if (rate == 100 && contextID != null && contexts[row.RetrievalInfoIdx] == contextID)
                    rate = 101;
                LookupSourceInfoBase si = row.SourceInfo;
                var resultRow = new CorpusResultRow(row.SourceSeg, row.TargetSeg, si.DocumentGuid, si.DocumentName, si.DocRowIdx, si.AlignmentFinished, si.HitSource, si.LastModified, si.UserName, new List<string>(si.Keywords ?? new string[0]), si.Description);
                hits.Add(new CorpusHit(rate, 0, m_ContentRetriever.CorpusName, m_ContentRetriever.CorpusGuid, resultRow));
            }
            result.CorpusHits = hits.OrderByDescending(h => h.MatchRate).Take(m_QuerySettings->MaxHitCount).ToArray();
            return result;
        }

        public CorpusSegmentLookupResult[] LookupMany(SegmentFinalView[] lookupSegments, string[] contextIDs, SegmentFinalView[] precedingSegments, SegmentFinalView[] followingSegments)
        {
            var results = new CorpusSegmentLookupResult[lookupSegments.Length];
            for (int i = 0; i < lookupSegments.Length; i++)
                results[i] = LookupOne(lookupSegments[i], contextIDs?[i], precedingSegments?[i], followingSegments?[i]);
            return results;
        }

        /// <summary>The rows holding every word of the searched texts, with the place of each word in each.</summary>
        public ConcordanceResult ConcordanceEx(string[] texts, ConcordanceSettings settings)
        {
            string[] searched = texts.SelectMany(t => IndexStore.Words(t, null, true)).Distinct().ToArray();
            string[] words = searched.Select(w => w.ToLower(m_SrcCulture)).Distinct().ToArray();
            StringComparison comparison = settings.CaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            var infos = new List<RetrievalInfo>();
            using (new ReadLockScope(m_IndexLock, -1))
            {
                IEnumerable<uint> ids = null;
                foreach (string w in words)
                {
                    // A word ending in * stands for every indexed word that begins with it.
                    string prefix = w.TrimEnd('*');
                    var set = w.EndsWith("*") ? Store.Postings.Where(p => p.Key.StartsWith(prefix, StringComparison.Ordinal)).SelectMany(p => p.Value).Distinct()
                        : Store.Postings.TryGetValue(w, out var s) ? s : new HashSet<uint>();
                    ids = ids == null ? set.ToList() : ids.Intersect(set).ToList();
                }
                // No match rate: the corpus adds no document penalties, which a concordance's settings do not hold.
                foreach (uint id in ids ?? new uint[0]) infos.Add(new RetrievalInfo(id, 0));
            }
            var items = new List<ConcordanceItem>();
            if (infos.Count > 0)
                foreach (IndexedRow row in m_ContentRetriever.RetrieveIndexedRows(infos.ToArray(), 0))
                {
                    // The hit is marked on each searched word (a query's quotes are not in the row), one ending in * on the whole
                    // word it begins; a row that does not hold them in the searched case is no hit.
                    string plain = row.SourceSeg.FinalPlainText;
                    List<RangeInfo> ranges = searched.Select(w => (w, start: plain.IndexOf(w.TrimEnd('*'), comparison))).Select(h => new RangeInfo(h.start,
                        h.start >= 0 && h.w.EndsWith("*") ? IndexStore.Words(plain.Substring(h.start), null)[0].Length : h.w.Length)).OrderBy(r => r.Start).ToList();
                    if (ranges.Count == 0 || ranges[0].Start < 0)
                        continue;
                    LookupSourceInfoBase si = row.SourceInfo;
                    var entry = new CorpusResultRow(row.SourceSeg, row.TargetSeg, si.DocumentGuid, si.DocumentName, si.DocRowIdx, si.AlignmentFinished, si.HitSource, si.LastModified, si.UserName, new List<string>(si.Keywords ?? new string[0]), si.Description);
                    items.Add(new ConcordanceItem(false, entry, m_ContentRetriever.CorpusName, m_ContentRetriever.CorpusGuid, ranges, null));
                }
            return new ConcordanceResult { ResultArr = items.Take(settings.Limit).ToArray(), TotalResultsNum = items.Count };
        }

        private unsafe void pRelease()
        {
            if (m_Impl == null) return;
            Engine.Delete(m_Impl);
            System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)m_QuerySettings);
            m_Impl = null;
            m_Indexer.RemoveLookupSession(this);
            m_SLN.SessionDisposed(this);
        }
    }
}
