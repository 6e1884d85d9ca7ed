using System;

namespace RentaZo.Security.Server {

    public class UserObjectPermission {
        public readonly int Permission;
        public readonly DateTime? ExpirationDate;
        public readonly DateTime QueryTime;

        public DateTime LastAccessTime { get; private set; }

        public UserObjectPermission(int permissionId, DateTime? expirationDate) {
            Permission = permissionId;
            ExpirationDate = expirationDate;
            // Both times are set from the same UtcNow reading, so they are equal at creation.
            QueryTime = LastAccessTime = DateTime.UtcNow;
        }

        /// <summary>
        /// True if the permission's expiration date is before today, false otherwise or if expiration date is null.
        /// The application is periodically cleaned up from expired permissions.
        /// There might be permissions in the table that are already meant to expire by today, but have not been swept from the table yet.
        /// If this this returns true then the permission has definitely expired; if otherwise then the permission might or might not be currently valid.
        /// </summary>
        public bool IsPermissionExpired {
            get {
                if (ExpirationDate == null)
                    return false;
                var expirationDate = ExpirationDate;
                // Compared with the local date at midnight, so an expiration date earlier today is
                // not yet expired; a date from yesterday is.
                var todayMidnight = DateTime.Today;
                if (expirationDate != null) {
                    return expirationDate.GetValueOrDefault() < todayMidnight;
                }
                else {
                    return false;
                }
            }
        }

        public void UpdateLastAccessTime() {
            LastAccessTime = DateTime.UtcNow;
        }


        public override string ToString() {
            // A null expiration date prints as "<null>".
            return $"permissionId: {this.Permission}, expirationDate: {(ExpirationDate == null ? "<null>" : ExpirationDate?.ToString())}";
        }
    }
} // ns RentaZo.Security.Server
