/*
 * Maps provider settings rows to the "IDProviderSettings" table, one row per name, with the
 * settings held as one required unbounded text column.
 */
using RentaZo.Security.Oidc.Dal.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Configurations
{
    public class IdProviderSettingsConfiguration : IEntityTypeConfiguration<IdProviderSettingsRaw>
    {
        private const string TableName = "IDProviderSettings";

        public void Configure(EntityTypeBuilder<IdProviderSettingsRaw> builder)
        {
            builder.ToTable(TableName);

            builder.Property(t => t.Name).IsRequired().HasMaxLength(128);
            builder.Property(t => t.Settings).IsRequired().HasColumnType("nvarchar(max)");

            // Name is the primary key, so a second row with the same name is rejected, and its
            // 128-character limit also bounds the key column.
            builder.HasKey(t => t.Name);
        }
    }
}
