/*
 * Describes a user in the group editing data: id, settings, names, email, language pairs, built-in
 * admin and sub-vendor flags, group memberships, current status with the states it may move to,
 * origin, an IsLTOnly flag and account type. The constructor sets every member once, and the later
 * members stay publicly settable.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class UserInfoSlim
    {
        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public UserSettings UserSettings { get; private set; }
        
        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string FullName { get; private set; }

        [DataMember]
        public string EmailAddress { get; private set; }

        [DataMember]
        public LanguagePair[] LanguagePairs { get; private set; }
        
        [DataMember]
        public bool IsBuiltInAdmin { get; private set; }
        
        [DataMember]
        public bool IsSubvendor { get; private set; }
        
        /// <summary>
        /// From UserGroups onward the properties have public setters, so memberships, status,
        /// possible next states, origin, IsLTOnly and account type can change after construction,
        /// while id, settings, names, email, language pairs and the two flags cannot.
        /// </summary>
        [DataMember]
        public UserGroupMemberships UserGroups { get; set; }
        
        [DataMember]
        public UserStatusWebNext Status { get; set; }

        [DataMember]
        public UserStatusWebNext[] PossibleNextStates { get; set; }

        [DataMember]
        public OriginType Origin { get; set; }

        [DataMember]
        public bool IsLTOnly { get; set; }

        [DataMember]
        public string AccountType { get; set; }

        /// <summary>
        /// The email parameter fills EmailAddress and isLtOnly fills IsLTOnly; arrays and objects
        /// are kept by reference with no null checks.
        /// </summary>
        public UserInfoSlim(Guid id, UserSettings userSettings, string userName, string fullName, string email,
            LanguagePair[] languagePairs, bool isBuiltInAdmin, bool isSubvendor, UserGroupMemberships userGroups,
            UserStatusWebNext status, UserStatusWebNext[] possibleNextStates, OriginType origin,
            bool isLtOnly, string accountType)
        {
            Id = id;
            UserSettings = userSettings;
            UserName = userName;
            FullName = fullName;
            EmailAddress = email;
            LanguagePairs = languagePairs;

            IsBuiltInAdmin = isBuiltInAdmin;
            IsSubvendor = isSubvendor;

            UserGroups = userGroups;

            Status = status;
            PossibleNextStates = possibleNextStates;

            Origin = origin;

            IsLTOnly = isLtOnly;

            AccountType = accountType;
        }

    }
}
