namespace RentaZo.Translation.Progress
{
	// The rest of DocumentProgressCounts (its other partial half is not in the first commit): which roles count for the
	// document. A role is relevant when its confirmed count was given (the constructor takes null for the others).
	public partial class DocumentProgressCounts
	{
		public bool IsTranslatorRelevant => this.translatorConfirmed.HasValue;

		public bool IsReviewer1Relevant => this.reviewer1Confirmed.HasValue;

		public bool IsReviewer2Relevant => this.reviewer2Confirmed.HasValue;
	}
}
