using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// One division of a local project's document, so scope operations treat it like a whole
	/// document through IDocumentInfo (the online project's is 062's, on its server infos).
	/// </summary>
	public class DivisionForScopeOperations : IDocumentInfo
	{
		public readonly ProjectTranslationDocumentInfo DocumentInfo;
		public readonly DocDivisionInfo DivisionInfo;

		public DivisionForScopeOperations(ProjectTranslationDocumentInfo docInfo, DocDivisionInfo divInfo)
		{
			DocumentInfo = docInfo ?? throw new ArgumentNullException(nameof(docInfo));
			DivisionInfo = divInfo ?? throw new ArgumentNullException(nameof(divInfo));
		}

		public string DisplayName => GetDivisionPrefix(FirstRowIndex, LastRowIndex) + DocumentInfo.Name;
		public string TargetLangCode => DocumentInfo.TargetLangCode;
		public Guid DocumentGuid => DocumentInfo.DocumentGuid;
		public Guid IdentifyingGuid => DivisionInfo.DivisionGuid;
		public Guid LangIndependentGroupId => DocumentInfo.LangIndependentGroupId;
		public SegmentCounts ProgressInfo => DivisionInfo.SegmentStatistics;
		public string TranslatorName => DivisionInfo.BasicWorkflowInfo.TranslatorName;
		public string Reviewer1Name => DivisionInfo.BasicWorkflowInfo.Reviewer1Name;
		public string Reviewer2Name => DivisionInfo.BasicWorkflowInfo.Reviewer2Name;
		public string SourceFilePath => string.Format("{0}: {1}-{2}", DocumentInfo.SourceFilePath, FirstRowIndex + 1, LastRowIndex + 1);
		public int MajorVersion => DocumentInfo.MajorVersion;
		public int MinorVersion => DocumentInfo.MinorVersion;
		public int LastRowIndex => DivisionInfo.LastRowIndex;
		public int FirstRowIndex => DivisionInfo.FirstRowIndex;

		public static string GetDocumentName(DivisionForScopeOperations division)
		{
			return division.DocumentInfo.Name;
		}

		private static string GetDivisionPrefix(int firstRowIndex, int lastRowIndex)
		{
			return string.Format("[{0}-{1}] ", firstRowIndex + 1, lastRowIndex + 1);
		}

		public bool IsThisDivision() => true;
	}
}
