using RentaZo.Common.Remoting;
using RentaZo.Security;
using System;

/// <summary>
/// An interface that provides a session and deals with session expiration and conflicts on Desktop Api client side.
/// </summary>
public interface IDesktopApiClientSessionManager
{
	/// <summary>
	/// Returns the active administrator session for the given server.
	/// Since it uses <see cref="ISessionManager.EnsureAdministratorLogin(Uri, RemotingGuiBehavior, Guid?, string)"/> underneath
	/// it might prompt for password if required.
	/// </summary>
	/// <param name="serverUri">The server to get session for.</param>
	/// <param name="guiBehavior">Used by the session manager prompt for password if required for the session.</param>
	/// <returns>The active session key.</returns>
	SessionKey GetActiveSessionKeyForDesktopApi(Uri serverUri, RemotingGuiBehavior guiBehavior);

	/// <summary>
	/// Sends a logout request to the server to invalidate the session and also removes it from cache if it was stored.
	/// </summary>
	void InvalidateSession(Uri serverUri, Guid sessionGuid);
}
