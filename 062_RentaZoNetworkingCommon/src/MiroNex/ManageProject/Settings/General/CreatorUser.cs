/*
 * Identifies the user who created a project by username and full name; the constructor stores both
 * strings without checks, so either may be null or empty.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class CreatorUser
    {
        [DataMember]
        public readonly string Username;
        [DataMember]
        public readonly string FullName;

        public CreatorUser(string username, string fullName)
        {
            Username = username;
            FullName = fullName;
        }
    }
}
