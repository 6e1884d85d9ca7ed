/*
 * Builds up a protobuf-net RuntimeTypeModel contract for login, telemetry, licensing, proxy,
 * customer-portal and license-administration data types, with one private extension method per
 * type working on the model instance passed in. Each method looks the type up with Add(type,
 * false), which returns the MetaType already in the model when that type was added before, so the
 * repeated Add calls inside one method all extend the same contract. AddField then binds a field
 * number to a member given by its name. Passing false stops the library from inferring members
 * from attributes or conventions, so a type carries only the members mapped here. The field
 * numbers are the tags written on the wire, so both ends that exchange these types must use the
 * same number for the same member.
 */
using RentaZo.Activator.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Common.WCFCommunication;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Security.AuthContract;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.Login.Oidc;
using ProtoBuf.Meta;
using Bridarix.Utils.Net.Proxy;
using LicenseInUseInfo = RentaZo.Networking.Common.ELMAdmin.LicenseInUseInfo;

namespace RentaZo.Server.Api.Desktop.Model
{
    public static partial class ProtoBufExtensions
    {
        #region login predecessors

        /// <summary>
        /// Maps the backing fields of the auto-properties RndId, ServerPublicKey and Created rather
        /// than the properties themselves, so serialization reads and writes the stored values
        /// directly, whatever accessors the properties have; renaming one of those properties
        /// changes its backing field name, and the string here must be changed to match.
        /// </summary>
        private static void RegisterLoginTicket(this RuntimeTypeModel model) {
            // Tag 1; the next two lines add tags 2 and 3 to this same LoginTicket contract because
            // Add hands back the existing MetaType instead of creating a new one.
            model.Add(typeof (LoginTicket), false).AddField(1, "<RndId>k__BackingField");
            model.Add(typeof(LoginTicket), false).AddField(2, "<ServerPublicKey>k__BackingField");
            model.Add(typeof(LoginTicket), false).AddField(3, "<Created>k__BackingField");
        }

        /// <summary>
        /// Hands the work to the AddRSAParameters extension on the same model, so this method maps
        /// nothing of its own.
        /// </summary>
        private static void RegisterRSAParameters(this RuntimeTypeModel model) {
            model.AddRSAParameters();
        }

        /// <summary>
        /// Members are given by their plain names, and the library resolves these strings against
        /// the members of UserNameClientLoginInfo, so a renamed member must be renamed here too.
        /// </summary>
        private static void RegisterUserNameClientLoginInfo(this RuntimeTypeModel model) {
            model.Add(typeof (UserNameClientLoginInfo), false).AddField(1, "EncryptedClientCredential");
            model.Add(typeof(UserNameClientLoginInfo), false).AddField(2, "ClientProduct");
            model.Add(typeof(UserNameClientLoginInfo), false).AddField(3, "UILangCode");
            model.Add(typeof(UserNameClientLoginInfo), false).AddField(4, "SupportedLoginModes");
        }

        /// <summary>
        /// The member behind each tag must stay the same on both ends: if one side swapped tags 1
        /// and 2, a peer would read the encrypted password into UserName.
        /// </summary>
        private static void RegisterEncryptedClientCredential(this RuntimeTypeModel model) {
            model.Add(typeof (EncryptedClientCredential), false).AddField(1, "UserName");
            model.Add(typeof(EncryptedClientCredential), false).AddField(2, "EncryptedPassword");
            model.Add(typeof(EncryptedClientCredential), false).AddField(3, "IsEncryptedPasswordHashed");
        }
        private static void RegisterClientProduct(this RuntimeTypeModel model) {
            model.Add(typeof (ClientProduct), false).AddField(1, "Name");
            model.Add(typeof(ClientProduct), false).AddField(2, "Version");
        }

        /// <summary>
        /// Hands the work to the AddRentaZoVersion extension on the same model, so this method maps
        /// nothing of its own.
        /// </summary>
        private static void RegisterRentaZoVersion(this RuntimeTypeModel model) {
            model.AddRentaZoVersion();
        }

