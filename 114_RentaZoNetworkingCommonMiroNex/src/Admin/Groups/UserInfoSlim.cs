/*
 * Small serializable user record with id, user name, full name, email, language pairs and a
 * sub-vendor flag, filled once by the constructor.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    [DataContract]
    public class UserInfoSlim
    {
        [DataMember]
        public Guid Id { get; private set; }
        [DataMember]
        public String UserName { get; private set; }
        [DataMember]
        public String FullName { get; private set; }
        [DataMember]
        public String EmailAddress { get; private set; }
        [DataMember]
        public LanguagePair[] LanguagePairs { get; private set; }
        [DataMember]
        public bool IsSubvendor { get; private set; }

        /// <summary>
        /// The email parameter feeds EmailAddress; no argument is checked, so null strings or
        /// arrays pass through unchanged. Deserialization fills the properties without calling this
        /// constructor.
        /// </summary>
        public UserInfoSlim(Guid id, String userName, String fullName, String email, LanguagePair[] languagePairs, bool isSubvendor)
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
