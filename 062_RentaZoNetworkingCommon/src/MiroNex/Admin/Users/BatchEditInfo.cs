/*
 * Carries the choices offered for an admin batch edit of users: source and target language codes,
 * user groups and slim user records. The constructor stores the four arrays as given, without
 * copying or null checks, and the fields stay writable.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class BatchEditInfo
    {
        [DataMember]
        public string[] SourceLanguages;

        [DataMember]
        public string[] TargetLanguages;

        [DataMember]
        public UserGroupInfo[] Groups;

        [DataMember]
        public UserInfoSlim[] Users;

        public BatchEditInfo(string[] sourceLanguages, string[] targetLanguages, UserGroupInfo[] groups, UserInfoSlim[] users)
        {
            this.SourceLanguages = sourceLanguages;
            this.TargetLanguages = targetLanguages;
            this.Groups = groups;
            this.Users = users;
        }
    }
}
