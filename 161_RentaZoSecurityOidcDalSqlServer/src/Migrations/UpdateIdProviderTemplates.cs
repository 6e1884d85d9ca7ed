/*
 * Rewrites the JSON held in three seeded rows of the oidc.IDProviderSettingsTemplates table,
 * matched by their Name key. Up gives the templates a Scope parameter and a "Scope": {Scope} slot
 * inside Options. Down writes back the earlier text, which has neither. Each row keeps two strings
 * that work as a pair: Parameters is a JSON object keyed by parameter name, and each {Name}-style
 * slot in Pattern refers to one of those keys. BuildTargetModel describes the schema and seed data
 * as they stand once Up has run, so its HasData strings must stay identical to the values Up
 * writes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using RentaZo.Security.Oidc.Dal.SqlServer;
using System;
namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{
    /// <summary>
    /// DbContext binds this migration to OidcDataContext, so migration tools apply it only to that
    /// context's database. The Migration attribute's ID is the name recorded in the migrations
    /// history table, and EF Core sorts migrations by this ID to decide the order in which they
    /// run.
    /// </summary>
    [DbContext(typeof(OidcDataContext))]
    [Migration("20201007082703_v42")]
    public class UpdateIdProviderTemplates : Migration
    {
        /// <summary>
        /// Runs the three UpdateData operations in order. Each one becomes an UPDATE on
        /// oidc.IDProviderSettingsTemplates with a WHERE on Name. Because Name is the table's
        /// primary key, each operation touches at most one row. No other rows or tables change.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "AzureAD",
                columns: new[] { "Parameters", "Pattern" },
                values: new object[] { "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#0089D6\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"The ID of the dedicated instance of the Azure AD service.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                    "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://login.microsoftonline.com/{Tenant}/v2.0/.well-known/openid-configuration\",\"Origin\":\"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://sts.windows.net/{Tenant}/\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://login.microsoftonline.com/{Tenant}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"Scope\": {Scope},\"UsePkce\": false},\"ClaimMap\":{\"UserName\":\"unique_name\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
            },
                schema: "oidc");

            // For the OktaCustomAuthServer row, Parameters and Pattern are replaced, and Scope is
            // added in the same two places and the same form as for AzureAD. The
            // {OktaDomain}/oauth2/{AuthServerId} combination recurs in MetadataEndpointUri,
            // Origin, Issuer and Options.Authority. For example, with AuthServerId set to default,
            // as the ToolTip suggests, all four values end in /oauth2/default. This row's ClaimMap
            // takes UserName from preferred_username, while the AzureAD row takes it from
            // unique_name.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OktaCustomAuthServer",
                columns: new[] { "Parameters", "Pattern" },
                values: new object[] { "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#4CBF9D\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta Domain\",\"ToolTip\":\"The domain of the Okta organization (Okta Org).\",\"Type\":0,\"DefaultValue\":null},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization Server ID\",\"ToolTip\":\"The ID of the authorization server. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                    "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaDomain}/oauth2/{AuthServerId}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"Scope\": {Scope},\"UsePkce\": false},\"ClaimMap\": {\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
            },
                schema: "oidc");

            // For OktaOrgAuthServer, the single-column overload (column/value rather than
            // columns/values arrays) replaces only Pattern, adding the unquoted {Scope} slot to
            // Options. This migration does not change the Parameters column of this row, so that
            // column keeps whatever text it held before Up ran.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OktaOrgAuthServer",
                column: "Pattern",
                value: "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaOrg}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaOrg}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaOrg}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaOrg}}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"Scope\": {Scope},\"UsePkce\":false},\"ClaimMap\":{\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}",
                schema: "oidc");
        }

        /// <summary>
        /// Reverses Up by writing back the three rows' earlier text. In that text the Parameters
        /// objects have no Scope entry and the Options objects have no Scope key. Down touches the
        /// same three rows and the same columns as Up, and nothing else. Any data elsewhere that
        /// was built from the Scope-bearing templates is left as it is.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Restores the AzureAD row's earlier Parameters and Pattern. These match Up's strings
            // except that the Scope parameter entry and the Options Scope slot are absent.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "AzureAD",
                columns: new[] { "Parameters", "Pattern" },
                values: new object[] { "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#0089D6\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"The ID of the dedicated instance of the Azure AD service.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}",
                    "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://login.microsoftonline.com/{Tenant}/v2.0/.well-known/openid-configuration\",\"Origin\":\"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://sts.windows.net/{Tenant}/\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://login.microsoftonline.com/{Tenant}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\":false},\"ClaimMap\":{\"UserName\":\"unique_name\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
            },
                schema: "oidc");

            // Restores the OktaCustomAuthServer row's earlier Parameters and Pattern. The only
            // difference from Up is again the missing Scope entry and the missing Options Scope
            // slot.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OktaCustomAuthServer",
                columns: new[] { "Parameters", "Pattern" },
                values: new object[] { "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#4CBF9D\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta Domain\",\"ToolTip\":\"The domain of the Okta organization (Okta Org).\",\"Type\":0,\"DefaultValue\":null},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization Server ID\",\"ToolTip\":\"The ID of the authorization server. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}",
                    "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaDomain}/oauth2/{AuthServerId}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\": false},\"ClaimMap\": {\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
            },
                schema: "oidc");

            // Restores only the OktaOrgAuthServer Pattern, mirroring Up, which changed only that
            // column for this row. The restored text leaves the Options object without a Scope
            // key.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OktaOrgAuthServer",
                column: "Pattern",
                value: "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaOrg}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaOrg}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaOrg}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaOrg}}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\":false},\"ClaimMap\":{\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}",
                schema: "oidc");
        }

        /// <summary>
        /// Describes the full model as it exists once this migration's Up has completed. EF Core
        /// can use this model while applying the migration, for example to resolve seed-data keys
        /// and column types. If a template string in Up is edited, the matching HasData string here
        /// must be edited the same way, so that the described model agrees with the database
        /// contents.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // With the default schema set to oidc, every table below lands in that schema without
            // naming it. That is why each UpdateData call above passes schema "oidc" explicitly.
            // The identifier length of 128 is the SQL Server limit for names of tables, columns,
            // keys and indexes.
            modelBuilder
                .HasDefaultSchema("oidc")
                .HasAnnotation("ProductVersion", "3.1.8")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Maps the template entity. Name is the primary key, up to 128 characters. DisplayName
            // and Pattern are required. Parameters may be null.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate", b =>
                {
                    // The key column has a fixed length of 128 rather than max, so SQL Server can
                    // index it as the primary key. The keyValue strings used in Up and Down refer
                    // to this column.
                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // Parameters is the only template column without IsRequired, so a template row
                    // can exist with no parameter descriptions.
                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // Pattern is required, and every UpdateData in this migration writes a
                    // non-null string to it, so the NOT NULL constraint holds in both directions.
                    b.Property<string>("Pattern")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Using Name as the key means each template name is unique. An insert with a
                    // duplicate name fails on the primary key.
                    b.HasKey("Name");

                    b.ToTable("IDProviderSettingsTemplates");

                    // Seeds the three template rows, keyed AzureAD, OktaCustomAuthServer and
                    // OktaOrgAuthServer. The anonymous objects' property names must match the
                    // entity's property names. Their Parameters and Pattern values equal the
                    // strings Up writes, and the OktaOrgAuthServer Parameters value stands
                    // unchanged because Up leaves that column alone.
                    b.HasData(
                        new
                        {
                            Name = "AzureAD",
                            DisplayName = "Azure Active Directory",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#0089D6\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"The ID of the dedicated instance of the Azure AD service.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                            Pattern = "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://login.microsoftonline.com/{Tenant}/v2.0/.well-known/openid-configuration\",\"Origin\":\"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://sts.windows.net/{Tenant}/\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://login.microsoftonline.com/{Tenant}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"Scope\": {Scope},\"UsePkce\": false},\"ClaimMap\":{\"UserName\":\"unique_name\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
                        },
                        new
                        {
                            Name = "OktaCustomAuthServer",
                            DisplayName = "Okta Custom Authorization Server",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#4CBF9D\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta Domain\",\"ToolTip\":\"The domain of the Okta organization (Okta Org).\",\"Type\":0,\"DefaultValue\":null},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization Server ID\",\"ToolTip\":\"The ID of the authorization server. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                            Pattern = "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaDomain}/oauth2/{AuthServerId}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"Scope\": {Scope},\"UsePkce\": false},\"ClaimMap\": {\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
                        },
                        new
                        {
                            Name = "OktaOrgAuthServer",
                            DisplayName = "Okta Org Authorization Server",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The name/identifier of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#4CBF9D\"},\"OktaOrg\":{\"Name\":\"OktaOrg\",\"DisplayName\":\"Okta Org\",\"ToolTip\":\"The Okta Organization (Okta Org) base URL (without \\u0022http://\\u0022).\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}",
                            Pattern = "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaOrg}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaOrg}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaOrg}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaOrg}}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"Scope\": {Scope},\"UsePkce\":false},\"ClaimMap\":{\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
                        });
                });

            // Maps LoginData to the Logins table, keyed by IdHash, with up to 255 characters. Only
            // IdProvider is required among its strings. IdToken, Subject and UserClaims may be
            // null, and ExpireOn and LoginStatus are non-nullable numbers stored as bigint and
            // int.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    b.Property<string>("IdHash")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<long>("ExpireOn")
                        .HasColumnType("bigint");

                    // IdProvider has the same nvarchar(128) type as IDProviderSettings.Name. The
                    // foreign key declared at the end of this method needs matching types on both
                    // sides.
                    b.Property<string>("IdProvider")
                        .IsRequired()
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    b.Property<string>("IdToken")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("LoginStatus")
                        .HasColumnType("int");

                    b.Property<string>("Subject")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // ValueGeneratedOnAdd together with the getutcdate() default means that when
                    // an insert leaves Timestamp unset, SQL Server fills in the current UTC time,
                    // and EF Core reads the value back after the insert.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    b.Property<string>("UserClaims")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("IdHash");

                    // Indexes IdProvider so that looking up all logins for one provider, and the
                    // cascade delete declared below, need not scan the whole Logins table.
                    b.HasIndex("IdProvider");

                    b.ToTable("Logins");
                });

            // Maps IdProviderSettingsRaw to the IDProviderSettings table. Name is the primary key,
            // up to 128 characters, and Settings is a required nvarchar(max) string. This is the
            // principal table referenced by Logins.IdProvider.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", b =>
                {
                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    b.Property<string>("Settings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Name");

                    b.ToTable("IDProviderSettings");
                });

            // Maps a key/value Settings table. Key is the primary key, up to 255 characters, and
            // Value is required, so each key holds exactly one non-null value.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.Settings", b =>
                {
                    b.Property<string>("Key")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Key");

                    b.ToTable("Settings");
                });

            // Configures the relationship separately from LoginData's column mapping. EF Core
            // merges both Entity blocks for LoginData into a single entity type.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // Each Logins row must point, through IdProvider, to an existing
                    // IDProviderSettings row, because IsRequired forbids null. Because of Cascade,
                    // deleting a provider's settings row also deletes all of its login rows. The
                    // null argument means neither class has a navigation property for this link;
                    // it exists only as the foreign-key column.
                    b.HasOne("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", null)
                        .WithMany()
                        .HasForeignKey("IdProvider")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });
        }
    }
}
