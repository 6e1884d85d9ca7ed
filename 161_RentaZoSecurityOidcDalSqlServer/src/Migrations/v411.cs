/*
 * Rewrites the stored JSON of the six seeded ID-provider settings templates in
 * oidc.IDProviderSettingsTemplates. Up rewrites the Parameters column of each template. For the
 * "OktaOrgAuthServer" row it also rewrites the Pattern column. In the Parameters text that Up
 * writes, any entry with no default leaves out the DefaultValue key; Down writes the same entries
 * back with an explicit "DefaultValue":null. BuildTargetModel records the full EF Core model as it
 * stands once Up has run: the six template seed rows, using the same strings Up writes, the login,
 * settings and user migration log tables, one view-mapped entity, and the foreign key from logins
 * to provider settings. Each UpdateData call picks a single row by its Name primary key, so the
 * calls do not depend on each other and their order does not matter.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using RentaZo.Security.Oidc.Dal.SqlServer;

#nullable disable

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{
    /// <summary>
    /// DbContext ties this migration to OidcDataContext, so EF Core tooling only applies it when
    /// migrating that context. The Migration ID string is how EF Core orders this migration among
    /// the others. It is also the value written to the migrations history table once Up completes,
    /// so renaming it makes the database look as if this migration had never run.
    /// </summary>
    [DbContext(typeof(OidcDataContext))]
    [Migration("20220704130253_v411")]
    public class v411 : Migration
    {
        /// <summary>
        /// Runs when the database moves forward past this migration. Each call replaces the whole
        /// column value for one template row; it does not merge JSON. Any hand edits to these six
        /// rows' Parameters, or to the "OktaOrgAuthServer" Pattern, are therefore overwritten. Rows
        /// stored under any other Name are not touched.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "AzureAD",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"Your Microsoft Azure tenant.\",\"Type\":0},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                schema: "oidc");

            // The "Google" template has no tenant-style input because its Pattern uses fixed
            // endpoints at accounts.google.com. Its Scope default has five items and, unlike the
            // AzureAD, Microsoft and both Okta rows, leaves out offline_access. Name, DisplayName,
            // ClientId and CallbackPath have no default, so their entries have no DefaultValue
            // key.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "Google",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-google.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022]\"}}",
                schema: "oidc");

            // The "Microsoft" template has the same input keys as Google, because its Pattern
            // hard-codes the consumers path rather than taking a tenant. Its Scope default does
            // include offline_access. As in the other Up calls, only entries that carry a real
            // default keep a DefaultValue key.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "Microsoft",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-microsoft.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                schema: "oidc");

            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OktaCustomAuthServer",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta domain\",\"ToolTip\":\"Your Okta domain.\",\"Type\":0},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization server ID\",\"ToolTip\":\"Your Okta authorization server\\u0027s ID. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                schema: "oidc");

            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OktaOrgAuthServer",
                columns: new[] { "Parameters", "Pattern" },
                values: new object[] { "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"OktaOrg\":{\"Name\":\"OktaOrg\",\"DisplayName\":\"Okta org\",\"ToolTip\":\" Your Okta organization\\u0027s base URL (without http://).\",\"Type\":0},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}", "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://{OktaOrg}/.well-known/oauth-authorization-server\",\r\n  \"Origin\": \"https://{OktaOrg}\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{OktaOrg}\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{OktaOrg}\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}" },
                schema: "oidc");

            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OneLogin",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The name/identifier of the ID provider.\",\"Type\":0},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the ID provider.\",\"Type\":0},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-onelogin.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#1c1f2a\"},\"TenantId\":{\"Name\":\"TenantId\",\"DisplayName\":\"Tenant/Auth Server ID\",\"ToolTip\":\"The ID name of the OnelLogin tenant/OpenId Connect Authorization server instance.\",\"Type\":0},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022]\"}}",
                schema: "oidc");
        }

        /// <summary>
        /// Runs when the database is reverted to a migration before this one. It touches the same
        /// six rows and the same columns as Up, and writes back text in which entries without a
        /// default carry "DefaultValue":null. Reverting and then reapplying therefore ends with
        /// exactly the strings Up writes.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Same "AzureAD" row and column as the first Up call. Here Name, DisplayName, Tenant,
            // ClientId and CallbackPath each carry "DefaultValue":null, and the entries that do
            // have defaults keep the same values as in Up. Code that reads these templates will
            // therefore see a DefaultValue key that is present but null, instead of absent.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "AzureAD",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-azure.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"Tenant\":{\"Name\":\"Tenant\",\"DisplayName\":\"Tenant ID\",\"ToolTip\":\"Your Microsoft Azure tenant.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                schema: "oidc");

            // Restores "Google" Parameters with "DefaultValue":null on Name, DisplayName, ClientId
            // and CallbackPath. The five-item Scope default and the icon and color defaults are
            // the same as in the Up text.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "Google",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-google.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022]\"}}",
                schema: "oidc");

            // Restores "Microsoft" Parameters. The null defaults sit on the same four entries as
            // in the Google row, and the Scope default again has six items including
            // offline_access.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "Microsoft",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-microsoft.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                schema: "oidc");

            // Restores "OktaCustomAuthServer" Parameters. OktaDomain and AuthServerId join Name,
            // DisplayName, ClientId and CallbackPath in carrying an explicit "DefaultValue":null.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OktaCustomAuthServer",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"OktaDomain\":{\"Name\":\"OktaDomain\",\"DisplayName\":\"Okta domain\",\"ToolTip\":\"Your Okta domain.\",\"Type\":0,\"DefaultValue\":null},\"AuthServerId\":{\"Name\":\"AuthServerId\",\"DisplayName\":\"Authorization server ID\",\"ToolTip\":\"Your Okta authorization server\\u0027s ID. Use \\u0022default\\u0022 for the default authorization server\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}",
                schema: "oidc");

            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OktaOrgAuthServer",
                columns: new[] { "Parameters", "Pattern" },
                values: new object[] { "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The ID provider\\u0027s name in the rentaZo server database.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The text on the ID provider\\u0027s button you\\u0027ll see on the login page.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button icon URL\",\"ToolTip\":\"URL for the ID provider\\u0027s icon that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"sso_provider-okta.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"Button color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#fff\"},\"ButtonTextColor\":{\"Name\":\"ButtonTextColor\",\"DisplayName\":\"Login button text color\",\"ToolTip\":\"Text color for the ID provider\\u0027s button that appears on the login page.\",\"Type\":0,\"DefaultValue\":\"#3B3751\"},\"OktaOrg\":{\"Name\":\"OktaOrg\",\"DisplayName\":\"Okta org\",\"ToolTip\":\" Your Okta organization\\u0027s base URL (without http://).\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client secret\",\"ToolTip\":\"The client secret or secret key that the ID provider generated for your rentaZo server.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback path\",\"ToolTip\":\"The last part of the callback URL that you registered at the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"List of the OIDC scopes that the Authentication Manager will send to the ID provider.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022, \\u0022address\\u0022, \\u0022offline_access\\u0022]\"}}", "{\r\n  \"Name\": \"{Name}\",\r\n  \"DisplayName\": \"{DisplayName}\",\r\n  \"ButtonIconUrl\": \"{ButtonIconUrl}\",\r\n  \"ButtonBackgroundColor\": \"{ButtonBackgroundColor}\",\r\n  \"ButtonTextColor\": \"{ButtonTextColor}\",\r\n  \"MetadataEndpointUri\": \"https://{OktaOrg}/.well-known/oauth-authorization-server\",\r\n  \"Origin\": \"https://{OktaOrg}\",\r\n  \"Audience\": \"{ClientId}\",\r\n  \"Issuer\": \"https://{OktaOrg}\",\r\n  \"SigningAlgorithm\": \"RS256\",\r\n  \"ValidateLifetime\": true,\r\n  \"ValidateTokenAtAppServer\": true,\r\n  \"Options\": {\r\n    \"Authority\": \"https://{OktaOrg}}\",\r\n    \"ClientId\": \"{ClientId}\",\r\n    \"ClientSecret\": \"{ClientSecret}\",\r\n    \"CallbackPath\": \"{CallbackPath}\",\r\n    \"Prompt\": \"login\",\r\n    \"RefreshOnIssuerKeyNotFound\": true,\r\n    \"GetClaimsFromUserInfoEndpoint\": true,\r\n    \"RequireHttpsMetadata\": true,\r\n    \"UseTokenLifetime\": true,\r\n    \"Scope\": {Scope},\r\n    \"UsePkce\": false\r\n  },\r\n  \"ClaimMap\": {\r\n    \"UserName\": \"preferred_username\",\r\n    \"FullName\": \"name\",\r\n    \"Address\": \"address\",\r\n    \"EmailAddress\": \"email\",\r\n    \"PhoneNumber\": \"phone_number\"\r\n  }\r\n}" },
                schema: "oidc");

            // Restores "OneLogin" Parameters with "DefaultValue":null on Name, DisplayName,
            // TenantId, ClientId and CallbackPath. The four-item Scope default and the #1c1f2a
            // background color are the same as in the Up text.
            migrationBuilder.UpdateData(
                table: "IDProviderSettingsTemplates",
                keyColumn: "Name",
                keyValue: "OneLogin",
                column: "Parameters",
                value: "{\"Name\":{\"Name\":\"Name\",\"DisplayName\":\"Name\",\"ToolTip\":\"The name/identifier of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"DisplayName\":{\"Name\":\"DisplayName\",\"DisplayName\":\"Display Name\",\"ToolTip\":\"The human friendly name of the ID provider.\",\"Type\":0,\"DefaultValue\":null},\"ButtonIconUrl\":{\"Name\":\"ButtonIconUrl\",\"DisplayName\":\"Login button Icon Url\",\"ToolTip\":\"The URL of the icon used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"sso_provider-onelogin.svg\"},\"ButtonBackgroundColor\":{\"Name\":\"ButtonBackgroundColor\",\"DisplayName\":\"Login button background color\",\"ToolTip\":\"The background color used by the login button of the OIDC login page for logging in with this ID provider.\",\"Type\":0,\"DefaultValue\":\"#1c1f2a\"},\"TenantId\":{\"Name\":\"TenantId\",\"DisplayName\":\"Tenant/Auth Server ID\",\"ToolTip\":\"The ID name of the OnelLogin tenant/OpenId Connect Authorization server instance.\",\"Type\":0,\"DefaultValue\":null},\"ClientId\":{\"Name\":\"ClientID\",\"DisplayName\":\"Client ID\",\"ToolTip\":\"The Client ID used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"ClientSecret\":{\"Name\":\"ClientSecret\",\"DisplayName\":\"Client Secret\",\"ToolTip\":\"The Client Secret/secret key used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":\"\"},\"CallbackPath\":{\"Name\":\"CallbackPath\",\"DisplayName\":\"Callback Path\",\"ToolTip\":\"The callback path, a relative URL (relative to the RentaZo OIDC Backed base URL) used when the RentaZo application is registered at the specific identity provider.\",\"Type\":0,\"DefaultValue\":null},\"Scope\":{\"Name\":\"Scope\",\"DisplayName\":\"Scope\",\"ToolTip\":\"The list of OIDC scopes to request the matching claims from the server.\",\"Type\":4,\"DefaultValue\":\"[\\u0022openid\\u0022, \\u0022profile\\u0022, \\u0022email\\u0022, \\u0022phone\\u0022]\"}}",
                schema: "oidc");
        }

        /// <summary>
        /// Describes the whole model as it stands once Up has run. Entity types are named by string
        /// and properties are listed with explicit column types, so this description stays fixed
        /// even if the CLR entity classes change later. Its seed data matches the strings Up
        /// writes. Because EF Core compares seed data between models, a later migration computed
        /// against this model sees no change in these six rows.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Tables configured without their own schema go to oidc. MaxIdentifierLength 128 is
            // the SQL Server limit on identifier length; EF Core shortens longer generated names,
            // such as key and index names, to fit it.
            modelBuilder
                .HasDefaultSchema("oidc")
                .HasAnnotation("ProductVersion", "6.0.1")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default value generation strategy for integer key
            // columns in this model.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // One row per supported provider kind. Parameters describes the inputs an
            // administrator supplies, each with a display name, tooltip, numeric Type and optional
            // DefaultValue. Pattern is a JSON settings template whose {Key} placeholders use the
            // Parameters keys, for example {ClientId}, {CallbackPath} or {Scope}.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate", b =>
                {
                    // Name is the primary key. Its 128-character limit matches Logins.IdProvider
                    // and IDProviderSettings.Name, so the same provider name fits in all three
                    // columns.
                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    // Required human-readable label of up to 255 characters, for example "Okta Org
                    // Authorization Server" in the seed data.
                    b.Property<string>("DisplayName")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Nullable because there is no IsRequired here, unlike Pattern. A template row
                    // may therefore exist with no Parameters text at all.
                    b.Property<string>("Parameters")
                        .HasColumnType("nvarchar(max)");

                    // Required and of unbounded length: every template row must carry a Pattern
                    // string, even though Parameters may be null.
                    b.Property<string>("Pattern")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // The Name key is why every UpdateData call uses Name as its keyColumn. Each
                    // keyValue matches at most one row, so every update call changes at most one
                    // template.
                    b.HasKey("Name");

                    // Gives the schema explicitly, which places the table in oidc whatever the
                    // default schema is.
                    b.ToTable("IDProviderSettingsTemplates", "oidc");

                    // Six seed rows, keyed "AzureAD", "OktaCustomAuthServer", "OktaOrgAuthServer",
                    // "Microsoft", "Google" and "OneLogin". In each Pattern, {Scope} sits unquoted
                    // while the other placeholders sit inside quotes. This works because Scope's
                    // default is itself JSON array text: putting ["openid", "profile", "email",
                    // "phone"] in its place gives "Scope": ["openid", "profile", "email",
                    // "phone"]. ClaimMap takes UserName from unique_name for "AzureAD", from email
                    // for "Google", and from preferred_username for the rest. Google's and
                    // Microsoft's Patterns list their keys in a different order, which has no
                    // effect in a JSON object.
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

            // A single login record, stored in oidc.Logins. Its IdProvider column links it to a
            // provider settings row through the relationship declared at the end of this method.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // The primary key, up to 255 characters. Since it is the key, two logins can
                    // never share the same IdHash value.
                    b.Property<string>("IdHash")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Stored as a bigint number rather than a date column. Comparisons against it
                    // therefore work on whatever numeric scale the writing code uses.
                    b.Property<long>("ExpireOn")
                        .HasColumnType("bigint");

                    // Required, and limited to 128 characters to match IDProviderSettings.Name,
                    // the column it refers to through the foreign key below.
                    b.Property<string>("IdProvider")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    // Nullable with unbounded length, so a login row can exist before any ID token
                    // text has been stored.
                    b.Property<string>("IdToken")
                        .HasColumnType("nvarchar(max)");

                    // Stored as a plain int. Nothing in this model limits which values it may
                    // hold.
                    b.Property<int>("LoginStatus")
                        .HasColumnType("int");

                    // Nullable, up to 255 characters. It is not indexed, so searching by Subject
                    // scans the table.
                    b.Property<string>("Subject")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // ValueGeneratedOnAdd together with the getutcdate() default lets the database
                    // fill in the insert time in UTC. EF Core leaves the column out of the INSERT
                    // when the property still holds default(DateTime), so an entity saved with
                    // DateTime.MinValue gets the server time instead.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // Nullable, unbounded text column for the user's claims. It has no length cap,
                    // so a large claim set is not cut off.
                    b.Property<string>("UserClaims")
                        .HasColumnType("nvarchar(max)");

                    // IdHash alone identifies a login. Inserting a second row with the same hash
                    // fails on the key.
                    b.HasKey("IdHash");

                    // Supports finding logins by provider name. It also serves the cascading
                    // delete from IDProviderSettings, which has to find every login for a given
                    // provider.
                    b.HasIndex("IdProvider");

                    // Gives the table name and schema explicitly, as oidc.Logins.
                    b.ToTable("Logins", "oidc");
                });

            // An append-style history of user account states in oidc.UserMigrationLog. A SID may
            // have many entries, told apart by their timestamps.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.Models.UserMigrationLogEntry", b =>
                {
                    // Part of the composite key together with Timestamp, so the SID on its own
                    // need not be unique.
                    b.Property<Guid>("SID")
                        .HasColumnType("uniqueidentifier");

                    // The second key column, filled from getutcdate() at insert when EF Core sends
                    // no value. getutcdate() returns a datetime value with about 3 ms resolution,
                    // so two entries for one SID need timestamps at least one such step apart, or
                    // the second insert breaks the key.
                    b.Property<DateTime>("Timestamp")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("datetime2")
                        .HasDefaultValueSql("getutcdate()");

                    // Nullable; together with WinSID it forms the second index below.
                    b.Property<int?>("AccountOriginId")
                        .HasColumnType("int");

                    // Nullable point in time; it can be null for a row that records no lockout.
                    b.Property<DateTime?>("LockedUntil")
                        .HasColumnType("datetime2");

                    // Nullable smallint, so values range from -32768 to 32767.
                    b.Property<short?>("LockoutCounter")
                        .HasColumnType("smallint");

                    // Nullable tinyint, limited to 0 through 255. It has its own index.
                    b.Property<byte?>("OriginType")
                        .HasColumnType("tinyint");

                    // Nullable bit, so a row can hold true, false or unknown rather than just two
                    // states.
                    b.Property<bool?>("PasswordExpiredNotifSent")
                        .HasColumnType("bit");

                    // The one required string in this entity, capped at 50 characters. An insert
                    // with a null or longer value fails.
                    b.Property<string>("PasswordHash")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("nvarchar(50)");

                    // Raw bytes of unbounded length, nullable. The database does not check what
                    // structure the bytes have.
                    b.Property<byte[]>("PasswordHistory")
                        .HasColumnType("varbinary(max)");

                    // Nullable time of the last password change; nothing in this model gives it a
                    // default.
                    b.Property<DateTime?>("PasswordModified")
                        .HasColumnType("datetime2");

                    // Nullable bit, treated the same way as PasswordExpiredNotifSent.
                    b.Property<bool?>("UpcomingPasswordExpiryNotifSent")
                        .HasColumnType("bit");

                    // A non-Unicode varchar(512), unlike the nvarchar(max) column of the same name
                    // in the view-mapped entity below. Characters outside the database code page
                    // cannot be stored here unchanged.
                    b.Property<string>("WinSID")
                        .HasColumnType("varchar(512)");

                    // The composite key (SID, Timestamp) lets each SID appear many times, and
                    // keeps each SID's entries ordered by their key.
                    b.HasKey("SID", "Timestamp");

                    // Serves queries that filter entries by OriginType alone.
                    b.HasIndex("OriginType");

                    // Because WinSID is the leading column, this index serves lookups by WinSID
                    // alone or by WinSID together with AccountOriginId. It does not serve lookups
                    // by AccountOriginId alone.
                    b.HasIndex("WinSID", "AccountOriginId");

                    // Gives the table name and schema explicitly, as oidc.UserMigrationLog.
                    b.ToTable("UserMigrationLog", "oidc");
                });

            // Per-provider configuration stored as one JSON text in IDProviderSettings. Its Name
            // is what Logins.IdProvider refers to.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", b =>
                {
                    // The primary key, 128 characters long, matching the template Name and
                    // Logins.IdProvider.
                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("nvarchar(128)");

                    // Required and unbounded, so every provider row must hold some settings text.
                    b.Property<string>("Settings")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // The principal key of the login relationship declared at the end. Logins rows
                    // point at this column.
                    b.HasKey("Name");

                    // Gives the table name and schema explicitly, as oidc.IDProviderSettings.
                    b.ToTable("IDProviderSettings", "oidc");
                });

            // A general key/value store in oidc.Settings, one row per key.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.Settings", b =>
                {
                    // The primary key, up to 255 characters, so each key appears once.
                    b.Property<string>("Key")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    // Required, so a key cannot be stored with a null value; an empty string is
                    // the smallest value allowed.
                    b.Property<string>("Value")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    // Key alone identifies a setting. Writing an existing key again needs an
                    // update rather than an insert.
                    b.HasKey("Key");

                    // Gives the table name and schema explicitly, as oidc.Settings.
                    b.ToTable("Settings", "oidc");
                });

            // Read-only shape over the vUserMigrationLog view, with the same properties as
            // UserMigrationLogEntry. Because it is mapped with ToView, migrations create no table
            // for it. No key is declared here.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.SqlServer.Models.UserMigrationLogViewEntry", b =>
                {
                    // Each column repeats a UserMigrationLog column as it appears through the
                    // view.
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

                    // Declared as nvarchar(max) here, against nvarchar(50) and required in the
                    // table, so this entity places no length limit on what the view returns.
                    b.Property<string>("PasswordHash")
                        .HasColumnType("nvarchar(max)");

                    b.Property<byte[]>("PasswordHistory")
                        .HasColumnType("varbinary(max)");

                    b.Property<DateTime?>("PasswordModified")
                        .HasColumnType("datetime2");

                    // Plain Guid column; this entity does not combine SID and Timestamp into a
                    // key.
                    b.Property<Guid>("SID")
                        .HasColumnType("uniqueidentifier");

                    // Has no getutcdate() default here, since rows come from the view and are
                    // never inserted through this entity.
                    b.Property<DateTime>("Timestamp")
                        .HasColumnType("datetime2");

                    b.Property<bool?>("UpcomingPasswordExpiryNotifSent")
                        .HasColumnType("bit");

                    // Declared as nvarchar(max) here, against varchar(512) in the table.
                    b.Property<string>("WinSID")
                        .HasColumnType("nvarchar(max)");

                    // ToView is given no schema argument, unlike the ToTable calls above that name
                    // oidc explicitly.
                    b.ToView("vUserMigrationLog");
                });

            // A second configuration block for LoginData that carries only its relationship. It
            // comes after all the entity types so that IdProviderSettingsRaw is already defined
            // when the foreign key refers to it.
            modelBuilder.Entity("RentaZo.Security.Oidc.Dal.Contracts.LoginData", b =>
                {
                    // No navigation property is named on either side, so the link exists only as
                    // the IdProvider foreign key to IdProviderSettingsRaw.Name. Because of
                    // IsRequired, every login must name an existing provider row, or the insert
                    // fails. Because of Cascade, deleting a provider row deletes all of its Logins
                    // rows as well.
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
