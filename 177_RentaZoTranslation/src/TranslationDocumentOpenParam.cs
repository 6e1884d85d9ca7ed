using RentaZo.Common.Interfaces;
using RentaZo.ApplicationFramework;

namespace RentaZo.Translation
{
	/// <summary>
	/// Adds the document info and corpus lookup provider to the file path that the base class
	/// holds. Both are stored exactly as given.
	/// </summary>
	public class TranslationDocumentOpenParam : BasicDocumentOpenParam
	{
		public IDocumentInfo documentInfo;
		private RentaZo.ReferenceDocuments.Common.Mediation.Translation.ICorpusLookupProvider corpusLookupProvider;

        public IDocumentInfo DocumentInfo
		{
            get { return documentInfo; }
		}
		public RentaZo.ReferenceDocuments.Common.Mediation.Translation.ICorpusLookupProvider CorpusLookupProvider
		{
			get { return corpusLookupProvider; }
		}
		public TranslationDocumentOpenParam(string filePath, IDocumentInfo documentInfo, RentaZo.ReferenceDocuments.Common.Mediation.Translation.ICorpusLookupProvider corpusLookupProvider)
			:base(filePath)
		{
            this.documentInfo = documentInfo;
			this.corpusLookupProvider = corpusLookupProvider;
		}
	}
}
