/*
 * Serializable extract of a user's login name, full name and Guid, plus an array of group Guids
 * attached after construction.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject.AvailabilityCalendar
{
	[Serializable]
	public class AvailabilityCalendarUserExtract
	{
		public readonly string UserName;
		/// <summary>
		/// With binary serialization, OptionalField lets data that lacks this field still
		/// deserialize, leaving FullName null.
		/// </summary>
		[OptionalField]
		public readonly string FullName;
		public readonly Guid UserId;

		public Guid[] GroupsOfUser;

		public AvailabilityCalendarUserExtract(string userName, string fullName, Guid userId)
		{
			UserName = userName;
			UserId = userId;
			this.FullName = fullName;
		}
	}
}
