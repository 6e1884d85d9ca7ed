/*
 * Parameterless callback type used by IDocumentStorageService.OnEditSessionTimeout.
 */
namespace RentaZo.ReferenceDocuments.Common
{
	public delegate void EditSessionTimeoutDelegate();
}
