/*
 * Archives a group-sourcing delivery as the role id and a DocumentComplete flag, copied from
 * GroupSourcingDocumentDeliverHistoryDetails and passed back in that order by ConvertBack.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchGroupSourcingDocumentDeliverHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        public bool DocumentComplete;

        /// <summary>
        /// RoleId is 0 and DocumentComplete is false until assigned.
        /// </summary>
        public ArchGroupSourcingDocumentDeliverHistoryDetails()
        {

        }

        public ArchGroupSourcingDocumentDeliverHistoryDetails(GroupSourcingDocumentDeliverHistoryDetails details)
        {
            RoleId = details.RoleId;
            DocumentComplete = details.DocumentComplete;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new GroupSourcingDocumentDeliverHistoryDetails(RoleId, DocumentComplete);
        }
    }
}