        /// <summary>
        /// This result and the SSO and AuthToken results use the member names AuthResult and
        /// UserInfo at tags 1 and 2, while the OIDC result uses AuthenticationResult and
        /// SecurityUserInfo, so each contract has to be checked against its own type.
        /// </summary>
        private static void RegisterUserNameLoginResult(this RuntimeTypeModel model) {
            model.Add(typeof (UserNameLoginResult), false).AddField(1, "AuthResult");
            model.Add(typeof(UserNameLoginResult), false).AddField(2, "UserInfo");
        }
        /// <summary>
        /// Maps eleven lower-case members at tags 1 to 11; a new member needs an unused number such
        /// as 12, so the existing tags keep their meaning for peers that were built with the
        /// current mapping.
        /// </summary>
        private static void RegisterSecurityUserInfo(this RuntimeTypeModel model) {
            model.Add(typeof (SecurityUserInfo), false).AddField(1, "sessionKey");
            model.Add(typeof(SecurityUserInfo), false).AddField(2, "userSid");
            model.Add(typeof(SecurityUserInfo), false).AddField(3, "roles");
            model.Add(typeof(SecurityUserInfo), false).AddField(4, "userName");
            model.Add(typeof(SecurityUserInfo), false).AddField(5, "userFullName");
            model.Add(typeof(SecurityUserInfo), false).AddField(6, "userSubVendorType");
            model.Add(typeof(SecurityUserInfo), false).AddField(7, "originType");
            model.Add(typeof(SecurityUserInfo), false).AddField(8, "originDescription");
            model.Add(typeof(SecurityUserInfo), false).AddField(9, "lightweightPmStatus");
            model.Add(typeof(SecurityUserInfo), false).AddField(10, "userDiscussionVisibility");
            model.Add(typeof(SecurityUserInfo), false).AddField(11, "canBatchDeleteResources");
        }
        /// <summary>
        /// Only the guid member is mapped, so a SessionKey is carried through this contract as that
        /// single value.
        /// </summary>
        private static void RegisterSessionKey(this RuntimeTypeModel model) {
            model.Add(typeof (SessionKey), false).AddField(1, "guid");
        }
        /// <summary>
        /// Two boolean-named members at tags 1 and 2; nothing else on the type takes part in
        /// serialization.
        /// </summary>
        private static void RegisterLightweightPmStatusDescriptor(this RuntimeTypeModel model) {
            model.Add(typeof (LightweightPmStatusDescriptor), false).AddField(1, "isLightweightPm");
            model.Add(typeof(LightweightPmStatusDescriptor), false).AddField(2, "canStartOnlyTemplateProjects");
        }
        /// <summary>
        /// Three tags, 1 to 3, for the general, generic and QTerm discussion switches.
        /// </summary>
        private static void RegisterUserDiscussionVisibility(this RuntimeTypeModel model) {
            model.Add(typeof (UserDiscussionVisibility), false).AddField(1, "IsDiscussionEnabled");
            model.Add(typeof(UserDiscussionVisibility), false).AddField(2, "IsGenericDiscussionEnabled");
            model.Add(typeof(UserDiscussionVisibility), false).AddField(3, "IsQTermDiscussionEnabled");
        }

        #endregion
        #region OIDC login
        /// <summary>
        /// Every string names an auto-property backing field; tags 2 to 5 hold the same member
        /// names that UserNameClientLoginInfo maps at tags 1 to 4, shifted up by one because
        /// LoginId takes tag 1, so ClientProduct is tag 3 here but tag 2 there.
        /// </summary>
        private static void RegisterOidcClientLoginInfo(this RuntimeTypeModel model) {
            model.Add(typeof (OidcClientLoginInfo), false).AddField(1, "<LoginId>k__BackingField");
            model.Add(typeof(OidcClientLoginInfo), false).AddField(2, "<EncryptedClientCredential>k__BackingField");
            model.Add(typeof(OidcClientLoginInfo), false).AddField(3, "<ClientProduct>k__BackingField");
            model.Add(typeof(OidcClientLoginInfo), false).AddField(4, "<UILangCode>k__BackingField");
            model.Add(typeof(OidcClientLoginInfo), false).AddField(5, "<SupportedLoginModes>k__BackingField");
        }
        private static void RegisterOidcLoginResult(this RuntimeTypeModel model) {
            model.Add(typeof (OidcLoginResult), false).AddField(1, "AuthenticationResult");
            model.Add(typeof(OidcLoginResult), false).AddField(2, "SecurityUserInfo");
        }

