/*
 * Builds seed templates for identity providers from JSON files embedded in this assembly. Each
 * template builder reads a pattern file and a parameters file through ReadEmbeddedFile. It keeps
 * the pattern as raw text and deserializes the parameters into a dictionary of descriptors keyed
 * by JSON property name. It then wraps both with a fixed name and display name.
 * GetParameterDescriptorHashCode gives a hash over a descriptor's main fields, and the builders
 * share no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using RentaZo.Security.Oidc.Dal.Contracts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Configurations
{
    public partial class IdProviderSettingsTemplateConfiguration : IEntityTypeConfiguration<IdProviderSettingsTemplate>
    {
        private const string TableName = "IDProviderSettingsTemplates";

        /// <summary>
        /// Only Name, DisplayName, ToolTip, Type and DefaultValue feed the hash, so descriptors
        /// equal in those five hash the same whatever else differs. The value changes between
        /// process runs because HashCode is seeded per process, so it must not be persisted.
        /// </summary>
        private static int GetParameterDescriptorHashCode(ParameterDescriptor parameterDescriptor)
        {
            return HashCode.Combine(parameterDescriptor.Name,
                parameterDescriptor.DisplayName,
                parameterDescriptor.ToolTip,
                parameterDescriptor.Type,
                parameterDescriptor.DefaultValue);
        }

        private static IdProviderSettingsTemplate GetOktaOrgAuthorizationServerTemplate()
        {
            var patternJson = ReadEmbeddedFile("OktaOrg.pattern.json");
            string parameters = ReadEmbeddedFile("OktaOrg.parameters.json");
            
            // Trailing commas are accepted, but property names match case-sensitively by default.
            // A JSON null literal yields a null dictionary rather than an exception, and malformed
            // JSON throws JsonException.
            var parameterDescriptors = JsonSerializer.Deserialize<Dictionary<string, ParameterDescriptor>>(parameters,  new JsonSerializerOptions()
            {
                AllowTrailingCommas = true
            });
            
            return new IdProviderSettingsTemplate
            {
                Name = "OktaOrgAuthServer",
                DisplayName = "Okta Org Authorization Server",
                Parameters = parameterDescriptors,
                Pattern = patternJson
            };
        }

        /// <summary>
        /// Uses the same read, deserialize and wrap steps as the builder above, with only the file
        /// prefix and the two names differing, and each builder below repeats them.
        /// </summary>
        private static IdProviderSettingsTemplate GetOktaCustomAuthServerTemplate()
        {
            var patternJson = ReadEmbeddedFile("OktaCustom.pattern.json");
            string parameters = ReadEmbeddedFile("OktaCustom.parameters.json");

            var parameterDescriptors = JsonSerializer.Deserialize<Dictionary<string, ParameterDescriptor>>(parameters,  new JsonSerializerOptions()
            {
                AllowTrailingCommas = true
            });
            
            return new IdProviderSettingsTemplate
            {
                Name = "OktaCustomAuthServer",
                DisplayName = "Okta Custom Authorization Server",
                Parameters = parameterDescriptors,
                Pattern = patternJson
            };
        }

        private static IdProviderSettingsTemplate GetAzureADTemplate()
        {
            var patternJson = ReadEmbeddedFile("AzureAD.pattern.json");
            var parameters = ReadEmbeddedFile("AzureAD.parameters.json");

            var parameterDescriptors = JsonSerializer.Deserialize<Dictionary<string, ParameterDescriptor>>(parameters,  new JsonSerializerOptions()
            {
                AllowTrailingCommas = true
            });

            return new IdProviderSettingsTemplate
            {
                Name = "AzureAD",
                DisplayName = "Azure Active Directory",
                Parameters = parameterDescriptors,
                Pattern = patternJson
            };
        }

        private static IdProviderSettingsTemplate GetMicrosoftTemplate()
        {
            var patternJson = ReadEmbeddedFile("Microsoft.pattern.json");
            var parameters = ReadEmbeddedFile("Microsoft.parameters.json");

            var parameterDescriptors = JsonSerializer.Deserialize<Dictionary<string, ParameterDescriptor>>(parameters,  new JsonSerializerOptions()
            {
                AllowTrailingCommas = true
            });

            return new IdProviderSettingsTemplate
            {
                Name = "Microsoft",
                DisplayName = "Microsoft",
                Parameters = parameterDescriptors,
                Pattern = patternJson
            };
        }
        
        private static IdProviderSettingsTemplate GetGoogleTemplate()
        {
            var patternJson = ReadEmbeddedFile("Google.pattern.json");
            var parameters = ReadEmbeddedFile("Google.parameters.json");

            var parameterDescriptors = JsonSerializer.Deserialize<Dictionary<string, ParameterDescriptor>>(parameters,  new JsonSerializerOptions()
            {
                AllowTrailingCommas = true
            });

            return new IdProviderSettingsTemplate
            {
                Name = "Google",
                DisplayName = "Google",
                Parameters = parameterDescriptors,
                Pattern = patternJson
            };
        }

        private static IdProviderSettingsTemplate GetOneLoginTemplate()
        {
            var patternJson = ReadEmbeddedFile("OneLogin.pattern.json");
            var parameters = ReadEmbeddedFile("OneLogin.parameters.json");

            var parameterDescriptors = JsonSerializer.Deserialize<Dictionary<string, ParameterDescriptor>>(parameters,  new JsonSerializerOptions()
            {
                AllowTrailingCommas = true
            });

            return new IdProviderSettingsTemplate
            {
                Name = "OneLogin",
                DisplayName = "OneLogin",
                Parameters = parameterDescriptors,
                Pattern = patternJson
            };
        }

        /// <summary>
        /// Resolves filename among this assembly's manifest resources under the Seeds namespace
        /// prefix. For "X.parameters.json" the lookup name is
        /// "RentaZo.Security.Oidc.Dal.SqlServer.Seeds.X.parameters.json", so each file must be
        /// embedded under exactly that name.
        /// </summary>
        private static string ReadEmbeddedFile(string filename)
        {
            var assembly = typeof(IdProviderSettingsTemplateConfiguration).Assembly;
            var resourceName = $"RentaZo.Security.Oidc.Dal.SqlServer.Seeds.{filename}";

            // GetManifestResourceStream returns null when no resource has that name, and the
            // StreamReader constructor then throws ArgumentNullException, so a missing seed file
            // fails here.
            using var stream = assembly.GetManifestResourceStream(resourceName);
            using var reader = new StreamReader(stream);
            // Reads the whole resource as one string, and both using declarations dispose the
            // reader and the stream when the method returns.
            return reader.ReadToEnd();
        }
    }
}
