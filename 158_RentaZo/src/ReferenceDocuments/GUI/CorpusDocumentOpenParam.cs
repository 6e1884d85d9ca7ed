using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Opens a reference document stored in a corpus (AlignmentDocument.OnOpenDocument): its info, the
	/// storage that serves its rows, whether a local project opens it (export to TM is allowed then) and
	/// the row to go to (-1: none).
	/// </summary>
	public class CorpusDocumentOpenParam
	{
		public RefDocInfo DocumentInfo { get; }
		public IDocumentStorageService DocumentStorageService { get; }
		public bool HasLocalProjectContext { get; }
		public int RowIndex { get; set; } = -1;

		public CorpusDocumentOpenParam(RefDocInfo documentInfo, IDocumentStorageService documentStorageService, bool hasLocalProjectContext)
		{
			DocumentInfo = documentInfo;
			DocumentStorageService = documentStorageService;
			HasLocalProjectContext = hasLocalProjectContext;
		}
	}
}
