/*
 * Notified with the resource type name when that list changes.
 */
namespace RentaZo.Controls.ResFx
{
    public delegate void ResourceListChangedDelegate(string resourceTypeName);
}
