/*
 * Describes one new user account as a read-only data contract. Name, email, password hash, contact
 * details and the locked flag all come in through the constructor. The private setters mean only
 * deserialization can refill them.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class NewUserProfile
	{
		[DataMember]
		public string UserName { get; private set; }

		[DataMember]
		public string EmailAddress { get; private set; }

		[DataMember]
		public string PasswordHash { get; private set; }

		[DataMember]
		public string FullName { get; private set; }

		[DataMember]
		public string Address { get; private set; }

		[DataMember]
		public string PhoneNumber { get; private set; }

		[DataMember]
		public string MobilePhoneNumber { get; private set; }

		[DataMember]
		public bool IsLocked { get; private set; }

		public NewUserProfile(string userName, string emailAddress, string passwordHash, string fullName,
			string address, string phoneNumber, string mobilePhoneNumber, bool isLocked)
		{
			UserName = userName;
			EmailAddress = emailAddress;
			PasswordHash = passwordHash;
			// FullName and the contact fields below are stored as given; nothing here checks for
			// empty or null strings.
			FullName = fullName;
			Address = address;
			PhoneNumber = phoneNumber;
			MobilePhoneNumber = mobilePhoneNumber;
			// IsLocked is set from the caller's value, and nothing here gives it a default.
			IsLocked = isLocked;
		}
	}
}
