using System;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// Written from the older PermissionForm (src/Security/PermissionForm.cs, RentaZo.Networking.Client.Security): the
    /// merge of the users and groups picked in UserAndGroupSelectionForm into the object's permission entries.
    /// </summary>
    internal static class ObjectPermissionDetailsMerge
    {
        /// <summary>
        /// Adds an entry (marked NewlyAdded) with the chosen permission and expiration for each picked user or group that has
        /// none yet; entries already present are left as they are. True when nothing was added, that is, when every picked
        /// user or group was already present.
        /// </summary>
        public static bool MergeUserAndGroupBases(this ObjectPermissionDetailsCollection permissionDetails, UserAndGroupBaseInfoCollection userAndGroupBases,
            int permissionId, DateTime? expirationDate, PCREnum pcrEnum)
        {
            bool nochange = true;
            foreach (UserAndGroupBaseInfo userAndGroupBase in userAndGroupBases)
            {
                bool found = false;
                foreach (ObjectPermissionDetails details in permissionDetails)
                {
                    if (Equals(userAndGroupBase.Sid, details.Sid))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    ObjectPermissionDetails added = new ObjectPermissionDetails(0, userAndGroupBase.Sid, userAndGroupBase.Name,
                        userAndGroupBase.Description, userAndGroupBase.UserOrGroup, permissionId, expirationDate, pcrEnum);
                    added.NewlyAdded = true;
                    permissionDetails.Add(added);
                    nochange = false;
                }
            }
            return nochange;
        }
    }
}
