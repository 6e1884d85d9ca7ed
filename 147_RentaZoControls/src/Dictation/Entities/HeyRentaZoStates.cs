namespace RentaZo.Controls.Dictation.Entities
{
    /// <summary>
    /// Represents the connection status of the HeyRentaZo web socket.
    /// </summary>
    public enum HeyRentaZoConnectionStatus
    {
        Connecting,
        Connected,
        Disconnected
    }

    /// <summary>
    /// Represents the dictation states.
    /// </summary>
    public enum HeyRentaZoDictationStates
    {
        /// <summary>
        /// NotConnected is the default value; the mic states follow after a connection exists and
        /// the app is present.
        /// </summary>
        NotConnected,
        Connecting,
        NoApp,
        MicOff,
        MicOn,
        MicProcessing
    }
}
