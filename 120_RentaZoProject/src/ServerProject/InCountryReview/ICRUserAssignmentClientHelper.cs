/*
 * Filters assignment changes down to those whose first member is one of a given set of ICR user
 * ids. It also shows the localized error boxes for three ICR assignment rules. Each message method
 * looks up a resource key and shows a modal box with the application name as caption and a stop
 * icon.
 */
using RentaZo.Common;
using RentaZo.Project.ProjectOperations.Assignment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.InCountryReview
{
    public class ICRUserAssignmentClientHelper
    {
        /// <summary>
        /// Holds the caller's set itself, so later changes to that set affect filtering.
        /// </summary>
        private readonly HashSet<Guid> _icrUserIds;

        public ICRUserAssignmentClientHelper(HashSet<Guid> icrUserIds)
        {
            _icrUserIds = icrUserIds;
        }

        public List<AssignmentItem> GetICRAssignmentChange(List<AssignmentItem> assignmentChanges)
        {
            // Only the first member is checked. Items with members [A, B] are dropped when only B
            // is an ICR user. An empty member list yields Guid.Empty, which matches only if the
            // set contains it. A null list argument makes Where throw.
            return assignmentChanges.Where(
                    rAi => rAi.MemberGuids != null && _icrUserIds.Contains(rAi.MemberGuids.FirstOrDefault()))
                .ToList();
        }

        public static void ShowMessageCannotAssignMoreThanOneICR(IWin32Window owner)
        {
            string content = Localize("ServerProject.UserAssignment.InCountryReview.DocCannotHaveMoreThanOneIcrAssignment");
            // Passing owner makes the box modal to that window.
            MessageBox.Show(owner, content, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static void ShowMessageDocHasAlreadyICRUser(IWin32Window owner)
        {
            string content = Localize("ServerProject.UserAssignment.InCountryReview.DocAlreadyHasIcrReviewer");
            MessageBox.Show(owner, content, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static void ShowMessageCannotAssignDivisionsFromMoreThanOneDocToICRAtOneTime(IWin32Window owner)
        {
            string content = Localize("ServerProject.UserAssignment.InCountryReview.CannotAssignDivisionsFromMoreThanOneDocToIcrUserAtOneTime");
            MessageBox.Show(owner, content, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Shared by all three message methods.
        /// </summary>
        private static string Localize(string key)
        {
            return RentaZoResourceManager.Instance.GetString(key);
        }
    }
}
