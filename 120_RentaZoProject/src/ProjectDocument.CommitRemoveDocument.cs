namespace RentaZo.Project
{
	public partial class ProjectDocument
	{
		/// <summary>
		/// (In no part; written from its callers in OnlineServerProjectController, whose older removal was two steps: a
		/// document prepared for removal, then committed once its replacement from the server was imported.) The commit: the
		/// current removal is one step, RemoveDocument (which closes the document and deletes its history and storage).
		/// </summary>
		public void CommitRemoveDocument(ProjectTranslationDocumentInfo tdi)
		{
			RemoveDocument(tdi);
		}

		/// <summary>
		/// (In no part; written from its caller in OnlineServerProjectController: the documents the server removed from the
		/// project.) Each is removed as CommitRemoveDocument does, without the user's removal dialogs and job of RemoveDocuments.
		/// </summary>
		public void RemoveTranslationDocuments(ProjectTranslationDocumentInfo[] tdis)
		{
			foreach (ProjectTranslationDocumentInfo tdi in tdis)
				RemoveDocument(tdi);
		}
	}
}
