using System;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// One division of a document assigned to the local user: the rows it spans (by GUID and by
	/// index), its own workflow data, segment counts and analyzed size.
	/// </summary>
	public class DocDivisionInfo : ICompactSerializable
	{
		public readonly Guid DivisionGuid;
		public readonly Guid FirstRowGuid;
		public readonly Guid LastRowGuid;
		public readonly int FirstRowIndex;
		public readonly int LastRowIndex;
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
			buf.WriteGUID(DivisionGuid);
			buf.WriteGUID(FirstRowGuid);
			buf.WriteGUID(LastRowGuid);
			buf.WriteCompactNumber(FirstRowIndex);
			buf.WriteCompactNumber(LastRowIndex);
			SegmentStatistics.CompactSave(buf);
			AnalyzedSize.CompactSave(buf);
			BasicWorkflowInfo.CompactSave(buf);
		}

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
