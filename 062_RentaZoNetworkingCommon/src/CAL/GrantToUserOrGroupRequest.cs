using System;

namespace RentaZo.Networking.Common.CAL
{
    /// <summary>The users or groups GrantToUsersOrGroups grants a CAL permission to.</summary>
    [Serializable]
    public class GrantToUserOrGroupRequest
    {
    }
}
