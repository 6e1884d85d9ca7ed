using System;
using Bridarix.Utils.Serialization;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.Networking.BLL.ReferenceDocuments
{
	/// <summary>
	/// In no part of the first commit: written from ServerCorpusManager, whose BeginDocumentEditMode hands it to a client
	/// over remoting (and whose DisconnectedObject disposes it): the server side of a client's edit session on one
	/// reference document. It owns the document's storage service and hands each call of IDocumentEditHandler on to it,
	/// the row edits read from their serialized parameters (196's SharpUpdateRowParams/ReplaceRowsParams, as 016's
	/// RemoteDocumentStorageService writes them).
	/// </summary>
	public class DocumentEditHandler : MarshalByRefObject, IDocumentEditHandler
	{
		private readonly Corpus.LocalDocumentStorageService storage;

		public DocumentEditHandler(Corpus.LocalDocumentStorageService storage)
		{
			if (storage == null)
				throw new ArgumentNullException("storage");
			this.storage = storage;
		}

		public bool BeginEditMode(DateTime docLastModifiedUTC)
		{
			return storage.BeginEditMode(docLastModifiedUTC);
		}

		public void EndEditMode()
		{
			storage.EndEditMode();
		}

		public RowTagBase SharpUpdateRow(byte[] sharUpdateRowParamsBytes)
		{
			SharpUpdateRowParams p = new SharpUpdateRowParams(new ByteBuffer(sharUpdateRowParamsBytes));
			return storage.SharpUpdateRow(p.Row, p.ContextID, p.PrecedingSrc, p.FollowingSrc, p.PrecedingTrg, p.FollowingTrg);
		}

		public RowTagBase[][] ReplaceRows(byte[] replaceRowsParamsBytes)
		{
			return storage.ReplaceRows(new ReplaceRowsParams(new ByteBuffer(replaceRowsParamsBytes)).Diffs);
		}

		public void ExtendEditSession()
		{
			storage.ExtendEditSession();
		}

		public void Dispose()
		{
			storage.Dispose();
		}
	}
}
