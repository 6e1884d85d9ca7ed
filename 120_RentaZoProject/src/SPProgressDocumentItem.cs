/*
 * Read-only snapshot of one progress row, built either from a whole translation document or from
 * one division of a divided document. The division form takes its statistics, assignments and
 * workflow status from the division instead of the document, and it tags the row with the
 * division's guid.
 */
using System;
using System.Diagnostics.Contracts;
using RentaZo.CoreStructures;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using LSO = RentaZo.Project.ServerProjectDocument.LocalizableStringOwner;

namespace RentaZo.Project
{
	internal class SPProgressDocumentItem
	{
		public Guid DocumentGuid
		{
			get;
			private set;
		}

		public Guid DivisionGuid
		{
			get;
			private set;
		}

		public string DocumentName
		{
			get;
			private set;
		}

		public string TargetLanguage
		{
			get;
			private set;
		}

		public SegmentCounts ProgressInfo
		{
			get;
			private set;
		}

		public DocumentAssignmentInfoCollection2 Assignments
		{
			get;
			private set;
		}

		public ushort WorkflowStatus
		{
			get;
			private set;
		}

		public SPProgressDocumentItem(ServerProjectTranslationDocInfo2 docInfo)
		{
			DocumentGuid = docInfo.DocumentGuid;
			// Guid.Empty marks a row that stands for the whole document.
			DivisionGuid = Guid.Empty;
			DocumentName = docInfo.Name;
			TargetLanguage = docInfo.TargetLangCode;
			ProgressInfo = docInfo.ProgressInfo;
			Assignments = docInfo.Assignments;
			WorkflowStatus = docInfo.WorkflowStatus;
		}

		public SPProgressDocumentItem(ServerProjectTranslationDocInfo2 docInfo, DocDivisionInfo2 divInfo)
		{
			DocumentGuid = docInfo.DocumentGuid;
			DivisionGuid = divInfo.DivisionGuid;
			// Row indexes are shown one-based: a division covering indexes 0 to 49 of a document
			// named Manual reads "Manual (1 - 50)".
			DocumentName = string.Format("{0} ({1} - {2})", docInfo.Name, divInfo.DynamicInfo.FirstRowIndex + 1, divInfo.DynamicInfo.LastRowIndex + 1);
			TargetLanguage = docInfo.TargetLangCode;
			ProgressInfo = divInfo.SegmentStatistics;
			Assignments = divInfo.WorkflowInfo.Assignments;
			WorkflowStatus = divInfo.WorkflowInfo.WorkflowStatus;
		}
	}
}
