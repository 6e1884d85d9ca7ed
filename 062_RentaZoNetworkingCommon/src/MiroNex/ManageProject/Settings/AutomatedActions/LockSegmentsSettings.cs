/*
 * Configures segment locking with a LockSegments flag, a ConditionalLock flag, seven LockUnlock
 * flags named for segment states, and a minimum segment length used with the different-language
 * flag.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class LockSegmentsSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly bool LockSegments;
        [DataMember] public readonly bool ConditionalLock;
        [DataMember] public readonly bool LockUnlockConfirmed;
        [DataMember] public readonly bool LockUnlockProofread;
        [DataMember] public readonly bool LockUnlockRev1Confirmed;
        [DataMember] public readonly bool LockUnlockPreTranslated;
        [DataMember] public readonly bool LockUnlockRepetitions;
        [DataMember] public readonly bool LockUnlockNonRepetitions;
        [DataMember] public readonly bool LockUnlockDifferentLanguage;
        /// <summary>
        /// A plain int with no range check; the constructor stores it whether or not
        /// lockUnlockDifferentLanguage is true, so zero or a negative value is accepted.
        /// </summary>
        [DataMember] public readonly int DifferentLanguageMinSegmentLength;
        /// <summary>
        /// Nine bool parameters come before the int, in the same order as the fields, so a call
        /// with two flags swapped still compiles; the constructor does no cross-checks, for example
        /// between conditionalLock and the LockUnlock flags.
        /// </summary>
        public LockSegmentsSettings(AutomatedActionScope scope, bool lockSegments, 
            bool conditionalLock, bool lockUnlockConfirmed, bool lockUnlockProofread, 
            bool lockUnlockRev1Confirmed, bool lockUnlockPreTranslated, 
            bool lockUnlockRepetitions, bool lockUnlockNonRepetitions, 
            bool lockUnlockDifferentLanguage, int differentLanguageMinSegmentLength)
            : base(scope)
        {
            LockSegments = lockSegments;
            ConditionalLock = conditionalLock;
            LockUnlockConfirmed = lockUnlockConfirmed;
            LockUnlockProofread = lockUnlockProofread;
            LockUnlockRev1Confirmed = lockUnlockRev1Confirmed;
            LockUnlockPreTranslated = lockUnlockPreTranslated;
            LockUnlockRepetitions = lockUnlockRepetitions;
            LockUnlockNonRepetitions = lockUnlockNonRepetitions;
            LockUnlockDifferentLanguage = lockUnlockDifferentLanguage;
            DifferentLanguageMinSegmentLength = differentLanguageMinSegmentLength;
        }
    }
}
