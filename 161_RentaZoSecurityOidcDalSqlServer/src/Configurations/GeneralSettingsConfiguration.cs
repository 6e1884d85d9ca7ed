/*
 * Maps the Settings entity to a "Settings" table of key/value pairs, with a required key of at
 * most 255 characters and required unbounded text as the value.
 */
using RentaZo.Security.Oidc.Dal.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Configurations
{
    public class GeneralSettingsConfiguration : IEntityTypeConfiguration<Settings>
    {
        private const string TableName = "Settings";

        public void Configure(EntityTypeBuilder<Settings> builder)
        {
            builder.ToTable(TableName);

            builder.Property(t => t.Key).IsRequired().HasMaxLength(255);
            builder.Property(t => t.Value).IsRequired().HasColumnType("nvarchar(max)");

            // The key is also the primary key, so each key can be stored only once.
            builder.HasKey(t => t.Key);
        }
    }
}
