/*
 * Archives a deletion of working TMs as the list of deleted names; ConvertBack hands that list
 * back to WorkingTMsDeletedHistoryDetails.
 */
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchWorkingTMsDeletedHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public List<string> DeletedTMNames;

        public ArchWorkingTMsDeletedHistoryDetails()
        {

        }

        public ArchWorkingTMsDeletedHistoryDetails(WorkingTMsDeletedHistoryDetails details)
        {
            // The list is stored as received, not copied, unlike the GUID lists in other archived
            // entries, which go through ToList.
            DeletedTMNames = details.DeletedTMNames;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new WorkingTMsDeletedHistoryDetails(DeletedTMNames);
        }
    }
}
