using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanguagePair = RentaZo.Common.LanguagePair; // the statistics job's (105's)
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using TranslationDocument = RentaZo.Translation.TranslationDocument; // the server's open documents hold 022's
using RentaZo.Networking.BLL.ServerDocument;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;

namespace RentaZo.Networking.BLL.ServerProject
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, ServerStatisticsController.getScopeManager.) What a server scope
    /// is made of: the server project whose documents it walks.
    /// </summary>
    public class ServerScopeManagerParams
    {
        public ServerScopeManagerParams(ServerProjectDetailedInfo projectInfo)
        {
            if (projectInfo == null) throw new ArgumentNullException("projectInfo");
            ProjectInfo = projectInfo;
        }

        /// <summary>The server project of the scope.</summary>
        public ServerProjectDetailedInfo ProjectInfo { get; private set; }
    }

    /// <summary>
    /// (In no part of the first commit; written from its caller, ServerStatisticsController, which counts a server project's
    /// documents with the current statistics job.) The scope of a job over a server project's documents: the project's documents
    /// (all, or those given, of the target languages given), grouped by target language, walked row by row. Each document is
    /// the server's open online document (ServerDocumentManager.OpenDocument), read under its read lock while it is walked; the
    /// callbacks tell when a document starts and ends and when the target language changes. The scope only reads: rows cannot
    /// be inserted or removed, and the server's documents keep no versions here.
    /// </summary>
    public class ServerScopeManager : IScopeManager
    {
        /// <summary>A document of the scope starts or ends (with its row count and info).</summary>
        public delegate void DocumentProcessingDelegate(TranslationDocument document, int segmentCount, IDocumentInfo documentInfo);

        /// <summary>How long a document's read lock is waited for.</summary>
        private const int documentLockTimeoutMilliseconds = 60000;

        private readonly ServerScopeManagerParams scopeParams;
        private readonly ServerProjectTranslationDocInfo[] documents;
        private readonly DocumentProcessingDelegate documentStarted;
        private readonly DocumentProcessingDelegate documentEnded;
        private readonly bool includeLockedRows;
        private string activeTargetLang;

        /// <summary>Called before the first document of another target language (source and target language).</summary>
        public Action<LanguagePair> TargetLanguageChangedCallback;

        /// <param name="scope">The scope asked (the whole project, or its documents of the target languages given).</param>
        /// <param name="documentGuids">The documents of the scope; null: all of the project's.</param>
        /// <param name="targetLangCodes">The target languages of the scope; null, or a null code: all.</param>
        /// <param name="isReadOnlyScope">The scope only reads (the server's statistics): the documents are not saved.</param>
        /// <param name="createVersions">Versions of the documents before and after: the server's documents keep none here.</param>
        public ServerScopeManager(Scope scope, DocumentProcessingDelegate documentStarted, DocumentProcessingDelegate documentEnded,
            ServerScopeManagerParams scopeParams, IEnumerable<Guid> documentGuids, string[] targetLangCodes, bool isReadOnlyScope,
            bool createVersions, bool includeLockedRows)
            : this(scopeParams.ProjectInfo.ServerProjectTranslationDocs.Cast<ServerProjectTranslationDocInfo>()
                    .Where(d => documentGuids == null || documentGuids.Contains(d.DocumentGuid))
                    .Where(d => targetLangCodes == null || targetLangCodes.Contains(null) || targetLangCodes.Contains(d.TargetLangCode)).ToArray(),
                documentStarted, documentEnded, scopeParams, isReadOnlyScope, createVersions, includeLockedRows)
        {
        }

        /// <param name="documentInfos">The documents of the scope.</param>
        public ServerScopeManager(ServerProjectTranslationDocInfo[] documentInfos, DocumentProcessingDelegate documentStarted, DocumentProcessingDelegate documentEnded,
            ServerScopeManagerParams scopeParams, bool isReadOnlyScope, bool createVersions, bool includeLockedRows)
        {
            if (documentInfos == null) throw new ArgumentNullException("documentInfos");
            if (scopeParams == null) throw new ArgumentNullException("scopeParams");
            this.documents = documentInfos.OrderBy(d => d.TargetLangCode, StringComparer.Ordinal).ToArray();
            this.documentStarted = documentStarted;
            this.documentEnded = documentEnded;
            this.scopeParams = scopeParams;
            this.includeLockedRows = includeLockedRows;
        }

        private Guid projectGuid
        {
            get { return scopeParams.ProjectInfo.ServerProjectInfo.Guid; }
        }

        private string sourceLangCode
        {
            get { return scopeParams.ProjectInfo.ServerProjectInfo.SourceLangCode; }
        }

        public string[] NamesOfDocuments
        {
            get { return documents.Select(d => d.Name).ToArray(); }
        }

        public int NumberOfDocuments
        {
            get { return documents.Length; }
        }

        public Guid[] GuidsOfDocuments
        {
            get { return documents.Select(d => d.DocumentGuid).ToArray(); }
        }

        /// <summary>The rows of the scope's documents (each document is opened to count them).</summary>
        public int NumberOfSegmentsInScope
        {
            get
            {
                int count = 0;
                foreach (ServerProjectTranslationDocInfo documentInfo in documents)
                {
                    ServerOnlineTranslationDocument document = ServerDocumentManager.Instance.OpenDocument(projectGuid, documentInfo.DocumentGuid);
                    using (document.AcquireReadLock(documentLockTimeoutMilliseconds))
                    {
                        count += document.Document.FullRowCount;
                    }
                }
                return count;
            }
        }

        /// <summary>The scope runs to the end of each document.</summary>
        public int EndSegmentIndex
        {
            get { return -1; }
        }

        public string ActiveTargetLang
        {
            get { return activeTargetLang; }
        }

        public void RemoveItemAfterCurrent()
        {
            throw new NotSupportedException("A server scope only reads its documents.");
        }

        public void InsertItemAfterCurrent()
        {
            throw new NotSupportedException("A server scope only reads its documents.");
        }

        /// <summary>The server's documents keep no versions here: nothing to create.</summary>
        public void InitScopeVersioning(bool createVersionBefore, bool createVersionAfter, MinorVersionCreateParams paramsToVersionBefore, MinorVersionCreateParams paramsToVersionAfter = null)
        {
        }

        public bool AllVersionsCreated
        {
            get { return true; }
        }

        /// <summary>The next walk starts again at the first document (and tells its language again).</summary>
        public void Restart()
        {
            activeTargetLang = null;
        }

        public IEnumerator<IScopeItem> GetEnumerator()
        {
            foreach (IScopeItemBatch batch in GetEnumeratorForBatch(1))
            {
                foreach (IScopeItem item in batch.ScopeItems)
                {
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The rows in batches of at most batchSize, a batch within one document.</summary>
        public IEnumerable<IScopeItemBatch> GetEnumeratorForBatch(int batchSize)
        {
            if (batchSize < 1) batchSize = 1;
            foreach (ServerProjectTranslationDocInfo documentInfo in documents)
            {
                ServerOnlineTranslationDocument document = ServerDocumentManager.Instance.OpenDocument(projectGuid, documentInfo.DocumentGuid);
                using (document.AcquireReadLock(documentLockTimeoutMilliseconds))
                {
                    TranslationDocument translationDocument = document.Document;
                    int rowCount = translationDocument.FullRowCount;
                    if (rowCount == 0) continue;

                    if (activeTargetLang != documentInfo.TargetLangCode)
                    {
                        activeTargetLang = documentInfo.TargetLangCode;
                        TargetLanguageChangedCallback?.Invoke(new LanguagePair(sourceLangCode, documentInfo.TargetLangCode));
                    }
                    documentStarted?.Invoke(translationDocument, rowCount, documentInfo);

                    List<IScopeItem> batch = new List<IScopeItem>(batchSize);
                    for (int row = 0; row < rowCount; row++)
                    {
                        TranslationRow translationRow = translationDocument[row];
                        if (!includeLockedRows && translationRow.Decoration.Locked) continue;
                        batch.Add(new ServerScopeItem(translationDocument, translationRow, row, documentInfo));
                        if (batch.Count == batchSize)
                        {
                            yield return new ServerScopeItemBatch(batch, documentInfo);
                            batch = new List<IScopeItem>(batchSize);
                        }
                    }
                    if (batch.Count > 0) yield return new ServerScopeItemBatch(batch, documentInfo);

                    documentEnded?.Invoke(translationDocument, rowCount, documentInfo);
                }
            }
        }

        public void Dispose()
        {
        }

        /// <summary>A row of a server document in the scope.</summary>
        private class ServerScopeItem : IScopeItem
        {
            private readonly TranslationDocument document;
            private readonly TranslationRow row;

            public ServerScopeItem(TranslationDocument document, TranslationRow row, int rowIndex, IDocumentInfo documentInfo)
            {
                this.document = document;
                this.row = row;
                RowIndex = rowIndex;
                DocumentInfo = documentInfo;
            }

            public int RowIndex { get; private set; }
            public Segment SourceSegment { get { return row.Source; } }
            public Segment TargetSegment { get { return row.Target; } }
            public RowMeta Meta { get { return row.Meta; } }
            public RowDecoration Decoration { get { return row.Decoration; } }
            public Guid RowID { get { return row.RowID; } }
            public IDocumentInfo DocumentInfo { get; private set; }
            public IDocumentSliceInfo SliceInfo { get { return document.Accessor.GetSliceInfoForRow(row.RowID); } }
        }

        /// <summary>Rows of one server document in the scope.</summary>
        private class ServerScopeItemBatch : IScopeItemBatch
        {
            public ServerScopeItemBatch(IEnumerable<IScopeItem> scopeItems, IDocumentInfo documentInfo)
            {
                ScopeItems = scopeItems;
                DocumentInfo = documentInfo;
            }

            public IEnumerable<IScopeItem> ScopeItems { get; private set; }
            public IDocumentInfo DocumentInfo { get; private set; }
        }
    }
}
