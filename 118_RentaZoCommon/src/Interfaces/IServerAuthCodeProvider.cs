namespace RentaZo.Common.Interfaces
	{
	/// <summary>
	/// An interface for providing authcodes, which are used when the client authenticates itself to the server.
	/// </summary>
	public interface IServerAuthCodeProvider
		{
		/// <summary>
		/// Returns an authentication code for a message.
		/// </summary>
		/// <param name="funcNum">The function number.</param>
		/// <param name="serverURL">The server URL.</param>
		/// <returns>The authentication code.</returns>
		int GetServerAuthCode ( int funcNum, string serverURL );

		/// <summary>
		/// True when the <paramref name="serverURL"/> is magical.
		/// </summary>
		/// <param name="serverURL">The server URL.</param>
		/// <returns><c>true</c> when the server URL is magical, otherwise <c>false</c>.</returns>
		bool IsMagical ( string serverURL );
		}
	}
