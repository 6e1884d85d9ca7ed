namespace RentaZo.Translation.Antidote
{
	/// <summary>
	/// A document whose rows the Antidote corrector reads and corrects: each row is one content,
	/// addressed by its content ID. Written from its implementer (TranslationControl).
	/// </summary>
	public interface IAntidoteContentSource
	{
		string TargetLangCode { get; }
		void ActivateDocument(bool flushAllEditedData);
		string GetDocumentTitle();
		int GetContentNumber();
		int GetCurrentContentId();
		int GetContentId(int contentIndex);
		int GetContentLength(int contentId);
		int GetSelectionStart(int contentId);
		int GetSelectionEnd(int contentId);
		string GetContent(int contentId, int selectionStart, int selectionEnd);
		void SelectContent(int contentId, int selectionStart, int selectionEnd);
		void ReplaceContent(int contentId, int selectionStart, int selectionEnd, string newContent);
		void StartTelemetryMeasurement();
	}
}
