/*
 * Serializable reply that pairs an array of group extracts with an array of user extracts. Each
 * group lists user Guids and each user lists group Guids, so the two arrays refer to each other by
 * Guid.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class GetAvailabilityCalendarFilterDataResponse
	{
		public readonly AvailabilityCalendar.AvailabilityCalendarGroupExtract[] Groups;
		public readonly AvailabilityCalendar.AvailabilityCalendarUserExtract[] Users;

		public GetAvailabilityCalendarFilterDataResponse(
			AvailabilityCalendar.AvailabilityCalendarGroupExtract[] groups, 
			AvailabilityCalendar.AvailabilityCalendarUserExtract[] users)
		{
			this.Groups = groups;
			this.Users = users;
		}
	}
}
