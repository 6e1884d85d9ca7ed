using RentaZo.Controls.Dictation.Entities;
using RentaZo.Controls.Dictation.Messages;

using Newtonsoft.Json.Linq;

using System.Net.WebSockets;
using System.Threading.Tasks;

namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Defines the callback interface for handling HeyRentaZo WebSocket events.
    /// </summary>
    public interface IHeyMiroNexSocketCallback
    {
        /// <summary>
        /// Asynchronously handles the received OnHeyRentaZoMessage.
        /// </summary>
        /// <param name="message">The received OnHeyRentaZoMessage.</param>
        Task MessageReceived(HeyRentaZoMessage message);

        /// <summary>
        /// Handles the connection status change event.
        /// </summary>
        /// <param name="status">The new connection status.</param>
        void ConnectionStatusChanged(HeyRentaZoConnectionStatus status);
    }
}
