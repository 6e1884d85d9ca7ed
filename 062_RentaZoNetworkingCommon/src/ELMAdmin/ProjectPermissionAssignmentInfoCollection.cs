/*
 * Sortable binding list of project permission assignments with no added members.
 */
using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class ProjectPermissionAssignmentInfoCollection : SortableBindingList<ProjectPermissionAssignmentInfo>
	{
	}
}
