namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling
{
	/// <summary>
	/// Selects the appropriate (meaning fastest and the most up to date) <see cref="IAnonymCallsCache"/> to call for the given server.
	/// </summary>
	public interface IAnonymCallsCacheSelector
	{
		/// <summary>
		/// Select the <see cref="IAnonymCallsCache"/> to use for the given server.
		/// </summary>
		/// <param name="serverUri">Server Uri.</param>
		/// <returns>The selected <see cref="IAnonymCallsCache"/></returns>
		IAnonymCallsCache SelectFor(string serverUri);
	}
}
