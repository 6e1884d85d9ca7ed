/*
 * Carries the arguments for opening a translation document: the file path goes to the base open
 * parameter, while the document info and corpus lookup provider are stored as given and exposed
 * read-only.
 */
using RentaZo.CoreStructures;
using RentaZo.ApplicationFramework;

namespace RentaZo.Translation.Legacy
{
	public class TranslationDocumentOpenParam : BasicDocumentOpenParam
	{
		/// <summary>
		/// This field is public, so it can be reassigned after construction even though
		/// DocumentInfo has no setter.
		/// </summary>
		public IDocumentInfo documentInfo;
		private RentaZo.TranslationEnvironment.Common.ICorpusLookupProvider corpusLookupProvider;

        public IDocumentInfo DocumentInfo
		{
            get { return documentInfo; }
		}
		public RentaZo.TranslationEnvironment.Common.ICorpusLookupProvider CorpusLookupProvider
		{
			get { return corpusLookupProvider; }
		}
		public TranslationDocumentOpenParam(string filePath, IDocumentInfo documentInfo, RentaZo.TranslationEnvironment.Common.ICorpusLookupProvider corpusLookupProvider)
			:base(filePath)
		{
            this.documentInfo = documentInfo;
			this.corpusLookupProvider = corpusLookupProvider;
		}
	}
}
