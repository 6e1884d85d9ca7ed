/*
 * Sorts each undivided document, and each division of a divided document, into one of four
 * progress categories and exposes each category's word count for display. RefreshData rebuilds all
 * four category view models from the server project's detailed info and then signals that every
 * property has changed. Rows are classified in order: completed status first, then needing
 * attention, then past the translation stage, else not started. The navigation callback given to
 * the categories hides the overview before it moves to the chosen documents.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using LSO = RentaZo.Project.ServerProjectDocument.LocalizableStringOwner;

namespace RentaZo.Project
{
    internal class SPProgressViewModel : ViewModelBase
	{
		/// <summary>
		/// Workflow stages step by 1000, so a status greater than the translation stage means the
		/// item has moved past it.
		/// </summary>
		private const ushort workflowStatusTranslation = 1000;
		private const ushort workflowStatusTranslationDone = 2000;
		private const ushort workflowStatusReview1 = 3000;
		private const ushort workflowStatusReview1Done = 4000;
		private const ushort workflowStatusReview2 = 5000;
		private const ushort workflowStatusReview2Done = 6000;
		private const ushort workflowStatusCompleted = 7000;

		/// <summary>
		/// Keys into the assignment collection, one for each role.
		/// </summary>
		private const ushort translatorAssignment = 1000;
		private const ushort reviewer1Assignment = 2000;
		private const ushort reviewer2Assignment = 3000;

		private readonly ServerProjectDocument document;
		private bool overviewIsVisible;

		public SPProgressCategoryViewModel FinishedDocuments
		{
			get;
			private set;
		}

		public SPProgressCategoryViewModel DocumentsInProgress
		{
			get;
			private set;
		}

		public SPProgressCategoryViewModel NotStartedDocuments
		{
			get;
			private set;
		}

		public SPProgressCategoryViewModel DocumentsNeedAttention
		{
			get;
			private set;
		}

		public SPProgressViewModel(ServerProjectDocument document)
		{
			this.document = document;
			// Filling the categories here keeps the word count getters from reading null.
			RefreshData();
		}

		public void RefreshData()
		{
			List<SPProgressDocumentItem> finishedDocuments = new List<SPProgressDocumentItem>();
			List<SPProgressDocumentItem> inProgressDocuments = new List<SPProgressDocumentItem>();
			List<SPProgressDocumentItem> notStartedDocuments = new List<SPProgressDocumentItem>();
			List<SPProgressDocumentItem> needsAttentionDocuments = new List<SPProgressDocumentItem>();

			foreach (var doc in document.ServerProjectDetailedInfo.OriginalDocuments.Values)
			{
				if (doc.IsDivided)
				{
					foreach (var div in doc.Divisions)
					{
						// Completed is tested first, so a completed row never counts as needing
						// attention. A status at or below the translation stage with no attention
						// reason counts as not started.
						if (div.WorkflowInfo.WorkflowStatus == workflowStatusCompleted)
							finishedDocuments.Add(new SPProgressDocumentItem(doc, div));
						else if (documentNeedsAttention(div.WorkflowInfo))
							needsAttentionDocuments.Add(new SPProgressDocumentItem(doc, div));
						else if (div.WorkflowInfo.WorkflowStatus > workflowStatusTranslation)
							inProgressDocuments.Add(new SPProgressDocumentItem(doc, div));
						else
							notStartedDocuments.Add(new SPProgressDocumentItem(doc, div));
					}
				}
				else
				{
					if (doc.WorkflowStatus == workflowStatusCompleted)
						finishedDocuments.Add(new SPProgressDocumentItem(doc));
					else if (documentNeedsAttention(doc.WorkflowInfo))
						needsAttentionDocuments.Add(new SPProgressDocumentItem(doc));
					else if (doc.WorkflowStatus > workflowStatusTranslation)
						inProgressDocuments.Add(new SPProgressDocumentItem(doc));
					else
						notStartedDocuments.Add(new SPProgressDocumentItem(doc));
				}
			}

			FinishedDocuments = new SPProgressCategoryViewModel(document, SPProgressCategoryViewModel.Categories.Finished, finishedDocuments, goToDocuments);
			DocumentsInProgress = new SPProgressCategoryViewModel(document, SPProgressCategoryViewModel.Categories.InProgress, inProgressDocuments, goToDocuments);
			NotStartedDocuments = new SPProgressCategoryViewModel(document, SPProgressCategoryViewModel.Categories.NotStarted, notStartedDocuments, goToDocuments);
			DocumentsNeedAttention = new SPProgressCategoryViewModel(document, SPProgressCategoryViewModel.Categories.NeedsAttention, needsAttentionDocuments, goToDocuments);

			// An empty property name tells bindings that every property may have changed, which
			// covers the replaced categories and their word counts.
			RaisePropertyChanged(string.Empty);
		}

		private bool documentNeedsAttention(DocumentWorkflowInfo2 workflowInfo)
		{
			// Only the three active stages and their done states are checked; any other status
			// returns false. Within a stage, a row needs attention only when that role's deadline
			// is set and either the deadline has passed or the role's bid has failed; the
			// assignment is looked up only when the deadline has not yet passed.
			switch (workflowInfo.WorkflowStatus)
			{
				case workflowStatusTranslation:
				case workflowStatusTranslationDone:
					if (workflowInfo.TranslatorDeadline != null && ((DateTime)workflowInfo.TranslatorDeadline < DateTime.UtcNow || firstAcceptFailed(workflowInfo.Assignments[translatorAssignment])))
						return true;

					break;
				case workflowStatusReview1:
				case workflowStatusReview1Done:
					if (workflowInfo.Reviewer1Deadline != null && ((DateTime)workflowInfo.Reviewer1Deadline < DateTime.UtcNow || firstAcceptFailed(workflowInfo.Assignments[reviewer1Assignment])))
						return true;

					break;
				case workflowStatusReview2:
				case workflowStatusReview2Done:
					if (workflowInfo.Reviewer2Deadline != null && ((DateTime)workflowInfo.Reviewer2Deadline < DateTime.UtcNow || firstAcceptFailed(workflowInfo.Assignments[reviewer2Assignment])))
						return true;

					break;
			}
			return false;
		}

		private bool firstAcceptFailed(DocumentAssignmentInfo assignmentInfo)
		{
			// Only bidding assignments can fail: rejected and cancelled bids always count as
			// failed, and an offered bid counts once its UTC deadline is past.
			if (assignmentInfo is BiddingDocumentAssignmentDetailsInfo)
			{
				BiddingDocumentAssignmentDetailsInfo bidInfo = assignmentInfo as BiddingDocumentAssignmentDetailsInfo;
				return bidInfo.BiddingStatus == BiddingStatus.Rejected || bidInfo.BiddingStatus == BiddingStatus.Cancelled || (bidInfo.BiddingStatus == BiddingStatus.Offered && bidInfo.Deadline < DateTime.UtcNow);
			}

			return false;
		}

		private void goToDocuments(List<Guid> documentGuids)
		{
			// Hiding the overview first raises its change notification before the documents are
			// opened.
			OverviewIsVisible = false;
			document.DocumentControl.GoToDocuments(documentGuids);
		}

		public long Finished
		{
			get 
			{
				// With no documents at all this reports 1 instead of a word count, so the four
				// totals are not all zero.
				return document.ServerProjectDetailedInfo.Documents.Count == 0 ? 1 :  FinishedDocuments.WordCount;
			}
		}

		public long NotStarted
		{
			get
			{
				return NotStartedDocuments.WordCount;
			}
		}

		public long InProgress
		{
			get 
			{
				return DocumentsInProgress.WordCount;
			}
		}

		public long NeedsAttention
		{
			get 
			{
				return DocumentsNeedAttention.WordCount;
			}
		}

		public bool OverviewIsVisible
		{
			get { return overviewIsVisible; }
			set
			{
				// Notifies only on a real change, so setting the same value again raises nothing.
				if (overviewIsVisible != value)
				{
					overviewIsVisible = value;
					RaisePropertyChanged("OverviewIsVisible");
				}
			}
		}
	}
}
