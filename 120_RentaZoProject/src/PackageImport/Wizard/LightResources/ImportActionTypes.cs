/*
 * Chooses between adding and replacing when light resources are imported.
 */
namespace RentaZo.Project.PackageImport.Wizard.LightResources
{
    internal enum ImportActionTypes
    {
        Add,
        Replace
    }
}
