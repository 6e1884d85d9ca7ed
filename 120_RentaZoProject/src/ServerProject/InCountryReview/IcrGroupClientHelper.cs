/*
 * Collects the GUIDs of in-country reviewer users, either from the server's group membership or
 * from a project's user-to-group map. Either way it returns an empty set instead of null when the
 * source is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.InCountryReview
{
    internal static class IcrGroupClientHelper
    {
        internal static HashSet<Guid> GetIcrUserIds(ISecurityManager securityManager)
        {
            // A null security manager short-circuits the chain to null, which the return turns
            // into an empty set.
            HashSet<Guid> icrUserGuidsOnTheServer =
              securityManager?.ListUsersOfGroup(Sid.BuiltInSids.InCountryReviewers).Select(icrUser => icrUser.Sid.Guid).ToHashSet();

            return icrUserGuidsOnTheServer ?? new HashSet<Guid>();
        }

        internal static HashSet<Guid> GetIcrUserIdsInProject(ServerProjectDocument projectDocument)
        {
            // Only the map may be null here; projectDocument and ServerProjectDetailedInfo are
            // dereferenced unchecked.
            HashSet<Guid> icrUserGuidsInProject =
              projectDocument
              .ServerProjectDetailedInfo
              .ServerProjectUserGroupMap?.Where(entry => entry.Value.Any(g => g.Sid == Sid.BuiltInSids.InCountryReviewers))
              .Select(entry => entry.Key)
              .ToHashSet();

            return icrUserGuidsInProject ?? new HashSet<Guid>();
        }
    }
}
