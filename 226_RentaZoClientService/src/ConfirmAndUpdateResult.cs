using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Counts of a confirm and update run <seealso cref="IProcessingService.ConfirmAndUpdate"/>
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ConfirmAndUpdateResult
	{
		/// <summary>
		/// Segments not sent to the TM
		/// </summary>
		public Int32 Skipped;

		/// <summary>
		/// New TM entries
		/// </summary>
		public Int32 NewEntries;

		/// <summary>
		/// Existing TM entries changed
		/// </summary>
		public Int32 ExistingEntryChanged;

		/// <summary>
		/// Existing TM entries kept
		/// </summary>
		public Int32 ExistingEntryKept;

		/// <summary>
		/// Segments that could not be stored
		/// </summary>
		public Int32 Failed;
	};
}
