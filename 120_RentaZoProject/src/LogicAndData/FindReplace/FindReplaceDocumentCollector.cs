/*
 * Turns the user's search scope into a FindReplaceDocumentNavigator. Scopes over several documents
 * produce an array of project document infos, taken either from getDocuments or from the project's
 * current selection. The active-document, from-cursor and selection scopes wrap the single active
 * ISearchable instead. The start position comes from the active document when it fits the scope.
 * The wrap-around flag is worked out from the scope and the document count before the navigator is
 * built.
 */
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.FindReplace.Model;
using RentaZo.Controls.Grids;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Translation;
using System.Collections.Generic;
using RentaZo.Application;

namespace RentaZo.Project.LogicAndData.FindReplace
{
    /// <summary>
    /// Collects the opened documents and initializes a <see cref="FindReplaceDocumentNavigator"/> instance with them.
    /// </summary>
    internal class FindReplaceDocumentCollector
    {
        /// <summary>
        /// Gets the current searchable documents based on the <see cref="Scope"/> param.
        /// </summary>
        /// <param name="currentScope">The scope of the search</param>
        /// <returns>Returns a <see cref="FindReplaceDocumentNavigator"/> instance that contains the the documents collected.</returns>
        public static FindReplaceDocumentNavigator GetCurrentSearchableDocuments(UserFriendlyScopeNames currentScope)
        {
            ISearchable[] searchableDocuments = null;
            ProjectTranslationDocumentInfo[] documentInfos = null;
            bool isSingleDocSearch = false;
            DocumentEditPosition startPosition = null;
            DocumentEditPosition toPosition = null;

            ProjectDocument projectDocument = ClientApplication.Instance.CurrentProjectDocument;
            ISearchable currentSearchableDoc = ClientApplication.Instance.WindowManager.ActiveDocument as ISearchable;

            switch (currentScope)
            {
                // For the all- and opened- scopes, getDocuments places the active document first,
                // so the start position taken from it belongs to the navigator's document index 0.
                case UserFriendlyScopeNames.AllDocuments:
                    {
                        documentInfos = getDocuments(false, false);
                        startPosition = getStartPositionForActiveDocument(false);
                        break;
                    }
                case UserFriendlyScopeNames.AllViews:
                    {
                        documentInfos = getDocuments(false, true);
                        startPosition = getStartPositionForActiveDocument(true);
                        break;
                    }
                case UserFriendlyScopeNames.OpenedDocuments:
                    {
                        documentInfos = getDocuments(true, false);
                        startPosition = getStartPositionForActiveDocument(false);
                        break;
                    }
                case UserFriendlyScopeNames.OpenedViews:
                    {
                        documentInfos = getDocuments(true, true);
                        startPosition = getStartPositionForActiveDocument(true);
                        break;
                    }
                case UserFriendlyScopeNames.SelectedDocuments:
                    {
                        // Selected scopes set no start position, so the navigator starts at row 0,
                        // item 0, character 0 of the first document.
                        documentInfos = projectDocument.SelectedTranslationDocuments;
                        break;
                    }
                case UserFriendlyScopeNames.SelectedViews:
                    {
                        documentInfos = projectDocument.SelectedViews;
                        break;
                    }
                case UserFriendlyScopeNames.ActiveDocument:
                case UserFriendlyScopeNames.ActiveView:
                    {
                        // Only these two scopes set isSingleDocSearch, which later forces
                        // wrap-around on.
                        searchableDocuments = new ISearchable[1];
                        searchableDocuments[0] = currentSearchableDoc;
                        startPosition = currentSearchableDoc.SearchPosition;
                        isSingleDocSearch = true;
                        break;
                    }
                case UserFriendlyScopeNames.Selection:
                    {
                        searchableDocuments = new ISearchable[1];
                        searchableDocuments[0] = currentSearchableDoc;

                        startPosition = currentSearchableDoc.SearchPosition;
                        // The search starts at character 0 of the first selected row, and the
                        // limit becomes the end of the selection. The casts require the active
                        // searchable to be a Document whose control implements ISearchableControl.
                        ISearchableControl provider = ((Document)currentSearchableDoc).DocumentControl as ISearchableControl;
                        startPosition.Row = provider.GetSelectedRowIndexes()[0];
                        startPosition.CharPos = CharIndex.Zero;
                        toPosition = currentSearchableDoc.SelectionEndPosition;
                        break;
                    }
                case UserFriendlyScopeNames.ActiveDocumentFromCursor:
                case UserFriendlyScopeNames.ActiveViewFromCursor:
                    {
                        searchableDocuments = new ISearchable[1];
                        searchableDocuments[0] = currentSearchableDoc;
                        startPosition = currentSearchableDoc.SearchPosition;
                        break;
                    }
            }

            // Example: the Selection scope never wraps, since it has one document, is excluded
            // here and leaves the single-doc flag false. ActiveDocument always wraps through
            // isSingleDocSearch. The from-cursor scopes wrap only if the document allows it, and a
            // document-info list wraps only when it has two or more entries.
            bool wrapAroundEnabled = searchableDocuments != null && searchableDocuments[0].CanWrapAround &&
                                     currentScope != UserFriendlyScopeNames.Selection;

            int docCount = searchableDocuments != null ? searchableDocuments.Length : documentInfos.Length;
            wrapAroundEnabled = wrapAroundEnabled || docCount > 1 || isSingleDocSearch;

            // A non-null info array takes precedence; the ISearchable array is used only by the
            // single-document scopes.
            if (documentInfos is not null)
                return new FindReplaceDocumentNavigator(documentInfos, startPosition, toPosition, wrapAroundEnabled);

            return new FindReplaceDocumentNavigator(searchableDocuments, startPosition, toPosition, wrapAroundEnabled);
        }


