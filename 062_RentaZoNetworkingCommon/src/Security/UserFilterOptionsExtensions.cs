/*
 * Turns UserFilterOptions into the auth contract's filters: included user types become excluded
 * ones, and Deleted widens the status set. A null filterOptions throws NullReferenceException.
 */
using RentaZo.Security.AuthContract;

namespace RentaZo.Networking.Common.Security
{
    public static class UserFilterOptionsExtensions
    {
        public static UserExcludeType ConvertToUserExcludeTypeFilter(this UserFilterOptions filterOptions)
        {
            // Each user type absent from UserTypes sets its exclude bit; HasFlag requires all bits
            // of the tested value.
            UserExcludeType userExcludeType = UserExcludeType.None;
            if (!filterOptions.UserTypes.HasFlag(UserFilterOptions_UserTypes.SubvendorManagers))
            {
                userExcludeType |= UserExcludeType.SubvendorManagers;
            }

            if (!filterOptions.UserTypes.HasFlag(UserFilterOptions_UserTypes.NormalUsers_NonSubvendorNonServer2Server))
            {
                userExcludeType |= UserExcludeType.NormalUsers;
            }

            return userExcludeType;
        }

        public static UserStatus ConvertToUserStatusFilter(this UserFilterOptions filterOptions)
        {
            // Normal and LockedOut users are always included; Deactivated is added only when
            // UserTypes has the Deleted flag.
            UserStatus userStatus = UserStatus.Normal | UserStatus.LockedOut;

            if (filterOptions.UserTypes.HasFlag(UserFilterOptions_UserTypes.Deleted))
            {
                userStatus |= UserStatus.Deactivated;
            }

            return userStatus;
        }
    }
}
