/*
 * Identifies a user by sid and username, with a domain that is optional in the constructor and
 * stored as null when left out.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class UserHeaderInfo
    {
        [DataMember]
        public readonly Guid Sid;

        [DataMember]
        public readonly string Username;

        [DataMember(IsRequired = false)]
        public readonly string Domain;

        public UserHeaderInfo(Guid sid, string username, string domain = null)
        {
            Sid = sid;
            Username = username;
            Domain = domain;
        }
    }
}
