using System.Threading.Tasks;

using RentaZo.Controls.Dictation.Entities;
using RentaZo.Controls.Dictation.Interfaces;

namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Represents the communication manager for HeyRentaZo.
    /// </summary>
    public interface IHeyRenraTormunicationManager
    {
        /// <summary>
        /// Gets the dictation state.
        /// </summary>
        HeyRentaZoDictationStates DictationState { get; }

        /// <summary>
        /// Gets the connected device name.
        /// </summary>
        string ConnectedDeviceName { get; }

        /// <summary>
        /// Connects to MicApp.
        /// </summary>
        Task ConnectAsync();

        /// <summary>
        /// Disconnects from MicApp.
        /// </summary>
        Task DisconnectAsync();

        /// <summary>
        /// Registers a callback for the communication manager.
        /// </summary>
        /// <param name="callback">The callback to register.</param>
        void RegisterCallback(IHeyRentaZoCallback callback);

        /// <summary>
        /// Sends the context asynchronously.
        /// </summary>
        /// <param name="context">The context to send.</param>
        Task SendContextAsync(DictationContext context);

        /// <summary>
        /// Sends recognition hints asynchronously.
        /// </summary>
        /// <param name="hints">The recognition hints to send.</param>
        Task SendRecognitionHintsAsync(RecognitionHints hints);

        /// <summary>
        /// Sets the product info provider.
        /// </summary>
        /// <param name="productInfoProvider">The product info provider.</param>
        void SetProductInfoProvider(IProductInfoProvider productInfoProvider);
    }
}
