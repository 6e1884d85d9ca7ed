/*
 * Handles a user form's group changes that involve the in-country reviewers group. The check
 * methods return whether a change may go ahead, asking through the renderer. The build methods
 * return a new group list and leave the input collection unchanged.
 */
using System.Linq;
using RentaZo.Networking.Common.Security;
using static RentaZo.Networking.Common.Security.Sid;

namespace RentaZo.Networking.Client.Security.InCountryReview.NewUserForm {
    internal class IcrNewUserFormGroupHandler {
        IcrNewUserFormMessageBoxRenderer renderer;

        public IcrNewUserFormGroupHandler(IcrNewUserFormMessageBoxRenderer renderer) {
            this.renderer = renderer;
        }

        internal bool CanGainIcrMembership(GroupInfoCollection groupsOfUser, UserInfo userInfo) {
            // A user without Online package workflow can never join: the warning is shown and
            // false is returned, with no way to override it.
            if (userInfo.PackageWorkflowType != UserPackageWorkflowType.Online) {
                renderer.RenderOnlineWorkflowNeededForIcr();
                return false;
            }

            // Confirmation is asked only when the user already has another built-in group, because
            // GainIcrMembership drops existing built-in groups.
            if (groupsOfUser.Any(g => g.IsBuiltIn && g.Sid != BuiltInSids.InCountryReviewers)) {
                return renderer.RenderAgreeToAddUserToIcr();
            }

            return true;
        }

        internal GroupInfoCollection GainIcrMembership(GroupInfoCollection groupsOfUser, GroupInfoCollection selectedGroupInfos) {
            GroupInfoCollection result = new GroupInfoCollection();

            // keep user-defined groups of the user
            foreach (GroupInfo groupOfUser in groupsOfUser.Where(g => !g.IsBuiltIn)) {
                result.Add(groupOfUser);
            }

            // keep user-selected groups, except the non-icr-built-in ones
            foreach (var selectedGroupInfo in selectedGroupInfos.Where(selectedGroupInfo => selectedGroupInfo.Sid == BuiltInSids.InCountryReviewers || !selectedGroupInfo.IsBuiltIn)) {
                result.Add(selectedGroupInfo);
            }

            return result;
        }

        internal bool CanLooseIcrMembership() {
            if (!renderer.RenderAgreeToExcludeUserFromIcr()) {
                return false;
            }
            return true;
        }

        internal GroupInfoCollection LooseIcrMemberhsip(GroupInfoCollection groupsOfUser) {
            GroupInfoCollection result = new GroupInfoCollection();

            foreach (var groupOfUser in groupsOfUser) {
                result.Add(groupOfUser);
            }

            // All groups are copied first, so removing the reviewer group by Sid leaves
            // groupsOfUser untouched; if the user is not a member, the copy comes back whole.
            result.RemoveBySID(BuiltInSids.InCountryReviewers);

            return result;
        }
    }
}
