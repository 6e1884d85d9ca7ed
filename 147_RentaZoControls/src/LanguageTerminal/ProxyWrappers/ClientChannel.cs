using System;
using System.ServiceModel;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// Ends the generated WCF clients of the wrappers here.
    /// </summary>
    internal static class ClientChannel
    {
        /// <summary>
        /// Closes the client; a faulted channel, or one that fails to close, is aborted instead.
        /// </summary>
        internal static void CloseOrAbort(ICommunicationObject client)
        {
            if (client.State == CommunicationState.Faulted)
            {
                client.Abort();
                return;
            }
            try
            {
                client.Close();
            }
            catch (CommunicationException)
            {
                client.Abort();
            }
            catch (TimeoutException)
            {
                client.Abort();
            }
        }
    }
}
