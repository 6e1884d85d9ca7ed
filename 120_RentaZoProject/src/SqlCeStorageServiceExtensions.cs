using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Translation.Storage;

namespace RentaZo.Project
{
	/// <summary>
	/// What the project asks its document storage about a project document (in no part; written from
	/// ProjectDocument.GetDocumentErrorWarningCounts, which lists the documents that an export finds unfinished).
	/// </summary>
	public static class SqlCeStorageServiceExtensions
	{
		/// <summary>
		/// The number of errors (QA check results marked as errors) on the stored rows of the document or view; a
		/// view's rows are loaded with its member documents' stored properties.
		/// </summary>
		public static int GetErrorCountOfDocument(this SqlCeStorageService storageService, ProjectTranslationDocumentInfo docInfo)
		{
			int warnings;
			return GetErrorCountOfDocument(storageService, docInfo, out warnings);
		}

		/// <summary>The same, with the number of warnings not ignored on those rows.</summary>
		public static int GetErrorCountOfDocument(this SqlCeStorageService storageService, ProjectTranslationDocumentInfo docInfo, out int warnings)
		{
			DocumentInfo info = docInfo.DocumentInfo;
			ViewMemberDocumentContainer viewMembers = info.IsView
				? new ViewMemberDocumentContainer(info.ViewInfo.MemberDocuments.Select(g => storageService.LoadDocumentProperties(g)).ToArray())
				: null;
			TranslationDocumentCore document = storageService.LoadDocument(info, viewMembers);
			warnings = document.Rows.Sum(row => row.Decoration.CountWarningsNotIgnored());
			return document.Rows.Sum(row => row.Decoration.ErrorCount);
		}
	}
}
