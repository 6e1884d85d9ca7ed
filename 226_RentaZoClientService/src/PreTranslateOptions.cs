using System;

namespace RentaZo.ClientService
{
	/// <summary>
	/// Pre-translation options <seealso cref="IProcessingService.PreTranslate"/>
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PreTranslateOptions
	{
		/// <summary>
		/// Minimum match rate to use, 50 to 101
		/// </summary>
		public Int32 MatchThreshold;

		/// <summary>
		/// Use only unambiguous matches
		/// </summary>
		public Boolean OnlyUnambiguousMatches;

		/// <summary>
		/// Which pre-translated rows to confirm or lock: 0 none, 1 to 6 (odd values: unambiguous matches only)
		/// </summary>
		public Int32 ConfirmLockCondition;

		/// <summary>
		/// Bit set: 1 locks, 2, 4 and 8 choose the final state
		/// </summary>
		public Int32 ConfirmLockResult;
	};
}
