using System.Collections.Generic;

using RentaZo.Controls;

namespace RentaZo.Translation.Antidote
{
	/// <summary>
	/// Connects Antidote to the open documents: each document (IAntidoteContentSource) that started or
	/// joined a correction gets an ID; Antidote's calls through the one AntidoteClient go to the document
	/// with that ID. The current document is the one last started or shown. Written from its callers
	/// (TranslationControl, AntidoteHelper).
	/// </summary>
	public class AntidoteMediator : IAntidoteCallback
	{
		public static AntidoteMediator Instance { get; } = new AntidoteMediator();

		private readonly Dictionary<int, IAntidoteContentSource> documents = new Dictionary<int, IAntidoteContentSource>();
		private int nextId = 1;
		private int currentId;

		private AntidoteMediator()
		{
			Client = new AntidoteClient(this);
		}

		/// <summary>The object handed to Antidote for its calls back.</summary>
		public AntidoteClient Client { get; }

		public void StartAntidote(IAntidoteContentSource document)
		{
			currentId = idOf(document, true);
			AntidoteHelper.StartAntidote(document.TargetLangCode, document.StartTelemetryMeasurement);
		}

		public void OnTabPageChanged(IAntidoteContentSource document)
		{
			int id = idOf(document, false);
			if (id != 0) currentId = id;
		}

		public void OnDocumentClosed(IAntidoteContentSource document)
		{
			int id = idOf(document, false);
			if (id == 0) return;
			documents.Remove(id);
			if (currentId == id) currentId = 0;
		}

		private int idOf(IAntidoteContentSource document, bool add)
		{
			foreach (KeyValuePair<int, IAntidoteContentSource> pair in documents)
				if (ReferenceEquals(pair.Value, document)) return pair.Key;
			if (!add) return 0;
			documents.Add(nextId, document);
			return nextId++;
		}

		/// <summary>Calls come from Antidote's thread; the document is used on the main form's thread.</summary>
		private T onDocument<T>(int documentId, System.Func<IAntidoteContentSource, T> call, T none)
		{
			IAntidoteContentSource doc;
			if (!documents.TryGetValue(documentId, out doc)) return none;
			T result = none;
			ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(() => result = call(doc));
			return result;
		}

		public void ActivateApplication()
		{
			ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(() => ThreadParentFormHelper.ApplicationMainForm.Activate());
		}

		public void ActivateDocument(int documentId) => onDocument(documentId, d => { d.ActivateDocument(true); return true; }, false);
		public int GetSelectionStart(int documentId, int contentId) => onDocument(documentId, d => d.GetSelectionStart(contentId), 0);
		public int GetSelectionEnd(int documentId, int contentId) => onDocument(documentId, d => d.GetSelectionEnd(contentId), 0);
		public int GetCurrentDocumentId() => currentId;
		public int GetContentId(int documentId, int contentIndex) => onDocument(documentId, d => d.GetContentId(contentIndex), 0);
		public int GetCurrentContentId(int documentId) => onDocument(documentId, d => d.GetCurrentContentId(), 0);
		public string GetContent(int documentId, int contentId, int selectionStart, int selectionEnd) => onDocument(documentId, d => d.GetContent(contentId, selectionStart, selectionEnd), string.Empty);
		public int GetContentLength(int documentId, int contentId) => onDocument(documentId, d => d.GetContentLength(contentId), 0);
		public int GetContentNumber(int documentId) => onDocument(documentId, d => d.GetContentNumber(), 0);
		public string GetCurrentDocumentTitle() => onDocument(currentId, d => d.GetDocumentTitle(), string.Empty);
		public void ReplaceContent(int documentId, int contentId, int selectionStart, int selectionEnd, string newContent) => onDocument(documentId, d => { d.ReplaceContent(contentId, selectionStart, selectionEnd, newContent); return true; }, false);
		public void SelectContent(int documentId, int contentId, int selectionStart, int selectionEnd) => onDocument(documentId, d => { d.SelectContent(contentId, selectionStart, selectionEnd); return true; }, false);
	}
}
