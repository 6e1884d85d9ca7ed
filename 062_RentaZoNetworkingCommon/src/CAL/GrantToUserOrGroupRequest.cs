using System;

namespace RentaZo.Networking.Common.CAL
{
    /// <summary>The users or groups GrantToUsersOrGroups grants a CAL permission to.</summary>
    [Serializable]
    public class GrantToUserOrGroupRequest
    {
        public Guid[] UsersGroupsSid;
        public int LicenseType;
        public DateTime? ExpirationDate;
        public bool AllowMultipleCopies;
    }
}
