/*
 * Holds the lookup data for creating a group: candidate users, source and target language codes,
 * and possible worker groups, as readonly fields set once in the constructor. It has the same
 * shape as EditedGroup without an existing group's detailed record.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System.Runtime.Serialization;
    using JetBrains.Annotations;
    using RentaZo.Networking.Common.MiroNex.Admin.Users;

    [DataContract]
    public class GroupCreationData
    {
        [DataMember]
        [UsedImplicitly]
        public readonly UserInfoSlim[] Users;

        [DataMember]
        [UsedImplicitly]
        public readonly string[] SourceLanguages;

        [DataMember]
        [UsedImplicitly]
        public readonly string[] TargetLanguages;

        [DataMember]
        [UsedImplicitly]
        public readonly GroupInfoSlim[] PossibleWorkerGroups;

        /// <summary>
        /// Arrays are kept exactly as passed, with no copy and no null check.
        /// </summary>
        public GroupCreationData(UserInfoSlim[] users, string[] sourceLanguages, string[] targetLanguages,
            GroupInfoSlim[] possibleWorkerGroups)
        {
            Users = users;
            SourceLanguages = sourceLanguages;
            TargetLanguages = targetLanguages;
            PossibleWorkerGroups = possibleWorkerGroups;
        }
    }
}
