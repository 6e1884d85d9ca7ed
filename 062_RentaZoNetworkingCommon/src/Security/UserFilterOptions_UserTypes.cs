/*
 * Bit flags choosing which kinds of user a filter includes. AllNonDeleted is 2 | 4 | 8 = 14, which
 * leaves out Deleted (1).
 */
using System;

namespace RentaZo.Networking.Common.Security
{
    [Flags]
    public enum UserFilterOptions_UserTypes
    {
        Deleted = 1,

        NormalUsers_NonSubvendorNonServer2Server = 2,

        SubvendorManagers = 4,

        Server2ServerConnectionUsers = 8,

        AllNonDeleted = NormalUsers_NonSubvendorNonServer2Server | SubvendorManagers | Server2ServerConnectionUsers,
    }
}
