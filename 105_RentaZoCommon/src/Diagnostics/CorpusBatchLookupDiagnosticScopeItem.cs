using System;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// The document row that one position of a corpus batch lookup serves.
	/// </summary>
	public class CorpusBatchLookupDiagnosticScopeItem
	{
		public Guid ProjectGuid { get; }
		public string ProjectName { get; }
		public Guid DocumentGuid { get; }
		public string DocumentName { get; }
		public string DocumentTargetLang { get; }
		public int RowIndex { get; }

		public CorpusBatchLookupDiagnosticScopeItem(Guid projectGuid, string projectName, Guid documentGuid, string documentName,
			string documentTargetLang, int rowIndex)
		{
			ProjectGuid = projectGuid;
			ProjectName = projectName;
			DocumentGuid = documentGuid;
			DocumentName = documentName;
			DocumentTargetLang = documentTargetLang;
			RowIndex = rowIndex;
		}
	}
}
