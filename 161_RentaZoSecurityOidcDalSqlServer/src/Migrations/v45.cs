/*
 * Adds a UserMigrationLog table to the oidc schema of the SQL Server database behind
 * OidcDataContext, and records the whole model the context has once that table exists. Up creates
 * the table with its primary key and two indexes, and Down drops it again. BuildTargetModel
 * rebuilds every entity, including the earlier tables and the provider template rows declared with
 * HasData. Entity Framework Core runs Up or Down when the database moves across this migration,
 * and compares the model from BuildTargetModel with the current model when it scaffolds the next
 * migration. The new table has no foreign keys, so creating or dropping it does not depend on any
 * other table.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using RentaZo.Security.Oidc.Dal.SqlServer;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{

    /// <summary>
    /// The DbContext attribute binds the migration to OidcDataContext, so only that context picks
    /// it up. The Migration attribute gives the id that orders it among the context's other
    /// migrations by string comparison. Once the migration is applied, that id is written to the
    /// migrations history table.
    /// </summary>
    [DbContext(typeof(OidcDataContext))]
    [Migration("20210122164233_v45")]
    public class v45 : Migration
    {

        /// <inheritdoc/>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Columns with no explicit type get the provider's default SQL Server type for their
            // CLR type. For example, Guid becomes uniqueidentifier and short becomes smallint,
            // which matches the column types BuildTargetModel lists for UserMigrationLogEntry.
            // Every column except SID, Timestamp and PasswordHash accepts NULL, so a row needs
            // only an SID and a hash. The server fills Timestamp from getutcdate() when an insert
            // leaves it out.
            migrationBuilder.CreateTable(
                name: "UserMigrationLog",
                columns: table => new
                {
                    SID = table.Column<Guid>(nullable: false),
                    Timestamp = table.Column<DateTime>(nullable: false, defaultValueSql: "getutcdate()"),
                    WinSID = table.Column<string>(type: "varchar(512)", nullable: true),
                    OriginType = table.Column<byte>(nullable: true),
                    AccountOriginId = table.Column<int>(nullable: true),
                    PasswordHash = table.Column<string>(maxLength: 50, nullable: false),
                    PasswordExpiredNotifSent = table.Column<bool>(nullable: true),
                    PasswordHistory = table.Column<byte[]>(nullable: true),
                    PasswordModified = table.Column<DateTime>(nullable: true),
                    UpcomingPasswordExpiryNotifSent = table.Column<bool>(nullable: true),
                    LockoutCounter = table.Column<short>(nullable: true),
                    LockedUntil = table.Column<DateTime>(nullable: true)
                },
                constraints: table =>
                {
                    // SID is the only key column, so each SID can occur in at most one row.
                    // Inserting a second entry with the same SID fails with a key violation rather
                    // than adding another row.
                    table.PrimaryKey("PK_UserMigrationLog", x => x.SID);
                },
                schema: "oidc");

            // A plain, non-unique index, so any number of rows may share one OriginType value,
            // NULL included. It lets queries that filter on OriginType seek instead of scanning
            // the table.
            migrationBuilder.CreateIndex(
                name: "IX_UserMigrationLog_OriginType",
                table: "UserMigrationLog",
                column: "OriginType",
                schema: "oidc");

            // A composite, non-unique index with WinSID as its leading column. It supports seeks
            // on WinSID alone or on WinSID and AccountOriginId together, but it cannot seek on
            // AccountOriginId alone. Both columns are nullable, and rows holding NULLs are still
            // indexed.
            migrationBuilder.CreateIndex(
                name: "IX_UserMigrationLog_WinSID_AccountOriginId",
                table: "UserMigrationLog",
                columns: new[] { "WinSID", "AccountOriginId" },
                schema: "oidc");
        }

        /// <inheritdoc/>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its primary key, both indexes and every row it
            // holds. No other table references UserMigrationLog, so nothing has to be dropped
            // first.
            migrationBuilder.DropTable(
                name: "UserMigrationLog",
                schema: "oidc");
        }

        /// <inheritdoc/>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Describes the full model as it stands after this migration, not just the new table.
            // Editing it changes what the next scaffolded migration contains, because that
            // migration is the difference between this model and the current one. Every entity
            // below that names no schema lands in oidc, the default schema set here.
            modelBuilder
                .HasDefaultSchema("oidc")
                .HasAnnotation("ProductVersion", "3.1.8")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

            // Each template row pairs Parameters, which lists the named values the template takes,
            // with Pattern, the settings JSON containing a brace-wrapped placeholder named after
            // each Parameters key. For example, {ClientId} in Pattern corresponds to the ClientId
            // entry in Parameters.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate", b =>
                {
                    // Name is the primary key and is capped at 128 characters, the same limit as
                    // IdProviderSettingsRaw.Name and LoginData.IdProvider. HasData rows are
                    // identified by this key when models are compared, so renaming a row shows up
                    // as a delete plus an insert.
                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    // Required and capped at 255 characters, so a template row without a display
                    // name is rejected by the database.
                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Optional and unbounded. It holds a JSON object keyed by parameter name, and
                    // each entry repeats its name and carries a display name, tooltip text, a Type
                    // number and a DefaultValue that may be null.
                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // Required and unbounded. It is a JSON template whose placeholders are
                    // replaced by the values that Parameters describes.
                    b.Property<string>("Pattern")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // The key is the string Name, so template lookups and HasData comparisons both
                    // go through it.
                    b.HasKey("Name");

                    // The SQL table name uses a different capitalization from the entity name. Raw
                    // SQL must use the table name shown here.
                    b.ToTable("IDProviderSettingsTemplates");

                    // Declares five template rows as part of the model, so changing, adding or
                    // removing any of them makes the next migration emit matching update, insert
                    // or delete operations. In each Pattern, the {Scope} placeholder sits
                    // unquoted, so the substituted text must itself be valid JSON; the Scope
                    // defaults are written as JSON arrays of scope names. One parameter can fill
                    // several spots: in the first template, {Tenant} appears in the metadata
                    // endpoint, origin, issuer and authority strings, so a single tenant value
                    // completes all four. The templates differ in which claim feeds UserName:
                    // unique_name in the first, preferred_username in the Okta and Microsoft rows,
                    // and email in the Google row. The Google default scope list also leaves out
                    // offline_access, which the other four include.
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

            // LoginData has one row per login, keyed by IdHash. Each row points through IdProvider
            // to a provider settings row, as the relationship at the end of this method sets up.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // The key is capped at 255 characters and is not generated, so the caller must
                    // set it on every insert.
                    b.Property<string>("IdHash")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // A non-nullable 64-bit value with no database default and no value
                    // generation. If the application leaves it unset, it is inserted as 0.
                    b.Property<long>("ExpireOn")
                        .HasColumnType("bigint");

                    // Required and capped at 128 characters to match IdProviderSettingsRaw.Name.
                    // It is the foreign key declared further down, so every value must name an
                    // existing provider settings row.
                    b.Property<string>("IdProvider")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    b.Property<string>("IdToken")
                        .HasColumnType("nvarchar(max)");

                    // Stored as a non-nullable int with no default, so an unset value is inserted
                    // as 0.
                    b.Property<int>("LoginStatus")
                        .HasColumnType("int");

                    // Optional and capped at 255 characters. Longer values fail on save.
                    b.Property<string>("Subject")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Because the property is ValueGeneratedOnAdd, Entity Framework Core leaves
                    // the column out of the INSERT when the property holds default(DateTime), and
                    // the server stores the current UTC time. A non-default value set by the
                    // caller is sent and kept.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    b.Property<string>("UserClaims")
                        .HasColumnType("nvarchar(max)");

                    // IdHash is the sole key, so saving a second login with the same hash fails
                    // instead of creating a duplicate.
                    b.HasKey("IdHash");

                    // Indexes the foreign key column. Joins to provider settings and the cascading
                    // deletes from that table can then find a provider's logins without a full
                    // scan.
                    b.HasIndex("IdProvider");

                    b.ToTable("Logins");
                });

            // This entity must mirror the table created in Up column for column. Any disagreement
            // in types, nullability or indexes would appear as extra operations in the next
            // scaffolded migration.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.Models.UserMigrationLogEntry", b =>
                {
                    // No value generation is configured for this Guid key, so every entry must
                    // carry its SID from the caller.
                    b.Property<Guid>("SID")
                        .HasColumnType("uniqueidentifier");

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

                    // Required and capped at 50 characters, matching the maxLength given in Up.
                    // Longer values are rejected on save.
                    b.Property<string>("PasswordHash")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // Stored as unbounded binary data with no structure declared in the model.
                    b.Property<byte[]>("PasswordHistory")
                        .HasColumnType("varbinary(max)");

                    b.Property<DateTime?>("PasswordModified")
                        .HasColumnType("datetime2");

                    // Configured the same way as LoginData.Timestamp: it is omitted from an INSERT
                    // when unset, so getutcdate() supplies the value.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    b.Property<bool?>("UpcomingPasswordExpiryNotifSent")
                        .HasColumnType("bit");

                    // Declared as varchar, unlike the nvarchar string columns elsewhere. Only
                    // characters in the column's code page are stored faithfully.
                    b.Property<string>("WinSID")
                        .HasColumnType("varchar(512)");

                    // The key, and the two indexes that follow, restate what Up creates, so the
                    // snapshot and the database agree.
                    b.HasKey("SID");

                    b.HasIndex("OriginType");

                    // The column order WinSID, AccountOriginId must stay the same as in Up.
                    // Reversing it would make the next migration rebuild the index.
                    b.HasIndex("WinSID", "AccountOriginId");

                    // The table falls under the default schema oidc, which matches the schema
                    // argument Up passes when it creates the table.
                    b.ToTable("UserMigrationLog");
                });

            // Stores one settings document per provider, keyed by Name. It is the principal end of
            // the LoginData relationship below.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", b =>
                {
                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    // Required and unbounded, so a provider row cannot exist without settings
                    // text.
                    b.Property<string>("Settings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Name is the principal key that LoginData.IdProvider refers to. Changing its
                    // type or length requires changing that column too.
                    b.HasKey("Name");

                    b.ToTable("IDProviderSettings");
                });

            // A key-value table in which each Key appears at most once.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.Settings", b =>
                {
                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Required, so a key can never be stored with a NULL value.
                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Keys are capped at 255 characters and unique through the primary key, so
                    // writing an existing key must update the row rather than insert a new one.
                    b.HasKey("Key");

                    b.ToTable("Settings");
                });

            // The relationship is declared in a second block for LoginData because the snapshot
            // configures relationships only after both entities have been defined above.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // Declares no navigation property on either side and links
                    // LoginData.IdProvider to the primary key Name of IdProviderSettingsRaw.
                    // IsRequired means every login must reference an existing provider row.
                    // Because of the cascade, deleting a provider row that three logins refer to
                    // also deletes those three Logins rows.
                    b.HasOne("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", null)
                        .WithMany()
                        .HasForeignKey("IdProvider")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });
        }
    }
}
