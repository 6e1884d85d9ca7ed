/*
 * Builds the settings a find-and-replace dialog starts with, based on whatever window is active in
 * the application. GetFindReplaceContext gathers four things from the private helpers: the search
 * scopes that fit the current state, a default scope picked from them, the segment parts that can
 * be searched (target, source, comment, context ID), and the parts preselected. Every helper reads
 * live singletons: the main window manager, the client application's current project, the user
 * settings and the find-replace model. Because nothing is cached, the result reflects the moment
 * of the call, and the four lists go unchanged into a new FindReplaceContext.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls;
using RentaZo.Controls.FindReplace.Model;
using RentaZo.Controls.Grids;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using RentaZo.ApplicationFramework;
using RentaZo.Translation;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Application;

namespace RentaZo.Project.LogicAndData
{
    public static class FindReplaceContextProvider
    {
        /// <summary>
        /// Passing findContext as true adds ContextId and Comment to the preselected parts whenever
        /// the active document supports them, whatever the model last had selected.
        /// </summary>
        public static FindReplaceContext GetFindReplaceContext(bool findContext = false)
        {
            List<UserFriendlyScopeNames> availableScopes = getAvailableScopes();
            // The default is chosen only from the list built just above, so it depends on that
            // list being computed first.
            UserFriendlyScopeNames defaultScope = getDefaultScope(availableScopes);
            List<FindWhereScope> availableFindWhereOptions = getAvailableFindWhereOptions();
            List<FindWhereScope> defaultFindWhereScopes = getDefaultFindWhereScopes(findContext);

            return new FindReplaceContext(availableScopes, defaultScope, availableFindWhereOptions, defaultFindWhereScopes);
        }

        private static List<UserFriendlyScopeNames> getAvailableScopes()
        {
            List<UserFriendlyScopeNames> availableScopes = new List<UserFriendlyScopeNames>();
            // Each enum value is tested in turn, so the resulting list keeps the enum's
            // declaration order, which getDefaultScope relies on for its final fallback.
            foreach (UserFriendlyScopeNames scope in UserFriendlyScopeNames.GetValues(typeof(UserFriendlyScopeNames)))
            {
                bool isAvailable = isScopeAvailable(scope);
                if (isAvailable)
                {
                    availableScopes.Add(scope);
                }
            }

            // When no scope qualifies but a project document is still open, AllDocuments is
            // offered so the dialog has something to show; with no project the list stays empty
            // and getDefaultScope returns None.
            if (availableScopes.Count == 0 && MainWindowManager.Instance.ProjectDocument != null)
            {
                availableScopes.Add(UserFriendlyScopeNames.AllDocuments);
            }

            return availableScopes;
        }

        /// <summary>
        /// Prefers the narrowest scope that applies and widens step by step; for example, with
        /// ActiveView and AllViews both available the result is ActiveView, and with only AllViews
        /// it is AllViews.
        /// </summary>
        private static UserFriendlyScopeNames getDefaultScope(List<UserFriendlyScopeNames> availableScopes)
        {
            if (availableScopes.Contains(UserFriendlyScopeNames.Selection))
            {
                return UserFriendlyScopeNames.Selection;
            }
            if (availableScopes.Contains(UserFriendlyScopeNames.ActiveDocument))
            {
                return UserFriendlyScopeNames.ActiveDocument;
            }
            if (availableScopes.Contains(UserFriendlyScopeNames.ActiveView))
            {
                return UserFriendlyScopeNames.ActiveView;
            }
            if (availableScopes.Contains(UserFriendlyScopeNames.SelectedDocuments))
            {
                return UserFriendlyScopeNames.SelectedDocuments;
            }
            if (availableScopes.Contains(UserFriendlyScopeNames.SelectedViews))
            {
                return UserFriendlyScopeNames.SelectedViews;
            }
            if (availableScopes.Contains(UserFriendlyScopeNames.AllDocuments))
            {
                return UserFriendlyScopeNames.AllDocuments;
            }
            if (availableScopes.Contains(UserFriendlyScopeNames.AllViews))
            {
                return UserFriendlyScopeNames.AllViews;
            }
            // Covers scopes missing from the preference chain above; if only ActiveTM is
            // available, it becomes the default as the first entry.
            if (availableScopes.Any())
            {
                return availableScopes[0];
            }
            return UserFriendlyScopeNames.None; // should not happen
        }

        private static bool isScopeAvailable(UserFriendlyScopeNames scope)
        {
            // Project-level scopes are rejected here when no project is open, before the switch
            // reads members of currentProj.
            ProjectDocument currentProj = ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument;

            if (scope.IsProjectLevelScope() && currentProj == null)
            {
                return false;
            }
            switch (scope)
            {
                case UserFriendlyScopeNames.AllDocuments:
                    // Needs at least one translation in the project, plus either the translation
                    // panel active in the project window or an editable non-view translation tab
                    // in front.
                    return currentProj.TranslationInfos.Count > 0 && (isTranslationListActive() || isTranslationTheActiveTab());

                case UserFriendlyScopeNames.AllViews:
                    return currentProj.ViewInfos.Count > 0 && (isViewListActive() || isViewTheActiveTab());
                    
                case UserFriendlyScopeNames.SelectedDocuments:
                    // The selection is fetched twice; the scope needs a non-null result with at
                    // least one document or division in it.
                    return isTranslationListActive() &&
                           currentProj.DocumentControl.GetSelectedDocumentsAndDivisions() != null && currentProj.DocumentControl.GetSelectedDocumentsAndDivisions().Any();

                case UserFriendlyScopeNames.SelectedViews:
                    return isViewListActive() &&
                           currentProj.DocumentControl.GetSelectedNamedViews() != null && currentProj.DocumentControl.GetSelectedNamedViews().Any();

                case UserFriendlyScopeNames.OpenedDocuments:
                    // Needs at least one translation of the project open as a document, while the
                    // project window or an editable translation or view tab is active.
                    return isProjectOrTranslationGridActive() && currentProj.TranslationInfos.Any(ti => currentProj.IsTranslationDocumentOpen(ti.DocumentGuid));

                case UserFriendlyScopeNames.OpenedViews:
                    return isProjectOrTranslationGridActive() && currentProj.ViewInfos.Any(ti => ti.Document?.DocumentControl != null);

                case UserFriendlyScopeNames.ActiveDocumentFromCursor:
                    // The cursor-based scopes add a further condition to the matching tab check:
                    // the grid must report an active row.
                    return isTranslationTheActiveTab() && hasActiveRow();

                case UserFriendlyScopeNames.ActiveViewFromCursor:
                    return isViewTheActiveTab() && hasActiveRow();

                case UserFriendlyScopeNames.ActiveView:
                    return isViewTheActiveTab();

                case UserFriendlyScopeNames.ActiveDocument:
                    return isTranslationTheActiveTab();

                case UserFriendlyScopeNames.ActiveTM:
                    // Offered only while a translation memory is being edited directly.
                    return (MainWindowManager.Instance.ActiveDocument is TMDirectEditDocument);

                case UserFriendlyScopeNames.ActiveLiveDocs:
                    // Any of the three reference-document kinds counts as a live document.
                    return (MainWindowManager.Instance.ActiveDocument is MonoLingDocument)
                           || (MainWindowManager.Instance.ActiveDocument is BiLingDocument)
                           || (MainWindowManager.Instance.ActiveDocument is AlignmentDocument);

                case UserFriendlyScopeNames.Selection:
                    return hasSelectedRows();

                default:
                    return false;
            }
        }

        private static bool isViewTheActiveTab()
        {
            // Read-only old versions never count as an active tab; IsView then splits views from
            // translations.
            TranslationDocument transDoc = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
            return transDoc != null && !transDoc.IsReadOnlyOldVersion && transDoc.IsView;
        }

        private static bool isTranslationTheActiveTab()
        {
            TranslationDocument transDoc = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
            return transDoc != null && !transDoc.IsReadOnlyOldVersion && !transDoc.IsView;
        }

        /// <summary>
        /// Both list checks require the project window itself to be the active document and its
        /// control to report the matching panel as active.
        /// </summary>
        private static bool isViewListActive()
        {
            if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument == null)
            {
                return false;
            }
            if (!(MainWindowManager.Instance.ActiveDocument is ProjectDocument projDoc))
            {
                return false;
            }
            return ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.DocumentControl != null &&
                   ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.DocumentControl.IsViewPanelActive();
        }

        private static bool isTranslationListActive()
        {
            if (((IClientApplication)ClientApplication.Instance).CurrentProjectDocument == null)
            {
                return false;
            }
            if (!(MainWindowManager.Instance.ActiveDocument is ProjectDocument projDoc))
            {
                return false;
            }
            return ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.DocumentControl != null &&
                   ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.DocumentControl.IsTranslationPanelActive();
        }

        private static bool isProjectOrTranslationGridActive()
        {
            return (MainWindowManager.Instance.ActiveDocument is ProjectDocument || isViewTheActiveTab() || isTranslationTheActiveTab() || isViewTheActiveTab() || isTranslationTheActiveTab());
        }

        /// <summary>
        /// Needs a real multi-row range. For example, start row 3 and end row 7 gives true, but
        /// start and end both on row 5 give false because the comparison is strict, and a row of -1
        /// on either end gives false.
        /// </summary>
        private static bool hasSelectedRows()
        {
            var searchable = ((IAppModel)ClientApplication.Instance).WindowManager.ActiveDocument as ISearchable;
            var startPos = searchable?.SearchPosition;
            var endPos = searchable?.SelectionEndPosition;
            if (startPos == null || endPos == null || startPos.Row == -1 || endPos.Row == -1)
            {
                return false;
            }
            return (startPos.Row < endPos.Row);
        }

        private static bool hasActiveRow()
        {
            // A value of -1 in ActiveRowNum is treated as meaning there is no active row.
            var transGrid = ((IAppModel)ClientApplication.Instance).WindowManager.ActiveDocument?.DocumentControl as TranslationControl;
            return (transGrid?.ActiveRowNum != -1);
        }

        /// <summary>
        /// Lists the parts a search can cover: source only in a monolingual document, otherwise
        /// target and source, with comment and context ID added for translation and project
        /// documents.
        /// </summary>
        private static List<FindWhereScope> getAvailableFindWhereOptions()
        {
            var doc = MainWindowManager.Instance.ActiveDocument;
            if (doc is MonoLingDocument)
            {
                return new List<FindWhereScope> { FindWhereScope.Source };
            }
            var findWhereList = new List<FindWhereScope> { FindWhereScope.Target, FindWhereScope.Source };
            if (areCommantesAndContextIdAvailable())
            {
                findWhereList.Add(FindWhereScope.Comment);
                findWhereList.Add(FindWhereScope.ContextId);
            }
            return findWhereList;
        }

        private static List<FindWhereScope> getDefaultFindWhereScopes(bool findContext = false)
        {
            var doc = MainWindowManager.Instance.ActiveDocument;
            if (doc is MonoLingDocument)
            {
                return new List<FindWhereScope> { FindWhereScope.Source };
            }
            var scopeList = new List<FindWhereScope> { FindWhereScope.Target, FindWhereScope.Source };
            // When the user has not chosen to search both sides by default, the starting side
            // follows the cursor position in the active document.
            if (!UserApplicationData.Instance.SearchInBothSidesByDefault)
            {
                scopeList = getDefaultFindWhereScopesDynamically();
            }
            if (areCommantesAndContextIdAvailable())
            {
                // Comment and context ID stay preselected if they were selected last time in the
                // shared FindReplaceModel, so earlier choices carry over between openings.
                if (FindReplaceModel.Instance.SelectedFindWhereScopes.Contains(FindWhereScope.ContextId) || findContext)
                {
                    scopeList.Add(FindWhereScope.ContextId);
                }
                if (FindReplaceModel.Instance.SelectedFindWhereScopes.Contains(FindWhereScope.Comment) || findContext)
                {
                    scopeList.Add(FindWhereScope.Comment);
                }
            }
            if (!scopeList.Any())
            {
                scopeList.Add(FindWhereScope.Source);
            }
            return scopeList;
        }

        private static List<FindWhereScope> getDefaultFindWhereScopesDynamically()
        {
            List<FindWhereScope> scopes = new List<FindWhereScope>();
            ISearchable searchable = MainWindowManager.Instance.ActiveDocument as ISearchable;
            // A Side of 1 selects the target and 2 selects the source; any other value, or no
            // searchable document or position, selects both.
            if (searchable?.SearchPosition?.Side == 1)
            {
                scopes.Add(FindWhereScope.Target);
            }
            else if (searchable?.SearchPosition?.Side == 2)
            {
                scopes.Add(FindWhereScope.Source);
            }
            else
            {
                scopes.Add(FindWhereScope.Target);
                scopes.Add(FindWhereScope.Source);
            }

            return scopes;
        }

        /// <summary>
        /// Only translation and project documents expose comments and context IDs to search.
        /// </summary>
        private static bool areCommantesAndContextIdAvailable()
        {
            var doc = MainWindowManager.Instance.ActiveDocument;
            return doc is TranslationDocument || doc is ProjectDocument;
        }
    }
}