        #endregion
        #region UserName/PasswordHash login

        /// <summary>
        /// Uses lower-case member names, unlike the capitalised names of UserNameClientLoginInfo,
        /// so the two login info contracts cannot share a mapping even where they carry similar
        /// data.
        /// </summary>
        private static void RegisterUserNamePwdHashClientLoginInfo(this RuntimeTypeModel model) {
            model.Add(typeof (UserNamePwdHashClientLoginInfo), false).AddField(1, "userName");
            model.Add(typeof(UserNamePwdHashClientLoginInfo), false).AddField(2, "pwdHash");
            model.Add(typeof(UserNamePwdHashClientLoginInfo), false).AddField(3, "clientProduct");
            model.Add(typeof(UserNamePwdHashClientLoginInfo), false).AddField(4, "uiLang");
        }

        #endregion
        #region Guest login

        /// <summary>
        /// Only the product and UI language are mapped; no credential member is part of this
        /// contract.
        /// </summary>
        private static void RegisterGuestClientLoginInfo(this RuntimeTypeModel model) {
            model.Add(typeof(GuestClientLoginInfo), false).AddField(1, "clientProduct");
            model.Add(typeof(GuestClientLoginInfo), false).AddField(2, "uiLang");
        }

        #endregion
        #region SSO login

        /// <summary>
        /// Like the guest contract it carries only the product and UI language, but under the
        /// capitalised member names that this type uses.
        /// </summary>
        private static void RegisterSsoClientLoginInfo(this RuntimeTypeModel model) {
            model.Add(typeof (SsoClientLoginInfo), false).AddField(1, "ClientProduct");
            model.Add(typeof(SsoClientLoginInfo), false).AddField(2, "UILangCode");
        }

        /// <summary>
        /// Tag 2 nests the LoginResult member next to Response at tag 1; the nested value is
        /// written with whatever contract the model holds for that member's type.
        /// </summary>
        private static void RegisterSspiEstablishSessionResult(this RuntimeTypeModel model) {
            model.Add(typeof (SspiEstablishSessionResult), false).AddField(1, "Response");
            model.Add(typeof(SspiEstablishSessionResult), false).AddField(2, "LoginResult");
        }
        /// <summary>
        /// Extends the AuthResult and UserInfo pair at tags 1 and 2 with ServerVersion at tag 3 and
        /// MinClientVersion at tag 4.
        /// </summary>
        private static void RegisterSsoLoginResult(this RuntimeTypeModel model) {
            model.Add(typeof (SsoLoginResult), false).AddField(1, "AuthResult");
            model.Add(typeof(SsoLoginResult), false).AddField(2, "UserInfo");
            model.Add(typeof(SsoLoginResult), false).AddField(3, "ServerVersion");
            model.Add(typeof(SsoLoginResult), false).AddField(4, "MinClientVersion");
        }

        #endregion
        #region AuthToken login

        /// <summary>
        /// A single tag carries the encrypted key member; no other member of GetAuthTokenParam is
        /// serialized.
        /// </summary>
        private static void RegisterGetAuthTokenParam(this RuntimeTypeModel model) {
            model.Add(typeof (GetAuthTokenParam), false).AddField(1, "EncryptedSecureKey");
        }

