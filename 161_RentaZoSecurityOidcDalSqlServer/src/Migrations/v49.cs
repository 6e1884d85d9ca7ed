/*
 * Describes, for Entity Framework Core, the SQL Server model of the OIDC data context as it stands
 * after one migration whose Up and Down steps are empty. BuildTargetModel declares five tables in
 * the oidc schema: ID provider setting templates with six seeded rows, stored provider settings,
 * logins, user migration log entries and key/value settings. Logins reference provider settings by
 * provider name through a required foreign key with cascade delete, so a provider settings row
 * must exist before any login that names it is saved. Each template row pairs a Parameters JSON
 * that describes user inputs with a Pattern JSON whose {Key} placeholders use the same keys.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using RentaZo.Security.Oidc.Dal.Contracts;
using RentaZo.Security.Oidc.Dal.SqlServer;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{
    /// <summary>
    /// Binds the migration to OidcDataContext, so the EF tools apply it only for that context; the
    /// id string in the Migration attribute decides where it sorts among that context's migrations.
    /// </summary>
    [DbContext(typeof(OidcDataContext))]
    [Migration("20210730101559_v49")]
    public class v49 : Migration
    {
        /// <summary>
        /// Holds no operations, so applying this migration runs no DDL and no seed statements; EF
        /// only records its id in the migrations history table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Also empty, so reverting this migration leaves schema and data as they are and only
        /// removes its history entry.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Supplies the full model after this migration; EF takes it as the snapshot to compare
        /// against when it works out the operations of later migrations. Editing it changes what
        /// those comparisons start from, not the database itself.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Puts every table below in the oidc schema; 128 is SQL Server's identifier length
            // limit. The identity strategy would only affect generated numeric keys, while every
            // key declared here is a string or a Guid plus DateTime pair.
            modelBuilder
                .HasDefaultSchema("oidc")
                .HasAnnotation("ProductVersion", "3.1.8")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Holds one template per kind of ID provider, keyed by Name. Entity types are named by
            // string throughout, so this snapshot stays readable even if the CLR types are later
            // renamed or moved.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate", b =>
            {
                // Capped at 128 characters, the same width used for IDProviderSettings.Name and
                // Logins.IdProvider.
                b.Property<string>("Name")
                    .HasColumnType("nvarchar(128)")
                    .HasMaxLength(128);

                // Required, so a template row cannot be saved without a label; every seeded label
                // is well under 255 characters.
                b.Property<string>("DisplayName")
                    .IsRequired()
                    .HasColumnType("nvarchar(255)")
                    .HasMaxLength(255);

                // Optional JSON object keyed by input name; each entry holds a name, display name,
                // tooltip, type code and default value, and its keys match the {Key} placeholders
                // that appear in Pattern.
                b.Property<string>("Parameters")
                    .HasColumnType("nvarchar(max)");

                // Required JSON template for a provider's settings. One placeholder such as
                // {Tenant} or {OktaDomain} can appear in several endpoint entries, so a single
                // input fills all of them. {Scope} is the only placeholder written without quotes,
                // so the text put in its place must already be a JSON array, as every seeded Scope
                // default is.
                b.Property<string>("Pattern")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                // Name is the key, so HasData below matches seed rows by Name; renaming a seeded
                // Name in a later model shows up as one deleted row plus one inserted row.
                b.HasKey("Name");

                // Maps to IDProviderSettingsTemplates; raw SQL must use this table name, not the
                // entity name.
                b.ToTable("IDProviderSettingsTemplates");

                // Seeds six templates. AzureAD takes Tenant, OktaCustomAuthServer takes OktaDomain
                // and AuthServerId, OktaOrgAuthServer takes OktaOrg and OneLogin takes TenantId,
                // while Microsoft and Google use fixed endpoints and need only the shared client
                // inputs. Scope defaults list six scopes for the first four rows, five for Google,
                // which drops offline_access, and four for OneLogin, which also has no
                // ButtonTextColor input or placeholder. ClaimMap maps UserName to unique_name for
                // AzureAD, to email for Google and to preferred_username for the rest.
                b.HasData(
                    new
                    {
                        Name = "AzureAD",
                        DisplayName = "Azure Active Directory",
                        Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-azure.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""Tenant"":{""Name"":""Tenant"",""DisplayName"":""Tenant ID"",""ToolTip"":""Your Microsoft Azure tenant."",""Type"":0,""DefaultValue"":null},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022, \u0022offline_access\u0022]""}}",
                        Pattern = @"{
  ""Name"": ""{Name}"",
  ""DisplayName"": ""{DisplayName}"",
  ""ButtonIconUrl"": ""{ButtonIconUrl}"",
  ""ButtonBackgroundColor"": ""{ButtonBackgroundColor}"",
  ""ButtonTextColor"": ""{ButtonTextColor}"",
  ""MetadataEndpointUri"": ""https://login.microsoftonline.com/{Tenant}/v2.0/.well-known/openid-configuration"",
  ""Origin"": ""https://login.microsoftonline.com/{Tenant}/oauth2/v2.0"",
  ""Audience"": ""{ClientId}"",
  ""Issuer"": ""https://sts.windows.net/{Tenant}/"",
  ""SigningAlgorithm"": ""RS256"",
  ""ValidateLifetime"": true,
  ""ValidateTokenAtAppServer"": true,
  ""Options"": {
    ""Authority"": ""https://login.microsoftonline.com/{Tenant}"",
    ""ClientId"": ""{ClientId}"",
    ""ClientSecret"": ""{ClientSecret}"",
    ""CallbackPath"": ""{CallbackPath}"",
    ""Prompt"": ""login"",
    ""RefreshOnIssuerKeyNotFound"": true,
    ""GetClaimsFromUserInfoEndpoint"": true,
    ""RequireHttpsMetadata"": true,
    ""UseTokenLifetime"": true,
    ""Scope"": {Scope},
    ""UsePkce"": false
  },
  ""ClaimMap"": {
    ""UserName"": ""unique_name"",
    ""FullName"": ""name"",
    ""Address"": ""address"",
    ""EmailAddress"": ""email"",
    ""PhoneNumber"": ""phone_number""
  }
}"
                    },
                    new
                    {
                        Name = "OktaCustomAuthServer",
                        DisplayName = "Okta Custom Authorization Server",
                        Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-okta.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""OktaDomain"":{""Name"":""OktaDomain"",""DisplayName"":""Okta domain"",""ToolTip"":""Your Okta domain."",""Type"":0,""DefaultValue"":null},""AuthServerId"":{""Name"":""AuthServerId"",""DisplayName"":""Authorization server ID"",""ToolTip"":""Your Okta authorization server\u0027s ID. Use \u0022default\u0022 for the default authorization server"",""Type"":0,""DefaultValue"":null},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022, \u0022offline_access\u0022]""}}",
                        Pattern = @"{
  ""Name"": ""{Name}"",
  ""DisplayName"": ""{DisplayName}"",
  ""ButtonIconUrl"": ""{ButtonIconUrl}"",
  ""ButtonBackgroundColor"": ""{ButtonBackgroundColor}"",
  ""ButtonTextColor"": ""{ButtonTextColor}"",
  ""MetadataEndpointUri"": ""https://{OktaDomain}/oauth2/{AuthServerId}/.well-known/oauth-authorization-server"",
  ""Origin"": ""https://{OktaDomain}/oauth2/{AuthServerId}"",
  ""Audience"": ""{ClientId}"",
  ""Issuer"": ""https://{OktaDomain}/oauth2/{AuthServerId}"",
  ""SigningAlgorithm"": ""RS256"",
  ""ValidateLifetime"": true,
  ""ValidateTokenAtAppServer"": true,
  ""Options"": {
    ""Authority"": ""https://{OktaDomain}/oauth2/{AuthServerId}"",
    ""ClientId"": ""{ClientId}"",
    ""ClientSecret"": ""{ClientSecret}"",
    ""CallbackPath"": ""{CallbackPath}"",
    ""Prompt"": ""login"",
    ""RefreshOnIssuerKeyNotFound"": true,
    ""GetClaimsFromUserInfoEndpoint"": true,
    ""RequireHttpsMetadata"": true,
    ""UseTokenLifetime"": true,
    ""Scope"": {Scope},
    ""UsePkce"": false
  },
  ""ClaimMap"": {
    ""UserName"": ""preferred_username"",
    ""FullName"": ""name"",
    ""Address"": ""address"",
    ""EmailAddress"": ""email"",
    ""PhoneNumber"": ""phone_number""
  }
}"
                    },
                    new
                    {
                        Name = "OktaOrgAuthServer",
                        DisplayName = "Okta Org Authorization Server",
                        Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-okta.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""OktaOrg"":{""Name"":""OktaOrg"",""DisplayName"":""Okta org"",""ToolTip"":"" Your Okta organization\u0027s base URL (without http://)."",""Type"":0,""DefaultValue"":null},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022, \u0022offline_access\u0022]""}}",
                        Pattern = @"{
  ""Name"": ""{Name}"",
  ""DisplayName"": ""{DisplayName}"",
  ""ButtonIconUrl"": ""{ButtonIconUrl}"",
  ""ButtonBackgroundColor"": ""{ButtonBackgroundColor}"",
  ""ButtonTextColor"": ""{ButtonTextColor}"",
  ""MetadataEndpointUri"": ""https://{OktaOrg}/.well-known/oauth-authorization-server"",
  ""Origin"": ""https://{OktaOrg}"",
  ""Audience"": ""{ClientId}"",
  ""Issuer"": ""https://{OktaOrg}"",
  ""SigningAlgorithm"": ""RS256"",
  ""ValidateLifetime"": true,
  ""ValidateTokenAtAppServer"": true,
  ""Options"": {
    ""Authority"": ""https://{OktaOrg}}"",
    ""ClientId"": ""{ClientId}"",
    ""ClientSecret"": ""{ClientSecret}"",
    ""CallbackPath"": ""{CallbackPath}"",
    ""Prompt"": ""login"",
    ""RefreshOnIssuerKeyNotFound"": true,
    ""GetClaimsFromUserInfoEndpoint"": true,
    ""RequireHttpsMetadata"": true,
    ""UseTokenLifetime"": true,
    ""Scope"": {Scope},
    ""UsePkce"": false
  },
  ""ClaimMap"": {
    ""UserName"": ""preferred_username"",
    ""FullName"": ""name"",
    ""Address"": ""address"",
    ""EmailAddress"": ""email"",
    ""PhoneNumber"": ""phone_number""
  }
}"
                    },
                    new
                    {
                        Name = "Microsoft",
                        DisplayName = "Microsoft",
                        Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-microsoft.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022, \u0022offline_access\u0022]""}}",
                        Pattern = @"{
  ""Name"": ""{Name}"",
  ""DisplayName"": ""{DisplayName}"",
  ""ButtonIconUrl"": ""{ButtonIconUrl}"",
  ""ButtonBackgroundColor"": ""{ButtonBackgroundColor}"",
  ""ButtonTextColor"": ""{ButtonTextColor}"",
  ""MetadataEndpointUri"": ""https://login.microsoftonline.com/consumers/v2.0/.well-known/openid-configuration"",
  ""Origin"": ""https://login.microsoftonline.com/consumers/oauth2/v2.0"",
  ""Audience"": ""{ClientId}"",
  ""Issuer"": ""https://sts.windows.net/consumers/"",
  ""SigningAlgorithm"": ""RS256"",
  ""ValidateLifetime"": true,
  ""ValidateTokenAtAppServer"": true,
  ""Options"": {
    ""Authority"": ""https://login.microsoftonline.com/consumers/v2.0"",
    ""ClientId"": ""{ClientId}"",
    ""ClientSecret"": ""{ClientSecret}"",
    ""CallbackPath"": ""{CallbackPath}"",
    ""Prompt"": ""login"",
    ""RefreshOnIssuerKeyNotFound"": true,
    ""GetClaimsFromUserInfoEndpoint"": true,
    ""RequireHttpsMetadata"": true,
    ""UseTokenLifetime"": true,
    ""UsePkce"": false,
    ""Scope"": {Scope}
  },
  ""ClaimMap"": {
    ""UserName"": ""preferred_username"",
    ""FullName"": ""name"",
    ""Address"": ""address"",
    ""EmailAddress"": ""email"",
    ""PhoneNumber"": ""phone_number""
  }
}"
                    },
                    new
                    {
                        Name = "Google",
                        DisplayName = "Google",
                        Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-google.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022]""}}",
                        Pattern = @"{
  ""Name"": ""{Name}"",
  ""DisplayName"": ""{DisplayName}"",
  ""ButtonBackgroundColor"": ""{ButtonBackgroundColor}"",
  ""ButtonIconUrl"": ""{ButtonIconUrl}"",
  ""ButtonTextColor"": ""{ButtonTextColor}"",
  ""MetadataEndpointUri"": ""https://accounts.google.com/.well-known/openid-configuration"",
  ""Origin"": ""https://accounts.google.com"",
  ""Audience"": ""{ClientId}"",
  ""Issuer"": ""https://accounts.google.com"",
  ""SigningAlgorithm"": ""RS256"",
  ""ValidateLifetime"": true,
  ""ValidateTokenAtAppServer"": true,
  ""Options"": {
    ""DisableTelemetry"": false,
    ""SkipUnrecognizedRequests"": false,
    ""UseTokenLifetime"": true,
    ""Prompt"": ""login"",
    ""RefreshOnIssuerKeyNotFound"": true,
    ""Authority"": ""https://accounts.google.com"",
    ""ClientId"": ""{ClientId}"",
    ""ClientSecret"": ""{ClientSecret}"",
    ""GetClaimsFromUserInfoEndpoint"": true,
    ""RequireHttpsMetadata"": true,
    ""UsePkce"": false,
    ""Scope"": {Scope},
    ""CallbackPath"": ""{CallbackPath}""
  },
  ""ClaimMap"": {
    ""UserName"": ""email"",
    ""FullName"": ""name"",
    ""Address"": ""address"",
    ""EmailAddress"": ""email"",
    ""PhoneNumber"": ""phone_number""
  }
}
"
                    },
                    new
                    {
                        Name = "OneLogin",
                        DisplayName = "OneLogin",
                        Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The name/identifier of the ID provider."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The human friendly name of the ID provider."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button Icon Url"",""ToolTip"":""The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider."",""Type"":0,""DefaultValue"":""sso_provider-onelogin.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""The background color used by the login button of the OIDC login page for logging in with this ID provider."",""Type"":0,""DefaultValue"":""#1c1f2a""},""TenantId"":{""Name"":""TenantId"",""DisplayName"":""Tenant/Auth Server ID"",""ToolTip"":""The ID name of the OnelLogin tenant/OpenId Connect Authorization server instance."",""Type"":0,""DefaultValue"":null},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID used when the RentaZo application is registered at the specific identity provider."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client Secret"",""ToolTip"":""The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback Path"",""ToolTip"":""The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""The list of OIDC scopes to request the matching claims from the server."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022]""}}",
                        Pattern = @"{
  ""Name"": ""{Name}"",
  ""DisplayName"": ""{DisplayName}"",
  ""ButtonIconUrl"": ""{ButtonIconUrl}"",
  ""ButtonBackgroundColor"": ""{ButtonBackgroundColor}"",
  ""MetadataEndpointUri"": ""https://{TenantId}.onelogin.com/oidc/2/.well-known/openid-configuration"",
  ""Origin"": ""https://{TenantId}.onelogin.com/oidc/2"",
  ""Audience"": ""{ClientId}"",
  ""Issuer"": ""https://{TenantId}.onelogin.com/oidc/2"",
  ""SigningAlgorithm"": ""RS256"",
  ""ValidateLifetime"": true,
  ""ValidateTokenAtAppServer"": true,
  ""Options"": {
    ""Authority"": ""https://{TenantId}.onelogin.com/oidc/2"",
    ""ClientId"": ""{ClientId}"",
    ""ClientSecret"": ""{ClientSecret}"",
    ""CallbackPath"": ""{CallbackPath}"",
    ""Prompt"": ""login"",
    ""RefreshOnIssuerKeyNotFound"": true,
    ""GetClaimsFromUserInfoEndpoint"": true,
    ""RequireHttpsMetadata"": true,
    ""UseTokenLifetime"": true,
    ""Scope"": { ""Scope"" },
    ""UsePkce"": false
  },
  ""ClaimMap"": {
    ""UserName"": ""preferred_username"",
    ""FullName"": ""name"",
    ""Address"": ""address"",
    ""EmailAddress"": ""email"",
    ""PhoneNumber"": ""phone_number""
  }
}"
                    });
            });

            // Stores one login record per hashed id, tied to the provider it came through; its
            // relationship to IDProviderSettings is declared at the end of the method, after both
            // entity types exist.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
            {
                // The hash is the primary key, so saving a second login with the same IdHash
                // collides with the existing row instead of adding one.
                b.Property<string>("IdHash")
                    .HasColumnType("nvarchar(255)")
                    .HasMaxLength(255);

                // Non-nullable long stored as bigint with no database default, so every insert
                // writes a value; the model sets no unit for it.
                b.Property<long>("ExpireOn")
                    .HasColumnType("bigint");

                // Required and indexed, and the foreign key to IDProviderSettings.Name; both
                // columns are nvarchar(128), so any stored provider name fits here.
                b.Property<string>("IdProvider")
                    .IsRequired()
                    .HasColumnType("nvarchar(128)")
                    .HasMaxLength(128);

                // Optional text of unbounded length that is neither keyed nor indexed.
                b.Property<string>("IdToken")
                    .HasColumnType("nvarchar(max)");

                // Non-nullable int with no database default, so a login saved without setting it
                // stores 0.
                b.Property<int>("LoginStatus")
                    .HasColumnType("int");

                // Optional and up to 255 characters; it has no index, so finding logins by Subject
                // scans the table.
                b.Property<string>("Subject")
                    .HasColumnType("nvarchar(255)")
                    .HasMaxLength(255);

                // When the value is still default(DateTime), EF leaves the column out of the
                // INSERT and reads back the UTC time from getutcdate(); a value set in code is
                // written as given.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("getutcdate()");

                // Optional unbounded text; the model imposes no structure on it.
                b.Property<string>("UserClaims")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("IdHash");

                // Serves lookups by provider and the cascade delete from IDProviderSettings, which
                // has to find every login of a deleted provider.
                b.HasIndex("IdProvider");

                b.ToTable("Logins");
            });

            // Logs user account states keyed by SID and Timestamp, so one SID can have many
            // entries, each at a different time.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.Models.UserMigrationLogEntry", b =>
            {
                // Guid part of the composite key; no foreign key in this model points to or from
                // it.
                b.Property<Guid>("SID")
                    .HasColumnType("uniqueidentifier");

                // Second part of the key, filled by getutcdate() when left at its default; two
                // entries for the same SID carrying the same datetime2 value violate the key.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("getutcdate()");

                // This and the other nullable columns through WinSID may stay null; only SID,
                // Timestamp and PasswordHash must have values on every entry.
                b.Property<int?>("AccountOriginId")
                    .HasColumnType("int");

                // Nullable datetime2 with no default; the model does not fix a time zone for it.
                b.Property<DateTime?>("LockedUntil")
                    .HasColumnType("datetime2");

                // smallint maps to short, so the counter cannot hold values above 32767.
                b.Property<short?>("LockoutCounter")
                    .HasColumnType("smallint");

                // tinyint maps to byte, range 0 to 255; the column gets its own index below.
                b.Property<byte?>("OriginType")
                    .HasColumnType("tinyint");

                // Nullable bit, so it has three states: true, false and null.
                b.Property<bool?>("PasswordExpiredNotifSent")
                    .HasColumnType("bit");

                // Required and at most 50 characters; SQL Server rejects a longer value when the
                // row is written.
                b.Property<string>("PasswordHash")
                    .IsRequired()
                    .HasColumnType("nvarchar(50)")
                    .HasMaxLength(50);

                // Binary value of any length; the model does not define its inner layout.
                b.Property<byte[]>("PasswordHistory")
                    .HasColumnType("varbinary(max)");

                b.Property<DateTime?>("PasswordModified")
                    .HasColumnType("datetime2");

                // Nullable bit kept apart from PasswordExpiredNotifSent, so each notification can
                // be marked sent on its own.
                b.Property<bool?>("UpcomingPasswordExpiryNotifSent")
                    .HasColumnType("bit");

                // varchar rather than nvarchar, so it stores single-byte code page text; unlike
                // the other strings it has no HasMaxLength, only the 512 width in its column type.
                b.Property<string>("WinSID")
                    .HasColumnType("varchar(512)");

                // Key order is SID then Timestamp, so the primary key, which SQL Server clusters
                // by default, keeps each SID's entries together in time order.
                b.HasKey("SID", "Timestamp");

                // Single-column index for filtering entries by OriginType.
                b.HasIndex("OriginType");

                // WinSID comes first, so the index serves lookups by WinSID alone or by WinSID and
                // AccountOriginId together, but not by AccountOriginId alone.
                b.HasIndex("WinSID", "AccountOriginId");

                b.ToTable("UserMigrationLog");
            });

            // Stores one Settings text per provider Name and is the principal end of the Logins
            // relationship.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", b =>
            {
                // Key of up to 128 characters that Logins.IdProvider must match exactly.
                b.Property<string>("Name")
                    .HasColumnType("nvarchar(128)")
                    .HasMaxLength(128);

                // Required and unbounded; no key in the model links a stored setting back to a
                // template row.
                b.Property<string>("Settings")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Name");

                b.ToTable("IDProviderSettings");
            });

            // Plain key/value store in which each Key appears once and must carry a Value.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.Settings", b =>
            {
                // Primary key capped at 255 characters, so inserting an existing Key fails instead
                // of overwriting it.
                b.Property<string>("Key")
                    .HasColumnType("nvarchar(255)")
                    .HasMaxLength(255);

                // Required, so a key cannot be stored with a null value.
                b.Property<string>("Value")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Key");

                b.ToTable("Settings");
            });

            // Declares the model's only relationship: each login must point at an existing
            // provider settings row through IdProvider.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
            {
                // Neither side names a navigation property. Deleting an IDProviderSettings row
                // makes SQL Server delete every Logins row whose IdProvider matches, and
                // IsRequired keeps the foreign key non-nullable.
                b.HasOne("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", null)
                    .WithMany()
                    .HasForeignKey("IdProvider")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });
#pragma warning restore 612, 618
        }

    }
}
