/*
 * Builds an XmlSecureResolver that wraps an XmlUrlResolver and grants only file IO permission,
 * with the given access, on the given paths, starting from an empty permission set.
 */
using System.Xml;
using System.Security.Permissions;
using System.Security;

namespace Bridarix.Utils.Utils
{
    public class XmlSecureResolverHelper
    {
        public static XmlSecureResolver CreateWithFilePermissions(FileIOPermissionAccess access, string[] paths)
        {
            var perms = new PermissionSet(PermissionState.None);
            perms.AddPermission(new FileIOPermission(access, paths));

            return new XmlSecureResolver(new XmlUrlResolver(), perms);
        }
    }
}
