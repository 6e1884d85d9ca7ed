/*
 * Lets a view model close the project selector dialog and pass back the chosen item.
 */
namespace RentaZo.Project.PackageImport.ProjectSelector
{
    internal interface IProjectSelectorDialog
    {
        void CloseWithResult(ProjectSelectorItemViewModel result);
    }
}
