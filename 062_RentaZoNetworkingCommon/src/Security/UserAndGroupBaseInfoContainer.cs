/*
 * Serializable holder of two public mutable fields; with no constructor, both are null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Security
{
    [Serializable]
    public class UserAndGroupBaseInfoContainer
    {
        public UserAndGroupBaseInfoCollection UsersAndGroups;
        public Dictionary<Guid, List<Guid>> UsersOfGroups;
    }  
}
