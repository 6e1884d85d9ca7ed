using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	/// <summary>
	/// Stores the target rows resolved by the user during conflict resolution.
	/// The target rows are stored in order to stay during future document full reimports,
	/// this way the resolved simple repetitions remain the same instead of reverting back to a usual source repetition.
	///
	/// Rows are stored in <see cref="LocalCopyConflictRowStore"/> stores: one store per document so that repetition storages can be saved per document.
	/// When a row is resolved once, it stays resolved until next conflict resolution.
	/// </summary>
	internal class LocalCopyConflictRowContainer
	{
		private readonly TranslationDocumentCore docCore;
		private readonly string                  projectDirectory;
		/// <summary>
		/// One store per document Guid, created lazily and kept for the container's lifetime.
		/// </summary>
		private readonly Dictionary<Guid, LocalCopyConflictRowStore> stores = new Dictionary<Guid, LocalCopyConflictRowStore>();

		public LocalCopyConflictRowContainer(TranslationDocumentCore docCore, string projectDirectory)
		{
			this.docCore = docCore;
			this.projectDirectory = projectDirectory;
		}

		public TranslationRow this[Guid documentGuid, Guid rowGuid] => getStoreForRow(documentGuid, rowGuid)[rowGuid];

		public void Remove(Guid documentGuid, Guid rowGuid) => getStoreForRow(documentGuid, rowGuid).Remove(rowGuid);

		public void Add(Guid documentGuid, Guid rowGuid, TranslationRow value) => getStoreForRow(documentGuid, rowGuid).Add(rowGuid, value);

		/// <summary>
		/// Each store writes only when dirty.
		/// </summary>
		public void Save()
		{
			foreach (var item in stores)
				item.Value.Save();
		}

		/// <summary>
		/// The store path is fixed on first access for a document; later rows of that document
		/// reuse it.
		/// </summary>
		private LocalCopyConflictRowStore getStoreForRow(Guid documentGuid, Guid rowId)
		{
			if (!stores.TryGetValue(documentGuid, out var store))
			{
				// In a view, the directory comes from the document that owns rowId, so the first
				// row requested for a documentGuid must belong to that document.
				if (docCore.IsView)
					// No document open => the row stores need the path to the actual document where the row is
					store = new LocalCopyConflictRowStore(docCore.GetDocumentInfoForRow(rowId).GetDocumentStorageDirectoryPath(projectDirectory));
				else
					store = new LocalCopyConflictRowStore(docCore.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory));

				stores.Add(documentGuid, store);
			}

			return store;
		}
	}
}
