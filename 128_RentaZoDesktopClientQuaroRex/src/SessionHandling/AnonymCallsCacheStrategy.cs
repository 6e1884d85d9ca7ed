namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling
{
	/// <summary>
	/// Strategies for finding out which calls can be made anonymously.
	/// </summary>
	internal enum AnonymCallsCacheStrategy
	{
		/// <summary>
		/// Based on attributes of the service methods.
		/// </summary>
		AttributeBased,

		/// <summary>
		/// Based on discovery from the server.
		/// </summary>
		DiscoveryBased,

		/// <summary>
		/// Based on a fixed set of calls.
		/// </summary>
		Fixed
	}
}
