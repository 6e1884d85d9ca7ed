namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Used by SetServerProjectClosedStatus.
	/// </summary>
	public enum ServerProjectStatus
	{
		/// <summary>
		/// Normal is 0, the default.
		/// </summary>
		Normal,

		Closed,

		// The names the client's callers use for the same two states.
		Opened = Normal, ServerActive = Normal,
		Archived = Closed, ServerArchived = Closed
	}
}
