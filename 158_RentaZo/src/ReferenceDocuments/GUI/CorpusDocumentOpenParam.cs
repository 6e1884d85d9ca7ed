using RentaZo.ApplicationFramework;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Opens a reference document stored in a corpus (AlignmentDocument.OnOpenDocument): its info, the
	/// storage that serves its rows, whether a local project opens it (export to TM is allowed then) and
	/// the row to go to (-1: none). Handed to the window manager, its file name's extension picks the
	/// document type (RentaZoDocTypeManager's .refalignment/.refbiling/.refmonoling).
	/// </summary>
	public class CorpusDocumentOpenParam : IDocumentOpenParam
	{
		private readonly string fileName;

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

		public CorpusDocumentOpenParam(RefDocInfo documentInfo, IDocumentStorageService documentStorageService, bool hasLocalProjectContext, int rowIndex)
			: this(documentInfo, documentStorageService, hasLocalProjectContext)
		{
			RowIndex = rowIndex;
		}

		public CorpusDocumentOpenParam(string fileName, RefDocInfo documentInfo, IDocumentStorageService documentStorageService, bool hasLocalProjectContext, int rowIndex)
			: this(documentInfo, documentStorageService, hasLocalProjectContext, rowIndex)
		{
			this.fileName = fileName;
		}

		public string FilePath
		{
			get
			{
				if (fileName != null)
					return fileName;
				switch (DocumentInfo.DocType)
				{
					case RefDocType.Bilingual: return "dummy.refbiling";
					case RefDocType.Monolingual: return "dummy.refmonoling";
					default: return "dummy.refalignment";
				}
			}
		}

		IDocumentEnvironment IDocumentOpenParam.DocumentEnvironment
		{
			get { return null; }
		}
	}
}