        /// <summary>
        /// The openedOnly argument is true for the opened-only scopes; for the all-documents and
        /// all-views scopes it is false, and the project documents are added.
        /// </summary>
        private static ProjectTranslationDocumentInfo[] getDocuments(bool openedOnly, bool isViewScope)
        {
            var projectDocument = ClientApplication.Instance.CurrentProjectDocument;

            List<ProjectTranslationDocumentInfo> infos = new List<ProjectTranslationDocumentInfo>();
            List<ProjectTranslationDocumentInfo> activeDocInfos = new List<ProjectTranslationDocumentInfo>();

            //Get the infos of the opened TranslatioDocuments
            var isActiveDocProcessed = false;
            // Open translation documents of the matching kind, views or not, are split at the
            // active one: it and every later one go to activeDocInfos, and earlier ones go to
            // infos.
            foreach (Document doc in ClientApplication.Instance.WindowManager.OpennedDocuments)
            {
                if (doc is not TranslationDocument trbsDoc || trbsDoc.IsView != isViewScope)
                    continue;

                if (doc == ClientApplication.Instance.WindowManager.ActiveDocument)
                    isActiveDocProcessed = true;

                if (isActiveDocProcessed)
                {
                    activeDocInfos.Add(projectDocument.GetTranslationDocumentOrViewInfo(trbsDoc.DocumentGuid));
                }
                else
                {
                    infos.Add(projectDocument.GetTranslationDocumentOrViewInfo(trbsDoc.DocumentGuid));
                }
            }

            //Set the actual documents to the head of queue to find next from the current position
            activeDocInfos.AddRange(infos);

            if (!openedOnly)
            {
                //Add all project documents

                foreach (ProjectTranslationDocumentInfo info in projectDocument.TranslationInfos)
                {
                    // Contains relies on the info objects' equality, so entries already taken from
                    // the open documents are not added twice.
                    if (!activeDocInfos.Contains(info))
                    {
                        activeDocInfos.Add(info);
                    }
                }
            }

            var result = new ProjectTranslationDocumentInfo[activeDocInfos.Count];
            activeDocInfos.CopyTo(result);

            return result;
        }

        private static DocumentEditPosition getStartPositionForActiveDocument(bool isViewScope)
        {
            // Returns null when the active document is not a translation document or its view flag
            // differs from the scope, which makes the navigator start from the beginning.
            TranslationDocument translationDocument = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
            if (translationDocument != null && translationDocument.IsView == isViewScope)
            {
                return translationDocument.SearchPosition;
            }
            return null;
        }
    }
}
