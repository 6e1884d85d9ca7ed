/*
 * Commits a property dialog's changes for a resource info type and returns a bool.
 */
namespace RentaZo.Controls.ResFx
{
    public delegate bool CommitPropertyChangesDelegate<in TResourceInfo>(IResourcePropertyForm<TResourceInfo> dlg);
}
