using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// One division of a document assigned to the local user: the rows it spans (by GUID and by
	/// index), its own workflow data, segment counts and analyzed size.
	/// </summary>
	public class DocDivisionInfo : ICompactSerializable, IDocumentSliceInfo, IHasDocumentAnalyzedSize
	{
		public readonly Guid DivisionGuid;
		public readonly Guid FirstRowGuid;
		public readonly Guid LastRowGuid;
		public int FirstRowIndex;
		public int LastRowIndex;
		public readonly SegmentCounts SegmentStatistics;
		public readonly DocumentAnalyzedSize AnalyzedSize;
		public readonly BasicWorkflowInfo BasicWorkflowInfo = new BasicWorkflowInfo();

		public DocDivisionInfo(Guid divisionGuid, Guid firstRowGuid, Guid lastRowGuid, int firstRowIndex, int lastRowIndex,
			SegmentCounts segmentStatistics, DocumentAnalyzedSize analyzedSize = null)
		{
			DivisionGuid = divisionGuid;
			FirstRowGuid = firstRowGuid;
			LastRowGuid = lastRowGuid;
			FirstRowIndex = firstRowIndex;
			LastRowIndex = lastRowIndex;
			SegmentStatistics = segmentStatistics;
			AnalyzedSize = analyzedSize ?? DocumentAnalyzedSize.CreateNotAvailable();
		}

		public DocDivisionInfo(ByteBuffer buf)
		{
			DivisionGuid = buf.ReadGUID();
			FirstRowGuid = buf.ReadGUID();
			LastRowGuid = buf.ReadGUID();
			FirstRowIndex = buf.ReadCompactNumber();
			LastRowIndex = buf.ReadCompactNumber();
			SegmentStatistics = new SegmentCounts(buf);
			AnalyzedSize = new DocumentAnalyzedSize(buf);
			BasicWorkflowInfo = new BasicWorkflowInfo(buf);
		}

		public void CompactSave(ByteBuffer buf)
		{
			dirty = false;
			buf.WriteGUID(DivisionGuid);
			buf.WriteGUID(FirstRowGuid);
			buf.WriteGUID(LastRowGuid);
			buf.WriteCompactNumber(FirstRowIndex);
			buf.WriteCompactNumber(LastRowIndex);
			SegmentStatistics.CompactSave(buf);
			AnalyzedSize.CompactSave(buf);
			BasicWorkflowInfo.CompactSave(buf);
		}

		// The slice view the opened document keeps of this division (IDocumentSliceInfo): the document moves the
		// row indexes as rows are split or joined; a moved division is dirty until it is written again.
		private bool dirty;
		Guid IDocumentSliceInfo.SliceId { get { return DivisionGuid; } }
		Guid IDocumentSliceInfo.FirstRowGuid { get { return FirstRowGuid; } }
		Guid IDocumentSliceInfo.LastRowGuid { get { return LastRowGuid; } }
		int IDocumentSliceInfo.FirstRowIndex
		{
			get { return FirstRowIndex; }
			set { if (FirstRowIndex != value) { FirstRowIndex = value; dirty = true; } }
		}
		int IDocumentSliceInfo.LastRowIndex
		{
			get { return LastRowIndex; }
			set { if (LastRowIndex != value) { LastRowIndex = value; dirty = true; } }
		}
		SegmentCounts IDocumentSliceInfo.SegmentStatistics { get { return SegmentStatistics; } }
		string IDocumentSliceInfo.TranslatorName { get { return BasicWorkflowInfo.TranslatorName; } }
		string IDocumentSliceInfo.Reviewer1Name { get { return BasicWorkflowInfo.Reviewer1Name; } }
		string IDocumentSliceInfo.Reviewer2Name { get { return BasicWorkflowInfo.Reviewer2Name; } }
		bool IDocumentSliceInfo.Dirty { get { return dirty; } }
		// In the reports a division stands as a document of its own, under its division GUID.
		Guid IHasDocumentAnalyzedSize.DocumentGuid { get { return DivisionGuid; } }
		DocumentAnalyzedSize IHasDocumentAnalyzedSize.AnalyzedSize { get { return AnalyzedSize; } }
		IEnumerable<IHasDocumentAnalyzedSize> IHasDocumentAnalyzedSize.EnumerateSlicesIfAny() { return new IHasDocumentAnalyzedSize[0]; }

		/// <summary>
		/// The role the given user holds on this division; where the user holds more than one,
		/// the role of the current workflow phase. NotDefined (127) when the user holds none.
		/// </summary>
		public ushort GetUserRole(string userName)
		{
			bool tr = string.Equals(userName, BasicWorkflowInfo.TranslatorName, StringComparison.InvariantCultureIgnoreCase);
			bool r1 = string.Equals(userName, BasicWorkflowInfo.Reviewer1Name, StringComparison.InvariantCultureIgnoreCase);
			bool r2 = string.Equals(userName, BasicWorkflowInfo.Reviewer2Name, StringComparison.InvariantCultureIgnoreCase);
			ushort status = BasicWorkflowInfo.WorkFlowStatus;
			if (r2 && (status >= 5000 || !(tr || r1))) return DocumentAssignmentRoles.Reviewer2;
			if (r1 && (status >= 3000 || !tr)) return DocumentAssignmentRoles.Reviewer1;
			if (tr) return DocumentAssignmentRoles.Translator;
			return DocumentAssignmentRoles.NotDefined;
		}

		/// <summary>
		/// True when the given user holds the role of the division's current workflow phase (translation up to the
		/// first review, then the first and the second review). Written from its callers (the local translations tab).
		/// </summary>
		public bool UserIsActiveUser(string userName)
		{
			ushort status = BasicWorkflowInfo.WorkFlowStatus;
			string activeUser = WorkflowStatuses.IsR2(status) ? BasicWorkflowInfo.Reviewer2Name
				: WorkflowStatuses.IsR1(status) ? BasicWorkflowInfo.Reviewer1Name
				: WorkflowStatuses.IsTrOrUnknown(status) ? BasicWorkflowInfo.TranslatorName : null;
			return !string.IsNullOrEmpty(activeUser) && string.Equals(userName, activeUser, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
