namespace RentaZo.Networking.Common.Security
{
    /// <summary>
    /// Bits of UserInfo.Flags, at the positions 114's web user flags give the same settings (OnlineWorkflowDisabledFlag = 4,
    /// PackageWorkflowEnabledFlag = 8, UserIsServer2ServerConnectionChildUserFlag = 32).
    /// </summary>
    public static class UserFlags
    {
        public const short UF_DisablePackages = 4;
        public const short UF_OfflineWorkflowOnly = 8;
        public const short UF_IsServer2ServerConnectionUser = 32;
    }
}
