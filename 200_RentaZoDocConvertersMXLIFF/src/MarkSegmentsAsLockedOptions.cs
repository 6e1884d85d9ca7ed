/*
 * Enumerates all four combinations of locking or not locking segments at import and export.
 */
namespace RentaZo.DocConverters.MXLIFF
{
	public enum MarkSegmentsAsLockedOptions
	{
		LockAtImportAndExport,
		LockAtImportDoNotLockAtExport,
		DoNotLockAtImportLockAtExport,
		DoNotLockAtImportAndExport
	}
}
