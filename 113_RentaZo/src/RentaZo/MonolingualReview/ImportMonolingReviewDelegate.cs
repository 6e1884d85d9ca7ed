using RentaZo.Common.Job;

namespace RentaZo.MonolingualReview
{
	/// <summary>
	/// Imports a reviewed (target-only) document for MonolinugalAlignerJob: the project document it
	/// reviews (carrier object), the reviewed file's path, the job's info for its log. Throws an
	/// ApplicationException when the import fails.
	/// </summary>
	public delegate MRImportResult ImportMonolingReviewDelegate(object selectedDocCarrierObject, string reviewedDocumentPath, JobInfo jobInfo);
}
