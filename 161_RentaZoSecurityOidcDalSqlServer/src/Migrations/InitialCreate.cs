/*
 * Sets up the SQL Server storage for OIDC login data in an "oidc" schema using EF Core. Up creates
 * four tables, inserts three provider template rows and adds an index; Down drops those tables
 * again. BuildTargetModel describes the same shape as a model snapshot, which EF Core compares
 * against the current model when it plans the next migration. The only link between tables is
 * Logins.IdProvider, which refers to IDProviderSettings.Name. That link fixes the order of
 * creation and dropping, and it makes deleting a provider row cascade to its logins.
 */
namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{
    using System;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <summary>
    /// The DbContext attribute ties this migration to OidcDataContext. The Migration attribute's
    /// identifier orders it among that context's migrations and is the value recorded in the
    /// migrations history table once it has been applied.
    /// </summary>
    [DbContext(typeof(OidcDataContext))]
    [Migration("20200716140321_InitialCreate")]
    public class InitialCreate : Migration
    {
        /// <summary>
        /// Runs in a fixed order. The schema is ensured first so every schema-qualified table can
        /// be created. IDProviderSettings exists before Logins is created with a foreign key to it.
        /// The template rows go in only after their table exists. Each builder call returns an
        /// operation builder that is not needed further, so it is discarded with "_ =".
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // EnsureSchema creates "oidc" only if it is not already there. Down never drops it, so
            // the schema survives a rollback.
            _ = migrationBuilder.EnsureSchema(
                name: "oidc");

            // Holds one row per configured identity provider, keyed by Name. Name is limited to
            // 128 characters so it can serve as a primary key; SQL Server cannot use an
            // nvarchar(max) column as an index key. The same limit is used for Logins.IdProvider,
            // so the foreign key joins columns of the same type. Settings is unbounded text and
            // cannot be null.
            _ = migrationBuilder.CreateTable(
                name: "IDProviderSettings",
                columns: table => new
                {
                    Name = table.Column<string>(maxLength: 128, nullable: false),
                    Settings = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table => _ = table.PrimaryKey("PK_IDProviderSettings", x => x.Name),
                schema: "oidc");

            // Holds reusable provider templates keyed by Name. Parameters is the only nullable
            // column. Pattern is required, since each seeded row below relies on it to describe
            // the settings shape. Nothing links this table to IDProviderSettings by key, so
            // templates and configured providers can be added or removed independently.
            _ = migrationBuilder.CreateTable(
                name: "IDProviderSettingsTemplates",
                columns: table => new
                {
                    Name = table.Column<string>(maxLength: 128, nullable: false),
                    DisplayName = table.Column<string>(maxLength: 255, nullable: false),
                    Parameters = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Pattern = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table => _ = table.PrimaryKey("PK_IDProviderSettingsTemplates", x => x.Name),
                schema: "oidc");

            // A general key/value store. Key is bounded at 255 characters because it is the
            // primary key, while Value is unbounded and required, so an absent setting is a
            // missing row rather than a null value.
            _ = migrationBuilder.CreateTable(
                name: "Settings",
                columns: table => new
                {
                    Key = table.Column<string>(maxLength: 255, nullable: false),
                    Value = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table => _ = table.PrimaryKey("PK_Settings", x => x.Key),
                schema: "oidc");

            // Holds one row per login, keyed by IdHash. IdProvider is required, so every login
            // must name an existing IDProviderSettings row. LoginStatus is stored as an int and
            // ExpireOn as a bigint. Subject, UserClaims and IdToken are nullable. Timestamp gets
            // its value from the server's getutcdate() when an insert leaves it out, so it records
            // the UTC insert time.
            _ = migrationBuilder.CreateTable(
                name: "Logins",
                columns: table => new
                {
                    IdHash = table.Column<string>(maxLength: 255, nullable: false),
                    IdProvider = table.Column<string>(maxLength: 128, nullable: false),
                    LoginStatus = table.Column<int>(nullable: false),
                    ExpireOn = table.Column<long>(nullable: false),
                    Subject = table.Column<string>(maxLength: 255, nullable: true),
                    UserClaims = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IdToken = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Timestamp = table.Column<DateTime>(nullable: false, defaultValueSql: "getutcdate()")
                },
                constraints: table =>
                {
                    // IdHash alone is the key, so a second insert with the same IdHash fails
                    // rather than creating a duplicate login row.
                    _ = table.PrimaryKey("PK_Logins", x => x.IdHash);
                    // Cascade delete means removing a provider from IDProviderSettings also
                    // deletes every Logins row whose IdProvider equals that provider's Name.
                    // Without it, SQL Server would refuse the delete while any such login
                    // remained.
                    _ = table.ForeignKey(
                        name: "FK_Logins_IDProviderSettings_IdProvider",
                        column: x => x.IdProvider,
                        principalSchema: "oidc",
                        principalTable: "IDProviderSettings",
                        principalColumn: "Name",
                        onDelete: ReferentialAction.Cascade);
                },
                schema: "oidc");

            // Seeds the "AzureAD" template. Parameters is a JSON object whose keys (Name,
            // DisplayName, ButtonIconUrl, ButtonBackgroundColor, Tenant, ClientId, ClientSecret,
            // CallbackPath) each map to an entry with a Name, a DisplayName, a ToolTip, a Type and
            // a DefaultValue. Pattern is JSON text holding brace placeholders that use those same
            // keys. For example, {Tenant} appears in MetadataEndpointUri, Origin, Issuer and
            // Options.Authority. These values must stay identical to the matching HasData entry in
            // BuildTargetModel.
            _ = migrationBuilder.InsertData(
                table: "IDProviderSettingsTemplates",
                columns: new[] { "Name", "DisplayName", "Parameters", "Pattern" },
                values: new object[] { "AzureAD", "Azure Active Directory", "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#0089D6\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"The ID of the dedicated instance of the Azure AD service.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}", "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://login.microsoftonline.com/{Tenant}/v2.0/.well-known/openid-configuration\",\"Origin\":\"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://sts.windows.net/{Tenant}/\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://login.microsoftonline.com/{Tenant}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\":false},\"ClaimMap\":{\"UserName\":\"unique_name\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}" },
                schema: "oidc");

            // Seeds the "OktaCustomAuthServer" template. It has the same four common parameters as
            // the first row, plus OktaDomain and AuthServerId in place of Tenant. Both of these
            // feed the URL fields of Pattern, as in MetadataEndpointUri, which combines
            // {OktaDomain} and {AuthServerId}. Its ClaimMap takes UserName from preferred_username
            // rather than unique_name. Keep it in step with its HasData copy.
            _ = migrationBuilder.InsertData(
                table: "IDProviderSettingsTemplates",
                columns: new[] { "Name", "DisplayName", "Parameters", "Pattern" },
                values: new object[] { "OktaCustomAuthServer", "Okta Custom Authorization Server", "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#4CBF9D\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta Domain\",\"ToolTip\":\"The domain of the Okta organization (Okta Org).\",\"Type\":0,\"DefaultValue\":null},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization Server ID\",\"ToolTip\":\"The ID of the authorization server. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}", "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaDomain}/oauth2/{AuthServerId}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\": false},\"ClaimMap\": {\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}" },
                schema: "oidc");

            _ = migrationBuilder.InsertData(
                table: "IDProviderSettingsTemplates",
                columns: new[] { "Name", "DisplayName", "Parameters", "Pattern" },
                values: new object[] { "OktaOrgAuthServer", "Okta Org Authorization Server", "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The name/identifier of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#4CBF9D\"},\"OktaOrg\":{\"Name\":\"OktaOrg\",\"DisplayName\":\"Okta Org\",\"ToolTip\":\"The Okta Organization (Okta Org) base URL (without \\u0022http://\\u0022).\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}", "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaOrg}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaOrg}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaOrg}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaOrg}}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\":false},\"ClaimMap\":{\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}" },
                schema: "oidc");

            // Indexes the foreign key column so lookups of a provider's logins, and the cascade
            // delete that searches Logins by IdProvider, avoid a full table scan. It is created
            // after the table and constraints, and the index name matches the one HasIndex
            // produces in the snapshot.
            _ = migrationBuilder.CreateIndex(
                name: "IX_Logins_IdProvider",
                schema: "oidc",
                table: "Logins",
                column: "IdProvider");
        }

        /// <summary>
        /// Reverses Up by dropping the four tables. It leaves the "oidc" schema in place. Dropping
        /// the templates table also removes the three seeded rows, so running Up again inserts them
        /// without key conflicts.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The templates table has no foreign keys in either direction, so its place in the
            // drop order does not matter.
            _ = migrationBuilder.DropTable(
                name: "IDProviderSettingsTemplates",
                schema: "oidc");

            // Logins must be dropped before IDProviderSettings. While the foreign key on
            // Logins.IdProvider still exists, SQL Server refuses to drop the table it references.
            _ = migrationBuilder.DropTable(
                name: "Logins",
                schema: "oidc");

            // Settings is independent of the other tables, so dropping it here has no ordering
            // constraint.
            _ = migrationBuilder.DropTable(
                name: "Settings",
                schema: "oidc");

            // Dropped last among the linked tables, once nothing references it any longer.
            _ = migrationBuilder.DropTable(
                name: "IDProviderSettings",
                schema: "oidc");
        }

        /// <summary>
        /// Records the model as it stands after this migration. EF Core diffs this snapshot against
        /// the live model to find the operations for a later migration. Entities are named by
        /// type-name strings rather than CLR types, so the snapshot keeps working even if those
        /// classes are renamed or changed. Every column type, length, key and seed value here must
        /// agree with Up, or the next migration will contain spurious alter or update operations.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Because "oidc" is the default schema, the ToTable calls below need no schema
            // argument. MaxIdentifierLength is 128, which matches SQL Server's identifier limit.
            // IdentityColumn is only the default for integer keys, and none of these tables has
            // one.
            _ = modelBuilder
                .HasDefaultSchema("oidc")
                .HasAnnotation("ProductVersion", "3.1.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Mirrors the IDProviderSettingsTemplates table. Name has no IsRequired call, yet it
            // is the key, so EF Core treats it as required anyway.
            _ = modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate", b =>
                {
                    // The explicit nvarchar(128) column type and max length must stay equal to the
                    // maxLength: 128 used in CreateTable.
                    _ = b.Property<string>("Name")
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    // IsRequired corresponds to nullable: false in Up. Dropping it here would make
                    // the next diff emit an alter-column that relaxes the null constraint.
                    _ = b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // Parameters has no IsRequired call, matching the nullable column in Up, so a
                    // template may omit its parameter list.
                    _ = b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // Pattern is required and unbounded, matching the nvarchar(max), not-null
                    // column in Up.
                    _ = b.Property<string>("Pattern")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Key on Name, matching PK_IDProviderSettingsTemplates.
                    _ = b.HasKey("Name");

                    // With no schema argument, the table falls under the default "oidc" schema set
                    // above.
                    _ = b.ToTable("IDProviderSettingsTemplates");

                    // EF Core compares these anonymous objects, matched by their Name key, with
                    // the seed data of the current model. Any change to a value here or in the
                    // model becomes an UpdateData, InsertData or DeleteData operation in the next
                    // migration. Each object must therefore repeat character for character the row
                    // that InsertData in Up writes.
                    _ = b.HasData(
                        new
                        {
                            Name = "AzureAD",
                            DisplayName = "Azure Active Directory",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#0089D6\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"The ID of the dedicated instance of the Azure AD service.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}",
                            Pattern = "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://login.microsoftonline.com/{Tenant}/v2.0/.well-known/openid-configuration\",\"Origin\":\"https://login.microsoftonline.com/{Tenant}/oauth2/v2.0\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://sts.windows.net/{Tenant}/\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://login.microsoftonline.com/{Tenant}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\":false},\"ClaimMap\":{\"UserName\":\"unique_name\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
                        },
                        new
                        {
                            Name = "OktaCustomAuthServer",
                            DisplayName = "Okta Custom Authorization Server",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The identifier of the template.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the template.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#4CBF9D\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta Domain\",\"ToolTip\":\"The domain of the Okta organization (Okta Org).\",\"Type\":0,\"DefaultValue\":null},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization Server ID\",\"ToolTip\":\"The ID of the authorization server. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}",
                            Pattern = "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaDomain}/oauth2/{AuthServerId}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaDomain}/oauth2/{AuthServerId}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\": false},\"ClaimMap\": {\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
                        },
                        new
                        {
                            Name = "OktaOrgAuthServer",
                            DisplayName = "Okta Org Authorization Server",
                            Parameters = "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The name/identifier of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#4CBF9D\"},\"OktaOrg\":{\"Name\":\"OktaOrg\",\"DisplayName\":\"Okta Org\",\"ToolTip\":\"The Okta Organization (Okta Org) base URL (without \\u0022http://\\u0022).\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null}}",
                            Pattern = "{\"Name\":\"{Name}\",\"DisplayName\":\"{DisplayName}\",\"ButtonIconUrl\":\"{ButtonIconUrl}\",\"ButtonBackgroundColor\":\"{ButtonBackgroundColor}\",\"MetadataEndpointUri\":\"https://{OktaOrg}/.well-known/oauth-authorization-server\",\"Origin\":\"https://{OktaOrg}\",\"Audience\":\"{ClientId}\",\"Issuer\":\"https://{OktaOrg}\",\"SigningAlgorithm\":\"RS256\",\"ValidateLifetime\":true,\"ValidateTokenAtAppServer\":true,\"Options\":{\"Authority\":\"https://{OktaOrg}}\",\"ClientId\":\"{ClientId}\",\"ClientSecret\":\"{ClientSecret}\",\"CallbackPath\":\"{CallbackPath}\",\"Prompt\":\"login\",\"RefreshOnIssuerKeyNotFound\": true,\"GetClaimsFromUserInfoEndpoint\": true,\"RequireHttpsMetadata\": true,\"UseTokenLifetime\": true,\"UsePkce\":false},\"ClaimMap\":{\"UserName\":\"preferred_username\",\"FullName\":\"name\",\"Address\":\"address\",\"EmailAddress\":\"email\",\"PhoneNumber\":\"phone_number\"}}"
                        });
                });

            // Mirrors Logins. Properties are listed in alphabetical order after the key, which has
            // no effect on column order; CreateTable in Up sets that.
            _ = modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // IdHash is the key, bounded at 255 to match the primary key column.
                    _ = b.Property<string>("IdHash")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // ExpireOn is a non-nullable long, stored as bigint. Its unit is not fixed by
                    // this schema.
                    _ = b.Property<long>("ExpireOn")
                        .HasColumnType("bigint");

                    // IdProvider is required and limited to 128 characters, the same shape as
                    // IDProviderSettings.Name, which the relationship below needs.
                    _ = b.Property<string>("IdProvider")
                        .IsRequired()
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    // IdToken is unbounded and nullable, so a login row can exist before any token
                    // is stored.
                    _ = b.Property<string>("IdToken")
                        .HasColumnType("nvarchar(max)");

                    // LoginStatus is a non-nullable int, matching the int column in Up.
                    _ = b.Property<int>("LoginStatus")
                        .HasColumnType("int");

                    // Subject is bounded at 255 and nullable, matching its column in Up.
                    _ = b.Property<string>("Subject")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // ValueGeneratedOnAdd together with the getutcdate() default means that, on
                    // insert, EF Core leaves Timestamp out when it still holds default(DateTime).
                    // The server then fills it in, and EF reads the value back. An explicitly set
                    // non-default value is sent as-is and overrides the server time.
                    _ = b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // UserClaims is unbounded and nullable, matching its column in Up.
                    _ = b.Property<string>("UserClaims")
                        .HasColumnType("nvarchar(max)");

                    // Key on IdHash, matching PK_Logins.
                    _ = b.HasKey("IdHash");

                    // This corresponds to IX_Logins_IdProvider, which Up creates on the foreign
                    // key column.
                    _ = b.HasIndex("IdProvider");

                    // Maps to Logins in the default "oidc" schema.
                    _ = b.ToTable("Logins");
                });

            // Mirrors IDProviderSettings. The entity type name differs from the table name, so
            // ToTable below is what ties the two together.
            _ = modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", b =>
                {
                    // Name is the key and the foreign key target for Logins.IdProvider, so its
                    // type and length have to stay aligned with that column.
                    _ = b.Property<string>("Name")
                        .HasColumnType("nvarchar(128)")
                        .HasMaxLength(128);

                    // Settings is required and unbounded, matching its column in Up.
                    _ = b.Property<string>("Settings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Key on Name, matching PK_IDProviderSettings.
                    _ = b.HasKey("Name");

                    // Maps to IDProviderSettings in the default "oidc" schema.
                    _ = b.ToTable("IDProviderSettings");
                });

            // Mirrors the key/value Settings table.
            _ = modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.Settings", b =>
                {
                    // Key is bounded at 255 because it is the primary key column.
                    _ = b.Property<string>("Key")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    // Value is required and unbounded, matching its column in Up.
                    _ = b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Key on Key, matching PK_Settings.
                    _ = b.HasKey("Key");

                    // Maps to Settings in the default "oidc" schema.
                    _ = b.ToTable("Settings");
                });

            // The relationship is configured in a second block for LoginData, after every entity
            // has been declared, so that the principal type it names already exists in the
            // snapshot.
            _ = modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // The null navigation arguments mean neither side has a navigation property;
                    // the link exists only through the IdProvider value. IsRequired matches the
                    // non-nullable column. Cascade here corresponds to ReferentialAction.Cascade
                    // on FK_Logins_IDProviderSettings_IdProvider in Up.
                    _ = b.HasOne("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", null)
                        .WithMany()
                        .HasForeignKey("IdProvider")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });
        }
    }
}
