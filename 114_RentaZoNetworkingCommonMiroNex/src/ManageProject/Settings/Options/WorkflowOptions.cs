/*
 * Holds change tracking states for translators and two reviewer levels, plus package creation and
 * phase overlap switches, as the data contract that ProjectOptions nests.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
	[DataContract]
	public class WorkflowOptions
	{
		/// <summary>
		/// The three tracking properties share the ChangeTrackingState type, so one role's state
		/// passed in another role's slot gives no compile error.
		/// </summary>
		[DataMember]
		public ChangeTrackingState TrackChangesForTranslators { get; private set; }

		[DataMember]
		public ChangeTrackingState TrackChangesForReviewer1 { get; private set; }

		[DataMember]
		public ChangeTrackingState TrackChangesForReviewer2 { get; private set; }

		[DataMember]
		public bool PackageCreationAllowed { get; private set; }

		[DataMember]
		public bool WorkflowPhasesCanOverlap { get; private set; }


		public WorkflowOptions(ChangeTrackingState trackChangesForTranslators, ChangeTrackingState trackChangesForReviewer1, ChangeTrackingState trackChangesForReviewer2,
			bool packageCreationAllowed, bool workflowPhasesCanOverlap)
		{
			TrackChangesForTranslators = trackChangesForTranslators;
			TrackChangesForReviewer1 = trackChangesForReviewer1;
			TrackChangesForReviewer2 = trackChangesForReviewer2;
			PackageCreationAllowed = packageCreationAllowed;
			WorkflowPhasesCanOverlap = workflowPhasesCanOverlap;
		}
	}
}
