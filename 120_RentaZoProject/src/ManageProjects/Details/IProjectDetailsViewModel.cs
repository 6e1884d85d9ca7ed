using System.Collections.Generic;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// The dashboard's project details panel (written from its callers: ProjectListWithPanelsView, ProjectDetailsViewModel; no part holds it).
    /// </summary>
    internal interface IProjectDetailsViewModel
    {
        void Apply(IEnumerable<ProjectItemViewModel> projects);

        void Cleanup();
    }
}
