/*
 * Saves a resource edit form's changes and returns a bool.
 */
namespace RentaZo.Controls.ResFx
{
    public delegate bool ResourceEditSaveDelegate(IResourceEditForm dlg);
}
