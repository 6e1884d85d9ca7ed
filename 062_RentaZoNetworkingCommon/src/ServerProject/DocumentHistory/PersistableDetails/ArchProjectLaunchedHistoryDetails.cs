/*
 * Archives a project launch entry as the DistributionFileAttached flag, copied from
 * ProjectLaunchedHistoryDetails and passed back to its constructor by ConvertBack.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchProjectLaunchedHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public bool DistributionFileAttached;

        /// <summary>
        /// Leaves the flag false until assigned.
        /// </summary>
        public ArchProjectLaunchedHistoryDetails()
        {

        }

        public ArchProjectLaunchedHistoryDetails(ProjectLaunchedHistoryDetails details)
        {
            DistributionFileAttached = details.DistributionFileAttached;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new ProjectLaunchedHistoryDetails(DistributionFileAttached);
        }
    }
}
