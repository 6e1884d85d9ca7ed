using System.Collections.Generic;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common;

using RentaZo.Networking.Common;
using System.Windows.Forms;

namespace RentaZo.Project {
	/// <summary>
	/// Checks server handoff delivery items before delivery, decides whether to ask the user to
	/// deliver or return, and sets ReturnToPreviousActor for the caller.
	/// </summary>
	internal class ServerHandoffDeliveryChecker : DeliveryCheckerBase {
		private readonly Dictionary<System.Guid, ushort> assignmentRoles;


		public ServerHandoffDeliveryChecker(IWin32Window ownerForm, Dictionary<System.Guid, ushort> assignmentRoles, bool deliverForwardAndSkipProblematicItems
			)
			: base(ownerForm, deliverForwardAndSkipProblematicItems)
		{
			this.assignmentRoles = assignmentRoles;
		}

		/// <summary>
		/// Checks the given items, displaying warnings and such.
		/// </summary>
		/// <param name="items">Handoff delivery items.</param>
		/// <returns>True if delivery can proceed, false if it's to be cancelled.</returns>
		public bool CheckDeliveryItems(IList<ServerHandoffDeliveryItem> items) {
			HashSet<ServerHandoffDeliveryItem> problematicItems = new HashSet<ServerHandoffDeliveryItem>();
			
			
			bool allSegmentsFinal = false,   allSegmentsFullyConfirmed = false;

			// Determine user assignment info. There will always be the same user(s) for every document in the handoff.
			bool sameUserInAllDocsInHandoff = true; // Important for handling return document properly: 
			// If not the same user in all documents, we need to return all docs as a precaution
			// (if one doc arrived late, all docs would be sent back to that actor instead of the intended)
			// AND: special offer is not available anyway then		

			foreach (ServerHandoffDeliveryItem item in items) {
				ushort actualUserRole;
				bool userHasOnceUndeliveredAssignmen;

				bool isLastUserInRole;
				getDeliveryItemAssignmentInfo(item.DocumentGuid, out actualUserRole, out userHasOnceUndeliveredAssignmen, out isLastUserInRole);

				if (!isLastUserInRole && sameUserInAllDocsInHandoff)
					sameUserInAllDocsInHandoff = false;



				// CheckItem takes the two flags by ref, so their final values reflect every item
				// checked, not just the last one.
				if (!CheckItem(item.SegmentStatistics, actualUserRole, userHasOnceUndeliveredAssignmen, isLastUserInRole, ref allSegmentsFinal, ref allSegmentsFullyConfirmed)) {
					// Force deliver forward and skip problematic items is built in the checked item selected logic
					if (!deliverForwardAndSkipProblematicItems) {
						// We can return if we only want to check and cancel the delivery on the first problem
						return false;   
					} else {
						// In skip mode a failing item doesn't stop the check; it is collected here
						// and removed after the loop, because items can't change while being
						// enumerated.
						problematicItems.Add(item);
					}
				}
			}

			// Remove problematic items if "deliver forward" was choosen on the Delivery Form
			if (deliverForwardAndSkipProblematicItems && problematicItems.Count > 0) {
				foreach (ServerHandoffDeliveryItem problematicItem in problematicItems) {
					// This changes the caller's list, so after a true result the caller delivers
					// only what is left.
					items.Remove(problematicItem);
				}
				problematicItems.Clear();
			}

			// MessageBox for finalised/confirmed segments
			bool canReturnToPrevActor = allSegmentsFinal && !allSegmentsFullyConfirmed;
			// The form appears only in normal mode, and only when segments are final but not fully
			// confirmed with the same user throughout, or fully confirmed but not final. In skip
			// mode it never appears and delivery is forward.
			bool shouldShowDeliverOrReturnForm = !deliverForwardAndSkipProblematicItems && (((allSegmentsFinal && !allSegmentsFullyConfirmed) && sameUserInAllDocsInHandoff) || (!allSegmentsFinal && allSegmentsFullyConfirmed));
			if (shouldShowDeliverOrReturnForm) {
				using (DeliverDocumentForm deliveryForm = new DeliverDocumentForm(canReturnToPrevActor, true)) {
					DialogResult result = deliveryForm.ShowDialog();
					if (result == DialogResult.OK) {
						ReturnToPreviousActor = deliveryForm.ReturnDocsToPreviousActor;
					} else {
						// Closing the form any way other than OK cancels the whole delivery.
						return false;
					}
				}
			} else {
				// No form will be shown to the user, so we presume deliver
				ReturnToPreviousActor = false;
			}
			
			if (deliverForwardAndSkipProblematicItems) {
				// No items left to deliver...
				// Show a message box or return false to not start handoff document delivery if items.Count == 0
				if (items.Count == 0) {
					string title = RentaZoResourceManager.Instance.GetString("ProjectControl.DeliverAll.Caption");
					string msg = RentaZoResourceManager.Instance.GetString("ProjectControl.DeliverAll.NoDocsToDeliver.Message");
					MessageBox.Show(ownerForm, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				} else {
					return true;
				}
			} else {
				return true;
			}
		}

		private void getDeliveryItemAssignmentInfo(System.Guid documentGuid, out ushort actualUserRole, out bool userIsLastUserInRole, out bool existsUserInPrecedingRoles) {
			bool appAssignmentOnce, appAssignmentOnceOrPM, appAssignmentAtLeastOnce;		
			ushort maxRole;
			// Throws KeyNotFoundException if a document has no entry in assignmentRoles. Mapping:
			// 1000 gives max role 1000, 2000 gives max role 3000, and any other value gives max
			// role 5000.
			if (assignmentRoles[documentGuid] == 1000) {
				appAssignmentOnce = true;
				appAssignmentOnceOrPM = false;
				appAssignmentAtLeastOnce = false;
				maxRole = 1000;
			} else if (assignmentRoles[documentGuid] == 2000) {
				appAssignmentOnce = false;
				appAssignmentOnceOrPM = true;
				appAssignmentAtLeastOnce = false;
				maxRole = 3000;
			} else {
				appAssignmentOnce = false;
				appAssignmentOnceOrPM = false;
				appAssignmentAtLeastOnce = true;
				maxRole = 5000;
			}


			actualUserRole = DocumentUserRoles.GetUserAssignmentRoleOrPM(appAssignmentOnce, appAssignmentOnceOrPM, appAssignmentAtLeastOnce, maxRole);

            // False only when the resolved role is exactly 1000.
            existsUserInPrecedingRoles = (actualUserRole != 1000);

            userIsLastUserInRole = true;
		}

	}
}
