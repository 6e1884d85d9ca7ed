/*
 * Transcriptions of recognized speech. IsValid only requires a non-null array, so an empty array
 * or null entries still pass.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoSpeechParams : IInputParameter
    {
        public readonly string[] Transcriptions;
        public RentaZoSpeechParams(string[] transcriptions)
        {
            this.Transcriptions = transcriptions;
        }
        public bool IsValid()
        {
            return this.Transcriptions != null;
        }
    }
}
