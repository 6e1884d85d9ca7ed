using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>
	/// Checks the documents (or divisions) of a local copy before they are delivered, finds out for
	/// each whole document whether the user is the last user of the role (read back through
	/// <see cref="UserIsLastUser"/>), and asks whether to deliver forward or return to the previous
	/// actor when the segments allow both (<see cref="DeliveryCheckerBase.ReturnToPreviousActor"/>).
	/// </summary>
	internal class LocalCopyDeliveryChecker : DeliveryCheckerBase
	{
		private readonly ProjectDocument projectDocument;

		/// <summary>
		/// For each whole-document item checked: true when no other user of the user's role works
		/// on the document, so the user's delivery completes the role's work on it.
		/// </summary>
		public readonly Dictionary<Guid, bool> UserIsLastUser = new Dictionary<Guid, bool>();

		public LocalCopyDeliveryChecker(IWin32Window ownerForm, ProjectDocument projectDocument, bool deliverForwardAndSkipProblematicItems)
			: base(ownerForm, deliverForwardAndSkipProblematicItems)
		{
			this.projectDocument = projectDocument;
		}

		/// <summary>
		/// Checks the given items, displaying warnings and such. In skip mode problematic items are
		/// removed from the list.
		/// </summary>
		/// <returns>True if delivery can proceed, false if it's to be cancelled.</returns>
		public bool CheckDeliveryItems(IList<LocalCopyDeliveryItem> items)
		{
			List<LocalCopyDeliveryItem> problematicItems = new List<LocalCopyDeliveryItem>();
			bool allSegmentsFinal = false, allSegmentsFullyConfirmed = false;
			// Returning is possible only when every item has a previous actor, i.e. the user works
			// on none of them as translator.
			bool previousActorExistsForAllItems = true;

			foreach (LocalCopyDeliveryItem item in items)
			{
				Guid documentGuid = item.DocInfo.DocumentGuid;
				bool itemOk = true;
				if (item.Divisions == null)
				{
					ushort role = projectDocument.GetDocumentAssignmentRole(documentGuid, true);
					bool isLastUserInRole = getUserIsLastUserInRole(item.DocInfo, role);
					UserIsLastUser[documentGuid] = isLastUserInRole;
					if (role == DocumentAssignmentRoles.Translator)
						previousActorExistsForAllItems = false;

					itemOk = CheckItem(item.DocInfo.DocumentInfo.SegmentStatistics, role, isAssignedRole(role), isLastUserInRole,
						ref allSegmentsFinal, ref allSegmentsFullyConfirmed);
				}
				else
				{
					foreach (DocDivisionInfo division in item.Divisions)
					{
						ushort role = projectDocument.GetDivisionAssignmentRole(documentGuid, division.DivisionGuid, true);
						if (role == DocumentAssignmentRoles.Translator)
							previousActorExistsForAllItems = false;
						// A division has one user a role.
						if (!CheckItem(division.SegmentStatistics, role, isAssignedRole(role), true, ref allSegmentsFinal, ref allSegmentsFullyConfirmed))
							itemOk = false;
					}
				}

				if (!itemOk)
				{
					if (!deliverForwardAndSkipProblematicItems)
						return false;
					problematicItems.Add(item);
				}
			}

			foreach (LocalCopyDeliveryItem problematicItem in problematicItems)
				items.Remove(problematicItem);

			bool canReturnToPrevActor = allSegmentsFinal && !allSegmentsFullyConfirmed && previousActorExistsForAllItems;
			bool shouldShowDeliverOrReturnForm = !deliverForwardAndSkipProblematicItems && (canReturnToPrevActor || (!allSegmentsFinal && allSegmentsFullyConfirmed));
			if (shouldShowDeliverOrReturnForm)
			{
				using (DeliverDocumentForm deliveryForm = new DeliverDocumentForm(canReturnToPrevActor, false))
				{
					if (deliveryForm.ShowDialog(ownerForm) != DialogResult.OK)
						return false;
					ReturnToPreviousActor = deliveryForm.ReturnDocsToPreviousActor;
				}
			}
			else
			{
				ReturnToPreviousActor = false;
			}

			if (items.Count == 0)
			{
				if (deliverForwardAndSkipProblematicItems)
				{
					MessageBox.Show(ownerForm, RentaZoResourceManager.Instance.GetString("ProjectControl.DeliverAll.NoDocsToDeliver.Message"),
						RentaZoResourceManager.Instance.GetString("ProjectControl.DeliverAll.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				return false;
			}
			return true;
		}

		private static bool isAssignedRole(ushort role)
		{
			return role == DocumentAssignmentRoles.Translator || role == DocumentAssignmentRoles.Reviewer1 || role == DocumentAssignmentRoles.Reviewer2;
		}

		/// <summary>
		/// Only a role the document has several users in (a multi-user assignment) can have others
		/// still working on it; the server tells whether the user is the last of them.
		/// </summary>
		private bool getUserIsLastUserInRole(ProjectTranslationDocumentInfo docInfo, ushort role)
		{
			if (!isAssignedRole(role))
				return true;
			MultiUserAssignmentInfo[] multiUserAssignments = docInfo.WorkflowInfo.MultiUserAssignmentInfo;
			if (multiUserAssignments == null || !multiUserAssignments.Any(m => m.Role == role))
				return true;

			IServerProjectManager serverProjectManager = RentaZo.Controls.RemotingObjectFactory.GetServerProjectManager(projectDocument.ServerURLForServerProject,
				RentaZo.Common.Remoting.RemotingGuiBehavior.GuiIsPresent);
			return serverProjectManager.UserIsLastUserInRole(projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, docInfo.DocumentGuid, role);
		}
	}
}