        /// <summary>
        /// Backing-field names again; the property here is UiLangCode, while the OIDC contract uses
        /// UILangCode, and because the name lookup goes by the exact string, each contract must
        /// keep its own casing.
        /// </summary>
        private static void RegisterAuthTokenClientLoginInfo(this RuntimeTypeModel model) {
            model.Add(typeof (AuthTokenClientLoginInfo), false).AddField(1, "<EncryptedAuthToken>k__BackingField");
            model.Add(typeof(AuthTokenClientLoginInfo), false).AddField(2, "<ClientProduct>k__BackingField");
            model.Add(typeof(AuthTokenClientLoginInfo), false).AddField(3, "<UiLangCode>k__BackingField");
        }

        private static void RegisterAuthTokenLoginResult(this RuntimeTypeModel model) {
            model.Add(typeof (AuthTokenLoginResult), false).AddField(1, "AuthResult");
            model.Add(typeof(AuthTokenLoginResult), false).AddField(2, "UserInfo");
        }

        #endregion

        /// <summary>
        /// Two tags: the client's telemetry opt-in flag at 1 and the tracking identifier at 2.
        /// </summary>
        private static void RegisterClientTelemetryPreferences(this RuntimeTypeModel model) {
            model.Add(typeof (ClientTelemetryPreferences), false).AddField(1, "TelemetryEnabledByClient");
            model.Add(typeof(ClientTelemetryPreferences), false).AddField(2, "PrimaryTrackingID");
        }

        /// <summary>
        /// Maps the enabled state at tag 1 and the history switch at tag 2.
        /// </summary>
        private static void RegisterTelemetryCollectionConfig(this RuntimeTypeModel model) {
            model.Add(typeof (TelemetryCollectionConfig), false).AddField(1, "EnabledState");
            model.Add(typeof(TelemetryCollectionConfig), false).AddField(2, "IsHistoryEnabled");
        }

        /// <summary>
        /// Eight tags in declared order; the four Part members take tags 3 to 6, so Part1 is tag 3
        /// and Part4 is tag 6, with SubLicense and Email following at 7 and 8.
        /// </summary>
        private static void RegisterSerialNumber(this RuntimeTypeModel model) {
            model.Add(typeof(SerialNumber), false).AddField(1, "LicensedTo");
            model.Add(typeof(SerialNumber), false).AddField(2, "CompanyName");
            model.Add(typeof(SerialNumber), false).AddField(3, "Part1");
            model.Add(typeof(SerialNumber), false).AddField(4, "Part2");
            model.Add(typeof(SerialNumber), false).AddField(5, "Part3");
            model.Add(typeof(SerialNumber), false).AddField(6, "Part4");
            model.Add(typeof(SerialNumber), false).AddField(7, "SubLicense");
            model.Add(typeof(SerialNumber), false).AddField(8, "Email");
        }

        /// <summary>
        /// Tag 1 maps the member named SerialNumber, whose value is written with the model's
        /// contract for its type, and tag 3 maps LicensePools the same way.
        /// </summary>
        private static void RegisterCALServerActivationDetails(this RuntimeTypeModel model) {
            model.Add(typeof (CALServerActivationDetails), false).AddField(1, "SerialNumber");
            model.Add(typeof(CALServerActivationDetails), false).AddField(2, "HasValidCredential");
            model.Add(typeof (CALServerActivationDetails), false).AddField(3, "LicensePools");
        }

        /// <summary>
        /// Five tags, 1 to 5, cover validity, size, edition, expiry and description of one pool
        /// entry.
        /// </summary>
        private static void RegisterCALLicensePoolInfo(this RuntimeTypeModel model) {
            model.Add(typeof(CALLicensePoolInfo), false).AddField(1, "Valid");
            model.Add(typeof(CALLicensePoolInfo), false).AddField(2, "Size");
            model.Add(typeof(CALLicensePoolInfo), false).AddField(3, "Edition");
            model.Add(typeof(CALLicensePoolInfo), false).AddField(4, "Expiry");
            model.Add(typeof(CALLicensePoolInfo), false).AddField(5, "Description");
        }


        /// <summary>
        /// Maps the members str and crc as tags 1 and 2; the strings must keep these exact
        /// lower-case names.
        /// </summary>
        private static void RegisterStringAndCrc(this RuntimeTypeModel model) {
            model.Add(typeof (StringAndCrc), false).AddField(1, "str");
            model.Add(typeof(StringAndCrc), false).AddField(2, "crc");
        }

