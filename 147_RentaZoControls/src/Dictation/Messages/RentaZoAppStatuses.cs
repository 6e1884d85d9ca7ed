/*
 * Offline or online values for the dictation app; Offline is 0, so it is the default.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public enum RentaZoAppStatuses
    {
        Offline,
        Online
    }
}
