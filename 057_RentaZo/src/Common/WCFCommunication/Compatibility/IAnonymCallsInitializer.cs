using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ServiceModel;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    /// <summary>
    /// Interface to initialize the anonym calls.
    /// </summary>
    public interface IAnonymCallsInitializer
    {
        /// <summary>
        /// Initialize routing for the given anonym actions for the given host name (might contain port number). This should be called before making
        /// an anonym call, but after creating the channel.
        /// </summary>
        /// <param name="hostName">The host name of the server this is called for.</param>
        /// <param name="actions">The actions that should be handled as anonym calls.</param>
        void InitializeAnonymActions(string hostName, IEnumerable<string> actions);
    }
}
