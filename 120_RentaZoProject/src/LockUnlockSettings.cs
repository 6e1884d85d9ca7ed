/*
 * Settings for a lock or unlock job: LockSegments chooses lock or unlock, Scope sets the target
 * when no document list is given, and the rest set the row conditions.
 */
namespace RentaZo.Project
{
    public class LockUnlockSettings
    {
        public Scope Scope;
        public bool LockSegments;
        public bool ConditionalLock;
        public bool LockUnlockConfirmed;
        public bool LockUnlockProofread;
        public bool LockUnlockReviewer1Confirmed;
        public bool LockUnlockPreTranslated;
        public bool LockUnlockRepetitions;
        public bool LockUnlockNonRepetitions;
        public bool LockUnlockDifferentLanguage;
        public int DifferentLanguageMinSegmentLength;

    }
}
