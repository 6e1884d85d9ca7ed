/*
 * Declares the corpus operations callers go through: querying index infos and language-pair
 * support, listing documents with or without a filter, removing documents or updating their info,
 * and obtaining a document adder or a per-document storage service.
 */
using System.Collections.Generic;

using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Transport;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	public interface CorpusProxy
	{
		IndexInfo[] GetAllIndexInfos();
		bool HasIndexForLangPair(string srcLangCode, string trgLangCode, bool monoLingAllowed);

		List<RefDocInfo> ListDocuments();
		List<RefDocInfo> ListDocuments(RefDocFilter filter);

		void RemoveDocument(RefDocInfo rdi);
		void RemoveDocuments(RefDocInfo[] rdis);
		void UpdateDocumentInfo(RefDocInfo rdi);
		IDocumentAdder GetDocumentAdder();

		string RetrieveBinaryDocument(RefDocInfo rdi);
        IDocumentStorageService GetDocumentStorageService(RefDocInfo rdi);
    }
}
