/*
 * Serializable extract of a group's name and Guid, with an array of member user Guids attached
 * after construction.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.AvailabilityCalendar
{
	[Serializable]
	public class AvailabilityCalendarGroupExtract
	{
		public readonly string GroupName;
		public readonly Guid GroupId;
		/// <summary>
		/// The constructor does not set this, so it stays null until a caller assigns it, and
		/// unlike the other fields it is writable.
		/// </summary>
		public Guid[] UsersOfGroup;

		public AvailabilityCalendarGroupExtract(string groupName, Guid groupId)
		{
			this.GroupName = groupName;
			this.GroupId = groupId;
		}
	}
}
