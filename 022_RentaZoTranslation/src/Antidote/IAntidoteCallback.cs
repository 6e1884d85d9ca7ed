namespace RentaZo.Translation.Antidote
{
	/// <summary>
	/// What AntidoteClient forwards Antidote's calls to: documents by ID, their contents (rows) by ID.
	/// Written from its caller, AntidoteClient; AntidoteMediator implements it.
	/// </summary>
	public interface IAntidoteCallback
	{
		void ActivateApplication();
		void ActivateDocument(int documentId);
		int GetSelectionStart(int documentId, int contentId);
		int GetSelectionEnd(int documentId, int contentId);
		int GetCurrentDocumentId();
		int GetContentId(int documentId, int contentIndex);
		int GetCurrentContentId(int documentId);
		string GetContent(int documentId, int contentId, int selectionStart, int selectionEnd);
		int GetContentLength(int documentId, int contentId);
		int GetContentNumber(int documentId);
		string GetCurrentDocumentTitle();
		void ReplaceContent(int documentId, int contentId, int selectionStart, int selectionEnd, string newContent);
		void SelectContent(int documentId, int contentId, int selectionStart, int selectionEnd);
	}
}