        /// <summary>
        /// A success flag at tag 1 and an error message at tag 2.
        /// </summary>
        private static void RegisterOnlineLicensePoolUpdateResult(this RuntimeTypeModel model) {
            model.Add(typeof (OnlineLicensePoolUpdateResult), false).AddField(1, "Success");
            model.Add(typeof(OnlineLicensePoolUpdateResult), false).AddField(2, "ErrorMessage");
        }

        /// <summary>
        /// Tag 2 holds AuthSettings, written with the model's contract for its type;
        /// RegisterProxyAuthenticationSettings, just below, maps the members of
        /// ProxyAuthenticationSettings.
        /// </summary>
        private static void RegisterProxySettings(this RuntimeTypeModel model) {
            model.Add(typeof (ProxySettings), false).AddField(1, "SettingType");
            model.Add(typeof(ProxySettings), false).AddField(2, "AuthSettings");
            model.Add(typeof(ProxySettings), false).AddField(3, "Address");
            model.Add(typeof(ProxySettings), false).AddField(4, "Port");
        }

        /// <summary>
        /// Three tags: the authentication type, then the user name and password members.
        /// </summary>
        private static void RegisterProxyAuthenticationSettings(this RuntimeTypeModel model) {
            model.Add(typeof (ProxyAuthenticationSettings), false).AddField(1, "AuthenticationType");
            model.Add(typeof(ProxyAuthenticationSettings), false).AddField(2, "UserName");
            model.Add(typeof(ProxyAuthenticationSettings), false).AddField(3, "Password");
        }
        /// <summary>
        /// A single tag for the history retention setting.
        /// </summary>
        private static void RegisterCALConfiguration(this RuntimeTypeModel model) {
            model.Add(typeof (CALConfiguration), false).AddField(1, "KeepHistoryForDays");
        }

        /// <summary>
        /// Tag 1 is the hashed-password flag and tag 2 the encrypted password it describes.
        /// </summary>
        private static void RegisterLoginRequest(this RuntimeTypeModel model) {
            model.Add(typeof (LoginRequest), false).AddField(1, "IsPasswordHashed");
            model.Add(typeof(LoginRequest), false).AddField(2, "EncryptedPassword");
        }

        /// <summary>
        /// Tag 1 is the result and tag 2 the session identifier.
        /// </summary>
        private static void RegisterLoginResponse(this RuntimeTypeModel model) {
            model.Add(typeof (LoginResponse), false).AddField(1, "Result");
            model.Add(typeof(LoginResponse), false).AddField(2, "SessionId");
        }

        /// <summary>
        /// Tags 4 and 5 hold the nested LanguageConfig and SignupConfig members; the next two
        /// methods map CustomerPortalLanguageConfig and CustomerPortalSignupConfig.
        /// </summary>
        private static void RegisterCustomerPortalConfig(this RuntimeTypeModel model) {
            model.Add(typeof (CustomerPortalConfig), false).AddField(1, "QuoteExpirationTime");
            model.Add(typeof (CustomerPortalConfig), false).AddField(2, "ExpiredQuoteDeletionTime");
            model.Add(typeof (CustomerPortalConfig), false).AddField(3, "CustomerPortalWebAddress");
            model.Add(typeof (CustomerPortalConfig), false).AddField(4, "LanguageConfig");
            model.Add(typeof (CustomerPortalConfig), false).AddField(5, "SignupConfig");
        }

