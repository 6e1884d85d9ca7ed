namespace RentaZo.Common
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, 238's ServerProjectDAL, which reads it from the status byte of a
	/// server document row.) The status of a document in the older server document model; a row without a status byte is Clean.
	/// Only the values its callers name (the work states also from 238's TranslationDocumentDAL, the project's status).
	/// </summary>
	public enum DocumentStatus : byte
	{
		Clean = 0,

		// The work states 238's ServerProjectDAL and TranslationDocumentDAL store and read (the project's status from its documents'),
		// numbered as 033's Bridarix.Utils.CrossMachineSync.DocumentStatus numbers the same states: a row without a status byte is in progress.
		InProgress = 0,
		TranslationFinished = 1,
		ProofreadingFinished = 2
	}
}
