using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Security;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;

namespace RentaZo.Project
{
	/// <summary>
	/// Model class of the SPProgressCategoryView control.
	/// </summary>
	internal class SPProgressCategoryViewModel : ViewModelBase
	{
		/// <summary>
		/// Each category view model covers one of these progress buckets; Header and the user
		/// grouping rules differ by category.
		/// </summary>
		internal enum Categories
		{
			Finished, InProgress, NotStarted, NeedsAttention
		}

		private readonly ServerProjectDocument projectDocument;
		private readonly Categories category;
		private readonly List<SPProgressDocumentItem> documents;
		private readonly ServerProjectControl.GoToDocumentsDelegate goToDocuments;

		private bool byLanguage;
		private ObservableCollection<SPProgressDocumentGroupViewModel> documentGroups;

		/// <summary>
		/// Initializes the SPProgressCategoryViewModel by the server project document, a category, a list of documents and a delegate to ShowDocuments().
		/// </summary>
		/// <param name="projectDocument">The server project document the progress belongs to.</param>
		/// <param name="category">The category of the progress information.</param>
		/// <param name="documents">The list of documents involved.</param>
		/// <param name="goToDocuments">A method that shows the server project document's Local documents panel.</param>
		public SPProgressCategoryViewModel(ServerProjectDocument projectDocument, Categories category,
			List<SPProgressDocumentItem> documents, ServerProjectControl.GoToDocumentsDelegate goToDocuments)
		{
			this.projectDocument = projectDocument;
			this.category = category;
			this.documents = documents;
			this.goToDocuments = goToDocuments;

			// Grouping by target language is the default.
			byLanguage = true;
			updateGroups();
		}

