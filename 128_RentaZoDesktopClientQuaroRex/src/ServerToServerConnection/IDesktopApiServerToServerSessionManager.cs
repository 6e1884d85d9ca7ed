using RentaZo.Security.ServerConnectionClient;
using System;

namespace RentaZo.Desktop.Client.QuaroRex.ServerToServerConnection
{
	/// <summary>
	/// Hands out and drops sessions to slave servers. GetSessionForProjectUserOperation may throw
	/// when no session can be obtained, so callers need to handle failure rather than expect a null
	/// result.
	/// </summary>
	internal interface IDesktopApiServerToServerSessionManager
	{
		/// <summary>
		/// Returns a currently active session to a slave server where the given project's remote project is located in user mode.
		/// It might throw exceptions if the session cannot be obtained for any reason.
		/// </summary>
		/// <param name="serverProjectGuidOnSlave">Guid of a remote project on the slave server.</param>
		ServerToServerSessionInfo GetSessionForProjectUserOperation(Guid serverProjectGuidOnSlave);

		/// <summary>
		/// Invalidates the session (if it's still active) for this slave server.
		/// </summary>
		/// <param name="serverUri">Slave server Uri.</param>
		void InvalidateSession(Uri serverUri);
	}
}
