/*
 * Outcome of a reference document import: success flag, document info, exception.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	public struct RefDocImportResult
	{
		public bool Success;
		public RefDocInfo RefDocInfo;
		public Exception Exception;
	}
}