        /// <summary>
        /// Tag 1 maps the language pairs member, whose items are mapped by
        /// RegisterSupportedLanguagePairsItem, and tag 2 maps the target language list.
        /// </summary>
        private static void RegisterCustomerPortalLanguageConfig(this RuntimeTypeModel model) {
            model.Add(typeof (CustomerPortalLanguageConfig), false).AddField(1, "SupportedLanguagePairs");
            model.Add(typeof (CustomerPortalLanguageConfig), false).AddField(2, "SupportedTargetLanguages");
        }
        /// <summary>
        /// Three boolean-named switches at tags 1 to 3.
        /// </summary>
        private static void RegisterCustomerPortalSignupConfig(this RuntimeTypeModel model) {
            model.Add(typeof (CustomerPortalSignupConfig), false).AddField(1, "AutomaticSignupApproval");
            model.Add(typeof (CustomerPortalSignupConfig), false).AddField(2, "EnterpriseUseCase");
            model.Add(typeof (CustomerPortalSignupConfig), false).AddField(3, "CustomerRegistrationEnabled");
        }

        /// <summary>
        /// One entry pairs a source language at tag 1 with its target languages at tag 2.
        /// </summary>
        private static void RegisterSupportedLanguagePairsItem(this RuntimeTypeModel model) {
            model.Add(typeof(SupportedLanguagePairsItem), false).AddField(1, "SourceLanguage");
            model.Add(typeof(SupportedLanguagePairsItem), false).AddField(2, "TargetLanguages");
        }

        /// <summary>
        /// Six lower-case members at tags 1 to 6, with the two version cap parts at tags 5 and 6.
        /// </summary>
        private static void RegisterCredential(this RuntimeTypeModel model) {
            model.Add(typeof (Credential), false).AddField(1, "address");
            model.Add(typeof(Credential), false).AddField(2, "secondaryAddress");
            model.Add(typeof(Credential), false).AddField(3, "expires");
            model.Add(typeof(Credential), false).AddField(4, "isValid");
            model.Add(typeof(Credential), false).AddField(5, "versionCapMajor");
            model.Add(typeof(Credential), false).AddField(6, "versionCapMinor");
        }

        /// <summary>
        /// Tag 1 is the request member and tag 2 its version.
        /// </summary>
        private static void RegisterCredentialRequestData(this RuntimeTypeModel model) {
            model.Add(typeof(CredentialRequestData), false).AddField(1, "Request");
            model.Add(typeof(CredentialRequestData), false).AddField(2, "Version");
        }

        /// <summary>
        /// Six tags, with the product id and name at 1 and 2 and four flags at 3 to 6.
        /// </summary>
        private static void RegisterProductItem(this RuntimeTypeModel model) {
            model.Add(typeof(ProductItem), false).AddField(1, "ProductID");
            model.Add(typeof(ProductItem), false).AddField(2, "ProductName");
            model.Add(typeof(ProductItem), false).AddField(3, "Active");
            model.Add(typeof(ProductItem), false).AddField(4, "AvailableForAssignment");
            model.Add(typeof(ProductItem), false).AddField(5, "AvailableAsPermission");
            model.Add(typeof(ProductItem), false).AddField(6, "IsCustomerPortalPool");
        }

        /// <summary>
        /// Added with no field mappings and without default behaviour, so no member of this type is
        /// mapped here; the members of LicenseAssignmentInfo are mapped separately in
        /// RegisterLicenseAssignmentInfo.
        /// </summary>
        private static void RegisterLicenseAssignmentInfoCollection(this RuntimeTypeModel model)
        {
            model.Add(typeof(LicenseAssignmentInfoCollection), false);
        }

