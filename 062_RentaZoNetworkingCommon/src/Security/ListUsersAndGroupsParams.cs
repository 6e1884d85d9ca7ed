using System;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>What ListUserAndGlobalGroupBasesEx lists: null TargetObject means any object.</summary>
    [Serializable]
    public class ListUsersAndGroupsParams
    {
        public readonly bool CollectUsersOfGroups;
        public readonly ListUsersAndGroupsTargetObject TargetObject;
        public readonly bool ExcludeDeleted;
        public readonly Guid? ServerProjectGuidForImplicitPm;

        public ListUsersAndGroupsParams(bool collectUsersOfGroups, ListUsersAndGroupsTargetObject targetObject, bool excludeDeleted, Guid? serverProjectGuidForImplicitPm)
        {
            CollectUsersOfGroups = collectUsersOfGroups;
            TargetObject = targetObject;
            ExcludeDeleted = excludeDeleted;
            ServerProjectGuidForImplicitPm = serverProjectGuidForImplicitPm;
        }
    }
}
