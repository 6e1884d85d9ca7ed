/*
 * Describes a user by sid, user name, full name, domain and email, all set once through the
 * constructor; TopicEntry uses it for a topic's assigned user. The constructor has no optional
 * parameters, so a caller leaves domain or email out by passing null.
 */
using RentaZo.Networking.Common.MiroNex.Configuration;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class UserInfo
    {
        [DataMember]
        public readonly Guid UserSid;

        [DataMember]
        public readonly string Username;

        [DataMember]
        public readonly string FullName;

        [DataMember(IsRequired = false)]
        public readonly string Domain;

        [DataMember(IsRequired = false)]
        public readonly string Email;

        public UserInfo(Guid userSid, string username, string fullName, string domain, string email)
        {
            UserSid = userSid;
            Username = username;
            FullName = fullName;
            Domain = domain;
            Email = email;
        }
    }
}