        /// <summary>
        /// Registers the closed generic SortableBindingList&lt;LicenseAssignmentInfo&gt; as its own
        /// type; each closed generic is a distinct Type to the model, so every item type gets its
        /// own such call, as the later methods do for PermissionAssignmentInfo, ProductInfo,
        /// LicenseInUseInfo and ProjectPermissionAssignmentInfo.
        /// </summary>
        private static void Register_RenraTormonData_SortableBindingList_RegisterLicenseAssignmentInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(SortableBindingList<LicenseAssignmentInfo>), false);
        }


        /// <summary>
        /// Nine lower-case members at tags 1 to 9.
        /// </summary>
        private static void RegisterLicenseAssignmentInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(1, "licenseId");
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(2, "userId");
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(3, "productId");
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(4, "expiry");
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(5, "userName");
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(6, "returned");
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(7, "assigned");
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(8, "isManual");
            model.Add(typeof(LicenseAssignmentInfo), false).AddField(9, "licenseType");
        }

        /// <summary>
        /// Like SessionKey, only the guid member is mapped.
        /// </summary>
        private static void RegisterSid(this RuntimeTypeModel model)
        {
            model.Add(typeof(Sid), false).AddField(1, "guid");
        }

        /// <summary>
        /// Added with no field mappings, like the other collection types; the item members are
        /// mapped in RegisterPermissionAssignmentInfo.
        /// </summary>
        private static void RegisterPermissionAssignmentInfoCollection(this RuntimeTypeModel model)
        {
            model.Add(typeof(PermissionAssignmentInfoCollection), false);
        }

        private static void Register_RenraTormonData_SortableBindingList_RegisterPermissionAssignmentInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(SortableBindingList<PermissionAssignmentInfo>), false);
        }


        /// <summary>
        /// Tags 1 to 6 use lower-case names while tag 7 is UserOrGroup, so that string has to keep
        /// its mixed casing to match the member.
        /// </summary>
        private static void RegisterPermissionAssignmentInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(PermissionAssignmentInfo), false).AddField(1, "permId");
            model.Add(typeof(PermissionAssignmentInfo), false).AddField(2, "id");
            model.Add(typeof(PermissionAssignmentInfo), false).AddField(3, "productId");
            model.Add(typeof(PermissionAssignmentInfo), false).AddField(4, "expiry");
            model.Add(typeof(PermissionAssignmentInfo), false).AddField(5, "name");
            model.Add(typeof(PermissionAssignmentInfo), false).AddField(6, "permissionId");
            model.Add(typeof(PermissionAssignmentInfo), false).AddField(7, "UserOrGroup");
        }

        /// <summary>
        /// Added with no field mappings; the item members are mapped in RegisterProductInfo.
        /// </summary>
        private static void RegisterProductInfoCollection(this RuntimeTypeModel model)
        {
            model.Add(typeof(ProductInfoCollection), false);
        }

        private static void Register_RenraTormonData_SortableBindingList_RegisterProductInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(SortableBindingList<ProductInfo>), false);
        }


        /// <summary>
        /// Four tags: the product id, the name and version member, the license count and the free
        /// license count.
        /// </summary>
        private static void RegisterProductInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(ProductInfo), false).AddField(1, "productId");
            model.Add(typeof(ProductInfo), false).AddField(2, "nameVer");
            model.Add(typeof(ProductInfo), false).AddField(3, "licenseNumber");
            model.Add(typeof(ProductInfo), false).AddField(4, "freeLicenseNumber");
        }

        /// <summary>
        /// Added with no field mappings; the item members are mapped in the LicenseInUseInfo method
        /// below.
        /// </summary>
        private static void RegisterLicenseInUseInfoCollection(this RuntimeTypeModel model)
        {
            model.Add(typeof(LicenseInUseInfoCollection), false);
        }

        private static void Register_RenraTormonData_SortableBindingList_RegisterLicenseInUseInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(SortableBindingList<LicenseInUseInfo>), false);
        }

        #region RentaZo.Networking.Common.ELMAdmin.LicenseInUseInfo
        /// <summary>
        /// LicenseInUseInfo here is the ELMAdmin type chosen by the using alias at the top, so the
        /// contract goes to that type and not to a same-named type from another imported namespace.
        /// </summary>
        private static void Register_RentaZoNetworkingCommonELMAdmin_LicenseInUseInfo(this RuntimeTypeModel model) {
            model.Add(typeof(LicenseInUseInfo), false).AddField(1, "licenseID");
            model.Add(typeof(LicenseInUseInfo), false).AddField(2, "userName");
            model.Add(typeof(LicenseInUseInfo), false).AddField(3, "productID");
            model.Add(typeof(LicenseInUseInfo), false).AddField(4, "productName");
            model.Add(typeof(LicenseInUseInfo), false).AddField(5, "expiry");
            model.Add(typeof(LicenseInUseInfo), false).AddField(6, "dateReceived");
            model.Add(typeof(LicenseInUseInfo), false).AddField(7, "assigned");
        }
        #endregion

        /// <summary>
        /// Twenty tags, 1 to 20, in declared order; for example UserName is 11, Password 12, Port
        /// 13 and SSL 14.
        /// </summary>
        private static void RegisterELMSettingsInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof(ELMSettingsInfo), false).AddField(1, "ServerUpdateCredentialInterval");
            model.Add(typeof(ELMSettingsInfo), false).AddField(2, "ServerUpdateCredentialFailedInterval");
            model.Add(typeof(ELMSettingsInfo), false).AddField(3, "NotifyLicenseNum");
            model.Add(typeof(ELMSettingsInfo), false).AddField(4, "NotifyIfOneLicenseRemains");
            model.Add(typeof(ELMSettingsInfo), false).AddField(5, "NotifyCredential");
            model.Add(typeof(ELMSettingsInfo), false).AddField(6, "NotifyDBHash");
            model.Add(typeof(ELMSettingsInfo), false).AddField(7, "Email");
            model.Add(typeof(ELMSettingsInfo), false).AddField(8, "Percent");
            model.Add(typeof(ELMSettingsInfo), false).AddField(9, "ServerURL");
            model.Add(typeof(ELMSettingsInfo), false).AddField(10, "Authentication");
            model.Add(typeof(ELMSettingsInfo), false).AddField(11, "UserName");
            model.Add(typeof(ELMSettingsInfo), false).AddField(12, "Password");
            model.Add(typeof(ELMSettingsInfo), false).AddField(13, "Port");
            model.Add(typeof(ELMSettingsInfo), false).AddField(14, "SSL");
            model.Add(typeof(ELMSettingsInfo), false).AddField(15, "LastSendLicense");
            model.Add(typeof(ELMSettingsInfo), false).AddField(16, "LastSendCredential");
            model.Add(typeof(ELMSettingsInfo), false).AddField(17, "LastSendHash");
            model.Add(typeof(ELMSettingsInfo), false).AddField(18, "WasLastCredentialValid");
            model.Add(typeof(ELMSettingsInfo), false).AddField(19, "SenderName");
            model.Add(typeof(ELMSettingsInfo), false).AddField(20, "SenderAddress");
        }

        /// <summary>
        /// Added with no field mappings; the item members are mapped in
        /// RegisterProjectPermissionAssignmentInfo.
        /// </summary>
        private static void RegisterProjectPermissionAssignmentInfoCollection(this RuntimeTypeModel model) {
            model.Add(typeof(ProjectPermissionAssignmentInfoCollection), false);
        }

        private static void Register_RenraTormonData_SortableBindingList_RegisterProjectPermissionAssignmentInfo(this RuntimeTypeModel model) {
            model.Add(typeof(SortableBindingList<ProjectPermissionAssignmentInfo>), false);
        }

        /// <summary>
        /// Five tags: project guid and name, user name and guid, and expiry.
        /// </summary>
        private static void RegisterProjectPermissionAssignmentInfo(this RuntimeTypeModel model)
        {
            model.Add(typeof (ProjectPermissionAssignmentInfo), false).AddField(1, "projectGuid");
            model.Add(typeof(ProjectPermissionAssignmentInfo), false).AddField(2, "projectName");
            model.Add(typeof(ProjectPermissionAssignmentInfo), false).AddField(3, "userName");
            model.Add(typeof(ProjectPermissionAssignmentInfo), false).AddField(4, "userGuid");
            model.Add(typeof(ProjectPermissionAssignmentInfo), false).AddField(5, "expiry");
        }

        /// <summary>
        /// A single tag for the OnlyLatestDeadline switch.
        /// </summary>
        private static void RegisterListProjectPermissionAssignmentsRequest(this RuntimeTypeModel model)
        {
            model.Add(typeof (ListProjectPermissionAssignmentsRequest), false).AddField(1, "OnlyLatestDeadline");
        }
    }
}
