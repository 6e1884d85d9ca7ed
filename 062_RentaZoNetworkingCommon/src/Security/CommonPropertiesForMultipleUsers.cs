/*
 * Immutable, serializable settings shared by a whole batch of users (package workflow type, four
 * switches, group identifiers, language pairs), plus LanguagePairOfUser, the source/target code
 * pair used in that list. All fields are readonly and set only by the constructors, which store
 * their arguments without checks.
 */
using System;

namespace RentaZo.Networking.Common.Security
{
    [Serializable]
    public class CommonPropertiesForMultipleUsers
    {
        public readonly UserPackageWorkflowType PackageWorkflowType;
        public readonly bool UsersSetPassword;
        public readonly bool UserCanEditInformation;
        public readonly bool UserCanEditLanguageProperties;
        public readonly bool LoginDisabled;

        /// <summary>
        /// The constructor stores the caller's array reference, so readonly fixes only the
        /// reference: its elements stay writable through that array, and null is accepted.
        /// </summary>
        public readonly Guid[] GroupSids;

        public readonly LanguagePairOfUser[] LanguagePairs;

        public CommonPropertiesForMultipleUsers(UserPackageWorkflowType packageWorkflowType, bool usersSetPassword,
            bool userCanEditInformation, bool userCanEditLanguageProperties, bool loginDisabled, Guid[] groupSids, LanguagePairOfUser[] languagePairs)
        {
            PackageWorkflowType = packageWorkflowType;
            UsersSetPassword = usersSetPassword;
            UserCanEditInformation = userCanEditInformation;
            UserCanEditLanguageProperties = userCanEditLanguageProperties;
            LoginDisabled = loginDisabled;
            GroupSids = groupSids;
            LanguagePairs = languagePairs;
        }
    }

    [Serializable]
    public class LanguagePairOfUser
    {
        public readonly string SourceLanguageCode;
        public readonly string TargetLanguageCode;

        public LanguagePairOfUser(string sourceLanguageCode, string targetLanguageCode)
        {
            SourceLanguageCode = sourceLanguageCode;
            TargetLanguageCode = targetLanguageCode;
        }
    }
}
