/*
 * Records Entity Framework Core's snapshot of the OIDC data model for SQL Server at this migration
 * step, without changing the database schema. The attributes bind the migration to OidcDataContext
 * and give it an ID, and EF Core orders migrations by that ID. Up and Down are empty, so applying
 * or reverting this step only adds or removes its entry in the migrations history table.
 * BuildTargetModel declares every table in the oidc schema, plus the seeded identity-provider
 * templates and the login-to-provider foreign key, as the baseline the next migration is compared
 * against.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using RentaZo.Security.Oidc.Dal.Contracts;
using RentaZo.Security.Oidc.Dal.Contracts.Models;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to OidcDataContext, so the migrations tooling
    /// only picks it up for that context. The Migration attribute gives the ID that EF Core sorts
    /// on and writes to the history table when the step is applied.
    /// </summary>
    [DbContext(typeof(OidcDataContext))]
    [Migration("20210125155424_v47")]
    public class v47 : Migration
    {
        /// <summary>
        /// No schema operations are issued, so applying this step runs no DDL or data changes; only
        /// the history row is written.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Reverting likewise issues no operations, because Up made no schema changes for Down to
        /// undo.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {            
        }

        /// <summary>
        /// Describes the whole model as it stands after this migration. EF Core reads it when
        /// scaffolding the next migration and diffs against it, so editing it alters what later
        /// migrations generate. It is never executed against the database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Every table below lands in the oidc schema unless it names its own. The
            // 128-character identifier limit matches SQL Server's. The identity-column strategy
            // would apply to integer keys, but every key declared here is a string or a Guid.
            modelBuilder
                .HasDefaultSchema("oidc")
                .HasAnnotation("ProductVersion", "3.1.8")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

            // Templates from which identity-provider settings are built: each row pairs a
            // parameter catalogue with a JSON pattern holding placeholders.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate", b =>
            {
                // Name is the primary key (see HasKey below), so it is required even without
                // IsRequired. Its 128-character limit is the same as IdProviderSettingsRaw.Name
                // and LoginData.IdProvider.
                b.Property<string>("Name")
                    .HasColumnType("nvarchar(128)")
                    .HasMaxLength(128);

                b.Property<string>("DisplayName")
                    .IsRequired()
                    .HasColumnType("nvarchar(255)")
                    .HasMaxLength(255);

                // Parameters is nullable. In the seeds it is a JSON object keyed by placeholder
                // name, and each entry carries Name, DisplayName, ToolTip, a numeric Type and a
                // DefaultValue. Most entries use Type 0 with a plain string default. Scope uses
                // Type 4, and its default is itself a JSON array text, such as the list beginning
                // with openid.
                b.Property<string>("Parameters")
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Pattern")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Name");

                // The table is named IDProviderSettingsTemplates rather than after the entity
                // type.
                b.ToTable("IDProviderSettingsTemplates");

                b.HasData(
                    new
                    {
                        Name = "AzureAD",
                        DisplayName = "Azure Active Directory",
                        Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"Your Microsoft Azure tenant.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                        Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://login.microsoftonline.com/{Tenant}/v2.0/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://sts.windows.net/{Tenant}/\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://login.microsoftonline.com/{Tenant}\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"unique_name\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                    },
                    new
                    {
                        Name = "OktaCustomAuthServer",
                        DisplayName = "Okta Custom Authorization Server",
                        Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta domain\",\"ToolTip\":\"Your Okta domain.\",\"Type\":0,\"DefaultValue\":null},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization server ID\",\"ToolTip\":\"Your Okta authorization server\\u0027s ID. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                        Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://{OktaDomain}/oauth2/{AuthServerId}/.well-known/oauth-authorization-server\",\r\n  \"Origin\": \"https://{OktaDomain}/oauth2/{AuthServerId}\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{OktaDomain}/oauth2/{AuthServerId}\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{OktaDomain}/oauth2/{AuthServerId}\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                    },
                    new
                    {
                        Name = "OktaOrgAuthServer",
                        DisplayName = "Okta Org Authorization Server",
                        Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"OktaOrg\":{\"Name\":\"OktaOrg\",\"DisplayName\":\"Okta org\",\"ToolTip\":\" Your Okta organization\\u0027s base URL (without http://).\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                        Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://{OktaOrg}/.well-known/oauth-authorization-server\",\r\n  \"Origin\": \"https://{OktaOrg}\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{OktaOrg}\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{OktaOrg}}\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                    },
                    new
                    {
                        Name = "Microsoft",
                        DisplayName = "Microsoft",
                        Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-microsoft.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                        Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://login.microsoftonline.com/consumers/v2.0/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://login.microsoftonline.com/consumers/oauth2/v2.0\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://sts.windows.net/consumers/\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://login.microsoftonline.com/consumers/v2.0\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"UsePkce\": false,\r\n    \"Scope\": {Scope}\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                    },
                    new
                    {
                        Name = "Google",
                        DisplayName = "Google",
                        Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-google.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022]\"}}",
                        Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://accounts.google.com/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://accounts.google.com\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://accounts.google.com\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"DisableTelemetry\": false,\r\n    \"SkipUnrecognizedRequests\": false,\r\n    \"UseTokenLifetime\": true,\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"Authority\": \"https://accounts.google.com\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UsePkce\": false,\r\n    \"Scope\": {Scope},\r\n    \"CallbackPath\": \"{CallbackPath}\"\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"email\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}\r\n"
                    });
            });

            // One row per login record, keyed by a hashed identifier and bound to one provider
            // settings row through IdProvider (see the relationship at the end).
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
            {
                // IdHash is the primary key, so it is required and unique; its length is capped at
                // 255.
                b.Property<string>("IdHash")
                    .HasColumnType("nvarchar(255)")
                    .HasMaxLength(255);

                // ExpireOn is a non-nullable long stored as bigint, so every row has a value. When
                // none is set, the CLR default of zero is stored.
                b.Property<long>("ExpireOn")
                    .HasColumnType("bigint");

                // IdProvider is required and has the same 128-character length as
                // IdProviderSettingsRaw.Name, which it references as a foreign key.
                b.Property<string>("IdProvider")
                    .IsRequired()
                    .HasColumnType("nvarchar(128)")
                    .HasMaxLength(128);

                // IdToken and UserClaims use nvarchar(max) and are nullable, so a row can exist
                // before either value is stored.
                b.Property<string>("IdToken")
                    .HasColumnType("nvarchar(max)");

                // LoginStatus is a non-nullable int, so every row carries a status and an unset
                // one stores zero.
                b.Property<int>("LoginStatus")
                    .HasColumnType("int");

                // Subject is optional and capped at 255 characters.
                b.Property<string>("Subject")
                    .HasColumnType("nvarchar(255)")
                    .HasMaxLength(255);

                // Timestamp is filled by the database on insert using getutcdate(), so it is in
                // UTC. EF Core leaves the column out of the INSERT while the property holds the
                // DateTime default, and sends any other value as given.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("getutcdate()");

                b.Property<string>("UserClaims")
                    .HasColumnType("nvarchar(max)");

                // Logins are looked up and deduplicated by IdHash; inserting a second row with the
                // same hash fails on the key.
                b.HasKey("IdHash");

                // The index on IdProvider speeds lookups of a provider's logins and the cascade
                // deletes from the provider table.
                b.HasIndex("IdProvider");

                b.ToTable("Logins");
            });

            // Per-account log table keyed by a Guid SID. Apart from Timestamp and PasswordHash,
            // every column is nullable, so a row can hold only the fields known for that account.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.Models.UserMigrationLogEntry", b =>
            {
                // SID is the primary key. Being a Guid, it gets no identity column and its value
                // is supplied by the application.
                b.Property<Guid>("SID")
                    .HasColumnType("uniqueidentifier");

                // AccountOriginId, LockedUntil, LockoutCounter, OriginType and the two
                // notification flags map to nullable SQL types. Null here means no value was
                // recorded, distinct from zero or false.
                b.Property<int?>("AccountOriginId")
                    .HasColumnType("int");

                b.Property<DateTime?>("LockedUntil")
                    .HasColumnType("datetime2");

                b.Property<short?>("LockoutCounter")
                    .HasColumnType("smallint");

                b.Property<byte?>("OriginType")
                    .HasColumnType("tinyint");

                b.Property<bool?>("PasswordExpiredNotifSent")
                    .HasColumnType("bit");

                // PasswordHash is the only required text column in this table and is capped at 50
                // characters; a longer value fails on save.
                b.Property<string>("PasswordHash")
                    .IsRequired()
                    .HasColumnType("nvarchar(50)")
                    .HasMaxLength(50);

                // PasswordHistory is stored as raw bytes in varbinary(max), so its format is up to
                // whatever code writes it.
                b.Property<byte[]>("PasswordHistory")
                    .HasColumnType("varbinary(max)");

                b.Property<DateTime?>("PasswordModified")
                    .HasColumnType("datetime2");

                // Timestamp is filled with getutcdate() on insert in the same way as in Logins.
                b.Property<DateTime>("Timestamp")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("datetime2")
                    .HasDefaultValueSql("getutcdate()");

                b.Property<bool?>("UpcomingPasswordExpiryNotifSent")
                    .HasColumnType("bit");

                // WinSID uses varchar, not nvarchar, so only non-Unicode characters are stored
                // faithfully, up to 512 of them.
                b.Property<string>("WinSID")
                    .HasColumnType("varchar(512)");

                b.HasKey("SID");

                // Separate index for filtering by OriginType.
                b.HasIndex("OriginType");

                // Composite index ordered WinSID then AccountOriginId. It serves queries on WinSID
                // alone or on both columns, but not on AccountOriginId alone.
                b.HasIndex("WinSID", "AccountOriginId");

                b.ToTable("UserMigrationLog");
            });

            // Stores each configured provider's settings as one required JSON text under a
            // 128-character Name key. This is the table that LoginData.IdProvider points to.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", b =>
            {
                b.Property<string>("Name")
                    .HasColumnType("nvarchar(128)")
                    .HasMaxLength(128);

                b.Property<string>("Settings")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.HasKey("Name");

                // Table name IDProviderSettings differs from the template table only by the
                // Templates suffix, so the two are easy to mix up.
                b.ToTable("IDProviderSettings");
            });

            // Generic key/value store, keyed by a 255-character Key with a required nvarchar(max)
            // Value. Each key holds exactly one value.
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

            // A second Entity call on LoginData adds its relationship after all entity types are
            // declared, matching the order EF Core uses when it writes snapshots.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
            {
                // Each login must reference one IdProviderSettingsRaw row through IdProvider, and
                // neither side has a navigation property (the null). Cascade delete removes all of
                // a provider's logins when its settings row is deleted. IsRequired means a login
                // can't be saved without a matching provider Name.
                b.HasOne("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", null)
                    .WithMany()
                    .HasForeignKey("IdProvider")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });
        }
    }
}
