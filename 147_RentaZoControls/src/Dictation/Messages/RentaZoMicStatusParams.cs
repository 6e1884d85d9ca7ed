/*
 * Carries a microphone status value. IsValid accepts every instance, so any deserialized status
 * passes.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoMicStatusParams : IInputParameter
    {
        public readonly RentaZoMicStatuses Status;
        public RentaZoMicStatusParams(RentaZoMicStatuses status)
        {
            Status = status;
        }
        public bool IsValid()
        {
            return true;
        }
    }
}
