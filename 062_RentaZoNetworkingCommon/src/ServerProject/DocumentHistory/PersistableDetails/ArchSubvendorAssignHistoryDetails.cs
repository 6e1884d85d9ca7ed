/*
 * Archives a subvendor assignment as a role id, a subvendor group GUID and a deadline, copied from
 * SubvendorAssignHistoryDetails; ConvertBack passes the three back in that same order.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchSubvendorAssignHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        public Guid SubVendorGroupGuid;
        public DateTime Deadline;

        /// <summary>
        /// RoleId is 0 and Deadline is DateTime.MinValue until assigned.
        /// </summary>
        public ArchSubvendorAssignHistoryDetails()
        {

        }

        public ArchSubvendorAssignHistoryDetails(SubvendorAssignHistoryDetails details)
        {
            RoleId = details.RoleId;
            SubVendorGroupGuid = details.SubVendorGroupGuid;
            Deadline = details.Deadline;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new SubvendorAssignHistoryDetails(RoleId, SubVendorGroupGuid, Deadline);
        }
    }
}
