/*
 * Maps the find/replace scope names shown to users onto internal Scope values, and classifies
 * whether a name counts as project-level. ConvertToScope is many-to-one and throws
 * ArgumentOutOfRangeException for any unlisted value. IsProjectLevelScope returns false for an
 * unlisted value instead of throwing, so the two methods treat a newly added name differently. The
 * classification depends on the name only and not on the Scope it converts to.
 */
using RentaZo.Controls.FindReplace.Model;
using System;

namespace RentaZo.Project.LogicAndData.ScopeList
{
    public static class UserFriendlyScopeExtensions
    {
        public static Scope ConvertToScope(this UserFriendlyScopeNames scope)
        {
            switch (scope)
            {
                case UserFriendlyScopeNames.ProjectFiltered:
                    return Scope.PrjFiltered;
                case UserFriendlyScopeNames.LayoutTextboxes:
                    return Scope.Layout;
                case UserFriendlyScopeNames.ProjectAllLocations:
                    return Scope.PrjAllLocs;
                case UserFriendlyScopeNames.ProjectTranslations:
                    return Scope.PrjTranslations;
                case UserFriendlyScopeNames.OpenDocumentChecked:
                    return Scope.OpenChecked;
                case UserFriendlyScopeNames.ProjectSourceTexts:
                    return Scope.PrjSourceTexts;
                case UserFriendlyScopeNames.OpenDocumentAllLocations:
                    return Scope.OpenAllLocs;
                // Four names collapse to PrjCmt and two to OpenFiltered, so a Scope cannot be
                // turned back into a single name.
                case UserFriendlyScopeNames.ProjectComments:
                case UserFriendlyScopeNames.ProjectMetaData:
                case UserFriendlyScopeNames.AllCRsAllLocations:
                case UserFriendlyScopeNames.OpenCRsAllLocations:
                    return Scope.PrjCmt;
                case UserFriendlyScopeNames.OpenDocumentFiltered:
                case UserFriendlyScopeNames.AllCRsTranslations:
                    return Scope.OpenFiltered;
                case UserFriendlyScopeNames.OpenCRsTranslations:
                    return Scope.OpenCRsTranslations;
                default:
                    throw new ArgumentOutOfRangeException(nameof(scope), scope, null);
            }
        }

        /// <summary>
        /// ProjectFiltered is not listed, so it returns false through the default branch. The
        /// OpenDocument names and AllCRsTranslations return true.
        /// </summary>
        public static bool IsProjectLevelScope(this UserFriendlyScopeNames scope)
        {
            switch (scope)
            {
                case UserFriendlyScopeNames.LayoutTextboxes:
                case UserFriendlyScopeNames.ProjectTranslations:
                case UserFriendlyScopeNames.ProjectSourceTexts:
                case UserFriendlyScopeNames.ProjectComments:
                case UserFriendlyScopeNames.OpenDocumentFiltered:
                case UserFriendlyScopeNames.ProjectAllLocations:
                case UserFriendlyScopeNames.OpenDocumentChecked:
                case UserFriendlyScopeNames.OpenDocumentAllLocations:
                case UserFriendlyScopeNames.ProjectMetaData:
                case UserFriendlyScopeNames.AllCRsTranslations:
                    return true;
                // Of the CR names, only AllCRsTranslations counts as project-level.
                case UserFriendlyScopeNames.AllCRsAllLocations:
                case UserFriendlyScopeNames.OpenCRsAllLocations:
                case UserFriendlyScopeNames.OpenCRsTranslations:
                    return false;
                default:
                    return false;
            }
        }
    }
}
