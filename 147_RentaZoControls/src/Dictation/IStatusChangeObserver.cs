using RentaZo.Controls.Dictation.Entities;


namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Defines an interface for observing status changes.
    /// </summary>
    public interface IStatusChangeObserver
    {
        /// <summary>
        /// Handles the device name change event.
        /// </summary>
        /// <param name="newName">The new device name.</param>
        void HandleDeviceNameChange(string newName);

        /// <summary>
        /// Handles the status change event for <see cref="HeyRentaZoDictationState"/>.
        /// </summary>
        /// <param name="dictationStatusChangedParams">The dictation status changed parameters.</param>
        void HandleStatusChange(HeyRentaZoDictationState dictationStatusChangedParams);
    }
}
