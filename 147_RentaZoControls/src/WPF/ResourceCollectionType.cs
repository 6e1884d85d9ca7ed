/*
 * Categories of resources by project assignment or by the outcome of a delete or an export.
 */
namespace RentaZo.Controls.WPF
{
    public enum ResourceCollectionType
    {
        Deletable,
        NonDeletable,
        AssignedToProject,
        DeleteFailed,
        ExportFailed
    }
}
