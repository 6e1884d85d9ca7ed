/*
 * Reports a server as NGTM-compatible only when the client session manager has a valid active
 * session for that URL and the server version meets the NGTM minimum; without a session, the
 * version is not checked.
 */
using RentaZo.Common;
using RentaZo.Security;

namespace RentaZo.TranslationMemory
{
    public class ServerNGTMCompatibilityChecker : IServerNGTMCompatibilityChecker
    {
        public bool IsServerNGTMCompatible(string serverURL)
        {
            return (ClientSessionManager.Instance.HasValidActiveSession(serverURL) && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.NGTM, serverURL));
        }
    }
}
