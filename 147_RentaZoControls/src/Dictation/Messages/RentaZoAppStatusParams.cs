/*
 * Holds an app status and a device name. IsValid accepts every instance, so any deserialized
 * values, even a null device name, pass MessageHandler.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoAppStatusParams : IInputParameter
    {
        public readonly RentaZoAppStatuses Status;
        public readonly string DeviceName;
        public RentaZoAppStatusParams(RentaZoAppStatuses status, string deviceName)
        {
            Status = status;
            DeviceName = deviceName;
        }
        public bool IsValid()
        {
            return true;
        }
    }
}
