namespace RentaZo.Networking.Common.LanguageTerminal
{
	/// <summary>
	/// Explicit values; keep them stable if stored or sent.
	/// </summary>
	public enum LTProjectConnectionRemovalPolicy
	{
		/// <summary>
		/// Don't remove the LT project, cancel the deletion operation (used in static cost report window and vendor purchase order window).
		/// </summary>
		CancelDeletion			= 0,
		/// <summary>
		/// Remove the LT project (used for project deletion).
		/// </summary>
		DeleteLTProject			= 1,
		/// <summary>
		/// Keep the LT project, but set it to cancelled status (used for project close).
		/// </summary>
		KeepLTProjectAsCancelled = 2,
		/// <summary>
		/// Keep the LT project, but set it to closed status (used for project close).
		/// </summary>
		KeepLTProjectAsClosed	= 3,
		/// <summary>
		/// Leave the LT project as it is and only drop its connection (the archiving settings' fallback).
		/// </summary>
		Generation0Disconnect	= 4,
	}
}
