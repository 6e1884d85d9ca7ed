using RentaZo.Controls.Dictation.Commands;
using RentaZo.Controls.Dictation.Entities;
using RentaZo.Controls.Dictation.Interfaces;
using System.Threading.Tasks;

namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Interface for the HeyRentaZo service.
    /// </summary>
    public interface IHeyRentaZoService
    {
        /// <summary>
        /// Registers an observer for status change events.
        /// </summary>
        /// <param name="observer">The observer to register.</param>
        void RegisterStatusChangeObserver(IStatusChangeObserver observer);

        /// <summary>
        /// Deregisters an observer for status change events.
        /// </summary>
        /// <param name="observer">The observer to deregister.</param>
        void DeregisterStatusChangeObserver(IStatusChangeObserver observer);

        /// <summary>
        /// Gets the HeyRentaZo identification string.
        /// </summary>
        /// <returns>The HeyRentaZo identification string.</returns>
        string GetIdentString();

        /// <summary>
        /// Sets the dictation target.
        /// </summary>
        /// <param name="dictationTarget">The dictation target to set.</param>
        Task SetDictationTarget(IDictationTarget dictationTarget);

        /// <summary>
        /// Asynchronously sends context.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        Task SendContextAsync();

        /// <summary>
        /// Asynchronously sends recognition hints.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        Task SendRecognitionHintsAsync();

        /// <summary>
        /// Asynchronously connects to MicApp.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        Task ConnectAsync();

        /// <summary>
        /// Asynchronously disconnects from MicApp.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        Task DisconnectAsync();


        /// <summary>
        /// Enables the dictation plugin.
        /// </summary>
        void Enable();

        /// <summary>
        /// Disables the dictation plugin.
        /// </summary>
        void Disable();

        /// <summary>
        /// Gets the HeyRentaZo voice command manager.
        /// </summary>
        /// <returns>The HeyRentaZo voice command manager.</returns>
        IHeyRentaZoVoiceCommandManager CommandManager { get; }

        /// <summary>
        /// Gets the current dictation state.
        /// </summary>
        /// <returns>The current dictation state.</returns>
        HeyRentaZoDictationStates DictationState { get; }

        /// <summary>
        /// Gets or sets the dictation settings.
        /// </summary>
        /// <returns>The dictation settings.</returns>
        IDictationSettings DictationSettings { get; set; }

        /// <summary>
        /// Gets the name of the HeyRentaZo connected device.
        /// </summary>
        string ConnectedDeviceName { get; }

        /// <summary>
        /// Sets the product information provider.
        /// </summary>
        /// <param name="productInfoProvider">The product information provider to set.</param>
        void SetProductInfoProvider(IProductInfoProvider productInfoProvider);
    }
}
