/*
 * Microphone status values; Off is 0, so an unset field reads as Off.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public enum RentaZoMicStatuses
    {
        Off,
        On,
        Processing
    }
}
