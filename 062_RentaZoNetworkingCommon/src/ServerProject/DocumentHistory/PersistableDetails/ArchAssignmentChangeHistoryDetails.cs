/*
 * Stores an assignment change as public fields copied from AssignmentChangeHistoryDetails;
 * ConvertBack rebuilds that type from the role id, new user GUID and deadline.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchAssignmentChangeHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        /// <summary>
        /// This field and Deadline are nullable, so a missing user or deadline survives the round
        /// trip as null.
        /// </summary>
        public Guid? NewUserGuid;
        public DateTime? Deadline;

        public ArchAssignmentChangeHistoryDetails()
        {

        }

        public ArchAssignmentChangeHistoryDetails(AssignmentChangeHistoryDetails details)
        {
            RoleId = details.RoleId;
            NewUserGuid = details.NewUserGuid;
            Deadline = details.Deadline;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new AssignmentChangeHistoryDetails(RoleId, NewUserGuid, Deadline);
        }
    }
}
