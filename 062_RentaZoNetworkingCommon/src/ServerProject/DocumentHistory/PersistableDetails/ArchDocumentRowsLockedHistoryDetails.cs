/*
 * Archives a rows-locked entry as nine boolean flags, one per lock option, copied from
 * DocumentRowsLockedHistoryDetails; ConvertBack rebuilds that type from them. Each flag is copied
 * by name on the way in but passed by position on the way out.
 */
namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchDocumentRowsLockedHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public bool LockSegments;
        public bool LockAllRows;
        public bool LockConfirmed;
        public bool LockReviewer1Confirmed;
        public bool LockProofread;
        public bool LockPreTranslated;
        public bool LockRepetitions;
        public bool LockNonRepetitions;
        public bool LockRowsInDifferentLang;

        /// <summary>
        /// Every flag stays false until assigned, so converting a default instance back yields an
        /// entry with all lock flags false.
        /// </summary>
        public ArchDocumentRowsLockedHistoryDetails()
        {

        }

        public ArchDocumentRowsLockedHistoryDetails(DocumentRowsLockedHistoryDetails details)
        {
            LockSegments = details.LockSegments;
            LockAllRows = details.LockAllRows;
            LockConfirmed = details.LockConfirmed;
            LockReviewer1Confirmed = details.LockReviewer1Confirmed;
            LockProofread = details.LockProofread;
            LockPreTranslated = details.LockPreTranslated;
            LockRepetitions = details.LockRepetitions;
            LockNonRepetitions = details.LockNonRepetitions;
            LockRowsInDifferentLang = details.LockRowsInDifferentLang;
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            // All nine arguments are bool and passed by position, so swapping two still compiles
            // but restores the wrong flags; keep this order aligned with the
            // DocumentRowsLockedHistoryDetails constructor.
            return new DocumentRowsLockedHistoryDetails(LockSegments,
                                                        LockAllRows,
                                                        LockConfirmed,
                                                        LockReviewer1Confirmed,
                                                        LockProofread,
                                                        LockPreTranslated,
                                                        LockRepetitions,
                                                        LockNonRepetitions,
                                                        LockRowsInDifferentLang);
        }
    }
}
