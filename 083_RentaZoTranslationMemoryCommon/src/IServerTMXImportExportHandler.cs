/*
 * Declares a disposable contract for exporting to and importing from a local zip, with progress
 * counters, byte-array transfer in both directions, and a cancel signal.
 */
namespace RentaZo.TranslationMemory.Common {

	public interface IServerTMXImportExportHandler : System.IDisposable {
		int SliceSizeOfTMEntryList {get;}
		int AllEntryCount {get;}
		int CurrentEntryIndexProcessed {get;}
		bool FinishedLocalProcessing {get;}
		bool SuccessFulServerSideProcessing {get;}
		void ExportToLocalZip();
		/// <summary>
		/// Same as ExportToLocalZip, but it also takes a window size, a sort dimension and order,
		/// and a query filter.
		/// </summary>
		void ExportToLocalZipEx(int preferredWindowSize, RentaZo.TranslationMemory.Common.QueryWindowSortDimension sortDimension, RentaZo.TranslationMemory.Common.QueryWindowSortOrder sortOrder, RentaZo.TranslationMemory.Common.QueryFilter queryFilter);
		long ZippedFileSize {get;}
		int GetBytes(out byte[] data);
		void StartDownload();
		void FinishedDownload();
		void StartUpload();
		void FinishedUpload();
		/// <summary>
		/// The int passed with the array is the count of bytes sent.
		/// </summary>
		void SendBytes(byte[] data, int sentBytes);
		void ImportFromLocalZip();
		void SignalCancel();
	} // IServerTMXImportExportHandler

} // RentaZo.TranslationMemory.Common
