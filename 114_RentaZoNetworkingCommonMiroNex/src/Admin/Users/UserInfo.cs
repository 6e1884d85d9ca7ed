/*
 * Describes one user for administration views: id, origin, package workflow type, status, lock and
 * pending password flags, user name, full name, email, language pairs, groups and account type.
 * Every property has a private setter, so the constructor is the only code that fills them, and it
 * copies each argument straight across without checks.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class UserInfo
    {
        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public OriginType Origin { get; private set; }

        [DataMember]
        public UserPackageWorkflowType PackageWorkflowType { get; private set; }

        [DataMember]
        public UserStatusWebNext Status { get; private set; }

        [DataMember]
        public bool IsLTUser { get; private set; }

        [DataMember]
        public bool IsLocked { get; private set; }

        [DataMember]
        public bool PasswordIsPending { get; private set; }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string FullName { get; private set; }

        [DataMember]
        public string EmailAddress { get; private set; }

        [DataMember]
        public LanguagePair[] LanguagePairs { get; private set; }

        /// <summary>
        /// Groups holds plain strings, unlike the Guid arrays that the group types use for member
        /// and group ids.
        /// </summary>
        [DataMember]
        public string[] Groups { get; private set; }

        [DataMember]
        public string AccountType { get; private set; }

        /// <summary>
        /// Parameter order differs from property order: isLocked and passwordIsPending come before
        /// isLtUser, so positional callers must follow this list; for example true, false, false in
        /// those three places sets only IsLocked.
        /// </summary>
        public UserInfo(Guid id, OriginType origin, UserPackageWorkflowType packageWorkflowType,
            UserStatusWebNext status, bool isLocked, bool passwordIsPending,
            bool isLtUser, string userName, string fullName, string emailAddress, LanguagePair[] languagePairs,
            string[] groups, string accountType)
        {
            Id = id;

            Origin = origin;

            PackageWorkflowType = packageWorkflowType;

            Status = status;

            IsLocked = isLocked;
            PasswordIsPending = passwordIsPending;

            IsLTUser = isLtUser;

            UserName = userName;

            FullName = fullName;

            EmailAddress = emailAddress;
            LanguagePairs = languagePairs;
            Groups = groups;

            AccountType = accountType;
        }

    }
}
