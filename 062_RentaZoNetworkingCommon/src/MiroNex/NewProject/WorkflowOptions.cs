/*
 * Holds, as read-only values set at construction, the change-tracking state for each of the three
 * roles plus two workflow switches, one for package creation and one for overlapping phases.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
    [DataContract]
    public class WorkflowOptions
    {
        [DataMember]
        public readonly ChangeTrackingState TrackChangesForTranslators;

        [DataMember]
        public readonly ChangeTrackingState TrackChangesForReviewer1;

        [DataMember]
        public readonly ChangeTrackingState TrackChangesForReviewer2;

        [DataMember]
        public readonly bool PackageCreationAllowed;

        [DataMember]
        public readonly bool WorkflowPhasesCanOverlap;

        /// <summary>
        /// The three ChangeTrackingState parameters are adjacent and of one type, so passing them
        /// in the wrong order still compiles. The order is translators, reviewer 1, reviewer 2.
        /// </summary>
        public WorkflowOptions(
            ChangeTrackingState trackChangesForTranslators,
            ChangeTrackingState trackChangesForReviewer1,
            ChangeTrackingState trackChangesForReviewer2,
            bool packageCreationAllowed,
            bool workflowPhasesCanOverlap)
        {
            TrackChangesForTranslators = trackChangesForTranslators;
            TrackChangesForReviewer1 = trackChangesForReviewer1;
            TrackChangesForReviewer2 = trackChangesForReviewer2;
            PackageCreationAllowed = packageCreationAllowed;
            WorkflowPhasesCanOverlap = workflowPhasesCanOverlap;
        }
    }
}
