/*
 * Holds JSON serializer options for login data, built once when the type initializes and shared by
 * every use within this class.
 */
using System.Text.Json;
using RentaZo.Security.Oidc.Dal.Contracts;
using RentaZo.Security.Oidc.Dal.SqlServer.Serialization;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Configurations
{
    public partial class LoginDataConfiguration : IEntityTypeConfiguration<LoginData>
    {
        private const string TableName = "Logins";

        private static readonly JsonSerializerOptions jsonSerializerOptions = GetOptions();

        private static JsonSerializerOptions GetOptions()
        {
            JsonSerializerOptions options = new JsonSerializerOptions();
            // Adds the converter's single shared Instance, and all other settings keep the
            // System.Text.Json defaults.
            options.Converters.Add(StringValuesJsonConverter.Instance);

            return options;
        }
    }
}
