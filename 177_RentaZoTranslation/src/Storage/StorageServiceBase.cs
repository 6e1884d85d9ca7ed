using System;

using RentaZo.CoreStructures;

namespace RentaZo.Translation.Storage
{
	/// <summary>
	/// Base for storage services; subclasses own disposal and decide how database reader and writer
	/// scopes are opened.
	/// </summary>
	public abstract class StorageServiceBase : IDisposable
	{
		/// <summary>
		/// SQL database columns
		/// </summary>
		protected const string DbColumnName_AnalyzedSize = nameof(DocumentAnalyzedSize.WeightedCounts);

		#region Fields

		/// <summary>
		/// Left for subclasses to set; the base constructor never assigns it, so it starts false.
		/// </summary>
		protected bool isServerSide;

		#endregion

		public abstract void Dispose();

		protected StorageServiceBase()
		{
		}

		/// <summary>
		/// For retryable Database operations 
		/// </summary>
		/// <param name="savePref">Is null when reader instance is required</param>
		protected abstract DBStorageScope GetDBReaderScope(SavePreferences savePref = null);
		/// <summary>
		/// For retryable Database operations 
		/// </summary>
		/// <param name="savePref">Is null when reader instance is required</param>
		protected abstract DBStorageScope GetDBWriterScope(SavePreferences savePref = null);
	}
}
