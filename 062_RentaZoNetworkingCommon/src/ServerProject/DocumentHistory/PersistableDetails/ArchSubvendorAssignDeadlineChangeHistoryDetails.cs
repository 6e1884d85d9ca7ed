/*
 * Archives a subvendor assignment deadline change as a role id and a non-nullable deadline, copied
 * from SubvendorAssignDeadlineChangeHistoryDetails and passed back in that order by ConvertBack.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchSubvendorAssignDeadlineChangeHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        public DateTime Deadline;

        /// <summary>
        /// Deadline stays DateTime.MinValue until assigned.
        /// </summary>
        public ArchSubvendorAssignDeadlineChangeHistoryDetails()
        {

        }

        public ArchSubvendorAssignDeadlineChangeHistoryDetails(SubvendorAssignDeadlineChangeHistoryDetails details)
        {
            RoleId = details.RoleId;
            Deadline = details.Deadline;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new SubvendorAssignDeadlineChangeHistoryDetails(RoleId, Deadline);
        }
    }
}
