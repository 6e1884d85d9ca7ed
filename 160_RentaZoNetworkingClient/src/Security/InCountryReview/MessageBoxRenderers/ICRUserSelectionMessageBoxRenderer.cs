/*
 * Asks the user to confirm adding users to, or removing them from, the in-country reviewers group.
 * Each method first works out the user names that would actually change. If none would change, it
 * returns true without prompting. Otherwise it picks single-user or multiple-user wording, lists
 * the affected names for the multiple-user case, and returns whether OK was pressed. All texts
 * come from the shared resource manager through Localize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security.InCountryReview.MessageBoxRenderers
{
    /// <summary>
    /// ICR user selection message box renderer class definition.
    /// </summary>
    internal class ICRUserSelectionMessageBoxRenderer
    {
        /// <summary>
        /// Renders the agree to add users to ICR method.
        /// </summary>
        internal bool RenderAgreeToAddUsersToICR(
            IWin32Window owner,
            UserInfoCollection currentlySelectedUsers,
            UserInfoCollection alreadyMembersOfIcrGroup)
        {
            // Matching is by UserName string, and Except also drops duplicate names. Example:
            // selected a, b, c with b already a member gives a, c.
            string[] adding =
                currentlySelectedUsers
                    .Select(u => u.UserName)
                    .Except(
                        alreadyMembersOfIcrGroup
                            .Select(u => u.UserName))
                .ToArray();

            // Nothing new would be added, so consent is implied and no message box appears.
            if (!adding.Any())
            {
                return true;
            }
            else
            {
                string title;
                string body;

                // The wording follows how many users were selected, not how many are in adding.
                // Two selected users with one already a member therefore get the multiple-user
                // text listing one name.
                if (currentlySelectedUsers.Count == 1)
                {
                    title = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingSingleUserToInCountryReviewersGroup.Title");
                    body = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingSingleUserToInCountryReviewersGroup.Body");
                }
                else
                {
                    title = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingMultipleUserToInCountryReviewersGroup.Title");
                    string bodyStart = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingMultipleUserToInCountryReviewersGroup.Body.BeforeUsersListed");
                    string bodyEnd = Localize("Server.ServerAdministratorForm.NewGroupForm.AddingMultipleUserToInCountryReviewersGroup.Body.AfterUsersListed");

                    // The body is laid out as the opening text, then one name per line, then the
                    // closing text.
                    bodyStart += Environment.NewLine + string.Join(Environment.NewLine, adding);
                    body = bodyStart + Environment.NewLine + bodyEnd;                    
                }

                // Button2 makes Cancel the default, so pressing Enter does not agree; only OK
                // returns true.
                return MessageBox.Show(owner, body, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK;
            }
        }

        /// <summary>
        /// Renders the agree to exclude users from ICR method.
        /// </summary>
        internal bool RenderAgreeToExcludeUsersFromICR(
            IWin32Window owner,
            Dictionary<UserInfo, bool> currentlySelectedUsersByIcrMembership,
            UserInfoCollection alreadyMembersOfGroup)
        {
            // Keeps the names that are not in alreadyMembersOfGroup and whose dictionary value is
            // true. Example: a=true, b=false, c=true with member c: Except leaves a, b, and
            // Intersect with a, c leaves a.
            string[] excluding =
                currentlySelectedUsersByIcrMembership.Keys.Select(u => u.UserName)
                    .Except(
                        alreadyMembersOfGroup
                            .Select(u => u.UserName))
                        .Intersect(
                currentlySelectedUsersByIcrMembership
                    .Where(kv => kv.Value)
                        .Select(kv => kv.Key.UserName))
                .ToArray();

            // No qualifying user would be excluded, so the method agrees without asking.
            if (!excluding.Any())
            {
                return true;
            }
            else
            {
                string title;
                string body;

                // As with adding, singular or plural wording depends on the number of selected
                // users, not on the length of excluding.
                if (currentlySelectedUsersByIcrMembership.Keys.Count == 1)
                {
                    title = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeSingleUserFromInCountryReviewersGroup.Title");
                    body = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeSingleUserFromInCountryReviewersGroup.Body");
                }
                else
                {
                    title = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeMultipleUserFromInCountryReviewersGroup.Title");
                    string bodyStart = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeMultipleUserFromInCountryReviewersGroup.Body.BeforeUsersListed");
                    string bodyEnd = Localize("Server.ServerAdministratorForm.NewGroupForm.ExcludeMultipleUserFromInCountryReviewersGroup.Body.AfterUsersListed");

                    bodyStart += Environment.NewLine + string.Join(Environment.NewLine, excluding);
                    body = bodyStart + Environment.NewLine + bodyEnd;
                }

                // Only an explicit OK returns true; Cancel, the default button, returns false.
                return MessageBox.Show(owner, body, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK;
            }
        }

        private static string Localize(string key)
        {
            return RentaZoResourceManager.Instance.GetString(key);
        }
    }
}
