using System;

namespace RentaZo.Networking.Common.CAL
{
    /// <summary>
    /// A licence permission granted to a user or group (the members the protobuf registration names;
    /// no caller reads them yet).
    /// </summary>
    [Serializable]
    public class UserGroupPermission
    {
        public int Id;
        public Guid UserGroupSid;
        public string UserGroupName;
        public bool IsUser;
        public bool AllowMultipleCopies;
        public int LicenseType;
        public DateTime? ExpirationDate;
    }
}
