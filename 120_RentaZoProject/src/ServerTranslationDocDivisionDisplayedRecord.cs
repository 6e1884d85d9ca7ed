/*
 * Presents one division (a row range) of a server translation document as a child row, overriding
 * the display properties of ServerTranslationDocDisplayedRecord. Every getter reads
 * DataBoundItem.Divisions[divisionIndex] again on each call, so the row reflects whatever the
 * bound document info holds at that moment. Status and workflow images come from lookups on the
 * division's translation status and workflow stage. The percentages follow the user's progress
 * calculation mode, read at call time, and deadlines are converted to local time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls;
using RentaZo.Controls.Application;
// Older names pointed at the current ones: the images (147's proxy), the workflow stage codes and assignment roles (071),
// the user settings namespace of the progress calculation mode
using ImageProvider = RentaZo.Controls.ImageProviderProxy;
using WorkflowStatuses = RentaZo.CoreStructures.WorkflowStatuses;
using DocumentAssignmentRoles = RentaZo.CoreStructures.DocumentAssignmentRoles;
using UserSettings = RentaZo.Controls.Application.UserSettings;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its workflow/assignment records are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;

namespace RentaZo.Project
{
	public class ServerTranslationDocDivisionDisplayedRecord: ServerTranslationDocDisplayedRecord
	{
		/// <summary>
		/// Position of this division in DataBoundItem.Divisions; it is set once in the constructor
		/// and never changed.
		/// </summary>
		private int divisionIndex;

		/// <summary>
		/// The document info goes to the base record, which exposes it as DataBoundItem;
		/// divisionIndex is not checked here, so an index outside Divisions only fails when a
		/// property is first read.
		/// </summary>
		public ServerTranslationDocDivisionDisplayedRecord(ServerProjectTranslationDocInfo sptdi, int divisionIndex, SourceConnectionInfo sourceConnectionInfo)
			: base(sptdi, sourceConnectionInfo)
		{
			this.divisionIndex = divisionIndex;
		}

		public override Image Status
		{
			get
			{
				// Three translation states map to three images: NotStarted to not-started,
				// Confirmed to in-progress and Proofread to complete; any other value throws, so a
				// new status needs its own branch before rows can show it.
				if (DataBoundItem.Divisions[divisionIndex].SegmentStatistics.TranslationStatus == TranslationDocumentStatusProvider.NotStarted)
				{
					return ImageProvider.GetImage(ImageName.DocumentNotStarted);
				}
				else if (DataBoundItem.Divisions[divisionIndex].SegmentStatistics.TranslationStatus == TranslationDocumentStatusProvider.Confirmed)
				{
					return ImageProvider.GetImage(ImageName.DocumentInProgress);
				}
				else if (DataBoundItem.Divisions[divisionIndex].SegmentStatistics.TranslationStatus == TranslationDocumentStatusProvider.Proofread)
				{
					return ImageProvider.GetImage(ImageName.DocumentComplete);
				}
				else
				{
					throw new InvalidOperationException("Forgotten document status: " + DataBoundItem.Divisions[divisionIndex].SegmentStatistics.TranslationStatus.ToString());
				}
			}
		}

		public override Image WorkflowStatus
		{
			get
			{
				// Compares the division's workflow stage with each WorkflowStatuses value in order
				// and returns the image of the first match; a stage with no branch throws
				// InvalidOperationException, which surfaces wherever the grid reads this property.
				if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.Unknown)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentCreated); }
				else if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.TrNotStarted)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentAssigned); }
				else if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.TrInProgress)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentWorkInProgress); }
				else if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.R1NotStarted)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentWorkCommitted); }
				else if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.R1NotStarted)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer1Assigned); }
				else if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.R1InProgress)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer1WorkInProgress); }
				else if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.R2NotStarted)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer1WorkCommitted); }
				else if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.R2InProgress)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer2Assigned); }
				else if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus == WorkflowStatuses.Completed)
				{ return ImageProvider.GetImage(ImageName.WorkflowDocumentReviewer1WorkCommitted); }
				else
				{ throw new InvalidOperationException("Forgotten workflow status: " + DataBoundItem.Divisions[divisionIndex].WorkflowInfo.WorkflowStatus.ToString()); }
			}
		}

		public override string Name
		{
			// Row numbers are shown one-based: a document named Manual.docx with FirstRowIndex 0
			// and LastRowIndex 49 gives "Manual.docx: 1 - 50".
			get { return string.Format("{0}: {1} - {2}", DataBoundItem.Name, DataBoundItem.Divisions[divisionIndex].DynamicInfo.FirstRowIndex + 1, DataBoundItem.Divisions[divisionIndex].DynamicInfo.LastRowIndex + 1); }
		}

		public override int SegmentNumber
		{
			// Counts only this division's segments, not the whole document's.
			get { return DataBoundItem.Divisions[divisionIndex].SegmentStatistics.SegmentsAll; }
		}

		public override string StatusPercent
		{
			get
			{
				// Shows confirmed and proofread as whole percents; the (int) cast truncates, so
				// 99.9 is shown as 99. Segment and word modes are tested explicitly and any other
				// mode falls through to the character figures, whereas ConfirmedPercent and
				// ProofreadPercent throw for an unknown mode.
				if (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == UserSettings.ProgressCalculationMode.BaseOnSegments)
				{ return string.Format("{0}% / {1}%", (int)DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentCompletedSegments, (int)DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentProofreadSegments); }
				else if (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == UserSettings.ProgressCalculationMode.BasedOnWords)
				{ return string.Format("{0}% / {1}%", (int)DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentCompletedWords, (int)DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentProofreadWords); }
				else
				{ return string.Format("{0}% / {1}%", (int)DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentCompletedChars, (int)DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentProofreadChars); }
			}
		}

		public override Image TranslatorAssignmentStatus
		{
			// The base-class helper builds the image from this division's own assignment list, so
			// a division can differ from its parent document.
			get { return GetDocumentAssignmentStatus(DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Assignments, DocumentAssignmentRoles.Translator); }
		}

		public override string Translator
		{
			get { return DataBoundItem.Divisions[divisionIndex].WorkflowInfo.TranslatorName; }
		}

		public override DateTime? TranslatorDeadline
		{
			get
			{
				// A missing deadline stays null; otherwise ToLocalTime converts it for display,
				// and a value whose Kind is Unspecified is treated as UTC by that conversion.
				if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.TranslatorDeadline == null)
				{ return null; }
				else
				{ return DataBoundItem.Divisions[divisionIndex].WorkflowInfo.TranslatorDeadline.Value.ToLocalTime(); }
			}
		}

		public override Image Reviewer1AssignmentStatus
		{
			// Same as TranslatorAssignmentStatus but for the first reviewer role.
			get { return GetDocumentAssignmentStatus(DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Assignments, DocumentAssignmentRoles.Reviewer1); }
		}

		public override string Reviewer1
		{
			get { return DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Reviewer1Name; }
		}

		public override DateTime? Reviewer1Deadline
		{
			get
			{
				// Same null handling and local-time conversion as TranslatorDeadline.
				if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Reviewer1Deadline == null)
				{ return null; }
				else
				{ return DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Reviewer1Deadline.Value.ToLocalTime(); }
			}
		}

		public override Image Reviewer2AssignmentStatus
		{
			// Same as TranslatorAssignmentStatus but for the second reviewer role.
			get { return GetDocumentAssignmentStatus(DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Assignments, DocumentAssignmentRoles.Reviewer2); }
		}

		public override string Reviewer2
		{
			get { return DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Reviewer2Name; }
		}

		public override DateTime? Reviewer2Deadline
		{
			get 
			{
				// Same null handling and local-time conversion as TranslatorDeadline.
				if (DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Reviewer2Deadline == null)
				{ return null; }
				else
				{ return DataBoundItem.Divisions[divisionIndex].WorkflowInfo.Reviewer2Deadline.Value.ToLocalTime(); }
			}
		}

		public override string ImportPath
		{
			// A division has no import path of its own, so the row shows an empty string.
			get { return string.Empty; }
		}

		public override string ExportPath
		{
			// Empty for the same reason as ImportPath.
			get { return string.Empty; }
		}

		/// <summary>
		/// Always true, which marks the row as a nested child rather than a top-level document row.
		/// </summary>
		public override bool IsChild
		{ get { return true; } }

		public override double ConfirmedPercent
		{
			get
			{
				// Returns the raw double for the selected mode, so callers get fractional values
				// that StatusPercent would truncate; an unrecognized mode throws
				// ApplicationException instead of defaulting.
				if (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == UserSettings.ProgressCalculationMode.BaseOnSegments)
				{ return DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentCompletedSegments; }
				else if (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == UserSettings.ProgressCalculationMode.BasedOnWords)
				{ return DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentCompletedWords; }
				else if (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == UserSettings.ProgressCalculationMode.BasedOnChars)
				{ return DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentCompletedChars; }
				else
				{ throw new ApplicationException("Unexpected calculation mode"); }
			}
		}

		public override double ProofreadPercent
		{
			get
			{
				// Uses the same mode selection as ConfirmedPercent but reads the proofread
				// figures.
				if (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == UserSettings.ProgressCalculationMode.BaseOnSegments)
				{ return DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentProofreadSegments; }
				else if (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == UserSettings.ProgressCalculationMode.BasedOnWords)
				{ return DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentProofreadWords; }
				else if (Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == UserSettings.ProgressCalculationMode.BasedOnChars)
				{ return DataBoundItem.Divisions[divisionIndex].SegmentStatistics.PercentProofreadChars; }
				else
				{ throw new ApplicationException("Unexpected calculation mode"); }
			}
		}

		/// <summary>
		/// Lets callers map this row back to its entry in the parent document's Divisions.
		/// </summary>
		public int DivisionIndex { get { return divisionIndex; } }

	}
}
