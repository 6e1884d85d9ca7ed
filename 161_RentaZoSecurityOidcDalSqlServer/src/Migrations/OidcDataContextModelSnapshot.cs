/*
 * Holds the full SQL Server model of the OIDC data context, which the Entity Framework Core
 * migrations tools compare with the current model to work out what the next migration must change.
 * BuildModel declares five tables in the oidc schema, one entity read from a database view, and
 * six seeded provider template rows. It then adds the single relationship, from logins to provider
 * settings, in a final pass after every entity is declared. The snapshot reflects the model as of
 * the latest migration, so editing it by hand changes what the next generated migration contains.
 */
using System;
using RentaZo.Security.Oidc.Dal.SqlServer;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{
    /// <summary>
    /// The attribute binds this snapshot to OidcDataContext, so the migrations tools use it only
    /// when they work with that context.
    /// </summary>
    [DbContext(typeof(OidcDataContext))]
    class OidcDataContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Entity blocks name their types with strings rather than CLR types, so this method
        /// describes the schema without depending on the current shape of those classes.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The default schema oidc covers any table or view mapped without a schema. The tables
            // below name oidc explicitly anyway, but the view at the end gives no schema, so it
            // resolves to oidc.vUserMigrationLog. A max identifier length of 128 matches the SQL
            // Server limit, and EF Core shortens generated key, index and constraint names that
            // would exceed it.
            modelBuilder
                .HasDefaultSchema("oidc")
                .HasAnnotation("ProductVersion", "6.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the model-wide generation strategy for integer properties
            // that are generated on add. No key or property below is such an integer, so nothing
            // here currently takes an IDENTITY column from it.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Each template row pairs a catalogue of parameters (Parameters) with a JSON text
            // (Pattern) whose {Key} placeholders name those parameters. Templates stand alone: no
            // relationship ties them to IDProviderSettings or Logins.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate", b =>
                {
                    // Name is the primary key (set below), so it is required and unique even
                    // without IsRequired. Its 128-character limit equals that of
                    // IDProviderSettings.Name and Logins.IdProvider.
                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // Pattern is required JSON text containing placeholders such as {Tenant},
                    // {ClientId} and {CallbackPath}. In the seed rows every placeholder is a key
                    // in the same row's Parameters. All placeholders except {Scope} sit inside
                    // quotes, so any quote-free text yields a JSON string. {Scope} is bare, so if
                    // it is replaced by the default array text the line reads "Scope": ["openid",
                    // "profile", ...]. A Scope value that is not itself valid JSON would leave the
                    // result unparseable.
                    b.Property<string>("Pattern")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Single-column key on Name. Inserting a second template with the same Name
                    // fails with a key violation.
                    b.HasKey("Name");

                    b.ToTable("IDProviderSettingsTemplates", "oidc");

                    // The six seed rows are part of the model, so migrations insert them. A later
                    // change to a row's non-key values shows up as an update in the next
                    // migration, while a changed Name shows up as a delete plus an insert. The
                    // rows differ mainly in fixed endpoint URLs and in which extra parameters fill
                    // them: {Tenant}, {OktaDomain} with {AuthServerId}, {OktaOrg}, {TenantId}, or
                    // none for two rows. UserName maps to unique_name in the first row, to email
                    // in the fifth and to preferred_username elsewhere. The last row has no
                    // ButtonTextColor in either Parameters or Pattern.
                    b.HasData(
                        new
                        {
                            Name = "AzureAD",
                            DisplayName = "Azure Active Directory",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"Your Microsoft Azure tenant.\",\"Type\":0},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                            Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://login.microsoftonline.com/{Tenant}/v2.0/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://sts.windows.net/{Tenant}/\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://login.microsoftonline.com/{Tenant}\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"unique_name\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                        },
                        new
                        {
                            Name = "OktaCustomAuthServer",
                            DisplayName = "Okta Custom Authorization Server",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta domain\",\"ToolTip\":\"Your Okta domain.\",\"Type\":0},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization server ID\",\"ToolTip\":\"Your Okta authorization server\\u0027s ID. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                            Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://{OktaDomain}/oauth2/{AuthServerId}/.well-known/oauth-authorization-server\",\r\n  \"Origin\": \"https://{OktaDomain}/oauth2/{AuthServerId}\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{OktaDomain}/oauth2/{AuthServerId}\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{OktaDomain}/oauth2/{AuthServerId}\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                        },
                        new
                        {
                            Name = "OktaOrgAuthServer",
                            DisplayName = "Okta Org Authorization Server",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"OktaOrg\":{\"Name\":\"OktaOrg\",\"DisplayName\":\"Okta org\",\"ToolTip\":\" Your Okta organization\\u0027s base URL (without http://).\",\"Type\":0},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                            Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://{OktaOrg}/.well-known/oauth-authorization-server\",\r\n  \"Origin\": \"https://{OktaOrg}\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{OktaOrg}\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{OktaOrg}\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                        },
                        new
                        {
                            Name = "Microsoft",
                            DisplayName = "Microsoft",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-microsoft.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                            Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://login.microsoftonline.com/consumers/v2.0/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://login.microsoftonline.com/consumers/oauth2/v2.0\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://sts.windows.net/consumers/\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://login.microsoftonline.com/consumers/v2.0\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"UsePkce\": false,\r\n    \"Scope\": {Scope}\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                        },
                        new
                        {
                            Name = "Google",
                            DisplayName = "Google",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-google.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022]\"}}",
                            Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://accounts.google.com/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://accounts.google.com\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://accounts.google.com\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"DisableTelemetry\": false,\r\n    \"SkipUnrecognizedRequests\": false,\r\n    \"UseTokenLifetime\": true,\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"Authority\": \"https://accounts.google.com\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UsePkce\": false,\r\n    \"Scope\": {Scope},\r\n    \"CallbackPath\": \"{CallbackPath}\"\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"email\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}\r\n"
                        },
                        new
                        {
                            Name = "OneLogin",
                            DisplayName = "OneLogin",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The name/identifier of the ID provider.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the ID provider.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-onelogin.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#1c1f2a\"},\"TenantId\":{\"Name\":\"TenantId\",\"DisplayName\":\"Tenant/Auth Server ID\",\"ToolTip\":\"The ID name of the OnelLogin tenant/OpenId Connect Authorization server instance.\",\"Type\":0},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022]\"}}",
                            Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"MetadataEndpointUri\": \"https://{TenantId}.onelogin.com/oidc/2/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                        });
                });

            // Login records, keyed by IdHash and stored in oidc.Logins. Each record must name an
            // IDProviderSettings row through IdProvider, a link declared in the relationship pass
            // at the end.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // IdHash is the primary key, so it is required and unique despite no
                    // IsRequired call. Values longer than 255 characters do not fit the column.
                    b.Property<string>("IdHash")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // A non-nullable long, so the column is NOT NULL bigint, and a record saved
                    // without setting it stores 0.
                    b.Property<long>("ExpireOn")
                        .HasColumnType("bigint");

                    // Required, and its 128-character limit equals IDProviderSettings.Name, the
                    // key this foreign key points at. Saving a login whose IdProvider names no
                    // existing settings row fails on the foreign-key constraint.
                    b.Property<string>("IdProvider")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    // Nullable and unbounded. Nothing in the model limits its length.
                    b.Property<string>("IdToken")
                        .HasColumnType("nvarchar(max)");

                    // Stored as a plain NOT NULL int. Nothing in the model restricts which values
                    // it may hold.
                    b.Property<int>("LoginStatus")
                        .HasColumnType("int");

                    // Nullable, up to 255 characters, and not indexed, so queries filtering on
                    // Subject scan the table.
                    b.Property<string>("Subject")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // On insert, when Timestamp still holds default(DateTime), EF Core leaves the
                    // column out of the INSERT, and the database fills it with getutcdate(), which
                    // is UTC. EF then reads the value back into the entity. A non-default value
                    // set in code is written as given.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // Nullable, unbounded text. No structure is enforced by the database.
                    b.Property<string>("UserClaims")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("IdHash");

                    // Backs lookups by provider and the cascade delete of a provider's logins. The
                    // index is non-unique, so many logins may share one provider.
                    b.HasIndex("IdProvider");

                    b.ToTable("Logins", "oidc");
                });

            // Log rows stored in oidc.UserMigrationLog. The composite key lets one SID own many
            // rows, each told apart by its Timestamp.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.Models.UserMigrationLogEntry", b =>
                {
                    // Non-nullable Guid and the first key column. A default Guid is still a legal
                    // value here, since no generation is configured.
                    b.Property<Guid>("SID")
                        .HasColumnType("uniqueidentifier");

                    // The second key column. It gets the same getutcdate() fill as
                    // Logins.Timestamp when left at default(DateTime). Two rows for the same SID
                    // with equal Timestamp values violate the key, so the insert fails.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // From here to WinSID, every column except PasswordHash is nullable, so a row
                    // can log only some of the account fields.
                    b.Property<int?>("AccountOriginId")
                        .HasColumnType("int");

                    b.Property<DateTime?>("LockedUntil")
                        .HasColumnType("datetime2");

                    b.Property<short?>("LockoutCounter")
                        .HasColumnType("smallint");

                    // A nullable tinyint, so values must fit 0 to 255. The column is indexed on
                    // its own further down.
                    b.Property<byte?>("OriginType")
                        .HasColumnType("tinyint");

                    b.Property<bool?>("PasswordExpiredNotifSent")
                        .HasColumnType("bit");

                    // The one required column besides the key. SQL Server, with default settings,
                    // rejects a value longer than 50 characters instead of storing it.
                    b.Property<string>("PasswordHash")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // Nullable raw bytes of unbounded length. The model gives no structure for
                    // their content.
                    b.Property<byte[]>("PasswordHistory")
                        .HasColumnType("varbinary(max)");

                    b.Property<DateTime?>("PasswordModified")
                        .HasColumnType("datetime2");

                    b.Property<bool?>("UpcomingPasswordExpiryNotifSent")
                        .HasColumnType("bit");

                    // The only non-Unicode string column in this model. Only the column type is
                    // given, with no HasMaxLength, so the model itself records no maximum length.
                    b.Property<string>("WinSID")
                        .HasColumnType("varchar(512)");

                    // The key order is SID, then Timestamp. Under SQL Server's usual clustered
                    // primary key, one SID's rows are stored together in time order.
                    b.HasKey("SID", "Timestamp");

                    // A non-unique index on OriginType alone, for filtering log rows by that
                    // value.
                    b.HasIndex("OriginType");

                    // Column order matters: this index serves lookups by WinSID alone or by WinSID
                    // and AccountOriginId together, but not by AccountOriginId alone.
                    b.HasIndex("WinSID", "AccountOriginId");

                    b.ToTable("UserMigrationLog", "oidc");
                });

            // Provider settings, one row per provider Name, stored in oidc.IDProviderSettings.
            // This is the principal side of the Logins foreign key.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", b =>
                {
                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    // Required, unbounded text. Unlike the templates, this table has no parameter
                    // catalogue of its own.
                    b.Property<string>("Settings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Logins.IdProvider refers to this key. Changing or removing a Name here
                    // affects the logins that name it.
                    b.HasKey("Name");

                    b.ToTable("IDProviderSettings", "oidc");
                });

            // A plain key-value table, oidc.Settings, with one row per Key.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.Settings", b =>
                {
                    // As the primary key, Key is required and unique, up to 255 characters.
                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Value is required, so a setting cannot be stored as NULL. An empty string is
                    // still allowed.
                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("Key");

                    b.ToTable("Settings", "oidc");
                });

            // Mapped with ToView, so migrations never create, alter or drop vUserMigrationLog; the
            // view must already exist for queries on this entity to run. No key is configured for
            // it here.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.UserMigrationLogViewEntry", b =>
                {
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

                    // Column types here only tell EF Core how to read the view's columns. They are
                    // wider than in UserMigrationLog, where PasswordHash is nvarchar(50) and
                    // WinSID is varchar(512), and declaring them here changes nothing in the
                    // database.
                    b.Property<string>("PasswordHash")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte[]>("PasswordHistory")
                        .HasColumnType("varbinary(max)");

                    b.Property<DateTime?>("PasswordModified")
                        .HasColumnType("datetime2");

                    b.Property<Guid>("SID")
                        .HasColumnType("uniqueidentifier");

                    // Unlike the table's Timestamp, this one has no default or generation setting,
                    // since the entity is only read from the view.
                    b.Property<DateTime>("Timestamp")
                        .HasColumnType("datetime2");

                    b.Property<bool?>("UpcomingPasswordExpiryNotifSent")
                        .HasColumnType("bit");

                    b.Property<string>("WinSID")
                        .HasColumnType("nvarchar(max)");

                    // No schema is given, so the default oidc schema from the top of the model
                    // applies.
                    b.ToView("vUserMigrationLog");
                });

            // Relationships are declared in this second block for LoginData, after every entity
            // type exists. It adds to the earlier LoginData configuration rather than replacing
            // it.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // Passing null and calling WithMany with no argument means neither class has a
                    // navigation property, only the IdProvider foreign key. Because of the
                    // cascade, deleting an IDProviderSettings row also deletes every Logins row
                    // that names it. IsRequired keeps IdProvider NOT NULL, matching its property
                    // setting.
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
