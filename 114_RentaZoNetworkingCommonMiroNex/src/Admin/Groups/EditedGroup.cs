/*
 * Bundles the data for editing one group: the group's detailed record plus candidate users, source
 * and target language code lists, and the groups that can be offered as worker groups. All five
 * values are public readonly fields that the constructor fills once and that are marked as
 * serialized data members.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System.Runtime.Serialization;
    using JetBrains.Annotations;
    using RentaZo.Networking.Common.MiroNex.Admin.Users;

    [DataContract]
    public class EditedGroup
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

        [DataMember]
        [UsedImplicitly]
        public readonly GroupDetailedInfo GroupDetailedInfo;

        /// <summary>
        /// Each argument is stored by reference with no copy and no null check, so later changes a
        /// caller makes to the passed arrays' elements remain visible here.
        /// </summary>
        public EditedGroup(UserInfoSlim[] users, string[] sourceLanguages, string[] targetLanguages,
            GroupInfoSlim[] possibleWorkerGroups, GroupDetailedInfo groupDetailedInfo)
        {
            Users = users;
            SourceLanguages = sourceLanguages;
            TargetLanguages = targetLanguages;
            PossibleWorkerGroups = possibleWorkerGroups;
            GroupDetailedInfo = groupDetailedInfo;
        }
    }
}
