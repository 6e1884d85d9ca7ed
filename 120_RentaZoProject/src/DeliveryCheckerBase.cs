using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// Base of the checks run before documents are delivered: it holds the owner window, the
	/// "deliver forward and skip problematic items" mode, and the outcome the caller reads
	/// (<see cref="ReturnToPreviousActor"/>), and checks one item's segment statistics against the
	/// role the user delivers in.
	/// </summary>
	internal abstract class DeliveryCheckerBase
	{
		protected readonly IWin32Window ownerForm;
		protected readonly bool deliverForwardAndSkipProblematicItems;

		private int checkedItemCount;

		protected DeliveryCheckerBase(IWin32Window ownerForm, bool deliverForwardAndSkipProblematicItems)
		{
			this.ownerForm = ownerForm;
			this.deliverForwardAndSkipProblematicItems = deliverForwardAndSkipProblematicItems;
		}

		/// <summary>
		/// True when the user chose to return the documents to the previous actor instead of
		/// delivering them forward.
		/// </summary>
		public bool ReturnToPreviousActor { get; protected set; }

		/// <summary>
		/// Checks one item. A segment is done for the role when it reached the role's confirmed
		/// state or a later one (translator: confirmed, reviewer 1: reviewer 1 confirmed, reviewer 2
		/// and project manager: proofread); locked segments do not count. The item is final when
		/// every segment is done or rejected, and fully confirmed when every segment is done. The two
		/// flags are combined over all checked items (the first item sets them, the others can only
		/// clear them).
		/// An item that is not final cannot be delivered when the user has it to deliver and is the
		/// last user in the role (nobody else finishes it): then a message is shown (not in skip
		/// mode) and false is returned.
		/// </summary>
		protected bool CheckItem(SegmentCounts statistics, ushort actualUserRole, bool userHasOnceUndeliveredAssignment, bool isLastUserInRole,
			ref bool allSegmentsFinal, ref bool allSegmentsFullyConfirmed)
		{
			int segmentsToDo = statistics.SegmentsAll - statistics.SegmentsLocked;
			int segmentsDone = getSegmentsDoneForRole(statistics, actualUserRole);
			bool itemFullyConfirmed = segmentsDone >= segmentsToDo;
			bool itemFinal = segmentsDone + statistics.SegmentsRejected >= segmentsToDo;

			if (checkedItemCount == 0)
			{
				allSegmentsFinal = itemFinal;
				allSegmentsFullyConfirmed = itemFullyConfirmed;
			}
			else
			{
				allSegmentsFinal &= itemFinal;
				allSegmentsFullyConfirmed &= itemFullyConfirmed;
			}
			checkedItemCount++;

			if (!itemFinal && userHasOnceUndeliveredAssignment && isLastUserInRole)
			{
				if (!deliverForwardAndSkipProblematicItems)
				{
					string key = actualUserRole == DocumentAssignmentRoles.Translator || actualUserRole == DocumentAssignmentRoles.Reviewer1
						? "DeliverDocuments.ErrorNotAllSegmentsConfirmed"
						: "DeliverDocuments.ErrorNotAllSegmentsProofread";
					MessageBox.Show(ownerForm, RentaZoResourceManager.Instance.GetString(key),
						RentaZoResourceManager.Instance.GetString("DeliverDocuments.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return false;
			}
			return true;
		}

		private static int getSegmentsDoneForRole(SegmentCounts statistics, ushort role)
		{
			switch (role)
			{
				case DocumentAssignmentRoles.Translator:
					return statistics.SegmentsCompleted;
				case DocumentAssignmentRoles.Reviewer1:
					return statistics.SegmentsReviewer1Confirmed + statistics.SegmentsProofread;
				default:
					return statistics.SegmentsProofread;
			}
		}
	}
}
