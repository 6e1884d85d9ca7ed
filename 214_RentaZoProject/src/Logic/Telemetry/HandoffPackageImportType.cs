/*
 * Tells whether a handoff package goes into a new or an existing project.
 */
namespace RentaZo.Project.Logic.Telemetry
{
    public enum HandoffPackageImportType
    {
        ImportPackageIntoNewProject,

        ImportPackageIntoExistingProject
    }
}
