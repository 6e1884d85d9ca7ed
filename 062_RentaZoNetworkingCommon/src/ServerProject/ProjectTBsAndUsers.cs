/*
 * Plain container that links one project GUID to lists of TB GUIDs and user SIDs.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    public class ProjectTBsAndUsers
    {
        public Guid ProjectGuid { get; set; }
        public List<Guid> TbGuids { get; set; }
        public List<Guid> UserSids { get; set; }

        /// <summary>
        /// This constructor leaves both lists null until they are set.
        /// </summary>
        public ProjectTBsAndUsers() { }
        /// <summary>
        /// Stores the caller's lists directly, so changes to them stay visible.
        /// </summary>
        public ProjectTBsAndUsers(Guid projectGuid, List<Guid> tbGuids, List<Guid> userSids)
        {
            ProjectGuid = projectGuid;
            TbGuids = tbGuids;
            UserSids = userSids;
        }
    }
}