		public string Header
		{
			get
			{
				switch (category)
				{
					case Categories.Finished:
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("SPProgressCategoryView.Finished.Header", null),
							documents.Count);
					case Categories.InProgress:
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("SPProgressCategoryView.InProgress.Header", null),
							documents.Count);
					case Categories.NotStarted:
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("SPProgressCategoryView.NotStarted.Header", null),
							documents.Count);
					case Categories.NeedsAttention:
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("SPProgressCategoryView.NeedsAttention.Header", null),
							documents.Count);
				}
				// Reached only if a value is added to Categories without a header case here.
				throw new ApplicationException("Unexpected case");
			}
		}

		public bool ByLanguage
		{
			get
			{
				return byLanguage;
			}
			set
			{
				byLanguage = value;
				RaisePropertyChanged("ByLanguage");
				RaisePropertyChanged("ByUser");

				updateGroups();
			}
		}

		public bool ByUser
		{
			get
			{
				return !byLanguage;
			}
			set
			{
				// ByUser and ByLanguage are one flag seen from two sides, so both notifications
				// are raised whichever is set.
				byLanguage = !value;
				RaisePropertyChanged("ByLanguage");
				RaisePropertyChanged("ByUser");

				updateGroups();
			}
		}

		public ObservableCollection<SPProgressDocumentGroupViewModel> DocumentGroups
		{
			get { return documentGroups; }
		}

		/// <summary>
		/// Gets the sum of word counts from the documents.
		/// </summary>
		public int WordCount
		{
			// Example: documents with 100, 250 and 0 words give 350.
			get { return documents.Sum(d => d.ProgressInfo.WordsAll); }
		}

		/// <summary>
		/// This method replaces the contents of DocumentGroups with the current document list.
		/// </summary>
		private void updateGroups()
		{
			// If grouping is set to Target Language
			if (byLanguage)
			{
				// Group the documents by target language first
				Dictionary<string, List<SPProgressDocumentItem>> tmpD = new Dictionary<string, List<SPProgressDocumentItem>>();
				foreach (SPProgressDocumentItem doc in documents)
				{
					if (tmpD.ContainsKey(doc.TargetLanguage))
					{
						tmpD[doc.TargetLanguage].Add(doc);
					}
					else
					{
						tmpD.Add(doc.TargetLanguage, new List<SPProgressDocumentItem>() { doc });
					}
				}

				// create tag view models for every group of documents with a target language key
				documentGroups = new ObservableCollection<SPProgressDocumentGroupViewModel>();
				foreach (KeyValuePair<string, List<SPProgressDocumentItem>> kvp in tmpD)
				{
					// Groups appear in the order each target language is first met in the document
					// list.
					documentGroups.Add(new SPProgressDocumentGroupViewModel(
						new Language(kvp.Key).DisplayName,
						kvp.Value,
						goToDocuments));
				}
			}
			// If grouping is set by users
			else
			{
				// Create a list of users to display the users' full names based on their Sids
				projectDocument.EnsureServerUsersAreSet();

				// Group the documents by a user key and by an affiliation key. Affiliations include roles in vendor projects and subvendor affiliations.
				// Documents with out users will be grouped by a NoUserGuid key
				Dictionary<Guid, List<SPProgressDocumentItem>> finalDict = new Dictionary<Guid, List<SPProgressDocumentItem>>();		// userGuids with assigned documents
				// Subvendor groups are keyed by group name, while users are keyed by guid.
				Dictionary<string, List<SPProgressDocumentItem>> finalSubvendorDict = new Dictionary<string, List<SPProgressDocumentItem>>();	// groupNames with assigned documents
				foreach (SPProgressDocumentItem doc in documents)
				{
					// There are 3 cases:
					// 1. if the document is assigned to subvendors: group by subvendor assignment
					// 2. otherwise if there are no user assignments to the document: group by empty user guid
					// 3. otherwise group by user assignment
					if (doc.Assignments.ContainsSubvendorAssignment())
					{
						// A document with several subvendor assignments appears under each
						// subvendor group, so group totals can add up to more than the category
						// total.
						foreach (SubvendorAssignmentDetailsInfo subAI in doc.Assignments.SubvendorAssignments())
						{
							if (finalSubvendorDict.ContainsKey(subAI.Group.GroupName))
							{
								finalSubvendorDict[subAI.Group.GroupName].Add(doc);
							}
							else
							{
								finalSubvendorDict.Add(subAI.Group.GroupName, new List<SPProgressDocumentItem>() { doc });
							}
						}
					}
					else
					{
						List<Guid> userGuids = new List<Guid>();

						if (category == Categories.Finished)					// Finished
						{
							// With role 127 as the lowest, every user assignment of role 127 or
							// higher is counted.
							userGuids = getUserGuids(doc.Assignments, 127);
						}
						else if (category == Categories.InProgress)				// InProgress
						{
							// We don't want to omit documents from user statistics which are not started already (i.e. have not been downloaded by anyone yet)
							if (doc.WorkflowStatus < 3000)
							{
								// The role threshold is taken from the workflow status, so only
								// users whose role is at or after the current stage are listed.
								// For example, a document at status 3500 lists users with role
								// 2000 or higher.
								userGuids = getUserGuids(doc.Assignments, 1000);
							}
							else if (doc.WorkflowStatus < 5000)
							{
								userGuids = getUserGuids(doc.Assignments, 2000);
							}
							else
							{
								userGuids = getUserGuids(doc.Assignments, 3000);
							}
						}
						else if (category == Categories.NotStarted)		// NotStarted
						{
							userGuids = getUserGuids(doc.Assignments, 127);
						}
						else	// NeedsAttention
						{
							// Only users whose deadline for the current stage has passed are
							// listed; a document with none goes to the not-assigned group.
							userGuids = getUserGuidsOfProblematicDocuments(doc.Assignments, doc.WorkflowStatus);
						}

						// If there are none, add a NoUserGuid
						if (userGuids.Count == 0)
						{
							// Guid.Empty collects documents with no matching user and is shown as
							// "not assigned".
							if (finalDict.ContainsKey(Guid.Empty))
							{
								finalDict[Guid.Empty].Add(doc);
							}
							else
							{
								finalDict.Add(Guid.Empty, new List<SPProgressDocumentItem>() { doc });
							}
						}

						// In case of roles add each of them separately
						foreach (Guid guid in userGuids)
						{
							if (finalDict.ContainsKey(guid))
							{
								finalDict[guid].Add(doc);
							}
							else
							{
								finalDict.Add(guid, new List<SPProgressDocumentItem>() { doc });
							}
						}
					}
				}

				// create user view model to every group of documents by a user key and subvendor group view models by a vendor key
				documentGroups = new ObservableCollection<SPProgressDocumentGroupViewModel>();
				foreach (KeyValuePair<Guid, List<SPProgressDocumentItem>> kvp in finalDict)	// normal users
				{
					if (kvp.Key.Equals(Guid.Empty))
					{
						documentGroups.Add(new SPProgressDocumentGroupViewModel(
							RentaZoResourceManager.Instance.GetTrickyString("SPProgressCategoryView.DocumentNotAssigned", null),
							kvp.Value, goToDocuments));
					}
					else
					{
						// Single() throws if the guid is not among the server users or appears
						// there more than once.
						documentGroups.Add(new SPProgressDocumentGroupViewModel(
							(from u in projectDocument.ServerUsers where u.Sid.Equals(kvp.Key) select u).Single().UserName,
							kvp.Value, goToDocuments));
					}
				}
				foreach (KeyValuePair<string, List<SPProgressDocumentItem>> kvp in finalSubvendorDict) // subvendor groups
				{
					documentGroups.Add(new SPProgressDocumentGroupViewModel(
						kvp.Key,
						kvp.Value, goToDocuments));
				}
			}

			// Signal the view model property changes to update the visual controls bound to them
			RaisePropertyChanged(string.Empty);
		}

		private List<Guid> getUserGuids(DocumentAssignmentInfoCollection2 assignmentInfos, UInt16 fromRole)
		{
			List<Guid> users = new List<Guid>();
			foreach (DocumentAssignmentInfo assignmentInfo in assignmentInfos.UserAssignments())
			{
				// Roles are compared numerically, so every role at or above fromRole is taken.
				if (assignmentInfo.RoleId >= fromRole)
				{
					if (assignmentInfo is SingleUserRoleAssignmentDetailsInfo)
					{
						SingleUserRoleAssignmentDetailsInfo specAssignment =
							(assignmentInfo as SingleUserRoleAssignmentDetailsInfo);

						if (!users.Contains(specAssignment.User.UserGuid))
						{
							users.Add(specAssignment.User.UserGuid);
						}
					}
					else if (assignmentInfo is BiddingDocumentAssignmentDetailsInfo)
					{
						BiddingDocumentAssignmentDetailsInfo specAssignment =
							(assignmentInfo as BiddingDocumentAssignmentDetailsInfo);

						// MultipleUserGuid in AssignedUserGuid means no single winner, so all
						// bidders are listed, as when no user is assigned yet.
						if (specAssignment.AssignedUserGuid.HasValue &&
							!specAssignment.AssignedUserGuid.Value.Equals(ServerProjectTranslationDocInfo2.MultipleUserGuid))
						{
							if (!users.Contains(specAssignment.AssignedUser.UserGuid))
							{
								users.Add(specAssignment.AssignedUser.UserGuid);
							}
						}
						else
						{
							foreach (BiddingUser bu in specAssignment.BiddingUsers)
							{
								if (!users.Contains(bu.UserGuid))
								{
									users.Add(bu.UserGuid);
								}
							}
						}
					}
					else if (assignmentInfo is ChaotsourcingDocumentAssignmentDetailsInfo)
					{
						ChaotsourcingDocumentAssignmentDetailsInfo specAssignment =
							(assignmentInfo as ChaotsourcingDocumentAssignmentDetailsInfo);

						foreach (Guid guid in specAssignment.UserGuids)
						{
							if (!users.Contains(guid))
							{
								users.Add(guid);
							}
						}
					}
				}
			}
			return users;
		}

		private List<Guid> getUserGuidsOfProblematicDocuments(DocumentAssignmentInfoCollection2 assignmentInfos, UInt16 workflowStatus)
		{
			List<Guid> users = new List<Guid>();

			DocumentAssignmentInfo assignmentInfo;
			// Each pair of workflow statuses maps to the role that handles that stage: 1000/2000
			// to role 1000, 3000/4000 to 2000 and 5000/6000 to 3000. Any other status throws.
			if (workflowStatus == 1000
				|| workflowStatus == 2000)
			{
				assignmentInfo = assignmentInfos[(ushort)1000];
			}
			else if (workflowStatus == 3000
				|| workflowStatus == 4000)
			{
				assignmentInfo = assignmentInfos[(ushort)2000];
			}
			else if (workflowStatus == 5000
				|| workflowStatus == 6000)
			{
				assignmentInfo = assignmentInfos[(ushort)3000];
			}
			else
			{
				throw new ApplicationException("Unexpected case");
			}

			if (assignmentInfo is SingleUserRoleAssignmentDetailsInfo)
			{
				SingleUserRoleAssignmentDetailsInfo specAssignment =
							(assignmentInfo as SingleUserRoleAssignmentDetailsInfo);

				if (specAssignment.Deadline < DateTime.UtcNow && !users.Contains(specAssignment.User.UserGuid))
				{
					users.Add(specAssignment.User.UserGuid);
				}
			}
			else if (assignmentInfo is BiddingDocumentAssignmentDetailsInfo)
			{
				BiddingDocumentAssignmentDetailsInfo specAssignment =
							(assignmentInfo as BiddingDocumentAssignmentDetailsInfo);

				if (specAssignment.AssignedUserGuid.HasValue &&
					!specAssignment.AssignedUserGuid.Value.Equals(ServerProjectTranslationDocInfo2.MultipleUserGuid))
				{
					if (specAssignment.Deadline < DateTime.UtcNow && !users.Contains(specAssignment.AssignedUser.UserGuid))
					{
						users.Add(specAssignment.AssignedUser.UserGuid);
					}
				}
				else
				{
					// With no chosen user, the bidding deadline is used, and then all bidders
					// count as late.
					if (specAssignment.BiddingDeadline < DateTime.UtcNow)
					{
						foreach (BiddingUser bu in specAssignment.BiddingUsers)
						{
							if (!users.Contains(bu.UserGuid))
							{
								users.Add(bu.UserGuid);
							}
						}
					}
				}
			}
			else if (assignmentInfo is ChaotsourcingDocumentAssignmentDetailsInfo)
			{
				ChaotsourcingDocumentAssignmentDetailsInfo specAssignment =
							(assignmentInfo as ChaotsourcingDocumentAssignmentDetailsInfo);

				if (specAssignment.Deadline < DateTime.UtcNow)
				{
					foreach (Guid guid in specAssignment.UserGuids)
					{
						if (!users.Contains(guid))
						{
							users.Add(guid);
						}
					}
				}
			}

			return users;
		}
	}
}
