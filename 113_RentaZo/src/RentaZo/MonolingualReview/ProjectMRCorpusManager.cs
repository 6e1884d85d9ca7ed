using System;
using System.Linq;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.MonolingualReview
{
    /// <summary>
    /// Gives the project's monolingual review corpus (kept in the project folder, not in the corpus registry)
    /// and removes a session's review document from it.
    /// </summary>
    public class ProjectMRCorpusManager : IDisposable
    {
        private CorpusInfo mrDocCorpusInfo;
        private Corpus corpus;

        /// <summary>
        /// Nullable: the project has no review corpus yet.
        /// </summary>
        public CorpusInfo MRDocCorpusInfo => mrDocCorpusInfo;

        public void Initialize(CorpusInfo reviewDocCorpusInfo)
        {
            Dispose();
            mrDocCorpusInfo = reviewDocCorpusInfo;
        }

        /// <summary>
        /// Opens the review corpus on first use and keeps it open until Dispose; null while the project has none.
        /// </summary>
        public Corpus GetMRDocumentCorpus()
        {
            if (corpus == null && mrDocCorpusInfo != null)
                corpus = Corpus.Open(mrDocCorpusInfo.FullPath);
            return corpus;
        }

        /// <summary>
        /// Removes the review documents of the session (their first keyword is the session guid).
        /// </summary>
        public void RemoveMRDocument(Guid sessionGuid)
        {
            Corpus c = GetMRDocumentCorpus();
            if (c == null)
                return;
            string key = sessionGuid.ToString();
            RefDocInfo[] docs = c.ListDocuments(false).Where(d => d.KeyWords != null && d.KeyWords.Count > 0 && d.KeyWords[0] == key).ToArray();
            if (docs.Length > 0)
                c.RemoveDocuments(docs);
        }

        public void Dispose()
        {
            corpus?.TryDisposeDirect();
            corpus = null;
        }
    }
}
