/*
 * Archives a first-accept assignment as a role id plus user GUIDs; ToList and ToArray each build a
 * new collection, so the archived list and live details never share one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchFirstAcceptAssignHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        public List<Guid> UserGuids;

        public ArchFirstAcceptAssignHistoryDetails()
        {

        }

        public ArchFirstAcceptAssignHistoryDetails(FirstAcceptAssignHistoryDetails details)
        {
            RoleId = details.RoleId;
            UserGuids = details.UserGuids.ToList();
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            // UserGuids must be set before this call, which the parameterless constructor does not
            // do.
            return new FirstAcceptAssignHistoryDetails(RoleId, UserGuids.ToArray());
        }
    }
}
