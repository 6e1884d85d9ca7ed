/*
 * Pairs a user name with a full name in a data contract; the constructor stores both strings
 * unchanged, null included.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
	[DataContract]
	public class CreatorUser
	{
		[DataMember]
		public string Username { get; private set; }
		[DataMember]
		public string FullName { get; private set; }

		public CreatorUser(string username, string fullName)
		{
			Username = username;
			FullName = fullName;
		}
	}
}
