namespace RentaZo.Project
{
	/// <summary>
	/// The kinds of a project's translation document, as the values of DocumentInfo.TranslationDocumentType that the
	/// project lists tell apart (written from its callers: no part of the first commit holds it; 0 is a local
	/// document, 105's TranslationDocumentType.Local).
	/// </summary>
	public static class ProjectTranslationDocumentType
	{
		public const byte OnlineLiveDocument = 1;
		public const byte OnlineDocument = 2;
		public const byte HandoffDocument = 3;
	}
}
