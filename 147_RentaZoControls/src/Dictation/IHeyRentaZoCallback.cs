using System.Threading.Tasks;

using RentaZo.Controls.Dictation.Entities;

namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Defines the callback interface of the HeyRentaZo communication manager.
    /// </summary>
    public interface IHeyRentaZoCallback
    {
        /// <summary>
        /// Handles the device name change.
        /// </summary>
        /// <param name="newName">The new device name.</param>
        void DeviceNameChanged(string newName);

        /// <summary>
        /// Handles the dictation status change.
        /// </summary>
        /// <param name="dictationStatusChangedParams">The dictation status changed parameters.</param>
        void DictationStatusChanged(HeyRentaZoDictationState dictationStatusChangedParams);

        /// <summary>
        /// Asynchronously sends context.
        /// </summary>
        Task SendContextAsync();

        /// <summary>
        /// Asynchronously sends recognition hints.
        /// </summary>
        Task SendRecognitionHintsAsync();

        /// <summary>
        /// Handles the recognized speech.
        /// </summary>
        /// <param name="speechRecognizedParams">The recognized speech.</param>
        void SpeechRecognized(RecognizedSpeech speechRecognizedParams);
    }
}
