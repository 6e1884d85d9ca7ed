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

		Closed
	}
}
