/*
 * Outcome of a corpus migration: full, partial, failed or cancelled.
 */
namespace RentaZo.ReferenceDocuments.Common
{
    public enum CorpusMigrationResult
    {
	    Success,
	    PartialSuccess,
        Failed,
        Cancelled
    }
}
