/*
 * Walks a fixed array of translation documents row by row as a scope manager, producing one scope
 * item per row through the NextItem cursor. Empty documents get no start or language callback.
 * Entering a document fires the start callback and leaving it fires the close callback. The
 * language-change callback fires when a document's target language differs from that of the
 * previous non-empty document. Both enumerators share the same cursor, so items come out once
 * until Restart resets it, while the versioning and item-editing members do nothing, throw or
 * report fixed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Project;
using RentaZo.Common;

namespace RentaZo.ClientService.Implementation
{
    internal class DocumentsIterator : IScopeManager, IDisposable
    {
        internal delegate void DocumentProcessingDelegate(TranslationDocument document);
        internal delegate void TargetLanguageChangedDelegate(LanguagePair newLangPair);
        internal delegate bool TargetLanguageChangingDelegate(LanguagePair newLangPair);

        private readonly TranslationDocument[] documents;


        private DocumentsIterator.DocumentProcessingDelegate trdocStartedCallback;
        private DocumentsIterator.DocumentProcessingDelegate trdocBeforeCloseCallback;

        /// <summary>
        /// Callers assign this after construction; null means no notification.
        /// </summary>
        internal DocumentsIterator.TargetLanguageChangedDelegate TargetLanguageChangedCallback;

        /// <summary>
        /// When false, NextItem skips rows whose decoration is locked.
        /// </summary>
        private bool includeLockedRows = true;

        /// <summary>
        /// -1 means before the first document and row; NextItem pre-increments both.
        /// </summary>
        private int docIndex = -1;
        private int segmIndex = -1;
        private TranslationDocument actDoc = null;
        /// <summary>
        /// Null forces the language callback for the first non-empty document.
        /// </summary>
        private string currentTargetLang = null;


        public DocumentsIterator(TranslationDocument[] documents, bool includeLockedRows,
            DocumentProcessingDelegate trdocStartedCallback = null,
            DocumentProcessingDelegate trdocBeforeCloseCallback = null
            )
        {
            if (documents == null)
                throw new ArgumentNullException("documents");

            this.documents = documents;

            this.includeLockedRows = includeLockedRows;
            this.trdocBeforeCloseCallback = trdocBeforeCloseCallback;
            this.trdocStartedCallback = trdocStartedCallback;
        }

        public IEnumerator<IScopeItem> GetEnumerator()
        {
            ScopeItem item;
            // Stops at the first null from NextItem. A second enumeration without Restart yields
            // nothing, because the cursor is already at the end.
            while ((item = NextItem) != null)
                yield return item;
        }

        public IEnumerable<IScopeItemBatch> GetEnumeratorForBatch(int batchSize)
        {
            ScopeItem item;
            // Each batch wraps exactly one item together with its document info.
            while ((item = NextItem) != null)
                yield return new ScopeItemBatch(new ScopeItem[] { item }, item.DocumentInfo); 
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private ScopeItem NextItem
        {
            get
            {
                // Each pass either advances within the current document or moves to the next
                // non-empty one. The loop repeats while the row index is past the end or the row
                // is a skipped locked one.
                do
                {
                    // Past the last row, the close callback runs and the next document is sought.
                    if (actDoc != null && segmIndex + 1 >= documents[docIndex].DocumentInfo.AllSegmentCount)
                    {
                        if (trdocBeforeCloseCallback != null)
                            trdocBeforeCloseCallback(actDoc);

                        actDoc = null;
                    }

                    if (actDoc == null)
                    {
                        while (docIndex + 1 < documents.Length)
                        {
                            docIndex++;

                            actDoc = documents[docIndex];
                            if (actDoc.DocumentInfo.AllSegmentCount > 0)
                            {
                                segmIndex = -1;

                                // Example: targets de, de, fr fire the language callback for the
                                // first and third documents only.
                                if (currentTargetLang != actDoc.Document.DocumentInfo.TargetLangCode)
                                {
                                    if (TargetLanguageChangedCallback != null)
                                        TargetLanguageChangedCallback(new LanguagePair(actDoc.SourceLangCode, actDoc.DocumentInfo.TargetLangCode));
                                    currentTargetLang = actDoc.DocumentInfo.TargetLangCode;
                                }

                                if (trdocStartedCallback != null)
                                    trdocStartedCallback(actDoc);

                                break;
                            }
                        }
                        if (actDoc == null)
                            return null;
                    }
                    // After a new document, segmIndex goes from -1 to 0, its first row.
                    segmIndex++;
                } while (segmIndex >= documents[docIndex].DocumentInfo.AllSegmentCount || 
                    !includeLockedRows && actDoc.Document[segmIndex].Decoration.Locked);

                // Example: documents with 2, 0 and 1 rows yield rows 0 and 1 of the first, then
                // row 0 of the third, then null.
                return new ScopeItem(actDoc, segmIndex);
            }
        }        


        #region IScopeManager Members

        public void RemoveItemAfterCurrent()
        {
        }

        public void InsertItemAfterCurrent()
        {
        }

        public void Restart()
        {
            // Resetting currentTargetLang makes the first document fire the language callback
            // again.
            this.docIndex = -1;
            this.actDoc = null;
            this.segmIndex = -1;
            this.currentTargetLang = null;
        }

        public string[] NamesOfDocuments
        {
            get { return documents.Select(d => d.Document.DocumentInfo.Name).ToArray(); }
        }

        public int NumberOfDocuments
        {
            get { return documents.Length; }
        }

        public int NumberOfSegmentsInScope
        {
            get { return documents.Sum(d => d.Document.SegmentStatistics.SegmentsAll); }
        }

        public int EndSegmentIndex
        {
            // Last row index of the active document, or -1 when none is active.
            get { return actDoc == null ? -1 : actDoc.Document.DocumentInfo.AllSegmentCount - 1; }
        }

        public string ActiveTargetLang
        {
            // Before iteration starts or after it ends, this reports the first document's target
            // language.
            get { return actDoc == null ? documents[0].Document.DocumentInfo.TargetLangCode : actDoc.Document.DocumentInfo.TargetLangCode; }
        }

        public Guid[] GuidsOfDocuments
        {
            get { return documents.Select(d => d.DocumentInfo.DocumentGuid).ToArray(); }
        }

        public void InitScopeVersioning(bool createVersionBefore, bool createVersionAfter, MinorVersionCreateParams paramsToVersionBefore, MinorVersionCreateParams paramsToVersionAfter)
        {
            throw new NotSupportedException();
        }

        public bool AllVersionsCreated
        {
            // Versions are never requested, so this always reports completion.
            get { return true; }
        }

        #endregion

        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
    }
}
