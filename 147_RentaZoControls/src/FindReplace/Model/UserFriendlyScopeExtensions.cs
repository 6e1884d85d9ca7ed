/*
 * Extension methods on UserFriendlyScopeNames: two resource-text lookups keyed by the member name
 * and three classifiers. The classifiers treat Selection specially, because a selection counts as
 * a TM or LiveDocs context only when the scope list passed in by the caller contains ActiveTM or
 * ActiveLiveDocs, so the same Selection value can classify differently from one context to
 * another.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Controls.FindReplace.Model
{
        public static class UserFriendlyScopeExtensions
        {
            public static string GetDisplayedName(this UserFriendlyScopeNames scope)
            {
                return RentaZoResourceManager.Instance.GetTrickyString(String.Format("Project.UserFriendlyScopeNames.{0}", scope));
            }

            public static string GetDisplayedSummary(this UserFriendlyScopeNames scope)
            {
                return RentaZoResourceManager.Instance.GetTrickyString(String.Format("QuickFind.Summary.SelectedScopes.{0}", scope));
            }

            /// <summary>
            /// Example: Selection with available scopes [AllDocuments, ActiveTM] gives true, while
            /// [AllDocuments] gives false. The list is read only when scope is Selection, so it may
            /// be null for other scopes but not for Selection.
            /// </summary>
            public static bool IsTMOrLiveDocsContext(this UserFriendlyScopeNames scope, List<UserFriendlyScopeNames> availableScopes)
            {
                return scope == UserFriendlyScopeNames.ActiveLiveDocs
                || scope == UserFriendlyScopeNames.ActiveTM
                || (scope == UserFriendlyScopeNames.Selection && (availableScopes.Contains(UserFriendlyScopeNames.ActiveLiveDocs) || availableScopes.Contains(UserFriendlyScopeNames.ActiveTM)));
            }

            /// <summary>
            /// The scopes over the project's documents and views (120's FindReplaceContextProvider
            /// offers them only while a project is open).
            /// </summary>
            public static bool IsProjectLevelScope(this UserFriendlyScopeNames scope)
            {
                // Every other member, including Selection, ActiveTM and ActiveLiveDocs, returns
                // false.
                switch (scope)
                {
                    case UserFriendlyScopeNames.AllDocuments:
                    case UserFriendlyScopeNames.SelectedDocuments:
                    case UserFriendlyScopeNames.OpenedDocuments:
                    case UserFriendlyScopeNames.AllViews:
                    case UserFriendlyScopeNames.SelectedViews:
                    case UserFriendlyScopeNames.OpenedViews:
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Narrower than IsTMOrLiveDocsContext: ActiveLiveDocs returns false, and Selection
            /// counts only when ActiveTM is available.
            /// </summary>
            public static bool IsTMContext(this UserFriendlyScopeNames scope, List<UserFriendlyScopeNames> availableScopes)
            {
                return scope == UserFriendlyScopeNames.ActiveTM
                || (scope == UserFriendlyScopeNames.Selection && availableScopes.Contains(UserFriendlyScopeNames.ActiveTM));
            }
        }
}
