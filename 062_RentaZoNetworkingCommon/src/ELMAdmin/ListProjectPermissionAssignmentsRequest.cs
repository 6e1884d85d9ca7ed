/*
 * Serializable request holding one read-only flag, OnlyLatestDeadline, set once by the
 * constructor.
 */
using System;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class ListProjectPermissionAssignmentsRequest
	{
		public readonly bool OnlyLatestDeadline;

		public ListProjectPermissionAssignmentsRequest( bool onlyLatestDeadline )
		{
			OnlyLatestDeadline = onlyLatestDeadline;
		}
	}

}
