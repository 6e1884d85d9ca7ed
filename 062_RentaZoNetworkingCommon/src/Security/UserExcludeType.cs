using System;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>
    /// Flags combine, so the value 3 excludes both normal users and subvendor managers.
    /// </summary>
    [Flags]
    public enum UserExcludeType
    {
        /// <summary>
        /// No users are excluded.
        /// </summary>
        None = 0,
        /// <summary>
        /// Exclude rentaZo users.
        /// </summary>
        NormalUsers = 1,
        /// <summary>
        /// Exclude subvendor users.
        /// </summary>
        SubvendorManagers = 2,
    }
}
