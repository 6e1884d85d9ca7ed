/*
 * Decides for a group form whether a selection may add users to or remove users from the
 * in-country reviewers group, using the renderer for prompts. Adding needs the user's OK and then
 * only warns about users whose package workflow is not Online. Removing fetches the current
 * reviewer members from the security manager and asks only when some selected user is among them.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.Security;
using static RentaZo.Networking.Common.Security.Sid;

namespace RentaZo.Networking.Client.Security.InCountryReview.NewGroupForm {
    internal class IcrNewGroupFormUserHandler {
        IcrNewGroupFormMessageBoxRenderer renderer;

        public IcrNewGroupFormUserHandler(IcrNewGroupFormMessageBoxRenderer renderer) {
            this.renderer = renderer;
        }

        internal bool CanGainIcrMembership(UserInfoCollection usersOfGroup, UserInfoCollection selectedUserInfos) {
            // There is only one group for IC (built-in group named InCountryReviewers)
            if (!renderer.RenderAgreeToAddUsersToIcr(selectedUserInfos, usersOfGroup)) {
                return false;
            }
            
            // This warning does not block: the method still returns true when some selected users
            // lack Online workflow.
            List<UserInfo> usersWithNotOnlineWorkflow = selectedUserInfos
                .Where(user => user.PackageWorkflowType != UserPackageWorkflowType.Online)
                .ToList();
            if (usersWithNotOnlineWorkflow.Any()) {
                renderer.RenderOnlineWorkflowNeededForIcrs(usersWithNotOnlineWorkflow);
            }

            return true;
        }

        public bool CanLooseIcrMembership(ISecurityManager securityManager, UserInfoCollection usersOfGroup, UserInfoCollection selectedUserInfos) {
            Dictionary<UserInfo, bool> selectedUsersByFormerIcrMembership = new Dictionary<UserInfo, bool>();
            UserInfoCollection icrGroupUsers = securityManager.ListUsersOfGroup(BuiltInSids.InCountryReviewers);
            foreach (UserInfo selectedUserInfo in selectedUserInfos) {
                // Former membership is matched by Sid; Add throws if the selection holds the same
                // UserInfo twice, as judged by its equality.
                selectedUsersByFormerIcrMembership.Add(selectedUserInfo, icrGroupUsers.Any(icrUser => icrUser.Sid == selectedUserInfo.Sid));
            }

            if (selectedUsersByFormerIcrMembership.Values.Any(v => v)) {
                if (!renderer.RenderAgreeToExcludeUsersFromIcr(selectedUsersByFormerIcrMembership, usersOfGroup)) {
                    return false;
                }
            }

            return true;
        }
    }
}
