using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Remoting;
using RentaZo.Common.Security;

namespace RentaZo.Security.Client
{
    /// <summary>
    /// Reads the current user's permission on server objects (termbases, corpora, muses of a project) from their server
    /// and writes it into the objects' Permission.
    /// </summary>
    public static class ClientPermissionHelper
    {
        /// <summary>
        /// One request to the server at <paramref name="url"/> for all sources; each source gets its permission, and
        /// <paramref name="onPermission"/> (when given) is called with each object's guid and permission.
        /// </summary>
        public static void UpdatePermissionsOfPermissionSources(IEnumerable<IPermissionSource> sources, string url, Action<Guid, int> onPermission, PCREnum pcr)
        {
            IPermissionSource[] list = sources.ToArray();
            if (list.Length == 0)
                return;
            int[] permissions = new RemotingObjectFactory().GetAuthorizationManager(url, RemotingGuiBehavior.Default)
                .ListPermissionOfObjects(list.Select(s => s.Guid).ToArray(), pcr);
            for (int i = 0; i < list.Length; i++)
            {
                list[i].Permission = permissions[i];
                onPermission?.Invoke(list[i].Guid, permissions[i]);
            }
        }

        public static void UpdatePermissionOfPermissionSource(IPermissionSource source, string url, PCREnum pcr)
        {
            UpdatePermissionsOfPermissionSources(new[] { source }, url, null, pcr);
        }
    }
}
