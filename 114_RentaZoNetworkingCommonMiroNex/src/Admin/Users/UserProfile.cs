/*
 * Carries a user's profile fields as publicly settable strings: email, full name, password hash,
 * address and two phone numbers.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class UserProfile
    {
        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string PasswordHash { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public string MobilePhoneNumber { get; set; }

        /// <summary>
        /// Stores every string as given; nothing here hashes or validates a value, so PasswordHash
        /// must already hold exactly what the caller wants stored.
        /// </summary>
        public UserProfile(string emailAddress, string fullName, string passwordHash, string address,
            string phoneNumber, string mobilePhoneNumber)
        {
            EmailAddress = emailAddress;
            FullName = fullName;
            PasswordHash = passwordHash;
            Address = address;
            PhoneNumber = phoneNumber;
            MobilePhoneNumber = mobilePhoneNumber;
        }
    }
}
