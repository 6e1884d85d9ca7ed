/*
 * Reduces the assigned projects of sibling nodes to one summary text for their parent row.
 */
using RentaZo.Common;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ServerProject.CMSGateway.HierarchicalView
{
    internal static class AssignedProjectHelper
    {
        internal static string GetAssignedProject(IEnumerable<CGJobListViewItemViewModelBase> items)
        {
            // Null or empty input gives null, which callers pass up as their own value.
            if (items == null || items.Count() == 0)
            {
                return null;
            }

            string assignedProjectSample = items.First().AssignedProject;

            //Every job is under the same project
            if (items.All(i => i.AssignedProject == assignedProjectSample))
            {
                // Also covers the case where all items are unattached: the shared value is then
                // null.
                return assignedProjectSample;
            }
            //There are only jobs under attached projects
            else if (items.All(i => i.AssignedProject != null))
            {
                // Every item is attached, but to at least two different projects.
                return RentaZoResourceManager.Instance.GetString("AssignedProjectHelper.MultipleProjects");
            }
            //There are some attached jobs
            else if (items.Any(i => i.AssignedProject == null))
            {
                // A mix of attached and unattached items, so the row asks to be expanded.
                return RentaZoResourceManager.Instance.GetString("AssignedProjectHelper.ExpandForDetails");
            }

            return null;
        }
    }
}
