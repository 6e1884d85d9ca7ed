/*
 * Opens several translation documents as TranslationDocumentScope objects and disposes all of them
 * together. For each one it tracks whether its language pair was already opened. Enumeration
 * returns the documents in the order they were opened.
 */
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using System;
using System.Collections;
using System.Collections.Generic;
using IGuiContextProgressForm = RentaZo.Controls.Job.IGuiContextProgressForm;
using RentaZo.Common;

namespace RentaZo.Project.LogicAndData
{
    public class TranslationDocumentScopeMultiple : IDisposable, IEnumerable<TranslationDocument>
    {
        private ProjectDocument projectDoc;
        private bool disposed;
        private List<TranslationDocumentScope> openDocs = new List<TranslationDocumentScope>();
        private LanguagePairContainer languagePairContainer = new LanguagePairContainer();

        public TranslationDocumentScopeMultiple(ProjectDocument projectDoc)
        {
            this.projectDoc = projectDoc;
        }

        public TranslationDocument OpenDocument(ProjectTranslationDocumentInfo docInfo)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("This instance has already been disposed.");
            }

            // AddIfNewlyAdded returns false for a repeated pair, so the flag is true from the
            // second document with that pair on. For example: en-de gives false, a second en-de
            // gives true, then en-fr gives false.
            bool hasLanguagePairDuplicate = !languagePairContainer.AddIfNewlyAdded(new LanguagePair(projectDoc.SourceLangCode, docInfo.TargetLangCode));

            TranslationDocumentScope doc = new TranslationDocumentScope(docInfo, projectDoc, hasLanguagePairDuplicate);

            // The scope is kept so that Dispose can release it; callers receive only its document.
            openDocs.Add(doc);

            return doc.Document;
        }

        public void Dispose()
        {
            if (disposed) return;

            // Scopes are disposed in the order they were opened, and disposed is set only
            // afterwards. If one Dispose throws, the later scopes stay open and the flag stays
            // false.
            foreach (var doc in openDocs)
            {
                doc.Dispose();
            }

            disposed = true;
        }

        #region IEnumerable<TranslationDocument> Members

        public IEnumerator<TranslationDocument> GetEnumerator()
        {
            if (disposed) throw new ObjectDisposedException("This instance has already been disposed.");

            foreach (var doc in openDocs)
                yield return doc.Document;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        internal class LanguagePairContainer
        {
            private HashSet<string> languagePairSet = new HashSet<string>();

            /// <summary>
            /// Call this with every opened document. If the language pair of the document
            /// has already been added to this container, it returns false, otherwise true.
            /// </summary>
            public bool AddIfNewlyAdded(LanguagePair languagePair)
            {
                // The set is keyed by the DirKey string, so two pairs count as the same whenever
                // their keys match.
                return languagePairSet.Add(languagePair.DirKey());
            }
        }
    }
}
