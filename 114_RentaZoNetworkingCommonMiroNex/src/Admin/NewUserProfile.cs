/*
 * Carries the data for creating one user account as a data contract. The constructor takes all
 * eight values. The private setters leave deserialization as the only other way to fill them, so
 * an instance does not change after it is built.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin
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
			// The hash string is stored exactly as passed; this type does no hashing or checking
			// of its own.
			PasswordHash = passwordHash;
			FullName = fullName;
			Address = address;
			PhoneNumber = phoneNumber;
			MobilePhoneNumber = mobilePhoneNumber;
			IsLocked = isLocked;
		}
	}
}
