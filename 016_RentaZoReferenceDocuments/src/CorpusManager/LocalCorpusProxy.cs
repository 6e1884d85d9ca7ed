using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// The local corpus proxy that the older CorpusProxy.CreateLocal gave
	/// (CorpusProxy is an interface now). CorpusManagerBase.GetLocalCorpus returns it, for the older
	/// managers (ClientCorpusManager, 237's ServerCorpusManager); 158's CorpusFunctions.ClientCorpusProxy
	/// is the client's current one, which this part cannot reach. Every call goes straight to the opened
	/// Corpus object.
	/// </summary>
	public class LocalCorpusProxy : CorpusProxy
	{
		private readonly Corpus corpus;
		private readonly IUserNameProvider userNameProvider;

		public LocalCorpusProxy(CorpusInfo info, Corpus corpus, IUserNameProvider userNameProvider)
		{
			if (corpus == null)
				throw new ArgumentNullException(nameof(corpus));
			this.corpus = corpus;
			this.userNameProvider = userNameProvider;
		}

		public IndexInfo[] GetAllIndexInfos() => corpus.GetAllIndexInfos();

		public bool HasIndexForLangPair(string srcLangCode, string trgLangCode, bool monoLingAllowed)
			=> corpus.HasIndexForLangPair(srcLangCode, trgLangCode, monoLingAllowed);

		public List<RefDocInfo> ListDocuments() => corpus.ListDocuments(false);

		public List<RefDocInfo> ListDocuments(RefDocFilter filter) => corpus.ListDocuments(filter);

		public void RemoveDocument(RefDocInfo rdi) => corpus.RemoveDocument(rdi);

		public void RemoveDocuments(RefDocInfo[] rdis) => corpus.RemoveDocuments(rdis);

		public void UpdateDocumentInfo(RefDocInfo rdi) => corpus.UpdateDocumentInfo(rdi);

		public IDocumentAdder GetDocumentAdder() => new Adder(corpus);

		public string RetrieveBinaryDocument(RefDocInfo rdi) => corpus.RetrieveBinaryDocument(rdi);

		public IDocumentStorageService GetDocumentStorageService(RefDocInfo rdi)
		{
			// binary documents have no rows to store
			if (rdi.DocType == RefDocType.Binary)
				throw new InvalidOperationException("No storage service for a binary reference document.");
			return corpus.GetDocumentStorageService(rdi, userNameProvider);
		}

		/// <summary>
		/// Each document goes in through its own Corpus.DocumentAdder, which commits it; Finish and
		/// Cancel have nothing left to do.
		/// </summary>
		private sealed class Adder : IDocumentAdder
		{
			private readonly Corpus target;

			internal Adder(Corpus target)
			{
				this.target = target;
			}

			public void AddDocument(MonoLingDocumentCore document, string previewFilePath, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo)
			{
				using (var one = target.GetDocumentAdder())
					one.AddDocument(document, previewFilePath, tagDef, externalPreviewInfo);
			}

			public void AddDocument(BiLingDocumentCore document, string previewFilePath, TagDefinition tagDef, ExternalPreviewInfo externalPreviewInfo)
			{
				using (var one = target.GetDocumentAdder())
					one.AddDocument(document, previewFilePath, tagDef, externalPreviewInfo);
			}

			public void AddDocument(AlignmentDocumentCore document)
			{
				using (var one = target.GetDocumentAdder())
					one.AddDocument(document);
			}

			public void AddDocument(RefDocInfo binaryRefDocInfo, string fullPathOfFile)
			{
				using (var one = target.GetDocumentAdder())
					one.AddDocument(binaryRefDocInfo, fullPathOfFile);
			}

			public void Finish()
			{
			}

			public void Cancel()
			{
			}
		}
	}
}
