/*
 * Holds workflow rules: a ChangeTrackingState for each of three roles (translators, reviewer 1 and
 * reviewer 2), plus switches for package creation and overlapping workflow phases.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
    [DataContract]
    public class WorkflowOptions
    {
        /// <summary>
        /// The three role states are separate fields, so setting one never affects the others. The
        /// constructor takes them in translator, reviewer 1, reviewer 2 order, and a swap of these
        /// same-typed arguments still compiles.
        /// </summary>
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

        public WorkflowOptions(ChangeTrackingState trackChangesForTranslators, ChangeTrackingState trackChangesForReviewer1, ChangeTrackingState trackChangesForReviewer2, bool packageCreationAllowed, bool workflowPhasesCanOverlap)
        {
            TrackChangesForTranslators = trackChangesForTranslators;
            TrackChangesForReviewer1 = trackChangesForReviewer1;
            TrackChangesForReviewer2 = trackChangesForReviewer2;
            PackageCreationAllowed = packageCreationAllowed;
            WorkflowPhasesCanOverlap = workflowPhasesCanOverlap;
        }
    }
}
