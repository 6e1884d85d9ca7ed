/*
 * Archives a first-accept decline as the role id and the FirstAcceptFailed flag, both copied from
 * FirstAcceptDeclineHistoryDetails and passed back in that order by ConvertBack.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchFirstAcceptDeclineHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;
        public bool FirstAcceptFailed;

        public ArchFirstAcceptDeclineHistoryDetails()
        {

        }

        public ArchFirstAcceptDeclineHistoryDetails(FirstAcceptDeclineHistoryDetails details)
        {
            RoleId = details.RoleId;
            FirstAcceptFailed = details.FirstAcceptFailed;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new FirstAcceptDeclineHistoryDetails(RoleId, FirstAcceptFailed);
        }
    }
}
