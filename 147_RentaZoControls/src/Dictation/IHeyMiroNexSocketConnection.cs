using RentaZo.Controls.Dictation.Messages;

using Newtonsoft.Json.Linq;

using System;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Represents a HeyRentaZo WebSocket connection.
    /// </summary>
    public interface IHeyMiroNexSocketConnection : IDisposable
    {
        /// <summary>
        /// Sends an OnHeyRentaZoMessage over the WebSocket connection and suppresses the result.
        /// </summary>
        /// <param name="message">The OnHeyRentaZoMessage to send.</param>
        void SendMessage(HeyRentaZoMessage message);

        /// <summary>
        /// Asynchronously sends an OnHeyRentaZoMessage over the WebSocket connection.
        /// </summary>
        /// <param name="message">The OnHeyRentaZoMessage to send.</param>
        Task SendMessageAsync(HeyRentaZoMessage message);

        /// <summary>
        /// Asynchronously closes the WebSocket connection.
        /// </summary>
        /// <param name="closeReason">The reason for closing the connection.</param>
        Task CloseAsync(SocketCloseReason closeReason);

        /// <summary>
        /// Registers a callback for handling WebSocket events.
        /// </summary>
        /// <param name="callback">The callback to register.</param>
        void RegisterCallback(IHeyMiroNexSocketCallback callback);
    }
}
