/*
 * Archives a snapshot-created entry by keeping its minor version number, which the copy
 * constructor reads from DocumentSnapshotCreatedHistoryDetails and ConvertBack passes back
 * unchanged.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentSnapshotCreatedHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        /// <summary>
        /// Zero if the parameterless constructor is used and the field is never assigned.
        /// </summary>
        public int MinorVersion;

        public ArchDocumentSnapshotCreatedHistoryDetails()
        {

        }

        public ArchDocumentSnapshotCreatedHistoryDetails(DocumentSnapshotCreatedHistoryDetails details)
        {
            MinorVersion = details.MinorVersion;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            return new DocumentSnapshotCreatedHistoryDetails(MinorVersion);
        }
    }
}
