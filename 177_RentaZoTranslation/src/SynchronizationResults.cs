using RentaZo.CoreStructures;
using RentaZo.Translation.Storage;

namespace RentaZo.Translation
{
	/// <summary>
	/// These values are the outcomes a document sync with a server reports; only Success means the
	/// sync completed as intended.
	/// </summary>
	public enum SynchronizationResults
	{
		NoServerConnection,
		UnresolvedConflicts,
		DocumentRemoved,
		Error,
		Success,
		PendingChangesNotSynced,
		/// <summary>
		/// Used when the state of a view after a pull is not as expected, for example when the folder name of one of the views cannot be found
		/// This should get logged as a warning by the Method if the error is recoverable. However, when this SynchronisationResult is returned, the pull must fail
		/// </summary>
		ProblemWithView
	}
}
