/*
 * States a corpus index can be in, from corrupt to up to date.
 */
namespace RentaZo.ReferenceDocuments.Common
{
	public enum CorpusIndexState
	{
		Corrupt,
		Paused,
		BeingUpdated,
		PendingUpdate,
		UpToDate,
	}
}
