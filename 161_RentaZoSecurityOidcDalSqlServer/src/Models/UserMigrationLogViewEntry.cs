using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Models
{
    /// <summary>
    /// === This class mirrors upsert_authuser's TYPE MigrationRecord AS TABLE structure ===
    /// </summary>
    public class UserMigrationLogViewEntry
    {
        /// <summary>PrimaryKey</summary>
        public Guid SID { get; set; }
        public DateTime Timestamp { get; set; }

        public string WinSID { get; set; }


        public byte? OriginType { get; set; }
        public int? AccountOriginId { get; set; }
        public string PasswordHash { get; set; }
        /// <summary>
        /// Nullable, because the view can return NULL here.
        /// </summary>
        public bool? PasswordExpiredNotifSent { get; set; }      // sp_users_buildlist requires this field and POPULATE_PASSWORD_EXPIRED_NOTIF_SENT, otherwise its NULL -> DBNull
        /// <summary>
        /// Raw bytes, with no format applied at this layer.
        /// </summary>
        public byte[] PasswordHistory { get; set; }
        public DateTime? PasswordModified { get; set; }
        public bool? UpcomingPasswordExpiryNotifSent { get; set; }       // sp_users_buildlist requires this field and POPULATE_UPCOMING_PASSWORD_EXPIRY_NOTIF_SENT, otherwise its NULL -> DBNull
        public short? LockoutCounter { get; set; }
        public DateTime? LockedUntil { get; set; }

    }
    /// <summary>
    /// A set of all Identity Provider configurations regardless of their type.
    /// </summary>
    public class IdProviderSettingsRaw
    {
        public string Name { get; set; }

        /// <summary>
        /// This is an untyped serialized JSON of Identity Provider configuration.
        /// Type of provider can be determined by looking at the Name column.
        /// </summary>
        public string Settings { get; set; }
    }

    /// <summary>
    /// Generic key-value pairs. Value is stored as plain text.
    /// </summary>
    public class Settings
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
