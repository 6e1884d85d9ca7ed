using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.Storage {

/// <summary>
/// Describes what we know about an index queue
/// </summary>
public class IndexQueueInfo {
	/// <summary>
	/// Main source and target language codes of the queue's language pair.
	/// </summary>
	public readonly string SrcLangMain;
	public readonly string TrgLangMain;

	/// <summary>
	/// Number of docs in the queue
	/// </summary>
	public readonly int    QueueSize;
	/// <summary>
	/// Number of docs in the express queue
	/// </summary>
	public readonly int    ExpressQueueSize;

	/// <summary>
	/// Values are fixed at construction; the object is a snapshot of the queue sizes.
	/// </summary>
	public IndexQueueInfo(string srcLangMain, string trgLangMain, int queueSize, int expressQueueSize) {
		SrcLangMain      = srcLangMain;
		TrgLangMain      = trgLangMain;
		QueueSize        = queueSize;
		ExpressQueueSize = expressQueueSize;
	}
}
}
