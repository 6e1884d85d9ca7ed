using System.Collections.Generic;
using RentaZo.Controls.ResFx;

namespace RentaZo.Controls.WPF
{
	/// <summary>
	/// What the batch delete dialog shows and what the user chose in it (held by no part; written from its
	/// callers): the deletable resources, those assigned to online projects, and those that cannot be deleted.
	/// </summary>
	public class BatchDeleteHandlerModel
	{
		public List<HeavyResourceRecordInfo> DeletableResources { get; }
		public List<HeavyResourceRecordInfo> ResourcesAssignedToOnlineProjects { get; }
		public List<HeavyResourceRecordInfo> NonDeletableResources { get; }

		/// <summary>The user chose to delete the resources that online projects use, too.</summary>
		public bool DeleteAlreadyAssigned { get; set; }

		/// <summary>The user chose to export the resources before they are deleted.</summary>
		public bool NeedExport { get; set; }

		public BatchDeleteHandlerModel(List<HeavyResourceRecordInfo> deletable, List<HeavyResourceRecordInfo> assignedToOnlineProjects, List<HeavyResourceRecordInfo> nonDeletable)
		{
			DeletableResources = deletable;
			ResourcesAssignedToOnlineProjects = assignedToOnlineProjects;
			NonDeletableResources = nonDeletable;
		}
	}
}
