/*
 * Archives a group-sourcing assignment as a role id and a list of user GUIDs; the list is copied
 * into a new List on the way in and into a new array by ConvertBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchGroupSourcingAssignHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        public List<Guid> UserGuids;

        public ArchGroupSourcingAssignHistoryDetails()
        {

        }

        public ArchGroupSourcingAssignHistoryDetails(GroupSourcingAssignHistoryDetails details)
        {
            RoleId = details.RoleId;
            UserGuids = details.UserGuids.ToList();
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            // UserGuids must be set before this call.
            return new GroupSourcingAssignHistoryDetails(RoleId, UserGuids.ToArray());
        }
    }
}
