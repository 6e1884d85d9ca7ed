/*
 * Serializable request for user tasks over the next N days, 14 by default, with capacity included
 * by default. It targets either every user or a given set of user Guids.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class GetUsersTasksRequest
	{
		public readonly Guid[] SpecificUsers;
		public readonly bool GetCapacity;
		public readonly int TasksOfNextNDays;

		/// <summary>
		/// A null SpecificUsers means all users. The first constructor sets it to null, and passing
		/// null to the second constructor gives the same result. An empty array is not null, so it
		/// does not count as all users.
		/// </summary>
		public bool AllUsers
		{
			get { return SpecificUsers == null; }
		}
		public GetUsersTasksRequest(int tasksOfNextNDays = 14, bool getCapacity = true)
		{
			this.SpecificUsers = null;
			this.TasksOfNextNDays = tasksOfNextNDays;
			this.GetCapacity = getCapacity;
		}
		public GetUsersTasksRequest(Guid[] specificUsers, int tasksOfNextNDays = 14, bool getCapacity = true)
		{
			this.SpecificUsers = specificUsers;
			this.TasksOfNextNDays = tasksOfNextNDays;
			this.GetCapacity = getCapacity;
		}
	}
}
