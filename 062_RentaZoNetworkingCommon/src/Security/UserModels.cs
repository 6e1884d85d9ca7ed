/*
 * Defines binary-serializable parameter objects for user updates: personal data for one user,
 * settings applied to several users at once, and a single-user update that combines personal and
 * common properties with a password reset flag. Every field is readonly and set only in its
 * constructor. That prevents reassignment after construction, but the arrays the fields reference
 * can still be changed.
 */
using System;
using RentaZo.Security;
using RentaZo.Security.AuthContract;

namespace RentaZo.Networking.Common.Security;

/// <summary>
/// Personal data for one user. EncryptedPassword stores the byte array reference exactly as passed
/// in, with no encryption or copying done here.
/// </summary>
[Serializable]
public class IndividualPropertiesForUser
{
    public readonly string UserName;
    public readonly string FullName;
    public readonly string EmailAddress;
    public readonly byte[] EncryptedPassword;
    public readonly string Address;
    public readonly string PhoneNumber;
    public readonly string MobilePhoneNumber;
    public readonly SubVendorType SubVendorType;

    public IndividualPropertiesForUser(
        string userName, 
        string fullName,
        string emailAddress,
        byte[] encryptedPassword,
        string address,
        string phoneNumber,
        string mobilePhoneNumber,
        SubVendorType subVendorType)
    {
        UserName = userName;
        FullName = fullName;
        EmailAddress = emailAddress;
        EncryptedPassword = encryptedPassword;
        Address = address;
        PhoneNumber = phoneNumber;
        MobilePhoneNumber = mobilePhoneNumber;
        SubVendorType = subVendorType;
    }
}

/// <summary>
/// Settings applied to a list of users. GroupUpdateMode and LanguagePairUpdateMode are plain ints,
/// and their meaning is set by the code that reads them.
/// </summary>
[Serializable]
public class UpdateMultipleUsersParameter
{
    public readonly UserGuidWithSubVendorType[] Users;
    public readonly bool ResetPasswords;
    /// <summary>
    /// These nullable fields let a caller pass null for a setting; how null is handled is up to the
    /// receiver.
    /// </summary>
    public readonly UserPackageWorkflowType? PackageWorkflowType;
    public readonly bool? UserCanEditInfomation;
    public readonly bool? UserCanEditLanguageProperties;
    public readonly bool? LoginDisabled;
    public readonly Guid[] GroupSids;
    public readonly int GroupUpdateMode;
    public readonly LanguagePairOfUser[] LanguagePairs;
    public readonly int LanguagePairUpdateMode;
    public readonly UserStatus? NewStatus;

    public UpdateMultipleUsersParameter(
        UserGuidWithSubVendorType[] users,
        bool resetPasswords,
        UserPackageWorkflowType? packageWorkflowType,
        bool? userCanEditInfomation,
        bool? userCanEditLanguageProperties,
        bool? loginDisabled,
        Guid[] groupSids,
        int groupUpdateMode,
        LanguagePairOfUser[] languagePairs,
        int languagePairUpdateMode,
        UserStatus? newStatus)
    {
        Users = users;
        ResetPasswords = resetPasswords;
        PackageWorkflowType = packageWorkflowType;
        UserCanEditInfomation = userCanEditInfomation;
        UserCanEditLanguageProperties = userCanEditLanguageProperties;
        LoginDisabled = loginDisabled;
        GroupSids = groupSids;
        GroupUpdateMode = groupUpdateMode;
        LanguagePairs = languagePairs;
        LanguagePairUpdateMode = languagePairUpdateMode;
        NewStatus = newStatus;
    }
}

/// <summary>
/// Pairs a user Guid with an optional SubVendorType.
/// </summary>
[Serializable]
public class UserGuidWithSubVendorType
{
    public readonly Guid UserGuid;
    public readonly SubVendorType? SubVendorType;

    public UserGuidWithSubVendorType(Guid userGuid, SubVendorType? subVendorType)
    {
        UserGuid = userGuid;
        SubVendorType = subVendorType;
    }
}

/// <summary>
/// Update for a single user that pairs IndividualPropertiesForUser with a
/// CommonPropertiesForMultipleUsers value.
/// </summary>
[Serializable]
public class UpdateUserWithPasswordResetParameter
{
    public readonly Guid UserGuid;
    public readonly bool ResetPassword;
    public readonly IndividualPropertiesForUser PersonalProperties;
    public readonly CommonPropertiesForMultipleUsers GeneralProperties;

    public UpdateUserWithPasswordResetParameter(
        Guid userGuid,
        bool resetPassword,
        IndividualPropertiesForUser personalProperties,
        CommonPropertiesForMultipleUsers generalProperties)
    {
        UserGuid = userGuid;
        ResetPassword = resetPassword;
        PersonalProperties = personalProperties;
        GeneralProperties = generalProperties;
    }
}
