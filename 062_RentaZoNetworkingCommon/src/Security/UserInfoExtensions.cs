/*
 * Static helpers reading raw short user flags via BitFlagTool: one maps package bits to a
 * UserPackageWorkflowType, one tests the server-to-server user bit.
 */
using Bridarix.Utils;

namespace RentaZo.Networking.Common.Security
{
    public static class UserInfoExtensions
    {
        public static UserPackageWorkflowType GetPackageWorkflowType(short flags)
        {
            // Cases in order: packages not disabled with UF_OfflineWorkflowOnly gives Both,
            // packages not disabled alone gives Online, otherwise PackagesOnly whatever the
            // offline bit.
            if (BitFlagTool.IsFlagNotSet(flags, UserFlags.UF_DisablePackages) && BitFlagTool.IsFlagSet(flags, UserFlags.UF_OfflineWorkflowOnly))
                return UserPackageWorkflowType.Both;
            if (BitFlagTool.IsFlagNotSet(flags, UserFlags.UF_DisablePackages))
                return UserPackageWorkflowType.Online;
            return UserPackageWorkflowType.PackagesOnly;
        }

        /// <summary>
        /// A <see cref="UserInfo"/> class <see cref="UserInfo.Flags"/> property-eből származtatja,
        /// hogy a user server2server connection usere-e. Lásd <see cref="UserFlags.UF_IsServer2ServerConnectionUser"/>
        /// </summary>
        public static bool IsServer2ServerConnectionUser_FromFlags(short flags)
        {
            return BitFlagTool.IsFlagSet(flags, UserFlags.UF_IsServer2ServerConnectionUser);
        }

    }
}
