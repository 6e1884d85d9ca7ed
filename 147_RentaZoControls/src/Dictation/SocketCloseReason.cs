namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Represents the reason for closing a web socket connection.
    /// </summary>
    public enum SocketCloseReason
    {
        /// <summary>
        /// Normal is the default value; the others name abnormal closes.
        /// </summary>
        Normal,
        KickOutByConnectionManager,
        PolicyViolation,
        InvalidMessage
    }
}
