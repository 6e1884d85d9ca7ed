using System.Collections.Generic;
using System.Text.Json;
using RentaZo.Security.Oidc.Dal.Contracts;
using RentaZo.Security.Oidc.Dal.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Primitives;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Configurations
{
    /// <summary>
    /// The Logins table as the model snapshot holds it: a login belongs to an identity provider
    /// (deleted with it); its claims are stored as JSON through the shared options.
    /// </summary>
    public partial class LoginDataConfiguration : IEntityTypeConfiguration<LoginData>
    {
        public void Configure(EntityTypeBuilder<LoginData> builder)
        {
            builder.ToTable(TableName);

            builder.Property(t => t.IdHash).HasMaxLength(255);
            builder.Property(t => t.IdProvider).IsRequired().HasMaxLength(128);
            builder.Property(t => t.Subject).HasMaxLength(255);
            builder.Property(t => t.IdToken).HasColumnType("nvarchar(max)");
            builder.Property(t => t.UserClaims)
                .HasColumnType("nvarchar(max)")
                .HasConversion(
                    claims => JsonSerializer.Serialize(claims, jsonSerializerOptions),
                    json => JsonSerializer.Deserialize<Dictionary<string, StringValues>>(json, jsonSerializerOptions));
            builder.Property(t => t.LoginStatus);
            builder.Property(t => t.ExpireOn);
            builder.Property(t => t.Timestamp)
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            builder.HasKey(t => t.IdHash);
            builder.HasIndex(t => t.IdProvider);

            builder.HasOne<IdProviderSettingsRaw>()
                .WithMany()
                .HasForeignKey(t => t.IdProvider)
                .OnDelete(DeleteBehavior.Cascade)
                .IsRequired();
        }
    }
}
