/*
 * An EF Core migration for the oidc schema on SQL Server that adds one identity-provider settings
 * template row and records the whole model that results. Up inserts a row into
 * IDProviderSettingsTemplates. Its Parameters column holds a JSON object that describes each
 * fillable value, and its Pattern column holds JSON settings text with brace-wrapped tokens named
 * after those parameter keys. Down deletes that row by its Name key. BuildTargetModel is never run
 * against the database. EF compares it with the next model change to decide what the following
 * migration must do, so it lists all five tables, the six seeded template rows and the single
 * foreign key from Logins to IDProviderSettings.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using RentaZo.Security.Oidc.Dal.SqlServer;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to OidcDataContext, so the EF tools apply it
    /// only for that context. The Migration attribute gives the ID that EF sorts migrations by and
    /// writes to its history table once Up has run. Renaming that ID makes EF treat the migration
    /// as not yet applied.
    /// </summary>
    [DbContext(typeof(OidcDataContext))]
    [Migration("20211129115838_v410")]
    public class v410 : Migration
    {
        /// <summary>
        /// Runs when the database is updated to this migration. It only adds data and changes no
        /// schema. It assumes that IDProviderSettingsTemplates already exists in the oidc schema,
        /// since nothing here creates it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.InsertData(
                table: "IDProviderSettingsTemplates",
                columns: new[] { "Name", "DisplayName", "Parameters", "Pattern" },
                values: new object[] { "OneLogin", "OneLogin", "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The name/identifier of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-onelogin.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#1c1f2a\"},\"TenantId\":{\"Name\":\"TenantId\",\"DisplayName\":\"Tenant/Auth Server ID\",\"ToolTip\":\"The ID name of the OnelLogin tenant/OpenId Connect Authorization server instance.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022]\"}}", "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"MetadataEndpointUri\": \"https://{TenantId}.onelogin.com/oidc/2/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}" },
                schema: "oidc");
        }

        /// <summary>
        /// Reverts Up when the database is rolled back past this migration. It touches only the row
        /// that Up added and leaves every seeded template row in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Deletes by primary key, so only the one row whose Name equals the value Up inserted
            // is removed. Provider settings stored in IDProviderSettings are separate rows, and no
            // foreign key in this model links them to templates, so this delete does not cascade
            // to them.
            migrationBuilder.DeleteData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OneLogin",
                schema: "oidc");
        }

        /// <summary>
        /// Describes the whole model as it stands after this migration. EF does not execute it
        /// during a database update. The tools compare it with the current entity configuration
        /// when the next migration is added. An edit here therefore changes what that later
        /// migration generates, not what this database contains.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Model-wide settings. Every table without its own schema lands in oidc, which matches
            // the schema argument passed in Up and Down. 128 is the SQL Server limit on identifier
            // length, so EF shortens longer generated names such as key and index names. The
            // identity-column strategy affects only integer keys generated on add, and no key in
            // this model is an integer.
            modelBuilder
                .HasDefaultSchema("oidc")
                .HasAnnotation("ProductVersion", "3.1.8")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // The template table has a string key, a required display name, optional Parameters
            // text and required Pattern text. It takes part in no relationship in this model.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate", b =>
                {
                    // Primary key of at most 128 characters. This matches the Name key of
                    // IDProviderSettings and the IdProvider column of Logins, though no foreign
                    // key ties templates to either of them.
                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    // Required and limited to 255 characters, so inserting a template without a
                    // DisplayName fails with a NOT NULL error.
                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // There is no IsRequired call, so the column allows NULL and a template row
                    // may carry no parameter list at all.
                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // Required and unbounded. The seeded Pattern values are multi-line JSON whose
                    // \r\n line breaks are stored as part of the text.
                    b.Property<string>("Pattern")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Single-column key, so two templates can never share a Name. Down relies on
                    // this to delete exactly one row.
                    b.HasKey("Name");

                    // Maps to IDProviderSettingsTemplates in the default oidc schema, the same
                    // table that Up and Down name explicitly.
                    b.ToTable("IDProviderSettingsTemplates");
                    // Six seed rows that EF treats as part of the model: any row added, changed or
                    // removed here becomes an InsertData, UpdateData or DeleteData call in the
                    // next migration that is added. The rows' Parameters use the same entry shape
                    // as in Up, and the Pattern tokens name keys of the same row's Parameters. For
                    // example, the first row's {Tenant} token sits in four URLs. The fourth and
                    // fifth rows take no tenant, domain or organization parameter, and their
                    // Patterns hold fixed endpoints. The last row has the same key as the row that
                    // Up inserts.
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
                        },
                        new
                        {
                            Name = "OneLogin",
                            DisplayName = "OneLogin",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The name/identifier of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-onelogin.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#1c1f2a\"},\"TenantId\":{\"Name\":\"TenantId\",\"DisplayName\":\"Tenant/Auth Server ID\",\"ToolTip\":\"The ID name of the OnelLogin tenant/OpenId Connect Authorization server instance.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022]\"}}",
                            Pattern = "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"MetadataEndpointUri\": \"https://{TenantId}.onelogin.com/oidc/2/.well-known/openid-configuration\",\r\n  \"Origin\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{TenantId}.onelogin.com/oidc/2\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": { \"Scope\" },\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}"
                        });
                });

            // The Logins table. Its link to a provider is configured in the separate block at the
            // end of this method, which EF merges into this same entity.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // String primary key of at most 255 characters. A second login row with the
                    // same IdHash breaks the key.
                    b.Property<string>("IdHash")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // Non-nullable bigint with no default or value generation, so EF always sends
                    // the property's value on insert, including 0 when it was never set.
                    b.Property<long>("ExpireOn")
                        .HasColumnType("bigint");

                    // Required and indexed. It is the foreign key to IDProviderSettings.Name, so
                    // each value must equal an existing provider settings Name of up to 128
                    // characters, or the insert fails.
                    b.Property<string>("IdProvider")
                        .IsRequired()
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    // Nullable and unbounded, like UserClaims below, so a login row can be stored
                    // before either value is filled in.
                    b.Property<string>("IdToken")
                        .HasColumnType("nvarchar(max)");

                    // A plain int column with no default or check constraint, so the database
                    // accepts any 32-bit value here.
                    b.Property<int>("LoginStatus")
                        .HasColumnType("int");

                    // Optional, up to 255 characters. No index covers it in this model, so queries
                    // filtering on Subject alone scan the table.
                    b.Property<string>("Subject")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // ValueGeneratedOnAdd with a SQL default. When the entity's Timestamp still
                    // holds default(DateTime), EF leaves the column out of the INSERT, SQL Server
                    // fills in the current UTC time, and EF reads that value back. A value that
                    // has been set is written as given.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    b.Property<string>("UserClaims")
                        .HasColumnType("nvarchar(max)");

                    // The key is on IdHash alone. Rows with the same IdProvider or Subject may
                    // repeat freely, and only IdHash must be unique.
                    b.HasKey("IdHash");

                    // Serves the foreign key below and any lookup of logins by provider. EF adds
                    // an index on foreign key columns by convention.
                    b.HasIndex("IdProvider");

                    // The table name differs from the entity name, so raw SQL against this data
                    // must use Logins.
                    b.ToTable("Logins");
                });

            // A log table keyed on SID plus Timestamp. Most of its account fields are nullable,
            // and it has no foreign keys in this model.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.Models.UserMigrationLogEntry", b =>
                {
                    // First part of the composite key. The same SID may appear in many rows as
                    // long as their Timestamps differ.
                    b.Property<Guid>("SID")
                        .HasColumnType("uniqueidentifier");

                    // Second key part. It is filled by getutcdate() when EF omits it, as with
                    // Logins.Timestamp. Two entries for one SID that end up with the same
                    // Timestamp value violate the primary key, and the second insert fails.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // Nullable, and the second column of the WinSID index below.
                    b.Property<int?>("AccountOriginId")
                        .HasColumnType("int");

                    // Nullable datetime2 with no default, so a row written without this value
                    // stores NULL.
                    b.Property<DateTime?>("LockedUntil")
                        .HasColumnType("datetime2");

                    // smallint holds -32768 to 32767, the same range as the CLR short, so values
                    // convert both ways without loss.
                    b.Property<short?>("LockoutCounter")
                        .HasColumnType("smallint");

                    // tinyint holds 0 to 255, matching the CLR byte. This column has its own index
                    // below.
                    b.Property<byte?>("OriginType")
                        .HasColumnType("tinyint");

                    // Nullable bit, like UpcomingPasswordExpiryNotifSent below. It can be true,
                    // false or NULL, and a row gets NULL when the property is left null.
                    b.Property<bool?>("PasswordExpiredNotifSent")
                        .HasColumnType("bit");

                    // Apart from the two key parts, this is the only non-nullable column in the
                    // table. An insert without it fails, and values are limited to 50 characters.
                    b.Property<string>("PasswordHash")
                        .IsRequired()
                        .HasColumnType("nvarchar(50)")
                        .HasMaxLength(50);

                    // Nullable, unbounded binary. EF maps byte[] to varbinary, so the bytes are
                    // stored as given.
                    b.Property<byte[]>("PasswordHistory")
                        .HasColumnType("varbinary(max)");

                    b.Property<DateTime?>("PasswordModified")
                        .HasColumnType("datetime2");

                    b.Property<bool?>("UpcomingPasswordExpiryNotifSent")
                        .HasColumnType("bit");

                    // varchar rather than nvarchar, so the text is held in the column's code page,
                    // and characters outside that code page are not preserved. Without a
                    // HasMaxLength call, the column type alone caps it at 512.
                    b.Property<string>("WinSID")
                        .HasColumnType("varchar(512)");

                    // Composite key of SID then Timestamp. SQL Server clusters the primary key by
                    // default, so each SID's entries are stored together in time order.
                    b.HasKey("SID", "Timestamp");

                    // Index for lookups by OriginType. It is not unique, so many rows may share a
                    // value, including NULL.
                    b.HasIndex("OriginType");

                    // Composite index with WinSID first. It serves lookups on WinSID alone or on
                    // WinSID with AccountOriginId, but not on AccountOriginId alone.
                    b.HasIndex("WinSID", "AccountOriginId");

                    // Stored as UserMigrationLog, a name that differs from the entity name.
                    b.ToTable("UserMigrationLog");
                });

            // The provider settings table holds one row per Name, with the whole configuration
            // kept as text in the Settings column.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", b =>
                {
                    // Primary key of at most 128 characters. Logins.IdProvider refers to it, so
                    // the cascade configured at the end of this method deletes a provider's logins
                    // together with the provider's row.
                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    // Required, unbounded text. Nothing in the model ties its content to a
                    // template row.
                    b.Property<string>("Settings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Single-column key, so each Name can hold only one settings row.
                    b.HasKey("Name");

                    // Stored as IDProviderSettings, the target table of the only foreign key in
                    // this model.
                    b.ToTable("IDProviderSettings");
                });

            // A key/value table: each Key appears once and must carry a non-null Value.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.Settings", b =>
                {
                    // Primary key of at most 255 characters. Writing an existing Key as a new row
                    // fails rather than replacing the stored value.
                    b.Property<string>("Key")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // Required and unbounded, so storing a key with a NULL value is rejected.
                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Single-column key on Key.
                    b.HasKey("Key");

                    // Stored as Settings in the oidc schema.
                    b.ToTable("Settings");
                });

            // A second configuration block for LoginData that holds only its relationship. EF
            // combines it with the earlier block, so the property settings and the foreign key
            // belong to one entity.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // A required many-to-one link from Logins.IdProvider to
                    // IDProviderSettings.Name, with no navigation property on either side: the
                    // null argument and the empty WithMany. Cascade delete means removing a
                    // provider settings row removes every login that points to it. IsRequired
                    // means a login row can never exist without a matching provider row.
                    b.HasOne("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", null)
                        .WithMany()
                        .HasForeignKey("IdProvider")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });
        }
    }
}
