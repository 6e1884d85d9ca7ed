/*
 * Steps a find or replace operation through a fixed list of documents, given either as ISearchable
 * objects or as project document infos. RefreshCurrentSearchableDocument makes a FindNextExecuter
 * for the document at ActualDocumentIx when none exists, opening the document first if needed.
 * When that document is exhausted, TryWrapAroundOrGoToNextDocument either restarts it once from
 * its beginning or finishes it and moves the index on. FinishActualISearchable saves and refreshes
 * the document, and closes it if the navigator opened it. It then clears CurrentDocument so the
 * next refresh picks up the new index.
 */
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.Grids;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Translation;
using System;
using RentaZo.Application;
using IInternalPreviewGuiContext = RentaZo.Controls.PreviewFramework.InternalPreview.IInternalPreviewGuiContext;
using PreviewDispatcher = RentaZo.Controls.PreviewFramework.PreviewDispatcher;

namespace RentaZo.Project.LogicAndData.FindReplace
{
    /// <summary>
    /// Manages the opened document collection and the navigation between them.
    /// </summary>
    internal class FindReplaceDocumentNavigator
    {
        /// <summary>
        /// Without a "to" position the limit is set to the start position; with no start either,
        /// both are row 0, item 0, character 0. All three positions begin at document index 0.
        /// </summary>
        private FindReplaceDocumentNavigator(DocumentEditPosition from, DocumentEditPosition to, bool wrapAroundEnabled)
        {
            WrapAroundEnabled = wrapAroundEnabled;
            FindPosition startPos = convertToFindPosition(from) ?? new FindPosition(0, 0, CharIndex.Zero);
            FindPosition limitPos = convertToFindPosition(to) ?? startPos;
            StartPosition = new FindInDocumentPosition(0, startPos);
            CurrentPosition = new FindInDocumentPosition(0, startPos.Clone());
            LimitPosition = new FindInDocumentPosition(0, limitPos);
        }

        public FindReplaceDocumentNavigator(ISearchable[] searchableDocuments, DocumentEditPosition startPosition, DocumentEditPosition toPosition, bool wrapAroundEnabled)
            : this(startPosition, toPosition, wrapAroundEnabled)
        {
            actualISearchableDocuments = searchableDocuments;
        }

        public FindReplaceDocumentNavigator(ProjectTranslationDocumentInfo[] searchableDocumentInfos, DocumentEditPosition startPosition, DocumentEditPosition toPosition, bool wrapAroundEnabled)
            : this(startPosition, toPosition, wrapAroundEnabled)
        {
            actualDocInfos = searchableDocumentInfos;
        }

        private FindPosition convertToFindPosition(DocumentEditPosition pos)
        {
            if (pos == null)
            {
                return null;
            }
            // Side is shifted down by one to give the searchable index, so Side 1 becomes index 0.
            return new FindPosition(pos.Row, pos.Side - 1, pos.CharPos, pos.ExpandedCharPos);
        }

        #region data

        public int ActualDocumentIx { get; private set; }
        /// <summary>
        /// Whichever array the constructor set decides the count.
        /// </summary>
        public int DocumentCount => actualISearchableDocuments?.Length ?? actualDocInfos.Length;
        public FindNextExecuter CurrentDocument { get; private set; }

        public bool WrapAroundEnabled { get; }

        public bool WrappingAround { get; private set; }


        public FindInDocumentPosition LimitPosition { get; set; }
        public FindInDocumentPosition StartPosition { get; }

        public FindInDocumentPosition CurrentPosition { get; }

        #endregion data

        #region public methods

        public ISearchable GetDocument(int index)
        {
            // Info-based navigators, and indexes past the end, give null.
            if (actualISearchableDocuments != null && DocumentCount > index)
            {
                return actualISearchableDocuments[index];
            }
            return null;
        }

        public void GoToPosition(int documentIndex, FindPosition position)
        {
            ActualDocumentIx = documentIndex;
            CurrentPosition.DocumentIndex = documentIndex;
            // CurrentDocument is not replaced here. A changed index only takes effect once
            // FinishActualISearchable has cleared it and RefreshCurrentSearchableDocument runs.
            CurrentPosition.PositionInsideDocument = position;
        }

        public void RefreshCurrentSearchableDocument(FindOptions findOptions)
        {
            // An existing executer is kept, so calling this before every search step leaves the
            // document in progress untouched.
            if (CurrentDocument != null)
            {
                return;
            }
            ISearchable currentSearchable = getNextISearchable(ActualDocumentIx, findOptions.ReplaceAll);
            if (currentSearchable != null)
            {
                CurrentDocument = new FindNextExecuter(currentSearchable);
                currentSearchable.StartSearch(findOptions.ReplaceAll, findOptions.MarkAll);
                // A new document always starts unwrapped, which lets
                // TryWrapAroundOrGoToNextDocument wrap it once.
                WrappingAround = false;
            }
            if (StartPosition == null)
            {
                return;
            }

            // Because && binds tighter than ||, the flag is true for any document other than the
            // start document, or when the start is at row 0, item 0, character 0. Example: when
            // starting in document 0 at row 5, document 0 gets false and may wrap, while document
            // 1 gets true.
            actualDocumentStartedFromBeginning = StartPosition.DocumentIndex != ActualDocumentIx
                                           || StartPosition.PositionInsideDocument is null
                                           || StartPosition.PositionInsideDocument.RowIx == 0
                                           && StartPosition.PositionInsideDocument.SearchableIndex == 0
                                           && StartPosition.PositionInsideDocument.CharPos == CharIndex.Zero;
        }

