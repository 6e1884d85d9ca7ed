/*
 * Serializable per-role assignment and unassigned counts, and a list of them that adds lookup by
 * role id and a list of the role ids it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class WorkflowPhaseDetailedInfo
	{
		public ushort RoleId;

		public int DirectDocumentAssignments;
		public int DirectDocumentAssignmentUsers;

		public int DirectSliceAssignments;
		public int DirectSliceAssignmentUsers;

		public int FirstAcceptDocumentAssignments;

		public int GroupSourcingDocumentAssignments;
		public int GroupSourcingDocumentAssignmentUsers;

		public int SubvendorDocumentAssignments;
		public int SubvendorGroups;

		public int UnassignedDocuments;
		public int UnassignedSlices;
	}

	[Serializable]
	public class WorkflowPhaseDetailedInfoCollection : List<WorkflowPhaseDetailedInfo>
	{
		/// <summary>
		/// SingleOrDefault returns null if no item has the role and throws
		/// InvalidOperationException if several do; an int argument calls the inherited positional
		/// indexer instead.
		/// </summary>
		public WorkflowPhaseDetailedInfo this[ushort roleId]
		{
			get
			{
				return this.SingleOrDefault(item => item.RoleId.Equals(roleId));
			}
		}

		/// <summary>
		/// Builds a new list in item order on each read, so changing it leaves the collection
		/// untouched.
		/// </summary>
		public List<ushort> WorkflowPhases
		{
			get
			{
				return this.Select(item => item.RoleId).ToList();
			}
		}
	}
}
