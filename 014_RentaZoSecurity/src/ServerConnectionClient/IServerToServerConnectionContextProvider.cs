using RentaZo.Security.Client;
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.Client;
using RentaZo.Security.WCF;
using RentaZo.Utils;

namespace RentaZo.Security.ServerConnectionClient
{
    /// <summary>
    /// To make it easier for the server connection client to perform
    /// logins with secure connections and during Split, the callers should be
    /// given the chance to create a connection context to be able to
    /// use WCF secure library policies that are specialized for this.
    /// </summary>
    public interface IServerToServerConnectionContextProvider
    {
        /// <summary>
        /// Called by the connection client to get a fresh context for a secure or Split login.
        /// </summary>
        SecureClientConnectionContext CreateContext();
    }
}
