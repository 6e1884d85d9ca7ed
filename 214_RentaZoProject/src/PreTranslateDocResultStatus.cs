/*
 * Outcome of pre-translating a document: unknown, timeout error, or success.
 */
namespace RentaZo.Project
{
	public enum PreTranslateDocResultStatus
	{
		Unknown,
		ErrorTimeout,
		Success
	}
}
