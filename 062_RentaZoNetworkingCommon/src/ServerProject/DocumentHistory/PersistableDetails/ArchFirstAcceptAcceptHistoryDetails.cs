/*
 * Archives a first-accept acceptance as just the role id, which the copy constructor takes from
 * FirstAcceptAcceptHistoryDetails and ConvertBack passes back.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchFirstAcceptAcceptHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public ushort RoleId;

        public ArchFirstAcceptAcceptHistoryDetails()
        {

        }

        public ArchFirstAcceptAcceptHistoryDetails(FirstAcceptAcceptHistoryDetails details)
        {
            RoleId = details.RoleId;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new FirstAcceptAcceptHistoryDetails(RoleId);
        }
    }
}
