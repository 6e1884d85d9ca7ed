using System;

namespace RentaZo.Project
{
	/// <summary>
	/// For returning the result of document deletion
	/// </summary>
	public struct DeleteDocumentResult
	{
		/// <summary>
		/// When Success is false, Exception may hold the cause.
		/// </summary>
		public bool Success;
		public Exception Exception;
		public string DocumentName;
		public string TargetLang;
		public string SourceFilePath;

	}
}
