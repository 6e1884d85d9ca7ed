/*
 * Carries two password hash strings, the current one and the new one, as given; nothing here
 * computes or compares hashes.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Details
{
	[DataContract]
	public class PasswordDetails
	{
		[DataMember]
		public string CurrentPasswordHash { get; set; }

		[DataMember]
		public string PasswordHash { get; set; }

		public PasswordDetails(
			string currentPasswordHash,
			string passwordHash)
		{
			CurrentPasswordHash = currentPasswordHash;
			PasswordHash = passwordHash;
		}
	}
}