        public bool TryWrapAroundOrGoToNextDocument(bool wrapAroundEnabledForDoc)
        {
            // Example with one document started at row 5: the first call wraps to row 0 and
            // returns true. The next call finds WrappingAround set, finishes the document and
            // returns false, as no further document exists.
            if (!WrappingAround && WrapAroundEnabled && !actualDocumentStartedFromBeginning && wrapAroundEnabledForDoc)
            {
                WrappingAround = true;
                // The executer is kept; only the cursor goes back to the document start.
                GoToPosition(ActualDocumentIx, new FindPosition(0, 0, CharIndex.Zero));
                return true;
            }
            FinishActualISearchable();
            // The index moves on only while another document remains; after the last one, false
            // ends the operation.
            if ((actualISearchableDocuments != null && (actualISearchableDocuments.Length > ActualDocumentIx + 1))
                || (actualDocInfos != null && (actualDocInfos.Length > ActualDocumentIx + 1)))
            {
                ActualDocumentIx++;
                return true;
            }
            return false;
        }

        public void FinishActualISearchable()
        {
            if (CurrentDocument?.Document == null)
            {
                return;
            }
            // The document is told the operation has ended before it is saved or closed.
            CurrentDocument.Document.EndOfFindReplaceOperation();
            if (CurrentDocument.Document is TranslationDocument)
            {
                TranslationDocument doc = CurrentDocument.Document as TranslationDocument;
                // Translation documents without an Accessor are neither saved nor refreshed here.
                if (doc.Accessor != null)
                {
                    finalizeDocumentProcessing(ActualDocumentIx, doc);
                }
            }
            else if (CurrentDocument.Document is MonoLingDocument
                  || CurrentDocument.Document is BiLingDocument)
            {
                finalizeDocumentProcessing(ActualDocumentIx, CurrentDocument.Document as Document);
            }
            else if (CurrentDocument.Document is AlignmentDocument)
            {
                AlignmentDocument aliDoc = CurrentDocument.Document as AlignmentDocument;
                AlignmentControlEx ctrl = aliDoc.DocumentControl as AlignmentControlEx;
                if (ctrl != null)
                {
                    // Alignment documents are saved and refreshed directly, and closed only if
                    // this navigator opened them.
                    aliDoc.OnSaveDocument(null);
                    ctrl.SyncInvoke(ctrl.UpdateDataBinderView);
                }
                if (needToCloseActualTrdoc)
                {
                    ClientApplication.Instance.CurrentProjectDocument.CloseDocument(actualDocInfos[ActualDocumentIx].Document);
                    actualDocInfos[ActualDocumentIx].Document = null;
                }
            }
            // Clearing CurrentDocument lets the next RefreshCurrentSearchableDocument build an
            // executer for the current index, and the close flag is reset for that document.
            needToCloseActualTrdoc = false;
            CurrentDocument = null;
        }

        #endregion public methods

        #region private methods

