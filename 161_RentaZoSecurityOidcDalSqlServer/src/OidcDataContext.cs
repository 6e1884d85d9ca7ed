using Microsoft.EntityFrameworkCore;
using RentaZo.Security.Oidc.Dal.Contracts;
using RentaZo.Security.Oidc.Dal.Contracts.Models;
using RentaZo.Security.Oidc.Dal.SqlServer.Models;

namespace RentaZo.Security.Oidc.Dal.SqlServer
{
    /// <summary>
    /// The OIDC data context: its tables live in the oidc schema; each table's shape is set by its
    /// configuration in Configurations.
    /// </summary>
    public class OidcDataContext : DbContext
    {
        public const string Schema = "oidc";

        public OidcDataContext(DbContextOptions<OidcDataContext> options)
            : base(options)
        {
        }

        public DbSet<IdProviderSettingsRaw> IdProviderSettings { get; set; }

        public DbSet<IdProviderSettingsTemplate> IdProviderSettingsTemplates { get; set; }

        public DbSet<LoginData> Logins { get; set; }

        public DbSet<Settings> Settings { get; set; }

        public DbSet<UserMigrationLogEntry> UserMigrationLog { get; set; }

        public DbSet<UserMigrationLogViewEntry> UserMigrationLogView { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema(Schema);
            modelBuilder.ApplyConfigurationsFromAssembly(typeof(OidcDataContext).Assembly);
        }
    }
}
