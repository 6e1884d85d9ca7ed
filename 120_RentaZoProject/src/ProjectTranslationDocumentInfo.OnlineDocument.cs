using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// (In no part; written from the calls of OnlineServerProjectController, which names them on the older record,
	/// TranslationDocInfo.) Whether the document is an online document of the server project, and its status.
	/// </summary>
	public partial class ProjectTranslationDocumentInfo
	{
		/// <summary>
		/// An online document is a server document: its type is one of the server's (an online document of a local copy is
		/// OnlineDesktop, the type whose split and join follow the server project's). As the older record's, set one way
		/// only: true makes a local document an online one (the record takes the type, and the open document with it);
		/// false is ignored.
		/// </summary>
		public bool IsOnlineDocument
		{
			get { return RentaZo.Common.Doc.TranslationDocumentType.IsServer(DocumentInfo.TranslationDocumentType); }
			set
			{
				// Don't allow to set it to false, because it's a one way conversion (a view has no document type to change)
				if (!value || IsOnlineDocument || DocumentInfo.IsView)
					return;
				DocumentStaticInfo s = DocumentInfo.StaticInfo;
				DocumentStaticInfo changed = new DocumentStaticInfo(s.DocumentGuid, s.TargetLangCode, RentaZo.Common.Doc.TranslationDocumentType.OnlineDesktop, s.StorageDirectoryName,
					s.LangIndependentGroupId, s.BirthId, s.OriginalFile, s.FilterName, s.HasSkeleton, s.MultiDocGroupId, s.ParentDocumentBirthId,
					s.ParentDocumentImportPath, s.FilterConfigName, s.ImportedAt, s.ExternalToolDocumentId, s.PackageId);
				DocumentInfo original = DocumentInfo;
				DocumentInfo = new DocumentInfo(changed, original.DynamicInfo, original.SegmentStatistics, original.DocumentComments, original.ImageInfo, original.AnalyzedSize);
				DocumentInfo.InheritStorageRelatedConstants(original);
				if (Document != null)
					Document._data.TranslationDocumentType = RentaZo.Common.Doc.TranslationDocumentType.OnlineDesktop; // the older in-memory document's type (its data's)
			}
		}

		/// <summary>
		/// The document's status (in progress, translation finished, proofreading finished): the open document's, which it
		/// works out from its rows; of a closed document, the one its row counts give (the same numbering). Set, the open
		/// document takes it (the older record kept a copy of its document's status).
		/// </summary>
		public RentaZo.Common.DocumentStatus DocumentStatus
		{
			get
			{
				return Document != null ? Document.DocumentStatus : (RentaZo.Common.DocumentStatus)DocumentInfo.SegmentStatistics.TranslationStatus;
			}
			set
			{
				if (Document != null)
					Document.DocumentStatus = value;
			}
		}
	}
}
