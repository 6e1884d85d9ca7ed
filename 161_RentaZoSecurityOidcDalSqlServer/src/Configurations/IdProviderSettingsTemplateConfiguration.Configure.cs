using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using RentaZo.Security.Oidc.Dal.Contracts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Configurations
{
    /// <summary>
    /// The table's shape (as the model snapshot holds it) and its seed: the built-in templates.
    /// The parameter descriptors are stored as one JSON text; a descriptor without a default value
    /// leaves it out.
    /// </summary>
    public partial class IdProviderSettingsTemplateConfiguration
    {
        private static readonly JsonSerializerOptions parametersSerializerOptions = new JsonSerializerOptions
        {
            IgnoreNullValues = true
        };

        public void Configure(EntityTypeBuilder<IdProviderSettingsTemplate> builder)
        {
            builder.ToTable(TableName);

            builder.Property(t => t.Name).HasMaxLength(128);
            builder.Property(t => t.DisplayName).IsRequired().HasMaxLength(255);
            builder.Property(t => t.Pattern).IsRequired().HasColumnType("nvarchar(max)");
            builder.Property(t => t.Parameters)
                .HasColumnType("nvarchar(max)")
                .HasConversion(
                    parameters => JsonSerializer.Serialize(parameters, parametersSerializerOptions),
                    json => JsonSerializer.Deserialize<Dictionary<string, ParameterDescriptor>>(json, parametersSerializerOptions))
                .Metadata.SetValueComparer(new ValueComparer<Dictionary<string, ParameterDescriptor>>(
                    (a, b) => a == b || (a != null && b != null && a.Count == b.Count &&
                        a.All(pair => b.ContainsKey(pair.Key) &&
                            GetParameterDescriptorHashCode(pair.Value) == GetParameterDescriptorHashCode(b[pair.Key]))),
                    parameters => parameters == null ? 0 :
                        parameters.Aggregate(0, (hash, pair) => hash ^ pair.Key.GetHashCode() ^ GetParameterDescriptorHashCode(pair.Value)),
                    parameters => parameters == null ? null :
                        JsonSerializer.Deserialize<Dictionary<string, ParameterDescriptor>>(
                            JsonSerializer.Serialize(parameters, parametersSerializerOptions), parametersSerializerOptions)));

            builder.HasKey(t => t.Name);

            builder.HasData(
                GetAzureADTemplate(),
                GetOktaCustomAuthServerTemplate(),
                GetOktaOrgAuthorizationServerTemplate(),
                GetMicrosoftTemplate(),
                GetGoogleTemplate(),
                GetOneLoginTemplate());
        }
    }
}
