namespace Bridarix.Utils.Application
{
	/// <summary>
	/// Whether work may go on after an error: the rest of a batch, and the single operation that failed.
	/// </summary>
	public struct ContinueMode
	{
		public bool ContinueBatch;
		public bool ContinueSingle;

		/// <summary>Neither the batch nor the failed operation goes on (214's TrackedChangesAnalysisJob starts from it).</summary>
		public static ContinueMode No => new ContinueMode();
	}
}
