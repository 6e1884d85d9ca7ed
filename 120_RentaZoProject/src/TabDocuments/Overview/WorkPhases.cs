/*
 * Work phases of a project: translation and two review phases.
 */
namespace RentaZo.Project.TabDocuments.Overview
{
    public enum WorkPhases
    {
        Translation,
        Review1,
        Review2,
    }
}
