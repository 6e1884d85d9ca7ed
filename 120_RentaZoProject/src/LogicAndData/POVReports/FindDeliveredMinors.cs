/*
 * Adapts the shared delivered-minors search to a local project. A nested data provider opens
 * translation documents from the project, and each document info is wrapped in a descriptor that
 * exposes its divisions. The overrides report each document's workflow status and the users
 * assigned to a given role. For a divided document those users come from the workflow info of each
 * division; otherwise they come from the multi-user assignment for the role, falling back to the
 * single basic assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Reports;
using RentaZo.Translation;

namespace RentaZo.Project.LogicAndData.POVReports
{
	/// <summary>
	/// Finds out which documents have been delivered and returns the delivered documents and minors
	/// </summary>
	internal class FindDeliveredMinors : FindDeliveredMinorsBase<ProjectTranslationDocumentInfo>
	{
		/// <summary>
		/// Constructs a FindDeliveredMinors object
		/// </summary>
		/// <param name="projectDoc">The project for which the search has to take place</param>
		public FindDeliveredMinors(ProjectDocument projectDoc)
			: base(new LocalProjectFindDeliveredMinorsDataProvider(projectDoc))
		{
		}

		protected override IDocumentDescriptorForChangeTrackedExport createDocDescriptor(ProjectTranslationDocumentInfo docInfo)
		{
			return new DocumentDescriptorForChangeTrackedExport(docInfo);
		}

		protected override ushort getWorkflowStatus(ProjectTranslationDocumentInfo docInfo)
		{
			return docInfo.WorkflowStatus;
		}

		protected override UserNameAndId[] getAssignedUsers(ProjectTranslationDocumentInfo docInfo, ushort role)
		{
			// A non-null AssignedDivisions marks the document as divided, the same test the
			// descriptor's IsDivided uses, so users are gathered slice by slice rather than from
			// the whole-document assignment.
			return docInfo.WorkflowInfo.AssignedDivisions != null
				? this.getAssignedUsersOfSlices(role, docInfo.WorkflowInfo.AssignedDivisions)
				: this.getUsersFromAssignment(docInfo.WorkflowInfo, role);
		}

		private UserNameAndId[] getAssignedUsersOfSlices(ushort role, DocDivisionInfo[] docDivisionInfo2s)
		{
			var users = new List<UserNameAndId>(docDivisionInfo2s.Length);
			// Keeps each name once in order of first appearance; for example, three slices
			// translated by A, B and A yield A and B.
			var usersAdded = new HashSet<string>();
			foreach (var slice in docDivisionInfo2s)
			{
				string userName = getAssignedUserNameForRole(role, slice.BasicWorkflowInfo);
				if (!string.IsNullOrEmpty(userName) && usersAdded.Add(userName))
					users.Add(new UserNameAndId(userName));
			}
			return users.ToArray();
		}

		private static string getAssignedUserNameForRole(ushort role, BasicWorkflowInfo workflowInfo)
		{
			// Only roles 1000, 2000 and 3000 map to a name; any other role yields null, which both
			// callers treat as no assigned user.
			switch (role)
			{
				case 1000: return workflowInfo.TranslatorName;
				case 2000: return workflowInfo.Reviewer1Name;
				case 3000: return workflowInfo.Reviewer2Name;
				default: return null;
			}
		}

		private UserNameAndId[] getUsersFromAssignment(WorkflowInfo docAssignments, ushort role)
		{
			if (docAssignments.MultiUserAssignmentInfo != null)
			{
				// Only the first assignment with a matching role is used, and its users get
				// Guid.Empty as their id.
				MultiUserAssignmentInfo multiAssignment = docAssignments.MultiUserAssignmentInfo.FirstOrDefault(a => a.Role == role);
				if (multiAssignment != null)
					return multiAssignment.AssignedUserNames.Select(a => new UserNameAndId(Guid.Empty, a)).ToArray();
			}

			string userName = getAssignedUserNameForRole(role, docAssignments.BasicWorkflowInfo);
			// With no name this path returns null, whereas the slice path returns an empty array.
			return string.IsNullOrEmpty(userName) ? null : new UserNameAndId[] { new UserNameAndId(userName) };
		}

		private class LocalProjectFindDeliveredMinorsDataProvider : IFindDeliveredMinorsDataProvider
		{
			private ProjectDocument projectDoc;

			public LocalProjectFindDeliveredMinorsDataProvider(ProjectDocument projectDoc)
			{
				this.projectDoc = projectDoc;
			}

			public string GetUserName(Guid userGuid)
			{
				return string.Empty;
			}

			public IDocumentAccessor OpenDocument(Guid documentGuid)
			{
				return this.projectDoc.OpenTranslationDocument(this.projectDoc.TranslationInfos[documentGuid], false).Accessor;
			}
		}

		private class DocumentDescriptorForChangeTrackedExport : DocumentDescriptorForChangeTrackedExportBase
		{
			private readonly ProjectTranslationDocumentInfo docInfo;

			public DocumentDescriptorForChangeTrackedExport(ProjectTranslationDocumentInfo docInfo)
				: base(docInfo)
			{
				this.docInfo = docInfo;
			}

			public override bool IsDivided
            {
				// Both properties depend on AssignedDivisions, so Divisions is null exactly when
				// IsDivided is false.
				get { return docInfo.WorkflowInfo.AssignedDivisions != null; }
            }

			public override IEnumerable<IDocumentSliceInfo> Divisions
            {
				get { return docInfo.WorkflowInfo.AssignedDivisions; }
            }
		}
	}
}
