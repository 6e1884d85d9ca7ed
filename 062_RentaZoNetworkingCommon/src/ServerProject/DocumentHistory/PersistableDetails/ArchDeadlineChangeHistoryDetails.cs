/*
 * Archives a deadline change as a role id and a new deadline copied from
 * DeadlineChangeHistoryDetails; ConvertBack passes both back to that type's constructor in the
 * same order.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDeadlineChangeHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        /// <summary>
        /// Not nullable, unlike the deadline in an assignment change.
        /// </summary>
        public DateTime NewDeadline;

        public ArchDeadlineChangeHistoryDetails()
        {

        }

        public ArchDeadlineChangeHistoryDetails(DeadlineChangeHistoryDetails details)
        {
            RoleId = details.RoleId;
            NewDeadline = details.NewDeadline;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DeadlineChangeHistoryDetails(RoleId, NewDeadline);
        }
    }
}
