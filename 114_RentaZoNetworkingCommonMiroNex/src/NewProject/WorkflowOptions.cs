/*
 * Sets change-tracking states for translators and both reviewers, plus package-creation and
 * phase-overlap flags, in one message that outside code cannot change after construction.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common.Enums;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class WorkflowOptions
	{
		/// <summary>
		/// Private setters block outside writes, yet the data contract serializer still fills them
		/// when reading a message.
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

		/// <summary>
		/// The three tracking arguments share one type, so the compiler cannot catch a wrong order
		/// of translator, reviewer 1, reviewer 2.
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
