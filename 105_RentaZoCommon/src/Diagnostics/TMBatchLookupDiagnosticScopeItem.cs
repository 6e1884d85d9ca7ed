using System;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// The document row that one position of a TM batch lookup serves.
	/// </summary>
	public class TMBatchLookupDiagnosticScopeItem
	{
		public Guid ProjectGuid { get; }
		public string ProjectName { get; }
		public Guid DocumentGuid { get; }
		public string DocumentName { get; }
		public string DocumentTargetLang { get; }
		public int RowIndex { get; }
		public int NumberOfTags { get; }
		public string SegmentContent { get; }

		public TMBatchLookupDiagnosticScopeItem(Guid projectGuid, string projectName, Guid documentGuid, string documentName,
			string documentTargetLang, int rowIndex, int numberOfTags, string segmentContent)
		{
			ProjectGuid = projectGuid;
			ProjectName = projectName;
			DocumentGuid = documentGuid;
			DocumentName = documentName;
			DocumentTargetLang = documentTargetLang;
			RowIndex = rowIndex;
			NumberOfTags = numberOfTags;
			SegmentContent = segmentContent;
		}
	}
}
