/*
 * Carries a user's contact details as five strings: email address, full name, address, phone and
 * mobile phone.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Details
{
	[DataContract]
	public class ProfileDetails
	{
		[DataMember]
		public string EmailAddress { get; set; }

		[DataMember]
		public string FullName { get; set; }

		[DataMember]
		public string Address { get; set; }

		[DataMember]
		public string PhoneNumber { get; set; }

		[DataMember]
		public string MobilePhoneNumber { get; set; }

		/// <summary>
		/// Arguments are stored unchecked, so null or empty values pass through unchanged.
		/// </summary>
		public ProfileDetails(
			string emailAddress,
			string fullName,
			string address,
			string phoneNumber,
			string mobilePhoneNumber)
		{
			EmailAddress = emailAddress;
			FullName = fullName;
			Address = address;
			PhoneNumber = phoneNumber;
			MobilePhoneNumber = mobilePhoneNumber;
		}
	}
}
