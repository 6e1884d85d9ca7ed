using System;

namespace RentaZo.Controls.Dictation.Messages
{
    /// <summary>
    /// Enum representing the HeyRentaZo message types.
    /// </summary>
    public enum HeyRentaZoMessageTypes
    {
        /// <summary>
        /// The names double as message type identifiers, so renaming a value changes the
        /// identifier.
        /// </summary>
        RentaZoHello,
        RentaZoContext,
        RentaZoRecognitionHints,
        RentaZoHeartbeatAck,
        RentaZoHelloAck,
        RentaZoAppStatus,
        RentaZoMicStatus,
        RentaZoSpeech,
        RentaZoHeartbeat
    }
}
