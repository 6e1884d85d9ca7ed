/*
 * Wraps native indexing and lookup sessions, each holding a pointer to its native counterpart
 * along with source and target language flags computed once in the constructor. An indexing
 * session takes segments in batches, sends each segment to an index or context-update routine
 * according to its action, and logs non-critical failures per segment so the rest of the batch
 * continues. A lookup session records whether it is bilingual from whether a target culture was
 * given, and forwards concordance merging to ConcordanceResultMerger. Both types release their
 * native state through pRelease only on explicit Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Permissions;

using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using TMEngine;
using System.Threading;
using Bridarix.Utils;
using System.Diagnostics.CodeAnalysis;
using RentaZo.TranslationMemory.Common;
using RentaZo.EngineWrapper;
using RentaZo.Common;
using System.Xml.XPath;

namespace RentaZo.Indexing
{
    public partial class IndexingSession : IDisposable
    {
        private ISessionLifetimeNotifier m_SLN;
        private Indexer m_Indexer;
        private ReaderWriterLockSlim m_IndexLock;

        /// <summary>
        /// Native session pointer received from the creator; the managed code here only stores it
        /// and hands it to the p-prefixed helpers.
        /// </summary>
        unsafe private cIndexingSession* m_Impl;
        System.Globalization.CultureInfo m_SrcCulture;
        bool m_SrcRtl;
        SegmentXml m_SegmentXml;
        bool m_KoreanSource;
        bool m_CCJKSource;
        bool m_KoreanTarget;
        bool m_CCJKTarget;

        unsafe internal IndexingSession(ISessionLifetimeNotifier sln, Indexer indexer, ReaderWriterLockSlim indexLock, cIndexingSession* impl, CultureInfo srcCulture, bool srcRtl)
        {
            m_Impl = impl;
            m_SrcCulture = srcCulture;
            m_SrcRtl = srcRtl;
            m_SegmentXml = new SegmentXml();
            m_SLN = sln;
            m_Indexer = indexer;
            m_IndexLock = indexLock;

            // The culture's two-letter ISO language name is compared, so "zh-TW" and "zh-CN"
            // both count as Chinese.
            string lang = m_SrcCulture.TwoLetterISOLanguageName;
            // The source culture must not be null, since reading its language name would throw
            // before any field beyond these assignments is usable.
            m_CCJKSource = lang == "ja" || lang == "ko" || lang == "zh";
            m_KoreanSource = lang == "ko";

            // Keeps the session reachable until the constructor finishes, so it cannot be
            // collected while the native pointer is being stored.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Processes each segment independently; actions not listed in the switch are skipped
        /// without any effect or error.
        /// </summary>
        public void ProcessBunch(SegmentToIndex[] segsToIndex)
        {
            for (int i = 0; i < segsToIndex.Length; i++)
            {
                try
                {
                    SegmentToIndex s = segsToIndex[i];

                    switch (s.Action)
                    {
                        case SegmentToIndex.Actions.Index:
                        case SegmentToIndex.Actions.Unindex:
                        case SegmentToIndex.Actions.UpdateLastModified:
                            pIndexOne(s);
                            break;

                        case SegmentToIndex.Actions.UpdateContextPre:
                        case SegmentToIndex.Actions.UpdateContextPost:
                            // For example, an UpdateContextPost segment gives fSetPre false, so
                            // ContextHashPost is chosen and written as the post context.
                            bool fSetPre = s.Action == SegmentToIndex.Actions.UpdateContextPre;
                            uint hash = fSetPre ? s.ContextHashPre : s.ContextHashPost;
                            pUpdateContext(s.SegmentId, hash, fSetPre);
                            break;
                    }
                }
                catch (IndexerException e)
                {
                    // A critical code rethrows and abandons the remaining segments in the batch,
                    // while any other code is logged and the loop moves to the next segment;
                    // exceptions other than IndexerException are not caught.
                    if (Indexer.IsCriticalError(e.Code))
                        throw;

                    Log.WriteError("Non-critical error while indexing segment in corpus", e);
                }
            }
            GC.KeepAlive(this);
        }

        #region IDisposable Members

        /// <summary>
        /// Native resources are released only when disposing is true; a call with false does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                pRelease();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is needed after explicit disposal, since pRelease has already run.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion
    }

    public partial class LookupSession : IDisposable
    {
        private ISessionLifetimeNotifier m_SLN;
        private Indexer m_Indexer;
        private ReaderWriterLockSlim m_IndexLock;

        CorpusLookupSettings m_Stgs;
        IContentRetriever m_ContentRetriever;
        unsafe private cLookupSession* m_Impl;
        unsafe private sQuerySettingsBase* m_QuerySettings;

        bool m_BiLing;
        CultureInfo m_SrcCulture;
        CultureInfo m_TrgCulture;
        bool m_RtlSource;
        bool m_RtlTarget;
        SegmentXml m_SegmentXml;
        bool m_KoreanSource;
        bool m_CCJKSource;
        bool m_KoreanTarget;
        bool m_CCJKTarget;

        /// <summary>
        /// The source culture is required, while a null target culture makes this a monolingual
        /// session.
        /// </summary>
        unsafe internal LookupSession(ISessionLifetimeNotifier sln, Indexer indexer, ReaderWriterLockSlim indexLock, CorpusLookupSettings stgs, IContentRetriever contentRetriever,
            cLookupSession* impl, CultureInfo srcCulture, CultureInfo trgCulture, bool srcRtl, bool trgRtl, sQuerySettingsBase* querySettings)
        {
            m_Impl = impl;
            m_QuerySettings = querySettings;
            m_SegmentXml = new SegmentXml();
            m_Indexer = indexer;
            m_SLN = sln;
            m_IndexLock = indexLock;
            m_Stgs = stgs;
            m_ContentRetriever = contentRetriever;
            m_SrcCulture = srcCulture;
            m_TrgCulture = trgCulture;
            m_RtlSource = srcRtl;
            m_RtlTarget = trgRtl;

            string srcLang = srcCulture.TwoLetterISOLanguageName;
            m_CCJKSource = srcLang == "ja" || srcLang == "ko" || srcLang == "zh";
            m_KoreanSource = srcLang == "ko";

            m_BiLing = false;

            // The target flags are set only for a bilingual session and otherwise stay false, so
            // target-side checks are inert without a target culture.
            if (m_TrgCulture != null)
            {
                m_BiLing = true;
                string trgLang = m_TrgCulture.TwoLetterISOLanguageName;
                m_CCJKTarget = trgLang == "ja" || trgLang == "ko" || trgLang == "zh";
                m_KoreanTarget = trgLang == "ko";
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Delegates to ConcordanceResultMerger, so results follow list order and are capped at
        /// settings.Limit.
        /// </summary>
        public static ConcordanceItem[] MergeConcordanceResults(List<ConcordanceItem[]> itemLists, ConcordanceSettings settings, string srcLang, string trgLang)
        {
            return ConcordanceResultMerger.MergeConcordanceResults(itemLists, settings, srcLang, trgLang);
        }

        #region IDisposable Members

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                pRelease();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after pRelease keeps the native state from being handled a
            // second time.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion
    }
}
