/*
 * Abstract base that keeps the document info passed at construction; each subclass reports its
 * reference document type.
 */
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	public abstract class CorpusDocumentBase
	{
		private readonly  RefDocInfo docInfo;
		public abstract RefDocType RefDocumentType { get; }

		public RefDocInfo DocInfo
		{
			get { return docInfo; }
		}

		protected CorpusDocumentBase(RefDocInfo docInfo)
		{
			this.docInfo = docInfo;
		}
	}
}
