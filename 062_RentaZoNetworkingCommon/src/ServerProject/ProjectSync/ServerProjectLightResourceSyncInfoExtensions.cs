using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;

namespace RentaZo.Networking.Common.ServerProject.ProjectSync
{
    public static class ServerProjectLightResourceSyncInfoExtensions
    {
        /// <summary>
        /// A server project's light resources as references to them on serverAddress, by resource type name (120's
        /// local copy synchronization fetches each group's latest data).
        /// </summary>
        public static Dictionary<string, List<ResourceRef>> GetGroupedByResourceTypes(this IEnumerable<ServerProjectLightResourceSyncInfo> infos, string serverAddress)
        {
            return infos.GroupBy(i => i.ResourceTypeName)
                .ToDictionary(g => g.Key, g => g.Select(i => new ResourceRef(serverAddress, i.Id, i.IsPrimary, null)).ToList());
        }
    }
}
