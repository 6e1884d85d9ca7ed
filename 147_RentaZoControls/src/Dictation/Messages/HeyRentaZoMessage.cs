/*
 * Pairs a message type with an untyped parameter object; both are fixed at construction and are
 * not validated here.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public class HeyRentaZoMessage
    {
        public readonly HeyRentaZoMessageTypes MessageType;
        public readonly object MessageParameters;
        public HeyRentaZoMessage(HeyRentaZoMessageTypes messageType, object messageParameters)
        {
            MessageType = messageType;
            MessageParameters = messageParameters;
        }
    }
}
