/*
 * Contract that exposes a permission list as a PermissionWithStringList.
 */
using RentaZo.Security.Permissions;

namespace RentaZo.Security
{
    public interface IPCR
    {
        PermissionWithStringList PermissionList { get; }
    }
}
