using System.Collections.Generic;
using Bridarix.Utils.WCF;
using System.Threading.Tasks;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    /// <summary>
    /// Make connection to desktop api server.
    /// </summary>
    public interface IDesktopApiConnector
    {
        /// <summary>
        /// Check if it's possible to connect to the given host over desktop api with the contract interface.
        /// </summary>
        /// <typeparam name="TContract">The contract to connect for.</typeparam>
        /// <param name="serverAddress">The address of the host to connect for.</param>
        /// <returns>True if the connection is possible otherwise false.</returns>
        bool CanConnect<TContract>(string serverAddress);

        /// <summary>
        /// Try to add a new host into the client connection cache, which will determine the connection method towards the host.
        /// </summary>
        /// <param name="serverAddress">The given host to create a cache for.</param>
        /// <returns>True if the given host can be connected over Desktop API, otherwise false.</returns>
        Task<bool> TryAddServer(string serverAddress, bool updateConnectionCache);

        /// <summary>
        /// Create a client with the given endpoint interface.
        /// </summary>
        /// <typeparam name="TContract">The contract to connect for.</typeparam>
        /// <param name="serverAddress">The address of the host to connect for.</param>
        /// <param name="clientType">The type of the client.</param>
        /// <param name="messageProperties">Some extra message properties.</param>
        /// <returns>Created client.</returns>
        TContract CreateClient<TContract>(string serverAddress, AuthorizationClientType clientType, IReadOnlyDictionary<string, object>? messageProperties = null);
    }
}
