using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// The document statuses that a document's segment counts give (SegmentCounts.TranslationStatus,
	/// 071's TranslationStatus values), under the names the document lists test. No part holds it:
	/// written from its callers (TranslationDocDisplayedRecordBase, DeletedServerTranslationDocDataGridViewFormatter).
	/// </summary>
	public static class TranslationDocumentStatusProvider
	{
		/// <summary>Not every segment is confirmed yet (the status shows no translation progress).</summary>
		public const byte NotStarted = TranslationStatus.TranslationInProgress;

		/// <summary>The same status as the deleted-documents list names it (translation in progress).</summary>
		public const byte Translated = TranslationStatus.TranslationInProgress;

		public const byte Confirmed = TranslationStatus.TranslationFinished;

		public const byte Proofread = TranslationStatus.ProofreadingFinished;
	}
}
