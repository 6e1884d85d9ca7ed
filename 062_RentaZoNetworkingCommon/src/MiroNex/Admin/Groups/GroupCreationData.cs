/*
 * Bundles the lookup data a client needs to fill in a new group: candidate users as UserInfoSlim
 * entries, source and target language lists, and groups that may become worker groups. Both types
 * are immutable after construction and keep the arrays they are given by reference, without
 * copying or checking them, so null or empty arrays pass through unchanged.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System;
    using System.Runtime.Serialization;

    

    [DataContract]
    public class GroupCreationData
    {
        [DataMember]
        public readonly UserInfoSlim[] Users;

        [DataMember]
        public readonly string[] SourceLanguages;

        [DataMember]
        public readonly string[] TargetLanguages;

        [DataMember]
        public readonly GroupInfoSlim[] PossibleWorkerGroups;

        public GroupCreationData(UserInfoSlim[] users, string[] sourceLanguages, string[] targetLanguages, GroupInfoSlim[] possibleWorkerGroups)
        {
            this.Users = users;
            SourceLanguages = sourceLanguages;
            TargetLanguages = targetLanguages;
            PossibleWorkerGroups = possibleWorkerGroups;
        }
    }

    [DataContract]
    public class UserInfoSlim
    {
        [DataMember]
        public readonly Guid Id;

        [DataMember]
        public readonly string UserName;

        [DataMember]
        public readonly string FullName;

        [DataMember]
        public readonly string EmailAddress;

        [DataMember]
        public readonly Common.LanguagePair[] LanguagePairs;

        [DataMember]
        public readonly bool IsSubvendor;

        /// <summary>
        /// The email parameter fills EmailAddress; every other parameter maps to the field of the
        /// same name.
        /// </summary>
        public UserInfoSlim(Guid id, string userName, string fullName, string email, MiroNex.Common.LanguagePair[] languagePairs, bool isSubvendor)
        {
            Id = id;
            UserName = userName;
            FullName = fullName;
            EmailAddress = email;
            LanguagePairs = languagePairs;
            IsSubvendor = isSubvendor;
        }
    }
}
