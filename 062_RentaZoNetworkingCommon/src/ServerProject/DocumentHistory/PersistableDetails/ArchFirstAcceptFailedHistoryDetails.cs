/*
 * Archives a failed first-accept as a role id and a deadline copied from
 * FirstAcceptFailedHistoryDetails; ConvertBack passes both back to that type's constructor in the
 * same order.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchFirstAcceptFailedHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        public DateTime Deadline;

        public ArchFirstAcceptFailedHistoryDetails()
        {

        }

        public ArchFirstAcceptFailedHistoryDetails(FirstAcceptFailedHistoryDetails details)
        {
            RoleId = details.RoleId;
            Deadline = details.Deadline;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new FirstAcceptFailedHistoryDetails(RoleId, Deadline);
        }
    }
}
