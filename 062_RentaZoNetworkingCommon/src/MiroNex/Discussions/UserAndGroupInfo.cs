/*
 * Identifies a user or group by sid, name, full name and domain, with a UserOrGroup value telling
 * which kind the entry is; TopicPermissionsClientData sends arrays of it. All five values are
 * stored as given, without checks.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class UserAndGroupInfo
    {
        [DataMember]
        public readonly Guid Sid;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly string FullName;

        [DataMember]
        public readonly string Domain;

         [DataMember]
        public readonly UserOrGroup UserOrGroup;

        public UserAndGroupInfo(Guid sid, string name, string fullName, string domain, UserOrGroup userOrGroup)
        {
            Sid = sid;
            Name = name;
            FullName = fullName;
            Domain = domain;
            UserOrGroup = userOrGroup;
        }
    }
}
