using System;

namespace RentaZo.Security.Oidc.Dal.Contracts.Models
{
    /// <summary>
    /// One entry of a user's migration log (table UserMigrationLog, keyed by SID and Timestamp);
    /// the same columns as the view vUserMigrationLog returns.
    /// </summary>
    public class UserMigrationLogEntry
    {
        public Guid SID { get; set; }
        public DateTime Timestamp { get; set; }
        public string WinSID { get; set; }
        public byte? OriginType { get; set; }
        public int? AccountOriginId { get; set; }
        public string PasswordHash { get; set; }
        public bool? PasswordExpiredNotifSent { get; set; }
        public byte[] PasswordHistory { get; set; }
        public DateTime? PasswordModified { get; set; }
        public bool? UpcomingPasswordExpiryNotifSent { get; set; }
        public short? LockoutCounter { get; set; }
        public DateTime? LockedUntil { get; set; }
    }
}
