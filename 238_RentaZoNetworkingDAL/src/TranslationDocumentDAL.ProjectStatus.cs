namespace RentaZo.Networking.DAL
{
	using RentaZo.Common;

	/// <summary>
	/// (Written from ServerProjectDAL, which lists projects with the counts of their documents in each work state; TranslationDocumentDAL.cs,
	/// the rest of this class, stays out: see the project file. When it comes in, its own GetProjectStatus repeats this one and one of them
	/// goes under #if SOMETHING_REPEATS.)
	/// </summary>
	public static partial class TranslationDocumentDAL
	{
		/// <summary>
		/// The work state of a project from how many of its documents are in each state: in progress while any document is being
		/// translated, translation finished while any waits for proofreading, else proofreading finished (also for a project without documents).
		/// </summary>
		public static DocumentStatus GetProjectStatus(int documentsInProgress, int documentsTranslationFinished, int documentsProofreadingFinished)
		{
			if (documentsInProgress > 0)
				return DocumentStatus.InProgress;
			if (documentsTranslationFinished > 0)
				return DocumentStatus.TranslationFinished;
			return DocumentStatus.ProofreadingFinished;
		}
	}
}
