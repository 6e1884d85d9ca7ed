using System;
using RentaZo.Security.Oidc.Dal.Contracts;
using RentaZo.Security.Oidc.Dal.Contracts.Models;
using RentaZo.Security.Oidc.Dal.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations {
	[DbContext(typeof(OidcDataContext))]
	[Migration("20210126132030_v48")]
	partial class UserMigrationLogCompositeKey {
		protected override void BuildTargetModel(ModelBuilder modelBuilder) {
			modelBuilder
				.HasDefaultSchema("oidc")
				.HasAnnotation("ProductVersion", "3.1.8")
				.HasAnnotation("Relational:MaxIdentifierLength", 128)
				.HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

			modelBuilder.Entity(
				"RentaZo.Security.Oidc.Dal.Contracts.IdProviderSettingsTemplate",
				b => {
					b.Property<string>("Name").HasMaxLength(128).HasColumnType("nvarchar(128)");
					b.Property<string>("DisplayName").IsRequired().HasMaxLength(255).HasColumnType("nvarchar(255)");
					b.Property<string>("Parameters").HasColumnType("nvarchar(max)");
					b.Property<string>("Pattern").IsRequired().HasColumnType("nvarchar(max)");
					b.HasKey("Name");
					b.ToTable("IDProviderSettingsTemplates");
					b.HasData(
					new { Name = "AzureAD", DisplayName = "Azure Active Directory", Pattern = @"{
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
}", Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-azure.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""Tenant"":{""Name"":""Tenant"",""DisplayName"":""Tenant ID"",""ToolTip"":""Your Microsoft Azure tenant."",""Type"":0,""DefaultValue"":null},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022, \u0022offline_access\u0022]""}}" },
					new { Name = "OktaCustomAuthServer", DisplayName = "Okta Custom Authorization Server", Pattern = @"{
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
}", Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-okta.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""OktaDomain"":{""Name"":""OktaDomain"",""DisplayName"":""Okta domain"",""ToolTip"":""Your Okta domain."",""Type"":0,""DefaultValue"":null},""AuthServerId"":{""Name"":""AuthServerId"",""DisplayName"":""Authorization server ID"",""ToolTip"":""Your Okta authorization server\u0027s ID. Use \u0022default\u0022 for the default authorization server"",""Type"":0,""DefaultValue"":null},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022, \u0022offline_access\u0022]""}}" },
					new { Name = "OktaOrgAuthServer", DisplayName = "Okta Org Authorization Server", Pattern = @"{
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
}", Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-okta.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""OktaOrg"":{""Name"":""OktaOrg"",""DisplayName"":""Okta org"",""ToolTip"":"" Your Okta organization\u0027s base URL (without http://)."",""Type"":0,""DefaultValue"":null},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022, \u0022offline_access\u0022]""}}" },
					new { Name = "Microsoft", DisplayName = "Microsoft", Pattern = @"{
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
}", Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-microsoft.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022, \u0022offline_access\u0022]""}}" },
					new { Name = "Google", DisplayName = "Google", Pattern = @"{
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
", Parameters = @"{""Name"":{""Name"":""Name"",""DisplayName"":""Name"",""ToolTip"":""The ID provider\u0027s name in the rentaZo server database."",""Type"":0,""DefaultValue"":null},""DisplayName"":{""Name"":""DisplayName"",""DisplayName"":""Display Name"",""ToolTip"":""The text on the ID provider\u0027s button you\u0027ll see on the login page."",""Type"":0,""DefaultValue"":null},""ButtonIconUrl"":{""Name"":""ButtonIconUrl"",""DisplayName"":""Login button icon URL"",""ToolTip"":""URL for the ID provider\u0027s icon that appears on the login page."",""Type"":0,""DefaultValue"":""sso_provider-google.svg""},""ButtonBackgroundColor"":{""Name"":""ButtonBackgroundColor"",""DisplayName"":""Login button background color"",""ToolTip"":""Button color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#fff""},""ButtonTextColor"":{""Name"":""ButtonTextColor"",""DisplayName"":""Login button text color"",""ToolTip"":""Text color for the ID provider\u0027s button that appears on the login page."",""Type"":0,""DefaultValue"":""#3B3751""},""ClientId"":{""Name"":""ClientID"",""DisplayName"":""Client ID"",""ToolTip"":""The Client ID that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":null},""ClientSecret"":{""Name"":""ClientSecret"",""DisplayName"":""Client secret"",""ToolTip"":""The client secret or secret key that the ID provider generated for your rentaZo server."",""Type"":0,""DefaultValue"":""""},""CallbackPath"":{""Name"":""CallbackPath"",""DisplayName"":""Callback path"",""ToolTip"":""The last part of the callback URL that you registered at the ID provider."",""Type"":0,""DefaultValue"":null},""Scope"":{""Name"":""Scope"",""DisplayName"":""Scope"",""ToolTip"":""List of the OIDC scopes that the Authentication Manager will send to the ID provider."",""Type"":4,""DefaultValue"":""[\u0022openid\u0022, \u0022profile\u0022, \u0022email\u0022, \u0022phone\u0022, \u0022address\u0022]""}}" }
					);
				});

			modelBuilder.Entity(
				"RentaZo.Security.Oidc.Dal.Contracts.LoginData",
				b => {
					b.Property<string>("IdHash").HasMaxLength(255).HasColumnType("nvarchar(255)");
					b.Property<long>("ExpireOn").HasColumnType("bigint");
					b.Property<string>("IdProvider").IsRequired().HasMaxLength(128).HasColumnType("nvarchar(128)");
					b.Property<string>("IdToken").HasColumnType("nvarchar(max)");
					b.Property<int>("LoginStatus").HasColumnType("int");
					b.Property<string>("Subject").HasMaxLength(255).HasColumnType("nvarchar(255)");
					b.Property<DateTime>(
						"Timestamp")
						.ValueGeneratedOnAdd()
						.HasColumnType("datetime2")
						.HasDefaultValueSql("getutcdate()");
					b.Property<string>("UserClaims").HasColumnType("nvarchar(max)");
					b.HasKey("IdHash");
					b.HasIndex("IdProvider");
					b.ToTable("Logins");
				});

			modelBuilder.Entity(
				"RentaZo.Security.Oidc.Dal.Contracts.Models.UserMigrationLogEntry",
				b => {
					b.Property<Guid>("SID").HasColumnType("uniqueidentifier");
					b.Property<DateTime>(
						"Timestamp")
						.ValueGeneratedOnAdd()
						.HasColumnType("datetime2")
						.HasDefaultValueSql("getutcdate()");
					b.Property<int?>("AccountOriginId").HasColumnType("int");
					b.Property<DateTime?>("LockedUntil").HasColumnType("datetime2");
					b.Property<short?>("LockoutCounter").HasColumnType("smallint");
					b.Property<byte?>("OriginType").HasColumnType("tinyint");
					b.Property<bool?>("PasswordExpiredNotifSent").HasColumnType("bit");
					b.Property<string>("PasswordHash").IsRequired().HasMaxLength(50).HasColumnType("nvarchar(50)");
					b.Property<byte[]>("PasswordHistory").HasColumnType("varbinary(max)");
					b.Property<DateTime?>("PasswordModified").HasColumnType("datetime2");
					b.Property<bool?>("UpcomingPasswordExpiryNotifSent").HasColumnType("bit");
					b.Property<string>("WinSID").HasColumnType("varchar(512)");
					b.HasKey("SID", "Timestamp");
					b.HasIndex("OriginType");
					b.HasIndex("WinSID", "AccountOriginId");
					b.ToTable("UserMigrationLog");
				});

			modelBuilder.Entity(
				"RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw",
				b => {
					b.Property<string>("Name").HasMaxLength(128).HasColumnType("nvarchar(128)");
					b.Property<string>("Settings").IsRequired().HasColumnType("nvarchar(max)");
					b.HasKey("Name");
					b.ToTable("IDProviderSettings");
				});

			modelBuilder.Entity(
				"RentaZo.Security.Oidc.Dal.SqlServer.Models.Settings",
				b => {
					b.Property<string>("Key").HasMaxLength(255).HasColumnType("nvarchar(255)");
					b.Property<string>("Value").IsRequired().HasColumnType("nvarchar(max)");
					b.HasKey("Key");
					b.ToTable("Settings");
				});

			modelBuilder.Entity(
				"RentaZo.Security.Oidc.Dal.Contracts.LoginData",
				b => {
					b.HasOne("RentaZo.Security.Oidc.Dal.SqlServer.Models.IdProviderSettingsRaw", null)
						.WithMany()
						.HasForeignKey("IdProvider")
						.OnDelete(DeleteBehavior.Cascade)
						.IsRequired();
				});
		}
	}
}