        private ISearchable getNextISearchable(int index, bool allOperation)
        {
            if (actualISearchableDocuments != null)
            {
                needToCloseActualTrdoc = false;
                if (actualISearchableDocuments.Length > index)
                {
                    ISearchable currentSearchable = actualISearchableDocuments[index];

                    // For replace-all, the active row is saved and a full undo copy is opened, so
                    // finalizeDocumentProcessing can close it under the ReplaceAll message.
                    // Translation controls also stop undo-list notifications until then.
                    if (currentSearchable is TranslationDocument && allOperation)
                    {
                        TranslationControl curTransControl = (currentSearchable as TranslationDocument).DocumentControl as TranslationControl;
                        if (curTransControl != null)
                        {
                            curTransControl.UndoListNotificationsSuppressed = true;
                            curTransControl.SaveActiveRow();
                            (currentSearchable as TranslationDocument).OpenFullUndoCopy();
                        }
                    }
                    else  if (currentSearchable is MonoLingDocument && allOperation)
                    {
                        MonoLingDocumentControl curMonoLingControl = (currentSearchable as MonoLingDocument).DocumentControl as MonoLingDocumentControl;
                        if (curMonoLingControl != null)
                        {
                            curMonoLingControl.SaveActiveRow();
                            (currentSearchable as MonoLingDocument).OpenFullUndoCopy();
                        }
                    }
                    else if (currentSearchable is BiLingDocument && allOperation)
                    {
                        BiLingDocumentControl curBilingControl = (currentSearchable as BiLingDocument).DocumentControl as BiLingDocumentControl;
                        if (curBilingControl != null)
                        {
                            curBilingControl.SaveActiveRow();
                            (currentSearchable as BiLingDocument).OpenFullUndoCopy();
                        }
                    }

                    return currentSearchable;
                }
                else
                {
                    return null;
                }
            }
            if (actualDocInfos != null)
            {
                if (index >= actualDocInfos.Length)
                {
                    return null;
                }
                ProjectTranslationDocumentInfo info = actualDocInfos[index];
                // A document without a stored instance is first looked up among the open
                // translation documents by its guid.
                if (info.Document == null)
                {
                    foreach (Document doc in MainWindowManager.Instance.OpennedDocuments)
                    {
                        if (doc is TranslationDocument translationDocument && translationDocument.DocumentGuid == info.DocumentGuid)
                        {
                            info.Document = translationDocument;
                            break;
                        }
                    }
                }
                if (info.Document != null)
                {
                    // Found instances stay open after the operation.
                    needToCloseActualTrdoc = false;
                    ISearchable currentSearchable = info.Document as ISearchable;
                    if (currentSearchable is TranslationDocument && allOperation)
                    {
                        TranslationControl curTransControl = (currentSearchable as TranslationDocument).DocumentControl as TranslationControl;
                        if (curTransControl != null)
                        {
                            curTransControl.UndoListNotificationsSuppressed = true;
                            curTransControl.SaveActiveRow();
                            (currentSearchable as TranslationDocument).OpenFullUndoCopy();
                        }
                    }
                    return currentSearchable;
                }
                // Only a document opened here is marked, so finishing it closes it again and
                // clears info.Document.
                needToCloseActualTrdoc = true;
                actualDocInfos[index].Document = ClientApplication.Instance.CurrentProjectDocument.OpenTranslationDocument(actualDocInfos[index], false);
                return actualDocInfos[index].Document;
            }
            return null;
        }

        private void finalizeDocumentProcessing(int actualDocumentIndex, Document doc)
        {
            DocumentControl docCtrl = doc.DocumentControl;
            string currentProjectDirPath = ClientApplication.Instance.CurrentProjectDocument?.ProjectDirectory;

            if (docCtrl != null)
            {
                // The localized UndoMessage.ReplaceAll text labels the undo copy.
                // CloseFullUndoCopyIfOpen is called only on documents implementing
                // IReplaceableExt.
                string undoListText = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.ReplaceAll", null);
                (doc as IReplaceableExt)?.CloseFullUndoCopyIfOpen(undoListText, false, -1, -1);
                MainWindowManager.Instance.OnSaveDocument(doc, currentProjectDirPath);
                // View updates run through SyncInvoke on the control. Notifications are re-enabled
                // for translation controls, the data-bound or normal view is refreshed, and the
                // preview highlight is updated.
                docCtrl.SyncInvoke((Action)(() =>
                {
                    if (docCtrl is TranslationControl)
                    {
                        (docCtrl as TranslationControl).UndoListNotificationsSuppressed = false;
                    }
                    if (docCtrl is MonoLingDocumentControl)
                    {
                        (docCtrl as MonoLingDocumentControl).UpdateDataBinderView();
                    }
                    else if (docCtrl is BiLingDocumentControl)
                    {
                        (docCtrl as BiLingDocumentControl).UpdateDataBinderView();
                    }
                    else
                    {
                        docCtrl.UpdateView();
                    }
                    ((IInternalPreviewGuiContext)PreviewDispatcher.Instance)?.ForceUpdateHighlightInPreview();
                }));
                // Closing happens after the save and view refresh, and only for info-based
                // navigators.
                if (needToCloseActualTrdoc && actualDocInfos != null)
                {
                    ProjectTranslationDocumentInfo info = actualDocInfos[actualDocumentIndex];
                    ClientApplication.Instance.CurrentProjectDocument?.CloseDocument(info.Document);
                    info.Document = null;
                }
            }
            else
            {
                // Without a control the document is only saved.
                MainWindowManager.Instance.OnSaveDocument(doc, currentProjectDirPath);
            }
        }

        private ProjectTranslationDocumentInfo[] actualDocInfos;
        private ISearchable[] actualISearchableDocuments;
        /// <summary>
        /// True only while the current document was opened by getNextISearchable itself. It is read
        /// by both close paths and reset in FinishActualISearchable.
        /// </summary>
        private bool needToCloseActualTrdoc;
        /// <summary>
        /// True when the current document's search began at its very start; such a document is not
        /// wrapped, since one pass already covers it.
        /// </summary>
        private bool actualDocumentStartedFromBeginning;

        #endregion private methods

        public bool NeedToCloseActualTrdoc;
    }
}
