using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// Interface for the reference document adding mechanisms that the CorpusMgr implementors must provide.
	/// </summary>
	public interface IDocumentAdder
	{
		/// <summary>
		/// Adds a document to the reference document set the way it is defined by the reference document type.
		/// </summary>
		/// <param name="document">Document to add.</param>
		/// <param name="previewFilePath">The path of the preview file.</param>
		/// <param name="tagDef">Tag definition used for the alignment.</param>
		/// <param name="externalPreviewInfo">Metadata of external preview.</param>
		void AddDocument(MonoLingDocumentCore document, string previewFilePath, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo);

		/// <summary>
		/// Adds a document to the reference document set the way it is defined by the reference document type.
		/// </summary>
		/// <param name="document">Document to add.</param>
		/// <param name="previewFilePath">The path of the preview file.</param>
		/// <param name="tagDef">Tag definition used for the alignment.</param>
		/// <param name="externalPreviewInfo">Metadata of external preview.</param>
		void AddDocument(BiLingDocumentCore document, string previewFilePath, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo);

		/// <summary>
		/// Adds an alignment document to the reference document set the way it is defined by the reference document type.
		/// </summary>
		/// <param name="document">Document to add.</param>
		void AddDocument(AlignmentDocumentCore document);

        /// <summary>
        /// Adds a binary document (meaning that its content type is not text), returns with a temporary RefDocInfo object, which is containing information for the further 
        /// steps of the adding process.
        /// </summary>
        /// <param name="binaryRefDocInfo">binary Document to add.</param>
        /// <param name="fullPathOfFile">The full path of the input file.</param>
        void AddDocument(RefDocInfo binaryRefDocInfo, string fullPathOfFile);

		/// <summary>
		/// Must be called after all documents have been added successfully.
		/// </summary>
		void Finish();

		/// <summary>
		/// Must be called if an error occurred during adding documents, and we should rollback changes.
		/// </summary>
		void Cancel();
	}
}
