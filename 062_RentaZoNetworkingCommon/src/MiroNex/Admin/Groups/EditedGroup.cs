/*
 * Bundles what an edit of one group needs, moved as one data-contract object: candidate users,
 * source and target language lists, possible worker groups and the group's detailed info.
 */
using RentaZo.Networking.Common.MiroNex.Admin.Users;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
  [DataContract]
  public class EditedGroup
  {
    [DataMember]
    public readonly UserInfoSlim[] Users;

    [DataMember]
    public readonly string[] SourceLanguages;

    [DataMember]
    public readonly string[] TargetLanguages;

    [DataMember]
    public readonly GroupInfoSlim[] PossibleWorkerGroups;

    [DataMember]
    public readonly GroupDetailedInfo GroupDetailedInfo;

    /// <summary>
    /// Each argument is stored as given, with no null or empty checks; arrays are kept by
    /// reference, so later changes to the caller's arrays show through here.
    /// </summary>
    public EditedGroup(UserInfoSlim[] users, string[] sourceLanguages, string[] targetLanguages, GroupInfoSlim[] possibleWorkerGroups, GroupDetailedInfo groupDetailedInfo)
    {
      this.Users = users;
      this.SourceLanguages = sourceLanguages;
      this.TargetLanguages = targetLanguages;
      this.PossibleWorkerGroups = possibleWorkerGroups;
      this.GroupDetailedInfo = groupDetailedInfo;
    }
  }
}
