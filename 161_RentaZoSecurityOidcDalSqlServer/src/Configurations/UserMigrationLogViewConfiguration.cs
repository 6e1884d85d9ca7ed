/*
 * Maps a read-only, keyless entity onto the "vUserMigrationLog" database view and lists each
 * property to be read from it.
 */
using RentaZo.Security.Oidc.Dal.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Configurations
{
    internal class UserMigrationLogViewConfiguration : IEntityTypeConfiguration<UserMigrationLogViewEntry>
    {
        private const string ViewName = "vUserMigrationLog";

        public void Configure(EntityTypeBuilder<UserMigrationLogViewEntry> builder)
        {
            // Keyless entities are never tracked and cannot be inserted, updated or deleted
            // through the context, so this mapping serves queries only.
            builder.HasNoKey().ToView(ViewName);

            // Each property maps by convention to a view column of the same name, so renaming a
            // column in the view breaks queries against it.
            builder.Property(t => t.SID);
            builder.Property(t => t.Timestamp);
            builder.Property(t => t.WinSID);
            builder.Property(t => t.OriginType);
            builder.Property(t => t.AccountOriginId);
            builder.Property(t => t.PasswordHash);
            builder.Property(t => t.PasswordExpiredNotifSent);
            builder.Property(t => t.PasswordHistory);
            builder.Property(t => t.PasswordModified);
            builder.Property(t => t.UpcomingPasswordExpiryNotifSent);
            builder.Property(t => t.LockoutCounter);
            builder.Property(t => t.LockedUntil);
        }
    }
}
