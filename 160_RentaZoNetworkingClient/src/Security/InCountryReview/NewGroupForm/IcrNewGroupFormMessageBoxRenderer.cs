/*
 * Builds and shows the confirmation and warning dialogs a group form needs when users join or
 * leave the in-country reviewers group. Each confirm method first works out the usernames the
 * change really affects. If that list is empty, it returns true without showing anything.
 * Otherwise it shows an OK/Cancel question owned by the form, with Cancel as the default, and
 * returns true only on OK. Texts come from resource keys in single-user and multi-user variants,
 * and the multi-user body lists the affected names one per line between two localized parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security.InCountryReview.NewGroupForm {
    internal class IcrNewGroupFormMessageBoxRenderer {
        /// <summary>
        /// Form that owns every dialog shown here, so each box is modal to it.
        /// </summary>
        RentaZo.Networking.Client.Security.NewGroupForm owner;

        public IcrNewGroupFormMessageBoxRenderer(RentaZo.Networking.Client.Security.NewGroupForm owner) {
            this.owner = owner;
        }

        internal bool RenderAgreeToAddUsersToIcr(UserInfoCollection currentlySelectedUsers, UserInfoCollection alreadyMembersOfIcrGroup) {
            // Selected usernames that are not yet members; Except compares names as strings and
            // also drops duplicates, e.g. selected {a, b, b} minus members {a} gives {b}.
            string[] currentlySelectedButNotMemberOfIcrUsernames = currentlySelectedUsers
                .Select(u => u.UserName)
                .Except(
                    alreadyMembersOfIcrGroup
                        .Select(u => u.UserName))
                .ToArray();

            if (!currentlySelectedButNotMemberOfIcrUsernames.Any()) {
                return true;
            }

            string title;
            string body;
            // The variant is chosen by the count of all selected users, not the affected ones:
            // with three selected of whom two are already members, the multi-user text lists just
            // one name.
            if (currentlySelectedUsers.Count == 1) {
                title = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingSingleUserToInCountryReviewersGroup.Title");
                body = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingSingleUserToInCountryReviewersGroup.Body");
            }
            else {
                title = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingMultipleUserToInCountryReviewersGroup.Title");
                string bodyFirstPart = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingMultipleUserToInCountryReviewersGroup.Body.BeforeUsersListed");
                string bodyLastPart = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingMultipleUserToInCountryReviewersGroup.Body.AfterUsersListed");
                bodyFirstPart += Environment.NewLine + string.Join(Environment.NewLine, currentlySelectedButNotMemberOfIcrUsernames);
                body = bodyFirstPart + Environment.NewLine + bodyLastPart;
            }

            // Button2 (Cancel) is the default, so pressing Enter declines.
            return System.Windows.Forms.MessageBox.Show(owner, body, title,
                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK;
        }

        internal bool RenderAgreeToExcludeUsersFromIcr(Dictionary<UserInfo, bool> currentlySelectedUsersByIcrMembership, UserInfoCollection alreadyMembersOfGroup) {
            // Names of selected users that are not already in the group and whose dictionary value
            // is true, e.g. {a:true, b:false, c:true} with members {c} gives {a}.
            string[] currentlySelectedIcrUserNames = currentlySelectedUsersByIcrMembership
                .Select(u => u.Key.UserName)
                .Except(
                    alreadyMembersOfGroup
                        .Select(u => u.UserName))
                .Intersect(
                    currentlySelectedUsersByIcrMembership
                        .Where(kv => kv.Value)
                        .Select(kv => kv.Key.UserName))
                .ToArray();

            if (!currentlySelectedIcrUserNames.Any()) {
                return true;
            }

            string title;
            string body;
            // As with adding, the choice between single and multiple text depends on how many
            // users are in the dictionary, not on how many names were found.
            if (currentlySelectedUsersByIcrMembership.Keys.Count == 1) {
                title = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeSingleUserFromInCountryReviewersGroup.Title");
                body = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeSingleUserFromInCountryReviewersGroup.Body");
            }
            else {
                title = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeMultipleUserFromInCountryReviewersGroup.Title");
                string bodyFirstPart = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeMultipleUserFromInCountryReviewersGroup.Body.BeforeUsersListed");
                string bodyLastPart = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeMultipleUserFromInCountryReviewersGroup.Body.AfterUsersListed");
                bodyFirstPart += Environment.NewLine + string.Join(Environment.NewLine, currentlySelectedIcrUserNames);
                body = bodyFirstPart + Environment.NewLine + bodyLastPart;
            }

            return System.Windows.Forms.MessageBox.Show(owner, body, title,
                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Always shows the warning, because the caller decides when to call it; an empty list
        /// still shows the body followed by a blank line.
        /// </summary>
        internal void RenderOnlineWorkflowNeededForIcrs(List<UserInfo> usersWithNotOnlineWorkflow) {
            string[] usersWithNotOnlineWorkflowUserNames = usersWithNotOnlineWorkflow
                .Select(u => u.UserName)
                .ToArray();

            string title = Localize("Server.ServerAdministratorForm.NewGroupForm.OnlineWorkflowNeededForInCountryReviewers.Title");
            string body = Localize("Server.ServerAdministratorForm.NewGroupForm.OnlineWorkflowNeededForInCountryReviewers.Body");
            body += Environment.NewLine + string.Join(Environment.NewLine, usersWithNotOnlineWorkflowUserNames);

            // OK is the only button, so nothing is returned, and the caller carries on once the
            // box closes.
            System.Windows.Forms.MessageBox.Show(owner, body, title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        static string Localize(string key) {
            return RentaZoResourceManager.Instance.GetString(key);
        }
    }
}
