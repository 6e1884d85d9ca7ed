/*
 * Serializable request naming a division and its document, with an optional workflow status and an
 * optional array of assignment changes.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	[Serializable]
	public class DivisionChange
	{
		public Guid DivisionGuid;

		public Guid DocumentGuid;

		public ushort? WorkflowStatus;

		public DocAssignment[] AssignmentChanges;

		/// <summary>
		/// True whenever the array is non-null, even when it is empty.
		/// </summary>
		public bool HasAssignmentChanges => AssignmentChanges != null;
	}
}
